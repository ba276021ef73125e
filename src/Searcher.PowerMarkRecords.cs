/*
 * Marks the records that match one power-search level by building a SQL query, running it and
 * setting a logic bit on each matching record. Types that search all text, currency, dates or
 * numbers return at once, and some named primary fields in UDMaster are handed to RunSearchLevel.
 * In all other cases the search type and field source choose a base SQL string from sqlData and
 * the table to query. The field's data type then chooses an operator clause and the typed
 * parameter values bound on a new database command. Each result row is looked up in the sorted key
 * set with BinarySearchSortKey, and its slot in pendingIds gets the logic bit. Failures go to
 * lastError, and the previous command index is restored at the end.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class Searcher
    {
        /// <summary>
        /// Returns true when the level was applied or skipped, and false when any step inside the
        /// try block throws; the message is then in lastError. The logic value is a bit mask that
        /// is ORed into pendingIds for each matching row. For example, logic 4 on an entry that
        /// already holds 1 leaves it at 5, so bits set by other levels are kept.
        /// </summary>
        private bool MarkMatchingRecords(int logic, PowerLevel power, PowerProfile formatMain)
        {
            // Only the catch block changes this, so the early returns and a normal run report
            // success.
            bool Result = true;
            // The value -1 means no command was created, so the cleanup after the catch skips
            // CloseQuery and DeleteCommand.
            int iCommand = -1;
            Structures.MasterField fld;
            fld = new Structures.MasterField();
            StringBuilder sbSQL = new StringBuilder();
            String sWord = string.Empty;
            Int32 iKey = 0;
            // Saved before CreateCommand so the active command can be put back after this method
            // deletes its own.
            Int32 oldCommand = database.CommandIndex;
            // The default is String. LookupFieldInfo can replace it through ref, and the Custom
            // branch replaces it again from the user field's type. The integer and double branches
            // later read it to pick the parameter's width.
            DatabaseManager.DataType oType = DatabaseManager.DataType.String;
            Int32 k;
            // Set only in the Grades branch for the one special name. When set, the whole operator
            // and parameter stage is skipped, because that query already holds its list of grades
            // as literals.
            Boolean special = false;
            Boolean foundUD = false;
            // Stays in scope after the Custom loop, because the UDCustom switch further down reads
            // its DataType to choose how to bind values.
            Structures.UserField uField;
            uField = new Structures.UserField();

            // Do a fast select All text or number
            if (power.Type == PowerSearchType.AllText ||
                power.Type == PowerSearchType.AllCurrency ||
                power.Type == PowerSearchType.AllDate ||
                power.Type == PowerSearchType.AllNumeric)
            {
                // Nothing in pendingIds is changed and no command is created, so a level of this
                // type filters out nothing.
                return true;
            }
            // A Primary search in UDMaster whose name equals one of the listed table strings skips
            // the SQL path here. It delegates to RunSearchLevel with formatMain and the same logic
            // bit, and returns that call's result.
            if (power.Type == PowerSearchType.Primary)
            {
                if (power.Source == Constants.TableSource.UDMaster)
                {
                    if (power.Name.Equals(Embedded.StringTable.GetString(8447)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12277)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12290)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12305)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12320)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12335)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12350)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12367)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12384)) ||
                        power.Name.Equals(Embedded.StringTable.GetString(12401)))
                    {
                        return RunSearchLevel(formatMain, logic);
                    }
                }
            }
            // Everything that creates or uses the command is inside this block, so any exception
            // becomes a false result while the cleanup below still runs.
            try
            {
                // CreateCommand returns a command index, and a negative value means it failed. The
                // database's ErrorMessage is then thrown and ends up in lastError.
                iCommand = database.CreateCommand();

                if (iCommand < 0)
                    throw new Exception(database.ErrorMessage);

                // Split the search by type
                switch (power.Type)
                {
                    // Custom fields are defined in userFields rather than the master table. The
                    // base SQL is followed by the field's name, which is appended as text and not
                    // as a parameter.
                    case PowerSearchType.Custom:
                        LookupFieldInfo(power.Name, power.Source, ref fld, ref oType);
                        database.ClearParameters(Embedded.StringTable.GetString(10976));

                        sbSQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12418)));
                        sbSQL.Append(Embedded.StringTable.GetString(9378));

                        foundUD = false;
                        // The search stops at the first field whose name equals power.Name, using
                        // ordinal Equals, which is case sensitive; later entries with the same
                        // name are never looked at.
                        for (k = 0; k < userFields.Count; k++)
                        {
                            uField = userFields[k];
                            if (uField.FieldName.Equals(power.Name)) 
                            {
                                // Each user data type maps to a database type. Category, image,
                                // string, upper and URL all map to String, currency maps to Money,
                                // date to DateTime, double to Double and int to Int64. Bool maps
                                // to Bool.
                                if (uField.DataType == Constants.UserDataType.uBool)
                                    oType = DatabaseManager.DataType.Bool;
                                if (uField.DataType == Constants.UserDataType.uCat)
                                    oType = DatabaseManager.DataType.String;
                                if (uField.DataType == Constants.UserDataType.uImage)
                                    oType = DatabaseManager.DataType.String;
                                if (uField.DataType == Constants.UserDataType.uString)
                                    oType = DatabaseManager.DataType.String;
                                if (uField.DataType == Constants.UserDataType.uUpper)
                                    oType = DatabaseManager.DataType.String;
                                if (uField.DataType == Constants.UserDataType.uURL)
                                    oType = DatabaseManager.DataType.String;
                                if (uField.DataType == Constants.UserDataType.uCurrency)
                                    oType = DatabaseManager.DataType.Money;
                                if (uField.DataType == Constants.UserDataType.uDate)
                                    oType = DatabaseManager.DataType.DateTime;
                                if (uField.DataType == Constants.UserDataType.uDouble)
                                    oType = DatabaseManager.DataType.Double;
                                if (uField.DataType == Constants.UserDataType.uInt)
                                    oType = DatabaseManager.DataType.Int64;
                                foundUD = true;
                                break;
                            }
                        }
                        // If no user field matched, the search cannot build a query, so it throws
                        // a message that includes the field name.
                        if (!foundUD)
                            throw new Exception(Embedded.StringTable.GetString(11014) +
                                                power.Name + Embedded.StringTable.GetString(12449));
                        sbSQL.Append(Embedded.StringTable.GetString(12476));
                        sbSQL.Append(uField.FieldName);
                        sbSQL.Append(Embedded.StringTable.GetString(11180));
                        break;
                    // Grades searches build one of two queries. Which one depends on whether the
                    // name equals a given table string, and both add an IN-style list of the
                    // chosen grades.
                    case PowerSearchType.Grades:
                        LookupFieldInfo(power.Name, power.Source, ref fld, ref oType);
                        database.ClearParameters(fld.Source.ToString());
                        if (power.Name.Equals(Embedded.StringTable.GetString(12503)))
                        {
                            // Marks this query as complete, so no operator clause or parameters
                            // are added after the switch.
                            special = true;
                            sbSQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12526)));
                            // With no grades chosen, no list is appended, and the query runs with
                            // just its base SQL.
                            if (power.Grades.Count > 0)
                            {
                                sbSQL.Append(Embedded.StringTable.GetString(12555));
                                for (k = 0; k < power.Grades.Count; k++)
                                {
                                    if (k > 0)
                                        sbSQL.Append(',');

                                    sbSQL.Append('\'');
                                    // Adding "" turns each grade into a string, and a null grade
                                    // becomes an empty string. Single quotes are doubled before
                                    // the value is wrapped in quotes. For example, the grades A
                                    // and O'B produce 'A','O''B'.
                                    sbSQL.Append((power.Grades[k] + "").Replace("'", "''"));
                                    sbSQL.Append('\'');
                                }
                                sbSQL.Append(Embedded.StringTable.GetString(9329));
                            }
                        }
                        else
                        {
                            sbSQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12604)));
                            sbSQL.Append(Embedded.StringTable.GetString(9378));
                            if (power.Grades.Count > 0)
                            {
                                sbSQL.Append(Embedded.StringTable.GetString(12635));
                                for (k = 0; k < power.Grades.Count; k++)
                                {
                                    if (k > 0)
                                        sbSQL.Append(',');

                                    sbSQL.Append('\'');
                                    sbSQL.Append((power.Grades[k] + "").Replace("'", "''"));
                                    sbSQL.Append('\'');
                                }
                                sbSQL.Append(Embedded.StringTable.GetString(12670));
                            }
                        }
                        break;
                    // These five types share one query form. It uses the base SQL and then the
                    // field's source table name, taken from fld.Source.ToString().
                    case PowerSearchType.PNC:
                    case PowerSearchType.PNB:
                    case PowerSearchType.PWL:
                    case PowerSearchType.PSL:
                    case PowerSearchType.FDC:
                        LookupFieldInfo(power.Name, power.Source, ref fld, ref oType);

                        database.ClearParameters(fld.Source.ToString());

                        sbSQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12683)));
                        sbSQL.Append(Embedded.StringTable.GetString(9378));
                        sbSQL.Append(fld.Source.ToString());
                        sbSQL.Append(Embedded.StringTable.GetString(12716));
                        break;
                    // For Primary, a KeyWord source clears parameters under a fixed name and uses
                    // its own base SQL. Other sources clear under the source's name and append
                    // that table name.
                    case PowerSearchType.Primary:
                        LookupFieldInfo(power.Name, power.Source, ref fld, ref oType);
                        if (fld.Source == Constants.TableSource.KeyWord)
                        {
                            database.ClearParameters(Embedded.StringTable.GetString(10271));
                            sbSQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12731)));
                            sbSQL.Append(Embedded.StringTable.GetString(9378));
                        }
                        else
                        {
                            database.ClearParameters(fld.Source.ToString());
                            if (fld.Source == Constants.TableSource.KeyWord ||
                                fld.Source == Constants.TableSource.SDMaster ||
                                fld.Source == Constants.TableSource.SpecialInfo)
                            {
                                // SDMaster and SpecialInfo sources use a different base SQL from
                                // the other master tables. After it comes the same source name
                                // suffix.
                                sbSQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12754)));
                                sbSQL.Append(Embedded.StringTable.GetString(9378));
                            }
                            else
                            {
                                sbSQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12683)));
                                sbSQL.Append(Embedded.StringTable.GetString(9378));
                            }
                            sbSQL.Append(fld.Source.ToString());
                            sbSQL.Append(Embedded.StringTable.GetString(12716));
                        }
                        break;
                }
                // The comparison stage runs for every type except the special Grades query.
                if (!special)
                {
                    // For UDCustom sources the clause depends on uField, which was filled in by
                    // the Custom loop above. Every other source uses the field class that
                    // LookupFieldInfo returned in fld.
                    if (power.Source == Constants.TableSource.UDCustom)
                    {
                        switch (uField.DataType)
                        {
                            case Constants.UserDataType.uBool:
                                // The boolean clause gets only the operator, and no parameter is
                                // bound.
                                sbSQL.Append(BuildOperatorClause(power.OpBoolean, Embedded.StringTable.GetString(12789), DatabaseManager.DataType.Bool));
                                break;
                            case Constants.UserDataType.uString:
                            case Constants.UserDataType.uUpper:
                            case Constants.UserDataType.uImage:
                            case Constants.UserDataType.uURL:
                            case Constants.UserDataType.uCat:
                                // When the search is not case sensitive, both values are
                                // uppercased before ApplyCustomFormat. The case flag is also
                                // passed to BuildExpression so it can build a matching expression.
                                if (power.CaseSensitive)
                                    sbSQL.Append(BuildExpression(power.OpString, Embedded.StringTable.GetString(12808),
                                                              ApplyCustomFormat(power, power.StrValue1),
                                                              ApplyCustomFormat(power, power.StrValue2), power.CaseSensitive));
                                else
                                    sbSQL.Append(BuildExpression(power.OpString, Embedded.StringTable.GetString(12808),
                                                              ApplyCustomFormat(power, power.StrValue1.ToUpper()),
                                                              ApplyCustomFormat(power, power.StrValue2.ToUpper()), power.CaseSensitive));
                                // Values are bound only when IsComparisonOperator accepts the
                                // string operator. Between binds a second value under the same
                                // name right after the first, so the order of these two calls sets
                                // the lower and upper bound.
                                if (IsComparisonOperator(power.OpString))
                                {
                                    if (power.CaseSensitive)
                                    {
                                        database.AddParameter(Embedded.StringTable.GetString(12808), ApplyCustomFormat(power, power.StrValue1));
                                        if (power.OpString == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(Embedded.StringTable.GetString(12808), ApplyCustomFormat(power, power.StrValue2));
                                        }
                                    }
                                    else
                                    {
                                        database.AddParameter(Embedded.StringTable.GetString(12808), ApplyCustomFormat(power, power.StrValue1.ToUpper()));
                                        if (power.OpString == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(Embedded.StringTable.GetString(12808), ApplyCustomFormat(power, power.StrValue2.ToUpper()));
                                        }
                                    }
                                }
                                break;
                            case Constants.UserDataType.uCurrency:
                                // Empty and NotEmpty test only whether a value is present, so they
                                // bind nothing. Every other currency operator binds DecValue1, and
                                // Between also binds DecValue2.
                                sbSQL.Append(BuildOperatorClause(power.OpCurrency, Embedded.StringTable.GetString(12831), DatabaseManager.DataType.Money));
                                if (power.OpCurrency != Searcher.Operator.NotEmpty &&
                                    power.OpCurrency != Searcher.Operator.Empty)
                                {
                                    database.AddParameter(Embedded.StringTable.GetString(12831), power.DecValue1);
                                    if (power.OpCurrency == Searcher.Operator.Between)
                                    {
                                        database.AddParameter(Embedded.StringTable.GetString(12831), power.DecValue2);
                                    }
                                }
                                break;
                            case Constants.UserDataType.uDate:
                                // Dates follow the same pattern. DatValue1 is bound for any
                                // operator other than Empty or NotEmpty, and DatValue2 is added
                                // only for Between.
                                sbSQL.Append(BuildOperatorClause(power.OpDate, Embedded.StringTable.GetString(12848), DatabaseManager.DataType.DateTime));
                                if (power.OpDate != Searcher.Operator.NotEmpty &&
                                    power.OpDate != Searcher.Operator.Empty)
                                {
                                    database.AddParameter(Embedded.StringTable.GetString(12848), power.DatValue1);
                                    if (power.OpDate == Searcher.Operator.Between)
                                    {
                                        database.AddParameter(Embedded.StringTable.GetString(12848), power.DatValue2);
                                    }
                                }
                                break;
                            case Constants.UserDataType.uDouble:
                                // Doubles bind DblValue1, and DblValue2 too for Between, unless
                                // the operator is Empty or NotEmpty.
                                sbSQL.Append(BuildOperatorClause(power.OpDouble, Embedded.StringTable.GetString(12867), DatabaseManager.DataType.Double));
                                if (power.OpDouble != Searcher.Operator.Empty &&
                                    power.OpDouble != Searcher.Operator.NotEmpty)
                                {
                                    database.AddParameter(Embedded.StringTable.GetString(12867), power.DblValue1);
                                    if (power.OpDouble == Searcher.Operator.Between)
                                    {
                                        database.AddParameter(Embedded.StringTable.GetString(12867), power.DblValue2);
                                    }
                                }
                                break;
                            case Constants.UserDataType.uInt:
                                // Custom integers use the Int32 clause type and bind IntValue1,
                                // and IntValue2 too for Between.
                                sbSQL.Append(BuildOperatorClause(power.OpInteger, Embedded.StringTable.GetString(12884), DatabaseManager.DataType.Int32));
                                if (power.OpInteger != Searcher.Operator.Empty &&
                                    power.OpInteger != Searcher.Operator.NotEmpty)
                                {
                                    database.AddParameter(Embedded.StringTable.GetString(12884), power.IntValue1);
                                    if (power.OpInteger == Searcher.Operator.Between)
                                    {
                                        database.AddParameter(Embedded.StringTable.GetString(12884), power.IntValue2);
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // For master fields, the clause uses power.Name as the column and binds
                        // its parameters under fld.Name.
                        switch (fld.Class)
                        {
                            case Constants.FieldClass.Bool:
                                sbSQL.Append(BuildOperatorClause(power.OpBoolean, power.Name, DatabaseManager.DataType.Bool));
                                break;
                            case Constants.FieldClass.Date:
                                sbSQL.Append(BuildOperatorClause(power.OpDate, power.Name, DatabaseManager.DataType.DateTime));
                                if (power.OpDate != Searcher.Operator.NotEmpty &&
                                    power.OpDate != Searcher.Operator.Empty)
                                {
                                    database.AddParameter(fld.Name, power.DatValue1);
                                    if (power.OpDate == Searcher.Operator.Between)
                                    {
                                        database.AddParameter(fld.Name, power.DatValue2);
                                    }
                                }
                                break;
                            case Constants.FieldClass.Decimal:
                                sbSQL.Append(BuildOperatorClause(power.OpCurrency, power.Name, DatabaseManager.DataType.Money));
                                if (power.OpCurrency != Searcher.Operator.NotEmpty &&
                                    power.OpCurrency != Searcher.Operator.Empty)
                                {
                                    database.AddParameter(fld.Name, power.DecValue1);
                                    if (power.OpCurrency == Searcher.Operator.Between)
                                    {
                                        database.AddParameter(fld.Name, power.DecValue2);
                                    }
                                }
                                break;
                            case Constants.FieldClass.Double:
                                sbSQL.Append(BuildOperatorClause(power.OpDouble, power.Name, DatabaseManager.DataType.Double));
                                if (power.OpDouble != Searcher.Operator.Empty &&
                                    power.OpDouble != Searcher.Operator.NotEmpty)
                                {
                                    // The double value is cast to the column's storage width given
                                    // by oType. Casts to integer types drop the fraction, so 3.9
                                    // for an Int16 column is bound as 3. Any other type binds the
                                    // double unchanged.
                                    if (oType == DatabaseManager.DataType.Int8)
                                    {
                                        database.AddParameter(fld.Name, (Byte)power.DblValue1);
                                        if (power.OpDouble == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, (Byte)power.DblValue2);
                                        }
                                    }
                                    else if (oType == DatabaseManager.DataType.Int16)
                                    {
                                        database.AddParameter(fld.Name, (Int16)power.DblValue1);
                                        if (power.OpDouble == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, (Int16)power.DblValue2);
                                        }
                                    }
                                    else if (oType == DatabaseManager.DataType.Int32)
                                    {
                                        database.AddParameter(fld.Name, (Int32)power.DblValue1);
                                        if (power.OpDouble == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, (Int32)power.DblValue2);
                                        }
                                    }
                                    else if (oType == DatabaseManager.DataType.Int64)
                                    {
                                        database.AddParameter(fld.Name, (Int64)power.DblValue1);
                                        if (power.OpDouble == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, (Int64)power.DblValue2);
                                        }
                                    }
                                    else
                                    {
                                        database.AddParameter(fld.Name, power.DblValue1);
                                        if (power.OpDouble == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, power.DblValue2);
                                        }
                                    }
                                }
                                break;
                            case Constants.FieldClass.Int:
                                sbSQL.Append(BuildOperatorClause(power.OpInteger, power.Name, DatabaseManager.DataType.Int32));
                                if (power.OpInteger != Searcher.Operator.Empty &&
                                    power.OpInteger != Searcher.Operator.NotEmpty)
                                {
                                    // The integer value is narrowed to match oType in the same
                                    // way. Types other than Int8, Int16 and Int32 bind IntValue1
                                    // and IntValue2 unchanged.
                                    if (oType == DatabaseManager.DataType.Int8)
                                    {
                                        database.AddParameter(fld.Name, (Byte)power.IntValue1);
                                        if (power.OpInteger == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, (Byte)power.IntValue2);
                                        }
                                    }
                                    else if (oType == DatabaseManager.DataType.Int16)
                                    {
                                        database.AddParameter(fld.Name, (Int16)power.IntValue1);
                                        if (power.OpInteger == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, (Int16)power.IntValue2);
                                        }
                                    }
                                    else if (oType == DatabaseManager.DataType.Int32)
                                    {
                                        database.AddParameter(fld.Name, (Int32)power.IntValue1);
                                        if (power.OpInteger == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, (Int32)power.IntValue2);
                                        }
                                    }
                                    else
                                    {
                                        database.AddParameter(fld.Name, power.IntValue1);
                                        if (power.OpInteger == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, power.IntValue2);
                                        }
                                    }
                                }
                                break;
                            case Constants.FieldClass.String:
                                if (power.CaseSensitive)
                                    sbSQL.Append(BuildExpression(power.OpString, NormalizeFieldName(power.Name), ApplyCustomFormat(power, power.StrValue1),
                                                                  ApplyCustomFormat(power, power.StrValue2), power.CaseSensitive));
                                else
                                    sbSQL.Append(BuildExpression(power.OpString, NormalizeFieldName(power.Name), ApplyCustomFormat(power, power.StrValue1.ToUpper()),
                                                                  ApplyCustomFormat(power, power.StrValue2.ToUpper()), power.CaseSensitive));
                                if (IsComparisonOperator(power.OpString))
                                {
                                    if (power.CaseSensitive)
                                    {
                                        // The first value is bound under the normalized field
                                        // name, and for Between the second value is bound under
                                        // fld.Name as it stands.
                                        database.AddParameter(NormalizeFieldName(fld.Name), ApplyCustomFormat(power, power.StrValue1));
                                        if (power.OpString == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, ApplyCustomFormat(power, power.StrValue2));
                                        }
                                    }
                                    else
                                    {
                                        database.AddParameter(NormalizeFieldName(fld.Name), ApplyCustomFormat(power, power.StrValue1.ToUpper()));
                                        if (power.OpString == Searcher.Operator.Between)
                                        {
                                            database.AddParameter(fld.Name, ApplyCustomFormat(power, power.StrValue2.ToUpper()));
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                // ExecQuery returns false on failure. The error text is thrown so the catch block
                // below records it.
                if (!database.ExecQuery(sbSQL.ToString()))
                    throw new Exception(database.ErrorMessage);

                // Each row gives a string in column 0 and an integer key in column 1, and the pair
                // is looked up in the sorted keys. Rows that are not in the current record set get
                // a negative result and are skipped.
                while (database.NextRow())
                {
                    sWord = database.GetString(0);
                    iKey = database.GetInt(1);
                    Int32 result = BinarySearchSortKey(sWord, iKey);
                    if (result >= 0)
                    {
                        // AddField is called once for each matching row, not once per search.
                        AddField(fld);
                        // OR keeps whatever bits earlier levels set on this record, and adds this
                        // level's bit.
                        pendingIds[result] |= logic;
                    }
                }
            }
            catch (Exception err)
            {
                // Rows processed before a failure keep their bits in pendingIds, even though the
                // method reports false.
                Result = false;
                lastError = err.Message;
            }
            // Kill the current command.
            if (iCommand >= 0)
            {
                // The query is closed and the command deleted only when this method created one,
                // so a failed CreateCommand leaves nothing to clean up.
                database.CloseQuery();
                database.DeleteCommand(iCommand);
            }
            // The saved index is restored only if a command was active when the method started.
            if (oldCommand >= 0)
                database.CommandIndex = oldCommand;
            // Returns true for a completed query and false after any caught exception.
            return Result;

        }
    }
}
