using System;
using System.Windows.Forms;
using DSkin.Controls;

namespace Melvenor.ScanApp
{
    public partial class F_ImageDetail : Form
    {
        public Main _Main;
        public DSkinLabel dSkinLabel1 = new DSkinLabel();
        public DSkinLabel dSkinLabel2 = new DSkinLabel();
        public DSkinTrackBar dSkinTrackBar1 = new DSkinTrackBar();
        public DSkinTrackBar dSkinTrackBar2 = new DSkinTrackBar();
        public DSkinTextBox dSkinTextBox1 = new DSkinTextBox();
        public DSkinTextBox dSkinTextBox2 = new DSkinTextBox();
        public string strDskinLabel1;
        public string strDskinLabel2;

        public void SetToolChecked(int tool, bool isBlack) { throw new NotImplementedException(); }
    }
}
