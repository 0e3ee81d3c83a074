using System;
using System.IO;
using System.Windows.Forms;

namespace pDocProOriginatorDemo2
{
    /// <summary>
    /// Asks for another name for a received document whose name already exists in the storage
    /// folder.
    /// </summary>
    public partial class frmFileName : Form
    {
        private const string MSG_FILENAME_EMPTY = "Enter a name for the document.";
        private const string MSG_FILENAME_EXISTS = "A file with the specified name already exists in the storage folder. Enter another name.";

        public string _caption;

        /// <summary>
        /// Folder the document is stored in.
        /// </summary>
        public string storagePath;

        /// <summary>
        /// The name entered, without extension.
        /// </summary>
        public string fileName;

        public frmFileName()
        {
            InitializeComponent();
        }

        private void frmFileName_Load(object sender, EventArgs e)
        {
            Text = _caption;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string name = txtFileName.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                MessageBox.Show(MSG_FILENAME_EMPTY, _caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (File.Exists(storagePath + "\\" + name + ".pdf"))
            {
                MessageBox.Show(MSG_FILENAME_EXISTS, _caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            fileName = name;
            DialogResult = DialogResult.OK;
        }
    }
}
