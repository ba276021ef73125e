/*
 * Writes one in-memory stamp to the database: its master row; its custom, grade, first-day-cover,
 * plate-number-coil, plate-number-block and comment child rows; its inventoried or supplied list
 * entry; its four user category list entries; the running grade totals; and its refreshed list of
 * sequence numbers. WriteStamp first decides whether the master row is new. When no number is set
 * it generates a fresh one; otherwise it looks up the (number, sequence) key. For an existing row
 * it loads the stored version into a second Stamp, so each child table is rewritten only when it
 * differs, and the totals can drop the old share before adding the new one. Outside import mode
 * the whole save runs inside one transaction, with file access opened and a command handle
 * created; any failure becomes an exception that releases those handles, rolls back and leaves a
 * message in lastError. The caller's database access mode is saved at entry and put back just
 * before the result is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace SyvoTo {
    public partial class Stamp {
        /// <summary>
        /// Returns true once every step has finished (and been committed, outside import mode), and
        /// false after any failure, with the reason in this instance's lastError; exceptions raised
        /// inside the try are caught, not passed on. With importMode set, the transaction, file
        /// open and close, command handle, inventoried, supplied and user category lists, totals
        /// update and sequence refresh are all skipped, so only the master and child rows are
        /// written. The totals list is changed in place, and grades is the master grade list used
        /// for net values.
        /// </summary>
        public bool WriteStamp(ref Stamp stamp, ref List<Structures.GradeTotal> totals, ref List<Structures.MasterGrade> grades,
                               ref SQLData sqlData, bool importMode) {
            // A value of -1 means no command has been created; both the success path and the catch
            // delete a command only when this is 0 or above.
            int commandHandle = -1;
            // Result flag; it becomes true only after the last step inside the try has completed.
            bool writeStamp = false;
            // Cleared at the start so a message left by an earlier call does not survive a
            // successful save.
            this.lastError = string.Empty;

            // The number being saved, in the form used for keys; it is written into every child
            // row and list row below.
            string MinkusString;
            // Sequence number of this save; together with the number it forms the key of the
            // master and child rows.
            int seqNum;
            // True when no master row exists for (number, sequence); it also forces every child
            // table to be written in full.
            bool isNew;
            // Used twice: first as the success flag of LoadStampData, then, per child table, as
            // whether that table's rows must be rewritten.
            bool differences;
            int i;
            // Set only after StartTransaction succeeds, so the catch rolls back only a transaction
            // that this call actually began.
            bool transBypass = false;
            // Holds the UPDATE text for one totals row at a time; it is emptied at the start of
            // each row.
            StringBuilder sqlDelete = new StringBuilder(string.Empty);
            int j;
            int k;
            // Column names of the totals table, read once before the totals are written and reused
            // for every row.
            List<string> fields = new List<string>();
            int result;
            // Loop flag for the delete scans over child rows that share the current key.
            bool nextMinkus;
            // Two-part key (number, sequence) for the master and child tables; parm2 below holds
            // the number alone for the list tables, which keep one row per number.
            object[] parms = new object[2];
            object[] parm2 = new object[1];
            // The caller's access mode is kept here and restored just before returning. The body
            // sets Direct for keyed record calls and Query for the SQL steps.
            DatabaseManager.DataAccess mode = stamp.database.Mode;
            stamp.database.Mode = DatabaseManager.DataAccess.Direct;

            // A second Stamp on the same database and library. For an existing row it is loaded
            // with the stored version, so it supplies the old child data for the Compare calls and
            // the old figures that the totals subtract.
            Stamp diffStamp = new Stamp(ref stamp.database, ref stamp.fenmenixLibrary, currencyDecimals, baseValue, applyNHPercent,
                calcAuto, calcNPercent);
            try {
                // Net values are recalculated against the master grade list before anything is
                // written, so the stored net columns and the totals below use current figures.
                stamp.RecalcNet(ref grades, true);

                if (!importMode) {
                    // A failed start throws before transBypass is set, so the catch then skips the
                    // rollback.
                    if (!stamp.database.StartTransaction())
                        throw new Exception(stamp.lastError);

                    transBypass = true;

                    // Opens file access for the table work below; the success path and the catch
                    // both close it again with FAClose.
                    if (!stamp.FAOpen(true))
                        throw new Exception(this.lastError);

                    // The handle is kept so this exact command can be deleted later; a negative
                    // value means creation failed and ends the save.
                    commandHandle = stamp.database.CreateCommand();
                    if (commandHandle < 0)
                        throw new Exception(stamp.lastError);
                }

                // Modified is taken from SuppliedModified; when the first answer is true the
                // method is called a second time and the second answer is kept.
                stamp.master.Modified = stamp.SuppliedModified();

                if (stamp.master.Modified)
                    stamp.master.Modified = stamp.SuppliedModified();

                // A stamp that is not inventoried carries no modification state: Modified and
                // Custom are cleared and PriceMod is set to 0, and the master row receives these
                // cleared values.
                if (!stamp.master.Inventoried) {
                    stamp.master.Modified = false;
                    stamp.master.Custom = false;
                    stamp.master.PriceMod = 0;
                }

                // An empty number means a user-created stamp that has never been saved. It is
                // given the next free number and sequence 1, and flagged custom and inventoried,
                // which overrides the clearing just above.
                if (stamp.master.Minkus.Length == 0) {
                    stamp.hasSupplied = false;

                    // sequence number will be 1, custom flag will be true
                    stamp.master.Custom = true;
                    stamp.master.Inventoried = true;
                    stamp.master.Modified = false;
                    stamp.master.PriceMod = 0;
                    // Each image slot left empty on the new record takes the matching image from
                    // standardMaster, if that image is set; a slot that already has a value keeps
                    // it. The same check repeats for Image2 to Image4 and the FDC image.
                    if (stamp.master.Image1.Length == 0)
                        if (stamp.standardMaster.Image1.Length > 0)
                            stamp.master.Image1 = stamp.standardMaster.Image1;

                    if (stamp.master.Image2.Length == 0)
                        if (stamp.standardMaster.Image2.Length > 0)
                            stamp.master.Image2 = stamp.standardMaster.Image2;

                    if (stamp.master.Image3.Length == 0)
                        if (stamp.standardMaster.Image3.Length > 0)
                            stamp.master.Image3 = stamp.standardMaster.Image3;

                    if (stamp.master.Image4.Length == 0)
                        if (stamp.standardMaster.Image4.Length > 0)
                            stamp.master.Image4 = stamp.standardMaster.Image4;

                    if (stamp.master.FDCImage.Length == 0)
                        if (stamp.standardMaster.FDCImage.Length > 0)
                            stamp.master.FDCImage = stamp.standardMaster.FDCImage;

                    // standardMaster is erased only after all five of its images have had the
                    // chance to be copied over.
                    EraseStamp(ref stamp.standardMaster);
                    isNew = true;

                    // Parameters left on the query from earlier use are cleared before the
                    // max-number SQL runs.
                    stamp.database.ClearParameters(Constants.SQLUtility.DbmSMQuery);
                    // The ParmName placeholder in the MasterMaxSeq text is replaced with the
                    // number prefix in database form. The query runs on this instance's database,
                    // not on stamp.database.
                    string SQL = sqlData.GetSQL(Constants.SQLCommon.MasterMaxSeq);
                    SQL = SQL.Replace(Constants.SQLParameter.ParmName, fenmenixLibrary.MapToDB(Constants.GeneralInfo.Minkus));
                    if (!database.ExecQuery(SQL)) {
                        // The database's own message becomes the exception text and, through the
                        // catch, ends up in lastError.
                        string StatusMessage = database.ErrorMessage;
                        throw new Exception(StatusMessage);
                    }

                    // A query that returns no row at all is treated as a failure, not as an empty
                    // table.
                    if (!database.NextRow()) {
                        throw new Exception(Constants.SQLFenmenix.StampNotFound);
                    }

                    // An empty first column means no number with this prefix is stored yet, so the
                    // EmptyMinkus constant becomes the first number.
                    MinkusString = database.GetString(0);
                    if (MinkusString.Length == 0)
                        MinkusString = Constants.SQLFenmenix.EmptyMinkus;

                    else {
                        // Otherwise the stored value is mapped back from database form, and its
                        // characters 5 to 14 (ten characters) go to IncSequence; the result
                        // follows the prefix. A mapped value shorter than 15 characters makes
                        // Substring throw, which ends the save with false.
                        MinkusString = fenmenixLibrary.MapFromDB(MinkusString);
                        MinkusString = Constants.GeneralInfo.Minkus + Common.IncSequence(MinkusString.Substring(5, 10));
                    }

                    // Both branches end in database form, and every key and Minkus column written
                    // below uses this form.
                    MinkusString = fenmenixLibrary.MapToDB(MinkusString);

                    // Keys built from the new number: sequence 1 in the two-part key and the
                    // number alone in the one-part key.
                    parms[0] = MinkusString;
                    parms[1] = 1;
                    parm2[0] = MinkusString;

                    // ASSIGN NEW SERVICE BUREAU NUMBER TO ACCEPTED ENTRY
                    stamp.master.SeqNum = 1;
                    // The local seqNum is what the child rows, the list updates and the totals
                    // use. The list blocks run only when it is 1.
                    seqNum = 1;
                    // Keyed record access follows, so the mode is set back to Direct after the SQL
                    // query above.
                    stamp.database.Mode = DatabaseManager.DataAccess.Direct;
                }
                else {
                    // An existing number is used as it stands, with no mapping to database form,
                    // and the sequence comes from stamp.SeqNum.
                    MinkusString = stamp.master.Minkus;
                    seqNum = stamp.SeqNum;

                    // Numbers carrying the FenmenixMinkus prefix are treated like user-created
                    // stamps: custom, inventoried, unmodified and with no price modifier.
                    if (MinkusString.StartsWith(Constants.GeneralInfo.FenmenixMinkus)) {
                        stamp.master.Custom = true;
                        stamp.master.Inventoried = true;
                        stamp.master.Modified = false;
                        stamp.master.PriceMod = 0;
                    }

                    // Keys for an existing number: (number, sequence) for master and child
                    // lookups, and the number alone for the list tables.
                    parms[0] = MinkusString;
                    parms[1] = stamp.SeqNum;
                    parm2[0] = MinkusString;
                    // Only sequences above 1 borrow empty image slots from standardMaster. Unlike
                    // the new-number path, standardMaster is not erased here.
                    if (stamp.SeqNum > 1) { //THIS IS A NEW SERVICE BUREAU FOR EXISTING STAMP
                        if (stamp.master.Image1.Length == 0) {
                            if (stamp.standardMaster.Image1.Length > 0)
                                stamp.master.Image1 = stamp.standardMaster.Image1;
                        }
                        if (stamp.master.Image2.Length == 0) {
                            if (stamp.standardMaster.Image2.Length > 0)
                                stamp.master.Image2 = stamp.standardMaster.Image2;
                        }
                        if (stamp.master.Image3.Length == 0) {
                            if (stamp.standardMaster.Image3.Length > 0)
                                stamp.master.Image3 = stamp.standardMaster.Image3;
                        }
                        if (stamp.master.Image4.Length == 0) {
                            if (stamp.standardMaster.Image4.Length > 0)
                                stamp.master.Image4 = stamp.standardMaster.Image4;
                        }
                        if (stamp.master.FDCImage.Length == 0) {
                            if (stamp.standardMaster.FDCImage.Length > 0)
                                stamp.master.FDCImage = stamp.standardMaster.FDCImage;
                        }
                    }

                    stamp.database.Mode = DatabaseManager.DataAccess.Direct;
                    // The master table is selected and the (number, sequence) key is looked up. A
                    // miss means this sequence has no row yet, and one will be inserted.
                    stamp.FASetTable(DTACommands.UDMaster);

                    if (!stamp.database.DAFindKey(parms))
                        isNew = true;

                    else {
                        isNew = false;

                        // COPY STAMP FOR CHECKING EXISTING CHILD TABLES
                        for (i = 0; i < SlotCount; i++)
                            diffStamp.TableIndexes[i] = stamp.TableIndexes[i];

                        // LoadStampData reads the stored version into diffStamp through the table
                        // indexes copied above. A failed load aborts the save with diffStamp's
                        // message.
                        differences = diffStamp.LoadStampData(false);

                        if (!differences)
                            throw new Exception(diffStamp.lastError);
                    }
                }

                // The master table is selected again before the row is written, whichever path was
                // taken above.
                stamp.FASetTable(DTACommands.UDMaster);

                if (isNew) {
                    // New row: every master column is added, including the key columns
                    // MinkusNumber and SeqNumber. The generated number is also stored back into
                    // stamp.master, so the caller's object carries it after the save.
                    stamp.database.DANewRecord();
                    stamp.master.Minkus = MinkusString;
                    stamp.database.AddValue(Constants.StampData.Category1, stamp.master.AltCat1);
                    stamp.database.AddValue(Constants.StampData.Category2, stamp.master.AltCat2);
                    stamp.database.AddValue(Constants.StampData.Category3, stamp.master.AltCat3);
                    stamp.database.AddValue(Constants.StampData.Category4, stamp.master.AltCat4);
                    stamp.database.AddValue(Constants.StampData.CategoryCode, stamp.master.Category);
                    stamp.database.AddValue(Constants.StampData.CustomFlag, stamp.master.Custom);
                    stamp.database.AddValue(Constants.StampData.DenomColor, stamp.master.DenomColor);
                    stamp.database.AddValue(Constants.StampData.Description, stamp.master.Description);
                    stamp.database.AddValue(Constants.StampData.DesignType, stamp.master.DesignType);
                    stamp.database.AddValue(Constants.StampData.DOI, stamp.master.DOI);
                    stamp.database.AddValue(Constants.StampData.FDCImage, stamp.master.FDCImage);
                    stamp.database.AddValue(Constants.StampData.FDCValue, stamp.master.FDCValue, true);
                    stamp.database.AddValue(Constants.StampData.H2OMark, stamp.master.H2O);
                    stamp.database.AddValue(Constants.StampData.Height, stamp.master.Height);
                    stamp.database.AddValue(Constants.StampData.Image1, stamp.master.Image1);
                    stamp.database.AddValue(Constants.StampData.Image2, stamp.master.Image2);
                    stamp.database.AddValue(Constants.StampData.Image3, stamp.master.Image3);
                    stamp.database.AddValue(Constants.StampData.Image4, stamp.master.Image4);
                    stamp.database.AddValue(Constants.StampData.InvFlag, stamp.master.Inventoried);
                    stamp.database.AddValue(Constants.StampData.Location, stamp.master.Location);
                    stamp.database.AddValue(Constants.StampData.LockPricing, stamp.master.LockPricing);
                    stamp.database.AddValue(Constants.StampData.LPMintValue, stamp.master.LPMintValue, true);
                    stamp.database.AddValue(Constants.StampData.LPUsedValue, stamp.master.LPUsedValue, true);
                    stamp.database.AddValue(Constants.StampData.MainVariety, stamp.master.MainVariety);
                    stamp.database.AddValue(Constants.StampData.MinkusNumber, stamp.master.Minkus);
                    stamp.database.AddValue(Constants.StampData.MintValue, stamp.master.MintValue, true);
                    stamp.database.AddValue(Constants.StampData.MNHReducer, stamp.master.MNHReducer);
                    stamp.database.AddValue(Constants.StampData.NHPercent, stamp.master.NHPercent);
                    stamp.database.AddValue(Constants.StampData.NoNHV, stamp.master.NoNHV);
                    stamp.database.AddValue(Constants.StampData.NVFDC, stamp.master.NVFDC, true);
                    stamp.database.AddValue(Constants.StampData.NVGrades, stamp.master.NVGrades, true);
                    stamp.database.AddValue(Constants.StampData.NVPNBH1, stamp.master.NVPNB1, true);
                    stamp.database.AddValue(Constants.StampData.NVPNBH2, stamp.master.NVPNB2, true);
                    stamp.database.AddValue(Constants.StampData.NVPNBTot, stamp.master.NVPNBT, true);
                    stamp.database.AddValue(Constants.StampData.NVPNCH1, stamp.master.NVPNC1, true);
                    stamp.database.AddValue(Constants.StampData.NVPNCH2, stamp.master.NVPNC2, true);
                    stamp.database.AddValue(Constants.StampData.NVPNCH3, stamp.master.NVPNC3, true);
                    stamp.database.AddValue(Constants.StampData.NVPNCTot, stamp.master.NVPNCT, true);
                    stamp.database.AddValue(Constants.StampData.PBSize, stamp.master.PBSize);
                    stamp.database.AddValue(Constants.StampData.PBMintValue, stamp.master.PBMintValue, true);
                    stamp.database.AddValue(Constants.StampData.PBUsedValue, stamp.master.PBUsedValue, true);
                    stamp.database.AddValue(Constants.StampData.Perf, stamp.master.Perf);
                    stamp.database.AddValue(Constants.StampData.QCFDC, stamp.master.QCFDC);
                    stamp.database.AddValue(Constants.StampData.QCGrades, stamp.master.QCGrades);
                    stamp.database.AddValue(Constants.StampData.QCPNBH1, stamp.master.QCPNB1);
                    stamp.database.AddValue(Constants.StampData.QCPNBH2, stamp.master.QCPNB2);
                    stamp.database.AddValue(Constants.StampData.QCPNBTot, stamp.master.QCPNBT);
                    stamp.database.AddValue(Constants.StampData.QCPNCH1, stamp.master.QCPNC1);
                    stamp.database.AddValue(Constants.StampData.QCPNCH2, stamp.master.QCPNC2);
                    stamp.database.AddValue(Constants.StampData.QCPNCH3, stamp.master.QCPNC3);
                    stamp.database.AddValue(Constants.StampData.QCPNCTot, stamp.master.QCPNCT);
                    stamp.database.AddValue(Constants.StampData.QCPSL, stamp.master.QCPSL);
                    stamp.database.AddValue(Constants.StampData.QCPWL, stamp.master.QCPWL);
                    stamp.database.AddValue(Constants.StampData.QtyIssued, stamp.master.QtyIssued);
                    stamp.database.AddValue(Constants.StampData.RCFDC, stamp.master.RCFDC);
                    stamp.database.AddValue(Constants.StampData.RCGrades, stamp.master.RCGrades);
                    stamp.database.AddValue(Constants.StampData.RCPNB, stamp.master.RCPNB);
                    stamp.database.AddValue(Constants.StampData.RCPNC, stamp.master.RCPNC);
                    stamp.database.AddValue(Constants.StampData.RCPSL, stamp.master.RCPSL);
                    stamp.database.AddValue(Constants.StampData.RCPWL, stamp.master.RCPWL);
                    stamp.database.AddValue(Constants.StampData.SCGrades, stamp.master.SCGrades);
                    stamp.database.AddValue(Constants.StampData.Fenmenix, stamp.master.Fenmenix);
                    stamp.database.AddValue(Constants.StampData.FenmenixMixed, stamp.master.FenmenixMixed);
                    stamp.database.AddValue(Constants.StampData.User1Value, stamp.master.Extra1Value, true);
                    stamp.database.AddValue(Constants.StampData.User2Value, stamp.master.Extra2Value, true);
                    stamp.database.AddValue(Constants.StampData.User3Value, stamp.master.Extra3Value, true);
                    stamp.database.AddValue(Constants.StampData.User4Value, stamp.master.Extra4Value, true);
                    stamp.database.AddValue(Constants.StampData.SeqNumber, stamp.master.SeqNum);
                    stamp.database.AddValue(Constants.StampData.ShS, stamp.master.SHSize);
                    stamp.database.AddValue(Constants.StampData.SHValue, stamp.master.SHValue, true);
                    // The same timestamp is kept on stamp.master and written to the row, so the
                    // object and the stored row agree.
                    stamp.master.UpdateTS = System.DateTime.Now;
                    stamp.database.AddValue(Constants.StampData.UpdateTS, stamp.master.UpdateTS);
                    stamp.database.AddValue(Constants.StampData.UsedValue, stamp.master.UsedValue, true);
                    stamp.database.AddValue(Constants.StampData.User1Cat, stamp.master.UserCat1);
                    stamp.database.AddValue(Constants.StampData.User2Cat, stamp.master.UserCat2);
                    stamp.database.AddValue(Constants.StampData.User3Cat, stamp.master.UserCat3);
                    stamp.database.AddValue(Constants.StampData.User4Cat, stamp.master.UserCat4);
                    stamp.database.AddValue(Constants.StampData.Width, stamp.master.Width);
                    stamp.database.AddValue(Constants.StampData.XRef, stamp.master.XRef);
                    stamp.database.AddValue(Constants.StampData.Year, stamp.master.Year);
                    stamp.database.AddValue(Constants.UDMasterAdd.Modified, stamp.master.Modified);
                    stamp.database.AddValue(Constants.UDMasterAdd.NPPFDC, stamp.master.NPPFDC, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.NPPGRD, stamp.master.NPPGRD, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.NPPPNB, stamp.master.NPPPNB, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.NPPPNC, stamp.master.NPPPNC, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.NSPFDC, stamp.master.NSPFDC, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.NSPGRD, stamp.master.NSPGRD, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.NSPPNB, stamp.master.NSPPNB, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.NSPPNC, stamp.master.NSPPNC, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.ANPFDC, stamp.master.ANPFDC, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.ANPGRD, stamp.master.ANPGRD, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.ANPPNB, stamp.master.ANPPNB, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.ANPPNC, stamp.master.ANPPNC, true);
                    stamp.database.AddValue(Constants.UDMasterAdd.PriceMod, stamp.master.PriceMod);
                    stamp.database.DAInsert();
                }
                else {
                    // Minkus is in query state (master keyfield)
                    stamp.database.DAFindKey(parms);
                    // Existing row: the lookup just above positions on it, then every non-key
                    // column is overwritten. MinkusNumber and SeqNumber are not set, so the row
                    // keeps its key.
                    stamp.database.SetValue(Constants.StampData.Category1, stamp.master.AltCat1);
                    stamp.database.SetValue(Constants.StampData.Category2, stamp.master.AltCat2);
                    stamp.database.SetValue(Constants.StampData.Category3, stamp.master.AltCat3);
                    stamp.database.SetValue(Constants.StampData.Category4, stamp.master.AltCat4);
                    stamp.database.SetValue(Constants.StampData.CategoryCode, stamp.master.Category);
                    stamp.database.SetValue(Constants.StampData.CustomFlag, stamp.master.Custom);
                    stamp.database.SetValue(Constants.StampData.DenomColor, stamp.master.DenomColor);
                    stamp.database.SetValue(Constants.StampData.Description, stamp.master.Description);
                    stamp.database.SetValue(Constants.StampData.DesignType, stamp.master.DesignType);
                    stamp.database.SetValue(Constants.StampData.DOI, stamp.master.DOI);
                    stamp.database.SetValue(Constants.StampData.FDCImage, stamp.master.FDCImage);
                    stamp.database.SetValue(Constants.StampData.FDCValue, stamp.master.FDCValue, true);
                    stamp.database.SetValue(Constants.StampData.H2OMark, stamp.master.H2O);
                    stamp.database.SetValue(Constants.StampData.Height, stamp.master.Height);
                    stamp.database.SetValue(Constants.StampData.Image1, stamp.master.Image1);
                    stamp.database.SetValue(Constants.StampData.Image2, stamp.master.Image2);
                    stamp.database.SetValue(Constants.StampData.Image3, stamp.master.Image3);
                    stamp.database.SetValue(Constants.StampData.Image4, stamp.master.Image4);
                    stamp.database.SetValue(Constants.StampData.InvFlag, stamp.master.Inventoried);
                    stamp.database.SetValue(Constants.StampData.Location, stamp.master.Location);
                    stamp.database.SetValue(Constants.StampData.LockPricing, stamp.master.LockPricing);
                    stamp.database.SetValue(Constants.StampData.LPMintValue, stamp.master.LPMintValue, true);
                    stamp.database.SetValue(Constants.StampData.LPUsedValue, stamp.master.LPUsedValue, true);
                    stamp.database.SetValue(Constants.StampData.MainVariety, stamp.master.MainVariety);
                    stamp.database.SetValue(Constants.StampData.MintValue, stamp.master.MintValue, true);
                    stamp.database.SetValue(Constants.StampData.MNHReducer, stamp.master.MNHReducer);
                    stamp.database.SetValue(Constants.StampData.NHPercent, stamp.master.NHPercent);
                    stamp.database.SetValue(Constants.StampData.NoNHV, stamp.master.NoNHV);
                    stamp.database.SetValue(Constants.StampData.NVFDC, stamp.master.NVFDC, true);
                    stamp.database.SetValue(Constants.StampData.NVGrades, stamp.master.NVGrades, true);
                    stamp.database.SetValue(Constants.StampData.NVPNBH1, stamp.master.NVPNB1, true);
                    stamp.database.SetValue(Constants.StampData.NVPNBH2, stamp.master.NVPNB2, true);
                    stamp.database.SetValue(Constants.StampData.NVPNBTot, stamp.master.NVPNBT, true);
                    stamp.database.SetValue(Constants.StampData.NVPNCH1, stamp.master.NVPNC1, true);
                    stamp.database.SetValue(Constants.StampData.NVPNCH2, stamp.master.NVPNC2, true);
                    stamp.database.SetValue(Constants.StampData.NVPNCH3, stamp.master.NVPNC3, true);
                    stamp.database.SetValue(Constants.StampData.NVPNCTot, stamp.master.NVPNCT, true);
                    stamp.database.SetValue(Constants.StampData.PBSize, stamp.master.PBSize);
                    stamp.database.SetValue(Constants.StampData.PBMintValue, stamp.master.PBMintValue, true);
                    stamp.database.SetValue(Constants.StampData.PBUsedValue, stamp.master.PBUsedValue, true);
                    stamp.database.SetValue(Constants.StampData.Perf, stamp.master.Perf);
                    stamp.database.SetValue(Constants.StampData.QCFDC, stamp.master.QCFDC);
                    stamp.database.SetValue(Constants.StampData.QCGrades, stamp.master.QCGrades);
                    stamp.database.SetValue(Constants.StampData.QCPNBH1, stamp.master.QCPNB1);
                    stamp.database.SetValue(Constants.StampData.QCPNBH2, stamp.master.QCPNB2);
                    stamp.database.SetValue(Constants.StampData.QCPNBTot, stamp.master.QCPNBT);
                    stamp.database.SetValue(Constants.StampData.QCPNCH1, stamp.master.QCPNC1);
                    stamp.database.SetValue(Constants.StampData.QCPNCH2, stamp.master.QCPNC2);
                    stamp.database.SetValue(Constants.StampData.QCPNCH3, stamp.master.QCPNC3);
                    stamp.database.SetValue(Constants.StampData.QCPNCTot, stamp.master.QCPNCT);
                    stamp.database.SetValue(Constants.StampData.QCPSL, stamp.master.QCPSL);
                    stamp.database.SetValue(Constants.StampData.QCPWL, stamp.master.QCPWL);
                    stamp.database.SetValue(Constants.StampData.QtyIssued, stamp.master.QtyIssued);
                    stamp.database.SetValue(Constants.StampData.RCFDC, stamp.master.RCFDC);
                    stamp.database.SetValue(Constants.StampData.RCGrades, stamp.master.RCGrades);
                    stamp.database.SetValue(Constants.StampData.RCPNB, stamp.master.RCPNB);
                    stamp.database.SetValue(Constants.StampData.RCPNC, stamp.master.RCPNC);
                    stamp.database.SetValue(Constants.StampData.RCPSL, stamp.master.RCPSL);
                    stamp.database.SetValue(Constants.StampData.RCPWL, stamp.master.RCPWL);
                    stamp.database.SetValue(Constants.StampData.SCGrades, stamp.master.SCGrades);
                    stamp.database.SetValue(Constants.StampData.Fenmenix, stamp.master.Fenmenix);
                    stamp.database.SetValue(Constants.StampData.FenmenixMixed, stamp.master.FenmenixMixed);
                    stamp.database.SetValue(Constants.StampData.User1Value, stamp.master.Extra1Value, true);
                    stamp.database.SetValue(Constants.StampData.User2Value, stamp.master.Extra2Value, true);
                    stamp.database.SetValue(Constants.StampData.User3Value, stamp.master.Extra3Value, true);
                    stamp.database.SetValue(Constants.StampData.User4Value, stamp.master.Extra4Value, true);
                    stamp.database.SetValue(Constants.StampData.ShS, stamp.master.SHSize);
                    stamp.database.SetValue(Constants.StampData.SHValue, stamp.master.SHValue, true);
                    stamp.master.UpdateTS = DateTime.Now;
                    stamp.database.SetValue(Constants.StampData.UpdateTS, stamp.master.UpdateTS);
                    stamp.database.SetValue(Constants.StampData.UsedValue, stamp.master.UsedValue, true);
                    stamp.database.SetValue(Constants.StampData.User1Cat, stamp.master.UserCat1);
                    stamp.database.SetValue(Constants.StampData.User2Cat, stamp.master.UserCat2);
                    stamp.database.SetValue(Constants.StampData.User3Cat, stamp.master.UserCat3);
                    stamp.database.SetValue(Constants.StampData.User4Cat, stamp.master.UserCat4);
                    stamp.database.SetValue(Constants.StampData.Width, stamp.master.Width);
                    stamp.database.SetValue(Constants.StampData.XRef, stamp.master.XRef);
                    stamp.database.SetValue(Constants.StampData.Year, stamp.master.Year);
                    stamp.database.SetValue(Constants.UDMasterAdd.Modified, stamp.master.Modified);
                    stamp.database.SetValue(Constants.UDMasterAdd.NPPFDC, stamp.master.NPPFDC, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.NPPGRD, stamp.master.NPPGRD, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.NPPPNB, stamp.master.NPPPNB, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.NPPPNC, stamp.master.NPPPNC, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.NSPFDC, stamp.master.NSPFDC, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.NSPGRD, stamp.master.NSPGRD, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.NSPPNB, stamp.master.NSPPNB, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.NSPPNC, stamp.master.NSPPNC, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.ANPFDC, stamp.master.ANPFDC, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.ANPGRD, stamp.master.ANPGRD, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.ANPPNB, stamp.master.ANPPNB, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.ANPPNC, stamp.master.ANPPNC, true);
                    stamp.database.SetValue(Constants.UDMasterAdd.PriceMod, stamp.master.PriceMod);

                    stamp.database.DAUpdate();
                }

                // Each child table below follows one pattern. For a new master row, every
                // in-memory record is inserted. For an existing row, a comparison with diffStamp
                // decides: only when it reports a difference are the stored rows for this number
                // and sequence deleted and the whole current list inserted again. Equal data
                // leaves the table untouched.
                stamp.FASetTable(DTACommands.UDCustom);

                // A new master row has no stored children to compare with, so every custom field
                // is written.
                if (isNew)
                    differences = true;

                else {
                    // By default the stored custom rows are left alone, unless CompareCustom
                    // reports a change.
                    differences = false;

                    if (!stamp.CompareCustom(ref diffStamp)) {
                        // KEY FIELDS CHANGE, DIFFERENCES = true, NEW, OLD VALUES ERASED
                        differences = true;
                        // DAFindKey positions on the first row with the (number, sequence) key.
                        // The loop deletes rows while both key columns still match, and stops at
                        // the first row that does not or when DANextKey finds no further row. It
                        // therefore relies on one key's rows sitting together in key order.
                        if (stamp.database.DAFindKey(parms)) {
                            nextMinkus = true;
                            while (nextMinkus) {
                                if (stamp.database.GetString(Constants.CustomData.MinkusNumber).Equals(MinkusString)) {
                                    if (stamp.database.GetInt(Constants.CustomData.SvcBrNumber).Equals(seqNum)) {
                                        // Delete, then advance; the next row is checked on the
                                        // following pass.
                                        stamp.database.DADelete();
                                        nextMinkus = stamp.database.DANextKey();
                                        continue; // from while (nextMinkus) LOOP
                                    } // if (stamp.database ...
                                } // if (stamp.database ...

                                // A row with another number or sequence ends the scan.
                                nextMinkus = false;
                            } // while (nextMinkus)
                        } // if (stamp.database.DAFindKey(parms))
                    } // if (!stamp.CompareCustom(ref diffStamp))
                } // else

                if (differences) {
                    // An empty customFields list inserts nothing, so a changed stamp whose custom
                    // fields were all removed ends with no custom rows.
                    for (i = 0; i < stamp.customFields.Count; i++) {
                        // Each record gets a fresh row; child rows are never updated in place.
                        stamp.database.DANewRecord();

                        UDCustom customData = stamp.customFields[i];
                        // Each row carries every value column, but only the one that matches the
                        // field's Type gets the real value; the rest get neutral values. For a
                        // uDate field, DateValue holds the date while BoolValue is false, CatValue
                        // empty, CurValue 0 and DblValue 0.0.
                        if (customData.Type == Constants.UserDataType.uBool)
                            stamp.database.AddValue(Constants.CustomAdd.BoolValue, customData.BoolValue);
                        else
                            stamp.database.AddValue(Constants.CustomAdd.BoolValue, false);

                        // Five string-like types share the CatValue column: category, image, text,
                        // upper and URL.
                        if ((customData.Type == Constants.UserDataType.uCat) || (customData.Type == Constants.UserDataType.uImage) ||
                            (customData.Type == Constants.UserDataType.uText) || (customData.Type == Constants.UserDataType.uUpper) ||
                            (customData.Type == Constants.UserDataType.uURL))
                            stamp.database.AddValue(Constants.CustomAdd.CatValue, customData.StringValue);
                        else
                            stamp.database.AddValue(Constants.CustomAdd.CatValue, string.Empty);

                        if (customData.Type == Constants.UserDataType.uCurrency)
                            stamp.database.AddValue(Constants.CustomAdd.CurValue, customData.CurValue, true);
                        else
                            stamp.database.AddValue(Constants.CustomAdd.CurValue, 0m, true);

                        if (customData.Type == Constants.UserDataType.uDate)
                            stamp.database.AddValue(Constants.CustomAdd.DateValue, customData.DateValue);
                        else
                            stamp.database.AddValue(Constants.CustomAdd.DateValue, Common.NoDate());

                        if (customData.Type == Constants.UserDataType.uDouble)
                            stamp.database.AddValue(Constants.CustomAdd.DblValue, customData.DblValue);
                        else
                            stamp.database.AddValue(Constants.CustomAdd.DblValue, 0.0);

                        // The type is stored as a byte so a reader can tell which value column is
                        // meaningful. IntValue is written for every type, whatever its Type.
                        stamp.database.AddValue(Constants.CustomAdd.DataType, (byte)customData.Type);
                        stamp.database.AddValue(Constants.CustomAdd.FieldName, customData.FieldName);
                        stamp.database.AddValue(Constants.CustomAdd.IntValue, customData.IntValue);
                        stamp.database.AddValue(Constants.CustomAdd.MinkusNumber, MinkusString);
                        // The sequence comes from seqNum, which is 1 for a newly numbered stamp.
                        stamp.database.AddValue(Constants.CustomAdd.SvcBrNumber, seqNum);
                        stamp.database.AddValue(Constants.CustomAdd.UpdateTS, DateTime.Now);
                        stamp.database.DAInsert(); // puts in insert state, posts, commits
                    }
                }

                // Grade rows follow the same compare, delete and reinsert pattern, keyed by number
                // and sequence.
                stamp.FASetTable(DTACommands.GradeData);
                if (isNew)
                    differences = true;

                else {
                    differences = false;
                    // CompareGrades against the loaded stored copy decides whether the grade rows
                    // are replaced.
                    if (!stamp.CompareGrades(ref diffStamp)) {
                        // KEY FIELDS CHANGE, DIFFERENCES = true, NEW, OLD VALUES ERASED
                        differences = true;
                        if (stamp.database.DAFindKey(parms)) {
                            nextMinkus = true;
                            while (nextMinkus) {
                                if (stamp.database.GetString(Constants.GradeDataAdd.Minkus).Equals(MinkusString))
                                    if (stamp.database.GetInt(Constants.GradeDataAdd.SvcBrNumber).Equals(seqNum)) {
                                        stamp.database.DADelete();
                                        nextMinkus = stamp.database.DANextKey();
                                        continue; // from while (nextMinkus) loop
                                    }
                                nextMinkus = false;
                            } // while (nextMinkus)
                        } // if (stamp.database.DAFindKey(parms))
                    } // if (!stamp.CompareGrades(ref diffStamp))
                } // else

                if (differences) {
                    // After a change, an empty grades list leaves the stamp with no grade rows.
                    for (i = 0; i < stamp.grades.Count; i++) {
                        stamp.database.DANewRecord();

                        GradeData gradeData = stamp.grades[i];
                        // The number and sequence written on each grade row come from this
                        // method's keys, not from the grade record, so every row lands under the
                        // stamp being saved.
                        stamp.database.AddValue(Constants.GradeDataAdd.GradeName, gradeData.InternalName);
                        stamp.database.AddValue(Constants.GradeDataAdd.MarketValue, gradeData.MarketValue, true);
                        stamp.database.AddValue(Constants.GradeDataAdd.Minkus, MinkusString);
                        stamp.database.AddValue(Constants.GradeDataAdd.NetValue, gradeData.NetValue, true);
                        stamp.database.AddValue(Constants.GradeDataAdd.PurchaseDate, gradeData.PurchaseDate);
                        stamp.database.AddValue(Constants.GradeDataAdd.PurchasePrice, gradeData.PurchasePrice, true);
                        stamp.database.AddValue(Constants.GradeDataAdd.Quantity, gradeData.Quantity);
                        stamp.database.AddValue(Constants.GradeDataAdd.SellDate, gradeData.SellDate);
                        stamp.database.AddValue(Constants.GradeDataAdd.SellPrice, gradeData.SellPrice, true);
                        stamp.database.AddValue(Constants.GradeDataAdd.SvcBrNumber, seqNum);
                        stamp.database.AddValue(Constants.GradeDataAdd.StampQty, gradeData.StampQty);
                        stamp.database.AddValue(Constants.GradeDataAdd.StampsPerGrade, gradeData.StampsPerGrade);
                        stamp.database.AddValue(Constants.GradeDataAdd.UpdateTS, DateTime.Now);
                        stamp.database.AddValue(Constants.GradeDataAdd.UserValue, gradeData.UserValue, true);
                        stamp.database.AddValue(Constants.GradeDataAdd.Comments, gradeData.Comments);
                        stamp.database.AddValue(Constants.GradeDataAdd.Location, gradeData.Location);
                        stamp.database.DAInsert();
                    } // for
                } // if

                // First-day-cover rows use the same pattern, with CompareFDC deciding for an
                // existing master row.
                stamp.FASetTable(DTACommands.FDC);
                if (isNew)
                    differences = true;

                else {
                    differences = false;

                    // When CompareFDC reports a change, the stored cover rows for this key are
                    // deleted before all current covers are inserted.
                    if (!stamp.CompareFDC(ref diffStamp)) {
                        // KEY FIELDS CHANGE, DIFFERENCES = true, NEW, OLD VALUES ERASED
                        differences = true;
                        if (stamp.database.DAFindKey(parms)) {
                            nextMinkus = true;
                            while (nextMinkus) {
                                if (stamp.database.GetString(Constants.FDCData.MinkusNumber).Equals(MinkusString))
                                    if (stamp.database.GetInt(Constants.FDCData.SvcBrNumber).Equals(seqNum)) {
                                        stamp.database.DADelete();
                                        nextMinkus = stamp.database.DANextKey();
                                        continue; // from while (nextMinkus) loop
                                    }
                                nextMinkus = false;
                            } // while (nextMinkus)
                        } // if (stamp.database.DAFindKey(parms))
                    } // if (!stamp.CompareFDC(ref diffStamp))
                } // else

                if (differences) {
                    // Each cover record becomes one new row under the current number and sequence.
                    for (i = 0; i < stamp.firstDayCovers.Count; i++) {
                        stamp.database.DANewRecord();

                        FirstDayCover fdcData = stamp.firstDayCovers[i];
                        stamp.database.AddValue(Constants.FDCDataAdd.Comments, fdcData.Comments);
                        stamp.database.AddValue(Constants.FDCDataAdd.DayIssued, fdcData.DayIssued);
                        stamp.database.AddValue(Constants.FDCDataAdd.Description, fdcData.Description);
                        stamp.database.AddValue(Constants.FDCDataAdd.FDCMaker, fdcData.FDCMaker);
                        stamp.database.AddValue(Constants.FDCDataAdd.FDCNumber, fdcData.FDCNumber);
                        stamp.database.AddValue(Constants.FDCDataAdd.FDCValue, fdcData.FDCValue, true);
                        stamp.database.AddValue(Constants.FDCDataAdd.Minkus, MinkusString);
                        stamp.database.AddValue(Constants.FDCDataAdd.PurchaseDate, fdcData.PurchaseDate);
                        stamp.database.AddValue(Constants.FDCDataAdd.PurchasePrice, fdcData.PurchasePrice, true);
                        stamp.database.AddValue(Constants.FDCDataAdd.Quantity, fdcData.Quantity);
                        stamp.database.AddValue(Constants.FDCDataAdd.SellDate, fdcData.SellDate);
                        stamp.database.AddValue(Constants.FDCDataAdd.SellPrice, fdcData.SellPrice, true);
                        stamp.database.AddValue(Constants.FDCDataAdd.SvcBrNumber, seqNum);
                        stamp.database.AddValue(Constants.FDCDataAdd.UpdateTS, System.DateTime.Now);
                        stamp.database.AddValue(Constants.FDCDataAdd.FDCNet, fdcData.FDCNet, true);
                        stamp.database.AddValue(Constants.FDCDataAdd.Image, fdcData.Image);
                        stamp.database.AddValue(Constants.FDCDataAdd.Location, fdcData.Location);
                        stamp.database.DAInsert();
                    } // for
                } // if

                // Plate-number-coil rows use the same pattern, with ComparePNC deciding.
                stamp.FASetTable(DTACommands.UDPNC);
                if (isNew)
                    differences = true;

                else {
                    differences = false;

                    if (!stamp.ComparePNC(ref diffStamp)) {
                        // KEY FIELDS CHANGE, DIFFERENCES = true, NEW, OLD VALUES ERASED
                        differences = true;

                        // The same contiguous-key delete scan as for the other child tables.
                        if (stamp.database.DAFindKey(parms)) {
                            nextMinkus = true;
                            while (nextMinkus) {
                                if (stamp.database.GetString(Constants.PNCData.MinkusNumber).Equals(MinkusString))
                                    if (stamp.database.GetInt(Constants.PNCData.SvcBrNumber).Equals(seqNum)) {
                                        stamp.database.DADelete();
                                        nextMinkus = stamp.database.DANextKey();
                                        continue; // from while (nextMinkus) loop
                                    }
                                nextMinkus = false;
                            } // while (nextMinkus)
                        } // if (stamp.database.DAFindKey(parms))
                    } // if (!stamp.ComparePNC(ref diffStamp))
                } // else

                if (differences) {
                    // Each coil record becomes one new row. The strip counts and prices are stored
                    // separately for strips of 1, 3 and 5.
                    for (i = 0; i < stamp.plateNumberCoils.Count; i++) {
                        stamp.database.DANewRecord();

                        PlateNumberCoil pncData = stamp.plateNumberCoils[i];
                        stamp.database.AddValue(Constants.PNCDataAdd.Minkus, MinkusString);
                        stamp.database.AddValue(Constants.PNCDataAdd.Notes, pncData.Notes);
                        stamp.database.AddValue(Constants.PNCDataAdd.PlateNumber, pncData.PlateNumber);
                        stamp.database.AddValue(Constants.PNCDataAdd.PurchaseDate1, pncData.PurchaseDate1);
                        stamp.database.AddValue(Constants.PNCDataAdd.PurchaseDate3, pncData.PurchaseDate3);
                        stamp.database.AddValue(Constants.PNCDataAdd.PurchaseDate5, pncData.PurchaseDate5);
                        stamp.database.AddValue(Constants.PNCDataAdd.PurchasePrice1, pncData.PurchasePrice1, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.PurchasePrice3, pncData.PurchasePrice3, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.PurchasePrice5, pncData.PurchasePrice5, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.QStripOf1, pncData.QStripOf1);
                        stamp.database.AddValue(Constants.PNCDataAdd.QStripOf3, pncData.QStripOf3);
                        stamp.database.AddValue(Constants.PNCDataAdd.QStripOf5, pncData.QStripOf5);
                        stamp.database.AddValue(Constants.PNCDataAdd.SellDate1, pncData.SellDate1);
                        stamp.database.AddValue(Constants.PNCDataAdd.SellDate3, pncData.SellDate3);
                        stamp.database.AddValue(Constants.PNCDataAdd.SellDate5, pncData.SellDate5);
                        stamp.database.AddValue(Constants.PNCDataAdd.SellPrice1, pncData.SellPrice1, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.SellPrice3, pncData.SellPrice3, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.SellPrice5, pncData.SellPrice5, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.SvcBrNumber, seqNum);
                        stamp.database.AddValue(Constants.PNCDataAdd.SID, pncData.SID);
                        stamp.database.AddValue(Constants.PNCDataAdd.StripOf1, pncData.StripOf1, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.StripOf3, pncData.StripOf3, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.StripOf5, pncData.StripOf5, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.UpdateTS, DateTime.Now);
                        stamp.database.AddValue(Constants.PNCDataAdd.UserNotes, pncData.UserNotes);
                        stamp.database.AddValue(Constants.PNCDataAdd.PNCNet, pncData.PNCNet, true);
                        stamp.database.AddValue(Constants.PNCDataAdd.Image, pncData.Image);
                        stamp.database.AddValue(Constants.PNCDataAdd.Location, pncData.Location);
                        stamp.database.DAInsert();
                    } // for
                } // if

                // Plate-number-block rows use the same pattern, with ComparePNB deciding.
                stamp.FASetTable(DTACommands.UDPNB);
                if (isNew)
                    differences = true;

                else {
                    differences = false;
                    if (!stamp.ComparePNB(ref diffStamp)) {
                        // KEY FIELDS CHANGE, DIFFERENCES = true, NEW, OLD VALUES ERASED
                        differences = true;
                        if (stamp.database.DAFindKey(parms)) {
                            nextMinkus = true;
                            while (nextMinkus) {
                                if (stamp.database.GetString(Constants.PNBData.MinkusNumber).Equals(MinkusString))
                                    if (stamp.database.GetInt(Constants.PNBData.SvcBrNumber).Equals(seqNum)) {
                                        stamp.database.DADelete();
                                        nextMinkus = stamp.database.DANextKey();
                                        continue; // from while (nextMinkus) loop
                                    }
                                nextMinkus = false;
                            } // while (nextMinkus)
                        } // if (stamp.database.DAFindKey(parms))
                    } // if (!stamp.ComparePNB(ref diffStamp))
                } // else

                if (differences) {
                    // Each block record becomes one new row under the current number and sequence.
                    for (i = 0; i < stamp.plateNumberBlocks.Count; i++) {
                        stamp.database.DANewRecord();

                        PlateNumberBlock pnbData = stamp.plateNumberBlocks[i];
                        stamp.database.AddValue(Constants.PNBDataAdd.Minkus, MinkusString);
                        stamp.database.AddValue(Constants.PNBDataAdd.Notes, pnbData.Notes);
                        stamp.database.AddValue(Constants.PNBDataAdd.PlateNumber, pnbData.PlateNumber);
                        stamp.database.AddValue(Constants.PNBDataAdd.PurchaseDateNH, pnbData.PurchaseDateNH);
                        stamp.database.AddValue(Constants.PNBDataAdd.PurchasePriceNH, pnbData.PurchasePriceNH, true);
                        stamp.database.AddValue(Constants.PNBDataAdd.SellDateNH, pnbData.SellDateNH);
                        stamp.database.AddValue(Constants.PNBDataAdd.SellPriceNH, pnbData.SellPriceNH, true);
                        stamp.database.AddValue(Constants.PNBDataAdd.PurchaseDateH, pnbData.PurchaseDateH);
                        stamp.database.AddValue(Constants.PNBDataAdd.PurchasePriceH, pnbData.PurchasePriceH, true);
                        stamp.database.AddValue(Constants.PNBDataAdd.SellDateH, pnbData.SellDateH);
                        stamp.database.AddValue(Constants.PNBDataAdd.SellPriceH, pnbData.SellPriceH, true);
                        stamp.database.AddValue(Constants.PNBDataAdd.SvcBrNumber, seqNum);
                        stamp.database.AddValue(Constants.PNBDataAdd.SID, pnbData.SID);
                        stamp.database.AddValue(Constants.PNBDataAdd.UpdateTS, DateTime.Now);
                        stamp.database.AddValue(Constants.PNBDataAdd.UserNotes, pnbData.UserNotes);
                        stamp.database.AddValue(Constants.PNBDataAdd.VFHQty, pnbData.VFHQty);
                        stamp.database.AddValue(Constants.PNBDataAdd.VFHVal, pnbData.VFHVal, true);
                        stamp.database.AddValue(Constants.PNBDataAdd.VFNHQty, pnbData.VFNHQty);
                        stamp.database.AddValue(Constants.PNBDataAdd.VFNHVal, pnbData.VFNHVal, true);
                        // PNBNet is recomputed here instead of being taken from the record: VFHQty
                        // × VFHVal plus VFNHQty × VFNHVal. With VFHQty 2 at 1.50 and VFNHQty 3 at
                        // 2.00 that is 3.00 + 6.00 = 9.00, the value written to the PNBNet column.
                        decimal myNHFace = pnbData.VFHQty * pnbData.VFHVal;
                        decimal myH20 = pnbData.VFNHQty;
                        decimal myH20Face = myH20 * pnbData.VFNHVal;
                        decimal myCost = myNHFace + myH20Face;
                        pnbData.PNBNet = myCost;
                        stamp.database.AddValue(Constants.PNBDataAdd.PNBNet, pnbData.PNBNet, true);
                        stamp.database.AddValue(Constants.PNBDataAdd.Image, pnbData.Image);
                        stamp.database.AddValue(Constants.PNBDataAdd.Location, pnbData.Location);
                        stamp.database.DAInsert();
                    } // for
                } // if

                // The comment is stored as at most one row per number and sequence.
                stamp.FASetTable(DTACommands.Comments);
                if (isNew)
                    differences = true;

                else {
                    differences = false;
                    // The stored comment text loaded into diffStamp is compared with the current
                    // text; only a difference clears and rewrites the row.
                    if (diffStamp.comments != stamp.comments) {
                        // KEY FIELDS CHANGE, DIFFERENCES = true, NEW, OLD VALUES ERASED
                        differences = true;
                        if (stamp.database.DAFindKey(parms)) {
                            nextMinkus = true;
                            while (nextMinkus) {
                                if (stamp.database.GetString(Constants.CommentsData.Minkus).Equals(MinkusString))
                                    if (stamp.database.GetInt(Constants.CommentsData.SvcBrNumber).Equals(seqNum)) {
                                        stamp.database.DADelete();
                                        nextMinkus = stamp.database.DANextKey();
                                        continue; // from while (nextMinkus) loop
                                    }
                                nextMinkus = false;
                            } // while (nextMinkus) {
                        } // if (stamp.database.DAFindKey(parms))
                    } // if (diffStamp.comments != stamp.comments)
                } // else

                if (differences) {
                    // Only non-empty text gets a row, so clearing the comment of an existing stamp
                    // deletes the old row and writes none.
                    if (stamp.comments.Length > 0) {
                        stamp.database.DANewRecord();
                        stamp.database.AddValue(Constants.CommentsAdd.Comments, stamp.comments);
                        stamp.database.AddValue(Constants.CommentsAdd.Minkus, MinkusString);
                        stamp.database.AddValue(Constants.CommentsAdd.SvcBrNumber, seqNum);
                        stamp.database.AddValue(Constants.CommentsAdd.UpdateTS, DateTime.Now);
                        stamp.database.DAInsert();
                    }
                } // if

                // The list tables hold one row per number, so only sequence 1 maintains them, and
                // never in import mode.
                if ((seqNum == 1) && !importMode) {
                    stamp.FASetTable(DTACommands.Inventoried);

                    // An inventoried stamp gets an inventoried-list row if it has none; otherwise
                    // any row it has there is removed.
                    if (stamp.Inventoried) {
                        // parm2 holds only the number, so this lookup checks whether the number is
                        // already listed.
                        if (!stamp.database.DAFindKey(parm2)) {
                            stamp.database.DANewRecord();
                            stamp.database.AddValue(Constants.InventoryList.Minkus, MinkusString);
                            stamp.database.AddValue(Constants.InventoryList.Fenmenix, stamp.Fenmenix);
                            stamp.database.DAInsert();
                        }
                    } // if
                    else if (stamp.database.DAFindKey(parm2)) {
                        stamp.database.DADelete();
                    }
                }

                // Mirrors the block above: the supplied list holds the numbers that are not
                // inventoried. After both blocks, the number appears in exactly one of the two
                // lists.
                if ((seqNum == 1) && !importMode) {
                    // SYNCHRONIZE SUPPLIED LIST WITH STAMP.INVENTORIED
                    stamp.FASetTable(DTACommands.Supplied);

                    if (!stamp.Inventoried) {
                        if (!stamp.database.DAFindKey(parm2)) {
                            stamp.database.DANewRecord();
                            stamp.database.AddValue(Constants.SuppliedList.Minkus, MinkusString);
                            stamp.database.AddValue(Constants.SuppliedList.Fenmenix, stamp.Fenmenix);
                            stamp.database.DAInsert();
                        }
                    } // if (!stamp.Inventoried)
                    else {
                        if (stamp.database.DAFindKey(parm2))
                            stamp.database.DADelete();
                    } // else
                } // if (seqNum...

                // primary cat lists
                if ((seqNum == 1) && !importMode) {
                    // Each of the four user category lists keeps one row per number. A non-empty
                    // category inserts a row, or updates CatValue on the existing one; an empty
                    // category removes any row.
                    stamp.FASetTable(DTACommands.UserCat1);

                    if (stamp.master.UserCat1.Length > 0) {
                        if (!stamp.database.DAFindKey(parm2)) {
                            stamp.database.DANewRecord();
                            stamp.database.AddValue(Constants.CatDataAdd.Minkus, MinkusString);
                            stamp.database.AddValue(Constants.CatDataAdd.CatValue, stamp.UserCat1);
                            stamp.database.DAInsert();
                        } // if
                        else {
                            // The lookup has just positioned on the existing row, so SetValue and
                            // DAUpdate act on it.
                            stamp.database.SetValue(Constants.CatDataAdd.CatValue, stamp.master.UserCat1);
                            stamp.database.DAUpdate();
                        } // else
                    } // if (stamp.master.UserCat1.Length > 0)
                    else {
                        // A category that was cleared drops the number from this list.
                        if (stamp.database.DAFindKey(parm2))
                            stamp.database.DADelete();
                    } // else

                    // The second list is handled the same way, and so are the third and fourth
                    // below.
                    stamp.FASetTable(DTACommands.UserCat2);

                    if (stamp.master.UserCat2.Length > 0) {
                        if (!stamp.database.DAFindKey(parm2)) {
                            stamp.database.DANewRecord();
                            stamp.database.AddValue(Constants.CatDataAdd.Minkus, MinkusString);
                            stamp.database.AddValue(Constants.CatDataAdd.CatValue, stamp.UserCat2);
                            stamp.database.DAInsert();
                        } // if
                        else {
                            stamp.database.SetValue(Constants.CatDataAdd.CatValue, stamp.master.UserCat2);
                            stamp.database.DAUpdate();
                        } //else
                    } // if (stamp.master.UserCat2.Length > 0)
                    else if (stamp.database.DAFindKey(parm2))
                        stamp.database.DADelete();

                    stamp.FASetTable(DTACommands.UserCat3);

                    if (stamp.master.UserCat3.Length > 0) {
                        if (!stamp.database.DAFindKey(parm2)) {
                            stamp.database.DANewRecord();
                            stamp.database.AddValue(Constants.CatDataAdd.Minkus, MinkusString);
                            stamp.database.AddValue(Constants.CatDataAdd.CatValue, stamp.UserCat3);
                            stamp.database.DAInsert();
                        } // if
                        else {
                            stamp.database.SetValue(Constants.CatDataAdd.CatValue, stamp.master.UserCat3);
                            stamp.database.DAUpdate();
                        } // else
                    } // if (stamp.master.UserCat3.Length > 0)
                    else if (stamp.database.DAFindKey(parm2))
                        stamp.database.DADelete();

                    stamp.FASetTable(DTACommands.UserCat4);

                    if (stamp.master.UserCat4.Length > 0) {
                        if (!stamp.database.DAFindKey(parm2)) {
                            stamp.database.DANewRecord();
                            stamp.database.AddValue(Constants.CatDataAdd.Minkus, MinkusString);
                            stamp.database.AddValue(Constants.CatDataAdd.CatValue, stamp.UserCat4);
                            stamp.database.DAInsert();
                        } // if
                        else {
                            stamp.database.SetValue(Constants.CatDataAdd.CatValue, stamp.master.UserCat4);
                            stamp.database.DAUpdate();
                        } // else
                    } // if (stamp.master.UserCat4.Length > 0)
                    else if (stamp.database.DAFindKey(parm2))
                        stamp.database.DADelete();
                } // if


                // Totals are adjusted by difference. For each total row, the stored version's
                // share is taken off and the current stamp's share is added, so the running
                // figures move by the net change without a full recount.
                if (!importMode) {
                    for (i = 0; i < totals.Count; i++) {
                        Structures.GradeTotal totalData = totals[i];
                        // The Total, Total2 and Total3 rows collect plate number coils, plate
                        // number blocks and first day covers respectively.
                        if (totalData.GradeName.Equals(Constants.FenmenixGrades.Total)) {
                            // The stored version's share is subtracted only if that stored version
                            // was inventoried.
                            if (diffStamp.Inventoried) {
                                totalData.ItemQty -= diffStamp.GetPNCQty();
                                totalData.NetValue -= diffStamp.GetPNCNet();
                                totalData.Records -= diffStamp.plateNumberCoils.Count;
                                totalData.TotalBuy -= diffStamp.GetPNCBuy();
                                totalData.TotalSell -= diffStamp.GetPNCSell();
                                totalData.ANP -= diffStamp.GetNetProfit(RecordType.PNC, true);
                            } // if

                            // The current stamp's share is added whether or not the stamp is
                            // inventoried.
                            totalData.ItemQty += stamp.GetPNCQty();
                            totalData.NetValue += stamp.GetPNCNet();
                            totalData.Records += stamp.plateNumberCoils.Count;
                            totalData.TotalBuy += stamp.GetPNCBuy();
                            totalData.TotalSell += stamp.GetPNCSell();
                            totalData.ANP += stamp.GetNetProfit(RecordType.PNC, true);
                        } // if
                        else if (totalData.GradeName.Equals(Constants.FenmenixGrades.Total2)) {
                            if (diffStamp.Inventoried) {
                                totalData.ItemQty -= diffStamp.GetValueQty();
                                totalData.NetValue -= diffStamp.GetPNBNet();
                                totalData.Records -= diffStamp.plateNumberBlocks.Count;
                                totalData.TotalBuy -= diffStamp.GetPNBBuy();
                                totalData.TotalSell -= diffStamp.GetPNBSell();
                                totalData.ANP -= diffStamp.GetNetProfit(RecordType.PNB, true);
                            } // if

                            // For the block total, the item count comes from GetValueQty, on both
                            // the old and the new side.
                            totalData.ItemQty += stamp.GetValueQty();
                            totalData.NetValue += stamp.GetPNBNet();
                            totalData.Records += stamp.plateNumberBlocks.Count;
                            totalData.TotalBuy += stamp.GetPNBBuy();
                            totalData.TotalSell += stamp.GetPNBSell();
                            totalData.ANP += stamp.GetNetProfit(RecordType.PNB, true);
                        } // if
                        else if (totalData.GradeName.Equals(Constants.FenmenixGrades.Total3)) {
                            if (diffStamp.Inventoried) {
                                // For the cover total, the item count and buy total come from
                                // GetDenominationQty and GetDenominationBuyTotal, while net and
                                // sell come from the FDC methods.
                                totalData.ItemQty -= diffStamp.GetDenominationQty();
                                totalData.NetValue -= diffStamp.GetFDCNet();
                                totalData.Records -= diffStamp.firstDayCovers.Count;
                                totalData.TotalBuy -= diffStamp.GetDenominationBuyTotal();
                                totalData.TotalSell -= diffStamp.GetFDCSell();
                                totalData.ANP -= diffStamp.GetNetProfit(RecordType.FDC, true);
                            } // if

                            totalData.ItemQty += stamp.GetDenominationQty();
                            totalData.NetValue += stamp.GetFDCNet();
                            totalData.Records += stamp.firstDayCovers.Count;
                            totalData.TotalBuy += stamp.GetDenominationBuyTotal();
                            totalData.TotalSell += stamp.GetFDCSell();
                            totalData.ANP += stamp.GetNetProfit(RecordType.FDC, true);
                        } // if
                        else if (totalData.GradeName.Equals(Constants.FenmenixGrades.Total5)) {
                            // Total5 and Total6 adjust only the item count and record count, and
                            // subtract the old share without checking diffStamp.Inventoried.
                            totalData.ItemQty -= diffStamp.GetPWLQty();
                            totalData.ItemQty += stamp.GetPWLQty();
                            totalData.Records -= diffStamp.pwlRecords.Count;
                            totalData.Records += stamp.pwlRecords.Count;
                        } // if
                        else if (totalData.GradeName.Equals(Constants.FenmenixGrades.Total6)) {
                            totalData.ItemQty -= diffStamp.GetPSLQty();
                            totalData.ItemQty += stamp.GetPSLQty();
                            totalData.Records -= diffStamp.pslRecords.Count;
                            totalData.Records += stamp.pslRecords.Count;
                        } // if
                        else {
                            // Any other total names a grade, and each side's record of that grade
                            // counts as one record. Example: an old record of quantity 2, bought
                            // at 10 and unsold, replaced by quantity 3 bought at 10 and sold at
                            // 15, gives ItemQty +1, Records unchanged, TotalBuy unchanged,
                            // TotalSell +15 and ANP +5.
                            if (diffStamp.Inventoried) {
                                // FindGrade gives a negative index when the stored version has no
                                // record of that grade; nothing is subtracted then.
                                int myIndex = diffStamp.FindGrade(totalData.GradeName);
                                if (myIndex >= 0) {
                                    GradeData gradeData = diffStamp.grades[myIndex];
                                    totalData.ItemQty -= gradeData.Quantity;
                                    totalData.Records--;
                                    // Net value and stamp quantity are worked out against the
                                    // master grade list passed in.
                                    totalData.NetValue -= diffStamp.GetGradeNet(ref gradeData, ref grades);
                                    totalData.StampQty -= diffStamp.GetStampQty(ref gradeData, ref grades);
                                    totalData.TotalBuy -= gradeData.PurchasePrice;
                                    totalData.TotalSell -= gradeData.SellPrice;
                                    // Profit counts only once a sale price is set, so an unsold
                                    // grade changes TotalBuy but not ANP.
                                    if (gradeData.SellPrice > 0)
                                        totalData.ANP -= (gradeData.SellPrice - gradeData.PurchasePrice);
                                } // if
                            } // if

                            // A grade missing from the current stamp adds nothing, so its earlier
                            // share simply drops out of the total.
                            int index = stamp.FindGrade(totalData.GradeName);
                            if (index >= 0) {
                                GradeData gradeData = stamp.grades[index];
                                totalData.ItemQty += gradeData.Quantity;
                                totalData.Records++;
                                totalData.NetValue += stamp.GetGradeNet(ref gradeData, ref grades);
                                totalData.StampQty += stamp.GetStampQty(ref gradeData, ref grades);
                                totalData.TotalBuy += gradeData.PurchasePrice;
                                totalData.TotalSell += gradeData.SellPrice;
                                if (gradeData.SellPrice > 0)
                                    totalData.ANP += (gradeData.SellPrice - gradeData.PurchasePrice);
                            } // if
                        } // else
                        // The adjusted entry is stored back into the list; for a value type, this
                        // store is what keeps the changes.
                        totals[i] = totalData;
                    } // for

                    // Query mode is used for the SQL updates, and the column names of the totals
                    // table are read once for all rows.
                    stamp.database.Mode = DatabaseManager.DataAccess.Query;
                    stamp.database.DBGetFieldNames(Constants.UtilityDBA.Totals, fields);

                    // Every total row is written back with its own UPDATE, including rows that
                    // this stamp did not change.
                    for (k = 0; k < totals.Count; k++) {
                        Structures.GradeTotal totalData = totals[k];

                        // Parameters from the previous row are cleared before this row's values
                        // are added.
                        stamp.database.ClearParameters(Constants.UtilityDBA.Totals);

                        // Setting Length to 0 empties the builder, so one row's statement does not
                        // carry into the next.
                        sqlDelete.Length = 0;

                        // UpdateTotals supplies the start of the statement, and a space separates
                        // it from the SET pairs.
                        sqlDelete.Append(sqlData.GetSQL(Constants.SQLStamps.UpdateTotals));
                        sqlDelete.Append(' ');

                        j = 0;
                        // Only columns listed in SqlGtNames go into the SET list, as
                        // comma-separated col=? pairs. If the fields are GradeName, Records and
                        // ItemQty and only the last two are listed, the text becomes the
                        // UpdateTotals SQL, then Records=?,ItemQty=? WHERE, then the grade-name
                        // column and =?.
                        for (i = 0; i < fields.Count; i++) {
                            if (Constants.SqlGtNames.ContainsKey(fields[i])) {
                                if (j > 0)
                                    sqlDelete.Append(',');

                                sqlDelete.Append(fields[i]);
                                sqlDelete.Append("=?");
                                j++;
                            } // if
                        } // for

                        sqlDelete.Append(" WHERE ");
                        sqlDelete.Append(Constants.GradeTotal.GradeName);
                        sqlDelete.Append("=?");

                        // Parameters are added in the same field order as the SET list, and the
                        // grade name last to match the WHERE placeholder. Each ? lines up with its
                        // value as long as SqlGtNames and this switch cover the same columns.
                        for (i = 0; i < fields.Count; i++) {
                            switch (fields[i]) {
                                case Constants.GradeTotal.Records:
                                    stamp.database.AddParameter(fields[i], totalData.Records);
                                    break;
                                case Constants.GradeTotal.ItemQty:
                                    stamp.database.AddParameter(fields[i], totalData.ItemQty);
                                    break;
                                case Constants.GradeTotal.StampQty:
                                    stamp.database.AddParameter(fields[i], totalData.StampQty);
                                    break;
                                case Constants.GradeTotal.NetValue:
                                    stamp.database.AddParameter(fields[i], totalData.NetValue);
                                    break;
                                case Constants.GradeTotal.TotalBuy:
                                    stamp.database.AddParameter(fields[i], totalData.TotalBuy);
                                    break;
                                case Constants.GradeTotal.TotalSell:
                                    stamp.database.AddParameter(fields[i], totalData.TotalSell);
                                    break;
                                case Constants.GradeTotal.ANP:
                                    stamp.database.AddParameter(fields[i], totalData.ANP);
                                    break;
                            } // switch
                        } // for

                        // The grade name selects which total row this statement updates.
                        stamp.database.AddParameter(Constants.GradeTotal.GradeName, totalData.GradeName);

                        // A total row is expected to exist already; this statement only updates it
                        // and never inserts one.
                        result = stamp.database.ExecCommand(sqlDelete.ToString());

                        // CommandError is the failure value from ExecCommand, and the database message
                        // is kept. Any other count except 1 means the total row was missing or not
                        // unique, and the whole save is rolled back.
                        if (result == DatabaseManager.CommandError) {
                            string myErrorMessage = stamp.database.ErrorMessage;
                            throw new Exception(myErrorMessage);
                        }

                        if (result != 1)
                            throw new Exception(Constants.ErrorMessages.TotalsUpdate);
                    } // for
                } // if

                // After the totals, the master table is read in key order from this number's first
                // row, and the sequence numbers of its rows are collected into stamp.sequences,
                // which is emptied first and sorted at the end.
                if (!importMode) {
                    FASetTable(DTACommands.UDMaster);
                    // point to master key index
                    stamp.database.Mode = DatabaseManager.DataAccess.Direct;
                    // Direct mode is needed again for the keyed scan, because the totals step
                    // switched to Query.
                    stamp.FASetTable(DTACommands.UDMaster);
                    // stamp.master.Minkus holds the database-form number on both paths, because it
                    // was set from MinkusString for a new row.
                    parms[0] = stamp.master.Minkus;
                    parms[1] = 0; // parms[1] value irrelevant but needed
                    stamp.sequences.Clear();
                    // DANextAvailKey starts the scan at this number. The loop stops at the first
                    // row of another number, or when DANextKey reports no further row.
                    if (stamp.database.DANextAvailKey(parms)) {
                        // collect sequence numbers for the current Minkus number only
                        while (stamp.database.GetString(Constants.StampData.MinkusNumber) == stamp.master.Minkus) {
                            stamp.sequences.Add(stamp.database.GetInt(Constants.StampData.SeqNumber));
                            if (!stamp.database.DANextKey())
                                break;
                        }
                    } // if
                    // Sorted so the list is in ascending sequence order, whatever order the keys
                    // came back in.
                    stamp.sequences.Sort();
                }

                // Query mode is set before the handles are released; the caller's own mode is
                // restored only at the very end.
                stamp.database.Mode = DatabaseManager.DataAccess.Query;

                if (!importMode) {
                    // The command is deleted through its own handle after any open query is
                    // closed; the catch runs the same sequence.
                    if (commandHandle >= 0) {
                        stamp.database.CloseQuery();
                        stamp.database.DeleteCommand(commandHandle);
                    }

                    // File access opened at the start is closed before the commit.
                    stamp.FAClose();

                    // Commit comes last, so a failure in any earlier step still reaches the
                    // rollback in the catch.
                    stamp.database.Commit(true);
                }

                // Success is reported, and the stamp is marked Loaded, only after the full
                // sequence has run.
                writeStamp = true;
                stamp.Loaded = true;
            }
            catch (Exception e) {
                // Cleanup mirrors the success path but ends in Rollback, and only when this call
                // opened the transaction. In import mode nothing here is touched, and the writes
                // already made stay as they are.
                if (!importMode) {
                    // NEED COMMANDHANDLE FOR DELETECOMMAND,
                    // USING DELETECOMMAND WITHOUT USING COMMANDHANDLE LEFT UPDATE IN PROGRESS
                    if (commandHandle >= 0) {
                        stamp.database.CloseQuery();
                        stamp.database.DeleteCommand(commandHandle);
                    }

                    stamp.FAClose();

                    if (transBypass) {
                        // Undoes the master, child, list and totals writes made since
                        // StartTransaction.
                        stamp.database.Rollback();
                    } // if
                }

                // The exception message is kept after the two fixed prefixes, and the exception
                // itself is not rethrown.
                this.lastError = Constants.ErrorMessages.UnknownErrorInWritePN +
                    Constants.ErrorMessages.ExceptionError + e.Message;
                writeStamp = false;
            }

            // Both exits from the try reach this line, so the caller gets its own access mode back
            // whatever happened inside.
            stamp.database.Mode = mode;
            return writeStamp;
        } // WriteStamp, public bool
    }
}
