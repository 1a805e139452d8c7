using System.Drawing;
using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    public partial class F_Port : Form
    {
        private Label label_scanner;
        private TextBox textBox_scanner;
        private Label label_hostname;
        private TextBox textBox_hostname;
        private Label label_port;
        private TextBox textBox_port;
        private Button button_ok;
        private Button button_cancel;

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.label_scanner = new Label();
            this.textBox_scanner = new TextBox();
            this.label_hostname = new Label();
            this.textBox_hostname = new TextBox();
            this.label_port = new Label();
            this.textBox_port = new TextBox();
            this.button_ok = new Button();
            this.button_cancel = new Button();
            this.SuspendLayout();
            //
            // 扫描仪、主机名、端口
            //
            this.label_scanner.Location = new Point(16, 19);
            this.label_scanner.Name = "label_scanner";
            this.label_scanner.Size = new Size(100, 23);
            this.textBox_scanner.Location = new Point(120, 16);
            this.textBox_scanner.Name = "textBox_scanner";
            this.textBox_scanner.Size = new Size(200, 23);
            this.label_hostname.Location = new Point(16, 55);
            this.label_hostname.Name = "label_hostname";
            this.label_hostname.Size = new Size(100, 23);
            this.textBox_hostname.Location = new Point(120, 52);
            this.textBox_hostname.Name = "textBox_hostname";
            this.textBox_hostname.Size = new Size(200, 23);
            this.label_port.Location = new Point(16, 91);
            this.label_port.Name = "label_port";
            this.label_port.Size = new Size(100, 23);
            this.textBox_port.Location = new Point(120, 88);
            this.textBox_port.Name = "textBox_port";
            this.textBox_port.Size = new Size(200, 23);
            //
            // 确定、取消
            //
            this.button_ok.Location = new Point(144, 128);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(84, 28);
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            this.button_cancel.Location = new Point(236, 128);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(84, 28);
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            //
            // F_Port
            //
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new Size(336, 170);
            this.Controls.Add(this.label_scanner);
            this.Controls.Add(this.textBox_scanner);
            this.Controls.Add(this.label_hostname);
            this.Controls.Add(this.textBox_hostname);
            this.Controls.Add(this.label_port);
            this.Controls.Add(this.textBox_port);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "F_Port";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.F_Port_Load);
            this.FormClosed += new FormClosedEventHandler(this.F_Port_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
