/*
 * Describes one scan. It holds constant codes for colour mode, resolution and page size, plus a
 * parameter object. The constructor fills the basic options, and SetConfig fills the advanced
 * adjustment values. Those advanced values stay 0 until SetConfig is called, so code that needs
 * them must call it after construction.
 */
using System.Drawing;

namespace Melvenor.ScanApp.Ex.SM
{
    //色彩模式（TWAIN 像素类型）
    public static class SC
    {
        /// <summary>
        /// The values follow the TWAIN pixel types: black-and-white is 0, grey is 1 and RGB is 2.
        /// </summary>
        public const short SC_Black = 0;
        public const short SC_Gray = 1;
        public const short SC_Color = 2;
    }

    //分辨率
    public static class FBLV
    {
        public const short FBLV_75 = 75;
        public const short FBLV_100 = 100;
        public const short FBLV_150 = 150;
        public const short FBLV_300 = 300;
        public const short FBLV_600 = 600;
        public const short FBLV_1200 = 1200;
    }

    //扫描幅面（TWAIN TWSS_*）
    public static class PageRange
    {
        /// <summary>
        /// 0 means no fixed size; the other codes are TWAIN standard-size values.
        /// </summary>
        public const short PageRange_NONE = 0;
        public const short PageRange_A4 = 1;
        public const short PageRange_B5 = 2;
        public const short PageRange_USLETTER = 3;
        public const short PageRange_A5 = 5;
    }

    /// <summary>
    /// 一次扫描的参数
    /// </summary>
    public class ScanData
    {
        /// <summary>
        /// Arguments are copied into the properties with matching names; the advanced values are
        /// set separately through SetConfig.
        /// </summary>
        public ScanData(short color, short resolutionRatio, short size, int brightness, short count, bool isUserSetRange, Size range,
            bool isChangeDPI, int zoom, int rotate, int displayRes, int format, int displayColor, bool isPreview, bool doSharp,
            bool saveToOnePdfChecked, bool isInsertToOnePdf)
        {
            Color = color;
            ResolutionRatio = resolutionRatio;
            Size = size;
            Count = count;
            IsUserSetRange = isUserSetRange;
            Range = range;
            IsChangeDPI = isChangeDPI;
            Zoom = zoom;
            Rotate = rotate;
            DisplayRes = displayRes;
            Format = format;
            DisplayColor = displayColor;
            IsPreview = isPreview;
            DoSharp = doSharp;
            SaveToOnePdfChecked = saveToOnePdfChecked;
            IsInsertToOnePdf = isInsertToOnePdf;
        }

        //高级设置：伽马、阈值、对比度、亮度、颜色校正、色调
        public void SetConfig(int gamma, int fz, int dbd, int ld, int colorChange, int sd)
        {
            // Overwrites all six advanced values together, so a second call replaces the whole
            // earlier set.
            GAMMA = gamma;
            FZ = fz;
            DBD = dbd;
            LD = ld;
            ColorChange = colorChange;
            SD = sd;
        }

        public short Color { get; set; }
        public short ResolutionRatio { get; set; }
        /// <summary>
        /// A short code, unlike Range, which holds a width and a height.
        /// </summary>
        public short Size { get; set; }
        public short Count { get; set; }
        public bool IsUserSetRange { get; set; }
        public Size Range { get; set; }
        public bool IsChangeDPI { get; set; }
        public int Zoom { get; set; }
        public int Rotate { get; set; }
        public int DisplayRes { get; set; }
        public int Format { get; set; }
        public int DisplayColor { get; set; }
        public bool IsPreview { get; set; }
        public bool DoSharp { get; set; }
        public bool SaveToOnePdfChecked { get; set; }
        public bool IsInsertToOnePdf { get; set; }
        public int GAMMA { get; set; }
        public int FZ { get; set; }
        public int DBD { get; set; }
        public int LD { get; set; }
        public int ColorChange { get; set; }
        public int SD { get; set; }
    }
}
