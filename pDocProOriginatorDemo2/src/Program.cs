/*
 * Enables visual styles, then runs frmOriginator2 as the application's main form.
 */
using System;
using System.Windows.Forms;

namespace pDocProOriginatorDemo2
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmOriginator2());
        }
    }
}
