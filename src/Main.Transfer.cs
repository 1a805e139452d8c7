/*
 * Turns scanning events, delivered to scan_PassDataBetweenForm as EventStr text, into progress
 * updates, error messages, preview images and optional mail sending on the main form. Each Set
 * helper checks InvokeRequired and, when called off the UI thread, re-posts itself with
 * BeginInvoke, so the event handler can drive the form from another thread without waiting. The
 * handler and helpers share imageList, imageMailList, imageIndex, nScanPage, imageZoom,
 * image_Source and pictureBox1. An "imageListClear" event resets them, "imageListAddFile" and
 * "imageMailListAdd" fill the lists, "image" shows a page and computes imageZoom, and "finish" or
 * an error event ends the run. The rest handles combo boxes, numeric key filtering, child-window
 * stacking, help and folder shortcuts, and a language menu that rewrites the app config and
 * restarts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melvenor.ScanApp.Ex;
using Melvenor.ScanApp.Ex.Global;
using Melvenor.ScanApp.Data;
using Melvenor.ScanApp.Model;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Text;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// Main code
    /// </summary>
    public partial class Main : DSkin.Forms.DSkinForm
    {
        #region Event

        void dSkinComboBox_smqy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 5 both inserts dSkinPanel_fw into the flow layout and shows it; any other
            // index takes it out of the layout as well as hiding it, so the flow panel reflows
            // without leaving a gap.
            if (dSkinComboBox_smqy.SelectedIndex == 5)
            {
                dSkinFlowLayoutPanel1.Controls.Add(dSkinPanel_fw);
                dSkinPanel_fw.Visible = true;
            }
            else
            {
                dSkinFlowLayoutPanel1.Controls.Remove(dSkinPanel_fw);
                dSkinPanel_fw.Visible = false;
            }
        }


        void ucLoading1_Click(object sender, EventArgs e)
        {


        }

        void dSkinTextBox_y_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets digits (Char.IsNumber, which also accepts other Unicode numeric characters),
            // the 0x08 control character and '.' through and swallows every other key by marking
            // it handled. More than one '.' can still be typed, and pasted text is not filtered
            // here.
            if (!(Char.IsNumber(e.KeyChar) || e.KeyChar == 0x08 || e.KeyChar == '.'))
            {
                e.Handled = true;
            }
        }

        void dSkinTextBox_x_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter as the y box: digits, 0x08 and '.' pass, every other key press is
            // discarded.
            if (!(Char.IsNumber(e.KeyChar) || e.KeyChar == 0x08 || e.KeyChar == '.'))
            {
                e.Handled = true;
            }
        }
        #endregion
        /// <summary>
        /// Clear Pic area
        /// </summary>
        private void ClearPictureBox()
        {
            // Removing the preview from the panel first means the PictureBox swapped out below is
            // no longer shown anywhere.
            dSkinPanel_Center_right.Controls.Clear();
            // The box's Image is detached before image_Source is disposed, so nothing keeps
            // painting a disposed bitmap.
            pictureBox1.Image = null;
            pictureBox1 = new PictureBox();
            pictureBox1.Refresh();
            if (image_Source != null)
                image_Source.Dispose();
            image_Source = null;
            toolStripLabel_imageInfo.Text = "";
            toolStripLabel_imageZoom.Text = "";
            // Requests an immediate collection so the memory of the large bitmap just released is
            // reclaimed now rather than whenever the runtime decides.
            GC.Collect();
        }

        /// <summary>
        /// Source image distroy
        /// </summary>
        private void ImageSourceDispose()
        {
            // Safe to call repeatedly: a null field is skipped and the field is always left null
            // afterwards.
            if (image_Source != null)
                image_Source.Dispose();
            image_Source = null;
        }


        #region Data transfer
        /// <summary>
        /// Data transfer between form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void scan_PassDataBetweenForm(object sender, PassDataEventArgs e)
        {
            // Both "exit" and "error" first write the detail log line "error" and tear the scan
            // down through SetScanError. Only the message differs: "error" always shows HintMsg22,
            // while "exit" shows the text in e.File when it is non-empty and otherwise falls back
            // to HintMsg22.
            if (e.EventStr == "exit" || e.EventStr == "error")
            {
                LogHelper.Init().WriteDetailLog("error");
                SetScanError();
                if (e.EventStr == "error")
                {
                    LogHelper.Init().WriteDetailLog("Scanner connection broken(1)");
                    SetShowMessage(Language.HintMsg22);
                }
                else
                    if (e.File != null & e.File != string.Empty)
                    {
                        // For "exit", e.File carries a message rather than a path and is shown to
                        // the user as-is.
                        LogHelper.Init().WriteDetailLog(e.File);
                        SetShowMessage(e.File);
                    }
                    else
                    {
                        LogHelper.Init().WriteDetailLog("Scanner connection broken(2)");
                        SetShowMessage(Language.HintMsg22);
                    }
            }
            else
                if (e.EventStr == "offline")
                {
                    // Each of the following error events calls SetScanError and then shows its own
                    // HintMsg. Both are posted with BeginInvoke when called off the UI thread, so
                    // this handler returns before either runs. An EventStr matching none of the
                    // branches is silently ignored.
                    LogHelper.Init().WriteDetailLog("offline");
                    SetScanError();
                    SetShowMessage(Language.HintMsg22);
                }
                else
                    if (e.EventStr == "timeout")
                    {
                        LogHelper.Init().WriteDetailLog("timeout");
                        SetScanError();
                        SetShowMessage(Language.HintMsg23);
                    }
                    else
                        if (e.EventStr == "exOutDataError")
                        {
                            LogHelper.Init().WriteDetailLog("exOutDataError");
                            SetScanError();
                            SetShowMessage(Language.HintMsg24);
                        }
                        else
                            if (e.EventStr == "exOutNoFile")
                            {
                                LogHelper.Init().WriteDetailLog("exOutNoFile");
                                SetScanError();
                                SetShowMessage(Language.HintMsg25);
                            }
                            else
                                if (e.EventStr == "exOut")
                                {
                                    LogHelper.Init().WriteDetailLog("exOut");
                                    SetScanError();
                                    SetShowMessage(Language.HintMsg07); 
                                }
                                else
                                    if (e.EventStr == "inError")
                                    {
                                        LogHelper.Init().WriteDetailLog("inError");
                                        SetScanError();
                                        SetShowMessage(Language.HintMsg26);
                                    }
                                    else
                                        if (e.EventStr == "exSave")
                                        {
                                            LogHelper.Init().WriteDetailLog("exSave");
                                            SetScanError();
                                            SetShowMessage(Language.HintMsg08);
                                        }
                                        else
                                            if (e.EventStr == "transferEnd")
                                            {
                                                // The value is passed to SetProgressBar95, which
                                                // maps it through GetProgressRandomValue before
                                                // reporting it.
                                                SetProgressBar95(70);
                                            }
                                            else
                                                if (e.EventStr == "finish")
                                                {
                                                    // The order matters: the transfer is flagged
                                                    // finished, the bar is driven to its Maximum, the
                                                    // toolbar panel is hidden and the form re-enabled,
                                                    // then EndingScan runs. imageIndex is reset so the
                                                    // next browse starts at the first image.
                                                    LogHelper.Init().WriteDetailLog("finish");
                                                        SetEndingTransfer();
                                                    SetProgressBar95(tProgressBar1.Maximum);
                                                    SetSkinPanel6(false);
                                                    SetEndingScan();
                                                    imageIndex = 0;
                                                }
                                                else
                                                    if (e.EventStr == "imageListClear")
                                                    {
                                                        // Starts a new batch. Both lists are cleared and
                                                        // then replaced by new instances, so any other
                                                        // holder of the old list references keeps an empty
                                                        // list. nScanPage restarts at 0, so the page counter
                                                        // shown in the progress bar counts only pages of
                                                        // this batch.
                                                        SetProgressBar95(61);
                                                        imageList.Clear();
                                                        imageList = null;
                                                        imageList = new List<string>();
                                                        imageMailList.Clear();
                                                        imageMailList = null;
                                                        imageMailList = new List<string>();
                                                        imageIndex = 0;
                                                        bImageProcess = true;
                                                        nScanPage = 0;
                                                    }
                                                    else
                                                        if (e.EventStr == "imageListAddFile")
                                                        {
                                                            // Null or empty paths are dropped, so imageList
                                                            // holds only non-empty paths; the "image" branch
                                                            // below needs at least one entry here before it will
                                                            // display anything.
                                                            if (!string.IsNullOrEmpty(e.File))
                                                                imageList.Add(e.File);
                                                        }
                                                        else
                                                            if (e.EventStr == "imageMailListAdd")
                                                            {
                                                                if (!string.IsNullOrEmpty(e.File))
                                                                {
                                                                    // When ScanCommon.Sd.Format is 3 and
                                                                    // SaveToOnePdfChecked is set, the list is cleared
                                                                    // before each add, so it ends up holding only the
                                                                    // most recent file; otherwise every file accumulates
                                                                    // for mailing.
                                                                    if (ScanCommon.Sd.Format == 3 && ScanCommon.Sd.SaveToOnePdfChecked)
                                                                        imageMailList.Clear();
                                                                    imageMailList.Add(e.File);
                                                                }
                                                            }
                                                            else
                                                                if (e.EventStr == "image")
                                                                {
                                                                    try
                                                                    {
                                                                        int h = 0;
                                                                        int w = 0;
                                                                        LogHelper.Init().WriteDetailLog("image,start show");
                                                                        // A page is shown only when imageList already has an
                                                                        // entry and the event carries a bitmap; otherwise w
                                                                        // and h stay 0, and SetSendMail then leaves the
                                                                        // image info labels untouched.
                                                                        if (imageList.Count > 0 && e.PicBox != null)
                                                                        {
                                                                            pictureBox1 = new PictureBox();
                                                                            pictureBox1.Image = e.PicBox;
                                                                            image_Source = e.PicBox;
                                                                            // Picks the limiting side. The panel height is
                                                                            // compared with the height the image would have at
                                                                            // full panel width. Example with an 800x600 panel
                                                                            // and a 2480x3508 image: 800/(2480/3508) ≈ 1131.6 >
                                                                            // 600, so the else branch fits to height, zoom =
                                                                            // 600/3508 ≈ 0.171. With a 3508x2480 image,
                                                                            // 800/1.4145 ≈ 565.6 < 600, so it fits to width less
                                                                            // 20 pixels, zoom = 780/3508 ≈ 0.222.
                                                                            if ((dSkinPanel_Center_right.Size.Height > dSkinPanel_Center_right.Size.Width / (e.PicBox.Width * 1.0 / e.PicBox.Height)))
                                                                            {
                                                                                imageZoom = (dSkinPanel_Center_right.Size.Width - 20) * 1.0 / e.PicBox.Width;
                                                                            }
                                                                            else
                                                                            {
                                                                                imageZoom = dSkinPanel_Center_right.Size.Height * 1.0 / e.PicBox.Height;
                                                                            }
                                                                            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                                                                            h = e.PicBox.Height;
                                                                            w = e.PicBox.Width;
                                                                            // Continuing the portrait example, the box becomes
                                                                            // about 424x600 pixels at zoom 0.171; StretchImage
                                                                            // makes the bitmap fill exactly this size.
                                                                            pictureBox1.Height = Convert.ToInt32(e.PicBox.Height * imageZoom);
                                                                            pictureBox1.Width = Convert.ToInt32(e.PicBox.Width * imageZoom);
                                                                            // The left margin is half the spare width (integer
                                                                            // division), e.g. (800-424)/2 = 188, to centre the
                                                                            // box horizontally; in the width-fit case the 20
                                                                            // pixels held back give a margin of 10.
                                                                            int mWidth = dSkinPanel_Center_right.Width - pictureBox1.Width;
                                                                            pictureBox1.Margin = new System.Windows.Forms.Padding(mWidth / 2, 0, 0, 0);
                                                                            // nScanPage counts pages actually displayed since
                                                                            // the last "imageListClear" and is pushed to the
                                                                            // progress bar's Page.
                                                                            nScanPage++;
                                                                            SetProgressBarPage(nScanPage);
                                                                            SetPictureBox(pictureBox1);
                                                                        }
                                                                        else
                                                                        {
                                                                            LogHelper.Init().WriteDetailLog("image,no data");
                                                                        }
                                                                        LogHelper.Init().WriteDetailLog("image,end show");
                                                                        // Called whether or not a page was shown, so mail
                                                                        // sending can still happen when w and h are 0.
                                                                        SetSendMail(w, h);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        // Any failure while building the preview is only
                                                                        // logged; the scan is not ended and no message is
                                                                        // shown.
                                                                        LogHelper.Init().WriterErrorLog("scan_PassDataBetweenForm");
                                                                        LogHelper.Init().WriterErrorLog(ex.ToString());
                                                                    }
                                                                }

        }
        #endregion

        #region Delegate 

        /// <summary>
        /// Set progress bar page
        /// </summary>
        /// <param name="val"></param>
        public delegate void myDelegateProgressBarPage(int val);
        /// <summary>
        /// Writes the log line before the thread check, so a call from another thread logs twice:
        /// once on entry and again when the posted call runs.
        /// </summary>
        private void SetProgressBarPage(int val)
        {
            LogHelper.Init().WriteDetailLog("SetProgressBarPage:" + val.ToString());
            if (tProgressBar1.InvokeRequired)
            {
                myDelegateProgressBarPage d = new myDelegateProgressBarPage(SetProgressBarPage);
                this.BeginInvoke(d, new object[] { val });
            }
            else
            {
                tProgressBar1.Page = val;
                // DoEvents pumps the message queue so the bar repaints immediately, which can also
                // run other queued handlers, including calls posted by BeginInvoke from this file.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Set progress bar value
        /// </summary>
        /// <param name="val"></param>
        public delegate void myDelegateProgressBar(int val);
        /// <summary>
        /// Marshals to the UI thread like SetProgressBarPage. The value is not set on the bar
        /// directly: it goes through GetProgressRandomValue and is reported through
        /// bkWorker.ReportProgress, whose ProgressChanged handler applies it.
        /// </summary>
        private void SetProgressBar95(int val)
        {
            LogHelper.Init().WriteDetailLog("SetProgressBar_95:" + val.ToString());
            if (tProgressBar1.InvokeRequired)
            {
                myDelegateProgressBar d = new myDelegateProgressBar(SetProgressBar95);
                this.BeginInvoke(d, new object[] { val });
            }
            else
            {
                this.bkWorker.ReportProgress(GetProgressRandomValue(val));
                Application.DoEvents();

            }
        }

        /// <summary>
        /// PictureBox select
        /// </summary>
        /// <param name="pic"></param>
        public delegate void myDelegate(PictureBox pic);
        /// <summary>
        /// Replaces whatever the preview panel holds with the given box and wires the paint and
        /// mouse handlers to it. Handlers are attached to whatever instance is passed, so passing
        /// the same box twice would subscribe them twice; the "image" branch always passes a
        /// freshly created box.
        /// </summary>
        private void SetPictureBox(PictureBox pic)
        {
            if (this.dSkinPanel_Center_right.InvokeRequired)
            {
                myDelegate d = new myDelegate(SetPictureBox);
                this.BeginInvoke(d, new object[] { pic });
            }
            else
            {
                try
                {
                    this.dSkinPanel_Center_right.Controls.Clear();
                    this.dSkinPanel_Center_right.Controls.Add(pic);
                    SetTrueBtn();
                    pic.Paint += new PaintEventHandler(pictureBox1_Paint);
                    pic.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
                    pic.MouseLeave += new EventHandler(PictureBox1_MouseLeave);
                    this.dSkinPanel_Center_right.Refresh();
                    LogHelper.Init().WriteDetailLog("SetPictureBox end");
                }
                catch (Exception ex)
                {
                    LogHelper.Init().WriteDetailLog("SetPictureBox " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Show current image
        /// </summary>
        public delegate void myDelegateShowCurrentImage();
        /// <summary>
        /// Reloads the entry at imageIndex from disk at the current imageZoom, without recomputing
        /// the zoom, so a different-sized image keeps the scale of the last page shown by the
        /// "image" event. An empty list or an index at or past Count does nothing.
        /// </summary>
        private void ShowCurrentImage()
        {
            if (this.dSkinPanel_Center_right.InvokeRequired)
            {
                myDelegateShowCurrentImage d = new myDelegateShowCurrentImage(ShowCurrentImage);
                this.BeginInvoke(d);
            }
            else
            {
                try
                {
                    if (imageList.Count > 0)
                    {
                        if (imageIndex < imageList.Count)
                        {
                            //释放原来的图框与图
                            pictureBox1.Dispose();
                            // The old box and bitmap are released before loading the next one, so
                            // only one source bitmap is held at a time.
                            ImageSourceDispose();
                            // A missing or unreadable file throws here; the catch below logs it
                            // and the panel keeps its previous contents, although the old box and
                            // bitmap have already been disposed.
                            image_Source = new Bitmap(imageList[imageIndex]);
                            pictureBox1 = new PictureBox();
                            pictureBox1.Image = image_Source;
                            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                            pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                            pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);
                            int mWidth = dSkinPanel_Center_right.Width - pictureBox1.Width;
                            pictureBox1.Margin = new System.Windows.Forms.Padding(mWidth / 2, 0, 0, 0);
                            // The new box is added directly rather than through SetPictureBox, so
                            // SetTrueBtn is not called on this path.
                            this.dSkinPanel_Center_right.Controls.Clear();
                            this.dSkinPanel_Center_right.Controls.Add(pictureBox1);
                            pictureBox1.Paint += new PaintEventHandler(pictureBox1_Paint);
                            pictureBox1.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
                            pictureBox1.MouseLeave += new EventHandler(PictureBox1_MouseLeave);
                            this.dSkinPanel_Center_right.Refresh();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures go to WriterLog, not to the error log used by
                    // scan_PassDataBetweenForm.
                    LogHelper.Init().WriterLog("ShowCurrentImage " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Show tool bar
        /// </summary>
        /// <param name="flag"></param>
        public delegate void myDelegatedSkinPanel6(bool flag);
        /// <summary>
        /// Closes out a finished transfer on the UI thread: clears msgfilterM, marks the transfer
        /// ended, stops the progress bar, sets dSkinPanel6 visibility to flag and detaches it from
        /// dSkinPanel_Botm, then re-enables the form and brings it to the front. The "finish" event
        /// passes false.
        /// </summary>
        private void SetSkinPanel6(bool flag)
        {
            if (this.dSkinPanel6.InvokeRequired)
            {
                myDelegatedSkinPanel6 d = new myDelegatedSkinPanel6(SetSkinPanel6);
                this.BeginInvoke(d, new object[] { flag });
            }
            else
            {
                msgfilterM = false;
                this.isDataTransferEnd = true;
                StopProgressBar();
                this.dSkinPanel6.Visible = flag;
                this.dSkinPanel_Botm.Controls.Remove(this.dSkinPanel6);
                this.toolStripLabel_workState.Text = "";
                this.Enabled = true;
                SetTrueBtn(false);
                SetTrueScanBtn();
                Activate();
            }
        }


        /// <summary>
        /// Show massage
        /// </summary>
        /// <param name="msg"></param>
        public delegate void myDelegatedShowMessage(string msg);
        /// <summary>
        /// Posting with BeginInvoke means the caller does not block while the modal box waits for
        /// the user; off the UI thread the message appears only once the UI thread processes the
        /// posted call.
        /// </summary>
        private void SetShowMessage(string msg)
        {
            if (this.dSkinPanel_Center_right.InvokeRequired)
            {
                myDelegatedShowMessage d = new myDelegatedShowMessage(SetShowMessage);
                this.BeginInvoke(d, new object[] { msg });
            }
            else
            {
                MessageBox.Show(msg, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Data Transfer end
        /// </summary>
        private void SetEndingTransfer()
        {
            // Only a field write, done on the calling thread with no marshalling; the "finish"
            // branch calls SetSkinPanel6 right after, which sets the same flag again on the UI
            // thread.
            this.isDataTransferEnd = true;
        }

        /// <summary>
        ///End scan function
        /// </summary>
        public delegate void myDelegatedEndingScan();
        /// <summary>
        /// Runs EndingScan on the UI thread, posting itself there first when needed.
        /// </summary>
        private void SetEndingScan()
        {
            if (this.dSkinPanel_Center_right.InvokeRequired)
            {
                myDelegatedEndingScan d = new myDelegatedEndingScan(SetEndingScan);
                this.BeginInvoke(d);
            }
            else
            {
                EndingScan();
            }
        }


        /// <summary>
        /// Scan error fuction
        /// </summary>
        public delegate void myDelegatedScanError();
        /// <summary>
        /// Shared teardown for every error event: stops the scan object when one exists, runs
        /// EndingScan, stops the progress bar, hides dSkinPanel6 and restores the buttons. Unlike
        /// SetSkinPanel6, it calls SetTrueBtn with true and leaves this.Enabled unchanged.
        /// </summary>
        private void SetScanError()
        {
            if (this.dSkinPanel_Center_right.InvokeRequired)
            {
                myDelegatedScanError d = new myDelegatedScanError(SetScanError);
                this.BeginInvoke(d);
            }
            else
            {
                if (scan != null)
                {
                    scan.EndingScan();
                }
                EndingScan();
                StopProgressBar();
                this.dSkinPanel6.Visible = false;
                LogHelper.Init().WriterLog("SetScanError");
                SetTrueBtn(true);
                SetTrueScanBtn();
                this.toolStripLabel_workState.Text = "";
            }
        }

        /// <summary>
        /// Send mail and Image information
        /// </summary>
        public delegate void myDelegatedSendMail(int w, int h);
        /// <summary>
        /// Logs "SetSendMail start" before the thread check, so it is written twice when called off
        /// the UI thread.
        /// </summary>
        private void SetSendMail(int w, int h)
        {
            LogHelper.Init().WriterLog("SetSendMail start");
            if (this.dSkinPanel_Center_right.InvokeRequired)
            {
                myDelegatedSendMail d = new myDelegatedSendMail(SetSendMail);
                this.BeginInvoke(d, new object[] { w, h });
            }
            else
            {
                LogHelper.Init().WriterLog("SetSendMail");
                // The zoom label uses percent formatting, e.g. imageZoom 0.171 prints as "17%".
                // Zero width or height, meaning no page was shown, leaves both labels as they
                // were.
                if (w != 0 && h != 0)
                {
                    toolStripLabel_imageInfo.Text = Language.ImgInfo + w + " × " + h + Language.Pixel;
                    toolStripLabel_imageZoom.Text = string.Format("{0:0%}", imageZoom);
                }
                // Mail goes out only when isOutputFolder is false and isSM is true. Because this
                // runs after every "image" event, each displayed page sends the current contents
                // of imageMailList while those flags hold.
                if (!isOutputFolder)
                {
                    if (isSM)
                    {
                        try
                        {
                            toolStripLabel_workState.Text = Language.MailSending;
                            // A false return shows HintMsg12; a COM failure from the mail call
                            // shows HintMsg13 instead. The status label is cleared in finally
                            // either way.
                            if (!MailHelper.SendMail(formConfig.Mail, imageMailList))
                            {
                                MessageBox.Show(Language.HintMsg12, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        catch (System.Runtime.InteropServices.COMException)
                        {
                            LogHelper.Init().WriterLog("Please confirm Outlook installed");
                            MessageBox.Show(Language.HintMsg13, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        finally
                        {
                            toolStripLabel_workState.Text = "";
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes a snapshot of system and process memory to the detail log; any exception is
        /// reduced to a single "OutputMemoryStatus error" line.
        /// </summary>
        private void OutputMemoryStatus()
        {
            try
            {
                Process p = Process.GetCurrentProcess();
                TimeSpan prevCpuTime = TimeSpan.Zero;
                int i = 1000;
                SystemInfo systemInfo = new SystemInfo();
                TimeSpan curCpuTime = p.TotalProcessorTime;
                double cpu = (curCpuTime - prevCpuTime).TotalMilliseconds / i / Environment.ProcessorCount;
                prevCpuTime = curCpuTime;
                // Placeholders are out of order: {0} is CpuLoad, {3} is total physical memory in
                // GB, and {1} and {2} are PhysicalMemory minus MemoryAvailable in MB and GB. For
                // example, 8589934592 bytes prints as "8.00".
                LogHelper.Init().WriteDetailLog(string.Format("\rCpuLoad：{0}%，PhysicalMemory：{3}GB, MemoryAvailable：{1}MB({2}GB)",
           systemInfo.CpuLoad, (systemInfo.PhysicalMemory - systemInfo.MemoryAvailable) / 1024 / 1024, ((systemInfo.PhysicalMemory - systemInfo.MemoryAvailable) / (1024 * 1024 * 1024.00)).ToString("0.00"), (systemInfo.PhysicalMemory / (1024 * 1024 * 1024.00)).ToString("0.00")));
                LogHelper.Init().WriteDetailLog(string.Format("ProcessName：{0}", p.ProcessName));
                LogHelper.Init().WriteDetailLog(string.Format("StartTime：{0}", p.StartTime.ToLongTimeString()));
                // Byte counts are converted with integer division, e.g. 157286400 / 1024 / 1024 =
                // 150, so fractions of a megabyte are dropped.
                LogHelper.Init().WriteDetailLog(string.Format("PrivateMemorySize64：{0}M", (p.PrivateMemorySize64 / 1024 / 1024).ToString()));
                LogHelper.Init().WriteDetailLog(string.Format("PeakVirtualMemorySize64：{0}M", (p.PeakVirtualMemorySize64 / 1024 / 1024).ToString()));
                LogHelper.Init().WriteDetailLog(string.Format("PeakPagedMemorySize64：{0}M", (p.PeakPagedMemorySize64 / 1024 / 1024).ToString()));
                LogHelper.Init().WriteDetailLog(string.Format("WorkingSet64：{0}M", (p.WorkingSet64 / 1024 / 1024).ToString()));
                LogHelper.Init().WriteDetailLog(string.Format("VirtualMemorySize64：{0}M", (p.VirtualMemorySize64 / 1024 / 1024).ToString()));
                p.Dispose();
            }
            catch
            {
                LogHelper.Init().WriterLog("OutputMemoryStatus error");
            }
        }

        /// <summary>
        /// Sets the ImageZoomMax limit from the dSkinComboBox_fblv index: 5, 4 and 3 pick the 1200,
        /// 600 and 300 dpi constants, and any other index, including -1 with nothing selected,
        /// falls back to the 200 dpi constant.
        /// </summary>
        private void SetMaxZoom()
        {
            if (dSkinComboBox_fblv.SelectedIndex == 5)
            {
                ImageZoomMax = ImageZoomMax_1200dpi;
            }
            else if (dSkinComboBox_fblv.SelectedIndex == 4)
            {
                ImageZoomMax = ImageZoomMax_600dpi;
            }
            else if (dSkinComboBox_fblv.SelectedIndex == 3)
            {
                ImageZoomMax = ImageZoomMax_300dpi;
            }
            else
            {
                ImageZoomMax = ImageZoomMax_200dpi;
            }
        }

        private void ShowProcessBarDialog()
        {
            // Posting with BeginInvoke lets the caller return immediately; the modal dialog then
            // opens later on the UI thread.
            MethodInvoker mi = new MethodInvoker(OpenBarForm);

            this.BeginInvoke(mi);
        }
        /// <summary>
        /// ShowDialog blocks this call until the bar form closes; F_Bar gets a reference to this
        /// form through _Main. The null check afterwards covers the case where barForm was cleared
        /// while the dialog was open, and the field is always left null at the end.
        /// </summary>
        private void OpenBarForm()
        {
            barForm = new F_Bar();
            barForm._Main = this;
            barForm.ShowDialog();
            LogHelper.Init().WriterLog("F_bar close");
            if (barForm != null)
                barForm.Dispose();
            barForm = null;
        }

        private void dSkinPanel_Center_right_ControlAdded(object sender, ControlEventArgs e)
        {
        }

        /// <summary>
        /// While the main form is disabled by an open child window, makes the first open child
        /// TopMost, checked in the order settings, image detail, help, port. Main_Deactivate undoes
        /// it, so the child stays above the main form only while the application is active. Only
        /// one child is changed per event.
        /// </summary>
        private void Main_Activated(object sender, EventArgs e)
        {
            if (base.Enabled == false)
            {
                if (settingFormClosed == false)
                {
                    settingForm.TopMost = true;
                }
                else if (imageDetailClosed == false)
                {
                    detailForm.TopMost = true;
                }
                else if (helpFormClosed == false)
                {
                    helpForm.TopMost = true;
                }
                else
                {
                    if (portFormClosed == false)
                    {
                        portForm.TopMost = true;
                    }
                }
            }
        }
        private void Main_Deactivate(object sender, EventArgs e)
        {
            if (base.Enabled == false)
            {
                if (settingFormClosed == false)
                {
                    settingForm.TopMost = false;
                }
                else if (imageDetailClosed == false)
                {
                    detailForm.TopMost = false;
                }
                else if (helpFormClosed == false)
                {
                    helpForm.TopMost = false;
                }
                else
                {
                    if (portFormClosed == false)
                    {
                        portForm.TopMost = false;
                    }
                }
            }
        }

        private void 帮助ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Opens the help file from the application folder only if it exists; a missing file
            // does nothing and shows no message.
            string strPath = System.IO.Path.Combine(Application.StartupPath, StaticData.HelpFile);
            if (File.Exists(strPath))
                ShellHelper.Open(strPath);
        }

        private void toolStripButton_Open_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton start");
            // A null, empty or missing ImageFolder is ignored without a message.
            if (!string.IsNullOrEmpty(StaticData.ImageFolder) && Directory.Exists(StaticData.ImageFolder))
            {
                ShellHelper.Open(StaticData.ImageFolder);
            }
        }

        private void dSkinComboBox_gs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The onePdf checkbox is usable only at index 3; any other index disables it and also
            // unchecks it, so a choice made earlier cannot linger after the format changes.
            if (dSkinComboBox_gs.SelectedIndex == 3)
            {
                dSkinChk_onePdf.Enabled = true;
            }
            else
            {
                dSkinChk_onePdf.Enabled = false;
                dSkinChk_onePdf.Checked = false;
            }

        }

        private void 端口ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The port window is shown modelessly while the main form is disabled.
                // portFormClosed is set to false so Main_Activated and Main_Deactivate treat this
                // window as the open child.
                portForm = new F_Port();
                portForm._Main = this;
                portFormClosed = false;
                portForm.Show();
                this.Enabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
        }

        #region language
        private void SetLanguageMenuItem()
        {
            // Expects Language.ini in the application folder as UTF-8, with the first line exactly
            // "[Language]" and one language name on each following line.
            string autoRunFile = Application.StartupPath + "\\Language.ini";
            try
            {
                if (!File.Exists(autoRunFile))
                {
                    MessageBox.Show("Multi-language set load failed.(" + autoRunFile + " is not exist.)", Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                var lines = File.ReadAllLines(autoRunFile, Encoding.UTF8);
                // An empty file has no lines[0], so this index throws; the catch below then shows
                // the generic failure message and writes a warning log.
                if (lines[0] != "[Language]")
                {
                    MessageBox.Show("Multi-language set load failed.(" + autoRunFile + " is not in the correct format.)", Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                for (int i = 1; i < lines.Length; i++)
                {
                    // A name gets a menu item only if "<name>.xml" exists in the application
                    // folder. The language menu starts showing on the first match, duplicate lines
                    // add duplicate items, and stray spaces in a line make the file check fail.
                    if (File.Exists(Application.StartupPath + "\\" + lines[i] + ".xml"))
                    {
                        if (!语言ToolStripMenuItem.Visible)
                            语言ToolStripMenuItem.Visible = true;
                        AddMenuItem(lines[i]);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Multi-language set load failed.", Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Error);
                LogHelper.Init().WriteWarnLog(e.StackTrace + "#" + e.Message);
            }

        }

        private void AddMenuItem(string itemName)
        {
            System.Windows.Forms.ToolStripMenuItem languageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            // The item's Text is the bare language name, which languageMenuItem_Click later reads
            // back as the config value.
            languageMenuItem.Name = itemName + "_ToolStripMenuItem";
            languageMenuItem.Size = new System.Drawing.Size(180, 22);
            languageMenuItem.Text = itemName;
            languageMenuItem.Click += new EventHandler(languageMenuItem_Click);
            语言ToolStripMenuItem.DropDownItems.Add(languageMenuItem);
        }

        private void languageMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the clicked item's ToString, which for a ToolStripItem returns its Text, here
            // the language name set in AddMenuItem.
            UpdateAppConfig("Language", sender.ToString());
        }

        public void UpdateAppConfig(string key, string newValue)
        {
            // The key must already exist in appSettings: the indexer returns null for a missing
            // key, so .Value would throw. Nothing is saved, and there is no restart, when the
            // stored value already matches, so picking the current language does nothing.
            System.Configuration.Configuration configuration = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
            if (configuration.AppSettings.Settings[key].Value != newValue)
            {
                configuration.AppSettings.Settings[key].Value = newValue;
                configuration.Save();
                // Restarting reloads the application so the newly saved language value is read on
                // startup.
                Application.Restart();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container only when called from Dispose(), then
            // lets the base form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
