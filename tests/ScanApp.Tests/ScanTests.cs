/*
 * Tests ScanCommon on a plain form, away from the main window, and then Gdip.SaveDIBAs. Document
 * writes the page bitmaps named in TWAIN_PAGES, and Data builds a ScanData with five varying
 * values. Scan creates ScanCommon by reflection, collects every event it raises and pumps messages
 * until the run ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Melvenor.ScanApp;
using Melvenor.ScanApp.Data;
using Melvenor.ScanApp.Ex;
using Melvenor.ScanApp.Ex.SM;
using Xunit;

namespace ScanApp.Tests
{
    /// <summary>
    /// 扫描：经 ScanCommon 与 stubs/win32 的 TWAIN 扫描仪替身
    /// </summary>
    public class ScanTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh GUID folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "scan-test-" + Guid.NewGuid().ToString("N"));

        //整块玻璃 8.5 x 11.7 英寸、20 DPI 的文档，左上角 1 英寸见方涂成 corner 色
        private string Document(string name, Color corner)
        {
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name);
            using (Bitmap b = new Bitmap(170, 234, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                using (SolidBrush brush = new SolidBrush(corner)) g.FillRectangle(brush, 0, 0, 20, 20);
                b.Save(file, ImageFormat.Bmp);
            }
            return file;
        }

        //用 ScanCommon 扫描，驱动消息循环直到出现 lastEvent（或出错），返回全部事件
        private List<PassDataEventArgs> Scan(ScanData sd, string lastEvent)
        {
            // Locked on every access because the handler may run on the scan task's thread while
            // this thread polls.
            List<PassDataEventArgs> events = new List<PassDataEventArgs>();
            Directory.CreateDirectory(dir);
            // ImageFolder is static, so each Scan call points it at this test's own out folder.
            StaticData.ImageFolder = Path.Combine(dir, "out") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(StaticData.TempDataFolder);
            using (Form form = new Form())
            {
                form.Show();
                Type type = typeof(Main).Assembly.GetType("Melvenor.ScanApp.ScanCommon");
                object scan = Activator.CreateInstance(type, form.Handle);
                EventInfo ev = type.GetEvent("PassDataBetweenForm");
                Action<object, PassDataEventArgs> add = (s, e) => { lock (events) events.Add(e); };
                // CreateDelegate rebinds the lambda's method to the event's own handler type,
                // because the Action itself cannot be cast to that type.
                ev.AddEventHandler(scan, Delegate.CreateDelegate(ev.EventHandlerType, add.Target, add.Method));
                type.GetMethod("AddMessageFilter").Invoke(scan, null);
                // StartScan runs on a pool thread so this thread stays free to pump messages.
                System.Threading.Tasks.Task.Run(() => type.GetMethod("StartScan").Invoke(scan, new object[] { sd }));
                //也等传输任务结束（finish）：它还在取页时，下一个测试的扫描页会被它取走
                Func<bool> done = () => { lock (events) return events.Exists(e => e.EventStr == "exit" || e.EventStr == "error" || e.EventStr == "inError") || events.Exists(e => e.EventStr == lastEvent) && events.Exists(e => e.EventStr == "finish"); };
                try
                {
                    for (int i = 0; i < 300 && !done(); i++)
                    {
                        //程序里进度条不停重绘，窗口消息经消息过滤器交给扫描仪；这里靠重绘窗体
                        form.Invalidate();
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }
                }
                finally { type.GetMethod("EndingScan").Invoke(scan, null); }
            }
            return events;
        }

        private static ScanData Data(short color, short size, short count, int displayColor, bool preview)
        {
            ScanData sd = new ScanData(color, FBLV.FBLV_100, size, 0, count, false, Size.Empty, false, 0, 0, FBLV.FBLV_100, 1, displayColor, preview, false, false, false);
            sd.SetConfig(10, 128, 0, 0, 0, 0);
            return sd;
        }

        [Fact]
        public void FeederScanSavesEveryPageInRequestedSizeAndColourMode()
        {
            // The black and white corners tell the two pages apart after sorting, so the last
            // assert also checks page order.
            Environment.SetEnvironmentVariable("TWAIN_PAGES", Document("a.bmp", Color.Black) + ":" + Document("b.bmp", Color.White));
            var events = Scan(Data(SC.SC_Gray, PageRange.PageRange_A5, -1, 1, false), "image");
            Assert.Contains(events, e => e.EventStr == "image");
            string[] files = Directory.GetFiles(StaticData.ImageFolder, "*.bmp");
            Array.Sort(files);
            Assert.Equal(2, files.Length);
            int[] corner = new int[2];
            for (int i = 0; i < 2; i++)
            {
                using (Bitmap b = new Bitmap(files[i]))
                {
                    //A5 148 x 210 mm，100 DPI
                    Assert.Equal(new Size(583, 827), b.Size);
                    Assert.Equal(PixelFormat.Format8bppIndexed, b.PixelFormat);
                    // At 100 DPI, (50, 50) is half an inch in, inside the one-inch corner, while
                    // (150, 150) lies outside it and must be white.
                    corner[i] = b.GetPixel(50, 50).R;
                    Assert.Equal(255, b.GetPixel(150, 150).R);
                }
            }
            Assert.Equal(new[] { 0, 255 }, corner);
        }

        [Fact]
        public void PreviewShowsThePageAndSavesNothing()
        {
            Environment.SetEnvironmentVariable("TWAIN_PAGES", Document("a.bmp", Color.Red));
            var events = Scan(Data(SC.SC_Color, PageRange.PageRange_A4, 1, 0, true), "image");
            PassDataEventArgs image = events.Find(e => e.EventStr == "image");
            Assert.NotNull(image);
            // A4 is 210 x 297 mm at 100 DPI, so 826.8 and 1169.3 round to 827 x 1169; the preview
            // image arrives in the event rather than in a file.
            Assert.Equal(new Size(827, 1169), image.PicBox.Size);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)image.PicBox).GetPixel(50, 50).ToArgb());
            Assert.False(Directory.Exists(StaticData.ImageFolder) && Directory.GetFiles(StaticData.ImageFolder).Length > 0);
        }

        [Fact]
        public void EmptyFeederGivesTheScannersError()
        {
            Environment.SetEnvironmentVariable("TWAIN_PAGES", "");
            var events = Scan(Data(SC.SC_Color, PageRange.PageRange_A4, -1, 0, false), "image");
            // Exit ends the wait at once, and it must be the only event, with the scanner's
            // message carried in File.
            PassDataEventArgs exit = Assert.Single(events);
            Assert.Equal("exit", exit.EventStr);
            Assert.Equal("There is no paper in the feeder", exit.File);
        }

        [Fact]
        public void SaveDIBAsWritesGreyAndColourDIBsTopRowFirst()
        {
            Directory.CreateDirectory(dir);
            //2 x 2 像素，自下而上：下一行 (10, 20)，上一行 (30, 40)
            byte[][] rows = { new byte[] { 10, 20 }, new byte[] { 30, 40 } };
            foreach (short bits in new short[] { 8, 24 })
            {
                // Rows pad to 4 bytes: for 8 bits, (16 + 31) & ~31 = 32 bits, which is 4 bytes;
                // for 24 bits the result is 64 bits, or 8 bytes. Only 8-bit needs a 256-entry
                // palette.
                int stride = ((2 * bits + 31) & ~31) >> 3, colors = bits == 8 ? 256 : 0;
                IntPtr dib = Marshal.AllocHGlobal(40 + colors * 4 + stride * 2);
                // A BITMAPINFOHEADER is written as ten ints; the fourth packs planes 1 in the low
                // half and the bit count in the high half.
                int[] header = { 40, 2, 2, 1 | bits << 16, 0, stride * 2, 0, 0, colors, 0 };
                Marshal.Copy(header, 0, dib, header.Length);
                // i * 0x010101 sets blue, green and red to i, which gives a grey ramp, so index 30
                // reads back as grey 30.
                for (int i = 0; i < colors; i++) Marshal.WriteInt32(dib, 40 + i * 4, i * 0x010101);
                IntPtr pixels = dib + 40 + colors * 4;
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 2; x++)
                        for (int c = 0; c < bits / 8; c++) Marshal.WriteByte(pixels, y * stride + x * bits / 8 + c, rows[y][x]);
                string file = Path.Combine(dir, bits + ".bmp");
                Assert.True(Gdip.SaveDIBAs(file, dib, pixels));
                Marshal.FreeHGlobal(dib);
                using (Bitmap b = new Bitmap(file))
                {
                    Assert.Equal(bits == 8 ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb, b.PixelFormat);
                    // The height is positive, so the DIB is bottom-up: memory row 0 (10, 20) must
                    // land as the file's bottom row and (30, 40) on top.
                    Assert.Equal(new byte[] { 30, 40, 10, 20 }, new[] { b.GetPixel(0, 0).G, b.GetPixel(1, 0).G, b.GetPixel(0, 1).G, b.GetPixel(1, 1).G });
                }
            }
        }
    }
}
