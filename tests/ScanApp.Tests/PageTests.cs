/*
 * Runs the main form through a two-page scan, then checks save, paging and delete against the
 * shown page. Handlers, private lists and controls are reached through TestUtil reflection, and
 * CatchMessage answers any message box, so a null result means none appeared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Melvenor.ScanApp.Ex.Global;
using Xunit;
using static ScanApp.Tests.TestUtil;

namespace ScanApp.Tests
{
    /// <summary>
    /// 在主窗体里扫描之后马上保存、翻页、删除
    /// </summary>
    public class PageTests
    {
        [Fact]
        public void AfterAFeederScanSavePagingAndDeleteWorkOnTheShownPage()
        {
            string dir = Path.Combine(Path.GetTempPath(), "page-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string[] pages = { Path.Combine(dir, "a.bmp"), Path.Combine(dir, "b.bmp") };
            //整块玻璃 8.5 x 11.7 英寸、20 DPI 的文档
            foreach (string page in pages)
                using (Bitmap b = new Bitmap(170, 234, PixelFormat.Format24bppRgb)) b.Save(page, ImageFormat.Bmp);
            // Set before StartFresh; the asserts below expect one scanned page per listed file,
            // two here.
            Environment.SetEnvironmentVariable("TWAIN_PAGES", string.Join(":", pages));
            var main = StartFresh();
            try
            {
                main.formConfig.ImageFolder = Path.Combine(dir, "out") + Path.DirectorySeparatorChar;
                //送纸器、灰度、75 DPI、A5
                Combo(main, "dSkinComboBox_smms").SelectedIndex = 1;
                Combo(main, "dSkinComboBox_scms").SelectedIndex = 1;
                Combo(main, "dSkinComboBox_fblv").SelectedIndex = 0;
                Combo(main, "dSkinComboBox_smqy").SelectedIndex = 2;
                Assert.Null(CatchMessage(() =>
                {
                    Click(main, "toolStripButton_scan_Click");
                    //等到页面显示出来、扫描结束
                    for (int i = 0; i < 300 && (Field<bool>(main, "msgfilterM") || Field<ToolStripLabel>(main, "toolStripLabel_imageInfo").Text == ""); i++)
                    {
                        // Each pass queues a repaint for DoEvents to pump, and 300 passes of 100
                        // ms cap the wait near 30 seconds.
                        main.Invalidate();
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }
                }));
                // Each list holds one path per scanned page, and both must reach two entries.
                List<string> temp = Field<List<string>>(main, "imageList"), output = Field<List<string>>(main, "imageMailList");
                Assert.Equal(2, temp.Count);
                Assert.Equal(2, output.Count);

                //显示的是第 1 页：可以往下翻，不能往上翻
                Assert.True(Field<ToolStripButton>(main, "toolStripButton_next").Enabled);
                Assert.False(Field<ToolStripButton>(main, "toolStripButton_pre").Enabled);
                // Deleting the first output file makes its return proof that save wrote the page
                // now shown.
                File.Delete(output[0]);
                Assert.Null(CatchMessage(() => Click(main, "toolStripButton_save_Click")));
                Assert.True(File.Exists(output[0]));

                //翻页释放上一页的图框与图，往下翻、往上翻都一样
                foreach (string button in new[] { "toolStripButton_next_Click", "toolStripButton_pre_Click", "toolStripButton_next_Click" })
                {
                    // The box and image are captured before the click because the handler replaces
                    // the box; Width on a disposed GDI+ image throws ArgumentException, which
                    // proves the image was freed.
                    PictureBox shown = Field<PictureBox>(main, "pictureBox1");
                    Image image = shown.Image;
                    Click(main, button);
                    Assert.True(shown.IsDisposed);
                    Assert.Throws<ArgumentException>(() => image.Width);
                }
                // Next, previous, next leaves page 2 shown, so delete, confirmed with Yes, must
                // remove only the second page's files.
                Assert.Equal(Language.HintMsg15, CatchMessage(() => Click(main, "toolStripButton_del_Click"), DialogResult.Yes));
                Assert.False(File.Exists(temp[1]) || File.Exists(output[1]));
                Assert.True(File.Exists(temp[0]) && File.Exists(output[0]));
            }
            finally { main.Dispose(); }
        }
    }
}
