/*
 * Tests the icon indexer two ways. The first runs it as a separate mono process in a scratch
 * folder, where it must cache one bitmap per shortcut and write original.inf and locals.inf with
 * matching positions. The second calls LocalizationString.ReturnLocalizedFileName directly against
 * the sample tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using CSMenu_IconIndexer;
using Xunit;

namespace CSMenu.Tests
{
    public class IndexerTests : RunFolder
    {
        [Fact]
        public void Index_CachesEveryIconAndWritesTheLocalizedNames()
        {
            Directory.CreateDirectory(temp + "/settings_files/main_menu");
            Directory.CreateDirectory(temp + "/graphics");
            File.Copy("graphics/nullIcon.ico", temp + "/graphics/nullIcon.ico");
            File.Copy("settings_files/main_menu/1programs.ini", temp + "/settings_files/main_menu/1programs.ini");
            Process.Start("cp", "-r sample \"" + temp + "\"").WaitForExit();
            // With temp as the working directory, the indexer's relative settings_files and
            // graphics paths point at the copied files rather than the real run folder.
            Process indexer = Process.Start(new ProcessStartInfo("mono", "\"" + Path.GetFullPath("CSMenu_IconIndexer.exe") + "\"") { WorkingDirectory = temp, UseShellExecute = false });
            Assert.True(indexer.WaitForExit(60000));
            Assert.Equal(0, indexer.ExitCode);
            Assert.True(File.Exists(temp + "/graphics/cached_icons/Notepad.lnk.bmp"));
            Assert.True(File.Exists(temp + "/graphics/cached_icons/Paint.lnk.bmp"));
            Assert.Equal("Zubehör|Éditeur de texte", File.ReadAllText(temp + "/settings_files/locals.inf"));
            string accessories = temp + "/sample/Start Menu/Programs/Accessories";
            // Entries in original.inf line up by position with locals.inf: the Accessories folder
            // maps to Zubehör and Notepad.lnk maps to Éditeur de texte.
            Assert.Equal(accessories + "|" + accessories + "/Notepad.lnk", File.ReadAllText(temp + "/settings_files/original.inf"));
        }

        [Fact]
        public void LocalizedFileName_NeedsADesktopIniEntry_ExpandsAVariable_TakesAFolderForACommaList_AndAPlainName()
        {
            string accessories = Sample("Start Menu/Programs/Accessories");
            // Paint.lnk gives the empty string in both trees, while Notepad.lnk and a comma list
            // of folders resolve to names.
            Assert.Equal("", LocalizationString.ReturnLocalizedFileName(Sample("All Users/Programs/Accessories/Paint.lnk")));
            Assert.Equal("", LocalizationString.ReturnLocalizedFileName(accessories + "/Paint.lnk"));
            Assert.Equal("Éditeur de texte", LocalizationString.ReturnLocalizedFileName(accessories + "/Notepad.lnk"));
            Assert.Equal("Zubehör", LocalizationString.ReturnLocalizedFileName(accessories + "," + Sample("All Users/Programs/Accessories")));
            // A freshly written desktop.ini with a plain value, and no variable to expand, is read
            // the same way.
            File.WriteAllText(temp + "/desktop.ini", "[LocalizedFileNames]\r\nPlain.lnk=Bloc-notes\r\n");
            Assert.Equal("Bloc-notes", LocalizationString.ReturnLocalizedFileName(temp + "/Plain.lnk"));
        }
    }
}
