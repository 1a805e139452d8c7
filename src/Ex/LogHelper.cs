/*
 * Appends timestamped lines tagged with a level to ScanApp.log in the application data folder,
 * through one shared instance returned by Init. A static lock serializes writes, and the folder is
 * created if needed before each append. Any exception is swallowed, so logging never throws to the
 * caller.
 */
using System;
using System.IO;
using Melvenor.ScanApp.Data;

namespace Melvenor.ScanApp.Ex
{
    /// <summary>
    /// 日志：写入 DataFolder 下的 ScanApp.log
    /// </summary>
    public class LogHelper
    {
        private static readonly LogHelper instance = new LogHelper();
        private static readonly object locker = new object();

        public static LogHelper Init()
        {
            return instance;
        }

        public void WriterLog(string msg)
        {
            Write("INFO", msg);
        }

        public void WriteDetailLog(string msg)
        {
            Write("DETAIL", msg);
        }

        public void WriterErrorLog(string msg)
        {
            Write("ERROR", msg);
        }

        public void WriteWarnLog(string msg)
        {
            Write("WARN", msg);
        }

        private void Write(string level, string msg)
        {
            try
            {
                lock (locker)
                {
                    Directory.CreateDirectory(StaticData.DataFolder);
                    // Each line holds the local time to milliseconds, then the level in brackets,
                    // then the message.
                    File.AppendAllText(Path.Combine(StaticData.DataFolder, "ScanApp.log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + msg + Environment.NewLine);
                }
            }
            catch (Exception)
            {
                //日志失败不影响程序
            }
        }
    }
}
