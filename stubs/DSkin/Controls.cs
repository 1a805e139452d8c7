// 替身：DSkin 商业界面库的控件（原库无法获取），基于普通 WinForms 控件，只含程序调用到的成员。
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DSkin.Controls
{
    public class DSkinPanel : Panel
    {
        public DSkinPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
    }

    public class DSkinFlowLayoutPanel : FlowLayoutPanel
    {
        /// <summary>竖直滚动条</summary>
        public VScrollProperties VScrollBar
        {
            get { return VerticalScroll; }
        }
    }

    public class DSkinMenuStrip : MenuStrip
    {
        public Color TitleColor { get; set; }
    }

    public class DSkinToolStrip : ToolStrip
    {
    }

    public class DSkinProgressBar : ProgressBar
    {
    }

    public class DSkinTabControl : TabControl
    {
    }

    public class DSkinTabPage : TabPage
    {
    }

    /// <summary>下拉框：Items 为 DuiLabel，按其 Text 显示</summary>
    public class DSkinComboBox : ComboBox
    {
        public DSkinComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public Color BaseColor { get; set; } = Color.Gainsboro;
    }

    public class DSkinLabel : Label
    {
    }

    public class DSkinTextBox : TextBox
    {
    }

    public class DSkinCheckBox : CheckBox
    {
    }

    public class DSkinTrackBar : TrackBar
    {
    }
}

namespace DSkin.DirectUI
{
    /// <summary>轻量标签，用作 DSkinComboBox 的选项</summary>
    public class DuiLabel
    {
        public string Text { get; set; }
        public Font Font { get; set; }
        public System.Drawing.Text.TextRenderingHint TextRenderMode { get; set; }
        public ContentAlignment TextAlign { get; set; }
        public Color BackColor { get; set; }
        public Size Size { get; set; }
        /// <summary>
        /// Nothing raises these events in this stub, because the DuiLabel here is a plain object
        /// with no mouse input; in DSkin a DuiLabel is a drawn element that raises them as the
        /// pointer moves over it.
        /// </summary>
        public event EventHandler<MouseEventArgs> MouseEnter;
        public event EventHandler MouseLeave;

        public override string ToString()
        {
            return Text;
        }
    }
}
