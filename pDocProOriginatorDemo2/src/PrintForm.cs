using System;
using System.Windows.Forms;

namespace pDocProOriginatorDemo2
{
    /// <summary>
    /// Asks for the range of pages to print.
    /// </summary>
    public partial class PrintForm : Form
    {
        public string _caption;

        public PrintForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Number of pages of the document; the range lies within 1 to PageCount.
        /// </summary>
        public int PageCount { get; set; }

        public int FromPage
        {
            get { return (int)nudFromPage.Value; }
        }

        public int ToPage
        {
            get { return (int)nudToPage.Value; }
        }

        private void PrintForm_Load(object sender, EventArgs e)
        {
            Text = _caption;
            nudFromPage.Maximum = PageCount;
            nudToPage.Maximum = PageCount;
            nudToPage.Value = PageCount;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (FromPage > ToPage)
            {
                MessageBox.Show("The first page to print must not come after the last page.", _caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
