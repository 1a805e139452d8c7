/*
 * Shows a fixed-size dialog with a marquee progress bar, centred on its parent. It has no control
 * box, so the user cannot close it; it is closed only from outside, through its caption.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// 处理进度对话框；标题 F_Bar090909 供 Main.PostCloseBarForm 查找并关闭
    /// </summary>
    public partial class F_Bar : Form
    {
        public Main _Main;
        private ProgressBar progressBar1;

        public F_Bar()
        {
            this.progressBar1 = new ProgressBar();
            this.progressBar1.Location = new Point(16, 16);
            this.progressBar1.Size = new Size(288, 22);
            // The marquee style animates without a value, so nothing has to update progress.
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.ClientSize = new Size(320, 54);
            this.Controls.Add(this.progressBar1);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "F_Bar";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "F_Bar090909";
        }
    }
}
