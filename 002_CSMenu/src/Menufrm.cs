/*
 * Shows one cascading menu of the files and subfolders found in one or more folders, and opens a
 * further Menufrm beside a folder when that folder is hovered or clicked. The constructor only
 * stores the folders, position, direction and icon set. Menu_Load reads the settings and lists the
 * contents with GetContentsofFolder, then builds one icon and label per entry, folders first and
 * then files; rows wrap into new columns near the screen bottom, and AutoWidth last sizes
 * everything to the longest name. Each label's Tag is its row number across both lists, which
 * ChangeColour, MenuToExtendClicked and Menufrm_Click map back to an array index through
 * itemsStartAt. Each menu holds one child in nextMenu; closing a menu closes that child first, and
 * launching a file sets MinimumSize, which the parent relays upward through MinimumSizeChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace CSMenu
{
    public partial class Menufrm : Form
    {
        /// <summary>
        /// Adds the CS_DROPSHADOW class style to the window class, so the menu window is drawn with
        /// a drop shadow.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                const int CS_DROPSHADOW = 0x20000;
                var cp = base.CreateParams;
                cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        /// <summary>
        /// Paths listed together as one menu; there is more than one when GetContentsofFolder
        /// merged same-named subfolders.
        /// </summary>
        private string[] sfoldersToDisplay;
        /// <summary>
        /// Screen position given to the constructor and applied in Menu_Load.
        /// </summary>
        private int x, y = 0;
        /// <summary>
        /// Tag of the first file label, equal to the folder count. Tags below it are folder
        /// indexes; tags from it upward are a file index plus this value.
        /// </summary>
        private int itemsStartAt = 0;
        /// <summary>
        /// Final form width set by AutoWidth. A parent reads it from its child to place a leftward
        /// child flush against the parent's left edge.
        /// </summary>
        public int nAutoWidthSize;
        /// <summary>
        /// The one open submenu, tracked together with bNextMenuCreated.
        /// </summary>
        Menufrm nextMenu;
        private PictureBox[] imgItems;
        private PictureBox[] imgFolder;
        private bool bNextMenuCreated = false;
        /// <summary>
        /// Whether this menu opened to the right of its parent. A leftward menu also shifts left
        /// when folders spill into a new column.
        /// </summary>
        private bool bMovingRight = true;
        /// <summary>
        /// Full paths from GetContentsofFolder. They share indexes with lblItems and imgItems, and
        /// folderList with lblFolders, imgFolder and imgArrowsByFolders.
        /// </summary>
        string[] fileList;
        string[] folderList;
        private Label[] lblItems;
        private Label[] lblFolders;
        private PictureBox[] imgArrowsByFolders;
        /// <summary>
        /// Settings row from LoadSettings. Menu_Load and AutoWidth read fixed indexes from it:
        /// colours, font name and size, row width, icon size and the empty-folder text.
        /// </summary>
        string[] sSettings;
        /// <summary>
        /// Icon index written by GetRealLocationOfLNK and read straight after, when an icon is
        /// extracted from a DLL.
        /// </summary>
        int iconIndex = 0;
        Color iconBackColour = new Color();
        //settings
        private Color cMenuHighlighted;
        private Color cMenuNOThighlighted;
        private Color cTextHighlightedForeColour;
        private Color cTextNOThighlightedForeColour;
        //end of settings
        private int nCurrentItemOrFolderSelected = 0;
        /// <summary>
        /// Says whether nCurrentItemOrFolderSelected indexes the folder arrays or the file arrays;
        /// nCurrentItemOrFolderSelected is -1 after Menu_Load, while nothing is highlighted.
        /// </summary>
        private bool bFolderSelected = false;
        private AllIcons iconSet;

        /// <summary>
        /// Raised when folders or files overflow into a new column, and AutoWidth multiplies the
        /// width by it.
        /// </summary>
        private int nOfColums = 1;
        /// <summary>
        /// Only stores its arguments. No control exists before Load, so all layout depends on
        /// Menu_Load running at the first Show.
        /// </summary>
        public Menufrm(string[] foldersToDisplay, int xpos, int ypos, bool movingRight, AllIcons iSet)
        {
            InitializeComponent();

            iconSet = iSet;
            sfoldersToDisplay = foldersToDisplay;
            y = ypos;
            x = xpos;
            bMovingRight = movingRight;
        }
        /// <summary>
        /// MouseEnter handler: it restores the colours of the previously highlighted row, then
        /// highlights the hovered one. Example with 3 folders: tag 4 is a file, so the index
        /// becomes 4 - 3 = 1 and any open submenu is closed, since hovering a file leaves no folder
        /// open. Tag 2 is folder 2, and an open submenu is kept.
        /// </summary>
        private void ChangeColour(object sender, EventArgs e)
        {
            // -1 means no row has been highlighted yet, so there is nothing to restore.
            if (nCurrentItemOrFolderSelected != -1)
            {
                if (bFolderSelected)
                {
                    lblFolders[nCurrentItemOrFolderSelected].BackColor = cMenuNOThighlighted;
                    lblFolders[nCurrentItemOrFolderSelected].ForeColor = cTextNOThighlightedForeColour;
                    imgFolder[nCurrentItemOrFolderSelected].BackColor = iconBackColour;
                    imgArrowsByFolders[nCurrentItemOrFolderSelected].BackColor = cMenuNOThighlighted;
                }
                else
                {
                    lblItems[nCurrentItemOrFolderSelected].BackColor = cMenuNOThighlighted;
                    lblItems[nCurrentItemOrFolderSelected].ForeColor = cTextNOThighlightedForeColour;
                    imgItems[nCurrentItemOrFolderSelected].BackColor = iconBackColour;
                }
            }
            Label lbl = (Label)sender;

            int nTag = Convert.ToInt32(lbl.Tag);
            if (nTag >= itemsStartAt)
            {
                bFolderSelected = false;
                nCurrentItemOrFolderSelected = nTag - itemsStartAt;
                imgItems[nCurrentItemOrFolderSelected].BackColor = cMenuHighlighted;
                if (bNextMenuCreated)
                {
                    nextMenu.Close();
                    bNextMenuCreated = false;
                }
            }
            else
            {
                bFolderSelected = true;
                nCurrentItemOrFolderSelected = nTag;
                imgFolder[nCurrentItemOrFolderSelected].BackColor = cMenuHighlighted;
                imgArrowsByFolders[nCurrentItemOrFolderSelected].BackColor = cMenuHighlighted;
            }
            lbl.BackColor = cMenuHighlighted;
            if (bFolderSelected)
            {
                imgFolder[nTag].BackColor = cMenuHighlighted;
            }
            lbl.ForeColor = cTextHighlightedForeColour;
        }
        /// <summary>
        /// MouseLeave handler: un-highlights the row last recorded by ChangeColour, but only while
        /// no submenu is open. A folder whose submenu is showing therefore stays highlighted as the
        /// pointer moves into that submenu.
        /// </summary>
        private void ChangeColourBack(object sender, EventArgs e)
        {
            if (!bNextMenuCreated)
            {

                Label lbl = (Label)sender;
                int nTag = Convert.ToInt32(lbl.Tag);
                if (!bFolderSelected)
                {
                    imgItems[nCurrentItemOrFolderSelected].BackColor = iconBackColour;
                }
                else
                {
                    imgFolder[nCurrentItemOrFolderSelected].BackColor = iconBackColour;
                    imgArrowsByFolders[nCurrentItemOrFolderSelected].BackColor = cMenuNOThighlighted;
                }
                lbl.BackColor = cMenuNOThighlighted;
                lbl.ForeColor = cTextNOThighlightedForeColour;
            }
        }
        /// <summary>
        /// Builds the whole menu. The form stays hidden while controls are added and is shown only
        /// at the end, after AutoWidth.
        /// </summary>
        private void Menu_Load(object sender, EventArgs e)
        {
            //Get Stored values
            sSettings = LoadSettings.GetSettingsFromFile();
            // Settings 4-6 give the highlighted background and 10-12 the normal background; 7-9
            // and 1-3 give the highlighted and normal text colours. Each is red, green, blue.
            cMenuHighlighted = System.Drawing.Color.FromArgb(Convert.ToInt32(sSettings[4]), Convert.ToInt32(sSettings[5]), Convert.ToInt32(sSettings[6]));
            cMenuNOThighlighted = System.Drawing.Color.FromArgb(Convert.ToInt32(sSettings[10]), Convert.ToInt32(sSettings[11]), Convert.ToInt32(sSettings[12]));
            cTextHighlightedForeColour = System.Drawing.Color.FromArgb(Convert.ToInt32(sSettings[7]), Convert.ToInt32(sSettings[8]), Convert.ToInt32(sSettings[9]));
            cTextNOThighlightedForeColour = System.Drawing.Color.FromArgb(Convert.ToInt32(sSettings[1]), Convert.ToInt32(sSettings[2]), Convert.ToInt32(sSettings[3]));
            // Start with no highlighted row; ChangeColour skips the restore step while this is -1.
            nCurrentItemOrFolderSelected = -1;
            bFolderSelected = true;
            Image folderIcon = Image.FromFile("graphics/menu_folder.ico");
            Image arrowIcon = Image.FromFile("graphics/arrow.gif");
            // Setting 15 is the full row width (icon plus label). Setting 16 is the icon size,
            // which is also each row's height.
            int nWidth = Convert.ToInt32(sSettings[15]);
            int nIconSize = Convert.ToInt32(sSettings[16]);
            Font ItemsAndFoldersFont = new Font(sSettings[14], (int)Math.Round(Convert.ToDecimal(sSettings[17])));
            this.Visible = false;
            this.BackColor = cMenuNOThighlighted;
            this.Top = y;
            this.Left = x;

            // Background behind every icon, from settings 26-28.
            iconBackColour = System.Drawing.Color.FromArgb(Convert.ToInt32(sSettings[26]), Convert.ToInt32(sSettings[27]), Convert.ToInt32(sSettings[28]));
            // When the first path is itself a program or shortcut, it is started instead of listed
            // and the form stays hidden. Setting MinimumSize signals the parent through
            // MinimumSizeChanged.
            if (sfoldersToDisplay[0].ToUpper().EndsWith(".EXE") || sfoldersToDisplay[0].ToUpper().EndsWith(".LNK"))
            {
                Process.Start(sfoldersToDisplay[0]);
                this.MinimumSize = new System.Drawing.Size(10, 10);
                return;
            }
            int nNewBigWidth = 0;
            int nLeft = 0;
            int nTop = 0;
            int nNoOfalreadyAdded = 0;
            try
            {
                // Folders are listed before files. All the control arrays below are sized from
                // these two lists.
                folderList = GetContentsofFolder(false, sfoldersToDisplay);
                fileList = GetContentsofFolder(true, sfoldersToDisplay);
            }
            catch (Exception ex)
            {
                // On any listing failure, the input paths, position, flags and every setting are
                // collected into one comma-separated text. That text goes to the clipboard, the
                // user is told, and loading carries on.
                string sTextDump = "";
                sTextDump += ex.ToString() + ",";
                sTextDump += "sFoldersToDisplay:";
                foreach (string s in sfoldersToDisplay)
                {
                    sTextDump += s + ",";
                }
                sTextDump += ":EndOfsFoldersToDisplay,";
                sTextDump += x.ToString() + ",";
                sTextDump += y.ToString() + ",";
                sTextDump += itemsStartAt.ToString() + ",";
                sTextDump += bNextMenuCreated.ToString() + ",";
                sTextDump += "sSettings: ";
                foreach (string s in sSettings)
                {
                    sTextDump += s + ",";
                }
                sTextDump += ": endOfsSettings,";
                sTextDump += bMovingRight.ToString();
                sTextDump += ",";
                sTextDump += "================= end of debug data ====================";
                Clipboard.SetDataObject(sTextDump, true);
                MessageBox.Show("Sorry, a problem has occured with CSMenu. Debug data has been copied to your clipboard. Please email support@mail.example explaning what you were doing at the time along with the debug data. Hopefully I can then help you fix it, or fix it in the next release. Thanks!");
                // Nothing could be listed, so the menu goes on as an empty folder.
                folderList = new string[0];
                fileList = new string[0];
            }
            imgArrowsByFolders = new PictureBox[folderList.Length];

            lblItems = new Label[fileList.Length];
            lblFolders = new Label[folderList.Length];
            //Define PictureBoxes
            imgItems = new PictureBox[fileList.Length];
            imgFolder = new PictureBox[folderList.Length];
            // File tags start after the last folder; for example, 3 folders give the files tags 3,
            // 4 and 5.
            itemsStartAt = folderList.Length;

            // One row per folder: an icon at the left of the current column, then a label, plus an
            // arrow that AutoWidth later moves to the label's right end.
            for (int i = 0; i < folderList.Length; i++)
            {
                string fixPath = "";
                string folderNameOnly = "";
                imgFolder[i] = new PictureBox();
                imgFolder[i].Image = folderIcon;

                imgFolder[i].Height = nIconSize;
                imgFolder[i].Width = nIconSize;

                imgFolder[i].SizeMode = PictureBoxSizeMode.CenterImage;
                imgFolder[i].Top = nTop;
                imgFolder[i].Left = nLeft;
                imgFolder[i].BackColor = iconBackColour;
                this.Controls.Add(imgFolder[i]);

                imgArrowsByFolders[i] = new PictureBox();
                imgArrowsByFolders[i].Image = arrowIcon;
                imgArrowsByFolders[i].SizeMode = PictureBoxSizeMode.AutoSize;
                imgArrowsByFolders[i].BackColor = cMenuNOThighlighted;
                this.Controls.Add(imgArrowsByFolders[i]);
                // Kept in front of the row's label, which the arrow overlaps once AutoWidth moves
                // it to the label's right end.
                imgArrowsByFolders[i].BringToFront();

                // Takes the text after the last separator, ignoring trailing ones. Example:
                // C:\Menu\Games\ gives Games.
                fixPath = folderList[i];
                fixPath = fixPath.TrimEnd(Path.DirectorySeparatorChar);
                for (int k = (fixPath.Length - 1); k >= 0; k--)
                {
                    if (fixPath[k] == Path.DirectorySeparatorChar)
                    {
                        break;
                    }
                    else
                    {
                        folderNameOnly = fixPath[k] + folderNameOnly;
                    }
                }
                fixPath = folderNameOnly;
                //See which should be outputted, "LocaliseResourceName" or "Folder"
                string sLocalisedReturnedString = LocalizationString.ReturnLocalizedFileName(folderList[i] + "\\LocalizedResourceName", iconSet.sShortcutFileName, iconSet.sShortcutLocalName);
                lblFolders[i] = new Label();
                if (sLocalisedReturnedString != "")
                {
                    lblFolders[i].Text = sLocalisedReturnedString;
                }
                else
                {
                    lblFolders[i].Text = fixPath;
                }
                
                lblFolders[i].Font = ItemsAndFoldersFont;
                lblFolders[i].TextAlign = ContentAlignment.MiddleLeft;
                lblFolders[i].Top = nTop;
                lblFolders[i].Left = nLeft + imgFolder[i].Width;
                lblFolders[i].Height = nIconSize;
                lblFolders[i].Width = nWidth - imgFolder[i].Width;
                lblFolders[i].Tag = i.ToString();
                lblFolders[i].MouseEnter += new EventHandler(ChangeColour);
                lblFolders[i].MouseLeave += new EventHandler(ChangeColourBack);
                // Both click and hover open the submenu, so resting the pointer on a folder is
                // enough.
                lblFolders[i].Click += new EventHandler(MenuToExtendClicked);
                lblFolders[i].MouseHover += new EventHandler(MenuToExtendClicked);
                lblFolders[i].Tag = i.ToString();
                lblFolders[i].AutoSize = false;
                this.Controls.Add(lblFolders[i]);
                //need to increase y!
                nNoOfalreadyAdded = i + 1;
                nTop += nIconSize;
                // Wrapping rule, repeated for files. When the next row's top reaches 50 pixels
                // above the screen height, the form first moves up one row while its top is more
                // than one row below the screen top. Only after that does a new column start, at
                // nTop 0 and nWidth further right, widening the form. Example: height 1080, Top
                // 900, rows of 24: at nTop 132, 1032 >= 1030, so Top becomes 876.
                if (((nTop) + (this.Top)) >= (Screen.PrimaryScreen.Bounds.Height - 50))
                {
                    if (this.Top > nIconSize)
                    {
                        this.Top -= nIconSize;
                    }
                    else
                    {
                        nTop = 0;
                        nLeft += nWidth;
                        nOfColums++;
                        this.Width += nWidth;
                        // A menu opening leftwards grows toward the left, so it stays beside its
                        // parent.
                        if (!bMovingRight)
                        {
                            this.Left -= nWidth;
                        }
                    }

                }
                if ((imgFolder[i].Width + lblFolders[i].Width) > nNewBigWidth)
                {
                    nNewBigWidth = imgFolder[i].Width + lblFolders[i].Width;
                }
                //Align the arrow to the middle of the height of labelfolder
                imgArrowsByFolders[i].Top = (lblFolders[i].Height / 2) - (imgArrowsByFolders[i].Height / 2) + imgFolder[i].Top;
            }

            //Define labels etc
            itemsStartAt = nNoOfalreadyAdded;
            // One row per file, continuing in the same column and position after the last folder.
            for (int i = 0; i < fileList.Length; i++)
            {
                IconExtractorExample.IconExtractor iconExtractor = new IconExtractorExample.IconExtractor();
                imgItems[i] = new PictureBox();
                imgItems[i].Left = nLeft;
                imgItems[i].Top = nTop;
                imgItems[i].BackColor = iconBackColour;
                this.Controls.Add(imgItems[i]);

                lblItems[i] = new Label();
                string fileListNodir = fileList[i];
                string fileListNodirONLY = "";
                // Keeps the text after the last separator, e.g. C:\Menu\Notepad.lnk gives
                // Notepad.lnk.
                for (int k = (fileListNodir.Length - 1); k > 0; k--)
                {
                    if (fileListNodir[k] == Path.DirectorySeparatorChar)
                    {
                        break;
                    }
                    fileListNodirONLY = fileListNodir[k] + fileListNodirONLY;
                }
                // fileListNodir keeps the extension and names the icon files below, while
                // fileListNodirONLY loses a .lnk ending for display. For example, Notepad.lnk is
                // cached as Notepad.lnk.bmp and shown as Notepad.
                fileListNodir = fileListNodirONLY;
                if (fileListNodirONLY.EndsWith(".lnk"))
                {
                    fileListNodirONLY = fileListNodirONLY.Remove(fileListNodirONLY.Length - 4, 4);
                }

                //See which should be outputted, "LocaliseResourceName" or "File"
                string sLocalisedReturnedString = LocalizationString.ReturnLocalizedFileName(fileList[i], iconSet.sShortcutFileName, iconSet.sShortcutLocalName);
                if (sLocalisedReturnedString != "")
                {
                    lblItems[i].Text = sLocalisedReturnedString;
                }
                else
                {
                    lblItems[i].Text = fileListNodirONLY;
                }
                // The first file creates the font, and the other files share that one instance.
                if (i == 0)
                {
                    lblItems[i].Font = new Font(sSettings[14], Convert.ToInt32(Math.Round(Convert.ToDecimal(sSettings[17]))));
                }
                else
                {
                    lblItems[i].Font = lblItems[i - 1].Font;
                }
                lblItems[i].TextAlign = ContentAlignment.MiddleLeft;
                imgItems[i].SizeMode = PictureBoxSizeMode.CenterImage;

                imgItems[i].Height = Convert.ToInt32(sSettings[16]);
                imgItems[i].Width = imgItems[i].Height; //Same as icon height

                // Called before the icon search because it also sets iconIndex for the DLL case.
                string sRealLocation = GetRealLocationOfLNK(fileList[i]);
                bool bGotTheIcon = false;
                bool bSpecializedIcon = false;
                // Icon lookup order: first an icon-set entry whose key ends the path; then, for
                // shortcuts, ICONS/<name>.ico; then a cached bitmap; last, extraction from the
                // file itself.
                for (int k = 0; k < iconSet.sIconsRelateTo.Length; k++)
                {
                    if (fileList[i].ToUpper().EndsWith(iconSet.sIconsRelateTo[k].ToUpper()))
                    {
                        bSpecializedIcon = true;
                        bGotTheIcon = true;
                        imgItems[i].Image = iconSet.bAllIcons[k];
                        // Images wider than 16 pixels are scaled to fit the square box.
                        if (imgItems[i].Image.Size.Width > 16)
                        {
                            imgItems[i].SizeMode = PictureBoxSizeMode.Zoom;
                        }
                        break;
                    }
                }
                if (fileList[i].ToUpper().EndsWith(".LNK") && File.Exists("ICONS/" + fileListNodir + ".ico") && !bGotTheIcon)
                {
                    imgItems[i].Image = Image.FromFile("ICONS/" + fileListNodir + ".ico");
                    bGotTheIcon = true;
                }
                else if (File.Exists("graphics/cached_icons/" + fileListNodir + ".bmp") && !bGotTheIcon)
                {
                    imgItems[i].Image = Image.FromFile("graphics/cached_icons/" + fileListNodir + ".bmp");
                    if (imgItems[i].Image.Size.Width > 16)
                    {
                        imgItems[i].SizeMode = PictureBoxSizeMode.Zoom;
                    }
                }
                else
                {
                    if (!bGotTheIcon)
                    {
                        // iconIndex was set by the GetRealLocationOfLNK call for this same file.
                        if (sRealLocation.ToUpper().EndsWith("DLL"))
                        {
                            imgItems[i].Image = iconExtractor.ExtractFromDLL(sRealLocation, iconIndex).ToBitmap();
                            imgItems[i].SizeMode = PictureBoxSizeMode.Zoom;
                        }
                        else
                        {
                            //NORMAL
                            imgItems[i].Image = iconExtractor.Extract(sRealLocation, IconExtractorExample.IconSize.Small).ToBitmap();
                        }
                    }
                    // Extracted icons are written to the cache, so later menus read the bitmap
                    // instead. Icon-set images are not cached, and when one matched, this whole
                    // branch does nothing.
                    if (!bSpecializedIcon)
                    {
                        imgItems[i].Image.Save("graphics/cached_icons/" + fileListNodir + ".bmp");
                    }
                }

                lblItems[i].Top = nTop;
                lblItems[i].Left = imgItems[i].Left + imgItems[i].Width;
                lblItems[i].Height = Convert.ToInt32(sSettings[16]);
                lblItems[i].AutoSize = false;
                lblItems[i].Width = Convert.ToInt32(sSettings[15]) - imgItems[i].Width;
                lblItems[i].MouseEnter += new EventHandler(ChangeColour);
                lblItems[i].Click += new EventHandler(Menufrm_Click);
                lblItems[i].MouseLeave += new EventHandler(ChangeColourBack);
                // File tags continue after the folders; for example, file 0 after 3 folders gets
                // tag 3.
                lblItems[i].Tag = (i + itemsStartAt).ToString();
                this.Controls.Add(lblItems[i]);
                //need to increase y!
                nTop += nIconSize;
                // Same wrapping as for folders, but a new column also takes 50 pixels off the
                // height and does not shift a leftward menu.
                if (((nTop) + (this.Top)) >= (Screen.PrimaryScreen.Bounds.Height - 50))
                {
                    if (this.Top > nIconSize)
                    {
                        this.Top -= nIconSize;
                    }
                    else
                    {
                        nTop = 0;
                        nLeft += nWidth;
                        nOfColums++;
                        this.Width += nWidth;
                        this.Height -= 50;
                    }
                }
                if ((imgItems[i].Width + lblItems[i].Width) > nNewBigWidth)
                {
                    nNewBigWidth = imgItems[i].Width + lblItems[i].Width;
                }
                lblItems[i].AutoSize = false;
            }
            // With no text and no control box, the window shows no title bar.
            ControlBox = false;
            this.Text = "";
            this.Height = 0;
            // nLeft still 0 means everything fit in one column. The height is then the row count
            // times the row height, plus 7; for example, 2 folders and 3 files at 24 pixels give
            // 127.
            if (nLeft == 0)
            {
                int CorrectHeight = 0;
                if (lblItems.Length != 0)
                {
                    CorrectHeight += lblItems.Length * nIconSize;
                }
                if (lblFolders.Length != 0)
                {
                    CorrectHeight += lblFolders.Length * nIconSize;

                }
                //EMPTY DIR
                if (lblFolders.Length == 0 && lblItems.Length == 0)
                {
                    // Empty folder: a tool-window frame around a single label with the text from
                    // setting 18, and the form as wide as that label.
                    this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                    CorrectHeight = nIconSize - 10;
                    Label lblEmptyFolder = new Label();
                    lblEmptyFolder.Text = sSettings[18];
                    lblEmptyFolder.Font = new Font(sSettings[14], Convert.ToInt32(Math.Round(Convert.ToDecimal(sSettings[17]))));
                    lblEmptyFolder.AutoSize = true;
                    lblEmptyFolder.Left = 0;
                    lblEmptyFolder.Height = 10 - (lblEmptyFolder.Height / 2);
                    this.Controls.Add(lblEmptyFolder);
                    this.Width = lblEmptyFolder.Width;
                }
                // A single row also uses the tool-window frame.
                if (lblFolders.Length + lblItems.Length == 1)
                {
                    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
                }

                this.Height = (CorrectHeight + 7);
            }
            else
            {
                // Several columns fill the working area from the form's top down.
                this.Height = Screen.PrimaryScreen.WorkingArea.Height - this.Top;
            }
            // AutoWidth runs last because it measures the finished labels and uses the nOfColums
            // counted above.
            AutoWidth();
            this.Visible = true;
        }

        /// <summary>
        /// File click: maps the tag back to a fileList index and starts shortcuts through Process.
        /// Any click then sets MinimumSize, which parents relay upward through MinimumSizeChanged.
        /// </summary>
        private void Menufrm_Click(object sender, EventArgs e)
        {
            Label lbl = (Label)sender;
            int nTag = Convert.ToInt32(lbl.Tag);
            nTag -= itemsStartAt;
            if (fileList[nTag].EndsWith(".lnk"))
            {
                IWshRuntimeLibrary.IWshShell wsh = new IWshRuntimeLibrary.WshShellClass();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(fileList[nTag]);
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo.FileName = fileList[nTag];
                proc.Start();
            }
            this.MinimumSize = new System.Drawing.Size(10, 10);
        }

        /// <summary>
        /// Returns the file whose icon is shown: a shortcut's target, or the icon file of a
        /// shortcut without a target. Other paths come back unchanged. Also sets iconIndex, that
        /// shortcut's icon index or else 0, which DLL extraction uses right after.
        /// </summary>
        private string GetRealLocationOfLNK(string lnk)
        {
            // Reset first, so a path that is not a target-less shortcut leaves 0 for the caller.
            iconIndex = 0;
            if (lnk.EndsWith(".lnk"))
            {
                IWshRuntimeLibrary.IWshShell wsh = new IWshRuntimeLibrary.WshShellClass();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(lnk);
                // A shortcut with no target carries only an icon location of the form path,index;
                // the index goes to iconIndex.
                if (shortcut.TargetPath == "")
                {
                    //It's an icon!
                    string lnkIcon = shortcut.IconLocation;
                    string[] sIconAndIndex = lnkIcon.Split(',');
                    lnkIcon = sIconAndIndex[0];
                    iconIndex = Convert.ToInt32(sIconAndIndex[1]); //Get Index for LoadLibrary
                    // Only the first %NAME% pair is expanded, and the rest of the path is
                    // upper-cased. For example, %windir%\a.dll becomes the value of WINDIR
                    // followed by \A.DLL.
                    if (lnkIcon.Contains("%"))
                    {
                        //Contains %windir% or anything else!
                        int nPosition = 0;
                        string sVariable = "";
                        for (; (lnkIcon[nPosition] != '%'); nPosition++) { }
                        sVariable += lnkIcon[nPosition];
                        nPosition++;
                        for (; (lnkIcon[nPosition] != '%'); nPosition++)
                        {
                            sVariable += lnkIcon[nPosition];
                        }
                        sVariable += '%';
                        lnkIcon = lnkIcon.ToUpper().Replace(sVariable.ToUpper(), System.Environment.ExpandEnvironmentVariables(sVariable.ToUpper()));
                    }
                    // An empty icon path falls back to the shortcut itself.
                    if (lnkIcon == "")
                    {
                        return lnk;
                    }
                    return lnkIcon;
                }
                else if (shortcut.TargetPath == "C:\\Windows\\system32\\rundll32.exe")
                {
                    return lnk;
                }
                else
                {
                    return shortcut.TargetPath;
                }
            }
            return lnk;
        }
        /// <summary>
        /// Opens the submenu for a hovered or clicked folder, replacing any open one. The folder's
        /// entry is read again with GetContentsofFolder and split on commas, because merged
        /// same-named subfolders come back as one comma-joined entry and the child Menufrm lists
        /// them together.
        /// </summary>
        private void MenuToExtendClicked(object sender, EventArgs e)
        {
            this.BringToFront();
            int nWidth = Convert.ToInt32(sSettings[15]);
            if (bNextMenuCreated)
            {
                nextMenu.Close();
                bNextMenuCreated = false;
            }
            Label lbl = (Label)sender;
            int nSelected = Convert.ToInt32(lbl.Tag);
            string[] allFilesinDir;
            if (nSelected < itemsStartAt)
            {
                allFilesinDir = GetContentsofFolder(false, sfoldersToDisplay);
            }
            else
            {
                nSelected -= itemsStartAt;
                allFilesinDir = GetContentsofFolder(true, sfoldersToDisplay);
            }
            string sNextString = allFilesinDir[nSelected];
            string[] sNextSFolder = sNextString.Split(',');
            if (!bNextMenuCreated)
            {
                Point nextPoint = new Point();

                // The child opens to the left when a child one row wide, placed at this label's
                // right edge, would pass the working area's width. Example: Left 1700, label at 16
                // and 184 wide, row width 200 gives 2100 > 1920 on a 1920 area, so it goes left.
                if ((this.Left + lbl.Left + lbl.Width + nWidth) > Screen.PrimaryScreen.WorkingArea.Width)
                {
                    bMovingRight = false;

                }
                else
                {
                    bMovingRight = true;
                }
                if (bMovingRight)
                {
                    nextPoint.X = this.Left + lbl.Left + lbl.Width;
                    nextPoint.Y = this.Top + lbl.Top;

                }
                else
                {
                    // This leftward X is only provisional: it is this menu's own width to the left
                    // of the label, plus one row width when the label is past the first column.
                    nextPoint.X = this.Left + lbl.Left - nAutoWidthSize;
                    if (lbl.Left >= nWidth)
                    {
                        nextPoint.X += nWidth;
                    }
                    nextPoint.Y = this.Top + lbl.Top;
                }
                    nextMenu = new Menufrm(sNextSFolder, nextPoint.X, nextPoint.Y, bMovingRight, iconSet);
                nextMenu.MinimumSizeChanged += new EventHandler(nextMenu_MinimumSizeChanged);
                nextMenu.FormClosed += new FormClosedEventHandler(nextMenu_FormClosed);

                bNextMenuCreated = true;
            }
            // Show runs the child's Menu_Load, after which its nAutoWidthSize is known, so a
            // leftward child is moved to end exactly at this menu's left edge.
            nextMenu.Show();
            if (!bMovingRight)
            {
                nextMenu.Left = this.Left - nextMenu.nAutoWidthSize;
            }
        }

        /// <summary>
        /// With true, the full paths of the files in all the given folders, in file-name order and
        /// without desktop.ini. With false, their subfolders in name order, where same-named
        /// subfolders (case ignored) make one entry of their paths joined with ",".
        /// </summary>
        private string[] GetContentsofFolder(bool bFiles, string[] sFolders)
        {
            // Each entry pairs a name with its path or comma-joined paths. Sorting uses the name,
            // but only the paths are returned.
            List<string[]> sNamesAndPaths = new List<string[]>();
            foreach (string sFolder in sFolders)
            {
                DirectoryInfo di = new DirectoryInfo(sFolder);
                FileSystemInfo[] fsContents = bFiles ? (FileSystemInfo[])di.GetFiles() : di.GetDirectories();
                foreach (FileSystemInfo fsi in fsContents)
                {
                    if (bFiles && fsi.Name.Equals("desktop.ini", StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Only folders are merged, for example C:\A\Games and D:\B\Games become
                    // C:\A\Games,D:\B\Games. Two same-named files stay two entries.
                    string[] sSameName = bFiles ? null : sNamesAndPaths.Find(s => s[0].Equals(fsi.Name, StringComparison.OrdinalIgnoreCase));
                    if (sSameName != null)
                        sSameName[1] += "," + fsi.FullName;
                    else
                        sNamesAndPaths.Add(new string[] { fsi.Name, fsi.FullName });
                }
            }
            return sNamesAndPaths.OrderBy(s => s[0], StringComparer.OrdinalIgnoreCase).Select(s => s[1]).ToArray();
        }

        /// <summary>
        /// Clearing the flag lets ChangeColourBack un-highlight rows again and stops ChangeColour
        /// and MenuToExtendClicked from closing this child again.
        /// </summary>
        void nextMenu_FormClosed(object sender, FormClosedEventArgs e)
        {
            bNextMenuCreated = false;
            this.BringToFront();
        }

        /// <summary>
        /// Relays a launched file's signal: setting this menu's MinimumSize raises the same event
        /// for this menu's own parent.
        /// </summary>
        void nextMenu_MinimumSizeChanged(object sender, EventArgs e)
        {
            this.MinimumSize = new System.Drawing.Size(10, 10);
        }
        /// <summary>
        /// Leaving across the left edge closes this menu, and through FormClosing its submenus too;
        /// leaving in any other direction keeps it open.
        /// </summary>
        private void Menufrm_MouseLeave(object sender, EventArgs e)
        {
            if (Cursor.Position.X < this.Left)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Closes the child first. The child's own FormClosing does the same, so the whole chain
        /// below this menu closes.
        /// </summary>
        private void Menufrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (nextMenu != null)
            {
                nextMenu.Close();
                bNextMenuCreated = false;
            }
        }
        /// <summary>
        /// Gives every label a common width based on the longest name. Each label's natural width
        /// is measured by turning AutoSize on, then its old size is restored; every label then gets
        /// that width plus 30. The form is that width plus 35 per column, so for example 150 and 2
        /// columns give 370.
        /// </summary>
        private void AutoWidth()
        {
            int nNewBigWidth = 0;
            if (lblItems.Length != 0 || lblFolders.Length != 0)
            {

                for (int i = 0; i < lblFolders.Length; i++)
                {
                    Size sLblFolderSize = lblFolders[i].Size;
                    lblFolders[i].AutoSize = true;
                    if (lblFolders[i].Width > nNewBigWidth)
                    {
                        nNewBigWidth = lblFolders[i].Width + imgFolder[i].Width;
                    }
                    lblFolders[i].AutoSize = false;
                    lblFolders[i].Size = sLblFolderSize;
                }
                for (int i = 0; i < lblItems.Length; i++)
                {
                    Size sLblFolderSize = lblItems[i].Size;
                    lblItems[i].AutoSize = true;
                    if (lblItems[i].Width > nNewBigWidth)
                    {
                        nNewBigWidth = lblItems[i].Width + imgItems[i].Width;
                    }
                    lblItems[i].AutoSize = false;
                    lblItems[i].Size = sLblFolderSize;
                }
                for (int i = 0; i < lblFolders.Length; i++)
                {
                    lblFolders[i].Width = nNewBigWidth - imgFolder[i].Width + 30;
                }
                for (int i = 0; i < lblItems.Length; i++)
                {
                    lblItems[i].Width = nNewBigWidth - imgItems[i].Width + 30;
                }

                this.Width = (nNewBigWidth + 35) * nOfColums;
                //Align Arrows
                for (int i = 0; i < imgArrowsByFolders.Length; i++)
                {
                    // Arrows sit 4 pixels in from the right end of each folder label.
                    imgArrowsByFolders[i].Left = lblFolders[i].Left + lblFolders[i].Width - imgArrowsByFolders[i].Width - 4;
                }
                // Stored before the column layout is redone; parents use it to place leftward
                // submenus.
                nAutoWidthSize = this.Width;
                // With several columns, each row's column is recovered by dividing its label's
                // Left by the row width from settings. Icon and label then move to the column
                // number times (widest + 30). Example: with row width 200 and icon 16, a label at
                // 216 is in column 1.
                if (nOfColums > 1)
                {
                    int nCorrectWidth = Convert.ToInt32(sSettings[15]);
                    //Fixes all ICONS and arrows, to recalculte into columns
                    for (int i = 0; i < lblFolders.Length; i++)
                    {
                        int nColumn = lblFolders[i].Left / nCorrectWidth;
                        imgFolder[i].Left = nColumn * (nNewBigWidth + 30);
                        lblFolders[i].Left = nColumn * (nNewBigWidth + 30) + imgFolder[i].Width;
                        imgArrowsByFolders[i].Left = lblFolders[i].Left + lblFolders[i].Width - imgArrowsByFolders[i].Width - 4;
                    }
                    for (int i = 0; i < lblItems.Length; i++)
                    {
                        int nColumn = lblItems[i].Left / nCorrectWidth;
                        imgItems[i].Left = nColumn * (nNewBigWidth + 30);
                        lblItems[i].Left = nColumn * (nNewBigWidth + 30) + imgItems[i].Width;
                    }
                }
            }
        }
    }
}
