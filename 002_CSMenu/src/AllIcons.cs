using System.Drawing;
using System.IO;

namespace CSMenu
{
    /// <summary>
    /// The configured icons and the localized names, loaded once by the main menu and handed to
    /// every submenu.
    /// </summary>
    public class AllIcons
    {
        public Image[] bAllIcons;
        public string[] sIconsRelateTo;
        public string[] sShortcutFileName;
        public string[] sShortcutLocalName;

        /// <summary>
        /// Each line of icons.ini is "ending|image file"; a path that ends with the ending shows
        /// the image at the same index.
        /// </summary>
        public static void LoadIcons(ref Image[] bIcons, ref string[] sRelateTo)
        {
            string[] sLines = File.ReadAllLines("settings_files/icons.ini");
            bIcons = new Image[sLines.Length];
            sRelateTo = new string[sLines.Length];
            for (int n = 0; n < sLines.Length; n++)
            {
                string[] sEndingAndImage = sLines[n].Split('|');
                sRelateTo[n] = sEndingAndImage[0];
                bIcons[n] = Image.FromFile(sEndingAndImage[1]);
            }
        }

        /// <summary>
        /// The indexer writes both files "|"-separated in the same order, so a name's position
        /// in sOriginal finds its local name in sLocal.
        /// </summary>
        public static void LoadLocalStrings(ref string[] sOriginal, ref string[] sLocal)
        {
            sOriginal = File.ReadAllText("settings_files/original.inf").Split('|');
            sLocal = File.ReadAllText("settings_files/locals.inf").Split('|');
        }
    }
}
