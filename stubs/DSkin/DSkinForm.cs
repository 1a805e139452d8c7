// 替身：DSkin 商业界面库的 DSkinForm（原库无法获取）。
// 基于普通 WinForms 窗体，没有自绘标题栏；用户关闭、最大化、还原窗口时触发对应系统按钮的 MouseClick 事件。
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DSkin.Forms
{
    public class SystemButtonMouseClickEventArgs : EventArgs
    {
    }

    /// <summary>标题栏系统按钮</summary>
    public class SystemButton
    {
        public Image NormalImage { get; set; }
        public Image HoverImage { get; set; }
        public Image PressImage { get; set; }
        public Size Size { get; set; }
        public event EventHandler<SystemButtonMouseClickEventArgs> MouseClick;

        internal void RaiseMouseClick(object sender)
        {
            MouseClick?.Invoke(sender, new SystemButtonMouseClickEventArgs());
        }
    }

    public class DSkinForm : Form
    {
        private FormWindowState lastState = FormWindowState.Normal;

        public SystemButton CloseBox { get; } = new SystemButton();
        public SystemButton MaxBox { get; } = new SystemButton();
        public SystemButton MinBox { get; } = new SystemButton();
        public SystemButton NormalBox { get; } = new SystemButton();
        /// <summary>
        /// Stored only: without a drawn title bar, the gap, offset, button images and sizes change
        /// nothing here, whereas DSkin uses them to lay out its buttons.
        /// </summary>
        public int SystemButtonsGap { get; set; }
        public Point SystemButtonsOffset { get; set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                CloseBox.RaiseMouseClick(CloseBox);
            }
            base.OnFormClosing(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (WindowState != lastState)
            {
                // Minimizing raises no MinBox event here, unlike DSkin's drawn minimize button.
                if (WindowState == FormWindowState.Maximized)
                    MaxBox.RaiseMouseClick(MaxBox);
                else if (WindowState == FormWindowState.Normal && lastState == FormWindowState.Maximized)
                    NormalBox.RaiseMouseClick(NormalBox);
                lastState = WindowState;
            }
            base.OnSizeChanged(e);
        }
    }
}
