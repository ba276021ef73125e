/*
 * Wraps a SQL Server Compact connection and hands out numbered handles of three kinds: query
 * commands with data readers, dataset commands that fill a DataSet, and TableDirect cursors over
 * an indexed table. Each kind keeps its state in a group of parallel lists that share one slot
 * number. Deleting a handle does not remove list entries; it marks the slot free, and the next
 * create of that kind reuses the lowest free slot, so other slot numbers stay stable. Each create
 * method makes its new slot the current one (readerIndex, datasetIndex or directIndex), and
 * members such as RowNumber, TotalRows and FieldCount act only on the current slot. Callers
 * therefore switch handles through CommandIndex, DatasetIndex or DTAIndex before using them.
 * Create failures return -1 and leave text in ErrorMessage instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlServerCe;
using System.Data;

using Embedded;

namespace SyvoTo
{
	public partial class DatabaseManager
	{
		#region Private_fields
		private const string ProtectedValueA = "wOx9EHLOnF0K1SDO/YGMbbqlotdKnYJkL2SwIXMQpTENeOsh+vsLov4q9KQC7g+o7piYQrzkK/H+G0qXINfZh0P4oYyvoPA3kQMZhuRCVy2NjWySLkZ7vA==";
		private const string ProtectedValueB = "wOx9EHLOnF3dMOAPk4tBj/hXSl9muHA3pLMMG61Aq8EXDERvKkDre4tkwc9kcMYPwgkjRSBrN5jwwoC4ms80Rg==";
		// Connection-string template, encoded for DataStore.ES2NS: {0} = database path, {1} = password.
		private const string EncodedConnectionTemplate = "G9C6bdSNAKDnh1npnJzy0gZZKC3bpHEdxDemFalPDXc=";
		public const int CommandError = -99999;
		private bool schemaLoaded;
		/// <summary>
		/// directAccessCount and commandCount rise in CreateDirectAccess and CreateCommand and fall
		/// in the delete methods. openReaderCount falls when a delete closes a reader.
		/// </summary>
		private int directAccessCount;
		private int commandCount;
		private int tableCount;
		private int resultSetCount;
		private int openReaderCount;
		private bool isBusy;
		private SqlCeCommand command;
		private SqlCeResultSet resultSet;
		/// <summary>
		/// When useTransaction is set, each command, dataset command and direct cursor created
		/// afterwards is enlisted in this transaction at creation time; handles created earlier are
		/// not touched by these methods.
		/// </summary>
		private SqlCeTransaction activeTransaction;
		private SqlCeUpdatableRecord updatableRecord;
		private bool useTransaction;
		private string connectionString;
		private SqlCeConnection connection;
		private string lastError;
		private bool isOpen;
		private int schemaMajor;
		private int schemaBuild;
		private bool isReadOnly;
		private int pendingCount;
		/// <summary>
		/// Each create method switches this to the kind of handle it made, so Mode reports the last
		/// kind created unless a caller sets it.
		/// </summary>
		private DatabaseManager.DataAccess accessMode;
		private string lookupKey;
		private string dateFormat;
		private decimal copyFactor;
		private int copyDecimals;
		private bool enableStats;
		private int dataReads;
		private int dataWrites;
		private List<DatabaseManager.SchemaField> schemaFields;
		private List<DatabaseManager.SchemaIndex> schemaIndexes;
		private List<string> fieldKeys;
		private List<string> directAccessKeys;
		/// <summary>
		/// Direct cursor group: directCommands, resultSets, directValid and directUpdateable are
		/// parallel lists indexed by slot, and directIndex picks the current one.
		/// </summary>
		private int directIndex;
		private List<SqlCeCommand> directCommands;
		private List<SqlCeResultSet> resultSets;
		private List<bool> directValid;
		private List<bool> directUpdateable;
		/// <summary>
		/// Query command group: readerCommands, commandInUse, readers and commandParameters are
		/// parallel lists indexed by slot, and readerIndex picks the current one.
		/// </summary>
		private int readerIndex;
		private List<SqlCeCommand> readerCommands;
		private List<bool> commandInUse;
		private List<SqlCeDataReader> readers;
		private List<StringCollection> commandParameters;
		/// <summary>
		/// Dataset group: datasetCommands, datasetAdapters, datasets, datasetValid,
		/// dataSetColumnNames, dataRows, rowNumbers, totalRowCounts and columnCounts are parallel
		/// lists indexed by datasetIndex.
		/// </summary>
		private int datasetIndex;
		private List<SqlCeCommand> datasetCommands;
		private List<SqlCeDataAdapter> datasetAdapters;
		private List<DataSet> datasets;
		private List<bool> datasetValid;
		private List<StringCollection> dataSetColumnNames;
		private List<DataRow> dataRows;
		private List<int> rowNumbers;
		private List<int> totalRowCounts;
		private List<int> columnCounts;
		private DatabaseManager.DataType fieldType;
		private int fieldSize;
		private int fieldPrecision;
		private StringCollection fieldNames;
		private List<bool> fieldChanged;
		private List<int> fieldInts;
		private List<long> fieldLongs;
		private List<string> fieldStrings;
		private List<double> doubleValues;
		private List<char> charValues;
		private List<decimal> decimalValues;
		private List<DateTime> dateValues;
		private List<short> shortValues;
		private List<byte> byteValues;
		private string tableName;
		private DatabaseManager.DBSMEventDelegate databaseEventHandlers;
		#endregion
		/// <summary>
		/// The Synchronized accessors lock on this instance, so concurrent subscribe and
		/// unsubscribe calls cannot lose a handler from the combined delegate.
		/// </summary>
		public event DatabaseManager.DBSMEventDelegate DBSMEvent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.databaseEventHandlers += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.databaseEventHandlers -= value;
			}
		}
		public static void Copy(DatabaseManager.SchemaField src, ref DatabaseManager.SchemaField tar)
		{
			tar.Field = src.Field;
			tar.Nullable = src.Nullable;
			tar.Precision = src.Precision;
			tar.Size = src.Size;
			tar.Table = src.Table;
			tar.Type = src.Type;
		}
		/// <summary>
		/// Fields is copied element by element into tar's own list, which is created when null and
		/// cleared when present, so later changes to src.Fields do not show up in tar. A null
		/// src.Fields throws from the foreach.
		/// </summary>
		public static void Copy(DatabaseManager.SchemaIndex src, ref DatabaseManager.SchemaIndex tar)
		{
			tar.AscDec = src.AscDec;
			if (tar.Fields == null)
			{
				tar.Fields = new List<string>();
			}
			else
			{
				tar.Fields.Clear();
			}
			foreach (string value in src.Fields)
			{
				tar.Fields.Add(value);
			}
			tar.Index = src.Index;
			tar.Primary = src.Primary;
			tar.Table = src.Table;
			tar.Unique = src.Unique;
		}
		/// <summary>
		/// Private alias for tableName, which the constructor sets to empty.
		/// </summary>
		private string DefaultText
		{
			get
			{
				return this.tableName;
			}
			set
			{
				this.tableName = value;
			}
		}
		/// <summary>
		/// The setter ignores values outside 0..TotalRows-1, and also ignores any value when the
		/// current slot has no DataSet. Otherwise it caches the matching row of the first table in
		/// dataRows. Example: with TotalRows 5, setting 2 selects Tables[0].Rows[2], while setting
		/// 5 or -1 leaves the position unchanged.
		/// </summary>
		public int RowNumber
		{
			set
			{
				this.ValidateDataSet();
				if (value >= 0 && value < this.totalRowCounts[this.datasetIndex] && this.datasets[this.datasetIndex] != null)
				{
					this.rowNumbers[this.datasetIndex] = value;
					this.dataRows[this.datasetIndex] = this.datasets[this.datasetIndex].Tables[0].Rows[this.rowNumbers[this.datasetIndex]];
				}
			}
			get
			{
				this.ValidateDataSet();
				return this.rowNumbers[this.datasetIndex];
			}
		}
		public int TotalRows
		{
			get
			{
				this.ValidateDataSet();
				return this.totalRowCounts[this.datasetIndex];
			}
		}
		public int TotalCols
		{
			get
			{
				this.ValidateDataSet();
				return this.columnCounts[this.datasetIndex];
			}
		}
		public DatabaseManager.DataAccess Mode
		{
			get
			{
				return this.accessMode;
			}
			set
			{
				this.accessMode = value;
			}
		}
		/// <summary>
		/// The getter returns the current command slot, or -1 when that slot is out of range or has
		/// been deleted. The setter silently ignores out-of-range values but accepts a freed slot,
		/// which the getter then reports as -1.
		/// </summary>
		public int CommandIndex
		{
			get
			{
				int result;
				if (this.readerIndex >= 0 && this.readerIndex < this.readerCommands.Count)
				{
					if (this.commandInUse[this.readerIndex])
					{
						result = this.readerIndex;
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = -1;
				}
				return result;
			}
			set
			{
				if (value >= 0 && value < this.readerCommands.Count)
				{
					this.readerIndex = value;
				}
			}
		}
		/// <summary>
		/// Same rule as CommandIndex, applied to the dataset slots and datasetValid.
		/// </summary>
		public int DatasetIndex
		{
			get
			{
				int result;
				if (this.datasetIndex >= 0 && this.datasetIndex < this.datasetCommands.Count)
				{
					if (this.datasetValid[this.datasetIndex])
					{
						result = this.datasetIndex;
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = -1;
				}
				return result;
			}
			set
			{
				if (value >= 0 && value < this.datasetCommands.Count)
				{
					this.datasetIndex = value;
				}
			}
		}
		/// <summary>
		/// Same rule as CommandIndex, applied to the direct cursor slots and directValid.
		/// </summary>
		public int DTAIndex
		{
			get
			{
				int result;
				if (this.directIndex >= 0 && this.directIndex < this.directCommands.Count)
				{
					if (this.directValid[this.directIndex])
					{
						result = this.directIndex;
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = -1;
				}
				return result;
			}
			set
			{
				if (value >= 0 && value < this.directCommands.Count)
				{
					this.directIndex = value;
				}
			}
		}
		/// <summary>
		/// Reads the reader in the current command slot. It throws when that slot has a command but
		/// no reader yet, as it does right after CreateCommand.
		/// </summary>
		public int FieldCount
		{
			get
			{
				this.ValidateReader();
				if (this.readers[this.readerIndex] == null)
				{
					throw new Exception("No record to get field count from.");
				}
				return this.readers[this.readerIndex].FieldCount;
			}
		}
		public int SchemaMajor
		{
			get
			{
				return this.schemaMajor;
			}
		}
		/// <summary>
		/// Backed by schemaBuild; no separate minor number is stored.
		/// </summary>
		public int SchemaMinor
		{
			get
			{
				return this.schemaBuild;
			}
		}
		public string ErrorMessage
		{
			get
			{
				return this.lastError;
			}
		}
		public bool Opened
		{
			get
			{
				return this.isOpen;
			}
		}
		/// <summary>
		/// Setting this property to either value zeroes DataReads and DataWrites, so toggling it
		/// starts a fresh count.
		/// </summary>
		public bool EnableStats
		{
			get
			{
				return this.enableStats;
			}
			set
			{
				this.enableStats = value;
				this.dataWrites = 0;
				this.dataReads = 0;
			}
		}
		public int DataReads
		{
			get
			{
				return this.dataReads;
			}
			set
			{
				this.dataReads = value;
			}
		}
		public int DataWrites
		{
			get
			{
				return this.dataWrites;
			}
			set
			{
				this.dataWrites = value;
			}
		}
		public bool SchemaLoaded
		{
			get
			{
				return this.schemaLoaded;
			}
		}
		/// <summary>
		/// Starts closed, in Query mode, with every handle list empty. No connection is created
		/// here. lookupKey and dateFormat come from StringTable entries.
		/// </summary>
		public DatabaseManager()
		{
			this.schemaLoaded = false;
			this.commandCount = 0;
			this.directAccessCount = 0;
			this.tableCount = 0;
			this.resultSetCount = 0;
			this.openReaderCount = 0;
			this.enableStats = false;
			this.dataReads = 0;
			this.dataWrites = 0;
			this.tableName = string.Empty;
			this.isBusy = false;
			this.databaseEventHandlers = null;
			this.accessMode = DatabaseManager.DataAccess.Query;
			this.isReadOnly = false;
			this.command = null;
			this.resultSet = null;
			this.useTransaction = false;
			this.lookupKey = StringTable.GetString(4066);
			this.dateFormat = StringTable.GetString(18304);
			this.isOpen = false;
			this.lastError = string.Empty;
			this.schemaMajor = 0;
			this.schemaBuild = 0;
			this.schemaFields = new List<DatabaseManager.SchemaField>();
			this.schemaIndexes = new List<DatabaseManager.SchemaIndex>();
			this.fieldKeys = new List<string>();
			this.directAccessKeys = new List<string>();
			this.commandInUse = new List<bool>();
			this.readerCommands = new List<SqlCeCommand>();
			this.directValid = new List<bool>();
			this.directUpdateable = new List<bool>();
			this.directCommands = new List<SqlCeCommand>();
			this.resultSets = new List<SqlCeResultSet>();
			this.fieldNames = new StringCollection();
			this.fieldChanged = new List<bool>();
			this.charValues = new List<char>();
			this.dateValues = new List<DateTime>();
			this.decimalValues = new List<decimal>();
			this.doubleValues = new List<double>();
			this.fieldInts = new List<int>();
			this.fieldLongs = new List<long>();
			this.fieldStrings = new List<string>();
			this.byteValues = new List<byte>();
			this.shortValues = new List<short>();
			this.readers = new List<SqlCeDataReader>();
			this.commandParameters = new List<StringCollection>();
			this.datasetCommands = new List<SqlCeCommand>();
			this.datasetValid = new List<bool>();
			this.dataSetColumnNames = new List<StringCollection>();
			this.datasets = new List<DataSet>();
			this.datasetAdapters = new List<SqlCeDataAdapter>();
			this.rowNumbers = new List<int>();
			this.dataRows = new List<DataRow>();
			this.columnCounts = new List<int>();
			this.totalRowCounts = new List<int>();
		}
		/// <summary>
		/// Returns the new slot number: the lowest freed slot if there is one, otherwise the next
		/// index. Example: with slots 0 and 2 in use and 1 deleted, it returns 1. A reused slot
		/// gets a fresh SqlCeCommand, no reader and an empty parameter list.
		/// </summary>
		public int CreateCommand()
		{
			this.accessMode = DatabaseManager.DataAccess.Query;
			this.lastError = string.Empty;
			int num = -1;
			try
			{
				for (int i = 0; i < this.readerCommands.Count; i++)
				{
					if (!this.commandInUse[i])
					{
						num = i;
						break;
					}
				}
				this.commandCount++;
				if (num >= 0)
				{
					this.readerCommands[num] = new SqlCeCommand();
					this.commandInUse[num] = true;
					this.readers[num] = null;
					this.commandParameters[num].Clear();
				}
				else
				{
					// No free slot: append one entry to each parallel list so readerCommands,
					// commandInUse, readers and commandParameters keep equal length.
					num = this.readerCommands.Count;
					this.readerCommands.Add(new SqlCeCommand());
					this.commandInUse.Add(true);
					this.readers.Add(null);
					this.commandParameters.Add(new StringCollection());
				}
				this.readerIndex = num;
				// Only the transaction is assigned here; this method does not give the command a
				// connection.
				if (this.useTransaction)
				{
					this.readerCommands[num].Transaction = this.activeTransaction;
				}
			}
			catch (Exception ex)
			{
				this.lastError = "EzDBSM::createCommand() unhandled exception: " + ex.Message;
				num = -1;
			}
			return num;
		}
		/// <summary>
		/// Returns the slot number or -1. A reused slot has its DataSet, column names, cached row
		/// and row and column counters reset to null, empty and zero.
		/// </summary>
		public int CreateDataset()
		{
			this.accessMode = DatabaseManager.DataAccess.Dataset;
			this.lastError = string.Empty;
			int num = -1;
			try
			{
				// Same slot reuse as CreateCommand, but over the dataset lists, which are indexed
				// by datasetIndex.
				for (int i = 0; i < this.datasetCommands.Count; i++)
				{
					if (!this.datasetValid[i])
					{
						num = i;
						break;
					}
				}
				if (num >= 0)
				{
					this.datasetCommands[num] = new SqlCeCommand();
					this.datasetValid[num] = true;
					this.datasets[num] = null;
					this.dataSetColumnNames[num].Clear();
					this.dataRows[num] = null;
					this.columnCounts[num] = 0;
					this.totalRowCounts[num] = 0;
					this.rowNumbers[num] = 0;
				}
				else
				{
					num = this.datasetCommands.Count;
					this.datasetCommands.Add(new SqlCeCommand());
					this.datasetValid.Add(true);
					this.datasets.Add(null);
					// Every dataset list gets one entry here, keeping them all the same length as
					// datasetCommands.
					this.datasetAdapters.Add(null);
					this.dataSetColumnNames.Add(new StringCollection());
					this.dataRows.Add(null);
					this.columnCounts.Add(0);
					this.totalRowCounts.Add(0);
					this.rowNumbers.Add(0);
				}
				if (this.useTransaction)
				{
					this.datasetCommands[num].Transaction = this.activeTransaction;
				}
				// datasetIndex is set last, so a failed creation leaves the previous current
				// dataset selected.
				this.datasetIndex = num;
			}
			catch (Exception ex)
			{
				this.lastError = "EzDBSM::createDataset() unhandled exception: " + ex.Message;
				num = -1;
			}
			return num;
		}
		/// <summary>
		/// Opens a read-only scrollable cursor through the three-argument overload.
		/// </summary>
		public int CreateDirectAccess(string tableName, string keyName)
		{
			return this.CreateDirectAccess(tableName, keyName, false);
		}
		/// <summary>
		/// Returns the slot of a new TableDirect cursor over tableName, ordered by the index
		/// keyName and opened at once on the current connection. Passing updateable adds
		/// ResultSetOptions.Updatable to the cursor.
		/// </summary>
		public int CreateDirectAccess(string tableName, string keyName, bool updateable)
		{
			this.accessMode = DatabaseManager.DataAccess.Direct;
			this.lastError = string.Empty;
			int result;
			try
			{
				// A direct cursor may only be opened on a table and index pair already registered
				// in directAccessKeys as "table.key"; an unknown pair fails with -1 and lastError
				// set.
				int num = this.directAccessKeys.IndexOf(tableName + "." + keyName);
				if (num < 0)
				{
					throw new Exception("Index ends up negative for table " + tableName + " and primary key " + keyName);
				}
				// The registry lookup result is only a gate, so num is reused here to search for a
				// free slot.
				num = -1;
				for (int i = 0; i < this.directCommands.Count; i++)
				{
					if (!this.directValid[i])
					{
						num = i;
						break;
					}
				}
				// Counted before ExecuteResultSet runs, which is why the append branch's catch
				// decrements it again.
				this.directAccessCount++;
				if (num >= 0)
				{
					this.directCommands[num] = new SqlCeCommand();
					this.directValid[num] = true;
					this.resultSets[num] = null;
					this.directUpdateable[num] = false;
					this.directCommands[num].CommandText = tableName;
					this.directCommands[num].CommandType = CommandType.TableDirect;
					this.directCommands[num].IndexName = keyName;
					this.directCommands[num].Connection = this.connection;
					if (this.useTransaction)
					{
						this.directCommands[num].Transaction = this.activeTransaction;
					}
					if (updateable)
					{
						this.resultSets[num] = this.directCommands[num].ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable);
					}
					else
					{
						this.resultSets[num] = this.directCommands[num].ExecuteResultSet(ResultSetOptions.Scrollable);
					}
				}
				else
				{
					num = this.directCommands.Count;
					this.directCommands.Add(new SqlCeCommand());
					this.directValid.Add(true);
					this.directUpdateable.Add(false);
					this.resultSets.Add(null);
					this.directCommands[num].CommandText = tableName;
					this.directCommands[num].CommandType = CommandType.TableDirect;
					this.directCommands[num].IndexName = keyName;
					this.directCommands[num].Connection = this.connection;
					if (this.useTransaction)
					{
						this.directCommands[num].Transaction = this.activeTransaction;
					}
					try
					{
						if (updateable)
						{
							// In the append branch every list gets its entry before ExecuteResultSet
							// runs; if it throws, the command is disposed and the slot is released.
							this.resultSets[num] = this.directCommands[num].ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable);
						}
						else
						{
							this.resultSets[num] = this.directCommands[num].ExecuteResultSet(ResultSetOptions.Scrollable);
						}
					}
					catch
					{
						this.directCommands[num].Dispose();
						this.directCommands[num] = null;
						this.directValid[num] = false;
						this.directAccessCount--;
						throw;
					}
				}
				// The new slot becomes the current direct cursor only on success; on failure
				// directIndex keeps its previous value.
				this.directIndex = num;
				this.accessMode = DatabaseManager.DataAccess.Direct;
				result = num;
			}
			catch (Exception ex)
			{
				this.lastError = "EzDBSM::createDTA() unhandled exception: " + ex.Message;
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// Closes and disposes the slot's reader before its command, then marks the slot free for
		/// CreateCommand to reuse. List entries are kept, so other slot numbers stay valid.
		/// Out-of-range indices are ignored, and a second call on the same slot does nothing
		/// because both checks fail. readerIndex is not changed.
		/// </summary>
		public void DeleteCommand(int idx)
		{
			if (idx >= 0 && idx < this.readerCommands.Count)
			{
				if (this.readers[idx] != null)
				{
					this.openReaderCount--;
					this.readers[idx].Close();
					this.readers[idx].Dispose();
					this.readers[idx] = null;
				}
				if (this.commandInUse[idx])
				{
					this.commandCount--;
					this.readerCommands[idx].Dispose();
					this.readerCommands[idx] = null;
					this.commandInUse[idx] = false;
					this.commandParameters[idx].Clear();
				}
			}
		}
		/// <summary>
		/// Runs DeleteCommand's steps on every slot. The lists keep their length, so later
		/// CreateCommand calls reuse slots from 0 upward.
		/// </summary>
		public void DeleteAllCommands()
		{
			for (int i = 0; i < this.readerCommands.Count; i++)
			{
				if (this.readers[i] != null)
				{
					this.openReaderCount--;
					this.readers[i].Close();
					this.readers[i].Dispose();
					this.readers[i] = null;
				}
				if (this.commandInUse[i])
				{
					this.commandCount--;
					this.readerCommands[i].Dispose();
					this.readerCommands[i] = null;
					this.commandInUse[i] = false;
					this.commandParameters[i].Clear();
				}
			}
		}
	}
}
