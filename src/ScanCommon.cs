using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Melvenor.ScanApp.Ex.Image;
using Melvenor.ScanApp.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Melvenor.ScanApp.Ex.SM;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;
using Melvenor.ScanApp.Ex;
using System.Threading.Tasks;
using DSkin;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// One instance owns one Twain wrapper and one image-processing chain. AddMessageFilter must be
    /// called before images can be handled, and EndingScan stops this object from seeing further
    /// messages.
    /// </summary>
    class ScanCommon : IMessageFilter
    {
        /// <summary>
        /// Window handle given to Twain.Init and used as the PostMessage target for batches, so
        /// each batch is delivered through that window's message queue.
        /// </summary>
        private IntPtr Handle;
        /// <summary>
        /// Backing field for the tw property; it is created in the constructor and re-created by tw
        /// if it is ever null.
        /// </summary>
        private Melvenor.ScanApp.Ex.SM.Twain _tw;

        /// <summary>
        /// Static, so the settings from the most recent StartScan are shared by every instance.
        /// ImageProcess and ConvImageCom read it on background tasks, so replacing it while a batch
        /// is running changes the settings partway through that batch.
        /// </summary>
        public static Melvenor.ScanApp.Ex.SM.ScanData Sd = null;

        /// <summary>
        /// True between AddMessageFilter and EndingScan. It stops the filter being added twice or
        /// removed when absent, and CloseScan closes the source only while it is set.
        /// </summary>
        private bool msgfilter = false;
        /// <summary>
        /// Reset to 0 by AddMessageFilter, so the first filtered message of each session is logged
        /// once.
        /// </summary>
        private int msgfilterCounter = 0;
        /// <summary>
        /// Tail of the batch chain: each decoded batch is appended with ContinueWith, so a batch
        /// starts only after the previous one has ended. It starts out completed, so the first
        /// batch runs immediately.
        /// </summary>
        private Task imageTask = Task.CompletedTask;
        //界面线程（创建本对象的线程）：消息过滤器要在这里移除
        private readonly SynchronizationContext uiContext = SynchronizationContext.Current;

        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT layout. The transfer task fills it and posts a pointer
        /// to it as lParam, and PreFilterMessage reads back only cbData and lpData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// Set to 100 by the sender; the receiving branch does not read it.
            /// </summary>
            public int dwData;
            /// <summary>
            /// Byte count of the serialized batch stored at lpData.
            /// </summary>
            public int cbData;
            /// <summary>
            /// Unmanaged block from Marshal.AllocHGlobal; the DoImageProcess branch frees it after
            /// copying.
            /// </summary>
            public System.IntPtr lpData;
        }

        /// <summary>
        /// Locks a device global memory handle and returns a pointer to its DIB; ImageProcess pairs
        /// it with GlobalUnlock and GlobalFree.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern System.IntPtr GlobalLock(System.IntPtr handle);

        [DllImport("kernel32.dll")]
        internal static extern int GlobalUnlock(System.IntPtr handle);

        [DllImport("kernel32.dll")]
        internal static extern System.IntPtr GlobalFree(System.IntPtr handle);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string outstr);

        /// <summary>
        /// The transfer task calls this overload because its last parameter takes the IntPtr of the
        /// structure block; the return value is ignored.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int PostMessage(IntPtr hWnd, uint Msg, uint wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern void PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        
        [DllImport("User32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Carries every notification to the UI as a command string plus an optional payload. It is
        /// raised from the UI thread and from the transfer and image tasks, and it is invoked
        /// without a null check, so a handler must be attached before scanning.
        /// </summary>
        public delegate void PassDataBetweenFormHandler(object sender, PassDataEventArgs e);
        public event PassDataBetweenFormHandler PassDataBetweenForm;

        /// <summary>
        /// 仅允许图像句柄列表的反序列化类型
        /// </summary>
        private sealed class ImageHandleListBinder : SerializationBinder
        {
            /// <summary>
            /// Limits what Deserialize can build to the two types a batch contains, an ArrayList of
            /// IntPtr handles. Any other type name raises SerializationException, which
            /// PreFilterMessage catches and logs.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(ArrayList).FullName)
                    return typeof(ArrayList);
                if (typeName == typeof(IntPtr).FullName)
                    return typeof(IntPtr);
                throw new SerializationException("Unexpected type: " + typeName);
            }
        }

        /// <summary>
        /// 转换为字节
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] Serialize(object data)
        {
            // The transfer task uses this to flatten an ArrayList of image handles before posting
            // it.
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, data);
            // GetBuffer returns the stream's whole internal buffer, which can be longer than the
            // written data. The sender copies all of it, and Deserialize reads back only the
            // leading serialized object.
            return ms.GetBuffer();
        }

        /// <summary>
        /// 转换为对象
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public object Deserialize(byte[] data)
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new ImageHandleListBinder();
            MemoryStream ms = new MemoryStream(data);
            data = null;
            return bf.Deserialize(ms);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ScanCommon(IntPtr Handle)
        {
            // _tw is always null in a new instance, so construction always creates the Twain
            // wrapper and initializes it against this handle.
            this.Handle = Handle;
            if (_tw == null)
            {
                _tw = new Twain();
                _tw.Init(Handle);
            }
        }

        /// <summary>
        /// Lazy accessor that keeps one wrapper for the object's lifetime. It re-creates the
        /// wrapper with Handle only if the field is null.
        /// </summary>
        private Twain tw
        {
            get
            {
                if (_tw == null)
                {
                    _tw = new Twain();
                    _tw.Init(Handle);
                }
                return _tw;
            }
        }

        /// <summary>
        /// Closes the data source only while the message filter is installed; after EndingScan it
        /// does nothing.
        /// </summary>
        public void CloseScan()
        {
            if (tw != null && msgfilter)
            {
                tw.CloseSrc();
            }
        }

        //！开始扫描操作
        public void StartScan(ScanData sd)
        {
            // Stored in the static Sd before acquiring, because the image tasks read their
            // settings from there rather than from this argument.
            Sd = sd;
            try
            {
                // On a false result from Acquire, the wrapper's last message is fetched before the
                // source is closed, and it is sent to the UI with the "exit" command.
                if (!Scanning(sd))
                {
                    LogHelper.Init().WriterLog("Scanning： false");
                    string lastError = tw.ShowMessage();
                    tw.CloseSrc();
                    PassDataEventArgs e = new PassDataEventArgs("exit", lastError);
                    PassDataBetweenForm(this, e);
                    GC.Collect();
                    return;
                }

                // Acquire succeeded. Images arrive later only through PreFilterMessage, so the
                // filter has to be installed for them to be handled.
                PassDataEventArgs e1 = new PassDataEventArgs("success");
                PassDataBetweenForm(this, e1);
                
            }
            catch (Exception ex)
            {
                // Removes the message filter before reporting "error", so no further TWAIN
                // messages are routed to this object.
                EndingScan();
                LogHelper.Init().WriterLog(ex.ToString());
                PassDataEventArgs e = new PassDataEventArgs("error");
                PassDataBetweenForm(this, e);
            }
        }

        private bool Scanning(Melvenor.ScanApp.Ex.SM.ScanData sd)
        {
            LogHelper.Init().WriterLog("Scanning start");
            // Forwards the settings' color, resolution, size and count to Acquire; its boolean
            // result decides between the exit path and the success path of StartScan.
            return tw.Acquire(sd.Color, sd.ResolutionRatio, sd.Size, 0, sd.Count);
        }

        /// <summary>
        /// 拦截windows消息
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // Every exception inside is logged and the message is reported as handled (true), so a
            // failing message is not passed on for normal dispatch.
            try
            {
                // Logs only the first message after each AddMessageFilter.
                if (msgfilterCounter == 0)
                {
                    LogHelper.Init().WriterLog(" PreFilterMessage");
                    msgfilterCounter = 1;
                }

                TwainCommand cmd = TwainCommand.Null;
                // 0x0410 is the value the transfer task posts with each batch. It is checked first
                // so a batch message is never handed to the Twain wrapper.
                if (m.Msg == 0x0410)
                {
                    LogHelper.Init().WriterLog(" TwainCommand.DoImageProcess");
                    cmd = TwainCommand.DoImageProcess;
                }
                else
                    cmd = tw.PassMessage(ref m);

                // Messages that are not TWAIN events return false, so WinForms dispatches them
                // normally; every command below ends with true and is consumed by the filter.
                if (cmd == TwainCommand.Not || cmd == TwainCommand.Null)
                {
                    if (msgfilterCounter == 0)
                    {
                        LogHelper.Init().WriterLog(" if (cmd == TwainCommand.Not || cmd == TwainCommand.Null)");
                        msgfilterCounter = 1;
                    }
                    return false;
                }

                switch (cmd)
                {
                    // Both close commands remove the filter first and then close the source.
                    case TwainCommand.CloseRequest:
                        LogHelper.Init().WriterLog("CloseRequest");
                        EndingScan();
                        tw.CloseSrc();
                        break;
                    case TwainCommand.CloseOk:
                        LogHelper.Init().WriterLog("CloseOk");
                        EndingScan();
                        tw.CloseSrc();
                        break;
                    case TwainCommand.TransferReady:
                        LogHelper.Init().WriterLog("TransferReady");
                        // Pumps pending messages before the transfer task starts.
                        Application.DoEvents();//转移前进行
                        // The transfer runs off the UI thread so the message pump keeps running
                        // and can deliver the batch messages this task posts. Handle is passed as
                        // the task state and read back as myHandle.
                        Task.Factory.StartNew((myHandle) =>
                        {
                            try
                            {
                                PassDataBetweenForm(this, new PassDataEventArgs("imageListClear"));
                                // Loops until TransferPictures returns an empty list; each
                                // non-empty list becomes one batch, handled by one DoImageProcess
                                // message.
                                while (true)
                                {
                                    LogHelper.Init().WriterLog("TransferPictures");
                                    ArrayList pics = tw.TransferPictures();
                                    LogHelper.Init().WriterLog("TransferPictures ok");
                                    if (pics.Count == 0)
                                    {
                                        LogHelper.Init().WriterLog(" if(pics.Count == 0 )");
                                        break;
                                    }
                                    // The sender allocates two unmanaged blocks, the payload and
                                    // the structure that points at it, and hands both over with
                                    // the message; the DoImageProcess branch frees them after
                                    // copying.
                                    Byte[] Response = Serialize(pics);
                                    COPYDATASTRUCT cpData = new COPYDATASTRUCT();
                                    cpData.dwData = 100;
                                    cpData.cbData = Response.Length;
                                    cpData.lpData = Marshal.AllocHGlobal(Response.Length);
                                    Marshal.Copy(Response, 0, cpData.lpData, Response.Length);
                                    //发送消息的结构
                                    IntPtr mct = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
                                    Marshal.StructureToPtr(cpData, mct, true);
                                    LogHelper.Init().WriterLog("TransferPictures ok1");
                                    //callback
                                    PostMessage((IntPtr)myHandle, 0x0410, 16, mct);
                                    // Pauses half a second between posting a batch and asking the
                                    // device for the next one.
                                    Thread.Sleep(500);
                                }
                                LogHelper.Init().WriterLog("TransferReady:finish");
                                // Raised from this task after the last batch has been posted. That
                                // can happen before ImageProcess has finished those batches,
                                // because they run later on imageTask.
                                PassDataBetweenForm(this, new PassDataEventArgs("finish"));

                                LogHelper.Init().WriterLog("TransferReady:EndingScan");
                                // Removing the filter has to happen on the thread that installed
                                // it, so the call is posted to uiContext instead of being made
                                // here.
                                uiContext.Post(s => EndingScan(), null);

                                LogHelper.Init().WriterLog("TransferReady:CloseSrc");
                                // The source is closed on another task without waiting, so this
                                // task finishes at once.
                                Task.Factory.StartNew(() =>
                                {
                                    tw.CloseSrc();
                                });
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Init().WriterLog("TransferReady error" + ex.StackTrace);
                                //界面结束扫描（并移除消息过滤器），关闭扫描仪
                                PassDataBetweenForm(this, new PassDataEventArgs("error"));
                                tw.CloseSrc();
                            };
                        }, Handle);
                        break;
                    case TwainCommand.DoImageProcess://! 进行图像处理
                        {
                            LogHelper.Init().WriterLog("DoImageProcess");
                            Application.DoEvents();
                            // The structure and then the payload are copied into managed memory
                            // before FreeHGlobal, so nothing below touches the released blocks.
                            COPYDATASTRUCT myCopyDataStruct = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
                            byte[] RecData = new byte[myCopyDataStruct.cbData];
                            Marshal.Copy(myCopyDataStruct.lpData, RecData, 0, RecData.Length);
                            //发送方分配的数据与结构
                            Marshal.FreeHGlobal(myCopyDataStruct.lpData);
                            Marshal.FreeHGlobal(m.LParam);
                            // Yields the ArrayList of device memory handles; ImageProcess later
                            // locks and frees the handles themselves.
                            object obj = Deserialize(RecData);

                            //一批处理完再处理下一批：处理中的文件名放在共用的 StaticData 里
                            imageTask = imageTask.ContinueWith((t, myState) => 
                            {
                                ImageProcess(myState);
                            }, obj);

                            LogHelper.Init().WriterLog("DoImageProcess end");
                            break;
                        }
                    // TransferCancel is consumed without any action.
                    case TwainCommand.TransferCancel:
                        break;
                }
            }
            catch (OutOfMemoryException er)
            {
                // OutOfMemoryException gets its own log text, but like any other failure the
                // message is still reported as handled.
                LogHelper.Init().WriterLog("Scanning size is too large:" + er.ToString());
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Init().WriterLog("Scanning monitoring error:" + e.ToString());
                return true;
            }
            return true;

        }



        /// <summary>
        /// 处理图片(线程)
        /// </summary>
        /// <param name="state">ArrayList</param>
        /// <returns></returns>
        private int ImageProcess(object state)
        {
            // Holds the first page's final bitmap, which goes to the UI with the "image" command
            // at the end; later pages are disposed after they are saved.
            Image viewImage = null;
            LogHelper.Init().WriterLog("ImageProcess:start");
            try
            {
                // as yields null for any state that is not an ArrayList, and the Count access then
                // throws NullReferenceException, which is reported as "exOut".
                ArrayList imagelist = state as ArrayList;
                // An empty batch is reported as "offline" and returns -1; otherwise the method
                // returns 0, and the continuation discards the value.
                if (imagelist.Count == 0)
                {
                    PassDataBetweenForm(this, new PassDataEventArgs("offline"));
                    return -1;
                }

                bool isPdfScan = false;
                List<string> imagesToPdf = new List<string>();

                for (int i = 0; i < imagelist.Count; i++)
                {
                    string fileName = null;
                    // Each name is the current time to the second plus "-" and the 1-based page
                    // index, so the third page gets the timestamp followed by "-3". StaticData
                    // holds the name because the save and PDF steps below read it back from there.
                    StaticData.ImageFileName = DateTime.Now.ToString("yyyyMMddHHmmss");
                    if (imagelist.Count > 0)
                    {
                        StaticData.ImageFileName += "-"; StaticData.ImageFileName += (i + 1).ToString();
                    }
                    // TempDataFolder is concatenated without a separator, so it has to end with
                    // one.
                    StaticData.ImageFilePath = StaticData.TempDataFolder + StaticData.ImageFileName + ".bmp";
                    fileName = StaticData.ImageFilePath;
                    Rectangle rect = new Rectangle(0, 0, 0, 0);
                    // Each list entry is a global memory handle holding a DIB. It is locked for
                    // SaveDIBAs and then unlocked and freed right after, so the handle must not be
                    // used again.
                    IntPtr _Handle = (IntPtr)imagelist[i];
                    IntPtr m_hBuffer = GlobalLock(_Handle);
                    // Pixel data starts after the header and the color table, at the address
                    // computed by GetPixelInfo.
                    IntPtr pPixel = GetPixelInfo(m_hBuffer);

                    //调用公共类中的方法将非托管DIB转换为GDI+位图；然后，保存图像。
                    if (Gdip.SaveDIBAs(fileName, m_hBuffer, pPixel) == false)
                    {
                        LogHelper.Init().WriterLog("transferEnd  SaveDIBAs failed");
                    }
                    GlobalUnlock(_Handle); GlobalFree(_Handle);
                    LogHelper.Init().WriterLog("ImageProcess:transferEnd ");
                    PassDataBetweenForm(this, new PassDataEventArgs("transferEnd"));
                    // Cropping keeps the original as fileName + ".org" and writes the cut region
                    // back under fileName. ImageCutHelper is given origin 0,0 and the width and
                    // height of Sd.Range.
                    if (Sd.IsUserSetRange)
                    {
                        LogHelper.Init().WriterLog("IsUserSetRange ");
                        //第一个图片
                        string tempImage0 = fileName + ".org";
                        File.Move(fileName,tempImage0);
                        ImageCutHelper cutImage = new ImageCutHelper(0, 0,Sd.Range.Width ,Sd.Range.Height );
                        Bitmap cutSourceImage = new Bitmap(tempImage0);
                        Bitmap cutTargetImage = cutImage.ImageCut(cutSourceImage);
                        cutTargetImage.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        cutTargetImage.Dispose();
                        cutSourceImage.Dispose();
                    }

                    // The DPI change keeps the previous file as fileName + ".bak" and writes a
                    // rescaled copy under fileName.
                    if (Sd.IsChangeDPI)
                    {
                        LogHelper.Init().WriterLog("IsChangeDPI ");
                        File.Move(fileName, fileName + ".bak");
                        // A negative Zoom becomes a fraction: Zoom -2 gives -1.0 / -2 = 0.5 and
                        // Zoom -4 gives 0.25. A non-negative Zoom is passed unchanged.
                        if (Sd.Zoom < 0)
                        {
                            using (Bitmap b = new Bitmap(fileName + ".bak"))
                            {
                                Image resized = ImageHelper.ResizeImageByPercent(b, (-1.0 / Sd.Zoom));
                                resized.Save(fileName, ImageFormat.Bmp);
                                resized.Dispose();
                                b.Dispose();
                            }
                        }
                        else
                        {
                            using (Bitmap b = new Bitmap(fileName + ".bak"))
                            {
                                LogHelper.Init().WriterLog(string.Format("resize image bmp {0} {1} {2}", b.Width, b.Height, Sd.Zoom));
                                Image resized = ImageHelper.ResizeImageByPercent(b, Sd.Zoom);
                                resized.Save(fileName, ImageFormat.Bmp);
                                resized.Dispose();
                                b.Dispose();
                            }
                        }
                    }
                    LogHelper.Init().WriterLog("ImageProcess:imageListAddFile ");
                    // The UI gets the temporary bitmap path after cropping and rescaling, but
                    // before enhancement and rotation.
                    PassDataEventArgs e1 = new PassDataEventArgs("imageListAddFile", fileName);
                    PassDataBetweenForm(this, e1);

                    //预览取到小图
                    if (Sd.IsPreview)
                    {
                        Bitmap bmp1 = null;
                        using (Bitmap org = new Bitmap(fileName))
                        {
                            bmp1 = org.Clone() as Bitmap;
                        }
                        // scaleImg fits the page inside StaticData.Size while keeping its aspect
                        // ratio. A 2400×1800 page in an 800×600 box gives min(0.333, 0.333) ≈
                        // 0.333, so a reduced copy is stored; a page that already fits gives at
                        // least 1.0 and is stored as it is.
                        float scaleImg = Math.Min((float)StaticData.Size.Width / bmp1.Width, (float)StaticData.Size.Height / bmp1.Height);
                        //上一次预览的图
                        if (StaticData._ViewBitmap != null) StaticData._ViewBitmap.Dispose();
                        if (scaleImg >= 1.0f)
                        {
                            StaticData._ViewBitmap = bmp1;
                        }
                        else
                        {
                            Image small = ImageHelper.ResizeImageByPercent(bmp1, scaleImg);
                            StaticData._ViewBitmap = new Bitmap(small);
                            small.Dispose();
                            bmp1.Dispose();
                        }
                    }

                    GC.Collect();

                    PassDataEventArgs e2 = new PassDataEventArgs("info");
                    PassDataBetweenForm(this, e2);
                    LogHelper.Init().WriterLog(string.Format("fileName:{0}", fileName));
                    // ConvImageCom takes the bitmap opened here and returns either that bitmap or
                    // a replacement. A null result is turned into OutOfMemoryException, so the
                    // batch ends with "exOut".
                    Bitmap image = ConvImageCom(new Bitmap(fileName));
                    if (image == null)
                    {
                        LogHelper.Init().WriterLog("Out of memory");
                        throw new OutOfMemoryException();
                    }
                    // Rotate values 1, 2 and 3 turn the page by 90, 180 and 270 degrees; any other
                    // value leaves it unrotated.
                    switch (Sd.Rotate)
                    {
                        case 1:
                            LogHelper.Init().WriterLog("Rotate90FlipNone");
                            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 2:
                            LogHelper.Init().WriterLog("Rotate180FlipNone");
                            image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 3:
                            LogHelper.Init().WriterLog("Rotate270FlipNone");
                            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        default:
                            break;
                    }
                    // Preview scans stop here: nothing is written to ImageFolder and no PDF is
                    // built.
                    if (!Sd.IsPreview)
                    {

                        // Stamps DisplayRes as the resolution metadata before saving.
                        image.SetResolution(Sd.DisplayRes, Sd.DisplayRes);
                        try
                        {
                            // A failure to create the folder is only logged, and saving continues.
                            if (!Directory.Exists(StaticData.ImageFolder))
                            {
                                Directory.CreateDirectory(StaticData.ImageFolder);
                            }
                        }
                        catch (Exception ex) { Melvenor.ScanApp.Ex.LogHelper.Init().WriterErrorLog(ex.ToString()); }

                        LogHelper.Init().WriterLog("savebitmap");

                        string fname = null;
                        // Formats 0, 1 and 2 write JPEG, BMP and TIFF files into ImageFolder and
                        // announce each one with "imageMailListAdd". Format 3 collects pages for a
                        // PDF. Any other value saves to a .jpg name through Image.Save and
                        // announces nothing.
                        switch (Sd.Format)
                        {
                            case 0:
                                fname = StaticData.ImageFolder + StaticData.ImageFileName + ".jpg";
                                ImageHelper.SaveBitmap(image,fname, ImageFormat.Jpeg, Sd.DisplayColor);
                                PassDataBetweenForm(this, new PassDataEventArgs("imageMailListAdd", fname));
                                break;
                            case 1:
                                fname = StaticData.ImageFolder + StaticData.ImageFileName + ".bmp";
                                ImageHelper.SaveBitmap(image, StaticData.ImageFolder + StaticData.ImageFileName + ".bmp", ImageFormat.Bmp, Sd.DisplayColor);
                                PassDataBetweenForm(this, new PassDataEventArgs("imageMailListAdd", fname));
                                break;
                            case 2:
                                fname = StaticData.ImageFolder + StaticData.ImageFileName + ".tiff";
                                ImageHelper.SaveBitmap(image, fname, ImageFormat.Tiff, Sd.DisplayColor);
                                PassDataBetweenForm(this, new PassDataEventArgs("imageMailListAdd", fname));
                                break;
                            // PDF pages are staged in TempDataFolder, as PNG when DisplayColor is
                            // 2 and as JPEG otherwise. They are only listed here; the PDF itself
                            // is built after the loop.
                            case 3:
                                isPdfScan = true;
                                string imageFileName = null;
                                if (Sd.DisplayColor == 2)
                                {
                                    imageFileName = StaticData.TempDataFolder + StaticData.ImageFileName + ".png";
                                    ImageHelper.SaveBitmap(image, imageFileName, ImageFormat.Png, Sd.DisplayColor);
                                }
                                else
                                {
                                    imageFileName = StaticData.TempDataFolder + StaticData.ImageFileName + ".jpg";
                                    ImageHelper.SaveBitmap(image, imageFileName, ImageFormat.Jpeg, Sd.DisplayColor);
                                }
                                imagesToPdf.Add(imageFileName);
                                break;
                            default:
                                image.Save(StaticData.ImageFolder + StaticData.ImageFileName + ".jpg");
                                break;
                        }
                    }
                    if (i == 0)
                    {
                        viewImage = image;
                    }
                    else
                    {
                        image.Dispose();
                    }
                }

                // The PDF is named after the last page's ImageFileName plus ".pdf", because
                // StaticData.ImageFileName still holds the value from the final pass of the loop.
                if (isPdfScan && !Sd.IsPreview)
                {
                    string pdfFile = StaticData.ImageFolder + StaticData.ImageFileName + ".pdf";
                    ImageHelper.ImageToPdf(imagesToPdf, pdfFile);
                    // With SaveToOnePdfChecked, ImageHelper.tmpPdfFile remembers this batch's PDF
                    // for the next batch; without it, the remembered path is cleared.
                    if (Sd.SaveToOnePdfChecked)
                    {
                        if (Sd.IsInsertToOnePdf)
                        {
                            // Example: batch one writes A.pdf with no earlier file, so it only
                            // sets tmpPdfFile to A.pdf. Batch two writes B.pdf, passes A.pdf,
                            // B.pdf.target.tmp and B.pdf to InsertToOnePdf, deletes A.pdf and
                            // B.pdf, renames the output to B.pdf, and remembers B.pdf.
                            string outPdf = pdfFile + ".target.tmp";
                            if (File.Exists(ImageHelper.tmpPdfFile))
                            {
                                ImageHelper.InsertToOnePdf(ImageHelper.tmpPdfFile, outPdf, pdfFile);
                                File.Delete(ImageHelper.tmpPdfFile);
                                File.Delete(pdfFile);
                                File.Move(outPdf, pdfFile);
                            }
                            ImageHelper.tmpPdfFile = pdfFile;
                        }
                        else
                        {
                            ImageHelper.tmpPdfFile = pdfFile;
                        }
                    }
                    else
                    {
                        ImageHelper.tmpPdfFile = string.Empty;
                    }
                    PassDataBetweenForm(this, new PassDataEventArgs("imageMailListAdd", pdfFile));
                }

                // The first page's processed bitmap goes to the UI and is not disposed here.
                PassDataEventArgs e3 = new PassDataEventArgs("image", viewImage);
                PassDataBetweenForm(this, e3);
                LogHelper.Init().WriterLog("ImageProcess:end");
            }
            catch (OutOfMemoryException ex)
            {
                // Exceptions map to commands as follows. OutOfMemoryException (also raised for a
                // null ConvImageCom result) and NullReferenceException give "exOut",
                // ArgumentException gives "exOutNoFile", ExternalException gives "exOutDataError",
                // and anything else gives "inError". The rest of the batch is abandoned.
                PassDataEventArgs e = new PassDataEventArgs("exOut");
                PassDataBetweenForm(this, e);
                LogHelper.Init().WriterErrorLog(ex.ToString());
            }
            catch (NullReferenceException exOutImage)
            {
                PassDataEventArgs e = new PassDataEventArgs("exOut");
                PassDataBetweenForm(this, e);
                LogHelper.Init().WriterErrorLog(exOutImage.ToString());
            }
            catch (ArgumentException exOutNoFileEx)
            {
                PassDataEventArgs e = new PassDataEventArgs("exOutNoFile");
                PassDataBetweenForm(this, e);
                LogHelper.Init().WriterErrorLog(exOutNoFileEx.ToString());
            }
            catch (ExternalException exOutNoFileEx)
            {
                PassDataEventArgs e = new PassDataEventArgs("exOutDataError");
                PassDataBetweenForm(this, e);
                LogHelper.Init().WriterErrorLog(exOutNoFileEx.ToString());
            }
            catch (Exception e1)
            {
                PassDataEventArgs e = new PassDataEventArgs("inError");
                PassDataBetweenForm(this, e);
                LogHelper.Init().WriterErrorLog(e1.ToString());
            }

            return 0;
        }

        //! 其他的实用方法
        protected IntPtr GetPixelInfo(IntPtr bmpptr)
        {
            // Reads the BITMAPINFOHEADER at the start of a locked DIB and returns the address just
            // past the header and the color table, where the pixel bits start. Any exception is
            // logged, and the method then returns IntPtr.Zero.
            Melvenor.ScanApp.Model.BITMAPINFOHEADER bi;
            Rectangle rc = new Rectangle();
            LogHelper.Init().WriterLog("GetPixelInfo,start");
            long imagePtr = 0;
            try
            {
                //BITMAPINFOHEADER定义了DIB的尺寸和格式
                bi = new Melvenor.ScanApp.Model.BITMAPINFOHEADER();
                //Marshal.PtrToStructure将非托管内存块中的所有数据编组到由bi托管的对象中
                Marshal.PtrToStructure(bmpptr, bi);
                //获得bitmap的宽度和高度
                rc.X = rc.Y = 0;
                rc.Width = bi.biWidth;
                rc.Height = bi.biHeight;
                LogHelper.Init().WriterLog(string.Format("GetPixelInfo,end {0}, {1}",rc.Width,rc.Height));

                // When the header leaves biSizeImage at 0, it is derived from the row stride: bits
                // per row are rounded up to a multiple of 32 and converted to bytes. Width 101 at
                // 24 bits gives (2424 + 31) & ~31 = 2432 bits, or 304 bytes per row, times the
                // height.
                if (bi.biSizeImage == 0)
                    bi.biSizeImage = (((bi.biWidth * bi.biBitCount + 31) & ~31) >> 3)
                                   * bi.biHeight;

                //NativeMethods.BITMAPINFOHEADER.biClrUsed是DIB图形格式中实际使用的颜色表中颜色的数目
                int numColors = bi.biClrUsed;
                //如果biClrUsed是0，则使用的颜色数目由NativeMethods.BITMAPINFOHEADER.biBitCount来确定
                if (numColors == 0 && bi.biBitCount <= 8)
                    numColors = 1 << bi.biBitCount;
                // An 8-bit DIB with biClrUsed 0 has 256 palette entries of 4 bytes each, so with a
                // 40-byte header its pixels start 40 + 1024 = 1064 bytes after bmpptr. A 24-bit
                // image with biClrUsed 0 has no palette, so its pixels start right after the
                // header.
                imagePtr = (long)bmpptr + bi.biSize + numColors * 4;
            }
            catch (Exception e)
            {
                LogHelper.Init().WriterLog(e.Message);
            }
            return (IntPtr)imagePtr;
        }

        /// <summary>
        /// Installs this object on the calling thread's message loop once and resets the one-time
        /// log flag; calling it again while the filter is installed does nothing.
        /// </summary>
        public void AddMessageFilter()
        {
            if (!msgfilter)
            {
                LogHelper.Init().WriterLog("ScanCommon ,msgfilter = true;");
                msgfilter = true;
                msgfilterCounter = 0;
                Application.AddMessageFilter(this);
                LogHelper.Init().WriterLog("ScanCommon ,msgfilter = true end;");
            }
        }

        /// <summary>
        /// Removes the filter only if it is installed, so calling it again has no effect once
        /// msgfilter is false. Exceptions are logged and not rethrown.
        /// </summary>
        public void EndingScan()
        {
            LogHelper.Init().WriterLog("Scan Common EndingScan,start");
            try
            {
                if (msgfilter)
                {
                    LogHelper.Init().WriterLog("ScanCommon ,RemoveMessageFilter ;");
                    Application.RemoveMessageFilter(this);
                    msgfilter = false;
                    LogHelper.Init().WriterLog("ScanCommon ,RemoveMessageFilter end;");
                }
            }
            catch (Exception err) { LogHelper.Init().WriterLog(err.Message); }
            LogHelper.Init().WriterLog("Scan Common EndingScan,end");
        }

        /// <summary>
        /// Enhances the page according to Sd and returns the result, disposing the input whenever a
        /// different bitmap replaces it. The caller must use only the returned bitmap afterwards.
        /// </summary>
        private Bitmap ConvImageCom(Bitmap bitmap)
        {
            LogHelper.Init().WriteDetailLog("ConvImageCom");
            Bitmap image = bitmap;

            //黑色不做图像增强的处理
            if (Sd.DisplayColor != 2)
            {
                // Pixel count is compared with StaticData.SMSize: sharpening, GetPGD and ToYSXZ
                // run only below it, while lightness, contrast and gamma run at every size.
                bool isLess100K = image.Width * image.Height < StaticData.SMSize;
                Bitmap bmpQWW = null;
                Bitmap tmpImage = null;
                Bitmap tmpImage1 = null;
                if (isLess100K && Sd.DoSharp)
                {
                    LogHelper.Init().WriteDetailLog("ConvImageCom GetQWW start");
                    tmpImage = ImageHelper.GetQWW(image, StaticData.TempDataFolder);
                    LogHelper.Init().WriteDetailLog("ConvImageCom GetQWW end");
                }
                LogHelper.Init().WriteDetailLog("ConvImageCom KiLighten start");
                // Each step's result is treated as a new bitmap and the previous intermediate is
                // disposed. The original input is disposed only when the final choice below
                // replaces it.
                tmpImage1 = ImageHelper.KiLighten((tmpImage == null) ? image : tmpImage, Sd.LD);
                if (tmpImage != null) tmpImage.Dispose();
                LogHelper.Init().WriteDetailLog("ConvImageCom KiLighten end");
                LogHelper.Init().WriteDetailLog("ConvImageCom KiContrast start");
                bmpQWW = ImageHelper.KiContrast(tmpImage1, Sd.DBD);
                tmpImage1.Dispose();
                LogHelper.Init().WriteDetailLog("ConvImageCom KiContrast end");

                LogHelper.Init().WriteDetailLog("ConvImageCom KiGamma start");
                tmpImage1 = bmpQWW;//对比度的结果
                // GAMMA is divided by 10, so 10 gives 1.0 and 22 gives 2.2. Below, SD is divided
                // by 50 and ColorChange by 250, so 25 and 125 both give 0.5.
                bmpQWW = ImageHelper.KiGamma(bmpQWW, Sd.GAMMA / 10.0f);
                tmpImage1.Dispose();
                LogHelper.Init().WriteDetailLog("ConvImageCom KiGamma end");
                Bitmap bmpPGD = null;
                if (isLess100K && (Sd.SD != 0 || Sd.ColorChange != 0))
                {
                    LogHelper.Init().WriteDetailLog("ConvImageCom GetPGD start");
                    bmpPGD = ImageHelper.GetPGD(bmpQWW, Sd.SD / 50f, StaticData.TempDataFolder);
                    LogHelper.Init().WriteDetailLog("ConvImageCom GetPGD end");

                    LogHelper.Init().WriteDetailLog("ConvImageCom ToYSXZ start");
                    tmpImage = bmpPGD;//锐度的结果
                    bmpPGD = ImageHelper.ToYSXZ(bmpPGD, Sd.ColorChange / 250f);
                    tmpImage.Dispose();
                    LogHelper.Init().WriteDetailLog("ConvImageCom ToYSXZ end");
                }
                else
                {
                    LogHelper.Init().WriterLog("ConvImageCom Skip GetPGD and ToYSXZ");
                }
                // Final choice: the GetPGD/ToYSXZ result if there is one, otherwise the gamma
                // result, otherwise the input. The input bitmap is disposed whenever a different
                // bitmap is chosen.
                if (isLess100K && bmpPGD == null)
                {
                    LogHelper.Init().WriterLog("ConvImageCom img process");
                    if (bmpQWW != null)
                    {
                        image = bmpQWW;
                        bitmap.Dispose();
                    }
                    else
                    {
                        image = bitmap;
                    }
                }
                else if (bmpPGD == null)
                {
                    if (bmpQWW != null)
                    {
                        image = bmpQWW;
                        bitmap.Dispose();
                    }
                    else
                    {
                        image = bitmap;
                        if (bmpQWW != null)
                        {
                            bmpQWW.Dispose();
                        }
                    }
                }
                else if (image != bmpPGD)
                {
                    image = bmpPGD;
                    bitmap.Dispose();
                    if (bmpQWW != null && image != bmpQWW)
                    {
                        bmpQWW.Dispose();
                    }
                }
            }

            //处理灰度和黑白图片
            switch (Sd.DisplayColor)
            {
                case 1: //灰度
                    {
                        LogHelper.Init().WriteDetailLog("RGB2Gray");
                        // 24-bit RGB pages are converted to grayscale, and a resolution of exactly
                        // 96 is replaced by DisplayRes first. Pages in any other format only get
                        // DisplayRes.
                        if (image.PixelFormat == PixelFormat.Format24bppRgb)
                        {
                            if (image.HorizontalResolution == 96)
                            {
                                LogHelper.Init().WriteDetailLog(string.Format("24 dpi:{0}", image.HorizontalResolution));
                                image.SetResolution(Sd.DisplayRes, Sd.DisplayRes);
                            }
                            LogHelper.Init().WriteDetailLog(string.Format(" dpi:{0}", image.HorizontalResolution));
                            Image toGray = ImageHelper.RGB2Gray(image);
                            if (image != null)
                            {
                                image.Dispose();
                            }
                            image = (Bitmap)toGray;
                        }
                        else
                        {
                            image.SetResolution(Sd.DisplayRes, Sd.DisplayRes);
                            LogHelper.Init().WriteDetailLog(image.PixelFormat.ToString());
                        }
                        break;
                    }
                case 2: //黑白处理
                    {
                        Bitmap Gray = null;
                        // Anything not already 8-bit indexed is converted to gray first, disposing
                        // the original. GTo2Bit then gets either that gray copy or the already
                        // indexed image, together with Sd.FZ.
                        if (image.PixelFormat != PixelFormat.Format8bppIndexed)
                        {
                            Gray = ImageHelper.RGB2Gray(image);
                            if (image != null)
                            {
                                image.Dispose();
                            }
                            image = null;
                        }
                        LogHelper.Init().WriteDetailLog("GTo2Bit");
                        if (Gray != null && Gray.PixelFormat == PixelFormat.Format8bppIndexed)
                        {
                            LogHelper.Init().WriteDetailLog("GTo2Bit:8");
                        }
                        else
                        {
                            LogHelper.Init().WriteDetailLog(Gray != null? Gray.PixelFormat.ToString(): image.PixelFormat.ToString());
                        }

                        image = ImageHelper.GTo2Bit(Gray == null? image : Gray, Sd.FZ);
                        break;
                    }
            }
            // For DisplayColor values other than 1 and 2, the enhanced image is returned without
            // any conversion.
            return image;
        }
    }
}
