/*
 * Backs up database tables into a tagged store file, then copies that file into a zip archive and
 * deletes it. BackupCountry and BackupMaster each take over the shared dataStore at the target
 * path. They write table sections through WriteTable, and BackupCountry also writes a stamps
 * section and two lookup-list sections through WriteLookupList. Each closes the store with TAG_END
 * and only then compresses it. Every section is an integer tag, then numbered records, then a 0
 * terminator, in the order written. Helpers report failure or cancel by throwing, and the public
 * methods turn that into a false return with lastError set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xceed.Zip;
using Xceed.FileSystem;

namespace SyvoTo
{
    public partial class ImportExport
    {
        /// <summary>
        /// Writes the country tables, the inventoried stamps and the two stamp lookup lists to
        /// expName, then copies the finished file into dbFolder inside zipFile. Returns true on
        /// success. On any failure or cancel it closes what it opened, deletes expName and returns
        /// false with lastError set.
        /// </summary>
        public bool BackupCountry(string expName, ref FenmenixLib fenmenixMake, ZipArchive zip, DiskFile zipFile, string dbFolder)
        {
            // Both are reset on each call, so an error or cancel from an earlier run does not
            // carry into this one.
            lastError = String.Empty;
            cancelRequested = false;

            // Declared outside the try so the catch can close the stamp file if it was created
            // before the failure.
            Stamp s = null;
            // Set only after the Opened check passes, so the catch never closes a store that was
            // already open before this call.
            bool storeOwned = false;
            try
            {
                // Clears any old file at the target path first; if that delete fails, the method
                // aborts before anything is written.
                if (!Common.SafeDelete(expName))
                {
                    throw new Exception(SyvoToResources.ExpUnableToOverWrite + expName);
                }

                if (dataStore.Opened)
                {
                    throw new Exception(SyvoToResources.ExpAlreadyOpened);
                }

                // Create EZS    
                storeOwned = true;
                dataStore.FileName = expName;
                // Key and init vector are set before Create, so the new file is created with them.
                dataStore.SetVec(encryptionKey, initVector, true);
                if (!dataStore.Create(true))
                {
                    throw new Exception(dataStore.ErrorMessage);
                }

                // Control data supplies the currency decimals, currency factor and calc settings
                // passed to Stamp below, so a failed read stops the backup here.
                Structures.ControlData cd = new Structures.ControlData();
                if (!Common.ReadControlData(ref database, ref cd))
                {
                    throw new Exception(SyvoToResources.ExpUnableToReadControl);
                }

                // export tables
                WriteTable("dimensions");
                // WriteTable throws on error or cancel, so a failure in any table skips the
                // remaining sections and goes straight to the catch.
                WriteTable("dictionary");
                WriteTable("hardware");
                WriteTable("inventory");
                WriteTable("plates");
                WriteTable("stcond");
                WriteTable("themes");

                // Stamps
                dataStore.WriteInteger(TAG_STAMPS);
                // The stamp file is opened read-only and walked from the first record to the last;
                // only inventoried stamps are written.
                s = new Stamp(ref database, ref fenmenixMake, cd.CurDecimals, cd.CurFactor,
                    cd.CalcNH, cd.CalcAuto, cd.CalcNPerc);
                if (!s.FAOpen(true))     // Stamp file, readonly
                {
                    throw new Exception(s.ErrorMessage);
                }

                bool ok = s.FAReadFirst();
                // rec counts every stamp read, not only the written ones, so written numbers can
                // have gaps. If only the 1st and 3rd stamps are inventoried, the section holds 1,
                // data, 3, data, then 0. Because rec starts at 1, the terminator cannot be
                // mistaken for a record.
                int rec = 0;
                while (ok)
                {
                    rec++;
                    // Progress is reported every 100 stamps. The format pads to at least five
                    // digits with a group separator, so 1200 shows as 01,200 where the separator
                    // is a comma.
                    if ((rec % 100) == 0)
                    {
                        indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, "Stamps " + rec.ToString("00,000"));
                    }

                    if (s.Inventoried)
                    {
                        dataStore.WriteInteger(rec);
                        s.ToStore(ref dataStore);
                    }

                    ok = s.FAReadNext();
                }
                // Terminates the stamp section. This loop does not check cancelRequested, so a
                // cancel made during it is only seen by a later check.
                dataStore.WriteInteger(0);    // EOT

                // FAReadNext returns false both at end of file and on a read error, which both end
                // the loop; Error tells the two apart.
                if (s.Error)
                {
                    throw new Exception(s.ErrorMessage);
                }
                s.FAClose();

                // PWL 
                WriteLookupList(Stamp.SQLStampAuxFileWL);

                // PSL 
                WriteLookupList(Stamp.SQLStampAuxFileSL);
                
                // Marks the end of the whole store, after the two lookup-list sections.
                dataStore.WriteInteger(TAG_END);
                // Close EZS
                dataStore.Close();

                // Checked after Close, so a cancel that arrives after the last helper check still
                // stops the run before compression.
                if (cancelRequested)
                {
                    throw new Exception(SyvoToResources.Cancelled);
                }

                // copy EZS to ZIP
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, "compression ...");
                // The store file goes into dbFolder within zipFile, with true passed as CopyTo's
                // replace flag. The temp file is then removed.
                ZippedFolder zf = new ZippedFolder(zipFile, dbFolder);
                DiskFile ezsFile = new DiskFile(expName);
                ezsFile.CopyTo(zf, true);

                Common.SafeDelete(expName);
                return true;

            }
            catch (Exception e)
            {
                // Cleanup closes the store, then the stamp file, then deletes the partial output.
                if (storeOwned)
                {
                    dataStore.Close();
                }
                if (s != null)
                {
                    s.FAClose();
                }

                Common.SafeDelete(expName);
                // A cancel keeps its bare message, while other errors get the export-error prefix.
                if (cancelRequested)
                {
                    lastError = e.Message;
                }
                else
                {
                    lastError = SyvoToResources.ExpErrorExportingPrefix + e.Message;
                }
                return false;
            }
        }


        /// <summary>
        /// Writes the master reference tables to expName and copies the result to the root of zip.
        /// Returns true on success, or false with lastError set on failure or cancel, as
        /// BackupCountry does. There is no stamp or lookup section, so TAG_END directly follows the
        /// last table.
        /// </summary>
        public bool BackupMaster(string expName, ZipArchive zip)
        {
            lastError = String.Empty;
            cancelRequested = false;
            bool storeOwned = false;

            try
            {
                if (!Common.SafeDelete(expName))
                {
                    throw new Exception(SyvoToResources.ExpUnableToOverWrite+expName);
                }

                if (dataStore.Opened)
                {
                    throw new Exception(SyvoToResources.ExpAlreadyOpened);
                }

                // Same ownership rule as in BackupCountry: the catch closes the store only once
                // this call has taken it over.
                storeOwned = true;
                dataStore.FileName = expName;
                dataStore.SetVec(encryptionKey, initVector, true);
                if (!dataStore.Create(true))
                {
                    throw new Exception(dataStore.ErrorMessage);
                }

                // export tables
                WriteTable("_version");
                WriteTable("about");
                WriteTable("categories");
                WriteTable("countries");
                WriteTable("dimvalues");
                WriteTable("series");
                WriteTable("stcond_values");
                WriteTable("valother");
                WriteTable("varieties");

                dataStore.WriteInteger(TAG_END);
                dataStore.Close();

                if (cancelRequested)
                {
                    throw new Exception(SyvoToResources.Cancelled);
                }

                indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, "compression ...");
                DiskFile tempFile = new DiskFile(expName);
                // Copies to the root of the archive instead of a subfolder, passing false as the
                // replace flag.
                tempFile.CopyTo(zip, false);
                Common.SafeDelete(expName);
                return true;
            }
            catch (Exception e)
            {
                if (storeOwned)
                {
                    dataStore.Close();
                }
                // The partial or copied temp file is deleted whether or not the store was created.
                Common.SafeDelete(expName);
                if (cancelRequested)
                {
                    lastError = e.Message;
                }
                else
                {
                    lastError = SyvoToResources.ExpErrorExportingPrefix + e.Message;
                }
                return false;
            }
        }

        /// <summary>
        /// Appends one table section: TAG_TABLE, the table name, the field count and each field
        /// name. Then comes each row as its 1-based number followed by every field value, and
        /// finally a 0 terminator. Throws on error or cancel, and wraps errors other than cancel
        /// with the table description.
        /// </summary>
        private void WriteTable(string table)
        {
            // -1 marks that no command has been created yet, so the catch only deletes a command
            // this call created.
            int cmd = -1;
            try
            {
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, SyvoToResources.ExpExportingTable + database.DBGetTableDescription(table));
                if (cancelRequested)
                {
                    throw new Exception(SyvoToResources.Cancelled);
                }
                // get fields
                List<DatabaseManager.SchemaField> fields = new List<DatabaseManager.SchemaField>();
                database.DBGetTableFields(table, fields);

                // get fields list
                StringBuilder sb = new StringBuilder("select ");
                // The header is written while the select list is built from the same field list.
                // So column i of the query, the i-th field name in the file and fields[i].Type all
                // refer to the same column.
                dataStore.WriteInteger(TAG_TABLE);
                dataStore.WriteEString(table);
                dataStore.WriteInteger(fields.Count);
                for (int i = 0; i < fields.Count; i++)
                {
                    DatabaseManager.SchemaField f = fields[i];
                    if (i != 0)
                        sb.Append(",");
                    sb.Append(f.Field);
                    dataStore.WriteEString(f.Field);
                }

                // get records
                sb.Append(" from " + table);
                cmd = database.CreateCommand();
                if (cmd < 0)
                {
                    throw new Exception(database.ErrorMessage);
                }
                if (!database.ExecQuery(sb.ToString()))
                {
                    throw new Exception(database.ErrorMessage);
                }
                int rows = 0;
                while (database.NextRow())
                {
                    rows++;
                    // Row numbers start at 1, so the 0 written after the loop cannot clash with a
                    // row. A table with no rows writes just the header followed by 0.
                    dataStore.WriteInteger(rows);
                    if ((rows % 100) == 0)
                    {
                        indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, String.Empty);
                    }

                    // Cancel is checked once per row, so a large table stops within a row of the
                    // request.
                    if (cancelRequested)
                    {
                        throw new Exception(SyvoToResources.Cancelled);
                    }

                    for (int i = 0; i < fields.Count; i++)
                    {
                        DatabaseManager.SchemaField f = fields[i];
                        // Each field starts with a flag byte. 1 means null and nothing follows,
                        // while 0 means a typed value follows; a non-null Int16, for example,
                        // writes 0 and then a short.
                        if (database.IsNull(i))
                        {
                            dataStore.WriteByte(1);
                        }
                        else
                        {
                            dataStore.WriteByte(0);
                            switch (f.Type)
                            {
                                case DatabaseManager.DataType.Bool:
                                    dataStore.WriteBool(database.GetBool(i));
                                    break;
                                case DatabaseManager.DataType.Char:
                                    dataStore.WriteEString(database.GetCharStr(i));
                                    break;
                                case DatabaseManager.DataType.DateTime:
                                    dataStore.WriteDateTime(database.GetDateTime(i));
                                    break;
                                case DatabaseManager.DataType.String:
                                // All of these text-like types are read with GetString and written
                                // with the same string writer.
                                case DatabaseManager.DataType.FString:
                                case DatabaseManager.DataType.Ilink:
                                case DatabaseManager.DataType.Calc:
                                case DatabaseManager.DataType.Memo:
                                case DatabaseManager.DataType.Hlink:
                                    dataStore.WriteEString(database.GetString(i));
                                    break;
                                case DatabaseManager.DataType.Double:
                                    dataStore.WriteDouble(database.GetDouble(i));
                                    break;
                                case DatabaseManager.DataType.Int16:
                                    dataStore.WriteShort(database.GetShort(i));
                                    break;
                                case DatabaseManager.DataType.Int32:
                                    dataStore.WriteInteger(database.GetInt(i));
                                    break;
                                case DatabaseManager.DataType.Int64:
                                    dataStore.WriteLong(database.GetLong(i));
                                    break;
                                case DatabaseManager.DataType.Int8:
                                    dataStore.WriteByte(database.GetByte(i));
                                    break;
                                case DatabaseManager.DataType.Money:
                                    dataStore.WriteDecimal(database.GetMoney(i));
                                    break;
                                case DatabaseManager.DataType.Number:
                                    dataStore.WriteDecimal(database.GetDecimal(i));
                                    break;
                                // A type not listed writes only the 0 flag, with no value after
                                // it.
                                default:
                                    break;
                            }
                        }
                    }
                }
                dataStore.WriteInteger(0);

                // The command is released on the success path here; the catch releases it on the
                // failure path.
                database.DeleteCommand(cmd);
            }
            catch (Exception e)
            {
                if (cmd >= 0)
                {
                    database.DeleteCommand(cmd);
                }
                // Cancel messages pass through unchanged. Other errors are wrapped with the table
                // description, and the public method adds its own prefix on top, giving export
                // prefix, card prefix, table description, then the original message.
                if (cancelRequested)
                {
                    throw new Exception(e.Message);
                }
                else
                {
                    throw new Exception(SyvoToResources.ExpErrorExportingCard + database.DBGetTableDescription(table)
                        + " " + e.Message);
                }
            }
        }
        

        /// <summary>
        /// Appends one lookup-list section for the stamp auxiliary table named by table. The tag is
        /// TAG_PWL when table equals Stamp.SQLStampAuxFileWL, otherwise TAG_PSL. The query comes
        /// from sqlData instead of the schema, and each row is written as its number plus six fixed
        /// columns, with no null flags.
        /// </summary>
        private void WriteLookupList(string table)
        {
            int cmd = -1;
            try
            {
                // Any table other than the WL one is treated as SL, so this one test chooses both
                // the query and the tag.
                bool isWL = table.Equals(Stamp.SQLStampAuxFileWL);
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, SyvoToResources.ExpExportingTable + database.DBGetTableDescription(table));
                if (cancelRequested)
                {
                    throw new Exception(SyvoToResources.Cancelled);
                }
                string sql;
                if (isWL)
                {
                    sql = sqlData.GetSQL(SQLData.KSQLE_STAMP_WL);
                }
                else
                {
                    sql = sqlData.GetSQL(SQLData.KSQLE_STAMP_SL);
                }

                if (isWL)
                {
                    dataStore.WriteInteger(TAG_PWL);
                }
                else
                {
                    dataStore.WriteInteger(TAG_PSL);
                }
                
                cmd = database.CreateCommand();
                if (cmd < 0)
                {
                    throw new Exception(database.ErrorMessage);
                }
                if (!database.ExecQuery(sql))
                {
                    throw new Exception(database.ErrorMessage);
                }
                
                int rows = 0;
                while (database.NextRow())
                {
                    rows++;
                    // As in WriteTable, row numbers start at 1 so the closing 0 marks the end of
                    // the section.
                    dataStore.WriteInteger(rows);

                    if ((rows % 100) == 0)
                    {
                        indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, String.Empty);
                    }

                    if (cancelRequested)
                    {
                        throw new Exception(SyvoToResources.Cancelled);
                    }

                    // Columns are read by position, so the stored query must return them in this
                    // order: string, int, string, int, string, date-time.
                    dataStore.WritePString(database.GetString(0));
                    dataStore.WriteInteger(database.GetInt(1));
                    dataStore.WriteEString(database.GetString(2));
                    dataStore.WriteInteger(database.GetInt(3));
                    dataStore.WritePString(database.GetString(4));
                    dataStore.WriteDateTime(database.GetDateTime(5));
                  
                }
                dataStore.WriteInteger(0);

                database.DeleteCommand(cmd);
            }
            catch (Exception e)
            {
                // Same cleanup and message rules as WriteTable: the command is released only if it
                // was created, and cancels keep their bare message.
                if (cmd >= 0)
                {
                    database.DeleteCommand(cmd);
                }
                if (cancelRequested)
                {
                    throw new Exception(e.Message);
                }
                else
                {
                    throw new Exception(SyvoToResources.ExpErrorExportingCard + database.DBGetTableDescription(table)
                        + " " + e.Message);
                }
            }
        }

        /// <summary>
        /// Shows the same progress message used for exporting a table, then returns whatever
        /// EmptyTableNT returns for that table.
        /// </summary>
        private Boolean EmptyTable(string table)
        {
            indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, SyvoToResources.ExpExportingTable + database.DBGetTableDescription(table));
            return database.EmptyTableNT(table);
        }
    }
}
