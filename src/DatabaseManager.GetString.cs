/*
 * Writes typed values into an updatable record or the open updatable result set, and reads any
 * field of the current row back as text. GetString first looks up the field's schema type, then
 * picks a source by accessMode: the current SqlCeDataReader, the current DataRow of a dataset, or
 * otherwise the result set at directIndex. Each branch finds the column ordinal its own way,
 * returns an empty string for a database null, and switches on the schema type to call the
 * matching typed getter and format the value. The record, reader, row and result-set indexes are
 * shared fields that must point at a positioned row before these calls.
 */
using System;
using Xceed.Zip;
using Xceed.FileSystem;
using System.Data.SqlServerCe;
using System.Data;
using System.Data.SqlTypes;

namespace SyvoTo {
	public partial class DatabaseManager {

		// ********************************************************************
		// *   S E T       V A L U E S      I N        R E C O R D S            *
		// ********************************************************************

		// SqlCeUpdatableRecord
		public void AddValue(int col, decimal value, bool isMoney) {
			// isMoney chooses the SQL type written: false stores the value as a plain decimal,
			// true passes it through SqlMoney for money columns.
			if (!isMoney)
				updatableRecord.SetDecimal(col, value);
			else
				updatableRecord.SetSqlMoney(col, value);
		}

		// ResultSet - Named
		public void SetValue(string field, char value) {
			int fieldIndex;
			DatabaseManager.DataType dt;
			// GetFieldInfo resolves the name to its column index and schema type in one lookup, so
			// any non-Char field is rejected before anything is written, with the field name
			// appended to the error text.
			this.GetFieldInfo(field, out fieldIndex, out dt);
			if (!(dt == DatabaseManager.DataType.Char)) {
				throw new Exception(Embedded.StringTable.GetString(42674) + field);
			}
			// Named and indexed setters both write to the result set at directIndex, so that
			// index must already select the open updatable result set.
			resultSets[directIndex].SetChar(fieldIndex, value);
		}

		// ResultSet - By Index
		public void SetValue(int col, char value) {
			// Unlike the named overload, no schema type check runs here; the caller supplies the
			// ordinal directly.
			resultSets[directIndex].SetChar(col, value);
		}
		// SqlCeUpdatableRecord
		public void AddValue(int col, char value) {
			// Writes into the pending updatable record rather than the open result set, so that
			// shared record must have been created before this call.
			updatableRecord.SetChar(col, value);
		}

		/// <summary>
		/// Returns the field's value in the current row as text, gives an empty string for a
		/// database null, and throws for a schema type the switch does not handle.
		/// </summary>
		public string GetString(string field) {
			int i;
			string sourceName;
			int ordinalIndex;
			DatabaseManager.SchemaField sf;

			// A ref argument must be definitely assigned, so sf starts as its default; the Type
			// that DBFindField fills in drives every switch below.
			sf = default(DatabaseManager.SchemaField);
			// The schema type found here decides which typed getter is called below; if it
			// disagrees with the stored column type, the getter throws rather than converting.
			// A table cursor takes it from its own table.
			DBFindField(accessMode == DatabaseManager.DataAccess.Direct ? directCommands[directIndex].CommandText : tableName, field, ref sf);

			if (accessMode == DatabaseManager.DataAccess.SQLCEDataReader) {
				sourceName = tableName;
				// Reader mode takes the ordinal from the open reader's column list, while the type
				// comes from the schema lookup above, so both must resolve the same column.
				ordinalIndex = this.FindReaderColumn(field);
				SqlCeDataReader reader = readers[readerIndex];

				// A database null returns before the type switch, so null columns of every type,
				// including Bool and Money, read as an empty string.
				if (reader.IsDBNull(ordinalIndex)) {
					return string.Empty;
				}
				else {

					i = readerIndex;

					switch (sf.Type) {
						case DatabaseManager.DataType.Int16:
							return reader.GetInt16(ordinalIndex).ToString();
						case DatabaseManager.DataType.Int32:
							return reader.GetInt32(ordinalIndex).ToString();
						case DatabaseManager.DataType.Int64:
							return reader.GetInt64(ordinalIndex).ToString();
						case DatabaseManager.DataType.Bool:
							// A true value is echoed back as the lookup key when the key equals
							// one of seven table strings; any other key, or an empty one, gives
							// the default true text.
							if (reader.GetSqlBoolean(ordinalIndex)) {
								// TRUE
								if (lookupKey.Length > 0) {
									if (lookupKey == Embedded.StringTable.GetString(4066))
										return Embedded.StringTable.GetString(4066);
									if (lookupKey == Embedded.StringTable.GetString(18250))
										return Embedded.StringTable.GetString(18250);
									if (lookupKey == Embedded.StringTable.GetString(9033))
										return Embedded.StringTable.GetString(9033);
									if (lookupKey == Embedded.StringTable.GetString(18266))
										return Embedded.StringTable.GetString(18266);
									if (lookupKey == Embedded.StringTable.GetString(5857))
										return Embedded.StringTable.GetString(5857);
									if (lookupKey == Embedded.StringTable.GetString(18257))
										return Embedded.StringTable.GetString(18257);
									if (lookupKey == Embedded.StringTable.GetString(42739))
										return Embedded.StringTable.GetString(42739);
								}
								return Embedded.StringTable.GetString(4066);
							}
							else {
								// FALSE
								if (lookupKey.Length > 0) {
									// False checks the same seven keys, but each returns its
									// paired false text rather than itself; for example, a key
									// equal to entry 4066 yields entry 4157, which is also the
									// fallback below.
									if (lookupKey == Embedded.StringTable.GetString(4066))
										return Embedded.StringTable.GetString(4157);
									if (lookupKey == Embedded.StringTable.GetString(18250))
										return Embedded.StringTable.GetString(18269);
									if (lookupKey == Embedded.StringTable.GetString(9033))
										return Embedded.StringTable.GetString(9028);
									if (lookupKey == Embedded.StringTable.GetString(18266))
										return Embedded.StringTable.GetString(6056);
									if (lookupKey == Embedded.StringTable.GetString(5857))
										return Embedded.StringTable.GetString(42748);
									if (lookupKey == Embedded.StringTable.GetString(18257))
										return Embedded.StringTable.GetString(18274);
									if (lookupKey == Embedded.StringTable.GetString(42739))
										return Embedded.StringTable.GetString(42751);
								}
								return Embedded.StringTable.GetString(4157);
							}
						case DatabaseManager.DataType.String:
						case DatabaseManager.DataType.FString:
						case DatabaseManager.DataType.Ilink:
						case DatabaseManager.DataType.Calc:
						case DatabaseManager.DataType.Memo:
						case DatabaseManager.DataType.Hlink:
							return reader.GetString(ordinalIndex);
						case DatabaseManager.DataType.Double:
							return reader.GetDouble(ordinalIndex).ToString();
						case DatabaseManager.DataType.DateTime:
							// A non-empty dateFormat overrides the default pattern from the string
							// table; both go through DateTime.ToString, so the current culture
							// still applies to culture-sensitive specifiers.
							if (dateFormat.Length > 0)
								return reader.GetDateTime(ordinalIndex).ToString(dateFormat);
							else {
								DateTime d = reader.GetDateTime(ordinalIndex);
								return d.ToString(Embedded.StringTable.GetString(17872));
							}
						case DatabaseManager.DataType.Number:
							return reader.GetDecimal(ordinalIndex).ToString();
						case DatabaseManager.DataType.Int8:
							return reader.GetByte(ordinalIndex).ToString();
						case DatabaseManager.DataType.Money:
							// The SqlMoney is converted to decimal so the table's format string
							// can be applied; the numeric cases with no format use the current
							// culture's default ToString.
							decimal d2 = (decimal)reader.GetSqlMoney(ordinalIndex);
							return d2.ToString(Embedded.StringTable.GetString(17393));
						case DatabaseManager.DataType.Char:
							return reader.GetChar(ordinalIndex).ToString();
						default:
							// Schema types outside this switch are not converted; they raise a
							// generic exception with a table message.
							throw new Exception(Embedded.StringTable.GetString(42762));
					}
				}
			}
			else if (accessMode == DatabaseManager.DataAccess.Dataset) {
				sourceName = tableName;
				// Dataset mode reads from a DataRow, so values come back boxed and most cases
				// format them with their own ToString instead of typed getters.
				ordinalIndex = this.FindDataSetColumn(field);
				DataRow DataRow = dataRows[datasetIndex];

				if (DataRow.IsNull(ordinalIndex)) {
					return string.Empty;
				}
				else {

					i = datasetIndex;

					switch (sf.Type) {
						case DatabaseManager.DataType.Int16:
							return DataRow[ordinalIndex].ToString();
						case DatabaseManager.DataType.Int32:
							return DataRow[ordinalIndex].ToString();
						case DatabaseManager.DataType.Int64:
							return DataRow[ordinalIndex].ToString();
						case DatabaseManager.DataType.Bool:
							// Unlike the reader and result-set branches, this Bool case ignores
							// lookupKey and returns only the default true or false text.
							if ((bool)DataRow[ordinalIndex]) {
								return Embedded.StringTable.GetString(4066);
							}
							else {
								return Embedded.StringTable.GetString(4157);
							}
						case DatabaseManager.DataType.String:
						case DatabaseManager.DataType.FString:
						case DatabaseManager.DataType.Ilink:
						case DatabaseManager.DataType.Calc:
						case DatabaseManager.DataType.Memo:
						case DatabaseManager.DataType.Hlink:
							return (string)DataRow[ordinalIndex];
						case DatabaseManager.DataType.Double:
							return DataRow[ordinalIndex].ToString();
						case DatabaseManager.DataType.DateTime:
							// dateFormat is not consulted here; the table's default pattern is the
							// only date format this branch uses.
							DateTime dt = (DateTime)DataRow[ordinalIndex];
							return dt.ToString(Embedded.StringTable.GetString(17872));
						case DatabaseManager.DataType.Number:
							// Indexes dataRows by i, which was just set to datasetIndex, so this
							// reads the same row as DataRow.
							return dataRows[i][ordinalIndex].ToString();
						case DatabaseManager.DataType.Int8:
							return dataRows[i][ordinalIndex].ToString();
						case DatabaseManager.DataType.Money:
							// The stored object is unboxed as SqlMoney, so this cast succeeds only
							// when the row actually holds a SqlMoney value.
							SqlMoney mon = (SqlMoney)DataRow[ordinalIndex];
							decimal dec = (decimal)mon;
							return dec.ToString(Embedded.StringTable.GetString(17393));
						case DatabaseManager.DataType.Char:
							// Char values are held as strings in this branch and only the first
							// character is returned, so a stored "AB" reads as "A" and an empty
							// string stays empty.
							string str = (string)DataRow[ordinalIndex];
							if (str.Length == 0)
								return string.Empty;
							else
								return str.Substring(0, 1);
						default:
							throw new Exception(Embedded.StringTable.GetString(42762));
					}
				}
			}
			else {
				// SQLCE ResultSet

				sourceName = directCommands[directIndex].CommandText;
				// Any mode other than reader or dataset ends here and reads
				// resultSets[directIndex], resolving the ordinal from the command text rather than
				// from a reader or dataset column list.
				ordinalIndex = this.DBFindOrdinalIndex(sourceName, field);

				if (resultSets[directIndex].IsDBNull(ordinalIndex))
					return string.Empty;

				// This switch matches the reader branch case for case, including the lookupKey
				// mapping for Bool and the dateFormat override for DateTime; keeping the two in
				// step keeps their text output identical.
				switch (sf.Type) {
					case DatabaseManager.DataType.Int16:
						short i16 = resultSets[directIndex].GetInt16(ordinalIndex);
						return i16.ToString();
					case DatabaseManager.DataType.Int32:
						int i32 = resultSets[directIndex].GetInt32(ordinalIndex);
						return i32.ToString();
					case DatabaseManager.DataType.Int64:
						Int64 i64 = resultSets[directIndex].GetInt64(ordinalIndex);
						return i64.ToString();
					case DatabaseManager.DataType.Bool:
						if (resultSets[directIndex].GetSqlBoolean(ordinalIndex)) {
							// TRUE
							if (lookupKey.Length > 0) {
								if (lookupKey == Embedded.StringTable.GetString(4066))
									return Embedded.StringTable.GetString(4066);
								if (lookupKey == Embedded.StringTable.GetString(18250))
									return Embedded.StringTable.GetString(18250);
								if (lookupKey == Embedded.StringTable.GetString(9033))
									return Embedded.StringTable.GetString(9033);
								if (lookupKey == Embedded.StringTable.GetString(18266))
									return Embedded.StringTable.GetString(18266);
								if (lookupKey == Embedded.StringTable.GetString(5857))
									return Embedded.StringTable.GetString(5857);
								if (lookupKey == Embedded.StringTable.GetString(18257))
									return Embedded.StringTable.GetString(18257);
								if (lookupKey == Embedded.StringTable.GetString(42739))
									return Embedded.StringTable.GetString(42739);
							}
							return Embedded.StringTable.GetString(4066);
						}
						else {
							// FALSE
							if (lookupKey.Length > 0) {
								if (lookupKey == Embedded.StringTable.GetString(4066))
									return Embedded.StringTable.GetString(4157);
								if (lookupKey == Embedded.StringTable.GetString(18250))
									return Embedded.StringTable.GetString(18269);
								if (lookupKey == Embedded.StringTable.GetString(9033))
									return Embedded.StringTable.GetString(9028);
								if (lookupKey == Embedded.StringTable.GetString(18266))
									return Embedded.StringTable.GetString(6056);
								if (lookupKey == Embedded.StringTable.GetString(5857))
									return Embedded.StringTable.GetString(42748);
								if (lookupKey == Embedded.StringTable.GetString(18257))
									return Embedded.StringTable.GetString(18274);
								if (lookupKey == Embedded.StringTable.GetString(42739))
									return Embedded.StringTable.GetString(42751);
							}
							return Embedded.StringTable.GetString(4157);
						}
					case DatabaseManager.DataType.String:
					case DatabaseManager.DataType.FString:
					case DatabaseManager.DataType.Ilink:
					case DatabaseManager.DataType.Calc:
					case DatabaseManager.DataType.Memo:
					case DatabaseManager.DataType.Hlink:
						return resultSets[directIndex].GetString(ordinalIndex);
					case DatabaseManager.DataType.Double:
						double dbl = resultSets[directIndex].GetDouble(ordinalIndex);
						return dbl.ToString();
					case DatabaseManager.DataType.DateTime:
						if (dateFormat.Length > 0)
							return resultSets[directIndex].GetDateTime(ordinalIndex).ToString(dateFormat);
						else {
							DateTime d = resultSets[directIndex].GetDateTime(ordinalIndex);
							return d.ToString(Embedded.StringTable.GetString(17872));
						}
					case DatabaseManager.DataType.Number:
						// Number is read as decimal and printed with the current culture's default
						// format, without the table format string that Money uses.
						decimal dec = resultSets[directIndex].GetDecimal(ordinalIndex);
						return dec.ToString();
					case DatabaseManager.DataType.Int8:
						byte b = resultSets[directIndex].GetByte(ordinalIndex);
						return b.ToString();
					case DatabaseManager.DataType.Money:
						SqlMoney mon = resultSets[directIndex].GetSqlMoney(ordinalIndex);
						decimal d2 = (decimal)mon;
						return d2.ToString(Embedded.StringTable.GetString(17393));
					case DatabaseManager.DataType.Char:
						char c = resultSets[directIndex].GetChar(ordinalIndex);
						return c.ToString();
					default:
						throw new Exception(Embedded.StringTable.GetString(42762));
				}
			}
		}
	}
}
