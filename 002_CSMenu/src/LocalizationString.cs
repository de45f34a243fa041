/*
 * Turns a shell folder or file name into its localized display name, either by reading the
 * folder's desktop.ini and loading the referenced string resource from a dll, or by looking the
 * name up in parallel arrays of original and local names.
 */
using System;

using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace CSMenu
{
    internal class LocalizationString
    {
        private const uint LOAD_LIBRARY_AS_DATAFILE = 2;

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx")]
        private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);

        [DllImport("User32.dll", EntryPoint = "LoadString")]
        private static extern int LoadString(IntPtr hInstance, int uID, StringBuilder lpBuffer, int nBufferMax);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Input is "folder\name" or "folder,..." (the latter looks up LocalizedResourceName). It
        /// reads "name=@dll,-id" from desktop.ini and returns the string from the dll with "*"
        /// added, a plain "name=text" as it stands, or "" when no entry or dll is found.
        /// </summary>
        public static string ReturnLocalizedFileName(string sFullFileName)
        {
            // With a comma in the input, only the text before it is used, and the name looked up
            // becomes LocalizedResourceName.
            string[] sSplitLongFileName = sFullFileName.Split(',');
            if (sSplitLongFileName.Length > 1)
            {
                sFullFileName = sSplitLongFileName[0] + "\\LocalizedResourceName";
            }
            string sFileName_Folder = "";
            string sFileName_Just_FileName = "";
            // Collects the characters after the last backslash, so C:\Docs\Notes.txt gives
            // Notes.txt.
            for (int nCharacterInFullFilename = sFullFileName.Length - 1; nCharacterInFullFilename >= 0; nCharacterInFullFilename--)
            {
                if (sFullFileName[nCharacterInFullFilename] == '\\')
                {
                    break;
                }
                sFileName_Just_FileName = sFullFileName[nCharacterInFullFilename] + sFileName_Just_FileName;
            }
            sFileName_Folder = sFullFileName.TrimEnd(sFileName_Just_FileName.ToCharArray());
            if (!File.Exists(sFileName_Folder + "\\desktop.ini"))
            {
                return "";
            }
            TextReader tr = new StreamReader(sFileName_Folder + "\\desktop.ini");
            string sLine = "";
            // Takes the first line that begins with the name; reaching the end of the file without
            // one returns "".
            while (!sLine.StartsWith(sFileName_Just_FileName))
            {
                sLine = tr.ReadLine();
                if (sLine == null)
                {
                    tr.Close();
                    return "";
                }
            }
            tr.Close();
            // Skips the name and its '=', so for Notes=Hello the value is Hello.
            string sValue = sLine.Remove(0, sFileName_Just_FileName.Length + 1);
            if (!sValue.StartsWith("@"))
            {
                return sValue;
            }
            // Skips the name, '=' and '@', so Notes=@lib.dll,-123 leaves lib.dll,-123, and
            // dropping the id's leading '-' gives 123.
            sLine = sLine.Remove(0, sFileName_Just_FileName.Length + 2);
            string[] sLibraryAndId = sLine.Split(',');
            sLibraryAndId[1] = sLibraryAndId[1].TrimStart('-');
            // Only the first %...% token is expanded, and the path is upper-cased where it is
            // replaced.
            if (sLibraryAndId[0].StartsWith("%"))
            {
                char cCharacter = ' ';
                string sVariable = "%";
                int nCharacterPos = 1;
                while (cCharacter != '%')
                {
                    cCharacter = sLibraryAndId[0][nCharacterPos];
                    sVariable = sVariable + cCharacter;
                    nCharacterPos++;
                }
                sLibraryAndId[0] = sLibraryAndId[0].ToUpper().Replace(sVariable.ToUpper(), Environment.ExpandEnvironmentVariables(sVariable));
            }
            string sLibrary = sLibraryAndId[0];
            Int32 nStringId = Convert.ToInt32(sLibraryAndId[1]);

            // The dll is loaded as a data file only to read its string table, and the handle is
            // freed right after.
            IntPtr hLibrary = LoadLibraryEx(sLibrary, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
            if (hLibrary == IntPtr.Zero)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder(255);

            // A missing id leaves the buffer empty, so only "*" comes back; longer strings are cut
            // to 254 characters.
            LoadString(hLibrary, nStringId, sb, 255);
            FreeLibrary(hLibrary);

            string sReturnString = sb.ToString();
            return sReturnString + "*";
        }

        public static string ReturnLocalizedFileName(string sFullFileName, string[] sOriginal, string[] sLocal)
        {
            // Drops any \LocalizedResourceName suffix and compares the part before the first
            // comma, ignoring case, with each sOriginal entry; the sLocal entry at the same index
            // is returned, or "" when none matches.
            sFullFileName = sFullFileName.Replace("\\LocalizedResourceName", "");
            for (int nOriginalString = 0; nOriginalString < sOriginal.Length; nOriginalString++)
            {
                if (sFullFileName.Split(',')[0].ToUpper() == sOriginal[nOriginalString].ToUpper())
                {
                    return sLocal[nOriginalString];
                }
            }
            return "";
        }
    }
}
