/*
 * Runs the main window's startup, layout, selection-rectangle drawing, shutdown and
 * settings-to-control steps. Main_Load runs them in a fixed order: the settings files and config
 * objects are created first, then window sizing, then control setup and event wiring, then the
 * saved values are pushed into the controls, the temp folder is prepared, and finally IsSP is set.
 * The baseConfig, advConfig and formConfig objects are shared by nearly every method here, and
 * formConfig is rewritten on every move and resize so the last size and position can be saved on
 * close. The Set*Btn methods switch whole groups of controls on and off together. Mouse handlers
 * on pictureBox1 share p1, p2, p3 and HeadImageBool with the Paint handler, which draws the
 * current selection.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using System.Reflection;
using System.IO;
using DSkin.Forms;
using System.Drawing.Imaging;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing.Drawing2D;
using DSkin.Controls;
using DSkin;
using DSkin.DirectUI;
using System.Drawing;
using System.Security.Cryptography;
using Melvenor.ScanApp.Ex;
using Melvenor.ScanApp.Model;
using Melvenor.ScanApp.Ex.Global;
using Melvenor.ScanApp.Properties;
using Melvenor.ScanApp.Data;

namespace Melvenor.ScanApp
{
    public partial class Main : DSkinForm
    {
        #region 设置按钮

        /// <summary>
        /// Disables every scan-setting and image-processing control in one pass; the Open button is
        /// touched only in folder output mode (ImageDetail "0"), the same mode in which ReadConfig
        /// enables it.
        /// </summary>
        public void SetFalseScanBtn(bool bScan)
        {
            //图片编辑
            toolStripButton_yl.Enabled = false;
            toolStripButton_sm.Enabled = false;
            //图片扫描设置
            dSkinComboBox_gs.Enabled = false;
            dSkinChk_onePdf.Enabled = false;
            dSkinComboBox_smms.Enabled = false;
            dSkinComboBox_scms.Enabled = false;
            dSkinComboBox_fblv.Enabled = false;
            dSkinComboBox_smqy.Enabled = false;
            dSkinTextBox_x.Enabled = false;
            dSkinTextBox_y.Enabled = false;
            //图片处理
            dSkinComboBox_qww.Enabled = false;
            dSkinComboBox_xz.Enabled = false;
            toolStripButton_adv_lddbd.Enabled = false;
            toolStripButton_adv_gamma.Enabled = false;
            toolStripButton_adv_ysxz.Enabled = false;
            toolStripButton_adv_sd.Enabled = false;
            toolStripButton_OutputSetting.Enabled = false;
            if (formConfig.ImageDetail == "0")
            {
                toolStripButton_Open.Enabled = false;
            }
        }

        /// <summary>
        /// Re-enables the controls that SetFalseScanBtn disabled. dSkinChk_onePdf is enabled only
        /// when format index 3 is selected; for any other index it keeps whatever state it had, so
        /// after SetFalseScanBtn it stays disabled.
        /// </summary>
        public void SetTrueScanBtn()
        {
            //图片编辑
            toolStripButton_yl.Enabled = true;
            toolStripButton_sm.Enabled = true;
            //图片扫描设置
            dSkinComboBox_gs.Enabled = true;
            // Only format index 3 makes the single-PDF checkbox available.
            if (dSkinComboBox_gs.SelectedIndex == 3)
            {
                dSkinChk_onePdf.Enabled = true;
            }
            dSkinComboBox_smms.Enabled = true;
            dSkinComboBox_scms.Enabled = true;
            dSkinComboBox_fblv.Enabled = true;
            dSkinComboBox_smqy.Enabled = true;
            dSkinTextBox_x.Enabled = true;
            dSkinTextBox_y.Enabled = true;
            //图片处理
            dSkinComboBox_qww.Enabled = true;
            dSkinComboBox_xz.Enabled = true;
            toolStripButton_adv_lddbd.Enabled = true;
            toolStripButton_adv_gamma.Enabled = true;
            toolStripButton_adv_ysxz.Enabled = true;
            toolStripButton_adv_sd.Enabled = true;
            toolStripButton_OutputSetting.Enabled = true;
            if (formConfig.ImageDetail == "0")
            {
                toolStripButton_Open.Enabled = true;
            }
        }

        /// <summary>
        /// Enables the image-editing toolbar buttons and their menu twins, and sets the
        /// page-navigation state from imageIndex and imageList.Count. For example, with 3 images,
        /// index 0 enables only next, index 2 enables only previous, and index 1 enables both; a
        /// single image disables both. The save and save-as entries follow isSM.
        /// </summary>
        public void SetTrueBtn(bool bClose = true)
        {
            //图片编辑
            toolStripButton_big.Enabled = true;
            toolStripButton_small.Enabled = true;
            toolStripButton_cut.Enabled = true;
            toolStripButton_del.Enabled = true;
            toolStripButton_r90.Enabled = true;
            toolStripButton_l90.Enabled = true;
            // Navigation rule: previous is off on the first page, next is off on the last page,
            // and both are off when the first page is also the only one.
            if (imageIndex == 0)
            {
                if (imageList.Count == 1)
                {
                    toolStripButton_next.Enabled = false;
                    toolStripButton_pre.Enabled = false;
                }
                else
                {
                    toolStripButton_next.Enabled = true;
                    toolStripButton_pre.Enabled = false;
                }
            }
            else if (imageIndex == imageList.Count - 1)
            {
                toolStripButton_next.Enabled = false;
                toolStripButton_pre.Enabled = true;
            }
            else
            {
                toolStripButton_next.Enabled = true;
                toolStripButton_pre.Enabled = true;
            }
            // Saving is offered only when isSM is set; otherwise the save entries are disabled
            // even though an image is loaded.
            if (isSM)
            {
                toolStripButton_save.Enabled = true;
                toolStripButton_saveas.Enabled = true;
                保存ToolStripMenuItem.Enabled = true;
                另存为ToolStripMenuItem.Enabled = true;
            }
            else
            {
                保存ToolStripMenuItem.Enabled = false;
                另存为ToolStripMenuItem.Enabled = false;
                toolStripButton_save.Enabled = false;
                toolStripButton_saveas.Enabled = false;
            }
            toolStripButton_yuan.Enabled = true;
            toolStripButton_ShiPing.Enabled = true;
            放大ToolStripMenuItem.Enabled = true;
            缩小ToolStripMenuItem.Enabled = true;
            剪切ToolStripMenuItem.Enabled = true;
            删除ToolStripMenuItem.Enabled = true;
            反向旋转90ToolStripMenuItem.Enabled = true;
            正向旋转90ToolStripMenuItem.Enabled = true;
            // Repeats the toolbar's navigation rule for the menu items, so menu and toolbar always
            // agree.
            if (imageIndex == 0)
            {
                if (imageList.Count == 1)
                {
                    下一页ToolStripMenuItem.Enabled = false;
                    上一页ToolStripMenuItem.Enabled = false;
                }
                else
                {
                    下一页ToolStripMenuItem.Enabled = true;
                    上一页ToolStripMenuItem.Enabled = false;
                }
            }
            else if (imageIndex == imageList.Count - 1)
            {
                下一页ToolStripMenuItem.Enabled = false;
                上一页ToolStripMenuItem.Enabled = true;
            }
            else
            {
                下一页ToolStripMenuItem.Enabled = true;
                上一页ToolStripMenuItem.Enabled = true;
            }
            if (isSM)
            {
                保存ToolStripMenuItem1.Enabled = true;
                另存为ToolStripMenuItem1.Enabled = true;
            }
            else
            {
                保存ToolStripMenuItem1.Enabled = false;
                另存为ToolStripMenuItem1.Enabled = false;
            }
            toolStripMenuItem1.Enabled = true;
        }

        /// <summary>
        /// Finds a top-level window by its exact title "F_Bar090909" and posts message 0x0010 to
        /// it. PostMessage queues the message and returns without waiting for the other window to
        /// act.
        /// </summary>
        private void PostCloseBarForm()
        {
            IntPtr p = FindWindow(null, "F_Bar090909");
            LogHelper.Init().WriterLog("PostMessage F_Bar");
            PostMessage(p, 0x0010, IntPtr.Zero, IntPtr.Zero);
        }
        #endregion 设置按钮

        /// <summary>
        /// Each startup step depends on the ones before it. If any step throws, the rest are
        /// skipped and the exception is only logged, which also leaves IsSP false.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            LogHelper.Init().WriterLog("Main_Load,start");
            try
            {
                LogHelper.Init().WriterLog(String.Format("Version:{0}", Assembly.GetExecutingAssembly().GetName().Version.ToString()));
                LogHelper.Init().WriterLog(StaticData.GetOSystem());
                if (Environment.Is64BitOperatingSystem)
                {
                    LogHelper.Init().WriterLog("64bit");
                }
                else
                {
                    LogHelper.Init().WriterLog("32bit");
                }
                // Must run first: it creates the settings files and the config objects that
                // Init_Control and ReadConfig read.
                Init_IniData();
                Init_Window();
                // Init_Control reads formConfig.IsMax and calls AddComboBoxItems, so it runs
                // before ReadConfig sets the combo boxes' SelectedIndex values.
                Init_Control();
                Init_Event();
                ReadConfig();
                MakeTempDir();//如果临时目录不存在那么创建
                DebugDetails();
                // IsSP lets Main_Resize recompute the fit-to-panel zoom; before this point a
                // resize keeps the existing imageZoom.
                IsSP = true;
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("Main_Load,end");
        }

        /// <summary>
        /// Hooks the skin's maximize, close and restore system buttons to the handlers below.
        /// </summary>
        private void Init_Event()
        {
            MaxBox.MouseClick += new EventHandler<SystemButtonMouseClickEventArgs>(MaxBox_MouseClick);
            CloseBox.MouseClick += new EventHandler<SystemButtonMouseClickEventArgs>(CloseBox_MouseClick);
            NormalBox.MouseClick += new EventHandler<SystemButtonMouseClickEventArgs>(NormalBox_MouseClick);
        }

        /// <summary>
        /// Flips the stored maximized flag rather than reading WindowState, so the saved value
        /// depends on the flag staying in step with every maximize and restore.
        /// </summary>
        private void NormalBox_MouseClick(object sender, SystemButtonMouseClickEventArgs e)
        {
            formConfig.IsMax = !formConfig.IsMax;
        }

        /// <summary>
        /// Shrinks the left toolbar on small primary screens. At 1024x768 the factor is 0.75, so a
        /// 40-pixel button becomes 30. At 800x600 it is 0.6, so 40 becomes 24. Any other size no
        /// larger than 1024x768 (for example 1024x600) keeps 1.0 and nothing changes.
        /// </summary>
        private void Init_Window()
        {
            int W, H;

            //读取当前显示器的分辨率。
            W = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            H = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            //根据分辨率调整工具条里面的按钮和下拉菜单。
            if (W <= 1024 && H <= 768)
            {
                double dPosition = 1.0;
                if (W == 1024 && H == 768)
                {
                    dPosition = 0.75;
                }
                else if (W == 800 && H == 600)
                {
                    dPosition = 0.6;
                }
                // The foreach casts every item to ToolStripButton, so each item in this strip must
                // be a button; any other item type throws, and the exception is caught by
                // Main_Load.
                foreach (ToolStripButton item in dSkinToolStrip_top_left.Items)
                {
                    item.Width = Convert.ToInt32(item.Width * dPosition);
                }
                dSkinPanel_top_left.Width = Convert.ToInt32(dSkinPanel_top_left.Width * dPosition);

            }
        }

        /// <summary>
        /// Selects the first tab, fills the combo boxes, then either maximizes the window or
        /// restores the saved location and size.
        /// </summary>
        private void Init_Control()
        {
            dSkinTabControl1.SelectedIndex = 0;
            AddComboBoxItems();
            if (formConfig.IsMax)
            {
                // The window is hidden around the state change and then shown again already
                // maximized.
                Hide();
                WindowState = FormWindowState.Maximized;
                Show();
            }
            else
            {
                Size formSize = formConfig.FormSize;//设定位置会引发 Main_Move，它改写 _FormSize：先读出保存的大小
                //设定主窗口loc
                if (StaticData.FBlv.Width < formConfig.FormPoint.X ||
                   StaticData.FBlv.Height < formConfig.FormPoint.Y)
                {
                    StartPosition = FormStartPosition.WindowsDefaultLocation;
                    Location = new Point(0, 0);
                }
                else if (formConfig.FormPoint.X == 0 && formConfig.FormPoint.Y == 0)
                {
                    StartPosition = FormStartPosition.CenterScreen;
                }
                else
                {
                    StartPosition = FormStartPosition.WindowsDefaultLocation;
                    Location = formConfig.FormPoint;
                }
                //设定主窗口size
                Size = formSize;
            }
        }

        /// <summary>
        /// Handles the close button and always ends the process with Kill, including after an
        /// exception, so no normal form-closing handlers run after this one. The msgfilterM flag
        /// picks one of two paths: the normal shutdown, or, while it is set, only stopping the scan
        /// through scan.CloseScan.
        /// </summary>
        private void CloseBox_MouseClick(object sender, SystemButtonMouseClickEventArgs e)
        {
            LogHelper.Init().WriterLog("Main_FormClosed,start");
            try
            {
                if (!msgfilterM)
                {

                    // The user is asked to save only when an image is shown, isChange is set and
                    // isSM is set. This prompt runs before the image is disposed further down.
                    if (pictureBox1 != null && pictureBox1.Image != null && isChange)
                    {
                        if (isSM)
                        {
                            if (MessageBox.Show(Language.HintMsg06, Language.Hint, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                                Save();
                        }
                    }
                }
                if (!msgfilterM)
                {
                    // Settings are written before the process is killed; this write is what keeps
                    // the size and position that Main_Move and Main_Resize stored in formConfig.
                    SaveConfig(Path.Combine(StaticData.DataFolder, StaticData.SettingFile));
                    if (pictureBox1 != null && pictureBox1.Image != null)
                    {
                        pictureBox1.Image.Dispose();
                        pictureBox1.Image = null;
                    }
                    if (StaticData._ViewBitmap != null)
                    {
                        StaticData._ViewBitmap.Dispose();
                        StaticData._ViewBitmap = null;
                    }
                    // The temp folder is removed only when isSM is set.
                    if (isSM)
                        DeleteTempDir();
                }
                if (msgfilterM)
                {
                    LogHelper.Init().WriterLog("Main_FormClosed,end scanning");
                    if (scan != null)
                    {
                        scan.CloseScan();
                    }

                }
            }
            catch (Exception exfc)
            {
                LogHelper.Init().WriterLog(exfc.Message);
            }
            LogHelper.Init().WriterLog("Main_FormClosed,end");
            // Kill ends the process at once, whatever the user answered in the prompt.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// When StaticData.IsDebug is set and the test image exists, loads that image as the only
        /// page. Otherwise it disables the image buttons through SetFalseBtn.
        /// </summary>
        private void DebugDetails()
        {
            if (StaticData.IsDebug)
            {
                LogHelper.Init().WriterLog("DebugDetails,start");
                //以下为测试代码
                if (File.Exists(StaticData.TestImageFile))
                {
                    isSM = true;
                    StaticData.ImageFolder = formConfig.ImageFolder;

                    // The name is built by plain concatenation, so TempDataFolder must already end
                    // with a directory separator. The copy keeps the test file itself untouched.
                    string temp = StaticData.TempDataFolder + Guid.NewGuid() + ".jpg";
                    File.Copy(StaticData.TestImageFile, temp, true);
                    imageList.Clear();
                    imageMailList.Clear();
                    imageList.Add(temp);
                    imageIndex = 0;
                    image_Source = ConvImage(new Bitmap(imageList[0]));
                    pictureBox1 = new PictureBox();
                    pictureBox1.Image = image_Source;
                    // Fit to the panel. If the image scaled to the panel width (less 20) fits
                    // vertically, width decides the zoom; otherwise height does. For an 820x600
                    // panel and a 2000x1000 image, 820/2 = 410 < 600, so the zoom is 800/2000 =
                    // 0.4, giving 800x400.
                    if (dSkinPanel_Center_right.Size.Height > dSkinPanel_Center_right.Size.Width / (image_Source.Width * 1.0 / image_Source.Height))
                    {
                        imageZoom = (dSkinPanel_Center_right.Size.Width - 20) * 1.0 / image_Source.Width;
                    }
                    else
                    {
                        imageZoom = dSkinPanel_Center_right.Size.Height * 1.0 / image_Source.Height;
                    }
                    pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                    pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                    pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);
                    // Centres the picture horizontally: 820 - 800 = 20, so the left margin is 10.
                    int jg = dSkinPanel_Center_right.Width - pictureBox1.Width;
                    pictureBox1.Margin = new Padding(jg / 2, 0, 0, 0);
                    dSkinPanel_Center_right.Controls.Clear();
                    dSkinPanel_Center_right.Controls.Add(pictureBox1);
                    // These are the same mouse and paint handlers used for rectangle selection on
                    // scanned images.
                    pictureBox1.Paint += new PaintEventHandler(pictureBox1_Paint);
                    pictureBox1.MouseDown += new MouseEventHandler(pictureBox1_MouseDown);
                    pictureBox1.MouseLeave += new EventHandler(PictureBox1_MouseLeave);
                    // Only one image is loaded, so both navigation directions are disabled.
                    toolStripButton_next.Enabled = false;
                    toolStripButton_pre.Enabled = false;
                    下一页ToolStripMenuItem.Enabled = false;
                    上一页ToolStripMenuItem.Enabled = false;
                }
                else
                {
                    SetFalseBtn();
                }
                //以上为测试代码
            }
            else
            {
                SetFalseBtn();
            }
        }

        /// <summary>
        /// Same toggle as NormalBox_MouseClick and Main_DoubleClick.
        /// </summary>
        private void MaxBox_MouseClick(object sender, SystemButtonMouseClickEventArgs e)
        {
            formConfig.IsMax = !formConfig.IsMax;
        }

        /// <summary>
        /// On first run, writes the default settings from the embedded resource and copies them to
        /// the user settings file, so both start identical. The config objects and the preview
        /// bitmap are created only when the user settings file exists. If creation fails they stay
        /// null, and the later ReadConfig call throws and logs.
        /// </summary>
        private void Init_IniData()
        {
            LogHelper.Init().WriterLog("Init_IniData,start");
            try
            {
                if (!Directory.Exists(StaticData.DataFolder)) Directory.CreateDirectory(StaticData.DataFolder);
                if (!File.Exists(Path.Combine(StaticData.DataFolder, StaticData.SettingDefaultFile)))
                {
                    using (StreamWriter fs = new StreamWriter(Path.Combine(StaticData.DataFolder, StaticData.SettingDefaultFile)))
                    {
                        fs.Write(Resources.Setting_Default);
                    }
                }
                if (!File.Exists(Path.Combine(StaticData.DataFolder, StaticData.SettingFile)))
                {
                    // File.Copy does not overwrite by default; the Exists check above ensures the
                    // target is missing.
                    File.Copy(Path.Combine(StaticData.DataFolder, StaticData.SettingDefaultFile), Path.Combine(StaticData.DataFolder, StaticData.SettingFile));
                }
                if (File.Exists(Path.Combine(StaticData.DataFolder, StaticData.SettingFile)))
                {
                    baseConfig = new BaseConfig();
                    advConfig = new AdvConfig();
                    formConfig = new FormConfig();
                    // The preview bitmap starts as the built-in demo image until a scan replaces
                    // it.
                    StaticData._ViewBitmap = Resources._demoTemple;
                }
                else
                    LogHelper.Init().WriterLog("create ini error");
            }
            catch (Exception exIni)
            {
                LogHelper.Init().WriterLog(exIni.ToString());
            }
            LogHelper.Init().WriterLog("Init_IniData,end");
        }

        /// <summary>
        /// Enforces the minimum window size, keeps the menu strip at half the width, records size
        /// and position, and re-lays out the current image. Any pending selection is cleared.
        /// </summary>
        private void Main_Resize(object sender, EventArgs e)
        {
            try
            {
                if (this.Width < MIN_WINDOWS_WIDTH)
                {
                    this.Width = MIN_WINDOWS_WIDTH;
                }
                // Height uses <= while width uses <, so a height exactly at the minimum is
                // reassigned to the same value.
                if (this.Height <= MIN_WINDOWS_HEIGHT)
                {
                    this.Height = MIN_WINDOWS_HEIGHT;
                }
                dSkinMenuStrip1.Location = new Point(this.Size.Width / 2, 2);
                // formConfig is null if a resize happens before Init_IniData creates it.
                if (formConfig != null)
                {
                    // Size and position are stored as "W,H" and "X,Y" strings; FormSize and
                    // FormPoint are read back from these.
                    formConfig._FormSize = this.Width + "," + this.Height;
                    formConfig._FormPoint = this.Location.X + "," + this.Location.Y;
                }
                //操作图片的代码
                this.Cursor = Cursors.Default;
                ClearRange();
                if (image_Source != null)
                {
                    pictureBox1.Image = image_Source;
                    // Until Main_Load has finished, the existing imageZoom is reused instead of
                    // being refitted to the panel.
                    if (IsSP)
                    {
                        if (dSkinPanel_Center_right.Size.Height > dSkinPanel_Center_right.Size.Width / (image_Source.Width * 1.0 / image_Source.Height))
                        {
                            imageZoom = (dSkinPanel_Center_right.Size.Width - 20) * 1.0 / image_Source.Width;
                        }
                        else
                        {
                            imageZoom = dSkinPanel_Center_right.Size.Height * 1.0 / image_Source.Height;
                        }
                    }
                    pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                    pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                    pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);
                    int jg = dSkinPanel_Center_right.Width - pictureBox1.Width;
                    pictureBox1.Margin = new Padding(jg / 2, 0, 0, 0);
                }
            }
            catch (Exception exr)
            {

                LogHelper.Init().WriterLog(exr.Message);
            }
        }

        /// <summary>
        /// A left press starts a selection. It records the anchor in p1 and x1/y1, switches the
        /// cursor to Cross (which MouseMove checks), and attaches the move and up handlers.
        /// HeadImageBool gates the Paint handler. Any other button cancels the selection and
        /// redraws the image at the current imageZoom.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // The move and up handlers are attached on each left press, not once at setup.
                    pictureBox1.MouseMove += new MouseEventHandler(pictureBox1_MouseMove);
                    pictureBox1.MouseUp += new MouseEventHandler(pictureBox1_MouseUp);
                    LogHelper.Init().WriterLog("pictureBox1_MouseDown");
                    this.Cursor = Cursors.Cross;
                    p1 = new Point(e.X, e.Y);
                    x1 = e.X;
                    y1 = e.Y;
                    if (pictureBox1.Image != null)
                    {
                        HeadImageBool = true;
                    }
                    else
                    {
                        HeadImageBool = false;
                    }
                }
                else
                {
                    // The non-left path uses image_Source and imageZoom as they are and does not
                    // recompute the zoom.
                    this.Cursor = Cursors.Default;
                    ClearRange();
                    pictureBox1.Image = image_Source;
                    pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                    pictureBox1.Height = Convert.ToInt32(image_Source.Height * imageZoom);
                    pictureBox1.Width = Convert.ToInt32(image_Source.Width * imageZoom);
                    int jg = dSkinPanel_Center_right.Width - pictureBox1.Width;
                    pictureBox1.Margin = new Padding(jg / 2, 0, 0, 0);
                }
            }
            catch (Exception expme)
            {
                LogHelper.Init().WriterLog(expme.Message);
            }
        }

        /// <summary>
        /// While the cross cursor is active, tracks the drag end in p2 and derives p3, the
        /// rectangle's top-left corner. For example, p1 (50,80) and p2 (20,120) give dx &lt; 0 and
        /// dy &gt; 0, so p3 is (20,80). When either difference is zero no branch matches, and p3
        /// keeps its previous value.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            LogHelper.Init().WriteDetailLog("pictureBox1_MouseMove,start");
            try
            {
                if (this.Cursor == Cursors.Cross)
                {
                    p2 = new Point(e.X, e.Y);
                    if ((p2.X - p1.X > 0) && (p2.Y - p1.Y > 0))
                        p3 = new Point(p1.X, p1.Y);
                    if ((p2.X - p1.X < 0) && (p2.Y - p1.Y > 0))
                        p3 = new Point(p2.X, p1.Y);
                    if ((p2.X - p1.X > 0) && (p2.Y - p1.Y < 0))
                        p3 = new Point(p1.X, p2.Y);
                    if ((p2.X - p1.X < 0) && (p2.Y - p1.Y < 0))
                        p3 = new Point(p2.X, p2.Y);
                    // Invalidate triggers pictureBox1_Paint, which draws the rectangle.
                    pictureBox1.Invalidate();
                }
            }
            catch (Exception exC)
            {
                LogHelper.Init().WriterLog(exC.Message);
            }
            LogHelper.Init().WriteDetailLog("pictureBox1_MouseMove,end");
        }

        /// <summary>
        /// Clamps a point into the displayed image area, with out-of-range values pulled 2 pixels
        /// inside. With a 2000-wide image at zoom 0.4 the limit is 800: x = 850 becomes 798, x = -5
        /// becomes 2, and 0 to 799 are kept.
        /// </summary>
        public Point FixPoint(Point p)
        {
            Point ret = p;
            if (ret.X < 0)
            {
                ret.X = 2;
            }
            if (ret.X >= (image_Source.Width * imageZoom))
            {
                ret.X = (int)(image_Source.Width * imageZoom) - 2;
            }
            if (ret.Y < 0)
            {
                ret.Y = 2;
            }
            if (ret.Y >= (image_Source.Height * imageZoom))
            {
                ret.Y = (int)(image_Source.Height * imageZoom) - 2;
            }
            return ret;
        }

        /// <summary>
        /// Draws the selection only when HeadImageBool is set. Clamping writes back into p1, p2 and
        /// p3, so the stored points stay inside the image after each paint. The size comes from the
        /// absolute differences of the clamped p1 and p2, placed at the clamped p3.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (HeadImageBool)
                {
                    //在pictureBox控件上定义一个白色虚线矩形状选框
                    Pen pen = new Pen(Color.White, 1.5f);
                    pen.DashStyle = DashStyle.DashDot;
                    p1 = FixPoint(p1);
                    p2 = FixPoint(p2);
                    p3 = FixPoint(p3);
                    Rectangle r = new Rectangle(p3, new Size(Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y)));
                    Console.WriteLine("------------");
                    Console.WriteLine("p1:" + p1);
                    Console.WriteLine("p2:" + p2);
                    Console.WriteLine("p3:" + p3);
                    Console.WriteLine("------------");
                    e.Graphics.DrawRectangle(pen, r);
                    pen.Dispose();

                    // A red dashed outline is drawn over the same rectangle as the white dash-dot
                    // one, so the frame shows on both light and dark images.
                    Pen ltPen = new Pen(System.Drawing.Color.Red, 1.5f);
                    ltPen.DashStyle = DashStyle.Dash;
                    e.Graphics.DrawRectangle(ltPen, r);
                    ltPen.Dispose();
                }
            }
            catch (Exception e1)
            {
                LogHelper.Init().WriterLog(e1.Message);
            }
        }

        private void dSkinMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Records size and position on every move, the same way Main_Resize does; SaveConfig on
        /// close persists them.
        /// </summary>
        private void Main_Move(object sender, EventArgs e)
        {
            try
            {
                if (formConfig != null)
                {
                    formConfig._FormSize = this.Width + "," + this.Height;
                    formConfig._FormPoint = this.Location.X + "," + this.Location.Y;
                }
            }
            catch (Exception exm)
            {
                LogHelper.Init().WriterLog(exm.Message);
            }
        }

        /// <summary>
        /// Colour mode index 2 sets isBlack and disables the three adv buttons. Only index 0
        /// enables dSkinComboBox_qww; any other index disables it and greys its items.
        /// </summary>
        private void dSkinComboBox_scms_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (dSkinComboBox_scms.SelectedIndex == 2)
            {
                isBlack = true;
                toolStripButton_adv_sd.Enabled = false;
                toolStripButton_adv_ysxz.Enabled = false;
                toolStripButton_adv_lddbd.Enabled = false;
            }
            else
            {
                isBlack = false;
                toolStripButton_adv_sd.Enabled = true;
                toolStripButton_adv_ysxz.Enabled = true;
                toolStripButton_adv_lddbd.Enabled = true;
            }
            if (dSkinComboBox_scms.SelectedIndex == 0)
            {
                dSkinComboBox_qww.Enabled = true;
                dSkinComboBox_qww.BaseColor = System.Drawing.Color.Gainsboro;
                dSkinComboBox_qww.BackColor = System.Drawing.Color.Transparent;
                // Each item is cast to DuiLabel, so every item in this combo must be one.
                foreach (DuiLabel item in dSkinComboBox_qww.Items)
                    item.BackColor = Color.White;
            }
            else
            {
                dSkinComboBox_qww.Enabled = false;
                dSkinComboBox_qww.BaseColor = System.Drawing.Color.Gainsboro;
                dSkinComboBox_qww.BackColor = System.Drawing.Color.Transparent;
                foreach (DuiLabel item in dSkinComboBox_qww.Items)
                    item.BackColor = Color.Gainsboro;
            }
        }

        /// <summary>
        /// Double-clicking the form toggles the same stored flag as the maximize button.
        /// </summary>
        private void Main_DoubleClick(object sender, EventArgs e)
        {
            formConfig.IsMax = !formConfig.IsMax;
        }
        #region 用于显示
        /// <summary>
        /// Deletes tempPath recursively, including subfolders. A failure only logs a fixed warning
        /// without the exception text.
        /// </summary>
        private void DeleteTempDir()
        {
            try
            {
                if (Directory.Exists(tempPath))
                {
                    DirectoryInfo di = new DirectoryInfo(tempPath);
                    di.Delete(true);
                }
            }
            catch (Exception errToScanTempDir)
            {
                LogHelper.Init().WriteWarnLog("DeleteTempDire,end");
            }
        }

        /// <summary>
        /// Empties the top-level files of tempPath, or creates the folder if it is missing.
        /// Subfolders and their contents are left in place. A failure on one file stops the loop,
        /// and the error is logged.
        /// </summary>
        private void MakeTempDir()
        {
            try
            {
                if (Directory.Exists(tempPath))
                {
                    DirectoryInfo di = new DirectoryInfo(tempPath);
                    FileInfo[] fi = di.GetFiles();
                    foreach (FileInfo fiR in fi)
                    {
                        fiR.Delete();
                    }
                }
                else
                {
                    Directory.CreateDirectory(tempPath);
                }
            }
            catch (Exception errToScanTempDir)
            {
                LogHelper.Init().WriteWarnLog(errToScanTempDir.ToString());
            }
        }

        /// <summary>
        /// Rebuilds all three config objects from the given file and applies them to the controls.
        /// Unlike the parameterless overload, it does not set the X/Y text boxes or the scan-mode
        /// enable state.
        /// </summary>
        public void ReadConfig(String iniFile)
        {
            LogHelper.Init().WriterLog("ReadConfig,start");
            try
            {
                baseConfig = new BaseConfig(iniFile);
                advConfig = new AdvConfig(iniFile);
                formConfig = new FormConfig(iniFile);

                // Convert.ToInt32 throws on non-numeric text; the catch then leaves this and every
                // later control at its previous value.
                dSkinComboBox_gs.SelectedIndex = Convert.ToInt32(baseConfig.SMImageEx);
                dSkinComboBox_smms.SelectedIndex = Convert.ToInt32(baseConfig.SMMode);
                dSkinComboBox_scms.SelectedIndex = Convert.ToInt32(baseConfig.ColorMode);
                dSkinComboBox_fblv.SelectedIndex = Convert.ToInt32(baseConfig.Fblv);
                dSkinComboBox_smqy.SelectedIndex = Convert.ToInt32(baseConfig.SMRange);
                dSkinComboBox_qww.SelectedIndex = Convert.ToInt32(advConfig.DelWW);
                dSkinComboBox_xz.SelectedIndex = Convert.ToInt32(advConfig.Rotate);
                // ImageDetail "0" means folder output (folder icon, Open enabled); any other value
                // switches to the mail icon and disables Open.
                if (formConfig.ImageDetail == "0")
                {
                    isOutputFolder = true;
                    toolStripButton_OutputSetting.Image = Resources.folder;
                    toolStripButton_Open.Enabled = true;
                }
                else
                {
                    isOutputFolder = false;
                    toolStripButton_OutputSetting.Image = Resources.mail;
                    toolStripButton_Open.Enabled = false;
                }

            }
            catch (Exception exv)
            {
                LogHelper.Init().WriterLog(exv.Message);
            }
            LogHelper.Init().WriterLog("ReadConfig,end");
        }

        /// <summary>
        /// Applies the config objects already built by Init_IniData to the controls, including the
        /// X/Y text boxes. The scan-mode combo is enabled only when StaticData.IsSMMode is set.
        /// </summary>
        public void ReadConfig()
        {
            LogHelper.Init().WriterLog("ReadConfig,start");
            try
            {
                dSkinComboBox_gs.SelectedIndex = Convert.ToInt32(baseConfig.SMImageEx);
                dSkinComboBox_smms.SelectedIndex = Convert.ToInt32(baseConfig.SMMode);
                dSkinComboBox_scms.SelectedIndex = Convert.ToInt32(baseConfig.ColorMode);
                dSkinComboBox_fblv.SelectedIndex = Convert.ToInt32(baseConfig.Fblv);
                dSkinComboBox_smqy.SelectedIndex = Convert.ToInt32(baseConfig.SMRange);
                dSkinTextBox_x.Text = baseConfig.CX.ToString();
                dSkinTextBox_y.Text = baseConfig.CY.ToString();
                dSkinComboBox_qww.SelectedIndex = Convert.ToInt32(advConfig.DelWW);
                dSkinComboBox_xz.SelectedIndex = Convert.ToInt32(advConfig.Rotate);
                if (formConfig.ImageDetail == "0")
                {
                    isOutputFolder = true;
                    toolStripButton_OutputSetting.Image = Resources.folder;
                    toolStripButton_Open.Enabled = true;
                }
                else
                {
                    isOutputFolder = false;
                    toolStripButton_OutputSetting.Image = Resources.mail;
                    toolStripButton_Open.Enabled = false;
                }
                // This overrides the enable state of the scan-mode combo set elsewhere, based on
                // StaticData.IsSMMode.
                if (StaticData.IsSMMode)
                {
                    dSkinComboBox_smms.Enabled = true;
                }
                else
                {
                    dSkinComboBox_smms.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("ReadConfig,end");
        }
        #endregion
    }
}
