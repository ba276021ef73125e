/*
 * Manages tables in a SQL Server Compact database from a schema description that LoadSchema reads
 * out of a binary DataStore file into field and index lists. CreateSchema and CreateTable turn
 * those lists into Create Table, primary key and index statements, and DeleteTable drops a table.
 * Bulk loading uses an updatable TableDirect result set that StartLoad opens, LoadRecord fills one
 * row at a time, and EndLoad closes. CopyTable wraps that sequence around a direct-access read of
 * a source collection. The non-null command field works as a one-load-at-a-time guard, and every
 * public method reports failure through lastError.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Text;
using System.IO;

using Xceed.FileSystem;
using Xceed.Zip;

namespace SyvoTo {
  public partial class DatabaseManager {
    #region --- Public Methods ---

    /// <summary>
    /// Transfer a canned collection
    /// </summary>
    /// <param name="source">Table to send</param>
    /// <param name="curDecimals">Decimals to Display</param>
    /// <param name="curFactor">Conversion Factor</param>
    /// <returns>False if transport fails</returns>
    public bool CopyTable(TableCopyRef source, int curDecimals, decimal curFactor, bool empty) {
      // These two settings are kept in instance fields rather than passed down, and they stay set
      // after the copy returns.
      copyDecimals = curDecimals;
      copyFactor = curFactor;

      bool ok = true;
      lastError = string.Empty;
      int da = -1;
      string sslType;
      string destName;
      string sourceDesignation;
      int cnt = 0;
      // Each source maps to a type tag, a destination table and a source designation. GradeBackup
      // reads a different designation but writes to the same Grades table, and any other value
      // falls to the final branch, which is the Grades mapping.
      if (source == TableCopyRef.Items) {
        sslType = "<Items";
        destName = "Items";
        sourceDesignation = "nEwSyvoTo50BW";
      } else if (source == TableCopyRef.PNB) {
        sslType = "PNB";
        destName = "PNB";
        sourceDesignation = "StampsPNBInv11";
      } else if (source == TableCopyRef.PNC) {
        sslType = "PNC";
        destName = "PNC";
        sourceDesignation = "StampsPNCInv11";
      } else if (source == TableCopyRef.GradeBackup) {
        destName = "Grades";
        sslType = "Grades";
        sourceDesignation = "StampGradeBackup";
      } else {
        destName = "Grades";
        sslType = "Grades";
        sourceDesignation = "DeskGrade";
      }

      // Each helper reports failure by returning false or a negative handle with lastError set.
      // Rethrowing lastError sends every failure to the single catch, which prefixes the source
      // name.
      try {
        // Emptying happens before StartLoad, so the table is cleared before the updatable result
        // set is opened on it.
        if (empty) {
          if (!EmptyTableNT(destName)) {
            throw new Exception(lastError);
          }
        }
        if (!StartLoad(destName)) {
          throw new Exception(lastError);
        }
        da = CreateDirectAccess(sslType, sourceDesignation);
        if (da < 0) {
          throw new Exception(lastError);
        }
        List<Stamp.UDMaster> iList = new List<Stamp.UDMaster>();
        List<Stamp.PlateNumberCoil> pncList = new List<Stamp.PlateNumberCoil>();
        List<Stamp.PlateNumberBlock> pnbList = new List<Stamp.PlateNumberBlock>();
        List<Structures.MasterGrade> gList = new List<Structures.MasterGrade>();
        // Records are read by advancing the direct-access cursor until DANextKey returns false. An
        // empty source therefore goes straight to the final insert calls with empty lists.
        while (DANextKey()) {
          cnt++;
          // Progress is raised at records 100, 200, 300 and so on, not for every record.
          if (cnt % 100 == 0) {
            RaiseCritical("records: " + cnt.ToString());
          }
          if (source == DatabaseManager.TableCopyRef.Items) {
            AppendRecord(iList);
            // The list is handed to InsertMasterGrades when it reaches exactly 100 entries.
            if (iList.Count == 100) {
              InsertMasterGrades(iList);
            }
          } else if (source == TableCopyRef.Grades || source == TableCopyRef.GradeBackup) {
            AppendRecord(gList);
            if (gList.Count == 100) {
              InsertMasterGrades(gList);
            }
          } else if (source == TableCopyRef.PNB) {
            AppendRecord(pnbList);
            if (pnbList.Count == 100) {
              InsertMasterGrades(pnbList);
            }
          } else if (source == TableCopyRef.PNC) {
            AppendRecord(pncList);
            if (pncList.Count == 100) {
              InsertMasterGrades(pncList);
            }
          }
        }
        // After the loop, the list for the chosen source is passed to InsertMasterGrades once
        // more.
        if (source == TableCopyRef.Items) {
          InsertMasterGrades(iList);
        }
        if (source == TableCopyRef.Grades || source == TableCopyRef.GradeBackup) {
          InsertMasterGrades(gList);
        }
        if (source == TableCopyRef.PNB) {
          InsertMasterGrades(pnbList);
        }
        if (source == TableCopyRef.PNC) {
          InsertMasterGrades(pncList);
        }
      } catch (Exception ex) {
        lastError = "CopyTable Failed. Source: " + source + " Error: " + ex.Message;
        ok = false;
      }
      // Cleanup runs on success and on failure. The direct-access handle is released only if one
      // was created, and EndLoad does nothing when StartLoad never opened a command.
      if (da >= 0) {
        DeleteDirectAccess(da);
      }
      EndLoad();
      return ok;
    }

    /// <summary>
    /// A non-null command means a load is already open, so a second StartLoad fails until EndLoad
    /// clears it.
    /// </summary>
    public bool StartLoad(string tableName) {
      bool ret = false;
      if (this.command != null) {
        lastError = "Concurrent Update Prohibited";
        return false;
      }
      connectionString = tableName;
      lastError = string.Empty;
      this.command = null;
      this.resultSet = null;
      lastError = string.Empty;
      this.tableName = tableName;
      try {
        if (!this.isOpen) {
          throw new Exception("Database Reference not Open");
        }
        // An empty field list means LoadSchema has not succeeded. DBValidTable then checks the
        // name against that schema, not against the database.
        if (this.schemaFields.Count == 0) {
          throw new Exception("No Schema Found");
        }
        if (!DBValidTable(tableName)) {
          throw new Exception("Table not defined");
        }
        this.command = this.connection.CreateCommand();
        // When transactions are in use, rows inserted through this command join the active
        // transaction.
        if (this.useTransaction) {
          this.command.Transaction = this.activeTransaction;
        }
        this.command.CommandText = tableName;
        // TableDirect opens the table by name without a query. The Updatable option is what lets
        // LoadRecord insert through the result set.
        this.command.CommandType = CommandType.TableDirect;
        this.resultSet = this.command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable);
        ret = true;
      } catch (Exception ex) {
        // Partial state is released on failure, which leaves command null again so a later
        // StartLoad is not blocked.
        if (this.resultSet != null) {
          this.resultSet.Close();
          this.resultSet.Dispose();
          this.resultSet = null;
        }
        if (this.command != null) {
          this.command.Dispose();
          this.command = null;
        }
        lastError = ex.Message;
      }
      return ret;
    }

    /// <summary>
    /// Closing then disposing the result set and command resets command to null, which releases the
    /// load guard for the next StartLoad.
    /// </summary>
    public void EndLoad() {
      if (this.command == null) {
        return;
      }
      if (this.resultSet != null) {
        this.resultSet.Close();
      }
      if (this.resultSet != null) {
        this.resultSet.Dispose();
        this.resultSet = null;
      }
      if (this.command != null) {
        this.command.Dispose();
        this.command = null;
      }
    }

    /// <summary>
    /// fieldIdx and values are parallel lists, so values[n] goes into field fieldIdx[n]. If values
    /// is shorter, the indexer throws, the call returns false and lastError is set. Each successful
    /// call inserts exactly one row.
    /// </summary>
    public bool LoadRecord(List<int> fieldIdx, List<string> values) {
      lastError = string.Empty;
      bool ret = false;
      try {
        if (!this.isOpen) {
          throw new Exception("Database Reference not Open");
        }
        if (this.command == null) {
          throw new Exception("Update Command Not Loaded");
        }
        int ptr;
        SqlCeUpdatableRecord updrec = this.resultSet.CreateRecord();
        for (ptr = 0; ptr < fieldIdx.Count; ptr++) {
          SetFieldValue(fieldIdx[ptr], ptr, values[ptr], ref updrec);
        }
        // The row is inserted into the table as soon as this call completes.
        this.resultSet.Insert(updrec);
        ret = true;
      } catch (Exception ex) {
        lastError = ex.Message;
      }
      return ret;
    }

    /// <summary>
    /// This overload always reloads, because force is true.
    /// </summary>
    public bool LoadSchema(string fileName, string key, string vec) {
      return LoadSchema(fileName, key, vec, true);
    }
    public bool LoadSchema(string fileName, string key, string vec, bool force) {
      // Without force, an already loaded schema is kept and the file is not touched.
      if (!force) {
        if (this.schemaLoaded) {
          return true;
        }
      }
      DataStore ds = new DataStore(fileName, DataStore.StorageType.Schema);
      ds.SetVec(key, vec, false);
      lastError = string.Empty;
      // All schema lists are cleared before the file is checked. A failed load therefore leaves an
      // empty schema with schemaLoaded false, and StartLoad then fails with No Schema Found.
      this.schemaFields.Clear();
      this.schemaIndexes.Clear();
      this.fieldKeys.Clear();
      this.directAccessKeys.Clear();
      this.schemaMajor = 0;
      this.schemaBuild = 0;
      this.schemaLoaded = false;
      try {
        if (!System.IO.File.Exists(fileName)) {
          throw new ArgumentException("Schema File not Found");
        }
        if (!ds.Open()) {
          throw new Exception(ds.ErrorMessage);
        }
        // The reads must follow the file layout exactly: two shorts for the version, the field
        // count, the index count, then the field records, then the index records.
        this.schemaMajor = ds.ReadShort();
        this.schemaBuild = ds.ReadShort();
        int fields = ds.ReadInteger();
        int indexes = ds.ReadInteger();
        int i;
        for (i = 0; i < fields; i++) {
          this.schemaFields.Add(new SchemaField());
          // Each entry is filled from the stream and then written back into the list at the same
          // position.
          SchemaField sf = this.schemaFields[i];
          sf.Table = ds.ReadEString();
          sf.Field = ds.ReadEString();
          sf.Type = (DataType)ds.ReadByte();
          sf.Size = ds.ReadInteger();
          sf.Precision = ds.ReadInteger();
          sf.Nullable = ds.ReadBool();
          this.schemaFields[i] = sf;
          // Keys take the form Table.Field, and index keys the form Table.Index.
          this.fieldKeys.Add(sf.Table + "." + sf.Field);
        }
        for (i = 0; i < indexes; i++) {
          this.schemaIndexes.Add(new SchemaIndex());
          SchemaIndex sx = this.schemaIndexes[i];
          sx.Table = ds.ReadEString();
          sx.Index = ds.ReadEString();
          // Each index record stores a count followed by that many field names, then the direction
          // string and the unique and primary flags.
          int cnt = ds.ReadInteger();
          sx.Fields = new List<string>();
          while (cnt > 0) {
            sx.Fields.Add(ds.ReadEString());
            cnt--;
          }
          sx.AscDec = ds.ReadEString();
          sx.Unique = ds.ReadBool();
          sx.Primary = ds.ReadBool();
          this.schemaIndexes[i] = sx;
          this.directAccessKeys.Add(sx.Table + "." + sx.Index);
        }
        this.schemaLoaded = true;
      } catch (Exception ex) {
        lastError = "Load Schema Failed: " + fileName + " Error:" + ex.Message;
      }
      // The store is closed on both success and failure. Success is judged only by lastError being
      // empty.
      ds.Close();
      return lastError.Length == 0;
    }

    #region _BaseTest DBSchema

    public bool CreateSchema() {
      return CreateSchema(null);
    }
    public bool CreateSchema(List<string> tableNames) {
      lastError = string.Empty;
      // Passing null or an empty list means every table named in the loaded schema.
      if (tableNames == null) {
        tableNames = new List<string>();
      }
      if (tableNames.Count == 0) {
        DBGetTableNames(tableNames);
      }
      try {
        // All names are validated before any table is created, so one undefined name stops the
        // call before anything changes.
        for (int i = 0; i < tableNames.Count; i++) {
          string tableName = tableNames[i];
          if (!DBValidTable(tableName)) {
            throw new Exception("Table " + tableName + " is Not Defined");
          }
        }
        // Creation stops at the first failure. Tables created before that point remain in the
        // database.
        for (int i = 0; i < tableNames.Count; i++) {
          string tableName = tableNames[i];
          if (!CreateTable(tableName, false)) {
            throw new Exception(lastError);
          }
        }
      } catch (Exception ex) {
        lastError = "CreateSchema Failed: " + ex.Message;
      }
      return lastError.Length == 0;
    }

    public bool CreateTable(string tableName, bool overWrite) {
      lastError = string.Empty;
      SqlCeCommand schemaQuery = null;
      try {
        if (!this.isOpen) {
          throw new Exception("Database Reference not Open");
        }
        if (tableName.Length == 0) {
          throw new Exception("Missing Table Name");
        }
        if (!DBValidTable(tableName)) {
          throw new Exception("Drop Failed, Table Name is not Defined");
        }
        // Errors from the drop are ignored, so overwriting a table that does not exist still goes
        // on to create it.
        if (overWrite) {
          try {
            SqlCeCommand dropCommand = this.connection.CreateCommand();
            dropCommand.CommandText = "Drop Table " + tableName;
            int ret = dropCommand.ExecuteNonQuery();
            dropCommand.Dispose();
          } catch (Exception) {
          }
        }
        List<SchemaField> fields = new List<SchemaField>();
        DBGetTableFields(tableName, fields);

        schemaQuery = this.connection.CreateCommand();
        StringBuilder sb = new StringBuilder(string.Empty);
        sb.Append("Create Table " + tableName);
        sb.Append("(");
        sb.Append(Environment.NewLine);
        int cntFields = 0;
        for (int i = 0; i < fields.Count; i++) {
          SchemaField sf = fields[i];
          sb.Append(sf.Field);
          sb.Append(" ");
          // Schema types map to SQL types here. For example, a Number field with Size 10 and
          // Precision 2 becomes numeric(10,2). String-like types become nvarchar(Size), FString
          // becomes nchar(Size), and Char becomes nchar(1).
          switch (sf.Type) {
            case DataType.Bool:
              sb.Append("bit ");
              break;
            case DataType.DateTime:
              sb.Append("DateTime ");
              break;
            case DataType.Double:
              sb.Append("float ");
              break;
            case DataType.Int8:
              sb.Append("tinyint ");
              break;
            case DataType.Int16:
              sb.Append("smallint ");
              break;
            case DataType.Int32:
              sb.Append("int ");
              break;
            case DataType.Int64:
              sb.Append("bigint ");
              break;
            case DataType.Money:
              sb.Append("money ");
              break;
            case DataType.Number:
              sb.Append(string.Format("numeric({0},{1}) ", sf.Size, sf.Precision));
              break;
            case DataType.String:
            case DataType.Ilink:
            case DataType.Calc:
            case DataType.Memo:
            case DataType.Hlink:
              sb.Append(string.Format("nvarchar({0}) ", sf.Size));
              break;
            case DataType.FString:
              sb.Append(string.Format("nchar({0}) ", sf.Size));
              break;
            case DataType.Char:
              sb.Append("nchar(1) ");
              break;
          }
          if (!sf.Nullable) {
            sb.Append("not null ");
          }
          // The counter places commas between columns only. With three fields, a comma follows the
          // first and the second column but not the third.
          cntFields++;
          if (cntFields < fields.Count) {
            sb.Append(",");
          }
          sb.Append(Environment.NewLine);
        }
        sb.Append(")");
        schemaQuery.CommandText = sb.ToString();
        // The table exists once this runs. A later failure while adding keys or indexes leaves it
        // in place, with lastError set.
        int ret2 = schemaQuery.ExecuteNonQuery();

        List<SchemaIndex> indexes = new List<SchemaIndex>();
        DBGetTableIndexes(tableName, indexes);
        // Primary keys are added first as named constraints on the new table, and the other
        // indexes are created in a second pass.
        for (int i = 0; i < indexes.Count; i++) {
          SchemaIndex si = indexes[i];
          if (si.Primary) {
            sb.Length = 0;
            sb.Append("Alter Table " + tableName);
            sb.Append(Environment.NewLine);
            sb.Append("Add Constraint " + si.Index);
            sb.Append(Environment.NewLine);
            sb.Append("primary key (");
            bool first = true;
            foreach (string s in si.Fields) {
              if (!first) {
                sb.Append(",");
              }
              sb.Append(s);
              first = false;
            }
            sb.Append(")");
            schemaQuery.CommandText = sb.ToString();
            int ret3 = schemaQuery.ExecuteNonQuery();
          }
        }
        for (int i = 0; i < indexes.Count; i++) {
          SchemaIndex si = indexes[i];
          if (!si.Primary) {
            sb.Length = 0;
            if (si.Unique) {
              sb.Append("Create Unique Index ");
            } else {
              sb.Append("Create Index ");
            }
            sb.Append(si.Index);
            sb.Append(" On " + tableName + "(");
            sb.Append(Environment.NewLine);
            bool first = true;
            int ptr = 0;
            // AscDec holds one character per index field. 'A' gives Asc and any other character
            // gives Desc, so fields X,Y with "AD" produce "X Asc,Y Desc". If the string is shorter
            // than the field list, the lookup throws and table creation is reported as failed.
            string asc = si.AscDec;
            foreach (string s in si.Fields) {
              if (!first) {
                sb.Append(",");
              }
              sb.Append(s);
              if (asc[ptr].Equals('A')) {
                sb.Append(" Asc");
              } else {
                sb.Append(" Desc");
              }
              first = false;
              ptr++;
            }
            sb.Append(")");
            schemaQuery.CommandText = sb.ToString();
            int ret3 = schemaQuery.ExecuteNonQuery();
          }
        }
        // One command object is reused for every statement and is disposed on both the success
        // path and the failure path.
        schemaQuery.Dispose();
        schemaQuery = null;
      } catch (Exception ex) {
        if (schemaQuery != null) {
          schemaQuery.Dispose();
          schemaQuery = null;
        }
        lastError = "Creating Table " + tableName + " Failed. Error: " + ex.Message;
      }
      return lastError.Length == 0;
    }

    public bool DeleteTable(string tableName) {
      lastError = string.Empty;
      try {
        if (!this.isOpen) {
          throw new Exception("Database Reference not Open");
        }
        if (tableName.Length == 0) {
          throw new Exception("Missing Table Name");
        }
        // The name must be defined in the loaded schema even to drop it. Unlike the overwrite drop
        // in CreateTable, a failed drop here is reported through lastError.
        if (!DBValidTable(tableName)) {
          throw new Exception("Drop Failed, Table Name is not Defined");
        }
        SqlCeCommand dropCommand = this.connection.CreateCommand();
        dropCommand.CommandText = "Drop Table " + tableName;
        int ret = dropCommand.ExecuteNonQuery();
        dropCommand.Dispose();
      } catch (Exception ex) {
        lastError = "Deleting Table Failed. Error: " + ex.Message;
      }
      return lastError.Length == 0;
    }

    #endregion

    #endregion
  }
}
