/*
 * Maps table names to display descriptions and answers schema queries (table names, field names,
 * types, sizes, precisions, nullability, key field types, positions) from the cached schemaFields
 * list. It also verifies, repairs, compacts, creates, opens and closes SQL Server Compact database
 * files. The string lookups build a "Table.Field" key and use its position in fieldKeys as an
 * index into schemaFields, so the two lists must stay parallel; key lookups rely on
 * directAccessKeys and schemaIndexes being parallel in the same way. The database methods never
 * throw: they store the message in lastError and return true only when it is empty. OpenDatabase
 * needs schemaLoaded set and no open connection, and CloseDatabase releases everything the
 * connection holds.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;

namespace SyvoTo
{
   public partial class DatabaseManager
   {

      /// <summary>
      /// Given a user-friendly table name, return the description of the table
      /// </summary>
      public string DBGetTableDescription(string tableName)
      {
         // Matching is case-sensitive and exact, so "t_site" finds nothing and ends in the throw
         // below. A null tableName fails on this first Equals call. T_Khits and T_Hits share the
         // description "Canned Services", so a description cannot be mapped back to a single
         // table.
         if (tableName.Equals("T_EquipmentConfig"))
            return "Equipment Locations";
         if (tableName.Equals("T_AirClass"))
            return "Air Classes";
         if (tableName.Equals("user_permitgroups"))
            return "user_permitgroups";
         if (tableName.Equals("T_RosterDeletions"))
            return "Roster Deletions";
         if (tableName.Equals("T_Notes"))
            return "Service Notes";
         if (tableName.Equals("T_ServiceNotes"))
            return "Category Service Notes";
         if (tableName.Equals("T_Seats"))
            return "Seat Assignments";
         if (tableName.Equals("T_Site"))
            return "Inspection Sites";
         if (tableName.Equals("T_Checklist"))
            return "Service Checklists";
         if (tableName.Equals("T_NoteGroups"))
            return "Service Note Types";
         if (tableName.Equals("T_Khits"))
            return "Canned Services";
         if (tableName.Equals("T_Equipment"))
            return "Equipment Registration";
         if (tableName.Equals("T_RosterDefaults"))
            return "Roster Defaults";
         if (tableName.Equals("T_Number"))
            return "System Numbers";
         if (tableName.Equals("T_HitRuleAssignments"))
            return "Canned Inspection Rules";
         if (tableName.Equals("T_Inspections"))
            return "Year-End Inspections";
         if (tableName.Equals("T_Install"))
            return "System Installs";
         if (tableName.Equals("T_Config"))
            return "Software Config";
         if (tableName.Equals("T_Rosters"))
            return "Roster Entry";
         if (tableName.Equals("T_Customer"))
            return "Customers";
         if (tableName.Equals("T_Harness"))
            return "Harness";
         if (tableName.Equals("T_Inventory"))
            return "O-Ring";
         if (tableName.Equals("user_permits"))
            return "user_permits";
         if (tableName.Equals("T_CheckRevisions"))
            return "Revision Levels";
         if (tableName.Equals("T_Reserve"))
            return "Reserve";
         if (tableName.Equals("T_WorkAreaUsage"))
            return "Station/Work Area Assignments";
         if (tableName.Equals("T_BagSN1"))
            return "Type 60 Bags";
         if (tableName.Equals("T_HitRuleSpecs"))
            return "Rule Specs";
         if (tableName.Equals("T_HitRuleMaster"))
            return "Hit Rule Settings";
         if (tableName.Equals("T_InstallNotes"))
            return "Installer Notes";
         if (tableName.Equals("T_BagSN2"))
            return "Type 15 & 30 Bags";
         if (tableName.Equals("T_SeqLog"))
            return "Digital Signature Log";
         if (tableName.Equals("T_Main"))
            return "Main Transaction";
         if (tableName.Equals("T_UserLog"))
            return "Security Log";
         if (tableName.Equals("T_ChecklistRevisions"))
            return "Service Checklist Revisions";
         if (tableName.Equals("T_Service"))
            return "Services";
         if (tableName.Equals("T_SnatchSN"))
            return "Snatch Force Tests";
         if (tableName.Equals("T_ChecklistSections"))
            return "Service Checklist Sections";
         if (tableName.Equals("T_CertificatesType60"))
            return "Type 60 Certificates";
         if (tableName.Equals("T_CertificatesType30"))
            return "Type 30 Certificates";
         if (tableName.Equals("T_CertificatesType15"))
            return "Type 15 Certificates";
         if (tableName.Equals("T_Hits"))
            return "Canned Services";
         if (tableName.Equals("Company"))
            return "Company Info";
         if (tableName.Equals("T_Type"))
            return "Type 60 Bag Part Numbers";
         if (tableName.Equals("T_Schedule"))
            return "Inspection Scheduling";
         if (tableName.Equals("T_User"))
            return "User Config";
         if (tableName.Equals("T_Revisions"))
            return "Revisions";
         // Any name not listed above reaches this throw, so a new table needs an entry here before
         // its description can be shown.
         throw new Exception("Error finding table description for " + tableName);
      }


      /// <summary>
      /// Return a list of all the tables
      /// </summary>
      public void DBGetTableNames(List<string> tables)
      {
         // The caller's list is emptied first, so it is reused rather than appended to.
         tables.Clear();
         foreach (SchemaField item in schemaFields)
         {
            // Keeps only the first appearance of each table, so names come back in the order they
            // first occur in schemaFields. The linear IndexOf makes this quadratic in the field
            // count. An empty schema gives an empty list and no exception.
            if (tables.IndexOf(item.Table) < 0)
            {
               tables.Add(item.Table);
            }
         }
      }

      /// <summary>
      /// Fills types with the data type of each field in the named index, in the index's own field
      /// order. Example: for key "T_Site.PK" whose Fields are Id then Code, types becomes [type of
      /// T_Site.Id, type of T_Site.Code].
      /// </summary>
      public void DBGetKeySpecs(string tableName, string keyName, List<DataType> types)
      {
         types.Clear();
         // directAccessKeys is searched with the same "Table.Key" form, and the hit position is
         // used directly into schemaIndexes.
         int idx = directAccessKeys.IndexOf(tableName + "." + keyName);
         if(idx < 0)
         {
            throw new Exception("Unable to find index for " + tableName + "." + keyName);
         }

         foreach (string item in schemaIndexes[idx].Fields)
         {
            // idx is reused for the field lookup; each index field must also exist in fieldKeys,
            // or the method throws partway with types partly filled.
            idx = fieldKeys.IndexOf(tableName + "." + item);
            if (idx < 0)
            {
               throw new Exception("Unable to find field data for " + tableName + "." + item);
            }
            SchemaField sf = schemaFields[idx];
            types.Add(sf.Type);
         }
      }

      /// <summary>
      /// Given a user-friendly table name, return all the field names
      /// </summary>
      public void DBGetFieldNames(string tableName, List<string> fields)
      {
         // Fields are collected in schemaFields order. DBGetFieldNulls, DBGetFieldTypes,
         // DBGetFieldSizes and DBGetFieldPrecs walk the same list with the same filter, so their
         // results line up position by position with these names.
         fields.Clear();
         foreach (SchemaField item in schemaFields)
         {
            if (item.Table.Equals(tableName))
            {
               fields.Add(item.Field);
            }
         }
         // An unknown table and a table with no cached fields both end here, after the list has
         // already been cleared.
         if (fields.Count == 0)
         {
            throw new Exception("No fields have been stored for this table: " + tableName);
         }

      }

      /// <summary>
      /// Given a user-friendly table name, return all the field names and whether they are nullable
      /// </summary>
      public void DBGetFieldNulls(string tableName, List<bool> fields)
      {
         // Returns one Nullable flag per field of the table, in the same order as DBGetFieldNames.
         fields.Clear();
         foreach (SchemaField item in schemaFields)
         {
            if (item.Table.Equals(tableName))
            {
               fields.Add(item.Nullable);
            }
         }
         if (fields.Count == 0)
         {
            throw new Exception("No fields have been stored for this table: " + tableName);
         }
      }

      /// <summary>
      /// Given a user-friendly table name, return all the field indixes
      /// </summary>
      public void DBGetFieldIndexes(string tableName, List<int> colIndex)
      {
         // Returns positions in the whole schemaFields list, not positions within the table. These
         // values are what the int overloads of DBGetFieldType, DBGetFieldSize, DBGetFieldPrecison
         // and DBGetFieldName expect.
         colIndex.Clear();
         for (int i = 0; i < schemaFields.Count; i++)
         {
            SchemaField item = schemaFields[i];
            if (item.Table.Equals(tableName))
            {
               colIndex.Add(i);
            }
         }
         if (colIndex.Count == 0)
         {
            throw new Exception("No fields have been stored for this table: " + tableName);
         }
      }

      /// <summary>
      /// Given a table name and field name, return the matching index
      /// </summary>
      public int DBGetFieldIndex(string tableName, string fieldName)
      {
         // The returned value is a global schemaFields position. Example: if T_Site's fields sit
         // at 10, 11 and 12, its third field returns 12, while DBFindOrdinalIndex returns 2.
         int idx = fieldKeys.IndexOf(tableName + "." + fieldName);
         if (idx < 0)
         {
            throw new Exception("Unable to find index for " + tableName + "." + fieldName);
         }
         return idx;
      }

      /// <summary>
      /// Given a user-friendly table name, return all the field types
      /// </summary>
      public void DBGetFieldTypes(string tableName, List<DataType> types)
      {
         types.Clear();
         foreach (SchemaField item in schemaFields)
         {
            if (item.Table.Equals(tableName))
            {
               types.Add(item.Type);
            }
         }
         // Unlike the name and nullability lookups, this and the size and precision lookups throw
         // ArgumentException instead of a plain Exception.
         if (types.Count == 0)
         {
            throw new ArgumentException("No field types have been stored for this table: " + tableName);
         }
      }

      /// <summary>
      /// Given a user-friendly table name, return all the field sizes
      /// </summary>
      public void DBGetFieldSizes(string tableName, List<int> colSizes)
      {
         colSizes.Clear();
         foreach (SchemaField item in schemaFields)
         {
            if (item.Table.Equals(tableName))
            {
               colSizes.Add(item.Size);
            }
         }
         if (colSizes.Count == 0)
         {
            throw new ArgumentException("No field sizes have been stored for this table: " + tableName);
         }
      }


      /// <summary>
      /// Given a user-friendly table name, return all the field precision
      /// </summary>
      public void DBGetFieldPrecs(string tableName, List<int> precs)
      {
         precs.Clear();
         foreach (SchemaField item in schemaFields)
         {
            if (item.Table.Equals(tableName))
            {
               precs.Add(item.Precision);
            }
         }
         if (precs.Count == 0)
         {
            throw new ArgumentException("No field precisions have been stored for this table: " + tableName);
         }
      }

      /// <summary>
      /// Given a table and field name, return the type
      /// </summary>
      public DataType DBGetFieldType(string tableName, string fieldName)
      {
         int idx = fieldKeys.IndexOf(tableName + "." + fieldName);
         if (idx < 0)
         {
            throw new Exception("Unable to find type for " + tableName + "." + fieldName);
         }
         return schemaFields[idx].Type;
      }

      /// <summary>
      /// Given a field index, return the type
      /// </summary>
      public DataType DBGetFieldType(int idx)
      {
         // There is no range check here. idx must come from DBGetFieldIndex or DBGetFieldIndexes.
         return schemaFields[idx].Type;
      }


      /// <summary>
      /// Given a table and field name, return the size
      /// </summary>
      public int DBGetFieldSize(string tableName, string fieldName)
      {
         int idx = fieldKeys.IndexOf(tableName + "." + fieldName);
         if (idx < 0)
         {
            throw new Exception("Unable to find size for " + tableName + "." + fieldName);
         }
         return schemaFields[idx].Size;
      }

      /// <summary>
      /// Given a field index, return the size
      /// </summary>
      public int DBGetFieldSize(int idx)
      {
         return schemaFields[idx].Size;
      }


      /// <summary>
      /// Given a table and field name, return the precison
      /// </summary>
      public int DBGetFieldPrecison(string tableName, string fieldName)
      {
         int idx = fieldKeys.IndexOf(tableName + "." + fieldName);
         if (idx < 0)
         {
            throw new Exception("Unable to find precision for " + tableName + "." + fieldName);
         }
         return schemaFields[idx].Precision;
      }

      /// <summary>
      /// Given a field index, return the precision
      /// </summary>
      public int DBGetFieldPrecison(int idx)
      {
         return schemaFields[idx].Precision;
      }

      /// <summary>
      /// Given a field index, return the fieldName
      /// </summary>
      public string DBGetFieldName(int idx)
      {
         return schemaFields[idx].Field;
      }

      /// <summary>
      /// Given a table and field name, return the field's position within the table
      /// </summary>
      public int DBFindOrdinalIndex(string tableName, string fieldName)
      {
         // Counts only the fields that belong to tableName, so the result is the field's
         // zero-based position among that table's fields in schemaFields order.
         int ordinalIndex = 0;
         foreach (SchemaField item in schemaFields)
         {
            if (item.Table.Equals(tableName))
            {
               if(item.Field.Equals(fieldName))
               {
                  return ordinalIndex;
               }
               // Only increases for fields of the target table. Fields of other tables between
               // them do not shift the count.
               ++ordinalIndex;
            }
         }
         throw new Exception("No schema for " + tableName + "." + fieldName);
      }

      /// <summary>
      /// Given a table and field name, copy the matching field schema into target
      /// </summary>
      public void DBFindField(string tableName, string fieldName, ref SchemaField target)
      {
         int idx = fieldKeys.IndexOf(tableName + "." + fieldName);
         if(idx < 0)
         {
            throw new Exception("Unable to find index for " + tableName + "." + fieldName);
         }
         // The result goes back through the ref parameter by way of Copy, not as a return value.
         SchemaField src = schemaFields[idx];
         Copy(src, ref target);
      }

      public bool CompactDatabase(string dbName, string stmp1, string stmp2, bool makeNew)
      {
         // Cleared first so that an empty message after the try block means success.
         lastError = string.Empty;
         try
         {
            if (!File.Exists(dbName))
            {
               throw new System.ArgumentException("The specified file does not exist.");
            }
            DataStore ds = new DataStore(stmp1, stmp2, false);
            // ES2NS turns EncodedConnectionTemplate into a format string taking {0} as the database
            // file path and {1} as stmp1. The same three steps appear in every method that opens
            // the engine, so a change to the placeholder order must be made in all of them.
            String csTemp = ds.ES2NS(EncodedConnectionTemplate);
            // Example: with a template of the form "Data Source={0};Password={1}", dbName and
            // stmp1 fill the two placeholders in that order.
            String csDB = String.Format(csTemp, dbName, stmp1);
            SqlCeEngine s = new SqlCeEngine(csDB);
            // makeNew selects Compact(null), which rebuilds the file in place. Otherwise Shrink
            // reclaims empty pages without a full rebuild.
            if (makeNew)
            {
               s.Compact(null);
            }
            else
            {
               s.Shrink();
            }
            s.Dispose();
         }
         catch (System.Exception ex)
         {
            lastError = ex.Message;
         }
         // Any exception, including a missing file, is turned into a false return with its message
         // in lastError.
         return lastError.Length == 0;

      }

      public bool VerifyDatabase(string dbName, string stmp1, string stmp2)
      {
         lastError = string.Empty;
         try
         {
            if (!File.Exists(dbName))
            {
               throw new System.ArgumentException("The specified file does not exist.");
            }
            DataStore ds = new DataStore(stmp1, stmp2, false);
            String csTemp = ds.ES2NS(EncodedConnectionTemplate);
            String csDB = String.Format(csTemp, dbName, stmp1);
            SqlCeEngine s = new SqlCeEngine(csDB);
            // Dispose is called before the throw so the engine is released on this failure path.
            // The catch then prefixes the message.
            if (!s.Verify(VerifyOption.Default))
            {
               s.Dispose();
               throw new Exception("Verify failed.  The database seems to be corrupt.");
            }
            s.Dispose();
         }
         catch (System.Exception ex)
         {
            lastError = "Verfiy error:  " + ex.Message;
         }
         return lastError.Length == 0;

      }


      public bool RepairDatabase(string dbName, string stmp1, string stmp2, bool recoverRows)
      {
         lastError = string.Empty;
         try
         {
            if (!File.Exists(dbName))
            {
               throw new System.ArgumentException("The specified file does not exist.");
            }
            DataStore ds = new DataStore(stmp1, stmp2, false);
            String csTemp = ds.ES2NS(EncodedConnectionTemplate);
            String csDB = String.Format(csTemp, dbName, stmp1);
            SqlCeEngine s = new SqlCeEngine(csDB);
            // Repair runs only when the first Verify fails, so a healthy file is left untouched.
            if (!s.Verify(VerifyOption.Default))
            {
               // recoverRows selects whether corrupted rows are kept as far as possible or
               // deleted.
               if (recoverRows)
               {
                  s.Repair(null, RepairOption.RecoverCorruptedRows);
               }
               else
               {
                  s.Repair(null, RepairOption.DeleteCorruptedRows);
               }
               // A second Verify checks the result. Remaining corruption is reported as a failure
               // even though Repair returned.
               if (!s.Verify(VerifyOption.Default))
               {
                  s.Dispose();
                  throw new Exception("Database repaired, but there is still corruption.");
               }
            }
            s.Dispose();
         }
         catch (System.Exception ex)
         {
            lastError = "Repair error:  " + ex.Message;
         }
         return lastError.Length == 0;

      }



      public bool CreateDatabase(string dbName, string stmp1, string stmp2, bool overWrite)
      {
         lastError = string.Empty;
         try
         {
            // With overWrite false, an existing file stops creation. The message stored here is
            // replaced in the catch by the same text with an "Error:  " prefix.
            if (false == overWrite)
            {
               if (File.Exists(dbName))
               {
                  lastError = String.Format("The database {0} already exists.", dbName);
                  throw new Exception(lastError);
               }
            }
            // This runs whether or not the file exists, so creation goes ahead only when
            // Common.SafeDelete returns true, including when there is no file to delete yet.
            if (false == Common.SafeDelete(dbName))
            {
               throw new Exception("File " + dbName + " is open.  Close it before attempting to overwrite.");
            }
            DataStore ds = new DataStore(stmp1, stmp2, false);
            String csTemp = ds.ES2NS(EncodedConnectionTemplate); ;
            String csDB = String.Format(csTemp, dbName, stmp1);
            SqlCeEngine s = new SqlCeEngine(csDB);
            // The new empty file is created at dbName. The engine is disposed right after, and no
            // connection is left open.
            s.CreateDatabase();
            s.Dispose();
            s = null;
         }
         catch (System.Exception ex)
         {
            lastError = "Error:  " + ex.Message;
         }
         return lastError.Length == 0;
      }


      public bool OpenDatabase(string dbName, string stmp1, string stmp2)
      {
         lastError = string.Empty;
         try
         {
            DataStore ds = new DataStore(stmp1, stmp2, false);
            String csTemp = ds.ES2NS(EncodedConnectionTemplate);
            // ES2NS has already run above, but these checks stop the open when the schema is not
            // loaded or a connection is already held. The schemaLoaded case reports the CPU
            // message as it stands.
            if (false == schemaLoaded)
            {
               throw new System.ArgumentException("The current cpu is not valid for this installation.");
            }
            if (isOpen)
            {
               throw new System.ArgumentException("The database is already open.");
            }
            if (dbName.Length == 0)
            {
               throw new System.ArgumentException("You must provide a file name.");
            }
            String csDB = String.Format(csTemp, dbName, stmp1);
            // The connection is kept in the shared field that the rest of the class uses, and
            // isOpen is set only after Open succeeds.
            connection = new SqlCeConnection(csDB);
            connection.Open();
            isOpen = true;
         }
         catch (System.Exception e)
         {
            lastError = "Error:  " + e.Message;
         }
         return lastError.Length == 0;
      }

      public void CloseDatabase()
      {
         // Does nothing when no database is open, so repeated calls are harmless.
         if (isOpen)
         {
            // Direct access objects, commands and datasets are released while the connection still
            // exists, before it is closed.
            DeleteAllDirectAccess();
            DeleteAllCommands();
            DeleteAllDatasets();
            // An open transaction is rolled back, not committed, so uncommitted work is lost on
            // close.
            if (useTransaction)
            {
               Rollback();
               useTransaction = false;
            }
            connection.Close();
            connection.Dispose();
            // Clearing the field and isOpen lets OpenDatabase be called again.
            connection = null;
            isOpen = false;
         }
      }
   }
}
