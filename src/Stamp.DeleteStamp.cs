/*
 * Deletes a stamp inside one database transaction. It recalculates the stamp's net values, removes
 * the stamp record through FADelete, and rewrites every grade total row with a parameterized
 * UPDATE built from the grade-total table's field names. It then reloads the stamp's remaining
 * sequence numbers for its master key in sorted order. It commits when every step succeeds;
 * otherwise it rolls back and stores the error on the stamp. The same class also fills empty image
 * links from the standard master and forwards a short WriteStamp call with false as the final
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo
{
    public partial class Stamp
    {
        //public methods
        public bool DeleteStamp(ref Stamp stamp, ref List<Structures.GradeTotal> totals, ref List<Structures.MasterGrade> grades, ref SQLData sqlData)
        {
            //delete from database based on sqldata templat
            int iCmd = -1;
            // Stays false unless every step reaches the commit; on false the reason is in
            // stamp.lastError.
            bool bResult = false;
            
            object[] objKey = new object[2];
            List<String> li = new List<string>();
            int i, iValue;
            String sValue;
            StringBuilder sb = new StringBuilder(String.Empty);
            // Set only after StartTransaction succeeds, so the catch block rolls back only a
            // transaction that actually exists.
            bool bTran = false;
            bool bIMagesDeleted;

            lastError = String.Empty;
            try
            {
                // This runs inside the try before the transaction starts, so a failure here is
                // reported through lastError with no rollback because bTran is still false.
                stamp.RecalcNet(ref grades, true);
                if (database.StartTransaction() == false) 
                    throw new Exception(database.ErrorMessage);
                bTran = true;
                if (FAOpen(true) == false)
                    throw new Exception(lastError);
                // A negative index means no command was created; the stored index lets both the
                // success path and the catch release it.
                if ((iCmd=database.CreateCommand()) < 0)
                    throw new Exception(database.ErrorMessage);

                //first, delete the stamp record
                if (FADelete(ref stamp, ref totals, ref grades, out iValue, out bIMagesDeleted) == false)
                    throw new Exception(lastError);

                //next, we need to update the totals of the master grade record that was just deleted
                stamp.database.DBGetFieldNames(Structures.GetGradeTotalTableName(), li);
                //set up command for speed
                database.Mode = DatabaseManager.DataAccess.Query;
                database.CommandIndex = iCmd;
                for (int j = 0; j < totals.Count; j++)
                {
                    Structures.GradeTotal gt = totals[j];
                    database.ClearParameters(Structures.GetGradeTotalTableName());
                    // Resetting the builder for each grade keeps one grade's statement from being
                    // appended to the previous one.
                    sb.Length = 0;
                    sb.Append(sqlData.GetSQL(Constants.SQLStamps.UpdateTotals));
                    sb.Append(' ');
                    // iValue is reused here to count the SET columns so that a comma goes before
                    // every column except the first; only the total columns bound below are set, and
                    // the grade name column identifies the row.
                    iValue = 0;
                    // Only field names found in SqlGtNames go into the SET list. For example, two
                    // matching fields produce "a=?,b=?" followed by the WHERE clause.
                    for (i = 0; i < li.Count; i++)
                    {
                        if (Constants.SqlGtNames.ContainsKey(li[i]))
                        {
                            if (iValue > 0)
                                sb.Append(',');
                            sb.Append(li[i]);
                            sb.Append("=?");
                            iValue++;
                        }
                    }
                    sb.Append(" WHERE ");
                    sb.Append(Structures.GRADE_NAME).Append("=?");
                    // Parameters are added in field-list order, which matches the order of the
                    // positional ? placeholders in SET.
                    for (i = 0; i < li.Count; i++)
                    {
                        sValue = li[i];
                        if (sValue.Equals(Structures.RECORDS))
                            database.AddParameter(li[i], gt.Records);
                        else if (sValue.Equals(Structures.ITEMQTY))
                            database.AddParameter(li[i], gt.ItemQty);
                        else if (sValue.Equals(Structures.STAMPQTY))
                            database.AddParameter(li[i], gt.StampQty);
                        else if (sValue.Equals(Structures.NET))
                            database.AddParameter(li[i], gt.NetValue);
                        else if (sValue.Equals(Structures.TOTBUY))
                            database.AddParameter(li[i], gt.TotalBuy);
                        else if (sValue.Equals(Structures.TOTSELL))
                            database.AddParameter(li[i], gt.TotalSell);
                        else if (sValue.Equals(Structures.ANP))
                            database.AddParameter(li[i], gt.ANP);
                    }
                    // The grade name is bound last because its placeholder comes last, in the
                    // WHERE clause.
                    database.AddParameter(Structures.GRADE_NAME, gt.GradeName);
                    // ExecCommand returns DatabaseManager.CommandError on failure; any other value is the number of rows
                    // affected, and each grade total must touch exactly one row.
                    if ((iValue = database.ExecCommand(sb.ToString())) == DatabaseManager.CommandError)
                        throw new Exception(database.ErrorMessage);
                    if (iValue != 1)
                        throw new Exception("totals were not updated");
                }
                FASetTable(DTACommands.UDMaster);
                stamp.database.Mode = DatabaseManager.DataAccess.Direct;
                // The stamp's own connection switches to Direct access so it can walk keys in the
                // master table.
                stamp.FASetTable(DTACommands.UDMaster);
                // The key pairs the master's Minkus value with sequence 0. The loop below then
                // reads sequence numbers while the Minkus value still matches, stopping at the
                // first other master or when DANextKey fails.
                objKey[0] = stamp.master.Minkus;
                objKey[1] = 0;
                // Clearing first makes the list hold only the sequences still stored after the
                // delete.
                stamp.sequences.Clear();
                if (stamp.database.DANextAvailKey(objKey) == true)
                {
                    //load the image keys
                    while (stamp.database.GetString(Constants.StampData.MinkusNumber) == stamp.master.Minkus)
                    {
                        stamp.sequences.Add(stamp.database.GetInt(Constants.StampData.SeqNumber));
                        if (stamp.database.DANextKey() == false)
                            break;
                    }
                }
                //sort it
                stamp.sequences.Sort();

                // The mode returns to Query before the command is closed and deleted, mirroring
                // how it was set up for the totals.
                database.Mode = DatabaseManager.DataAccess.Query;
                if (iCmd >= 0)
                {
                    database.CloseQuery();
                    database.DeleteCommand(iCmd);
                }
                FAClose();
                // The commit comes only after the command and files are released.
                database.Commit(true);
                bResult = true;
            }
            catch (Exception e)
            {
                // This cleanup repeats the success path so the command and files are released
                // whatever step failed.
                if (iCmd >= 0)
                {
                    database.CloseQuery();
                    database.DeleteCommand(iCmd);
                }
                FAClose();
                if (bTran == true)
                    database.Rollback();
                // lastError was cleared on this instance at the start, but the failure message is
                // written to the passed stamp's lastError.
                stamp.lastError = "Error Delete Stamp: " + e.Message;
            }
            
            return bResult;
        }
        public void CopyImageLinks()
        {
            // This applies only when hasSupplied is set. Each empty image link takes the standard
            // master's value, and non-empty links are left unchanged.
            if (this.hasSupplied)
            {
                if (this.master.Image1.Length == 0)
                    this.master.Image1 = this.standardMaster.Image1;
                if (this.master.Image2.Length == 0)
                    this.master.Image2 = this.standardMaster.Image2;
                if (this.master.Image3.Length == 0)
                    this.master.Image3 = this.standardMaster.Image3;
                if (this.master.Image4.Length == 0)
                    this.master.Image4 = this.standardMaster.Image4;
                if (this.master.FDCImage.Length == 0)
                    this.master.FDCImage = this.standardMaster.FDCImage;
            }
        }
        public bool WriteStamp(ref Stamp stamp, ref List<Structures.GradeTotal> totals, ref List<Structures.MasterGrade> grades, ref SQLData sqlData)
        {
            // Forwards to the full overload with false as the extra final argument.
            return WriteStamp(ref stamp, ref totals, ref grades, ref sqlData, false);
        }
    }
}
