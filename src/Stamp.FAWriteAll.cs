/*
 * Saves one stamp's full in-memory record set to the open database: the master row, an optional
 * comments row, then one row for each entry in the first day cover, plate number block, plate
 * number coil, grade, buy-list, sell-list and custom field lists. Every table is written with the
 * same cycle: FASetTable for the table, then, for each row, DANewRecord, a run of AddValue calls
 * and DAInsert. Each child row repeats master.Minkus and master.SeqNum, which tie it to the master
 * row. The database's Mode and DTAIndex are shared state; they are saved on entry, Mode is forced
 * to Direct for the writes, and both are put back before returning. Exceptions do not reach the
 * caller; they become a false result and a message in lastError.
 */
using System;

namespace SyvoTo {
    public partial class Stamp
    {
        /// <summary>
        /// Returns true when every insert ran without an exception, and false otherwise; on false
        /// the reason is in lastError. The master object's flags may be changed in memory before it
        /// is written, so callers see the normalized values afterwards.
        /// </summary>
        public bool FAWriteAll()
        {
            // Starts true, and only the catch block sets it to false, so reaching the end of the
            // try block means success.
            bool FAWriteAll = true;
            // Cleared first so a caller that gets true never reads a message left over from an
            // earlier failed call.
            lastError = string.Empty;
            // Mode and DTAIndex are captured before anything changes them, so the restore at the
            // end can put the database back as the caller had it.
            DatabaseManager.DataAccess FOldMode = database.Mode;
            int oldIndex = database.DTAIndex;
            // Everything from validation through the last custom field insert sits in one try, so
            // any failure, including the checks just below, ends up in the same catch and the same
            // ERR94 message.
            try
            {
                // Nothing is written unless the database reports it is open; the thrown message is
                // later prefixed in the catch.
                if (!database.Opened)
                {
                    throw new Exception("ERR92:  Correct file not opened.");
                }
                // Every entry of TableIndexes from 0 to SlotCount - 1 must be zero or more; the
                // first negative one stops the whole write before any row is added. When SlotCount
                // is 0 the loop is skipped and no key is checked.
                for (int i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0)
                    {
                        throw new Exception("ERR93:  Bad Key.");
                    }
                }

                // All inserts below run in Direct mode; the caller's mode is only put back after
                // the catch.
                database.Mode = DatabaseManager.DataAccess.Direct;

                FASetTable(DTACommands.UDMaster);

                // Each row follows the same order: DANewRecord first, then the field values, then
                // DAInsert, which commits that row before the next one starts.
                database.DANewRecord();

                
                // A stamp that is not inventoried is written with Modified and Custom cleared and
                // PriceMod at zero, whatever they held before. These assignments change master
                // itself, not just the stored row.
                if (!master.Inventoried)
                {
                    master.Modified = false;
                    master.Custom = false;
                    master.PriceMod = 0;
                }

                // Runs after the block above, so it wins. For example, a record with Minkus "ZC12"
                // and Inventoried false is first cleared, then leaves here with Custom and
                // Inventoried true, Modified false and PriceMod 0. A null Minkus throws here and
                // makes the method return false. StartsWith with a plain string argument compares
                // by the current culture.
                if (master.Minkus.StartsWith("ZC"))
                {
                    master.Custom = true;
                    master.Inventoried = true;
                    master.Modified = false;
                    master.PriceMod = 0;
                }
                
                // The master row is filled field by field from master. The values written for
                // InvFlag, CustomFlag, Modified and PriceMod are the ones normalized above.
                database.AddValue(Constants.StampData.Category1, master.AltCat1);
                database.AddValue(Constants.StampData.Category2, master.AltCat2);
                database.AddValue(Constants.StampData.Category3, master.AltCat3);
                database.AddValue(Constants.StampData.Category4, master.AltCat4);
                database.AddValue(Constants.StampData.CategoryCode, master.Category);
                database.AddValue(Constants.StampData.CustomFlag, master.Custom);
                database.AddValue(Constants.StampData.DenomColor, master.DenomColor);
                database.AddValue(Constants.StampData.Description, master.Description);
                database.AddValue(Constants.StampData.DesignType, master.DesignType);
                database.AddValue(Constants.StampData.DOI, master.DOI);
                database.AddValue(Constants.StampData.FDCImage, master.FDCImage);
                // The extra true argument is passed for the value and price fields in this method,
                // and not for the text, flag or count fields.
                database.AddValue(Constants.StampData.FDCValue, master.FDCValue, true);
                database.AddValue(Constants.StampData.H2OMark, master.H2O);
                database.AddValue(Constants.StampData.Height, master.Height);
                database.AddValue(Constants.StampData.Image1, master.Image1);
                database.AddValue(Constants.StampData.Image2, master.Image2);
                database.AddValue(Constants.StampData.Image3, master.Image3);
                database.AddValue(Constants.StampData.Image4, master.Image4);
                database.AddValue(Constants.StampData.InvFlag, master.Inventoried);
                database.AddValue(Constants.StampData.Location, master.Location);
                database.AddValue(Constants.StampData.LockPricing, master.LockPricing);
                database.AddValue(Constants.StampData.LPMintValue, master.LPMintValue, true);
                database.AddValue(Constants.StampData.LPUsedValue, master.LPUsedValue, true);
                database.AddValue(Constants.StampData.MainVariety, master.MainVariety);
                // The Minkus number and SeqNum written here are the same values copied into every
                // child row below.
                database.AddValue(Constants.StampData.MinkusNumber, master.Minkus);
                database.AddValue(Constants.StampData.MintValue, master.MintValue, true);
                database.AddValue(Constants.StampData.MNHReducer, master.MNHReducer);
                database.AddValue(Constants.StampData.NHPercent, master.NHPercent);
                database.AddValue(Constants.StampData.NoNHV, master.NoNHV);
                database.AddValue(Constants.StampData.NVFDC, master.NVFDC, true);
                database.AddValue(Constants.StampData.NVGrades, master.NVGrades, true);
                database.AddValue(Constants.StampData.NVPNBH1, master.NVPNB1, true);
                database.AddValue(Constants.StampData.NVPNBH2, master.NVPNB2, true);
                database.AddValue(Constants.StampData.NVPNBTot, master.NVPNBT, true);
                database.AddValue(Constants.StampData.NVPNCH1, master.NVPNC1, true);
                database.AddValue(Constants.StampData.NVPNCH2, master.NVPNC2, true);
                database.AddValue(Constants.StampData.NVPNCH3, master.NVPNC3, true);
                database.AddValue(Constants.StampData.NVPNCTot, master.NVPNCT, true);
                database.AddValue(Constants.StampData.PBSize, master.PBSize);
                database.AddValue(Constants.StampData.PBMintValue, master.PBMintValue, true);
                database.AddValue(Constants.StampData.PBUsedValue, master.PBUsedValue, true);
                database.AddValue(Constants.StampData.Perf, master.Perf);
                database.AddValue(Constants.StampData.QCFDC, master.QCFDC);
                database.AddValue(Constants.StampData.QCGrades, master.QCGrades);
                database.AddValue(Constants.StampData.QCPNBH1, master.QCPNB1);
                database.AddValue(Constants.StampData.QCPNBH2, master.QCPNB2);
                database.AddValue(Constants.StampData.QCPNBTot, master.QCPNBT);
                database.AddValue(Constants.StampData.QCPNCH1, master.QCPNC1);
                database.AddValue(Constants.StampData.QCPNCH2, master.QCPNC2);
                database.AddValue(Constants.StampData.QCPNCH3, master.QCPNC3);
                database.AddValue(Constants.StampData.QCPNCTot, master.QCPNCT);
                database.AddValue(Constants.StampData.QCPSL, master.QCPSL);
                database.AddValue(Constants.StampData.QCPWL, master.QCPWL);
                database.AddValue(Constants.StampData.QtyIssued, master.QtyIssued);
                database.AddValue(Constants.StampData.RCFDC, master.RCFDC);
                database.AddValue(Constants.StampData.RCGrades, master.RCGrades);
                database.AddValue(Constants.StampData.RCPNB, master.RCPNB);
                database.AddValue(Constants.StampData.RCPNC, master.RCPNC);
                database.AddValue(Constants.StampData.RCPSL, master.RCPSL);
                database.AddValue(Constants.StampData.RCPWL, master.RCPWL);
                database.AddValue(Constants.StampData.SCGrades, master.SCGrades);
                database.AddValue(Constants.StampData.Fenmenix, master.Fenmenix);
                database.AddValue(Constants.StampData.FenmenixMixed, master.FenmenixMixed);
                database.AddValue(Constants.StampData.User1Value, master.Extra1Value, true);
                database.AddValue(Constants.StampData.User2Value, master.Extra2Value, true);
                database.AddValue(Constants.StampData.User3Value, master.Extra3Value, true);
                database.AddValue(SlotCount, master.Extra4Value, true);
                database.AddValue(Constants.StampData.SeqNumber, master.SeqNum);
                database.AddValue(Constants.StampData.ShS, master.SHSize);
                database.AddValue(Constants.StampData.SHValue, master.SHValue, true);
                database.AddValue(Constants.StampData.UpdateTS, master.UpdateTS);
                database.AddValue(Constants.StampData.UsedValue, master.UsedValue, true);
                database.AddValue(Constants.StampData.User1Cat, master.UserCat1);
                database.AddValue(Constants.StampData.User2Cat, master.UserCat2);
                database.AddValue(Constants.StampData.User3Cat, master.UserCat3);
                database.AddValue(Constants.StampData.User4Cat, master.UserCat4);
                database.AddValue(Constants.StampData.Width, master.Width);
                database.AddValue(Constants.StampData.XRef, master.XRef);
                database.AddValue(Constants.StampData.Year, master.Year);
                // From here on the fields come from Constants.UDMasterAdd rather than
                // Constants.StampData, but they still belong to the same master row opened by
                // DANewRecord above.
                database.AddValue(Constants.UDMasterAdd.Modified, master.Modified);
                database.AddValue(Constants.UDMasterAdd.NPPFDC, master.NPPFDC, true);
                database.AddValue(Constants.UDMasterAdd.NPPGRD, master.NPPGRD, true);
                database.AddValue(Constants.UDMasterAdd.NPPPNB, master.NPPPNB, true);
                database.AddValue(Constants.UDMasterAdd.NPPPNC, master.NPPPNC, true);
                database.AddValue(Constants.UDMasterAdd.NSPFDC, master.NSPFDC, true);
                database.AddValue(Constants.UDMasterAdd.NSPGRD, master.NSPGRD, true);
                database.AddValue(Constants.UDMasterAdd.NSPPNB, master.NSPPNB, true);
                database.AddValue(Constants.UDMasterAdd.NSPPNC, master.NSPPNC, true);
                database.AddValue(Constants.UDMasterAdd.ANPFDC, master.ANPFDC, true);
                database.AddValue(Constants.UDMasterAdd.ANPGRD, master.ANPGRD, true);
                database.AddValue(Constants.UDMasterAdd.ANPPNB, master.ANPPNB, true);
                database.AddValue(Constants.UDMasterAdd.ANPPNC, master.ANPPNC, true);
                database.AddValue(Constants.UDMasterAdd.PriceMod, master.PriceMod);

                // Commits the master row before any child table is selected.
                database.DAInsert();

                // A comments row is added only when the text is non-empty; an empty string writes
                // nothing, and a null comments value throws and ends in the catch.
                if (comments.Length  > 0)
                {
                    FASetTable(DTACommands.Comments);

                    database.DANewRecord();

                    // The comments row carries only the text plus the Minkus, SeqNum and UpdateTS
                    // of the master, so it is matched to its stamp by those values.
                    database.AddValue(Constants.CommentsAdd.Comments, comments);
                    database.AddValue(Constants.CommentsAdd.Minkus, master.Minkus);
                    database.AddValue(Constants.CommentsAdd.SvcBrNumber, master.SeqNum);
                    database.AddValue(Constants.CommentsAdd.UpdateTS, master.UpdateTS);

                    database.DAInsert();
                }

                // FASetTable is called even when the list below is empty; an empty list then
                // writes no FDC rows.
                FASetTable(DTACommands.FDC);

                FirstDayCover aFDC;

                // One FDC row per list entry, written in list order.
                for (int i = 0; i < firstDayCovers.Count; i++)
                {
                    database.DANewRecord();
                    aFDC = firstDayCovers[i];
                    database.AddValue(Constants.FDCDataAdd.Comments, aFDC.Comments);
                    database.AddValue(Constants.FDCDataAdd.DayIssued, aFDC.DayIssued);
                    database.AddValue(Constants.FDCDataAdd.Description, aFDC.Description);
                    database.AddValue(Constants.FDCDataAdd.FDCMaker, aFDC.FDCMaker);
                    database.AddValue(Constants.FDCDataAdd.FDCNumber, aFDC.FDCNumber);
                    database.AddValue(Constants.FDCDataAdd.FDCValue, aFDC.FDCValue, true);
                    // Minkus and SvcBrNumber come from master, not from the cover object, so every
                    // cover row points at the stamp being saved.
                    database.AddValue(Constants.FDCDataAdd.Minkus, master.Minkus);
                    database.AddValue(Constants.FDCDataAdd.PurchaseDate, aFDC.PurchaseDate);
                    database.AddValue(Constants.FDCDataAdd.PurchasePrice, aFDC.PurchasePrice, true);
                    database.AddValue(Constants.FDCDataAdd.Quantity, aFDC.Quantity);
                    database.AddValue(Constants.FDCDataAdd.SellDate, aFDC.SellDate);
                    database.AddValue(Constants.FDCDataAdd.SellPrice, aFDC.SellPrice, true);
                    database.AddValue(Constants.FDCDataAdd.SvcBrNumber, master.SeqNum);
                    database.AddValue(Constants.FDCDataAdd.UpdateTS, aFDC.UpdateTS);
                    database.AddValue(Constants.FDCDataAdd.FDCNet, aFDC.FDCNet, true);
                    database.AddValue(Constants.FDCDataAdd.Image, aFDC.Image);
                    database.AddValue(Constants.FDCDataAdd.Location, aFDC.Location);
                    database.DAInsert();
                }

                // Plate number blocks follow the same pattern: the table is selected once, then
                // one row is inserted per list entry.
                FASetTable(DTACommands.UDPNB);

                PlateNumberBlock aPNB;

                // Each block row stores separate purchase and sale dates and prices for the NH and
                // H variants, next to the VF quantities and values.
                for (int i = 0; i < plateNumberBlocks.Count; i++)
                {
                    database.DANewRecord();
                    aPNB = plateNumberBlocks[i];
                    database.AddValue(Constants.PNBDataAdd.Minkus, master.Minkus);
                    database.AddValue(Constants.PNBDataAdd.Notes, aPNB.Notes);
                    database.AddValue(Constants.PNBDataAdd.PlateNumber, aPNB.PlateNumber);
                    database.AddValue(Constants.PNBDataAdd.PurchaseDateNH, aPNB.PurchaseDateNH);
                    database.AddValue(Constants.PNBDataAdd.PurchasePriceNH, aPNB.PurchasePriceNH, true);
                    database.AddValue(Constants.PNBDataAdd.SellDateNH, aPNB.SellDateNH);
                    database.AddValue(Constants.PNBDataAdd.SellPriceNH, aPNB.SellPriceNH, true);
                    database.AddValue(Constants.PNBDataAdd.PurchaseDateH, aPNB.PurchaseDateH);
                    database.AddValue(Constants.PNBDataAdd.PurchasePriceH, aPNB.PurchasePriceH, true);
                    database.AddValue(Constants.PNBDataAdd.SellDateH, aPNB.SellDateH);
                    database.AddValue(Constants.PNBDataAdd.SellPriceH, aPNB.SellPriceH, true);
                    database.AddValue(Constants.PNBDataAdd.SvcBrNumber, master.SeqNum);
                    database.AddValue(Constants.PNBDataAdd.SID, aPNB.SID);
                    database.AddValue(Constants.PNBDataAdd.UpdateTS, aPNB.UpdateTS);
                    database.AddValue(Constants.PNBDataAdd.UserNotes, aPNB.UserNotes);
                    database.AddValue(Constants.PNBDataAdd.VFHQty, aPNB.VFHQty);
                    database.AddValue(Constants.PNBDataAdd.VFHVal, aPNB.VFHVal, true);
                    database.AddValue(Constants.PNBDataAdd.VFNHQty, aPNB.VFNHQty);
                    database.AddValue(Constants.PNBDataAdd.VFNHVal, aPNB.VFNHVal, true);
                    database.AddValue(Constants.PNBDataAdd.PNBNet, aPNB.PNBNet, true);
                    database.AddValue(Constants.PNBDataAdd.Image, aPNB.Image);
                    database.AddValue(Constants.PNBDataAdd.Location, aPNB.Location);
                    database.DAInsert();
                }

                // Plate number coils are written next, one row per entry in plateNumberCoils.
                FASetTable(DTACommands.UDPNC);

                PlateNumberCoil aPNC;

                // Each coil row holds three parallel sets of date, price and quantity fields, for
                // strips of 1, 3 and 5.
                for (int i = 0; i < plateNumberCoils.Count; i++)
                {
                    database.DANewRecord();
                    aPNC = plateNumberCoils[i];
                    database.AddValue(Constants.PNCDataAdd.Minkus, master.Minkus);
                    database.AddValue(Constants.PNCDataAdd.Notes, aPNC.Notes);
                    database.AddValue(Constants.PNCDataAdd.PlateNumber, aPNC.PlateNumber);
                    database.AddValue(Constants.PNCDataAdd.PurchaseDate1, aPNC.PurchaseDate1);
                    database.AddValue(Constants.PNCDataAdd.PurchaseDate3, aPNC.PurchaseDate3);
                    database.AddValue(Constants.PNCDataAdd.PurchaseDate5, aPNC.PurchaseDate5);
                    database.AddValue(Constants.PNCDataAdd.PurchasePrice1, aPNC.PurchasePrice1, true);
                    database.AddValue(Constants.PNCDataAdd.PurchasePrice3, aPNC.PurchasePrice3, true);
                    database.AddValue(Constants.PNCDataAdd.PurchasePrice5, aPNC.PurchasePrice5, true);
                    database.AddValue(Constants.PNCDataAdd.QStripOf1, aPNC.QStripOf1);
                    database.AddValue(Constants.PNCDataAdd.QStripOf3, aPNC.QStripOf3);
                    database.AddValue(Constants.PNCDataAdd.QStripOf5, aPNC.QStripOf5);
                    database.AddValue(Constants.PNCDataAdd.SellDate1, aPNC.SellDate1);
                    database.AddValue(Constants.PNCDataAdd.SellDate3, aPNC.SellDate3);
                    database.AddValue(Constants.PNCDataAdd.SellDate5, aPNC.SellDate5);
                    database.AddValue(Constants.PNCDataAdd.SellPrice1, aPNC.SellPrice1, true);
                    database.AddValue(SlotCount, aPNC.SellPrice3, true);
                    database.AddValue(Constants.PNCDataAdd.SellPrice5, aPNC.SellPrice5, true);
                    database.AddValue(Constants.PNCDataAdd.SvcBrNumber, master.SeqNum);
                    database.AddValue(Constants.PNCDataAdd.SID, aPNC.SID);
                    database.AddValue(Constants.PNCDataAdd.StripOf1, aPNC.StripOf1, true);
                    database.AddValue(Constants.PNCDataAdd.StripOf3, aPNC.StripOf3, true);
                    database.AddValue(Constants.PNCDataAdd.StripOf5, aPNC.StripOf5, true);
                    database.AddValue(Constants.PNCDataAdd.UpdateTS, aPNC.UpdateTS);
                    database.AddValue(Constants.PNCDataAdd.UserNotes, aPNC.UserNotes);
                    database.AddValue(Constants.PNCDataAdd.PNCNet, aPNC.PNCNet, true);
                    database.AddValue(Constants.PNCDataAdd.Image, aPNC.Image);
                    database.AddValue(Constants.PNCDataAdd.Location, aPNC.Location);
                    database.DAInsert();
                }

                // Grade rows are written one per entry in grades.
                FASetTable(DTACommands.GradeData);

                GradeData aGD;

                for (int i = 0; i < grades.Count; i++)
                {
                    database.DANewRecord();
                    aGD = grades[i];
                    // The stored GradeName comes from InternalName, not from any display name.
                    database.AddValue(Constants.GradeDataAdd.GradeName, aGD.InternalName);
                    database.AddValue(Constants.GradeDataAdd.MarketValue, aGD.MarketValue, true);
                    database.AddValue(Constants.GradeDataAdd.Minkus, master.Minkus);
                    database.AddValue(Constants.GradeDataAdd.NetValue, aGD.NetValue, true);
                    database.AddValue(Constants.GradeDataAdd.PurchaseDate, aGD.PurchaseDate);
                    database.AddValue(Constants.GradeDataAdd.PurchasePrice, aGD.PurchasePrice, true);
                    database.AddValue(Constants.GradeDataAdd.Quantity, aGD.Quantity);
                    database.AddValue(Constants.GradeDataAdd.SellDate, aGD.SellDate);
                    database.AddValue(Constants.GradeDataAdd.SellPrice, aGD.SellPrice, true);
                    database.AddValue(Constants.GradeDataAdd.SvcBrNumber, master.SeqNum);
                    database.AddValue(Constants.GradeDataAdd.StampQty, aGD.StampQty);
                    database.AddValue(Constants.GradeDataAdd.StampsPerGrade, aGD.StampsPerGrade);
                    database.AddValue(Constants.GradeDataAdd.UpdateTS, aGD.UpdateTS);
                    database.AddValue(Constants.GradeDataAdd.UserValue, aGD.UserValue, true);
                    database.AddValue(Constants.GradeDataAdd.Comments, aGD.Comments);
                    database.AddValue(Constants.GradeDataAdd.Location, aGD.Location);
                    database.DAInsert();
                }

                // Buy-list rows go to the PWL table with field names from FieldsWNT, which the
                // sell list below also uses.
                FASetTable(DTACommands.PWL);

                BuyListEntry aPWL;

                for (int i = 0; i < pwlRecords.Count; i++)
                {
                    database.DANewRecord();
                    aPWL = pwlRecords[i];
                    // BuyQty goes into the shared Quantity field, and TypeToBuy marks the row's
                    // kind.
                    database.AddValue(FieldsWNT.Quantity, aPWL.BuyQty);
                    database.AddValue(FieldsWNT.Grade, aPWL.Grade);
                    database.AddValue(FieldsWNT.Minkus, master.Minkus);
                    // The master link here uses SequenceNum rather than the SvcBrNumber field used
                    // by the other child tables, but it holds the same master.SeqNum.
                    database.AddValue(FieldsWNT.SequenceNum, master.SeqNum);
                    database.AddValue(FieldsWNT.TypeToBuy, aPWL.TypeToBuy);
                    database.AddValue(FieldsWNT.UpdateTS, aPWL.UpdateTS);
                    database.DAInsert();
                }

                // Sell-list rows go to the PSL table with the same FieldsWNT field set as the buy
                // list.
                FASetTable(DTACommands.PSL);

                SellList aPSL;

                for (int i = 0; i < pslRecords.Count; i++)
                {
                    database.DANewRecord();
                    aPSL = pslRecords[i];
                    // SellQty goes into the same Quantity field used for BuyQty above; TypeToSell
                    // takes the place of TypeToBuy.
                    database.AddValue(FieldsWNT.Quantity, aPSL.SellQty);
                    database.AddValue(FieldsWNT.Grade, aPSL.Grade);
                    database.AddValue(FieldsWNT.Minkus, master.Minkus);
                    database.AddValue(FieldsWNT.SequenceNum, master.SeqNum);
                    database.AddValue(FieldsWNT.TypeToSell, aPSL.TypeToSell);
                    database.AddValue(FieldsWNT.UpdateTS, aPSL.UpdateTS);
                    database.DAInsert();
                }

                // Custom fields are written last. Each row has one column per storage kind, and
                // only the column matching the field's Type gets the real value.
                FASetTable(DTACommands.UDCustom);

                UDCustom aUDC;

                for (int i = 0; i < customFields.Count; i++)
                {
                    database.DANewRecord();
                    aUDC = customFields[i];

                    // Only uBool fields store their flag; every other type stores false here.
                    if (aUDC.Type == Constants.UserDataType.uBool)
                    {
                        database.AddValue(Constants.CustomAdd.BoolValue, aUDC.BoolValue);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.BoolValue, false);
                    }

                    // uCat, uImage, None, uUpper and uURL all keep their value in StringValue and
                    // share the CatValue column; any other type gets an empty string there.
                    if (aUDC.Type == Constants.UserDataType.uCat ||
                        aUDC.Type == Constants.UserDataType.uImage ||
                        aUDC.Type == Constants.UserDataType.None ||
                        aUDC.Type == Constants.UserDataType.uUpper ||
                        aUDC.Type == Constants.UserDataType.uURL)
                    {
                        database.AddValue(Constants.CustomAdd.CatValue, aUDC.StringValue);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.CatValue, string.Empty);
                    }

                    // Only uCurrency fields store CurValue; others store a decimal zero, again
                    // with the extra true argument.
                    if (aUDC.Type == Constants.UserDataType.uCurrency)
                    {
                        database.AddValue(Constants.CustomAdd.CurValue, aUDC.CurValue, true);
                    }
                    else
                    {
                        // The explicit decimal cast makes the zero match the type written for real
                        // currency values.
                        database.AddValue(Constants.CustomAdd.CurValue, (decimal)(0), true);
                    }

                    // Only uDate fields store their date; others get Common.NoDate(). For example,
                    // a uDate field is written with BoolValue false, CatValue empty, CurValue 0,
                    // its own DateValue and DblValue 0.
                    if (aUDC.Type == Constants.UserDataType.uDate)
                    {
                        database.AddValue(Constants.CustomAdd.DateValue, aUDC.DateValue);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.DateValue, Common.NoDate());
                    }

                    // Only uDouble fields store DblValue; other types store a double zero, cast to
                    // match.
                    if (aUDC.Type == Constants.UserDataType.uDouble)
                    {
                        database.AddValue(Constants.CustomAdd.DblValue, aUDC.DblValue);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.DblValue, (double)(0));
                    }

                    // The type enum is stored as a byte, so the field's type can be read back with
                    // its row.
                    database.AddValue(Constants.CustomAdd.DataType, (byte)aUDC.Type);
                    database.AddValue(Constants.CustomAdd.FieldName, aUDC.FieldName);
                    // IntValue is written for every type, without a type check.
                    database.AddValue(Constants.CustomAdd.IntValue, aUDC.IntValue);
                    database.AddValue(Constants.CustomAdd.MinkusNumber, master.Minkus);
                    database.AddValue(Constants.CustomAdd.SvcBrNumber, master.SeqNum);
                    database.AddValue(Constants.CustomAdd.UpdateTS, aUDC.UpdateTS);
                    // Each custom field row is committed before the next entry is read.
                    database.DAInsert();
                }

            }
            catch (Exception eX)
            {
                // Any exception, whether from the checks above or from a database call, lands
                // here. Nothing in this method removes rows that were already inserted before it.
                FAWriteAll = false;
                // The inner message is kept after the prefix. For example, a closed database
                // yields "ERR94:  FAWriteAll ERR92:  Correct file not opened.".
                lastError = "ERR94:  FAWriteAll " + eX.Message;
            }

            // Runs after both success and the catch, so the caller's Mode and DTAIndex come back
            // whichever way the try block ended.
            database.Mode = FOldMode;
            database.DTAIndex = oldIndex;
            // True only if the try block ran to its end.
            return FAWriteAll;
        }
    }
}
