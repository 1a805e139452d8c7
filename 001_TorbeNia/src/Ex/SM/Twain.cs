using System;
using System.Collections;
using System.Windows.Forms;

namespace Melvenor.ScanApp.Ex.SM
{
    public enum TwainCommand
    {
        Not = -1,
        Null = 0,
        TransferReady = 1,
        CloseRequest = 2,
        CloseOk = 3,
        DeviceEvent = 4,
        DoImageProcess = 5,
        TransferCancel = 6
    }

    /// <summary>
    /// TWAIN 扫描（twain_32.dll 的 DSM_Entry）
    /// </summary>
    public class Twain
    {
        public void Init(IntPtr hwndp) { throw new NotImplementedException(); }
        public bool Acquire(short color, short resolution, short size, int brightness, short count) { throw new NotImplementedException(); }
        public TwainCommand PassMessage(ref Message m) { throw new NotImplementedException(); }
        public ArrayList TransferPictures() { throw new NotImplementedException(); }
        public void CloseSrc() { throw new NotImplementedException(); }
        public string ShowMessage() { throw new NotImplementedException(); }
    }
}
