using System.Windows.Forms;

namespace Melvenor.ScanApp
{
    public partial class F_Port : Form
    {
        public Main _Main;
    }
}
