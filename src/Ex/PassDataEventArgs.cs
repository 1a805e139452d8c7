/*
 * Carries an event name plus at most one payload, either a file path or message or an image,
 * between the scanning code and the form. Each constructor sets at most one payload and leaves the
 * other null, and the properties cannot be set from outside.
 */
using System;

namespace Melvenor.ScanApp.Ex
{
    /// <summary>
    /// 扫描线程与窗体之间传递的事件数据
    /// </summary>
    public class PassDataEventArgs : EventArgs
    {
        public PassDataEventArgs(string eventStr)
        {
            EventStr = eventStr;
        }

        public PassDataEventArgs(string eventStr, string file)
        {
            EventStr = eventStr;
            File = file;
        }

        public PassDataEventArgs(string eventStr, System.Drawing.Image picBox)
        {
            EventStr = eventStr;
            PicBox = picBox;
        }

        //事件名
        public string EventStr { get; private set; }

        //文件路径或错误信息
        public string File { get; private set; }

        //显示的图片
        public System.Drawing.Image PicBox { get; private set; }
    }
}
