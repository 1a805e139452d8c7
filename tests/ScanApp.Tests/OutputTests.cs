/*
 * Tests Main's output settings, mail and folder modes, port dialog, about box, help, catalog
 * opening and language switch. Each test starts a fresh form, calls its private handlers through
 * TestUtil and checks the settings file, fields and side effects. Paths to be opened go to a fake
 * xdg-open script placed first on PATH, which needs a Unix shell and chmod. Mail goes to the
 * folder named by MAIL_OUTBOX. Language changes rewrite the app config and clear cached
 * configuration and texts by reflection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Melvenor.ScanApp;
using Melvenor.ScanApp.Data;
using Melvenor.ScanApp.Ex.Global;
using Xunit;
using static ScanApp.Tests.TestUtil;

namespace ScanApp.Tests
{
    public class OutputTests
    {
        /// <summary>一个新建的空目录</summary>
        static string NewDir(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), name);
            // The name is fixed, so any leftover from an earlier run is deleted and the directory
            // starts empty.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>PATH 最前放一个假的 xdg-open，它把收到的路径写进返回的文件</summary>
        static string FakeXdgOpen()
        {
            string dir = NewDir("fake-xdg-open");
            string log = Path.Combine(dir, "opened.txt");
            string script = Path.Combine(dir, "xdg-open");
            // The script writes its first argument to a .tmp file and then renames it, so the log
            // appears only once it is complete.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > '" + log + ".tmp' && mv '" + log + ".tmp' '" + log + "'\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepended only when it is not already at the front, so repeated calls do not keep
            // lengthening PATH; processes started afterwards find this xdg-open first.
            if (!path.StartsWith(dir)) Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            return log;
        }

        static string WaitForText(string file)
        {
            // Polls up to 100 times at 100 ms, about 10 seconds, and returns null if the file
            // never appears.
            for (int i = 0; i < 100 && !File.Exists(file); i++) Thread.Sleep(100);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }

        /// <summary>像语言菜单那样改配置里的 Language，再像重新启动那样重新读取</summary>
        static void UseLanguage(string name)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // If the Language key is missing, the indexer returns null and this line throws.
            config.AppSettings.Settings["Language"].Value = name;
            config.Save();
            //Mono 的 RefreshSection 什么也不做：丢掉已读的配置，像重新启动的程序那样再读
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // Clearing the config system's cached configuration and Language's cached texts forces
            // both to be loaded again on their next use.
            system.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(system, null);
            typeof(Language).GetField("texts", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        [Fact]
        public void OutputSettingSavesFolderModeAndEnablesOpenCatalog()
        {
            var main = StartFresh();
            try
            {
                main.formConfig.ImageDetail = "1";
                // ImageDetail "1" is the mail mode here: after ReadConfig the Open button must be
                // off, and the dialog must open with mail checked.
                main.ReadConfig();
                Assert.False(Field<ToolStripButton>(main, "toolStripButton_Open").Enabled);
                string dir = NewDir("scan-output");

                Click(main, "toolStripButton_OutputSetting_Click");
                F_Setting form = main.settingForm;
                Assert.False(main.Enabled);
                Assert.True(Field<RadioButton>(form, "radioButton_mail").Checked);
                Field<RadioButton>(form, "radioButton_folder").Checked = true;
                Field<TextBox>(form, "textBox_folder").Text = dir;
                // PerformClick runs the OK handler, and DoEvents processes pending messages, such
                // as the dialog closing, before the checks.
                Field<Button>(form, "button_ok").PerformClick();
                Application.DoEvents();

                string ini = File.ReadAllText(SettingPath);
                Assert.Contains("imageDetail=0", ini);
                // Choosing folder mode must write imageDetail=0 and the folder with a trailing
                // separator, and must enable Open.
                Assert.Contains("imageFolder=" + dir + Path.DirectorySeparatorChar, ini);
                Assert.True(Field<ToolStripButton>(main, "toolStripButton_Open").Enabled);
                Assert.True(main.settingFormClosed);
                Assert.True(main.Enabled);
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void ScanInMailModeWithoutAddressAsksForIt()
        {
            var main = StartFresh();
            try
            {
                main.formConfig.ImageDetail = "1";
                main.formConfig.Mail = "";
                // With no address, the scan must show HintMsg21; CatchMessage returns the text of
                // the shown message.
                string shown = CatchMessage(() => Click(main, "toolStripButton_scan_Click"));
                Assert.Equal(Language.HintMsg21, shown);
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void SaveInMailModeMailsTheScannedFiles()
        {
            var main = StartFresh();
            try
            {
                main.formConfig.ImageDetail = "1";
                main.formConfig.Mail = "user@example.com";
                main.ReadConfig();
                string page = Path.Combine(NewDir("scan-pages"), "page1.jpg");
                byte[] data = new byte[1000];
                // Seeded random bytes give fixed file content whose Base64 form can be searched
                // for in the mail.
                new Random(5).NextBytes(data);
                File.WriteAllBytes(page, data);
                Field<List<string>>(main, "imageList").Add(page);
                string outbox = NewDir("scan-outbox");
                // The saved mail is expected as exactly one .eml file in the folder named by
                // MAIL_OUTBOX.
                Environment.SetEnvironmentVariable("MAIL_OUTBOX", outbox);

                Click(main, "toolStripButton_save_Click");

                string[] mails = Directory.GetFiles(outbox, "*.eml");
                Assert.Single(mails);
                string eml = File.ReadAllText(mails[0]);
                Assert.Contains("To: user@example.com\r\n", eml);
                Assert.Contains("filename=\"page1.jpg\"", eml);
                // Line breaks are removed before the search because MIME wraps Base64 bodies into
                // lines of at most 76 characters.
                Assert.Contains(Convert.ToBase64String(data), eml.Replace("\r\n", ""));
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void PortDialogSavesScannerHostAndPort()
        {
            var main = StartFresh();
            try
            {
                Click(main, "端口ToolStripMenuItem_Click");
                F_Port form = main.portForm;
                Field<TextBox>(form, "textBox_scanner").Text = "DS-530";
                Field<TextBox>(form, "textBox_hostname").Text = "scan01.local";
                Field<TextBox>(form, "textBox_port").Text = "9100";
                // OK must write the scanner, hostname and port to the settings file, close the
                // dialog and re-enable the main form.
                Field<Button>(form, "button_ok").PerformClick();
                Application.DoEvents();

                string ini = File.ReadAllText(SettingPath);
                Assert.Contains("scanner=DS-530", ini);
                Assert.Contains("hostname=scan01.local", ini);
                Assert.Contains("port=9100", ini);
                Assert.True(main.portFormClosed);
                Assert.True(main.Enabled);
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void AboutShowsTitleAndVersion()
        {
            var main = StartFresh();
            try
            {
                Click(main, "关于ToolStripMenuItem_Click");
                F_Help form = main.helpForm;
                Assert.Equal("ScanApp", Field<Label>(form, "label_title").Text);
                // The version label must contain the version of the assembly that holds Main.
                Assert.Contains(typeof(Main).Assembly.GetName().Version.ToString(), Field<Label>(form, "label_version").Text);
                Field<Button>(form, "button_ok").PerformClick();
                Application.DoEvents();
                Assert.True(main.helpFormClosed);
                Assert.True(main.Enabled);
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void HelpOpensTheHelpPageBesideTheProgram()
        {
            string opened = FakeXdgOpen();
            var main = StartFresh();
            try
            {
                Click(main, "帮助ToolStripMenuItem1_Click");
                // Help must open Help.html in the program's startup folder; the fake script's log
                // reports the path it received.
                Assert.Equal(Path.Combine(Application.StartupPath, "Help.html"), WaitForText(opened));
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void OpenCatalogOpensTheOutputFolder()
        {
            string opened = FakeXdgOpen();
            var main = StartFresh();
            try
            {
                //扫描时 Main 把输出目录记入 StaticData.ImageFolder
                StaticData.ImageFolder = NewDir("scan-catalog") + Path.DirectorySeparatorChar;
                Click(main, "toolStripButton_Open_Click");
                // The fake xdg-open must receive ImageFolder exactly, including the trailing
                // separator.
                Assert.Equal(StaticData.ImageFolder, WaitForText(opened));
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void LanguageMenuListsBothAndTheProgramComesBackInTheChosenOne()
        {
            var main = StartFresh();
            var items = Field<ToolStripMenuItem>(main, "语言ToolStripMenuItem").DropDownItems;
            // The menu must list exactly two languages, with English first.
            Assert.Equal(2, items.Count);
            Assert.Equal("English", items[0].Text);
            Assert.Equal("Chinese", items[1].Text);
            main.Dispose();
            try
            {
                // A restart after switching to Chinese must show Chinese captions and messages.
                // The finally block switches back, so the start below and later tests run in
                // English.
                UseLanguage("Chinese");
                main = Start();
                Assert.Equal("扫描", Field<ToolStripButton>(main, "toolStripButton_sm").Text);
                Assert.Equal("请在输出设置中填写邮件地址。", Language.HintMsg21);
                main.Dispose();
            }
            finally { UseLanguage("English"); }
            main = Start();
            // After English is restored, a new start must show English captions again.
            Assert.Equal("Scan", Field<ToolStripButton>(main, "toolStripButton_sm").Text);
            main.Dispose();
        }
    }
}
