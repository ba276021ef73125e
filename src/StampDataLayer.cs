/*
 * Loads one stamp record and its supporting data from the database into this Stamp's fields.
 * LoadStamp resets the per-stamp collections and flags, then runs a main query chosen either by a
 * lookup type or by a sequence number, and copies the first returned row into master. For a
 * non-custom record it also reads a matching standard row into standardMaster. If the main query
 * returned at least one row, a chain of follow-up queries keyed by master.Minkus (most also by
 * master.SeqNum) fills picture data, keywords, grades, first day covers, plate number coils and
 * blocks, custom fields, comments, buy and sell lists and sequence numbers. Every query shares one
 * database object and one command, so each clears its parameters, adds its own and runs before the
 * next result is read.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Returns true only when no exception occurs and the main query yields at least one row.
        /// sMinkus is the lookup value, lk picks the lookup column when nSeqNum is zero or
        /// negative, and sql maps string-table keys to query text. A false result with an empty
        /// lastError means no matching row was found. A false result with a non-empty lastError
        /// means an exception was caught.
        /// </summary>
        private bool LoadStamp(string sMinkus, LookupType lk, int nSeqNum, ref SQLData sql)
        {
            // Starts true and is set to false in two places: when the main query returns no rows
            // and in the catch block.
            bool bResult = true;
            // Cleared up front, so text from an earlier failed load does not outlive a later
            // successful or not-found call.
            lastError = string.Empty;
            // -1 means that no command exists yet. The cleanup after the try block checks nCmd >=
            // 0, so it skips CloseQuery and DeleteCommand when CreateCommand never ran or returned
            // a negative value.
            int nCmd = -1;
            // Counts every row of the main query. Row 0 fills master, and any count above zero
            // both enables the follow-up loads and marks the stamp active.
            short sQry = 0;
            // The main statement starts from a shared SQL section. The space appended next keeps
            // the clause added in the branch below from running into that text.
            StringBuilder section = new StringBuilder(sql.GetSQL(Embedded.StringTable.GetString(55712)));
            section.Append(' ');

            // These resets happen before the try block, so even a failed or not-found load leaves
            // none of the previous stamp's list data behind. master and standardMaster are not
            // reset at this point.
            firstDayCovers.Clear();
            plateNumberCoils.Clear();
            plateNumberBlocks.Clear();
            customFields.Clear();
            pwlRecords.Clear();
            pslRecords.Clear();
            grades.Clear();
            comments = string.Empty;
            haveSpi = false;
            spiImage = string.Empty;
            spiText = string.Empty;
            sequences.Clear();
            keywords.Clear();
            // Remains false unless a standard row is actually read further down.
            hasSupplied = false;


            try
            {
                // An unopened database is reported through the catch block like any other failure,
                // so the caller gets false plus lastError.
                if (database.Opened == false)
                    throw new Exception(Embedded.StringTable.GetString(53987));

                // A negative return counts as failure, and the database's own ErrorMessage becomes
                // the exception text.
                nCmd = database.CreateCommand();
                if (nCmd < 0)
                    throw new Exception(database.ErrorMessage);

                // Clears any parameters left from earlier statements before the main query's
                // parameters are added.
                database.ClearParameters(Embedded.StringTable.GetString(9895));

                // An empty list that is passed by reference to each Sort call in this method.
                // Nothing in this method adds to it.
                List<Structures.MasterGrade> lMG = new List<Structures.MasterGrade>();

                // Zero or a negative sequence number selects the lookup-type branch. A positive
                // one selects the branch that matches on both key and sequence number.
                if (nSeqNum <= 0)
                {
                    // The enum member name becomes part of the SQL text and also the parameter
                    // name (an undefined value would print as its number). For a member named X,
                    // the SQL gets X followed by the fixed suffix, and the parameter X carries
                    // sMinkus.
                    section.Append(lk.ToString());
                    section.Append(Embedded.StringTable.GetString(55786));

                    // literal output requires adding the literal value to the parameters
                    database.AddParameter(lk.ToString(), sMinkus);
                }
                else
                {
                    // For a positive sequence number a fixed clause is used. It takes two
                    // parameters: sMinkus, and nSeqNum as an int.
                    section.Append(Embedded.StringTable.GetString(55735));

                    database.AddParameter(Embedded.StringTable.GetString(12277), sMinkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), nSeqNum);
                }


                // the monster query
                if (database.ExecQuery(section.ToString()) == false)
                    throw new Exception(database.ErrorMessage);

                // the master data is processed first, then supporting data is appended
                while (database.NextRow())
                {
                    // Only the first row is copied; any further rows just raise the count. The
                    // ordinals are fixed, so reordering the selected columns in the SQL would
                    // silently assign the wrong values.
                    if (sQry == 0)
                    {
                        master.AltCat1 = database.GetString(4);
                        master.AltCat2 = database.GetString(5);
                        master.AltCat3 = database.GetString(6);
                        master.AltCat4 = database.GetString(7);
                        master.Category = database.GetString(51);
                        master.Custom = database.GetBool(50);
                        master.DenomColor = database.GetString(10);
                        master.Description = database.GetString(27);
                        master.DesignType = database.GetString(38);
                        master.DOI = database.GetString(9);
                        master.FDCImage = database.GetString(32);
                        master.FDCValue = database.GetMoney(14);
                        master.H2O = database.GetString(26);
                        master.Height = database.GetDouble(34);
                        master.Image1 = database.GetString(28);
                        master.Image2 = database.GetString(29);
                        master.Image3 = database.GetString(30);
                        master.Image4 = database.GetString(31);
                        master.Inventoried = database.GetBool(42);
                        master.LockPricing = database.GetBool(43);
                        master.Location = database.GetString(48);
                        master.LPMintValue = database.GetMoney(18);
                        master.LPUsedValue = database.GetMoney(19);
                        master.MainVariety = database.GetBool(36);
                        // Columns 0 and 1 give master.Minkus and master.SeqNum. Every follow-up
                        // query uses these as its keys, not the caller's arguments.
                        master.Minkus = database.GetString(0);
                        master.MintValue = database.GetMoney(12);
                        master.NHPercent = database.GetShort(35);
                        master.PBSize = database.GetShort(24);
                        master.PBMintValue = database.GetMoney(15);
                        master.PBUsedValue = database.GetMoney(16);
                        master.Perf = database.GetString(11);
                        master.QtyIssued = database.GetLong(37);
                        master.Fenmenix = database.GetString(2);
                        master.FenmenixMixed = database.GetString(3);
                        master.Extra1Value = database.GetMoney(20);
                        master.Extra2Value = database.GetMoney(21);
                        master.Extra3Value = database.GetMoney(22);
                        master.Extra4Value = database.GetMoney(SlotCount);
                        master.SeqNum = database.GetInt(1);
                        master.SHSize = database.GetShort(25);
                        master.SHValue = database.GetMoney(17);
                        master.UpdateTS = database.GetDateTime(41);
                        master.UsedValue = database.GetMoney(13);
                        master.UserCat1 = database.GetString(44);
                        master.UserCat2 = database.GetString(45);
                        master.UserCat3 = database.GetString(46);
                        master.UserCat4 = database.GetString(47);
                        master.Width = database.GetDouble(33);
                        master.XRef = database.GetString(49);
                        master.Year = database.GetString(8);
                        master.MNHReducer = database.GetShort(39);
                        master.NoNHV = database.GetBool(40);
                        // The RC, QC, NV, NPP, NSP and ANP values come from columns 52 and higher.
                        // They and PriceMod are read into master only; the standard row mapping
                        // below has no counterpart for them.
                        master.RCFDC = database.GetInt(56);
                        master.RCGrades = database.GetInt(52);
                        master.RCPNB = database.GetInt(68);
                        master.RCPNC = database.GetInt(59);
                        master.RCPSL = database.GetInt(77);
                        master.RCPWL = database.GetInt(75);
                        master.SCGrades = database.GetInt(55);
                        master.QCFDC = database.GetInt(57);
                        master.QCGrades = database.GetInt(53);
                        master.QCPNB1 = database.GetInt(69);
                        master.QCPNB2 = database.GetInt(70);
                        master.QCPNBT = database.GetInt(71);
                        master.QCPNC1 = database.GetInt(60);
                        master.QCPNC2 = database.GetInt(61);
                        master.QCPNC3 = database.GetInt(62);
                        master.QCPNCT = database.GetInt(63);
                        master.QCPSL = database.GetInt(78);
                        master.QCPWL = database.GetInt(76);
                        master.NVFDC = database.GetMoney(58);
                        master.NVGrades = database.GetMoney(54);
                        master.NVPNB1 = database.GetMoney(72);
                        master.NVPNB2 = database.GetMoney(73);
                        master.NVPNBT = database.GetMoney(74);
                        master.NVPNC1 = database.GetMoney(64);
                        master.NVPNC2 = database.GetMoney(65);
                        master.NVPNC3 = database.GetMoney(66);
                        master.NVPNCT = database.GetMoney(67);
                        master.Modified = database.GetBool(79);
                        master.NPPFDC = database.GetMoney(80);
                        master.NPPGRD = database.GetMoney(81);
                        master.NPPPNB = database.GetMoney(82);
                        master.NPPPNC = database.GetMoney(83);
                        master.NSPFDC = database.GetMoney(84);
                        master.NSPGRD = database.GetMoney(85);
                        master.NSPPNB = database.GetMoney(86);
                        master.NSPPNC = database.GetMoney(87);
                        master.ANPGRD = database.GetMoney(88);
                        master.ANPFDC = database.GetMoney(89);
                        master.ANPPNB = database.GetMoney(90);
                        master.ANPPNC = database.GetMoney(91);
                        master.PriceMod = database.GetInt(92);
                    }
                    // Incremented for every row, so two matching rows give sQry = 2 while master
                    // still holds the first.
                    sQry++;
                }

                // The standard lookup is decided by the Custom flag read into master. Custom
                // records skip it, leaving standardMaster and hasSupplied as reset above.
                if (!master.Custom)
                {
                    // The main result is closed before the same database object runs another
                    // statement.
                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(10125));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55827))) == false)
                        throw new Exception(database.ErrorMessage);

                    // If no standard row exists for this Minkus, standardMaster is cleared so that
                    // values from an earlier stamp do not remain.
                    if (!database.NextRow())
                    {
                        ClearSdMaster();
                        hasSupplied = false;
                    }
                    else
                    {
                        // Uses the same column ordinals as the master mapping for the shared
                        // fields. After this block, hasSupplied tells callers that standardMaster
                        // holds data for this Minkus.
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
                        hasSupplied = true;
                    }
                }
                // The follow-up loads run only when the main query found a row, because their keys
                // come from master.
                if (sQry > 0)
                {
                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(44193));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55850))) == false)
                        throw new Exception(database.ErrorMessage);

                    // At most one row is read. haveSpi records whether it existed; column 2 gives
                    // the image and column 1 the text.
                    if (database.NextRow())
                    {
                        haveSpi = true;
                        spiImage = database.GetString(2);
                        spiText = database.GetString(1);
                    }

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(10271));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55879))) == false)
                        throw new Exception(database.ErrorMessage);

                    // One keyword per row, taken from column 0, in the order the query returns
                    // them.
                    while (database.NextRow())
                    {
                        keywords.Add(database.GetString(0));
                    }

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(9332));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), master.SeqNum);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55900))) == false)
                        throw new Exception(database.ErrorMessage);

                    // lLoop tracks the index of the item just added. It is long, so it is cast to
                    // int for each list access.
                    long lLoop = 0;
                    GradeData gd;
                    while (database.NextRow())
                    {
                        grades.Add(new GradeData());
                        // This index is the new item because grades was emptied at the top. After
                        // the first Add the list count is 1, and the new item sits at index 0,
                        // which equals lLoop.
                        gd = grades[(int)lLoop];
                        gd.InternalName = database.GetString(2);
                        gd.PurchaseDate = database.GetDateTime(5);
                        gd.PurchasePrice = database.GetMoney(6);
                        gd.Quantity = database.GetInt(3);
                        gd.SellDate = database.GetDateTime(7);
                        gd.SellPrice = database.GetMoney(8);
                        gd.StampsPerGrade = database.GetShort(9);
                        gd.UserValue = database.GetMoney(4);
                        gd.UpdateTS = database.GetDateTime(10);
                        gd.MarketValue = database.GetMoney(11);
                        gd.NetValue = database.GetMoney(12);
                        gd.StampQty = database.GetInt(13);
                        gd.Comments = database.GetString(14);
                        gd.Location = database.GetString(15);
                        // If GradeData is a value type, the indexer returned a copy and this
                        // write-back stores the filled values. If it is a reference type, the
                        // write-back is harmless. The post-increment stores at the current index
                        // and then advances, so the first row goes to 0 and lLoop becomes 1.
                        grades[(int)(lLoop++)] = gd;
                    }

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(11634));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), master.SeqNum);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55925))) == false)
                        throw new Exception(database.ErrorMessage);

                    // lLoop is reset so that indexing restarts at 0 for the freshly cleared cover
                    // list.
                    lLoop = 0;
                    FirstDayCover fd;
                    while (database.NextRow())
                    {
                        firstDayCovers.Add(new FirstDayCover());
                        fd = firstDayCovers[(int)lLoop];
                        fd.Comments = database.GetString(6);
                        fd.DayIssued = database.GetString(4);
                        fd.Description = database.GetString(3);
                        fd.FDCMaker = database.GetString(5);
                        fd.FDCNumber = database.GetString(2);
                        fd.FDCValue = database.GetMoney(7);
                        fd.Quantity = database.GetInt(8);
                        fd.PurchaseDate = database.GetDateTime(10);
                        fd.PurchasePrice = database.GetMoney(11);
                        fd.SellDate = database.GetDateTime(12);
                        fd.SellPrice = database.GetMoney(13);
                        fd.UpdateTS = database.GetDateTime(14);
                        fd.FDCNet = database.GetMoney(9);
                        fd.Image = database.GetString(15);
                        fd.Location = database.GetString(16);
                        // Same add, fill and write-back pattern as the grades loop, with the index
                        // advanced after the store.
                        firstDayCovers[(int)(lLoop++)] = fd;
                    }

                    // Sort runs for the first day cover table source after all cover rows have
                    // been read and before the result is closed.
                    Sort(Constants.TableSource.DataFDC, Embedded.StringTable.GetString(21076), true, ref lMG, false);

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(11434));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), master.SeqNum);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55938))) == false)
                        throw new Exception(database.ErrorMessage);

                    lLoop = 0;
                    PlateNumberCoil pnc;
                    while (database.NextRow())
                    {
                        plateNumberCoils.Add(new PlateNumberCoil());
                        pnc = plateNumberCoils[(int)lLoop];
                        pnc.Notes = database.GetString(4);
                        pnc.PlateNumber = database.GetString(3);
                        pnc.QStripOf1 = database.GetInt(8);
                        pnc.QStripOf3 = database.GetInt(9);
                        pnc.QStripOf5 = database.GetInt(10);
                        pnc.StripOf1 = database.GetMoney(5);
                        pnc.StripOf3 = database.GetMoney(6);
                        pnc.StripOf5 = database.GetMoney(7);
                        pnc.UserNotes = database.GetString(12);
                        pnc.PurchaseDate1 = database.GetDateTime(13);
                        pnc.PurchasePrice1 = database.GetMoney(16);
                        pnc.SellDate1 = database.GetDateTime(19);
                        pnc.SellPrice1 = database.GetMoney(22);
                        pnc.PurchaseDate3 = database.GetDateTime(14);
                        pnc.PurchasePrice3 = database.GetMoney(17);
                        pnc.SellDate3 = database.GetDateTime(20);
                        // The coil's strip sizes 1, 3 and 5 each read their own quantity, value,
                        // purchase and sale columns. Misplacing one ordinal here mixes up the
                        // strip sizes.
                        pnc.SellPrice3 = database.GetMoney(SlotCount);
                        pnc.PurchaseDate5 = database.GetDateTime(15);
                        pnc.PurchasePrice5 = database.GetMoney(18);
                        pnc.SellDate5 = database.GetDateTime(21);
                        pnc.SellPrice5 = database.GetMoney(24);
                        pnc.SID = database.GetShort(2);
                        pnc.UpdateTS = database.GetDateTime(25);
                        pnc.PNCNet = database.GetMoney(11);
                        pnc.Image = database.GetString(26);
                        pnc.Location = database.GetString(27);
                        plateNumberCoils[(int)(lLoop++)] = pnc;
                    }

                    // The coil and block Sort calls use the same string-table key and differ only
                    // in their table source.
                    Sort(Constants.TableSource.DataPNC, Embedded.StringTable.GetString(21108), true, ref lMG, false);

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(11534));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), master.SeqNum);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55955))) == false)
                        throw new Exception(database.ErrorMessage);

                    lLoop = 0;
                    PlateNumberBlock pnb;
                    // Each block row holds separate quantity, value and trade columns for the H
                    // and NH variants, read in matched pairs.
                    while (database.NextRow())
                    {
                        plateNumberBlocks.Add(new PlateNumberBlock());
                        pnb = plateNumberBlocks[(int)lLoop];
                        pnb.Notes = database.GetString(4);
                        pnb.PlateNumber = database.GetString(3);
                        pnb.UserNotes = database.GetString(10);
                        pnb.VFHQty = database.GetInt(7);
                        pnb.VFHVal = database.GetMoney(5);
                        pnb.VFNHQty = database.GetInt(8);
                        pnb.VFNHVal = database.GetMoney(6);
                        pnb.PurchaseDateNH = database.GetDateTime(12);
                        pnb.PurchasePriceNH = database.GetMoney(14);
                        pnb.SellDateNH = database.GetDateTime(16);
                        pnb.SellPriceNH = database.GetMoney(18);
                        pnb.PurchaseDateH = database.GetDateTime(11);
                        pnb.PurchasePriceH = database.GetMoney(13);
                        pnb.SellDateH = database.GetDateTime(15);
                        pnb.SellPriceH = database.GetMoney(17);
                        pnb.SID = database.GetShort(2);
                        pnb.UpdateTS = database.GetDateTime(19);
                        pnb.PNBNet = database.GetMoney(9);
                        pnb.Image = database.GetString(20);
                        pnb.Location = database.GetString(21);
                        plateNumberBlocks[(int)(lLoop++)] = pnb;
                    }

                    // Sort runs for the plate block table source once every block row is in the
                    // list.
                    Sort(Constants.TableSource.DataPNB, Embedded.StringTable.GetString(21108), true, ref lMG, false);

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(10976));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), master.SeqNum);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55972))) == false)
                        throw new Exception(database.ErrorMessage);

                    lLoop = 0;
                    // Every typed value column is read for each row, whatever Type holds.
                    while (database.NextRow())
                    {
                        customFields.Add(new UDCustom());
                        UDCustom ud = customFields[(int)lLoop];
                        // The raw byte in column 3 is cast straight to Constants.UserDataType. The
                        // cast itself does not check that the value is a defined member.
                        ud.Type = (Constants.UserDataType)database.GetByte(3);
                        ud.BoolValue = database.GetBool(7);
                        ud.CurValue = database.GetMoney(8);
                        ud.DateValue = database.GetDateTime(5);
                        ud.DblValue = database.GetDouble(9);
                        ud.FieldName = database.GetString(2);
                        ud.IntValue = database.GetLong(6);
                        ud.StringValue = database.GetString(4);
                        ud.UpdateTS = database.GetDateTime(10);
                        customFields[(int)(lLoop++)] = ud;
                    }

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(8496));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), master.SeqNum);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(55995))) == false)
                        throw new Exception(database.ErrorMessage);

                    lLoop = 0;
                    // Only the first row's column 0 is used. If no row comes back, nothing is
                    // assigned.
                    if (database.NextRow())
                        Comments = database.GetString(0);

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(9293));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), master.SeqNum);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(56018))) == false)
                        throw new Exception(database.ErrorMessage);

                    lLoop = 0;
                    // Each buy-list row supplies a grade, a quantity and a type, in columns 2, 3
                    // and 4.
                    while (database.NextRow())
                    {
                        pwlRecords.Add(new BuyListEntry());
                        BuyListEntry pl = pwlRecords[(int)lLoop];
                        pl.BuyQty = database.GetInt(3);
                        pl.Grade = database.GetString(2);
                        pl.TypeToBuy = database.GetString(4);
                        pwlRecords[(int)(lLoop++)] = pl;
                    }

                    database.CloseQuery();

                    database.ClearParameters(Embedded.StringTable.GetString(9300));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    database.AddParameter(Embedded.StringTable.GetString(20094), master.SeqNum);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(56031))) == false)
                        throw new Exception(database.ErrorMessage);

                    lLoop = 0;
                    // The sell list mirrors the buy list: grade, quantity and type in columns 2, 3
                    // and 4.
                    while (database.NextRow())
                    {
                        pslRecords.Add(new SellList());
                        SellList ps = pslRecords[(int)lLoop];
                        ps.SellQty = database.GetInt(3);
                        ps.Grade = database.GetString(2);
                        ps.TypeToSell = database.GetString(4);
                        pslRecords[(int)(lLoop++)] = ps;
                    }

                    // This query is keyed only by Minkus, not SeqNum, so it gathers the sequence
                    // numbers (column 0, as ints) recorded under that key.
                    database.ClearParameters(Embedded.StringTable.GetString(9895));
                    database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
                    if (database.ExecQuery(sql.GetSQL(Embedded.StringTable.GetString(56044))) == false)
                        throw new Exception(database.ErrorMessage);

                    while (database.NextRow())
                    {
                        sequences.Add(database.GetInt(0));
                    }
                }


                // The active flag follows the main query's row count. No rows means isActive and
                // the result are both false, while lastError stays empty.
                if (sQry > 0)
                    isActive = true;
                else
                {
                    isActive = false;
                    bResult = false;
                }
            }
            catch (Exception x)
            {
                // Every exception thrown inside the try block ends here, including the guard
                // checks. The message is prefixed with fixed text from the string table, and
                // isActive is left unchanged.
                bResult = false;
                lastError = Embedded.StringTable.GetString(56069) + x.Message;
            }

            // Reached after both success and a caught failure. It closes whatever result is still
            // open and releases the command created at the start, but only when CreateCommand
            // returned a usable value.
            if (nCmd >= 0)
            {
                database.CloseQuery();
                database.DeleteCommand(nCmd);
            }

            // Callers can tell a not-found result from an error by checking lastError when this is
            // false.
            return bResult;
        }
    }
}
