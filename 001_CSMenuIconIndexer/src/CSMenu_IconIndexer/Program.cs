using System;
using System.Windows.Forms;

namespace CSMenu_IconIndexer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles and text rendering must be set before the first form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Form1's Load handler runs the whole indexing pass and then closes the form, so this
            // returns when indexing is done.
            Application.Run(new Form1());
        }
    }
}
