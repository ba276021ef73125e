using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xceed.FileSystem;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Loads every piece of data for one catalog entry from the row currently under the cursor
        /// of the selected master table, so the caller must have positioned that row first. It
        /// returns true on success. On any exception it returns false with lastError set, and
        /// whatever was filled before the failure stays in place.
        /// </summary>
        private bool LoadStampData(bool byFenmenix)
        {
            bool lcResult = true;
            
            // Everything is reset before reading so no data from the previous entry survives. This
            // holds even if the load stops partway, because the lists below only ever grow from
            // empty.
            lastError = string.Empty;
            isActive = false;
            pwlRecords.Clear();
            pslRecords.Clear();
            firstDayCovers.Clear();
            plateNumberCoils.Clear();
            plateNumberBlocks.Clear();
            customFields.Clear();
            grades.Clear();
            comments = string.Empty;
            commentDate = Common.NoDate();
            haveSpi = false;
            spiImage = string.Empty;
            spiText = string.Empty;
            sequences.Clear();
            keywords.Clear();
            hasSupplied = false;
            Stamp.GradeData lcGD;
            Stamp.FirstDayCover lcFDC;
            Stamp.PlateNumberBlock lcPNB;
            Stamp.PlateNumberCoil lcPNC;
            Stamp.UDCustom lcUDC;
            Stamp.BuyListEntry lcPWL;
            Stamp.SellList lcPSL;
            bool lcContinue;
            int lcIndex;

            // The caller's access mode is saved here and restored just before returning. Every
            // exception is caught below, so the restore runs on both the success and the failure
            // path.
            DatabaseManager.DataAccess lcDataAccess = database.Mode;
            database.Mode = DatabaseManager.DataAccess.Direct;
            try
            {
                if (byFenmenix)
                {
                    // Only the table is selected here; no key lookup is made. The values below
                    // come from whatever row that table is already on.
                    FASetTable(Stamp.DTACommands.UDMasterFenmenix);
                }
                else
                {
                    FASetTable(Stamp.DTACommands.UDMaster);
                }

                string lcMinkus = database.GetString(0);
                int lcSeqNum = database.GetInt(1);
                // This is the two-part key (Minkus, sequence number) reused for every per-entry
                // table below. Its second slot is overwritten for the standard lookup and put back
                // before the owner's tables are read.
                object[] lcKeyValues = { lcMinkus, lcSeqNum };
                // A one-part key for tables indexed by Minkus alone (special info and keyword
                // links). It copies the Minkus value, so later changes to slot 1 of the full key
                // do not affect it.
                object[] lcMiKeyValues = { lcKeyValues[0] };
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

                FASetTable(Stamp.DTACommands.SDMaster);
                lcIndex = 0;
                // Standard catalog data is always looked up with sequence number 1, whatever
                // sequence this entry has. The entry's own sequence is restored further down,
                // before any owner table is searched.
                lcKeyValues[1] = 1;
                // hasSupplied is true only when a standard row exists for this Minkus with
                // sequence 1. Special info is searched only in that case.
                if (database.DAFindKey(lcKeyValues))
                {
                    hasSupplied = true;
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
                    FASetTable(Stamp.DTACommands.SpecialInfo);

                    // The find can leave the cursor on a row whose key differs from the one asked
                    // for, so the Minkus is compared again before the row is trusted.
                    if (database.DAFindKey(lcMiKeyValues))
                    {
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            // Only the first matching special-info row is used.
                            haveSpi = true;
                            spiImage = database.GetString(2);
                            spiText = database.GetString(1);
                        }
                    }
                }
                else
                {
                    // Without a standard row, the standard fields are cleared so values from a
                    // previously loaded entry are not shown.
                    ClearSdMaster();
                }

                FASetTable(Stamp.DTACommands.KWMinkus);
                // Keywords are loaded in two passes. The first gathers every keyword id linked to
                // this Minkus. The second looks each id up in the keyword table. The link table's
                // cursor is finished with before the table is switched, which is why the ids are
                // collected first.
                List<Int32> lcKeywordIds = new List<Int32>();
                if (database.DAFindKey(lcMiKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        // The walk stops at the first row whose Minkus differs, so it relies on
                        // link rows for one Minkus being contiguous in key order.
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
                if (lcKeywordIds.Count > 0)
                {
                    object[] lcKWMiKeyValues = new object[1];
                    FASetTable(Stamp.DTACommands.KeyWord);
                    lcIndex = 0;
                    while (lcIndex < lcKeywordIds.Count)
                    {
                        lcKWMiKeyValues[0] = lcKeywordIds[lcIndex];
                        // An id with no keyword row is skipped without error. The keyword list can
                        // therefore be shorter than the id list.
                        if (database.DAFindKey(lcKWMiKeyValues))
                        {
                            keywords.Add(database.GetString(1));
                        }
                        lcIndex += 1;
                    }
                }

                // The entry's own sequence number goes back into the shared key here. Every table
                // from here on must be read with it, so this line has to stay ahead of the grade
                // lookup.
                lcKeyValues[1] = lcSeqNum;
                FASetTable(Stamp.DTACommands.GradeData);
                // lcIndex is the slot of the record just added. It restarts at 0 for each table,
                // which only works because every list was cleared at the top.
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        // Rows are read while both key parts match, and reading stops at the first
                        // mismatch or at the end of the index. For example, with key (X, 3) the
                        // rows (X,3), (X,3), (X,4) give two grades. This assumes the table is
                        // ordered on Minkus then sequence.
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            // The boxed sequence in the key must be an int. Int32.Equals(object)
                            // returns false for a boxed value of any other numeric type, which
                            // would silently load nothing.
                            if (database.GetInt(1).Equals(lcKeyValues[1]))
                            {
                                // A blank record is added, copied out, filled, and stored back at
                                // the same index. If the element type is a value type, filling the
                                // copy alone would not change the list.
                                grades.Add(new Stamp.GradeData());
                                lcGD = grades[lcIndex];
                                lcGD.Minkus = lcKeyValues[0].ToString();
                                // The key slot holds a boxed int, so the round trip through text
                                // gives back the same sequence number.
                                lcGD.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcGD.InternalName = database.GetString(2);
                                lcGD.PurchaseDate = database.GetDateTime(5);
                                lcGD.PurchasePrice = database.GetMoney(6);
                                lcGD.Quantity = database.GetInt(3);
                                lcGD.SellDate = database.GetDateTime(7);
                                lcGD.SellPrice = database.GetMoney(8);
                                lcGD.StampsPerGrade = database.GetShort(9);
                                lcGD.UserValue = database.GetMoney(4);
                                lcGD.UpdateTS = database.GetDateTime(10);
                                lcGD.MarketValue = database.GetMoney(11);
                                lcGD.NetValue = database.GetMoney(12);
                                lcGD.StampQty = database.GetInt(13);
                                lcGD.Comments = database.GetString(14);
                                lcGD.Location = database.GetString(15);
                                grades[lcIndex++] = lcGD;

                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }
                // First day covers use the same key and the same contiguous-run walk as grades.
                // The key keeps the entry's own sequence from the grade step.
                FASetTable(Stamp.DTACommands.FDC);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(1).Equals(lcKeyValues[1]))
                            {
                                firstDayCovers.Add(new Stamp.FirstDayCover());
                                lcFDC = firstDayCovers[lcIndex];
                                lcFDC.Minkus = lcKeyValues[0].ToString();
                                lcFDC.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcFDC.Comments = database.GetString(6);
                                lcFDC.DayIssued = database.GetString(4);
                                lcFDC.Description = database.GetString(3);
                                lcFDC.FDCMaker = database.GetString(5);
                                lcFDC.FDCNumber = database.GetString(2);
                                lcFDC.FDCValue = database.GetMoney(7);
                                lcFDC.Quantity = database.GetInt(8);
                                lcFDC.PurchaseDate = database.GetDateTime(10);
                                lcFDC.PurchasePrice = database.GetMoney(11);
                                lcFDC.SellDate = database.GetDateTime(12);
                                lcFDC.SellPrice = database.GetMoney(13);
                                lcFDC.UpdateTS = database.GetDateTime(14);
                                // The net value is read from an earlier column than the purchase
                                // and sale fields, so the column positions do not follow the field
                                // order.
                                lcFDC.FDCNet = database.GetMoney(9);
                                lcFDC.Image = database.GetString(15);
                                lcFDC.Location = database.GetString(16);
                                firstDayCovers[lcIndex++] = lcFDC;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Plate number coil rows carry three strip sizes (1, 3 and 5). Each size has its
                // own quantity, value, purchase and sale columns, and the column groups are laid
                // out by field type, not by size.
                FASetTable(Stamp.DTACommands.UDPNC);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(1).Equals(lcKeyValues[1]))
                            {
                                plateNumberCoils.Add(new Stamp.PlateNumberCoil());
                                lcPNC = plateNumberCoils[lcIndex];
                                lcPNC.Minkus = lcKeyValues[0].ToString();
                                lcPNC.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcPNC.Notes = database.GetString(4);
                                lcPNC.PlateNumber = database.GetString(3);
                                lcPNC.QStripOf1 = database.GetInt(8);
                                lcPNC.QStripOf3 = database.GetInt(9);
                                lcPNC.QStripOf5 = database.GetInt(10);
                                lcPNC.StripOf1 = database.GetMoney(5);
                                lcPNC.StripOf3 = database.GetMoney(6);
                                lcPNC.StripOf5 = database.GetMoney(7);
                                lcPNC.UserNotes = database.GetString(12);
                                lcPNC.PurchaseDate1 = database.GetDateTime(13);
                                lcPNC.PurchasePrice1 = database.GetMoney(16);
                                lcPNC.SellDate1 = database.GetDateTime(19);
                                lcPNC.SellPrice1 = database.GetMoney(22);
                                lcPNC.PurchaseDate3 = database.GetDateTime(14);
                                lcPNC.PurchasePrice3 = database.GetMoney(17);
                                lcPNC.SellDate3 = database.GetDateTime(20);
                                lcPNC.SellPrice3 = database.GetMoney(SlotCount);
                                lcPNC.PurchaseDate5 = database.GetDateTime(15);
                                lcPNC.PurchasePrice5 = database.GetMoney(18);
                                lcPNC.SellDate5 = database.GetDateTime(21);
                                lcPNC.SellPrice5 = database.GetMoney(24);
                                lcPNC.SID = database.GetShort(2);
                                lcPNC.UpdateTS = database.GetDateTime(25);
                                lcPNC.PNCNet = database.GetMoney(11);
                                lcPNC.Image = database.GetString(26);
                                lcPNC.Location = database.GetString(27);
                                plateNumberCoils[lcIndex++] = lcPNC;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Plate number block rows keep separate figures for hinged and never-hinged
                // blocks. As with the coils, the columns are grouped by field type.
                FASetTable(Stamp.DTACommands.UDPNB);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(1).Equals(lcKeyValues[1]))
                            {
                                plateNumberBlocks.Add(new Stamp.PlateNumberBlock());
                                lcPNB = plateNumberBlocks[lcIndex];
                                lcPNB.Minkus = lcKeyValues[0].ToString();
                                lcPNB.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcPNB.Notes = database.GetString(4);
                                lcPNB.PlateNumber = database.GetString(3);
                                lcPNB.UserNotes = database.GetString(10);
                                lcPNB.VFHQty = database.GetInt(7);
                                lcPNB.VFHVal = database.GetMoney(5);
                                lcPNB.VFNHQty = database.GetInt(8);
                                lcPNB.VFNHVal = database.GetMoney(6);
                                lcPNB.PurchaseDateNH = database.GetDateTime(12);
                                lcPNB.PurchasePriceNH = database.GetMoney(14);
                                lcPNB.SellDateNH = database.GetDateTime(16);
                                lcPNB.SellPriceNH = database.GetMoney(18);
                                lcPNB.PurchaseDateH = database.GetDateTime(11);
                                lcPNB.PurchasePriceH = database.GetMoney(13);
                                lcPNB.SellDateH = database.GetDateTime(15);
                                lcPNB.SellPriceH = database.GetMoney(17);
                                lcPNB.SID = database.GetShort(2);
                                lcPNB.UpdateTS = database.GetDateTime(19);
                                lcPNB.PNBNet = database.GetMoney(9);
                                lcPNB.Image = database.GetString(20);
                                lcPNB.Location = database.GetString(21);
                                plateNumberBlocks[lcIndex++] = lcPNB;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Each custom field row stores one value per data type. The type byte says which
                // of them applies, and the cast assumes the stored byte is a defined UserDataType
                // member.
                FASetTable(Stamp.DTACommands.UDCustom);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(1).Equals(lcKeyValues[1]))
                            {
                                customFields.Add(new Stamp.UDCustom());
                                lcUDC = customFields[lcIndex];
                                lcUDC.Minkus = lcKeyValues[0].ToString();
                                lcUDC.SeqNum = int.Parse(lcKeyValues[1].ToString());
                                lcUDC.Type = (Constants.UserDataType)database.GetByte(3);
                                lcUDC.BoolValue = database.GetBool(7);
                                lcUDC.CurValue = database.GetMoney(8);
                                lcUDC.DateValue = database.GetDateTime(5);
                                lcUDC.DblValue = database.GetDouble(9);
                                lcUDC.FieldName = database.GetString(2);
                                lcUDC.IntValue = database.GetLong(6);
                                lcUDC.StringValue = database.GetString(4);
                                lcUDC.UpdateTS = database.GetDateTime(10);
                                customFields[lcIndex++] = lcUDC;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // Only one comment row per entry is read, with no loop. A second matching row
                // would be ignored.
                FASetTable(Stamp.DTACommands.Comments);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    // The key is compared again because the find may stop on a neighbouring row.
                    // With no match, the comment stays empty and the date stays at
                    // Common.NoDate().
                    if (database.GetString(0).Equals(lcKeyValues[0]))
                    {
                        if (database.GetInt(1).Equals(lcKeyValues[1]))
                        {
                            Comments = database.GetString(2);
                            commentDate = database.GetDateTime(3);
                        }
                    }
                }

                FASetTable(Stamp.DTACommands.PWL);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(1).Equals(lcKeyValues[1]))
                            {
                                pwlRecords.Add(new Stamp.BuyListEntry());
                                lcPWL = pwlRecords[lcIndex];
                                // Direct casts are used here instead of parsing. They need slot 0
                                // to hold a string and slot 1 to hold an int, which the earlier
                                // assignments guarantee.
                                lcPWL.Minkus = (string)lcKeyValues[0];
                                lcPWL.SeqNum = (int)lcKeyValues[1];
                                lcPWL.BuyQty = database.GetInt(3);
                                lcPWL.Grade = database.GetString(2);
                                lcPWL.TypeToBuy = database.GetString(4);
                                lcPWL.UpdateTS = database.GetDateTime(5);
                                pwlRecords[lcIndex++] = lcPWL;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // The sell list is read the same way as the want list, one record per matching row
                // in key order.
                FASetTable(Stamp.DTACommands.PSL);
                lcIndex = 0;
                if (database.DAFindKey(lcKeyValues))
                {
                    lcContinue = true;
                    while (lcContinue)
                    {
                        if (database.GetString(0).Equals(lcKeyValues[0]))
                        {
                            if (database.GetInt(1).Equals(lcKeyValues[1]))
                            {
                                pslRecords.Add(new Stamp.SellList());
                                lcPSL = pslRecords[lcIndex];
                                lcPSL.Minkus = (string)lcKeyValues[0];
                                lcPSL.SeqNum = (int)lcKeyValues[1];
                                lcPSL.SellQty = database.GetInt(3);
                                lcPSL.Grade = database.GetString(2);
                                lcPSL.TypeToSell = database.GetString(4);
                                lcPSL.UpdateTS = database.GetDateTime(5);
                                pslRecords[lcIndex++] = lcPSL;
                                lcContinue = database.DANextKey();
                                continue;
                            }
                        }
                        lcContinue = false;
                    }
                }

                // isActive becomes true only after every table has been read without an exception.
                // Callers can use it to tell a complete load from a partial one.
                isActive = true;
                lcResult = true;
            }
            catch (System.Exception ex)
            {
                lcResult = false;
                // The message starts with a localized prefix from the string table, followed by
                // the exception text.
                lastError = Embedded.StringTable.GetString(55576) + ex.Message;
            }
            database.Mode = lcDataAccess;
            return lcResult;
        }
    }
}
