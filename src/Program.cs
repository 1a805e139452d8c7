/*
 * Starts the WinForms application: it turns on visual styles, keeps GDI text rendering as the
 * control default, then runs the Main form's message loop until that form closes.
 */
using System;
using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    static class Program
    {
        //是否退出程序
        public static bool glExitApp = false;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}
