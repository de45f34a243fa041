/*
 * Shows and then replaces the contents of a menu file stored as one line: a menu name, a '|' and a
 * comma-separated list of folders. The path comes from the first argument or a prompt, and if it
 * is left blank, loading is skipped and the save path is asked for after input.
 */
using System;
using System.IO;

namespace EuropeanCharacterEditor
{
	class Program
	{
		static void Main(string[] args)
		{
            Console.WriteLine("CSMenu Menu Contents Editor");
            Console.WriteLine("By Jane Doe 10/06/09");
            Console.WriteLine("");
            string file = "";
            try
            {
                // With no arguments, indexing args throws, and the catch falls back to asking for
                // a path.
                file = args[0];
            }
            catch
            {
                Console.Write  ("Enter name of file to open (leave blank for new): ");
                file = Console.ReadLine();
            }
            if (file != "")
            {
                TextReader reader = new StreamReader(file);
                string read = reader.ReadToEnd();
                reader.Close();
                Console.WriteLine("The current contents are: ");
                // For example, "Main|Docs,Music" gives the menu name "Main" and the folders Docs
                // and Music.
                string[] list = read.Split('|');
                Console.WriteLine("Menu name: " + list[0]);
                foreach (string folder in list[1].Split(','))
                {
                    Console.WriteLine("Folder: " + folder);
                }
                Console.WriteLine();
            }
            Console.Write("Please enter the menu name: ");
            string name = Console.ReadLine();
            Console.WriteLine("Please enter how many folders this should display: ");
            // A count of 0 leaves the array empty, so the file gets just "name|".
            int num = Convert.ToInt32 (Console.ReadLine());
            string[] folders = new string [num];
            int current=0;
            while (current < num)
            {
                Console.Write("Enter the name of folder {0}:", current.ToString ());
                folders[current] = Console.ReadLine();
                current++;
            }
            if (file == "")
            {
                Console.WriteLine ("Enter the file to save to: ");
                file = Console.ReadLine();
            }
            Console.WriteLine("Saving...");
            TextWriter output = new StreamWriter(file);
            output.Write(name + "|");
            string folderString = "";
            foreach (string dir in folders) {
                folderString += dir + ",";
            }
            // Each folder is added with a trailing comma, so "A,B," becomes "A,B", matching the
            // split on read.
            folderString = folderString.TrimEnd(',');
            output.Write(folderString);
            output.Close();
            Console.WriteLine("Finished");
            Console.ReadLine();
		}
	}
}
