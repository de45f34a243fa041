/*
 * A start-menu style window that lists rows built from the .ini files under
 * settings_files/alternative_main_menu and opens a Menufrm submenu for a row on hover or click. It
 * is parked above the screen and, through a 500 ms timer, blocks on a named pipe called CSMenu.
 * Each client connection moves it onto the primary screen at the taskbar side worked out from the
 * working area. Clicking the optional near-invisible Form2 cover, double-clicking the menu, or a
 * submenu changing its minimum size calls KillToBackground, which parks it again and restarts the
 * timer so the next connection can be awaited.
 */
namespace CSMenu
{
    using System;
    using System.IO;
    using System.IO.Pipes;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Drawing;

    public class AlternativeMainMenu : System.Windows.Forms.Form
    {
        #region Declarations

        /// <summary>
        /// Extends the window's glass frame into the client area by the given margins; it is called
        /// once, at the end of the Load handler.
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        /// <summary>
        /// Polls every 500 ms. Its first tick with bOKtoCheckConnection set disables it and blocks
        /// in WaitForIncomingConnection, and KillToBackground or the shutdown dialog closing turns
        /// it back on.
        /// </summary>
        private System.Windows.Forms.Timer connectionChecker = new Timer();
        /// <summary>
        /// The submenu last opened; bFrmNextMenuIsOpen is set while it is shown and cleared when it
        /// closes.
        /// </summary>
        private Menufrm frmNextMenu;
        private bool bFrmNextMenuIsOpen;
        private bool bWasPreviousLabelABreaker = false;
        private FileInfo[] fiCurrentDirectoriesFiles;
        /// <summary>
        /// Parallel to imgArrowsByMenus and to the sorted fiCurrentDirectoriesFiles: index n is the
        /// row built from the nth file, and each label's Tag holds n as text.
        /// </summary>
        private Label[] lblMenuItem;
        private PictureBox[] imgArrowsByMenus;
        /// <summary>
        /// Read by position: entries 7 to 9 give the RGB of cTextHighlightedForeColour, 13 turns
        /// the Form2 cover on, 20 is label1's text and 29 picks the styled shutdown dialog.
        /// </summary>
        private string[] sSettings;
        /// <summary>
        /// Screen edge where the taskbar reserves space, as inferred by WorkOutStartMenuPosition.
        /// </summary>
        private enum StartMenuPosition
        {
            Bottom,
            Left,
            Right,
            Top
        }

        /// <summary>
        /// Breaker rows met so far while the rows are built; each one pulls later rows up by 27
        /// pixels.
        /// </summary>
        private int nBreakerCount = 0;
        /// <summary>
        /// Index of the row the pointer last entered, whose selection image LblLeave removes.
        /// </summary>
        private int nCurrentItemSelected;
        private System.Drawing.Color cMenuHighlighted;
        private System.Drawing.Color cMenuNOThighlighted;
        private System.Drawing.Color cTextHighlightedForeColour;
        private System.Drawing.Color cTextNOThighlightedForeColour;
        /// <summary>
        /// Almost transparent full-screen cover; clicking it changes its title, which hides this
        /// menu.
        /// </summary>
        private Form2 hidden;
        /// <summary>
        /// Set at the end of Load and by KillToBackground, cleared when a tick starts a wait, so
        /// each wait needs a new arming.
        /// </summary>
        private bool bOKtoCheckConnection;
        /// <summary>
        /// Grey cover shown behind the shutdown dialog and closed when that dialog closes.
        /// </summary>
        private GrayedOut frmGrayedOutBackground;
        /// <summary>
        /// Helper window moved along with this menu; when it is moved onto the screen, its Move
        /// event is what shows this form.
        /// </summary>
        private AMMHelper am;
        private Size FixedSize;
        private AllIcons iconSet;
        private bool bShouldHaveJustMovedForm2;
        /// <summary>
        /// When false, the next KillToBackground leaves the timer off and resets this to true;
        /// label1_Click uses this so no pipe wait starts while the shutdown dialog is open.
        /// </summary>
        private bool bOKtowait = true;

        /// <summary>
        /// Laid out as the native MARGINS structure in left, right, top, bottom order; the field
        /// order has to stay as it is for the native call.
        /// </summary>
        public struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;
        }

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        #endregion

        #region Methods

        public AlternativeMainMenu()
        {
            InitializeComponent();
        }

        private void AlternativeMainMenu_Load(object sender, EventArgs e)
        {
            this.Focus();
            iconSet = new AllIcons();
            // Fills the icon and local-name tables in iconSet, which every Menufrm receives.
            AllIcons.LoadIcons(ref iconSet.bAllIcons, ref iconSet.sIconsRelateTo);
            AllIcons.LoadLocalStrings(ref iconSet.sShortcutFileName, ref iconSet.sShortcutLocalName);
            // Pixels of this grey are drawn see-through; the menu background, panel1, label1 and
            // the arrow boxes all use it.
            this.TransparencyKey = System.Drawing.Color.Gray;
            bOKtoCheckConnection = false;
            sSettings = LoadSettings.GetSettingsFromFile();
            cMenuHighlighted = Color.Green;
            cMenuNOThighlighted = Color.Gray;
            cTextHighlightedForeColour = Color.FromArgb(Convert.ToInt32(sSettings[7]), Convert.ToInt32(sSettings[8]), Convert.ToInt32(sSettings[9]));
            cTextNOThighlightedForeColour = Color.White;
            // The cover exists only when setting 13 is true; it stays at -2000 until a connection
            // brings it to Top 1.
            if (Convert.ToBoolean(sSettings[13]))
            {
                hidden = new Form2();
                hidden.TextChanged += new EventHandler(hidden_TextChanged);

                hidden.Top = -2000;
                hidden.Show();
            }
            // Rows are built first because they grow Height, and LocationOfMenu and the margins
            // below depend on the final size.
            CreateOptionsBasedOnfiCurrentDirectoriesFiles();
            this.Text = "";
            this.ControlBox = false;
            this.Location = LocationOfMenu();
            this.BackColor = cMenuNOThighlighted;
            // Parks the form above the screen until the first connection, keeping only the X from
            // LocationOfMenu.
            this.Top = -2002;
            this.Height += 4;
            Application.DoEvents();
            // label1 shows setting 20 and is placed 8 pixels below the current bottom and 100
            // pixels from the right edge, inside the 40 pixel strip added below.
            label1.Text = sSettings[20];
            label1.ForeColor = System.Drawing.Color.White;
            label1.BackColor = this.TransparencyKey;
            label1.Top = this.Height + 8;
            label1.Left = this.Width - 100;
            label1.AutoSize = false;
            label1.Width = 85;
            label1.Height = 19;
            label1.TextAlign = ContentAlignment.MiddleLeft;
            label1.Click += new EventHandler(label1_Click);
            connectionChecker.Tick += new EventHandler(connectionChecker_Tick);
            connectionChecker.Interval = 500;
            connectionChecker.Enabled = true;
            // Glass covers everything but the bottom-right box: with Width 200 and a final Height
            // 300, it spans 100 pixels from the left and 270 from the top, leaving a 100 by 30
            // area where label1 sits.
            MARGINS margins = new MARGINS();
            margins.cxLeftWidth = this.Width - 100;
            margins.cxRightWidth = 0;
            this.Height += 40;
            margins.cyTopHeight = this.Height - 30;
            margins.cyBottomHeight = 0;
            // The helper starts with this form's bounds, is parked at -2000, and has its Move
            // handler hooked before it is shown.
            am = new AMMHelper(this.Width, this.Height, this.Left, this.Top);
            am.Top = -2000;
            am.Move += new EventHandler(am_Move);
            am.Show();
            panel1.Location = new Point(0, 0);
            panel1.BackColor = this.TransparencyKey;
            DwmExtendFrameIntoClientArea(this.Handle, ref margins);
            // Arms the first tick to start the pipe wait.
            bOKtoCheckConnection = true;
        }

        private void am_Move(object sender, EventArgs e)
        {
            // Parking at -2000 shows nothing; only WaitForIncomingConnection copying an on-screen
            // Top to the helper leads here to Show.
            if (am.Top > 0)
            {
                base.Show();
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {

            // Opens a shutdown dialog over a grey cover; clearing bOKtowait lets KillToBackground
            // hide the menu without restarting the timer, and frmXPStyleShutDown_FormClosed
            // restarts it.
            frmGrayedOutBackground = new GrayedOut();
            frmGrayedOutBackground.Show();
            bOKtowait = false;
            KillToBackground(9);
            // Setting 29 chooses AlternativeShutdown, otherwise Form3; either closing goes to the
            // same handler.
            if (Convert.ToBoolean(sSettings[29]))
            {
                AlternativeShutdown frmStyledShutDown = new AlternativeShutdown();
                frmStyledShutDown.Show();
                frmStyledShutDown.BringToFront();
                frmStyledShutDown.FormClosed += new FormClosedEventHandler(frmXPStyleShutDown_FormClosed);
            }
            else
            {
                Form3 frmXPStyleShutDown = new Form3();
                frmXPStyleShutDown.Show();
                frmXPStyleShutDown.BringToFront();
                frmXPStyleShutDown.FormClosed += new FormClosedEventHandler(frmXPStyleShutDown_FormClosed);
            }
        }

        private void connectionChecker_Tick(object sender, EventArgs e)
        {
            if (bOKtoCheckConnection)
            {
                // The flag and the timer are cleared before blocking, so no later tick starts a
                // second wait while this one runs.
                bOKtoCheckConnection = false;
                connectionChecker.Enabled = false;
                WaitForIncomingConnection();
            }
            // On every tick panel1 is also stretched over the whole form and kept behind the rows.
            panel1.Size = this.Size;
            panel1.SendToBack();
        }

        private void hidden_TextChanged(object sender, EventArgs e)
        {
            // The cover's title changes only when it is clicked, so a click outside the menu hides
            // it.
            KillToBackground(1);
        }

        private Point LocationOfMenu()
        {
            // Places the menu against the taskbar: with a bottom taskbar, a working area 1040 high
            // and Height 300, it goes to (0, 740); on the left or right Y is half the pointer's
            // distance below the area's top, so a pointer at 600 with top 0 gives 300.
            StartMenuPosition position = WorkOutStartMenuPosition();
            if (position == StartMenuPosition.Bottom)
            {
                return new Point(0, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
            }
            else if (position == StartMenuPosition.Top)
            {
                return new Point(0, Screen.PrimaryScreen.WorkingArea.Y);
            }
            else if (position == StartMenuPosition.Left)
            {
                return new Point(Screen.PrimaryScreen.WorkingArea.X, (Cursor.Position.Y - Screen.PrimaryScreen.WorkingArea.Y) / 2);
            }
            else
            {
                return new Point(Screen.PrimaryScreen.WorkingArea.Width - this.Width, (Cursor.Position.Y - Screen.PrimaryScreen.WorkingArea.Y) / 2); ;
            }
        }

        private StartMenuPosition WorkOutStartMenuPosition()
        {
            // Compares the working area with the full bounds: a positive X means space is reserved
            // on the left, a narrower width then means the right, a positive Y the top, and
            // anything else, including nothing reserved, Bottom.
            if (Screen.PrimaryScreen.WorkingArea.X > 0)
            {
                return StartMenuPosition.Left;
            }
            else if (Screen.PrimaryScreen.WorkingArea.Width < Screen.PrimaryScreen.Bounds.Width)
            {
                return StartMenuPosition.Right;
            }
            else if (Screen.PrimaryScreen.WorkingArea.Y > 0)
            {
                return StartMenuPosition.Top;
            }
            return StartMenuPosition.Bottom;
        }

        private void AlternativeMainMenu_Click(object sender, EventArgs e)
        {
            // A click on the menu background closes an open submenu.
            if (bFrmNextMenuIsOpen)
            {
                frmNextMenu.Close();
                bFrmNextMenuIsOpen = false;
            }
        }

        private void frmXPStyleShutDown_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Undoes label1_Click: the pipe wait is armed again and the grey cover goes away.
            connectionChecker.Enabled = true;
            frmGrayedOutBackground.Close();

        }

        private void CreateOptionsBasedOnfiCurrentDirectoriesFiles()
        {
            // Any exception, for example from a first line with no '|', is shown in a message box
            // and the rows built so far are kept.
            try
            {
                Image imgArrow = Image.FromFile("graphics/alternative_menu/arrow.gif");
                DirectoryInfo diCurrentDirectory = new DirectoryInfo(Application.StartupPath);
                fiCurrentDirectoriesFiles = diCurrentDirectory.GetFiles("settings_files/alternative_main_menu/*.ini");
                // Sorted by name ignoring case, so the file names set the row order, and a row's
                // index finds its file again later.
                Array.Sort(fiCurrentDirectoriesFiles, (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
                lblMenuItem = new Label[fiCurrentDirectoriesFiles.Length];
                imgArrowsByMenus = new PictureBox[fiCurrentDirectoriesFiles.Length];
                for (int nMenuItem = 0; nMenuItem < fiCurrentDirectoriesFiles.Length; nMenuItem++)
                {
                    // Each file adds 32 pixels of height; a breaker gives 27 back below, so it
                    // takes 5.
                    this.Height += 32;
                    lblMenuItem[nMenuItem] = new Label();
                    // Rows are 32 pixels apart, less 27 for each breaker above, starting at 15:
                    // with one breaker before it, index 2 gets 64 - 27 + 15 = 52.
                    lblMenuItem[nMenuItem].Top = (nMenuItem * 32) - (nBreakerCount * (32 - 5)) + 15;
                    lblMenuItem[nMenuItem].Left = 20;
                    if (bWasPreviousLabelABreaker)
                    {
                        bWasPreviousLabelABreaker = false;
                    }

                    // Only the first line is read here: the text before '|' is the caption, and
                    // the text after it decides the row's behaviour.
                    TextReader tr = new StreamReader(fiCurrentDirectoriesFiles[nMenuItem].FullName);
                    string sLine = tr.ReadLine();
                    tr.Close();
                    string[] sLineArray = sLine.Split('|');
                    sLine = sLineArray[1];
                    lblMenuItem[nMenuItem].Text = "   " + sLineArray[0];
                    lblMenuItem[nMenuItem].TextAlign = ContentAlignment.BottomRight;
                    lblMenuItem[nMenuItem].Font = new Font("Tahoma", 10);
                    lblMenuItem[nMenuItem].ForeColor = System.Drawing.Color.White;
                    lblMenuItem[nMenuItem].TextAlign = ContentAlignment.MiddleLeft;
                    lblMenuItem[nMenuItem].Width = this.Width - lblMenuItem[nMenuItem].Left;
                    lblMenuItem[nMenuItem].Height = 32;
                    lblMenuItem[nMenuItem].Tag = nMenuItem.ToString();
                    this.Controls.Add(lblMenuItem[nMenuItem]);
                    imgArrowsByMenus[nMenuItem] = new PictureBox();
                    imgArrowsByMenus[nMenuItem].Image = imgArrow;
                    imgArrowsByMenus[nMenuItem].SizeMode = PictureBoxSizeMode.AutoSize;
                    this.Controls.Add(imgArrowsByMenus[nMenuItem]);
                    imgArrowsByMenus[nMenuItem].BackColor = this.TransparencyKey;
                    imgArrowsByMenus[nMenuItem].BringToFront();
                    imgArrowsByMenus[nMenuItem].Left = this.Width - 50;
                    lblMenuItem[nMenuItem].AutoSize = false;
                    // Centres the arrow on its row: a 32 pixel row and a 10 pixel arrow put it 11
                    // pixels below the row's top.
                    imgArrowsByMenus[nMenuItem].Top = ((lblMenuItem[nMenuItem].Height / 2) - (imgArrowsByMenus[nMenuItem].Height / 2)) + lblMenuItem[nMenuItem].Top;
                    if (sLineArray[0] != "Breaker")
                    {
                        // .exe and .lnk targets, matched ignoring case, get no arrow, and hovering
                        // them only closes an open submenu; other rows open their submenu on hover
                        // too.
                        if (sLine.ToUpper().EndsWith(".EXE") || sLine.ToUpper().EndsWith(".LNK"))
                        {
                            lblMenuItem[nMenuItem].MouseHover += new EventHandler(CloseAllWindows);
                            imgArrowsByMenus[nMenuItem].Visible = false;
                        }
                        else
                        {
                            lblMenuItem[nMenuItem].MouseHover += new EventHandler(LblClickedOrHovered);
                        }
                        lblMenuItem[nMenuItem].MouseEnter += new EventHandler(LblEnter);
                        // Click opens the submenu for every non-breaker row, .exe and .lnk ones
                        // included.
                        lblMenuItem[nMenuItem].Click += new EventHandler(LblClickedOrHovered);
                        lblMenuItem[nMenuItem].MouseLeave += new EventHandler(LblLeave);
                    }
                    else
                    {
                        // A row captioned Breaker becomes a 1 pixel grey line across the whole
                        // width, 2 pixels below its slot, with no handlers.
                        this.Height -= (32 - 5);
                        lblMenuItem[nMenuItem].SendToBack();
                        imgArrowsByMenus[nMenuItem].Visible = false;
                        bWasPreviousLabelABreaker = true;
                        nBreakerCount += 1;
                        lblMenuItem[nMenuItem].Height = 1;
                        lblMenuItem[nMenuItem].Width = this.Width;
                        lblMenuItem[nMenuItem].Left = 0;
                        lblMenuItem[nMenuItem].Top += 2;
                        lblMenuItem[nMenuItem].BackColor = Color.FromArgb(159, 159, 159);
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
            // Serves as the hover handler of .exe and .lnk rows and runs before another submenu
            // opens.
            if (bFrmNextMenuIsOpen)
            {
                frmNextMenu.Close();
                bFrmNextMenuIsOpen = false;
            }
        }

        private void LblClickedOrHovered(object sender, EventArgs e)
        {
            Label tempLabel = (Label)sender;
            if (bFrmNextMenuIsOpen)
            {
                CloseAllWindows(sender, e);
            }
            bool bGoingRight = true;
            Point p = new Point();
            // Opens to the right unless that would pass the working area's right edge with 280
            // pixels to spare: Left 0 and Width 200 on a 1920 wide area give 480, which fits, so
            // the submenu starts at X 200.
            if (this.Left + this.Width + 280 > Screen.PrimaryScreen.WorkingArea.Width)
            {
                bGoingRight = false;
                p.X = this.Left - this.Width;
                p.Y = this.Top + tempLabel.Top;
            }
            else
            {
                p.X = this.Left + this.Width;
                p.Y = this.Top + tempLabel.Top;
            }
            bFrmNextMenuIsOpen = true;
            // The file is read again in full; the text after its last '|' is split on commas into
            // the submenu entries.
            int nMenuItem = Convert.ToInt32(tempLabel.Tag);
            TextReader tr = new StreamReader(fiCurrentDirectoriesFiles[nMenuItem].FullName);
            string sLine = tr.ReadToEnd();
            string[] sSplitter = sLine.Split('|');
            string[] sMenuArray = sSplitter[sSplitter.Length - 1].Split(',');
            tr.Close();
            for (int nCount = 0; nCount < sMenuArray.Length; nCount++)
            {
                if (sMenuArray[nCount].Contains("%UserName%"))
                {
                    // %UserName% in an entry becomes the logged-in user's name.
                    sMenuArray[nCount] = sMenuArray[nCount].Replace("%UserName%", SystemInformation.UserName);
                }
            }
            frmNextMenu = new Menufrm(sMenuArray, p.X, p.Y, bGoingRight, iconSet);
            // A submenu asks for the whole menu to go away by changing its minimum size; the
            // handler closes it and parks this menu.
            frmNextMenu.MinimumSizeChanged += new EventHandler(frmNextMenu_MinimumSizeChanged);
            try
            {
                frmNextMenu.Show();
                bFrmNextMenuIsOpen = true;
                if (!bGoingRight)
                {
                    // When opening leftward, the submenu is moved after Show by its
                    // nAutoWidthSize, so its right edge meets this menu's left edge.
                    frmNextMenu.Left = this.Left - frmNextMenu.nAutoWidthSize;
                }
                frmNextMenu.FormClosed += new FormClosedEventHandler(frmNextMenu_FormClosed);
            }
            catch
            {
                // If Show fails, the flag is cleared so the next hover or click can try again.
                bFrmNextMenuIsOpen = false;
            }
            this.BringToFront();
        }

        private void frmNextMenu_FormClosed(object sender, FormClosedEventArgs e)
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

        private void LblEnter(object sender, EventArgs e)
        {
            for (int nCount = 0; nCount < lblMenuItem.Length; nCount++)
            {
                // Rows after a file that could not be read were never built.
                if (lblMenuItem[nCount] != null)
                {
                    lblMenuItem[nCount].Image = null;
                }
            }
            // Only one row carries the selection image: all rows are cleared, then the entered row
            // gets pictureBox1's image at its left and its index is recorded.
            Label myLabel = (Label)sender;
            nCurrentItemSelected = Convert.ToInt32(myLabel.Tag);
            myLabel.Image = pictureBox1.Image;
            myLabel.ImageAlign = ContentAlignment.MiddleLeft;
            this.BringToFront();
        }

        private void LblLeave(object sender, EventArgs e)
        {
            // While a submenu is open, the highlight stays on the row that opened it.
            if (!bFrmNextMenuIsOpen)
            {
                // LblEnter recorded the row the pointer is leaving.
                if (nCurrentItemSelected >= 0)
                {
                    lblMenuItem[nCurrentItemSelected].Image = null;
                }
            }
        }

        private void AlternativeMainMenu_DoubleClick(object sender, EventArgs e)
        {
            KillToBackground(4);
        }

        private void WaitForIncomingConnection()
        {
            bOKtoCheckConnection = false;
            // A fresh server end of the outbound pipe is made for each wait and disposed once the
            // menu is shown, so one connection shows the menu once.
            using (NamedPipeServerStream s = new NamedPipeServerStream("CSMenu", PipeDirection.Out))
            {
                do
                {
                    Application.DoEvents();
                    try
                    {
                        // Blocks the UI thread until a client connects; any failure shows a
                        // message and closes this form.
                        s.WaitForConnection();
                    }
                    catch
                    {
                        MessageBox.Show("Sorry, a problem has occured. This happens when the tray program isn't loaded, but the taskbar button is pressed.");
                        this.Close();
                        return;
                    }
                } while (s.IsConnected == false);
                // With the cover on, it is brought to Top 1 over the screen so a click outside the
                // menu reaches it, and this form is made topmost to stay above it.
                if (Convert.ToBoolean(sSettings[13]))
                {
                    bShouldHaveJustMovedForm2 = true;
                    hidden.Top = 1;
                    this.TopMost = true;
                    hidden.Show();
                }
                // Position is recomputed on each show, so a taskbar moved since the last show is
                // followed; copying Top to the helper fires am_Move, which shows the form.
                this.Location = LocationOfMenu();
                am.Top = this.Top;
                base.Show();
                this.Visible = true;
                this.BringToFront();
                this.Focus();
            }
        }

        private void notifyIcon1_Click(object sender, EventArgs e)
        {
        }

        private void KillToBackground(int addition)
        {
            try
            {
                // The flag makes Form2_Move skip pulling the cover back to Top 1 on its next move.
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
                // Parks this form and the helper at -2000 and arms the next wait; any exception
                // here is ignored.
                bOKtoCheckConnection = true;
                this.Top = -2000;
                am.Top = -2000;
                if (bOKtowait)
                {
                    connectionChecker.Enabled = true;
                }
                else
                {
                    bOKtowait = true;
                }
            }
            catch
            {
            }
        }

        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        private void AlternativeMainMenu_Move(object sender, EventArgs e)
        {
            if (this.Top == -2000 && hidden.Top > 0)
            {
                this.Location = LocationOfMenu();
            }
        }

        private void AlternativeMainMenu_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        private void AlternativeMainMenu_Load_1(object sender, EventArgs e)
        {

        }

        private void AlternativeMainMenu_Resize(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(119, 82);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 100);
            this.panel1.TabIndex = 2;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::CSMenu.Properties.Resources.selected2;
            this.pictureBox1.Location = new System.Drawing.Point(12, 26);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(138, 33);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // AlternativeMainMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(176, 0);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "AlternativeMainMenu";
            this.ShowInTaskbar = false;
            this.Text = "AlternativeMainMenu";
            this.TransparencyKey = System.Drawing.Color.White;
            this.Load += new System.EventHandler(this.AlternativeMainMenu_Load);
            this.Click += new System.EventHandler(this.AlternativeMainMenu_Click);
            this.DoubleClick += new System.EventHandler(this.AlternativeMainMenu_DoubleClick);
            this.Resize += new System.EventHandler(this.AlternativeMainMenu_Resize);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
