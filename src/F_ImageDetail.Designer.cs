using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls;

namespace Melvenor.ScanApp
{
    public partial class F_ImageDetail : Form
    {
        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.dSkinLabel1 = new DSkinLabel();
            this.dSkinTrackBar1 = new DSkinTrackBar();
            this.dSkinTextBox1 = new DSkinTextBox();
            this.dSkinLabel2 = new DSkinLabel();
            this.dSkinTrackBar2 = new DSkinTrackBar();
            this.dSkinTextBox2 = new DSkinTextBox();
            this.button_ok = new Button();
            this.button_cancel = new Button();
            this.SuspendLayout();
            //
            // pictureBox1：预览
            //
            this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox1.Location = new Point(10, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(400, 500);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            //
            // 第一项
            //
            this.dSkinLabel1.AutoSize = true;
            this.dSkinLabel1.Location = new Point(425, 15);
            this.dSkinLabel1.Name = "dSkinLabel1";
            this.dSkinTrackBar1.Location = new Point(425, 40);
            this.dSkinTrackBar1.Name = "dSkinTrackBar1";
            this.dSkinTrackBar1.Size = new Size(200, 45);
            this.dSkinTrackBar1.TickStyle = TickStyle.None;
            this.dSkinTrackBar1.ValueChanged += new System.EventHandler(this.dSkinTrackBar_ValueChanged);
            this.dSkinTextBox1.Location = new Point(425, 90);
            this.dSkinTextBox1.Name = "dSkinTextBox1";
            this.dSkinTextBox1.ReadOnly = true;
            this.dSkinTextBox1.Size = new Size(60, 22);
            //
            // 第二项
            //
            this.dSkinLabel2.AutoSize = true;
            this.dSkinLabel2.Location = new Point(425, 135);
            this.dSkinLabel2.Name = "dSkinLabel2";
            this.dSkinTrackBar2.Location = new Point(425, 160);
            this.dSkinTrackBar2.Name = "dSkinTrackBar2";
            this.dSkinTrackBar2.Size = new Size(200, 45);
            this.dSkinTrackBar2.TickStyle = TickStyle.None;
            this.dSkinTrackBar2.ValueChanged += new System.EventHandler(this.dSkinTrackBar_ValueChanged);
            this.dSkinTextBox2.Location = new Point(425, 210);
            this.dSkinTextBox2.Name = "dSkinTextBox2";
            this.dSkinTextBox2.ReadOnly = true;
            this.dSkinTextBox2.Size = new Size(60, 22);
            //
            // 确定、取消
            //
            this.button_ok.Location = new Point(425, 480);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(95, 30);
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            this.button_cancel.Location = new Point(530, 480);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(95, 30);
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            //
            // F_ImageDetail
            //
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new Size(640, 520);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.dSkinLabel1);
            this.Controls.Add(this.dSkinTrackBar1);
            this.Controls.Add(this.dSkinTextBox1);
            this.Controls.Add(this.dSkinLabel2);
            this.Controls.Add(this.dSkinTrackBar2);
            this.Controls.Add(this.dSkinTextBox2);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "F_ImageDetail";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.F_ImageDetail_Load);
            this.FormClosed += new FormClosedEventHandler(this.F_ImageDetail_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private PictureBox pictureBox1;
        public DSkinLabel dSkinLabel1;
        public DSkinTrackBar dSkinTrackBar1;
        public DSkinTextBox dSkinTextBox1;
        public DSkinLabel dSkinLabel2;
        public DSkinTrackBar dSkinTrackBar2;
        public DSkinTextBox dSkinTextBox2;
        private Button button_ok;
        private Button button_cancel;
    }
}
