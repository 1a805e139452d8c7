using System;
using System.Collections.Generic;

namespace Melvenor.ScanApp.Ex
{
    /// <summary>
    /// 邮件发送（Simple MAPI）
    /// </summary>
    public static class MailHelper
    {
        public static bool SendMail(string to, List<string> files) { throw new NotImplementedException(); }
    }
}
