using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CSMenu.Tests
{
    /// <summary>
    /// The tests run in a copy of the run folder. Each test class puts settings_files, the
    /// cached icons and the shutdown log back as they were after every test.
    /// </summary>
    public abstract class RunFolder : IDisposable
    {
        static readonly Dictionary<string, byte[]> original = Directory.GetFiles("settings_files", "*", SearchOption.AllDirectories).ToDictionary(f => f, File.ReadAllBytes);
        protected readonly string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            foreach (string file in Directory.GetFiles("settings_files", "*", SearchOption.AllDirectories).Concat(Directory.GetFiles("graphics/cached_icons")))
                File.Delete(file);
            foreach (KeyValuePair<string, byte[]> file in original)
                File.WriteAllBytes(file.Key, file.Value);
            File.Delete("shutdown.log");
            Directory.Delete(temp, true);
        }

        protected static void Setting(int line, string value)
        {
            string[] lines = File.ReadAllLines("settings_files/settings.ini");
            lines[line] = value;
            File.WriteAllLines("settings_files/settings.ini", lines);
        }

        /// <summary>Replaces a menu's row files, each "file.ini=Caption|target", written last first.</summary>
        protected static void Menu(string folder, params string[] rows)
        {
            foreach (string file in Directory.GetFiles("settings_files/" + folder))
                File.Delete(file);
            foreach (string row in Enumerable.Reverse(rows))
                File.WriteAllText("settings_files/" + folder + "/" + row.Split('=')[0], row.Substring(row.IndexOf('=') + 1));
        }

        protected static string Sample(string path)
        {
            return Path.GetFullPath("sample/" + path);
        }
    }
}
