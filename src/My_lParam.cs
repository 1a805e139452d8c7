using System.Runtime.InteropServices;

namespace Melvenor.ScanApp
{
    //SendMessage 的 lParam 结构
    [StructLayout(LayoutKind.Sequential)]
    public struct My_lParam
    {
    }
}
