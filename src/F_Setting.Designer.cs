using System.Drawing;
using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    public partial class F_Setting : Form
    {
        private RadioButton radioButton_folder;
        private TextBox textBox_folder;
        private Button button_browse;
        private RadioButton radioButton_mail;
        private Label label_mail;
        private TextBox textBox_mail;
        private Button button_ok;
        private Button button_cancel;

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.radioButton_folder = new RadioButton();
            this.textBox_folder = new TextBox();
            this.button_browse = new Button();
            this.radioButton_mail = new RadioButton();
            this.label_mail = new Label();
            this.textBox_mail = new TextBox();
            this.button_ok = new Button();
            this.button_cancel = new Button();
            this.SuspendLayout();
            //
            // 输出到文件夹：目录只由“浏览”选择
            //
            this.radioButton_folder.Location = new Point(16, 14);
            this.radioButton_folder.Name = "radioButton_folder";
            this.radioButton_folder.Size = new Size(360, 24);
            this.textBox_folder.Location = new Point(34, 42);
            this.textBox_folder.Name = "textBox_folder";
            this.textBox_folder.ReadOnly = true;
            this.textBox_folder.Size = new Size(250, 23);
            this.button_browse.Location = new Point(292, 41);
            this.button_browse.Name = "button_browse";
            this.button_browse.Size = new Size(84, 26);
            this.button_browse.Click += new System.EventHandler(this.button_browse_Click);
            //
            // 发送邮件
            //
            this.radioButton_mail.Location = new Point(16, 80);
            this.radioButton_mail.Name = "radioButton_mail";
            this.radioButton_mail.Size = new Size(360, 24);
            this.label_mail.Location = new Point(34, 111);
            this.label_mail.Name = "label_mail";
            this.label_mail.Size = new Size(100, 23);
            this.textBox_mail.Location = new Point(134, 108);
            this.textBox_mail.Name = "textBox_mail";
            this.textBox_mail.Size = new Size(242, 23);
            //
            // 确定、取消
            //
            this.button_ok.Location = new Point(200, 150);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(84, 28);
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            this.button_cancel.Location = new Point(292, 150);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(84, 28);
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            //
            // F_Setting
            //
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new Size(392, 192);
            this.Controls.Add(this.radioButton_folder);
            this.Controls.Add(this.textBox_folder);
            this.Controls.Add(this.button_browse);
            this.Controls.Add(this.radioButton_mail);
            this.Controls.Add(this.label_mail);
            this.Controls.Add(this.textBox_mail);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "F_Setting";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.F_Setting_Load);
            this.FormClosed += new FormClosedEventHandler(this.F_Setting_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
