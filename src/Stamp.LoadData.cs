/*
 * Loads one stamp's full record set into this Stamp: its user master row, the supplied standard
 * master with its special info, keywords, grades, first day covers, plate number coils and blocks,
 * custom fields, one comment, and the buy and sell lists. LoadStampData first empties every
 * collection and flag and switches the shared database object to direct access. It then reads the
 * two-part key from the current master row and selects each child table in turn with FASetTable,
 * walking the records that match that key. The database object has a single current table, so each
 * block finishes its reads before the next FASetTable call. On success isActive is set and true is
 * returned; any exception leaves isActive false, puts a message in lastError and returns false,
 * and the caller's access mode is put back either way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xceed.FileSystem;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Reads the stamp from the master table chosen by byFenmenix (the Fenmenix variant when
        /// true, UDMaster otherwise) into this object's fields and lists. It returns true once
        /// every table has been read, and false with lastError set if any read throws.
        /// </summary>
        private bool LoadStampData(bool byFenmenix)
        {
            bool lcResult = true;
            
            // Every field and collection is reset before reading, so a stamp with fewer child
            // records than the previously loaded one keeps no stale entries. The index-based fill
            // further down also relies on each list starting empty, because lcIndex starts at 0
            // and must equal the list's count when an entry is added.
            lastError = string.Empty;
            // isActive stays false until every table has been read. A load that throws part way
            // therefore leaves it false, even though some lists may already hold entries.
            isActive = false;
            pwlRecords.Clear();
            pslRecords.Clear();
            firstDayCovers.Clear();
            plateNumberCoils.Clear();
            plateNumberBlocks.Clear();
            customFields.Clear();
            grades.Clear();
            comments = string.Empty;
            // Reset to the Common.NoDate() value; it is replaced only if a matching comments
            // record is found further down.
            commentDate = Common.NoDate();
            // haveSpi and the two spi strings are set only when both the standard master row and a
            // matching SpecialInfo record exist.
            haveSpi = false;
            spiImage = string.Empty;
            spiText = string.Empty;
            sequences.Clear();
            keywords.Clear();
            // hasSupplied becomes true only when the SDMaster lookup succeeds; otherwise
            // ClearSdMaster runs instead of the standard master reads.
            hasSupplied = false;
            // Working copies: each child record is built in one of these locals and then written
            // back into its list at the same index.
            Stamp.GradeData lcGD;
            Stamp.FirstDayCover lcFDC;
            Stamp.PlateNumberBlock lcPNB;
            Stamp.PlateNumberCoil lcPNC;
            Stamp.UDCustom lcUDC;
            Stamp.BuyListEntry lcPWL;
            Stamp.SellList lcPSL;
            // lcContinue drives each record walk. lcIndex is the next list slot and is reset to 0
            // before each table.
            bool lcContinue;
            int lcIndex;

            // The caller's access mode is saved here and restored after the try/catch; all reads
            // below run in Direct mode.
            DatabaseManager.DataAccess lcDataAccess = database.Mode;
            database.Mode = DatabaseManager.DataAccess.Direct;
            try
            {
                // byFenmenix only decides which table the master row comes from; every later
                // lookup uses the key read from that row.
                if (byFenmenix)
                {
                    FASetTable(Stamp.DTACommands.UDMasterFenmenix);
                }
                else
                {
                    FASetTable(Stamp.DTACommands.UDMaster);
                }

                // The key is read from whatever row is current after FASetTable; no search for the
                // master record is made here. Both values come from the same row that the master
                // properties below are copied from.
                string lcMinkus = database.GetString(Constants.StampData.MinkusNumber);
                int lcSeqNum = database.GetInt(Constants.StampData.SeqNumber);
                // lcKeyValues is the two-part key (string number, boxed int sequence) used for
                // every per-stamp table, and its second slot is overwritten further down.
                // lcMiKeyValues holds only the number and is used for the tables looked up by
                // number alone.
                object[] lcKeyValues = { lcMinkus, lcSeqNum };
                object[] lcMiKeyValues = { lcKeyValues[0] };
                // Copies the current master row into master one column at a time, using the
                // StampData column constants. These reads must come before the next FASetTable
                // call, because that call changes the table the database reads from.
                master.AltCat1 = database.GetString(Constants.StampData.Category1);
                master.AltCat2 = database.GetString(Constants.StampData.Category2);
                master.AltCat3 = database.GetString(Constants.StampData.Category3);
                master.AltCat4 = database.GetString(Constants.StampData.Category4);
                master.Category = database.GetString(Constants.StampData.CategoryCode);
                master.Custom = database.GetBool(Constants.StampData.CustomFlag);
                master.DenomColor = database.GetString(Constants.StampData.DenomColor);
                master.Description = database.GetString(Constants.StampData.Description);
                master.DesignType = database.GetString(Constants.StampData.DesignType);
                master.DOI = database.GetString(Constants.StampData.DOI);
                master.FDCImage = database.GetString(Constants.StampData.FDCImage);
                master.FDCValue = database.GetMoney(Constants.StampData.FDCValue);
                master.H2O = database.GetString(Constants.StampData.H2OMark);
                master.Height = database.GetDouble(Constants.StampData.Height);
                master.Image1 = database.GetString(Constants.StampData.Image1);
                master.Image2 = database.GetString(Constants.StampData.Image2);
                master.Image3 = database.GetString(Constants.StampData.Image3);
                master.Image4 = database.GetString(Constants.StampData.Image4);
                master.Inventoried = database.GetBool(Constants.StampData.InvFlag);
                master.LockPricing = database.GetBool(Constants.StampData.LockPricing);
                master.Location = database.GetString(Constants.StampData.Location);
                master.LPMintValue = database.GetMoney(Constants.StampData.LPMintValue);
                master.LPUsedValue = database.GetMoney(Constants.StampData.LPUsedValue);
                master.MainVariety = database.GetBool(Constants.StampData.MainVariety);
                master.Minkus = database.GetString(Constants.StampData.MinkusNumber);
                master.MintValue = database.GetMoney(Constants.StampData.MintValue);
                master.NHPercent = database.GetShort(Constants.StampData.NHPercent);
                master.PBSize = database.GetShort(Constants.StampData.PBSize);
                master.PBMintValue = database.GetMoney(Constants.StampData.PBMintValue);
                master.PBUsedValue = database.GetMoney(Constants.StampData.PBUsedValue);
                master.Perf = database.GetString(Constants.StampData.Perf);
                master.QtyIssued = database.GetLong(Constants.StampData.QtyIssued);
                master.Fenmenix = database.GetString(Constants.StampData.Fenmenix);
                master.FenmenixMixed = database.GetString(Constants.StampData.FenmenixMixed);
                master.Extra1Value = database.GetMoney(Constants.StampData.User1Value);
                master.Extra2Value = database.GetMoney(Constants.StampData.User2Value);
                master.Extra3Value = database.GetMoney(Constants.StampData.User3Value);
                master.Extra4Value = database.GetMoney(SlotCount);
                master.SeqNum = database.GetInt(Constants.StampData.SeqNumber);
                master.SHSize = database.GetShort(Constants.StampData.ShS);
                master.SHValue = database.GetMoney(Constants.StampData.SHValue);
                master.UpdateTS = database.GetDateTime(Constants.StampData.UpdateTS);
                master.UsedValue = database.GetMoney(Constants.StampData.UsedValue);
                master.UserCat1 = database.GetString(Constants.StampData.User1Cat);
                master.UserCat2 = database.GetString(Constants.StampData.User2Cat);
                master.UserCat3 = database.GetString(Constants.StampData.User3Cat);
                master.UserCat4 = database.GetString(Constants.StampData.User4Cat);
                master.Width = database.GetDouble(Constants.StampData.Width);
                master.XRef = database.GetString(Constants.StampData.XRef);
                master.Year = database.GetString(Constants.StampData.Year);
                master.MNHReducer = database.GetShort(Constants.StampData.MNHReducer);
                master.NoNHV = database.GetBool(Constants.StampData.NoNHV);
                master.RCFDC = database.GetInt(Constants.StampData.RCFDC);
                master.RCGrades = database.GetInt(Constants.StampData.RCGrades);
                master.RCPNB = database.GetInt(Constants.StampData.RCPNB);
                master.RCPNC = database.GetInt(Constants.StampData.RCPNC);
                master.RCPSL = database.GetInt(Constants.StampData.RCPSL);
                master.RCPWL = database.GetInt(Constants.StampData.RCPWL);
                master.SCGrades = database.GetInt(Constants.StampData.SCGrades);
                master.QCFDC = database.GetInt(Constants.StampData.QCFDC);
                master.QCGrades = database.GetInt(Constants.StampData.QCGrades);
                master.QCPNB1 = database.GetInt(Constants.StampData.QCPNBH1);
                master.QCPNB2 = database.GetInt(Constants.StampData.QCPNBH2);
                master.QCPNBT = database.GetInt(Constants.StampData.QCPNBTot);
                master.QCPNC1 = database.GetInt(Constants.StampData.QCPNCH1);
                master.QCPNC2 = database.GetInt(Constants.StampData.QCPNCH2);
                master.QCPNC3 = database.GetInt(Constants.StampData.QCPNCH3);
                master.QCPNCT = database.GetInt(Constants.StampData.QCPNCTot);
                master.QCPSL = database.GetInt(Constants.StampData.QCPSL);
                master.QCPWL = database.GetInt(Constants.StampData.QCPWL);
                master.NVFDC = database.GetMoney(Constants.StampData.NVFDC);
                master.NVGrades = database.GetMoney(Constants.StampData.NVGrades);
                master.NVPNB1 = database.GetMoney(Constants.StampData.NVPNBH1);
                master.NVPNB2 = database.GetMoney(Constants.StampData.NVPNBH2);
                master.NVPNBT = database.GetMoney(Constants.StampData.NVPNBTot);
                master.NVPNC1 = database.GetMoney(Constants.StampData.NVPNCH1);
                master.NVPNC2 = database.GetMoney(Constants.StampData.NVPNCH2);
                master.NVPNC3 = database.GetMoney(Constants.StampData.NVPNCH3);
                master.NVPNCT = database.GetMoney(Constants.StampData.NVPNCTot);
                // The Modified, NPP, NSP, ANP and PriceMod columns are addressed through the
                // UDMasterAdd constant set rather than StampData, but they are read from the same
                // current row.
                master.Modified = database.GetBool(Constants.UDMasterAdd.Modified);
                master.NPPFDC = database.GetMoney(Constants.UDMasterAdd.NPPFDC);
                master.NPPGRD = database.GetMoney(Constants.UDMasterAdd.NPPGRD);
                master.NPPPNB = database.GetMoney(Constants.UDMasterAdd.NPPPNB);
                master.NPPPNC = database.GetMoney(Constants.UDMasterAdd.NPPPNC);
                master.NSPFDC = database.GetMoney(Constants.UDMasterAdd.NSPFDC);
                master.NSPGRD = database.GetMoney(Constants.UDMasterAdd.NSPGRD);
                master.NSPPNB = database.GetMoney(Constants.UDMasterAdd.NSPPNB);
                master.NSPPNC = database.GetMoney(Constants.UDMasterAdd.NSPPNC);
                master.ANPGRD = database.GetMoney(Constants.UDMasterAdd.ANPGRD);
                master.ANPFDC = database.GetMoney(Constants.UDMasterAdd.ANPFDC);
                master.ANPPNB = database.GetMoney(Constants.UDMasterAdd.ANPPNB);
                master.ANPPNC = database.GetMoney(Constants.UDMasterAdd.ANPPNC);
                master.PriceMod = database.GetInt(Constants.UDMasterAdd.PriceMod);

                // The standard (supplied) master is looked up with sequence number 1, whatever the
                // user row's sequence is. lcKeyValues[1] is set to 1 here and restored to lcSeqNum
                // before the grade lookup. For example, a user row with sequence 3 still reads the
                // supplied data stored under the same number with sequence 1.
                FASetTable(Stamp.DTACommands.SDMaster);
                lcIndex = 0;
                lcKeyValues[1] = 1;
                if (database.DAFindKey(lcKeyValues))
                {
                    hasSupplied = true;
                    // SDMaster columns are read by raw ordinal rather than named constants.
                    // Ordinal 0 is read as the number and 1 as the sequence, in the same order as
                    // the key; the other ordinals each feed the standardMaster property on their
                    // line.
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
                    // SpecialInfo is read only when a supplied master row exists, and it is keyed
                    // by number alone. The row reached is compared on its first column with the
                    // number using string.Equals against the boxed key value, which is an ordinal,
                    // case-sensitive match. Only an exact match sets haveSpi, column 1 as the text
                    // and column 2 as the image.
                    FASetTable(Stamp.DTACommands.SpecialInfo);

                    if (database.DAFindKey(lcMiKeyValues))
                    {
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            haveSpi = true;
                            spiImage = database.GetString(2);
                            spiText = database.GetString(1);
                        }
                    }
                }
                else
                {
                    // With no supplied row, ClearSdMaster is called in place of the reads above,
                    // so hasSupplied stays false and haveSpi keeps the false value set at the
                    // start.
                    ClearSdMaster();
                }

                // Keywords are loaded in two passes. First the ids linked to this number are
                // collected from KWMinkus, then each id is looked up in KeyWord. The ids are
                // gathered into a list first because selecting KeyWord with FASetTable changes the
                // database's current table, so the KWMinkus walk has to be finished before that
                // switch.
                FASetTable(Stamp.DTACommands.KWMinkus);
                List<Int32> lcKeywordIds = new List<Int32>();
                if (database.DAFindKey(lcMiKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        // The walk stops at the first record whose number differs, or when
                        // DANextKey returns false. The sequence number plays no part in keyword
                        // links, so every sequence of a number shares the same keywords.
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            lcKeywordIds.Add(database.GetInt(1));
                            lcContinue = database.DANextKey();
                        }
                        else
                        {
                            lcContinue = false;
                        }
                    }
                }
                // When no ids were found, the KeyWord table is never selected and keywords stays
                // empty.
                if (lcKeywordIds.Count > 0)
                {
                    // A one-element key array is reused for every id. Each id found in KeyWord
                    // adds its column 1 text to keywords in id-list order; an id with no KeyWord
                    // record adds nothing, so keywords can end up shorter than lcKeywordIds.
                    object[] lcKWMiKeyValues = new object[1];
                    FASetTable(Stamp.DTACommands.KeyWord);
                    lcIndex = 0;
                    while (lcIndex < lcKeywordIds.Count)
                    {
                        lcKWMiKeyValues[0] = lcKeywordIds[lcIndex];
                        if (database.DAFindKey(lcKWMiKeyValues))
                        {
                            keywords.Add(database.GetString(1));
                        }
                        lcIndex += 1;
                    }
                }

                // Puts the real sequence number back into the shared key. Every table from here on
                // is matched on both the number and this sequence, so this assignment has to come
                // before the GradeData lookup; without it, grades and every later list would be
                // searched under sequence 1.
                lcKeyValues[1] = lcSeqNum;
                FASetTable(Stamp.DTACommands.GradeData);
                lcIndex = 0;
                // Each record reached is rechecked against both key parts. A record for another
                // number or another sequence ends the walk through the lcContinue = false at the
                // bottom, and so does DANextKey returning false. After a match, the continue skips
                // that reset so the loop goes on to the next record.
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        // string.Equals with an object argument is true only for a string with the
                        // same characters. int.Equals with an object argument is true only for a
                        // boxed int of the same value, and that holds here because slot 1 holds
                        // the boxed lcSeqNum.
                        if (database.GetString(Constants.GradeDataAdd.Minkus).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(Constants.GradeDataAdd.SvcBrNumber).Equals(lcKeyValues[1]))
                            {
                                // A new entry is added and then read back by lcIndex, which equals
                                // the list's count at this point because the list was cleared at
                                // the start and lcIndex reset to 0 for this table. The filled
                                // local is stored back at the same index, and lcIndex is advanced
                                // in the same statement. If GradeData is a value type, that store
                                // is what puts the values into the list.
                                grades.Add(new Stamp.GradeData());
                                lcGD = grades[lcIndex];
                                lcGD.Minkus = lcKeyValues[0].ToString();
                                // The sequence goes from the boxed key through ToString and
                                // int.Parse: a key holding 3 gives "3" and then 3 again, the same
                                // value as lcSeqNum.
                                lcGD.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcGD.InternalName = database.GetString(Constants.GradeDataAdd.GradeName);
                                lcGD.PurchaseDate = database.GetDateTime(Constants.GradeDataAdd.PurchaseDate);
                                lcGD.PurchasePrice = database.GetMoney(Constants.GradeDataAdd.PurchasePrice);
                                lcGD.Quantity = database.GetInt(Constants.GradeDataAdd.Quantity);
                                lcGD.SellDate = database.GetDateTime(Constants.GradeDataAdd.SellDate);
                                lcGD.SellPrice = database.GetMoney(Constants.GradeDataAdd.SellPrice);
                                lcGD.StampsPerGrade = database.GetShort(Constants.GradeDataAdd.StampsPerGrade);
                                lcGD.UserValue = database.GetMoney(Constants.GradeDataAdd.UserValue);
                                lcGD.UpdateTS = database.GetDateTime(Constants.GradeDataAdd.UpdateTS);
                                lcGD.MarketValue = database.GetMoney(Constants.GradeDataAdd.MarketValue);
                                lcGD.NetValue = database.GetMoney(Constants.GradeDataAdd.NetValue);
                                lcGD.StampQty = database.GetInt(Constants.GradeDataAdd.StampQty);
                                lcGD.Comments = database.GetString(Constants.GradeDataAdd.Comments);
                                lcGD.Location = database.GetString(Constants.GradeDataAdd.Location);
                                grades[lcIndex++] = lcGD;

                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }
                // First day covers use the same two-part key and the same walk. The key columns
                // come from FDCData and the data columns from FDCDataAdd, and each matching record
                // becomes one entry in firstDayCovers, stored back by index as for grades.
                FASetTable(Stamp.DTACommands.FDC);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(Constants.FDCData.MinkusNumber).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(Constants.FDCData.SvcBrNumber).Equals(lcKeyValues[1]))
                            {
                                firstDayCovers.Add(new Stamp.FirstDayCover());
                                // Same add, fill and store-back-by-index sequence as for grades;
                                // lcIndex was reset just above, so it matches the count of
                                // firstDayCovers.
                                lcFDC = firstDayCovers[lcIndex];
                                lcFDC.Minkus = lcKeyValues[0].ToString();
                                lcFDC.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcFDC.Comments = database.GetString(Constants.FDCDataAdd.Comments);
                                lcFDC.DayIssued = database.GetString(Constants.FDCDataAdd.DayIssued);
                                lcFDC.Description = database.GetString(Constants.FDCDataAdd.Description);
                                lcFDC.FDCMaker = database.GetString(Constants.FDCDataAdd.FDCMaker);
                                lcFDC.FDCNumber = database.GetString(Constants.FDCDataAdd.FDCNumber);
                                lcFDC.FDCValue = database.GetMoney(Constants.FDCDataAdd.FDCValue);
                                lcFDC.Quantity = database.GetInt(Constants.FDCDataAdd.Quantity);
                                lcFDC.PurchaseDate = database.GetDateTime(Constants.FDCDataAdd.PurchaseDate);
                                lcFDC.PurchasePrice = database.GetMoney(Constants.FDCDataAdd.PurchasePrice);
                                lcFDC.SellDate = database.GetDateTime(Constants.FDCDataAdd.SellDate);
                                lcFDC.SellPrice = database.GetMoney(Constants.FDCDataAdd.SellPrice);
                                lcFDC.UpdateTS = database.GetDateTime(Constants.FDCDataAdd.UpdateTS);
                                lcFDC.FDCNet = database.GetMoney(Constants.FDCDataAdd.FDCNet);
                                lcFDC.Image = database.GetString(Constants.FDCDataAdd.Image);
                                lcFDC.Location = database.GetString(Constants.FDCDataAdd.Location);
                                firstDayCovers[lcIndex++] = lcFDC;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Plate number coils use the same key and walk. Each record carries separate
                // quantity, value, purchase and sell columns for the 1, 3 and 5 variants, which
                // are read into the properties with the matching numeric suffix.
                FASetTable(Stamp.DTACommands.UDPNC);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(Constants.PNCData.MinkusNumber).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(Constants.PNCData.SvcBrNumber).Equals(lcKeyValues[1]))
                            {
                                plateNumberCoils.Add(new Stamp.PlateNumberCoil());
                                // lcIndex tracks plateNumberCoils' count here for the same reason
                                // as in the grade loop: the list was cleared at the start and
                                // lcIndex reset to 0 for this table.
                                lcPNC = plateNumberCoils[lcIndex];
                                lcPNC.Minkus = lcKeyValues[0].ToString();
                                lcPNC.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcPNC.Notes = database.GetString(Constants.PNCDataAdd.Notes);
                                lcPNC.PlateNumber = database.GetString(Constants.PNCDataAdd.PlateNumber);
                                lcPNC.QStripOf1 = database.GetInt(Constants.PNCDataAdd.QStripOf1);
                                lcPNC.QStripOf3 = database.GetInt(Constants.PNCDataAdd.QStripOf3);
                                lcPNC.QStripOf5 = database.GetInt(Constants.PNCDataAdd.QStripOf5);
                                lcPNC.StripOf1 = database.GetMoney(Constants.PNCDataAdd.StripOf1);
                                lcPNC.StripOf3 = database.GetMoney(Constants.PNCDataAdd.StripOf3);
                                lcPNC.StripOf5 = database.GetMoney(Constants.PNCDataAdd.StripOf5);
                                lcPNC.UserNotes = database.GetString(Constants.PNCDataAdd.UserNotes);
                                lcPNC.PurchaseDate1 = database.GetDateTime(Constants.PNCDataAdd.PurchaseDate1);
                                lcPNC.PurchasePrice1 = database.GetMoney(Constants.PNCDataAdd.PurchasePrice1);
                                lcPNC.SellDate1 = database.GetDateTime(Constants.PNCDataAdd.SellDate1);
                                lcPNC.SellPrice1 = database.GetMoney(Constants.PNCDataAdd.SellPrice1);
                                lcPNC.PurchaseDate3 = database.GetDateTime(Constants.PNCDataAdd.PurchaseDate3);
                                lcPNC.PurchasePrice3 = database.GetMoney(Constants.PNCDataAdd.PurchasePrice3);
                                lcPNC.SellDate3 = database.GetDateTime(Constants.PNCDataAdd.SellDate3);
                                lcPNC.SellPrice3 = database.GetMoney(SlotCount);
                                lcPNC.PurchaseDate5 = database.GetDateTime(Constants.PNCDataAdd.PurchaseDate5);
                                lcPNC.PurchasePrice5 = database.GetMoney(Constants.PNCDataAdd.PurchasePrice5);
                                lcPNC.SellDate5 = database.GetDateTime(Constants.PNCDataAdd.SellDate5);
                                lcPNC.SellPrice5 = database.GetMoney(Constants.PNCDataAdd.SellPrice5);
                                lcPNC.SID = database.GetShort(Constants.PNCDataAdd.SID);
                                lcPNC.UpdateTS = database.GetDateTime(Constants.PNCDataAdd.UpdateTS);
                                lcPNC.PNCNet = database.GetMoney(Constants.PNCDataAdd.PNCNet);
                                lcPNC.Image = database.GetString(Constants.PNCDataAdd.Image);
                                lcPNC.Location = database.GetString(Constants.PNCDataAdd.Location);
                                plateNumberCoils[lcIndex++] = lcPNC;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Plate number blocks use the same key and walk. Each record has parallel H and NH
                // sets of quantity, value, purchase and sell columns, read into the properties
                // with those suffixes.
                FASetTable(Stamp.DTACommands.UDPNB);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(Constants.PNBData.MinkusNumber).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(Constants.PNBData.SvcBrNumber).Equals(lcKeyValues[1]))
                            {
                                plateNumberBlocks.Add(new Stamp.PlateNumberBlock());
                                // Add, fill and store back at lcIndex, as for the other child
                                // tables; the final store advances lcIndex for the next matching
                                // record.
                                lcPNB = plateNumberBlocks[lcIndex];
                                lcPNB.Minkus = lcKeyValues[0].ToString();
                                lcPNB.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcPNB.Notes = database.GetString(Constants.PNBDataAdd.Notes);
                                lcPNB.PlateNumber = database.GetString(Constants.PNBDataAdd.PlateNumber);
                                lcPNB.UserNotes = database.GetString(Constants.PNBDataAdd.UserNotes);
                                lcPNB.VFHQty = database.GetInt(Constants.PNBDataAdd.VFHQty);
                                lcPNB.VFHVal = database.GetMoney(Constants.PNBDataAdd.VFHVal);
                                lcPNB.VFNHQty = database.GetInt(Constants.PNBDataAdd.VFNHQty);
                                lcPNB.VFNHVal = database.GetMoney(Constants.PNBDataAdd.VFNHVal);
                                lcPNB.PurchaseDateNH = database.GetDateTime(Constants.PNBDataAdd.PurchaseDateNH);
                                lcPNB.PurchasePriceNH = database.GetMoney(Constants.PNBDataAdd.PurchasePriceNH);
                                lcPNB.SellDateNH = database.GetDateTime(Constants.PNBDataAdd.SellDateNH);
                                lcPNB.SellPriceNH = database.GetMoney(Constants.PNBDataAdd.SellPriceNH);
                                lcPNB.PurchaseDateH = database.GetDateTime(Constants.PNBDataAdd.PurchaseDateH);
                                lcPNB.PurchasePriceH = database.GetMoney(Constants.PNBDataAdd.PurchasePriceH);
                                lcPNB.SellDateH = database.GetDateTime(Constants.PNBDataAdd.SellDateH);
                                lcPNB.SellPriceH = database.GetMoney(Constants.PNBDataAdd.SellPriceH);
                                lcPNB.SID = database.GetShort(Constants.PNBDataAdd.SID);
                                lcPNB.UpdateTS = database.GetDateTime(Constants.PNBDataAdd.UpdateTS);
                                lcPNB.PNBNet = database.GetMoney(Constants.PNBDataAdd.PNBNet);
                                lcPNB.Image = database.GetString(Constants.PNBDataAdd.Image);
                                lcPNB.Location = database.GetString(Constants.PNBDataAdd.Location);
                                plateNumberBlocks[lcIndex++] = lcPNB;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Custom fields use the same key and walk; each matching record becomes one
                // UDCustom entry in customFields.
                FASetTable(Stamp.DTACommands.UDCustom);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(Constants.CustomData.MinkusNumber).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(Constants.CustomData.SvcBrNumber).Equals(lcKeyValues[1]))
                            {
                                customFields.Add(new Stamp.UDCustom());
                                lcUDC = customFields[lcIndex];
                                lcUDC.Minkus = lcKeyValues[0].ToString();
                                lcUDC.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                // The stored byte is cast straight to Constants.UserDataType, and
                                // a C# enum cast accepts any byte value, including one with no
                                // named member. All of the typed value columns (bool, money, date,
                                // double, long, string) are read whatever Type holds.
                                lcUDC.Type = (Constants.UserDataType)database.GetByte(Constants.CustomAdd.DataType);
                                lcUDC.BoolValue = database.GetBool(Constants.CustomAdd.BoolValue);
                                lcUDC.CurValue = database.GetMoney(Constants.CustomAdd.CurValue);
                                lcUDC.DateValue = database.GetDateTime(Constants.CustomAdd.DateValue);
                                lcUDC.DblValue = database.GetDouble(Constants.CustomAdd.DblValue);
                                lcUDC.FieldName = database.GetString(Constants.CustomAdd.FieldName);
                                lcUDC.IntValue = database.GetLong(Constants.CustomAdd.IntValue);
                                lcUDC.StringValue = database.GetString(Constants.CustomAdd.CatValue);
                                lcUDC.UpdateTS = database.GetDateTime(Constants.CustomAdd.UpdateTS);
                                customFields[lcIndex++] = lcUDC;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // At most one comments record is read, with no walk, and it is used only when both
                // key parts match. Without a match, comments stays empty and commentDate keeps the
                // no-date value set at the start.
                FASetTable(Stamp.DTACommands.Comments);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    if (database.GetString(Constants.CommentsData.Minkus).Equals(lcKeyValues[0]))
                    {
                        if (database.GetInt(Constants.CommentsData.SvcBrNumber).Equals(lcKeyValues[1]))
                        {
                            Comments = database.GetString(Constants.CommentsAdd.Comments);
                            commentDate = database.GetDateTime(Constants.CommentsAdd.UpdateTS);
                        }
                    }
                }

                // Buy list entries are read through the FieldsWNT column set. The same set is used
                // for the PSL table below, so both tables are read with the same key, quantity,
                // grade and timestamp column positions.
                FASetTable(Stamp.DTACommands.PWL);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(FieldsWNT.Minkus).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(FieldsWNT.SequenceNum).Equals(lcKeyValues[1]))
                            {
                                pwlRecords.Add(new Stamp.BuyListEntry());
                                lcPWL = pwlRecords[lcIndex];
                                // Direct casts work because slot 0 holds the string read from the
                                // master row and slot 1 holds the boxed int lcSeqNum. A boxed
                                // value of any other type in slot 1 would make the (int) cast
                                // throw InvalidCastException, which the catch below would turn
                                // into a false result.
                                lcPWL.Minkus = (string)lcKeyValues[0];
                                lcPWL.SeqNum = (int)lcKeyValues[1];
                                lcPWL.BuyQty = database.GetInt(FieldsWNT.Quantity);
                                lcPWL.Grade = database.GetString(FieldsWNT.Grade);
                                lcPWL.TypeToBuy = database.GetString(FieldsWNT.TypeToBuy);
                                lcPWL.UpdateTS = database.GetDateTime(FieldsWNT.UpdateTS);
                                pwlRecords[lcIndex++] = lcPWL;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Sell list entries use the same walk as the buy list. Only the TypeToSell column
                // and the SellQty target differ.
                FASetTable(Stamp.DTACommands.PSL);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(FieldsWNT.Minkus).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(FieldsWNT.SequenceNum).Equals(lcKeyValues[1]))
                            {
                                pslRecords.Add(new Stamp.SellList());
                                // Same add, fill and store-back-by-index sequence, with lcIndex
                                // reset to 0 for this table just above.
                                lcPSL = pslRecords[lcIndex];
                                lcPSL.Minkus = (string)lcKeyValues[0];
                                lcPSL.SeqNum = (int)lcKeyValues[1];
                                lcPSL.SellQty = database.GetInt(FieldsWNT.Quantity);
                                lcPSL.Grade = database.GetString(FieldsWNT.Grade);
                                lcPSL.TypeToSell = database.GetString(FieldsWNT.TypeToSell);
                                lcPSL.UpdateTS = database.GetDateTime(FieldsWNT.UpdateTS);
                                pslRecords[lcIndex++] = lcPSL;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Reached only when every table above was read without an exception. This is the
                // only place isActive is set to true.
                isActive = true;
                lcResult = true;
            }
            catch (System.Exception ex)
            {
                lcResult = false;
                // lastError is a string-table entry followed by the exception's message. Lists
                // filled before the failure are not emptied again, and isActive stays false.
                lastError = Embedded.StringTable.GetString(55576) + ex.Message;
            }
            // Because the catch handles every System.Exception, this restore runs on both the
            // success and the failure path, so the caller gets its previous access mode back.
            database.Mode = lcDataAccess;
            return lcResult;
        }
    }
}
