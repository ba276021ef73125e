/*
 * Declares the type and schema descriptions for the database manager, plus private helpers that
 * turn text into typed values on an SqlCeUpdatableRecord. ReadLine takes one line out of a byte
 * buffer and StripQuotes trims enclosing quotes. ParseDataType maps a schema type name to
 * DataType, and SetFieldValue converts one text field by its schema type, using ParseDateTime for
 * dates. ResolveField reads dataset state shared with the rest of the class (datasets, dataRows,
 * columnCounts, dataSetColumnNames, tableName) and passes the column's name to DBFindField.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xceed.Zip;

namespace SyvoTo
{
    public partial class DatabaseManager
    {
        #region Public Declarations

        /// <summary>
        /// Reader and SQLCEDataReader share Query's value, so a comparison or switch cannot tell
        /// these three apart.
        /// </summary>
        public enum DataAccess { Query, Dataset, Direct, Reader = Query, SQLCEDataReader = Query }
        /// <summary>
        /// Items shares Master's value, so both name the same copy target.
        /// </summary>
        public enum TableCopyRef { Master, Grades, PNB, PNC, GradeBackup, Items = Master }

        /// <summary>
        /// Values are fixed explicitly, so casting to int gives a stable number; declaration order
        /// is not numeric order (Int8 is 11).
        /// </summary>
        public enum DataType
        {
            Int16 = 0,
            Int32 = 1,
            Int64 = 2,
            Bool = 3,
            String = 4,
            Double = 5,
            DateTime = 6,
            Number = 7,
            FString = 8,
            Ilink = 9,
            Calc = 10,
            Int8 = 11,
            Memo = 12,
            Hlink = 13,
            Money = 14,
            Char = 15
        }

        public enum AlterCommand
        {
            AddColumn = 0,
            AlterColumn = 1,
            DropColumn = 2,
            Populate = 3,
            CreateIndex = 4,
            DeleteIndex = 5
        }

        /// <summary>
        /// Type selects the conversion in SetFieldValue, and Size limits text length for the
        /// string-like types there.
        /// </summary>
        public struct SchemaField
        {
            public string Table;
            public string Field;
            public DataType Type;
            public int Size;
            public int Precision;
            public bool Nullable;
        };

        /// <summary>
        /// Fields is a List, so copying this struct copies the reference and both copies share one
        /// list.
        /// </summary>
        public struct SchemaIndex
        {
            public string Table;
            public string Index;
            public List<string> Fields;
            public string AscDec;
            public bool Primary;
            public bool Unique;
        };

        public delegate void DBSMEventDelegate(DBSMEventArgs eventArgs);

        #endregion

        #region Private Subs

        /// <summary>
        /// Checks run in order: dataset, then current row, then field range, then schema table
        /// name. Each failure throws before DBFindField is reached. The messages say GetFieldInfo,
        /// not this method's name.
        /// </summary>
        private void ResolveField(int iFieldNumber, ref SchemaField curSchemaField)
        {
            ValidateDataSet();

            if (datasets[datasetIndex] == null)
                { throw new Exception("GetFieldInfo: No Dataset Established!"); }

            int RecordsetNum = datasetIndex;

            if (dataRows[RecordsetNum] == null)
                { throw new Exception("GetFieldInfo: No Current Row!"); }

            // The valid range is 0 to columnCounts - 1; with 5 columns, 0 to 4 pass and 5 throws.
            if (iFieldNumber < 0 || iFieldNumber >= columnCounts[datasetIndex])
                { throw new Exception("GetFieldInfo: Field Number Out Of Range!"); }
            
            if (tableName.Length == 0)
                { throw new Exception("GetFieldInfo: No Schema File has been set!"); }

            string FieldName = dataSetColumnNames[RecordsetNum][iFieldNumber];

            DBFindField(tableName, FieldName, ref curSchemaField);
        }

        /// <summary>
        /// Input length picks one exact format: 8 characters try yyyyMMdd, 10 try yyyy-MM-dd and 11
        /// try dd-MMM-yyyy. The null provider means the current culture, which also decides how MMM
        /// month names are read. If the exact attempt fails, or no length matches, the
        /// culture-aware TryParse is tried.
        /// </summary>
        private DateTime ParseDateTime(string sDate)
        {
            DateTime Result = new DateTime();

            // try the formats YYYYMMDD or YYYY-MM-DD

            if (sDate.Length == "yyyyMMdd".Length)
            {
                if (DateTime.TryParseExact(sDate, "yyyyMMdd", null, DateTimeStyles.None, out Result))
                    { return Result; }
            }
            else if (sDate.Length == "yyyy-MM-dd".Length)
            {
                if (DateTime.TryParseExact(sDate, "yyyy-MM-dd", null, DateTimeStyles.None, out Result))
                    { return Result; }
            }
            else if (sDate.Length == "dd-MMM-yyyy".Length)
            {
                if (DateTime.TryParseExact(sDate, "dd-MMM-yyyy", null, DateTimeStyles.None, out Result))
                    { return Result; }
            }

            // try native conversion supporting local formats, such as English m/d/yy, French yy/m/d

            if (DateTime.TryParse(sDate, out Result))
                { return Result; }

            // Unparseable text yields Common.NoDate() rather than an exception, so a bad date does
            // not stop SetFieldValue.
            return Common.NoDate();
        }

        /// <summary>
        /// Quotes are stripped only when the text is at least two characters long and both its
        /// first and last characters are double quotes. A lone quote character is returned
        /// unchanged, and inner quotes are kept.
        /// </summary>
        private string StripQuotes(string sField)
        {
            int sLen = sField.Length;
            if (sLen >= 2)
            {
                if (sField[0] == '\x22')
                    if (sField[sLen - 1] == '\x22')
                        { return sField.Substring(1, sLen - 2); }
            }
            return sField;
        }

        /// <summary>
        /// Reads from iPos until a line feed or iLimit and leaves iPos just past the line feed, so
        /// the next call starts on the next line. Carriage returns and every double-quote byte are
        /// dropped wherever they appear. Each other byte is cast directly to a char, so no
        /// multi-byte decoding happens. A blank line gives an empty string.
        /// </summary>
        private string ReadLine(byte[] arBin, ref int iPos, int iLimit)
        {
            StringBuilder stSubstring = new StringBuilder();
            while (iPos < iLimit)
            {
                switch (arBin[iPos++])
                {
                    case 0x0d: continue;
                    case 0x22: continue;
                    // This break only leaves the switch; the break after the switch ends the loop.
                    // The continue cases skip it and keep reading.
                    case 0x0a: break;
                    default: stSubstring.Append((char)arBin[iPos - 1]); continue;
                }
                break;
            }
            return stSubstring.ToString();
        }

        /// <summary>
        /// iField indexes schemaFields and iRecord indexes the record ordinal, so the two may
        /// differ. Empty text becomes null for every type except Bool. Parse failures and
        /// size overruns surface as exceptions.
        /// </summary>
        private void SetFieldValue(int iField, int iRecord, string sField, ref SqlCeUpdatableRecord curSchemaRecord)
        {
            string sDecimalSeparator = NumberFormatInfo.InvariantInfo.NumberDecimalSeparator;
            string sGroupSeparator = NumberFormatInfo.InvariantInfo.NumberGroupSeparator;
            SchemaField curField = schemaFields[iField];
            
            switch (curField.Type)
            {
                case DataType.String:
                case DataType.FString:
                case DataType.Ilink:
                case DataType.Calc:
                case DataType.Hlink:
                case DataType.Char:
                case DataType.Memo:
                    // The size check runs before the empty check. With Size 10, an 11-character
                    // value throws even for Memo.
                    if (curField.Size < sField.Length) { throw new Exception("Field too small for the data!"); }
                    if (sField.Length == 0) { curSchemaRecord.SetValue(iRecord, DBNull.Value); }
                    else { curSchemaRecord.SetString(iRecord, sField); }
                    break;
                
                case DataType.Bool:
                    if (sField.Length == 0) { curSchemaRecord.SetBoolean(iRecord, false); }
                    else
                    {
                        // Any matching character anywhere counts, and the true set is checked
                        // first. So "Yes" is true, "Off" and "No" are false, and text containing
                        // both a true and a false character, such as "nT", is true.
                        if (sField.IndexOfAny("1yYtT".ToCharArray()) >= 0) { curSchemaRecord.SetBoolean(iRecord, true); }
                        else if (sField.IndexOfAny("0nNfF".ToCharArray()) >= 0) { curSchemaRecord.SetBoolean(iRecord, false); }
                        else throw new Exception("No valid boolean found!");
                    }
                    break;

                // Dates never throw here, because ParseDateTime falls back to its no-date value.
                case DataType.DateTime:
                    if (sField.Length > 0) { curSchemaRecord.SetDateTime(iRecord, ParseDateTime(sField)); }
                    else { curSchemaRecord.SetValue(iRecord, DBNull.Value); }
                    break;

                // Commas go through Common.SqueezeAny, and separators are adjusted only when a '.'
                // is present. Double.Parse then reads the result with the current culture, and
                // malformed text throws.
                case DataType.Double:
                    if (sField.Length > 0)
                    {
                        sField = Common.SqueezeAny(sField, ',');
                        if (sField.IndexOf(".") >= 0)
                        {
                            if (sDecimalSeparator.Equals(",")) { sField = sField.Replace('.', ','); }
                            else { sField = sField.Replace(',', '.'); }
                        }
                        curSchemaRecord.SetDouble(iRecord, Double.Parse(sField));
                    }
                    else { curSchemaRecord.SetValue(iRecord, DBNull.Value); }
                    break;

                // SqlByte is unsigned 0 to 255, so "-1" or "256" throws when parsed.
                case DataType.Int8:
                    if (sField.Length > 0) { curSchemaRecord.SetSqlByte(iRecord, SqlByte.Parse(sField)); }
                    else { curSchemaRecord.SetValue(iRecord, DBNull.Value); }
                    break;

                case DataType.Int16:
                    if (sField.Length > 0) { curSchemaRecord.SetInt16(iRecord, Int16.Parse(sField)); }
                    else { curSchemaRecord.SetValue(iRecord, DBNull.Value); }
                    break;

                case DataType.Int32:
                    if (sField.Length > 0) { curSchemaRecord.SetInt32(iRecord, Int32.Parse(sField)); }
                    else { curSchemaRecord.SetValue(iRecord, DBNull.Value); }
                        break;
                                            
                case DataType.Int64:
                    if (sField.Length > 0) { curSchemaRecord.SetInt64(iRecord, Int64.Parse(sField)); }
                    else { curSchemaRecord.SetValue(iRecord, DBNull.Value); }
                    break;

                // Number and Money share the separator handling. Money is stored as SqlMoney and
                // Number as SqlDecimal, and both parse the adjusted text.
                case DataType.Number:
                case DataType.Money:
                    if (sField.Length > 0)
                    {
                        sField = Common.SqueezeAny(sField, ',');
                        if (sField.IndexOf(".") >= 0)
                        {
                            if (sDecimalSeparator.Equals(",")) { sField = sField.Replace('.', ','); }
                            else { sField = sField.Replace(',', '.'); }
                        }
                        if (curField.Type == DataType.Money) { curSchemaRecord.SetSqlMoney(iRecord, SqlMoney.Parse(sField)); }
                        else { curSchemaRecord.SetSqlDecimal(iRecord, SqlDecimal.Parse(sField)); }
                    }
                    else { curSchemaRecord.SetValue(iRecord, DBNull.Value); }
                    break;
            }
        }

        /// <summary>
        /// Names must match exactly, including case, so "bool" throws. The exception message names
        /// SchemaTypeStringToEnum rather than this method.
        /// </summary>
        private DataType ParseDataType(string sType)
        {
            if (sType.Equals("BOOL")) { return DataType.Bool; }
            else if (sType.Equals("CALC")) { return DataType.Calc; }
            else if (sType.Equals("CHAR")) { return DataType.Char; }
            else if (sType.Equals("DATETIME")) { return DataType.DateTime; }
            else if (sType.Equals("DOUBLE")) { return DataType.Double; }
            else if (sType.Equals("FSTRING")) { return DataType.FString; }
            else if (sType.Equals("HLINK")) { return DataType.Hlink; }
            else if (sType.Equals("ILINK")) { return DataType.Ilink; }
            else if (sType.Equals("INT16")) { return DataType.Int16; }
            else if (sType.Equals("INT32")) { return DataType.Int32; }
            else if (sType.Equals("INT64")) { return DataType.Int64; }
            else if (sType.Equals("INT8")) { return DataType.Int8; }
            else if (sType.Equals("MEMO")) { return DataType.Memo; }
            else if (sType.Equals("MONEY")) { return DataType.Money; }
            else if (sType.Equals("NUMBER")) { return DataType.Number; }
            else if (sType.Equals("STRING")) { return DataType.String; }
            else { throw new Exception("SchemaTypeStringToEnum: Unknown type " + sType); }
        }
        #endregion
    
    }
}
