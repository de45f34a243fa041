using System.IO;

namespace CSMenu
{
    internal class LoadSettings
    {
        /// <summary>
        /// One value a line; the line number is the index the forms read, so unused lines stay
        /// empty. The path is relative to the working directory.
        /// </summary>
        public static string[] GetSettingsFromFile()
        {
            return File.ReadAllLines("settings_files/settings.ini");
        }
    }
}
