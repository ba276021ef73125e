/*
 * Exercises the search layer as a caller uses it, working on schema files, databases and caches
 * built in a per-test temporary folder. The constructor gives one Searcher the instance's
 * DatabaseManager, settings, SQL store and master lists by reference, so whatever a test loads
 * into them is what the searcher sees. MakeCatalog must run before a line item search, because it
 * opens the database and loads the query that search reads. Dispose closes the database before
 * deleting the folder, since an open database file could keep the folder from being removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyvoTo;
using Xunit;

namespace SyvoTo.Tests
{
    /// <summary>
    /// Searcher, FenmenixLib and FenmenixMinkus as a caller uses them, on files and a database made
    /// in a temporary folder.
    /// </summary>
    public class SearchTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form adds 32 hex digits with no hyphens. xUnit builds a new instance for
        /// each test, so every test gets its own empty folder and no test can see another's files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "srch" + Guid.NewGuid().ToString("N"));
        DatabaseManager dm = new DatabaseManager();
        AppSettings app = new AppSettings();
        SQLData sql = new SQLData(TestSchema.Key, TestSchema.Vec);
        List<Structures.MasterGrade> grades = new List<Structures.MasterGrade>();
        List<Structures.MasterField> fields = new List<Structures.MasterField>();
        List<Structures.UserField> userFields = new List<Structures.UserField>();
        readonly Searcher searcher;

        public SearchTests()
        {
            Directory.CreateDirectory(dir);
            Structures.MasterGrade g = new Structures.MasterGrade();
            g.InternalName = "VF";
            grades.Add(g);
            Structures.ControlData control = new Structures.ControlData();
            control.DataName = "US";
            // The searcher holds references to these fields, so MakeCatalog and the tests can
            // change dm, sql or the lists later and the searcher works on the changed state. Its
            // master grade list holds only "VF", which the grade profile round trip relies on.
            searcher = new Searcher(ref dm, ref app, ref sql, ref grades, ref fields, ref userFields, control);
        }

        public void Dispose()
        {
            dm.CloseDatabase();
            // An IOException from a file still in use is swallowed, so a failed cleanup does not
            // fail a test that passed; the folder is then left behind.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Keeps every file path inside this test's own folder.
        /// </summary>
        string P(string name) { return Path.Combine(dir, name); }

        // A Catalog table with three keys and the User table the line item query joins.
        void MakeCatalog()
        {
            TestSchema.Write(P("c.sd"), "Catalog: KeyCatalog String 15, Seq Int32, KeyUser Int32, Status String 1, Country String 2, Letter String 2",
                "Catalog.CatKeys primary: KeyCatalog, Seq", "User: KeyUser Int32", "User.UserKeys primary: KeyUser");
            // The steps must run in this order: load the schema text, create the database file,
            // open it, then build the tables. Each step's ErrorMessage becomes the failure text if
            // that step returns false.
            Assert.True(dm.LoadSchema(P("c.sd"), TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            Assert.True(dm.CreateDatabase(P("c.sdf"), TestSchema.Key, TestSchema.Vec, false), dm.ErrorMessage);
            Assert.True(dm.OpenDatabase(P("c.sdf"), TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            Assert.True(dm.CreateSchema(), dm.ErrorMessage);
            // A command must exist before ExecCommand; it is released once the three inserts are
            // done.
            int c = dm.CreateCommand();
            dm.ClearParameters("Catalog");
            // Rows A1 and B2 carry status K and rows C3 carries status Z, and every row belongs to
            // user 1. The line item test searches keys X1 to X9, so none of these rows falls in
            // its range.
            foreach (string row in new[] { "'A1', 1, 1, 'K', 'US', 'NF'", "'B2', 2, 1, 'K', 'US', 'NF'", "'C3', 3, 1, 'Z', 'US', 'XX'" })
                Assert.NotEqual(DatabaseManager.CommandError, dm.ExecCommand("INSERT INTO Catalog (KeyCatalog, Seq, KeyUser, Status, Country, Letter) VALUES (" + row + ")"));
            dm.DeleteCommand(c);
            // The SQL file holds the name GetAllQuery, then its query text, then a line with a
            // single tilde. The searcher reads its queries from sql once LoadSQL has taken this
            // file.
            File.WriteAllLines(P("sql.txt"), new[] { "GetAllQuery", "SELECT c.KeyCatalog, c.Seq ", "~" });
            Assert.True(sql.LoadSQL(P("sql.txt"), true), sql.ErrorMessage);
        }

        [Fact]
        public void Searcher_ReportsProfileLoadError()
        {
            Structures.ControlData control = new Structures.ControlData();
            // Uses the constructor overload without the field lists. Loading a file that does not
            // exist must return false and set an ErrorMessage with the fixed prefix shown.
            Searcher light = new Searcher(ref dm, ref app, ref sql, control, ref grades);
            Searcher.FromToProfile prof = new Searcher.FromToProfile();
            Assert.False(light.LoadFromToProfile(ref prof, P("missing.prf")));
            Assert.StartsWith("Error loading the From/To profile: ", light.ErrorMessage);
        }

        [Fact]
        public void Profiles_SavedLoadBackTheSame()
        {
            Searcher.FromToProfile ft = new Searcher.FromToProfile();
            // The reset runs before the edits so that every other member holds its default, and
            // the whole profile, sort lists included, can then be compared after the round trip.
            searcher.ResetFromToProfile(ref ft);
            ft.FromFenmenix = "A1";
            ft.DupType = Constants.DupType.OnlyDups;
            ft.SortNames.Add("Year");
            ft.SortSources.Add(Constants.TableSource.SDMaster);
            ft.SortAsc.Add(false);
            Assert.True(searcher.SaveFromToProfile(ft, P("ft.prf")), searcher.ErrorMessage);
            Searcher.FromToProfile ft2 = new Searcher.FromToProfile();
            Assert.True(searcher.LoadFromToProfile(ref ft2, P("ft.prf")), searcher.ErrorMessage);
            Assert.Equal("A1", ft2.FromFenmenix);
            Assert.Equal(Constants.DupType.OnlyDups, ft2.DupType);
            Assert.Equal(ft.SortNames, ft2.SortNames);
            Assert.Equal(ft.SortSources, ft2.SortSources);
            Assert.Equal(ft.SortAsc, ft2.SortAsc);

            Searcher.GradeSearchProfile gr = new Searcher.GradeSearchProfile();
            searcher.ResetGradeProfile(ref gr);
            gr.Grades.Add("VF");
            // "Gone" is not in the grade list the constructor set up, so loading the profile back
            // is expected to keep only "VF".
            gr.Grades.Add("Gone");
            gr.OpValue = Searcher.VQOperator.BET;
            gr.ValueTo = 12.5M;
            Assert.True(searcher.SaveGradeProfile(gr, P("gr.prf")), searcher.ErrorMessage);
            Searcher.GradeSearchProfile gr2 = new Searcher.GradeSearchProfile();
            Assert.True(searcher.LoadGradeProfile(ref gr2, P("gr.prf")), searcher.ErrorMessage);
            Assert.Equal(new List<string> { "VF" }, gr2.Grades);   // grades not in the master list drop out
            Assert.Equal(Searcher.VQOperator.BET, gr2.OpValue);
            Assert.Equal(12.5M, gr2.ValueTo);
        }

        [Fact]
        public void PowerProfile_SavedLoadsBackItsLevels()
        {
            Searcher.PowerProfile pw = NewPower();
            // NewPower first fills every level with empty lists, and the reset then runs on that
            // profile.
            searcher.ResetPowerProfile(ref pw);
            pw.Level = Searcher.PowerSearchLevel.L1andL2;
            // The level is copied out of the list, edited and written back into Searches[1]. If
            // PowerLevel is a struct, edits to the copy alone would never reach the profile.
            Searcher.PowerLevel l2 = pw.Searches[1];
            l2.StrValue1 = "Blue";
            l2.OpString = Searcher.Operator.StartsWith;
            // With 300 grade names on one level, the round trip must save and load a long list and
            // not only a few entries.
            for (int i = 0; i < 300; i++) l2.Grades.Add("G" + i);
            pw.Searches[1] = l2;
            Assert.True(searcher.SavePowerProfile(pw, P("pw.prf")), searcher.ErrorMessage);
            Searcher.PowerProfile pw2 = NewPower();
            // LoadPowerProfile is given an empty ProfileData list, so the load has no stored
            // profiles to consult.
            Assert.True(searcher.LoadPowerProfile(ref pw2, P("pw.prf"), new List<Structures.ProfileData>()), searcher.ErrorMessage);
            Assert.Equal(Searcher.PowerSearchLevel.L1andL2, pw2.Level);
            Assert.Equal("Blue", pw2.Searches[1].StrValue1);
            Assert.Equal(Searcher.Operator.StartsWith, pw2.Searches[1].OpString);
            Assert.Equal(300, pw2.Searches[1].Grades.Count);
        }

        /// <summary>
        /// Builds a power profile with MAX_POWER_LEVELS levels, each with its own empty Grades,
        /// Fields and Sources lists. Save, load and CheckFieldFilter can then add to those lists
        /// without meeting null.
        /// </summary>
        static Searcher.PowerProfile NewPower()
        {
            Searcher.PowerProfile pw = new Searcher.PowerProfile();
            pw.Searches = new List<Searcher.PowerLevel>();
            for (int i = 0; i < Searcher.MAX_POWER_LEVELS; i++)
            {
                Searcher.PowerLevel l = new Searcher.PowerLevel();
                l.Grades = new List<string>();
                l.Fields = new List<string>();
                l.Sources = new List<Constants.TableSource>();
                pw.Searches.Add(l);
            }
            return pw;
        }

        [Fact]
        public void ResetProfiles_GiveDefaults()
        {
            Searcher.PNCSearchProfile pnc = new Searcher.PNCSearchProfile();
            pnc.QuantityFrom = 9;
            pnc.OpValue = Searcher.VQOperator.GT;
            // The nonzero quantity and the GT operator are set first, so the asserts prove that
            // the reset overwrites them: the operator becomes All and QuantityFrom becomes -1.
            searcher.ResetPNCProfile(ref pnc);
            Assert.Equal(Searcher.VQOperator.All, pnc.OpValue);
            Assert.Equal(-1, pnc.QuantityFrom);
            Assert.Equal(Searcher.SearchIn.Inventoried, pnc.SearchIn);
            Assert.Single(pnc.SortNames);

            Searcher.FromToProfile ft = new Searcher.FromToProfile();
            ft.MainOnly = true;
            searcher.ResetFromToProfile(ref ft);
            Assert.False(ft.MainOnly);
            Assert.Equal("Inventoried", ft.TypeToShow);
            Assert.Equal(Searcher.SearchIn.All, ft.SearchIn);
        }

        [Fact]
        public void OperatorAndScopeHelpers()
        {
            // The depth is the number of levels a combination uses, so L1orL2_andL3 gives 3 and L1
            // alone gives 1.
            Assert.Equal(3, searcher.PowerDepth(Searcher.PowerSearchLevel.L1orL2_andL3));
            Assert.Equal(1, searcher.PowerDepth(Searcher.PowerSearchLevel.L1));
            Assert.Equal(Searcher.Operator.GreaterThanEqual, Searcher.TranslateOperator(Searcher.VQOperator.GTE));
            Assert.Equal(Searcher.Operator.NotEmpty, Searcher.TranslateOperator(Searcher.VQOperator.All));
            Assert.True(searcher.IsCompareOperator(Searcher.Operator.StartsWith));
            Assert.False(searcher.IsCompareOperator(Searcher.Operator.IsYes));
            // SetSearchType returns the position of the chosen scope in the list given. Custom is
            // the second entry, so the result is 1.
            Assert.Equal(1, Searcher.SetSearchType(Searcher.SearchIn.Custom, new List<Searcher.SearchIn> { Searcher.SearchIn.All, Searcher.SearchIn.Custom }));

            Structures.MasterField notes = new Structures.MasterField();
            notes.Name = "Notes";
            notes.Source = Constants.TableSource.UDMaster;
            notes.Class = Constants.FieldClass.String;
            Searcher.PowerLevel level = NewPower().Searches[0];
            level.Type = Searcher.PowerSearchType.AllText;
            level.Fields.Add("Notes");
            level.Sources.Add(Constants.TableSource.UDMaster);
            // Notes is a String field from UDMaster, listed on the level with that same source. An
            // AllText level accepts it, but an AllDate level does not, as the next check shows.
            Assert.True(searcher.CheckFieldFilter(level, new List<Structures.MasterField> { notes }));
            level.Type = Searcher.PowerSearchType.AllDate;
            Assert.False(searcher.CheckFieldFilter(level, new List<Structures.MasterField> { notes }));
            List<Structures.MasterField> used = new List<Structures.MasterField> { notes };
            searcher.GetMatchFields(used);
            Assert.Empty(used);   // no search has run yet
        }

        [Fact]
        public void Evaluate_EachOverloadAtItsBounds()
        {
            // Between includes both ends: 3 and 7 match the range 3 to 7, but 8 does not.
            Assert.True(Searcher.Evaluate(Searcher.Operator.Between, 3L, 3L, 7L));
            Assert.True(Searcher.Evaluate(Searcher.Operator.Between, 7L, 3L, 7L));
            Assert.False(Searcher.Evaluate(Searcher.Operator.Between, 8L, 3L, 7L));
            // GreaterThan is strict, so 5 against 5 fails, while LessThanEqual accepts 5 against
            // 5. With Empty, a double of 0 counts as empty.
            Assert.False(Searcher.Evaluate(Searcher.Operator.GreaterThan, (short)5, (short)5, (short)0));
            Assert.True(Searcher.Evaluate(Searcher.Operator.LessThanEqual, 5M, 5M, 0M));
            Assert.True(Searcher.Evaluate(Searcher.Operator.Empty, 0D, 1D, 0D));
            // The last argument turns on case matching. When it is false, "abc" equals "ABC"; when
            // it is true, the same pair fails.
            Assert.True(Searcher.Evaluate(Searcher.Operator.Equal, "abc", "ABC", "", false));
            Assert.False(Searcher.Evaluate(Searcher.Operator.Equal, "abc", "ABC", "", true));
            Assert.True(Searcher.Evaluate(Searcher.Operator.Between, "M", "A", "M", true));
            // NotContains on an empty value is expected to give false.
            Assert.False(Searcher.Evaluate(Searcher.Operator.NotContains, "", "x", "", true));
            DateTime d = new DateTime(2020, 3, 5, 10, 0, 0);
            // Date comparison drops the time of day: a value at ten o'clock equals its own day.
            // For Between, a range that starts on that day accepts it and a range that starts on
            // the next day rejects it.
            Assert.True(Searcher.Evaluate(Searcher.Operator.Equal, d, d.Date, Common.NoDate()));
            Assert.True(Searcher.Evaluate(Searcher.Operator.Between, d, new DateTime(2020, 3, 5), new DateTime(2021, 1, 1)));
            Assert.False(Searcher.Evaluate(Searcher.Operator.Between, d, new DateTime(2020, 3, 6), new DateTime(2021, 1, 1)));
            // Common.NoDate serves as the empty date. A real date is NotEmpty, and NoDate itself
            // is Empty.
            Assert.True(Searcher.Evaluate(Searcher.Operator.NotEmpty, d, Common.NoDate(), Common.NoDate()));
            Assert.True(Searcher.Evaluate(Searcher.Operator.Empty, Common.NoDate(), Common.NoDate(), Common.NoDate()));
        }

        [Fact]
        public void LineItemSearch_WritesMatchesToCache()
        {
            MakeCatalog();
            Searcher.LineItemProfile li = new Searcher.LineItemProfile();
            searcher.ResetLineItemProfile(ref li);
            li.FromID = "X1";
            li.KeyFrom = "X1";
            li.KeyTo = "X9";
            // Execute writes its matches to out.lc and uses tmp.lc along the way. No catalog key
            // lies between X1 and X9, so Matches is 0.
            Assert.True(searcher.Execute(li, P("out.lc"), P("tmp.lc")), searcher.ErrorMessage);
            Assert.Equal(0, searcher.Matches);
            ListCache lc = new ListCache();
            // The output cache is expected to exist even with no matches. It opens under the same
            // "US" data name the searcher was given, and holds zero entries.
            Assert.True(lc.OpenCache(P("out.lc"), "US"), lc.ErrorMessage);
            Assert.Equal(0, lc.Entries);
            lc.CloseCache(false);
            // Execute is expected to delete the temporary cache before it returns.
            Assert.False(File.Exists(P("tmp.lc")));
        }

        // SearchDatabase, through a comments search: when its duplicate and scope rules keep no Stamp row the search
        // ends with an empty cache; a kept row goes on to the comments table, whose name is hidden (8496).
        [Fact]
        public void OneFieldSearch_KeepsStampRowsByDuplicateAndScope()
        {
            TestSchema.Write(P("s.sd"), "Stamp: Key String 15, Dup Int32", "Stamp.Key, Dup, RecordNo, MainVar: Key, Dup");
            Assert.True(dm.LoadSchema(P("s.sd"), TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            Assert.True(dm.CreateDatabase(P("s.sdf"), TestSchema.Key, TestSchema.Vec, false), dm.ErrorMessage);
            Assert.True(dm.OpenDatabase(P("s.sdf"), TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            int c = dm.CreateCommand();
            // the flags SearchDatabase reads: main variety at column 36, inventoried at 42, custom at 50
            dm.ExecCommand("CREATE TABLE Stamp (Key nvarchar(15), Dup int, " + string.Join(", ", Enumerable.Range(2, 49).Select(i => "F" + i + " bit")) + ")");
            // The index carries the same name as the index in the schema text, which lets the
            // search find it.
            dm.ExecCommand("CREATE INDEX [Key, Dup, RecordNo, MainVar] ON Stamp (Key, Dup)");
            // A is inventoried but has a duplicate, B is single but not inventoried
            Assert.Equal(1, dm.ExecCommand("INSERT INTO Stamp (Key, Dup, F36, F42, F50) VALUES ('A', 2, 1, 1, 0)"));
            Assert.Equal(1, dm.ExecCommand("INSERT INTO Stamp (Key, Dup, F36, F42, F50) VALUES ('B', 1, 1, 0, 0)"));
            dm.DeleteCommand(c);
            Searcher.OneFieldProfile of = new Searcher.OneFieldProfile();
            searcher.ResetOneFieldProfile(ref of, Constants.ReportType.SearchComments);
            of.SearchIn = Searcher.SearchIn.Inventoried;
            of.DupType = Constants.DupType.IgnoreDups;
            // With IgnoreDups and Inventoried both set, no row is kept: A is left out because it
            // has a duplicate, and B because it is not inventoried. The cache is then empty.
            Assert.True(searcher.Execute(of, P("of.lc"), Constants.ReportType.SearchComments, ref userFields, ref fields), searcher.ErrorMessage);
            ListCache lc = new ListCache();
            Assert.True(lc.OpenCache(P("of.lc"), "US"), lc.ErrorMessage);
            Assert.Equal(0, lc.Entries);
            lc.CloseCache(false);

            of.DupType = Constants.DupType.All;
            // With every duplicate allowed, row A is kept and the search goes on to the comments
            // table. The test expects false, and the next line pins the whole message text, blank
            // names included.
            Assert.False(searcher.Execute(of, P("of.lc"), Constants.ReportType.SearchComments, ref userFields, ref fields));
            Assert.Equal("EzDBSM::createDTA() unhandled exception: Index ends up negative for table  and primary key ", searcher.ErrorMessage);
        }

        [Fact]
        public void MatchPNC_RejectsCoilsFailingEveryStrip()
        {
            Searcher.PNCSearchProfile prof = new Searcher.PNCSearchProfile();
            searcher.ResetPNCProfile(ref prof);
            prof.OpValue = Searcher.VQOperator.GT;
            // The profile holds both the VQ operator and its translated Operator, so OpV is kept
            // in step with OpValue by hand here.
            prof.OpV = Searcher.TranslateOperator(prof.OpValue);
            prof.ValueFrom = 5;
            prof.ValueType = Searcher.PNCValueType.ItemValue;
            List<Stamp.PlateNumberCoil> coils = new List<Stamp.PlateNumberCoil> { Coil(10M), Coil(1M) };
            List<bool> match = new List<bool>();
            // Each coil's three strips all hold the same value. The coil at 10 passes the test of
            // greater than 5, and the coil at 1 fails every strip, so the result is true then
            // false.
            Assert.True(searcher.MatchPNC(ref prof, ref coils, ref match));
            Assert.Equal(new List<bool> { true, false }, match);
            // with strip 1 alone searched, a coil failing it is rejected
            prof.StripOf3 = prof.StripOf5 = false;
            // The match list already holds two entries from the first call. The second call must
            // give exactly two new ones, so MatchPNC replaces the list's contents and does not
            // append to them.
            Assert.True(searcher.MatchPNC(ref prof, ref coils, ref match));
            Assert.Equal(new List<bool> { true, false }, match);
        }

        [Fact]
        public void MatchPNB_RejectsBlocksFailingTheSearchedSide()
        {
            Searcher.PNBSearchProfile prof = new Searcher.PNBSearchProfile();
            searcher.ResetPNBProfile(ref prof);
            // VF_NH is turned off, so only the VFH value of each block takes part. A block at 10
            // matches the test of greater than 5, and a block at 1 does not.
            prof.VF_NH = false;
            prof.OpValue = Searcher.VQOperator.GT;
            prof.OpV = Searcher.TranslateOperator(prof.OpValue);
            prof.ValueFrom = 5;
            prof.ValueType = Searcher.PNBValueType.ItemValue;
            List<Stamp.PlateNumberBlock> blocks = new List<Stamp.PlateNumberBlock>();
            foreach (decimal value in new[] { 10M, 1M })
                blocks.Add(new Stamp.PlateNumberBlock { VFHVal = value, VFHQty = 1, Notes = "", UserNotes = "", Image = "", PlateNumber = "",
                    PurchaseDateH = Common.NoDate(), PurchaseDateNH = Common.NoDate(), SellDateH = Common.NoDate(), SellDateNH = Common.NoDate() });
            List<bool> match = new List<bool>();
            Assert.True(searcher.MatchPNB(ref prof, ref blocks, ref match));
            Assert.Equal(new List<bool> { true, false }, match);
        }

        /// <summary>
        /// Builds a coil whose strips of 1, 3 and 5 all hold the same value. Only strip 1 has a
        /// quantity, and every purchase and sell date is the NoDate value.
        /// </summary>
        static Stamp.PlateNumberCoil Coil(decimal value)
        {
            Stamp.PlateNumberCoil c = new Stamp.PlateNumberCoil();
            c.StripOf1 = c.StripOf3 = c.StripOf5 = value;
            c.QStripOf1 = 1;
            c.PurchaseDate1 = c.PurchaseDate3 = c.PurchaseDate5 = Common.NoDate();
            c.SellDate1 = c.SellDate3 = c.SellDate5 = Common.NoDate();
            return c;
        }

        [Fact]
        public void CatalogNumbers_FormatAndConvert()
        {
            FenmenixLib lib = new FenmenixLib("US");
            string main = lib.FormatFenmenix("123", false);
            Assert.False(lib.Error);
            // Unformat removes the spaces MapFromDB shows. The result is the same value whether or
            // not the variety markers are present.
            Assert.Equal(" MAIN  123 MAIN", lib.MapFromDB(main));
            Assert.True(lib.IsMainVariety(main));
            Assert.Equal("MAIN123MAIN", lib.Unformat(main));
            // An all-blank alternate number formats to an empty string.
            Assert.Equal(string.Empty, lib.FormatAltCatalog(1, "  "));

            FenmenixLib.CustomCat cat = new FenmenixLib.CustomCat();
            // The inner call turns a CustomCat into its stored form, and the outer call reads that
            // form back into cat. The type must survive the round trip.
            lib.TranslateCatalogID(ref cat, lib.TranslateCatalogID(new FenmenixLib.CustomCat { Type = FenmenixLib.CatalogType.NumericAlpha, Length1 = 4, Length2 = 2 }));
            Assert.Equal(FenmenixLib.CatalogType.NumericAlpha, cat.Type);
            // The custom format is 4 digits and then 2 letters, 6 characters in all, so "12ab" is
            // right-aligned to "  12ab". "12abc" has three letters where Length2 allows two, so it
            // sets Error.
            Assert.Equal("  12ab", lib.MapFromDB(lib.FormatCustom("12ab", cat)));
            lib.FormatCustom("12abc", cat);
            Assert.True(lib.Error);

            // Lettered keys starting with two letters pad with hidden strings (5889, 5854, 6689).
            lib.FormatFenmenix("AB12", false);
            Assert.True(lib.Error);
        }

        [Fact]
        public void ParseFenmenix_EachPatternHandedToAHelper()
        {
            FenmenixLib lib = new FenmenixLib("US");
            // Each input has a different shape of digits and letters, so each goes to a different
            // helper, as the trailing notes show. Every result is 15 characters wide.
            Assert.Equal("    A   15     ", lib.MapFromDB(lib.FormatFenmenix("A15", true)));      // Handle_A
            Assert.Equal("12nop    3     ", lib.MapFromDB(lib.FormatFenmenix("12nop3", true)));   // Handle_SLen_Gt5
            Assert.Equal(" 1nop    2     ", lib.MapFromDB(lib.FormatFenmenix("1nop2", true)));    // Handle_SLen_Gt4
            Assert.Equal("        12X    ", lib.MapFromDB(lib.FormatFenmenix("12X", true)));      // Handle_slen_Gt1
            Assert.Equal("   ab    1c2   ", lib.MapFromDB(lib.FormatFenmenix("ab1c2", true)));    // Handle_AA_A_
            Assert.Equal("   ab    1c    ", lib.MapFromDB(lib.FormatFenmenix("ab1c", true)));     // Handle_AA_A
            Assert.Equal("12NOP    3     ", lib.MapFromDB(lib.FormatAltCatalog(1, "12nop3")));    // upper-cased, still a variety
            Assert.False(lib.Error);
            // A seven-character key with a letter after its first digit fits none of the patterns
            // above, so it sets Error.
            lib.FormatFenmenix("1X23456", true);
            Assert.True(lib.Error);
        }

        [Fact]
        public void FenmenixMinkusCache_WritesReadsAndFinds()
        {
            FenmenixMinkus fm = new FenmenixMinkus();
            // The keys are padded to 15 characters, the width the cache stores, so that they
            // compare equal to what ReadCache and FindCacheIndex return.
            string m1 = "M1".PadRight(15), f1 = "F1".PadRight(15), m2 = "M2".PadRight(15);
            Assert.True(fm.CreateCache(P("fm.c"), "US", "test", true, 1), fm.ErrorMessage);
            // WriteCache fills index 0 and AddCache appends at index 1. EndCache must come before
            // CloseCache(false), which keeps the file on disk.
            Assert.True(fm.WriteCache(0, m1, f1, 7), fm.ErrorMessage);
            Assert.True(fm.AddCache(m2, f1, 8), fm.ErrorMessage);
            Assert.True(fm.EndCache(), fm.ErrorMessage);
            Assert.True(fm.CloseCache(false), fm.ErrorMessage);
            // With the last two arguments false and 0, creating over the existing fm.c fails, and
            // the file is left in place.
            Assert.False(fm.CreateCache(P("fm.c"), "US", "test", false, 0));
            Assert.True(File.Exists(P("fm.c")));

            // This overload is also given the database manager. Both entries come back, and the
            // second one is found at index 1.
            Assert.True(fm.OpenCache(P("fm.c"), "US", ref dm), fm.ErrorMessage);
            Assert.Equal(2, fm.Entries);
            Assert.Equal(1, fm.FindCacheIndex(m2, f1, 8));
            fm.CloseCache(false);
            Assert.True(fm.OpenCache(P("fm.c"), "US"), fm.ErrorMessage);
            // Creating a second cache is expected to fail while fm.c is still open.
            Assert.False(fm.CreateCache(P("fm2.c"), "US", "test", true, 0));
            string m, f;
            int seq;
            Assert.True(fm.ReadCache(0, out m, out f, out seq), fm.ErrorMessage);
            Assert.Equal(m1, m);
            Assert.Equal(7, seq);
            // CloseCache(true) deletes the cache file, as the last check shows.
            Assert.True(fm.CloseCache(true));
            Assert.False(File.Exists(P("fm.c")));
        }
    }
}
