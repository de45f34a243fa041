/*
 * Runs the editor's entry point inside the test process, feeding a scripted sequence of answers on
 * standard input and capturing standard output. It then checks the one-line "name|folder,folder"
 * file the editor writes. The console is swapped back in a finally block, so an editor that throws
 * still leaves later tests with the real streams.
 */
using System;
using System.IO;
using Xunit;

namespace CSMenu.Tests
{
    public class EditorTests : RunFolder
    {
        static string Edit(string input, params string[] args)
        {
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            try
            {
                System.Reflection.Assembly.LoadFrom("EuropeanCharacterEditor.exe").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        [Fact]
        public void NewFile_AsksNameFoldersAndFile_AndWritesOneLine()
        {
            // The answers are consumed in prompt order. The accented name must reach the file
            // intact, and the two folders come out comma-joined in the order they were typed.
            Edit("\nJeux vidéo\n2\nC:\\Games\nD:\\Spiele\n" + temp + "/4games.ini\n\n");
            Assert.Equal("Jeux vidéo|C:\\Games,D:\\Spiele", File.ReadAllText(temp + "/4games.ini"));
        }

        [Fact]
        public void ExistingFile_PrintsItsContents_AndOverwritesThem()
        {
            File.WriteAllText(temp + "/1programs.ini", "Programs|a,b");
            string output = Edit("Programmes\n1\nc\n\n", temp + "/1programs.ini");
            Assert.Contains("Menu name: Programs" + Environment.NewLine + "Folder: a" + Environment.NewLine + "Folder: b", output);
            Assert.Equal("Programmes|c", File.ReadAllText(temp + "/1programs.ini"));
        }
    }
}
