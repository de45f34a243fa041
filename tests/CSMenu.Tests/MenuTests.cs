/*
 * Drives the real menu forms on an STA thread through Ui. Each test rewrites settings or row files
 * through RunFolder, summons a menu over the pipe, and raises clicks and mouse events. It then
 * checks the labels, icons, submenus and files that result. Private methods and fields are reached
 * by reflection by name, so renaming them breaks these tests.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace CSMenu.Tests
{
    public class MenuTests : RunFolder
    {
        /// <summary>
        /// Gives row captions in tag order; labels without a non-negative index tag, such as Shut
        /// Down, are left out.
        /// </summary>
        static string[] Texts(Form menu)
        {
            return Ui.Rows(menu).Select(l => l.Text).ToArray();
        }

        /// <summary>
        /// Single throws if two labels share the caption. The last Menufrm in Application.OpenForms
        /// is taken as the one the click opened.
        /// </summary>
        static Menufrm Submenu(Form parent, string row)
        {
            Ui.Raise(parent.Controls.OfType<Label>().Single(l => l.Text == row), "Click");
            return Ui.Open<Menufrm>().Last();
        }

        /// <summary>
        /// Orders labels by column, then from top to bottom, so a submenu spread over several
        /// columns reads as one list.
        /// </summary>
        static string[] Labels(Menufrm submenu)
        {
            return submenu.Controls.OfType<Label>().OrderBy(l => l.Left).ThenBy(l => l.Top).Select(l => l.Text).ToArray();
        }

        [Fact]
        public void Summon_ShowsTheRowsAndTheShutdownRowAtTheTaskbar()
        {
            Ui.Run(() =>
            {
                Form1 menu = Ui.Summoned<Form1>();
                // Breaker is the second row and is drawn as a 1-pixel line rather than a text row.
                Assert.Equal(new[] { "Programs", "Breaker", "Speed Up CSMenu" }, Texts(menu));
                Assert.Equal(1, Ui.Rows(menu)[1].Height);
                Assert.Equal(Color.FromArgb(255, 255, 255), Ui.Rows(menu)[0].BackColor);
                Assert.Contains(menu.Controls.OfType<Label>(), l => l.Text == "Shut Down" && l.Visible);
                // The menu sits so that its bottom touches the bottom of the working area, just
                // above the taskbar.
                Assert.Equal(Screen.PrimaryScreen.WorkingArea.Bottom, menu.Bottom);
                menu.Close();
            });
        }

        [Fact]
        public void Rows_ComeInFileNameOrder_AndAnExeRowGetsAnIconAndLaunches()
        {
            // A shell script named .exe; running it creates launch.exe.ran, which proves the click
            // started the target.
            File.WriteAllText(temp + "/launch.exe", "#!/bin/sh\ntouch \"$0.ran\"\n");
            Process.Start("chmod", "+x \"" + temp + "/launch.exe\"").WaitForExit();
            // Menu writes the files last first, so the expected order First, Run, Last shows that
            // rows follow file names rather than creation order.
            Menu("main_menu", "1first.ini=First|" + Sample("Start Menu/Programs"), "2run.ini=Run|" + temp + "/launch.exe", "3last.ini=Last|" + Sample("All Users/Programs"));
            Ui.Run(() =>
            {
                Form1 menu = Ui.Summoned<Form1>();
                Assert.Equal(new[] { "First", "Run", "Last" }, Texts(menu));
                // A row's icon sits directly to its left, at the same top.
                PictureBox runIcon = menu.Controls.OfType<PictureBox>().Single(p => p.Top == Ui.Rows(menu)[1].Top && p.Right == Ui.Rows(menu)[1].Left);
                Assert.NotNull(runIcon.Image);
                Ui.Raise(Ui.Rows(menu)[1], "Click");
                // The launch and the hiding finish later, so the test pumps messages until the
                // file exists, the menu is hidden and no submenu is open.
                Ui.PumpUntil(() => File.Exists(temp + "/launch.exe.ran") && !menu.Visible && Ui.Open<Menufrm>().Length == 0);
                menu.Close();
            });
        }

        [Fact]
        public void Browse_OpensMergedLocalizedFoldersAndTheirShortcutsWithCachedIcons()
        {
            // Writes the position-matched name lists the indexer would produce, so Accessories and
            // Notepad appear under their local names.
            File.WriteAllText("settings_files/original.inf", Sample("Start Menu/Programs/Accessories") + "|" + Sample("Start Menu/Programs/Accessories/Notepad.lnk"));
            File.WriteAllText("settings_files/locals.inf", "Zubehör|Éditeur de texte");
            Ui.Run(() =>
            {
                Form1 menu = Ui.Summoned<Form1>();
                Menufrm programs = Submenu(menu, "Programs");
                // The Programs row's folders from both trees merge, so Accessories appears once,
                // under its local name, next to Games.
                Assert.Equal(new[] { "Zubehör", "Games" }, Labels(programs));
                // A submenu opens flush against its parent's right edge.
                Assert.Equal(menu.Right, programs.Left);
                Menufrm accessories = Submenu(programs, "Zubehör");
                Assert.Equal(new[] { "Éditeur de texte", "Paint" }, Labels(accessories));
                // Paint has no local name and no configured icon, so its icon ends up cached as
                // Paint.lnk.bmp.
                Assert.True(File.Exists("graphics/cached_icons/Paint.lnk.bmp"));
                menu.Close();
            });
        }

        [Fact]
        public void Submenus_ConfiguredIconWinsAndIsNotCached_AnEmptyOrUnreadableFolderShowsItsText_ALongOneTakesColumns()
        {
            // The ending is cased differently from Paint.lnk and still matches, so ending matching
            // ignores case.
            File.WriteAllText("settings_files/icons.ini", "paint.LNK|graphics/generic.gif");
            Directory.CreateDirectory(temp + "/Empty");
            Directory.CreateDirectory(temp + "/Long");
            // One empty file for every 20 pixels of screen height; on a 1080-pixel screen that is
            // 54 files, enough to need a second column.
            for (int n = 0; n < Screen.PrimaryScreen.Bounds.Height / 20; n++)
                File.WriteAllText(temp + "/Long/" + n + ".txt", "");
            Ui.Run(() =>
            {
                AllIcons icons = new AllIcons();
                AllIcons.LoadIcons(ref icons.bAllIcons, ref icons.sIconsRelateTo);
                AllIcons.LoadLocalStrings(ref icons.sShortcutFileName, ref icons.sShortcutLocalName);
                // Passing both trees' Accessories folders produces the merged submenu.
                Menufrm accessories = new Menufrm(new[] { Sample("All Users/Programs/Accessories"), Sample("Start Menu/Programs/Accessories") }, 0, 0, true, icons);
                accessories.Show();
                // Paint's picture box shows the very Image object loaded from icons.ini, and
                // nothing is cached for it, while Notepad's icon still is.
                Assert.Same(icons.bAllIcons[0], accessories.Controls.OfType<PictureBox>().Single(p => p.Image == icons.bAllIcons[0]).Image);
                Assert.False(File.Exists("graphics/cached_icons/Paint.lnk.bmp"));
                Assert.True(File.Exists("graphics/cached_icons/Notepad.lnk.bmp"));
                Menufrm empty = new Menufrm(new[] { temp + "/Empty" }, 0, 0, true, icons);
                empty.Show();
                // A folder with no entries shows a single (Empty) label.
                Assert.Equal(new[] { "(Empty)" }, Labels(empty));
                Menufrm missing = new Menufrm(new[] { temp + "/Missing" }, 0, 0, true, icons);
                // A folder that does not exist raises a message box while the form is shown, then
                // falls back to the same (Empty) label.
                Assert.True(Ui.ClosingMessageBoxes(missing.Show));
                Assert.Equal(new[] { "(Empty)" }, Labels(missing));
                Menufrm longFolder = new Menufrm(new[] { temp + "/Long" }, 0, 0, true, icons);
                longFolder.Show();
                // Exactly two label columns appear, and no label runs past the right edge of the
                // client area.
                Assert.Equal(2, longFolder.Controls.OfType<Label>().Select(l => l.Left).Distinct().Count());
                Assert.All(longFolder.Controls.OfType<Label>(), l => Assert.InRange(l.Right, 0, longFolder.ClientSize.Width));
                accessories.Close();
                empty.Close();
                missing.Close();
                longFolder.Close();
            });
        }

        [Fact]
        public void GetContentsofFolder_MergesSameNamedFoldersInNameOrder_AndListsFilesWithoutDesktopIni()
        {
            foreach (string path in new[] { "A/b", "A/Games", "B/a", "B/games" })
                Directory.CreateDirectory(temp + "/" + path);
            foreach (string path in new[] { "A/z.lnk", "A/desktop.ini", "B/y.lnk" })
                File.WriteAllText(temp + "/" + path, "");
            // The form is never shown, so an empty folder list and a bare AllIcons are enough to
            // call the private method.
            Menufrm menu = new Menufrm(new string[0], 0, 0, true, new AllIcons());
            string[] folders = { temp + "/A", temp + "/B" };
            // With false, subfolders from all given folders are sorted by name ignoring case (a,
            // b, Games). Same-named folders, Games and games, merge into one comma-joined entry in
            // argument order.
            Assert.Equal(new[] { temp + "/B/a", temp + "/A/b", temp + "/A/Games," + temp + "/B/games" }, (string[])Ui.Call(menu, "GetContentsofFolder", false, folders));
            // With true, files are listed sorted by name (y before z), and desktop.ini is left
            // out.
            Assert.Equal(new[] { temp + "/B/y.lnk", temp + "/A/z.lnk" }, (string[])Ui.Call(menu, "GetContentsofFolder", true, folders));
        }

        [Fact]
        public void Launch_AShortcutInASubmenu_ClosesTheChainAndHidesTheMenu()
        {
            Ui.Run(() =>
            {
                Form1 menu = Ui.Summoned<Form1>();
                // Reaches Notepad two levels down, through Programs and then Accessories.
                Menufrm accessories = Submenu(Submenu(menu, "Programs"), "Accessories");
                Ui.Raise(accessories.Controls.OfType<Label>().Single(l => l.Text == "Notepad"), "Click");
                // Launching from a nested submenu closes every Menufrm and hides the main menu.
                Ui.PumpUntil(() => !menu.Visible && Ui.Open<Menufrm>().Length == 0);
                menu.Close();
            });
        }

        [Fact]
        public void Dismiss_ByTheCoverOrADoubleClick_HidesTheMenuUntilTheNextSummon()
        {
            Ui.Run(() =>
            {
                // Shown without a summon, the Form2 cover starts off screen, above the top edge.
                Form1 menu = new Form1();
                menu.Show();
                Application.DoEvents();
                Assert.True(Ui.Open<Form2>().Single().Top < 0);
                Ui.Summon(menu);
                // Clicking the cover dismisses the menu; a double-click on the menu does the same.
                Ui.Raise(Ui.Open<Form2>().Single(), "Click");
                Ui.PumpUntil(() => !menu.Visible);
                Ui.Summon(menu);
                Ui.Raise(menu, "DoubleClick");
                Ui.PumpUntil(() => !menu.Visible);
                menu.Close();
            });
            // Without the cover, a double-click hides the menu and the next summon shows it.
            Setting(13, "False");
            Ui.Run(() =>
            {
                Form1 menu = Ui.Summoned<Form1>();
                Ui.Raise(menu, "DoubleClick");
                Ui.PumpUntil(() => !menu.Visible);
                // Summon asserts that the hidden menu comes back visible, with a top of zero or
                // more.
                Ui.Summon(menu);
                menu.Close();
            });
        }

        [Fact]
        public void ShutDown_GreysTheScreen_TurnOffRunsShutdown_AndTheMenuWaitsAgain()
        {
            Ui.Run(() =>
            {
                Form1 menu = Ui.Summoned<Form1>();
                // IsType checks the exact type, so an AlternativeShutdown opening here would fail
                // the test.
                Ui.Raise(menu.Controls.OfType<Label>().Single(l => l.Text == "Shut Down"), "Click");
                Assert.Single(Ui.Open<GrayedOut>());
                Form3 dialog = Ui.Open<Form3>().Single();
                Assert.IsType<Form3>(dialog);
                // While the dialog is open, the taskbar button finds no menu waiting.
                Task<bool> summon = Task.Run(() => Ui.Connect(1000));
                Ui.PumpUntil(() => summon.IsCompleted);
                // Connect times out after 1000 ms and returns false, which shows the menu is not
                // listening on the pipe.
                Assert.False(summon.Result);
                ((Button)dialog.Controls["btnTurnOff"]).PerformClick();
                // The shutdown.exe the run finds records its command line in shutdown.log, and the
                // cover must also be gone by then.
                Ui.PumpUntil(() => File.Exists("shutdown.log") && Ui.Open<GrayedOut>().Length == 0);
                Assert.Equal("shutdown.exe -s -t 00\n", File.ReadAllText("shutdown.log"));
                // After the dialog closes, the menu waits on the pipe again, so a new summon
                // succeeds.
                Ui.Summon(menu);
                menu.Close();
            });
        }

        [Fact]
        public void TrayIconAndAbout_ShowTheBalloonAndTheMessage_AndAClickQuits()
        {
            Ui.Run(() =>
            {
                Form1 menu = Ui.Summoned<Form1>();
                // Clicking pictureBox1 shows the About message in a message box, which the helper
                // closes.
                Assert.True(Ui.ClosingMessageBoxes(() => Ui.Raise(menu.Controls["pictureBox1"], "Click")));
                // The handler is called with a null sender and null arguments, which it has to
                // tolerate.
                Ui.Call(menu, "notifyIcon1_MouseDoubleClick", null, null);
                bool iconDisposed = false;
                ((NotifyIcon)Ui.Field(menu, "notifyIcon1")).Disposed += (s, e) => iconDisposed = true;
                // A click on the tray icon quits, disposing both the form and its notify icon.
                Ui.Call(menu, "notifyIcon1_Click", null, EventArgs.Empty);
                Assert.True(menu.IsDisposed);
                Assert.True(iconDisposed);
                // A click on the balloon while the menu waits for a summon: the wait left behind
                // must not keep the program running.
                Form1 waiting = new Form1();
                waiting.Show();
                // Waits until the pipe thread t exists before clicking the balloon.
                Ui.PumpUntil(() => Ui.Field(waiting, "t") != null);
                Ui.Call(waiting, "notifyIcon1_BalloonTipClicked", null, EventArgs.Empty);
                Assert.True(waiting.IsDisposed);
                // Because the wait thread is a background thread, the pending pipe wait cannot
                // keep the process alive after the form is gone.
                Assert.True(((Thread)Ui.Field(waiting, "t")).IsBackground);
            });
        }

        [Fact]
        public void AlternativeMenu_ShowsOrderedRowsAndABreakerLine_OpensSubmenus_AndHides()
        {
            // 2breaker.ini has an empty target after the separator.
            Menu("alternative_main_menu", "1first.ini=First|" + Sample("Start Menu/Programs"), "2breaker.ini=Breaker|", "3last.ini=Last|" + Sample("All Users/Programs"));
            Ui.Run(() =>
            {
                AlternativeMainMenu menu = Ui.Summoned<AlternativeMainMenu>();
                // Alternative rows are prefixed with three spaces, and the breaker again becomes a
                // 1-pixel line.
                Assert.Equal(new[] { "   First", "   Breaker", "   Last" }, Texts(menu));
                Assert.Equal(1, Ui.Rows(menu)[1].Height);
                // The AMMHelper form is kept level with the menu's top.
                Assert.Equal(menu.Top, Ui.Open<AMMHelper>().Single().Top);
                Ui.Raise(Ui.Rows(menu)[2], "MouseEnter");
                Ui.Raise(Ui.Rows(menu)[2], "MouseLeave");
                // Leaving a row clears the hover image that entering it set.
                Assert.Null(Ui.Rows(menu)[2].Image);
                Assert.Equal(new[] { "Accessories", "Games" }, Labels(Submenu(menu, "   First")));
                Ui.Raise(Ui.Open<Form2>().Single(), "Click");
                // Here, hidden means moved to a top of -2000 rather than made invisible, and every
                // submenu is closed.
                Ui.PumpUntil(() => menu.Top == -2000 && Ui.Open<Menufrm>().Length == 0);
                menu.Close();
            });
        }

        [Fact]
        public void AlternativeMenu_ARowFileWithoutASeparator_IsReported_AndTheRowsBeforeItStillLight()
        {
            // 2bad.ini has no | separator.
            Menu("alternative_main_menu", "1first.ini=First|" + Sample("Start Menu/Programs"), "2bad.ini=Bad", "3last.ini=Last|" + Sample("All Users/Programs"));
            Ui.Run(() =>
            {
                AlternativeMainMenu menu = new AlternativeMainMenu();
                // Showing the menu reports the bad file in a message box instead of failing to
                // open.
                Assert.True(Ui.ClosingMessageBoxes(menu.Show));
                Ui.Raise(Ui.Rows(menu)[0], "MouseEnter");
                // Rows read before the bad file still light up on hover.
                Assert.NotNull(Ui.Rows(menu)[0].Image);
                menu.Close();
            });
        }

        [Fact]
        public void AlternativeMenu_ShutdownLabelWithSetting29_OpensAlternativeShutdown_RestartRunsShutdown()
        {
            // With setting 29 set to True, the alternative menu's shut-down label opens
            // AlternativeShutdown.
            Setting(29, "True");
            Ui.Run(() =>
            {
                AlternativeMainMenu menu = Ui.Summoned<AlternativeMainMenu>();
                Ui.Raise(menu.Controls.Find("label1", true).Single(), "Click");
                Assert.Single(Ui.Open<GrayedOut>());
                ((Button)Ui.Open<AlternativeShutdown>().Single().Controls["btnRestart"]).PerformClick();
                // The summon comes before waiting for the log, showing that the menu listens again
                // as soon as the dialog closes.
                Ui.Summon(menu);
                Ui.PumpUntil(() => File.Exists("shutdown.log") && Ui.Open<GrayedOut>().Length == 0);
                // -r marks a restart, in contrast to the -s of Turn Off.
                Assert.Equal("shutdown.exe -r -t 00\n", File.ReadAllText("shutdown.log"));
                menu.Close();
            });
        }
    }
}
