/*
 * Tests Stamp through xUnit facts: some run only in memory on stamps from NewStamp and Filled,
 * others run against a real database that InDatabase builds in a fresh temp folder. NewDatabase
 * writes a schema file with TestSchema, loads it, then creates and opens the database and its
 * tables before the test receives the DatabaseManager. InDatabase closes the database and deletes
 * the folder afterwards, even when the test throws. The in-memory facts share fixtures: Filled
 * gives a priced stamp with child records, and MasterGrades gives the grade multipliers and price
 * sources that RecalcNet and the totals methods read. Each fact builds its own objects, so no fact
 * depends on another.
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
    /// Stamp as Searcher, Sorter and ImportExport call it: a stamp built on a DatabaseManager and a
    /// FenmenixLib, with the master grades a country file supplies.
    /// </summary>
    public class StampTests
    {
        /// <summary>
        /// Builds a stamp on a DatabaseManager that is never opened, for the facts that run only in
        /// memory. It passes the same constructor arguments as the overload that takes a database.
        /// </summary>
        static Stamp NewStamp()
        {
            DatabaseManager db = new DatabaseManager();
            FenmenixLib lib = new FenmenixLib("US");
            // The constructor takes the database and the library by ref, so both must be locals
            // rather than expressions.
            return new Stamp(ref db, ref lib, 2, 1m, false, true, false);
        }

        /// <summary>
        /// A database in a temp folder with the tables FAOpen names (DTACommands), each with the
        /// index FAOpen asks for (table + FTypeNum or FUDAType) and UDMaster's Minkus and Fenmenix
        /// indexes. Columns are in the order of the Stamp column enums, typed from the record's field.
        /// </summary>
        static DatabaseManager NewDatabase(string dir)
        {
            // two is the layout for tables that hold only a Minkus and a sequence number, and cat
            // is the layout for the four user category tables.
            string two = "Minkus String 20, SeqNum Int32", cat = "Minkus String 20, CatValue String 50 null";
            // Tables built with Cols follow a Stamp column enum. The second type, when present,
            // gives the field types; when it is null, every column other than Minkus and SeqNum
            // becomes String 100.
            var tables = new Dictionary<string, string> {
                { "Comments", Cols(typeof(Stamp.RsComments), null) },
                { "FDC", Cols(typeof(Stamp.FirstDayCoverColumn), typeof(Stamp.FirstDayCover)) },
                { "GradeData", Cols(typeof(Stamp.RsGradeData), typeof(Stamp.GradeData)) },
                { "Inventoried", "Minkus String 20, Fenmenix String 20" }, { "KeyWord", two }, { "KWMinkus", two },
                { "PSL", Cols(typeof(Stamp.SaleListingColumn), typeof(Stamp.SellList)) },
                { "PWL", Cols(typeof(Stamp.WantListingColumn), typeof(Stamp.BuyListEntry)) },
                { "SDMaster", Cols(typeof(Stamp.RsSDMaster), typeof(Stamp.SDMaster)) }, { "SDPNB", two }, { "SDPNC", two },
                { "SpecialInfo", Cols(typeof(Stamp.RsSpecialInfo), null) }, { "Supplied", "Minkus String 20, Fenmenix String 20" },
                { "UDCustom", two }, { "UDMaster", Cols(typeof(Stamp.RsUDMaster), typeof(Stamp.UDMaster)) },
                { "UDPNB", Cols(typeof(Stamp.PlateNumberBColumn), typeof(Stamp.PlateNumberBlock)) },
                { "UDPNC", Cols(typeof(Stamp.PlateNumberCColumn), typeof(Stamp.PlateNumberCoil)) },
                { "UserCat1", cat }, { "UserCat2", cat }, { "UserCat3", cat }, { "UserCat4", cat } };
            var lines = new List<string>();
            foreach (var t in tables)
            {
                // && binds tighter than ||, so the first clause means UD tables other than
                // UDCustom and UDMaster. For example, UDPNB, SDPNB, PSL, PWL and KWMinkus get
                // FUDAType, while UDMaster, KeyWord and FDC get FTypeNum.
                string suffix = t.Key.StartsWith("UD") && t.Key != "UDCustom" && t.Key != "UDMaster" || t.Key.StartsWith("SDP")
                    || t.Key == "PSL" || t.Key == "PWL" || t.Key == "KWMinkus" ? Constants.FUDAType : Constants.FTypeNum;
                // The table line: the name, then the column list, in the format TestSchema.Write
                // parses.
                lines.Add(t.Key + ": " + t.Value);
                // The index line is named table.table+suffix and is keyed on the first column,
                // which is Minkus in every table here. It adds SeqNum when the column list holds
                // one, so KeyWord gets "KeyWord.KeyWord<suffix>: Minkus, SeqNum".
                lines.Add(t.Key + "." + t.Key + suffix + ": " + t.Value.Split(',')[0].Split(' ')[0]
                    + (t.Value.Contains("SeqNum") ? ", SeqNum" : ""));
            }
            // UDMaster gets two more indexes, by Minkus and by Fenmenix. The NextStamp fact opens
            // its direct-access handle on FUDMinkus.
            lines.Add("UDMaster." + Constants.FUDMinkus + ": Minkus");
            lines.Add("UDMaster." + Constants.FUDFenmenix + ": Fenmenix");
            // The grade totals table, with the columns the UpdateTotals fact inserts and reads
            // back. UPDTS is the only nullable column.
            lines.Add(Constants.UtilityDBA.Totals + ": GRADE_NAME String 50, RECORDS Int32, QTY Int32, UPDTS DateTime null, SQTY Int32, NVALUE Money, "
                + "TBUY Money, TSELL Money, APROFIT Money");
            // Both the schema file and the database file sit in dir, so the recursive delete in
            // InDatabase removes both.
            string sd = Path.Combine(dir, "stamp.sd"), db = Path.Combine(dir, "stamp.sdf");
            // Uses the default key and vector. The same pair must reach LoadSchema, CreateDatabase
            // and OpenDatabase, or the files cannot be read back.
            TestSchema.Write(sd, lines.ToArray());
            DatabaseManager dm = new DatabaseManager();
            // The steps must run in this order: load the schema, create the database file, open
            // it, then create the tables from the loaded schema. Each assert carries ErrorMessage,
            // so a failing step reports why.
            Assert.True(dm.LoadSchema(sd, TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            Assert.True(dm.CreateDatabase(db, TestSchema.Key, TestSchema.Vec, true), dm.ErrorMessage);
            Assert.True(dm.OpenDatabase(db, TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            Assert.True(dm.CreateSchema(), dm.ErrorMessage);
            return dm;
        }

        /// <summary>
        /// Gives one "Name Type" entry per enum name, in declaration order. Minkus (String 20) and
        /// SeqNum (Int32) are not nullable. Every other column is nullable and typed from the
        /// record's field of the same name: int, short, long, bool, decimal, double and DateTime
        /// map to Int32, Int16, Int64, Bool, Money, Double and DateTime. For example, a decimal
        /// field PurchasePrice gives "PurchasePrice Money null".
        /// </summary>
        static string Cols(Type columns, Type record)
        {
            return string.Join(", ", Enum.GetNames(columns).Select(n => {
                // A null record type or a missing field leaves t null. The column then becomes
                // String 100, except UpdateTS, which is always DateTime.
                Type t = record == null ? null : record.GetField(n) == null ? null : record.GetField(n).FieldType;
                if (n == "Minkus" || n == "SeqNum") return n + (n == "Minkus" ? " String 20" : " Int32");
                return n + (t == typeof(int) ? " Int32" : t == typeof(short) ? " Int16" : t == typeof(long) ? " Int64"
                    : t == typeof(bool) ? " Bool" : t == typeof(decimal) ? " Money" : t == typeof(double) ? " Double"
                    : t == typeof(DateTime) || n == "UpdateTS" ? " DateTime" : " String 100") + " null";
            }));
        }

        /// <summary>
        /// Same as the overload without a database, but binds the stamp to an opened database so
        /// that SQL and direct-access calls reach real tables.
        /// </summary>
        static Stamp NewStamp(DatabaseManager db)
        {
            FenmenixLib lib = new FenmenixLib("US");
            return new Stamp(ref db, ref lib, 2, 1m, false, true, false);
        }

        /// <summary>
        /// A Guid-named folder per call means no two facts share files.
        /// </summary>
        static void InDatabase(Action<DatabaseManager> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "stamp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // db starts null so the finally block skips CloseDatabase when NewDatabase throws; the
            // folder delete still runs.
            DatabaseManager db = null;
            try { db = NewDatabase(dir); test(db); }
            finally { if (db != null) db.CloseDatabase(); Directory.Delete(dir, true); }
        }

        /// <summary>
        /// VF is valued at a multiplier of 100 from the mint price and U at 50 from the used price.
        /// The RecalcNet fact relies on these: U counts as 2 × 0.40 × 50% = 0.40.
        /// </summary>
        static List<Structures.MasterGrade> MasterGrades()
        {
            return new List<Structures.MasterGrade> {
                new Structures.MasterGrade { InternalName = "VF", ScreenName = "Very fine", Derived = string.Empty,
                    Multiplier = 100, StampsPerGrade = 1, SourceValue = Constants.PriceSource.Mint },
                new Structures.MasterGrade { InternalName = "U", ScreenName = "Used", Derived = string.Empty,
                    Multiplier = 50, StampsPerGrade = 1, SourceValue = Constants.PriceSource.Used } };
        }

        /// <summary>
        /// Both dates are set to Common.NoDate. Location "Box 1" is what SortAndMatchLocation
        /// matches exactly.
        /// </summary>
        static Stamp.GradeData Grade(string name, int qty, decimal buy, decimal sell)
        {
            return new Stamp.GradeData { InternalName = name, Quantity = qty, PurchasePrice = buy, SellPrice = sell,
                Comments = string.Empty, Location = "Box 1", DisplayName = name,
                PurchaseDate = Common.NoDate(), SellDate = Common.NoDate() };
        }

        /// <summary>A user stamp priced mint 1.20 and used 0.40 with two grades, a cover, a block and a coil.</summary>
        static Stamp Filled()
        {
            Stamp s = NewStamp();
            s.Minkus = "US-0001";
            s.Fenmenix = "1";
            s.MintValue = 1.20m;
            s.UsedValue = 0.40m;
            s.Inventoried = true;
            // Quantities 3 and 2 give the grade quantity of 5. VF buy 2 and sell 5 are the figures
            // behind the profit assertions.
            s.AddGrade(Grade("VF", 3, 2m, 5m), true);
            s.AddGrade(Grade("U", 2, 1m, 0m), true);
            // Net value of the cover: 2 × 2.50 = 5.
            s.AddDenomination(new Stamp.FirstDayCover { FDCNumber = "F1", Quantity = 2, FDCValue = 2.50m,
                PurchasePrice = 1m, Location = "Album", Comments = string.Empty }, true);
            // Block: 1 × 4 + 2 × 3 = 10 net from a quantity of 3.
            s.AddValue(new Stamp.PlateNumberBlock { PlateNumber = "P1", VFHQty = 1, VFHVal = 4m, VFNHQty = 2, VFNHVal = 3m,
                Location = string.Empty }, true);
            // Coil: 2 × 1.50 + 1 × 4 = 7 net from 3 strips.
            s.AddPNC(new Stamp.PlateNumberCoil { PlateNumber = "C1", SID = 1, QStripOf1 = 2, StripOf1 = 1.50m,
                QStripOf3 = 1, StripOf3 = 4m, Notes = "n", Location = string.Empty }, true);
            return s;
        }

        // Job 1: the stamp in memory and its list APIs.
        [Fact]
        public void ListApisAddReadChangeAndDelete()
        {
            Stamp s = Filled();
            s.AddCustom(new Stamp.UDCustom { FieldName = "Dealer", Type = Constants.UserDataType.uString, StringValue = "Bob" }, false);
            s.AddPWL(new Stamp.BuyListEntry { Grade = "VF", BuyQty = 4, TypeToBuy = "S" }, true);
            s.AddPSL(new Stamp.SellList { Grade = "U", SellQty = 1, TypeToSell = "S" }, true);

            Stamp.GradeData g = new Stamp.GradeData();
            // true restarts at the first grade, later calls advance, and false comes after the
            // last grade.
            Assert.True(s.NextGrade(ref g, true));
            Assert.Equal("VF", g.InternalName);
            Assert.True(s.NextGrade(ref g));
            Assert.Equal("U", g.InternalName);
            Assert.False(s.NextGrade(ref g));
            // g still holds U from the last successful read. SetGrade writes it to index 1, which
            // FindGrade("U") then locates.
            g.Quantity = 7;
            s.SetGrade(ref g, 1);
            Stamp.GradeData back = new Stamp.GradeData();
            s.GetGrade(ref back, s.FindGrade("U"));
            Assert.Equal(7, back.Quantity);

            Stamp.UDCustom c = new Stamp.UDCustom();
            s.GetCustom(ref c, s.FindCustom("Dealer"));
            Assert.Equal("Bob", c.StringValue);
            // The Find methods return the index of the match, 0 for the first, and -1 when nothing
            // matches.
            Assert.Equal(0, s.FindPNC("C1"));
            Assert.Equal(0, s.FindPNB("P1"));
            Assert.Equal(0, s.FindFDC("F1"));
            Assert.Equal(-1, s.FindFDC("F2"));
            // The expected quantities: PWL 4 from BuyQty, PSL 1, cover 2, block 1 + 2 = 3, and
            // coil 2 + 1 = 3.
            Assert.Equal(4, s.GetPWLQty());
            Assert.Equal(1, s.GetPSLQty());
            Assert.Equal(2, s.GetDenominationQty());
            Assert.Equal(3, s.GetValueQty());
            Assert.Equal(3, s.GetPNCQty());

            // Deletes by index, so grade 0 (VF) goes and only U remains.
            s.DeleteGrade(0);
            s.DeletePNC(0);
            s.DeleteCustom(0);
            Assert.Equal(1, s.GetRecordCount(Stamp.RecordType.Grades));
            Assert.Equal(0, s.GetRecordCount(Stamp.RecordType.PNC));
            Assert.Equal(-1, s.FindCustom("Dealer"));
        }

        // Rule: the supplied view against the user view.
        [Fact]
        public void SuppliedViewRoutesToTheSuppliedRecord()
        {
            Stamp s = NewStamp();
            s.MintValue = 1.20m;
            s.Year = "1990";
            // The supplied record is marked present before the view switches to it.
            s.HaveSupplied = true;
            s.Mode = Stamp.AccessMode.Supplied;
            // In supplied mode, writes go to the supplied record, and the user's 1.20 and 1990
            // stay as they were.
            s.MintValue = 9m;
            s.Year = "1901";
            Assert.Equal(9m, s.MintValue);
            Assert.Equal(9m, s.GetPrice(Constants.PriceSource.Mint));
            s.Mode = Stamp.AccessMode.User;
            Assert.Equal(1.20m, s.MintValue);
            Assert.Equal("1990", s.Year);
            // SuMintValue reads the supplied price while the view is User.
            Assert.Equal(9m, s.SuMintValue);
            // Mint differs (9 against 1.20); used was never set in either view, so it does not.
            Assert.True(s.IsSuppliedDiff(Constants.MFI.UDMaster_MintValue));
            Assert.False(s.IsSuppliedDiff(Constants.MFI.UDMaster_UsedValue));
            Assert.True(s.SuppliedModified());
            // Only the mint price counts as a modified price. The year differs too but is not
            // counted here.
            Assert.Equal(1, s.PricesModified());
        }

        // Job 9: values and totals.
        [Fact]
        public void RecalcNetGivesValuesAndTotals()
        {
            Stamp s = Filled();
            List<Structures.MasterGrade> mg = MasterGrades();
            // The getters below are read after this call.
            s.RecalcNet(ref mg, true);
            // VF: 3 x 1.20; U: 2 x 0.40 x 50%.
            Assert.Equal(3.60m + 0.40m, s.GetNet(Stamp.RecordType.Grades));
            Assert.Equal(5, s.GetQuantity(Stamp.RecordType.Grades));
            Assert.Equal(5m, s.GetNet(Stamp.RecordType.FDC));
            Assert.Equal(10m, s.GetNet(Stamp.RecordType.PNB, -1));
            Assert.Equal(7m, s.GetNet(Stamp.RecordType.PNC, -1));
            // The expected buy total sums the per-record prices, not price × quantity: VF 2 + U 1
            // + cover 1 = 4. Sell is 5 + 0 = 5.
            Assert.Equal(4m, s.GetNetBuy(Stamp.RecordType.All));
            Assert.Equal(5m, s.GetNetSell(Stamp.RecordType.All));
            // Grades profit is 5 − 2 = 3. The All figure is 5 − 4 = 1.
            Assert.Equal(3m, s.GetNetProfit(Stamp.RecordType.Grades, true));
            Assert.Equal(1m, s.GetNetProfit(Stamp.RecordType.All, false));
            // Five stamps, since both grades have StampsPerGrade 1.
            Assert.Equal(5, s.GetStampCount());

            // With a multiplier of 100, VF's market value equals the new mint price of 2.
            s.SetPrice(Constants.PriceSource.Mint, 2m);
            Structures.MasterGrade vf = mg[0];
            Assert.Equal(2m, s.GetMarketValue(ref vf, ref mg));
            // With 1m and 2m, the cover's net moves from 5 to 10 after the recalc, so its value is
            // doubled.
            Assert.True(s.RemapCurrency(Constants.TableSource.FDC, 1m, 2m, 2));
            s.RecalcNet(ref mg, true);
            Assert.Equal(10m, s.GetNet(Stamp.RecordType.FDC));
        }

        // Rule: totals after a write and a delete (the collection totals a save adds and a delete takes away).
        [Fact]
        public void StampTotalsAddAndRemoveTheSameFigures()
        {
            Stamp s = Filled();
            List<Structures.MasterGrade> mg = MasterGrades();
            s.RecalcNet(ref mg, true);
            // Only entries whose GradeName matches receive figures. "Plate No. Blocks" gets the
            // block's net of 10.
            List<Structures.GradeTotal> totals = new List<Structures.GradeTotal> {
                new Structures.GradeTotal { GradeName = "VF" }, new Structures.GradeTotal { GradeName = "Plate No. Blocks" } };
            // true adds the stamp's figures: VF gets quantity 3, net 3 × 1.20 and profit 3.
            s.UpdateStampTotals(ref totals, ref mg, true);
            Assert.Equal(3, totals[0].ItemQty);
            Assert.Equal(3.60m, totals[0].NetValue);
            Assert.Equal(3m, totals[0].ANP);
            Assert.Equal(10m, totals[1].NetValue);
            // false subtracts the same figures, so each total returns to zero.
            s.UpdateStampTotals(ref totals, ref mg, false);
            Assert.Equal(0, totals[0].ItemQty);
            Assert.Equal(0m, totals[1].NetValue);

            // The assertion expects the new entry to receive the 2 from BuyQty.
            s.AddPWL(new Stamp.BuyListEntry { Grade = "VF", BuyQty = 2, TypeToBuy = "S" }, true);
            totals.Add(new Structures.GradeTotal { GradeName = "Plate Wheel Strips" });
            s.UpdatePWLPSLTotals(ref totals, true);
            Assert.Equal(2, totals[2].ItemQty);
        }

        // Job 4: UpdateTotals writes each grade total back to its grdtotal row, values bound by position.
        [Fact]
        public void UpdateTotalsWritesEachGradeRow()
        {
            InDatabase(db => {
                // A command handle wraps the ExecCommand calls and is deleted once they finish.
                int c = db.CreateCommand();
                // Seeds zeroed rows for VF and U. Each insert must report exactly one row.
                foreach (string grade in new[] { "VF", "U" })
                    Assert.Equal(1, db.ExecCommand("INSERT INTO grdtotal (GRADE_NAME, RECORDS, QTY, SQTY, NVALUE, TBUY, TSELL, APROFIT) "
                        + "VALUES ('" + grade + "', 0, 0, 0, 0, 0, 0, 0)"));
                db.DeleteCommand(c);
                string file = Path.GetTempFileName();
                // Two named SQL entries, each ended by a "~" line: GradeTotalSave1 holds the
                // UPDATE head and GradeTotalSave2 the WHERE clause on GRADE_NAME.
                File.WriteAllLines(file, new[] { "GradeTotalSave1", "UPDATE grdtotal SET", "~", "GradeTotalSave2", " WHERE GRADE_NAME=?", "~" });
                SQLData sql = new SQLData(TestSchema.Key, TestSchema.Vec);
                Assert.True(sql.LoadSQL(file, true), sql.ErrorMessage);
                // The file is only needed while loading, so it is removed once LoadSQL has read
                // it.
                File.Delete(file);
                List<Structures.GradeTotal> totals = new List<Structures.GradeTotal> {
                    new Structures.GradeTotal { GradeName = "U", Records = 2, ItemQty = 5, StampQty = 6, NetValue = 1.25m,
                        TotalBuy = 3m, TotalSell = 4.5m, ANP = 1.5m } };
                Stamp s = NewStamp(db);
                Assert.True(s.UpdateTotals(ref totals, ref sql), s.ErrorMessage);

                c = db.CreateCommand();
                Assert.True(db.ExecQuery("SELECT GRADE_NAME, RECORDS, QTY, SQTY, NVALUE, TBUY, TSELL, APROFIT FROM grdtotal ORDER BY GRADE_NAME"), db.ErrorMessage);
                Assert.True(db.NextRow());
                // All eight figures of U land in its row, and Money columns read back with four
                // decimals.
                Assert.Equal("U 2 5 6 1.2500 3.0000 4.5000 1.5000", string.Join(" ", Enumerable.Range(0, 8).Select(i => db.GetString(i))));
                Assert.True(db.NextRow());
                // VF is not in the list, so its row keeps its zeros.
                Assert.Equal("VF 0 0", db.GetString(0) + " " + db.GetString(1) + " " + db.GetString(2));
                db.CloseQuery();
                db.DeleteCommand(c);

                // a grade with no row stops the update with an error
                totals[0] = new Structures.GradeTotal { GradeName = "XF" };
                // XF has no row, so the update fails and sets the message.
                Assert.False(s.UpdateTotals(ref totals, ref sql));
                Assert.StartsWith("Grade Total Save Failure - UpdateTotals.", s.ErrorMessage);
            });
        }

        // Jobs 10 and 12: copy, compare, cache.
        [Fact]
        public void CopyCompareAndCache()
        {
            Stamp s = Filled();
            Stamp t = NewStamp();
            // Copies s into t, so both compares succeed and the calculated totals show no change.
            s.CopyStamp(ref t);
            Assert.True(s.Compare(ref t));
            Assert.True(s.CompareGrades(ref t));
            Assert.False(s.ChangedCalcTotals(ref t));

            Stamp.GradeData g = new Stamp.GradeData();
            t.GetGrade(ref g, 0);
            // Changing one grade quantity in the copy is enough to make both CompareGrades and
            // Compare fail.
            g.Quantity = 9;
            t.SetGrade(ref g, 0);
            Assert.False(s.CompareGrades(ref t));
            Assert.False(s.Compare(ref t));

            StampCache cache = new StampCache();
            // A round trip through StampCache keeps the data equal and the Minkus intact.
            s.CopyToCache(ref cache);
            Stamp r = NewStamp();
            r.CopyFromCache(ref cache);
            Assert.True(s.Compare(ref r));
            Assert.Equal("US-0001", r.Minkus);

            // Clearing empties the grade list and resets the mint price to 0.
            r.ClearAllData(false, true, false);
            Assert.Equal(0, r.GetRecordCount(Stamp.RecordType.Grades));
            Assert.Equal(0m, r.MintValue);
        }

        // Job 6: moving between sequences of one stamp (sequences as a load gives them).
        [Fact]
        public void SequenceNavigation()
        {
            StampCache cache = new StampCache();
            // Sequences 1, 2 and 5, with a gap, as a load may give them.
            List<int> seqs = new List<int> { 1, 2, 5 };
            cache.SetSequences(ref seqs);
            Stamp s = NewStamp();
            s.CopyFromCache(ref cache);
            int n;
            // The gap is skipped: after 2 comes 5, before 2 comes 1, and nothing follows 5.
            Assert.True(s.NextSequence(2, out n));
            Assert.Equal(5, n);
            Assert.True(s.PrevSequence(2, out n));
            Assert.Equal(1, n);
            Assert.False(s.NextSequence(5, out n));
            Assert.Equal(5, s.LastSequence);
            // A new sequence is the last one plus 1: 5 + 1 = 6.
            Assert.Equal(6, s.GetNewSequence());
            s.SeqNum = 5;
            Assert.True(s.IsLastSequence);
        }

        // Job 11: sort the child lists and match locations.
        [Fact]
        public void SortAndMatchLocation()
        {
            Stamp s = Filled();
            List<Structures.MasterGrade> mg = MasterGrades();
            // true sorts ascending by quantity, so U (2) comes before VF (3).
            s.Sort(Constants.TableSource.DataGrades, "Quantity", true, ref mg, false);
            Stamp.GradeData g = new Stamp.GradeData();
            s.GetGrade(ref g, 0);
            Assert.Equal("U", g.InternalName);
            // Exact matches the whole location. Partial matches "Alb" within "Album", where Exact
            // does not.
            Assert.True(s.MatchLocation(Searcher.LocationMatch.Exact, "Box 1", g));
            Assert.True(s.MatchLocation(Searcher.LocationMatch.Partial, "Alb", Constants.TableSource.FDC));
            Assert.False(s.MatchLocation(Searcher.LocationMatch.Exact, "Alb", Constants.TableSource.FDC));

            // plate numbers sorted in descending order
            s = NewStamp();
            foreach (string n in new[] { "1", "3", "2" })
            {
                s.AddValue(new Stamp.PlateNumberBlock { PlateNumber = n, Location = string.Empty }, true);
                s.AddPNC(new Stamp.PlateNumberCoil { PlateNumber = n }, true);
            }
            // false sorts descending, so plate 3 comes first in both lists.
            s.Sort(Constants.TableSource.DataPNB, "PlateNumber", false, ref mg, false);
            s.Sort(Constants.TableSource.DataPNC, "PlateNumber", false, ref mg, false);
            Stamp.PlateNumberBlock b = new Stamp.PlateNumberBlock();
            Stamp.PlateNumberCoil c = new Stamp.PlateNumberCoil();
            s.GetPNB(ref b, 0);
            s.GetPNC(ref c, 0);
            Assert.Equal("3 3", b.PlateNumber + " " + c.PlateNumber);
        }

        // Job 7: restore plate-number coils from supplied rows.
        [Fact]
        public void RevertPncTakesSuppliedNotesAndPrices()
        {
            Stamp s = Filled();
            List<Stamp.PlateNumberCoil> supplied = new List<Stamp.PlateNumberCoil> {
                new Stamp.PlateNumberCoil { SID = 1, PlateNumber = "C1", Notes = "supplied", StripOf1 = 2m, StripOf3 = 4m } };
            // The coil is matched to the supplied row. Notes and prices come from the supplied
            // row, while QStripOf1 keeps the user's 2.
            Assert.True(s.RevertPNC(supplied, true, true));
            Stamp.PlateNumberCoil c = new Stamp.PlateNumberCoil();
            s.GetPNC(ref c, 0);
            Assert.Equal("supplied", c.Notes);
            Assert.Equal(2m, c.StripOf1);
            Assert.Equal(2, c.QStripOf1);
            // A second call returns false, since the coil already matches the supplied row.
            Assert.False(s.RevertPNC(supplied, true, true));
        }

        // Job 8: one stamp to a DataStore file, its layout version first.
        [Fact]
        public void ToStoreWritesTheStamp()
        {
            string file = Path.Combine(Path.GetTempPath(), "stamp" + Guid.NewGuid().ToString("N") + ".dat");
            try
            {
                Stamp s = Filled();
                DataStore ds = new DataStore(file, DataStore.StorageType.TextData);
                // true sets up the store for writing and false for reading, and the key and vector
                // must match.
                ds.SetVec(TestSchema.Key, TestSchema.Vec, true);
                Assert.True(ds.Create(true), ds.ErrorMessage);
                s.ToStore(ref ds);
                ds.Close();

                ds = new DataStore(file, DataStore.StorageType.TextData);
                ds.SetVec(TestSchema.Key, TestSchema.Vec, false);
                Assert.True(ds.Open(), ds.ErrorMessage);
                // The first encoded string in the file must read back as "6.0".
                Assert.Equal("6.0", ds.ReadEString());
                ds.Close();
            }
            finally { File.Delete(file); }
        }

        // Job 3: FACount gives the longest list among the scopes asked for (the rows a reader walks per stamp).
        [Fact]
        public void FACountTakesTheLongestListInScope()
        {
            // List lengths: covers 2, grades 3, blocks 4, coils 5, want list 6, sale list 7.
            Stamp s = NewStamp();
            for (int i = 0; i < 7; i++)
            {
                if (i < 2) s.AddDenomination(new Stamp.FirstDayCover { FDCNumber = "F" + i }, true);
                if (i < 3) s.AddGrade(Grade("G" + i, 1, 0m, 0m), true);
                if (i < 4) s.AddValue(new Stamp.PlateNumberBlock { PlateNumber = "P" + i }, true);
                if (i < 5) s.AddPNC(new Stamp.PlateNumberCoil { PlateNumber = "C" + i }, true);
                if (i < 6) s.AddPWL(new Stamp.BuyListEntry { Grade = "G" + i }, true);
                s.AddPSL(new Stamp.SellList { Grade = "G" + i }, true);
            }
            short expect = 2;
            foreach (Constants.ScopeList scope in Enum.GetValues(typeof(Constants.ScopeList)))
                Assert.Equal(expect++, s.FACount((int)scope));
            // With no scope bits set, the count is 1.
            Assert.Equal(1, s.FACount(0));
            // With two scopes combined, the larger of their counts is expected: 4.
            Assert.Equal(4, s.FACount((int)(Constants.ScopeList.IncludeBooks | Constants.ScopeList.IncludePNHs)));
        }

        // Job 7: LoadGradeData reads one stamp's grade rows through a handle the caller opened, as Sorter does.
        [Fact]
        public void LoadGradeDataReadsTheStampsGradeRows()
        {
            InDatabase(db => {
                db.Mode = DatabaseManager.DataAccess.Direct;
                // Opens GradeData by its FTypeNum index, which NewDatabase created, and keeps the
                // handle for LoadGradeData.
                int h = db.CreateDirectAccess("GradeData", "GradeData" + Constants.FTypeNum, true);
                Assert.True(h >= 0, db.ErrorMessage);
                // Two stamps each get one VF row, with quantities 3 and 9.
                foreach (string minkus in new[] { "US-0001", "US-0002" })
                {
                    db.DANewRecord();
                    db.AddValue(Constants.GradeDataAdd.Minkus, minkus);
                    db.AddValue(Constants.GradeDataAdd.SvcBrNumber, 1);
                    db.AddValue(Constants.GradeDataAdd.GradeName, "VF");
                    db.AddValue(Constants.GradeDataAdd.Quantity, minkus == "US-0001" ? 3 : 9);
                    db.AddValue(Constants.GradeDataAdd.UserValue, 1.5m, true);
                    db.AddValue(Constants.GradeDataAdd.PurchaseDate, Common.NoDate());
                    db.AddValue(Constants.GradeDataAdd.PurchasePrice, 2m, true);
                    db.AddValue(Constants.GradeDataAdd.SellDate, Common.NoDate());
                    db.AddValue(Constants.GradeDataAdd.SellPrice, 0m, true);
                    db.AddValue(Constants.GradeDataAdd.StampsPerGrade, (short)1);
                    db.AddValue(Constants.GradeDataAdd.UpdateTS, DateTime.Now);
                    db.AddValue(Constants.GradeDataAdd.MarketValue, 1.2m, true);
                    db.AddValue(Constants.GradeDataAdd.NetValue, 4.5m, true);
                    db.AddValue(Constants.GradeDataAdd.StampQty, 3);
                    db.AddValue(Constants.GradeDataAdd.Comments, "c");
                    db.AddValue(Constants.GradeDataAdd.Location, "Box 1");
                    db.DAInsert();
                }
                Stamp s = NewStamp(db);
                Assert.True(s.LoadGradeData(h, "US-0001", 1), s.ErrorMessage);
                // Only the US-0001 row loads: one grade with quantity 3, its user value and its
                // location.
                Assert.Equal(1, s.TotalGrades);
                Stamp.GradeData g = new Stamp.GradeData();
                s.GetGrade(ref g, 0);
                Assert.Equal("VF", g.InternalName);
                Assert.Equal(3, g.Quantity);
                Assert.Equal(1.5m, g.UserValue);
                Assert.Equal("Box 1", g.Location);
                db.DeleteDirectAccess(h);
            });
        }

        // Jobs 4 and 5: saving and deleting run in a transaction that opens the tables first, so they stop at FAOpen.
        [Fact]
        public void WriteAndDeleteStopAtFAOpenAndRollBack()
        {
            InDatabase(db => {
                Stamp s = NewStamp(db);
                s.Minkus = "US-0001";
                s.AddGrade(Grade("VF", 3, 2m, 5m), true);
                List<Structures.GradeTotal> totals = new List<Structures.GradeTotal>();
                List<Structures.MasterGrade> mg = MasterGrades();
                SQLData sql = new SQLData(TestSchema.Key, TestSchema.Vec);
                // The save fails when its transaction opens the tables, and ErrorMessage carries
                // the FAOpen prefix.
                Assert.False(s.WriteStamp(ref s, ref totals, ref mg, ref sql));
                Assert.Contains("cls_stamp::FAOpen: ", s.ErrorMessage);
                Assert.False(s.DeleteStamp(ref s, ref totals, ref mg, ref sql));
                // Delete puts its own prefix before the FAOpen message.
                Assert.StartsWith("Error Delete Stamp: cls_stamp::FAOpen: ", s.ErrorMessage);
                // without open slots FADeleteAll refuses (its message is string 54687)
                Assert.False(s.FADeleteAll());
                // both rolled back, so a new transaction can start
                Assert.True(db.StartTransaction(), db.ErrorMessage);
                db.Rollback();
            });
        }

        // Job 6: NextStamp steps through UDMaster by Minkus and loads what it finds; the load stops at string 55712.
        [Fact]
        public void NextStampFindsTheRowAndStopsAtTheHiddenLoad()
        {
            InDatabase(db => {
                Stamp s = NewStamp(db);
                SQLData sql = new SQLData(TestSchema.Key, TestSchema.Vec);
                // On an empty UDMaster the step returns false and leaves ErrorMessage empty, so a
                // missing row is not treated as an error.
                Assert.False(s.NextStamp(Constants.StepMethod.Minkus, "US", true, ref sql, false));
                Assert.Equal(string.Empty, s.ErrorMessage);

                db.Mode = DatabaseManager.DataAccess.Direct;
                // Adds one UDMaster row through the Minkus index, then releases the handle.
                int h = db.CreateDirectAccess(Constants.TableUDMaster, Constants.FUDMinkus, true);
                Assert.True(h >= 0, db.ErrorMessage);
                db.DANewRecord();
                db.AddValue((int)Stamp.RsUDMaster.Minkus, "US-0001");
                db.AddValue((int)Stamp.RsUDMaster.SeqNum, 1);
                db.AddValue((int)Stamp.RsUDMaster.Fenmenix, "1");
                db.DAInsert();
                db.DeleteDirectAccess(h);

                // The step now finds the row, but the load that follows fails with this message.
                Assert.False(s.NextStamp(Constants.StepMethod.Minkus, "US", true, ref sql, false));
                Assert.Equal("cls_stamp::NextStamp: Unable to find .", s.ErrorMessage);
            });
        }
    }
}
