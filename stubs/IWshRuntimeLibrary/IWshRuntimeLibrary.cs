// Stand-in for the Windows Script Host interop (IWshRuntimeLibrary), which this machine lacks.
// It holds only the members the programs call, and reads the .lnk file itself in the
// documented Shell Link binary format.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShell
    {
        object CreateShortcut(string PathLink);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; }
        string IconLocation { get; }
    }

    public class WshShellClass : IWshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(File.ReadAllBytes(PathLink));
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        const int HasLinkTargetIDList = 0x1, HasLinkInfo = 0x2, HasIconLocation = 0x40, IsUnicode = 0x80;

        public string TargetPath { get; private set; }
        public string IconLocation { get; private set; }

        internal WshShortcut(byte[] data)
        {
            int flags = BitConverter.ToInt32(data, 0x14);
            int iconIndex = BitConverter.ToInt32(data, 0x38);
            int pos = BitConverter.ToInt32(data, 0);
            if ((flags & HasLinkTargetIDList) != 0)
                pos += 2 + BitConverter.ToUInt16(data, pos);
            TargetPath = "";
            if ((flags & HasLinkInfo) != 0)
            {
                // LinkInfo: flag 1 means it holds a local base path, completed by the common path suffix.
                if ((BitConverter.ToInt32(data, pos + 8) & 1) != 0)
                    TargetPath = AnsiString(data, pos + BitConverter.ToInt32(data, pos + 16)) + AnsiString(data, pos + BitConverter.ToInt32(data, pos + 24));
                pos += BitConverter.ToInt32(data, pos);
            }
            // String data in order: name, relative path, working dir, arguments, icon location.
            string icon = "";
            for (int flag = 0x4; flag <= HasIconLocation; flag <<= 1)
            {
                if ((flags & flag) == 0)
                    continue;
                int count = BitConverter.ToUInt16(data, pos);
                pos += 2;
                int bytes = (flags & IsUnicode) != 0 ? count * 2 : count;
                string text = (flags & IsUnicode) != 0 ? Encoding.Unicode.GetString(data, pos, bytes) : Encoding.Default.GetString(data, pos, bytes);
                pos += bytes;
                if (flag == HasIconLocation)
                    icon = text;
            }
            IconLocation = icon + "," + iconIndex;
        }

        static string AnsiString(byte[] data, int start)
        {
            int end = start;
            while (data[end] != 0)
                end++;
            return Encoding.Default.GetString(data, start, end - start);
        }
    }
}
