using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls;
using DSkin.Forms;

namespace Melvenor.ScanApp
{
    public partial class Main : DSkinForm
    {
        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.dSkinPanel_top = new DSkinPanel();
            this.dSkinMenuStrip1 = new DSkinMenuStrip();
            this.文件ToolStripMenuItem = new ToolStripMenuItem();
            this.保存ToolStripMenuItem = new ToolStripMenuItem();
            this.另存为ToolStripMenuItem = new ToolStripMenuItem();
            this.关闭ToolStripMenuItem = new ToolStripMenuItem();
            this.操作ToolStripMenuItem = new ToolStripMenuItem();
            this.扫描ToolStripMenuItem = new ToolStripMenuItem();
            this.预览ToolStripMenuItem = new ToolStripMenuItem();
            this.设置ToolStripMenuItem = new ToolStripMenuItem();
            this.导入ToolStripMenuItem = new ToolStripMenuItem();
            this.导出ToolStripMenuItem = new ToolStripMenuItem();
            this.恢复默认ToolStripMenuItem = new ToolStripMenuItem();
            this.端口ToolStripMenuItem = new ToolStripMenuItem();
            this.语言ToolStripMenuItem = new ToolStripMenuItem();
            this.帮助ToolStripMenuItem = new ToolStripMenuItem();
            this.帮助ToolStripMenuItem1 = new ToolStripMenuItem();
            this.问题反馈建议ToolStripMenuItem = new ToolStripMenuItem();
            this.关于ToolStripMenuItem = new ToolStripMenuItem();
            this.dSkinPanel_top_left = new DSkinPanel();
            this.dSkinToolStrip_top_left = new DSkinToolStrip();
            this.toolStripButton_save = new ToolStripButton();
            this.toolStripButton_saveas = new ToolStripButton();
            this.toolStripButton_sm = new ToolStripButton();
            this.toolStripButton_yl = new ToolStripButton();
            this.toolStripButton_l90 = new ToolStripButton();
            this.toolStripButton_r90 = new ToolStripButton();
            this.toolStripButton_del = new ToolStripButton();
            this.toolStripButton_cut = new ToolStripButton();
            this.toolStripButton_small = new ToolStripButton();
            this.toolStripButton_yuan = new ToolStripButton();
            this.toolStripButton_ShiPing = new ToolStripButton();
            this.toolStripButton_big = new ToolStripButton();
            this.toolStripButton_pre = new ToolStripButton();
            this.toolStripButton_next = new ToolStripButton();
            this.dSkinPanel_top_right = new DSkinPanel();
            this.dSkinToolStrip_top_right = new DSkinToolStrip();
            this.toolStripButton_OutputSetting = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripButton_Open = new ToolStripButton();
            this.dSkinPanel_Botm = new DSkinPanel();
            this.dSkinPanel7 = new DSkinPanel();
            this.dSkinToolStrip5 = new DSkinToolStrip();
            this.toolStripLabel_workState = new ToolStripLabel();
            this.dSkinPanel1 = new DSkinPanel();
            this.dSkinToolStrip3 = new DSkinToolStrip();
            this.toolStripLabel_imageInfo = new ToolStripLabel();
            this.dSkinToolStrip6 = new DSkinToolStrip();
            this.toolStripLabel_imageZoom = new ToolStripLabel();
            this.dSkinPanel6 = new DSkinPanel();
            this.tProgressBar1 = new TSmartProgressBar();
            this.dSkinPanel_Center = new DSkinPanel();
            this.dSkinPanel_Center_Left = new DSkinPanel();
            this.dSkinTabControl1 = new DSkinTabControl();
            this.dSkinTabPage1 = new DSkinTabPage();
            this.dSkinPanel5 = new DSkinPanel();
            this.dSkinFlowLayoutPanel1 = new DSkinFlowLayoutPanel();
            this.dSkinLblStorageFormat = new DSkinLabel();
            this.dSkinComboBox_gs = new DSkinComboBox();
            this.dSkinChk_onePdf = new DSkinCheckBox();
            this.dSkinLblScanPattern = new DSkinLabel();
            this.dSkinComboBox_smms = new DSkinComboBox();
            this.dSkinLblColorPattern = new DSkinLabel();
            this.dSkinComboBox_scms = new DSkinComboBox();
            this.dSkinLblDPI = new DSkinLabel();
            this.dSkinComboBox_fblv = new DSkinComboBox();
            this.dSkinLblScanArea = new DSkinLabel();
            this.dSkinComboBox_smqy = new DSkinComboBox();
            this.dSkinPanel_fw = new DSkinPanel();
            this.dSkinLblCustomRange = new DSkinLabel();
            this.dSkinTextBox_x = new DSkinTextBox();
            this.lblInch1 = new Label();
            this.dSkinLabel12 = new DSkinLabel();
            this.dSkinTextBox_y = new DSkinTextBox();
            this.lblInch2 = new Label();
            this.dSkinTabPage2 = new DSkinTabPage();
            this.dSkinPanel2 = new DSkinPanel();
            this.dSkinLblImgProcess = new DSkinLabel();
            this.dSkinLblDescreen = new DSkinLabel();
            this.dSkinComboBox_qww = new DSkinComboBox();
            this.dSkinLblRotate = new DSkinLabel();
            this.dSkinComboBox_xz = new DSkinComboBox();
            this.dSkinPanel3 = new DSkinPanel();
            this.dSkinLblImageAdjust = new DSkinLabel();
            this.dSkinToolStrip2 = new DSkinToolStrip();
            this.toolStripButton_adv_lddbd = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButton_adv_gamma = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripButton_adv_ysxz = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripButton_adv_sd = new ToolStripButton();
            this.dSkinPanel_Center_right = new DSkinFlowLayoutPanel();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.保存ToolStripMenuItem1 = new ToolStripMenuItem();
            this.另存为ToolStripMenuItem1 = new ToolStripMenuItem();
            this.扫描ToolStripMenuItem1 = new ToolStripMenuItem();
            this.预览ToolStripMenuItem1 = new ToolStripMenuItem();
            this.反向旋转90ToolStripMenuItem = new ToolStripMenuItem();
            this.正向旋转90ToolStripMenuItem = new ToolStripMenuItem();
            this.删除ToolStripMenuItem = new ToolStripMenuItem();
            this.剪切ToolStripMenuItem = new ToolStripMenuItem();
            this.缩小ToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.放大ToolStripMenuItem = new ToolStripMenuItem();
            this.上一页ToolStripMenuItem = new ToolStripMenuItem();
            this.下一页ToolStripMenuItem = new ToolStripMenuItem();
            this.helpProvider1 = new HelpProvider();
            this.SuspendLayout();
            //
            // dSkinPanel_top：菜单与工具条
            //
            this.dSkinPanel_top.BackColor = Color.Transparent;
            this.dSkinPanel_top.Controls.Add(this.dSkinMenuStrip1);
            this.dSkinPanel_top.Controls.Add(this.dSkinPanel_top_left);
            this.dSkinPanel_top.Controls.Add(this.dSkinPanel_top_right);
            this.dSkinPanel_top.Dock = DockStyle.Top;
            this.dSkinPanel_top.Name = "dSkinPanel_top";
            this.dSkinPanel_top.Size = new Size(1268, 76);
            //
            // dSkinMenuStrip1
            //
            this.dSkinMenuStrip1.BackColor = Color.Transparent;
            this.dSkinMenuStrip1.Dock = DockStyle.None;
            this.dSkinMenuStrip1.Items.AddRange(new ToolStripItem[] { this.文件ToolStripMenuItem, this.操作ToolStripMenuItem, this.设置ToolStripMenuItem, this.帮助ToolStripMenuItem });
            this.dSkinMenuStrip1.Location = new Point(634, 2);
            this.dSkinMenuStrip1.Name = "dSkinMenuStrip1";
            this.dSkinMenuStrip1.ItemClicked += new ToolStripItemClickedEventHandler(this.dSkinMenuStrip1_ItemClicked);
            this.文件ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.保存ToolStripMenuItem, this.另存为ToolStripMenuItem, this.关闭ToolStripMenuItem });
            this.文件ToolStripMenuItem.Name = "文件ToolStripMenuItem";
            this.保存ToolStripMenuItem.Name = "保存ToolStripMenuItem";
            this.保存ToolStripMenuItem.Click += new System.EventHandler(this.保存ToolStripMenuItem_Click);
            this.另存为ToolStripMenuItem.Name = "另存为ToolStripMenuItem";
            this.另存为ToolStripMenuItem.Click += new System.EventHandler(this.另存为ToolStripMenuItem_Click);
            this.关闭ToolStripMenuItem.Name = "关闭ToolStripMenuItem";
            this.关闭ToolStripMenuItem.Click += new System.EventHandler(this.关闭ToolStripMenuItem_Click);
            this.操作ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.扫描ToolStripMenuItem, this.预览ToolStripMenuItem });
            this.操作ToolStripMenuItem.Name = "操作ToolStripMenuItem";
            this.扫描ToolStripMenuItem.Name = "扫描ToolStripMenuItem";
            this.扫描ToolStripMenuItem.Click += new System.EventHandler(this.扫描ToolStripMenuItem_Click);
            this.预览ToolStripMenuItem.Name = "预览ToolStripMenuItem";
            this.预览ToolStripMenuItem.Click += new System.EventHandler(this.预览ToolStripMenuItem_Click);
            this.设置ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.导入ToolStripMenuItem, this.导出ToolStripMenuItem, this.恢复默认ToolStripMenuItem, this.端口ToolStripMenuItem, this.语言ToolStripMenuItem });
            this.设置ToolStripMenuItem.Name = "设置ToolStripMenuItem";
            this.导入ToolStripMenuItem.Name = "导入ToolStripMenuItem";
            this.导入ToolStripMenuItem.Click += new System.EventHandler(this.导入ToolStripMenuItem_Click);
            this.导出ToolStripMenuItem.Name = "导出ToolStripMenuItem";
            this.导出ToolStripMenuItem.Click += new System.EventHandler(this.导出ToolStripMenuItem_Click);
            this.恢复默认ToolStripMenuItem.Name = "恢复默认ToolStripMenuItem";
            this.恢复默认ToolStripMenuItem.Click += new System.EventHandler(this.恢复默认ToolStripMenuItem_Click);
            this.端口ToolStripMenuItem.Name = "端口ToolStripMenuItem";
            this.端口ToolStripMenuItem.Click += new System.EventHandler(this.端口ToolStripMenuItem_Click);
            this.语言ToolStripMenuItem.Name = "语言ToolStripMenuItem";
            this.语言ToolStripMenuItem.Visible = false;
            this.帮助ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.帮助ToolStripMenuItem1, this.问题反馈建议ToolStripMenuItem, this.关于ToolStripMenuItem });
            this.帮助ToolStripMenuItem.Name = "帮助ToolStripMenuItem";
            this.帮助ToolStripMenuItem1.Name = "帮助ToolStripMenuItem1";
            this.帮助ToolStripMenuItem1.Click += new System.EventHandler(this.帮助ToolStripMenuItem1_Click);
            this.问题反馈建议ToolStripMenuItem.Name = "问题反馈建议ToolStripMenuItem";
            this.问题反馈建议ToolStripMenuItem.Visible = false;
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            this.关于ToolStripMenuItem.Click += new System.EventHandler(this.关于ToolStripMenuItem_Click);
            //
            // dSkinPanel_top_left：编辑工具条（只放 ToolStripButton）
            //
            this.dSkinPanel_top_left.Controls.Add(this.dSkinToolStrip_top_left);
            this.dSkinPanel_top_left.Location = new Point(0, 28);
            this.dSkinPanel_top_left.Name = "dSkinPanel_top_left";
            this.dSkinPanel_top_left.Size = new Size(975, 46);
            this.dSkinToolStrip_top_left.BackColor = Color.Transparent;
            this.dSkinToolStrip_top_left.Dock = DockStyle.Fill;
            this.dSkinToolStrip_top_left.GripStyle = ToolStripGripStyle.Hidden;
            this.dSkinToolStrip_top_left.Items.AddRange(new ToolStripItem[] {
                this.toolStripButton_save, this.toolStripButton_saveas, this.toolStripButton_sm, this.toolStripButton_yl,
                this.toolStripButton_l90, this.toolStripButton_r90, this.toolStripButton_del, this.toolStripButton_cut,
                this.toolStripButton_small, this.toolStripButton_yuan, this.toolStripButton_ShiPing, this.toolStripButton_big,
                this.toolStripButton_pre, this.toolStripButton_next });
            this.dSkinToolStrip_top_left.Name = "dSkinToolStrip_top_left";
            this.toolStripButton_save.Name = "toolStripButton_save";
            this.toolStripButton_save.Click += new System.EventHandler(this.toolStripButton_save_Click);
            this.toolStripButton_saveas.Name = "toolStripButton_saveas";
            this.toolStripButton_saveas.Click += new System.EventHandler(this.toolStripButton_saveas_Click);
            this.toolStripButton_sm.Name = "toolStripButton_sm";
            this.toolStripButton_sm.Click += new System.EventHandler(this.toolStripButton_scan_Click);
            this.toolStripButton_yl.Name = "toolStripButton_yl";
            this.toolStripButton_yl.Click += new System.EventHandler(this.toolStripButton_preview_Click);
            this.toolStripButton_l90.Name = "toolStripButton_l90";
            this.toolStripButton_l90.Click += new System.EventHandler(this.toolStripButton_l90_Click);
            this.toolStripButton_r90.Name = "toolStripButton_r90";
            this.toolStripButton_r90.Click += new System.EventHandler(this.toolStripButton_r90_Click);
            this.toolStripButton_del.Name = "toolStripButton_del";
            this.toolStripButton_del.Click += new System.EventHandler(this.toolStripButton_del_Click);
            this.toolStripButton_cut.Name = "toolStripButton_cut";
            this.toolStripButton_cut.Click += new System.EventHandler(this.toolStripButton_cut_Click);
            this.toolStripButton_small.Name = "toolStripButton_small";
            this.toolStripButton_small.Click += new System.EventHandler(this.toolStripButton_small_Click);
            this.toolStripButton_yuan.Name = "toolStripButton_yuan";
            this.toolStripButton_yuan.Click += new System.EventHandler(this.toolStripButton_yuan_Click);
            this.toolStripButton_ShiPing.Name = "toolStripButton_ShiPing";
            this.toolStripButton_ShiPing.Click += new System.EventHandler(this.toolStripButton_ShiPing_Click);
            this.toolStripButton_big.Name = "toolStripButton_big";
            this.toolStripButton_big.Click += new System.EventHandler(this.toolStripButton_big_Click);
            this.toolStripButton_pre.Name = "toolStripButton_pre";
            this.toolStripButton_pre.Click += new System.EventHandler(this.toolStripButton_pre_Click);
            this.toolStripButton_next.Name = "toolStripButton_next";
            this.toolStripButton_next.Click += new System.EventHandler(this.toolStripButton_next_Click);
            //
            // dSkinPanel_top_right：输出设置与打开目录
            //
            this.dSkinPanel_top_right.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.dSkinPanel_top_right.Controls.Add(this.dSkinToolStrip_top_right);
            this.dSkinPanel_top_right.Location = new Point(980, 28);
            this.dSkinPanel_top_right.Name = "dSkinPanel_top_right";
            this.dSkinPanel_top_right.Size = new Size(284, 46);
            this.dSkinToolStrip_top_right.BackColor = Color.Transparent;
            this.dSkinToolStrip_top_right.Dock = DockStyle.Fill;
            this.dSkinToolStrip_top_right.GripStyle = ToolStripGripStyle.Hidden;
            this.dSkinToolStrip_top_right.Items.AddRange(new ToolStripItem[] { this.toolStripButton_OutputSetting, this.toolStripSeparator1, this.toolStripButton_Open });
            this.dSkinToolStrip_top_right.Name = "dSkinToolStrip_top_right";
            this.toolStripButton_OutputSetting.Name = "toolStripButton_OutputSetting";
            this.toolStripButton_OutputSetting.Click += new System.EventHandler(this.toolStripButton_OutputSetting_Click);
            this.toolStripButton_Open.Name = "toolStripButton_Open";
            this.toolStripButton_Open.Click += new System.EventHandler(this.toolStripButton_Open_Click);
            //
            // dSkinPanel_Botm：状态条（dSkinPanel6 与进度条由代码加入）
            //
            this.dSkinPanel_Botm.Controls.Add(this.dSkinPanel7);
            this.dSkinPanel_Botm.Controls.Add(this.dSkinPanel1);
            this.dSkinPanel_Botm.Dock = DockStyle.Bottom;
            this.dSkinPanel_Botm.Name = "dSkinPanel_Botm";
            this.dSkinPanel_Botm.Size = new Size(1268, 28);
            this.dSkinPanel7.Controls.Add(this.dSkinToolStrip5);
            this.dSkinPanel7.Dock = DockStyle.Left;
            this.dSkinPanel7.Name = "dSkinPanel7";
            this.dSkinPanel7.Size = new Size(300, 28);
            this.dSkinToolStrip5.BackColor = Color.Transparent;
            this.dSkinToolStrip5.Dock = DockStyle.Fill;
            this.dSkinToolStrip5.GripStyle = ToolStripGripStyle.Hidden;
            this.dSkinToolStrip5.Items.Add(this.toolStripLabel_workState);
            this.dSkinToolStrip5.Name = "dSkinToolStrip5";
            this.toolStripLabel_workState.Name = "toolStripLabel_workState";
            this.dSkinPanel1.Controls.Add(this.dSkinToolStrip3);
            this.dSkinPanel1.Controls.Add(this.dSkinToolStrip6);
            this.dSkinPanel1.Dock = DockStyle.Right;
            this.dSkinPanel1.Name = "dSkinPanel1";
            this.dSkinPanel1.Size = new Size(360, 28);
            this.dSkinToolStrip3.BackColor = Color.Transparent;
            this.dSkinToolStrip3.Dock = DockStyle.Fill;
            this.dSkinToolStrip3.GripStyle = ToolStripGripStyle.Hidden;
            this.dSkinToolStrip3.Items.Add(this.toolStripLabel_imageInfo);
            this.dSkinToolStrip3.Name = "dSkinToolStrip3";
            this.toolStripLabel_imageInfo.Name = "toolStripLabel_imageInfo";
            this.dSkinToolStrip6.BackColor = Color.Transparent;
            this.dSkinToolStrip6.Dock = DockStyle.Right;
            this.dSkinToolStrip6.GripStyle = ToolStripGripStyle.Hidden;
            this.dSkinToolStrip6.Items.Add(this.toolStripLabel_imageZoom);
            this.dSkinToolStrip6.Name = "dSkinToolStrip6";
            this.dSkinToolStrip6.AutoSize = false;
            this.dSkinToolStrip6.Size = new Size(80, 28);
            this.toolStripLabel_imageZoom.Name = "toolStripLabel_imageZoom";
            this.dSkinPanel6.Anchor = AnchorStyles.Bottom;
            this.dSkinPanel6.Location = new Point(434, 2);
            this.dSkinPanel6.Name = "dSkinPanel6";
            this.dSkinPanel6.Size = new Size(400, 24);
            this.dSkinPanel6.Visible = false;
            this.tProgressBar1.Name = "tProgressBar1";
            this.tProgressBar1.Size = new Size(398, 24);
            //
            // dSkinPanel_Center：左侧设置页与右侧图片区
            //
            this.dSkinPanel_Center.Controls.Add(this.dSkinPanel_Center_right);
            this.dSkinPanel_Center.Controls.Add(this.dSkinPanel_Center_Left);
            this.dSkinPanel_Center.Controls.Add(this.pictureBox3);
            this.dSkinPanel_Center.Dock = DockStyle.Fill;
            this.dSkinPanel_Center.Name = "dSkinPanel_Center";
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Visible = false;
            this.dSkinPanel_Center_Left.Controls.Add(this.dSkinTabControl1);
            this.dSkinPanel_Center_Left.Dock = DockStyle.Left;
            this.dSkinPanel_Center_Left.Name = "dSkinPanel_Center_Left";
            this.dSkinPanel_Center_Left.Size = new Size(250, 569);
            this.dSkinTabControl1.Controls.Add(this.dSkinTabPage1);
            this.dSkinTabControl1.Controls.Add(this.dSkinTabPage2);
            this.dSkinTabControl1.Dock = DockStyle.Fill;
            this.dSkinTabControl1.Name = "dSkinTabControl1";
            //
            // dSkinTabPage1：基本设置
            //
            this.dSkinTabPage1.Controls.Add(this.dSkinPanel5);
            this.dSkinTabPage1.Name = "dSkinTabPage1";
            this.dSkinPanel5.Controls.Add(this.dSkinFlowLayoutPanel1);
            this.dSkinPanel5.Dock = DockStyle.Fill;
            this.dSkinPanel5.Name = "dSkinPanel5";
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinLblStorageFormat);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinComboBox_gs);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinChk_onePdf);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinLblScanPattern);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinComboBox_smms);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinLblColorPattern);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinComboBox_scms);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinLblDPI);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinComboBox_fblv);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinLblScanArea);
            this.dSkinFlowLayoutPanel1.Controls.Add(this.dSkinComboBox_smqy);
            this.dSkinFlowLayoutPanel1.Dock = DockStyle.Fill;
            this.dSkinFlowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            this.dSkinFlowLayoutPanel1.WrapContents = false;
            this.dSkinFlowLayoutPanel1.Padding = new Padding(8);
            this.dSkinFlowLayoutPanel1.Name = "dSkinFlowLayoutPanel1";
            this.dSkinLblStorageFormat.AutoSize = true;
            this.dSkinLblStorageFormat.Name = "dSkinLblStorageFormat";
            this.dSkinComboBox_gs.Name = "dSkinComboBox_gs";
            this.dSkinComboBox_gs.Size = new Size(200, 24);
            this.dSkinComboBox_gs.SelectedIndexChanged += new System.EventHandler(this.dSkinComboBox_gs_SelectedIndexChanged);
            this.dSkinChk_onePdf.AutoSize = true;
            this.dSkinChk_onePdf.Enabled = false;
            this.dSkinChk_onePdf.Name = "dSkinChk_onePdf";
            this.dSkinLblScanPattern.AutoSize = true;
            this.dSkinLblScanPattern.Name = "dSkinLblScanPattern";
            this.dSkinComboBox_smms.Name = "dSkinComboBox_smms";
            this.dSkinComboBox_smms.Size = new Size(200, 24);
            this.dSkinLblColorPattern.AutoSize = true;
            this.dSkinLblColorPattern.Name = "dSkinLblColorPattern";
            this.dSkinComboBox_scms.Name = "dSkinComboBox_scms";
            this.dSkinComboBox_scms.Size = new Size(200, 24);
            this.dSkinComboBox_scms.SelectedIndexChanged += new System.EventHandler(this.dSkinComboBox_scms_SelectedIndexChanged);
            this.dSkinLblDPI.AutoSize = true;
            this.dSkinLblDPI.Name = "dSkinLblDPI";
            this.dSkinComboBox_fblv.Name = "dSkinComboBox_fblv";
            this.dSkinComboBox_fblv.Size = new Size(200, 24);
            this.dSkinLblScanArea.AutoSize = true;
            this.dSkinLblScanArea.Name = "dSkinLblScanArea";
            this.dSkinComboBox_smqy.Name = "dSkinComboBox_smqy";
            this.dSkinComboBox_smqy.Size = new Size(200, 24);
            this.dSkinComboBox_smqy.SelectedIndexChanged += new System.EventHandler(this.dSkinComboBox_smqy_SelectedIndexChanged);
            //
            // dSkinPanel_fw：自定义幅面（英寸），选择"自定义"时由代码加入
            //
            this.dSkinPanel_fw.Controls.Add(this.dSkinLblCustomRange);
            this.dSkinPanel_fw.Controls.Add(this.dSkinTextBox_x);
            this.dSkinPanel_fw.Controls.Add(this.lblInch1);
            this.dSkinPanel_fw.Controls.Add(this.dSkinLabel12);
            this.dSkinPanel_fw.Controls.Add(this.dSkinTextBox_y);
            this.dSkinPanel_fw.Controls.Add(this.lblInch2);
            this.dSkinPanel_fw.Name = "dSkinPanel_fw";
            this.dSkinPanel_fw.Size = new Size(220, 56);
            this.dSkinPanel_fw.Visible = false;
            this.dSkinLblCustomRange.AutoSize = true;
            this.dSkinLblCustomRange.Location = new Point(0, 2);
            this.dSkinLblCustomRange.Name = "dSkinLblCustomRange";
            this.dSkinTextBox_x.Location = new Point(0, 26);
            this.dSkinTextBox_x.Name = "dSkinTextBox_x";
            this.dSkinTextBox_x.Size = new Size(50, 22);
            this.dSkinTextBox_x.KeyPress += new KeyPressEventHandler(this.dSkinTextBox_x_KeyPress);
            this.lblInch1.AutoSize = true;
            this.lblInch1.Location = new Point(52, 29);
            this.lblInch1.Name = "lblInch1";
            this.dSkinLabel12.AutoSize = true;
            this.dSkinLabel12.Location = new Point(100, 29);
            this.dSkinLabel12.Name = "dSkinLabel12";
            this.dSkinLabel12.Text = "×";
            this.dSkinTextBox_y.Location = new Point(118, 26);
            this.dSkinTextBox_y.Name = "dSkinTextBox_y";
            this.dSkinTextBox_y.Size = new Size(50, 22);
            this.dSkinTextBox_y.KeyPress += new KeyPressEventHandler(this.dSkinTextBox_y_KeyPress);
            this.lblInch2.AutoSize = true;
            this.lblInch2.Location = new Point(170, 29);
            this.lblInch2.Name = "lblInch2";
            //
            // dSkinTabPage2：高级设置
            //
            this.dSkinTabPage2.Controls.Add(this.dSkinPanel3);
            this.dSkinTabPage2.Controls.Add(this.dSkinPanel2);
            this.dSkinTabPage2.Name = "dSkinTabPage2";
            this.dSkinPanel2.Controls.Add(this.dSkinLblImgProcess);
            this.dSkinPanel2.Controls.Add(this.dSkinLblDescreen);
            this.dSkinPanel2.Controls.Add(this.dSkinComboBox_qww);
            this.dSkinPanel2.Controls.Add(this.dSkinLblRotate);
            this.dSkinPanel2.Controls.Add(this.dSkinComboBox_xz);
            this.dSkinPanel2.Dock = DockStyle.Top;
            this.dSkinPanel2.Name = "dSkinPanel2";
            this.dSkinPanel2.Size = new Size(242, 150);
            this.dSkinLblImgProcess.AutoSize = true;
            this.dSkinLblImgProcess.Location = new Point(8, 8);
            this.dSkinLblImgProcess.Name = "dSkinLblImgProcess";
            this.dSkinLblDescreen.AutoSize = true;
            this.dSkinLblDescreen.Location = new Point(8, 34);
            this.dSkinLblDescreen.Name = "dSkinLblDescreen";
            this.dSkinComboBox_qww.Location = new Point(8, 54);
            this.dSkinComboBox_qww.Name = "dSkinComboBox_qww";
            this.dSkinComboBox_qww.Size = new Size(200, 24);
            this.dSkinLblRotate.AutoSize = true;
            this.dSkinLblRotate.Location = new Point(8, 88);
            this.dSkinLblRotate.Name = "dSkinLblRotate";
            this.dSkinComboBox_xz.Location = new Point(8, 108);
            this.dSkinComboBox_xz.Name = "dSkinComboBox_xz";
            this.dSkinComboBox_xz.Size = new Size(200, 24);
            this.dSkinPanel3.Controls.Add(this.dSkinToolStrip2);
            this.dSkinPanel3.Controls.Add(this.dSkinLblImageAdjust);
            this.dSkinPanel3.Dock = DockStyle.Fill;
            this.dSkinPanel3.Name = "dSkinPanel3";
            this.dSkinLblImageAdjust.AutoSize = true;
            this.dSkinLblImageAdjust.Location = new Point(8, 8);
            this.dSkinLblImageAdjust.Name = "dSkinLblImageAdjust";
            this.dSkinToolStrip2.BackColor = Color.Transparent;
            this.dSkinToolStrip2.Dock = DockStyle.None;
            this.dSkinToolStrip2.GripStyle = ToolStripGripStyle.Hidden;
            this.dSkinToolStrip2.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.dSkinToolStrip2.Items.AddRange(new ToolStripItem[] { this.toolStripButton_adv_lddbd, this.toolStripSeparator2, this.toolStripButton_adv_gamma, this.toolStripSeparator3, this.toolStripButton_adv_ysxz, this.toolStripSeparator4, this.toolStripButton_adv_sd });
            this.dSkinToolStrip2.Location = new Point(8, 32);
            this.dSkinToolStrip2.Name = "dSkinToolStrip2";
            this.toolStripButton_adv_lddbd.Name = "toolStripButton_adv_lddbd";
            this.toolStripButton_adv_lddbd.Text = "Lighteness / Contrast";
            this.toolStripButton_adv_lddbd.Click += new System.EventHandler(this.toolStripButton_adv_lddbd_Click);
            this.toolStripButton_adv_gamma.Name = "toolStripButton_adv_gamma";
            this.toolStripButton_adv_gamma.Text = "GAMMA / Threshold";
            this.toolStripButton_adv_gamma.Click += new System.EventHandler(this.toolStripButton_adv_gamma_Click);
            this.toolStripButton_adv_ysxz.Name = "toolStripButton_adv_ysxz";
            this.toolStripButton_adv_ysxz.Text = "Color correction";
            this.toolStripButton_adv_ysxz.Click += new System.EventHandler(this.toolStripButton_adv_ysxz_Click);
            this.toolStripButton_adv_sd.Name = "toolStripButton_adv_sd";
            this.toolStripButton_adv_sd.Text = "Tone";
            this.toolStripButton_adv_sd.Click += new System.EventHandler(this.toolStripButton_adv_sd_Click);
            //
            // dSkinPanel_Center_right：图片显示区
            //
            this.dSkinPanel_Center_right.AutoScroll = true;
            this.dSkinPanel_Center_right.BackColor = Color.FromArgb(255, 235, 240, 245);
            this.dSkinPanel_Center_right.ContextMenuStrip = this.contextMenuStrip1;
            this.dSkinPanel_Center_right.Controls.Add(this.pictureBox1);
            this.dSkinPanel_Center_right.Dock = DockStyle.Fill;
            this.dSkinPanel_Center_right.Name = "dSkinPanel_Center_right";
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0, 0);
            //
            // contextMenuStrip1：图片区右键菜单
            //
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.保存ToolStripMenuItem1, this.另存为ToolStripMenuItem1, this.扫描ToolStripMenuItem1, this.预览ToolStripMenuItem1,
                this.反向旋转90ToolStripMenuItem, this.正向旋转90ToolStripMenuItem, this.删除ToolStripMenuItem, this.剪切ToolStripMenuItem,
                this.缩小ToolStripMenuItem, this.toolStripMenuItem1, this.放大ToolStripMenuItem, this.上一页ToolStripMenuItem, this.下一页ToolStripMenuItem });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.保存ToolStripMenuItem1.Name = "保存ToolStripMenuItem1";
            this.保存ToolStripMenuItem1.Text = "保存";
            this.保存ToolStripMenuItem1.Click += new System.EventHandler(this.保存ToolStripMenuItem1_Click);
            this.另存为ToolStripMenuItem1.Name = "另存为ToolStripMenuItem1";
            this.另存为ToolStripMenuItem1.Text = "另存为";
            this.另存为ToolStripMenuItem1.Click += new System.EventHandler(this.另存为ToolStripMenuItem1_Click);
            this.扫描ToolStripMenuItem1.Name = "扫描ToolStripMenuItem1";
            this.扫描ToolStripMenuItem1.Text = "扫描";
            this.扫描ToolStripMenuItem1.Click += new System.EventHandler(this.扫描ToolStripMenuItem1_Click);
            this.预览ToolStripMenuItem1.Name = "预览ToolStripMenuItem1";
            this.预览ToolStripMenuItem1.Text = "预览";
            this.预览ToolStripMenuItem1.Click += new System.EventHandler(this.预览ToolStripMenuItem1_Click);
            this.反向旋转90ToolStripMenuItem.Name = "反向旋转90ToolStripMenuItem";
            this.反向旋转90ToolStripMenuItem.Text = "反向旋转90°";
            this.反向旋转90ToolStripMenuItem.Click += new System.EventHandler(this.反向旋转90ToolStripMenuItem_Click);
            this.正向旋转90ToolStripMenuItem.Name = "正向旋转90ToolStripMenuItem";
            this.正向旋转90ToolStripMenuItem.Text = "正向旋转90°";
            this.正向旋转90ToolStripMenuItem.Click += new System.EventHandler(this.正向旋转90ToolStripMenuItem_Click);
            this.删除ToolStripMenuItem.Name = "删除ToolStripMenuItem";
            this.删除ToolStripMenuItem.Text = "删除";
            this.删除ToolStripMenuItem.Click += new System.EventHandler(this.删除ToolStripMenuItem_Click);
            this.剪切ToolStripMenuItem.Name = "剪切ToolStripMenuItem";
            this.剪切ToolStripMenuItem.Text = "剪切";
            this.剪切ToolStripMenuItem.Click += new System.EventHandler(this.剪切ToolStripMenuItem_Click);
            this.缩小ToolStripMenuItem.Name = "缩小ToolStripMenuItem";
            this.缩小ToolStripMenuItem.Text = "缩小";
            this.缩小ToolStripMenuItem.Click += new System.EventHandler(this.缩小ToolStripMenuItem_Click);
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Text = "原图";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            this.放大ToolStripMenuItem.Name = "放大ToolStripMenuItem";
            this.放大ToolStripMenuItem.Text = "放大";
            this.放大ToolStripMenuItem.Click += new System.EventHandler(this.放大ToolStripMenuItem_Click);
            this.上一页ToolStripMenuItem.Name = "上一页ToolStripMenuItem";
            this.上一页ToolStripMenuItem.Text = "上一页";
            this.上一页ToolStripMenuItem.Click += new System.EventHandler(this.上一页ToolStripMenuItem_Click);
            this.下一页ToolStripMenuItem.Name = "下一页ToolStripMenuItem";
            this.下一页ToolStripMenuItem.Text = "下一页";
            this.下一页ToolStripMenuItem.Click += new System.EventHandler(this.下一页ToolStripMenuItem_Click);
            //
            // Main
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1268, 673);
            this.Controls.Add(this.dSkinPanel_Center);
            this.Controls.Add(this.dSkinPanel_Botm);
            this.Controls.Add(this.dSkinPanel_top);
            this.Name = "Main";
            this.Activated += new System.EventHandler(this.Main_Activated);
            this.Deactivate += new System.EventHandler(this.Main_Deactivate);
            this.DoubleClick += new System.EventHandler(this.Main_DoubleClick);
            this.Load += new System.EventHandler(this.Main_Load);
            this.Move += new System.EventHandler(this.Main_Move);
            this.Resize += new System.EventHandler(this.Main_Resize);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
