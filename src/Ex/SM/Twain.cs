/*
 * Drives a TWAIN scanner through the data source manager's DSM_Entry. Init must run first to open
 * the manager against a parent window. Acquire then opens the default source, sets its
 * capabilities and enables it. The host form passes each window message to PassMessage, which
 * turns source events into TwainCommand values. On TransferReady, TransferPictures collects native
 * image handles until none are pending, and CloseSrc disables and closes the source. Every call
 * goes through Entry, which copies a managed structure out to unmanaged memory and back around the
 * call; srcds is the shared handle to the open source.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Melvenor.ScanApp.Ex.SM
{
    /// <summary>
    /// PassMessage's result: Not means the message was not for the source or no source is open, and
    /// Null means a source event whose message has no case here.
    /// </summary>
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
        /// <summary>
        /// TWAIN identifiers for data groups, data argument types, messages, return codes, item
        /// types and capabilities, passed unchanged to DSM_Entry.
        /// </summary>
        private const int DG_CONTROL = 1, DG_IMAGE = 2;
        private const short DAT_CAPABILITY = 1, DAT_EVENT = 2, DAT_IDENTITY = 3, DAT_PARENT = 4, DAT_PENDINGXFERS = 5,
            DAT_STATUS = 8, DAT_USERINTERFACE = 9, DAT_IMAGEINFO = 0x0101, DAT_IMAGENATIVEXFER = 0x0104;
        private const short MSG_GET = 1, MSG_SET = 6, MSG_OPENDSM = 0x0301, MSG_OPENDS = 0x0401, MSG_CLOSEDS = 0x0402,
            MSG_DISABLEDS = 0x0501, MSG_ENABLEDS = 0x0502, MSG_PROCESSEVENT = 0x0601, MSG_ENDXFER = 0x0701, MSG_RESET = 0x0702;
        private const short TWRC_SUCCESS = 0, TWRC_NOTDSEVENT = 5, TWRC_XFERDONE = 6;
        private const short TWTY_INT16 = 1, TWTY_UINT16 = 4, TWTY_BOOL = 6, TWTY_FIX32 = 7, TWON_ONEVALUE = 5;
        private const short CAP_XFERCOUNT = 0x0001, CAP_FEEDERENABLED = 0x1002, ICAP_PIXELTYPE = 0x0101,
            ICAP_XRESOLUTION = 0x1118, ICAP_YRESOLUTION = 0x1119, ICAP_SUPPORTEDSIZES = 0x1122, ICAP_BRIGHTNESS = 0x1101;

        //条件码（TWCC_*）的说明
        private static readonly string[] conditionTexts = {
            "Success", "Failure due to unknown causes", "Not enough memory", "No data source",
            "The data source is connected to the maximum number of applications", "Operation error",
            "Capability not supported", "", "", "Unrecognized operation", "Bad value", "Sequence error",
            "Unknown destination", "Capability not supported by the source", "Operation not supported by the capability",
            "Capability depends on another capability", "Operation denied", "File exists", "File not found",
            "Directory not empty", "The feeder is jammed", "The feeder detected multiple pages", "Error writing the file",
            "The device went offline", "Interlock error", "Damaged corner", "Focus error", "The document is too light",
            "The document is too dark", "There is no paper in the feeder" };

        /// <summary>
        /// Pack = 2 and the fixed 34-character strings give the TWAIN identity layout. It is a
        /// class so that [In, Out] lets the manager fill it in place; srcds.Id is set this way on
        /// open.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
        private class TwIdentity
        {
            public int Id;
            public short MajorNum, MinorNum, Language, Country;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)] public string Info;
            public short ProtocolMajor, ProtocolMinor;
            public int SupportedGroups;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)] public string Manufacturer, ProductFamily, ProductName;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private class TwHandle { public IntPtr Handle; }

        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private class TwUserInterface { public short ShowUI, ModalUI; public IntPtr ParentHand; }

        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private class TwCapability { public short Cap, ConType; public IntPtr Handle; }

        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private class TwOneValue { public short ItemType; public int Item; }

        /// <summary>
        /// EventPtr points at a WinMsg in unmanaged memory; Message receives the source's reply to
        /// MSG_PROCESSEVENT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private class TwEvent { public IntPtr EventPtr; public short Message; }

        [StructLayout(LayoutKind.Sequential)]
        private struct WinMsg { public IntPtr hwnd; public int message; public IntPtr wParam, lParam; public int time, x, y; }

        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private class TwStatus { public short ConditionCode, Reserved; }

        /// <summary>
        /// Count is rewritten by MSG_ENDXFER and MSG_RESET, and TransferPictures loops on it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private class TwPendingXfers { public short Count; public int EOJ; }

        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private class TwImageInfo
        {
            public int XResolution, YResolution, ImageWidth, ImageLength;
            public short SamplesPerPixel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public short[] BitsPerSample = new short[8];
            public short BitsPerPixel, Planar, PixelType, Compression;
        }

        /// <summary>
        /// Entry always passes appid as origin; a null dest addresses the manager itself instead of
        /// a source.
        /// </summary>
        [DllImport("twain_32.dll", EntryPoint = "DSM_Entry")]
        private static extern short DSM_Entry([In, Out] TwIdentity origin, [In, Out] TwIdentity dest, int dg, short dat, short msg, IntPtr data);

        private TwIdentity appid = new TwIdentity { ProtocolMajor = 2, SupportedGroups = DG_CONTROL | DG_IMAGE, Manufacturer = "Melvenor", ProductName = "ScanApp" };
        private TwIdentity srcds = new TwIdentity();
        /// <summary>
        /// The event buffer is allocated once per instance and reused by every PassMessage call.
        /// </summary>
        private TwEvent evtmsg = new TwEvent { EventPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinMsg))) };
        /// <summary>
        /// Set by Init and reused by Acquire as the parent of the source's interface.
        /// </summary>
        private IntPtr hwnd;

        //调用 DSM_Entry，data 为按 TWAIN 布局编组的结构
        private short Entry(TwIdentity dest, int dg, short dat, short msg, object data)
        {
            // Sizes the block from the object's marshalled layout, copies it in, calls, then
            // copies results back so outputs such as Id, Count or ConditionCode reach the caller's
            // object. data must be a layout class, because PtrToStructure fills an existing
            // object. The return code is passed through unchanged.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            Marshal.StructureToPtr(data, p, false);
            short rc = DSM_Entry(appid, dest, dg, dat, msg, p);
            Marshal.PtrToStructure(p, data);
            Marshal.FreeHGlobal(p);
            return rc;
        }

        /// <summary>
        /// Wraps value in a one-value container in its own unmanaged block. The return code is
        /// dropped, so a capability the source refuses is skipped without notice. For example,
        /// resolution 300 as FIX32 gives Item 300: whole part 300, fraction 0.
        /// </summary>
        private void SetCap(short cap, short type, int value)
        {
            TwOneValue one = new TwOneValue { ItemType = type, Item = value };
            TwCapability c = new TwCapability { Cap = cap, ConType = TWON_ONEVALUE, Handle = Marshal.AllocHGlobal(Marshal.SizeOf(one)) };
            Marshal.StructureToPtr(one, c.Handle, false);
            Entry(srcds, DG_CONTROL, DAT_CAPABILITY, MSG_SET, c);
            Marshal.FreeHGlobal(c.Handle);
        }

        //打开源管理器
        public void Init(IntPtr hwndp)
        {
            hwnd = hwndp;
            // A null dest sends the open to the manager; the window handle is the data.
            short rc = Entry(null, DG_CONTROL, DAT_PARENT, MSG_OPENDSM, new TwHandle { Handle = hwndp });
            LogHelper.Init().WriterLog("Twain Init:" + rc);
        }

        //打开默认扫描仪，设置参数并启用（不显示扫描仪自己的界面）；count 为 -1 时用进纸器扫描全部页
        public bool Acquire(short color, short resolution, short size, int brightness, short count)
        {
            // A fresh identity with Id 0 is sent, and the manager fills it for the source it
            // opens.
            srcds = new TwIdentity();
            if (Entry(null, DG_CONTROL, DAT_IDENTITY, MSG_OPENDS, srcds) != TWRC_SUCCESS)
                return false;
            // Capabilities can be set only between opening and enabling the source, so these calls
            // come before MSG_ENABLEDS.
            SetCap(ICAP_PIXELTYPE, TWTY_UINT16, color);
            SetCap(ICAP_XRESOLUTION, TWTY_FIX32, resolution);
            SetCap(ICAP_YRESOLUTION, TWTY_FIX32, resolution);
            SetCap(ICAP_SUPPORTEDSIZES, TWTY_UINT16, size);
            //FIX32：整数部分在低 16 位，小数部分为 0
            SetCap(ICAP_BRIGHTNESS, TWTY_FIX32, brightness & 0xFFFF);
            // count -1 becomes Item 0xFFFFFFFF, read as INT16 -1.
            SetCap(CAP_XFERCOUNT, TWTY_INT16, count);
            // The feeder is enabled only for -1; any other count, including 1, disables it.
            SetCap(CAP_FEEDERENABLED, TWTY_BOOL, count == -1 ? 1 : 0);
            TwUserInterface ui = new TwUserInterface { ShowUI = 0, ModalUI = 1, ParentHand = hwnd };
            // On failure the source stays open, and the caller still has to call CloseSrc.
            return Entry(srcds, DG_CONTROL, DAT_USERINTERFACE, MSG_ENABLEDS, ui) == TWRC_SUCCESS;
        }

        //把窗口消息交给扫描仪
        public TwainCommand PassMessage(ref Message m)
        {
            // With no source open, every message is left to the form.
            if (srcds.Id == 0)
                return TwainCommand.Not;
            // Only the handle, message and parameters are copied; time and point stay 0.
            Marshal.StructureToPtr(new WinMsg { hwnd = m.HWnd, message = m.Msg, wParam = m.WParam, lParam = m.LParam }, evtmsg.EventPtr, false);
            // Cleared so a message left from the previous event is not read again.
            evtmsg.Message = 0;
            // The message belongs to the application, and the form must handle it itself.
            if (Entry(srcds, DG_CONTROL, DAT_EVENT, MSG_PROCESSEVENT, evtmsg) == TWRC_NOTDSEVENT)
                return TwainCommand.Not;
            // Maps the source's message code onto the enum; any other code gives Null.
            switch (evtmsg.Message)
            {
                case 0x0101: return TwainCommand.TransferReady;
                case 0x0102: return TwainCommand.CloseRequest;
                case 0x0103: return TwainCommand.CloseOk;
                case 0x0104: return TwainCommand.DeviceEvent;
                default: return TwainCommand.Null;
            }
        }

        //传输等待中的全部图像，返回 DIB 句柄
        public ArrayList TransferPictures()
        {
            // Holds IntPtr image handles, which are not freed here; the caller receives them.
            ArrayList pics = new ArrayList();
            // A single instance is reused across iterations, so the Count from the last
            // MSG_ENDXFER decides whether the loop continues.
            TwPendingXfers pxfr = new TwPendingXfers();
            do
            {
                TwImageInfo iinf = new TwImageInfo();
                // If image info cannot be read, the whole batch is abandoned and the handles
                // already collected are still returned.
                if (Entry(srcds, DG_IMAGE, DAT_IMAGEINFO, MSG_GET, iinf) != TWRC_SUCCESS)
                {
                    //放弃等待中的图像，回到已启用状态，扫描仪才能停用、关闭
                    Entry(srcds, DG_CONTROL, DAT_PENDINGXFERS, MSG_RESET, pxfr);
                    break;
                }
                LogHelper.Init().WriterLog(string.Format("TransferPictures {0} x {1}, {2} bit", iinf.ImageWidth, iinf.ImageLength, iinf.BitsPerPixel));
                TwHandle hbitmap = new TwHandle();
                // Only TWRC_XFERDONE counts as a finished image; a cancel or failure leaves the
                // transfer and drops the rest.
                if (Entry(srcds, DG_IMAGE, DAT_IMAGENATIVEXFER, MSG_GET, hbitmap) != TWRC_XFERDONE)
                {
                    //失败或取消：结束这一张并放弃其余的
                    Entry(srcds, DG_CONTROL, DAT_PENDINGXFERS, MSG_ENDXFER, pxfr);
                    Entry(srcds, DG_CONTROL, DAT_PENDINGXFERS, MSG_RESET, pxfr);
                    break;
                }
                // Acknowledges the image and sets Count to the pages still pending. With three
                // pages, Count goes 2, 1, 0 and three handles are returned.
                Entry(srcds, DG_CONTROL, DAT_PENDINGXFERS, MSG_ENDXFER, pxfr);
                pics.Add(hbitmap.Handle);
            } while (pxfr.Count != 0);
            return pics;
        }

        //停用并关闭扫描仪
        public void CloseSrc()
        {
            // Acts only when a source has an Id; a zero Id means nothing was opened.
            if (srcds.Id != 0)
            {
                // The source must be disabled before it can be closed; the interface structure is
                // empty.
                Entry(srcds, DG_CONTROL, DAT_USERINTERFACE, MSG_DISABLEDS, new TwUserInterface());
                // Closing is addressed to the manager, with srcds as the data.
                Entry(null, DG_CONTROL, DAT_IDENTITY, MSG_CLOSEDS, srcds);
            }
        }

        //最近一个条件码的说明
        public string ShowMessage()
        {
            // Asks the open source for the condition code of its last operation.
            TwStatus status = new TwStatus();
            Entry(srcds, DG_CONTROL, DAT_STATUS, MSG_GET, status);
            int cc = status.ConditionCode;
            // Codes beyond the table get a generic text; for example, code 40 gives "TWAIN
            // condition code 40". Entries 7 and 8 return an empty string.
            return cc < conditionTexts.Length ? conditionTexts[cc] : "TWAIN condition code " + cc;
        }
    }
}
