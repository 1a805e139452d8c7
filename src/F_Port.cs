/*
 * Edits the scanner name, host name and port kept in Main's formConfig. Load copies the stored
 * values into the text boxes. OK writes all three back as typed text, saves the config and logs
 * it; Cancel closes without writing anything. Closing by either route flags Main and re-enables
 * it.
 */
using System;
using System.Windows.Forms;
using Melvenor.ScanApp.Ex;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// 端口设置：扫描仪、主机名与端口
    /// </summary>
    public partial class F_Port : Form
    {
        public Main _Main;

        public F_Port()
        {
            InitializeComponent();
            this.Text = Global.Language.Port;
            this.label_scanner.Text = Global.Language.Scanner;
            this.label_hostname.Text = Global.Language.Hostname;
            this.label_port.Text = Global.Language.Port;
            this.button_ok.Text = Global.Language.OK;
            this.button_cancel.Text = Global.Language.Cancel;
        }

        private void F_Port_Load(object sender, EventArgs e)
        {
            this.textBox_scanner.Text = _Main.formConfig.Scanner;
            this.textBox_hostname.Text = _Main.formConfig.Hostname;
            this.textBox_port.Text = _Main.formConfig.Port;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Nothing reaches formConfig until OK is pressed, so Cancel or Esc discards the edits.
            _Main.formConfig.Scanner = this.textBox_scanner.Text;
            _Main.formConfig.Hostname = this.textBox_hostname.Text;
            _Main.formConfig.Port = this.textBox_port.Text;
            _Main.formConfig.Save();
            LogHelper.Init().WriterLog("F_Port save: " + _Main.formConfig.Scanner + "," + _Main.formConfig.Hostname + "," + _Main.formConfig.Port);
            this.Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void F_Port_FormClosed(object sender, FormClosedEventArgs e)
        {
            _Main.portFormClosed = true;
            _Main.Enabled = true;
        }
    }
}
