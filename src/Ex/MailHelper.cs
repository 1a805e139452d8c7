/*
 * Sends files as attachments through the Simple MAPI MAPISendMail call, which hands the message to
 * the system's default mail client. SendMail builds the message and copies the recipient and
 * attachment descriptors into unmanaged memory. It then calls MAPI, logs the return code and frees
 * each unmanaged block, and it reports success only when MAPI returns 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Melvenor.ScanApp.Ex.Global;

namespace Melvenor.ScanApp.Ex
{
    /// <summary>
    /// 邮件发送（Simple MAPI）
    /// </summary>
    public static class MailHelper
    {
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_TO = 1;

        /// <summary>
        /// Declared as a class rather than a struct, so P/Invoke passes it as a pointer to the
        /// structure; field order must match the native MapiMessage layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int ulReserved;
            public string lpszSubject;
            public string lpszNoteText;
            public string lpszMessageType;
            public string lpszDateReceived;
            public string lpszConversationID;
            public int flFlags;
            public IntPtr lpOriginator;
            public int nRecipCount;
            public IntPtr lpRecips;
            public int nFileCount;
            public IntPtr lpFiles;
        }

        /// <summary>
        /// Field order and ANSI strings must match the native recipient descriptor, because
        /// instances are copied into unmanaged memory with StructureToPtr.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int ulReserved;
            public int ulRecipClass;
            public string lpszName;
            public string lpszAddress;
            public int ulEIDSize;
            public IntPtr lpEntryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int ulReserved;
            public int flFlags;
            public int nPosition;
            public string lpszPathName;
            public string lpszFileName;
            public IntPtr lpFileType;
        }

        [DllImport("mapi32.dll", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr lhSession, IntPtr ulUIParam, MapiMessage lpMessage, int flFlags, int ulReserved);

        /// <summary>
        /// 把文件作为附件发给一个收件人，失败时返回 false
        /// </summary>
        public static bool SendMail(string to, List<string> files)
        {
            MapiMessage message = new MapiMessage();
            message.lpszSubject = Language.Get("Title");
            message.lpszNoteText = "";

            MapiRecipDesc recip = new MapiRecipDesc();
            recip.ulRecipClass = MAPI_TO;
            recip.lpszName = to;
            // The SMTP: prefix gives MAPI the address type, so the client does not have to resolve
            // the name.
            recip.lpszAddress = "SMTP:" + to;
            int recipSize = Marshal.SizeOf(typeof(MapiRecipDesc));
            message.nRecipCount = 1;
            message.lpRecips = Marshal.AllocHGlobal(recipSize);
            // The string fields are marshalled as newly allocated ANSI copies referenced from the
            // unmanaged block, and DestroyStructure frees them later.
            Marshal.StructureToPtr(recip, message.lpRecips, false);

            int fileSize = Marshal.SizeOf(typeof(MapiFileDesc));
            message.nFileCount = files.Count;
            message.lpFiles = Marshal.AllocHGlobal(fileSize * files.Count);
            for (int i = 0; i < files.Count; i++)
            {
                MapiFileDesc file = new MapiFileDesc();
                // A value of -1 tells MAPI not to place the attachment at a position in the body
                // text.
                file.nPosition = -1;
                file.lpszPathName = files[i];
                file.lpszFileName = Path.GetFileName(files[i]);
                // Descriptors are laid out back to back, the i-th at offset i * fileSize, forming
                // the array that lpFiles points to.
                Marshal.StructureToPtr(file, message.lpFiles + i * fileSize, false);
            }

            // Passes no session and no parent window; MAPI_LOGON_UI lets the client show a logon
            // dialog when one is needed.
            int error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI, 0);
            LogHelper.Init().WriterLog("MAPISendMail: " + error);

            // DestroyStructure runs before FreeHGlobal so the embedded strings are released before
            // the block that points to them.
            Marshal.DestroyStructure(message.lpRecips, typeof(MapiRecipDesc));
            Marshal.FreeHGlobal(message.lpRecips);
            for (int i = 0; i < files.Count; i++)
            {
                Marshal.DestroyStructure(message.lpFiles + i * fileSize, typeof(MapiFileDesc));
            }
            Marshal.FreeHGlobal(message.lpFiles);
            return error == 0;
        }
    }
}
