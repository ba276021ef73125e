/*
 * Deletes every record keyed by the current master's Minkus and SeqNum pair from the master,
 * comments, FDC, PNC, PNB, PWL, PSL, grade and custom tables. It returns true on success, or false
 * with lastError set. Each table is selected with FASetTable, positioned with DAFindKey on the
 * same two-value key, and then its rows are deleted while the cursor's key fields still match. The
 * database runs in Direct mode for the deletions, and the caller's mode is restored afterwards on
 * both the success and failure paths.
 */
using System;

namespace SyvoTo
{
    public partial class Stamp
    {
        public bool FADeleteAll()
        {
            bool flag = true;
            lastError = string.Empty;
            // The key pair is read once, before any deletion, so every table is matched against
            // the same values.
            string minkus = master.Minkus;
            int seqNum = master.SeqNum;
            // The mode is saved here so it can be put back before returning.
            DatabaseManager.DataAccess dataAccess = database.Mode;
            try
            {
                if (!database.Opened)
                {
                    // Each throw in the try block lands in the catch, which sets the result to
                    // false and prefixes the message into lastError.
                    throw new Exception(Embedded.StringTable.GetString(53987));
                }
                int num;
                // A negative index for any slot aborts before the mode changes, so nothing is
                // deleted.
                for (num = 0; num < SlotCount; num++)
                {
                    if (TableIndexes[num] < 0)
                    {
                        throw new Exception(Embedded.StringTable.GetString(54687));
                    }
                }
                // Direct mode is set only after the opened and index checks have passed.
                database.Mode = DatabaseManager.DataAccess.Direct;
                FASetTable(Stamp.DTACommands.UDMaster);
                object[] keyValues = new object[]
                {
                    minkus,
                    seqNum
                };
                // This lookup on the master table only confirms that the record exists. If it is
                // missing, the method fails before any table is touched.
                if (!database.DAFindKey(keyValues))
                {
                    throw new Exception(Embedded.StringTable.GetString(54808));
                }
                FASetTable(Stamp.DTACommands.Comments);
                // At most one comment row is removed, since there is no loop here. The field
                // comparison confirms that the row under the cursor carries this exact key before
                // it is deleted.
                if (database.DAFindKey(keyValues) && database.GetString(Constants.CommentsData.Minkus).Equals(minkus) && database.GetInt(Constants.CommentsData.SvcBrNumber).Equals(seqNum))
                {
                    database.DADelete();
                }
                FASetTable(Stamp.DTACommands.FDC);
                bool flag2;
                // Each loop deletes the current row, then calls DANextKey. It stops when DANextKey
                // returns false or a row's key differs. For example, three FDC rows for seq 2
                // followed by a row for seq 3 give three deletions, then a break at seq 3.
                if (database.DAFindKey(keyValues))
                {
                    flag2 = true;
                    while (flag2)
                    {
                        if (!database.GetString(Constants.FDCData.MinkusNumber).Equals(minkus) || !database.GetInt(Constants.FDCData.SvcBrNumber).Equals(seqNum))
                        {
                            break;
                        }
                        database.DADelete();
                        flag2 = database.DANextKey();
                    }
                }
                FASetTable(Stamp.DTACommands.UDPNC);
                if (database.DAFindKey(keyValues))
                {
                    flag2 = true;
                    while (flag2)
                    {
                        if (!database.GetString(Constants.PNCData.MinkusNumber).Equals(minkus) || !database.GetInt(Constants.PNCData.SvcBrNumber).Equals(seqNum))
                        {
                            break;
                        }
                        database.DADelete();
                        flag2 = database.DANextKey();
                    }
                }
                FASetTable(Stamp.DTACommands.UDPNB);
                if (database.DAFindKey(keyValues))
                {
                    flag2 = true;
                    while (flag2)
                    {
                        if (!database.GetString(Constants.PNBData.MinkusNumber).Equals(minkus) || !database.GetInt(Constants.PNBData.SvcBrNumber).Equals(seqNum))
                        {
                            break;
                        }
                        database.DADelete();
                        flag2 = database.DANextKey();
                    }
                }
                FASetTable(Stamp.DTACommands.PWL);
                if (database.DAFindKey(keyValues))
                {
                    flag2 = true;
                    while (flag2)
                    {
                        // PWL and PSL compare against FieldsWNT columns rather than a per-table
                        // Constants type.
                        if (!database.GetString(FieldsWNT.Minkus).Equals(minkus) || !database.GetInt(FieldsWNT.SequenceNum).Equals(seqNum))
                        {
                            break;
                        }
                        database.DADelete();
                        flag2 = database.DANextKey();
                    }
                }
                FASetTable(Stamp.DTACommands.PSL);
                if (database.DAFindKey(keyValues))
                {
                    flag2 = true;
                    while (flag2)
                    {
                        if (!database.GetString(FieldsWNT.Minkus).Equals(minkus) || !database.GetInt(FieldsWNT.SequenceNum).Equals(seqNum))
                        {
                            break;
                        }
                        database.DADelete();
                        flag2 = database.DANextKey();
                    }
                }
                FASetTable(Stamp.DTACommands.GradeData);
                if (database.DAFindKey(keyValues))
                {
                    flag2 = true;
                    while (flag2)
                    {
                        if (!database.GetString(Constants.GradeDataAdd.Minkus).Equals(minkus) || !database.GetInt(Constants.GradeDataAdd.SvcBrNumber).Equals(seqNum))
                        {
                            break;
                        }
                        database.DADelete();
                        flag2 = database.DANextKey();
                    }
                }
                // Master rows are deleted only after the comment, FDC, PNC, PNB, PWL, PSL and
                // grade rows. UDCustom is cleared after them.
                FASetTable(Stamp.DTACommands.UDMaster);
                if (database.DAFindKey(keyValues))
                {
                    flag2 = true;
                    while (flag2)
                    {
                        if (!database.GetString(Constants.StampData.MinkusNumber).Equals(minkus) || !database.GetInt(Constants.StampData.SeqNumber).Equals(seqNum))
                        {
                            break;
                        }
                        database.DADelete();
                        flag2 = database.DANextKey();
                    }
                }
                FASetTable(Stamp.DTACommands.UDCustom);
                if (database.DAFindKey(keyValues))
                {
                    flag2 = true;
                    while (flag2)
                    {
                        if (!database.GetString(Constants.CustomData.MinkusNumber).Equals(minkus) || !database.GetInt(Constants.CustomData.SvcBrNumber).Equals(seqNum))
                        {
                            break;
                        }
                        database.DADelete();
                        flag2 = database.DANextKey();
                    }
                }
            }
            catch (Exception ex)
            {
                // Deletions made before the failure are not undone here, so the tables can be left
                // partly cleared.
                flag = false;
                lastError = Embedded.StringTable.GetString(55026) + ex.Message;
            }
            // If the failure came before Direct mode was set, this just writes back the unchanged
            // mode.
            database.Mode = dataAccess;
            return flag;
        }
    }
}
