/*
 * xUnit tests of the image pipeline. They build synthetic bitmaps with known pixel values, run the
 * ImageHelper adjustments, conversions, cropping and PDF output on them, and check pixels, sizes
 * and page counts. Several tests start a real Main form through TestUtil with a generated picture
 * as the shown image. They then call its private handlers and fields by reflection and read the
 * results from its picture boxes. Dialog tests open the adjustment window, move its slider and
 * pump messages until the preview settles; CloseAll must close the window again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Melvenor.ScanApp;
using Melvenor.ScanApp.Data;
using Melvenor.ScanApp.Ex.Image;
using PdfSharp.Pdf.IO;
using Xunit;
using static ScanApp.Tests.TestUtil;

namespace ScanApp.Tests
{
    public class ImageTests
    {
        //R 随 x、G 随 y 变化，B 固定：每个像素的颜色都不同
        static Bitmap Picture(int w = 100, int h = 80)
        {
            // 24bpp RGB keeps the SetPixel values exactly. With w=100, x=20 gives R=5100/99=51 and
            // x=99 gives R=255. Both w and h must be at least 2, or the division by w-1 or h-1 is
            // by zero.
            Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    b.SetPixel(x, y, Color.FromArgb(x * 255 / (w - 1), y * 255 / (h - 1), 128));
            return b;
        }

        static void AssertSamePixels(Bitmap a, Bitmap b)
        {
            Assert.Equal(a.Size, b.Size);
            for (int y = 0; y < a.Height; y++)
                for (int x = 0; x < a.Width; x++)
                    Assert.Equal(a.GetPixel(x, y).ToArgb(), b.GetPixel(x, y).ToArgb());
        }

        static void SetField(object o, string name, object value)
        {
            // The field is looked up on the runtime type, public or not. If the name does not
            // exist, GetField returns null and the SetValue call throws NullReferenceException.
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
        }

        static Image Shown(Main main)
        {
            return Field<PictureBox>(main, "pictureBox1").Image;
        }

        //像 Debug 版启动一样显示测试图片
        static Main StartWithPicture(Bitmap picture)
        {
            Directory.CreateDirectory(StaticData.DataFolder);
            // The picture is saved as JPEG, so the pixels shown can differ slightly from the
            // generated ones. For that reason, the form tests compare against the shown image
            // rather than the source bitmap.
            picture.Save(StaticData.TestImageFile, ImageFormat.Jpeg);
            try
            {
                return StartFresh();
            }
            finally
            {
                // Runs whether StartFresh returns or throws, so the test image file exists only
                // while the form starts.
                File.Delete(StaticData.TestImageFile);
            }
        }

        static string NewFolder()
        {
            // A GUID name gives each call its own new folder. The trailing separator lets callers
            // append a bare file name.
            string dir = Path.Combine(Path.GetTempPath(), "img-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        static int Pages(string pdf)
        {
            // Import mode opens the document so its pages can be read; the using block disposes it
            // once PageCount is read.
            using (var doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import)) return doc.PageCount;
        }

        [Fact]
        public void NeutralAdjustmentsLeavePixelsUnchanged()
        {
            Bitmap p = Picture();
            // Neutral settings must give pixel-identical results: brightness 0, contrast 0, gamma
            // 1.0, GetPGD with 0 and ToYSXZ with 0.
            AssertSamePixels(p, ImageHelper.KiLighten(p, 0));
            AssertSamePixels(p, ImageHelper.KiContrast(p, 0));
            AssertSamePixels(p, ImageHelper.KiGamma(p, 1.0f));
            AssertSamePixels(p, ImageHelper.GetPGD(p, 0, StaticData.TempDataFolder));
            AssertSamePixels(p, ImageHelper.ToYSXZ(p, 0));
        }

        [Fact]
        public void AdjustmentsMovePixelsTheRightWay()
        {
            Bitmap p = Picture();
            Color dark = p.GetPixel(20, 20), light = p.GetPixel(80, 60);

            // Pixel (20,20) is R=51, G=64, B=128. Brightening by 40 must add exactly 40 to each
            // channel, giving R=91 and B=168, because no channel reaches 255.
            Color c = ImageHelper.KiLighten(p, 40).GetPixel(20, 20);
            Assert.Equal(dark.R + 40, c.R);
            Assert.Equal(dark.B + 40, c.B);
            Assert.True(ImageHelper.KiLighten(p, -40).GetPixel(20, 20).R < dark.R);

            Bitmap more = ImageHelper.KiContrast(p, 50);
            // Positive contrast must push channels away from the middle: the dark R of 51 falls
            // and the light pixel's R of 206 at (80,60) rises. Contrast -50 must pull the dark R
            // up instead.
            Assert.True(more.GetPixel(20, 20).R < dark.R);
            Assert.True(more.GetPixel(80, 60).R > light.R);
            Bitmap less = ImageHelper.KiContrast(p, -50);
            Assert.True(less.GetPixel(20, 20).R > dark.R);

            Bitmap gamma = ImageHelper.KiGamma(p, 2.0f);
            // Gamma 2.0 must raise the mid-tone R of 128 at (50,40) while an R of 255 at (99,0)
            // stays 255; gamma 0.5 must lower the mid-tone.
            Assert.True(gamma.GetPixel(50, 40).R > p.GetPixel(50, 40).R);
            Assert.Equal(255, gamma.GetPixel(99, 0).R);
            Assert.True(ImageHelper.KiGamma(p, 0.5f).GetPixel(50, 40).R < p.GetPixel(50, 40).R);

            //颜色校正：偏红的像素更红、绿更少
            Color red = p.GetPixel(90, 10), sat = ImageHelper.ToYSXZ(p, 0.4f).GetPixel(90, 10);
            // Pixel (90,10) starts at R=231, G=32, B=128. After ToYSXZ with 0.4, its red must be
            // higher and its green lower.
            Assert.True(sat.R > red.R && sat.G < red.G);
        }

        [Fact]
        public void ToneSharpensAndDescreenSmoothsAnEdge()
        {
            //左半深灰、右半浅灰
            Bitmap p = new Bitmap(20, 10, PixelFormat.Format24bppRgb);
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 20; x++)
                    p.SetPixel(x, y, x < 10 ? Color.FromArgb(80, 80, 80) : Color.FromArgb(180, 180, 180));

            // With amount 1.0, the pixels on each side of the edge between x=9 and x=10 must
            // overshoot, one below 80 and the other above 180. A pixel far from the edge, at x=2,
            // must keep 80.
            Bitmap sharp = ImageHelper.GetPGD(p, 1.0f, StaticData.TempDataFolder);
            Assert.True(sharp.GetPixel(9, 5).R < 80);
            Assert.True(sharp.GetPixel(10, 5).R > 180);
            Assert.Equal(80, sharp.GetPixel(2, 5).R);

            // GetQWW must blend the edge pixel at x=9 to a value strictly between the two greys,
            // yet leave x=17, away from the edge, at exactly 180.
            Bitmap smooth = ImageHelper.GetQWW(p, StaticData.TempDataFolder);
            Assert.InRange(smooth.GetPixel(9, 5).R, 81, 179);
            Assert.Equal(180, smooth.GetPixel(17, 5).R);
        }

        [Fact]
        public void GreyAndBlackAndWhiteByThreshold()
        {
            Bitmap p = Picture();
            Bitmap gray = ImageHelper.RGB2Gray(p);
            // The grey result must be an 8-bit indexed bitmap whose read-back colours have R=G=B.
            Assert.Equal(PixelFormat.Format8bppIndexed, gray.PixelFormat);
            Color g = gray.GetPixel(90, 10), src = p.GetPixel(90, 10);
            Assert.True(g.R == g.G && g.G == g.B);
            // The expected level uses the BT.601 luma weights. For (231,32,128) that is
            // 69.07+18.78+14.59, about 102, and one level of rounding either way is accepted.
            int expected = (int)Math.Round(src.R * 0.299 + src.G * 0.587 + src.B * 0.114);
            Assert.InRange(g.R, expected - 1, expected + 1);

            Bitmap bw = ImageHelper.GTo2Bit(gray, 128);
            Assert.Equal(PixelFormat.Format1bppIndexed, bw.PixelFormat);
            // Every third column of row 40 must be white exactly when its grey level is at least
            // 128. The final check uses threshold 256, which is above any 8-bit level, so even the
            // bright corner (99,79) must come out black.
            for (int x = 0; x < 100; x += 3)
            {
                int level = gray.GetPixel(x, 40).R;
                Assert.Equal(level >= 128 ? 255 : 0, bw.GetPixel(x, 40).R);
            }
            //阈值越高，白的越少
            Assert.Equal(0, ImageHelper.GTo2Bit(gray, 256).GetPixel(99, 79).R);
        }

        [Fact]
        public void CropAtHalfZoomTakesTheFrameFromTheFullImage()
        {
            Bitmap p = Picture();
            // The frame (10,5), 30x20, is given in shown coordinates at zoom 0.5, so it maps to
            // (20,10), 60x40, in the full image; pixels (20,10) and (79,49) must become the cut's
            // corners. In the last check, without a zoom, a 40x40 frame from (90,50) on a 100x80
            // image keeps only the 10x30 inside it.
            Bitmap cut = new ImageCutHelper(10, 5, 30, 20, 0.5).ImageCut(p);
            Assert.Equal(new Size(60, 40), cut.Size);
            Assert.Equal(p.GetPixel(20, 10), cut.GetPixel(0, 0));
            Assert.Equal(p.GetPixel(79, 49), cut.GetPixel(59, 39));
            //超出原图的部分不取
            Assert.Equal(new Size(10, 30), new ImageCutHelper(90, 50, 40, 40).ImageCut(p).Size);
        }

        [Fact]
        public void DraggingAFrameOnTheShownImageCutsItFromTheFullImage()
        {
            var main = StartWithPicture(Picture(400, 300));
            try
            {
                // Zoom is forced to 0.5 by reflection. A drag from (20,10) to (70,40), a 50x30
                // frame on the box, must then cut 100x60 starting at pixel (40,20) of the image
                // held by pictureBox1. MouseDown has to be called before MouseUp.
                SetField(main, "imageZoom", 0.5);
                var box = Field<PictureBox>(main, "pictureBox1");
                Call(main, "pictureBox1_MouseDown", box, new MouseEventArgs(MouseButtons.Left, 1, 20, 10, 0));
                Call(main, "pictureBox1_MouseUp", box, new MouseEventArgs(MouseButtons.Left, 1, 70, 40, 0));
                var cut = (Bitmap)Field<PictureBox>(main, "pictureBox3").Image;
                Assert.Equal(new Size(100, 60), cut.Size);
                Assert.Equal(((Bitmap)Shown(main)).GetPixel(40, 20), cut.GetPixel(0, 0));
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void SaveWritesEachFormatAtTheShownSize()
        {
            var main = StartWithPicture(Picture(160, 120));
            try
            {
                Directory.CreateDirectory(StaticData.ImageFolder);
                // The output name is the first scanned file's name without extension, inside
                // ImageFolder. Old outputs are deleted first, so each check reads a file written
                // by this test.
                string name = StaticData.ImageFolder + Path.GetFileNameWithoutExtension(Field<List<string>>(main, "imageList")[0]);
                foreach (var ext in new[] { ".jpg", ".bmp", ".tiff", ".pdf" }) File.Delete(name + ext);
                // Saving once with each of the four format choices must produce all four files.
                for (int i = 0; i < 4; i++)
                {
                    Combo(main, "dSkinComboBox_gs").SelectedIndex = i;
                    main.Save();
                }
                foreach (var ext in new[] { ".jpg", ".bmp", ".tiff" })
                    using (var saved = new Bitmap(name + ext)) Assert.Equal(Shown(main).Size, saved.Size);
                // The JPEG must carry 300 dpi, and the PDF must have exactly one page.
                using (var jpg = new Bitmap(name + ".jpg")) Assert.Equal(300, jpg.HorizontalResolution);
                Assert.Equal(1, Pages(name + ".pdf"));
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void SaveBitmapStoresGreyPngAndBlackAndWhiteTiff()
        {
            string dir = NewFolder();
            Bitmap p = Picture();
            // Mode 1 must store a grey PNG of the original size. Mode 2 is used to store a
            // black-and-white image as TIFF, also at full size.
            ImageHelper.SaveBitmap(p, dir + "g.png", ImageFormat.Png, 1);
            using (var png = new Bitmap(dir + "g.png"))
            {
                Assert.Equal(p.Size, png.Size);
                Color c = png.GetPixel(90, 10);
                Assert.True(c.R == c.G && c.G == c.B);
            }
            ImageHelper.SaveBitmap(ImageHelper.GTo2Bit(p, 128), dir + "bw.tif", ImageFormat.Tiff, 2);
            using (var tif = new Bitmap(dir + "bw.tif")) Assert.Equal(p.Size, tif.Size);
        }

        [Fact]
        public void PdfOfTwoImagesHasTwoPagesAndJoinedWithAOnePagePdfThree()
        {
            string dir = NewFolder();
            Picture().Save(dir + "a.jpg", ImageFormat.Jpeg);
            // The sources differ in format and pixel depth: a 24-bit JPEG, an 8-bit grey 50x70 BMP
            // and a 1-bit PNG.
            ImageHelper.RGB2Gray(Picture(50, 70)).Save(dir + "b.bmp", ImageFormat.Bmp);
            ImageHelper.GTo2Bit(Picture(), 100).Save(dir + "c.png", ImageFormat.Png);
            ImageHelper.ImageToPdf(new List<string> { dir + "a.jpg", dir + "b.bmp" }, dir + "two.pdf");
            ImageHelper.ImageToPdf(new List<string> { dir + "c.png" }, dir + "one.pdf");
            Assert.Equal(2, Pages(dir + "two.pdf"));
            using (var doc = PdfReader.Open(dir + "two.pdf", PdfDocumentOpenMode.Import))
                Assert.Equal(70.0 / 50, doc.Pages[1].Height.Point / doc.Pages[1].Width.Point, 3);

            // three.pdf is built from two.pdf and one.pdf, so it must have 2+1 pages.
            ImageHelper.InsertToOnePdf(dir + "two.pdf", dir + "three.pdf", dir + "one.pdf");
            Assert.Equal(3, Pages(dir + "three.pdf"));
        }

        [Fact]
        public void RotateRightThenLeftTurnsTheShownImage()
        {
            var main = StartWithPicture(Picture(160, 120));
            try
            {
                // Copied first, so the comparison does not depend on the shown object staying the
                // same after rotation.
                Bitmap before = new Bitmap(Shown(main));
                Click(main, "toolStripButton_r90_Click");
                Bitmap right = (Bitmap)Shown(main);
                // A right turn swaps 160x120 to 120x160, so the old top-left pixel lands at x=119
                // of row 0. The left turn after it must restore every pixel exactly.
                Assert.Equal(new Size(120, 160), right.Size);
                //右转：原左上角到右上角
                Assert.Equal(before.GetPixel(0, 0), right.GetPixel(119, 0));
                Click(main, "toolStripButton_l90_Click");
                AssertSamePixels(before, (Bitmap)Shown(main));
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void ZoomButtonsChangeTheShownSizeAndLabel()
        {
            var main = StartWithPicture(Picture(400, 300));
            try
            {
                var box = Field<PictureBox>(main, "pictureBox1");
                var label = Field<ToolStripLabel>(main, "toolStripLabel_imageZoom");
                // At 100% the box is exactly as wide as the 400-pixel image. After that, the label
                // must show box width divided by image width in the {0:0%} format; a 480-pixel
                // box, for example, reads "120%".
                Click(main, "toolStripButton_yuan_Click");
                Assert.Equal("100%", label.Text);
                Assert.Equal(400, box.Width);
                Click(main, "toolStripButton_big_Click");
                Assert.True(box.Width > 400);
                Assert.Equal(string.Format("{0:0%}", box.Width / 400.0), label.Text);
                Click(main, "toolStripButton_small_Click");
                Click(main, "toolStripButton_small_Click");
                Assert.True(box.Width < 400);
                Assert.Equal(string.Format("{0:0%}", box.Width / 400.0), label.Text);
                // After ShiPing the image must touch the right panel on one side: its width
                // reaches the panel width minus 20, or its height reaches the panel height. The
                // label must show imageZoom.
                Click(main, "toolStripButton_ShiPing_Click");
                var panel = Field<Control>(main, "dSkinPanel_Center_right");
                Assert.True(box.Width == panel.Width - 20 || box.Height == panel.Height);
                Assert.Equal(string.Format("{0:0%}", Field<double>(main, "imageZoom")), label.Text);
            }
            finally { main.Dispose(); }
        }

        //打开调整对话框，滑块移到 value，等预览更新
        static F_ImageDetail OpenDialog(Main main, string handler, int value, out Bitmap preview)
        {
            Click(main, handler);
            // detailForm is the dialog the handler opened, and the main form must be disabled
            // while it is open.
            var f = main.detailForm;
            var box = Field<PictureBox>(f, "pictureBox1");
            Assert.False(main.Enabled);
            f.dSkinTrackBar1.Value = value;
            //等到预览 0.5 秒不再变化
            Image last = null;
            DateTime changed = DateTime.Now, end = changed.AddSeconds(10);
            // DoEvents lets the form process the posted preview updates. If no preview ever
            // appears, last stays null and the wait runs the full 10 seconds, in which case the
            // returned preview can be null.
            while (DateTime.Now < end && (last == null || DateTime.Now - changed < TimeSpan.FromMilliseconds(500)))
            {
                Application.DoEvents();
                if (box.Image != last) { last = box.Image; changed = DateTime.Now; }
                System.Threading.Thread.Sleep(20);
            }
            preview = (Bitmap)box.Image;
            return f;
        }

        //预览线程不停，测试进程就不会退出
        static void CloseAll(Main main)
        {
            // Closes the dialog only while it is still open, before the main form is disposed.
            if (!main.imageDetailClosed) main.detailForm.Close();
            main.Dispose();
        }

        [Fact]
        public void BrightnessDialogPreviewsAndOkKeepsTheValue()
        {
            var main = StartFresh();
            try
            {
                // The dialog reads StaticData._ViewBitmap, so it is set before the dialog opens.
                StaticData._ViewBitmap = Picture();
                Bitmap preview;
                var f = OpenDialog(main, "toolStripButton_adv_lddbd_Click", 60, out preview);
                Assert.Equal("60", f.dSkinTextBox1.Text);
                // Brightness 60 must turn R=51 at (20,20) into 111, with 255 as the cap.
                Assert.Equal(Math.Min(255, StaticData._ViewBitmap.GetPixel(20, 20).R + 60), preview.GetPixel(20, 20).R);
                Click(f, "button_ok_Click");
                Assert.True(main.Enabled);
                Assert.True(main.imageDetailClosed);
                // OK must re-enable the main form, mark the dialog closed, keep LD=60 and write
                // ld=60 to the settings file.
                Assert.Equal(60, main.advConfig.LD);
                Assert.Contains("ld=60", File.ReadAllText(SettingPath));
            }
            finally { CloseAll(main); }
        }

        [Fact]
        public void GammaDialogShowsTenthsAndCancelKeepsTheSetting()
        {
            var main = StartFresh();
            try
            {
                StaticData._ViewBitmap = Picture();
                Bitmap preview;
                var f = OpenDialog(main, "toolStripButton_adv_gamma_Click", 25, out preview);
                // Slider value 25 is shown as 2.5, in tenths; the expected string uses the current
                // culture's decimal separator.
                Assert.Equal((2.5).ToString(), f.dSkinTextBox1.Text);
                Assert.True(preview.GetPixel(50, 40).R > StaticData._ViewBitmap.GetPixel(50, 40).R);
                Click(f, "button_cancel_Click");
                Assert.True(main.Enabled);
                // Cancel must keep the stored 10 (1.0) both in memory and in the settings file.
                Assert.Equal(10, main.advConfig.GAMMA);
                Assert.Contains("gamma=10", File.ReadAllText(SettingPath));
            }
            finally { CloseAll(main); }
        }
    }
}
