/*
 * Opens a path with the program the system associates with it. On a Win32Exception it retries
 * through xdg-open, and it only logs if that fails too; other exception types propagate to the
 * caller.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace Melvenor.ScanApp.Ex
{
    /// <summary>
    /// 用系统关联的程序打开文件或文件夹
    /// </summary>
    public static class ShellHelper
    {
        public static void Open(string path)
        {
            try
            {
                Process.Start(path);
            }
            catch (Win32Exception)
            {
                //Mono 不把文件、文件夹交给桌面程序：有 xdg-open 时由它打开
                try
                {
                    // The path is wrapped in quotes so that one containing spaces stays a single
                    // argument.
                    Process.Start("xdg-open", "\"" + path + "\"");
                }
                catch (Win32Exception ex)
                {
                    LogHelper.Init().WriterLog("open " + path + ": " + ex.Message);
                }
            }
        }
    }
}
