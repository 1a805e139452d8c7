using System;
using System.Drawing;

namespace Melvenor.ScanApp.Ex.Image
{
    /// <summary>
    /// 图像裁剪
    /// </summary>
    public class ImageCutHelper
    {
        public ImageCutHelper(int x, int y, int width, int height) { throw new NotImplementedException(); }
        public ImageCutHelper(int x, int y, int width, int height, double zoom) { throw new NotImplementedException(); }
        public Bitmap ImageCut(Bitmap bitmap) { throw new NotImplementedException(); }
    }
}
