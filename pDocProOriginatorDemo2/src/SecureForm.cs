using System;
using System.Windows.Forms;

namespace pDocProOriginatorDemo2
{
    /// <summary>
    /// Asks for the open password of a PDF document.
    /// </summary>
    public partial class SecureForm : Form
    {
        public SecureForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Caption of the form.
        /// </summary>
        public string MessageCaption { get; set; }

        /// <summary>
        /// The password entered.
        /// </summary>
        public string SecurePwd
        {
            get { return txtPassword.Text; }
        }

        private void SecureForm_Load(object sender, EventArgs e)
        {
            Text = MessageCaption;
        }
    }
}
