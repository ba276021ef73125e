/*
 * Adds schema-changing and row-loading helpers to the database manager on a SQL Server Compact
 * connection. AlterTable walks a list of commands alongside a list of tilde-separated parameter
 * strings. For each command it builds one SQL statement and runs it, and it stops at the first
 * exception, putting that exception's message in lastError. The AppendRecord overloads each add a
 * default item to a list and fill it from numbered column positions through GetString, GetMapMoney
 * and related getters, then store the item back. Small helpers convert decimal to SqlMoney and
 * write empty strings or the no-date marker as database null on an updatable record.
 */
using System.Data.SqlServerCe;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System;

namespace SyvoTo
{
    public partial class DatabaseManager
    {
        /// <summary>
        /// Applies commands[i] with parameters[i] in order, so parameters must hold at least as
        /// many entries as commands; a shorter list throws inside the try and the method returns
        /// false. Returns true only after every command has executed; an empty command list returns
        /// true once the open and table checks pass. Commands that ran before a failure are not
        /// undone here.
        /// </summary>
        public bool AlterTable(string tableName, List<AlterCommand> commands, List<string> parameters)
        {
            // Cleared first so that a successful call leaves no message from an earlier failure.
            lastError = String.Empty;
            int				idx;
            bool			first;
            string[]		subs = new string[0];
            string[]		fields;
            SqlCeCommand	cmd = null;
            AlterCommand    currCommand;
            System.Text.StringBuilder   query;
            // One schema object is reused across all commands; each case overwrites the fields it
            // reads before building its statement.
            SchemaField     tempSch = new SchemaField();
            
            try
            {
                // Both checks throw into the catch below, so a closed database or an unknown table
                // yields false with the message in lastError.
                if (!isOpen) throw new Exception(Resources.DBNotOpen);
                
                if (!DBValidTable(tableName)) throw new Exception(Resources.TableNotFound + tableName + ".");

                query = new System.Text.StringBuilder();

                for (int i = 0; i < commands.Count; i++)         // For each command.
                {
                    // A parameter string such as "Qty~Int32~0~0~L" splits into five parts, and idx
                    // holds that count for the per-command argument checks. An empty trailing part
                    // still counts, so "Qty~" gives 2.
                    subs = parameters[i].Split(new char[] { '~' });
                    idx = subs.Length;
                    currCommand = commands[i];
                    // Resets the builder so that each command starts from an empty statement.
                    query.Length = 0;


                    switch (currCommand)
                    {
                        case AlterCommand.AddColumn:
                            query.Append("ALTER TABLE ");
                            query.Append(tableName);
                            query.Append(" ADD ");
                            if (idx != 5) throw new Exception("DBSM.AlterTable: Wrong number of parameters.");
                            query.Append(subs[0]);          // Field name.
                            query.Append(" ");

                            // Arguments are field name, type text, size, precision and nullable
                            // flag. Non-numeric size or precision makes Convert.ToInt32 throw,
                            // which ends the whole call.
                            tempSch.Type = ParseDataType(subs[1]);
                            tempSch.Size = Convert.ToInt32(subs[2]);
                            tempSch.Precision = Convert.ToInt32(subs[3]);
                            // Only an exact "L" marks the column as nullable; any other text adds
                            // NOT NULL.
                            tempSch.Nullable = subs[4].Equals("L");

                            // String, Ilink, Calc, Memo and Hlink all share the sized VARCHAR
                            // text, and Number uses both size and precision. A type not listed
                            // appends nothing, so only the name follows ADD. Example:
                            // "Qty~Int32~0~0~X" gives "ALTER TABLE t ADD Qty INT NOT NULL;".
                            switch (tempSch.Type)
                            {
                                case DataType.Bool:                         query.Append("BIT ");               break;
                                case DataType.Char:                         query.Append("NCHAR(1)");           break;
                                case DataType.DateTime:                     query.Append("DATETIME");           break;
                                case DataType.Double:                       query.Append("FLOAT");              break;
                                case DataType.Int8:                         query.Append("TINYINT");            break;
                                case DataType.Int16:                        query.Append("SMALLINT");           break;
                                case DataType.Int32:                        query.Append("INT");                break;
                                case DataType.Int64:                        query.Append("BIGINT");             break;
                                case DataType.Money:                        query.Append("MONEY");              break;
                                case DataType.Number:                       query.Append(String.Format(Resources.NumericString, tempSch.Size, tempSch.Precision)); break;
                                case DataType.String:
                                case DataType.Ilink:
                                case DataType.Calc:
                                case DataType.Memo:
                                case DataType.Hlink:                        query.Append(String.Format(Resources.VarcharSize, tempSch.Size)); break;
                                case DataType.FString:                      query.Append(String.Format(Resources.CharSize, tempSch.Size)); break;
                                default:                                    break;
                            }
                            if (!tempSch.Nullable) query.Append(" NOT NULL");
                            query.Append(";");
                            cmd = connection.CreateCommand();
                            cmd.CommandText = query.ToString();
                            int ret = cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            break;
                        case AlterCommand.AlterColumn:
                            query.Append("ALTER TABLE ");
                            query.Append(tableName);
                            query.Append(" ALTER COLUMN ");
                            // Four arguments: name, size, precision and nullable flag. No type
                            // argument is taken.
                            if (idx != 4) throw new Exception("DBSM.AlterTable: Wrong number of parameters.");
                            // The column's type comes from the existing schema through
                            // DBFindField, so this command can change size, precision and
                            // nullability but not the type.
                            DBFindField(tableName, subs[0], ref tempSch);       // Get field Type.
                            query.Append(subs[0]);          // Field name.
                            query.Append(" ");

                            tempSch.Size = Convert.ToInt32(subs[1]);
                            tempSch.Precision = Convert.ToInt32(subs[2]);
                            tempSch.Nullable = subs[3].Equals("L");

                            switch (tempSch.Type)
                            {
                                case DataType.Bool:                         query.Append("BIT ");               break;
                                case DataType.DateTime:                     query.Append("DATETIME");           break;
                                case DataType.Double:                       query.Append("FLOAT");              break;
                                case DataType.Int8:                         query.Append("TINYINT");            break;
                                case DataType.Int16:                        query.Append("SMALLINT");           break;
                                case DataType.Int32:                        query.Append("INT");                break;
                                case DataType.Int64:                        query.Append("BIGINT");             break;
                                case DataType.Money:                        query.Append("MONEY");              break;
                                case DataType.Number:                       query.Append(String.Format(Resources.NumericString, tempSch.Size, tempSch.Precision)); break;
                                case DataType.String:
                                case DataType.Ilink:
                                case DataType.Calc:
                                case DataType.Memo:                         
                                case DataType.Hlink:                        query.Append(String.Format(Resources.VarcharSize, tempSch.Size)); break;
                                case DataType.FString:                      query.Append(String.Format(Resources.CharSize, tempSch.Size)); break;
                                // Char maps to NCHAR(1), the same as in the AddColumn mapping.
                                case DataType.Char:                         query.Append("NCHAR(1)"); break;
                                default:                                    break;
                            }
                            if (!tempSch.Nullable) query.Append(" NOT NULL");
                            query.Append(";");
                            cmd = connection.CreateCommand();
                            cmd.CommandText = query.ToString();
                            ret = cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            break;
                        case AlterCommand.DropColumn:
                            query.Append("ALTER TABLE ");
                            query.Append(tableName);
                            query.Append(" DROP COLUMN ");
                            // Exactly one argument, the column name; a name containing '~' fails
                            // this count check.
                            if (idx != 1) throw new Exception("DBSM.AlterTable: Wrong number of parameters.");
                            query.Append(subs[0]);          // Field name.
                            query.Append(";");
                            cmd = connection.CreateCommand();
                            cmd.CommandText = query.ToString();
                            ret = cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            break;
                        // Sets the named column to one value in every row, since the UPDATE has no
                        // WHERE clause. Arguments are field name and value text.
                        case AlterCommand.Populate:
                            query.Append("UPDATE ");
                            query.Append(tableName);
                            query.Append(" SET ");
                            if (idx != 2) throw new Exception("DBSM.AlterTable: Wrong number of parameters.");
                            DBFindField(tableName, subs[0], ref tempSch);       // Get field info.
                            query.Append(subs[0]);          // Field name.

                            // Parameters are cleared before binding so that only this command's
                            // value is attached to the statement.
                            ClearParameters(tableName);
                            // An empty value text writes NULL and binds nothing.
                            if (subs[1].Length == 0)
                                query.Append(" = NULL;");
                            else
                            {
                                query.Append(" = @value;");
                                // The value text is converted according to the column type read by
                                // DBFindField. A conversion failure throws before anything
                                // executes, and a type not listed binds no value.
                                switch (tempSch.Type)				// Bind along field type.
                                {
                                    case DataType.Bool:             AddParameter(subs[0], Common.Str2Bool(subs[1], Resources.InvalidFieldValue + subs[0])); break;
                                    // Only the first character of the value text is used.
                                    case DataType.Char:             AddParameter(subs[0], subs[1][0]); break;
                                    case DataType.DateTime:         AddParameter(subs[0], ParseDateTime(subs[1])); break;
                                    case DataType.Double:           AddParameter(subs[0], Convert.ToDouble(subs[1])); break;
                                    case DataType.Int8:             AddParameter(subs[0], Convert.ToByte(subs[1])); break;
                                    case DataType.Int16:            AddParameter(subs[0], Convert.ToInt16(subs[1])); break;
                                    case DataType.Int32:            AddParameter(subs[0], Convert.ToInt32(subs[1])); break;
                                    case DataType.Int64:            AddParameter(subs[0], Convert.ToInt64(subs[1])); break;
                                    case DataType.Money:            AddParameter(subs[0], Convert.ToDecimal(subs[1])); break;
                                    case DataType.Number:           AddParameter(subs[0], Convert.ToDecimal(subs[1])); break;
                                    case DataType.String:
                                    case DataType.Ilink:
                                    case DataType.Calc:
                                    case DataType.Memo:
                                    case DataType.Hlink:
                                                                    AddParameter(subs[0], subs[1]); break;
                                    case DataType.FString:          AddParameter(subs[0], subs[1]); break;
                                    default:                        break;
                                }
                            }
                            // ExecCommand reports failure through its return value rather than
                            // throwing. The throw routes that failure into the catch so the method
                            // returns false with the message it left in lastError.
                            if (ExecCommand(query.ToString()) == CommandError)
                                throw new Exception(lastError);
                            break;
                        case AlterCommand.CreateIndex:
                            // Arguments are: index name, comma-separated field list, one A/D order
                            // character per field, an "L" flag that makes it the primary key,
                            // and an "L" flag for UNIQUE.
                            if (idx != 5) throw new Exception("DBSM.AlterTableDB: Wrong number of parameters.");
                            first = true;
                            // Field names are split on commas only, so spaces around names are
                            // kept in the statement.
                            fields = subs[1].Split(new char[] { ',' });

                            // The primary-key branch ignores the order characters and the unique
                            // flag. Example: "PK_T~A,B~AD~L~X" gives "ALTER TABLE t ADD CONSTRAINT
                            // PK_T PRIMARY KEY (A, B);" split over three lines.
                            if (subs[3].Equals("L"))
                            {
                                query.Append("ALTER TABLE " + tableName);
                                query.Append(Environment.NewLine);
                                query.Append("   ADD CONSTRAINT " + subs[0]);
                                query.Append(Environment.NewLine);
                                query.Append("   PRIMARY KEY (");
                                foreach (string field in fields)
                                {
                                    if (!first) query.Append(", ");
                                    query.Append(field);
                                    first = false;
                                }
                                query.Append(");");
                            }
                            else
                            {
                                // The table name is followed by the opening text from
                                // Resources.BracketParen, and the field list closes with ");".
                                if (subs[4].Equals("L")) query.Append("CREATE UNIQUE INDEX ");
                                else query.Append("CREATE INDEX ");
                                query.Append(subs[0]);
                                query.Append(" ON " + tableName + Resources.BracketParen);
                                query.Append(Environment.NewLine);
                                // idx now serves as the position in the order string; the argument
                                // count it held is no longer needed. The order string needs at
                                // least one character per field, or Substring throws and the call
                                // fails.
                                idx = 0; // Column index for decending flag.

                                foreach (string field in fields)
                                {
                                    if (!first) query.Append(", ");
                                    query.Append(field);
                                    // Only "D" sorts descending; any other character gives ASC.
                                    // Example: fields "A,B" with order "DA" give "A DESC, B ASC".
                                    if (subs[2].Substring(idx, 1).Equals("D"))
                                        query.Append(" DESC");
                                    else
                                        query.Append(" ASC");
                                    first = false;
                                    idx++;
                                }
                                query.Append(");");
                            }
                            cmd = connection.CreateCommand();
                            cmd.CommandText = query.ToString();
                            ret = cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            break;
                        case AlterCommand.DeleteIndex:
                            if (idx != 2) throw new Exception("DBSM.AlterTableDB: Wrong number of parameters.");

                            // An "L" in the second argument drops a primary key constraint.
                            // Otherwise a DROP INDEX statement is built from the table and index
                            // names.
                            if (subs[1].Equals("L"))
                            {
                                query.Append("ALTER TABLE " + tableName);
                                query.Append(" DROP CONSTRAINT " + subs[0]);
                            }
                            else
                            {
                                // Uses the table.index form of DROP INDEX.
                                query.Append("DROP INDEX ");
                                query.Append(tableName);
                                query.Append(".");
                                query.Append(subs[0]);
                            }

                            cmd = connection.CreateCommand();
                            cmd.CommandText = query.ToString();
                            ret = cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            break;
                        // A command value that none of the cases handle ends the loop with an
                        // error naming that command.
                        default:
                            throw new Exception(Resources.UnknownCommandType + currCommand);
                    }
                }
                return true;
            }
            catch (System.Exception e)
            {
                // Disposes the command that was last created, since a failing ExecuteNonQuery
                // skips the Dispose in its case. The error is then reported through lastError and
                // the false result rather than rethrown.
                if (cmd != null) cmd.Dispose();
                cmd = null;
                lastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Differs from EmptyTable only in passing false to ExecuteTableCommand; both return that
        /// method's result.
        /// </summary>
        public bool EmptyTableNT(string tableName)
        {
            return ExecuteTableCommand(tableName, false);
        }

        public bool EmptyTable(string tableName)
        {
            return ExecuteTableCommand(tableName, true);
        }

        /// <summary>
        /// Fills a new master item from column positions between 0 and 41. Fields with no source
        /// column are set to empty strings, false or zero, and Modified starts false.
        /// </summary>
        void AppendRecord(List<Stamp.UDMaster> list)
        {
            int			count;

            // The count is taken before Add, so it is the index of the element about to be added.
            count = list.Count;
            list.Add(new Stamp.UDMaster());
            Stamp.UDMaster u = list[count];

            u.AltCat1 = GetString(4);
            u.AltCat2 = GetString(5);
            u.AltCat3 = GetString(6);
            u.AltCat4 = GetString(7);
            u.Category = String.Empty;
            u.Custom = false;
            u.DenomColor = GetString(10);
            u.Description = GetString(27);
            u.DesignType = GetString(38);
            u.DOI = GetString(9);
            u.FDCImage = String.Empty;
            // Money columns are read through GetMapMoney rather than a plain decimal getter.
            u.FDCValue = GetMapMoney(14);
            u.H2O = GetString(26);
            u.Height = GetDouble(34);
            u.Image1 = String.Empty;
            u.Image2 = String.Empty;
            u.Image3 = String.Empty;
            u.Image4 = String.Empty;
            u.Inventoried = false;
            u.LockPricing = false;
            u.Location = String.Empty;
            u.LPMintValue = GetMapMoney(18);
            u.LPUsedValue = GetMapMoney(19);
            u.MainVariety = GetBool(36);
            u.Minkus = GetString(0);
            u.MintValue = GetMapMoney(12);
            u.NHPercent = GetShort(35);
            u.PBSize = GetShort(24);
            u.PBMintValue = GetMapMoney(15);
            u.PBUsedValue = GetMapMoney(16);
            u.Perf = GetString(11);
            u.QtyIssued = GetLong(37);
            u.Fenmenix = GetString(2);
            u.FenmenixMixed = GetString(3);
            u.Extra1Value = GetMapMoney(20);
            u.Extra2Value = GetMapMoney(21);
            u.Extra3Value = GetMapMoney(22);
            u.Extra4Value = GetMapMoney(23);
            u.SeqNum = GetInt(1);
            u.SHSize = GetShort(25);
            u.SHValue = GetMapMoney(17);
            u.UpdateTS = GetDateTime(41);
            u.UsedValue = GetMapMoney(13);
            u.UserCat1 = String.Empty;
            u.UserCat2 = String.Empty;
            u.UserCat3 = String.Empty;
            u.UserCat4 = String.Empty;
            u.Width = GetDouble(33);
            u.XRef = String.Empty;
            u.Year = GetString(8);
            u.MNHReducer = GetShort(39);
            u.NoNHV = GetBool(40);

            u.RCFDC = 0;
            u.RCGrades = 0;
            u.RCPNB = 0;
            u.RCPNC = 0;
            u.RCPSL = 0;
            u.RCPWL = 0;
            u.SCGrades = 0;

            u.QCFDC = 0;
            u.QCGrades = 0;
            u.QCPNB1 = 0;
            u.QCPNB2 = 0;
            u.QCPNBT = 0;
            u.QCPNC1 = 0;
            u.QCPNC2 = 0;
            u.QCPNC3 = 0;
            u.QCPNCT = 0;
            u.QCPSL = 0;
            u.QCPWL = 0;

            u.NVFDC = 0;
            u.NVGrades = 0;
            u.NVPNB1 = 0;
            u.NVPNB2 = 0;
            u.NVPNBT = 0;
            u.NVPNC1 = 0;
            u.NVPNC2 = 0;
            u.NVPNC3 = 0;
            u.NVPNCT = 0;

            u.NPPFDC = 0;
            u.NPPGRD = 0;
            u.NPPPNB = 0;
            u.NPPPNC = 0;
            u.NSPFDC = 0;
            u.NSPGRD = 0;
            u.NSPPNB = 0;
            u.NSPPNC = 0;
            u.ANPFDC = 0;
            u.ANPGRD = 0;
            u.ANPPNB = 0;
            u.ANPPNC = 0;

            u.Modified = false;
            u.PriceMod = 0;

            // Stores the filled item back. If the element type is a value type, u is a copy and
            // this write-back is what keeps the values.
            list[count] = u;
        }

        /// <summary>
        /// Reads columns 0 to 7 into a new plate block. Purchase and sell dates start as the
        /// Common.NoDate() marker, prices and quantities start at zero, and user text starts empty.
        /// </summary>
        void AppendRecord(List<Stamp.PlateNumberBlock> list)
        {
            int			count;

            count = list.Count;
            list.Add(new Stamp.PlateNumberBlock());
            Stamp.PlateNumberBlock p = list[count];

            p.Notes = GetString(4);
            p.PlateNumber = GetString(3);
            // These dates use the same marker that SetNullableDateTime writes as database null.
            p.PurchaseDateH = Common.NoDate();
            p.PurchasePriceH = 0;
            p.SellDateH = Common.NoDate();
            p.SellPriceH = 0;
            p.PurchaseDateNH = Common.NoDate();
            p.PurchasePriceNH = 0;
            p.SellDateNH = Common.NoDate();
            p.SellPriceNH = 0;
            p.SeqNum = GetInt(1);
            p.SID = GetShort(2);
            p.UpdateTS = GetDateTime(7);
            p.UserNotes = String.Empty;
            p.Image = String.Empty;
            p.Minkus = GetString(0);
            p.VFHQty = 0;
            p.VFHVal = GetMapMoney(5);
            p.VFNHQty = 0;
            p.VFNHVal = GetMapMoney(6);
            p.PNBNet = 0;
            p.Location = String.Empty;
            // Write-back that keeps the values if the element type is a value type.
            list[count] = p;
        }

        /// <summary>
        /// Reads columns 0 to 8 into a new plate coil. Strip values for 1, 3 and 5 come from
        /// columns 5 to 7, and all purchase and sell data starts as NoDate or zero.
        /// </summary>
        void AppendRecord(List<Stamp.PlateNumberCoil> list)
        {
            int			count;

            count = list.Count;
            list.Add(new Stamp.PlateNumberCoil());
            Stamp.PlateNumberCoil p = list[count];

            p.Minkus = GetString(0);
            p.Notes = GetString(4);
            p.PlateNumber = GetString(3);

            p.PurchaseDate1 = Common.NoDate();
            p.PurchaseDate3 = Common.NoDate();
            p.PurchaseDate5 = Common.NoDate();
            p.PurchasePrice1 = 0;
            p.PurchasePrice3 = 0;
            p.PurchasePrice5 = 0;
            p.QStripOf1 = 0;
            p.QStripOf3 = 0;
            p.QStripOf5 = 0;
            p.SellDate1 = Common.NoDate();
            p.SellDate3 = Common.NoDate();
            p.SellDate5 = Common.NoDate();
            p.SellPrice1 = 0;
            p.SellPrice3 = 0;
            p.SellPrice5 = 0;
            p.SeqNum = GetInt(1);
            p.StripOf1 = GetMapMoney(5);
            p.StripOf3 = GetMapMoney(6);
            p.StripOf5 = GetMapMoney(7);
            p.SID = GetShort(2);
            p.UpdateTS = GetDateTime(8);
            p.UserNotes = String.Empty;
            p.Image = String.Empty;
            p.PNCNet = 0;
            p.Location = String.Empty;
            // Write-back that keeps the values if the element type is a value type.
            list[count] = p;
        }

        /// <summary>
        /// Reads columns 0 to 12 into a new grade entry; no field is set to a fixed default.
        /// </summary>
        void AppendRecord(List<Structures.MasterGrade> list)
        {
            int			count;

            count = list.Count;
            list.Add(new Structures.MasterGrade());
            Structures.MasterGrade m = list[count];

            m.Derived = GetString(6);
            m.InternalName = GetString(0);
            m.Multiplier = GetShort(4);
            m.NHGrade = GetBool(8);
            m.NHRatio = GetShort(5);
            m.PrintLongName = GetString(3);
            m.PrintShortName = GetString(2);
            m.ReadOnly = GetBool(11);
            m.ScreenName = GetString(1);
            m.SortOrder = GetShort(10);
            // The byte in column 7 is cast directly to the price-source enumeration, so an
            // undefined number passes through unchecked.
            m.SourceValue = (Constants.PriceSource)GetByte(7);
            m.StampsPerGrade = GetShort(9);
            m.Visible = GetBool(12);

            // Write-back that keeps the values if the element type is a value type.
            list[count] = m;
        }

        /// <summary>
        /// Explicit conversion from decimal; a value outside SqlMoney's range makes the conversion
        /// throw an overflow exception.
        /// </summary>
        SqlMoney ToSqlMoney(decimal oldMoney)
        {
            return (SqlMoney)oldMoney;
        }

        /// <summary>
        /// An empty string is stored as database null, any other text as a string. obj must not be
        /// null, because reading Length on null throws.
        /// </summary>
        void SetNullableString(SqlCeUpdatableRecord rec, int fld, string obj)
        {
            if (obj.Length == 0)
                rec.SetValue(fld, DBNull.Value);
            else
                rec.SetString(fld, obj);
        }

        /// <summary>
        /// A date equal to the Common.NoDate() marker is stored as database null, so records filled
        /// by AppendRecord with NoDate write back as null.
        /// </summary>
        void SetNullableDateTime(SqlCeUpdatableRecord rec, int fld, DateTime obj)
        {
            if (obj == Common.NoDate())
                rec.SetValue(fld, DBNull.Value);
            else
                rec.SetDateTime(fld, obj);
        }
    }
}
