/*
 * Keeps a popup menu hidden off-screen and shows it whenever a client connects to the named pipe
 * "CSMenu". On load it reads settings from LoadSettings as an index-based string array that holds
 * colours, font, labels and flags. It then builds one row for each .ini file under
 * settings_files/main_menu, sorted by file name, and adds an optional shut-down row at the bottom.
 * A 50 ms timer starts a background thread that waits on the pipe; that thread sets bDisplayNOW,
 * and the next tick positions and shows the menu. Hovering or clicking a row opens a Menufrm
 * submenu beside it, and KillToBackground hides everything and arms the pipe wait again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Pipes;

namespace CSMenu
{
    public class Form1 : Form
    {
        //Declare variables and instances

        private IContainer components;
        Label label3;
        PictureBox pictureBox1;
        PictureBox pictureBox2;
        PictureBox pictureBox3;
        NotifyIcon notifyIcon1;
        System.Windows.Forms.Timer connectionChecker = new System.Windows.Forms.Timer();
        Menufrm frmNextMenu;
        /// <summary>
        /// True while frmNextMenu holds an open submenu; every handler that closes the submenu
        /// resets it.
        /// </summary>
        bool bFrmNextMenuIsOpen;
        bool bWasPreviousLabelABreaker;
        /// <summary>
        /// False only between the shut-down click and the KillToBackground call that follows it.
        /// </summary>
        bool bOKtowait = true;
        /// <summary>
        /// Sorted .ini files; an index here matches the same index in lblMenuItem, imgIcons and
        /// imgArrowsByMenus, and the Tag of each row label.
        /// </summary>
        System.IO.FileInfo[] fiCurrentDirectoriesFiles;
        Label[] lblMenuItem;
        PictureBox[] imgIcons;
        PictureBox[] imgArrowsByMenus;
        string[] sSettings;
        /// <summary>
        /// Count of "Breaker" rows built so far; each one pulls every later row up by 27 px.
        /// </summary>
        int nBreakerCount;
        /// <summary>
        /// Tag of the label last entered: -2 for the shut-down label3, 0 or more for a row. It
        /// starts at 0, so the first LblEnter resets row 0.
        /// </summary>
        int nCurrentItemSelected;
        Color cMenuHighlighted;
        Color cMenuNOThighlighted;
        Color cTextHighlightedForeColour;
        Color cTextNOThighlightedForeColour;
        Form2 hidden;
        /// <summary>
        /// When true, the next timer tick starts a new pipe-wait thread and clears it again.
        /// </summary>
        bool bOKtoCheckConnection;
        /// <summary>
        /// Set by the wait thread once a client connects; the timer tick reacts to it on the UI
        /// thread.
        /// </summary>
        bool bDisplayNOW;
        GrayedOut frmGrayedOutBackground;
        AllIcons iconSet;
        System.Threading.Thread t;
        bool bShouldHaveJustMovedForm2;

        // Creates a shadowing effect around the menu.

        private const int CS_DROPSHADOW = 0x00020000;
        /// <summary>
        /// ORs the drop-shadow bit into the class style so the base form's own flags are kept.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                notifyIcon1.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// label3's Tag "-2" is what LblEnter and LblLeave use to tell the shut-down row from the
        /// numbered rows.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            label3 = new Label();
            pictureBox1 = new PictureBox();
            pictureBox2 = new PictureBox();
            pictureBox3 = new PictureBox();
            notifyIcon1 = new NotifyIcon(components);
            ((ISupportInitialize)pictureBox1).BeginInit();
            ((ISupportInitialize)pictureBox2).BeginInit();
            ((ISupportInitialize)pictureBox3).BeginInit();
            this.SuspendLayout();
            // 
            // label3
            // 
            label3.BackColor = SystemColors.Control;
            label3.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label3.ForeColor = Color.Black;
            label3.Location = new Point(69, 0);
            label3.Name = "label3";
            label3.Size = new Size(225, 32);
            label3.TabIndex = 2;
            label3.Tag = "-2";
            label3.Text = "Shut Down";
            label3.TextAlign = ContentAlignment.MiddleLeft;
            label3.Click += new EventHandler(label3_Click);
            label3.MouseHover += new EventHandler(label3_MouseHover);
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = Color.Black;
            pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            pictureBox1.Location = new Point(0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(21, 200);
            pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 3;
            pictureBox1.TabStop = false;
            pictureBox1.Click += new EventHandler(pictureBox1_Click);
            // 
            // pictureBox2
            // 
            pictureBox2.Location = new Point(22, 2);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(45, 32);
            pictureBox2.TabIndex = 4;
            pictureBox2.TabStop = false;
            pictureBox2.Tag = "-1";
            // 
            // pictureBox3
            // 
            pictureBox3.BackColor = Color.Red;
            pictureBox3.Location = new Point(0, 0);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(21, 200);
            pictureBox3.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox3.TabIndex = 5;
            pictureBox3.TabStop = false;
            // 
            // notifyIcon1
            // 
            notifyIcon1.Icon = ((Icon)(resources.GetObject("notifyIcon1.Icon")));
            notifyIcon1.Text = "CSMenu";
            notifyIcon1.Visible = true;
            notifyIcon1.BalloonTipClicked += new EventHandler(notifyIcon1_BalloonTipClicked);
            notifyIcon1.Click += new EventHandler(notifyIcon1_Click);
            notifyIcon1.MouseDoubleClick += new MouseEventHandler(notifyIcon1_MouseDoubleClick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(291, 194);
            this.Controls.Add(pictureBox3);
            this.Controls.Add(pictureBox2);
            this.Controls.Add(pictureBox1);
            this.Controls.Add(label3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "CSMenu";
            this.TransparencyKey = Color.Maroon;
            this.Load += new EventHandler(Form1_Load);
            this.DoubleClick += new EventHandler(Form1_DoubleClick);
            this.Click += new EventHandler(Form1_Click);
            this.Move += new EventHandler(Form1_Move);
            this.FormClosing += new FormClosingEventHandler(Form1_FormClosing);
            ((ISupportInitialize)pictureBox1).EndInit();
            ((ISupportInitialize)pictureBox2).EndInit();
            ((ISupportInitialize)pictureBox3).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // Start up method.

       public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: settings must be loaded before the colours and fonts are read, and the
        /// rows must be built before the bottom controls are aligned to the final Height.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            
            this.Visible = false;
            this.Hide();
            iconSet = new AllIcons();
            AllIcons.LoadIcons(ref iconSet.bAllIcons, ref iconSet.sIconsRelateTo);
            AllIcons.LoadLocalStrings(ref iconSet.sShortcutFileName, ref iconSet.sShortcutLocalName);
            bOKtoCheckConnection = false;
            sSettings = LoadSettings.GetSettingsFromFile();
            // Settings 4–6 give the highlighted back colour, 10–12 the normal back colour, 7–9 the
            // highlighted text and 1–3 the normal text. A non-numeric entry makes Convert.ToInt32
            // throw, and a value outside 0–255 makes FromArgb throw.
            cMenuHighlighted = Color.FromArgb(Convert.ToInt32(sSettings[4]), Convert.ToInt32(sSettings[5]), Convert.ToInt32(sSettings[6]));
            cMenuNOThighlighted = Color.FromArgb(Convert.ToInt32(sSettings[10]), Convert.ToInt32(sSettings[11]), Convert.ToInt32(sSettings[12]));
            cTextHighlightedForeColour = Color.FromArgb(Convert.ToInt32(sSettings[7]), Convert.ToInt32(sSettings[8]), Convert.ToInt32(sSettings[9]));
            cTextNOThighlightedForeColour = Color.FromArgb(Convert.ToInt32(sSettings[1]), Convert.ToInt32(sSettings[2]), Convert.ToInt32(sSettings[3]));
            // Setting 13 turns on the hidden Form2; when that form's text changes, the menu is
            // sent to the background.
            if (Convert.ToBoolean(sSettings[13]))
            {
                hidden = new Form2();
                hidden.TextChanged += new EventHandler(hidden_TextChanged);
                hidden.Top = -2000;
                hidden.Top = 0;
                hidden.bShouldHaveMovedToTop = true;
                hidden.Show();
            }
            // With label3 at 32 px this starts the form at 52 px, before any rows are added.
            this.Height = label3.Height + 20;

            // Setting 24 false drops the shut-down row: Height shrinks by 32 − 25 = 7, so 52
            // becomes 45.
            if (!Convert.ToBoolean(sSettings[24]))
            {
                pictureBox2.Visible = false;
                label3.Visible = false;
                this.Height -= label3.Height - 25;
            }
            else
            {
                // Setting 14 is the font family and setting 23 the point size, the same pair used
                // for every row; setting 20 is the shut-down text.
                label3.Font = new Font(sSettings[14], Convert.ToInt32(sSettings[23]));
                pictureBox2.Image = Image.FromFile("graphics/main_menu_icons/Shut Down.ico");
                pictureBox2.SizeMode = PictureBoxSizeMode.CenterImage;
                label3.Text = sSettings[20];
                label3.MouseEnter += new EventHandler(LblEnter);
                label3.MouseLeave += new EventHandler(LblLeave);
            }

            // Adds 32 px to Height for each row and takes 27 px back for each breaker, so it must
            // run before the bottom alignment below.
            CreateOptionsBasedOnfiCurrentDirectoriesFiles();
            pictureBox3.SendToBack();
            this.Text = "";
            this.ControlBox = false;
            Location = LocationOfMenu();
            this.BackColor = cMenuNOThighlighted;
            label3.BackColor = cMenuNOThighlighted;
            pictureBox1.Left = 0;
            pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            // Bottom-aligns the side strip, the shut-down label and its icon against the final
            // Height.
            pictureBox1.Top = this.Height - pictureBox1.Height;
            label3.Top = this.Height - label3.Height;
            pictureBox2.Left = pictureBox1.Width;
            // The icon fills the gap between the side strip and the label's left edge of 69 px.
            pictureBox2.Width = label3.Left - pictureBox1.Width;
            pictureBox2.Height = label3.Height;
            pictureBox2.Top = this.Height - pictureBox2.Height;
            pictureBox3.BackColor = Color.FromArgb(2, 158, 251);
            pictureBox3.Top = 0;
            pictureBox3.Height = this.Height;
            // Parks the form far above the screen; LocationOfMenu recomputes the real spot each
            // time the menu is shown.
            this.Top = -2002;
            this.Height += 4;
            this.Hide();
            // bOKtoCheckConnection is set last, so the first tick after loading starts the first
            // pipe wait.
            connectionChecker.Tick += new EventHandler(connectionChecker_Tick);
            connectionChecker.Interval = 50;
            connectionChecker.Enabled = true;
            bOKtoCheckConnection = true;
        }

        /// <summary>
        /// Each tick is in one of two states: start one wait thread when allowed, or show the menu
        /// once a connection has been flagged. Clearing the flag first means only one thread starts
        /// until KillToBackground sets it again.
        /// </summary>
        void connectionChecker_Tick(object sender, EventArgs e)
        {
            if(bOKtoCheckConnection)
            {
                bOKtoCheckConnection = false;
                t = new System.Threading.Thread(new System.Threading.ThreadStart(WaitForIncomingConnection));
                // A background thread, so a wait still blocked here does not keep the program
                // running after the menu closes.
                t.IsBackground = true;
                t.Start();
            }
            else if(bDisplayNOW)
            {
                OpenAfterCall();
                t.Abort();
            }
        }
      
        // When this triggers, it means that a link is being opend. Kill the tray program to background.

        void hidden_TextChanged(object sender, EventArgs e)
        {
            KillToBackground(1);
        }

        /// <summary>
        /// Example for a bottom taskbar with a working area 1040 px high and a form 200 px high:
        /// the result is (0, 840). For a left or right taskbar, Y is half the cursor's distance
        /// below the working-area top, so cursor Y 800 with area Y 0 gives 400.
        /// </summary>
        private Point LocationOfMenu()
        {

            StartMenuPosition sPos = WorkOutStartMenuPosition();

            switch (sPos)
            {
                default:
                case StartMenuPosition.Bottom:
                    return new Point(0, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
                case StartMenuPosition.Left:
                    return new Point(Screen.PrimaryScreen.WorkingArea.X,
                            (Cursor.Position.Y - Screen.PrimaryScreen.WorkingArea.Y) / 2);
                case StartMenuPosition.Right:
                    return new Point(Screen.PrimaryScreen.WorkingArea.Width - this.Width,
                        (Cursor.Position.Y - Screen.PrimaryScreen.WorkingArea.Y) / 2);
                case StartMenuPosition.Top:
                    return new Point(0, Screen.PrimaryScreen.WorkingArea.Y);
            }
        }

        /// <summary>
        /// Infers the taskbar edge by comparing the primary screen's working area with its bounds.
        /// The Left test must come first, because a left taskbar also narrows the width. For
        /// example, a 1920 px screen with a 60 px left bar has X 60 and is Left; with X 0 and width
        /// 1860 it is Right.
        /// </summary>
        private StartMenuPosition WorkOutStartMenuPosition()
        {

            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            if (workingArea.X > 0)
            {
                return StartMenuPosition.Left;
            }
            if (Screen.PrimaryScreen.WorkingArea.Width < Screen.PrimaryScreen.Bounds.Width)
            {
                return StartMenuPosition.Right;
            }
            if (Screen.PrimaryScreen.WorkingArea.Y > 0)
            {
                return StartMenuPosition.Top;
            }
            return StartMenuPosition.Bottom;
        }

        private void Form1_Click(object sender, EventArgs e)
        {
            if (bFrmNextMenuIsOpen)
            {
                frmNextMenu.Close();
                bFrmNextMenuIsOpen = false;
            }
        }

        /// <summary>
        /// The grey overlay is shown first so it sits under the dialog. Setting 29 picks
        /// AlternativeShutdown over Form3, and both dialogs use the same closed handler.
        /// </summary>
        private void label3_Click(object sender, EventArgs e)
        {
            frmGrayedOutBackground = new GrayedOut();
            frmGrayedOutBackground.Show();
            // Makes the following KillToBackground turn the timer off, so the menu cannot
            // reappear over the shutdown dialog.
            bOKtowait = false;
            KillToBackground(9);
            this.Hide();
            
            if (Convert.ToBoolean(sSettings[29]))
            {
                AlternativeShutdown frmStyledShutDown = new AlternativeShutdown();
                frmStyledShutDown.Show();
                frmStyledShutDown.BringToFront();
                frmStyledShutDown.FormClosed += new FormClosedEventHandler(frmXPStyleShutDown_FormClosed);

                return;
            }

            Form3 frmXPStyleShutDown = new Form3();
            frmXPStyleShutDown.Show();
            frmXPStyleShutDown.BringToFront();
            frmXPStyleShutDown.FormClosed += new FormClosedEventHandler(frmXPStyleShutDown_FormClosed);
        }

        /// <summary>
        /// Turns back on the timer that KillToBackground switched off for the shut-down click.
        /// bOKtoCheckConnection is already true, so the next tick starts a new wait.
        /// </summary>
        void frmXPStyleShutDown_FormClosed(object sender, FormClosedEventArgs e)
        {
            connectionChecker.Enabled = true;
            frmGrayedOutBackground.Close();
        }

        // I added an on-demand icon retriver system. (see \graphics\main_menu_icons)

        private void CreateOptionsBasedOnfiCurrentDirectoriesFiles()
        {
            // The whole build runs in one try block. A missing arrow.gif, a first line without
            // '|', or a bad font size shows the exception text and keeps only the rows already
            // added.
            try
            {
                Image imgArrow = Image.FromFile("graphics/arrow.gif");
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(Application.StartupPath);
                // The pattern is resolved under the startup folder. The ordinal, case-insensitive
                // sort orders rows by file name, so "a.ini" comes before "B.ini".
                fiCurrentDirectoriesFiles = dir.GetFiles("settings_files/main_menu/*.ini");
                Array.Sort(fiCurrentDirectoriesFiles, (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
                lblMenuItem = new Label[fiCurrentDirectoriesFiles.Length];
                imgIcons = new PictureBox[fiCurrentDirectoriesFiles.Length];
                imgArrowsByMenus = new PictureBox[fiCurrentDirectoriesFiles.Length];
                for (int I = 0; I < fiCurrentDirectoriesFiles.Length; I++)
                {
                    // Each row adds 32 px; a breaker later takes 27 back, for a net 5 px.
                    this.Height += 32;
                    lblMenuItem[I] = new Label();
                    // Example: row 3 with one breaker before it sits at 96 − 27 = 69.
                    lblMenuItem[I].Top = (I * 32) - (nBreakerCount * 27);
                    lblMenuItem[I].Left = 70;
                    if (bWasPreviousLabelABreaker)
                    {
                        bWasPreviousLabelABreaker = false;
                    }
                    
                    // Only the first line is used, in the form "label|target". A line with no '|'
                    // makes index 1 throw, which the catch below handles.
                    System.IO.TextReader tr = new System.IO.StreamReader(fiCurrentDirectoriesFiles[I].FullName);
                    string sLine = tr.ReadLine();
                    tr.Close();
                     
                    string[] sLineArr = sLine.Split('|');
                    sLine = sLineArr[1];
                    lblMenuItem[I].Text = sLineArr[0];
                    lblMenuItem[I].Font = new Font(sSettings[14], Convert.ToInt32(sSettings[23]));
                    lblMenuItem[I].TextAlign = ContentAlignment.MiddleLeft;
                    lblMenuItem[I].Width = this.Width - lblMenuItem[I].Left;
                    lblMenuItem[I].Height = 32;
                    lblMenuItem[I].Tag = I.ToString();
                    this.Controls.Add(lblMenuItem[I]);
                    imgArrowsByMenus[I] = new PictureBox();
                    imgArrowsByMenus[I].Image = imgArrow;
                    imgArrowsByMenus[I].SizeMode = PictureBoxSizeMode.AutoSize;
                    this.Controls.Add(imgArrowsByMenus[I]);
                    imgArrowsByMenus[I].BringToFront();
                    // The arrow sits three arrow-widths in from the right edge of the form at its
                    // current width.
                    imgArrowsByMenus[I].Left = this.Width - (imgArrowsByMenus[I].Width * 3);
                    imgArrowsByMenus[I].BackColor = this.BackColor;
                    // Centres the arrow on its row; a 10 px arrow on a 32 px row lands at row Top
                    // + 11.
                    imgArrowsByMenus[I].Top = (lblMenuItem[I].Height / 2) - (imgArrowsByMenus[I].Height / 2) + lblMenuItem[I].Top;
                    imgIcons[I] = new PictureBox();
                    imgIcons[I].Left = pictureBox1.Width;
                    imgIcons[I].Top = lblMenuItem[I].Top;
                    imgIcons[I].Width = lblMenuItem[I].Left - pictureBox1.Width;
                    imgIcons[I].Height = lblMenuItem[I].Height;
                    imgIcons[I].SizeMode = PictureBoxSizeMode.CenterImage;

                    // An icon file named exactly after the row text takes priority over any icon
                    // from the target.
                    if (System.IO.File.Exists("graphics/main_menu_icons/" + lblMenuItem[I].Text + ".ico"))
                    {
                        imgIcons[I].Image = Image.FromFile("graphics/main_menu_icons/" + lblMenuItem[I].Text + ".ico");
                    }
                    else
                    {
                        // Re-reads the whole first line, so sLine becomes "Name|target" rather
                        // than the target alone. The .EXE/.LNK tests look at the end of the full
                        // line, and the icon comes from the target part.
                        tr = new System.IO.StreamReader(fiCurrentDirectoriesFiles[I].FullName);
                        sLine = tr.ReadLine();
                        tr.Close();

                        // For an .EXE target, the icon is taken from the program at the path after
                        // the first '|'; any other target gets the generic image.
                        if (sLine.ToUpper().EndsWith(".EXE"))
                        {
                            imgIcons[I].Image = System.Drawing.Icon.ExtractAssociatedIcon(sLine.Split('|')[1]).ToBitmap();
                        }
                        else
                        {
                            imgIcons[I].Image = Image.FromFile("graphics/generic.gif");
                             
                        }
                    }
                    
                    this.Controls.Add(imgIcons[I]);
                    // A row whose text is "Breaker" becomes a separator instead of a menu item.
                    if (lblMenuItem[I].Text != "Breaker")
                    {
                        // For program and shortcut rows, hovering only closes any open submenu and
                        // the arrow is hidden. Clicking still goes to LblClickedOrHovered like any
                        // other row.
                        if (sLine.ToUpper().EndsWith(".EXE") || sLine.ToUpper().EndsWith(".LNK"))
                        {
                            lblMenuItem[I].MouseHover += new EventHandler(this.CloseAllWindows);
                            imgArrowsByMenus[I].Visible = false;
                        }
                        else
                        {
                            lblMenuItem[I].MouseHover += new EventHandler(this.LblClickedOrHovered);
                        }
                        lblMenuItem[I].MouseEnter += new EventHandler(this.LblEnter);
                        lblMenuItem[I].Click += new EventHandler(this.LblClickedOrHovered);
                        lblMenuItem[I].MouseLeave += new EventHandler(this.LblLeave);
                    }
                    else
                    {
                        // The separator becomes a 1 px grey line across the full width, 2 px
                        // lower, with no icon, arrow or mouse handlers.
                        imgIcons[I].Visible = false;
                        this.Height -= 27;
                        lblMenuItem[I].SendToBack();
                        imgArrowsByMenus[I].Visible = false;
                        bWasPreviousLabelABreaker = true;
                        nBreakerCount++;
                        lblMenuItem[I].Height = 1;
                        lblMenuItem[I].Width = this.Width;
                        lblMenuItem[I].Left = 0;
                        lblMenuItem[I].Top += 2;
                        lblMenuItem[I].BackColor = Color.FromArgb(159, 159, 159);

                    }
                   
                }

            }
            catch (Exception e)
            {

                MessageBox.Show(e.ToString());
            }
        }

        private void CloseAllWindows(object sender, EventArgs e)
        {
            if (bFrmNextMenuIsOpen)
            {
                frmNextMenu.Close();
                bFrmNextMenuIsOpen = false;
            }
        }

        /// <summary>
        /// Replaces any open submenu with one for the sender's row, found through its Tag.
        /// </summary>
        private void LblClickedOrHovered(Object sender, EventArgs e)
        {
            Label s = ((Label)(sender));
            if (bFrmNextMenuIsOpen)
            {
                CloseAllWindows(sender, e);
            }
            bool bGoingRight = true;
            Point ptLoc = new Point();
            // Opens to the right unless 280 px past the form's right edge would cross the
            // working-area width. Example: Left 0 and Width 291 gives 571, which fits on a 1920 px
            // area, so the submenu opens at X 291.
            if (this.Left + this.Width + 280 > Screen.PrimaryScreen.WorkingArea.Width)
            {
                bGoingRight = false;
                ptLoc.X = this.Left - this.Width;
                ptLoc.Y = this.Top + s.Top;
            }
            else
            {
                ptLoc.X = this.Left + this.Width;
                ptLoc.Y = this.Top + s.Top;
            }

            bFrmNextMenuIsOpen = true;
            int I = Convert.ToInt32(s.Tag);
            
           System.IO.TextReader tr = new System.IO.StreamReader(fiCurrentDirectoriesFiles[I].FullName);
           string[] sLines = tr.ReadToEnd().Split('|'); // Split the settings into their pipe seperated lines. Add %UserName% to the directory.
           // The last '|' field of the whole file is a comma-separated list of items that is
           // passed to Menufrm.
           string[] sClickables = sLines[sLines.Length - 1].Split(',');
           tr.Close();

            for (int i = 0; i < sClickables.Length; i++)
            {
                if (sClickables[i].Contains("%UserName%"))
                    sClickables[i] = sClickables[i].Replace("%UserName%", SystemInformation.UserName);
            }

            frmNextMenu = new Menufrm(sClickables, ptLoc.X, ptLoc.Y, bGoingRight, iconSet);
            // The submenu raising MinimumSizeChanged makes this menu close the submenu and send
            // everything to the background.
            frmNextMenu.MinimumSizeChanged += new EventHandler(frmNextMenu_MinimumSizeChanged);
            try
            {
                frmNextMenu.Show();
                bFrmNextMenuIsOpen = true;
                // When opening leftwards, the submenu is moved after Show by its own computed
                // width, so its right edge meets this form's left edge.
                if (!bGoingRight)
                {
                    frmNextMenu.Left = this.Left - frmNextMenu.nAutoWidthSize;
                }
                frmNextMenu.FormClosed += new FormClosedEventHandler(frmNextMenu_FormClosed);
                }
            catch
            {
                bFrmNextMenuIsOpen = false;
            }
            
            
         }

        /// <summary>
        /// Clears the flag whatever closed the submenu, and raises this menu above other windows
        /// again.
        /// </summary>
        void frmNextMenu_FormClosed(object sender, FormClosedEventArgs e)
        {
            bFrmNextMenuIsOpen = false;
            this.BringToFront();
        }
        private void frmNextMenu_MinimumSizeChanged(object sender, EventArgs e)
        {
            frmNextMenu.Close();
            bFrmNextMenuIsOpen = false;
            KillToBackground(3);
        }

        /// <summary>
        /// First restores the previously entered row, or the shut-down row for -2, to normal
        /// colours, then highlights the sender. Example: moving from row 2 onto shut-down resets
        /// row 2, stores -2 and highlights label3 and pictureBox2.
        /// </summary>
        private void LblEnter(object sender, EventArgs e)
        {
            if (nCurrentItemSelected >= 0)
            {
                lblMenuItem[nCurrentItemSelected].BackColor = cMenuNOThighlighted;
                imgArrowsByMenus[nCurrentItemSelected].BackColor = cMenuNOThighlighted;
                imgIcons[nCurrentItemSelected].BackColor = cMenuNOThighlighted;
                lblMenuItem[nCurrentItemSelected].ForeColor = cTextNOThighlightedForeColour;
            }
            else if (nCurrentItemSelected == -2)
            {
                label3.BackColor = cMenuNOThighlighted;
                pictureBox2.BackColor = cMenuNOThighlighted;
                label3.ForeColor = cTextNOThighlightedForeColour;
            }
            Label s = ((Label)(sender));
            nCurrentItemSelected = Convert.ToInt32(s.Tag);
            if (s.Text != "Breaker")
            {
                s.BackColor = cMenuHighlighted;
                s.ForeColor = cTextHighlightedForeColour;
            }
            if (nCurrentItemSelected == -2)
            {
                pictureBox2.BackColor = cMenuHighlighted;
            }
            else
            {
                imgIcons[nCurrentItemSelected].BackColor = cMenuHighlighted;
                imgArrowsByMenus[nCurrentItemSelected].BackColor = cMenuHighlighted;
            }
            this.BringToFront();
        }

        /// <summary>
        /// Nothing changes while a submenu is open, so its parent row stays highlighted.
        /// </summary>
        private void LblLeave(object sender, EventArgs e)
        {
            if (!bFrmNextMenuIsOpen)
            {
                if (nCurrentItemSelected >= 0)
                {
                    lblMenuItem[nCurrentItemSelected].BackColor = cMenuNOThighlighted;
                    imgIcons[nCurrentItemSelected].BackColor = cMenuNOThighlighted;
                    imgArrowsByMenus[nCurrentItemSelected].BackColor = cMenuNOThighlighted;
                    lblMenuItem[nCurrentItemSelected].ForeColor = cTextNOThighlightedForeColour;
                }
                else if (nCurrentItemSelected == -2)
                {
                    label3.BackColor = cMenuNOThighlighted;
                    label3.ForeColor = cTextNOThighlightedForeColour;
                    pictureBox2.BackColor = cMenuNOThighlighted;
                }
            }
        }

        private void label3_MouseHover(object sender, EventArgs e)
        {
            if (bFrmNextMenuIsOpen)
            {
                frmNextMenu.Close();
                bFrmNextMenuIsOpen = false;
            }
        }

        private void Form1_DoubleClick(object sender, EventArgs e)
        {
            KillToBackground(4);
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            MessageBox.Show("CSMenu v0.9. Written by Alex Sample in C#, compiled 10/06/09. Email alex.sample@mail.example with suggestions / bugs, or to contact me in general!");
        }

        /// <summary>
        /// Runs on thread t. It blocks until a client connects to the outbound pipe "CSMenu", and a
        /// failed wait only shows a message. The pipe is disposed when the using block ends, so
        /// each wait creates a fresh pipe.
        /// </summary>
        private void WaitForIncomingConnection()
        {
            bOKtoCheckConnection = false;
            
            using (System.IO.Pipes.NamedPipeServerStream p = new System.IO.Pipes.NamedPipeServerStream("CSMenu", System.IO.Pipes.PipeDirection.Out))
            {
                Application.DoEvents();
        
                try
                {
                    p.WaitForConnection();
                }
                catch
                {
                    MessageBox.Show("Sorry, a problem has occured. This happens when the tray program isn't loaded, but the taskbar button is pressed.");
                }
                if(p.IsConnected)
                {
                    bDisplayNOW = true;
                }
            }
        }

        /// <summary>
        /// Double-clicking the tray icon shows a five-second balloon; clicking that balloon closes
        /// the form.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            notifyIcon1.ShowBalloonTip(5000, "CSMenu", "CSMenu is running in the background. This helps speed it up!", ToolTipIcon.Info);
        }

        /// <summary>
        /// A single click on the tray icon stops the wait thread before closing, so no wait is left
        /// blocking on the pipe.
        /// </summary>
        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            t.Abort();
            Close();
        }
    
        // This is just a method built to reduce repitition of code.

        private void KillToBackground(int addition)
        {
            // Any exception while hiding is swallowed, so callers never see a failure here.
            try
            {
                if (hidden != null)
                {
                    hidden.bShouldHaveMovedToTop = true;
                }
                bShouldHaveJustMovedForm2 = true;
                if (hidden != null)
                {
                    hidden.Hide();
                }
                if (bFrmNextMenuIsOpen)
                {
                    frmNextMenu.Close(); 
                }

                // Re-arms the pipe wait: the next tick starts a new thread, or the dialog's closed
                // handler does this after a shut-down.
                bOKtoCheckConnection = true;
                this.Hide();
                // bOKtowait is false only after the shutdown click. The timer is then turned off
                // until the shutdown dialog's FormClosed handler enables it, and the flag is reset
                // here for the next call.
                if(bOKtowait)
                {
                    connectionChecker.Enabled = true;
                }
                else
                {
                    connectionChecker.Enabled = false;
                    bOKtowait = true;
                }
            }
            catch
            {

            }
        }

        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
        {
            Close();
        }
 
        /// <summary>
        /// Re-places the menu only while the form sits at Top −2000 and the hidden Form2 is below
        /// the top of the screen.
        /// </summary>
        private void Form1_Move(object sender, EventArgs e)
        {
            if (this.Top == -2000 && hidden.Top > 0)
            {
                Location = LocationOfMenu();
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            
        }
        
        /// <summary>
        /// Shows hidden Form2 first when setting 13 is on, then places the menu for the current
        /// taskbar edge and cursor. bDisplayNOW is cleared, and bOKtoCheckConnection stays false
        /// until KillToBackground, so no new wait starts while the menu is shown.
        /// </summary>
        private void OpenAfterCall()
        {
                if(Convert.ToBoolean(sSettings[13]))
                {
                    bShouldHaveJustMovedForm2 = true;
                    hidden.Top = 1;
                    TopMost = true;
                    hidden.Show();
                }
                this.Location = LocationOfMenu();
                Show();
                this.Visible = true;
                this.BringToFront();
                this.Focus();
                bDisplayNOW = false;
        }
       
        /// <summary>
        /// The screen edge the taskbar sits on, as inferred by WorkOutStartMenuPosition;
        /// LocationOfMenu treats any other value as Bottom.
        /// </summary>
        private enum StartMenuPosition
        {
            Bottom,
            Left,
            Right,
            Top
        }
    }
}
