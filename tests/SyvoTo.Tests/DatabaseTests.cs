/*
 * Each test gets its own temporary folder and database, built through the whole DatabaseManager
 * start-up sequence. That sequence writes a schema file with TestSchema.Key and TestSchema.Vec,
 * loads it, creates and opens the database, creates every table and inserts four Log rows. Every
 * fact therefore starts from the same keys A1, B2, B4, C3. The helpers Exec, Count and Keys wrap
 * the create-command, clear-parameters, run and delete steps and the cursor walk that several
 * tests share. The manager holds one current command, dataset or cursor at a time, so each test
 * opens one before using it and deletes it afterwards. The last test loads SQLData statements from
 * a DataStore and then from a text file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SyvoTo;
using Xunit;

namespace SyvoTo.Tests
{
    /// <summary>
    /// DatabaseManager, SQLData and the Embedded readers, each on a schema and database made in a
    /// temporary folder. Parameters are bound by position ("?"), since their names come from the
    /// hidden string 42064, which is blank here.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// A line with a colon after a plain name defines a table as "Field Type size [null]"
        /// entries. "Table.Index [primary]: fields [desc]" defines an index. Log's field order is
        /// asserted as Msg, Src, Note, Qty. The order of the Grades fields is the order
        /// LoadRecord's thirteen values follow.
        /// </summary>
        static readonly string[] Schema =
        {
            "Log: Msg String 20, Src Int8, Note String 50 null, Qty Int32 null",
            "Log.LogKeys primary: Msg, Src",
            "Log.ByNote: Note desc",
            "Grades: InternalName String 20, ScreenName String 30, PrintShortName String 10, PrintLongName String 30, "
                + "Multiplier Int16, NHRatio Int16, Derived Memo 10 null, SourceValue Int8, NHGrade Bool, StampsPerGrade Int16, "
                + "SortOrder Int16, ReadOnly Bool, Visible Bool",
            "Grades.DeskGrade: SortOrder",
        };

        /// <summary>
        /// xUnit builds a new instance for each fact, so the Guid gives each fact a separate folder
        /// and database file.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "dbtest" + Guid.NewGuid().ToString("N"));
        readonly string db, sd;
        readonly DatabaseManager dm = new DatabaseManager();

        public DatabaseTests()
        {
            Directory.CreateDirectory(dir);
            db = Path.Combine(dir, "t.sdf");
            sd = Path.Combine(dir, "t.sd");
            // Major 3 and minor 7 are the values Schema_LoadAnswerAndCreate reads back from
            // SchemaMajor and SchemaMinor.
            TestSchema.Write(sd, TestSchema.Key, TestSchema.Vec, 3, 7, Schema);
            Assert.True(dm.LoadSchema(sd, TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            // The order matters: the schema must be loaded before the database is created, and the
            // database must be open before CreateSchema can build the tables in it.
            Assert.True(dm.CreateDatabase(db, TestSchema.Key, TestSchema.Vec, false), dm.ErrorMessage);
            Assert.True(dm.OpenDatabase(db, TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            Assert.True(dm.CreateSchema(), dm.ErrorMessage);
            // Only B2 has a NULL Note, and Qty runs 5 to 8 in key order. The counts in the tests
            // follow from these rows: Qty > 6 matches B4 (7) and C3 (8).
            foreach (string row in new[] { "'A', 1, 'n1', 5", "'B', 2, NULL, 6", "'B', 4, 'n3', 7", "'C', 3, 'n4', 8" })
                Assert.NotEqual(DatabaseManager.CommandError, Exec("INSERT INTO Log (Msg, Src, Note, Qty) VALUES (" + row + ")"));
        }

        /// <summary>
        /// The database is closed first so its file can be removed. An IOException from the delete
        /// is ignored, so a leftover folder does not fail the test.
        /// </summary>
        public void Dispose()
        {
            dm.CloseDatabase();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Clearing the Log parameters stops values added by an earlier call from binding to this
        /// statement's "?" marks. The result is ExecCommand's count or
        /// DatabaseManager.CommandError.
        /// </summary>
        int Exec(string sql)
        {
            int c = dm.CreateCommand();
            dm.ClearParameters("Log");
            int n = dm.ExecCommand(sql);
            dm.DeleteCommand(c);
            return n;
        }

        /// <summary>
        /// The where text follows a space, so the default empty string counts the whole table.
        /// </summary>
        int Count(string where = "") { return dm.ExecQueryCount("Log", "SELECT COUNT(*) FROM Log " + where); }

        // Reads the Msg/Src keys of the whole table through a cursor on the given index.
        string Keys(string index)
        {
            var sb = new StringBuilder();
            int da = dm.CreateDirectAccess("Log", index);
            // Msg and the Src byte are written side by side with a trailing space. The setup rows
            // on LogKeys give "A1 B2 B4 C3" after Trim.
            for (bool ok = dm.DAFirstKey(); ok; ok = dm.DANextKey()) sb.Append(dm.GetString(0)).Append(dm.GetByte(1)).Append(' ');
            dm.DeleteDirectAccess(da);
            return sb.ToString().Trim();
        }

        [Fact]
        public void Database_CreateOpenCloseCompactVerifyRepair()
        {
            // Compact, verify and repair take the file path and run on the closed database.
            dm.CloseDatabase();
            Assert.False(dm.Opened);
            Assert.True(dm.CompactDatabase(db, TestSchema.Key, TestSchema.Vec, true), dm.ErrorMessage);
            Assert.True(dm.CompactDatabase(db, TestSchema.Key, TestSchema.Vec, false), dm.ErrorMessage);
            Assert.True(dm.VerifyDatabase(db, TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            Assert.True(dm.RepairDatabase(db, TestSchema.Key, TestSchema.Vec, true), dm.ErrorMessage);
            Assert.False(dm.CreateDatabase(db, TestSchema.Key, TestSchema.Vec, false));
            Assert.True(dm.OpenDatabase(db, TestSchema.Key, TestSchema.Vec), dm.ErrorMessage);
            Assert.Equal(4, Count());
        }

        [Fact]
        public void Schema_LoadAnswerAndCreate()
        {
            Assert.Equal(3, dm.SchemaMajor);
            Assert.Equal(7, dm.SchemaMinor);
            Assert.True(dm.DBValidTable("Grades"));
            Assert.False(dm.DBValidTable("Nope"));
            var names = new List<string>();
            dm.DBGetFieldNames("Log", names);
            Assert.Equal(new[] { "Msg", "Src", "Note", "Qty" }, names);
            Assert.Equal(DatabaseManager.DataType.Int8, dm.DBGetFieldType("Log", "Src"));
            Assert.Equal(50, dm.DBGetFieldSize("Log", "Note"));
            // The ordinal is zero-based: Msg 0, Src 1, Note 2.
            Assert.Equal(2, dm.DBFindOrdinalIndex("Log", "Note"));
            var f = new DatabaseManager.SchemaField();
            dm.DBFindField("Grades", "SortOrder", ref f);
            Assert.Equal(DatabaseManager.DataType.Int16, f.Type);
            // Creating Log again with true leaves it empty, so the count drops from 4 to 0.
            Assert.True(dm.CreateTable("Log", true), dm.ErrorMessage);
            Assert.Equal(0, Count());
            Assert.False(dm.CreateSchema(new List<string> { "Nope" }));
        }

        [Fact]
        public void Query_ParametersReadersAndCounts()
        {
            // A command must exist before ExecCommand. The three values bind to the "?" marks in
            // the order they are added: D, 9, 42.
            int c = dm.CreateCommand();
            dm.ClearParameters("Log");
            dm.AddParameter("Msg", "D");
            dm.AddParameter("Src", (byte)9);
            dm.AddParameter("Qty", 42);
            Assert.Equal(1, dm.ExecCommand("INSERT INTO Log (Msg, Src, Qty) VALUES (?, ?, ?)"));
            dm.ClearParameters("Log");
            dm.AddParameter("Qty", 6);
            // Qty > 6 ordered by Qty gives B4 (7), C3 (8) and the new D (42). That is why the
            // third NextRow reads D and the fourth returns false.
            Assert.True(dm.ExecQuery("SELECT Msg, Src, Note, Qty FROM Log WHERE Qty > ? ORDER BY Qty"), dm.ErrorMessage);
            Assert.True(dm.NextRow());
            Assert.Equal("B", dm.GetString(0));
            Assert.Equal(4, dm.GetByte(1));
            Assert.Equal("n3", dm.GetString("Note"));
            Assert.Equal(7, dm.GetInt(3));
            Assert.True(dm.NextRow());
            Assert.True(dm.NextRow());
            Assert.Equal("D", dm.GetString("Msg"));
            Assert.False(dm.NextRow());
            dm.CloseQuery();
            Assert.True(dm.ExecQuery("SELECT COUNT(*) FROM Log"));
            // QuickCount reads the single COUNT value: the four setup rows plus D make 5.
            Assert.Equal(5, dm.QuickCount());
            dm.DeleteCommand(c);
            Assert.Equal(2, Count("WHERE Msg = 'B'"));
        }

        [Fact]
        public void Dataset_RowsColumnsAndFields()
        {
            int ds = dm.CreateDataset();
            dm.ClearParameters("Log");
            dm.AddParameter("Msg", "B");
            // Msg = 'B' ordered by Src gives B2 then B4, so TotalRows is 2 and TotalCols matches
            // the three selected fields.
            Assert.True(dm.ExecDataset("SELECT Msg, Src, Qty FROM Log WHERE Msg = ? ORDER BY Src", "Log"), dm.ErrorMessage);
            Assert.Equal(2, dm.TotalRows);
            Assert.Equal(3, dm.TotalCols);
            Assert.Equal(new[] { "Msg", "Src", "Qty" }, dm.GetDataSetFields());
            // RowNumber is zero-based, so 1 selects B4, whose Qty is 7.
            dm.RowNumber = 1;
            Assert.Equal(4, dm.GetByte(1));
            Assert.Equal(7, dm.GetInt("Qty"));
            dm.CloseDataset();
            dm.DeleteDataset(ds);
            Assert.Equal(-1, dm.DatasetIndex);
        }

        [Fact]
        public void Cursor_ReadSeekInsertUpdateDelete()
        {
            // LogKeys orders by Msg then Src, so the last key is C3 and the one before it is B4.
            int da = dm.CreateDirectAccess("Log", "LogKeys", true);
            Assert.True(da >= 0, dm.ErrorMessage);
            Assert.True(dm.DALastKey());
            Assert.Equal("C", dm.GetString(0));
            // Clearing another table's parameters does not move the cursor; C3's Note is still
            // read afterwards.
            dm.ClearParameters("Grades");
            Assert.Equal("n4", dm.GetString("Note"));
            Assert.True(dm.DAPrevKey());
            Assert.Equal(4, dm.GetByte(1));
            Assert.True(dm.DAFindKey(new object[] { "B", (byte)2 }));
            dm.SetValue("Qty", 60);
            dm.DAUpdate();
            // Given B4, the next available key lands on C. Given only "B", the previous available
            // key lands on A, before every B row.
            Assert.True(dm.DANextAvailKey(new object[] { "B", (byte)4 }));
            Assert.Equal("C", dm.GetString(0));
            Assert.True(dm.DAPrevAvailKey(new object[] { "B" }));
            Assert.Equal("A", dm.GetString(0));
            // Only Msg and Src are set, by ordinal, for the inserted row. AA sorts between A and B
            // in the final key list.
            dm.DANewRecord();
            dm.AddValue(0, "AA");
            dm.AddValue(1, (byte)0);
            dm.DAInsert();
            Assert.True(dm.DAFindKey(new object[] { "B", (byte)4 }));
            dm.DADelete();
            dm.DeleteDirectAccess(da);
            Assert.Equal("A1 AA0 B2 C3", Keys("LogKeys"));
            Assert.Equal(1, Count("WHERE Qty = 60"));
        }

        [Fact]
        public void Transaction_CommitKeepsAndRollbackDrops()
        {
            Assert.True(dm.StartTransaction(), dm.ErrorMessage);
            Exec("DELETE FROM Log WHERE Msg = 'A'");
            // The delete of A is committed, so the later rollback restores three rows, not four.
            dm.Commit(true);
            Assert.True(dm.StartTransaction(), dm.ErrorMessage);
            Exec("DELETE FROM Log");
            Assert.Equal(0, Count());
            dm.Rollback();
            Assert.Equal(3, Count());
        }

        [Fact]
        public void Load_StartLoadRecordEndAndCopyTable()
        {
            var idx = new List<int>();
            // The field indexes come back in schema order, which the thirteen strings below follow
            // position by position.
            dm.DBGetFieldIndexes("Grades", idx);
            Assert.True(dm.StartLoad("Grades"), dm.ErrorMessage);
            // A second StartLoad fails while the first load is still open.
            Assert.False(dm.StartLoad("Grades"));
            for (int i = 0; i < 100; i++)
                Assert.True(dm.LoadRecord(idx, new List<string> { "G" + i, "Grade " + i, "g", "grade", "1", "2", "d" + i, "3", "y", "1", i.ToString(), "n", "1" }), dm.ErrorMessage);
            dm.EndLoad();
            var events = new List<DBSMEventArgs>();
            dm.DBSMEvent += e => events.Add(e);
            // Grades copies from the table's DeskGrade index into the table itself.
            Assert.True(dm.CopyTable(DatabaseManager.TableCopyRef.Grades, 2, 1m, false), dm.ErrorMessage);
            // The copy is expected to raise exactly one event, of type Critical.
            Assert.Single(events);
            Assert.Equal(DBSMEventArgs.DBSMEventType.Critical, events[0].EventType);
            // 100 loaded rows plus 100 copied rows make 200. G42 is found twice, with "y" stored
            // as 1 and "n" as 0.
            Assert.Equal(200, dm.ExecQueryCount("Grades", "SELECT COUNT(*) FROM Grades"));
            Assert.Equal(2, dm.ExecQueryCount("Grades", "SELECT COUNT(*) FROM Grades WHERE InternalName = 'G42' AND Derived = 'd42' AND SortOrder = 42 AND NHGrade = 1 AND ReadOnly = 0"));
        }

        [Fact]
        public void AlterTable_EachCommandAndEmptyDelete()
        {
            var cmds = new List<DatabaseManager.AlterCommand>
            {
                DatabaseManager.AlterCommand.AddColumn, DatabaseManager.AlterCommand.AlterColumn,
                DatabaseManager.AlterCommand.Populate, DatabaseManager.AlterCommand.CreateIndex,
                DatabaseManager.AlterCommand.DeleteIndex, DatabaseManager.AlterCommand.DeleteIndex,
                DatabaseManager.AlterCommand.CreateIndex, DatabaseManager.AlterCommand.DropColumn,
            };
            // Each "~"-separated string pairs with the command at the same position. Extra is
            // added, Note is altered, Note is populated empty, ByQty is created and deleted,
            // LogKeys is deleted and rebuilt on Msg,Src, and Extra is dropped.
            var pars = new List<string> { "Extra~STRING~10~0~L", "Note~80~0~L", "Note~", "ByQty~Qty,Msg~DA~~L", "ByQty~", "LogKeys~L", "LogKeys~Msg,Src~AA~L~", "Extra" };
            int c = dm.CreateCommand();     // Populate runs through the current command
            Assert.True(dm.AlterTable("Log", cmds, pars), dm.ErrorMessage);
            dm.DeleteCommand(c);
            // Populating Note with an empty value leaves it NULL in all four rows, not just in B2.
            Assert.Equal(4, Count("WHERE Note IS NULL"));
            // The rebuilt LogKeys index gives the same key order as before.
            Assert.Equal("A1 B2 B4 C3", Keys("LogKeys"));
            Assert.False(dm.AlterTable("Nope", cmds, pars));
            Assert.Equal(DatabaseManager.CommandError, Exec("SELECT Extra FROM Log"));
            Assert.True(dm.DeleteTable("Grades"), dm.ErrorMessage);
            // After DeleteTable the count query fails and returns -1.
            Assert.Equal(-1, dm.ExecQueryCount("Grades", "SELECT COUNT(*) FROM Grades"));
        }

        [Fact]
        public void Cursor_SeekRules()
        {
            int da = dm.CreateDirectAccess("Log", "LogKeys", true);
            // A partial key of only "B" finds the first B row, B2. A Msg with no rows returns
            // false.
            Assert.True(dm.DAFindKey(new object[] { "B" }));
            Assert.Equal(2, dm.GetByte(1));
            Assert.False(dm.DAFindKey(new object[] { "Z" }));
            dm.DeleteDirectAccess(da);
            // ByNote sorts Note descending (n4, n3, n1), and B2's NULL Note comes last.
            Assert.Equal("C3 B4 A1 B2", Keys("ByNote"));
        }

        [Fact]
        public void Cursor_DeleteMovesToNextRow()
        {
            int da = dm.CreateDirectAccess("Log", "LogKeys", true);
            var seen = new List<string>();
            for (bool ok = dm.DAFirstKey(); ok; ok = dm.DANextKey())
            {
                seen.Add(dm.GetString(0) + dm.GetByte(1));
                // Deleting the current row does not make DANextKey skip the row after it. All four
                // rows are seen, and the two B rows are gone afterwards.
                if (dm.GetString(0) == "B") dm.DADelete();
            }
            dm.DeleteDirectAccess(da);
            Assert.Equal(new[] { "A1", "B2", "B4", "C3" }, seen);
            Assert.Equal(2, Count());
        }

        [Fact]
        public void WrongNamesGiveTheLibrarysError()
        {
            // A missing index or table returns -1, and the error message names the missing index.
            Assert.Equal(-1, dm.CreateDirectAccess("Log", "NoKey"));
            Assert.Contains("NoKey", dm.ErrorMessage);
            Assert.Equal(-1, dm.CreateDirectAccess("Nope", "LogKeys"));
            // a cursor that fails to open leaves the next one working
            Assert.NotEqual(DatabaseManager.CommandError, Exec("DROP TABLE Grades"));
            Assert.Equal(-1, dm.CreateDirectAccess("Grades", "DeskGrade"));
            Assert.True(dm.CreateDirectAccess("Log", "LogKeys") >= 0, dm.ErrorMessage);
            Assert.True(dm.DAFirstKey());
            Assert.Equal("A", dm.GetString(0));
            Assert.False(dm.StartLoad("Nope"));
            Assert.Equal("Table not defined", dm.ErrorMessage);
            Assert.Equal(DatabaseManager.CommandError, Exec("SELECT NoField FROM Log"));
            Assert.False(dm.CreateTable("Nope", false));
            // LoadSchema on a path with no file returns false.
            Assert.False(dm.LoadSchema(Path.Combine(dir, "none.sd"), TestSchema.Key, TestSchema.Vec));
        }

        [Fact]
        public void SQLData_LoadsStoreAndText()
        {
            string store = Path.Combine(dir, "q.sq3");
            var ds = new DataStore(store, DataStore.StorageType.SQL);
            ds.SetVec(TestSchema.Key, TestSchema.Vec, true);
            Assert.True(ds.Create(true), ds.ErrorMessage);
            // Each statement is written as integer 1 and its name, then integer 0 and a string for
            // each further part; a final 0 ends the list. The parts are joined with spaces, and
            // "~" ends the statement without being kept.
            foreach (string[] e in new[] { new[] { "Find", "SELECT * FROM Log", "WHERE Msg = '?' AND Src = ?", "~" } })
            {
                ds.WriteInteger(1);
                ds.WriteEString(e[0]);
                for (int i = 1; i < e.Length; i++) { ds.WriteInteger(0); ds.WriteEString(e[i]); }
            }
            ds.WriteInteger(0);
            ds.Close();
            var sql = new SQLData(TestSchema.Key, TestSchema.Vec);
            Assert.True(sql.LoadSQL(store), sql.ErrorMessage);
            // Names are matched ignoring case, so "find" finds "Find".
            Assert.Equal("SELECT * FROM Log WHERE Msg = '?' AND Src = ?", sql.GetSQL("find"));
            // Each "?" is replaced in order with the list's strings as they stand. '?' becomes 'B'
            // inside its quotes, and ? becomes 4.
            Assert.Equal("SELECT * FROM Log WHERE Msg = 'B' AND Src = 4", sql.GetSQLPar("Find", new List<string> { "B", "4" }));

            string text = Path.Combine(dir, "q.txt");
            // The Windows-1252 text puts the name on one line and the SQL lines until "~" after
            // it. The blank line drops out of the joined statement.
            File.WriteAllText(text, "Café\r\nSELECT 'é'\r\n\r\nFROM Log\r\n~\r\n", Encoding.GetEncoding(1252));
            Assert.True(sql.LoadSQL(text, true), sql.ErrorMessage);
            Assert.Equal("SELECT 'é' FROM Log", sql.GetSQL("CAFÉ"));
            // Loading the text file replaces the earlier statements, so "Find" is no longer found
            // and GetSQL throws.
            Assert.Throws<Exception>(() => sql.GetSQL("Find"));
        }
    }
}
