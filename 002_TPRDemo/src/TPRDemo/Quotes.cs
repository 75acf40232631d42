/*
 * A Windows Forms window whose constructor only builds its designer-made controls.
 */
using System.Windows.Forms;

namespace TAI_PAN.net_Example
{
    public partial class Quotes : Form
    {
        public Quotes()
        {
            InitializeComponent();
        }
    }
}
