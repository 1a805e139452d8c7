using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace Melvenor.ScanApp.Ex.Image
{
    /// <summary>
    /// 图像处理与保存
    /// </summary>
    public static class ImageHelper
    {
        //"保存到一个 PDF" 时上一次的 PDF 文件
        public static string tmpPdfFile = string.Empty;

        public static Bitmap GetQWW(Bitmap bitmap, string tempFolder) { throw new NotImplementedException(); }
        public static Bitmap KiLighten(Bitmap bitmap, int degree) { throw new NotImplementedException(); }
        public static Bitmap KiContrast(Bitmap bitmap, int degree) { throw new NotImplementedException(); }
        public static Bitmap KiGamma(Bitmap bitmap, float gamma) { throw new NotImplementedException(); }
        public static Bitmap GetPGD(Bitmap bitmap, float amount, string tempFolder) { throw new NotImplementedException(); }
        public static Bitmap ToYSXZ(Bitmap bitmap, float amount) { throw new NotImplementedException(); }
        public static Bitmap RGB2Gray(System.Drawing.Image image) { throw new NotImplementedException(); }
        public static Bitmap GTo2Bit(Bitmap bitmap, int threshold) { throw new NotImplementedException(); }
        public static System.Drawing.Image ResizeImageByPercent(System.Drawing.Image image, double percent) { throw new NotImplementedException(); }
        public static void SaveBitmap(Bitmap bitmap, string file, ImageFormat format, int colorMode) { throw new NotImplementedException(); }
        public static void SaveJpeg(Bitmap bitmap, string file, ImageFormat format, int dpi) { throw new NotImplementedException(); }
        public static void ImageToPdf(List<string> images, string pdfFile) { throw new NotImplementedException(); }
        public static void InsertToOnePdf(string firstPdf, string outPdf, string secondPdf) { throw new NotImplementedException(); }
    }
}
