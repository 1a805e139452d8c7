/*
 * A self-drawn bar that fills a share of its width in ForeColor and centres the percentage and the
 * page count over it. UserPaint with double buffering lets OnPaint draw everything without
 * flicker, and every setter repaints through Invalidate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// 扫描进度条：显示进度与已扫描的页数，背景可半透明
    /// </summary>
    public class TSmartProgressBar : Control
    {
        private int value;
        private int maximum = 100;
        private int page;

        public TSmartProgressBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            ForeColor = Color.FromArgb(255, 80, 150, 230);
        }

        public int Value
        {
            get { return value; }
            // Clamped to 0..Maximum, so 150 with Maximum 100 is stored as 100, and -5 is stored as
            // 0.
            set { this.value = Math.Max(0, Math.Min(value, maximum)); Invalidate(); }
        }

        public int Maximum
        {
            get { return maximum; }
            // Kept at 1 or more so OnPaint never divides by zero; Value is pulled down if it now
            // exceeds the new maximum.
            set { maximum = Math.Max(1, value); this.value = Math.Min(this.value, maximum); Invalidate(); }
        }

        //已扫描页数
        public int Page
        {
            get { return page; }
            set { page = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Integer arithmetic: Width 200, value 37 and maximum 100 give a 74-pixel bar, and the
            // text reads "37%  " followed by the page count.
            Rectangle bar = new Rectangle(0, 0, Width * value / maximum, Height);
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.FillRectangle(brush, bar);
            }
            string text = string.Format("{0}%  {1}", value * 100 / maximum, page);
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
