/*
 * Shows the about dialog with localized texts and the executing assembly's version. Closing it by
 * OK or Esc hands control back to Main, so _Main must be assigned before the dialog is closed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// 关于：程序名与版本
    /// </summary>
    public partial class F_Help : Form
    {
        public Main _Main;

        public F_Help()
        {
            InitializeComponent();
            this.Text = Global.Language.About;
            this.label_title.Text = Global.Language.Title;
            this.label_version.Text = Global.Language.Version + " " + Assembly.GetExecutingAssembly().GetName().Version;
            this.button_ok.Text = Global.Language.OK;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void F_Help_FormClosed(object sender, FormClosedEventArgs e)
        {
            _Main.helpFormClosed = true;
            _Main.Enabled = true;
        }
    }
}
