/*
 * Lets the user choose whether output goes to a folder or by mail, loading the current choice,
 * folder and address from the owning Main window's formConfig on load and writing them back on OK.
 * _Main must be assigned before the form loads, because the Load, OK and FormClosed handlers all
 * read or write through it. Closing by any route runs FormClosed, which marks the dialog as closed
 * on Main and re-enables it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Melvenor.ScanApp.Ex;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// 输出设置：输出到文件夹或发送邮件
    /// </summary>
    public partial class F_Setting : Form
    {
        public Main _Main;

        public F_Setting()
        {
            InitializeComponent();
            this.Text = Global.Language.OutputSetting;
            this.radioButton_folder.Text = Global.Language.SaveToFolder;
            this.radioButton_mail.Text = Global.Language.SendByMail;
            this.label_mail.Text = Global.Language.MailAddress;
            this.button_browse.Text = Global.Language.Browse;
            this.button_ok.Text = Global.Language.OK;
            this.button_cancel.Text = Global.Language.Cancel;
        }

        private void F_Setting_Load(object sender, EventArgs e)
        {
            // ImageDetail "0" selects the folder option; any other stored value selects mail.
            this.radioButton_folder.Checked = _Main.formConfig.ImageDetail == "0";
            this.radioButton_mail.Checked = !this.radioButton_folder.Checked;
            this.textBox_folder.Text = _Main.formConfig.ImageFolder;
            this.textBox_mail.Text = _Main.formConfig.Mail;
        }

        private void button_browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // Opens the browser at the folder already typed, so Browse then Cancel leaves the
                // text unchanged.
                dialog.SelectedPath = this.textBox_folder.Text;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.textBox_folder.Text = dialog.SelectedPath;
                }
            }
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            bool isFolder = this.radioButton_folder.Checked;
            string folder = this.textBox_folder.Text;
            //程序在目录后直接接文件名，目录须以分隔符结尾
            if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // Example: "D:\Scans" becomes "D:\Scans\"; an empty box becomes just the
                // separator.
                folder += Path.DirectorySeparatorChar;
            }
            // Stores "0" for folder and "1" for mail, matching the test in F_Setting_Load.
            _Main.formConfig.ImageDetail = isFolder ? "0" : "1";
            _Main.formConfig.ImageFolder = folder;
            _Main.formConfig.Mail = this.textBox_mail.Text;
            // Persists the values first, so Main's button update and the log line reflect what was
            // saved.
            _Main.formConfig.Save();
            _Main.SetBtn(isFolder);
            LogHelper.Init().WriterLog("F_Setting save: " + _Main.formConfig.ImageDetail + "," + folder + "," + _Main.formConfig.Mail);
            this.Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void F_Setting_FormClosed(object sender, FormClosedEventArgs e)
        {
            _Main.settingFormClosed = true;
            _Main.Enabled = true;
        }
    }
}
