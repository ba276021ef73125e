/*
 * Tests for AppSettings and the classes that use it. Each test gets a fresh temporary folder as
 * the application directory, and the thread culture is set to invariant so that price and date
 * text is predictable. The covered areas are defaults and copying, loading a missing file, message
 * dialogs, image and folder paths, date and price conversion, recent files, window flags and copy
 * attributes, the WinSettings layout store, and QuickHelp. The quick help test writes its file
 * with DataStore in the layout QuickHelp reads back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SyvoTo.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "syvoto-settings-" + Guid.NewGuid().ToString("N"));
        private readonly AppSettings app = new AppSettings();

        public SettingsTests()
        {
            Directory.CreateDirectory(dir);
            // FormatPrice's "1,234.50" and the date parsing below depend on the current culture,
            // so the invariant culture keeps them the same on every machine.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // GetAppSubfolder and WinSettings build their paths under this folder, so everything
            // they write stays inside the temporary directory.
            app.DirApplication = dir;
        }

        public void Dispose() { Directory.Delete(dir, true); }

        // Job 1: the settings object, its defaults, Copy and ResetFonts
        [Fact]
        public void DefaultsCopyAndResetFonts()
        {
            Assert.Equal(2, app.CurDec);
            Assert.Equal(100, app.MaxListSize);
            Assert.True(app.SmartMouse);
            Assert.Equal(Constants.ListSortMode.Alpha, app.ListSortMode);
            Assert.Equal(Constants.GetValueInCMS(0.3140), app.CfmCurrency);
            Assert.Equal(850, app.PrinterPageSize.Width);

            app.HighValueMin = 25m;
            app.AddRecentFile("a.sdf", "A");
            app.SetCopyAttribute(AppSettings.AttrCopy.PNB, true);
            AppSettings target = new AppSettings();
            // The target is passed by ref. HighValueMin, the recent files and the copy attributes
            // all reach it.
            app.Copy(ref target);
            Assert.Equal(25m, target.HighValueMin);
            string desc;
            Assert.Equal("a.sdf", target.GetRecentFile(0, out desc));
            Assert.True(target.GetCopyAttribute(AppSettings.AttrCopy.PNB));

            app.MfGrid8 = false;
            // ResetFonts(true) turns MfGrid8 back on and restores an 8.25-point MfGrid font.
            app.ResetFonts(true);
            Assert.True(app.MfGrid8);
            Assert.Equal(8.25f, app.MfGrid.Size);
        }

        // Rule: a missing settings file counts as success and keeps the defaults
        [Fact]
        public void LoadOfMissingFileKeepsDefaults()
        {
            AppSettings fresh = new AppSettings();
            // A file that does not exist makes LoadSettings return true with an empty
            // ErrorMessage, and the defaults stay in place.
            Assert.True(fresh.LoadSettings(Path.Combine(dir, "none.dat")));
            Assert.Equal(string.Empty, fresh.ErrorMessage);
            Assert.Equal(100, fresh.MaxListSize);
        }

        // Job 3: the message dialogs, answered with their own buttons
        [Fact]
        public void MessageDialogsAnswer()
        {
            // The eight answers line up with the eight dialog calls in order. Yes and OK make the
            // confirm and ok-cancel calls return true; No and Cancel make them return false.
            using (Dialogs d = new Dialogs("OK", "OK", "OK", "OK", "Yes", "No", "OK", "Cancel"))
            {
                app.ShowInfo("Info", "one");
                using (Form owner = new Form())
                    app.ShowInfo("Info", "two", owner);
                app.ShowError("Error", "three");
                app.ShowInputError("four");
                Assert.True(app.ShowConfirm("Confirm", "five", true));
                Assert.False(app.ShowConfirm("Confirm", "six", false));
                Assert.True(app.ShowOkCancel("OkCancel", "seven", true));
                Assert.False(app.ShowOkCancel("OkCancel", "eight", true));
                Assert.Equal(8, d.Shown.Count);
            }
        }

        // Job 5: image lookup in the primary image folder, file names and sub folders
        [Fact]
        public void FindsSuppliedImage()
        {
            string images = Path.Combine(dir, "images");
            Directory.CreateDirectory(images);
            File.WriteAllText(Path.Combine(images, "us1.jpg"), "x");
            app.DirHDImage = images;
            // SuppliedImagePath returns DirHDImage. FindSuppliedImage gives the full path of a
            // file that exists and an empty string for one that does not.
            Assert.Equal(images, app.SuppliedImagePath());
            Assert.Equal(Path.Combine(images, "us1.jpg"), app.FindSuppliedImage("us1.jpg", AppSettings.ImageLoc.Primary));
            Assert.Equal(string.Empty, app.FindSuppliedImage("us2.jpg", AppSettings.ImageLoc.Primary));
            Assert.Equal(images + Path.DirectorySeparatorChar + "us1.jpg", app.SetImageFileName(images, "us1.jpg", AppSettings.ImageLoc.Primary));
            // The comma in "a,b" marks a nested folder, so the path is dir, then a, then b.
            Assert.Equal(Path.Combine(dir, "a") + Path.DirectorySeparatorChar + "b", app.GetAppSubfolder("a,b"));
        }

        // Job 6: dates and prices, and the error path of an unknown date or price
        [Fact]
        public void DatesAndPrices()
        {
            app.DateInput = "yyyy-MM-dd";
            DateTime d;
            // DateFromString accepts "2024/03/05" even though DateInput uses dashes, and it gives
            // 5 March 2024.
            Assert.True(app.DateFromString("2024/03/05", out d));
            Assert.Equal(new DateTime(2024, 3, 5), d);
            Assert.True(app.ConvertDateTime("2024-03-05", out d));
            Assert.False(app.DateFromString("no date", out d));
            // A failed parse still sets the output, to Common.NoDate(), and returns false.
            Assert.Equal(Common.NoDate(), d);
            Assert.False(app.ConvertDateTime("no date", out d));

            app.CurSymbol = "$";
            string text = app.FormatPrice(1234.5m);
            Assert.Contains("1,234.50", text);
            // UnformatPrice reverses FormatPrice, symbol and grouping included. With true, a zero
            // price formats to an empty string, and text that is not a price gives -1.
            Assert.Equal(1234.5m, app.UnformatPrice(text));
            Assert.Equal(string.Empty, app.FormatPrice(0m, true));
            Assert.Equal(-1m, app.UnformatPrice("abc"));
        }

        // Job 7: recent files, floating windows, copy attributes
        [Fact]
        public void RecentFilesWindowsAndAttributes()
        {
            foreach (string f in new[] { "a", "b", "c", "d", "e" }) app.AddRecentFile(f, f.ToUpper());
            // "C" goes to the front with its new description. Position 3 then holds b, not c, so
            // the earlier "c" was dropped as the same file rather than kept.
            app.AddRecentFile("C", "again");
            string desc;
            Assert.Equal("C", app.GetRecentFile(0, out desc));
            Assert.Equal("again", desc);
            Assert.Equal("e", app.GetRecentFile(1, out desc));
            Assert.Equal("b", app.GetRecentFile(3, out desc));
            app.ClearRecentFiles();
            // After ClearRecentFiles, position 0 gives an empty string.
            Assert.Equal(string.Empty, app.GetRecentFile(0, out desc));

            Constants.FloatWindows win = (Constants.FloatWindows)3;
            // UpdateWin records whether the window is shown, and WinShown reports the last value
            // set.
            app.UpdateWin(win, true);
            Assert.True(app.WinShown(win));
            app.UpdateWin(win, false);
            Assert.False(app.WinShown(win));

            app.SetCopyAttribute(AppSettings.AttrCopy.Comments, true);
            // Setting an attribute and then clearing it leaves it off, so the later call wins.
            app.SetCopyAttribute(AppSettings.AttrCopy.Comments, false);
            Assert.False(app.GetCopyAttribute(AppSettings.AttrCopy.Comments));
        }

        // Job 8: the per-window layout store (ET windows use their enum name as the key)
        [Fact]
        public void WindowLayoutRoundTrip()
        {
            AppSettings a = app;
            WinSettings ws = new WinSettings(WinSettings.FormName.ETDeploy2EZ, ref a);
            Assert.False(ws.Exists());
            // Values are written between BeginUpdate and EndUpdate, and a second WinSettings for
            // the same form reads them back.
            Assert.True(ws.BeginUpdate());
            ws.WriteString("Caption", "Deploy");
            ws.WriteInteger("Left", 120);
            ws.WriteBool("Max", true);
            Assert.True(ws.EndUpdate());

            WinSettings back = new WinSettings(WinSettings.FormName.ETDeploy2EZ, ref a);
            // listing the layout files leaves this window's own key in place
            back.GetFileNames(WinSettings.FormType.Secondary, new List<string>());
            Assert.True(back.CheckKey());
            // "caption" finds the value stored as "Caption", so keys match regardless of case.
            Assert.Equal("Deploy", back.ReadString("caption", ""));
            Assert.Equal(120, back.ReadInteger("Left", 0));
            Assert.True(back.ReadBool("Max", false));
            // "Max" was stored as a bool, so reading it as an integer gives the default 7. "Top"
            // was never written and also gives 7.
            Assert.Equal(7, back.ReadInteger("Max", 7));
            Assert.Equal(7, back.ReadInteger("Top", 7));
            back.Close();

            WinSettings.FormName name;
            Assert.True(back.NameFromString("ETDeploy2EZ", out name));
            Assert.Equal(WinSettings.FormName.ETDeploy2EZ, name);
            // Delete removes the stored layout, and Exists then reports false.
            Assert.True(back.Delete());
            Assert.False(back.Exists());
        }

        // Job 9: control hints from a quick help file laid out as ImportExport builds it
        [Fact]
        public void QuickHelpFindsControlHints()
        {
            string file = Path.Combine(dir, "quick.hlp");
            DataStore ds = new DataStore(file, DataStore.StorageType.QuickHelp);
            // QuickHelp below is given the same two keys, so it can read what is written here.
            ds.SetVec("k1", "k2", true);
            Assert.True(ds.Create(true, false), ds.ErrorMessage);
            // A placeholder integer is written at the head. It is overwritten once the directory's
            // position is known.
            int head = ds.Position;
            ds.WriteInteger(0);
            int block = ds.Position;
            // The block holds a count, then that many pairs of a comma-separated list of control
            // names and the hint text for them.
            ds.WriteInteger(2);
            ds.WriteEString("btnSave,btnSaveAs");
            ds.WriteEString("Saves the list.");
            ds.WriteEString("chkAll");
            ds.WriteEString("Selects all.");
            int directory = ds.Position;
            // The directory holds one entry: a form name and the position of its hint block.
            ds.WriteInteger(1);
            ds.WriteEString("ListForm");
            ds.WriteInteger(block);
            // Seeks back to the head and stores the directory's position in the placeholder, so a
            // reader can find the directory first.
            ds.Position = head;
            ds.WriteInteger(directory);
            ds.Close();

            QuickHelp qh = new QuickHelp(file, "k1", "k2");
            // "listform" opens the block written under "ListForm", so form names match regardless
            // of case.
            Assert.True(qh.Open("listform"), qh.ErrorMessage);
            // "btnSaveAs" matches the second name in "btnSave,btnSaveAs", so any name in the list
            // finds the hint.
            Assert.Equal("Saves the list.", qh.GetHelp(new Button { Name = "btnSaveAs" }));
            Assert.Equal("Selects all.", qh.GetHelp(new CheckBox { Name = "chkAll" }));
            // A control with no entry gets the fixed "There is no help on this item." text.
            Assert.Equal("There is no help on this item.", qh.GetHelp(new Label { Name = "lblOther" }));
            qh.Close();
        }
    }
}
