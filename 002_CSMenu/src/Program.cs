using System;
using System.Windows.Forms;

namespace CSMenu
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Setting 30 picks the alternative menu. Both forms wait on the same "CSMenu" pipe, so
            // only one of them runs.
            if (Convert.ToBoolean(LoadSettings.GetSettingsFromFile()[30]))
                Application.Run(new AlternativeMainMenu());
            else
                Application.Run(new Form1());
        }
    }
}
