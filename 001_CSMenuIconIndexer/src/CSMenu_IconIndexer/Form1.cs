/*
 * On load, the form shows a small progress window, reads a list of folders from a settings file
 * and walks each one depth-first. For every file it resolves .lnk shortcuts, extracts a small
 * icon, saves it as a bitmap under graphics/cached_icons and looks up a localized display name
 * from desktop.ini. It then writes the collected localized and original names to two parallel
 * files and closes itself. GetRealLocationOfLNK leaves iconIndex for iconsOfFolder to read
 * straight after; GetLocalName fills sLocalString and sNormalString for WriteLocalizedFile; the
 * timer reads currentItemName. Application.DoEvents lets the timer and repaints run during this
 * synchronous work.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IconExtractorExample;
using System.IO;

namespace CSMenu_IconIndexer
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set by GetRealLocationOfLNK: the IconLocation index of a shortcut with an empty target,
        /// else 0. It is read for that file's DLL icon.
        /// </summary>
        int iconIndex = 0;
        /// <summary>
        /// Scrolling name label at the bottom of the form, moved by tmr_Tick.
        /// </summary>
        Label currentName = new Label();
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so it only fires when messages are
        /// pumped, as by the DoEvents call in IndexFolders.
        /// </summary>
        Timer tmr = new Timer();
        /// <summary>
        /// Pixels the label moves per tick: 20 normally, 5 while its centre is in the middle third
        /// of the form.
        /// </summary>
        int nLeftDiff = 20;
        string currentItemName = "";
        /// <summary>
        /// Both strings grow in step in GetLocalName, so the k-th '|'-separated entry of each
        /// refers to the same item.
        /// </summary>
        string sLocalString = "";
        string sNormalString = "";

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Load runs before the form first appears, so Show is called here to make the window
            // visible before the long indexing starts.
            Show();
            SetupSwooshLabel();
            SetupPBArray();
            // The bitmaps are saved into this folder, so it must exist first; the call does
            // nothing if it already exists.
            Directory.CreateDirectory("graphics/cached_icons");
            ReadAndIndex();
            WriteLocalizedFile();
            // Closing the main form ends Application.Run, so the program exits once indexing is
            // done.
            this.Close();
        }

        /// <summary>
        /// Returns the path whose icon should be shown. A non-.lnk path comes back unchanged. A
        /// shortcut with a target returns that target, unless the target is rundll32, where the
        /// .lnk itself is returned. A shortcut without a target returns the file part of its
        /// IconLocation and puts the index part in iconIndex.
        /// </summary>
        string GetRealLocationOfLNK (string lnk)
        {
            // Reset first so an index left over from an earlier shortcut is not reused for this
            // file.
            iconIndex = 0;
            if (lnk.EndsWith(".lnk"))
            {
                IWshRuntimeLibrary.IWshShell iw = new IWshRuntimeLibrary.WshShellClass();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)iw.CreateShortcut(lnk);
                if (shortcut.TargetPath == "")
                {
                    // IconLocation has the form "path,index", e.g. "%SystemRoot%\x.dll,3" gives
                    // the path "%SystemRoot%\x.dll" and iconIndex 3.
                    string result = shortcut.IconLocation;
                    string[] resultArray = result.Split(',');
                    result = resultArray[0];
                    iconIndex = Convert.ToInt32(resultArray[1]);

                    if (result.Contains("%"))
                    {
                        int place = 0;
                        string varName = "";
                        // Find the first '%'; the do loop then copies from it up to the next '%',
                        // and the closing one is appended afterwards.
                        while (result[place] != '%')
                            place++;
                        do
                        {
                            varName += result[place];
                            place++;
                        }
                        while (result[place] != '%');
                        varName += "%";
                        // Both sides are uppercased so the match ignores case; the returned path
                        // is therefore all uppercase, and only this first variable is expanded.
                        result = result.ToUpper().Replace(varName.ToUpper(), Environment.ExpandEnvironmentVariables(varName.ToUpper()));
                    }

                    if (result == "")
                        return lnk;
                    else
                        return result;
                }
                else
                {
                    if (shortcut.TargetPath == @"C:\Windows\system32\rundll32.exe")
                        return lnk;
                    return shortcut.TargetPath;
                }
            }
            else
            {
                return lnk;
            }
        }
        /// <summary>
        /// Returns one icon per file, in this call's GetFiles order. Shortcuts are resolved first;
        /// paths ending in DLL (any case) take the icon at iconIndex, and everything else takes the
        /// shell's small icon.
        /// </summary>
        Icon[] iconsOfFolder(string folderName)
        {
            DirectoryInfo directory = new DirectoryInfo(folderName);
            FileInfo[] files = directory.GetFiles();
            Icon[] toRender = new Icon[files.Length];
            IconExtractor iconExtractor = new IconExtractor();
            for (int n = 0; n < files.Length; n++)
            {
                string fLocation = GetRealLocationOfLNK(files[n].FullName);
                // iconIndex is only meaningful here because GetRealLocationOfLNK has just set it
                // for this same file.
                if (fLocation.ToUpper().EndsWith("DLL"))
                    toRender[n] = iconExtractor.ExtractFromDLL(fLocation, iconIndex);
                else
                    toRender[n] = iconExtractor.Extract(fLocation, IconSize.Small);
            }
            return toRender;
        }

        /// <summary>
        /// Depth-first: this folder's files are handled first, then each subfolder recursively.
        /// </summary>
        void IndexFolders(string topLevelDirectory, string previousDirectories)
        {
            string lastDirName = topLevelDirectory.Split('\\')[topLevelDirectory.Split('\\').Length - 1];
            DirectoryInfo directory = new DirectoryInfo(topLevelDirectory);
            FileInfo[] files = directory.GetFiles();
            Icon[] toRender = iconsOfFolder(topLevelDirectory);
            // Requests the folder's own localized name through the "LocalizedResourceName" entry
            // of its desktop.ini; GetLocalName strips that suffix again when recording the
            // original path.
            GetLocalName(topLevelDirectory.Split(',')[0] + Path.DirectorySeparatorChar + "LocalizedResourceName");
            for (int h = 0; h < toRender.Length; h++)
            {
                AddNewIconToPBArray(toRender[h]);
                Application.DoEvents();
                
                // The bitmap is named after the full file name, e.g. "Notepad.lnk" becomes
                // "Notepad.lnk.bmp".
                toRender[h].ToBitmap().Save("graphics/cached_icons/" + files[h].Name + ".bmp");
                // Text up to the first dot, e.g. "Notepad"; the label shows it the next time it
                // wraps around.
                currentItemName = files[h].Name.Split('.')[0];
                GetLocalName(files[h].FullName);
            }
            DirectoryInfo[] subDirectories = directory.GetDirectories();
            for (int h = 0; h < subDirectories.Length; h++)
                IndexFolders(subDirectories[h].FullName, previousDirectories + "\\" + lastDirName);
        }

        /// <summary>
        /// The settings file is split on '|', and its second field holds a comma-separated folder
        /// list. The literal "%UserName%" (case-sensitive) is replaced with the current user's
        /// name.
        /// </summary>
        private void ReadAndIndex()
        {
            TextReader tr = new StreamReader("settings_files/main_menu/1programs.ini");
            string results = tr.ReadToEnd();
            tr.Close();
            string[] specFolders = results.Split('|')[1].Split(',');
            for (int n = 0; n < specFolders.Length; n++)
            {
                IndexFolders(specFolders[n].Replace("%UserName%", SystemInformation.UserName), "");
                this.Refresh();
            }
        }

        PictureBox[] pbIcons;

        /// <summary>
        /// Lays out 25 boxes of 20x20 pixels on a 30-pixel grid in snake order. Boxes 0-4 fill
        /// column 0 at rows 0-4. Column 1 then runs back up rows 4-1, column 2 runs down rows 1-4,
        /// and so on, giving six columns in all. Box 0 stays hidden.
        /// </summary>
        void SetupPBArray()
        {
            pbIcons = new PictureBox[25];
            int left = 0, top = 0, rowDirection = 1;
            for (int n = 0; n < pbIcons.Length; n++)
            {
                pbIcons[n] = new PictureBox();
                pbIcons[n].Width = 20;
                pbIcons[n].Height = 20;
                pbIcons[n].Left = left * 30 + (this.Width / 2 - 90);
                pbIcons[n].Top = top * 30 + 45;
                if (rowDirection == 1)
                    top++;
                else
                    top--;
                if (top == 5 || top == 0)
                {
                    left++;
                    rowDirection *= -1;
                    if (top == 0)
                        top++;
                    else
                        top--;
                }
                this.Controls.Add(pbIcons[n]);
            }
            pbIcons[0].Visible = false;
        }

        /// <summary>
        /// Shifts every image one box toward index 0, dropping box 0's image. The newest icon goes
        /// into the last box, so icons flow backwards along the snake.
        /// </summary>
        void AddNewIconToPBArray(Icon toAdd)
        {
            for (int n = 0; n < pbIcons.Length - 1; n++)
            {
                pbIcons[n].Image = pbIcons[n + 1].Image;
            }
            pbIcons[pbIcons.Length - 1].Image = toAdd.ToBitmap();
        }

        void SetupSwooshLabel()
        {
            currentName.Text = "";
            currentName.AutoSize = true;
            currentName.Top = 195;
            currentName.Left = 0;
            this.Controls.Add(currentName);
            tmr.Tick += new EventHandler(tmr_Tick);
            tmr.Interval = 1;
            tmr.Enabled = true;
        }

        /// <summary>
        /// Moves the label left each tick. Once it is fully off the left edge, it jumps past the
        /// right edge and picks up the current item name. For a Width of 240, it slows to 5 pixels
        /// while its centre lies between 80 and 160.
        /// </summary>
        void tmr_Tick (object sender, EventArgs e)
        {
            currentName.Left -= nLeftDiff;
            if (currentName.Left < (-currentName.Width))
            {
                currentName.Left = this.Width + currentName.Width;
                currentName.Text = currentItemName;
            }
            if ((currentName.Left + currentName.Width / 2) < this.Width / 2 + this.Width / 6 && (currentName.Left + currentName.Width / 2) > this.Width / 2 - this.Width / 6)
                nLeftDiff = 5;
            else
                nLeftDiff = 20;
            this.Refresh();
        }

        /// <summary>
        /// Records a pair only when a localized name is found. For folder lookups, the original
        /// path is saved without the "\LocalizedResourceName" suffix.
        /// </summary>
        void GetLocalName (string fileName)
        {
            string sLocalName = LocalizationString.ReturnLocalizedFileName(fileName);

            if (sLocalName != "")
            {
                sLocalString += sLocalName+"|";
                sNormalString += fileName.Replace(Path.DirectorySeparatorChar + "LocalizedResourceName","")+"|";
            }
        }

        void WriteLocalizedFile()
        {
            // Drops the trailing separator left by GetLocalName; both files are overwritten on
            // each run.
            sLocalString = sLocalString.TrimEnd('|');
            sNormalString = sNormalString.TrimEnd('|');
            TextWriter tw = new StreamWriter("settings_files/locals.inf");
            tw.Write(sLocalString);
            tw.Close();
            tw = new StreamWriter("settings_files/original.inf");
            tw.Write(sNormalString);
            tw.Close();
        }
    }
}
