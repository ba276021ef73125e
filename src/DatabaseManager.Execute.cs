/*
 * Releases dataset and direct-access slots, gathers typed values for the next statement's
 * parameters, wraps one transaction, and runs SQL through reader slots. ClearParameters empties
 * the parallel value lists, and then each AddParameter overload checks the column type and stores
 * its value at the index AddField returns. ExecQuery then binds fieldNames in order, one parameter
 * per entry. ExecCommand sets isReadOnly so that ExecQuery runs a non-query and reports the
 * affected-row count. The count helpers run on a temporary command and afterwards restore
 * readerIndex and accessMode. Commit and Rollback release all commands, datasets and direct-access
 * slots before ending the transaction.
 */
using System.Data;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System;
using System.Text;

namespace SyvoTo
{
    public partial class DatabaseManager
    {
        /// <summary>
        /// Out-of-range and already released slots return unchanged. Otherwise the adapter and
        /// dataset are disposed if present, then the command, and the slot's column names, row
        /// position, current row and counts are reset. The slot is marked invalid but stays in the
        /// lists, so other indices keep their positions.
        /// </summary>
        public void DeleteDataset(int idx) {
			if (idx < 0) {
				return;
			}
			if (idx >= datasetCommands.Count) {
				return;
			}
			if (!datasetValid[idx]) {
				return;
			}

			if (datasetAdapters [idx] != null) {
				datasetAdapters [idx].Dispose ();
				datasetAdapters [idx] = null;
			}

			if (datasets [idx] != null) {
				datasets [idx].Dispose ();
				datasets [idx] = null;
			}

			datasetCommands [idx].Dispose ();
			datasetCommands [idx] = null;
			datasetValid [idx] = false;
			dataSetColumnNames [idx].Clear ();
			rowNumbers [idx] = 0;
			dataRows [idx] = null;

			columnCounts [idx] = 0;
			totalRowCounts [idx] = 0;
        }

        /// <summary>
        /// Applies the same teardown as DeleteDataset to each valid slot and skips invalid ones. A
        /// second call finds no valid slots and changes nothing.
        /// </summary>
        public void DeleteAllDatasets()
        {
            for (int i = 0; i < datasetCommands.Count; i++)
            {
				if (!datasetValid [i]) {
					continue;
				}
				if (datasetAdapters [i] != null) {
					datasetAdapters [i].Dispose ();
					datasetAdapters [i] = null;
				}
				if (datasets [i] != null) {
					datasets [i].Dispose ();
					datasets [i] = null;
				}

				datasetCommands[i].Dispose ();
				datasetCommands[i] = null;
				datasetValid[i] = false;
				dataSetColumnNames[i].Clear ();
				rowNumbers[i] = 0;
				dataRows[i] = null;

				columnCounts[i] = 0;
				totalRowCounts[i] = 0;
            }
        }

        /// <summary>
        /// The result set is closed and disposed before the validity check, so it is freed even for
        /// an invalid slot. Only a valid slot lowers directAccessCount, so the count drops once per
        /// slot however often this is called.
        /// </summary>
        public void DeleteDirectAccess(int idx)
        {
			if (idx < 0) {
				return;
			}
			if (idx >= directCommands.Count) {
				return;
			}
			if (resultSets [idx] != null) {
				resultSets [idx].Close ();
				resultSets [idx].Dispose ();
				resultSets [idx] = null;
			}
			if (!directValid [idx]) {
				return;
			}
			directAccessCount--;
			directCommands [idx].Dispose ();
			directCommands [idx] = null;
			directValid [idx] = false;
			directUpdateable [idx] = false;
            
        }

        /// <summary>
        /// Uses the same order as DeleteDirectAccess for every slot: result set first, then the
        /// command of each valid slot, with each valid slot lowering directAccessCount by one.
        /// </summary>
        public void DeleteAllDirectAccess()
        {
            for (int i = 0; i < directCommands.Count; i++)
            {
				if (resultSets [i] != null) {
					resultSets [i].Close ();
					resultSets [i].Dispose ();
					resultSets [i] = null;
				}
				if (!directValid [i]) {
					continue;
				}
				directAccessCount--;
				directCommands [i].Dispose ();
				directCommands [i] = null;
				directValid [i] = false;
				directUpdateable [i] = false;
            }
        }

        /// <summary>
        /// Call this before a run of AddParameter calls. ExecQuery binds everything left in
        /// fieldNames, so entries from the previous statement would otherwise be bound again. All
        /// value lists share one index per field, so they are emptied together.
        /// </summary>
        public void ClearParameters(string tableRef) {
            tableName = tableRef;
			fieldChanged.Clear ();
			dateValues.Clear ();
			decimalValues.Clear ();
			doubleValues.Clear ();
			charValues.Clear ();
			fieldInts.Clear ();
			fieldLongs.Clear ();
			fieldStrings.Clear ();
			fieldNames.Clear ();   
		}

        public void AddParameter(string name, string value) {
            // LoadFieldType fills fieldType, which picks the branch. A column type the overload
            // does not accept throws before AddField runs, so no partial entry is left behind. The
            // value goes into the list that ExecQuery reads for that type.
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.FString:
			case DatabaseManager.DataType.String:
			case DatabaseManager.DataType.Ilink:
			case DatabaseManager.DataType.Memo:
			case DatabaseManager.DataType.Hlink:
				int idx = AddField (name);
				fieldStrings [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
            }
        }		
		/// <summary>
		/// Money and Number columns both take decimals, and ExecQuery binds both from
		/// decimalValues.
		/// </summary>
		public void AddParameter( string name, decimal value ) {
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.Money:
			case DatabaseManager.DataType.Number:
				int idx = AddField (name);
				decimalValues [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
            }            
        }		
		/// <summary>
		/// Int8, Int16 and Int32 values go to fieldInts, and Int64 values go to fieldLongs,
		/// matching the list ExecQuery reads for each type. For Int16 and Int8, ExecQuery narrows
		/// the stored int with a cast when it binds.
		/// </summary>
		public void AddParameter( string name, int value ) {
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.Int16:
				int idx = AddField (name);
				fieldInts [idx] = value;
				break;
			case DatabaseManager.DataType.Int32:
				idx = AddField (name);
				fieldInts [idx] = value;
				break;
			case DatabaseManager.DataType.Int64:
				idx = AddField (name);
				fieldLongs [idx] = value;
				break;
			case DatabaseManager.DataType.Int8:
				idx = AddField (name);
				fieldInts [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
            }  
        }		
		/// <summary>
		/// Uses the same routing as the int overload. A short always fits every accepted list.
		/// </summary>
		public void AddParameter( string name, short value ) {
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.Int16:
				int idx = AddField (name);
				fieldInts [idx] = value;
				break;
			case DatabaseManager.DataType.Int32:
				idx = AddField (name);
				fieldInts [idx] = value;
				break;
			case DatabaseManager.DataType.Int64:
				idx = AddField (name);
				fieldLongs [idx] = value;
				break;
			case DatabaseManager.DataType.Int8:
				idx = AddField (name);
				fieldInts [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
            }  
        }		
		/// <summary>
		/// Uses the same routing as the int overload.
		/// </summary>
		public void AddParameter(string name, byte value) {
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.Int16:
				int idx = AddField (name);
				fieldInts [idx] = value;
				break;
			case DatabaseManager.DataType.Int32:
				idx = AddField (name);
				fieldInts [idx] = value;
				break;
			case DatabaseManager.DataType.Int64:
				idx = AddField (name);
				fieldLongs [idx] = value;
				break;
			case DatabaseManager.DataType.Int8:
				idx = AddField (name);
				fieldInts [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
            }  
        }		
		/// <summary>
		/// Only Int64 columns accept a long, since the other integer types are stored in the int
		/// list.
		/// </summary>
		public void AddParameter( string name,long value ) {
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.Int64:
				int idx = AddField (name);
				fieldLongs [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
            }              
        }		
		/// <summary>
		/// Booleans are stored in fieldChanged, which ExecQuery binds as Bit.
		/// </summary>
		public void AddParameter( string name,bool value ){
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.Bool:
				int idx = AddField (name);
				fieldChanged [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
            }              
        }		
		public void AddParameter(string name, double value ){
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.Double:
				int idx = AddField (name);
				doubleValues [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
			}
		}		
		public void AddParameter( string name, char value) {
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.Char:
				int idx = AddField (name);
				charValues [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
			}
		}		
		public void AddParameter( string name, DateTime value ) {

            // A value equal to Common.NoDate() is later bound as DBNull instead of a date.
            LoadFieldType(name);
            switch (fieldType) {
			case DatabaseManager.DataType.DateTime:
				int idx = AddField (name);
				dateValues [idx] = value;
				break;
			default:
				throw new System.Exception (Embedded.StringTable.GetString (41928));
			}
		}


        /// <summary>
        /// Only one transaction may be open at a time. A second call throws inside the try, so it
        /// returns false with the message in lastError and leaves the open transaction alone.
        /// useTransaction is set only after BeginTransaction succeeds.
        /// </summary>
        public bool StartTransaction() {

			bool retval = true;
			lastError = string.Empty;
			try {
				if (useTransaction) {
					throw new Exception (Embedded.StringTable.GetString (41975));
				}        
				activeTransaction = connection.BeginTransaction ();
				useTransaction = true;
			} catch (Exception e) {
				lastError = e.Message;
				retval = false;
			}
			return retval;
		}		
		/// <summary>
		/// Returns without action when no transaction is open. Commands, datasets and direct-access
		/// slots are released first, so nothing opened under the transaction outlives it. Immediate
		/// makes SQL Server CE flush the commit at once, while Deferred lets it flush later.
		/// </summary>
		public void Commit(bool immediate) {
			if (!useTransaction) {
				return;
			}
			DeleteAllCommands ();
			DeleteAllDatasets ();
			DeleteAllDirectAccess ();

			if (immediate) {
				activeTransaction.Commit (CommitMode.Immediate);
			} else {
				activeTransaction.Commit (CommitMode.Deferred);
			}

			activeTransaction.Dispose ();
			activeTransaction = null;
			useTransaction = false;
        }		
		/// <summary>
		/// Mirrors Commit: it releases everything, then rolls back and clears the transaction
		/// state.
		/// </summary>
		public void Rollback() {
			if (!useTransaction) {
				return;
			}
			DeleteAllCommands ();
			DeleteAllDatasets ();
			DeleteAllDirectAccess ();
			activeTransaction.Rollback ();
			activeTransaction.Dispose ();
			activeTransaction = null;
			useTransaction = false;
        }

		/// <summary>
		/// While isReadOnly is true, ExecQuery calls ExecuteNonQuery and stores the affected rows
		/// in pendingCount. The flag is reset afterwards, so later ExecQuery calls open readers
		/// again. With stats enabled, dataWrites and, inside ExecQuery, dataReads both increase.
		/// Returns CommandError on failure.
		/// </summary>
		public int ExecCommand(string statement) {
			if (enableStats) {
				dataWrites++;
			}
			isReadOnly = true;
			accessMode = DataAccess.Query;
			bool retcode = ExecQuery (statement);
			isReadOnly = false;
			if (!retcode) {
				return CommandError;
			}
			return pendingCount;
        }

		/// <summary>
		/// Runs the statement on the slot selected by readerIndex after ValidateReader. Parameters
		/// are rebuilt from fieldNames on every call, and each parameter's name is formatted from
		/// its index, so the i-th added field becomes the i-th parameter. On error it returns false
		/// with a path-specific prefix in lastError.
		/// </summary>
		public bool ExecQuery(string statement){
			if (isReadOnly) {
				resultSetCount++;
			} else {
				tableCount++;
			}
			accessMode = DataAccess.Query;
			ValidateReader ();
            lastError = string.Empty;
			int idx = readerIndex;
			bool retVal = true;

			if (enableStats) {
				dataReads++;
			}

			// A slot holds one reader at a time, so the previous reader and its column list are
			// dropped before the command is reused.
			if (readers [idx] != null) {
				readers [idx].Close ();
				commandParameters [idx].Clear ();
				readers [idx].Dispose ();
				readers [idx] = null;
			}


			try {
				readerCommands [idx].Connection = connection;
				readerCommands [idx].CommandText = statement;
				readerCommands [idx].CommandType = System.Data.CommandType.Text;
				readerCommands [idx].Parameters.Clear ();

				// fieldType is a shared field that each lookup overwrites, so it is reloaded for
				// every field before binding. A type the switch does not list adds no parameter.
				for (int i = 0; i < fieldNames.Count; ++i) {
					LoadFieldType (fieldNames [i]);
					switch (fieldType) {
					case DatabaseManager.DataType.Bool:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.Bit)).Value = fieldChanged [i];
						break;
					case DatabaseManager.DataType.DateTime:
						// Common.NoDate() marks "no date", which the database receives as NULL.
						if (dateValues [i] == Common.NoDate ()) {
							readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.DateTime)).Value = System.DBNull.Value;
						} else {
							readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.DateTime)).Value = dateValues [i];
						}
						break;
					case DatabaseManager.DataType.Double:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.Float)).Value = doubleValues [i];
						break;
					case DatabaseManager.DataType.Char:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.NChar, fieldSize)).Value = charValues [i];
						break;
					case DatabaseManager.DataType.FString:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.NChar, fieldSize)).Value = fieldStrings [i];
						break;
					case DatabaseManager.DataType.Int16:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.SmallInt)).Value = (short)fieldInts [i];
						break;
					case DatabaseManager.DataType.Int32:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.Int)).Value = fieldInts [i];
						break;
					case DatabaseManager.DataType.Int64:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.BigInt)).Value = fieldLongs [i];
						break;
					case DatabaseManager.DataType.Int8:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.TinyInt)).Value = (byte)fieldInts [i];
						break;
					case DatabaseManager.DataType.Number:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.Decimal, fieldSize)).Value = decimalValues [i];
						break;
					case DatabaseManager.DataType.Money:
						readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.Money, fieldSize)).Value = decimalValues [i];
						break;
					case DatabaseManager.DataType.String:
					case DatabaseManager.DataType.Ilink:
					case DatabaseManager.DataType.Calc:
					case DatabaseManager.DataType.Memo:
					case DatabaseManager.DataType.Hlink:
						// A string longer than fieldSize throws, for example 12 characters when
						// fieldSize is 10. The message names the field and value, and the catch
						// below turns it into a false return. An empty string is bound as DBNull
						// rather than as empty text.
						if (fieldStrings [i].Length > fieldSize) {
							throw new System.Exception (Embedded.StringTable.GetString (42081) + fieldNames [i] + Embedded.StringTable.GetString (42120) + fieldStrings [i]);
						}
						if (fieldStrings [i].Length == 0) {
							readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.DateTime)).Value = System.DBNull.Value;
						} else {
							readerCommands [idx].Parameters.Add (new SqlCeParameter (System.String.Format (Embedded.StringTable.GetString (42064), i), SqlDbType.NVarChar, fieldSize)).Value = fieldStrings [i];
						}
						break;
					}
				}

				// A non-query leaves no reader open. The reader path counts the open reader in
				// openReaderCount.
				if (isReadOnly) {
					pendingCount = readerCommands [idx].ExecuteNonQuery ();
				} else {
					readers [idx] = readerCommands [idx].ExecuteReader ();
					openReaderCount++;

					// Column names are recorded in ordinal order, so position i in
					// commandParameters[idx] names reader column i.
					commandParameters [idx].Clear ();
					for (int i = 0; i < readers [idx].FieldCount; ++i) {
						int cx = commandParameters [idx].Add (readers [idx].GetName (i));
					}
				}
			} catch (Exception e) {
				if (isReadOnly) {
					lastError = Embedded.StringTable.GetString (42143) + e.Message;
				} else {
					lastError = Embedded.StringTable.GetString (42170) + e.Message;
				}
				retVal = false;
			}


			return retVal;
        }
		/// <summary>
		/// Reads a row count from the first row of the result. It returns 0 when there is no row
		/// and -1 on any failure, with a prefix added to lastError. readerIndex and accessMode are
		/// saved first and restored on every path, so the caller's slot stays selected after the
		/// temporary command.
		/// </summary>
		public int ExecTableCount( string tableName, string fieldName ) {

			DataAccess currentDataAccess = accessMode;
			int currentCommand = readerIndex;
			accessMode = DataAccess.Query;

			int idx = -1;
			lastError = string.Empty;
			int retVal;
			try{
				idx = CreateCommand();
				if ( idx < 0 ) {
					throw new System.Exception( lastError );
				}
				string sql = Embedded.StringTable.GetString (42193)+fieldName+Embedded.StringTable.GetString (42220)+tableName;
				ClearParameters( tableName );
				if (!ExecQuery(sql)) {
					throw new System.Exception( lastError );
				}
				if (NextRow()) {
					retVal = GetCount();
				} else {
					retVal = 0;
				}
				// The temporary command is deleted on success. In the catch it is deleted only if
				// CreateCommand returned a valid index.
				DeleteCommand( idx );
			}catch( Exception e ){
				if( idx >= 0 ) {
					DeleteCommand( idx );
				}
				lastError = Embedded.StringTable.GetString (42235) + e.Message;
				retVal = -1;
			}
			readerIndex = currentCommand;
			accessMode = currentDataAccess;
			return retVal;
		}

		/// <summary>
		/// Works like ExecTableCount but runs the caller's full query. The catch swallows the
		/// exception without setting lastError, so -1 is the only sign of failure. Every return
		/// path deletes the temporary command and restores readerIndex and accessMode.
		/// </summary>
		public int ExecQueryCount( string table, string query ) {
			int curr = readerIndex;
			DataAccess currAccess = accessMode;
			int idx = -1;
			try{
				idx = CreateCommand();
				if ( idx < 0 ) {
					readerIndex = curr;
					accessMode = currAccess;
					return -1;
				}
				ClearParameters( table );
				if (!ExecQuery(query)) {
					DeleteCommand( idx );
					readerIndex = curr;
					accessMode = currAccess;
					return -1;
				}
				if (!NextRow()) {
					DeleteCommand( idx );
					readerIndex = curr;
					accessMode = currAccess;
					return 0;
				}
				int retVal = GetCount();
				DeleteCommand( idx );
				readerIndex = curr;
				accessMode = currAccess;
				return retVal;
			}catch{
				if( idx >= 0 ) {
					DeleteCommand( idx );
				}
				readerIndex = curr;
				accessMode = currAccess;
				return -1;
			}
		}
        
		/// <summary>
		/// Reads a count from the next row of the current reader, so a query must already have run.
		/// Returns 0 when there are no more rows.
		/// </summary>
		public int QuickCount() {        
			if( NextRow() ) {
				return GetCount();
			}
			return 0;
		}
        /// <summary>
        /// Switches to dataset mode and validates the current dataset, then copies its column names
        /// into a new array. Changes to the array do not affect dataSetColumnNames.
        /// </summary>
        public string[] GetDataSetFields() {            
			lastError = string.Empty;
			accessMode = DataAccess.Dataset;
			ValidateDataSet ();
			string[] retList = new string[dataSetColumnNames[datasetIndex].Count];
			for (int i = 0; i < dataSetColumnNames [datasetIndex].Count; ++i) {
				retList [i] = dataSetColumnNames [datasetIndex] [i];
			}
			return retList;
        }

		/// <summary>
		/// The parameter hides the class's fieldNames list, so these lines clear and fill only the
		/// caller's list.
		/// </summary>
		public void GetDataSetFields( List<string> fieldNames ) {            
			lastError = string.Empty;
			accessMode = DataAccess.Dataset;
			ValidateDataSet ();

			fieldNames.Clear ();
			for (int i = 0; i < dataSetColumnNames [datasetIndex].Count; ++i) {                
				fieldNames.Add (dataSetColumnNames [datasetIndex] [i]);
			}
        }
    }
}
