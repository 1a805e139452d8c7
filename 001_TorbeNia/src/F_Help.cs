using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    public partial class F_Help : Form
    {
        public Main _Main;
    }
}
