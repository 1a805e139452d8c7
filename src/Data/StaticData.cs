using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Melvenor.ScanApp.Data
{
    /// <summary>
    /// 全局静态数据：目录、文件名与共享图片
    /// </summary>
    public static class StaticData
    {
        //数据目录（设置与日志）
        public static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Melvenor", "ScanApp");
        public static readonly string SettingFile = "Setting.ini";
        public static readonly string SettingDefaultFile = "Setting_Default.ini";
        //扫描临时目录，同 Main.tempPath
        public static readonly string TempDataFolder = Path.Combine(Environment.GetEnvironmentVariable("TEMP") ?? Path.GetTempPath(), ConfigurationManager.AppSettings["smname"] ?? "ScanApp") + Path.DirectorySeparatorChar;
        //我的图片
        public static readonly string MyDocumentPic = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + Path.DirectorySeparatorChar;
        //Debug 版启动时显示的测试图片
        public static readonly string TestImageFile = Path.Combine(DataFolder, "test.jpg");
        public static readonly string HelpFile = "Help.html";

        //输出目录与当前图片
        public static string ImageFolder;
        public static string ImageFileName;
        public static string ImageFilePath;

        //调整对话框预览用的图片
        public static Bitmap _ViewBitmap;
        //预览框大小
        public static readonly Size Size = new Size(400, 500);
        //像素数小于此值时才做去网纹、锐度、颜色校正（A4 300DPI）
        public static readonly int SMSize = 2480 * 3508 + 1;
        //是否提供进纸器模式
        public static readonly bool IsSMMode = true;
        //屏幕大小
        public static Size FBlv
        {
            get { return Screen.PrimaryScreen.Bounds.Size; }
        }

#if DEBUG
        public static readonly bool IsDebug = true;
#else
        public static readonly bool IsDebug = false;
#endif

        public static string GetOSystem()
        {
            return Environment.OSVersion.ToString();
        }
    }
}
