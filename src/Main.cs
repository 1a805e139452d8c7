/*
 * Main is the skinned main window of a scanning program. It holds the scan settings, the zoom
 * limits for each resolution, references to its child forms and the menu, toolbar and panel
 * controls. The constructor hooks up the three events of a BackgroundWorker, builds the controls
 * and then applies the interface language, whose setting decides whether toolbar buttons show
 * text. On systems older than Windows 10, wheel events on the centre panel are filtered so that
 * only a pointer right of the left panel scrolls the right panel. OnLoad styles the title-bar
 * buttons and sizes the window, and SetFalseBtn puts the image tools back into a disabled state.
 */
using DSkin;
using DSkin.Controls;
using DSkin.DirectUI;
using DSkin.Forms;
using Melvenor.ScanApp.Ex.Global;
using Melvenor.ScanApp.Ex.Image;
using Melvenor.ScanApp.Model;
using Melvenor.ScanApp.Properties;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Melvenor.ScanApp.Ex;

namespace Melvenor.ScanApp
{
    public partial class Main : DSkinForm
    {
        private bool isOutputFolder = true;
        private bool isFirstTimeInsertToOnePdf = true;
        //工作目录
        public string tempPath = Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), ConfigurationManager.AppSettings["smname"]);
        public AdvConfig advConfig;
        public BaseConfig baseConfig;
        public FormConfig formConfig;
        private bool isChange;
        private bool isBlack;
        private bool isADFScan;
        private int nScanPage;
        private bool isInsertToOnePdf;
        //图片处理变量
        private Size szPix;

        private F_Bar barForm;
        /// <summary>
        /// 0x0500 is 1280, which is WM_USER (0x0400) plus 0x100, so it stays inside the range the
        /// comment gives.
        /// </summary>
        public const int USER = 0x0500; //WM_USER：信息从0400到7FFF
        /// <summary>
        /// Both custom message ids below, 2282 and 2280, lie between 0x0400 (1024) and 0x7FFF
        /// (32767), so they fall in the WM_USER range and do not clash with system messages.
        /// </summary>
        public const int MYMESSAGE_SET_PROCCESS_BAR = 2282;
        public const int MYMESSAGE = 2280;

        /// <summary>
        /// 设置界面 是否已经关闭
        /// </summary>
        public bool helpFormClosed = true;
        /// <summary>
        /// Each flag is paired with the form reference of the same kind below it, and starts true
        /// while that reference is still null.
        /// </summary>
        public bool settingFormClosed = true;
        public bool imageDetailClosed = true;
        public bool portFormClosed = true;
        public F_Help helpForm;
        public F_Setting settingForm;
        public F_ImageDetail detailForm;
        public F_Port portForm;

        //图片pictruebox 浏览控制 变量
        private double imageZoom = 1;
        /// <summary>
        /// Zoom factors are plain multipliers of the image size, from a quarter size up to four
        /// times.
        /// </summary>
        private double ImageZoomMin = 0.25;
        private double ImageZoomMax = 4;
        /// <summary>
        /// The caps for each resolution fall as the resolution rises: 4 at 200 dpi, 2 at 300 dpi,
        /// and 1 at both 600 and 1200 dpi.
        /// </summary>
        private double ImageZoomMax_1200dpi = 1;
        private double ImageZoomMax_600dpi = 1;
        private double ImageZoomMax_300dpi = 2;
        private double ImageZoomMax_200dpi = 4;
        private List<String> imageList = new List<string>();
        private List<string> imageMailList = new List<string>();

       

        public int iTimeOutCount = 0;
        public bool bCancelled;		// true if the user clicks the Cancel-Button
        public bool bImageProcess = false;

        private int picDpi = 300;
        private bool IsSP;
        private int imageIndex;
        protected BackgroundWorker bkWorker = new BackgroundWorker();
        private int waitTime_600dpi = 2000;
        private int waitTime_300dpi = 1000;
        private const int VK_CONTROL = 0x11;		// CTRL
        private bool msgfilterM;
        private bool isDataTransferEnd;
        #region 参考
        //以下内容为不同dpi下显示同样的扫描区域宽度，电脑屏幕上的大小一致
        //A4 210x297 mm 幅面

        //扫描区域 ： 宽210，高297     像素 ：宽幅像素 高幅像素
        //1200DPI ： 宽 210/25.4 *1200 高 297/25.4 *1200     9920x14032 像素
        //600DPI  ： 宽 210/25.4 *600 高 297/25.4 *600       4960x7016  像素
        //300DPI  ： 宽 210/25.4 *300 高 297/25.4 *300       2480x3508  像素
        //200DPI  ： 宽 210/25.4 *200 高 297/25.4 *200       1653x2339  像素

        //扫描区域 ： 宽210，高297     像素 ：宽幅像素 高幅像素
        //1200DPI ： 宽 210/25.4 *1200 高 297/25.4 *1200     9920x14032 像素
        //display ： 宽 192 高 1000
        //差值：     锐化 1200=》直接显示大小不变
        //          分辨率由高 到  低
        //          1200 》 600 》 300 》 200
        //        ： 1    0.5   0.25

        #endregion
        private const int MIN_WINDOWS_WIDTH = 1268;//Wid =1268  Height = 673    对应幅面为 A4 297X210mm
        /// <summary>
        /// 632 + 41 evaluates to 673, the height noted beside the width above. OnLoad sets the
        /// window to this 1268 x 673 pair.
        /// </summary>
        private const int MIN_WINDOWS_HEIGHT = 632 + 41;
        private bool isSM = false;
        private bool isUserSetRange = false;
        private bool isChangeDPI = false;

        private Image image_Source = null;
        //定义变量用来加载图片
        private int zoom_Data;
        private int picMode = 0;
        private ScanCommon scan;

        private bool HeadImageBool = false;
        private int x1;
        private int y1;
        private Point p1, p2, p3;
        private Melvenor.ScanApp.Ex.Image.ImageCutHelper IC1;

        private IContainer components;
        /// <summary>
        /// The control fields from here down are dereferenced directly by SetLanguage and
        /// SetFalseBtn, so they must be assigned before either runs. Renaming one means changing
        /// those methods too.
        /// </summary>
        private PictureBox pictureBox1;
        private DuiLabel duiLabel1;
        private DSkinPanel dSkinPanel_top;
        private DSkinMenuStrip dSkinMenuStrip1;
        private ToolStripMenuItem 文件ToolStripMenuItem;
        private ToolStripMenuItem 保存ToolStripMenuItem;
        private ToolStripMenuItem 另存为ToolStripMenuItem;
        private ToolStripMenuItem 关闭ToolStripMenuItem;
        private ToolStripMenuItem 操作ToolStripMenuItem;
        private ToolStripMenuItem 扫描ToolStripMenuItem;
        private ToolStripMenuItem 设置ToolStripMenuItem;
        private ToolStripMenuItem 导入ToolStripMenuItem;
        private ToolStripMenuItem 导出ToolStripMenuItem;
        private ToolStripMenuItem 帮助ToolStripMenuItem;
        private ToolStripMenuItem 帮助ToolStripMenuItem1;
        private ToolStripMenuItem 问题反馈建议ToolStripMenuItem;
        private ToolStripMenuItem 关于ToolStripMenuItem;
        private ToolStripMenuItem 预览ToolStripMenuItem;
        private ToolStripMenuItem 端口ToolStripMenuItem;
        private ToolStripMenuItem 语言ToolStripMenuItem;
        private DSkinPanel dSkinPanel_Botm;
        private DSkinPanel dSkinPanel_top_left;
        private DSkinPanel dSkinPanel_top_right;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 保存ToolStripMenuItem1;
        private ToolStripMenuItem 另存为ToolStripMenuItem1;
        private ToolStripMenuItem 扫描ToolStripMenuItem1;
        private ToolStripMenuItem 预览ToolStripMenuItem1;
        private ToolStripMenuItem 反向旋转90ToolStripMenuItem;
        private ToolStripMenuItem 正向旋转90ToolStripMenuItem;
        private ToolStripMenuItem 删除ToolStripMenuItem;
        private ToolStripMenuItem 剪切ToolStripMenuItem;
        private ToolStripMenuItem 缩小ToolStripMenuItem;
        private ToolStripMenuItem 放大ToolStripMenuItem;
        private ToolStripMenuItem 上一页ToolStripMenuItem;
        private ToolStripMenuItem 下一页ToolStripMenuItem;
        private ToolStripMenuItem 恢复默认ToolStripMenuItem;
        private PictureBox pictureBox3;
        private ToolStripMenuItem toolStripMenuItem1;
        private DSkinToolStrip dSkinToolStrip_top_left;
        private ToolStripButton toolStripButton_save;
        private ToolStripButton toolStripButton_saveas;
        private ToolStripButton toolStripButton_sm;
        private ToolStripButton toolStripButton_yl;
        private ToolStripButton toolStripButton_l90;
        private ToolStripButton toolStripButton_r90;
        private ToolStripButton toolStripButton_del;
        private ToolStripButton toolStripButton_cut;
        private ToolStripButton toolStripButton_small;
        private ToolStripButton toolStripButton_yuan;
        private ToolStripButton toolStripButton_big;
        private ToolStripButton toolStripButton_pre;
        private ToolStripButton toolStripButton_next;
        private DSkinToolStrip dSkinToolStrip_top_right;
        private ToolStripButton toolStripButton_OutputSetting;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private DSkinPanel dSkinPanel7;
        private DSkinToolStrip dSkinToolStrip5;
        private ToolStripLabel toolStripLabel_workState;
        private DSkinPanel dSkinPanel1;
        private DSkinToolStrip dSkinToolStrip3;
        private ToolStripLabel toolStripLabel_imageInfo;
        private ToolStripButton toolStripButton_ShiPing;
        private DSkinProgressBar dSkinProgressBar;
        private DSkinToolStrip dSkinToolStrip6;
        private ToolStripLabel toolStripLabel_imageZoom;
        private HelpProvider helpProvider1;
        private ToolStripButton toolStripButton_Open;
        private DSkinPanel dSkinPanel_Center_Left;
        private DSkinTabControl dSkinTabControl1;
        private DSkinTabPage dSkinTabPage1;
        private DSkinPanel dSkinPanel5;
        private DSkinFlowLayoutPanel dSkinFlowLayoutPanel1;
        private DSkinComboBox dSkinComboBox_smqy;
        private DSkinComboBox dSkinComboBox_fblv;
        /// <summary>
        /// Unlike its neighbours this combo box is public, as are the two further down, so code
        /// outside this class can read or set them.
        /// </summary>
        public DSkinComboBox dSkinComboBox_scms;
        private DSkinComboBox dSkinComboBox_smms;
        private DSkinComboBox dSkinComboBox_gs;
        private DSkinLabel dSkinLblScanArea;
        private DSkinLabel dSkinLblDPI;
        private DSkinLabel dSkinLblColorPattern;
        private DSkinLabel dSkinLblScanPattern;
        private DSkinLabel dSkinLblStorageFormat;
        private DSkinPanel dSkinPanel_fw;
        private Label lblInch2;
        private Label lblInch1;
        private DSkinLabel dSkinLabel12;
        private DSkinTextBox dSkinTextBox_y;
        private DSkinTextBox dSkinTextBox_x;
        private DSkinLabel dSkinLblCustomRange;
        private DSkinTabPage dSkinTabPage2;
        private DSkinPanel dSkinPanel3;
        private DSkinLabel dSkinLblImageAdjust;
        private DSkinToolStrip dSkinToolStrip2;
        private ToolStripButton toolStripButton_adv_lddbd;
        private ToolStripButton toolStripButton_adv_gamma;
        private ToolStripButton toolStripButton_adv_ysxz;
        private ToolStripButton toolStripButton_adv_sd;
        private DSkinPanel dSkinPanel2;
        public DSkinComboBox dSkinComboBox_xz;
        private DSkinLabel dSkinLblImgProcess;
        private DSkinLabel dSkinLblDescreen;
        public DSkinComboBox dSkinComboBox_qww;
        private DSkinLabel dSkinLblRotate;
        private DSkinFlowLayoutPanel dSkinPanel_Center_right;
        private DSkinPanel dSkinPanel6;
        private TSmartProgressBar tProgressBar1;
        private DSkinPanel dSkinPanel_Center;
        private DSkinCheckBox dSkinChk_onePdf;
        private ToolStripSeparator toolStripSeparator4;

        /// <summary>
        /// Field initializers run before this body, including tempPath, which joins the TEMP
        /// variable with the smname app setting. Path.Combine throws ArgumentNullException if
        /// either value is null, so a missing setting stops the form from being created.
        /// </summary>
        public Main()
        {

            // Both flags must be true before use: BackgroundWorker throws
            // InvalidOperationException from ReportProgress when progress reporting is off, and
            // from CancelAsync when cancellation is off.
            bkWorker.WorkerReportsProgress = true;
            bkWorker.WorkerSupportsCancellation = true;
            // DoWork runs on a thread-pool thread, so it must not touch controls. ProgressChanged
            // and RunWorkerCompleted are raised back on the UI thread when the worker is started
            // from it.
            bkWorker.DoWork += DoWork;
            bkWorker.ProgressChanged += ProgressChanged;
            bkWorker.RunWorkerCompleted += CompleteWork;

            // InitializeComponent has to come first, because the language calls that follow set
            // properties on controls and would hit null fields otherwise.
            InitializeComponent();

            SetLanguageMenuItem();
            SetLanguage();

            //如果当前系统版本低于win10，定义新的滚动事件
            if (System.Environment.OSVersion.Version.Major<10)
            {
                // The handler is added on top of whatever the designer wired. On major version 10
                // or higher the centre panel keeps only its default wheel behaviour.
                dSkinPanel_Center.MouseWheel += OnMouseWheel2;
            }

            LogHelper.Init().WriterLog("tw ini,end");
        }

        /// <summary>
        /// The language choice is read straight from the app settings each time this runs. An
        /// absent key gives null, which fails both comparisons and takes the text-and-image branch.
        /// </summary>
        private void SetLanguage()
        {
            this.Text = Global.Language.Title;
            string language = ConfigurationManager.AppSettings["Language"];
            // The match is exact and case-sensitive. Both branches set the same 16 toolbar buttons
            // and the About item, so a new button has to be added to both lists or it keeps its
            // designer style in one language group.
            if (language == "Farsi" || language == "Russian")
            {
                toolStripButton_save.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_saveas.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_sm.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_yl.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_l90.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_r90.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_del.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_cut.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_small.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_yuan.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_ShiPing.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_big.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_pre.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_next.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_Open.DisplayStyle = ToolStripItemDisplayStyle.Image;
                toolStripButton_OutputSetting.DisplayStyle = ToolStripItemDisplayStyle.Image;
                关于ToolStripMenuItem.Visible = false;
            }
            else
            {
                toolStripButton_save.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_saveas.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_sm.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_yl.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_l90.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_r90.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_del.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_cut.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_small.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_yuan.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_ShiPing.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_big.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_pre.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_next.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_Open.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                toolStripButton_OutputSetting.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                关于ToolStripMenuItem.Visible = true;
            }

            // The texts are assigned after the display style in every case, so each button carries
            // its localized text even when its style shows only the image.
            toolStripButton_save.Text = Global.Language.Save;
            toolStripButton_saveas.Text = Global.Language.SaveAs;
            toolStripButton_sm.Text = Global.Language.Scan;
            toolStripButton_yl.Text = Global.Language.Preview;
            toolStripButton_l90.Text = Global.Language.TurnLeft;
            toolStripButton_r90.Text = Global.Language.TurnRight;
            toolStripButton_del.Text = Global.Language.Delete;
            toolStripButton_cut.Text = Global.Language.Cut;
            toolStripButton_small.Text = Global.Language.ZoomOut;
            toolStripButton_yuan.Text = Global.Language.OriginalImg;
            toolStripButton_ShiPing.Text = Global.Language.SuitScreen;
            toolStripButton_big.Text = Global.Language.ZoomIn;
            toolStripButton_pre.Text = Global.Language.PageUp;
            toolStripButton_next.Text = Global.Language.PageDown;
            toolStripButton_Open.Text = Global.Language.OpenCatalog;
            toolStripButton_OutputSetting.Text = Global.Language.OutputSetting;

            文件ToolStripMenuItem.Text = Global.Language.File;
            操作ToolStripMenuItem.Text = Global.Language.Operate;
            设置ToolStripMenuItem.Text = Global.Language.Config;
            帮助ToolStripMenuItem.Text = Global.Language.Help;

            保存ToolStripMenuItem.Text = Global.Language.Save;
            另存为ToolStripMenuItem.Text = Global.Language.SaveAs;
            关闭ToolStripMenuItem.Text = Global.Language.Close;

            扫描ToolStripMenuItem.Text = Global.Language.Scan;
            预览ToolStripMenuItem.Text = Global.Language.Preview;

            导入ToolStripMenuItem.Text = Global.Language.Import;
            导出ToolStripMenuItem.Text = Global.Language.Export;
            恢复默认ToolStripMenuItem.Text = Global.Language.SetDefault;
            端口ToolStripMenuItem.Text = Global.Language.Port;
            语言ToolStripMenuItem.Text = Global.Language.Language;

            帮助ToolStripMenuItem1.Text = Global.Language.Help;
            关于ToolStripMenuItem.Text = Global.Language.About;


            // Labels on the two tab pages follow. lblInch1 and lblInch2 get the same Inch string.
            dSkinTabPage1.Text = Global.Language.BasicConfig;
            dSkinTabPage2.Text = Global.Language.AdvancedConfig;
            dSkinLblStorageFormat.Text = Global.Language.StorageFormat;
            dSkinChk_onePdf.Text = Global.Language.SaveToOnePdf;
            dSkinLblScanPattern.Text = Global.Language.ScanPattern;
            dSkinLblColorPattern.Text = Global.Language.ColorPattern;
            dSkinLblDPI.Text = Global.Language.Resolution;
            dSkinLblScanArea.Text = Global.Language.ScanArea;
            dSkinLblCustomRange.Text = Global.Language.CustomRange;
            lblInch1.Text = Global.Language.Inch;
            lblInch2.Text = Global.Language.Inch;

            dSkinLblImgProcess.Text = Global.Language.ImgProcess;
            dSkinLblDescreen.Text = Global.Language.Descreen;
            dSkinLblRotate.Text = Global.Language.Rotate;
            dSkinLblImageAdjust.Text = Global.Language.ImageAdjust;
            // These four advanced buttons get ToolTipText rather than Text, so their localized
            // names appear only on hover.
            toolStripButton_adv_lddbd.ToolTipText = Global.Language.LightenessContrastRatio;
            toolStripButton_adv_gamma.ToolTipText = Global.Language.GAMMAThresholdValue;
            toolStripButton_adv_ysxz.ToolTipText = Global.Language.ColorCorrection;
            toolStripButton_adv_sd.ToolTipText = Global.Language.Tone;
        }

        /// <summary>
        /// Scrolls the right panel by the raw wheel delta, and only while its vertical scroll bar
        /// is visible. For example, with Value 200 one notch away from the user (Delta 120) gives
        /// 80, and one notch toward the user (Delta -120) gives 320.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {

            VScrollProperties vsp = dSkinPanel_Center_right.VerticalScroll;
            if (vsp.Visible)
            {
                int iVal = dSkinPanel_Center_right.VScrollBar.Value;

                // Subtracting the delta makes a positive delta, the wheel rolled away from the
                // user, move toward the top.
                iVal -= e.Delta;
                // The result is clamped to the scroll range, so a Value of 50 with Delta 120 gives
                // -70, which becomes Minimum.
                if (iVal > vsp.Maximum) iVal = vsp.Maximum;
                else if (iVal < vsp.Minimum) iVal = vsp.Minimum;

                //控件有变动才重绘.
                if (dSkinPanel_Center_right.VScrollBar.Value != iVal)
                {
                    // Both the standard VerticalScroll and the skin's VScrollBar are set to the
                    // same value so the two stay in step.
                    dSkinPanel_Center_right.VerticalScroll.Value = iVal;
                    dSkinPanel_Center_right.VScrollBar.Value = iVal;
                    LogHelper.Init().WriterLog("VerticalScroll.Value： " + dSkinPanel_Center_right.VerticalScroll.Value + " VScrollBar:" + dSkinPanel_Center_right.VScrollBar.Value + " iVal：" + iVal);
                    dSkinPanel_Center_right.ResumeLayout();
                }
            }

        }

        /// <summary>
        /// Attached only to dSkinPanel_Center, so e.X and e.Y are relative to that panel. The test
        /// forwards to OnMouseWheel only for a pointer inside the centre panel and right of the
        /// left panel. With a left panel 250 wide, e.X 300 gives 50 &gt; 0 and scrolls, while e.X
        /// 200 falls through.
        /// </summary>
        private void OnMouseWheel2(object sender, MouseEventArgs e)
        {

            VScrollProperties vsp = dSkinPanel_Center_right.VerticalScroll;
            // pControl is computed only for the log line below and takes no part in the bounds
            // test.
            Point pControl = dSkinPanel_Center_right.PointToClient(e.Location);
            LogHelper.Init().WriterLog("y(" + pControl.X + "," + pControl.Y + "); e(" + e.X + "," + e.Y + ")");
            //修改滚动范围限制
            if (vsp.Visible && e.X >= 0 && e.Y >= 0 && (e.X - dSkinPanel_Center_Left.Width) > 0 && e.X <= dSkinPanel_Center.Width && e.Y <= dSkinPanel_Center.Height)
            {
                LogHelper.Init().WriterLog("OK");
                OnMouseWheel(sender, e);
            }
            else
            {
                // Outside the allowed area the event goes to the form's own wheel handling, and
                // the right panel does not move.
                base.OnMouseWheel(e);
            }


        }
        /// <summary>
        /// All title-bar and window setup runs inside one try block. An exception is logged by its
        /// message alone and is not rethrown, and because base.OnLoad comes after the setup, the
        /// Load event is raised only when every earlier step succeeds.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            LogHelper.Init().WriterLog("OnLoad,start");
            try
            {
                //设置标题栏
                this.CloseBox.NormalImage = Melvenor.ScanApp.Properties.Resources.CloseNormlBack;
                this.CloseBox.HoverImage = Melvenor.ScanApp.Properties.Resources.CloseMouseBack;
                this.CloseBox.PressImage = Melvenor.ScanApp.Properties.Resources.CloseDownBack;
                // All four system boxes get the same 27 x 22 size and zero gap and offset, so they
                // sit flush at the corner.
                this.CloseBox.Size = new Size(27, 22);

                this.MaxBox.NormalImage = Melvenor.ScanApp.Properties.Resources.MaxNormlBack;
                this.MaxBox.HoverImage = Melvenor.ScanApp.Properties.Resources.MaxMouseBack;
                this.MaxBox.PressImage = Melvenor.ScanApp.Properties.Resources.MaxDownBack;
                this.MaxBox.Size = new Size(27, 22);

                this.MinBox.NormalImage = Melvenor.ScanApp.Properties.Resources.MiniNormlBack;
                this.MinBox.HoverImage = Melvenor.ScanApp.Properties.Resources.MiniMouseBack;
                this.MinBox.PressImage = Melvenor.ScanApp.Properties.Resources.MiniDownBack;
                this.MinBox.Size = new Size(27, 22);

                this.NormalBox.NormalImage = Melvenor.ScanApp.Properties.Resources.RestoreNormlBack;
                this.NormalBox.HoverImage = Melvenor.ScanApp.Properties.Resources.RestoreMouseBack;
                this.NormalBox.PressImage = Melvenor.ScanApp.Properties.Resources.RestoreDownBack;
                this.NormalBox.Size = new Size(27, 22);

                this.SystemButtonsGap = 0;
                this.SystemButtonsOffset = new Point(0, 0);
                // Alpha 255 makes the background colour fully opaque.
                this.BackColor = Color.FromArgb(255, 180, 216, 250);
                // The menu strip is placed at half of the size the form has before the resize on
                // the next line. Moving this below that line would centre it on 1268 instead.
                dSkinMenuStrip1.Location = new Point(this.Size.Width / 2, 2);

                // The form is forced to the minimum size each time it loads, and the zoom is reset
                // to actual size with it.
                this.Size = new Size(MIN_WINDOWS_WIDTH, MIN_WINDOWS_HEIGHT);
                imageZoom = 1;
                dSkinMenuStrip1.TitleColor = System.Drawing.Color.White;
                // The custom progress bar starts at page 0 with a range of 0 to 100.
                this.tProgressBar1.Page = 0;
                this.tProgressBar1.Maximum = 100;
                // The help path is relative to the executable's folder. When the file is missing,
                // help is simply not wired and no error is raised.
                string helpFile = Path.Combine(System.Windows.Forms.Application.StartupPath, Melvenor.ScanApp.Data.StaticData.HelpFile);
                if (File.Exists(helpFile))
                {
                    helpProvider1.HelpNamespace = helpFile;
                    // With a HelpNamespace set and ShowHelp enabled, pressing F1 on the form opens
                    // that help file.
                    helpProvider1.SetShowHelp(this, true);
                }
                base.OnLoad(e);
            }
            catch (Exception ex)
            {
                LogHelper.Init().WriterLog(ex.Message);
            }
            LogHelper.Init().WriterLog("OnLoad,end");
        }

        #region 消息相关

        /// <summary>
        /// The structure is passed by reference, so the receiving window gets a pointer to it.
        /// SendMessage blocks until that window has processed the message.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref My_lParam lParam);

        /// <summary>
        /// Two PostMessage overloads bind the same user32 export. A call with int arguments picks
        /// the public void one and discards the result, while IntPtr arguments pick this one, whose
        /// nonzero return means the message was queued.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern IntPtr PostMessage(
        IntPtr hWnd,		// handle to window
        int msg,			// message
        IntPtr wp,		// first message parameter
        IntPtr lp		// second message parameter
        );
        /// <summary>
        /// 通用的消息发送函数
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        /// <summary>
        /// FindWindow returns IntPtr.Zero when no window matches. A null class or title matches any
        /// value in that position.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// GetKeyState returns a negative short while the key is held down, because the high bit is
        /// set, which is how a Ctrl check with VK_CONTROL is read.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern short GetKeyState(int vk);

        //加载图片需要调用的函数
        [DllImport("gdi32.dll")]
        internal static extern int SetDIBitsToDevice(IntPtr hdc, int xdst, int ydst, int width, int height,
        int xsrc, int ysrc, int start, int lines, IntPtr bitsptr, IntPtr bmiptr, int color);
        /// <summary>
        /// A global memory handle has to be locked to get the pointer that SetDIBitsToDevice reads,
        /// unlocked when done, and freed exactly once afterward.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern IntPtr GlobalLock(IntPtr handle);
        [DllImport("kernel32.dll")]
        internal static extern int GlobalUnlock(IntPtr handle);
        [DllImport("kernel32.dll")]
        internal static extern IntPtr GlobalFree(IntPtr handle);
        /// <summary>
        /// OutputDebugString sends text to an attached debugger or a debug-output viewer and has no
        /// visible effect otherwise.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string outstr);

        #endregion
        /// <summary>
        /// Clears the image info and zoom labels, sets IsSP to true and disables the image actions
        /// on the toolbar and in the menus. The scan, preview, open-folder and output-setting
        /// buttons are left as they are, and nothing here enables anything again, so each control
        /// has to be re-enabled elsewhere once an image is available.
        /// </summary>
        public void SetFalseBtn()
        {
            toolStripLabel_imageInfo.Text = "";
            toolStripLabel_imageZoom.Text = "";
            IsSP = true;
            this.toolStripButton_big.Enabled = false;
            toolStripButton_small.Enabled = false;
            toolStripButton_cut.Enabled = false;
            toolStripButton_del.Enabled = false;
            toolStripButton_r90.Enabled = false;
            toolStripButton_l90.Enabled = false;
            toolStripButton_next.Enabled = false;
            toolStripButton_pre.Enabled = false;
            toolStripButton_ShiPing.Enabled = false;
            toolStripButton_save.Enabled = false;
            toolStripButton_saveas.Enabled = false;
            toolStripButton_yuan.Enabled = false;
            保存ToolStripMenuItem.Enabled = false;
            另存为ToolStripMenuItem.Enabled = false;
            放大ToolStripMenuItem.Enabled = false;
            缩小ToolStripMenuItem.Enabled = false;
            剪切ToolStripMenuItem.Enabled = false;
            删除ToolStripMenuItem.Enabled = false;
            反向旋转90ToolStripMenuItem.Enabled = false;
            正向旋转90ToolStripMenuItem.Enabled = false;
            上一页ToolStripMenuItem.Enabled = false;
            下一页ToolStripMenuItem.Enabled = false;

            // The last three items are disabled along with their toolbar counterparts so that no
            // save or image command is left active in any menu.
            保存ToolStripMenuItem1.Enabled = false;
            另存为ToolStripMenuItem1.Enabled = false;
            toolStripMenuItem1.Enabled = false;
        } 



    }
}
