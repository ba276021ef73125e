/*
 * xUnit tests for the static helpers on Common, each building small lists or files and asserting
 * what the helpers give back. xUnit makes a new instance for every test, so each test gets its own
 * empty folder under the temp path from the constructor, and Dispose removes it with everything
 * left inside. The constructor also sets the thread culture to invariant, because expected strings
 * such as "$1,234.50", "8.13" and "72 pt" carry a comma grouping and a dot as the decimal mark.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SyvoTo.Tests
{
    public class CommonTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the GUID as 32 hex digits without hyphens, so runs never share a
        /// folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "syvoto-common-" + Guid.NewGuid().ToString("N"));

        public CommonTests()
        {
            Directory.CreateDirectory(dir);
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose() { Directory.Delete(dir, true); }

        // Job 5: custom report menus and list files
        [Fact]
        public void CustomReportMenusAndListsRoundTrip()
        {
            // Both menu lists start as ten default entries and only slot 3 is filled, so the
            // asserts on slot 4 check that an untouched slot also comes back unassigned after a
            // save and load with the keys "k1" and "k2".
            string file = Path.Combine(dir, "menus.dat");
            var menus = new List<Structures.CustReportMenu>(new Structures.CustReportMenu[10]);
            menus[3] = new Structures.CustReportMenu { Assigned = true, Description = "Mint list", Profile = "mint.rpt", Type = Constants.ReportType.MintInventory };
            Assert.True(Common.SaveCustomReports("k1", "k2", ref menus, file));
            var read = new List<Structures.CustReportMenu>(new Structures.CustReportMenu[10]);
            Assert.True(Common.LoadCustomReports("k1", "k2", ref read, file));
            Assert.True(read[3].Assigned);
            Assert.Equal("mint.rpt", read[3].Profile);
            Assert.Equal(Constants.ReportType.MintInventory, read[3].Type);
            Assert.False(read[4].Assigned);

            var reports = new List<Structures.ProfileData> {
                new Structures.ProfileData { Name = "Basic", Supplied = true },
                new Structures.ProfileData { Name = "Mine", Supplied = false } };
            var target = new List<Structures.ProfileData>();
            // The expected result keeps the supplied profile and the user one, in input order,
            // even though the third argument names only "basic" in lower case.
            Common.FilterReports(reports, ref target, "basic", Constants.RepListType.Default);
            Assert.Equal(new[] { "Basic", "Mine" }, target.ConvertAll(p => p.Name));

            string txt = Path.Combine(dir, "list.txt");
            // The saved lines include a line starting with ';', padded text and an empty line; the
            // load is expected to drop the first and the empty one, trim " alpha " and return an
            // empty string for no error.
            Common.SaveListToFile(txt, new List<string> { "; note", " alpha ", "", "beta" });
            var lines = new List<string>();
            Assert.Equal(string.Empty, Common.LoadFileToList(txt, lines, Constants.TextEncode.ANSI));
            Assert.Equal(new[] { "alpha", "beta" }, lines);
        }

        // Job 7: column names, fields and master grades
        [Fact]
        public void MasterFieldsAndGradesLoadAndMerge()
        {
            var fields = new List<Structures.MasterField> { new Structures.MasterField { Name = "Year", MFI = Constants.MFI.UDMaster_Year, DisplayName = "Year", Source = Constants.TableSource.UDMaster } };
            var users = new List<Structures.UserField> { new Structures.UserField { FieldName = "Cond", DisplayName = "Condition", DataType = Constants.UserDataType.uInt } };
            // The merge is expected to append the user field after the single master field, so
            // "Cond" is found at index 1 under the UDCustom source and its uInt data type gives
            // FieldClass.Int.
            Common.MergeMasterUser(fields, users);
            Assert.Equal(1, Common.FindMasterField("Cond", Constants.TableSource.UDCustom, fields));
            Assert.Equal(Constants.FieldClass.Int, fields[1].Class);
            Assert.Equal("Year", Common.GetDisplayLabel(Constants.MFI.UDMaster_Year, ref fields));

            string file = Path.Combine(dir, "grades.dat");
            // The grades file is written by hand: each record is preceded by the integer 1 and the
            // list ends with 0. The write order must match LoadMasterGrades field for field, or
            // every later field is read shifted.
            var ds = new DataStore(file, DataStore.StorageType.DefaultGrades);
            ds.SetVec("k1", "k2", true);
            Assert.True(ds.Create(true));
            foreach (var g in new[] { ("M", "Mint", "", true), ("MNH", "Mint NH", "M", true), ("X", "Hidden", "", false) })
            {
                ds.WriteInteger(1);
                ds.WriteEString(g.Item1); ds.WriteEString(g.Item2); ds.WriteEString(g.Item2); ds.WriteEString(g.Item2);
                ds.WriteShort(1); ds.WriteShort(0); ds.WriteEString(g.Item3);
                // Root grades (no derived-from name) are written with the Mint price source and
                // derived ones with None.
                ds.WriteByte((byte)(g.Item3.Length == 0 ? Constants.PriceSource.Mint : Constants.PriceSource.None));
                // The last bool is false only for X, and X is the only grade the filter below
                // drops.
                ds.WriteBool(false); ds.WriteShort(1); ds.WriteShort(1); ds.WriteBool(false); ds.WriteBool(g.Item4);
            }
            ds.WriteInteger(0);
            ds.Close();
            var grades = new List<Structures.MasterGrade>();
            Common.LoadMasterGrades(file, "k1", "k2", grades);
            Assert.Equal(3, grades.Count);
            // MNH was written with source None and derived from M, yet is expected to load with
            // SourceDerived Mint, the source of M.
            Assert.Equal(Constants.PriceSource.Mint, grades[1].SourceDerived);
            var visible = new List<Structures.MasterGrade>();
            Common.FilterMasterGrades(ref grades, ref visible);
            // After filtering, a lookup of the hidden grade X gives -1 and a visible one gives its
            // display name.
            Assert.Equal(-1, Common.FindMasterGrade("X", visible));
            Assert.Equal("Mint NH", Common.GetGradeDisplay("MNH", visible));
        }

        // Job 8: prices and grades
        [Fact]
        public void PricesParseFormatAndGroup()
        {
            Assert.Equal(Constants.PriceSource.PlateBlockMint, Common.TranslatePrice(Constants.Price_PlateMint));
            Assert.Equal("$1,234.50", Common.PriceString(1234.5m, 2, "$", 1m));
            // In the symbol "~ kr" the tilde marks where the number goes, so the symbol follows
            // the amount instead of leading it as "$" does.
            Assert.Equal("1,234.50 kr", Common.PriceString(1234.5m, 2, "~ kr", 1m));
            Assert.Equal(12.5m, Common.PriceValue("$12.50", 2, "$", 1m));
            // A negative input is expected to yield -1, not -3.
            Assert.Equal(-1m, Common.PriceValue("-3", 2, "$", 1m));
            var grades = new List<Structures.MasterGrade> {
                new Structures.MasterGrade { InternalName = "PB", Derived = "", SourceValue = Constants.PriceSource.PlateBlockUsed },
                new Structures.MasterGrade { InternalName = "PB2", Derived = "PB", SourceValue = Constants.PriceSource.None } };
            // PB2 has source None and derives from PB, so both its price group and its root price
            // are expected to come from PB's PlateBlockUsed.
            Assert.Equal(Constants.PriceGroup.PlateBlock, Common.GetPriceGroup(grades[1], ref grades));
            Assert.Equal(Constants.PriceSource.PlateBlockUsed, Common.GetRootPrice(grades[1], grades));
        }

        // Job 9: dates, numbers and text
        [Fact]
        public void DatesNumbersAndText()
        {
            Assert.Equal("Page 2 of 5", Common.GetReportPages(Constants.PageNumFormat.PageXofY, 2, 5));
            var when = new DateTime(2011, 11, 30, 14, 5, 58);
            Assert.Equal(when, Common.Dos2DateTime(Common.DateTime2Dos(when)));
            // NoDate is expected to sort before any real date; the last two arguments only name
            // the values.
            Assert.True(Common.DiffDate(Common.NoDate(), when, "a", "b") < 0);
            // Fields are split at tabs; the quoted field "b""c" loses its outer quotes and the
            // doubled quote becomes one, giving b"c.
            Assert.Equal(new List<string> { "a", "b\"c", "d" }, Common.SplitEz("a\t\"b\"\"c\"\td", 3));
            Assert.True(Common.Str2Bool(" yes ", "flag"));
            Assert.Equal("N", Common.BoolToYN(false));
            // xUnit's Assert.Throws matches the exact type, so Str2Short must throw
            // System.Exception itself, not a subclass.
            Assert.Throws<Exception>(() => Common.Str2Short("x", "qty"));
        }

        // Job 10: versions and patch files
        [Fact]
        public void PatchFileRoundTrip()
        {
            string file = Path.Combine(dir, "update.pat");
            // BlobNames, BlobSizes and BlobCRC are parallel lists, each with one entry to match
            // TotalFiles = 1.
            var patch = new Structures.PatchFile { UpdateVersion = 7, MajorApp = 3, MinorApp = 2, Name = "Spring", Seed = "s", Description = "d", Notes = "n", Password = "p", TotalFiles = 1,
                BlobNames = new List<string> { "a.db" }, BlobSizes = new List<int> { 42 }, BlobCRC = new List<uint> { 99 } };
            Assert.True(Common.WritePatchFile(ref patch, file, "k1", "k2"));
            var read = new Structures.PatchFile();
            Assert.True(Common.ReadPatchFile(ref read, file, "k1", "k2"));
            Assert.Equal("Spring", read.Name);
            Assert.Equal(42, read.BlobSizes[0]);
            Assert.Equal(Common.GetVerString(3, 2), Common.GetVerString(read.MajorApp, read.MinorApp));
            short major, minor;
            Common.VS2Version("8.13", out major, out minor);
            // "8.13" gives major 8 and minor 13, and 8.13 is expected to compare above 8.9, so
            // minors are compared as numbers (13 > 9), not as decimal fractions (.13 < .9).
            Assert.True(Common.CompareVersion(major, minor, 8, 9) > 0);
        }

        // Job 11: safe file operations and paths
        [Fact]
        public void SafeFileOperations()
        {
            string a = Path.Combine(dir, "a.txt"), b = Path.Combine(dir, "b.txt");
            File.WriteAllText(a, "x");
            File.SetAttributes(a, FileAttributes.ReadOnly);
            // a is read-only, and copying it over an existing b is expected to succeed only when
            // overwrite is allowed.
            Assert.True(Common.SafeCopy(a, b, true));
            Assert.False(Common.SafeCopy(a, b, false));
            // SafeDelete is expected to remove the file even though it is marked read-only.
            Assert.True(Common.SafeDelete(a));
            Assert.False(File.Exists(a));
            string err;
            // The error text from SafeMove becomes the assert message if the move fails.
            Assert.True(Common.SafeMove(b, a, out err), err);
            Assert.True(File.Exists(a) && !File.Exists(b));
            // Only the last extension is replaced: "a.b.c" keeps "a.b" and gets ".rpt".
            Assert.Equal("a.b.rpt", Common.ReplaceExt("a.b.c", ".rpt"));
            // File.WriteAllText writes UTF-8 without a byte order mark, so the one-byte file is
            // not seen as Unicode.
            Assert.False(Common.IsFileUnicode(a));
        }

        // Job 13: form helpers
        [Fact]
        public void FormHelpersFillAndPickCombo()
        {
            var list = new List<Structures.ListData>();
            // With MRU mode and a limit of 2, each new value goes first and "old" falls off once
            // "third" arrives.
            Assert.True(Common.UpdateListValue(ref list, "old", Constants.ListSortMode.MRU, true, 2));
            Assert.True(Common.UpdateListValue(ref list, "new", Constants.ListSortMode.MRU, true, 2));
            Assert.True(Common.UpdateListValue(ref list, "third", Constants.ListSortMode.MRU, true, 2));
            Assert.Equal(new[] { "third", "new" }, list.ConvertAll(d => d.Name));
            var box = new ComboBox();
            Common.ListToComboBox(ref list, box);
            // "new" is already in the box, so adding it again leaves two items.
            Common.AddComboValue(ref box, "new");
            Assert.Equal(2, box.Items.Count);
            // SetComboIndex only returns the index; the caller must assign it to SelectedIndex.
            box.SelectedIndex = Common.SetComboIndex(box, "new");
            Assert.Equal("new", Common.GetComboValue(box));
            Assert.Equal(System.Drawing.ContentAlignment.MiddleRight, Common.SetCtrlAlign(Constants.TextAlign.Right));
            var group = new GroupBox();
            var text = new TextBox();
            var label = new Label();
            group.Controls.Add(text);
            group.Controls.Add(label);
            var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 15f);
            // The text box inside the group takes the 15-point font while the label does not, so
            // labels are left out of the change.
            Common.SetFormFont(font, group);
            Assert.Equal(15f, text.Font.Size);
            Assert.NotEqual(15f, label.Font.Size);
        }

        // Job 14: countries
        [Fact]
        public void CountryLookups()
        {
            var list = new List<Structures.Country> {
                new Structures.Country { CountryID = 4, DataName = "USA", UpperName = "UNITED STATES", MixedName = "United States" } };
            // GetCountry returns the list index (0), not the ID; the ID lookups match "usa" and
            // "united states" regardless of case.
            Assert.Equal(0, Common.GetCountry(4, list));
            Assert.Equal(4, Common.GetCountryID("usa", list));
            Assert.Equal(4, Common.GetCountryIDFromUpper("united states", list));
            Assert.Equal("United States", Common.GetCountryDesc(4, list));
            Assert.Equal("USA", Common.GetCountryDAT(4, list));
            // An ID absent from the list is expected to throw rather than return an empty name.
            Assert.Throws<Exception>(() => Common.GetCountryDAT(5, list));
        }

        // Job 15: the entitlement check, in force: each entry type refuses what it should
        [Fact]
        public void CheckRXEachEntryType()
        {
            short wfid = (short)AppSettings.RXChecks.WFID;
            var fc = new List<Structures.FCConfig> { new Structures.FCConfig { FID = wfid, CID = 4, VID = 2 } };
            // Builds a one-entry FAConfig list for the WFID feature with the given type, country
            // and revision, all with VID 2 to match the single FCConfig.
            Func<Constants.FTCType, short, short, List<Structures.FAConfig>> fa = (t, cid, rev) =>
                new List<Structures.FAConfig> { new Structures.FAConfig { FID = wfid, Type = t, CID = cid, VID = 2, Revision = rev } };

            // Each assert below expects a refusal: revision 0, a check for SRS against WFID
            // entries, Volume and Country entries whose arguments do not match, and an empty list.
            Assert.False(Common.CheckRX(AppSettings.RXChecks.WFID, 0, 0, fa(Constants.FTCType.All, 0, 0), fc));
            Assert.False(Common.CheckRX(AppSettings.RXChecks.SRS, 0, 0, fa(Constants.FTCType.All, 0, 1), fc));

            Assert.False(Common.CheckRX(AppSettings.RXChecks.WFID, 3, 4, fa(Constants.FTCType.Volume, 0, 1), fc));
            Assert.False(Common.CheckRX(AppSettings.RXChecks.WFID, 2, 0, fa(Constants.FTCType.Volume, 0, 1), fc));

            Assert.False(Common.CheckRX(AppSettings.RXChecks.WFID, 0, 5, fa(Constants.FTCType.Country, 4, 1), fc));
            Assert.False(Common.CheckRX(AppSettings.RXChecks.WFID, 0, 0, fa(Constants.FTCType.Country, 0, 1), fc));

            Assert.False(Common.CheckRX(new List<Structures.FAConfig>()));
            // The short ID and the enum value are expected to give the same revision.
            Assert.Equal(Common.GetRev(wfid), Common.GetRev(AppSettings.RXChecks.WFID));
        }

        [Fact]
        public void VersionBounds()
        {
            // By these cases the arguments are lowest major, highest major, lowest minor, highest
            // minor, then the version tested; 2.5 to 3.1 takes 2.5 and 3.1 but not 2.4 or 3.2, and
            // a highest major of 0 leaves the top open, so 9.0 passes while 1.9 is below 2.5. All
            // zeros accept anything.
            Assert.True(Common.ValidVersion(0, 0, 0, 0, 1, 1));
            Assert.False(Common.ValidVersion(2, 3, 5, 1, 2, 4));
            Assert.True(Common.ValidVersion(2, 3, 5, 1, 2, 5));
            Assert.True(Common.ValidVersion(2, 3, 5, 1, 3, 1));
            Assert.False(Common.ValidVersion(2, 3, 5, 1, 3, 2));
            Assert.False(Common.ValidVersion(2, 0, 5, 0, 1, 9));
            Assert.True(Common.ValidVersion(2, 0, 5, 0, 9, 0));
            Assert.Equal(0, Common.CompareVersion(3, 1, 3, 1));
            Assert.True(Common.CompareVersion(3, 1, 3, 4) < 0);
            // The major decides first: 2.9 is below 3.0.
            Assert.True(Common.CompareVersion(2, 9, 3, 0) < 0);
        }

        [Theory]
        [InlineData("2 cm", 20.0)]
        [InlineData("2cms", 20.0)]
        [InlineData("5 mm", 5.0)]
        [InlineData("5 MMS", 5.0)]
        [InlineData("1 in", 25.4)]
        [InlineData("2 ins", 50.8)]
        [InlineData("72 pt", 25.4)]
        [InlineData("144 pts", 50.8)]
        [InlineData("7", 7.0)]
        public void ParseUnitSuffixes(string text, double mm)
        {
            // The cases read as millimetres: cm times 10, inches times 25.4 and points as 1/72
            // inch, with a bare number taken as millimetres; the suffix may be plural, in any
            // case, with or without a space. The comparison is to six decimal places.
            double value;
            Assert.True(Common.ParseUnit(text, out value));
            Assert.Equal(mm, value, 6);
        }

        [Fact]
        public void ParseUnitRefusesBadInput()
        {
            double value;
            // An empty string, a unit without a number, a negative value and plain text are all
            // refused.
            Assert.False(Common.ParseUnit("", out value));
            Assert.False(Common.ParseUnit("cm", out value));
            Assert.False(Common.ParseUnit("-1 in", out value));
            Assert.False(Common.ParseUnit("abc", out value));
        }

        [Fact]
        public void DateParsersEachFormat()
        {
            // Str2Date needs all eight digits of yyyymmdd; seven digits give NoDate, while
            // Str2DateQ gives the month first.
            Assert.Equal(new DateTime(2010, 1, 20), Common.Str2Date("20100120"));
            Assert.Equal(Common.NoDate(), Common.Str2Date("2010012"));
            Assert.Equal("01/20/2010", Common.Str2DateQ("20100120"));

            string key; DateTime date;
            Assert.True(Common.ValYMD("2024/03/15", out key, out date));
            Assert.Equal("20240315", key);
            // ValYMD takes '/' or '-' as separator and returns the key as yyyymmdd; February 30
            // and the year 1599 are refused.
            Assert.False(Common.ValYMD("2024-02-30", out key, out date));
            Assert.False(Common.ValYMD("1599-01-01", out key, out date));
            // The month abbreviation matches regardless of case.
            Assert.True(Common.ValYMonD("2024-mar-05", out key, out date));
            Assert.Equal(new DateTime(2024, 3, 5), date);
            Assert.False(Common.ValYMonD("2024-Foo-05", out key, out date));
            // a day outside its month is refused, not thrown
            Assert.False(Common.ValYMD("2023-02-29", out key, out date));
            // 2023 is not a leap year, and day 0 is refused as well.
            Assert.False(Common.ValYMD("2024-01-00", out key, out date));
            Assert.False(Common.ValYMonD("2024-Jan-32", out key, out date));

            // The packed date 0x3C21 with a time of 0 is expected to give midnight on 1 January
            // 2010.
            Assert.Equal(new DateTime(2010, 1, 1), Common.Dos2DateTime(0x3C21, 0));
        }
    }
}
