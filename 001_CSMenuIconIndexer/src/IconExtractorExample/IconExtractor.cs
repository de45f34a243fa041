/*
 * Turns shell and user32 icon handles into managed Icon objects. Extract gets the icon the shell
 * shows for a path, and ExtractFromDLL gets an icon by index from a module's icon resources. Each
 * clones the icon, destroys the native handle, and returns the icon from graphics/nullIcon.ico if
 * an exception occurs.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Diagnostics;


namespace IconExtractorExample
{
    public enum IconSize { Small = 0x0, Large = 0x1 }

    public class IconExtractor
    {
        /// <summary>
        /// Mirrors the native SHFILEINFO layout; the two fixed string lengths must match it for
        /// SHGetFileInfo to fill it correctly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        //Constants
        private const uint SHGFI_ICON = 0x000000100;     // get icon
        /// <summary>
        /// Large is the zero flag, so a large icon needs only SHGFI_ICON.
        /// </summary>
        private const uint SHGFI_LARGEICON = 0x000000000; // get large icon
        private const uint SHGFI_SMALLICON = 0x000000001; // get small icon

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo
        (
            string pszPath,
            uint dwFileAttributes,
            ref SHFILEINFO psfi,
            uint cbSizeFileInfo,
            uint uFlags);
        
        
        [DllImport("shell32.dll", EntryPoint = "ExtractIcon", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr ExtractIcon(IntPtr hInst, string lpszExeFileName, int nIconIndex);

        [DllImport("User32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);


        public IconExtractor()
        {
        }

        /// <summary>
        /// Get The Icon of the Specified FileName
        /// </summary>
        public Icon Extract(string File, IconSize Size)
        {
            try
            {
                SHFILEINFO info = new SHFILEINFO();
                if (Size == IconSize.Large)
                    SHGetFileInfo(File, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON);
                else
                    SHGetFileInfo(File, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_SMALLICON);
                // FromHandle does not own the handle, so the icon is copied and the handle freed.
                Icon myIcon = (Icon)Icon.FromHandle(info.hIcon).Clone();
                // The clone owns its own copy, so the native icon the shell allocated is freed
                // here.
                DestroyIcon(info.hIcon);
                return myIcon;
            }
            catch
            {
                return new Icon("graphics/nullIcon.ico");
            }
        }
        /// <summary>
        /// Shorthand for the small-icon overload.
        /// </summary>
        public Icon Extract(string File)
        {
            try
            {
                return Extract(File, IconSize.Small);
            }
            catch
            {
                return new Icon("graphics/nullIcon.ico");
            }
        }
        public Icon ExtractFromDLL(string DLLPath, int iconIndex)
        {
            try
            {
                // ExtractIcon expects the calling module's instance handle, here taken from this
                // assembly's module.
                var phModule = Marshal.GetHINSTANCE(typeof(IconExtractor).Module);
                var hicon = ExtractIcon(phModule, DLLPath, iconIndex);
                // As in Extract, the handle is cloned and then destroyed so the returned Icon does
                // not depend on it.
                Icon ic = (Icon)Icon.FromHandle(hicon).Clone();
                DestroyIcon(hicon);
                return ic;
            }
            catch
            {
                return new Icon("graphics/nullIcon.ico");
            }
        }
    }
}
