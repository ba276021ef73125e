/*
 * Moves data between callers and a SQL Server Compact database through three sets of
 * index-selected slots. ExecDataset fills a disconnected DataSet from a parameterized statement,
 * NextRow and CloseQuery step through and release a data reader, and the DA methods with the
 * SetValue and AddValue overloads work on an updatable result set. On the result set, the DA
 * navigation methods position the cursor and SetValue writes columns of the current row before
 * DAUpdate, while DANewRecord creates a separate record that AddValue fills and DAInsert stores.
 * Overloads taking a field name resolve the column and its type through GetFieldInfo and reject
 * mismatched value types; overloads taking a column number write straight through without
 * checking.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;
using System.Data.SqlTypes;

namespace SyvoTo
{
    public partial class DatabaseManager
    {
        /// <summary>
        /// Fills an in-memory DataSet for the slot at datasetIndex, using one parameter per entry
        /// in fieldNames. Returns false and sets lastError instead of throwing on failure; the
        /// previous dataset for that slot is already gone by then.
        /// </summary>
        public bool ExecDataset(string statement, string table)
        {
            // These fields change before anything can fail, so tableName and accessMode keep the
            // new values even when the method returns false.
            tableName = table;
            lastError = string.Empty;
            accessMode = DataAccess.Dataset;
            // ValidateDataSet runs before datasetIndex is read, and the index is copied once so
            // every step below works on the same slot.
            ValidateDataSet();
            int index = datasetIndex;
            bool ok = true;
            // Within this file a slot's DataSet is assigned only after its adapter, so a non-null
            // DataSet here comes with an adapter that also has to be disposed.
            if (datasets[index] != null)
            {
                datasetAdapters[index].Dispose();
                datasetAdapters[index] = null;
                datasets[index].Dispose();
                datasets[index] = null;
            }
            try
            {
                datasetCommands[index].Connection = connection;
                datasetCommands[index].CommandText = statement;
                datasetCommands[index].CommandType = System.Data.CommandType.Text;
                // The command object is reused for every call on this slot, so parameters from the
                // previous statement must be removed before new ones are added.
                datasetCommands[index].Parameters.Clear();
                // Each parameter name is built by formatting the loop index into a template from
                // the string table, so parameters line up with fieldNames by position. A field
                // type not handled by the switch adds no parameter, leaving a gap in that
                // numbering.
                for (int c = 0; c < fieldNames.Count; c++)
                {
                    // LoadFieldType is called for each field because the switch reads fieldType,
                    // and several branches read fieldSize, immediately afterwards.
                    LoadFieldType(fieldNames[c]);
                    switch (fieldType)
                    {
                        case DataType.Bool:
                            // The bit value comes from fieldChanged at this index, not from a
                            // separate array of boolean values.
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.Bit)).Value = fieldChanged[c];
                            break;
                        case DataType.DateTime:
                            // A date equal to Common.NoDate() is sent as DBNull. The cast to
                            // object is needed because DBNull and DateTime share no common type
                            // for the conditional operator.
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.DateTime)).Value = dateValues[c] == Common.NoDate() ? (object)DBNull.Value : dateValues[c];
                            break;
                        case DataType.Double:
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.Float)).Value = doubleValues[c];
                            break;
                        case DataType.Char:
                            // Char and FString both map to a fixed-length NChar of fieldSize; Char
                            // takes its value from charValues, FString from fieldStrings.
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.NChar, fieldSize)).Value = charValues[c];
                            break;
                        case DataType.FString:
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.NChar, fieldSize)).Value = fieldStrings[c];
                            break;
                        case DataType.Int16:
                            // Int16 and Int32 both read fieldInts; the same array feeds Int8 below
                            // through a byte cast.
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.SmallInt)).Value = fieldInts[c];
                            break;
                        case DataType.Int32:
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.Int)).Value = fieldInts[c];
                            break;
                        case DataType.Int64:
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.BigInt)).Value = fieldLongs[c];
                            break;
                        case DataType.Int8:
                            // The cast keeps only the low eight bits unless the build enables
                            // overflow checking; for example, 300 becomes 44.
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.TinyInt)).Value = (byte)fieldInts[c];
                            break;
                        case DataType.Number:
                            // Number and Money both read decimalValues and pass fieldSize as the
                            // parameter size.
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.Decimal, fieldSize)).Value = decimalValues[c];
                            break;
                        case DataType.Money:
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.Money, fieldSize)).Value = decimalValues[c];
                            break;
                        case DataType.String:
                        // These five field types are all stored as text, so they share one
                        // NVarChar parameter built from fieldStrings.
                        case DataType.Ilink:
                        case DataType.Calc:
                        case DataType.Memo:
                        case DataType.Hlink:
                            datasetCommands[index].Parameters.Add(new SqlCeParameter(string.Format(Embedded.StringTable.GetString(42064), c), SqlDbType.NVarChar, fieldSize)).Value = fieldStrings[c];
                            break;
                    }
                }
                datasetAdapters[index] = new SqlCeDataAdapter(datasetCommands[index]);
                datasets[index] = new DataSet();
                // Fill loads every row into memory at once; afterwards the row and column counts
                // come only from the first table.
                int recCount = datasetAdapters[index].Fill(datasets[index]);
                // Any exception raised from here on, for example when the statement produced no
                // table and Tables[0] does not exist, is turned into a false result by the catch
                // below.
                totalRowCounts[index] = datasets[index].Tables[0].Rows.Count;
                columnCounts[index] = datasets[index].Tables[0].Columns.Count;
                // Column names are rebuilt from scratch so the list matches this fill and not an
                // earlier one.
                dataSetColumnNames[index].Clear();
                foreach (DataColumn dc in datasets[index].Tables[0].Columns)
                {
                    dataSetColumnNames[index].Add(dc.ColumnName);
                }
                // The row reference for the slot is cleared so nothing from the previous DataSet
                // stays attached to it.
                dataRows[index] = null;
            }
            catch (Exception e)
            {
                // The exception message is appended to a fixed prefix from the string table,
                // giving callers one readable error string.
                lastError = Embedded.StringTable.GetString(42268) + e.Message;
                ok = false;
            }
            return ok;
        }
        /// <summary>
        /// Advances the reader in the current reader slot and returns false once rows run out.
        /// Throws when the slot holds no reader, for instance after CloseQuery has released it.
        /// </summary>
        public bool NextRow()
        {
            ValidateReader();
            if (readers[readerIndex] == null)
            {
                throw new Exception(Embedded.StringTable.GetString(42295));
            }
            return readers[readerIndex].Read();
        }
        public void CloseQuery()
        {
            // An out-of-range index or a slot not marked in use is ignored rather than treated as
            // an error.
            if (readerIndex < 0 || readerIndex >= readerCommands.Count)
            {
                return;
            }
            if (!commandInUse[readerIndex])
            {
                return;
            }
            // openReaderCount drops only when a reader is actually closed here, so calling
            // CloseQuery twice does not decrement it twice.
            if (readers[readerIndex] != null)
            {
                openReaderCount--;
                readers[readerIndex].Close();
                readers[readerIndex].Dispose();
                // Clearing the slot makes a later CloseQuery a no-op and makes NextRow throw
                // instead of reading a disposed reader.
                readers[readerIndex] = null;
            }
        }
        public void CloseDataset()
        {
            if (datasetIndex < 0 || datasetIndex >= datasetCommands.Count)
            {
                return;
            }
            // Slots not flagged in datasetValid are left alone, even if they hold a DataSet.
            if (!datasetValid[datasetIndex])
            {
                return;
            }
            if (datasets[datasetIndex] != null)
            {
                datasets[datasetIndex].Dispose();
                datasets[datasetIndex] = null;
                if (datasetAdapters[datasetIndex] != null)
                {
                    datasetAdapters[datasetIndex].Dispose();
                    datasetAdapters[datasetIndex] = null;
                }
            }
        }
        /// <summary>
        /// Starts an insert by creating a blank record in updatableRecord for the current result
        /// set; the AddValue overloads fill it and DAInsert stores it. Calling this again replaces
        /// any earlier record that was not inserted.
        /// </summary>
        public void DANewRecord()
        {
            ValidateCommand();
            updatableRecord = resultSets[directIndex].CreateRecord();
        }
        public void DAInsert()
        {
            ValidateCommand();
            resultSets[directIndex].Insert(updatableRecord);
            // dataWrites counts each insert, update and delete, but only while enableStats is on.
            if (enableStats) { dataWrites++; }
        }
        /// <summary>
        /// Commits changes made by SetValue to the current row, so the cursor must already sit on a
        /// row, for example after DAFindKey returned true.
        /// </summary>
        public void DAUpdate()
        {
            ValidateCommand();
            resultSets[directIndex].Update();
            if (enableStats) { dataWrites++; }
        }
        public void DADelete()
        {
            ValidateCommand();
            resultSets[directIndex].Delete();
            if (enableStats) { dataWrites++; }
        }
        /// <summary>
        /// values holds the key parts in the order of the result set's index. Seek only positions
        /// the cursor; Read then loads that row so it can be read or changed. directUpdateable
        /// records whether a row is now current.
        /// </summary>
        public bool DAFindKey(object[] values)
        {
            ValidateCommand();
            if (resultSets[directIndex].Seek(DbSeekOptions.FirstEqual, values))
            {
                directUpdateable[directIndex] = true;
                resultSets[directIndex].Read();
            }
            else
            {
                directUpdateable[directIndex] = false;
            }
            return directUpdateable[directIndex];
        }
        /// <summary>
        /// These cursor moves leave directUpdateable unchanged, so the flag still reflects the last
        /// seek.
        /// </summary>
        public bool DAFirstKey()
        {
            ValidateCommand();
            return resultSets[directIndex].ReadFirst();
        }
        public bool DALastKey()
        {
            ValidateCommand();
            return resultSets[directIndex].ReadLast();
        }
        public bool DANextKey()
        {
            ValidateCommand();
            return resultSets[directIndex].Read();
        }
        public bool DAPrevKey()
        {
            ValidateCommand();
            return resultSets[directIndex].ReadPrevious();
        }
        /// <summary>
        /// Lands on the first key after the given one; with keys 1, 3 and 5, seeking 3 makes the
        /// row with key 5 current.
        /// </summary>
        public bool DANextAvailKey(object[] values)
        {
            ValidateCommand();
            if (resultSets[directIndex].Seek(DbSeekOptions.After, values))
            {
                directUpdateable[directIndex] = true;
                resultSets[directIndex].Read();
            }
            else
            {
                directUpdateable[directIndex] = false;
            }
            return directUpdateable[directIndex];
        }
        /// <summary>
        /// Lands on a key before the given one; with keys 1, 3 and 5, seeking 3 makes the row with
        /// key 1 current.
        /// </summary>
        public bool DAPrevAvailKey(object[] values)
        {
            ValidateCommand();
            if (resultSets[directIndex].Seek(DbSeekOptions.Before, values))
            {
                directUpdateable[directIndex] = true;
                    resultSets[directIndex].Read();
            }
            else
            {
                directUpdateable[directIndex] = false;
            }
            return directUpdateable[directIndex];
        }
        public void SetValue(string field, string value) { SetValue(field, value, false); }
        public void SetValue(string field, string value, bool notNull)
        {
            // A null or empty value becomes a database null unless notNull is set; with notNull,
            // the empty string goes on to the type conversion below.
            if (string.IsNullOrEmpty(value))
            {
                if (!notNull)
                {
                    SetValue(field);
                    return;
                }
            }
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            switch (fieldDataType)
            {
                case DataType.Bool:
                    // Four words from the string table match without regard to case and a fifth
                    // matches only with exact case; every other string, including empty, stores
                    // false.
                    if (string.Compare(value, Embedded.StringTable.GetString(18250), true) == 0 ||
                        string.Compare(value, Embedded.StringTable.GetString(4066), true) == 0 ||
                        string.Compare(value, Embedded.StringTable.GetString(18257), true) == 0 ||
                        string.Compare(value, Embedded.StringTable.GetString(5857), true) == 0 ||
                        string.Compare(value, Embedded.StringTable.GetString(18266)) == 0)
                    {
                        resultSets[directIndex].SetBoolean(col, true);
                    }
                    else
                    {
                        resultSets[directIndex].SetBoolean(col, false);
                    }
                    break;
                case DataType.Calc:
                case DataType.Hlink:
                case DataType.Ilink:
                case DataType.Memo:
                case DataType.String:
                case DataType.FString:
                    resultSets[directIndex].SetString(col, value);
                    break;
                case DataType.Char: 
                    // Only the first character is stored; an empty value that reaches this point
                    // because notNull was set makes value[0] throw IndexOutOfRangeException.
                    resultSets[directIndex].SetChar(col, value[0]);
                    break;
                case DataType.DateTime: 
                    DateTime tmp;
                    // The text must match the single format string from the table exactly; the
                    // null provider means the current culture's date symbols are used.
                    if (!DateTime.TryParseExact(value, Embedded.StringTable.GetString(17376), null, System.Globalization.DateTimeStyles.None, out tmp))
                    { 
                        throw new Exception(Embedded.StringTable.GetString(42384)); 
                    }
                    resultSets[directIndex].SetDateTime(col, tmp);
                    break;
                case DataType.Double: 
                    double dtemp;
                    // Parsing uses the current culture, so the decimal separator follows the
                    // machine's settings.
                    if (!double.TryParse(value, out dtemp))
                    {
                        throw new Exception(Embedded.StringTable.GetString(42473));
                    }
                    resultSets[directIndex].SetDouble(col, dtemp);
                    break;
                case DataType.Int8:
                case DataType.Int16:
                case DataType.Int32:
                case DataType.Int64:
                    long ltemp;
                    // All integer widths parse as long first, so one failure message covers text
                    // that is not an integer at all.
                    if (!long.TryParse(value, out ltemp))
                    {
                        throw new Exception(Embedded.StringTable.GetString(42538));
                    }
                    // Narrowing keeps only the low bits unless overflow checking is on; for
                    // example, 300 stored in an Int8 column becomes 44.
                    if (fieldDataType == DataType.Int8) { resultSets[directIndex].SetByte(col, (byte)ltemp); } 
                    if (fieldDataType == DataType.Int16) { resultSets[directIndex].SetInt16(col, (short)ltemp); } 
                    if (fieldDataType == DataType.Int32) { resultSets[directIndex].SetInt32(col, (int)ltemp); } 
                    if (fieldDataType == DataType.Int64) { resultSets[directIndex].SetInt64(col, ltemp); } 
                    break;
                case DataType.Number:
                    decimal numtemp;
                    if (!decimal.TryParse(value, out numtemp))
                    {
                        throw new Exception(Embedded.StringTable.GetString(42605));
                    }
                    resultSets[directIndex].SetDecimal(col, numtemp);
                    break;
                case DataType.Money:
                    decimal mtemp;
                    // decimal.TryParse only checks that the text is numeric; the value actually
                    // written comes from SqlMoney.Parse on the same string.
                    if (!decimal.TryParse(value, out mtemp))
                    {
                        throw new Exception(Embedded.StringTable.GetString(42605));
                    }
                    resultSets[directIndex].SetSqlMoney(col, SqlMoney.Parse(value));
                    break;
            }
        }
        public void SetValue(int col, string value) { SetValue(col, value, false); }
        /// <summary>
        /// No field type is looked up here: the text is handed to the result set as a string, and
        /// any conversion to the column's type happens there.
        /// </summary>
        public void SetValue(int col, string value, bool notNull)
        {
            if (string.IsNullOrEmpty(value))
            {
                if (!notNull)
                {
                    SetValue(col);
                    return;
                }
            }
            resultSets[directIndex].SetString(col, value);
        }
        public void AddValue(int col, string value) { AddValue(col, value, false); }
        /// <summary>
        /// Writes into the record created by DANewRecord, so that method must run first; a null or
        /// empty value becomes DBNull unless notNull is set.
        /// </summary>
        public void AddValue(int col, string value, bool notNull)
        {
            if (string.IsNullOrEmpty(value))
            {
                if (!notNull)
                {
                    AddValue(col);
                    return;
                }
            }
            updatableRecord.SetString(col, value);
        }
        public void AddValue(int col)
        {
            updatableRecord.SetValue(col, DBNull.Value);
        }
        /// <summary>
        /// Sets the named column of the current row to a database null, whatever its type.
        /// </summary>
        public void SetValue(string field)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            resultSets[directIndex].SetValue(col, DBNull.Value);
        }
 
        public void SetValue(int col)
        {
            resultSets[directIndex].SetValue(col, DBNull.Value);
        }
        /// <summary>
        /// Each typed overload taking a field name requires the column's type to match exactly, and
        /// otherwise throws with the field name appended to the message.
        /// </summary>
        public void SetValue(string field, bool value)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            if (fieldDataType != DataType.Bool)
            {
                throw new Exception(Embedded.StringTable.GetString(42674) + field);
            }
            resultSets[directIndex].SetBoolean(col, value);
        }
        public void SetValue(int col, bool value)
        {
            resultSets[directIndex].SetBoolean(col, value);
        }
        public void AddValue(int col, bool value)
        {
            updatableRecord.SetBoolean(col, value);
        }
        public void SetValue(string field, int value)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            if (fieldDataType != DataType.Int32)
            {
                throw new Exception(Embedded.StringTable.GetString(42674) + field);
            }
            resultSets[directIndex].SetInt32(col, value);
        }
        public void AddValue(int col, int value)
        {
            updatableRecord.SetInt32(col, value);
        }
        public void SetValue(int col, int value)
        {
            resultSets[directIndex].SetInt32(col, value);
        }
        /// <summary>
        /// A call such as SetValue("f", 5) binds to the int overload, so an Int16 column needs an
        /// explicit short cast or it throws.
        /// </summary>
        public void SetValue(string field, short value)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            if (fieldDataType != DataType.Int16)
            {
                throw new Exception(Embedded.StringTable.GetString(42674) + field);
            }
            resultSets[directIndex].SetInt16(col, value);
        }
        public void SetValue(int col, short value)
        {
            resultSets[directIndex].SetInt16(col, value);
        }
        public void AddValue(int col, short value)
        {
            updatableRecord.SetInt16(col, value);
        }
        /// <summary>
        /// Only an Int8 column accepts a byte here; the column-number overload below writes without
        /// this check.
        /// </summary>
        public void SetValue(string field, byte value)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            if (fieldDataType != DataType.Int8)
            {
                throw new Exception(Embedded.StringTable.GetString(42674) + field);
            }
            resultSets[directIndex].SetByte(col, value);
        }
        public void SetValue(int col, byte value)
        {
            resultSets[directIndex].SetByte(col, value);
        }
        public void AddValue(int col, byte value)
        {
            updatableRecord.SetByte(col, value);
        }
        public void SetValue(string field, long value)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            if (fieldDataType != DataType.Int64)
            {
                throw new Exception(Embedded.StringTable.GetString(42674) + field);
            }
            resultSets[directIndex].SetInt64(col, value);
        }
        public void SetValue(int col, long value)
        {
            resultSets[directIndex].SetInt64(col, value);
        }
        public void AddValue(int col, long value)
        {
            updatableRecord.SetInt64(col, value);
        }
        /// <summary>
        /// The type check runs before the Common.NoDate() test, so even a null-meaning date is
        /// rejected for a column that is not DateTime.
        /// </summary>
        public void SetValue(string field, DateTime value)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            if (fieldDataType != DataType.DateTime)
            {
                throw new Exception(Embedded.StringTable.GetString(42674) + field);
            }
            if (value == Common.NoDate())
            {
                SetValue(col);
                return;
            }
            resultSets[directIndex].SetDateTime(col, value);
        }
        /// <summary>
        /// Common.NoDate() is written as a database null in this overload and in AddValue below,
        /// matching how ExecDataset sends that date.
        /// </summary>
        public void SetValue(int col, DateTime value)
        {
            if (value == Common.NoDate())
            {
                SetValue(col);
                return;
            }
            resultSets[directIndex].SetDateTime(col, value);
        }
        public void AddValue(int col, DateTime value)
        {
            if (value == Common.NoDate())
            {
                AddValue(col);
                return;
            }
            updatableRecord.SetDateTime(col, value);
        }
        public void SetValue(string field, double value)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            if (fieldDataType != DataType.Double)
            {
                throw new Exception(Embedded.StringTable.GetString(42674) + field);
            }
            resultSets[directIndex].SetDouble(col, value);
        }
        public void SetValue(int col, double value)
        {
            resultSets[directIndex].SetDouble(col, value);
        }
        public void AddValue(int col, double value)
        {
            updatableRecord.SetDouble(col, value);
        }
        /// <summary>
        /// The column's type chooses the storage: Money is written as SqlMoney, Number as decimal,
        /// and anything else throws.
        /// </summary>
        public void SetValue(string field, decimal value)
        {
            DataType fieldDataType;
            int col;
            GetFieldInfo(field, out col, out fieldDataType);
            if (fieldDataType == DataType.Money)
            {
                resultSets[directIndex].SetSqlMoney(col, value);
                return;
            }
            if (fieldDataType == DataType.Number)
            {
                resultSets[directIndex].SetDecimal(col, value);
                return;
            }
            throw new Exception(Embedded.StringTable.GetString(42674) + field);
        }
        /// <summary>
        /// Without a type lookup, the caller decides through isMoney whether the value is stored as
        /// SqlMoney or as a plain decimal.
        /// </summary>
        public void SetValue(int col, decimal value, bool isMoney)
        {
            if (isMoney)
            {
                resultSets[directIndex].SetSqlMoney(col, value);
                return;
            }
            resultSets[directIndex].SetDecimal(col, value);
        }
    }
}
