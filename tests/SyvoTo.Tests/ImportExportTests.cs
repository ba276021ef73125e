/*
 * Tests for import, export, list caches, sorting and encoding, each run in its own temporary
 * folder that Dispose deletes. MakeDb builds a database in a fixed order (create, load schema,
 * open, create schema objects, close), and Query reopens it to read back the first column of a
 * statement. Every ImportExport comes from NewImpExp and shares the one SQLData field by
 * reference. The master-file test builds a file with BuildUPM and walks its sections with
 * DataStore in the order the writer used. The sort tests bulk-load rows into UDMaster and UDMast2,
 * then check the order that Sorter leaves in a ListCache or RepCache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyvoTo;
using Xceed.FileSystem;
using Xceed.Zip;
using Xunit;

namespace SyvoTo.Tests
{
    /// <summary>
    /// The import, export, sort and list jobs, on files and databases made in a temp folder.
    /// </summary>
    public class ImportExportTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh folder. The "N"
        /// format gives 32 hex digits with no hyphens.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "impexp" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Not readonly because NewImpExp passes it by ref, and C# forbids that for a readonly
        /// field outside a constructor.
        /// </summary>
        private SQLData sql = new SQLData(TestSchema.Key, TestSchema.Vec);

        public ImportExportTests() { Directory.CreateDirectory(dir); }

        public void Dispose()
        {
            // Any failure to delete, such as a file still held open, is swallowed so that cleanup
            // never fails a test.
            try { Directory.Delete(dir, true); } catch { }
        }

        private string P(string name) { return Path.Combine(dir, name); }

        private ImportExport NewImpExp() { return new ImportExport(TestSchema.Key, TestSchema.Vec, ref sql); }

        /// <summary>
        /// The bounds are inclusive, so Cols("f", "String 60 null", 0, 2) gives "f0 String 60 null,
        /// f1 String 60 null, f2 String 60 null". A call with 0 to 40 gives 41 columns.
        /// </summary>
        private static string Cols(string prefix, string type, int from, int to)
        {
            return string.Join(", ", Enumerable.Range(from, to - from + 1).Select(i => prefix + i + " " + type));
        }

        /// <summary>Makes the database with its tables and returns the schema file.</summary>
        private string MakeDb(string db, params string[] tables)
        {
            // Always the same schema file name, so a second MakeDb in one test would overwrite the
            // first schema.
            string schema = P("test.sd");
            TestSchema.Write(schema, tables);
            DatabaseManager dbm = new DatabaseManager();
            // Each Assert carries dbm.ErrorMessage so a failing step names its cause. The schema
            // must be loaded before the open and CreateSchema, and the manager is closed so later
            // opens start clean.
            Assert.True(dbm.CreateDatabase(db, TestSchema.Key, TestSchema.Vec, true), dbm.ErrorMessage);
            Assert.True(dbm.LoadSchema(schema, TestSchema.Key, TestSchema.Vec), dbm.ErrorMessage);
            Assert.True(dbm.OpenDatabase(db, TestSchema.Key, TestSchema.Vec), dbm.ErrorMessage);
            Assert.True(dbm.CreateSchema(), dbm.ErrorMessage);
            dbm.CloseDatabase();
            return schema;
        }

        /// <summary>
        /// Opens a separate manager on the database and returns column 0 of every row as a string.
        /// It frees its command and closes before returning, so it can be called many times in one
        /// test.
        /// </summary>
        private static List<string> Query(string db, string schema, string statement)
        {
            DatabaseManager dbm = new DatabaseManager();
            Assert.True(dbm.LoadSchema(schema, TestSchema.Key, TestSchema.Vec), dbm.ErrorMessage);
            Assert.True(dbm.OpenDatabase(db, TestSchema.Key, TestSchema.Vec), dbm.ErrorMessage);
            List<string> rows = new List<string>();
            // The handle from CreateCommand is held only so DeleteCommand can release it after the
            // rows are read.
            int cmd = dbm.CreateCommand();
            Assert.True(dbm.ExecQuery(statement), dbm.ErrorMessage);
            while (dbm.NextRow())
                rows.Add(dbm.GetString(0));
            dbm.DeleteCommand(cmd);
            dbm.CloseDatabase();
            return rows;
        }

        private static string MasterRow(string name, string desc)
        {
            // Builds 22 tab-separated fields that ReadMasterRecord checks field by field: name,
            // four flags, "20", the description, "2", "FIXED", six Y/N values alternating from Y,
            // "a" to "f", and "3".
            return string.Join("\t", name, "UD", "MASTER", "STRING", "NO", "20", desc, "2", "FIXED",
                "Y", "N", "Y", "N", "Y", "N", "a", "b", "c", "d", "e", "f", "3");
        }

        /// <summary>A master source with the dated header, the line after it, the column header and rows.</summary>
        private void WriteMasterSource(string file, params string[] rows)
        {
            // Three lines come before the column header: the revision line, the effective date
            // that the master file later reports as 5 March 2021, and a line that is skipped. The
            // header names Field0 to Field21 to match the 22 fields of each row.
            List<string> lines = new List<string> { "Revision Date 1", "Effective Date 2021 MAR 05", "skipped",
                string.Join("\t", Enumerable.Range(0, 22).Select(i => "Field" + i)) };
            lines.AddRange(rows);
            File.WriteAllLines(file, lines);
        }

        /// <summary>BuildUPM from master, grade and blacklist sources, ready for LoadEzMaster.</summary>
        private string BuildMasterFile()
        {
            WriteMasterSource(P("master.txt"), MasterRow("NAME1", "First"), MasterRow("NAME2", "Second"));
            WriteMasterSource(P("grade.txt"), MasterRow("GRADE1", "Mint"));
            // The blacklist has no column header. After the date and the skipped line, the dashed
            // entry comes back with its dashes removed, and "short" is not in the section at all.
            File.WriteAllLines(P("black.txt"), new[] { "Effective Date 2021 MAR 05", "skipped", "1234-5678-9012-3456", "short" });
            string upm = P("out.upm");
            ImportExport ie = NewImpExp();
            // The name list and the type list are parallel, one type per file in the same order.
            // Names are relative to dir, which is passed as the folder.
            Assert.True(ie.BuildUPM(new List<string> { "master.txt", "grade.txt", "black.txt" },
                new List<Constants.MasterDataType> { Constants.MasterDataType.Master, Constants.MasterDataType.Grade,
                    Constants.MasterDataType.BlackList }, dir, upm, false), ie.ErrorMessage);
            return upm;
        }

        [Fact]
        public void DebugLogHoldsDescriptionAndErrorTotal()
        {
            ImportExport ie = NewImpExp();
            string log = P("debug.log");
            // The log's first line is the description given here. After CloseDebugFile its last
            // line ends with the error total, which is 0 when nothing was logged.
            Assert.True(ie.CreateDebugFile(log, "Build run"), ie.ErrorMessage);
            ie.CloseDebugFile();
            string[] lines = File.ReadAllLines(log);
            Assert.Equal("Build run", lines[0]);
            Assert.EndsWith("0", lines.Last());
            Assert.Equal(0, ie.DebugErrors);
        }

        /// <summary>Reads one record of the 22-column master layout in ImportMasterData's order; returns column 0.</summary>
        private static string ReadMasterRecord(DataStore store)
        {
            // Reads in the same order and with the same types that MasterRow lays out. Any
            // mismatch in width shifts every later read, and the asserts on 20, 2.0 and 3 catch
            // it.
            string name = store.ReadEString();
            for (int i = 1; i <= 4; i++) store.ReadByte();
            Assert.Equal(20, store.ReadShort());
            store.ReadEString();
            Assert.Equal(2.0, store.ReadDouble());
            store.ReadByte();
            // i % 2 == 1 holds for 9, 11 and 13, which are the Y columns of MasterRow, so those
            // read true and the N columns read false.
            for (int i = 9; i <= 14; i++) Assert.Equal(i % 2 == 1, store.ReadBool());
            for (int i = 15; i <= 20; i++) Assert.Equal(((char)('a' + i - 15)).ToString(), store.ReadEString());
            Assert.Equal(3, store.ReadShort());
            return name;
        }

        /// <summary>
        /// Each record is preceded by an integer. Reading stops at the first one that is not
        /// positive, so that integer is consumed as the section's end.
        /// </summary>
        private static List<string> ReadSection(DataStore store, Func<DataStore, string> record)
        {
            List<string> names = new List<string>();
            // An empty section is just its terminating integer and returns an empty list.
            while (store.ReadInteger() > 0)
                names.Add(record(store));
            return names;
        }

        // BuildUPM writes its sections under the tags LoadEzMaster reads (MasterFields, GTFields,
        // BlackList), each record in the layout of the reader the tag goes to.
        [Fact]
        public void MasterFileHoldsSectionsInTheImportLayout()
        {
            string upm = BuildMasterFile();
            DataStore store = new DataStore(upm, DataStore.StorageType.MasterUPM);
            // The key and vector must be set before Open so that the encoded strings can be read.
            store.SetVec(TestSchema.Key, TestSchema.Vec, false);
            Assert.True(store.Open(), store.ErrorMessage);
            // The file begins with two shorts, 1 then 0, before the first section tag.
            Assert.Equal(1, store.ReadShort());
            Assert.Equal(0, store.ReadShort());
            Assert.Equal(Constants.MasterDataType.MasterFields, (Constants.MasterDataType)store.ReadInteger());
            Assert.Equal(new[] { "NAME1", "NAME2" }, ReadSection(store, ReadMasterRecord));
            Assert.Equal(Constants.MasterDataType.GTFields, (Constants.MasterDataType)store.ReadInteger());
            Assert.Equal(new[] { "GRADE1" }, ReadSection(store, ReadMasterRecord));
            Assert.Equal(Constants.MasterDataType.BlackList, (Constants.MasterDataType)store.ReadInteger());
            Assert.Equal(new[] { "1234567890123456" }, ReadSection(store, s => s.ReadEString()));
            // After the last section's terminator, one more 0 closes the list of tags.
            Assert.Equal(0, store.ReadInteger());
            Assert.Equal(new DateTime(2021, 3, 5), store.EffectiveDate);
            store.Close();
        }

        [Fact]
        public void ProgressEventsReachTheSubscriber()
        {
            string db = P("events.db");
            // The control table has 41 nullable string columns, f0 to f40.
            string schema = MakeDb(db, "control: " + Cols("f", "String 60 null", 0, 40));
            ImportExport ie = NewImpExp();
            List<string> seen = new List<string>();
            // Each event is recorded as "type:message", so the assert below checks both parts and
            // that exactly one event was raised.
            ie.ImportExportEvent += e => seen.Add(e.EventType + ":" + e.EventMessage);
            Assert.True(ie.OpenDB(db, schema), ie.ErrorMessage);
            Assert.True(ie.LoadCustom(BlankControl(), string.Empty), ie.ErrorMessage);
            ie.CloseDB();
            Assert.Equal(new[] { "Init:Begin process" }, seen);
        }

        private static Structures.ControlData BlankControl()
        {
            // Works through an object reference so the values land on the instance that is
            // returned. If ControlData is a value type, SetValue on an unboxed variable would
            // change only a temporary copy.
            object boxed = new Structures.ControlData();
            // Only public string fields are set to empty. Fields of every other type keep their
            // default values.
            foreach (var f in typeof(Structures.ControlData).GetFields().Where(f => f.FieldType == typeof(string)))
                f.SetValue(boxed, string.Empty);
            return (Structures.ControlData)boxed;
        }

        [Fact]
        public void OpenAndCloseDatabaseForImport()
        {
            string db = P("open.db");
            string schema = MakeDb(db, "afs_lnr: Lnr String 20");
            ImportExport ie = NewImpExp();
            // A schema path that does not exist makes OpenDB return false and leaves a non-empty
            // ErrorMessage.
            Assert.False(ie.OpenDB(db, P("missing.sd")));
            Assert.NotEqual(string.Empty, ie.ErrorMessage);

            DatabaseManager other = new DatabaseManager();
            // After this call, OpenDB and CloseDB act on the given manager, which the test sees
            // through its Opened flag.
            ie.AssignNewDBSM(ref other);
            Assert.True(ie.OpenDB(db, schema), ie.ErrorMessage);
            Assert.True(other.Opened);
            ie.CloseDB();
            Assert.False(other.Opened);
        }

        [Fact]
        public void CustomControlIsStoredInControlTable()
        {
            string db = P("custom.db");
            string schema = MakeDb(db, "control: " + Cols("f", "String 60 null", 0, 40));
            Structures.ControlData control = BlankControl();
            control.Country = "Freedonia";
            control.DataName = "FRE";
            control.Custom = true;

            ImportExport ie = NewImpExp();
            Assert.True(ie.OpenDB(db, schema), ie.ErrorMessage);
            Assert.True(ie.LoadCustom(control, string.Empty), ie.ErrorMessage);
            ie.CloseDB();

            // Querying after CloseDB shows the values were stored: the country goes to f2, and
            // Custom = true is written to f6 as "Y".
            Assert.Equal(new[] { "Freedonia" }, Query(db, schema, "select f2 from control"));
            Assert.Equal(new[] { "Y" }, Query(db, schema, "select f6 from control"));
        }

        // WriteTable names each table through DatabaseManager.DBGetTableDescription, which knows
        // none of the master tables, so the backup stops at the first one and leaves no file.
        [Fact]
        public void MasterBackupStopsAtUnknownTableDescription()
        {
            // Nine table names, each created with a single nullable Name column; _version is
            // first, so it is the table the error names.
            string[] tables = { "_version", "about", "categories", "countries", "dimvalues", "series", "stcond_values", "valother", "varieties" };
            string db = P("backup.db");
            string schema = MakeDb(db, tables.Select(t => t + ": Name String 20 null").ToArray());
            ImportExport ie = NewImpExp();
            Assert.True(ie.OpenDB(db, schema), ie.ErrorMessage);
            string exp = P("master.ezs");
            // The archive wraps a zip file that does not exist yet. After the failure, neither the
            // export file nor the zip is left on disk.
            Assert.False(ie.BackupMaster(exp, new ZipArchive(new DiskFile(P("backup.zip")))));
            ie.CloseDB();
            Assert.Contains("_version", ie.ErrorMessage);
            Assert.False(File.Exists(exp));
            Assert.False(File.Exists(P("backup.zip")));
        }

        // Rule: ExportCountry stops at its first table (hidden string 19209) after its temporary file is made,
        // and removes both that file and the zip.
        [Fact]
        public void CountryExportFailsAtHiddenTableAndLeavesNoZip()
        {
            string db = P("export.db");
            string schema = MakeDb(db, "afs_lnr: Lnr String 20");
            ImportExport ie = NewImpExp();
            Assert.True(ie.OpenDB(db, schema), ie.ErrorMessage);
            Assert.False(ie.ExportCountry(P("fre"), true));
            ie.CloseDB();
            Assert.False(File.Exists(P("fre.zipx")));
            Assert.False(File.Exists(P("fre.~gly")));
        }

        /// <summary>
        /// Each file is copied into the root of the archive under its own name, so "pack/data.edb"
        /// is stored as data.edb. The true argument lets an entry of the same name be replaced.
        /// </summary>
        private string ZipOf(string zipName, params string[] files)
        {
            string zipPath = P(zipName);
            ZipArchive zip = new ZipArchive(new DiskFile(zipPath));
            foreach (string f in files)
                new DiskFile(f).CopyTo(zip, true);
            return zipPath;
        }

        [Fact]
        public void Ez64PackageIsUnpackedAndDecoded()
        {
            File.WriteAllText(P("plain.txt"), "line one\r\nline two\r\n");
            Directory.CreateDirectory(P("pack"));
            // TransformFile with true writes an encoded copy. The assert on cache/data.edb shows
            // UnpackEz64 decodes it back to the exact original text, line endings included.
            Assert.True(new AGen().TransformFile(P("plain.txt"), P("pack/data.edb"), true));
            string ez64 = ZipOf("data.ez64", P("pack/data.edb"));
            Directory.CreateDirectory(P("cache"));
            // A file already in the target folder is gone after unpacking, so UnpackEz64 empties
            // the folder before extracting.
            File.WriteAllText(P("cache/stale.txt"), "old");

            ImportExport ie = NewImpExp();
            Assert.True(ie.UnpackEz64(ez64, P("cache")), ie.ErrorMessage);
            Assert.False(File.Exists(P("cache/stale.txt")));
            Assert.Equal("line one\r\nline two\r\n", File.ReadAllText(P("cache/data.edb")));
        }

        [Fact]
        public void Ez64DescriptorFillsTheRecord()
        {
            Directory.CreateDirectory(P("pack"));
            string[] lines = new string[31];
            // Every entry gets an "x" filler first, and only the entries set next carry real
            // values. Checked below are the description, the data name, 3 for AutoCalcXF, and
            // "yes" and "no" for the two flags.
            for (int i = 0; i < lines.Length; i++) lines[i] = "x" + i;
            lines[1] = "fre.db"; lines[2] = "Freedonia"; lines[3] = "FRE";
            lines[25] = "1"; lines[26] = "2"; lines[27] = "3"; lines[28] = "1"; lines[29] = "yes"; lines[30] = "no";
            File.WriteAllLines(P("info.txt"), lines);
            // Only the descriptor is encoded, under the .ez777 name; master.db is stored as plain
            // text.
            Assert.True(new AGen().TransformFile(P("info.txt"), P("pack/info.ez777"), true));
            File.WriteAllText(P("pack/master.db"), "db");
            string ez64 = ZipOf("fre.ez64", P("pack/info.ez777"), P("pack/master.db"));
            Directory.CreateDirectory(P("cache"));

            Structures.SyvoToRecord rec = new Structures.SyvoToRecord();
            List<string> files = new List<string>();
            ImportExport ie = NewImpExp();
            Assert.True(ie.UnpackEz64(ez64, P("cache"), false, ref rec, files), ie.ErrorMessage);
            Assert.Equal("Freedonia", rec.Description);
            Assert.Equal("FRE", rec.DataName);
            // CustFields ends up with 18 entries taken from the descriptor, even though its custom
            // values here are only fillers.
            Assert.Equal(18, rec.CustFields.Count);
            Assert.Equal(3, rec.AutoCalcXF);
            Assert.True(rec.PLDetail);
            Assert.False(rec.UsNHSurcharge);
            // only the descriptor is taken when allFiles is false, and it is removed once read
            Assert.False(File.Exists(P("cache/master.db")));
            Assert.False(File.Exists(P("cache/info.ez777")));
        }

        /// <summary>
        /// Pads a key to 15 characters to fill the 15-wide key column. Writes and lookups both use
        /// the padded form, and ReadKeys trims it off again.
        /// </summary>
        private static string Key15(string s) { return s.PadRight(15); }

        private void MakeCache(string file, params string[] keys)
        {
            ListCache c = new ListCache();
            // The true argument allows an existing file of the same name to be replaced; the
            // create test below shows that false refuses. CreateCache, AddCache, EndCache and
            // CloseCache are called in that order.
            Assert.True(c.CreateCache(file, "FRE", "test", true, 0), c.ErrorMessage);
            foreach (string k in keys)
                Assert.True(c.AddCache(Key15(k), 1), c.ErrorMessage);
            Assert.True(c.EndCache(), c.ErrorMessage);
            c.CloseCache(false);
        }

        private List<string> ReadKeys(string file)
        {
            ListCache c = new ListCache();
            Assert.True(c.OpenCache(file, "FRE"), c.ErrorMessage);
            List<string> keys = new List<string>();
            // Entries are read by position from 0 to Entries - 1, so the list reflects the order
            // stored in the file.
            for (int i = 0; i < c.Entries; i++)
            {
                string minkus; int seq;
                Assert.True(c.ReadCache(i, out minkus, out seq), c.ErrorMessage);
                keys.Add(minkus.Trim());
            }
            c.CloseCache(false);
            return keys;
        }

        [Fact]
        public void ListCacheEntriesAreWrittenFoundAndRemoved()
        {
            string file = P("list.lc");
            MakeCache(file, "A1", "B2", "C3");
            ListCache c = new ListCache();
            // CheckCache accepts the file only under the data name it was created with; "XXX" is
            // rejected.
            Assert.True(c.CheckCache(file, "FRE"), c.ErrorMessage);
            Assert.False(c.CheckCache(file, "XXX"));
            Assert.True(c.OpenCache(file, "FRE"), c.ErrorMessage);
            // WriteCache overwrites position 1, so B2 is replaced by Z9 rather than joined by it.
            // This is why B2 is then not found (-1) and Z9 is found at 1.
            Assert.True(c.WriteCache(1, Key15("Z9"), 1), c.ErrorMessage);
            Assert.Equal(1, c.FindCacheIndex(Key15("Z9"), 1));
            Assert.Equal(-1, c.FindCacheIndex(Key15("B2"), 1));
            // RemoveCache followed by EndCache leaves A1 and Z9, so here C3 is the entry dropped.
            Assert.True(c.RemoveCache(), c.ErrorMessage);
            Assert.True(c.EndCache(), c.ErrorMessage);
            c.CloseCache(false);
            Assert.Equal(new[] { "A1", "Z9" }, ReadKeys(file));
        }

        // Rule: a create that refuses to replace a cache leaves that file as it was.
        [Fact]
        public void ListCacheCreateKeepsTheFileItRefusedToReplace()
        {
            string file = P("kept.lc");
            ListCache c = new ListCache();
            Assert.True(c.CreateCache(file, "FRE", "first", false, 0), c.ErrorMessage);
            Assert.True(c.AddCache(Key15("A1"), 1), c.ErrorMessage);
            Assert.True(c.EndCache(), c.ErrorMessage);
            c.CloseCache(false);
            byte[] before = File.ReadAllBytes(file);
            Assert.False(c.CreateCache(file, "FRE", "second", false, 0));
            // The error text is compared exactly, so any change to its wording breaks this test.
            Assert.Equal("CreatedCache error:A cache file by the same name already exists", c.ErrorMessage);
            Assert.Equal(before, File.ReadAllBytes(file));
        }

        [Fact]
        public void ListCachesMergeInEachMethod()
        {
            // a holds A, B, C and b holds C, D, A. Add keeps a's order and appends D. Combine
            // keeps the shared A and C. Subtract leaves B. Replace yields A, B, C.
            MakeCache(P("a.lc"), "A", "B", "C");
            MakeCache(P("b.lc"), "C", "D", "A");
            ListCache c = new ListCache();
            int n;
            Assert.True(c.MergeCache(ListCache.MergeMethod.Add, P("add.lc"), "add", "FRE", P("a.lc"), P("b.lc"), out n), c.ErrorMessage);
            Assert.Equal(new[] { "A", "B", "C", "D" }, ReadKeys(P("add.lc")));
            Assert.True(c.MergeCache(ListCache.MergeMethod.Combine, P("comb.lc"), "comb", "FRE", P("a.lc"), P("b.lc"), out n), c.ErrorMessage);
            Assert.Equal(new[] { "A", "C" }, ReadKeys(P("comb.lc")));
            Assert.True(c.MergeCache(ListCache.MergeMethod.Subtract, P("sub.lc"), "sub", "FRE", P("a.lc"), P("b.lc"), out n), c.ErrorMessage);
            Assert.Equal(new[] { "B" }, ReadKeys(P("sub.lc")));
            Assert.True(c.MergeCache(ListCache.MergeMethod.Replace, P("rep.lc"), "rep", "FRE", P("a.lc"), P("b.lc"), out n), c.ErrorMessage);
            Assert.Equal(new[] { "A", "B", "C" }, ReadKeys(P("rep.lc")));
            // n is checked only after the Replace merge, where it equals the three entries
            // written.
            Assert.Equal(3, n);
        }

        [Fact]
        public void ListIsSortedByMasterField()
        {
            string db = P("country.db");
            // The index is on MinkusNumber then SeqNum. Each row's values follow the column order:
            // padded key, "1", "FRE", an empty Spare, then the AltCat1 value the sort uses.
            string schema = MakeDb(db, "UDMaster: MinkusNumber String 15, SeqNum Int32, Country String 20 null, Spare String 5 null, AltCat1 String 20 null",
                "UDMaster.MinkusNumber primary: MinkusNumber, SeqNum");
            DatabaseManager country = new DatabaseManager();
            Assert.True(country.LoadSchema(schema, TestSchema.Key, TestSchema.Vec), country.ErrorMessage);
            Assert.True(country.OpenDatabase(db, TestSchema.Key, TestSchema.Vec), country.ErrorMessage);
            // Rows are loaded with StartLoad, LoadRecord and EndLoad in that order.
            // DBGetFieldIndexes fills idx, which each LoadRecord call uses to place its values.
            Assert.True(country.StartLoad("UDMaster"), country.ErrorMessage);
            List<int> idx = new List<int>();
            country.DBGetFieldIndexes("UDMaster", idx);
            foreach (string[] row in new[] { new[] { "K1", "pear" }, new[] { "K2", "apple" }, new[] { "K3", "fig" } })
                Assert.True(country.LoadRecord(idx, new List<string> { Key15(row[0]), "1", "FRE", "", row[1] }), country.ErrorMessage);
            country.EndLoad();
            MakeCache(P("sort.lc"), "K1", "K2", "K3");

            Structures.MasterField field = new Structures.MasterField { Name = "AltCat1", Source = Constants.TableSource.UDMaster,
                IsSortable = true, Class = Constants.FieldClass.String, MFI = Constants.MFI.UDMaster_AltCat1 };
            FenmenixLib lib = new FenmenixLib("FRE");
            // one Sorter for both directions: each run sorts by its own list alone
            Sorter sorter = new Sorter(ref country, ref lib, 2, 1m, false, false, false);
            foreach (bool asc in new[] { true, false })
            {
                Sorter.SortList by = new Sorter.SortList { Names = new List<string> { "AltCat1" },
                    Sources = new List<Constants.TableSource> { Constants.TableSource.UDMaster }, Asc = new List<bool> { asc } };
                ListCache cache = new ListCache();
                // Execute rewrites sort.lc in place, so the descending run starts from the
                // ascending result. It still gives the pure descending order.
                Assert.True(cache.OpenCache(P("sort.lc"), "FRE"), cache.ErrorMessage);
                Assert.True(sorter.Execute(by, new List<Structures.MasterField> { field }, cache), sorter.ErrorMessage);
                cache.CloseCache(false);
                // AltCat1 ascending is apple (K2), fig (K3), pear (K1); descending is the reverse,
                // K1, K3, K2.
                Assert.Equal(asc ? new[] { "K2", "K3", "K1" } : new[] { "K1", "K3", "K2" }, ReadKeys(P("sort.lc")));
            }
            country.CloseDatabase();
        }

        // Both grade-group sorts read UDMaster and UDMast2 through an index named MinkusNumber on each table.
        [Fact]
        public void CachesAreSortedByGradeGroupValue()
        {
            string db = P("country.db");
            // C2 to C11 are ten nullable strings and C12 to C23 are twelve nullable money columns.
            // With Minkus and SeqNum that makes 24 columns.
            string schema = MakeDb(db, "UDMaster: Minkus String 15, SeqNum Int32, "
                    + string.Join(", ", Enumerable.Range(2, 22).Select(i => "C" + i + (i < 12 ? " String 5 null" : " Money null"))),
                "UDMaster.MinkusNumber primary: Minkus, SeqNum",
                "UDMast2: Minkus String 15, SeqNum Int32, GradeName String 10, Quantity Int32, UserValue Money, PurchaseDate DateTime, "
                    + "PurchasePrice Money, SellDate DateTime, SellPrice Money, StampsPerGrade Int16, UpdateTS DateTime, MarketValue Money, "
                    + "NetValue Money, StampQty Int32, Comments String 50 null, Location String 50 null",
                "UDMast2.MinkusNumber primary: Minkus, SeqNum, GradeName");
            DatabaseManager country = new DatabaseManager();
            Assert.True(country.LoadSchema(schema, TestSchema.Key, TestSchema.Vec), country.ErrorMessage);
            Assert.True(country.OpenDatabase(db, TestSchema.Key, TestSchema.Vec), country.ErrorMessage);
            List<int> idx = new List<int>();
            Assert.True(country.StartLoad("UDMaster"), country.ErrorMessage);
            country.DBGetFieldIndexes("UDMaster", idx);
            foreach (string k in new[] { "K1", "K2", "K3" })
                Assert.True(country.LoadRecord(idx, new[] { Key15(k), "1" }.Concat(Enumerable.Repeat("", 10)).Concat(Enumerable.Repeat("0", 12)).ToList()), country.ErrorMessage);
            country.EndLoad();
            Assert.True(country.StartLoad("UDMast2"), country.ErrorMessage);
            idx.Clear();
            country.DBGetFieldIndexes("UDMast2", idx);
            // quantities in the group: K1 5, K2 2 (its U is not in the group), K3 3 + 4
            foreach (string[] g in new[] { new[] { "K1", "VF", "5" }, new[] { "K2", "VF", "2" }, new[] { "K2", "U", "7" },
                new[] { "K3", "VF", "3" }, new[] { "K3", "XF", "4" } })
                Assert.True(country.LoadRecord(idx, new List<string> { Key15(g[0]), "1", g[1], g[2], "0", "2020-01-01", "0", "2020-01-01", "0",
                    "1", "2020-01-01", "0", "0", g[2], "", "" }), country.ErrorMessage);
            country.EndLoad();

            // Only VF and XF count toward the group, so K2's U row is left out of its total.
            Reporter.GradeGroup group = new Reporter.GradeGroup { Grades = new List<string> { "VF", "XF" }, Format = Reporter.GradeFormat.GradeQuantity };
            List<Structures.MasterGrade> grades = new List<Structures.MasterGrade>();
            FenmenixLib lib = new FenmenixLib("FRE");
            RepCache rep = new RepCache(dir);
            Assert.True(rep.CreateCache(P("sort.rc"), "US.dat", false), rep.ErrorMessage);
            foreach (string k in new[] { "K1", "K2", "K3" })
                Assert.True(rep.AddCache(new RepCache.CacheEntry { Minkus = Key15(k), SeqNum = 1 }), rep.ErrorMessage);
            Sorter sorter = new Sorter(ref country, ref lib, 2, 1m, false, false, false);
            // With the RepCache the order comes out ascending by group quantity: K2 with 2, K1
            // with 5, K3 with 7.
            Assert.True(sorter.Execute(ref group, ref grades, false, true, rep), sorter.ErrorMessage);
            RepCache.CacheEntry e = new RepCache.CacheEntry();
            Assert.Equal(new[] { "K2", "K1", "K3" }, Enumerable.Range(0, 3).Select(i => { Assert.True(rep.ReadCache(i, ref e)); return e.Minkus.Trim(); }));
            rep.CloseCache(true);

            MakeCache(P("sort.lc"), "K1", "K2", "K3");
            ListCache list = new ListCache();
            Assert.True(list.OpenCache(P("sort.lc"), "FRE"), list.ErrorMessage);
            // A fresh Sorter is built for the second run. With the ListCache and the fourth
            // argument false, the result is K3, K1, K2, the reverse of the RepCache order.
            sorter = new Sorter(ref country, ref lib, 2, 1m, false, false, false);
            Assert.True(sorter.Execute(ref group, ref grades, false, false, list), sorter.ErrorMessage);
            list.CloseCache(false);
            Assert.Equal(new[] { "K3", "K1", "K2" }, ReadKeys(P("sort.lc")));
            country.CloseDatabase();
        }

        [Fact]
        public void NameListIsEditedSortedAndCopied()
        {
            List<Structures.ListData> list = new List<Structures.ListData>();
            ListDataSup sup = new ListDataSup(ref list, TestSchema.Key, TestSchema.Vec);
            sup.Add("pear", true);
            sup.Add("Apple", false);
            sup.Add("fig", false);
            // Sorting puts Apple, fig and pear in that order.
            sup.Sort(true);
            Assert.Equal(new[] { "Apple", "fig", "pear" }, list.Select(l => l.Name).ToArray());
            // The lookup without a second argument finds "PEAR" at pear's position, 2. With false
            // the upper-case name is not found.
            Assert.Equal(2, sup.IndexOf("PEAR"));
            Assert.Equal(-1, sup.IndexOf("PEAR", false));

            List<Structures.ListData> copy = new List<Structures.ListData>();
            sup.CopyList(ref copy);
            // Clear(false) removes Apple and fig and keeps pear, the one entry added with true.
            // The copy still has all three entries, so it does not share the cleared list.
            sup.Clear(false);
            Assert.Equal(new[] { "pear" }, list.Select(l => l.Name).ToArray());
            Assert.Equal(3, copy.Count);
        }

        [Fact]
        public void EncodedStringAndFileComeBack()
        {
            AGen gen = new AGen();
            string enc = gen.EnString("Stamp catalogue 2021");
            Assert.NotEqual("Stamp catalogue 2021", enc);
            Assert.Equal("Stamp catalogue 2021", gen.DeString(enc));

            File.WriteAllText(P("t.txt"), "first\r\nsecond\n");
            Assert.True(gen.TransformFile(P("t.txt"), P("t.enc"), true));
            // The encoded file's bytes differ from the plain text, so TransformFile really changed
            // them.
            Assert.NotEqual(File.ReadAllBytes(P("t.txt")), File.ReadAllBytes(P("t.enc")));
            Assert.True(gen.LoadEncodedFile(P("t.enc")), gen.ErrorMessage);
            string line;
            // ReadLine splits on both "\r\n" and "\n" and strips the ending. After the last line
            // it returns false.
            Assert.True(gen.ReadLine(out line));
            Assert.Equal("first", line);
            Assert.True(gen.ReadLine(out line));
            Assert.Equal("second", line);
            Assert.False(gen.ReadLine(out line));
            Assert.True(gen.WriteBufferToFile(P("t.out")), gen.ErrorMessage);
            // WriteBufferToFile writes the decoded buffer back byte for byte, mixed line endings
            // included.
            Assert.Equal("first\r\nsecond\n", File.ReadAllText(P("t.out")));
        }
    }
}
