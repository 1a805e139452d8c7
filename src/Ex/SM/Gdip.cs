/*
 * Writes a device-independent bitmap held in unmanaged memory to a BMP file by copying its header,
 * palette and rows into a GDI+ Bitmap; any exception is logged and turned into a false return.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Melvenor.ScanApp.Model;

namespace Melvenor.ScanApp.Ex.SM
{
    /// <summary>
    /// DIB 保存为图像文件
    /// </summary>
    public static class Gdip
    {
        //bmpInfo 指向 BITMAPINFOHEADER（及调色板），pixels 指向像素；24 位彩色或 8 位带调色板，保存为 BMP，首行在上
        public static bool SaveDIBAs(string fileName, IntPtr bmpInfo, IntPtr pixels)
        {
            try
            {
                BITMAPINFOHEADER bi = new BITMAPINFOHEADER();
                Marshal.PtrToStructure(bmpInfo, bi);
                int height = Math.Abs(bi.biHeight);
                // DIB rows are padded to 4 bytes: width 101 at 24 bits gives (2424 + 31) & ~31 =
                // 2432 bits, which is 304 bytes.
                int stride = ((bi.biWidth * bi.biBitCount + 31) & ~31) >> 3;
                // Any bit depth other than 8 is treated as 24-bit colour.
                using (Bitmap bmp = new Bitmap(bi.biWidth, height, bi.biBitCount == 8 ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb))
                {
                    if (bi.biBitCount == 8)
                    {
                        ColorPalette pal = bmp.Palette;
                        // A biClrUsed of 0 means a full 256-entry table.
                        int colors = bi.biClrUsed == 0 ? 256 : bi.biClrUsed;
                        for (int i = 0; i < colors; i++)
                        {
                            // The RGBQUAD palette entries follow the header at offset biSize. Read
                            // little-endian, each forms 0x00RRGGBB, and its alpha is then forced
                            // to 255.
                            int c = Marshal.ReadInt32(bmpInfo, bi.biSize + i * 4);
                            pal.Entries[i] = Color.FromArgb(255, Color.FromArgb(c));
                        }
                        bmp.Palette = pal;
                    }
                    BitmapData data = bmp.LockBits(new Rectangle(0, 0, bi.biWidth, height), ImageLockMode.WriteOnly, bmp.PixelFormat);
                    byte[] row = new byte[stride];
                    for (int y = 0; y < height; y++)
                    {
                        //biHeight 为正时 DIB 自下而上
                        int src = bi.biHeight > 0 ? height - 1 - y : y;
                        // Source rows step by the DIB stride, while destination rows step by the
                        // locked bitmap's own Stride.
                        Marshal.Copy(new IntPtr(pixels.ToInt64() + (long)src * stride), row, 0, stride);
                        Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), stride);
                    }
                    bmp.UnlockBits(data);
                    bmp.Save(fileName, ImageFormat.Bmp);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterErrorLog(ex.ToString());
                return false;
            }
        }
    }
}
