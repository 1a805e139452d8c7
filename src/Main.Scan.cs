/*
 * Handles the main form's scan actions: rotating the shown image, starting a preview or a full
 * scan, running a simulated progress bar, and opening the settings, help and config-file dialogs.
 * Preview and scan each turn the combo-box choices into color, scan resolution, page range and
 * display resolution, build a ScanData, create a new ScanCommon on the form handle with
 * scan_PassDataBetweenForm subscribed, and run StartScan on a Task. At the same time bkWorker runs
 * ProcessProgress, which reports slowly rising random percentages. ProgressChanged counts those
 * reports and raises a "timeout" through scan_PassDataBetweenForm if too many arrive while
 * progress is low. The flags iTimeOutCount, bCancelled and bImageProcess are reset before each
 * Task starts, and failures fall back to EndingScan, StopProgressBar and re-enabling the buttons.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using DSkin.Forms;
using Melvenor.ScanApp.Data;
using Melvenor.ScanApp.Ex;
using Melvenor.ScanApp.Ex.Global;
using Melvenor.ScanApp.Ex.Image;
using Melvenor.ScanApp.Ex.SM;
using Melvenor.ScanApp.Properties;

namespace Melvenor.ScanApp
{
    public partial class Main : DSkinForm
    {
        /// <summary>
        /// Turns the displayed image a quarter turn counterclockwise (Rotate270FlipNone is 270
        /// degrees clockwise) and makes the rotated copy both the source image and the displayed
        /// image, then resizes and centers the picture box. The copy is made before anything is
        /// disposed, so the rotation works on pixel data that is still valid.
        /// </summary>
        private void toolStripButton_l90_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_l90_Click,start");
            try
            {
                Bitmap bitmap = new Bitmap(this.pictureBox1.Image);
                bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                this.ImageSourceDispose();
                this.image_Source = bitmap;
                this.pictureBox1.Image.Dispose();
                this.pictureBox1.Image = bitmap;
                this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                // The zoom is only recomputed while IsSP is set; otherwise the earlier imageZoom
                // is applied to the rotated dimensions.
                if (this.IsSP)
                {
                    // Compares the panel height with the height the image would need if scaled to
                    // the panel width. For a panel of 800x600: a 2000x1000 image needs 800/2 =
                    // 400, and 600 > 400, so it fits by width, giving (800-20)/2000 = 0.39. A
                    // 1000x2000 image needs 800/0.5 = 1600, so it fits by height, giving 600/2000
                    // = 0.3.
                    if (this.dSkinPanel_Center_right.Size.Height > (this.dSkinPanel_Center_right.Size.Width / ((double)this.image_Source.Width / this.image_Source.Height)))
                    {
                        this.imageZoom = (this.dSkinPanel_Center_right.Size.Width - 20) / (double)this.image_Source.Width;
                    }
                    else
                    {
                        this.imageZoom = (double)this.dSkinPanel_Center_right.Size.Height / this.image_Source.Height;
                    }
                }
                this.pictureBox1.Height = Convert.ToInt32(this.image_Source.Height * this.imageZoom);
                this.pictureBox1.Width = Convert.ToInt32(this.image_Source.Width * this.imageZoom);
                // Half of the leftover panel width becomes the left margin, which centers the box
                // horizontally; for example a panel 800 wide and a box 780 wide give a margin of
                // 10.
                int iPadding = this.dSkinPanel_Center_right.Width - this.pictureBox1.Width;
                this.pictureBox1.Margin = new Padding(iPadding / 2, 0, 0, 0);
                // Rotation makes any selected range points meaningless, so they are cleared, and
                // isChange marks the image as modified.
                this.ClearRange();
                this.isChange = true;
            }
            catch (ArgumentException exception)
            {
                LogHelper.Init().WriterLog(exception.ToString());
                MessageBox.Show(Language.HintMsg07, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception exception2)
            {
                LogHelper.Init().WriterLog(exception2.ToString());
                MessageBox.Show(Language.HintMsg07, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            LogHelper.Init().WriterLog("toolStripButton_l90_Click,end");
        }

        /// <summary>
        /// Starts a preview. The guard only allows a preview when dSkinComboBox_smms is at index 0,
        /// which further down means specScanMode 1 and isADFScan false. The scan settings are
        /// assembled the same way as in toolStripButton_scan_Click, but without the output-folder
        /// or one-PDF checks.
        /// </summary>
        private void toolStripButton_preview_Click(object sender, EventArgs e)
        {
            if (this.dSkinComboBox_smms.SelectedIndex != 0)
            {
                MessageBox.Show(Language.HintMsg16, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                this.isUserSetRange = false;
                LogHelper.Init().WriterLog("toolStripButton_preview_Click,start");
                this.ClearPictureBox();
                try
                {
                    // ImageDetail "0" selects folder output; any other value, including null,
                    // selects the non-folder path.
                    if (this.formConfig.ImageDetail == "0")
                    {
                        this.isOutputFolder = true;
                    }
                    else
                    {
                        this.isOutputFolder = false;
                    }
                    short color = 0;
                    short resolution = 0;
                    short pageRange = 0;
                    int displayRes = 0;
                    // Range index 5 is the user-defined size. Both texts must parse (the && skips
                    // parsing Y if X fails), X must lie in 1 to 8.5 and Y in 1 to 11.7; only then
                    // are they stored in baseConfig.
                    if (this.dSkinComboBox_smqy.SelectedIndex == 5)
                    {
                        float cx = 0f;
                        float cy = 0f;
                        if (!(float.TryParse(this.dSkinTextBox_x.Text, out cx) && float.TryParse(this.dSkinTextBox_y.Text, out cy)))
                        {
                            MessageBox.Show(Language.HintMsg18, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        if ((cx < 1f) || (cx > 8.5f))
                        {
                            MessageBox.Show(Language.HintMsg19, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        if ((cy < 1f) || (cy > 11.7f))
                        {
                            MessageBox.Show(Language.HintMsg19, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        this.baseConfig.CX = cx;
                        this.baseConfig.CY = cy;
                    }
                    // From here the UI is locked and the progress overlay is shown before the
                    // scanner is started; isSM false marks this run as a preview.
                    this.IsSP = true;
                    this.SetFalseBtn();
                    this.SetFalseScanBtn(false);
                    this.isSM = false;
                    this.ShowLoading();
                    this.SetMaxZoom();
                    this.toolStripLabel_imageInfo.Text = "";
                    this.toolStripLabel_imageZoom.Text = "";
                    this.toolStripLabel_workState.Text = Language.Previewing;
                    // isDataTransferEnd is only reset while msgfilterM is still false; once
                    // msgfilterM is true, a later run leaves isDataTransferEnd as it is.
                    // ProcessProgress reads it to cap progress below 60.
                    if (!this.msgfilterM)
                    {
                        this.msgfilterM = true;
                        this.isDataTransferEnd = false;
                    }
                    // Maps the color-mode index to an SC constant, with any unexpected index
                    // falling back to color.
                    switch (this.dSkinComboBox_scms.SelectedIndex)
                    {
                        case 0:
                            color = SC.SC_Color;
                            break;

                        case 1:
                            color = SC.SC_Gray;
                            break;

                        case 2:
                            color = SC.SC_Black;
                            break;

                        default:
                            color = SC.SC_Color;
                            break;
                    }
                    this.isChangeDPI = false;
                    // Indices 0, 1 and 5 scan at a different resolution from the one shown (see
                    // displayRes below), so they set isChangeDPI and a zoom_Data of -2, -3 or 2.
                    // The other indices leave zoom_Data at its value from an earlier run, but
                    // isChangeDPI is false for them.
                    switch (this.dSkinComboBox_fblv.SelectedIndex)
                    {
                        case 0:
                            this.isChangeDPI = true;
                            this.zoom_Data = -2;
                            resolution = FBLV.FBLV_150;
                            break;

                        case 1:
                            this.isChangeDPI = true;
                            this.zoom_Data = -3;
                            resolution = FBLV.FBLV_300;
                            break;

                        case 2:
                            resolution = FBLV.FBLV_150;
                            break;

                        case 3:
                            resolution = FBLV.FBLV_300;
                            break;

                        case 4:
                            resolution = FBLV.FBLV_600;
                            break;

                        case 5:
                            this.isChangeDPI = true;
                            this.zoom_Data = 2;
                            resolution = FBLV.FBLV_600;
                            break;

                        default:
                            resolution = FBLV.FBLV_300;
                            break;
                    }
                    // The range type is chosen here; unexpected indices yield pageRange 0.
                    this.isUserSetRange = false;
                    switch (this.dSkinComboBox_smqy.SelectedIndex)
                    {
                        case 0:
                            pageRange = PageRange.PageRange_NONE;
                            break;

                        case 1:
                            pageRange = PageRange.PageRange_A4;
                            break;

                        case 2:
                            pageRange = PageRange.PageRange_A5;
                            break;

                        case 3:
                            pageRange = PageRange.PageRange_B5;
                            break;

                        case 4:
                            pageRange = PageRange.PageRange_USLETTER;
                            break;

                        case 5:
                            this.isUserSetRange = true;
                            pageRange = PageRange.PageRange_NONE;
                            // The user size is converted to pixels with the scan resolution,
                            // rounding half up. For example, CX 8.5 with a resolution value of 300
                            // gives (int)(2550 + 0.5) = 2550. szPix is only updated for index 5,
                            // but it is always passed to ScanData and logged.
                            this.szPix.Width = (int)(this.baseConfig.CX * resolution + 0.5f);
                            this.szPix.Height = (int)(this.baseConfig.CY * resolution + 0.5f);
                            break;

                        default:
                            pageRange = 0;
                            break;
                    }
                    // displayRes repeats the resolution index mapping but gives the resolution the
                    // user chose, which differs from the scan resolution for indices 0, 1 and 5.
                    switch (this.dSkinComboBox_fblv.SelectedIndex)
                    {
                        case 0:
                            displayRes = FBLV.FBLV_75;
                            break;

                        case 1:
                            displayRes = FBLV.FBLV_100;
                            break;

                        case 2:
                            displayRes = FBLV.FBLV_150;
                            break;

                        case 3:
                            displayRes = FBLV.FBLV_300;
                            break;

                        case 4:
                            displayRes = FBLV.FBLV_600;
                            break;

                        case 5:
                            displayRes = FBLV.FBLV_1200;
                            break;

                        default:
                            displayRes = FBLV.FBLV_300;
                            break;
                    }
                    short specScanMode = 0;
                    // Index 0 of dSkinComboBox_smms gives specScanMode 1 and a non-ADF run; any
                    // other index gives -1 and an ADF run.
                    if (this.dSkinComboBox_smms.SelectedIndex == 0)
                    {
                        specScanMode = 1;
                        this.isADFScan = false;
                    }
                    else
                    {
                        specScanMode = -1;
                        this.isADFScan = true;
                    }
                    // The page counter is reset and the progress worker is started before the
                    // scanner, so the bar moves while the device works. RunWorkerAsync throws if
                    // the worker is still busy, and the catch below handles that.
                    this.nScanPage = 0;
                    this.bkWorker.RunWorkerAsync();
                    LogHelper.Init().WriterLog(string.Format("startpreview color:{0}, dpi:{1},size:{2}({3},{4}), rotate:{5}, format:{6}, dosharp:{7}", new object[] { color, displayRes, pageRange, this.szPix.Width, this.szPix.Height, this.dSkinComboBox_xz.SelectedIndex, this.dSkinComboBox_gs.SelectedIndex, this.dSkinComboBox_qww.SelectedIndex }));
                    LogHelper.Init().WriterLog(string.Format("adv GAMMA:{0}, FZ:{1},DBD:{2}, LD:{3}, ColorChange:{4}, SD:{5}", new object[] { this.advConfig.GAMMA, this.advConfig.FZ, this.advConfig.DBD, this.advConfig.LD, this.advConfig.ColorChange, this.advConfig.SD }));
                    // When black is selected, the scanner is asked for gray, while the raw color
                    // index is passed separately. For a preview the two one-PDF flags are false
                    // and !isSM is true.
                    ScanData myState = new ScanData((color == SC.SC_Black) ? SC.SC_Gray : color, resolution, pageRange, 0, specScanMode, this.isUserSetRange, this.szPix, this.isChangeDPI, this.zoom_Data, this.dSkinComboBox_xz.SelectedIndex, displayRes, this.dSkinComboBox_gs.SelectedIndex, this.dSkinComboBox_scms.SelectedIndex, !this.isSM, this.dSkinComboBox_qww.SelectedIndex == 1, false, false);
                    myState.SetConfig(this.advConfig.GAMMA, this.advConfig.FZ, this.advConfig.DBD, this.advConfig.LD, this.advConfig.ColorChange, this.advConfig.SD);
                    // Sharpening is kept only for color mode index 0 and turned off for gray and
                    // black.
                    if (this.dSkinComboBox_scms.SelectedIndex != 0)
                    {
                        myState.DoSharp = false;
                    }
                    // A new ScanCommon is created for each run on this form's window handle, and
                    // its events feed scan_PassDataBetweenForm. The timeout counter and flags are
                    // reset before the Task starts, so ProgressChanged does not act on counts from
                    // an earlier run.
                    this.scan = new ScanCommon(base.Handle);
                    this.scan.PassDataBetweenForm += new ScanCommon.PassDataBetweenFormHandler(this.scan_PassDataBetweenForm);
                    this.scan.AddMessageFilter();
                    this.iTimeOutCount = 0;
                    this.bCancelled = false;
                    this.bImageProcess = false;
                    // StartScan runs on a pool thread with myState passed as the task state, so
                    // the UI thread stays free to pump messages and progress updates.
                    Task task = new Task(delegate (object state)
                    {
                        LogHelper.Init().WriterLog("StartPrview,start");
                        this.scan.StartScan((ScanData)state);
                    }, myState);
                    task.Start();
                }
                catch (Exception exception)
                {
                    this.EndingScan();
                    this.StopProgressBar();
                    this.dSkinPanel6.Visible = false;
                    this.SetTrueBtn(true);
                    this.toolStripLabel_workState.Text = "";
                    LogHelper.Init().WriterLog(exception.ToString());
                }
                LogHelper.Init().WriterLog("toolStripButton_preview_Click,end");
            }
        }

        /// <summary>
        /// Picks the next fake progress value. At Maximum it stays at Maximum. Otherwise it draws
        /// from [Value, upper), where upper is 99 once Value+5 exceeds 99 and Value+4 before that.
        /// For example, Value 40 gives 40 to 43, Value 94 gives 94 to 97, Value 96 gives 96 to 98,
        /// and Value 99 gives 99, since Random.Next(99, 99) returns 99.
        /// </summary>
        private int GetProgressRandomValue()
        {
            Random random = new Random();
            if (this.tProgressBar1.Value == this.tProgressBar1.Maximum)
            {
                return this.tProgressBar1.Maximum;
            }
            return random.Next(this.tProgressBar1.Value, (this.tProgressBar1.Value + 5) > 99 ? 99 : (this.tProgressBar1.Value + 4));
        }

        /// <summary>
        /// Moves progress toward a target val without going backward. It returns Maximum when the
        /// bar is full or val reaches Maximum, and keeps Value when Value is already at or past
        /// val. Otherwise it draws from the midpoint up to val, exclusive; for example, Value 20
        /// and val 60 give 40 to 59.
        /// </summary>
        private int GetProgressRandomValue(int val)
        {
            Random random = new Random();
            if ((this.tProgressBar1.Value == this.tProgressBar1.Maximum) || (val >= this.tProgressBar1.Maximum))
            {
                return this.tProgressBar1.Maximum;
            }
            if (this.tProgressBar1.Value >= val)
            {
                return this.tProgressBar1.Value;
            }
            return random.Next((this.tProgressBar1.Value + val) / 2, val);
        }

        /// <summary>
        /// BackgroundWorker DoWork handler: the worker's result is the return value of
        /// ProcessProgress, which is -1 after a cancellation.
        /// </summary>
        public void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            e.Result = this.ProcessProgress(this.bkWorker, e);
        }

        /// <summary>
        /// Each progress report raises the timeout counter. On the 51st or later report, if the
        /// percentage is at most 70 and the run is neither cancelled nor processing an image,
        /// bCancelled is set first so that the "timeout" message is sent only once per run. Reports
        /// stop whenever a drawn value is 60 or more before the transfer ends, so the counter grows
        /// more slowly near 60.
        /// </summary>
        public void ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            LogHelper.Init().WriterLog("ProgressChanged" + e.ProgressPercentage);
            this.iTimeOutCount++;
            LogHelper.Init().WriterLog("iTimeOutCount= " + this.iTimeOutCount);
            if ((this.iTimeOutCount > 50) && (e.ProgressPercentage <= 70) && (!this.bCancelled && !this.bImageProcess))
            {
                this.bCancelled = true;
                this.scan_PassDataBetweenForm(this, new PassDataEventArgs("timeout"));
                LogHelper.Init().WriterLog("timeOut");
            }
            // The bar is updated after the timeout check, so the check sees the count including
            // this report.
            this.tProgressBar1.Value = e.ProgressPercentage;
        }

        public void CompleteWork(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Indices 0 to 3 use waitTime_300dpi and indices 4 and 5 use waitTime_600dpi.
        /// ProcessProgress treats the result as milliseconds, since it compares it with
        /// Environment.TickCount differences.
        /// </summary>
        private int GetWaitTime()
        {
            if (this.dSkinComboBox_fblv.SelectedIndex <= 3)
            {
                return this.waitTime_300dpi;
            }
            return this.waitTime_600dpi;
        }

        /// <summary>
        /// Loops until cancellation, which is its only exit. Each pass draws a new value and
        /// reports it, except that values of 60 or more are held back until isDataTransferEnd is
        /// set. Once the bar is full, it keeps reporting Maximum. It then waits GetWaitTime
        /// milliseconds in 100 ms sleeps, calling DoEvents between them.
        /// </summary>
        private int ProcessProgress(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            int startTick;
            while (true)
            {
                // Cancellation is only seen at the top of a pass, so after StopProgressBar it can
                // take up to one full wait interval to stop.
                if (this.bkWorker.CancellationPending)
                {
                    LogHelper.Init().WriterLog("ProcessProgress: CancellationPending");
                    e.Cancel = true;
                    return -1;
                }

                if (this.tProgressBar1.Value < this.tProgressBar1.Maximum)
                {
                    int percentProgress = this.GetProgressRandomValue();
                    // Until the scanner signals the end of the data transfer, the bar stays below
                    // 60, and the drawn value is only logged.
                    if (!this.isDataTransferEnd && (percentProgress >= 60))
                    {
                        LogHelper.Init().WriterLog("ProcessProgress0:" + percentProgress);
                    }
                    else
                    {
                        this.bkWorker.ReportProgress(percentProgress);
                        LogHelper.Init().WriterLog("ProcessProgress1:" + percentProgress);
                    }
                }
                else
                {
                    LogHelper.Init().WriterLog("ProcessProgress: Maximum");
                    this.bkWorker.ReportProgress(this.tProgressBar1.Maximum);
                }
                // Subtracting TickCount values still gives the right elapsed time when TickCount
                // wraps, because int arithmetic is unchecked by default.
                startTick = Environment.TickCount;
                while ((Environment.TickCount - startTick) < this.GetWaitTime())
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
            }
        }
        /// <summary>
        /// Only requests cancellation; ProcessProgress sees it at its next pass, so the worker may
        /// still be busy briefly after this returns.
        /// </summary>
        private void StopProgressBar()
        {
            LogHelper.Init().WriterLog("StopProgressBar,start");
            if (this.bkWorker.IsBusy)
            {
                this.bkWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Starts a real scan to the configured output. The combination of a non-zero
        /// dSkinComboBox_smms index with resolution index 5 is refused with HintMsg36 before
        /// anything else runs.
        /// </summary>
        private void toolStripButton_scan_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_scan_Click,start");
            if ((this.dSkinComboBox_smms.SelectedIndex != 0) && (5 == this.dSkinComboBox_fblv.SelectedIndex))
            {
                MessageBox.Show(Language.HintMsg36, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                try
                {
                    // Decides whether this scan adds to the pending one-PDF file. With the box
                    // checked and a non-zero smms index, it always appends and clears tmpPdfFile.
                    // With smms at index 0, the first checked scan starts a new PDF, and later
                    // scans append only if tmpPdfFile exists and the user answers Yes. Unchecking
                    // the box re-arms the first-time flag.
                    this.isInsertToOnePdf = false;
                    if (this.dSkinChk_onePdf.Checked)
                    {
                        if (this.dSkinComboBox_smms.SelectedIndex != 0)
                        {
                            this.isInsertToOnePdf = true;
                            ImageHelper.tmpPdfFile = string.Empty;
                        }
                        else if (this.isFirstTimeInsertToOnePdf)
                        {
                            this.isFirstTimeInsertToOnePdf = false;
                        }
                        else if (File.Exists(ImageHelper.tmpPdfFile) && (MessageBox.Show(Language.HintMsg31, Language.Hint, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes))
                        {
                            this.isInsertToOnePdf = true;
                        }
                    }
                    else
                    {
                        this.isFirstTimeInsertToOnePdf = true;
                    }
                    // Failures while clearing the display or creating the temp directory are
                    // logged, and the scan is abandoned without touching any other state.
                    this.ClearPictureBox();
                    this.MakeTempDir();
                }
                catch (Exception exception)
                {
                    LogHelper.Init().WriterLog(exception.ToString());
                    return;
                }
                try
                {
                    if (this.formConfig.ImageDetail == "0")
                    {
                        this.isOutputFolder = true;
                    }
                    else
                    {
                        this.isOutputFolder = false;
                    }
                    short color = 0;
                    short resolution = 0;
                    short pageRange = 0;
                    int displayRes = 0;
                    if (this.dSkinComboBox_smqy.SelectedIndex == 5)
                    {
                        float cx = 0f;
                        float cy = 0f;
                        if (!(float.TryParse(this.dSkinTextBox_x.Text, out cx) && float.TryParse(this.dSkinTextBox_y.Text, out cy)))
                        {
                            MessageBox.Show(Language.HintMsg18, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        if ((cx < 1f) || (cx > 8.5f))
                        {
                            MessageBox.Show(Language.HintMsg19, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        if ((cy < 1f) || (cy > 11.7f))
                        {
                            MessageBox.Show(Language.HintMsg19, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        this.baseConfig.CX = cx;
                        this.baseConfig.CY = cy;
                    }
                    // An image folder is required even when the output goes by mail, and it is
                    // copied to StaticData for code that runs later.
                    if (string.IsNullOrEmpty(this.formConfig.ImageFolder))
                    {
                        MessageBox.Show(Language.HintMsg20, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        StaticData.ImageFolder = this.formConfig.ImageFolder;
                        // The scan proceeds only if output goes to a folder or a mail address is
                        // set; if neither, HintMsg21 is shown.
                        if (!(this.isOutputFolder || !string.IsNullOrEmpty(this.formConfig.Mail)))
                        {
                            MessageBox.Show(Language.HintMsg21, Language.Hint, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        else
                        {
                            // SetFalseScanBtn gets true here and false in preview. isChange is
                            // cleared, and isSM true marks the run as a real scan.
                            this.SetFalseBtn();
                            this.SetFalseScanBtn(true);
                            this.IsSP = true;
                            this.isChange = false;
                            this.ShowLoading();
                            this.SetMaxZoom();
                            this.isSM = true;
                            this.toolStripLabel_imageInfo.Text = "";
                            this.toolStripLabel_imageZoom.Text = "";
                            this.toolStripLabel_workState.Text = Language.Scanning;
                            if (!this.msgfilterM)
                            {
                                LogHelper.Init().WriterLog("toolStripButton_scan_Click,msgfilter = true;");
                                this.msgfilterM = true;
                                this.isDataTransferEnd = false;
                            }
                            // Same color mapping as in preview, and it also records picMode for
                            // later image handling.
                            switch (this.dSkinComboBox_scms.SelectedIndex)
                            {
                                case 0:
                                    color = SC.SC_Color;
                                    this.picMode = 0;
                                    break;

                                case 1:
                                    color = SC.SC_Gray;
                                    this.picMode = 1;
                                    break;

                                case 2:
                                    color = SC.SC_Black;
                                    this.picMode = 2;
                                    break;

                                default:
                                    color = SC.SC_Color;
                                    this.picMode = 0;
                                    break;
                            }
                            this.isChangeDPI = false;
                            // Same resolution mapping as in preview. picDpi records the resolution
                            // the user chose, so it holds the same value as displayRes below.
                            switch (this.dSkinComboBox_fblv.SelectedIndex)
                            {
                                case 0:
                                    this.isChangeDPI = true;
                                    this.zoom_Data = -2;
                                    resolution = FBLV.FBLV_150;
                                    this.picDpi = FBLV.FBLV_75;
                                    break;

                                case 1:
                                    this.isChangeDPI = true;
                                    this.zoom_Data = -3;
                                    resolution = FBLV.FBLV_300;
                                    this.picDpi = FBLV.FBLV_100;
                                    break;

                                case 2:
                                    resolution = FBLV.FBLV_150;
                                    this.picDpi = FBLV.FBLV_150;
                                    break;

                                case 3:
                                    resolution = FBLV.FBLV_300;
                                    this.picDpi = FBLV.FBLV_300;
                                    break;

                                case 4:
                                    resolution = FBLV.FBLV_600;
                                    this.picDpi = FBLV.FBLV_600;
                                    break;

                                case 5:
                                    this.isChangeDPI = true;
                                    this.zoom_Data = 2;
                                    resolution = FBLV.FBLV_600;
                                    this.picDpi = FBLV.FBLV_1200;
                                    break;

                                default:
                                    resolution = FBLV.FBLV_300;
                                    this.picDpi = FBLV.FBLV_300;
                                    break;
                            }
                            this.isUserSetRange = false;
                            switch (this.dSkinComboBox_smqy.SelectedIndex)
                            {
                                case 0:
                                    pageRange = PageRange.PageRange_NONE;
                                    break;

                                case 1:
                                    pageRange = PageRange.PageRange_A4;
                                    break;

                                case 2:
                                    pageRange = PageRange.PageRange_A5;
                                    break;

                                case 3:
                                    pageRange = PageRange.PageRange_B5;
                                    break;

                                case 4:
                                    pageRange = PageRange.PageRange_USLETTER;
                                    break;

                                // Same user-size conversion as in preview: the custom size in
                                // baseConfig multiplied by the scan resolution and rounded.
                                case 5:
                                    this.isUserSetRange = true;
                                    pageRange = PageRange.PageRange_NONE;
                                    this.szPix.Width = (int)(this.baseConfig.CX * resolution + 0.5f);
                                    this.szPix.Height = (int)(this.baseConfig.CY * resolution + 0.5f);
                                    break;

                                default:
                                    pageRange = 0;
                                    break;
                            }
                            switch (this.dSkinComboBox_fblv.SelectedIndex)
                            {
                                case 0:
                                    displayRes = FBLV.FBLV_75;
                                    break;

                                case 1:
                                    displayRes = FBLV.FBLV_100;
                                    break;

                                case 2:
                                    displayRes = FBLV.FBLV_150;
                                    break;

                                case 3:
                                    displayRes = FBLV.FBLV_300;
                                    break;

                                case 4:
                                    displayRes = FBLV.FBLV_600;
                                    break;

                                case 5:
                                    displayRes = FBLV.FBLV_1200;
                                    break;

                                default:
                                    displayRes = FBLV.FBLV_300;
                                    break;
                            }
                            // Only index 0 of dSkinComboBox_smms is a non-ADF run; the rest use
                            // specScanMode -1.
                            short specScanMode = 0;
                            if (this.dSkinComboBox_smms.SelectedIndex == 0)
                            {
                                specScanMode = 1;
                                this.isADFScan = false;
                            }
                            else
                            {
                                specScanMode = -1;
                                this.isADFScan = true;
                            }
                            this.nScanPage = 0;
                            this.bkWorker.RunWorkerAsync();
                            LogHelper.Init().WriterLog(string.Format("startscan color:{0}, dpi:{1},size:{2}({3},{4}), rotate:{5}, format:{6}, dosharp:{7}", new object[] { color, displayRes, pageRange, this.szPix.Width, this.szPix.Height, this.dSkinComboBox_xz.SelectedIndex, this.dSkinComboBox_gs.SelectedIndex, this.dSkinComboBox_qww.SelectedIndex }));
                            LogHelper.Init().WriterLog(string.Format("adv GAMMA:{0}, FZ:{1}, DBD:{2}, LD:{3}, ColorChange:{4}, SD:{5}", new object[] { this.advConfig.GAMMA, this.advConfig.FZ, this.advConfig.DBD, this.advConfig.LD, this.advConfig.ColorChange, this.advConfig.SD }));
                            // Unlike preview, !isSM is false here, and the one-PDF checkbox and
                            // isInsertToOnePdf decision are passed to the scanner.
                            ScanData myState = new ScanData((color == SC.SC_Black) ? SC.SC_Gray : color, resolution, pageRange, 0, specScanMode, this.isUserSetRange, this.szPix, this.isChangeDPI, this.zoom_Data, this.dSkinComboBox_xz.SelectedIndex, displayRes, this.dSkinComboBox_gs.SelectedIndex, this.dSkinComboBox_scms.SelectedIndex, !this.isSM, this.dSkinComboBox_qww.SelectedIndex == 1, this.dSkinChk_onePdf.Checked, this.isInsertToOnePdf);
                            myState.SetConfig(this.advConfig.GAMMA, this.advConfig.FZ, this.advConfig.DBD, this.advConfig.LD, this.advConfig.ColorChange, this.advConfig.SD);
                            if (this.dSkinComboBox_scms.SelectedIndex != 0)
                            {
                                myState.DoSharp = false;
                            }
                            // As in preview, there is a fresh ScanCommon per run and the timeout
                            // state is reset before StartScan runs on a pool thread.
                            this.scan = new ScanCommon(base.Handle);
                            this.scan.PassDataBetweenForm += new ScanCommon.PassDataBetweenFormHandler(this.scan_PassDataBetweenForm);
                            this.scan.AddMessageFilter();
                            this.iTimeOutCount = 0;
                            this.bCancelled = false;
                            this.bImageProcess = false;
                            Task task = new Task(delegate (object state)
                            {
                                LogHelper.Init().WriterLog("StartScan,start");
                                this.scan.StartScan((ScanData)state);
                            }, myState);
                            task.Start();
                        }
                    }
                }
                catch (Exception exception2)
                {
                    this.EndingScan();
                    this.StopProgressBar();
                    this.dSkinPanel6.Visible = false;
                    this.SetTrueBtn(true);
                    this.SetTrueScanBtn();
                    this.toolStripLabel_workState.Text = "";
                    LogHelper.Init().WriterLog(exception2.ToString());
                }
                LogHelper.Init().WriterLog("toolStripButton_scan_Click,end");
            }
        }

        /// <summary>
        /// Places the progress bar inside dSkinPanel6 and that panel on the bottom panel, both a
        /// translucent white (alpha 100). The bar is sized 2 pixels narrower than the panel. Value
        /// is reset to 0 because ProcessProgress and GetProgressRandomValue build on the current
        /// Value.
        /// </summary>
        private void ShowLoading()
        {
            this.dSkinPanel6.Controls.Add(this.tProgressBar1);
            this.dSkinPanel_Botm.Controls.Add(this.dSkinPanel6);
            this.dSkinPanel6.BackColor = Color.FromArgb(100, 0xff, 0xff, 0xff);
            this.tProgressBar1.BackColor = Color.FromArgb(100, 0xff, 0xff, 0xff);
            this.tProgressBar1.Location = new Point(0, 0);
            this.tProgressBar1.Size = new Size(this.dSkinPanel6.Size.Width - 2, this.dSkinPanel6.Size.Height);
            this.tProgressBar1.Page = 0;
            this.tProgressBar1.Value = 0;
            this.dSkinPanel6.Visible = true;
            this.tProgressBar1.Visible = true;
            this.ClearRange();
        }

        /// <summary>
        /// Resets the three range points to the origin.
        /// </summary>
        private void ClearRange()
        {
            this.p1 = new Point(0, 0);
            this.p2 = new Point(0, 0);
            this.p3 = new Point(0, 0);
        }

        /// <summary>
        /// Opens the settings form without blocking and disables this form while it is open;
        /// settingFormClosed is set to false before the form is shown. Failures only log the
        /// message.
        /// </summary>
        private void toolStripButton_OutputSetting_Click(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("toolStripButton_OutputSetting_Click,start");
            try
            {
                LogHelper.Init().WriterLog("toolStripButton_OutputSetting_Click,Enabled");
                this.settingForm = new F_Setting();
                LogHelper.Init().WriterLog("toolStripButton_OutputSetting_Click,middle");
                this.settingForm._Main = this;
                this.settingFormClosed = false;
                this.settingForm.Show();
                base.Enabled = false;
            }
            catch (Exception exception)
            {
                LogHelper.Init().WriterLog(exception.Message);
            }
            LogHelper.Init().WriterLog("toolStripButton_OutputSetting_Click,end");
        }

        /// <summary>
        /// Folder mode shows the folder icon and enables toolStripButton_Open; otherwise the mail
        /// icon is shown and toolStripButton_Open is disabled.
        /// </summary>
        public void SetBtn(bool isFolderMode)
        {
            if (isFolderMode)
            {
                this.toolStripButton_OutputSetting.Image = Resources.folder;
                this.toolStripButton_Open.Enabled = true;
            }
            else
            {
                this.toolStripButton_OutputSetting.Image = Resources.mail;
                this.toolStripButton_Open.Enabled = false;
            }
        }

        private void 保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Save();
        }

        private void 另存为ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SaveAs();
        }

        /// <summary>
        /// Environment.Exit ends the process at once with code 0, instead of closing the form
        /// through the normal close path.
        /// </summary>
        private void 关闭ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// The menu items for scanning and preview reuse the toolbar handlers, so they get the same
        /// guards and setup.
        /// </summary>
        private void 扫描ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_scan_Click(sender, e);
        }

        private void 预览ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_preview_Click(sender, e);
        }

        /// <summary>
        /// Opens the help form in the same way as the settings form: shown without blocking, with
        /// this form disabled and helpFormClosed set to false.
        /// </summary>
        private void 关于ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.helpForm = new F_Help();
            this.helpForm._Main = this;
            this.helpFormClosed = false;
            this.helpForm.Show();
            base.Enabled = false;
        }

        /// <summary>
        /// Loads settings from a chosen .ini file through ReadConfig; cancelling the dialog changes
        /// nothing.
        /// </summary>
        private void 导入ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "ini|*.ini";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.ReadConfig(dialog.FileName);
            }
        }

        /// <summary>
        /// Writes the current settings to a chosen .ini file through SaveAsConfig; cancelling the
        /// dialog changes nothing.
        /// </summary>
        private void 导出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "ini|*.ini";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.SaveAsConfig(dialog.FileName);
            }
        }

    }
}
