/*
 * Cuts a rectangle out of a bitmap. The rectangle is given either in image pixels or in display
 * coordinates that are divided by a zoom factor, so zoom 0.5 turns a display x of 100 into pixel
 * 200.
 */
using System;
using System.Drawing;

namespace Melvenor.ScanApp.Ex.Image
{
    /// <summary>
    /// 图像裁剪
    /// </summary>
    public class ImageCutHelper
    {
        //原图上的裁剪框
        private Rectangle rect;

        public ImageCutHelper(int x, int y, int width, int height)
        {
            rect = new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// 裁剪框按显示坐标给出，zoom 为显示比例
        /// </summary>
        public ImageCutHelper(int x, int y, int width, int height, double zoom)
            : this((int)(x / zoom), (int)(y / zoom), (int)(width / zoom), (int)(height / zoom))
        {
        }

        /// <summary>
        /// 取出裁剪框内的图像（超出原图的部分不取）
        /// </summary>
        public Bitmap ImageCut(Bitmap bitmap)
        {
            // The box is clipped to the image bounds first, so a box hanging past an edge yields
            // only the overlapping part.
            return bitmap.Clone(Rectangle.Intersect(rect, new Rectangle(0, 0, bitmap.Width, bitmap.Height)), bitmap.PixelFormat);
        }
    }
}
