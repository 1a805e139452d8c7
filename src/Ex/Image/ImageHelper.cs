/*
 * Image adjustment and export routines for scanned pages. Most per-pixel operations run through
 * Rows, which streams the source as 24-bit BGR rows into a new bitmap of a chosen format. Map
 * applies a 256-entry lookup table, Filter3 supplies a 3x3 per-channel mean, and Gray gives
 * weighted luminance. Each adjustment returns a new bitmap, and the caller disposes both input and
 * output. SaveBitmap applies the conversions that the colour mode and file format need before
 * writing, while ImageToPdf and InsertToOnePdf build PDFs with PDFsharp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Melvenor.ScanApp.Ex.Image
{
    /// <summary>
    /// 图像处理与保存
    /// </summary>
    public static class ImageHelper
    {
        //"保存到一个 PDF" 时上一次的 PDF 文件
        public static string tmpPdfFile = string.Empty;

        /// <summary>
        /// 逐行处理：源图按 24 位 BGR 读出（索引色由 GDI+ 换算），fill(r, b) 由 r[0..2]（上一行、本行、下一行，边缘重复）写出目标行 b
        /// </summary>
        private static Bitmap Rows(System.Drawing.Image image, PixelFormat format, Action<byte[][], byte[]> fill)
        {
            // The cast requires a Bitmap; the source is only read here and is not disposed.
            Bitmap src = (Bitmap)image;
            int w = src.Width, h = src.Height;
            // The destination has the requested format and the same size; callers that need a
            // palette set it afterwards, as RGB2Gray does.
            Bitmap dst = new Bitmap(w, h, format);
            //libgdiplus 读出的 BMP 分辨率为 0
            if (src.HorizontalResolution > 0)
            {
                dst.SetResolution(src.HorizontalResolution, src.VerticalResolution);
            }
            Rectangle rect = new Rectangle(0, 0, w, h);
            // Locking as Format24bppRgb makes GDI+ convert any source format, so fill always sees
            // 3 bytes per pixel in B, G, R order.
            BitmapData s = src.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            BitmapData d = dst.LockBits(rect, ImageLockMode.WriteOnly, format);
            Func<BitmapData, int, IntPtr> line = (data, y) => new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride);
            // Each read copies only w*3 bytes and drops the row padding, so every r[k].Length is
            // exactly three times the width.
            Func<int, byte[]> read = y => { byte[] a = new byte[w * 3]; Marshal.Copy(line(s, y), a, 0, a.Length); return a; };
            byte[][] r = new byte[3][];
            // Filling both slots with row 0 makes the first iteration use row 0 as its own upper
            // neighbour.
            r[1] = r[2] = read(0);
            byte[] b = new byte[d.Stride];
            for (int y = 0; y < h; y++)
            {
                // Slides the three-row window down one row. On the last row the missing lower row
                // repeats the current one, and for h = 1 all three slots hold row 0.
                r[0] = r[1];
                r[1] = r[2];
                r[2] = y + 1 < h ? read(y + 1) : r[1];
                // The buffer is cleared on every row because fill may set only some bytes: GTo2Bit
                // ORs bits in and relies on the rest staying zero.
                Array.Clear(b, 0, b.Length);
                fill(r, b);
                // Copies the whole destination stride, padding included; fill never needs to touch
                // the padding.
                Marshal.Copy(b, 0, line(d, y), b.Length);
            }
            src.UnlockBits(s);
            dst.UnlockBits(d);
            return dst;
        }

        private static byte Clamp(double v)
        {
            // Rounds to the nearest value and clamps to 0..255: -3.2 gives 0, 260 gives 255 and
            // 12.6 gives 13.
            return (byte)(v < 0 ? 0 : v > 255 ? 255 : Math.Round(v));
        }

        //按查找表改每个通道
        private static Bitmap Map(Bitmap bitmap, Func<int, double> f)
        {
            // Precomputing all 256 results means f runs 256 times whatever the image size; the
            // same curve is applied to B, G and R alike.
            byte[] lut = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                lut[i] = Clamp(f(i));
            }
            return Rows(bitmap, PixelFormat.Format24bppRgb, (r, b) =>
            {
                for (int i = 0; i < r[1].Length; i++) b[i] = lut[r[1][i]];
            });
        }

        //3x3 邻域：f(原值, 邻域均值) 得新值
        private static Bitmap Filter3(Bitmap bitmap, Func<int, int, double> f)
        {
            return Rows(bitmap, PixelFormat.Format24bppRgb, (r, b) =>
            {
                int n = r[1].Length;
                for (int i = 0; i < n; i++)
                {
                    // Neighbours are 3 bytes apart, so each channel is averaged only with itself.
                    // At the left and right edges the centre byte stands in for the missing
                    // neighbour.
                    int left = i < 3 ? i : i - 3, right = i + 3 < n ? i + 3 : i;
                    int sum = 0;
                    for (int k = 0; k < 3; k++)
                    {
                        sum += r[k][left] + r[k][i] + r[k][right];
                    }
                    // Adding 4 before dividing by 9 rounds the mean: a centre of 19 among eight
                    // 10s gives (99 + 4) / 9 = 11.
                    b[i] = Clamp(f(r[1][i], (sum + 4) / 9));
                }
            });
        }

        private static int Gray(byte[] p, int i)
        {
            // Weights of 0.299 R, 0.587 G and 0.114 B are written in thousandths, with R at i+2
            // because rows are BGR. The +500 rounds, so pure white stays 255.
            return (p[i + 2] * 299 + p[i + 1] * 587 + p[i] * 114 + 500) / 1000;
        }

        /// <summary>
        /// 去网纹：3x3 均值平滑网点
        /// </summary>
        public static Bitmap GetQWW(Bitmap bitmap, string tempFolder)
        {
            // Every byte becomes its 3x3 mean, a box blur that softens halftone dots.
            return Filter3(bitmap, (v, mean) => mean);
        }

        /// <summary>
        /// 亮度，degree -100..100
        /// </summary>
        public static Bitmap KiLighten(Bitmap bitmap, int degree)
        {
            // Adds degree to every channel: with degree 20 a value of 250 clamps to 255.
            return Map(bitmap, v => v + degree);
        }

        /// <summary>
        /// 对比度，degree -100..100
        /// </summary>
        public static Bitmap KiContrast(Bitmap bitmap, int degree)
        {
            // Squaring the factor makes the curve steeper: degree 0 gives 1 (no change), 100 gives
            // 4 and -100 gives 0.
            double c = (100.0 + degree) / 100.0;
            c *= c;
            // Stretches values about mid-grey. With c = 4, 160 maps to about 257 and clamps to
            // 255; with c = 0 every value becomes 127.5, which rounds to 128.
            return Map(bitmap, v => ((v / 255.0 - 0.5) * c + 0.5) * 255);
        }

        /// <summary>
        /// Gamma，1.0 不变，大于 1 中间调变亮
        /// </summary>
        public static Bitmap KiGamma(Bitmap bitmap, float gamma)
        {
            // The exponent is 1/gamma, so gamma 2 maps 64 to about 255 * sqrt(0.251) ≈ 128, while
            // 0 and 255 stay fixed.
            return Map(bitmap, v => 255 * Math.Pow(v / 255.0, 1.0 / gamma));
        }

        /// <summary>
        /// 锐度（界面上为 Tone）：amount 0 不变，越大越锐
        /// </summary>
        public static Bitmap GetPGD(Bitmap bitmap, float amount, string tempFolder)
        {
            // Pushes each byte away from its local mean: v = 100, mean = 90 and amount 1 give 110.
            return Filter3(bitmap, (v, mean) => v + amount * (v - mean));
        }

        /// <summary>
        /// 颜色校正：amount 0 不变，正值加浓色彩，负值冲淡
        /// </summary>
        public static Bitmap ToYSXZ(Bitmap bitmap, float amount)
        {
            return Rows(bitmap, PixelFormat.Format24bppRgb, (r, b) =>
            {
                for (int i = 0; i < r[1].Length; i += 3)
                {
                    // Each channel moves away from the pixel's grey level g. Amount -1 collapses
                    // the pixel to g, and positive amounts push the channels further apart.
                    int g = Gray(r[1], i);
                    for (int k = 0; k < 3; k++) b[i + k] = Clamp(r[1][i + k] + amount * (r[1][i + k] - g));
                }
            });
        }

        /// <summary>
        /// 转为 8 位灰度（索引色，灰阶调色板）
        /// </summary>
        public static Bitmap RGB2Gray(System.Drawing.Image image)
        {
            Bitmap gray = Rows(image, PixelFormat.Format8bppIndexed, (r, b) =>
            {
                // One byte per pixel; the palette index equals the luminance.
                for (int x = 0; x < r[1].Length / 3; x++) b[x] = (byte)Gray(r[1], x * 3);
            });
            ColorPalette palette = gray.Palette;
            // Rewriting the palette as a 0..255 grey ramp makes each stored index display as that
            // grey level.
            for (int i = 0; i < 256; i++)
            {
                palette.Entries[i] = Color.FromArgb(i, i, i);
            }
            // Palette returns a copy, so the edited palette must be assigned back to take effect.
            gray.Palette = palette;
            return gray;
        }

        /// <summary>
        /// 按阈值转为 1 位黑白：灰度不小于阈值为白
        /// </summary>
        public static Bitmap GTo2Bit(Bitmap bitmap, int threshold)
        {
            return Rows(bitmap, PixelFormat.Format1bppIndexed, (r, b) =>
            {
                for (int x = 0; x < r[1].Length / 3; x++)
                {
                    // Eight pixels are packed per byte, most significant bit first: x = 10 goes to
                    // byte 1 with mask 0x20. Only pixels at or above the threshold get a set bit.
                    if (Gray(r[1], x * 3) >= threshold) b[x >> 3] |= (byte)(0x80 >> (x & 7));
                }
            });
        }

        /// <summary>
        /// 按比例缩放，percent 为倍数
        /// </summary>
        public static System.Drawing.Image ResizeImageByPercent(System.Drawing.Image image, double percent)
        {
            // Sizes are truncated, so 1001 px at 0.5 gives 500; the output is always 24-bit
            // whatever the source format.
            Bitmap b = new Bitmap((int)(image.Width * percent), (int)(image.Height * percent), PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, new Rectangle(0, 0, b.Width, b.Height));
            }
            return b;
        }

        /// <summary>
        /// 保存图片，colorMode：0 彩色，1 灰度，2 黑白
        /// </summary>
        public static void SaveBitmap(Bitmap bitmap, string file, ImageFormat format, int colorMode)
        {
            Bitmap source = bitmap;
            // Only colour mode 1 converts here, and an image already in 8-bit indexed form is kept
            // as it is.
            if (colorMode == 1 && bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                bitmap = RGB2Gray(bitmap);
            }
            if (format.Equals(ImageFormat.Jpeg))
            {
                // JPEG goes through SaveJpeg so that the rounded horizontal resolution is written
                // into the header.
                SaveJpeg(bitmap, file, format, (int)Math.Round(bitmap.HorizontalResolution));
                // Disposes only a bitmap created in this method; the caller's bitmap is not
                // disposed on any path here.
                if (bitmap != source) bitmap.Dispose();
                return;
            }
            //libgdiplus 不能把索引色图存为 TIFF
            if (format.Equals(ImageFormat.Tiff) && (bitmap.PixelFormat & PixelFormat.Indexed) != 0)
            {
                Bitmap indexed = bitmap;
                // The identity lookup copies the indexed image into 24-bit form, which can then be
                // written as TIFF.
                bitmap = Map(bitmap, v => v);
                // Releases the grey intermediate from mode 1 now that its 24-bit copy exists.
                if (indexed != source) indexed.Dispose();
            }
            bitmap.Save(file, format);
            //转换出来的临时图
            if (bitmap != source) bitmap.Dispose();
        }

        /// <summary>
        /// 存为 JPEG，文件头写入分辨率 dpi
        /// </summary>
        public static void SaveJpeg(Bitmap bitmap, string file, ImageFormat format, int dpi)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Encodes in memory first so the header bytes can be patched before anything
                // reaches disk.
                bitmap.Save(ms, format);
                byte[] data = ms.ToArray();
                //libgdiplus 不写 JFIF 分辨率：补上（单位 1 = 每英寸）
                if (dpi > 0 && data.Length > 18 && data[6] == 'J' && data[7] == 'F' && data[8] == 'I' && data[9] == 'F')
                {
                    // Byte 13 is the density unit, and bytes 14-15 and 16-17 are the big-endian X
                    // and Y densities; dpi 300 writes 0x01 0x2C to both.
                    data[13] = 1;
                    data[14] = data[16] = (byte)(dpi >> 8);
                    data[15] = data[17] = (byte)dpi;
                }
                File.WriteAllBytes(file, data);
            }
        }

        /// <summary>
        /// 每个图片文件一页，页面大小按像素与分辨率
        /// </summary>
        public static void ImageToPdf(List<string> images, string pdfFile)
        {
            LogHelper.Init().WriterLog("ImageToPdf " + pdfFile);
            using (PdfDocument doc = new PdfDocument())
            {
                foreach (string file in images)
                {
                    XImage image;
                    //PDFsharp 读不了 8 位 BMP：BMP 先转为 PNG
                    if (Path.GetExtension(file).ToLower() == ".bmp")
                    {
                        MemoryStream ms = new MemoryStream();
                        using (Bitmap b = new Bitmap(file))
                        {
                            b.Save(ms, ImageFormat.Png);
                        }
                        ms.Position = 0;
                        // Rewinds the stream so PDFsharp reads the PNG from its start.
                        image = XImage.FromStream(ms);
                    }
                    else
                    {
                        image = XImage.FromFile(file);
                    }
                    PdfPage page = doc.AddPage();
                    // The page is the image's size in points, so each image fills its own page; at
                    // 300 dpi a width of 2480 pixels becomes about 595 points.
                    page.Width = XUnit.FromPoint(image.PointWidth);
                    page.Height = XUnit.FromPoint(image.PointHeight);
                    using (XGraphics g = XGraphics.FromPdfPage(page))
                    {
                        g.DrawImage(image, 0, 0, image.PointWidth, image.PointHeight);
                    }
                    //画上页面时图像已写入 PDF
                    image.Dispose();
                }
                // Pages follow the order of the images list.
                doc.Save(pdfFile);
            }
        }

        /// <summary>
        /// 合并：firstPdf 的页在前，secondPdf 的页在后，存为 outPdf
        /// </summary>
        public static void InsertToOnePdf(string firstPdf, string outPdf, string secondPdf)
        {
            using (PdfDocument doc = new PdfDocument())
            {
                foreach (string file in new[] { firstPdf, secondPdf })
                {
                    // Import mode is what lets this file's pages be added to another document;
                    // each source is closed before the next one is opened.
                    using (PdfDocument part = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                    {
                        foreach (PdfPage page in part.Pages)
                        {
                            doc.AddPage(page);
                        }
                    }
                }
                doc.Save(outPdf);
            }
        }
    }
}
