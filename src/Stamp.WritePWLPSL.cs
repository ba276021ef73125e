/*
 * Saves a stamp's want list or sale list (PWL/PSL) and keeps the matching grade-total row in step
 * with it. The file also has helpers to step to neighbouring stamps and to manage per-table
 * direct-access handles. WritePWLPSL loads the stored record into a second Stamp to compare
 * against. It rewrites the list's master columns and replaces the list rows only when the list
 * differs. It then adjusts and updates the grade totals, all inside one transaction unless import
 * mode is on. FAOpen fills TableIndexes and FASetTable makes one of those handles current, so
 * FAOpen must have run before any FASetTable.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Text;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// savePWL true works on the want list and false on the sale list. importMode skips the
        /// transaction, FAOpen, command handle, totals update and commit, so the caller must
        /// already have TableIndexes open. Returns true on success, otherwise false with the
        /// message in lastError.
        /// </summary>
        public bool WritePWLPSL(ref Stamp stamp, ref List<Structures.GradeTotal> totals, ref List<Structures.MasterGrade> grades, ref SQLData sqlData,
            bool savePWL, bool importMode)
        {
            // -1 means no command was created; both the commit and catch paths release it only
            // when it is 0 or more.
            var handle = -1;
            var success = false;
            lastError = string.Empty;

            const string modName = "cls_stamp::WritePWLPSL";

            var filesLocked = false;

            var sqlBuilder = new StringBuilder(string.Empty);

            var a = 0;

            var fieldNames = new List<string>();

            // The caller's access mode is saved here and restored at the end on both the success
            // and failure paths.
            var oldMode = stamp.database.Mode;
            stamp.database.Mode = DatabaseManager.DataAccess.Direct;

            // original shares this stamp's database and library and is built with this instance's
            // settings. It is later loaded with the stored record, so the edited lists can be
            // compared with it and its counts taken out of the totals.
            var original = new Stamp(ref stamp.database, ref stamp.fenmenixLibrary, currencyDecimals, baseValue, applyNHPercent, calcAuto, calcNPercent);

            try
            {
                if (!stamp.Loaded)
                {
                    throw new Exception(modName + ": Invalid call.");
                }

                // Only the list being saved is summarized, before its master columns and rows are
                // read from stamp below.
                if (savePWL)
                {
                    stamp.SummarizePwl();
                }
                else
                {
                    stamp.SummarizePsl();
                }

                if (!importMode)
                {
                    // filesLocked is set only after the transaction has started, so the catch
                    // block rolls back only a transaction that exists.
                    if (!stamp.database.StartTransaction())
                    {
                        throw new Exception(stamp.lastError);
                    }
                    filesLocked = true;

                    if (!stamp.FAOpen(true))
                    {
                        throw new Exception(lastError);
                    }

                    // This command handle is released in the commit path and the catch path.
                    handle = stamp.database.CreateCommand();
                    if (handle < 0)
                    {
                        throw new Exception(stamp.lastError);
                    }
                }

                // Minkus and SeqNum together form the key used to find the master record and the
                // list rows, and they are stamped onto every inserted row.
                var lastMinkus = stamp.master.Minkus;
                var lastSeqNum = stamp.SeqNum;

                var fieldInfo = new object[2];
                fieldInfo[0] = lastMinkus;
                fieldInfo[1] = stamp.SeqNum;

                var keyInfo = new object[1];
                keyInfo[0] = lastMinkus;

                stamp.database.Mode = DatabaseManager.DataAccess.Direct;

                //	Update the original record first
                stamp.FASetTable(DTACommands.UDMaster);

                // original gets the same open handles, so it reads through the cursors that
                // DAFindKey has just positioned on the master record.
                for (var b = 0; b < SlotCount; b++)
                {
                    original.TableIndexes[b] = stamp.TableIndexes[b];
                }

                if (!stamp.database.DAFindKey(fieldInfo))
                {
                    throw new Exception(modName + ": Original item is not found.");
                }
                if (!original.LoadStampData(false))
                {
                    throw new Exception(original.lastError);
                }

                // The master table is selected again and the key sought again after original was
                // loaded, so SetValue and DAUpdate act on the stored record for this key.
                stamp.FASetTable(DTACommands.UDMaster);
                var success2 = stamp.database.DAFindKey(fieldInfo);
                if (savePWL)
                {
                    // Only the two master columns that belong to the chosen list are written; the
                    // other list's columns stay as stored.
                    stamp.database.SetValue((int)RsUDMaster.QCPWL, stamp.master.QCPWL);
                    stamp.database.SetValue((int)RsUDMaster.RCPWL, stamp.master.RCPWL);
                }
                else
                {
                    stamp.database.SetValue((int)RsUDMaster.QCPSL, stamp.master.QCPSL);
                    stamp.database.SetValue((int)RsUDMaster.RCPSL, stamp.master.RCPSL);
                }
                stamp.database.DAUpdate();

                if (savePWL)
                {
                    stamp.FASetTable(DTACommands.PWL);

                    var foundDelta = false;
                    // A false comparison means the list changed. All rows under this key are then
                    // deleted: from the first match, each row is deleted and the cursor advanced
                    // while both Minkus and SeqNum still match. Example: three rows for (M, 3)
                    // followed by a row of another key gives three deletes, then a stop.
                    if (!stamp.ComparePWL(ref original))
                    {
                        foundDelta = true;

                        if (stamp.database.DAFindKey(fieldInfo))
                        {
                            var continuing = true;
                            while (continuing)
                            {
                                if (stamp.database.GetString((int)WantListingColumn.Minkus).Equals(lastMinkus))
                                {
                                    if (stamp.database.GetInt((int)WantListingColumn.SeqNum).Equals(lastSeqNum))
                                    {
                                        stamp.database.DADelete();
                                        continuing = stamp.database.DANextKey();
                                        continue;
                                    }
                                }
                                continuing = false;
                            }
                        }
                    }

                    // New rows are written only after a change; an unchanged list leaves its rows
                    // untouched. An emptied list ends with all old rows deleted and none inserted.
                    if (foundDelta)
                    {
                        for (var b = 0; b < stamp.pwlRecords.Count; b++)
                        {
                            stamp.database.DANewRecord();
                            var pwlEntry = stamp.pwlRecords[b];
                            stamp.database.AddValue((int)WantListingColumn.BuyQty, pwlEntry.BuyQty);
                            stamp.database.AddValue((int)WantListingColumn.Grade, pwlEntry.Grade);
                            stamp.database.AddValue((int)WantListingColumn.Minkus, lastMinkus);
                            stamp.database.AddValue((int)WantListingColumn.SeqNum, lastSeqNum);
                            stamp.database.AddValue((int)WantListingColumn.TypeToBuy, pwlEntry.TypeToBuy);
                            stamp.database.AddValue((int)WantListingColumn.UpdateTS, DateTime.Now);
                            stamp.database.DAInsert();
                        }
                    }
                }
                else
                {
                    // The sale-list branch mirrors the want-list branch, using SaleListingColumn,
                    // SellQty and TypeToSell.
                    stamp.FASetTable(DTACommands.PSL);

                    var foundDelta = false;
                    if (!stamp.ComparePSL(ref original))
                    {
                        foundDelta = true;

                        if (stamp.database.DAFindKey(fieldInfo))
                        {
                            var continuing = true;
                            while (continuing)
                            {
                                if (stamp.database.GetString((int)SaleListingColumn.Minkus).Equals(lastMinkus))
                                {
                                    if (stamp.database.GetInt((int)SaleListingColumn.SeqNum).Equals(lastSeqNum))
                                    {
                                        stamp.database.DADelete();
                                        continuing = stamp.database.DANextKey();
                                        continue;
                                    }
                                }
                                continuing = false;
                            }
                        }
                    }

                    if (foundDelta)
                    {
                        for (var b = 0; b < stamp.pslRecords.Count; b++)
                        {
                            stamp.database.DANewRecord();
                            var pslEntry = stamp.pslRecords[b];
                            stamp.database.AddValue((int)SaleListingColumn.SellQty, pslEntry.SellQty);
                            stamp.database.AddValue((int)SaleListingColumn.Grade, pslEntry.Grade);
                            stamp.database.AddValue((int)SaleListingColumn.Minkus, lastMinkus);
                            stamp.database.AddValue((int)SaleListingColumn.SeqNum, lastSeqNum);
                            stamp.database.AddValue((int)SaleListingColumn.TypeToSell, pslEntry.TypeToSell);
                            stamp.database.AddValue((int)SaleListingColumn.UpdateTS, DateTime.Now);
                            stamp.database.DAInsert();
                        }
                    }
                }

                if (!importMode)
                {
                    // Each matching total loses the original's quantity and row count and gains
                    // the new ones. Example: PWL ItemQty 50 and Records 10, with the original at 2
                    // rows of quantity 5 and the new list at 3 rows of quantity 8, gives ItemQty
                    // 53 and Records 11.
                    for (var i = 0; i < totals.Count; i++)
                    {
                        var gt = totals[i];
                        if (gt.GradeName.Equals(Constants.PWLGradeName) && savePWL)
                        {
                            gt.ItemQty = gt.ItemQty - original.GetPWLQty();
                            gt.ItemQty = gt.ItemQty + stamp.GetPWLQty();
                            gt.Records = gt.Records - original.pwlRecords.Count;
                            gt.Records = gt.Records + stamp.pwlRecords.Count;
                        }
                        else if (gt.GradeName.Equals(Constants.PSLGradeName) && !savePWL)
                        {
                            gt.ItemQty = gt.ItemQty - original.GetPSLQty();
                            gt.ItemQty = gt.ItemQty + stamp.GetPSLQty();
                            gt.Records = gt.Records - original.pslRecords.Count;
                            gt.Records = gt.Records + stamp.pslRecords.Count;
                        }

                        totals[i] = gt;
                    }

                    //	Update the gradetotals file

                    stamp.database.Mode = DatabaseManager.DataAccess.Query;
                    // Column names of the grade-totals table drive both the SET list and the
                    // parameter binding below.
                    stamp.database.DBGetFieldNames(Constants.TableGtr, fieldNames);
                    for (var i = 0; i < totals.Count; i++)
                    {
                        var gt = totals[i];
                        // Only the PWL total (when saving PWL) or the PSL total (when saving PSL)
                        // is written back.
                        if (!(gt.GradeName.Equals(Constants.PWLGradeName) && (savePWL) ||
                            gt.GradeName.Equals(Constants.PSLGradeName) && (!savePWL)))
                        {
                            continue;
                        }

                        stamp.database.ClearParameters(Constants.TableGtr);

                        // The statement is the stored SaveWPPSLGTR text followed by a
                        // comma-separated assignment for every column except the grade column,
                        // then a filter on Grade.
                        sqlBuilder.Length = 0;
                        sqlBuilder.Append(sqlData.GetSQL(Constants.SaveWPPSLGTR));
                        sqlBuilder.Append(' ');

                        a = 0;

                        for (var b = 0; b < fieldNames.Count; b++)
                        {
                            if (fieldNames[b].Equals(Constants.GtrGrade))
                                continue;

                            if (a > 0)
                            {
                                sqlBuilder.Append(',');
                            }

                            sqlBuilder.Append(fieldNames[b]);
                            sqlBuilder.Append(" = @");

                            a++;
                        }

                        sqlBuilder.Append(" where Grade = @");

                        // SqlGtNames maps a column name to a position from 0 to 6 that picks the
                        // GradeTotal member to bind. A column missing from the map gets no
                        // parameter here; the grade column is bound after the loop.
                        for (var b = 0; b < fieldNames.Count; b++)
                        {
                            int entry;
                            if (Constants.SqlGtNames.TryGetValue(fieldNames[b], out entry))
                                switch (entry)
                                {
                                    case 0:
                                        stamp.database.AddParameter(fieldNames[b], gt.Records);
                                        break;
                                    case 1:
                                        stamp.database.AddParameter(fieldNames[b], gt.ItemQty);
                                        break;
                                    case 2:
                                        stamp.database.AddParameter(fieldNames[b], gt.StampQty);
                                        break;
                                    case 3:
                                        stamp.database.AddParameter(fieldNames[b], gt.NetValue);
                                        break;
                                    case 4:
                                        stamp.database.AddParameter(fieldNames[b], gt.TotalBuy);
                                        break;
                                    case 5:
                                        stamp.database.AddParameter(fieldNames[b], gt.TotalSell);
                                        break;
                                    case 6:
                                        stamp.database.AddParameter(fieldNames[b], gt.ANP);
                                        break;
                                }
                        }

                        stamp.database.AddParameter(Constants.GtrGrade, gt.GradeName);

                        // ExecCommand returns the affected row count or CommandError. Anything
                        // other than exactly one updated row throws, and the catch block rolls
                        // back every change made above.
                        var numRecs = stamp.database.ExecCommand(sqlBuilder.ToString());
                        if (numRecs == DatabaseManager.CommandError)
                        {
                            throw new Exception(stamp.database.ErrorMessage);
                        }

                        if (numRecs != 1)
                        {
                            throw new Exception("Verify GradeTotals file for your PWL/PSL grade. Transaction aborted and all changes to files rolled back.");
                        }
                    }
                }

                // Order on success: close the query and drop the command, release the table
                // handles, then commit.
                if (!importMode)
                {
                    if (handle >= 0)
                    {
                        stamp.database.CloseQuery();
                        stamp.database.DeleteCommand(handle);
                    }
                    stamp.FAClose();
                    stamp.database.Commit(true);
                }

                success = true;
            }
            catch (Exception ex)
            {
                // In import mode nothing is closed or rolled back here; only the error is
                // recorded.
                if (!importMode)
                {
                    if (handle >= 0)
                    {
                        stamp.database.CloseQuery();
                        stamp.database.DeleteCommand(handle);
                    }
                    stamp.FAClose();
                    if (filesLocked)
                    {
                        stamp.database.Rollback();
                    }
                }

                lastError = modName + ": " + ex.Message;
                success = false;
            }

            stamp.database.Mode = oldMode;
            return success;
        }

        /// <summary>
        /// supplied also erases standardMaster and marks the stamp inactive. userOnly is passed
        /// through to EraseStamp for the working master, and every sub-list and the comments are
        /// then reset.
        /// </summary>
        public void ClearStamp(bool userOnly, bool supplied)
        {
            if (supplied)
            {
                EraseStamp(ref standardMaster);
                isActive = false;
            }

            EraseStamp(ref master, userOnly);
            ClearFDC();
            ClearGrades();
            ClearPNB(true);
            ClearPNC(true);
            ClearCustom();
            ClearPSL();
            ClearPWL();
            comments = string.Empty;
        }

        /// <summary>
        /// Opens a temporary direct-access cursor on the table and index chosen by method, moves it
        /// relative to key, and reads the stamp found there. Moving backward with beginEnd jumps to
        /// the first key and moving forward with beginEnd jumps to the last; without beginEnd it
        /// goes to the previous or next available key. A miss returns false with lastError left
        /// empty, which callers use to tell a missing neighbour from an error.
        /// </summary>
        public bool NextStamp(Constants.StepMethod method, string key, bool forward, ref SQLData sqlData, bool beginEnd)
        {
            var success = true;
            lastError = string.Empty;
            var handle = -1;

            try
            {
                if (!database.Opened)
                {
                    throw new Exception("Database not opened.");
                }

                // The default case covers any method not listed, including Fenmenix, and uses the
                // fenmenix index of the user master table.
                switch (method)
                {
                    case Constants.StepMethod.Inventoried:
                        handle = database.CreateDirectAccess(Constants.TableInven, Constants.FInventNum);
                        break;
                    case Constants.StepMethod.Supplied:

                        handle = database.CreateDirectAccess(Constants.TableSupMaster, Constants.FSupMinkus);
                        break;
                    default:

                        handle = database.CreateDirectAccess(Constants.TableUDMaster, Constants.FUDFenmenix);
                        break;
                    case Constants.StepMethod.Minkus:

                        handle = database.CreateDirectAccess(Constants.TableUDMaster, Constants.FUDMinkus);
                        break;

                    // For the category methods, the enum name is the table name and the name plus
                    // FUDAType is the index name.
                    case Constants.StepMethod.AltCat1:
                    case Constants.StepMethod.UserCat1:

                        handle = database.CreateDirectAccess(method.ToString(), method.ToString() + Constants.FUDAType);
                        break;
                    case Constants.StepMethod.UserCat2:
                    case Constants.StepMethod.AltCat2:

                        handle = database.CreateDirectAccess(method.ToString(), method.ToString() + Constants.FUDAType);
                        break;
                    case Constants.StepMethod.UserCat3:
                    case Constants.StepMethod.AltCat3:

                        handle = database.CreateDirectAccess(method.ToString(), method.ToString() + Constants.FUDAType);
                        break;
                    case Constants.StepMethod.AltCat4:
                    case Constants.StepMethod.UserCat4:

                        handle = database.CreateDirectAccess(method.ToString(), method.ToString() + Constants.FUDAType);
                        break;
                }

                if (handle < 0)
                {
                    throw new Exception(database.ErrorMessage);
                }

                var keys = new object[1];
                keys[0] = key;

                if (forward)
                {
                    success = beginEnd ? database.DALastKey() : database.DANextAvailKey(keys);
                }
                else
                {
                    success = beginEnd ? database.DAFirstKey() : database.DAPrevAvailKey(keys);
                }

                // Column 0 of the found row is read as the minkus key. The handle is released
                // before ReadStamp, and this early return skips the cleanup at the end.
                if (success)
                {
                    var minkus = database.GetString(0);
                    database.DeleteDirectAccess(handle);
                    return ReadStamp(minkus, LookupType.Minkus, ref sqlData);
                }

                // No neighbour was found: the stamp is marked inactive and lastError stays empty.
                isActive = false;
                success = false;
            }
            catch (Exception ex)
            {
                success = false;
                lastError = "cls_stamp::NextStamp: " + ex.Message;
            }

            if (handle >= 0)
            {
                database.DeleteDirectAccess(handle);
            }

            return success;
        }

        /// <summary>
        /// Moves to the stamp before fenmenix, and if there is none, to the one after it.
        /// Unsupplied stamps step through the inventoried table and supplied ones through the
        /// fenmenix-ordered user master. Example: at the first record the backward step misses with
        /// no error, so the forward step is tried.
        /// </summary>
        public bool PrevNextFenmenix(string fenmenix, bool supplied, ref SQLData sqlData)
        {
            lastError = string.Empty;

            try
            {
                if (!supplied)
                {

                    if (!NextStamp(Constants.StepMethod.Inventoried, fenmenix, false, ref sqlData, false))
                    {
                        // A non-empty lastError means the backward step failed with an error, not
                        // just at an end, so the forward step is not tried.
                        if (lastError.Length > 0)
                        {
                            return false;
                        }

                        if (!NextStamp(Constants.StepMethod.Inventoried, fenmenix, true, ref sqlData, false))
                        {
                            return false;
                        }
                    }
                }
                else
                    if (!NextStamp(Constants.StepMethod.Fenmenix, fenmenix, false, ref sqlData, false))
                    {

                        if (lastError.Length > 0)
                        {
                            return false;
                        }

                        if (!NextStamp(Constants.StepMethod.Fenmenix, fenmenix, true, ref sqlData, false))
                        {
                            return false;
                        }
                    }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// idx is used as given; a value outside the keywords range throws.
        /// </summary>
        public string GetKeyword(int idx)
        {
            return keywords[idx];
        }

        /// <summary>
        /// Any handles already open are released and reset to -1 first, so reopening starts from an
        /// empty set. Then one handle is opened per entry in commandSlots, with updateable passed
        /// through.
        /// </summary>
        public bool FAOpen(bool updateable)
        {
            for (var i = 0; i < SlotCount; i++)
            {
                if (TableIndexes[i] >= 0)
                {
                    database.DeleteDirectAccess(TableIndexes[i]);
                }

                TableIndexes[i] = -1;
            }

            for (var i = 0; i < SlotCount; i++)
            {
                var table = commandSlots[i];
                var tableName = table.ToString();
                switch (table)
                {
                    // These tables are opened on an index named after the table plus FTypeNum.
                    case DTACommands.Comments:
                    case DTACommands.FDC:
                    case DTACommands.GradeData:
                    case DTACommands.Inventoried:
                    case DTACommands.KeyWord:
                    case DTACommands.SDMaster:
                    case DTACommands.SpecialInfo:
                    case DTACommands.Supplied:
                    case DTACommands.UDCustom:
                    case DTACommands.UDMaster:
                    case DTACommands.UserCat1:
                    case DTACommands.UserCat2:
                    case DTACommands.UserCat3:
                    case DTACommands.UserCat4:
                        TableIndexes[i] = database.CreateDirectAccess(tableName, tableName + Constants.FTypeNum, updateable);
                        break;

                    // These tables are opened on an index named after the table plus FUDAType.
                    case DTACommands.KWMinkus:
                    case DTACommands.PSL:
                    case DTACommands.PWL:
                    case DTACommands.SDPNB:
                    case DTACommands.SDPNC:
                    case DTACommands.UDPNB:
                    case DTACommands.UDPNC:
                        TableIndexes[i] = database.CreateDirectAccess(tableName, tableName + Constants.FUDAType, updateable);
                        break;

                    case DTACommands.SDMasterFenmenix:
                        TableIndexes[i] = database.CreateDirectAccess(Embedded.StringTable.GetString(10125), Constants.FSupFenmenix, updateable);
                        break;

                    case DTACommands.UDMasterFenmenix:
                        TableIndexes[i] = database.CreateDirectAccess(Constants.TableUDMaster, Constants.FUDFenmenix, updateable);
                        break;
                }

                // A failed open, or a slot whose command matches no case and so keeps its -1,
                // closes every handle opened so far, resets them all, and returns false with the
                // database error.
                if (TableIndexes[i] < 0)
                {
                    for (var b = 0; b < SlotCount; b++)
                    {
                        if (TableIndexes[b] >= 0)
                        {
                            database.DeleteDirectAccess(TableIndexes[b]);
                        }

                        TableIndexes[b] = -1;
                    }

                    lastError = "cls_stamp::FAOpen: " + database.ErrorMessage;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Releases every open handle and resets each slot to -1; a second call finds only -1
        /// entries and releases nothing.
        /// </summary>
        public void FAClose()
        {
            for (var i = 0; i < SlotCount; i++)
            {
                if (TableIndexes[i] >= 0)
                {
                    database.DeleteDirectAccess(TableIndexes[i]);
                }

                TableIndexes[i] = -1;
            }
        }

        /// <summary>
        /// The numeric value of table is used directly as the TableIndexes position, and that
        /// handle becomes the database's current direct-access table.
        /// </summary>
        public void FASetTable(DTACommands table)
        {
            database.DTAIndex = TableIndexes[(int)table];
        }
    }
}
