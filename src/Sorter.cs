/*
 * Reorders the entries of a report cache (RepCache) or list cache (ListCache) by values looked up
 * in the country database, and writes them back into the cache in the new order. The sort key is
 * either a list of UDMaster fields or one value derived from each entry's prices and grades. The
 * constructor decides how the ordering is done. With a temporary DatabaseManager, each entry
 * becomes a row in a "Main" table that is read back through a query with the sort text appended.
 * Without one, entries are held in mm_Recs and put in order by SortOutput, SortCompare and
 * SortSwap. Every Execute first fills mc_SortFields and mb_AscList with one class and one
 * direction per key, and both paths rely on those lists staying index-aligned with the per-record
 * value slots.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace SyvoTo
{
  /// <summary>
  /// Each Execute call rebuilds the sort key lists and clears the in-memory records, so one
  /// instance can run several sorts in a row. The temporary database is closed after each call and
  /// reopened by the next.
  /// </summary>
  public class Sorter
  {
    #region Types
    /// <summary>
    /// Three parallel lists describe the sort keys: position x pairs Names[x] with Sources[x] and
    /// Asc[x]. Execute uses Names.Count as the key count, so the other two lists need at least that
    /// many items.
    /// </summary>
    public struct SortList {
      public List<string>           Names;
      /// <summary>
      /// Sources[x] must equal the matched master field's Source, and the field sorts accept only
      /// UDMaster.
      /// </summary>
      public List<Constants.TableSource>  Sources;
      /// <summary>
      /// Asc[x] true sorts key x ascending, false descending.
      /// </summary>
      public List<bool>             Asc;
    }
    /// <summary>
    /// One cached entry while sorting in memory. The seven key fields are copied from the cache
    /// entry and written back after sorting. Each typed array holds one slot per sort key, and
    /// SortCompare reads only the array that matches that key's field class; for example, a Date
    /// key at position 1 is compared through DatValue[1].
    /// </summary>
    public struct MemSorter {
      public string                 Minkus;
      public int                    SeqNum;
      public short                  DataRows;
      public bool                   Custom;
      public bool                   Inventoried;
      public bool                   Duplicate;
      public bool                   PriceLock;
      public string[]               StrValue;
      public double[]               DblValue;
      public long[]                 LngValue;
      public decimal[]              CurValue;
      public DateTime[]             DatValue;
      public bool[]                 BooValue;
    } 
    /// <summary>
    /// Column layout of the temporary Main table. Ordinals 0–6 hold the key fields in the positions
    /// AddKey writes them. Each value type then owns a block of five columns starting at 7 (text),
    /// 12 (double), 17 (long), 22 (decimal), 27 (date) and 32 (bool). These are the same bases the
    /// AddParameter overloads add their level to.
    /// </summary>
    private enum ColumnOrdinal : int {
      KeyMinkus = 0,
      KeySeqNum = 1,
      KeyDataRows = 2,
      KeyCustom = 3,
      KeyInventoried = 4,
      KeyDuplicate = 5,
      KeyPriceLock = 6,
      TextParam7 = 7,
      TextParam8 = 8,
      TextParam9 = 9,
      TextParam10 = 10,
      TextParam11 = 11,
      DoubleParam12 = 12,
      DoubleParam13 = 13,
      DoubleParam14 = 14,
      DoubleParam15 = 15,
      DoubleParam16 = 16,
      LongParam17 = 17,
      LongParam18 = 18,
      LongParam19 = 19,
      LongParam20 = 20,
      LongParam21 = 21,
      DecimalParam22 = 22,
      DecimalParam23 = 23,
      DecimalParam24 = 24,
      DecimalParam25 = 25,
      DecimalParam26 = 26,
      DateParam27 = 27,
      DateParam28 = 28,
      DateParam29 = 29,
      DateParam30 = 30,
      DateParam31 = 31,
      BoolParam32 = 32,
      BoolParam33 = 33,
      BoolParam34 = 34,
      BoolParam35 = 35,
      BoolParam36 = 36
    }
    #endregion
    #region Fields
    /// <summary>
    /// Calculation switches taken from the constructor; they are only handed on to each new Stamp.
    /// </summary>
    private bool                          mb_CalcNPerc;
    private bool                          mb_CalcAuto;
    private bool                          mb_CalcNH;
    /// <summary>
    /// Temporary database, null when built by the second constructor. Null sends every Execute down
    /// the in-memory sorting path and makes the maintenance methods return success without doing
    /// anything.
    /// </summary>
    private DatabaseManager               m_TmpDB;
    /// <summary>
    /// Currency decimal count and factor, only passed on to Stamp.
    /// </summary>
    private int                           mi_Decimals;
    private decimal                       md_Factor;
    /// <summary>
    /// Path of the temporary database file that is created, opened and checked by Exists; empty for
    /// the second constructor.
    /// </summary>
    private string                        ms_DestDBPath;
    /// <summary>
    /// File whose schema OpenDB loads before opening the temporary database.
    /// </summary>
    private string                        ms_SourceDBPath;
    /// <summary>
    /// Message of the most recent failure. Most public methods reset it on entry, but CloseDB and
    /// FinalizeDB leave it untouched.
    /// </summary>
    private string                        errorText;
    /// <summary>
    /// Country database holding UDMaster (and UDMast2 for grade sorts). Execute positions it with
    /// DAFindKey before reading each entry's values.
    /// </summary>
    private DatabaseManager               m_DBCountry;
    /// <summary>
    /// Direct-access handle on the temporary Main table; -1 means none. PrepareDB sets it, and
    /// FinalizeDB and CloseDB reset it. NewRecord, AddKey, AddParameter and SaveRecord refuse to
    /// run while it is -1.
    /// </summary>
    private int                           mi_SortIndex;
    /// <summary>
    /// In-memory records. After the load loop, position i holds cache entry i until SortOutput
    /// reorders them.
    /// </summary>
    private List<MemSorter>               mm_Recs;
    /// <summary>
    /// Field class of each sort key, indexed in step with mb_AscList and with the slots of the
    /// MemSorter value arrays.
    /// </summary>
    private List<Constants.FieldClass>    mc_SortFields;
    private List<bool>                    mb_AscList;
    /// <summary>
    /// Codes passed to CreateDatabase, LoadSchema and OpenDatabase for the temporary database.
    /// </summary>
    private string                        ms_PNBK;
    private string                        ms_PNCK;
    private FenmenixLib                      m_FenmenixLib;
    /// <summary>
    /// Source of the query prefix; set only by the first constructor and read only when m_TmpDB is
    /// not null.
    /// </summary>
    private SQLData                       SqlBuilder;
    /// <summary>
    /// Recreated by every Execute. The grade sorts load each entry's values and grade rows into it
    /// before GetGradeValue reads them.
    /// </summary>
    private Stamp                         m_Stamp;
    /// <summary>
    /// Grade sort inputs stored by the grade Execute overloads, so GetGradeValue and
    /// GetValueForGradeName can read them without parameters.
    /// </summary>
    private List<Structures.MasterGrade>  mm_MasterGrades;
    /// <summary>
    /// Its Format decides which value GetGradeValue computes, and its Grades list filters which
    /// grade rows count.
    /// </summary>
    private Reporter.GradeGroup           mg_GradeGroup;
    /// <summary>
    /// Passed to GetGradeNetReport for the net value formats.
    /// </summary>
    private bool                          mb_VFOnly;
    #endregion
    #region Ctors/Dtor
    // Use for combined and grade sorting when no database available
    public Sorter(ref DatabaseManager dbCountry, ref AppSettings app, ref FenmenixLib slib, ref SQLData sqlData, int curDecimals, 
                  decimal curFactor, bool calcNH, bool calcAuto, bool calcNPerc) {
      // Builds the temporary-database variant. m_TmpDB is created here but not opened, so the
      // first Execute creates the file if needed and opens it.
      mb_CalcNPerc        = calcNPerc;
      mb_CalcAuto         = calcAuto;
      mb_CalcNH           = calcNH;
      mi_Decimals         = curDecimals;  
      md_Factor           = curFactor;
      SqlBuilder          = sqlData;
      // Both files live in the application directory. The first supplies the schema; the second is
      // created once and then emptied and reused on each sort.
      ms_SourceDBPath     = Path.Combine(app.DirApplication, @"SyvoTo.mdb");
      ms_DestDBPath       = Path.Combine(app.DirApplication, @"SyvoToEx.mdb");
      m_FenmenixLib          = slib;
      mb_AscList          = new List<bool>();
      mc_SortFields       = new List<Constants.FieldClass>();
      mm_Recs             = new List<MemSorter>();
      m_DBCountry         = dbCountry;
      // No direct-access handle exists yet; PrepareDB requires -1 before it creates one.
      mi_SortIndex        = -1;
      errorText           = String.Empty;
      // A fresh, closed manager; the paths above are used when it is first created or opened.
      m_TmpDB             = new DatabaseManager();
      ms_PNBK             = app.PnbkCode;
      ms_PNCK             = app.PnckCode;
    } 
    // Use for combined and individual report sorting and limiting
    public Sorter(ref DatabaseManager dbCountry, ref FenmenixLib slib, int curDecimals, decimal curFactor, 
                  bool calcNH, bool calcAuto, bool calcNPerc) {
      // Builds the in-memory variant. With m_TmpDB null, every Execute collects values in mm_Recs
      // and sorts them with SortOutput. SqlBuilder and the two codes stay unset because only the
      // temporary-database path reads them.
      mb_CalcNPerc        = calcNPerc;
      mb_CalcAuto         = calcAuto;
      mb_CalcNH           = calcNH;
      mi_Decimals         = curDecimals;  
      mi_Decimals         = curDecimals;  
      md_Factor           = curFactor;
      m_FenmenixLib          = slib;
      mb_AscList          = new List<bool>();
      mc_SortFields       = new List<Constants.FieldClass>();
      mm_Recs             = new List<MemSorter>();
      m_DBCountry         = dbCountry;
      mi_SortIndex        = -1;
      ms_SourceDBPath     = String.Empty;
      errorText           = String.Empty;
      ms_DestDBPath       = String.Empty;
      // Null turns every maintenance method into a no-op that returns success.
      m_TmpDB             = null;
    } 
    #endregion
    #region Properties
    /// <summary>
    /// Text of the last failure, prefixed by the failing step, such as "Sort error: " or "Error
    /// opening or creating database: ".
    /// </summary>
    public string ErrorMessage { get { return errorText; } }
    /// <summary>
    /// Reports whether the temporary database file is present. With the in-memory variant the path
    /// is empty, and File.Exists returns false for an empty path.
    /// </summary>
    public bool Exists {
      get {
        return File.Exists(ms_DestDBPath);
      }
    }
    #endregion
    #region Temporary DB Maintenance
    /// <summary>
    /// Creates the temporary database file, opens it and adds the Main table. It requires the
    /// database to be closed and the file absent, and Execute only calls it when the file is
    /// missing. Any failure closes the database and returns false with the reason in ErrorMessage.
    /// </summary>
    public bool CreateDB() {
      errorText = String.Empty;
      try {
        if ( m_TmpDB == null ) return true;
        if ( m_TmpDB.Opened ) throw new Exception("Database is currently open. Close before calling this method");
        if ( File.Exists(ms_DestDBPath) ) throw new Exception("Database currently exists, please delete before file before calling this method");
        if ( ! m_TmpDB.CreateDatabase(ms_DestDBPath, ms_PNBK, ms_PNCK, true) ) throw new Exception(m_TmpDB.ErrorMessage);
        // OpenDB loads the schema from the source file and opens the new file; Main is created
        // only after that. If OpenDB fails, its own message stays in ErrorMessage.
        if ( ! OpenDB() ) return false;
        if ( ! m_TmpDB.CreateTable("Main", false) ) throw new Exception(m_TmpDB.ErrorMessage);
        return true;
      } catch (Exception e) {
        // Closing here keeps a half-created database from staying open; CloseDB swallows its own
        // errors, so this cannot hide the original message.
        CloseDB();
        errorText = "Error creating database: " + e.Message;
        return false;
      }
    }
    /// <summary>
    /// Deletes the temporary file through Common.SafeDelete. The database must be closed first, and
    /// a file that does not exist counts as success.
    /// </summary>
    public bool DeleteDB() {
      errorText = String.Empty;
      try {
        if ( m_TmpDB == null ) return true;
        if ( m_TmpDB.Opened ) throw new Exception("Database is currently open. Close before calling this method");
        if ( File.Exists(ms_DestDBPath) ) {
          // A false result from SafeDelete is turned into an exception so its message reaches
          // ErrorMessage.
          if ( ! Common.SafeDelete(ms_DestDBPath) ) throw new Exception("Database could not be deleted");
        }
        return true;
      } catch ( Exception e ) {
        errorText = "Error deleting database: " + e.Message;
        return false;
      }
    }
    /// <summary>
    /// Releases the sort handle before closing, so no handle outlives the open database, and resets
    /// mi_SortIndex so a later PrepareDB can run. All exceptions are swallowed, which lets
    /// CreateDB's catch block and Execute's cleanup call it unconditionally.
    /// </summary>
    public void CloseDB() {
      try {
        if ( m_TmpDB == null ) return;
        if ( m_TmpDB.Opened ) {
          if ( mi_SortIndex >= 0 ) m_TmpDB.DeleteDirectAccess(mi_SortIndex);
          mi_SortIndex = -1;
          m_TmpDB.CloseDatabase();
        }
      } catch { /* do nothing */ }
    }
    /// <summary>
    /// Loads the schema from the source file, then opens the temporary file. Calling it while
    /// already open is reported as a failure, which is why Execute checks Opened first.
    /// </summary>
    public bool OpenDB() {
      errorText = String.Empty;
      try {
        if ( m_TmpDB == null ) return true;
        if ( m_TmpDB.Opened ) throw new Exception("Database is currently open. Close before calling this method");
        if ( ! m_TmpDB.LoadSchema(ms_SourceDBPath, ms_PNBK, ms_PNCK) ) throw new Exception(m_TmpDB.ErrorMessage);
        if ( ! m_TmpDB.OpenDatabase(ms_DestDBPath, ms_PNBK, ms_PNCK) ) throw new Exception(m_TmpDB.ErrorMessage);
        return true;
      } catch ( Exception e ) {
        errorText = "Error opening or creating database: " + e.Message;
        return false;
      }
    }
    /// <summary>
    /// Removes all rows from Main so rows from an earlier sort do not appear in the next query
    /// result; requires an open database.
    /// </summary>
    public bool EmptyDB() {
      errorText = String.Empty;
      try {
        if ( m_TmpDB == null ) return true;
        if ( ! m_TmpDB.Opened ) throw new Exception("Database is currently closed. Open before calling this method");
        if ( ! m_TmpDB.EmptyTable("Main") ) throw new Exception(m_TmpDB.ErrorMessage);
        return true;
      } catch ( Exception e ) {
        errorText = "Error emptying database: " + e.Message;
        return false;
      }
    }
    /// <summary>
    /// Creates the direct-access handle on Main used for inserts, with the index named by an entry
    /// of the embedded string table. A handle left at 0 or above from an earlier call is reported
    /// as a failure, so FinalizeDB or CloseDB must run between sorts.
    /// </summary>
    public bool PrepareDB() {
      errorText = String.Empty;
      try {
        if ( m_TmpDB == null ) return true;
        if ( ! m_TmpDB.Opened ) throw new Exception("Database is currently closed. Open before calling this method");
        if ( mi_SortIndex >= 0 ) throw new Exception("It appears database direct access was not removed previously");
        // The handle number is kept so FinalizeDB and CloseDB can delete it. A negative value
        // means the manager refused, and its message is reported.
        mi_SortIndex = m_TmpDB.CreateDirectAccess("Main", Embedded.StringTable.GetString(26325), true);
        if ( mi_SortIndex < 0 ) throw new Exception(m_TmpDB.ErrorMessage);
        return true;
      } catch (Exception e) {
        errorText = "Error preparing database for localized use: " + e.Message;
        return false;
      }
    }
    /// <summary>
    /// Switches the temporary database back to Direct mode before deleting the handle, then marks
    /// the handle as gone. Execute calls it after the load loop and again during cleanup; the
    /// second call finds -1 and only resets the field. Does nothing when there is no database or it
    /// is closed.
    /// </summary>
    public void FinalizeDB() {
      if ( m_TmpDB == null ) return;
      if ( ! m_TmpDB.Opened ) return;
      if ( mi_SortIndex >= 0 ) {
        m_TmpDB.Mode = DatabaseManager.DataAccess.Direct;
        m_TmpDB.DeleteDirectAccess(mi_SortIndex);
      }
      mi_SortIndex = -1;
    }
    /// <summary>
    /// Starts a new row on the prepared handle. Unlike the maintenance methods, it throws instead
    /// of returning false, so failures surface through Execute's catch block. With m_TmpDB null,
    /// mi_SortIndex stays -1, so the first check throws before m_TmpDB is touched.
    /// </summary>
    public void NewRecord() {
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is not open, please open first");

      m_TmpDB.DANewRecord();
    }
    /// <summary>
    /// Inserts the row whose values were set since NewRecord. Execute calls it once per cache
    /// entry, so Main ends with one row per entry.
    /// </summary>
    public void SaveRecord() {
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is not open, please open first");

      m_TmpDB.DAInsert();
    }
    /// <summary>
    /// Writes the seven key values to ordinals 0–6: 0 Minkus, 1 SeqNum, 2 DataRows, 3 Custom, 4
    /// Inventoried, 5 Duplicate, 6 PriceLock. Execute reads them back after the query from the same
    /// ordinals, so changing an ordinal here needs the same change there.
    /// </summary>
    public void AddKey(RepCache.CacheEntry entry) {
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is not open, please open first");

      m_TmpDB.AddValue(0,entry.Minkus);
      m_TmpDB.AddValue(1,entry.SeqNum);
      m_TmpDB.AddValue(3,entry.Custom);
      m_TmpDB.AddValue(5,entry.Duplicate);
      m_TmpDB.AddValue(4,entry.Inventoried);
      m_TmpDB.AddValue(6,entry.PriceLock);
      m_TmpDB.AddValue(2,entry.DataRows);
    }
    /// <summary>
    /// Stores a text sort value in column 7 + level. Level 0 goes to column 7 and level 4 to column
    /// 11, the last text slot; level 5 would reach 12, the first double column.
    /// </summary>
    public void AddParameter(int level, string value) {
      int index = 7 + level;
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is currently closed. Open before calling this method");

      m_TmpDB.AddValue(index,value);
    }
    /// <summary>
    /// Double sort values occupy columns 12–16, so level 0 writes column 12.
    /// </summary>
    public void AddParameter(int level, double value) {
      int index = 12 + level;
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is currently closed. Open before calling this method");

      m_TmpDB.AddValue(index,value);
    }
    /// <summary>
    /// Decimal sort values occupy columns 22–26. The grade sorts write their money values here at
    /// level 0, which is column 22.
    /// </summary>
    public void AddParameter(int level, decimal value) {
      int index = 22 + level;
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is currently closed. Open before calling this method");

      m_TmpDB.AddValue(index,value,true);    
    }
    /// <summary>
    /// A NoDate value is skipped before the readiness checks. The column stays unset for that row,
    /// and such a call does not throw even when the database is not prepared. Other dates go to
    /// columns 27–31.
    /// </summary>
    public void AddParameter(int level, DateTime value) {
      if ( value == Common.NoDate() ) return;

      int index = 27 + level;
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is currently closed. Open before calling this method");

      m_TmpDB.AddValue(index,value);
    }
    /// <summary>
    /// Boolean sort values occupy columns 32–36.
    /// </summary>
    public void AddParameter(int level, bool value) {
      int index = 32 + level;
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is currently closed. Open before calling this method");

      m_TmpDB.AddValue(index,value);
    }
    /// <summary>
    /// The byte, short and int overloads widen to long, so every integer width shares columns
    /// 17–21; for example, a short at level 1 lands in column 18.
    /// </summary>
    public void AddParameter(int level, byte value) { AddParameter(level, (long) value); }
    public void AddParameter(int level, short value) { AddParameter(level, (long) value); }
    public void AddParameter(int level, int value) { AddParameter(level, (long) value); }
    /// <summary>
    /// Long sort values. The grade quantity sorts write here at level 0, which is column 17.
    /// </summary>
    public void AddParameter(int level, long value) {
      int index = 17 + level;
      if ( mi_SortIndex < 0 ) throw new Exception("Databse not prepared for action, please call 'PrepareDB'");
      if ( ! m_TmpDB.Opened ) throw new Exception("Database is currently closed. Open before calling this method");

      m_TmpDB.AddValue(index,value);
    }
    #endregion
    #region Public Methods
    /// <summary>
    /// Sorts a RepCache by the UDMaster fields named in list. It prepares the temporary database
    /// when present and opens a UDMaster lookup, then resolves each key to a master field. For each
    /// cache entry it finds the UDMaster row and stores the key values in a temp row or in mm_Recs.
    /// Finally it sorts and rewrites the cache from slot 0. Returns false with ErrorMessage set on
    /// any failure, after cleanup.
    /// </summary>
    public bool Execute(SortList list, List<Structures.MasterField> masterFields,  RepCache cache) {
        errorText = String.Empty;
        // The key lists are rebuilt for this call; entries left from a previous sort would shift
        // every key position.
        mc_SortFields.Clear();
        mb_AscList.Clear();
        int     id_DT = -1;
        m_Stamp = new Stamp(ref m_DBCountry, ref m_FenmenixLib, mi_Decimals, md_Factor, 
                            mb_CalcNH, mb_CalcAuto, mb_CalcNPerc);
        bool    bp_Ret = true;
        // Per-key column ordinal and column data type in UDMaster, both indexed by key position x.
        int[]   ip_Ord = new int[list.Names.Count];
        DatabaseManager.DataType[] dba_Datatype = new DatabaseManager.DataType[list.Names.Count];
        int     im_SelectQry = -1;
        //
        StringBuilder   isb_SQL = new StringBuilder();

        try {
            if ( m_TmpDB != null) {
              // The query text starts with the "NoGlobal" SQL plus "; MAXDOP 1", and the key loop
              // appends one fragment per key to it.
              isb_SQL.Append(SqlBuilder.GetSQL("NoGlobal"));
              isb_SQL.Append("; MAXDOP 1");
              // Each helper stores its own message in errorText. It is rethrown here and ends up
              // after the "Sort error: " prefix.
              if ( ! File.Exists(ms_DestDBPath) ) if ( ! CreateDB() ) throw new Exception(errorText);
              if ( ! m_TmpDB.Opened ) if ( ! OpenDB() ) throw new Exception(errorText);
              if ( ! EmptyDB() ) throw new Exception(errorText);
              if ( ! PrepareDB() ) throw new Exception(errorText);
            }
            // Direct-access handle on UDMaster keyed by MinkusNumber, needed by DAFindKey below.
            // It is released after the try block whenever it was created, on success or failure.
            id_DT = m_DBCountry.CreateDirectAccess("UDMaster", "MinkusNumber");
            if ( id_DT < 0 ) throw new Exception(m_DBCountry.ErrorMessage);
            //
            List<Structures.MasterField>	mf_Temp = new List<Structures.MasterField>(); // Create temp masterfield list
            //
            // Clear mem records for sorting
            if ( m_TmpDB == null ) mm_Recs.Clear();
            //
            // Validate fields for sorting & get reference for use
            for ( int x = 0; x < list.Names.Count; x ++ ) {
              // One-based key number used in the column names: key position 0 refers to O1,
              // position 2 to O3.
              int y = x + 1;
              for ( int z = 0; z < masterFields.Count; z ++ ) {
                Structures.MasterField	mf_Field = masterFields[z];
                if ( list.Names[x].Equals(mf_Field.Name) && list.Sources[x] == mf_Field.Source ) {
                  // Store add't info for sorting later
                  mc_SortFields.Add(mf_Field.Class); // Type of field
                  mb_AscList.Add(list.Asc[x]); // Ascending or Descending
                  //
                  // Validate
                  if ( ! mf_Field.IsSortable ) throw new Exception("Attempting to sort by non-sortable field -- "+list.Names[x]+" is not sortable");
                  if ( mf_Field.Source != Constants.TableSource.UDMaster ) throw new Exception("This sort only supports fields from the 'UDMaster' data set");
                  //
                  // Index lookup settings
                  mf_Temp.Add(new Structures.MasterField());
                  Structures.MasterField mf_CurField = mf_Temp[x];
                  // Ordinal of the field in the UDMaster record, used by the getters below to read
                  // from the row found by DAFindKey.
                  ip_Ord[x] = Common.MFIToOrdinal(Stamp.DTACommands.UDMaster, mf_Field.MFI);
                  // The column's storage type decides which getter reads the value, and so which
                  // MemSorter array or AddParameter overload receives it.
                  dba_Datatype[x] = m_DBCountry.DBGetFieldType("UDMaster", mf_Field.Name);
                  // Do copy
                  Structures.Copy(ref mf_Field, ref mf_CurField);
                  // Keys are separated by commas, and a descending key gets " DESC" after its
                  // fragment.
                  if ( x > 0 ) isb_SQL.Append(",");
                       if ( mf_Field.Class == Constants.FieldClass.Bool )     isb_SQL.Append(" UDMaster.*"+y.ToString());
                  else if ( mf_Field.Class == Constants.FieldClass.Date )     isb_SQL.Append(" MAX(ISNULL(UDMaster.O"+y.ToString());
                  else if ( mf_Field.Class == Constants.FieldClass.Decimal )  isb_SQL.Append(" MAX(ISNULL(UDMaster.O"+y.ToString());
                  else if ( mf_Field.Class == Constants.FieldClass.Double )   isb_SQL.Append(" MAX(ISNULL(UDMaster.O"+y.ToString());
                  else if ( mf_Field.Class == Constants.FieldClass.Int )      isb_SQL.Append(" MAX(ISNULL(UDMaster.O"+y.ToString());
                  else if (mf_Field.Class == Constants.FieldClass.String)     isb_SQL.Append(" ISNULL(UDMaster.O"+y.ToString());
                  if ( ! mb_AscList[x] ) isb_SQL.Append(" DESC");
                  // Update info
                  mf_Temp[x] = mf_CurField;
                }
              }
            }
            //
            // Cache parameters for reuse
            object[]      iap_Keys = new object[2];
            // One entry instance is reused for every read and every write-back.
            RepCache.CacheEntry entry = new RepCache.CacheEntry();
            // Read in cache file and sort
            for ( int i = 0; i < cache.Entries; i ++ ) {
              if ( ! cache.ReadCache(i,ref entry) ) throw new Exception(cache.ErrorMessage);
              // Setup search parameters for records
              iap_Keys[0] = entry.Minkus;
              iap_Keys[1] = entry.SeqNum;
              // Positions the country database on the UDMaster row for this entry's Minkus and
              // SeqNum. The getters below read from that row, and a missing row stops the sort
              // with the refresh message.
              if ( ! m_DBCountry.DAFindKey(iap_Keys) ) throw new Exception("Unable to find record please refresh before saving");
              //
              // Add to in-memory database
              if ( m_TmpDB == null ) {
                // MemSorter is a struct, so the element is added, copied out, filled and written
                // back into position i; edits to the copy alone would not change the list.
                mm_Recs.Add(new MemSorter());
                MemSorter m_Mem = mm_Recs[i];
                //
                // Make cached parameters for sorting
                m_Mem.Minkus = entry.Minkus;
                m_Mem.SeqNum = entry.SeqNum;
                m_Mem.DataRows = entry.DataRows;
                m_Mem.Custom = entry.Custom;
                m_Mem.Duplicate = entry.Duplicate;
                m_Mem.Inventoried = entry.Inventoried;
                m_Mem.PriceLock = entry.PriceLock;
                // Every array gets one slot per key, and a key at position x uses slot x in
                // whichever array fits its type.
                m_Mem.StrValue = new string[list.Names.Count];
                m_Mem.BooValue = new bool[list.Names.Count];
                m_Mem.CurValue = new decimal[list.Names.Count];
                m_Mem.DatValue = new DateTime[list.Names.Count];
                m_Mem.DblValue = new double[list.Names.Count];
                m_Mem.LngValue = new long[list.Names.Count];
                // Maps each storage type to one array: Bool to BooValue; Calc, Char, FString,
                // Hlink, Ilink and String to StrValue; DateTime to DatValue; Double to DblValue;
                // Int8 through Int64 to LngValue; Money to CurValue. A type not listed leaves the
                // slot at its default.
                for (int j = 0; j < mf_Temp.Count; j ++) {
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Bool )     m_Mem.BooValue[j] = m_DBCountry.GetBool(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Calc )     m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Char )     m_Mem.StrValue[j] = m_DBCountry.GetCharStr(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.DateTime ) m_Mem.DatValue[j] = m_DBCountry.GetDateTime(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Double )   m_Mem.DblValue[j] = m_DBCountry.GetDouble(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.FString )  m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Hlink )    m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Ilink )    m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int16 )    m_Mem.LngValue[j] = m_DBCountry.GetShort(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int32 )    m_Mem.LngValue[j] = m_DBCountry.GetInt(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int64 )    m_Mem.LngValue[j] = m_DBCountry.GetLong(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int8 )     m_Mem.LngValue[j] = m_DBCountry.GetByte(ip_Ord[j]);          
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Money )    m_Mem.CurValue[j] = m_DBCountry.GetMoney(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.String )   m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                }
                // Stores the filled copy back so the list holds the values.
                mm_Recs[i] = m_Mem;
              } else {
                // Create new record for db; will be used for select later
                NewRecord();
                AddKey(entry);
                for ( int j = 0; j < mf_Temp.Count; j ++ ) {
                  // The getter's return type picks the AddParameter overload and so the column
                  // block, following the same type mapping as the in-memory branch. Dates equal to
                  // NoDate are left unset.
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Bool )     AddParameter(j,m_DBCountry.GetBool(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Calc )     AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Char )     AddParameter(j,m_DBCountry.GetCharStr(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.DateTime ) AddParameter(j,m_DBCountry.GetDateTime(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Double )   AddParameter(j,m_DBCountry.GetDouble(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.FString )  AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Hlink )    AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Ilink )    AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int16 )    AddParameter(j,m_DBCountry.GetShort(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int32 )    AddParameter(j,m_DBCountry.GetInt(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int64 )    AddParameter(j,m_DBCountry.GetLong(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int8 )     AddParameter(j,m_DBCountry.GetByte(ip_Ord[j]));          
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Money )    AddParameter(j,m_DBCountry.GetMoney(ip_Ord[j]));          
                  if ( dba_Datatype[j] == DatabaseManager.DataType.String )   AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                }
                SaveRecord();
              }
            }
            // Releases the insert handle before reading back; on the in-memory path this does
            // nothing.
            FinalizeDB();
            if ( m_TmpDB == null ) {
              // Sort the recs
              SortOutput();
              // Update cache file
              for ( int i = 0; i < mm_Recs.Count; i ++ ) {
                MemSorter m_Mem = mm_Recs[i];
                entry.Custom = m_Mem.Custom;
                entry.DataRows = m_Mem.DataRows;
                entry.Duplicate = m_Mem.Duplicate;
                entry.Inventoried = m_Mem.Inventoried;
                entry.Minkus = m_Mem.Minkus;
                entry.PriceLock = m_Mem.PriceLock;
                entry.SeqNum = m_Mem.SeqNum;
                if ( ! cache.WriteCache(i,entry) ) throw new Exception(cache.ErrorMessage);
              }
            } else {
              // Disable Direct mode
              m_TmpDB.Mode = DatabaseManager.DataAccess.Query;
              im_SelectQry = m_TmpDB.CreateCommand();
              if ( im_SelectQry < 0 ) throw new Exception(m_TmpDB.ErrorMessage);
              m_TmpDB.ClearParameters("Main");
              // The row order of this result becomes the new cache order.
              if ( ! m_TmpDB.ExecQuery(isb_SQL.ToString()) ) throw new Exception(m_TmpDB.ErrorMessage);
              // 
              int j = 0;
              while ( m_TmpDB.NextRow() ) {
                entry.Minkus = m_TmpDB.GetString(0);
                entry.SeqNum = m_TmpDB.GetInt(1);
                entry.DataRows = m_TmpDB.GetShort(2);
                entry.Custom = m_TmpDB.GetBool(3);
                entry.Inventoried = m_TmpDB.GetBool(4);
                entry.Duplicate = m_TmpDB.GetBool(5);
                entry.PriceLock = m_TmpDB.GetBool(6);
                if ( ! cache.WriteCache(j++,entry) ) throw new Exception(cache.ErrorMessage);
              }
            }
        } catch (Exception e) {
            errorText = "Sort error: " + e.Message;
            bp_Ret = false;
        }
        // Cleanup runs after success and failure alike. It releases the UDMaster handle and the
        // query command, drops the in-memory records, releases the insert handle and closes the
        // temporary database so the next Execute reopens it.
        if ( id_DT >= 0 ) m_DBCountry.DeleteDirectAccess(id_DT);
        if ( im_SelectQry >= 0 ) m_TmpDB.DeleteCommand(im_SelectQry);
        // Cleanup
        mm_Recs.Clear();
        FinalizeDB();
        CloseDB();
        //
        return bp_Ret;
    }
    /// <summary>
    /// Same field sort for a ListCache, which stores only Minkus and SeqNum per slot. The other key
    /// fields are filled with defaults, so the temporary table and mm_Recs see DataRows 1 and all
    /// flags false. Only Minkus and SeqNum are written back.
    /// </summary>
    public bool Execute(SortList list, List<Structures.MasterField> masterFields,  ListCache cache) {
        errorText = String.Empty;
        mc_SortFields.Clear();
        mb_AscList.Clear();
        int     id_DT = -1;
        m_Stamp = new Stamp(ref m_DBCountry, ref m_FenmenixLib, mi_Decimals, md_Factor, 
                            mb_CalcNH, mb_CalcAuto, mb_CalcNPerc);
        bool    bp_Ret = true;
        int[]   ip_Ord = new int[list.Names.Count];
        DatabaseManager.DataType[] dba_Datatype = new DatabaseManager.DataType[list.Names.Count];
        int     im_SelectQry = -1;
        StringBuilder   isb_SQL = new StringBuilder();

        try {
            if ( m_TmpDB != null) {   
              isb_SQL.Append(SqlBuilder.GetSQL("NoGlobal"));
              isb_SQL.Append("; MAXDOP 1");
              if ( ! File.Exists(ms_DestDBPath) ) if ( ! CreateDB() ) throw new Exception(errorText);
              if ( ! m_TmpDB.Opened ) if ( ! OpenDB() ) throw new Exception(errorText);
              if ( ! EmptyDB() ) throw new Exception(errorText);
              if ( ! PrepareDB() ) throw new Exception(errorText);
            }
            id_DT = m_DBCountry.CreateDirectAccess("UDMaster", "MinkusNumber");
            if ( id_DT < 0 ) throw new Exception(m_DBCountry.ErrorMessage);
            //
            List<Structures.MasterField>	mf_Temp = new List<Structures.MasterField>(); // Create temp masterfield list
            //
            // Clear mem records for sorting
            if ( m_TmpDB == null ) mm_Recs.Clear();
            //
            // Validate fields for sorting & get reference for use
            for ( int x = 0; x < list.Names.Count; x ++ ) {
              int y = x + 1;
              for ( int z = 0; z < masterFields.Count; z ++ ) {
                Structures.MasterField	mf_Field = masterFields[z];
                if ( list.Names[x].Equals(mf_Field.Name) && list.Sources[x] == mf_Field.Source ) {
                  // Store add't info for sorting later
                  mc_SortFields.Add(mf_Field.Class); // Type of field
                  mb_AscList.Add(list.Asc[x]); // Ascending or Descending
                  //
                  // Validate
                  if ( ! mf_Field.IsSortable ) throw new Exception("Attempting to sort by non-sortable field -- "+list.Names[x]+" is not sortable");
                  if ( mf_Field.Source != Constants.TableSource.UDMaster ) throw new Exception("This sort only supports fields from the 'UDMaster' data set");
                  //
                  // Index lookup settings
                  mf_Temp.Add(new Structures.MasterField());
                  Structures.MasterField mf_CurField = mf_Temp[x];
                  ip_Ord[x] = Common.MFIToOrdinal(Stamp.DTACommands.UDMaster, mf_Field.MFI);
                  dba_Datatype[x] = m_DBCountry.DBGetFieldType("UDMaster", mf_Field.Name);
                  // Do copy
                  Structures.Copy(ref mf_Field, ref mf_CurField);
                  if ( x > 0 ) isb_SQL.Append(",");
                       if ( mf_Field.Class == Constants.FieldClass.Bool )     isb_SQL.Append(" UDMaster.*"+y.ToString());
                  else if ( mf_Field.Class == Constants.FieldClass.Date )     isb_SQL.Append(" MAX(ISNULL(UDMaster.O"+y.ToString());
                  else if ( mf_Field.Class == Constants.FieldClass.Decimal )  isb_SQL.Append(" MAX(ISNULL(UDMaster.O"+y.ToString());
                  else if ( mf_Field.Class == Constants.FieldClass.Double )   isb_SQL.Append(" MAX(ISNULL(UDMaster.O"+y.ToString());
                  else if ( mf_Field.Class == Constants.FieldClass.Int )      isb_SQL.Append(" MAX(ISNULL(UDMaster.O"+y.ToString());
                  else if (mf_Field.Class == Constants.FieldClass.String)     isb_SQL.Append(" ISNULL(UDMaster.O"+y.ToString());
                  if ( ! mb_AscList[x] ) isb_SQL.Append(" DESC");
                  // Update info
                  mf_Temp[x] = mf_CurField;
                }
              }
            }
            //
            // Cache parameters for reuse
            object[]      iap_Keys = new object[2];
            string sMinkus;
            int iSeqNum;
            RepCache.CacheEntry entry = new RepCache.CacheEntry();
            // Read in cache file and sort
            for ( int i = 0; i < cache.Entries; i ++ ) {
              // Reads only the two key values of slot i into the locals used for the lookup.
              if ( ! cache.ReadCache(i,out sMinkus,out iSeqNum) ) throw new Exception(cache.ErrorMessage);
              // Setup search parameters for records
              iap_Keys[0] = sMinkus;
              iap_Keys[1] = iSeqNum;
              // Default entry
              entry.Custom = false;
              // Set on every iteration, so each row carries DataRows 1 and false flags no matter
              // what the previous entry held.
              entry.DataRows = 1;
              entry.Duplicate = false;
              entry.Inventoried = false;
              entry.Minkus = sMinkus;
              entry.PriceLock = false;
              entry.SeqNum = iSeqNum;
              //
              if ( ! m_DBCountry.DAFindKey(iap_Keys) ) throw new Exception("Unable to find record please refresh before saving");
              //
              // Add to in-memory database
              if ( m_TmpDB == null ) {
                mm_Recs.Add(new MemSorter());
                MemSorter m_Mem = mm_Recs[i];
                //
                // Make cached parameters for sorting
                m_Mem.Minkus = entry.Minkus;
                m_Mem.SeqNum = entry.SeqNum;
                m_Mem.DataRows = entry.DataRows;
                m_Mem.Custom = entry.Custom;
                m_Mem.Duplicate = entry.Duplicate;
                m_Mem.Inventoried = entry.Inventoried;
                m_Mem.PriceLock = entry.PriceLock;
                m_Mem.StrValue = new string[list.Names.Count];
                m_Mem.BooValue = new bool[list.Names.Count];
                m_Mem.CurValue = new decimal[list.Names.Count];
                m_Mem.DatValue = new DateTime[list.Names.Count];
                m_Mem.DblValue = new double[list.Names.Count];
                m_Mem.LngValue = new long[list.Names.Count];
                for (int j = 0; j < mf_Temp.Count; j ++) {
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Bool )     m_Mem.BooValue[j] = m_DBCountry.GetBool(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Calc )     m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Char )     m_Mem.StrValue[j] = m_DBCountry.GetCharStr(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.DateTime ) m_Mem.DatValue[j] = m_DBCountry.GetDateTime(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Double )   m_Mem.DblValue[j] = m_DBCountry.GetDouble(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.FString )  m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Hlink )    m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Ilink )    m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int16 )    m_Mem.LngValue[j] = m_DBCountry.GetShort(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int32 )    m_Mem.LngValue[j] = m_DBCountry.GetInt(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int64 )    m_Mem.LngValue[j] = m_DBCountry.GetLong(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int8 )     m_Mem.LngValue[j] = m_DBCountry.GetByte(ip_Ord[j]);          
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Money )    m_Mem.CurValue[j] = m_DBCountry.GetMoney(ip_Ord[j]);
                  if ( dba_Datatype[j] == DatabaseManager.DataType.String )   m_Mem.StrValue[j] = m_DBCountry.GetString(ip_Ord[j]);
                }
                mm_Recs[i] = m_Mem;
              } else {
                // Create new record for db; will be used for select later
                NewRecord();
                AddKey(entry);
                for ( int j = 0; j < mf_Temp.Count; j ++ ) {
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Bool )     AddParameter(j,m_DBCountry.GetBool(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Calc )     AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Char )     AddParameter(j,m_DBCountry.GetCharStr(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.DateTime ) AddParameter(j,m_DBCountry.GetDateTime(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Double )   AddParameter(j,m_DBCountry.GetDouble(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.FString )  AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Hlink )    AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Ilink )    AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int16 )    AddParameter(j,m_DBCountry.GetShort(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int32 )    AddParameter(j,m_DBCountry.GetInt(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int64 )    AddParameter(j,m_DBCountry.GetLong(ip_Ord[j]));
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Int8 )     AddParameter(j,m_DBCountry.GetByte(ip_Ord[j]));          
                  if ( dba_Datatype[j] == DatabaseManager.DataType.Money )    AddParameter(j,m_DBCountry.GetMoney(ip_Ord[j]));          
                  if ( dba_Datatype[j] == DatabaseManager.DataType.String )   AddParameter(j,m_DBCountry.GetString(ip_Ord[j]));
                }
                SaveRecord();
              }
            }
            FinalizeDB();
            if ( m_TmpDB == null ) {
              // Sort the recs
              SortOutput();
              // Update cache file
              for ( int i = 0; i < mm_Recs.Count; i ++ ) {
                MemSorter m_Mem = mm_Recs[i];
                entry.Custom = m_Mem.Custom;
                entry.DataRows = m_Mem.DataRows;
                entry.Duplicate = m_Mem.Duplicate;
                entry.Inventoried = m_Mem.Inventoried;
                entry.Minkus = m_Mem.Minkus;
                entry.PriceLock = m_Mem.PriceLock;
                entry.SeqNum = m_Mem.SeqNum;
                // Only the key pair is written back, in sorted order from slot 0.
                if ( ! cache.WriteCache(i,entry.Minkus,entry.SeqNum) ) throw new Exception(cache.ErrorMessage);
              }
            } else {
              // Disable Direct mode
              m_TmpDB.Mode = DatabaseManager.DataAccess.Query;
              im_SelectQry = m_TmpDB.CreateCommand();
              if ( im_SelectQry < 0 ) throw new Exception(m_TmpDB.ErrorMessage);
              m_TmpDB.ClearParameters("Main");
              if ( ! m_TmpDB.ExecQuery(isb_SQL.ToString()) ) throw new Exception(m_TmpDB.ErrorMessage);
              // 
              int j = 0;
              while ( m_TmpDB.NextRow() ) {
                entry.Minkus = m_TmpDB.GetString(0);
                entry.SeqNum = m_TmpDB.GetInt(1);
                entry.DataRows = m_TmpDB.GetShort(2);
                entry.Custom = m_TmpDB.GetBool(3);
                entry.Inventoried = m_TmpDB.GetBool(4);
                entry.Duplicate = m_TmpDB.GetBool(5);
                entry.PriceLock = m_TmpDB.GetBool(6);
                // Rewrites slots in query order, like the RepCache overload, but writes only the
                // key pair.
                if ( ! cache.WriteCache(j++,entry.Minkus,entry.SeqNum) ) throw new Exception(cache.ErrorMessage);
              }
            }
        } catch (Exception e) {
            errorText = "Sort error: " + e.Message;
            bp_Ret = false;
        }
        if ( id_DT >= 0 ) m_DBCountry.DeleteDirectAccess(id_DT);
        if ( im_SelectQry >= 0 ) m_TmpDB.DeleteCommand(im_SelectQry);
        // Cleanup
        mm_Recs.Clear();
        FinalizeDB();
        CloseDB();
        //
        return bp_Ret;
    }
    /// <summary>
    /// Sorts a RepCache by one value derived from each entry's prices and grades according to
    /// gradeGroup.Format, rather than by named fields. It stores the group, master grades and
    /// vfOnly in fields for GetGradeValue. It then loads each entry's UDMaster values and UDMast2
    /// grade data into m_Stamp and keeps the single computed value as sort key 0.
    /// </summary>
    public bool Execute(ref Reporter.GradeGroup gradeGroup, ref List<Structures.MasterGrade> masterGrades, 
                        bool vfOnly, bool ascOrder, RepCache cache) {
        mc_SortFields.Clear();
        mb_AscList.Clear();
        mg_GradeGroup = gradeGroup;
        mm_MasterGrades = masterGrades;
        mb_VFOnly = vfOnly;
        errorText = String.Empty;
        int     id_DT = -1;
        m_Stamp = new Stamp(ref m_DBCountry, ref m_FenmenixLib, mi_Decimals, md_Factor, 
                            mb_CalcNH, mb_CalcAuto, mb_CalcNPerc);
        bool    bp_Ret = true;
        int im_SelectQry = -1;
        StringBuilder   isb_SQL = new StringBuilder();
        decimal      mcurGradeValue;
        long      milGradeValue;
        DateTime    mdtGradeValue;
        int     slDT = -1;

        try {
            if ( m_TmpDB != null) {
              isb_SQL.Append(SqlBuilder.GetSQL("NoGlobal"));
              isb_SQL.Append("; MAXDOP 1");
              if ( ! File.Exists(ms_DestDBPath) ) if ( ! CreateDB() ) throw new Exception(errorText);
              if ( ! m_TmpDB.Opened ) if ( ! OpenDB() ) throw new Exception(errorText);
              if ( ! EmptyDB() ) throw new Exception(errorText);
              if ( ! PrepareDB() ) throw new Exception(errorText);
            }
            id_DT = m_DBCountry.CreateDirectAccess("UDMaster", "MinkusNumber");
            if ( id_DT < 0 ) throw new Exception(m_DBCountry.ErrorMessage);
            // Second handle on the country database, this one on UDMast2; it is passed to
            // LoadGradeData for the grade rows and released after the try block.
            slDT = m_DBCountry.CreateDirectAccess("UDMast2", "MinkusNumber");
            if ( slDT < 0 ) throw new Exception(m_DBCountry.ErrorMessage);
            //
            List<Structures.MasterField>	mf_Temp = new List<Structures.MasterField>(); // Create temp masterfield list
            //
            // Clear mem records for sorting
            if ( m_TmpDB == null ) mm_Recs.Clear();
            //
            // Validate fields for sorting & get reference for use
               if ( mg_GradeGroup.Format == Reporter.GradeFormat.GradeQuantity
                 || mg_GradeGroup.Format == Reporter.GradeFormat.StampQuantity )  mc_SortFields.Add(Constants.FieldClass.Int);
               else if ( mg_GradeGroup.Format == Reporter.GradeFormat.PurchaseDate
                      || mg_GradeGroup.Format == Reporter.GradeFormat.SellDate ) mc_SortFields.Add(Constants.FieldClass.Date);
               else mc_SortFields.Add(Constants.FieldClass.Decimal);
               // Store add't info for sorting later
               // Ascending or Descending
               mb_AscList.Add(ascOrder); 
               //
               if ( mc_SortFields[0] == Constants.FieldClass.Date ) isb_SQL.Append(" ORDER BY PurchaseDate");
               // The key class was chosen from the format just above. GradeQuantity and
               // StampQuantity sort as Int, PurchaseDate and SellDate as Date, and every other
               // format as Decimal. So for combined formats such as GradeQuantityNetValue, the
               // summed value decides the order. Each class appends an ORDER BY on PurchaseDate,
               // Quantity or MarketValue.
               if ( mc_SortFields[0] == Constants.FieldClass.Int )  isb_SQL.Append(" ORDER BY Quantity");
               if ( mc_SortFields[0] == Constants.FieldClass.Decimal ) isb_SQL.Append(" ORDER BY MarketValue");
               // A descending sort appends DESC to that clause.
               if (! ascOrder) isb_SQL.Append(" DESC");
               //
            // Cache parameters for reuse
            object[]      iap_Keys = new object[2];
            RepCache.CacheEntry entry = new RepCache.CacheEntry();
            // Read in cache file and sort
            for ( int i = 0; i < cache.Entries; i ++ ) {
              if ( ! cache.ReadCache(i,ref entry) ) throw new Exception(cache.ErrorMessage);
              // Setup search parameters for records
              m_DBCountry.DTAIndex = id_DT;
              iap_Keys[0] = entry.Minkus;
              iap_Keys[1] = entry.SeqNum;
              if ( ! m_DBCountry.DAFindKey(iap_Keys) ) throw new Exception("Unable to find record please refresh before saving");
              //
              // Get values required for sorting
              m_Stamp.MintValue = m_DBCountry.GetMoney(12);
              m_Stamp.UsedValue = m_DBCountry.GetMoney(13);
              m_Stamp.FDCValue = m_DBCountry.GetMoney(14);
              m_Stamp.SHValue = m_DBCountry.GetMoney(17);
              m_Stamp.PBMintValue = m_DBCountry.GetMoney(15);
              m_Stamp.PBUsedValue = m_DBCountry.GetMoney(16);
              m_Stamp.LPMintValue = m_DBCountry.GetMoney(18);
              m_Stamp.LPUsedValue = m_DBCountry.GetMoney(19);
              m_Stamp.Extra1Value = m_DBCountry.GetMoney(20);
              m_Stamp.Extra2Value = m_DBCountry.GetMoney(21);
              m_Stamp.Extra3Value = m_DBCountry.GetMoney(22);
              m_Stamp.Extra4Value = m_DBCountry.GetMoney(23);
              // Loads this entry's grade rows so GetGradeValue can walk them through TotalGrades
              // and GetGrade. A failure stops the sort with the Stamp's message.
              if ( ! m_Stamp.LoadGradeData(slDT, entry.Minkus, entry.SeqNum) ) throw new Exception(m_Stamp.ErrorMessage);
              // Get value for group
              GetGradeValue(out mcurGradeValue, out milGradeValue, out mdtGradeValue);
              // Add to in-memory database
              if ( m_TmpDB == null ) {
                mm_Recs.Add(new MemSorter());
                MemSorter m_Mem = mm_Recs[i];
                // Make cached parameters for sorting
                m_Mem.Minkus = entry.Minkus;
                m_Mem.SeqNum = entry.SeqNum;
                m_Mem.DataRows = entry.DataRows;
                m_Mem.Custom = entry.Custom;
                m_Mem.Duplicate = entry.Duplicate;
                m_Mem.Inventoried = entry.Inventoried;
                m_Mem.PriceLock = entry.PriceLock;
                // A grade sort has exactly one key, so each array has one slot, at index 0.
                m_Mem.StrValue = new string[1];
                m_Mem.BooValue = new bool[1];
                m_Mem.CurValue = new decimal[1];
                m_Mem.DatValue = new DateTime[1];
                m_Mem.DblValue = new double[1];
                m_Mem.LngValue = new long[1];
                if ( mc_SortFields[0] == Constants.FieldClass.Decimal )  m_Mem.CurValue[0] = mcurGradeValue;
                if ( mc_SortFields[0] == Constants.FieldClass.Date )  m_Mem.DatValue[0] = mdtGradeValue;
                if ( mc_SortFields[0] == Constants.FieldClass.Int )  m_Mem.LngValue[0] = milGradeValue;
                mm_Recs[i] = m_Mem;
              } else {
                // Create new record for db; will be used for select later
                NewRecord();
                AddKey(entry);
                  // Level 0 puts the value in the first column of its type block: decimal 22, date
                  // 27 (skipped for NoDate), long 17.
                  if ( mc_SortFields[0] == Constants.FieldClass.Decimal )  AddParameter(0,mcurGradeValue);
                  if ( mc_SortFields[0] == Constants.FieldClass.Date )  AddParameter(0,mdtGradeValue);
                  if ( mc_SortFields[0] == Constants.FieldClass.Int )  AddParameter(0,milGradeValue);
                SaveRecord();
              }
            }
            FinalizeDB();
            if ( m_TmpDB == null ) {
              // Sort the recs
              SortOutput();
              // Update cache file
              for ( int i = 0; i < mm_Recs.Count; i ++ ) {
                MemSorter m_Mem = mm_Recs[i];
                entry.Custom = m_Mem.Custom;
                entry.DataRows = m_Mem.DataRows;
                entry.Duplicate = m_Mem.Duplicate;
                entry.Inventoried = m_Mem.Inventoried;
                entry.Minkus = m_Mem.Minkus;
                entry.PriceLock = m_Mem.PriceLock;
                entry.SeqNum = m_Mem.SeqNum;
                if ( ! cache.WriteCache(i,entry) ) throw new Exception(cache.ErrorMessage);
              }
            } else {
              // Disable Direct mode
              m_TmpDB.Mode = DatabaseManager.DataAccess.Query;
              im_SelectQry = m_TmpDB.CreateCommand();
              if ( im_SelectQry < 0 ) throw new Exception(m_TmpDB.ErrorMessage);
              m_TmpDB.ClearParameters("Main");
              if ( ! m_TmpDB.ExecQuery(isb_SQL.ToString()) ) throw new Exception(m_TmpDB.ErrorMessage);
              // 
              int j = 0;
              while ( m_TmpDB.NextRow() ) {
                entry.Minkus = m_TmpDB.GetString(0);
                entry.SeqNum = m_TmpDB.GetInt(1);
                entry.DataRows = m_TmpDB.GetShort(2);
                entry.Custom = m_TmpDB.GetBool(3);
                entry.Inventoried = m_TmpDB.GetBool(4);
                entry.Duplicate = m_TmpDB.GetBool(5);
                entry.PriceLock = m_TmpDB.GetBool(6);
                if ( ! cache.WriteCache(j++,entry) ) throw new Exception(cache.ErrorMessage);
              }
            }
        } catch (Exception e) {
            errorText = "Sort error: " + e.Message;
            bp_Ret = false;
        }
        if ( id_DT >= 0 ) m_DBCountry.DeleteDirectAccess(id_DT);
        if ( slDT >= 0 ) m_DBCountry.DeleteDirectAccess(slDT);
        if ( im_SelectQry >= 0 ) m_TmpDB.DeleteCommand(im_SelectQry);
        // Cleanup
        mm_Recs.Clear();
        FinalizeDB();
        CloseDB();
        //
        return bp_Ret;
    }
    /// <summary>
    /// ListCache version of the grade sort. It combines the grade value computation of the RepCache
    /// overload with the ListCache handling: default key fields, and only Minkus and SeqNum written
    /// back.
    /// </summary>
    public bool Execute(ref Reporter.GradeGroup gradeGroup, ref List<Structures.MasterGrade> masterGrades, 
                        bool vfOnly, bool ascOrder, ListCache cache) {
        mc_SortFields.Clear();
        mb_AscList.Clear();
        mg_GradeGroup = gradeGroup;
        mm_MasterGrades = masterGrades;
        mb_VFOnly = vfOnly;
        errorText = String.Empty;
        int     id_DT = -1;
        m_Stamp = new Stamp(ref m_DBCountry, ref m_FenmenixLib, mi_Decimals, md_Factor, 
                            mb_CalcNH, mb_CalcAuto, mb_CalcNPerc);
        bool    bp_Ret = true;
        int im_SelectQry = -1;
        StringBuilder   isb_SQL = new StringBuilder();
        decimal      mcurGradeValue;
        long      milGradeValue;
        DateTime    mdtGradeValue;
        int     slDT = -1;

        try {
            if ( m_TmpDB != null) {
              isb_SQL.Append(SqlBuilder.GetSQL("NoGlobal"));
              isb_SQL.Append("; MAXDOP 1");
              if ( ! File.Exists(ms_DestDBPath) ) if ( ! CreateDB() ) throw new Exception(errorText);
              if ( ! m_TmpDB.Opened ) if ( ! OpenDB() ) throw new Exception(errorText);
              if ( ! EmptyDB() ) throw new Exception(errorText);
              if ( ! PrepareDB() ) throw new Exception(errorText);
            }
            id_DT = m_DBCountry.CreateDirectAccess("UDMaster", "MinkusNumber");
            if ( id_DT < 0 ) throw new Exception(m_DBCountry.ErrorMessage);
            slDT = m_DBCountry.CreateDirectAccess("UDMast2", "MinkusNumber");
            if ( slDT < 0 ) throw new Exception(m_DBCountry.ErrorMessage);
            //
            List<Structures.MasterField>	mf_Temp = new List<Structures.MasterField>(); // Create temp masterfield list
            //
            // Clear mem records for sorting
            if ( m_TmpDB == null ) mm_Recs.Clear();
            //
            // Validate fields for sorting & get reference for use
               if ( mg_GradeGroup.Format == Reporter.GradeFormat.GradeQuantity
                 || mg_GradeGroup.Format == Reporter.GradeFormat.StampQuantity )  mc_SortFields.Add(Constants.FieldClass.Int);
               else if ( mg_GradeGroup.Format == Reporter.GradeFormat.PurchaseDate
                      || mg_GradeGroup.Format == Reporter.GradeFormat.SellDate ) mc_SortFields.Add(Constants.FieldClass.Date);
               else mc_SortFields.Add(Constants.FieldClass.Decimal);
               // Store add't info for sorting later
               // Ascending or Descending
               mb_AscList.Add(ascOrder); 
               //
               if ( mc_SortFields[0] == Constants.FieldClass.Date ) isb_SQL.Append(" ORDER BY PurchaseDate");
               if ( mc_SortFields[0] == Constants.FieldClass.Int )  isb_SQL.Append(" ORDER BY Quantity");
               if ( mc_SortFields[0] == Constants.FieldClass.Decimal ) isb_SQL.Append(" ORDER BY MarketValue");
               if (! ascOrder) isb_SQL.Append(" DESC");
               //
            // Cache parameters for reuse
            object[]      iap_Keys = new object[2];
            string sMinkus;
            int iSeqNum;
            RepCache.CacheEntry entry = new RepCache.CacheEntry();
            // Read in cache file and sort
            for ( int i = 0; i < cache.Entries; i ++ ) {
              if ( ! cache.ReadCache(i,out sMinkus,out iSeqNum) ) throw new Exception(cache.ErrorMessage);
              // Setup search parameters for records
              iap_Keys[0] = sMinkus;
              iap_Keys[1] = iSeqNum;
              // Fields the list cache does not store get the same defaults as in the ListCache
              // field sort.
              entry.Custom = false;
              entry.DataRows = 1;
              entry.Duplicate = false;
              entry.Inventoried = false;
              entry.Minkus = sMinkus;
              entry.PriceLock = false;
              entry.SeqNum = iSeqNum;
              // Selects the UDMaster handle before each lookup, because LoadGradeData later in the
              // iteration works with slDT on the same manager.
              m_DBCountry.DTAIndex = id_DT;
              if ( ! m_DBCountry.DAFindKey(iap_Keys) ) throw new Exception("Unable to find record please refresh before saving");
              //
              // Get values required for sorting
              m_Stamp.MintValue = m_DBCountry.GetMoney(12);
              m_Stamp.UsedValue = m_DBCountry.GetMoney(13);
              m_Stamp.FDCValue = m_DBCountry.GetMoney(14);
              m_Stamp.SHValue = m_DBCountry.GetMoney(17);
              m_Stamp.PBMintValue = m_DBCountry.GetMoney(15);
              m_Stamp.PBUsedValue = m_DBCountry.GetMoney(16);
              m_Stamp.LPMintValue = m_DBCountry.GetMoney(18);
              m_Stamp.LPUsedValue = m_DBCountry.GetMoney(19);
              m_Stamp.Extra1Value = m_DBCountry.GetMoney(20);
              m_Stamp.Extra2Value = m_DBCountry.GetMoney(21);
              m_Stamp.Extra3Value = m_DBCountry.GetMoney(22);
              m_Stamp.Extra4Value = m_DBCountry.GetMoney(23);
              if ( ! m_Stamp.LoadGradeData(slDT, entry.Minkus, entry.SeqNum) ) throw new Exception(m_Stamp.ErrorMessage);
              // Get value for group
              GetGradeValue(out mcurGradeValue, out milGradeValue, out mdtGradeValue);
              // Add to in-memory database
              if ( m_TmpDB == null ) {
                mm_Recs.Add(new MemSorter());
                MemSorter m_Mem = mm_Recs[i];
                // Make cached parameters for sorting
                m_Mem.Minkus = entry.Minkus;
                m_Mem.SeqNum = entry.SeqNum;
                m_Mem.DataRows = entry.DataRows;
                m_Mem.Custom = entry.Custom;
                m_Mem.Duplicate = entry.Duplicate;
                m_Mem.Inventoried = entry.Inventoried;
                m_Mem.PriceLock = entry.PriceLock;
                m_Mem.StrValue = new string[1];
                m_Mem.BooValue = new bool[1];
                m_Mem.CurValue = new decimal[1];
                m_Mem.DatValue = new DateTime[1];
                m_Mem.DblValue = new double[1];
                m_Mem.LngValue = new long[1];
                if ( mc_SortFields[0] == Constants.FieldClass.Decimal )  m_Mem.CurValue[0] = mcurGradeValue;
                if ( mc_SortFields[0] == Constants.FieldClass.Date )  m_Mem.DatValue[0] = mdtGradeValue;
                if ( mc_SortFields[0] == Constants.FieldClass.Int )  m_Mem.LngValue[0] = milGradeValue;
                mm_Recs[i] = m_Mem;
              } else {
                // Create new record for db; will be used for select later
                NewRecord();
                AddKey(entry);
                  if ( mc_SortFields[0] == Constants.FieldClass.Decimal )  AddParameter(0,mcurGradeValue);
                  if ( mc_SortFields[0] == Constants.FieldClass.Date )  AddParameter(0,mdtGradeValue);
                  if ( mc_SortFields[0] == Constants.FieldClass.Int )  AddParameter(0,milGradeValue);
                SaveRecord();
              }
            }
            FinalizeDB();
            if ( m_TmpDB == null ) {
              // Sort the recs
              SortOutput();
              // Update cache file
              for ( int i = 0; i < mm_Recs.Count; i ++ ) {
                MemSorter m_Mem = mm_Recs[i];
                entry.Custom = m_Mem.Custom;
                entry.DataRows = m_Mem.DataRows;
                entry.Duplicate = m_Mem.Duplicate;
                entry.Inventoried = m_Mem.Inventoried;
                entry.Minkus = m_Mem.Minkus;
                entry.PriceLock = m_Mem.PriceLock;
                entry.SeqNum = m_Mem.SeqNum;
                // Only the key pair goes back into the list cache.
                if ( ! cache.WriteCache(i,entry.Minkus,entry.SeqNum) ) throw new Exception(cache.ErrorMessage);
              }
            } else {
              // Disable Direct mode
              m_TmpDB.Mode = DatabaseManager.DataAccess.Query;
              im_SelectQry = m_TmpDB.CreateCommand();
              if ( im_SelectQry < 0 ) throw new Exception(m_TmpDB.ErrorMessage);
              m_TmpDB.ClearParameters("Main");
              if ( ! m_TmpDB.ExecQuery(isb_SQL.ToString()) ) throw new Exception(m_TmpDB.ErrorMessage);
              // 
              int j = 0;
              while ( m_TmpDB.NextRow() ) {
                entry.Minkus = m_TmpDB.GetString(0);
                entry.SeqNum = m_TmpDB.GetInt(1);
                entry.DataRows = m_TmpDB.GetShort(2);
                entry.Custom = m_TmpDB.GetBool(3);
                entry.Inventoried = m_TmpDB.GetBool(4);
                entry.Duplicate = m_TmpDB.GetBool(5);
                entry.PriceLock = m_TmpDB.GetBool(6);
                if ( ! cache.WriteCache(j++,entry.Minkus,entry.SeqNum) ) throw new Exception(cache.ErrorMessage);
              }
            }
        } catch (Exception e) {
            errorText = "Sort error: " + e.Message;
            bp_Ret = false;
        }
        if ( id_DT >= 0 ) m_DBCountry.DeleteDirectAccess(id_DT);
        if ( slDT >= 0 ) m_DBCountry.DeleteDirectAccess(slDT);
        if ( im_SelectQry >= 0 ) m_TmpDB.DeleteCommand(im_SelectQry);
        // Cleanup
        mm_Recs.Clear();
        FinalizeDB();
        CloseDB();
        //
        return bp_Ret;
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// Shell sort over mm_Recs with gaps n/2, n/4 and so on down to 1. Loop counters are one-based
    /// and reduced by 1 at each access. For n = 5, gap 2 compares index pairs (0,2), (1,3) and
    /// (2,4); after a swap at (2,4) it steps back to (0,2). Gap 1 then finishes as an insertion
    /// sort. With 0 or 1 records the gap starts at 0 and nothing runs. Records with equal keys may
    /// change relative order.
    /// </summary>
    private void SortOutput() {
        int n = mm_Recs.Count;
        int gap,i,j,k;

        for (gap = n / 2; gap != 0; gap /= 2)
          for (i = 1; i <= n - gap; i++)
            for (j = i; j >= 1; j -= gap) {
              // k is the partner j + gap, so each step compares records a gap apart.
              k = j + gap;
              // Stops stepping back once the pair is in order, since the records below it at this
              // gap are already ordered.
              if ( SortCompare(j-1,k-1) <= 0 ) break;
              SortSwap(j-1,k-1);
            }
    }

    /// <summary>
    /// Compares two records key by key in mc_SortFields order. The first key that differs decides,
    /// and 0 means all keys are equal. A positive result means the first record belongs after the
    /// second, which is what SortOutput swaps on.
    /// </summary>
    private int SortCompare(int first, int second) {
      MemSorter i = mm_Recs[first];
      MemSorter j = mm_Recs[second];

      for ( int k = 0; k < mc_SortFields.Count; k ++ ) {
        Constants.FieldClass z = mc_SortFields[k];
        bool b = mb_AscList[k];
        // A class with no case here contributes nothing, and the next key is compared.
        switch(z) {
          // Ascending puts false before true; descending puts true first.
          case Constants.FieldClass.Bool:
            if ( b ) {
              if ( i.BooValue[k] != j.BooValue[k] ) {
                if ( i.BooValue[k] ) return 1;
                else return -1;
              }
            } else {
              if ( i.BooValue[k] != j.BooValue[k] ) {
                if ( ! i.BooValue[k] ) return 1;
                else return -1;
              }
            }
            break;
          // Ascending puts NoDate before every real date, then orders chronologically. Descending
          // puts NoDate after every real date, with the latest date first.
          case Constants.FieldClass.Date:
            if ( b ) {
              if ( i.DatValue[k] != j.DatValue[k] ) {
                if ( i.DatValue[k] == Common.NoDate() ) return -1;
                if ( j.DatValue[k] == Common.NoDate() ) return 1;
                if ( i.DatValue[k] > j.DatValue[k] ) return 1;
                else return -1;
              }
            } else {
              if ( i.DatValue[k] != j.DatValue[k] ) {
                if ( i.DatValue[k] == Common.NoDate() ) return 1;
                if ( j.DatValue[k] == Common.NoDate() ) return -1;
                if ( i.DatValue[k] > j.DatValue[k] ) return -1;
                else return 1;
              }
            }
            break;
          // Decimal, double and long keys compare numerically; descending flips the sign of the
          // result.
          case Constants.FieldClass.Decimal:
            if ( b ) {
              if ( i.CurValue[k] > j.CurValue[k] ) return 1;
              else if ( i.CurValue[k] < j.CurValue[k] ) return -1;
            } else {
              if ( i.CurValue[k] > j.CurValue[k] ) return -1;
              else if ( i.CurValue[k] < j.CurValue[k] ) return 1;
            }
            break;
          case Constants.FieldClass.Double:
            if ( b ) {
              if ( i.DblValue[k] > j.DblValue[k] ) return 1;
              else if ( i.DblValue[k] < j.DblValue[k] ) return -1;
            } else {
              if ( i.DblValue[k] > j.DblValue[k] ) return -1;
              else if ( i.DblValue[k] < j.DblValue[k] ) return 1;
            }
            break;
          case Constants.FieldClass.Int:
            if ( b ) {
              if ( i.LngValue[k] > j.LngValue[k] ) return 1;
              else if ( i.LngValue[k] < j.LngValue[k] ) return -1;
            } else {
              if ( i.LngValue[k] > j.LngValue[k] ) return -1;
              else if ( i.LngValue[k] < j.LngValue[k] ) return 1;
            }
            break;
          // Case-insensitive comparison using the current culture. Descending swaps the arguments
          // rather than negating the result. string.Compare places a null string before any
          // non-null one.
          case Constants.FieldClass.String:
            if ( b ) {
              int iRet = string.Compare(i.StrValue[k],j.StrValue[k],true);
              if ( iRet != 0 ) return iRet;  
            } else {
              int iRet = string.Compare(j.StrValue[k],i.StrValue[k],true);
              if ( iRet != 0 ) return iRet;  
            }
            break;
        }
      }
      // Reached only when every key compared equal, so SortOutput leaves the pair where it is.
      return 0;
    }

    /// <summary>
    /// Swaps two struct copies in place.
    /// </summary>
    private void SortSwap(int first, int second) {
      MemSorter temp = mm_Recs[first];
      mm_Recs[first] = mm_Recs[second];
      mm_Recs[second] = temp;
    }

    /// <summary>
    /// Produces the sort value for the current Stamp according to mg_GradeGroup.Format. Outputs
    /// start at 0, 0 and NoDate. Each format fills only the output its key class reads, except the
    /// combined quantity-and-value formats, which fill both the long and the decimal.
    /// </summary>
    private void GetGradeValue(out decimal cValue, out long uLong, out DateTime dtDate) {
        cValue = new decimal(0);
        uLong = 0;
        dtDate = Common.NoDate();
        // Each Sp format returns one of the money values that Execute copied into m_Stamp from the
        // UDMaster row.
        if (mg_GradeGroup.Format == Reporter.GradeFormat.SpExtra1) { cValue = m_Stamp.Extra1Value; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpExtra2) { cValue = m_Stamp.Extra2Value; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpExtra3) { cValue = m_Stamp.Extra3Value; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpExtra4) { cValue = m_Stamp.Extra4Value; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpFDC) { cValue = m_Stamp.FDCValue; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpLPMint) { cValue = m_Stamp.LPMintValue; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpLPUsed) { cValue = m_Stamp.LPUsedValue; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpMint) { cValue = m_Stamp.MintValue; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpMintSheet) { cValue = m_Stamp.SHValue; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpPBMint) { cValue = m_Stamp.PBMintValue; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpPBUsed) { cValue = m_Stamp.PBUsedValue; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SpUsed) { cValue = m_Stamp.UsedValue; return;
        } else if (mg_GradeGroup.Format == Reporter.GradeFormat.SuppliedPrice) {
          // Add up values
          for ( int i = 0; i < mg_GradeGroup.Grades.Count; i ++ ) {
            // SuppliedPrice ignores the entry's own grade rows and sums the market value of every
            // grade named in the group, found by name in the master grade list.
            int j = Common.FindMasterGrade(mg_GradeGroup.Grades[i],mm_MasterGrades);
            Structures.MasterGrade mg = mm_MasterGrades[j];
            cValue += m_Stamp.GetMarketValue(ref mg,ref mm_MasterGrades);
          }
          return;
        } else {
          // All grades lookup
          Stamp.GradeData gdTemp = new Stamp.GradeData();
          // The remaining formats walk the entry's grade rows. Date formats return the first row's
          // date, so an entry with no grade rows keeps NoDate. The other formats add up only rows
          // whose InternalName appears in the group's grade list.
          for ( int i = 0; i < m_Stamp.TotalGrades; i ++ ) {
            m_Stamp.GetGrade(ref gdTemp, i);
            if ( mg_GradeGroup.Format == Reporter.GradeFormat.PurchaseDate ) { 
              dtDate = gdTemp.PurchaseDate;
              return;
            } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.SellDate ) { 
              dtDate = gdTemp.SellDate; 
              return;
            } else {
              // j is the row's position in the group's Grades list; it is used to look up the
              // market value for that grade name.
              int j = mg_GradeGroup.Grades.IndexOf(gdTemp.InternalName);
              if ( j != -1 ) {
                if ( mg_GradeGroup.Format == Reporter.GradeFormat.GradeQuantity ) {
                  // Quantities are summed across matching rows; for example, rows with quantities
                  // 2 and 3 give 5.
                  uLong += gdTemp.Quantity;
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.GradeQuantityNetValue ) {
                  // Follow report standards 
                  uLong += gdTemp.Quantity;
                  cValue += m_Stamp.GetGradeNetReport(ref gdTemp, ref mm_MasterGrades, mb_VFOnly);
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.GradeQuantityGradeValue ) {
                  // Follow report standards 
                  uLong += gdTemp.Quantity;
                  // A UserValue above zero replaces the market value for that row. At zero or
                  // below, the master grade's market value for the grade name is used instead.
                  if (gdTemp.UserValue > 0) cValue += gdTemp.UserValue;
                  else cValue += GetValueForGradeName(mg_GradeGroup.Grades[j]);
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.NetProfit ) {
                  // Only rows with a SellPrice above zero add their difference. For example,
                  // SellPrice 12 and PurchasePrice 5 add 7, while a row with SellPrice 0 adds
                  // nothing even if PurchasePrice is 5.
                  if (gdTemp.SellPrice > 0) cValue += (gdTemp.SellPrice - gdTemp.PurchasePrice);
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.GradeValue ) {
                  if (gdTemp.UserValue > 0) cValue += gdTemp.UserValue;
                  else cValue += GetValueForGradeName(mg_GradeGroup.Grades[j]);
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.NetValue ) {
                  cValue += m_Stamp.GetGradeNetReport(ref gdTemp, ref mm_MasterGrades, mb_VFOnly);
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.StampQuantity ) {
                  // Stamp quantities come from the Stamp's own calculation for each row, not from
                  // the row's Quantity field.
                  uLong += m_Stamp.GetStampQty(ref gdTemp, ref mm_MasterGrades);
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.StampQuantityNetValue ) {
                  // Follow report standards
                  uLong += m_Stamp.GetStampQty(ref gdTemp, ref mm_MasterGrades);
                  cValue += m_Stamp.GetGradeNetReport(ref gdTemp, ref mm_MasterGrades, mb_VFOnly);
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.StampQuantityGradeValue ) {
                  // Follow report standards
                  uLong += m_Stamp.GetStampQty(ref gdTemp, ref mm_MasterGrades);
                  if (gdTemp.UserValue > 0) cValue += gdTemp.UserValue;
                  else cValue += GetValueForGradeName(mg_GradeGroup.Grades[j]);
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.PurchasePrice ) {
                  // Plain sums of the purchase or sell price over the matching rows.
                  cValue += gdTemp.PurchasePrice;
                } else if ( mg_GradeGroup.Format == Reporter.GradeFormat.SellPrice ) { 
                  cValue += gdTemp.SellPrice;
                }
              }
            }
          }
        }
    }

    /// <summary>
    /// Returns the market value of the first master grade whose InternalName equals the given name
    /// with case-sensitive ordinal comparison, or 0 when no grade matches.
    /// </summary>
    private decimal GetValueForGradeName(string gradeInternalName) {
        Structures.MasterGrade mgTemp;

        for ( int i = 0; i < mm_MasterGrades.Count; i ++ ) {
          mgTemp = mm_MasterGrades[i];
          if ( mgTemp.InternalName.Equals(gradeInternalName) ) {
            return m_Stamp.GetMarketValue(ref mgTemp, ref mm_MasterGrades);
          }
        }
        return new decimal(0);
    }

    #endregion
  }
}
