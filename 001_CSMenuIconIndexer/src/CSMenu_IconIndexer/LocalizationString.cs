/*
 * Finds the localized display name of a file from the desktop.ini in its folder, using the first
 * line that starts with the file's name. A plain value is returned as it is. A value of the form
 * "@module,-id" is resolved by loading the module as a data file and reading string resource id.
 * An empty string means there is no desktop.ini, no matching line, or a module that could not be
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;


namespace CSMenu_IconIndexer
{
    public class LocalizationString
    {
        /// <summary>
        /// Maps the module for resource access only, without running its code.
        /// </summary>
        private const uint LOAD_LIBRARY_AS_DATAFILE = 0x00000002;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        static extern int LoadString(IntPtr hInstance, int uID, System.Text.StringBuilder lpBuffer, int nBufferMax);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hModule);


        /// <summary>
        /// A path containing a comma is reduced to its part before the comma plus
        /// "LocalizedResourceName", which looks up the folder's own entry.
        /// </summary>
        public static string ReturnLocalizedFileName(string sFullFileName)
        {
            string originalFile=sFullFileName;

            string[] sFullFileNameSplit = sFullFileName.Split(',');
            if (sFullFileNameSplit.Length > 1)
            {
                sFullFileName = sFullFileNameSplit[0] + System.IO.Path.DirectorySeparatorChar + "LocalizedResourceName";
            }
            string sPath = "";
            string sFileName="";
            // Collects the characters after the last separator: "C:\Menu\a.lnk" gives "a.lnk".
            for (int nIndex = sFullFileName.Length - 1; nIndex >= 0; nIndex--)
            {
                if (sFullFileName[nIndex] == System.IO.Path.DirectorySeparatorChar)
                    break;
                sFileName = sFullFileName[nIndex]+sFileName;
            }
            // Trimming stops at the last separator, since sFileName never contains one, so sPath
            // keeps that separator.
            sPath = sFullFileName.TrimEnd(sFileName.ToCharArray());
            //Got the file path, now got the file name

            if (!System.IO.File.Exists(sPath + System.IO.Path.DirectorySeparatorChar + "desktop.ini"))
                return "";


            System.IO.TextReader tr = new System.IO.StreamReader(sPath + System.IO.Path.DirectorySeparatorChar + "desktop.ini");
            string sLine = "";
            while (!sLine.StartsWith(sFileName))
            {
                sLine = tr.ReadLine();
                if (sLine == null)
                {
                    tr.Close();
                    return "";
                }
            }
            tr.Close();
            // A value without "@" is the localized name itself, as in "a.lnk=Editor".
            string sValue = sLine.Remove(0, sFileName.Length + 1);
            if (!sValue.StartsWith("@"))
                return sValue;
            // Drops the name, the '=' and the '@', e.g. "a.lnk=@%X%\m.dll,-12" leaves "%X%\m.dll"
            // and "-12", and the minus sign is trimmed next.
            sLine = sLine.Remove(0, sFileName.Length + 2);
            string[] result = sLine.Split(',');
            result[1] = result[1].TrimStart('-');
            // Collects from the leading '%' through its closing '%'. The module path is uppercased
            // when that variable is replaced.
            if (result[0].StartsWith("%"))
            {
                char current='T' ;
                string varName = "%";
                int index = 1;
                while(current!='%')
                {
                    current = result[0][index];
                    varName += current;
                    index++;
                }
                result[0] = result[0].ToUpper().Replace(varName.ToUpper(), Environment.ExpandEnvironmentVariables(varName));
            }

            // LoadString copies at most this many characters into the buffer and truncates longer
            // strings.
            int bufferSize = 255;

            IntPtr lib = LoadLibraryEx(result[0], IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
            // A zero handle would make LoadString read this program's own strings.
            if (lib == IntPtr.Zero)
                return "";
            StringBuilder sb = new StringBuilder(bufferSize);
            LoadString(lib,Convert.ToInt32(result[1]), sb, bufferSize);
            // The text has already been copied into sb, so the module can be released before it is
            // read.
            FreeLibrary(lib);
            string sReturned = sb.ToString();

            return sReturned;
        }
    }
}
