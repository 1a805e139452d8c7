/*
 * Part of the main scanner form that holds its toolbox actions: restoring default settings,
 * post-processing a scanned bitmap, resetting scan state, filling the option dropdowns, cutting a
 * dragged selection out of the shown image, opening the detail dialog for each group of image
 * settings, and fitting the image to the viewing panel. ConvImage and the gamma dialog test
 * dropdowns by SelectedIndex, so the item order that AddComboBoxItems adds fixes what each index
 * means. The advConfig fields that ConvImage applies are the same values the detail dialogs load
 * as their trackbar start positions. The selection cut and the fit-to-panel view share
 * image_Source and imageZoom, which map panel coordinates back onto the source image. Context-menu
 * handlers do no work of their own and only forward to the matching toolbar button handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Forms;
using System.Threading.Tasks;
using System.IO;
using Melvenor.ScanApp.Data;
using Melvenor.ScanApp.Ex;
using Melvenor.ScanApp.Ex.Image;

namespace Melvenor.ScanApp
{
    public partial class Main : DSkinForm
    {
        /// <summary>
        /// Resets settings by rebuilding the default file from the embedded resource, copying it
        /// over the working setting file, and reloading it through ReadConfig.
        /// </summary>
        void 恢复默认ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both files are deleted first. File.Copy below is called without overwrite, so it
            // would throw if the setting file were still there.
            File.Delete(Path.Combine(StaticData.DataFolder, StaticData.SettingFile));
            File.Delete(Path.Combine(StaticData.DataFolder, StaticData.SettingDefaultFile));
            // The default file was just deleted, so this check normally passes and the default is
            // always rewritten from the resource rather than reused from disk.
            if (!File.Exists(Path.Combine(StaticData.DataFolder, StaticData.SettingDefaultFile)))
            {
                // Ensures the data folder exists before StreamWriter opens a file inside it.
                Directory.CreateDirectory(StaticData.DataFolder);
                using (StreamWriter sw = new StreamWriter(Path.Combine(StaticData.DataFolder, StaticData.SettingDefaultFile)))
                {
                    sw.Write(Melvenor.ScanApp.Properties.Resources.Setting_Default);
                }
            }
            // Only after this copy does the working setting file exist again, so ReadConfig must
            // run after it.
            File.Copy(Path.Combine(StaticData.DataFolder, StaticData.SettingDefaultFile), Path.Combine(StaticData.DataFolder, StaticData.SettingFile));
            ReadConfig(Path.Combine(StaticData.DataFolder, StaticData.SettingFile));
        }

        /// <summary>
        /// Returns the processed bitmap, which may be a new object. In the branch that uses temp2,
        /// the bitmap passed in is disposed, so callers must use only the returned image afterward.
        /// </summary>
        System.Drawing.Bitmap ConvImage(System.Drawing.Bitmap bitmap)
        {
            System.Drawing.Bitmap img = bitmap;

            // The work runs as a task, but Task.WaitAll blocks the caller until it ends. The call
            // is therefore synchronous from the caller's side.
            Task t2 = Task.Factory.StartNew(() =>
            {
                // Index 2 of dSkinComboBox_scms is the third color-mode item added in
                // AddComboBoxItems (BlackandWhite). In that mode the whole tone pipeline is
                // skipped and only the threshold step below runs.
                if (this.dSkinComboBox_scms.SelectedIndex != 2)
                {
                    // isQww is true only when the pixel count is below StaticData.SMSize. For
                    // example, a 2000×3000 scan has 6,000,000 pixels, and that figure is what gets
                    // compared.
                    bool isQww = ((img.Width*img.Height) < StaticData.SMSize);
                    Bitmap temp = null;
                    Bitmap temp2 = null;
                    // Index 1 of dSkinComboBox_qww is the TurnOn item. GetQWW runs only when it is
                    // selected and the image is under the size limit.
                    if (isQww && this.dSkinComboBox_qww.SelectedIndex == 1)
                    {
                        temp = ImageHelper.GetQWW(img, StaticData.TempDataFolder);
                    }

                    // Brightness, contrast and gamma are chained, and each step takes the previous
                    // result. The chain starts from the GetQWW output when there is one, otherwise
                    // from the input.
                    temp = ImageHelper.KiLighten(temp == null ? img : temp, advConfig.LD);
                    temp = ImageHelper.KiContrast(temp, advConfig.DBD);
                    // GAMMA is stored as an integer from 1 to 99, which matches the gamma trackbar
                    // range, and is scaled by ten. For example, 15 becomes 1.5.
                    temp = ImageHelper.KiGamma(temp, advConfig.GAMMA / 10f);

                    // GetPGD and ToYSXZ run only for images under the size limit and only when
                    // tone (SD) or color correction is nonzero. For example, SD 25 gives 0.5, and
                    // ColorChange −100 gives −0.4.
                    if (isQww && ((advConfig.SD != 0) || (advConfig.ColorChange != 0)))
                    {
                        temp2 = ImageHelper.GetPGD(temp, advConfig.SD / 50f, StaticData.TempDataFolder);
                        temp2 = ImageHelper.ToYSXZ(temp2, advConfig.ColorChange / 250f);
                    }
                    else
                    {
                        LogHelper.Init().WriterLog("ConvImage Skip GetPGD and ToYSXZ");
                    }
                    // This branch is reached when the two extra steps were attempted but gave
                    // null. The image then falls back to the tone-adjusted temp.
                    if (isQww && ((advConfig.SD != 0) || (advConfig.ColorChange != 0)) && temp2==null)
                    {
                        LogHelper.Init().WriterLog("ConvImage img process");
                        if (temp != null)
                        {
                            img = temp;
                        }
                        else
                        {
                            img = bitmap;
                        }
                    }
                    else if (temp2 == null)
                    {
                        if (temp != null)
                        {
                            img = temp;
                        }
                        else
                        {
                            img = bitmap;
                            if (temp != null)
                            {
                                temp.Dispose();
                            }
                        }
                    }
                    else if (img != temp2)
                    {
                        img = temp2;
                        bitmap.Dispose();
                        if (temp != null && img != temp)
                        {
                            temp.Dispose();
                        }
                    }
                }
                // In black-and-white mode the image is converted to gray and then to two levels,
                // with advConfig.FZ (0 to 255 on its trackbar) as the threshold.
                if (this.dSkinComboBox_scms.SelectedIndex == 2)
                {
                    img = ImageHelper.GTo2Bit(ImageHelper.RGB2Gray(img), advConfig.FZ);
                }
            });
            Task.WaitAll(t2);
            return img;
        }
        /// <summary>
        /// 结束扫描
        /// </summary>
        void EndingScan()
        {
            Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog("EndingScan,start");
            try
            {
                // msgfilterM gates the restore step. The form is re-enabled and activated only if
                // that flag was set, and clearing it first makes a repeated call skip the step.
                if (msgfilterM)
                {
                    msgfilterM = false;
                    isDataTransferEnd = true;
                    Enabled = true;
                    Activate();
                }
                // The page counter is reset whether or not the flag was set.
                nScanPage = 0;
            }
            catch (Exception e)
            {
                Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog(e.Message);
            }
            Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog("EndingScan,end");
        }

        #region  添加dSkinComboBox下拉列表
        /// <summary>
        /// Fills each settings dropdown with DuiLabel items in a fixed order. Code elsewhere tests
        /// SelectedIndex, such as color mode 2 and the qww setting 1, so reordering these lists
        /// changes what those checks mean.
        /// </summary>
        public void AddComboBoxItems()
        {
            Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog("AddComboBoxItems, start");
            try
            {
                // Items are appended to the dropdowns without clearing them first, so a second
                // call would add every option again.
                List<string> listComboBoxItems = new List<string>();
                #region  文件格式
                listComboBoxItems = new List<string>();
                listComboBoxItems.Add("JPEG");
                listComboBoxItems.Add("BMP");
                listComboBoxItems.Add("TIFF");
                listComboBoxItems.Add("PDF");

                for (int i = 0; i < listComboBoxItems.Count; i++)
                {
                    DSkin.DirectUI.DuiLabel dl = new DSkin.DirectUI.DuiLabel();
                    dl.Text = listComboBoxItems[i];
                    // A new Font is created for every item.
                    dl.Font = new System.Drawing.Font("微软雅黑", 10F);
                    dl.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    dl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    // Most items start with the rotation dropdown's BaseColor. That is the same
                    // color DuiLabelMouseLeave restores, so hovering returns an item to its
                    // starting look.
                    dl.BackColor = this.dSkinComboBox_xz.BaseColor;
                    dl.MouseEnter += new EventHandler<MouseEventArgs>(DuiLabelMouseEnter);
                    dl.MouseLeave += new EventHandler(DuiLabelMouseLeave);
                    // All items take their size from dSkinComboBox_qww, 3 pixels narrower and 2
                    // pixels shorter, whichever dropdown they are added to.
                    dl.Size = new Size(this.dSkinComboBox_qww.Width - 3, this.dSkinComboBox_qww.Height - 2);
                    this.dSkinComboBox_gs.Items.Add(dl);
                }
                #endregion
                #region  扫描模式
                listComboBoxItems = new List<string>();
                listComboBoxItems.Add(Global.Language.Flatbed);
                listComboBoxItems.Add("ADF");

                for (int i = 0; i < listComboBoxItems.Count; i++)
                {
                    DSkin.DirectUI.DuiLabel dl = new DSkin.DirectUI.DuiLabel();
                    dl.Text = listComboBoxItems[i];
                    dl.Font = new System.Drawing.Font("微软雅黑", 10F);
                    dl.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    dl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    // Scan-mode items get the shared background only when StaticData.IsSMMode is
                    // set, and otherwise keep the label default.
                    if (Data.StaticData.IsSMMode)
                    {
                        dl.BackColor = this.dSkinComboBox_xz.BaseColor;
                    }
                    dl.MouseEnter += new EventHandler<MouseEventArgs>(DuiLabelMouseEnter);
                    dl.MouseLeave += new EventHandler(DuiLabelMouseLeave);
                    dl.Size = new Size(this.dSkinComboBox_qww.Width - 3, this.dSkinComboBox_qww.Height - 2);
                    this.dSkinComboBox_smms.Items.Add(dl);
                }
                #endregion
                #region  扫描色彩
                listComboBoxItems = new List<string>();
                listComboBoxItems.Add(Global.Language.TrueColor);
                listComboBoxItems.Add(Global.Language.GrayScale);
                listComboBoxItems.Add(Global.Language.BlackandWhite);
                for (int i = 0; i < listComboBoxItems.Count; i++)
                {
                    DSkin.DirectUI.DuiLabel dl = new DSkin.DirectUI.DuiLabel();
                    dl.Text = listComboBoxItems[i];
                    dl.Font = new System.Drawing.Font("微软雅黑", 10F);
                    dl.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    dl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    dl.BackColor = this.dSkinComboBox_xz.BaseColor;
                    dl.MouseEnter += new EventHandler<MouseEventArgs>(DuiLabelMouseEnter);
                    dl.MouseLeave += new EventHandler(DuiLabelMouseLeave);
                    dl.Size = new Size(this.dSkinComboBox_qww.Width - 3, this.dSkinComboBox_qww.Height - 2);
                    this.dSkinComboBox_scms.Items.Add(dl);
                }
                #endregion
                #region  分辨率
                listComboBoxItems = new List<string>();
                listComboBoxItems.Add("75DPI");
                listComboBoxItems.Add("100DPI");
                listComboBoxItems.Add("150DPI");
                listComboBoxItems.Add("300DPI");
                listComboBoxItems.Add("600DPI");
                listComboBoxItems.Add("1200DPI");
                for (int i = 0; i < listComboBoxItems.Count; i++)
                {
                    DSkin.DirectUI.DuiLabel dl = new DSkin.DirectUI.DuiLabel();
                    dl.Text = listComboBoxItems[i];
                    dl.Font = new System.Drawing.Font("微软雅黑", 10F);
                    dl.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    dl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    dl.BackColor = this.dSkinComboBox_xz.BaseColor;
                    dl.MouseEnter += new EventHandler<MouseEventArgs>(DuiLabelMouseEnter);
                    dl.MouseLeave += new EventHandler(DuiLabelMouseLeave);
                    dl.Size = new Size(this.dSkinComboBox_qww.Width - 3, this.dSkinComboBox_qww.Height - 2);
                    this.dSkinComboBox_fblv.Items.Add(dl);
                }
                #endregion
                #region  扫描区域
                listComboBoxItems = new List<string>();
                listComboBoxItems.Add(Global.Language.FullDraft);
                listComboBoxItems.Add("A4");
                listComboBoxItems.Add("A5");
                listComboBoxItems.Add("B5");
                listComboBoxItems.Add("Letter");
                listComboBoxItems.Add(Global.Language.Custom);
                for (int i = 0; i < listComboBoxItems.Count; i++)
                {
                    DSkin.DirectUI.DuiLabel dl = new DSkin.DirectUI.DuiLabel();
                    dl.Text = listComboBoxItems[i];
                    dl.Font = new System.Drawing.Font("微软雅黑", 10F);
                    dl.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    dl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    dl.BackColor = this.dSkinComboBox_xz.BaseColor;
                    dl.MouseEnter += new EventHandler<MouseEventArgs>(DuiLabelMouseEnter);
                    dl.MouseLeave += new EventHandler(DuiLabelMouseLeave);
                    dl.Size = new Size(this.dSkinComboBox_qww.Width - 3, this.dSkinComboBox_qww.Height - 2);
                    this.dSkinComboBox_smqy.Items.Add(dl);
                }
                #endregion
                #region  去网纹
                // These items get no BackColor at creation, so they show the label default until
                // the mouse first leaves them and DuiLabelMouseLeave sets the shared color.
                listComboBoxItems = new List<string>();
                listComboBoxItems.Add(Global.Language.TurnOff);
                listComboBoxItems.Add(Global.Language.TurnOn);
                for (int i = 0; i < listComboBoxItems.Count; i++)
                {
                    DSkin.DirectUI.DuiLabel dl = new DSkin.DirectUI.DuiLabel();
                    dl.Text = listComboBoxItems[i];
                    dl.Font = new System.Drawing.Font("微软雅黑", 10F);
                    dl.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    dl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    dl.MouseEnter += new EventHandler<MouseEventArgs>(DuiLabelMouseEnter);
                    dl.MouseLeave += new EventHandler(DuiLabelMouseLeave);
                    dl.Size = new Size(this.dSkinComboBox_qww.Width - 3, this.dSkinComboBox_qww.Height - 2);
                    this.dSkinComboBox_qww.Items.Add(dl);
                }
            #endregion
            #region  旋转角度
                listComboBoxItems = new List<string>();
                listComboBoxItems.Add("0");
                listComboBoxItems.Add("90");
                listComboBoxItems.Add("180");
                listComboBoxItems.Add("270");
                for (int i = 0; i < listComboBoxItems.Count; i++)
                {
                    DSkin.DirectUI.DuiLabel dl = new DSkin.DirectUI.DuiLabel();
                    dl.Text = listComboBoxItems[i];
                    dl.Font = new System.Drawing.Font("微软雅黑", 10F);
                    dl.TextRenderMode = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    dl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    dl.BackColor = this.dSkinComboBox_xz.BaseColor;
                    dl.MouseEnter += new EventHandler<MouseEventArgs>(DuiLabelMouseEnter);
                    dl.MouseLeave += new EventHandler(DuiLabelMouseLeave);
                    dl.Size = new Size(this.dSkinComboBox_qww.Width - 3, this.dSkinComboBox_qww.Height - 2);
                    this.dSkinComboBox_xz.Items.Add(dl);
                }
            #endregion
            }
            catch (Exception ex)
            {
                Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog(ex.Message);
            }
            Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog("AddComboBoxItems, end");
        }

        //全局事件 鼠标进入和鼠标移除 duilabel(下拉列表选项)
        void DuiLabelMouseEnter(object sender, EventArgs e)
        {
            try
            {
                DSkin.DirectUI.DuiLabel dl = (DSkin.DirectUI.DuiLabel)sender;
                dl.BackColor = Color.FromArgb(255, 180, 216, 250);
            }
            catch (Exception ex)
            {
                Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog(ex.Message);
            }

        }
        /// <summary>
        /// Restores the shared background from dSkinComboBox_xz.BaseColor, whichever dropdown the
        /// item belongs to.
        /// </summary>
        void DuiLabelMouseLeave(object sender, EventArgs e)
        {
            try
            {
                DSkin.DirectUI.DuiLabel dl = (DSkin.DirectUI.DuiLabel)sender;
                dl.BackColor = this.dSkinComboBox_xz.BaseColor;
            }
            catch (Exception ex)
            {
                Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog(ex.Message);
            }

        }
        #endregion

        #region 缩放 剪切
        /// <summary>
        /// Finishes a drag selection. It unhooks its own move and up handlers first, so they stop
        /// firing until they are hooked again.
        /// </summary>
        void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            pictureBox1.MouseMove -= pictureBox1_MouseMove;
            pictureBox1.MouseUp -= pictureBox1_MouseUp;
            Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog("pictureBox1_MouseUp,start");
            try
            {
                if (HeadImageBool == true)
                {
                    System.Drawing.Point e1 = new System.Drawing.Point(e.X, e.Y);
                    // FixPoint adjusts the release point before it is compared with the drag start
                    // (x1, y1).
                    e1 = FixPoint(e1);
                    //没有拖出区域（只是点了一下）：不算选区
                    HeadImageBool = e1.X != x1 && e1.Y != y1;
                    // The four branches make the top-left corner the smaller X and smaller Y of
                    // the start and end points, with the absolute differences as width and height.
                    // For example, start (100,80) and end (40,200) give corner (40,80) and size
                    // 60×120.
                    if ((e1.X - x1) > 0 && (e1.Y - y1) > 0)
                    {
                        IC1 = new Melvenor.ScanApp.Ex.Image.ImageCutHelper(x1, y1, Math.Abs(e1.X - x1), Math.Abs(e1.Y - y1), imageZoom);
                    }
                    if ((e1.X - x1) < 0 && (e1.Y - y1) > 0)
                    {
                        IC1 = new Melvenor.ScanApp.Ex.Image.ImageCutHelper(e1.X, y1, Math.Abs(e1.X - x1), Math.Abs(e1.Y - y1), imageZoom);
                    }
                    if ((e1.X - x1) > 0 && (e1.Y - y1) < 0)
                    {
                        IC1 = new Melvenor.ScanApp.Ex.Image.ImageCutHelper(x1, e1.Y, Math.Abs(e1.X - x1), Math.Abs(e1.Y - y1), imageZoom);
                    }
                    if ((e1.X - x1) < 0 && (e1.Y - y1) < 0)
                    {
                        IC1 = new Melvenor.ScanApp.Ex.Image.ImageCutHelper(e1.X, e1.Y, Math.Abs(e1.X - x1), Math.Abs(e1.Y - y1), imageZoom);
                    }
                    // When a delta is zero, none of the four branches assign IC1, but
                    // HeadImageBool is then false, so IC1 is not used.
                    if (HeadImageBool)
                    {
                        // IC1 holds imageZoom, and the cut is taken from image_Source rather than
                        // from the scaled picture shown in pictureBox1.
                        Bitmap newimg = IC1.ImageCut((System.Drawing.Bitmap)image_Source);
                        // pictureBox3 is resized to the exact cut size before the image is
                        // assigned.
                        pictureBox3.Width = newimg.Width;
                        pictureBox3.Height = newimg.Height;
                        //上一次的选区图（剪切后它就是显示的图，那时不释放）
                        if (pictureBox3.Image != null && pictureBox3.Image != image_Source) pictureBox3.Image.Dispose();
                        pictureBox3.Image = newimg;
                    }
                    this.Cursor = Cursors.Default;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
            catch(Exception ex)
            {
                Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog(ex.Message);
            }
            Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog("pictureBox1_MouseUp,end"); 
        }
        #endregion
        #region 细节调整
        /// <summary>
        /// Opens a non-modal detail dialog for brightness and contrast, and disables the main form
        /// while it is open. Both trackbars run from −100 to 100 and start from advConfig.LD and
        /// advConfig.DBD.
        /// </summary>
        void toolStripButton_adv_lddbd_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            detailForm = new F_ImageDetail();
            // The back-reference lets the dialog reach this form.
            detailForm._Main = this;
            // All six controls are hidden first, and only those this setting needs are shown again
            // below.
            SetToolCheck(detailForm);
            detailForm.SetToolChecked(1, false);
            detailForm.dSkinLabel1.Text = Melvenor.ScanApp.Ex.Global.Language.Lighteness;
            detailForm.dSkinLabel2.Text = Melvenor.ScanApp.Ex.Global.Language.ContrastRatio;
            // These untranslated keys sit alongside the localized label text.
            detailForm.strDskinLabel1 = "Lighteness";
            detailForm.strDskinLabel2 = "ContrastRatio";
            detailForm.dSkinLabel1.Visible = true;
            detailForm.dSkinLabel2.Visible = true;
            detailForm.dSkinTrackBar1.Visible = true;
            detailForm.dSkinTrackBar2.Visible = true;
            detailForm.dSkinTextBox1.Visible = true;
            detailForm.dSkinTextBox2.Visible = true;
            // Bounds are set before Value, so the stored value lands inside the new range.
            detailForm.dSkinTrackBar1.Maximum = 100;
            detailForm.dSkinTrackBar2.Maximum = 100;
            detailForm.dSkinTrackBar1.Minimum = -100;
            detailForm.dSkinTrackBar2.Minimum = -100;
            detailForm.dSkinTrackBar1.Value = this.advConfig.LD;
            detailForm.dSkinTrackBar2.Value = this.advConfig.DBD;
            detailForm.dSkinTextBox1.Text = detailForm.dSkinTrackBar1.Value.ToString();
            detailForm.dSkinTextBox2.Text = detailForm.dSkinTrackBar2.Value.ToString();
            // The flag is cleared before Show, marking the dialog as open.
            imageDetailClosed = false;
            detailForm.Show();
        }
        /// <summary>
        /// Hides both label, trackbar and textbox pairs on a detail dialog, so each opener starts
        /// from a blank layout.
        /// </summary>
        void SetToolCheck(F_ImageDetail f)
        {
            f.dSkinLabel1.Visible = false;
            f.dSkinLabel2.Visible = false;
            f.dSkinTrackBar1.Visible = false;
            f.dSkinTrackBar2.Visible = false;
            f.dSkinTextBox1.Visible = false;
            f.dSkinTextBox2.Visible = false ;
        }

        /// <summary>
        /// Opens the dialog with gamma on the first trackbar and threshold on the second.
        /// </summary>
        void toolStripButton_adv_gamma_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            detailForm = new F_ImageDetail();
            detailForm._Main = this;
            SetToolCheck(detailForm);
            // isBlack is passed here, where the other openers pass false.
            detailForm.SetToolChecked(2, isBlack);
            detailForm.dSkinLabel1.Text = "GAMMA";
            detailForm.dSkinLabel2.Text = Melvenor.ScanApp.Ex.Global.Language.ThresholdValue;
            detailForm.strDskinLabel1 = "GAMMA";
            detailForm.strDskinLabel2 = "ThresholdValue";
            detailForm.dSkinLabel1.Visible = true;
            detailForm.dSkinLabel2.Visible = true;
            detailForm.dSkinTrackBar1.Visible = true;
            detailForm.dSkinTrackBar2.Visible = true;
            // Only one trackbar is enabled, matching ConvImage. Gamma applies unless the color
            // mode is index 2 (black and white), and the threshold applies only in that mode.
            if (this.dSkinComboBox_scms.SelectedIndex != 2)
            {
                detailForm.dSkinTextBox1.Enabled = true;
                detailForm.dSkinTrackBar1.Enabled = true;
                detailForm.dSkinLabel1.Enabled = true;
                detailForm.dSkinTextBox2.Enabled = false;
                detailForm.dSkinTrackBar2.Enabled = false;
                detailForm.dSkinLabel2.Enabled = false;
            }
            else
            {
                detailForm.dSkinTextBox1.Enabled = false;
                detailForm.dSkinTrackBar1.Enabled = false;
                detailForm.dSkinLabel1.Enabled = false;
                detailForm.dSkinTextBox2.Enabled = true;
                detailForm.dSkinTrackBar2.Enabled = true;
                detailForm.dSkinLabel2.Enabled = true;
            }
            detailForm.dSkinTextBox1.Visible = true;
            detailForm.dSkinTextBox2.Visible = true;
            // Gamma ranges from 1 to 99 in tenths, and the threshold ranges from 0 to 255.
            detailForm.dSkinTrackBar1.Minimum = 1;
            detailForm.dSkinTrackBar2.Minimum = 0;
            detailForm.dSkinTrackBar1.Maximum = 99;
            detailForm.dSkinTrackBar2.Maximum = 255;
            detailForm.dSkinTrackBar1.Value = this.advConfig.GAMMA;
            detailForm.dSkinTrackBar2.Value = this.advConfig.FZ;
            // The textbox shows the gamma value divided by ten. For example, a trackbar value of
            // 22 is shown as "2.2".
            detailForm.dSkinTextBox1.Text = (detailForm.dSkinTrackBar1.Value * 1.0 / 10).ToString();
            detailForm.dSkinTextBox2.Text = detailForm.dSkinTrackBar2.Value.ToString();
            imageDetailClosed = false;
            detailForm.Show();
        }

        /// <summary>
        /// Opens the dialog with one trackbar, color correction, ranging from −100 to 100.
        /// ConvImage divides it by 250, giving −0.4 to 0.4.
        /// </summary>
        void toolStripButton_adv_ysxz_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            detailForm = new F_ImageDetail();
            detailForm._Main = this;
            // Here SetToolChecked runs before SetToolCheck hides the controls, the reverse of the
            // brightness and gamma openers.
            detailForm.SetToolChecked(3, false);
            SetToolCheck(detailForm);
            detailForm.dSkinLabel1.Text = Melvenor.ScanApp.Ex.Global.Language.ColorCorrection;
            detailForm.strDskinLabel1 = "ColorCorrection";
            detailForm.dSkinLabel1.Visible = true;
            detailForm.dSkinTrackBar1.Visible = true;
            detailForm.dSkinTextBox1.Visible = true;
            detailForm.dSkinTrackBar1.Maximum = 100;
            detailForm.dSkinTrackBar1.Minimum = -100;
            detailForm.dSkinTrackBar1.Value = this.advConfig.ColorChange;
            detailForm.dSkinTextBox1.Text = detailForm.dSkinTrackBar1.Value.ToString();
            imageDetailClosed = false;
            detailForm.Show();
        }

        /// <summary>
        /// Opens the dialog with one trackbar, tone, ranging from 0 to 100. ConvImage divides it by
        /// 50, giving 0 to 2.
        /// </summary>
        void toolStripButton_adv_sd_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            detailForm = new F_ImageDetail();
            detailForm._Main = this;
            detailForm.SetToolChecked(4, false);
            SetToolCheck(detailForm);
            detailForm.dSkinLabel1.Text = Melvenor.ScanApp.Ex.Global.Language.Tone;
            detailForm.strDskinLabel1 = "Tone";
            detailForm.dSkinLabel1.Visible = true;
            detailForm.dSkinTrackBar1.Visible = true;
            detailForm.dSkinTextBox1.Visible = true;
            detailForm.dSkinTrackBar1.Maximum = 100;
            detailForm.dSkinTrackBar1.Minimum = 0;
            detailForm.dSkinTrackBar1.Value = this.advConfig.SD;
            detailForm.dSkinTextBox1.Text = detailForm.dSkinTrackBar1.Value.ToString();
            imageDetailClosed = false;
            detailForm.Show();
        }
        #endregion
        #region picturebox右键单击
        /// <summary>
        /// The handlers below only forward to the matching toolbar handler with the same sender and
        /// arguments, so any change in behavior belongs in those handlers.
        /// </summary>
        void 保存ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.toolStripButton_save_Click(sender, e);
        }

        void 另存为ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.toolStripButton_saveas_Click(sender, e);
        }

        void 扫描ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.toolStripButton_scan_Click(sender, e);
        }

        void 预览ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.toolStripButton_preview_Click(sender, e);
        }
        #endregion
        #region 右键section
        void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_del_Click(sender, e);
        }

        void 剪切ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_cut_Click(sender, e);
        }

        void 缩小ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_small_Click(sender, e);
        }

        void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.toolStripButton_yuan_Click(sender, e);
        }

        void 放大ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_big_Click(sender, e);
        }

        void 上一页ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_pre_Click(sender, e);
        }

        void 下一页ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_next_Click(sender, e);
        }
        #endregion
        void 反向旋转90ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_l90_Click(sender, e);
        }

        void 正向旋转90ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripButton_r90_Click(sender, e);
        }

        /// <summary>
        /// Fits image_Source to the panel by choosing the zoom that keeps the whole image visible,
        /// then centers the picture horizontally.
        /// </summary>
        void toolStripButton_ShiPing_Click(object sender, EventArgs e)
        {
            Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog("toolStripButton_ShiPing_Click,start");
            try
            {
                // Any previous selection range is cleared before the view is reset.
                this.ClearRange();

                pictureBox1.Image = image_Source;
                // Compares the panel height with the height the image would need at full panel
                // width. For example, with a 820×600 panel and a 2000×1000 image, the needed
                // height is 410, so the width-fit branch is taken.
                if (dSkinPanel_Center_right.Size.Height > dSkinPanel_Center_right.Size.Width / (image_Source.Width / (image_Source.Height + 0.0)))
                {
                    // The width fit leaves 20 pixels of slack. In the example, the zoom is
                    // 800/2000 = 0.4.
                    imageZoom = ((dSkinPanel_Center_right.Size.Width - 20) + 0.0) / (image_Source.Width + 0.0);
                }
                else
                {
                    // The height fit uses the full panel height with no slack.
                    imageZoom = ((dSkinPanel_Center_right.Size.Height + 0.0) / (image_Source.Height + 0.0));
                }
                pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                // The picture box is sized to the scaled image, which is 800×400 in the example.
                // StretchImage then draws the image at that size.
                pictureBox1.Height = System.Convert.ToInt32(image_Source.Height * imageZoom);
                pictureBox1.Width = System.Convert.ToInt32(image_Source.Width * imageZoom);
                int i = dSkinPanel_Center_right.Width - pictureBox1.Width;
                // The left margin takes half the leftover width, which is (820−800)/2 = 10 pixels
                // in the example.
                pictureBox1.Margin = new Padding(i / 2, 0, 0, 0);
                // The "0%" format multiplies by 100, so a zoom of 0.4 is shown as "40%".
                toolStripLabel_imageZoom.Text = string.Format("{0:0%}", imageZoom);
            }
            catch (Exception ex)
            {
                Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog(ex.Message);
            }
            Melvenor.ScanApp.Ex.LogHelper.Init().WriterLog("toolStripButton_ShiPing_Click,end");
        }
        void dSkinFlowLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
