using System;
using System.Windows.Forms;

namespace pDocProOriginatorDemo2
{
    /// <summary>
    /// Shown while the clients are contacted.
    /// </summary>
    public partial class frmWait : Form
    {
        public frmWait()
        {
            InitializeComponent();
        }
    }
}
