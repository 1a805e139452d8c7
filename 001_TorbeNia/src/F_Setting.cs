using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    public partial class F_Setting : Form
    {
        public Main _Main;
    }
}
