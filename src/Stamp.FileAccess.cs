/*
 * Removes one user record of a stamp, identified by its Minkus value and sequence number, from the
 * collection database, and subtracts that record's contributions from the caller's running grade
 * totals. FADelete first peeks at the user master row after the target to learn whether a later
 * sequence of the same Minkus exists. It then empties the in-memory stamp and recomputes its net.
 * Next it takes one of three branches: delete every user row for the key; delete them and renumber
 * the next sequence into the freed slot; or, when a standard row exists, rewrite the user record
 * back to standard values and copy the standard plate rows. Database mode is forced to direct
 * access for the run and restored at the end, and failures come back through the return value and
 * lastError instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Returns true when every step completes; otherwise returns false with lastError set to
        /// the exception message. totals is adjusted in place, and grades is passed through to the
        /// grade pricing and net recalculation calls. removed comes back true only on the paths
        /// that delete the user rows outright: a sequence above 1, a later sequence being
        /// renumbered, or no standard row. It stays false when the record is reverted to standard
        /// data. oldSeq receives the later sequence that was moved into this slot, and is -1 on
        /// every other path.
        /// </summary>
        public bool FADelete(ref Stamp stamp, ref List<Structures.GradeTotal> totals, ref List<Structures.MasterGrade> grades, out int oldSeq, out bool removed)
        {
            // The out parameters are assigned before the try block, so they hold defined values on
            // every exit, including the catch path; C# also requires this before the method can
            // return.
            removed = false;
            bool functionReturnValue = true;
            lastError = string.Empty;
            oldSeq = -1;
            int i;
            string tmpMinkus;
            // -1 means no later sequence exists for this Minkus. It keeps that value when the
            // look-ahead finds no next row or finds a row of another Minkus, and that value steers
            // the branch choice further down.
            int tmpSeq = -1;
            // Minkus and sequence are captured up front because the stamp object is cleared
            // part-way through, and these two values form every lookup key used afterwards.
            string thisMinkus = stamp.Minkus;
            int thisSeq = stamp.SeqNum;
            // The caller's access mode is saved here and put back just before returning. The catch
            // block handles every exception, so the restore line runs on both success and failure.
            DatabaseManager.DataAccess tmpMode = database.Mode;
            try
            {
                if (!database.Opened)
                {
                    throw new Exception("Stamp File Not Open.");
                }
                // Every slot index up to SlotCount must be configured (zero or above). This is
                // checked before any total is touched or any row is changed, so a bad
                // configuration aborts the call with nothing modified.
                for (i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0)
                        throw new Exception("Invalid Read Configuration.");
                }
                // Direct mode is set for all the find, delete, update and insert calls that
                // follow; the saved mode is restored at the end of the method.
                database.Mode = DatabaseManager.DataAccess.Direct;
                FASetTable(DTACommands.UDMaster);
                // keys is the two-part key (Minkus, sequence) used for tables that hold rows per
                // record. keys1 holds Minkus alone and is used for tables with one row per stamp
                // number: the user categories, Supplied and Inventoried. keys is changed in place
                // in the renumbering branch, so from that point it names the later sequence.
                object[] keys = { thisMinkus, thisSeq };
                object[] keys1 = { thisMinkus };
                bool addItem = false;
                // The target row must exist in the user master table. If it doesn't, the call
                // fails here, before the totals or the in-memory stamp are changed.
                if (!database.DAFindKey(keys))
                    throw new Exception("Error Reading Standard Stamp.");
                // The look-ahead steps to the row after the target. tmpSeq is kept only when that
                // row has the same Minkus. For example, with rows in key order (X,1), (X,3),
                // (Y,1): deleting (X,1) gives tmpSeq 3, while deleting (X,3) lands on (Y,1), the
                // Minkus differs, and tmpSeq returns to -1.
                if (database.DANextKey())
                {
                    tmpMinkus = database.GetString(Constants.StampData.MinkusNumber);
                    tmpSeq = database.GetInt(Constants.StampData.SeqNumber);
                    if (!tmpMinkus.Equals(thisMinkus)) { tmpSeq = -1; }
                }
                // The cursor is put back on the target row after the look-ahead. The result isn't
                // checked because the same find succeeded a moment earlier.
                database.DAFindKey(keys);
                // addItem controls whether PWL and PSL quantities are subtracted from the totals
                // and whether those two lists are cleared. It is true for custom stamps and for
                // any sequence above 1, and false for a standard stamp at sequence 1 or lower.
                if (stamp.Custom || thisSeq > 1) { addItem = true; }
                // Each total's GradeName picks what to subtract. Five fixed names map to the
                // stamp's PNC, PNB, FDC, PWL and PSL aggregates, and any other name is treated as
                // a grade to look up in the stamp. The entry is copied out, changed, and stored
                // back at the end of the loop body.
                for (i = 0; i < totals.Count; i++)
                {
                    Structures.GradeTotal data = totals[i];
                    if (data.GradeName.Equals("PNC_PNC Singles"))
                    {
                        // The coil singles total loses the stamp's PNC quantity, net, buy and
                        // sell, plus its net profit for the PNC record type. Records drops by one
                        // per coil entry in the stamp's list.
                        data.ItemQty -= stamp.GetPNCQty();
                        data.NetValue -= stamp.GetPNCNet();
                        data.Records -= stamp.plateNumberCoils.Count;
                        data.TotalBuy -= stamp.GetPNCBuy();
                        data.TotalSell -= stamp.GetPNCSell();
                        data.ANP -= stamp.GetNetProfit(RecordType.PNC, true);
                    }
                    else if (data.GradeName.Equals("PNB_PNB Strips"))
                    {
                        // The PNB strips total takes its quantity from GetValueQty. Net, buy and
                        // sell come from the PNB getters, and records drop by one per plate block
                        // in the stamp's list.
                        data.ItemQty -= stamp.GetValueQty();
                        data.NetValue -= stamp.GetPNBNet();
                        data.Records -= stamp.plateNumberBlocks.Count;
                        data.TotalBuy -= stamp.GetPNBBuy();
                        data.TotalSell -= stamp.GetPNBSell();
                        data.ANP -= stamp.GetNetProfit(RecordType.PNB, true);
                    }
                    else if (data.GradeName.Equals("FDC_First Day Covers"))
                    {
                        // The first day cover total uses the denomination quantity and
                        // denomination buy total, paired with the FDC net and sell getters.
                        // Records drop by the number of cover entries.
                        data.ItemQty -= stamp.GetDenominationQty();
                        data.NetValue -= stamp.GetFDCNet();
                        data.Records -= stamp.firstDayCovers.Count;
                        data.TotalBuy -= stamp.GetDenominationBuyTotal();
                        data.TotalSell -= stamp.GetFDCSell();
                        data.ANP -= stamp.GetNetProfit(RecordType.FDC, true);
                    }
                    else if (data.GradeName.Equals("PWL_PNC With Label"))
                    {
                        // PWL adjusts only quantity and record count, and only when addItem is
                        // set. Net, buy, sell and profit on this total are left untouched.
                        if (addItem)
                        {
                            data.ItemQty -= stamp.GetPWLQty();
                            data.Records -= stamp.pwlRecords.Count;
                        }
                    }
                    else if (data.GradeName.Equals("PSL_PNB With Label"))
                    {
                        // PSL follows the same rule as PWL: quantity and record count change only
                        // when addItem is set.
                        if (addItem)
                        {
                            data.ItemQty -= stamp.GetPSLQty();
                            data.Records -= stamp.pslRecords.Count;
                        }
                    }
                    else
                    {
                        // Any other total is matched to the stamp's own grade list by name. A
                        // result below zero means the stamp holds no entry for that grade, so the
                        // total is left as it was.
                        int x = stamp.FindGrade(data.GradeName);
                        if (x >= 0)
                        {
                            GradeData gdata = stamp.grades[x];
                            data.ItemQty -= gdata.Quantity;
                            // A matched grade counts as exactly one record. Net and stamp quantity
                            // are derived from the grade entry together with the master grade
                            // list.
                            data.Records -= 1;
                            data.NetValue -= stamp.GetGradeNet(ref gdata, ref grades);
                            data.StampQty -= stamp.GetStampQty(ref gdata, ref grades);
                            data.TotalBuy -= gdata.PurchasePrice;
                            data.TotalSell -= gdata.SellPrice;
                            // Net profit is reduced only for a grade that has a sale price. For
                            // example, sell 12.50 and purchase 8.00 lowers ANP by 4.50, while an
                            // unsold grade (sell 0) leaves ANP unchanged even though buy and sell
                            // are still subtracted.
                            if (gdata.SellPrice > 0m)
                            {
                                data.ANP -= (gdata.SellPrice - gdata.PurchasePrice);
                            }
                        }
                    }
                    // Storing the changed copy back at index i is what makes this loop's
                    // subtractions reach the caller's list.
                    totals[i] = data;
                }
                // The stamp's detail lists are cleared only after the totals loop. The getters
                // above read these lists, so clearing them first would subtract zeros.
                stamp.plateNumberCoils.Clear();
                stamp.plateNumberBlocks.Clear();
                stamp.firstDayCovers.Clear();
                // The PSL and PWL lists are cleared under the same addItem rule that decided
                // whether their quantities were subtracted, so the list and the totals stay in
                // step.
                if (addItem)
                {
                    stamp.pslRecords.Clear();
                    stamp.pwlRecords.Clear();
                }
                stamp.grades.Clear();
                stamp.customFields.Clear();
                stamp.Comments = string.Empty;
                // RecalcNet recomputes the stamp's master aggregates from the now-empty
                // collections. The revert branch writes those aggregates into the user master row,
                // so this call must come before it.
                stamp.RecalcNet(ref grades, true);
                // Sequence 1 with no later sequence means this is the last user record for the
                // Minkus. Only then are the per-number rows in the category, Supplied and
                // Inventoried tables touched.
                if (thisSeq == 1 && tmpSeq < 0)
                {
                    if (stamp.Custom)
                    {
                        // A non-empty UserCat value means a row keyed by Minkus alone may exist in
                        // that category table, and it is deleted if found. An empty value skips
                        // that table entirely.
                        if (stamp.master.UserCat1.Length > 0)
                        {
                            FASetTable(DTACommands.UserCat1);
                            if (database.DAFindKey(keys1))
                            {
                                database.DADelete();
                            }
                        }
                        if (stamp.master.UserCat2.Length > 0)
                        {
                            FASetTable(DTACommands.UserCat2);
                            if (database.DAFindKey(keys1))
                            {
                                database.DADelete();
                            }
                        }
                        if (stamp.master.UserCat3.Length > 0)
                        {
                            FASetTable(DTACommands.UserCat3);
                            if (database.DAFindKey(keys1))
                            {
                                database.DADelete();
                            }
                        }
                        if (stamp.master.UserCat4.Length > 0)
                        {
                            FASetTable(DTACommands.UserCat4);
                            if (database.DAFindKey(keys1))
                            {
                                database.DADelete();
                            }
                        }
                    }
                }
                // The same last-record condition is tested again for the Supplied and Inventoried
                // tables, which apply whether or not the stamp is custom.
                if (thisSeq == 1 && tmpSeq < 0)
                {
                    if (!stamp.Custom)
                    {
                        // For a non-custom stamp, a Supplied row holding Minkus and Fenmenix is
                        // inserted only when none exists for the Minkus. This keeps repeated
                        // deletes from adding duplicates.
                        FASetTable(DTACommands.Supplied);
                        if (!database.DAFindKey(keys1))
                        {
                            database.DANewRecord();
                            database.AddValue(Constants.SuppliedList.Minkus, thisMinkus);
                            database.AddValue(Constants.SuppliedList.Fenmenix, stamp.Fenmenix);
                            database.DAInsert();
                        }
                    }
                    // The Inventoried row for the Minkus is removed for custom and non-custom
                    // stamps alike, once no user record of it remains.
                    FASetTable(DTACommands.Inventoried);
                    if (database.DAFindKey(keys1))
                    {
                        database.DADelete();
                    }
                }
                // Branch for any sequence above 1: the record's rows are deleted from the user
                // tables with no renumbering and no revert to standard data.
                if (thisSeq > 1)
                {
                    removed = true;
                    // At most one comment row is removed. After the find, both Minkus and sequence
                    // are re-read and compared before the delete.
                    FASetTable(DTACommands.Comments);
                    if (database.DAFindKey(keys))
                    {
                        if (database.GetString(Constants.CommentsData.Minkus).Equals(thisMinkus))
                        {
                            if (database.GetInt(Constants.CommentsData.SvcBrNumber).Equals(thisSeq))
                            {
                                database.DADelete();
                            }
                        }
                    }
                    // Delete loop: once the find succeeds, the current row is deleted and the
                    // cursor steps forward while rows still carry this Minkus and sequence. The
                    // first row with other values, or the end of the table, stops the loop. The
                    // continue skips the line that would end it.
                    FASetTable(DTACommands.FDC);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.FDCData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.FDCData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    // Same loop over the user plate number coil rows, using the PNC column
                    // constants for the key check.
                    FASetTable(DTACommands.UDPNC);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.PNCData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.PNCData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    // Same loop over the user plate number block rows, using the PNB column
                    // constants.
                    FASetTable(DTACommands.UDPNB);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.PNBData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.PNBData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    // The PWL and PSL tables are checked through the FieldsWNT column constants
                    // rather than the Constants data groups the other tables use.
                    FASetTable(DTACommands.PWL);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(FieldsWNT.Minkus).Equals(thisMinkus))
                            {
                                if (database.GetInt(FieldsWNT.SequenceNum).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    FASetTable(DTACommands.PSL);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(FieldsWNT.Minkus).Equals(thisMinkus))
                            {
                                if (database.GetInt(FieldsWNT.SequenceNum).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    // Grade rows are removed with the same delete loop; the key columns come from
                    // the GradeDataAdd group.
                    FASetTable(DTACommands.GradeData);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.GradeDataAdd.Minkus).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.GradeDataAdd.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    // The master row itself goes after the FDC, plate, label and grade tables.
                    // UDCustom rows follow it, so those child deletes don't depend on the master
                    // row still existing.
                    FASetTable(DTACommands.UDMaster);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.StampData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.StampData.SeqNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    FASetTable(DTACommands.UDCustom);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.CustomData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.CustomData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                }
                else if (tmpSeq > 0)
                {
                    // Branch for sequence 1 or lower when a later sequence exists: this record's
                    // rows are deleted, then the later sequence's rows are renumbered to thisSeq.
                    // For example, with thisSeq 1 and tmpSeq 3, rows (X,3) become (X,1), and
                    // oldSeq returns 3 so the caller can tell which sequence moved.
                    removed = true;
                    oldSeq = tmpSeq;
                    FASetTable(DTACommands.Comments);
                    if (database.DAFindKey(keys))
                    {
                        if (database.GetString(Constants.CommentsData.Minkus).Equals(thisMinkus))
                        {
                            if (database.GetInt(Constants.CommentsData.SvcBrNumber).Equals(thisSeq))
                            {
                                database.DADelete();
                            }
                        }
                    }
                    //do file tables first delete, move up sequence after
                    FASetTable(DTACommands.FDC);
                    // The deletes here are the same loops as the sequence-above-1 branch. They
                    // must finish before renumbering, or the renamed rows would collide with, and
                    // then be deleted along with, the old ones.
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.FDCData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.FDCData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    FASetTable(DTACommands.UDPNC);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.PNCData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.PNCData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    FASetTable(DTACommands.UDPNB);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.PNBData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.PNBData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    FASetTable(DTACommands.PWL);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(FieldsWNT.Minkus).Equals(thisMinkus))
                            {
                                if (database.GetInt(FieldsWNT.SequenceNum).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    FASetTable(DTACommands.PSL);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(FieldsWNT.Minkus).Equals(thisMinkus))
                            {
                                if (database.GetInt(FieldsWNT.SequenceNum).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    FASetTable(DTACommands.GradeData);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.GradeDataAdd.Minkus).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.GradeDataAdd.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    // The master row for thisSeq is deleted before the renumbering below gives
                    // that sequence to the later record's master row.
                    FASetTable(DTACommands.UDMaster);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.StampData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.StampData.SeqNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    FASetTable(DTACommands.UDCustom);
                    if (database.DAFindKey(keys))
                    {
                        bool delFile = true;
                        while (delFile)
                        {
                            if (database.GetString(Constants.CustomData.MinkusNumber).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.CustomData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                    delFile = database.DANextKey();
                                    continue;
                                }
                            }
                            delFile = false;
                        }
                    }
                    //now move up the sequences
                    keys[1] = tmpSeq;
                    // keys now holds tmpSeq, so each find below looks for the later sequence. Its
                    // master row must exist, since the look-ahead saw it, and its absence aborts
                    // the call.
                    FASetTable(DTACommands.UDMaster);
                    if (!database.DAFindKey(keys))
                    {
                        throw new Exception("Error Reading Standard Stamp.");
                    }
                    // The master row for the later sequence takes over thisSeq. Only tmpSeq is
                    // moved; sequences beyond it keep their numbers, so with 1, 3 and 5 present,
                    // deleting 1 leaves 1 and 5.
                    database.SetValue(Constants.StampData.SeqNumber, thisSeq);
                    database.DAUpdate();
                    FASetTable(DTACommands.UDCustom);
                    // Each update changes the row's sequence away from tmpSeq, so the next find
                    // for (Minkus, tmpSeq) reaches a row that still carries the old number, or
                    // fails once none is left. The failed find is the only exit from this loop.
                    while (database.DAFindKey(keys))
                    {
                        database.SetValue(Constants.CustomAdd.SvcBrNumber, thisSeq);
                        database.DAUpdate();
                    }
                    FASetTable(DTACommands.GradeData);
                    while (database.DAFindKey(keys))
                    {
                        database.SetValue(Constants.GradeDataAdd.SvcBrNumber, thisSeq);
                        database.DAUpdate();
                    }
                    FASetTable(DTACommands.FDC);
                    while (database.DAFindKey(keys))
                    {
                        database.SetValue(Constants.FDCDataAdd.SvcBrNumber, thisSeq);
                        database.DAUpdate();
                    }
                    FASetTable(DTACommands.UDPNC);
                    while (database.DAFindKey(keys))
                    {
                        database.SetValue(Constants.PNCDataAdd.SvcBrNumber, thisSeq);
                        database.DAUpdate();
                    }
                    FASetTable(DTACommands.UDPNB);
                    while (database.DAFindKey(keys))
                    {
                        database.SetValue(Constants.PNBDataAdd.SvcBrNumber, thisSeq);
                        database.DAUpdate();
                    }
                    // The PWL and PSL rows are renumbered through the FieldsWNT sequence column;
                    // the other tables use their Add group constants.
                    FASetTable(DTACommands.PWL);
                    while (database.DAFindKey(keys))
                    {
                        database.SetValue(FieldsWNT.SequenceNum, thisSeq);
                        database.DAUpdate();
                    }
                    FASetTable(DTACommands.PSL);
                    while (database.DAFindKey(keys))
                    {
                        database.SetValue(FieldsWNT.SequenceNum, thisSeq);
                        database.DAUpdate();
                    }
                    // Comment rows are renumbered last with the same find-and-update loop.
                    FASetTable(DTACommands.Comments);
                    while (database.DAFindKey(keys))
                    {
                        database.SetValue(Constants.CommentsAdd.SvcBrNumber, thisSeq);
                        database.DAUpdate();
                    }
                }
                else
                {
                    // Branch for sequence 1 or lower with no later sequence: the standard master
                    // table is searched with the same two-part key to decide between a full delete
                    // and a revert to standard data.
                    FASetTable(DTACommands.SDMaster);
                    if (!database.DAFindKey(keys))
                    {
                        // With no standard row to fall back on, the record is deleted outright,
                        // just as in the sequence-above-1 branch, and removed is set.
                        removed = true;
                        FASetTable(DTACommands.Comments);
                        if (database.DAFindKey(keys))
                        {
                            if (database.GetString(Constants.CommentsData.Minkus).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.CommentsData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                }
                            }
                        }
                        FASetTable(DTACommands.FDC);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.FDCData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.FDCData.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.UDPNC);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.PNCData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.PNCData.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.UDPNB);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.PNBData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.PNBData.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.PWL);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(FieldsWNT.Minkus).Equals(thisMinkus))
                                {
                                    if (database.GetInt(FieldsWNT.SequenceNum).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.PSL);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(FieldsWNT.Minkus).Equals(thisMinkus))
                                {
                                    if (database.GetInt(FieldsWNT.SequenceNum).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.GradeData);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.GradeDataAdd.Minkus).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.GradeDataAdd.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        // In this path the user master row is deleted. The branch that finds a
                        // standard row keeps that row and rewrites it instead.
                        FASetTable(DTACommands.UDMaster);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.StampData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.StampData.SeqNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.UDCustom);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.CustomData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.CustomData.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                    }
                    else
                    {
                        // The standard row's fields are copied by column position into
                        // standardMaster, a field of this class that is overwritten on each such
                        // call. The copy must happen now, while the cursor still sits on the
                        // standard row, before the Comments table is selected.
                        standardMaster.AltCat1 = database.GetString(4);
                        standardMaster.AltCat2 = database.GetString(5);
                        standardMaster.AltCat3 = database.GetString(6);
                        standardMaster.AltCat4 = database.GetString(7);
                        standardMaster.DenomColor = database.GetString(10);
                        standardMaster.Description = database.GetString(27);
                        standardMaster.DesignType = database.GetString(38);
                        standardMaster.DOI = database.GetString(9);
                        standardMaster.FDCImage = database.GetString(32);
                        standardMaster.FDCValue = database.GetMoney(14);
                        standardMaster.H2O = database.GetString(26);
                        standardMaster.Height = database.GetDouble(34);
                        standardMaster.Image1 = database.GetString(28);
                        standardMaster.Image2 = database.GetString(29);
                        standardMaster.Image3 = database.GetString(30);
                        standardMaster.Image4 = database.GetString(31);
                        standardMaster.LPMintValue = database.GetMoney(18);
                        standardMaster.LPUsedValue = database.GetMoney(19);
                        standardMaster.MainVariety = database.GetBool(36);
                        standardMaster.Minkus = database.GetString(0);
                        standardMaster.MintValue = database.GetMoney(12);
                        standardMaster.NHPercent = database.GetShort(35);
                        standardMaster.PBSize = database.GetShort(24);
                        standardMaster.PBMintValue = database.GetMoney(15);
                        standardMaster.PBUsedValue = database.GetMoney(16);
                        standardMaster.Perf = database.GetString(11);
                        standardMaster.QtyIssued = database.GetLong(37);
                        standardMaster.Fenmenix = database.GetString(2);
                        standardMaster.FenmenixMixed = database.GetString(3);
                        standardMaster.Extra1Value = database.GetMoney(20);
                        standardMaster.Extra2Value = database.GetMoney(21);
                        standardMaster.Extra3Value = database.GetMoney(22);
                        standardMaster.Extra4Value = database.GetMoney(SlotCount);
                        standardMaster.SeqNum = database.GetInt(1);
                        standardMaster.SHSize = database.GetShort(25);
                        standardMaster.SHValue = database.GetMoney(17);
                        standardMaster.UpdateTS = database.GetDateTime(41);
                        standardMaster.UsedValue = database.GetMoney(13);
                        standardMaster.Width = database.GetDouble(33);
                        standardMaster.Year = database.GetString(8);
                        standardMaster.MNHReducer = database.GetShort(39);
                        standardMaster.NoNHV = database.GetBool(40);
                        // The user detail rows for the key are deleted here, but the PWL, PSL and
                        // user master rows are not. The master row is rewritten below.
                        FASetTable(DTACommands.Comments);
                        if (database.DAFindKey(keys))
                        {
                            if (database.GetString(Constants.CommentsData.Minkus).Equals(thisMinkus))
                            {
                                if (database.GetInt(Constants.CommentsData.SvcBrNumber).Equals(thisSeq))
                                {
                                    database.DADelete();
                                }
                            }
                        }
                        FASetTable(DTACommands.FDC);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.FDCData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.FDCData.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.UDPNC);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.PNCData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.PNCData.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.UDPNB);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.PNBData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.PNBData.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.GradeData);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.GradeDataAdd.Minkus).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.GradeDataAdd.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        FASetTable(DTACommands.UDCustom);
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(Constants.CustomData.MinkusNumber).Equals(thisMinkus))
                                {
                                    if (database.GetInt(Constants.CustomData.SvcBrNumber).Equals(thisSeq))
                                    {
                                        database.DADelete();
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                        }
                        // The user master row must still be present to be rewritten; if the find
                        // fails, the call aborts after the detail deletes above have already run.
                        FASetTable(DTACommands.UDMaster);
                        if (!database.DAFindKey(keys))
                        {
                            throw new Exception("Error Reading Standard Stamp.");
                        }
                        // The per-category aggregates come from stamp.master as just recomputed by
                        // RecalcNet over the emptied collections, so they reflect a record with no
                        // collector detail.
                        database.SetValue(Constants.StampData.RCGrades, stamp.master.RCGrades);
                        database.SetValue(Constants.StampData.QCGrades, stamp.master.QCGrades);
                        database.SetValue(Constants.StampData.NVGrades, stamp.master.NVGrades, true);
                        database.SetValue(Constants.StampData.SCGrades, stamp.master.SCGrades);
                        database.SetValue(Constants.StampData.RCFDC, stamp.master.RCFDC);
                        database.SetValue(Constants.StampData.QCFDC, stamp.master.QCFDC);
                        database.SetValue(Constants.StampData.NVFDC, stamp.master.NVFDC, true);
                        database.SetValue(Constants.StampData.RCPNC, stamp.master.RCPNC);
                        database.SetValue(Constants.StampData.QCPNCH1, stamp.master.QCPNC1);
                        database.SetValue(Constants.StampData.QCPNCH2, stamp.master.QCPNC2);
                        database.SetValue(Constants.StampData.QCPNCH3, stamp.master.QCPNC3);
                        database.SetValue(Constants.StampData.QCPNCTot, stamp.master.QCPNCT);
                        database.SetValue(Constants.StampData.NVPNCH1, stamp.master.NVPNC1, true);
                        database.SetValue(Constants.StampData.NVPNCH2, stamp.master.NVPNC2, true);
                        database.SetValue(Constants.StampData.NVPNCH3, stamp.master.NVPNC3, true);
                        database.SetValue(Constants.StampData.NVPNCTot, stamp.master.NVPNCT, true);
                        database.SetValue(Constants.UDMasterAdd.NPPFDC, stamp.master.NPPFDC, true);
                        database.SetValue(Constants.UDMasterAdd.NPPGRD, stamp.master.NPPGRD, true);
                        database.SetValue(Constants.UDMasterAdd.NPPPNB, stamp.master.NPPPNB, true);
                        database.SetValue(Constants.UDMasterAdd.NPPPNC, stamp.master.NPPPNC, true);
                        database.SetValue(Constants.UDMasterAdd.NSPFDC, stamp.master.NSPFDC, true);
                        database.SetValue(Constants.UDMasterAdd.NSPGRD, stamp.master.NSPGRD, true);
                        database.SetValue(Constants.UDMasterAdd.NSPPNB, stamp.master.NSPPNB, true);
                        database.SetValue(Constants.UDMasterAdd.NSPPNC, stamp.master.NSPPNC, true);
                        database.SetValue(Constants.UDMasterAdd.ANPFDC, stamp.master.ANPFDC, true);
                        database.SetValue(Constants.UDMasterAdd.ANPGRD, stamp.master.ANPGRD, true);
                        database.SetValue(Constants.UDMasterAdd.ANPPNB, stamp.master.ANPPNB, true);
                        database.SetValue(Constants.UDMasterAdd.ANPPNC, stamp.master.ANPPNC, true);
                        database.SetValue(Constants.StampData.RCPNB, stamp.master.RCPNB);
                        database.SetValue(Constants.StampData.QCPNBH1, stamp.master.QCPNB1);
                        database.SetValue(Constants.StampData.QCPNBH2, stamp.master.QCPNB2);
                        database.SetValue(Constants.StampData.QCPNBTot, stamp.master.QCPNBT);
                        database.SetValue(Constants.StampData.NVPNBH1, stamp.master.NVPNB1, true);
                        database.SetValue(Constants.StampData.NVPNBH2, stamp.master.NVPNB2, true);
                        database.SetValue(Constants.StampData.NVPNBTot, stamp.master.NVPNBT, true);
                        database.SetValue(Constants.StampData.RCPWL, stamp.master.RCPWL);
                        database.SetValue(Constants.StampData.QCPWL, stamp.master.QCPWL);
                        database.SetValue(Constants.StampData.RCPSL, stamp.master.RCPSL);
                        database.SetValue(Constants.StampData.QCPSL, stamp.master.QCPSL);
                        // Category values are taken from the standard row's alternate categories.
                        // The fields with no standard counterpart are reset: category code,
                        // images, FDC image, location and cross reference are blanked, and the
                        // custom, inventory and lock pricing flags are cleared.
                        database.SetValue(Constants.StampData.Category1, standardMaster.AltCat1);
                        database.SetValue(Constants.StampData.Category2, standardMaster.AltCat2);
                        database.SetValue(Constants.StampData.Category3, standardMaster.AltCat3);
                        database.SetValue(Constants.StampData.Category4, standardMaster.AltCat4);
                        database.SetValue(Constants.StampData.CategoryCode, string.Empty);
                        database.SetValue(Constants.StampData.CustomFlag, false);
                        database.SetValue(Constants.StampData.DenomColor, standardMaster.DenomColor);
                        database.SetValue(Constants.StampData.Description, standardMaster.Description);
                        database.SetValue(Constants.StampData.DesignType, standardMaster.DesignType);
                        database.SetValue(Constants.StampData.DOI, standardMaster.DOI);
                        database.SetValue(Constants.StampData.FDCImage, string.Empty);
                        database.SetValue(Constants.StampData.FDCValue, standardMaster.FDCValue, true);
                        database.SetValue(Constants.StampData.H2OMark, standardMaster.H2O);
                        database.SetValue(Constants.StampData.Height, standardMaster.Height);
                        database.SetValue(Constants.StampData.Image1, string.Empty);
                        database.SetValue(Constants.StampData.Image2, string.Empty);
                        database.SetValue(Constants.StampData.Image3, string.Empty);
                        database.SetValue(Constants.StampData.Image4, string.Empty);
                        database.SetValue(Constants.StampData.InvFlag, false);
                        database.SetValue(Constants.StampData.Location, string.Empty);
                        database.SetValue(Constants.StampData.LockPricing, false);
                        database.SetValue(Constants.StampData.LPMintValue, standardMaster.LPMintValue, true);
                        database.SetValue(Constants.StampData.LPUsedValue, standardMaster.LPUsedValue, true);
                        database.SetValue(Constants.StampData.MainVariety, standardMaster.MainVariety);
                        database.SetValue(Constants.StampData.MinkusNumber, standardMaster.Minkus);
                        database.SetValue(Constants.StampData.MintValue, standardMaster.MintValue, true);
                        database.SetValue(Constants.StampData.MNHReducer, standardMaster.MNHReducer);
                        database.SetValue(Constants.StampData.NHPercent, standardMaster.NHPercent);
                        database.SetValue(Constants.StampData.NoNHV, standardMaster.NoNHV);
                        database.SetValue(Constants.StampData.PBSize, standardMaster.PBSize);
                        database.SetValue(Constants.StampData.PBMintValue, standardMaster.PBMintValue, true);
                        database.SetValue(Constants.StampData.PBUsedValue, standardMaster.PBUsedValue, true);
                        database.SetValue(Constants.StampData.Perf, standardMaster.Perf);
                        database.SetValue(Constants.StampData.QtyIssued, standardMaster.QtyIssued);
                        database.SetValue(Constants.StampData.Fenmenix, standardMaster.Fenmenix);
                        database.SetValue(Constants.StampData.FenmenixMixed, standardMaster.FenmenixMixed);
                        database.SetValue(Constants.StampData.User1Value, standardMaster.Extra1Value, true);
                        database.SetValue(Constants.StampData.User2Value, standardMaster.Extra2Value, true);
                        database.SetValue(Constants.StampData.User3Value, standardMaster.Extra3Value, true);
                        database.SetValue(SlotCount, standardMaster.Extra4Value, true);
                        // The sequence stays thisSeq; the rewritten row replaces the user record
                        // in place rather than creating a new key.
                        database.SetValue(Constants.StampData.SeqNumber, thisSeq);
                        database.SetValue(Constants.StampData.ShS, standardMaster.SHSize);
                        database.SetValue(Constants.StampData.SHValue, standardMaster.SHValue, true);
                        database.SetValue(Constants.StampData.UpdateTS, standardMaster.UpdateTS);
                        database.SetValue(Constants.StampData.UsedValue, standardMaster.UsedValue, true);
                        database.SetValue(Constants.StampData.Width, standardMaster.Width);
                        database.SetValue(Constants.StampData.XRef, string.Empty);
                        database.SetValue(Constants.StampData.Year, standardMaster.Year);
                        // One update commits all the values set above to the positioned user
                        // master row.
                        database.DAUpdate();
                        // Standard plate block rows for the key are copied into the user plate
                        // block table. The in-memory list is cleared first, so it ends up holding
                        // only the standard rows just read.
                        FASetTable(DTACommands.SDPNB);
                        int ii;
                        ii = 0;
                        stamp.plateNumberBlocks.Clear();
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(0).Equals(thisMinkus))
                                {
                                    if (database.GetInt(1).Equals(thisSeq))
                                    {
                                        // A new entry is appended, copied out, filled in, and
                                        // stored back at ii. ii advances only on a matching row,
                                        // so it always equals the index of the entry just
                                        // appended.
                                        stamp.plateNumberBlocks.Add(new PlateNumberBlock());
                                        PlateNumberBlock pnb = stamp.plateNumberBlocks[ii];
                                        pnb.Image = string.Empty;
                                        pnb.Minkus = thisMinkus;
                                        pnb.SeqNum = thisSeq;
                                        pnb.Notes = database.GetString(4);
                                        pnb.PlateNumber = database.GetString(3);
                                        pnb.UserNotes = string.Empty;
                                        // Collector quantities and prices start at zero and the
                                        // dates at the NoDate value. Only notes, plate number,
                                        // SID, timestamp and the two catalogue values come from
                                        // the standard row.
                                        pnb.VFHQty = 0;
                                        pnb.VFHVal = database.GetMoney(5);
                                        pnb.VFNHQty = 0;
                                        pnb.VFNHVal = database.GetMoney(6);
                                        pnb.PurchaseDateNH = Common.NoDate();
                                        pnb.PurchasePriceNH = 0;
                                        pnb.SellDateNH = Common.NoDate();
                                        pnb.SellPriceNH = 0;
                                        pnb.PurchaseDateH = Common.NoDate();
                                        pnb.PurchasePriceH = 0;
                                        pnb.SellDateH = Common.NoDate();
                                        pnb.SellPriceH = 0;
                                        pnb.SID = database.GetShort(2);
                                        pnb.UpdateTS = database.GetDateTime(7);
                                        pnb.PNBNet = 0;
                                        pnb.Location = string.Empty;
                                        stamp.plateNumberBlocks[ii++] = pnb;
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                            // This insert loop sits inside the successful find. When the standard
                            // table holds no block rows for the key, nothing is inserted and the
                            // list stays empty.
                            FASetTable(DTACommands.UDPNB);
                            ii = 0;
                            while (ii < stamp.plateNumberBlocks.Count)
                            {
                                PlateNumberBlock pnb = stamp.plateNumberBlocks[ii];
                                database.DANewRecord();
                                database.AddValue(Constants.PNBDataAdd.Minkus, thisMinkus);
                                database.AddValue(Constants.PNBDataAdd.Notes, pnb.Notes);
                                database.AddValue(Constants.PNBDataAdd.PlateNumber, pnb.PlateNumber);
                                database.AddValue(Constants.PNBDataAdd.PurchaseDateNH, pnb.PurchaseDateNH);
                                database.AddValue(Constants.PNBDataAdd.PurchasePriceNH, pnb.PurchasePriceNH, true);
                                database.AddValue(Constants.PNBDataAdd.SellPriceNH, pnb.SellPriceNH, true);
                                database.AddValue(Constants.PNBDataAdd.SellDateNH, pnb.SellDateNH);
                                database.AddValue(Constants.PNBDataAdd.PurchaseDateH, pnb.PurchaseDateH);
                                database.AddValue(Constants.PNBDataAdd.PurchasePriceH, pnb.PurchasePriceH, true);
                                database.AddValue(Constants.PNBDataAdd.SellPriceH, pnb.SellPriceH, true);
                                database.AddValue(Constants.PNBDataAdd.SellDateH, pnb.SellDateH);
                                database.AddValue(Constants.PNBDataAdd.SvcBrNumber, thisSeq);
                                database.AddValue(Constants.PNBDataAdd.SID, pnb.SID);
                                database.AddValue(Constants.PNBDataAdd.UpdateTS, pnb.UpdateTS);
                                database.AddValue(Constants.PNBDataAdd.UserNotes, pnb.UserNotes);
                                database.AddValue(Constants.PNBDataAdd.VFHQty, pnb.VFHQty);
                                database.AddValue(Constants.PNBDataAdd.VFHVal, pnb.VFHVal, true);
                                database.AddValue(Constants.PNBDataAdd.VFNHQty, pnb.VFNHQty);
                                database.AddValue(Constants.PNBDataAdd.VFNHVal, pnb.VFNHVal, true);
                                // The net is quantity times value for each condition, summed. With
                                // both quantities set to zero above, it comes to zero; for
                                // example, VFHVal 4.00 and VFNHVal 2.50 give 0 × 4.00 + 0 × 2.50 =
                                // 0.
                                pnb.PNBNet = (pnb.VFHQty * pnb.VFHVal) + (pnb.VFNHQty * pnb.VFNHVal);
                                database.AddValue(Constants.PNBDataAdd.PNBNet, pnb.PNBNet, true);
                                database.AddValue(Constants.PNBDataAdd.Image, pnb.Image);
                                database.AddValue(Constants.PNBDataAdd.Location, pnb.Location);
                                database.DAInsert();
                                ii++;
                            }
                        }
                        // The same copy is done for coil rows, from the standard coil table into
                        // the user coil table, again after clearing the in-memory list.
                        FASetTable(DTACommands.SDPNC);
                        ii = 0;
                        stamp.plateNumberCoils.Clear();
                        if (database.DAFindKey(keys))
                        {
                            bool delFile = true;
                            while (delFile)
                            {
                                if (database.GetString(0).Equals(thisMinkus))
                                {
                                    if (database.GetInt(1).Equals(thisSeq))
                                    {
                                        stamp.plateNumberCoils.Add(new PlateNumberCoil());
                                        PlateNumberCoil pnc = stamp.plateNumberCoils[ii];
                                        pnc.Image = string.Empty;
                                        pnc.Minkus = thisMinkus;
                                        pnc.SeqNum = thisSeq;
                                        pnc.Notes = database.GetString(4);
                                        pnc.PlateNumber = database.GetString(3);
                                        // The strip quantities are zeroed while the strip values
                                        // for 1, 3 and 5 come from the standard row. The purchase
                                        // and sell prices and dates are reset as for blocks.
                                        pnc.QStripOf1 = 0;
                                        pnc.QStripOf3 = 0;
                                        pnc.QStripOf5 = 0;
                                        pnc.StripOf1 = database.GetMoney(5);
                                        pnc.StripOf3 = database.GetMoney(6);
                                        pnc.StripOf5 = database.GetMoney(7);
                                        // The coil net is set to zero here and inserted as is,
                                        // unlike the block net, which is computed from quantities
                                        // at insert time.
                                        pnc.PNCNet = 0;
                                        pnc.UserNotes = string.Empty;
                                        pnc.PurchaseDate1 = Common.NoDate();
                                        pnc.PurchasePrice1 = 0;
                                        pnc.PurchaseDate3 = Common.NoDate();
                                        pnc.PurchasePrice3 = 0;
                                        pnc.PurchaseDate5 = Common.NoDate();
                                        pnc.PurchasePrice5 = 0;
                                        pnc.SellDate1 = Common.NoDate();
                                        pnc.SellPrice1 = 0;
                                        pnc.SellDate3 = Common.NoDate();
                                        pnc.SellPrice3 = 0;
                                        pnc.SellDate5 = Common.NoDate();
                                        pnc.SellPrice5 = 0;
                                        pnc.SID = database.GetShort(2);
                                        pnc.UpdateTS = database.GetDateTime(8);
                                        pnc.Location = string.Empty;
                                        stamp.plateNumberCoils[ii++] = pnc;
                                        delFile = database.DANextKey();
                                        continue;
                                    }
                                }
                                delFile = false;
                            }
                            // Each coil collected above becomes one inserted user coil row
                            // carrying thisSeq. This loop is skipped when the standard table had
                            // no coil rows for the key.
                            FASetTable(DTACommands.UDPNC);
                            ii = 0;
                            while (ii < stamp.plateNumberCoils.Count)
                            {
                                PlateNumberCoil pnc = stamp.plateNumberCoils[ii];
                                database.DANewRecord();
                                database.AddValue(Constants.PNCDataAdd.Minkus, thisMinkus);
                                database.AddValue(Constants.PNCDataAdd.Notes, pnc.Notes);
                                database.AddValue(Constants.PNCDataAdd.PlateNumber, pnc.PlateNumber);
                                database.AddValue(Constants.PNCDataAdd.PurchaseDate1, pnc.PurchaseDate1);
                                database.AddValue(Constants.PNCDataAdd.PurchaseDate3, pnc.PurchaseDate3);
                                database.AddValue(Constants.PNCDataAdd.PurchaseDate5, pnc.PurchaseDate5);
                                database.AddValue(Constants.PNCDataAdd.PurchasePrice1, pnc.PurchasePrice1, true);
                                database.AddValue(Constants.PNCDataAdd.PurchasePrice3, pnc.PurchasePrice3, true);
                                database.AddValue(Constants.PNCDataAdd.PurchasePrice5, pnc.PurchasePrice5, true);
                                database.AddValue(Constants.PNCDataAdd.QStripOf1, pnc.QStripOf1);
                                database.AddValue(Constants.PNCDataAdd.QStripOf3, pnc.QStripOf3);
                                database.AddValue(Constants.PNCDataAdd.QStripOf5, pnc.QStripOf5);
                                database.AddValue(Constants.PNCDataAdd.SellDate1, pnc.SellDate1);
                                database.AddValue(Constants.PNCDataAdd.SellDate3, pnc.SellDate3);
                                database.AddValue(Constants.PNCDataAdd.SellDate5, pnc.SellDate5);
                                database.AddValue(Constants.PNCDataAdd.SellPrice1, pnc.SellPrice1, true);
                                database.AddValue(SlotCount, pnc.SellPrice3, true);
                                database.AddValue(Constants.PNCDataAdd.SellPrice5, pnc.SellPrice5, true);
                                database.AddValue(Constants.PNCDataAdd.SvcBrNumber, thisSeq);
                                database.AddValue(Constants.PNCDataAdd.StripOf1, pnc.StripOf1, true);
                                database.AddValue(Constants.PNCDataAdd.StripOf3, pnc.StripOf3, true);
                                database.AddValue(Constants.PNCDataAdd.StripOf5, pnc.StripOf5, true);
                                database.AddValue(Constants.PNCDataAdd.SID, pnc.SID);
                                database.AddValue(Constants.PNCDataAdd.UpdateTS, pnc.UpdateTS);
                                database.AddValue(Constants.PNCDataAdd.UserNotes, pnc.UserNotes);
                                database.AddValue(Constants.PNCDataAdd.PNCNet, pnc.PNCNet, true);
                                database.AddValue(Constants.PNCDataAdd.Image, pnc.Image);
                                database.AddValue(Constants.PNCDataAdd.Location, pnc.Location);
                                database.DAInsert();
                                ii++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any step's exception ends here. Nothing in this method undoes work already done:
                // the totals, the cleared collections, deleted or updated rows, and removed and
                // oldSeq keep whatever state they reached. For example, a renumbering failure
                // returns false with removed already true.
                functionReturnValue = false;
                lastError = "SyvoTo:FADelete() - " + e.Message;
            }
            // The saved access mode is put back on both the success and the failure path before
            // the result is returned.
            database.Mode = tmpMode;
            return functionReturnValue;
        }
    }
}
