/*
 * Lets the user tune two image settings with sliders while an ImgProc worker redraws a preview.
 * Main fills strDskinLabel1/2, the slider ranges and the start values, and sets _Main before
 * showing the form. Load starts the worker, each slider move feeds it fresh values, and OK writes
 * the values back into Main's AdvConfig and saves it. Closing stops the worker and re-enables
 * Main.
 */
using System;
using System.Windows.Forms;
using Melvenor.ScanApp.Ex;
using Melvenor.ScanApp.Ex.Global;
using Melvenor.ScanApp.Model;

namespace Melvenor.ScanApp
{
    /// <summary>
    /// 图像细节调整（亮度/对比度、Gamma/阈值、颜色校正、色调），带实时预览
    /// </summary>
    public partial class F_ImageDetail : Form
    {
        public Main _Main;
        //正在调整的项，与 Language 的名称相同
        public string strDskinLabel1;
        public string strDskinLabel2;
        //预览处理线程
        private ImgProc imgProc;
        private bool isBlack;

        public F_ImageDetail()
        {
            InitializeComponent();
            button_ok.Text = Global.Language.OK;
            button_cancel.Text = Global.Language.Cancel;
        }

        /// <summary>
        /// 调整项：1 亮度/对比度，2 Gamma/阈值，3 颜色校正，4 色调；isBlack 时按黑白预览
        /// </summary>
        public void SetToolChecked(int tool, bool isBlack)
        {
            this.isBlack = isBlack;
            // tool selects the caption, 1 to 4; any other value throws IndexOutOfRangeException.
            Text = Language.Get(new[] { "LightenessContrastRatio", "GAMMAThresholdValue", "ColorCorrection", "Tone" }[tool - 1]);
        }

        //name 项的值：正在调的取滑块，其余取设置
        private int Value(string name, int config)
        {
            // If both labels name the same item, the first slider wins.
            return name == strDskinLabel1 ? dSkinTrackBar1.Value : name == strDskinLabel2 ? dSkinTrackBar2.Value : config;
        }

        //按当前值重新生成预览，换算同 Main.ConvImage
        private void UpdatePreview()
        {
            AdvConfig c = _Main.advConfig;
            imgProc.Brightness = Value("Lighteness", c.LD);
            imgProc.Contrast = Value("ContrastRatio", c.DBD);
            // Sliders hold integers and ImgProc takes scaled floats. For example, a Gamma of 15
            // becomes 1.5, a correction of 125 becomes 0.5 and a tone of 25 becomes 0.5.
            imgProc.Gamma = Value("GAMMA", c.GAMMA) / 10f;
            imgProc.Threshold = Value("ThresholdValue", c.FZ);
            imgProc.Correction = Value("ColorCorrection", c.ColorChange) / 250f;
            imgProc.Tone = Value("Tone", c.SD) / 50f;
            imgProc.Update();
        }

        private void F_ImageDetail_Load(object sender, EventArgs e)
        {
            imgProc = new ImgProc();
            // Black-and-white wins over the colour combo; otherwise index 1 gives grey and any
            // other index gives RGB.
            imgProc.Color = isBlack ? ImgProc.ColorMode.BW : _Main.dSkinComboBox_scms.SelectedIndex == 1 ? ImgProc.ColorMode.Gray : ImgProc.ColorMode.RGB;
            imgProc.Reticulate = _Main.dSkinComboBox_qww.SelectedIndex == 1;
            // BeginInvoke posts the image swap to the form's thread, so the callback may be raised
            // from any thread.
            imgProc.Output = b => BeginInvoke(new Action(() =>
            {
                //上一次的预览图
                if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
                pictureBox1.Image = b;
            }));
            imgProc.Start();
            UpdatePreview();
        }

        private void dSkinTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // The Gamma text shows a tenth of the slider value, the same scale as UpdatePreview.
            dSkinTextBox1.Text = strDskinLabel1 == "GAMMA" ? (dSkinTrackBar1.Value * 1.0 / 10).ToString() : dSkinTrackBar1.Value.ToString();
            dSkinTextBox2.Text = dSkinTrackBar2.Value.ToString();
            //Main 在显示前设初值，那时还没有预览
            if (imgProc != null)
            {
                UpdatePreview();
            }
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            AdvConfig c = _Main.advConfig;
            // Items not being adjusted keep their saved values, so only the two slider items
            // change.
            c.LD = Value("Lighteness", c.LD);
            c.DBD = Value("ContrastRatio", c.DBD);
            c.GAMMA = Value("GAMMA", c.GAMMA);
            c.FZ = Value("ThresholdValue", c.FZ);
            c.ColorChange = Value("ColorCorrection", c.ColorChange);
            c.SD = Value("Tone", c.SD);
            c.Save();
            LogHelper.Init().WriterLog("F_ImageDetail saved " + strDskinLabel1 + " " + strDskinLabel2);
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void F_ImageDetail_FormClosed(object sender, FormClosedEventArgs e)
        {
            // imgProc is created in Load, so this handler relies on the form having loaded.
            imgProc.Stop();
            _Main.imageDetailClosed = true;
            _Main.Enabled = true;
        }
    }
}
