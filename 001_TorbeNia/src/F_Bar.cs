using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    public partial class F_Bar : Form
    {
        public Main _Main;
    }
}
