using System.Drawing;
using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    public partial class F_Help : Form
    {
        private Label label_title;
        private Label label_version;
        private Button button_ok;

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.label_title = new Label();
            this.label_version = new Label();
            this.button_ok = new Button();
            this.SuspendLayout();
            //
            // 程序名、版本
            //
            this.label_title.Font = new Font(this.Font.FontFamily, 14F, FontStyle.Bold);
            this.label_title.Location = new Point(16, 18);
            this.label_title.Name = "label_title";
            this.label_title.Size = new Size(288, 30);
            this.label_title.TextAlign = ContentAlignment.MiddleCenter;
            this.label_version.Location = new Point(16, 56);
            this.label_version.Name = "label_version";
            this.label_version.Size = new Size(288, 23);
            this.label_version.TextAlign = ContentAlignment.MiddleCenter;
            this.button_ok.Location = new Point(118, 92);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(84, 28);
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            //
            // F_Help
            //
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_ok;
            this.ClientSize = new Size(320, 134);
            this.Controls.Add(this.label_title);
            this.Controls.Add(this.label_version);
            this.Controls.Add(this.button_ok);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "F_Help";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosed += new FormClosedEventHandler(this.F_Help_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
