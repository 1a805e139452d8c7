/*
 * Helpers that open the main form and reach its private members by reflection; StartFresh clears
 * saved settings before Start, and CatchMessage answers message boxes raised while an action runs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Melvenor.ScanApp;
using Melvenor.ScanApp.Data;

namespace ScanApp.Tests
{
    /// <summary>
    /// 测试辅助：启动主窗体、读写私有成员
    /// </summary>
    static class TestUtil
    {
        public static string SettingPath
        {
            get { return Path.Combine(StaticData.DataFolder, StaticData.SettingFile); }
        }

        /// <summary>删除设置，像第一次启动一样打开主窗体</summary>
        public static Main StartFresh()
        {
            if (Directory.Exists(StaticData.DataFolder))
            {
                // Every *.ini file in the data folder is deleted, not only the setting file.
                foreach (string f in Directory.GetFiles(StaticData.DataFolder, "*.ini")) File.Delete(f);
            }
            return Start();
        }

        public static Main Start()
        {
            Main main = new Main();
            main.Show();
            // DoEvents lets messages queued by Show run before the test touches the form.
            Application.DoEvents();
            return main;
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            // The overload is picked from the runtime types of args, so a null argument throws
            // before any lookup.
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                Array.ConvertAll(args, a => a.GetType()), null).Invoke(o, args);
        }

        public static void Click(object o, string handler)
        {
            // The form itself is passed as sender, and DoEvents afterwards runs whatever the
            // handler posted.
            o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { o, EventArgs.Empty });
            Application.DoEvents();
        }

        public static ComboBox Combo(Main main, string name)
        {
            return Field<ComboBox>(main, name);
        }

        /// <summary>执行 action，以 answer 回答其间弹出的每个消息框，返回第一个的文字</summary>
        public static string CatchMessage(Action action, DialogResult answer = DialogResult.OK)
        {
            string text = null;
            // A Forms timer ticks on the UI thread, so it only fires while the action or a modal
            // box pumps messages.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    // A form with a msgbox_text field counts as the message box; setting
                    // DialogResult closes a modal form, and only the first text is kept.
                    FieldInfo field = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (field != null)
                    {
                        if (text == null) text = (string)field.GetValue(f);
                        f.DialogResult = answer;
                        return;
                    }
                }
            };
            timer.Start();
            action();
            timer.Stop();
            return text;
        }
    }
}
