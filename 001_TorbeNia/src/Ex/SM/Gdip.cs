using System;

namespace Melvenor.ScanApp.Ex.SM
{
    /// <summary>
    /// DIB 保存为图像文件
    /// </summary>
    public static class Gdip
    {
        public static bool SaveDIBAs(string fileName, IntPtr bmpInfo, IntPtr pixels) { throw new NotImplementedException(); }
    }
}
