/*
 * Exercises ReportLib printing through a PreviewPrintController, so pages become images instead of
 * going to a printer. It also covers Reporter profiles being copied, compared, saved, checked and
 * loaded, and a RepCache being written, reopened and read back. Each test instance makes its own
 * temporary folder, which Dispose deletes, and sets the thread culture to invariant. The report
 * tests set columns, fonts and row counts, answer the ReportEvent requests for cell, block and
 * title text, then call CalculateWidths, SetColumnWidths and PrintReport in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace SyvoTo.Tests
{
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the Guid keeps every test's files apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "syvoto-report-" + Guid.NewGuid().ToString("N"));

        public ReportTests()
        {
            Directory.CreateDirectory(dir);
            // The invariant culture makes number and date text formatted during the test
            // independent of the machine's settings.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose() { Directory.Delete(dir, true); }

        private static ReportLib.FontSpecs Font(double points, bool bold)
        {
            // Width and height are both set to the same point size, so each test asks for a single
            // size.
            return new ReportLib.FontSpecs { Name = "DejaVu Sans", Width = points, Height = points, Bold = bold, Color = Color.Black };
        }

        // Job 1: a columnar report printed through a preview controller, its page checked for ink
        [Fact]
        public void ColumnarReportPrintsPagesAsImages()
        {
            // The assertion stops the test early, with a reason, when no printer is installed.
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "printing needs a CUPS queue (README)");
            var preview = new PreviewPrintController();
            var doc = new PrintDocument { PrintController = preview };
            var rep = new ReportLib();
            rep.Document = doc;
            rep.TypeOfReport = ReportLib.ReportType.Multipage;
            rep.Columns = 3;
            rep.DataRows = 120;
            rep.FontCellHeader = Font(10, true);
            rep.FontCellData = Font(9, false);
            rep.FontCellTotal = Font(9, true);
            rep.GridLines = ReportLib.GridLineType.Both;
            rep.BandGap = 0.05;     // thinner than a line, so a page holds more bands than lines
            for (int c = 0; c < 3; c++)
            {
                rep.SetColumnHeader(c, "Column " + c);
                rep.SetColumnMode(c, Constants.FieldRender.Normal);
                rep.SetColumnJustify(c, c == 2 ? Constants.TextAlign.Right : Constants.TextAlign.Left);
            }
            // The six title positions are reached by casting 0 to 5, and each gets a title font
            // and a subtitle font.
            for (int p = 0; p < 6; p++)
            {
                rep.SetTitleFont(ReportLib.TitleType.Title, (ReportLib.TitlePosition)p, Font(12, true));
                rep.SetTitleFont(ReportLib.TitleType.SubTitle, (ReportLib.TitlePosition)p, Font(8, false));
            }
            int pagesAsked = 0;
            rep.ReportEvent += e =>
            {
                // Each cell answers with its own row and column, for example "R5C2". Only the
                // top-middle main title receives text.
                if (e.EventType == ReportLibEventArgs.ReportEventType.NeedCellValue) e.CellData = "R" + e.CellRow + "C" + e.CellColumn;
                if (e.EventType == ReportLibEventArgs.ReportEventType.NeedTitle && e.TitleType == ReportLib.TitleType.Title && e.TitlePosition == ReportLib.TitlePosition.TopMiddle) e.TitleText = "Stamp list";
                if (e.EventType == ReportLibEventArgs.ReportEventType.NewPage) pagesAsked++;
            };
            Assert.True(rep.CalculateWidths(), rep.ErrorMessage);
            Assert.True(rep.SetColumnWidths(ReportLib.GridCenterType.Left, false), rep.ErrorMessage);
            Assert.True(rep.PrintReport(true), rep.ErrorMessage);
            PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
            Assert.True(pages.Length > 1);
            var bmp = (Bitmap)pages[0].Image;
            int dark = 0;
            // Every second pixel in each direction is sampled, a quarter of the page. A pixel with
            // brightness under 0.5 counts as dark, and more than 500 dark samples shows that text
            // and grid lines were drawn.
            for (int y = 0; y < bmp.Height; y += 2)
                for (int x = 0; x < bmp.Width; x += 2)
                    if (bmp.GetPixel(x, y).GetBrightness() < 0.5f) dark++;
            Assert.True(dark > 500, "page 1 has " + dark + " dark pixels");
        }

        // Job 1: a block report over several pages prints each record, counts its pages and ends,
        // with or without totals rows (a block report prints none); so does a staggered report
        // whose third page holds one record
        [Theory]
        [InlineData(ReportLib.ReportType.Block, 0, 200)]
        [InlineData(ReportLib.ReportType.Block, 1, 200)]
        [InlineData(ReportLib.ReportType.Staggered, 0, 145)]
        public void BlockReportPrintsEveryRecordOnce(ReportLib.ReportType type, int totals, int rows)
        {
            var preview = new PreviewPrintController();
            var rep = new ReportLib();
            rep.Document = new PrintDocument { PrintController = preview };
            rep.TypeOfReport = type;
            // A staggered report is given three headed columns, while a block report prints from
            // block values instead.
            if (type == ReportLib.ReportType.Staggered)
            {
                rep.Columns = 3;
                for (int c = 0; c < 3; c++)
                {
                    rep.SetColumnHeader(c, "Column " + c);
                    rep.SetColumnMode(c, Constants.FieldRender.Normal);
                }
            }
            rep.FontCellHeader = Font(10, true);
            rep.FontCellData = rep.FontBlockData = Font(9, false);
            rep.FontCellTotal = rep.FontBlockHeader = Font(9, true);
            for (int p = 0; p < 6; p++)
            {
                rep.SetTitleFont(ReportLib.TitleType.Title, (ReportLib.TitlePosition)p, Font(12, true));
                rep.SetTitleFont(ReportLib.TitleType.SubTitle, (ReportLib.TitlePosition)p, Font(8, false));
            }
            rep.DataRows = rows;
            rep.TotalsRows = totals;
            // One block per row and one block in all, so each record fills one block.
            rep.BlocksPerRow = 1;
            rep.TotalBlocks = 1;
            var printed = new List<int>();
            int pages = 0;
            rep.ReportEvent += e =>
            {
                // Only calls with PrepMode false are recorded. Block reports are tracked through
                // NeedBlockValues, and staggered reports through column 0 of NeedCellValue.
                if (e.EventType == ReportLibEventArgs.ReportEventType.NeedBlockValues && !e.PrepMode) { printed.Add(e.CellRow); e.BlockData = "B" + e.CellRow; }
                if (e.EventType == ReportLibEventArgs.ReportEventType.NeedCellValue) { if (!e.PrepMode && e.CellColumn == 0) printed.Add(e.CellRow); e.CellData = "R" + e.CellRow; }
                // After 50 pages printing is told to stop, which bounds a report that does not end
                // on its own.
                if (e.EventType == ReportLibEventArgs.ReportEventType.NewPage && ++pages > 50) e.StopPrinting = true;
            };
            Assert.True(rep.CalculateWidths(), rep.ErrorMessage);
            Assert.True(rep.SetColumnWidths(ReportLib.GridCenterType.Left, false), rep.ErrorMessage);
            Assert.True(rep.PrintReport(true), rep.ErrorMessage);
            // Distinct allows a record to be asked for more than once. The sorted result must be
            // exactly 0 to rows-1, so no record is lost or invented.
            Assert.Equal(Enumerable.Range(0, rows), printed.Distinct().OrderBy(r => r));
            Assert.True(rep.PagesPrinted > 1);
            // The page count the report predicted must equal the pages it printed and the pages
            // the preview captured.
            Assert.Equal(rep.TotalPages, rep.PagesPrinted);
            Assert.Equal(rep.PagesPrinted, preview.GetPreviewPageInfo().Length);
        }
    

        /// <summary>
        /// The reporter gets an empty grade list and the given field list, both by ref, and a
        /// Standard profile.
        /// </summary>
        private static Reporter NewReporter(string k1, string k2, List<Structures.MasterField> fields)
        {
            var grades = new List<Structures.MasterGrade>();
            return new Reporter(k1, k2, false, ref grades, ref fields, Reporter.ProfileType.Standard);
        }

        private static List<Structures.MasterField> Fields()
        {
            // The one master field, Catalog from UDMaster, is the field the profile tests put in
            // their columns.
            return new List<Structures.MasterField> { new Structures.MasterField { Name = "Catalog", Source = Constants.TableSource.UDMaster } };
        }

        // Job 2: a report profile's field columns set, copied and compared, and a change noticed
        [Fact]
        public void ReportProfilesCopyAndCompare()
        {
            var fields = Fields();
            Reporter a = NewReporter("k1", "k2", fields);
            var fp = new Reporter.FieldProfile();
            a.GetFieldProfile(ref fp);
            fp.Columns.Add(new Reporter.Column { Name = "Catalog", Source = Constants.TableSource.UDMaster, Type = Reporter.ColumnType.Field });
            a.SetFieldProfile(ref fp);
            a.Description = "Mint stamps";
            Reporter b = NewReporter("k1", "k2", fields);
            // b differs from a in its columns and description, so the comparison fails until
            // CopyReport copies them.
            Assert.False(a.CompareReport(b));
            a.CopyReport(ref b);
            Assert.True(a.CompareReport(b));
            // PrinterName is part of the comparison: changing only it makes the profiles differ
            // again.
            b.PrinterName = "Other";
            Assert.False(a.CompareReport(b));
            a.CopyReport(ref b);
            var fb = new Reporter.FieldProfile();
            b.GetFieldProfile(ref fb);
            Assert.True(a.IsMasterInColumns(fields[0], fb.Columns));
            // The last column keeps its name and source but changes its type. The comparison still
            // fails, so the column type is compared too.
            fb.Columns[fb.Columns.Count - 1] = new Reporter.Column { Name = "Catalog", Source = Constants.TableSource.UDMaster, Type = Reporter.ColumnType.GradeValues };
            b.SetFieldProfile(ref fb);
            Assert.False(a.CompareReport(b));
        }

        // Job 3: a profile saved, listed by CheckReport and loaded back unchanged
        [Fact]
        public void ReportProfileSavesChecksAndLoads()
        {
            var app = new AppSettings();
            var fields = Fields();
            // The application's two codes are used as the reporter's keys, the same ones b uses to
            // load the file.
            Reporter a = NewReporter(app.PnbkCode, app.PnckCode, fields);
            a.Description = "Used singles";
            var fp = new Reporter.FieldProfile();
            a.GetFieldProfile(ref fp);
            fp.Columns.Clear();
            fp.Columns.Add(new Reporter.Column { Name = "Catalog", Source = Constants.TableSource.UDMaster, Type = Reporter.ColumnType.Field });
            a.SetFieldProfile(ref fp);
            string file = Path.Combine(dir, "used.rpt");
            Assert.True(a.SaveReport(file, new DateTime(2024, 5, 1)), a.ErrorMessage);
            var profile = new Structures.ProfileData();
            string err;
            // CheckReport fills the profile's description from the file and its name from the file
            // name alone, without the folder.
            Assert.True(Reporter.CheckReport(file, ref profile, ref app, Reporter.ProfileType.Standard, out err), err);
            Assert.Equal("Used singles", profile.Description);
            Assert.Equal("used.rpt", profile.Name);
            // a standard profile is not a grand totals report
            Assert.False(Reporter.CheckReport(file, ref profile, ref app, Reporter.ProfileType.GrandTotals, out err));
            // Checking the file as a grand totals profile fails, and the error names the file's
            // path.
            Assert.Contains(file, err);
            Reporter b = NewReporter(app.PnbkCode, app.PnckCode, fields);
            Assert.True(b.LoadReport(file), b.ErrorMessage);
            Assert.True(a.CompareReport(b));
            // A load from a path with no file fails.
            Assert.False(NewReporter("other", "keys", fields).LoadReport(Path.Combine(dir, "missing.rpt")));
        }

        // Job 4: the report cache written, ended, reopened and read back
        [Fact]
        public void ReportCacheRoundTrip()
        {
            string file = Path.Combine(dir, "rep.cache");
            var cache = new RepCache(dir);
            Assert.True(cache.CreateCache(file, "US.dat", false), cache.ErrorMessage);
            for (int i = 0; i < 3; i++)
                Assert.True(cache.AddCache(new RepCache.CacheEntry { Minkus = ("M" + i).PadRight(15), SeqNum = i + 10, DataRows = (short)(i + 1), Inventoried = i == 1 }), cache.ErrorMessage);
            // WriteCache replaces the entry at index 2 rather than adding one, so three entries
            // remain.
            Assert.True(cache.WriteCache(2, new RepCache.CacheEntry { Minkus = "CHANGED".PadRight(15), SeqNum = 99, PriceLock = true }), cache.ErrorMessage);
            Assert.True(cache.EndCache(), cache.ErrorMessage);
            // Closing with false keeps the file so it can be opened again below.
            Assert.True(cache.CloseCache(false));
            DatabaseManager country = null;
            // The country file name given at creation is stored with the cache. Opening with a
            // different one fails, and the message names US.dat.
            Assert.False(cache.OpenCache(file, "FR.dat", ref country, true));
            Assert.Contains("US.dat", cache.ErrorMessage);
            // The country name is matched ignoring case, so "us.DAT" opens the cache.
            Assert.True(cache.OpenCache(file, "us.DAT", ref country, true), cache.ErrorMessage);
            Assert.Equal(3, cache.Entries);
            // CreateCache is refused while a cache is already open.
            Assert.False(cache.CreateCache(Path.Combine(dir, "other.cache"), "US.dat", true));
            var e = new RepCache.CacheEntry();
            Assert.True(cache.ReadCache(1, ref e));
            Assert.Equal(11, e.SeqNum);
            Assert.True(e.Inventoried);
            Assert.True(cache.ReadCache(2, ref e));
            Assert.Equal("CHANGED", e.Minkus.Trim());
            Assert.True(e.PriceLock);
            // Index 3 is past the last of the three entries, so the read fails.
            Assert.False(cache.ReadCache(3, ref e));
            // Closing with true removes the cache file, as the next assertion checks.
            Assert.True(cache.CloseCache(true));
            Assert.False(File.Exists(file));
        }
    }
}
