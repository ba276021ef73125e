/*
 * Reads typed column values from whichever result source is current, as chosen by accessMode:
 * resultSets[directIndex] in Direct mode, readers[readerIndex] in Reader mode, and
 * dataRows[datasetIndex] in any other mode. Each name-based getter turns the field name into an
 * ordinal with the lookup for that mode, then calls its index-based overload. That overload checks
 * for NULL first and returns a fixed default (0, false, '\0', an empty string or Common.NoDate())
 * rather than reading the value. GetAsString builds display text on top of these getters, and the
 * DB* methods scan the in-memory schemaFields and schemaIndexes lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlServerCe;
using System.Data;

namespace SyvoTo {
	public partial class DatabaseManager {

		/// <summary>
		/// Builds display text for one column of the current reader row, choosing the typed getter
		/// by the caller-supplied DataType rather than by the column's own type. A NULL column and
		/// any DataType not listed below both give an empty string.
		/// </summary>
		public string GetAsString( int col, DataType type) {
			
			// Only Reader mode is accepted, so the IsDBNull check below can go straight to
			// readers[readerIndex]; callers in Direct or dataset mode get an exception.
			if (accessMode != DataAccess.Reader)
				throw new Exception(Embedded.StringTable.GetString(42799));

			if (readers[readerIndex].IsDBNull(col)) {
				return string.Empty;
			}
			switch (type) {
			// True and false each map to a fixed text from the string table rather than to
			// bool.ToString().
			case DataType.Bool:
				if (GetBool(col))
					return Embedded.StringTable.GetString(9033);
				return Embedded.StringTable.GetString(9028);
			case DataType.String:
			case DataType.FString:
			case DataType.Ilink:
			case DataType.Calc:
			case DataType.Memo:
			case DataType.Hlink:


				return GetString(col);
			case DataType.Char:


				char tempchar = GetChar(col);
				return tempchar.ToString();
			case DataType.DateTime:

				DateTime tempdatetime = GetDateTime(col);
				// The NoDate sentinel is the value GetDateTime returns for NULL, so comparing
				// against it gives an empty string here too.
				if(tempdatetime == Common.NoDate())
					return string.Empty;

				return tempdatetime.ToString(Embedded.StringTable.GetString(18304));

			case DataType.Double:


				double tmpdouble = GetDouble(col);
				// Plain ToString formats with the current culture, so the decimal separator
				// depends on the thread's culture settings.
				return tmpdouble.ToString();


			case DataType.Int16:


				short tmpshort = GetShort(col);
				return tmpshort.ToString();

				

			case DataType.Int32:


				int tmpint = GetInt(col);
				return tmpint.ToString();


			case DataType.Int64:


				long tmplong = GetLong(col);
				return tmplong.ToString();


			case DataType.Int8:


				byte tmpbyte = GetByte(col);
				return tmpbyte.ToString();



			// Only values above zero are shown; zero or a negative amount breaks out and reaches
			// the empty-string return at the end, so -5.00 displays as empty.
			case DataType.Money:


				decimal tmpdecimal = GetMoney(col);
				if(tmpdecimal > 0)
					return tmpdecimal.ToString();
				break;


			// Same rule as Money: zero or below falls through and yields an empty string.
			case DataType.Number:


				decimal tmpdecimal2 = GetDecimal(col);
				if (tmpdecimal2 > 0)
					return tmpdecimal2.ToString();

				break;


			}
			return string.Empty;
		}


		/// <summary>
		/// Reads text from the active source, giving an empty string for NULL; in dataset mode the
		/// cell is cast with (string), so it must already hold a string.
		/// </summary>
		public string GetString(int col) {

			if (accessMode == DataAccess.Direct) {


				if (resultSets[directIndex].IsDBNull(col)) {
					return string.Empty;
				}
				return resultSets[directIndex].GetString(col);



			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return string.Empty;
				}
				return readers[readerIndex].GetString(col);
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return string.Empty;
				}
				return (string)dataRows[datasetIndex][col];
			}
		}

		/// <summary>
		/// Each mode has its own name lookup because the column positions come from a different
		/// object per mode; the ordinal found is then passed to GetInt(int).
		/// </summary>
		public int GetInt(string field) {

			if (accessMode == DataAccess.Direct) {

				int col = FindFieldOrdinal(field);
				return GetInt(col);


			} else if (accessMode == DataAccess.Reader) {
				int col = FindReaderColumn(field);
				return GetInt(col);
				
			}
			int col3 = FindDataSetColumn(field);
			return GetInt(col3);
		}
		
		/// <summary>
		/// The dataset branch unboxes with (int), which succeeds only when the stored object is
		/// exactly an Int32; a boxed short or long in that cell throws InvalidCastException.
		/// </summary>
		public int GetInt(int col) {
			if (accessMode == DataAccess.Direct) {

			
				if (resultSets[directIndex].IsDBNull(col)) {
					return 0;
				}
				return resultSets[directIndex].GetInt32(col);

				
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return 0;
				}
				return readers[readerIndex].GetInt32(col);

				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return 0;
				}
				return (int)dataRows[datasetIndex][col];
			}

		}

		public short GetShort(string field) {

			if (accessMode == DataAccess.Direct) {


				int col = FindFieldOrdinal(field);
				return GetShort(col);

				

			} else if (accessMode == DataAccess.Reader) {

				int col = FindReaderColumn(field);
				return GetShort(col);

				
			}
			int col3 = FindDataSetColumn(field);
			return GetShort(col3);
		}
		
		/// <summary>
		/// NULL gives 0, which cannot be told apart from a stored zero; use IsNull when the
		/// difference matters.
		/// </summary>
		public short GetShort(int col) {
			if (accessMode == DataAccess.Direct) {

				
				if (resultSets[directIndex].IsDBNull(col)) {
					return 0;
				}
				return resultSets[directIndex].GetInt16(col);

				

			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return 0;
				}
				return readers[readerIndex].GetInt16(col);

				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return 0;
				}
				return (short)dataRows[datasetIndex][col];
			}
		}

		public byte GetByte(string field) {
			if (accessMode == DataAccess.Direct) {
				int col = FindFieldOrdinal(field);
				return GetByte(col);
			} else if (accessMode == DataAccess.Reader) {
				int col = FindReaderColumn(field);
				return GetByte(col);
			}
			int col3 = FindDataSetColumn(field);

			return GetByte(col3);
		}
		
		/// <summary>
		/// In dataset mode the cell must hold a boxed byte for the (byte) unbox to succeed.
		/// </summary>
		public byte GetByte(int col) {
			if (accessMode == DataAccess.Direct) {
				if (resultSets[directIndex].IsDBNull(col)) {
					return 0;
				}
				return resultSets[directIndex].GetByte(col);
			} else if (accessMode == DataAccess.Reader) {

				if (readers[readerIndex].IsDBNull(col)) {
					return 0;
				}
				return readers[readerIndex].GetByte(col);
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return 0;
				}
				return (byte)dataRows[datasetIndex][col];
			}
		}
		public long GetLong(string field) {

			if (accessMode == DataAccess.Direct) {

				int col = FindFieldOrdinal(field);
				return GetLong(col);
			} else if (accessMode == DataAccess.Reader) {
				int col = FindReaderColumn(field);
				return GetLong(col);
				
			}
			int col3 = FindDataSetColumn(field);
			return GetLong(col3);
		}
		
		/// <summary>
		/// Same NULL-to-0 pattern as the other numeric getters; the dataset cell must hold a boxed
		/// long.
		/// </summary>
		public long GetLong(int col) {

			if (accessMode == DataAccess.Direct) {


				if (resultSets[directIndex].IsDBNull(col)) {
					return 0;
				}
				return resultSets[directIndex].GetInt64(col);

				



			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return 0;
				}
				return readers[readerIndex].GetInt64(col);
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return 0;
				}
				return (long)dataRows[datasetIndex][col];
			}
		}

		/// <summary>
		/// Returns column 0 of the current row as an int, as for a single-value result. Direct mode
		/// always throws.
		/// </summary>
		public int GetCount() {
			if (accessMode == DataAccess.Direct) {
				throw new Exception(Embedded.StringTable.GetString(42892));
			} else if (accessMode == DataAccess.Reader) {
				// ValidateReader runs before the null check, so any checks it makes on the reader
				// state happen before column 0 is read.
				ValidateReader();

				if (readers[readerIndex] == null) {
					throw new Exception(Embedded.StringTable.GetString(42969));
				}
				return readers[readerIndex].GetInt32(0);
				
			} else {
				// The index is checked against datasetCommands.Count, so dataRows and datasetValid
				// are expected to use the same positions as that list.
				if (datasetIndex < 0 || datasetIndex >= datasetCommands.Count) {
					throw new Exception(Embedded.StringTable.GetString(43014));
				}
				// A dataset slot that exists but is not flagged valid is rejected instead of
				// reading a stale row.
				if (datasetValid[datasetIndex] == false) {
					throw new Exception(Embedded.StringTable.GetString(43085));
				}
				return (int)dataRows[datasetIndex][0];
			}
		}
		public double GetDouble(string field) {
			if (accessMode == DataAccess.Direct) {
				int col = FindFieldOrdinal(field);
				return GetDouble(col);
			} else if (accessMode == DataAccess.Reader) {
				int col = FindReaderColumn(field);
				return GetDouble(col);
			}
			int col3 = FindDataSetColumn(field);
			return GetDouble(col3);
		}
		
		public double GetDouble(int col) {
			if (accessMode == DataAccess.Direct) {

				if (resultSets[directIndex].IsDBNull(col)) {
					return 0;
				}
				return resultSets[directIndex].GetDouble(col);
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return 0;
				}
				return readers[readerIndex].GetDouble(col);
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return 0;
				}
				return (double)dataRows[datasetIndex][col];
			}
		}
		public decimal GetDecimal(string field) {
			if (accessMode == DataAccess.Direct) {

				int col = FindFieldOrdinal(field);
				return GetDecimal(col);
			} else if (accessMode == DataAccess.Reader) {

				int col = FindReaderColumn(field);
				return GetDecimal(col);
				
			}
			int col3 = FindDataSetColumn(field);
			return GetDecimal(col3);
		}
		
		public decimal GetDecimal(int col) {
			if (accessMode == DataAccess.Direct) {

				if (resultSets[directIndex].IsDBNull(col)) {
					return 0;
				}
				return resultSets[directIndex].GetDecimal(col);
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return 0;
				}
				return readers[readerIndex].GetDecimal(col);
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return 0;
				}
				return (decimal)dataRows[datasetIndex][col];
			}
		}
		public decimal GetMoney(string field) {
			if (accessMode == DataAccess.Direct) {
				int col = FindFieldOrdinal(field);
				return GetMoney(col);
			} else if (accessMode == DataAccess.Reader) {
				int col = FindReaderColumn(field);
				return GetMoney(col);
				
			}
			int col3 = FindDataSetColumn(field);
			return GetMoney(col3);
		}
		
		/// <summary>
		/// Reads a money column as SqlMoney and converts it to decimal; NULL gives 0 in every mode.
		/// </summary>
		public decimal GetMoney(int col) {
			if (accessMode == DataAccess.Direct) {

				if (resultSets[directIndex].IsDBNull(col)) {
					return 0;
				}
				System.Data.SqlTypes.SqlMoney sqlMoney = resultSets[directIndex].GetSqlMoney(col);
				return sqlMoney.ToDecimal();
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return 0;
				}
				return readers[readerIndex].GetSqlMoney(col).ToDecimal();
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return 0;
				}
				// In dataset mode the cell must hold a boxed SqlMoney; a plain decimal in that
				// cell throws on this cast.
				System.Data.SqlTypes.SqlMoney sqlMoney = (System.Data.SqlTypes.SqlMoney)dataRows[datasetIndex][col];
				return sqlMoney.ToDecimal();
			}
		}
		/// <summary>
		/// Same reading as GetMoney, then the amount is scaled by copyFactor and rounded to
		/// copyDecimals places.
		/// </summary>
		public decimal GetMapMoney(int col) {

			decimal money;
			if (accessMode == DataAccess.Direct) {
				if (resultSets[directIndex].IsDBNull(col)) {
					return 0;
				}
				System.Data.SqlTypes.SqlMoney sqlMoney = resultSets[directIndex].GetSqlMoney(col);
				money = sqlMoney.ToDecimal();
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return 0;
				}
				money = readers[readerIndex].GetSqlMoney(col).ToDecimal();
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return 0;
				}
				System.Data.SqlTypes.SqlMoney sqlMoney = (System.Data.SqlTypes.SqlMoney)dataRows[datasetIndex][col];
				money = sqlMoney.ToDecimal();
			}
			
			// Math.Round with no mode rounds halves to even. Example: money 12.345 with copyFactor
			// 2 and copyDecimals 2 gives 24.69; money 1.125 with factor 1 gives 1.12, not 1.13.
			return Math.Round(money * copyFactor, copyDecimals);
		}
		public char GetChar(string field) {

			if (accessMode == DataAccess.Direct) {

				int col = FindFieldOrdinal(field);
				return GetChar(col);
			} else if (accessMode == DataAccess.Reader) {

				int col = FindReaderColumn(field);
				return GetChar(col);
				
			}
			int col3 = FindDataSetColumn(field);
			return GetChar(col3);
		}
		
		/// <summary>
		/// NULL maps to '\0'. In dataset mode the cell is read as a string and its first character
		/// is returned, so an empty string also yields '\0'.
		/// </summary>
		public char GetChar(int col) {
			if (accessMode == DataAccess.Direct) {
				if (resultSets[directIndex].IsDBNull(col)) {
					return '\0';
				}
				return resultSets[directIndex].GetChar(col);
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return '\0';
				}
				return readers[readerIndex].GetChar(col);
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return '\0';
				}
				string str = (string)dataRows[datasetIndex][col];
				if (str.Length > 0) {
					return str[0];
				}
				return '\0';
			}
		}
		/// <summary>
		/// In Direct and Reader modes the result is one character. In dataset mode the whole stored
		/// string is returned, so a longer value comes back in full.
		/// </summary>
		public string GetCharStr(int col) {
			if (accessMode == DataAccess.Direct) {
				if (resultSets[directIndex].IsDBNull(col)) {
					return string.Empty;
				}
				return resultSets[directIndex].GetChar(col).ToString();
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return string.Empty;
				}
				return readers[readerIndex].GetChar(col).ToString();
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return string.Empty;
				}
				string str = (string)dataRows[datasetIndex][col];
				if (str.Length > 0) {
					return str;
				}
				return string.Empty;
			}
		}
		public bool GetBool(string field) {
			if (accessMode == DataAccess.Direct) {

				int col = FindFieldOrdinal(field);
				return GetBool(col);
			} else if (accessMode == DataAccess.Reader) {
				int col = FindReaderColumn(field);
				return GetBool(col);
				
			}
			int col3 = FindDataSetColumn(field);
			return GetBool(col3);
		}
		/// <summary>
		/// NULL reads as false, so a NULL flag and a stored false look the same to callers.
		/// </summary>
		public bool GetBool(int col) {
			if (accessMode == DataAccess.Direct) {

				if (resultSets[directIndex].IsDBNull(col)) {
					return false;
				}
				return resultSets[directIndex].GetBoolean(col);
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return false;
				}
				return readers[readerIndex].GetBoolean(col);
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return false;
				}
				return (bool)dataRows[datasetIndex][col];
			}
		}
		public DateTime GetDateTime(string field) {
			if (accessMode == DataAccess.Direct) {

				int col = FindFieldOrdinal(field);
				return GetDateTime(col);
			} else if (accessMode == DataAccess.Reader) {

				int col = FindReaderColumn(field);
				return GetDateTime(col);
				
			}
			int col3 = FindDataSetColumn(field);
			return GetDateTime(col3);
		}
		/// <summary>
		/// Reports NULL without reading the value, which lets callers tell a real 0, false or empty
		/// value from the defaults the getters return.
		/// </summary>
		public bool IsNull(int col) {

			if (accessMode == DataAccess.Direct) {
				return resultSets[directIndex].IsDBNull(col);
			} else if (accessMode == DataAccess.Reader) {
				return readers[readerIndex].IsDBNull(col);
				
			}
			return dataRows[datasetIndex].IsNull(col);
		}
		/// <summary>
		/// NULL gives the Common.NoDate() sentinel rather than DateTime.MinValue, so callers,
		/// GetAsString among them, compare against that sentinel.
		/// </summary>
		public DateTime GetDateTime(int col) {
			if (accessMode == DataAccess.Direct) {

				if (resultSets[directIndex].IsDBNull(col)) {
					return Common.NoDate();
				}
				return resultSets[directIndex].GetDateTime(col);
			} else if (accessMode == DataAccess.Reader) {
				if (readers[readerIndex].IsDBNull(col)) {
					return Common.NoDate();
				}
				return readers[readerIndex].GetDateTime(col);
				
			} else {
				if (dataRows[datasetIndex].IsNull(col)) {
					return Common.NoDate();
				}
				return (DateTime)dataRows[datasetIndex][col];
			}
		}



		/// <summary>
		/// Counts schema entries whose Table matches exactly; Equals is case-sensitive, so a name
		/// that differs only in case counts zero.
		/// </summary>
		public int DBGetTotalFields(string tableName) {
			int count = 0;
			for (int i = 0; i < schemaFields.Count; i++) {
				SchemaField f = schemaFields[i];
			    if (f.Table.Equals(tableName)) {
					count++;
				} //End If
			} //End For
			return count;
		}
		
		/// <summary>
		/// Refills the caller's list with copies of every schema field for the table, in
		/// schemaFields order; anything already in the list is cleared first.
		/// </summary>
		public void DBGetTableFields(string tableName, List<SchemaField> fields) {
			fields.Clear();
			int c = 0;

			for (int i = 0; i < schemaFields.Count; i++) {
				SchemaField f = schemaFields[i];
			    if (f.Table.Equals(tableName)) {
					// A blank entry is appended, handed to Copy by ref, then stored back at index
					// c, so the list holds the filled-in value; c tracks the position of the next
					// added entry.
					fields.Add(new SchemaField());
					SchemaField nf = fields[c];
					Copy(f, ref nf);
					fields[c++] = nf;
				} //End If
			} //End For
			// An unknown table, or one with no schema fields, throws with the table name appended
			// to the message, after the list has already been cleared.
			if (fields.Count == 0)
				throw new Exception(Embedded.StringTable.GetString(43194) + tableName);
			

		} //End Function
		
		/// <summary>
		/// Works like DBGetTableFields over schemaIndexes, but a table with no matching indexes
		/// leaves the list empty instead of throwing.
		/// </summary>
		public void DBGetTableIndexes(string tableName, List<SchemaIndex> indexes) {
			indexes.Clear();

			int c = 0;
			for (int i = 0; i < schemaIndexes.Count; i++) {
				SchemaIndex f = schemaIndexes[i];
				if (f.Table.Equals(tableName)) {
					indexes.Add(new SchemaIndex());
					SchemaIndex nf = indexes[c];
					Copy(f, ref nf);
					indexes[c++] = nf;
					
				} //End If
			} //End For
			
		} // DBGetTableIndexes

		/// <summary>
		/// A table counts as valid when at least one schema field names it, using the same
		/// case-sensitive match; a table known only through schemaIndexes returns false.
		/// </summary>
		public bool DBValidTable(string tableName) {
			for (int i = 0; i < schemaFields.Count; i++) {
				SchemaField sf = schemaFields[i];
				if (sf.Table.Equals(tableName))
					return true;
			}

			return false;
		}
	}

}
