using System;

namespace SyvoTo {
    public partial class Stamp
    {
        /// <summary>
        /// Writes the loaded stamp as new rows in every stamp table. Returns false with the reason
        /// in lastError on any failure; the caller's access mode and table index are put back
        /// either way, and rows already inserted before a failure stay written.
        /// </summary>
        public bool FAWriteAll()
        {
            bool FAWriteAll = true;
            lastError = string.Empty;
            // Captured before the try so the restore below runs whether the write succeeds or
            // throws.
            DatabaseManager.DataAccess FOldMode = database.Mode;
            int oldIndex = database.DTAIndex;
            try
            {
                if (!database.Opened)
                {
                    throw new Exception("ERR92:  Correct file not opened.");
                }
                // Every slot must have a resolved table index before anything is written; one
                // negative index stops the save before the first insert.
                for (int i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0)
                    {
                        throw new Exception("ERR93:  Bad Key.");
                    }
                }

                // Direct mode is forced for the whole write and only reset after the catch block.
                database.Mode = DatabaseManager.DataAccess.Direct;

                FASetTable(DTACommands.UDMaster);

                // Each row starts from a fresh record buffer; values added with AddValue go into
                // that buffer until DAInsert writes it.
                database.DANewRecord();

                
                // A stamp that is not inventoried cannot carry user changes, so its modified and
                // custom flags and price modifier are cleared before saving.
                if (!master.Inventoried)
                {
                    master.Modified = false;
                    master.Custom = false;
                    master.PriceMod = 0;
                }

                // A catalogue number starting with "ZC" always saves as custom and inventoried,
                // with no modification flag and a zero price modifier, whatever the earlier block
                // set.
                if (master.Minkus.StartsWith("ZC"))
                {
                    master.Custom = true;
                    master.Inventoried = true;
                    master.Modified = false;
                    master.PriceMod = 0;
                }
                
                // Column positions are fixed by the master table layout; the order of these calls
                // does not matter, only the index given to each.
                database.AddValue(4, master.AltCat1);
                database.AddValue(5, master.AltCat2);
                database.AddValue(6, master.AltCat3);
                database.AddValue(7, master.AltCat4);
                database.AddValue(51, master.Category);
                database.AddValue(50, master.Custom);
                database.AddValue(10, master.DenomColor);
                database.AddValue(27, master.Description);
                database.AddValue(38, master.DesignType);
                database.AddValue(9, master.DOI);
                database.AddValue(32, master.FDCImage);
                // Values passed with the extra true argument are the money amounts; the same flag
                // appears on every price and value column below.
                database.AddValue(14, master.FDCValue, true);
                database.AddValue(26, master.H2O);
                database.AddValue(34, master.Height);
                database.AddValue(28, master.Image1);
                database.AddValue(29, master.Image2);
                database.AddValue(30, master.Image3);
                database.AddValue(31, master.Image4);
                database.AddValue(42, master.Inventoried);
                database.AddValue(48, master.Location);
                database.AddValue(43, master.LockPricing);
                database.AddValue(18, master.LPMintValue, true);
                database.AddValue(19, master.LPUsedValue, true);
                database.AddValue(36, master.MainVariety);
                database.AddValue(0, master.Minkus);
                database.AddValue(12, master.MintValue, true);
                database.AddValue(39, master.MNHReducer);
                database.AddValue(35, master.NHPercent);
                database.AddValue(40, master.NoNHV);
                database.AddValue(58, master.NVFDC, true);
                database.AddValue(54, master.NVGrades, true);
                database.AddValue(72, master.NVPNB1, true);
                database.AddValue(73, master.NVPNB2, true);
                database.AddValue(74, master.NVPNBT, true);
                database.AddValue(64, master.NVPNC1, true);
                database.AddValue(65, master.NVPNC2, true);
                database.AddValue(66, master.NVPNC3, true);
                database.AddValue(67, master.NVPNCT, true);
                database.AddValue(24, master.PBSize);
                database.AddValue(15, master.PBMintValue, true);
                database.AddValue(16, master.PBUsedValue, true);
                database.AddValue(11, master.Perf);
                database.AddValue(57, master.QCFDC);
                database.AddValue(53, master.QCGrades);
                database.AddValue(69, master.QCPNB1);
                database.AddValue(70, master.QCPNB2);
                database.AddValue(71, master.QCPNBT);
                database.AddValue(60, master.QCPNC1);
                database.AddValue(61, master.QCPNC2);
                database.AddValue(62, master.QCPNC3);
                database.AddValue(63, master.QCPNCT);
                database.AddValue(78, master.QCPSL);
                database.AddValue(76, master.QCPWL);
                database.AddValue(37, master.QtyIssued);
                database.AddValue(56, master.RCFDC);
                database.AddValue(52, master.RCGrades);
                database.AddValue(68, master.RCPNB);
                database.AddValue(59, master.RCPNC);
                database.AddValue(77, master.RCPSL);
                database.AddValue(75, master.RCPWL);
                database.AddValue(55, master.SCGrades);
                database.AddValue(2, master.Fenmenix);
                database.AddValue(3, master.FenmenixMixed);
                database.AddValue(20, master.Extra1Value, true);
                database.AddValue(21, master.Extra2Value, true);
                database.AddValue(22, master.Extra3Value, true);
                // The column index here is SlotCount rather than a literal, so changing SlotCount
                // also moves this column.
                database.AddValue(SlotCount, master.Extra4Value, true);
                database.AddValue(1, master.SeqNum);
                database.AddValue(25, master.SHSize);
                database.AddValue(17, master.SHValue, true);
                database.AddValue(41, master.UpdateTS);
                database.AddValue(13, master.UsedValue, true);
                database.AddValue(44, master.UserCat1);
                database.AddValue(45, master.UserCat2);
                database.AddValue(46, master.UserCat3);
                database.AddValue(47, master.UserCat4);
                database.AddValue(33, master.Width);
                database.AddValue(49, master.XRef);
                database.AddValue(8, master.Year);
                database.AddValue(79, master.Modified);
                database.AddValue(80, master.NPPFDC, true);
                database.AddValue(81, master.NPPGRD, true);
                database.AddValue(82, master.NPPPNB, true);
                database.AddValue(83, master.NPPPNC, true);
                database.AddValue(84, master.NSPFDC, true);
                database.AddValue(85, master.NSPGRD, true);
                database.AddValue(86, master.NSPPNB, true);
                database.AddValue(87, master.NSPPNC, true);
                database.AddValue(89, master.ANPFDC, true);
                database.AddValue(88, master.ANPGRD, true);
                database.AddValue(90, master.ANPPNB, true);
                database.AddValue(91, master.ANPPNC, true);
                // The price modifier is written last and may have been reset to 0 by either rule
                // above.
                database.AddValue(92, master.PriceMod);

                database.DAInsert();

                // A comment row is only created when there is comment text; an empty comment
                // leaves no row in the comments table.
                if (comments.Length  > 0)
                {
                    FASetTable(DTACommands.Comments);

                    database.DANewRecord();

                    database.AddValue(2, comments);
                    // Every child row repeats the master's catalogue number and sequence number,
                    // which tie it back to the master record.
                    database.AddValue(0, master.Minkus);
                    database.AddValue(1, master.SeqNum);
                    database.AddValue(3, master.UpdateTS);

                    database.DAInsert();
                }

                // The table is selected once before the loop; each pass only starts a new record
                // and inserts it. An empty list leaves the table untouched.
                FASetTable(DTACommands.FDC);

                FirstDayCover aFDC;

                for (int i = 0; i < firstDayCovers.Count; i++)
                {
                    database.DANewRecord();
                    aFDC = firstDayCovers[i];
                    database.AddValue(6, aFDC.Comments);
                    database.AddValue(4, aFDC.DayIssued);
                    database.AddValue(3, aFDC.Description);
                    database.AddValue(5, aFDC.FDCMaker);
                    database.AddValue(2, aFDC.FDCNumber);
                    database.AddValue(7, aFDC.FDCValue, true);
                    database.AddValue(0, master.Minkus);
                    database.AddValue(10, aFDC.PurchaseDate);
                    database.AddValue(11, aFDC.PurchasePrice, true);
                    database.AddValue(8, aFDC.Quantity);
                    database.AddValue(12, aFDC.SellDate);
                    database.AddValue(13, aFDC.SellPrice, true);
                    database.AddValue(1, master.SeqNum);
                    database.AddValue(14, aFDC.UpdateTS);
                    database.AddValue(9, aFDC.FDCNet, true);
                    database.AddValue(15, aFDC.Image);
                    database.AddValue(16, aFDC.Location);
                    database.DAInsert();
                }

                FASetTable(DTACommands.UDPNB);

                PlateNumberBlock aPNB;

                for (int i = 0; i < plateNumberBlocks.Count; i++)
                {
                    database.DANewRecord();
                    aPNB = plateNumberBlocks[i];
                    database.AddValue(0, master.Minkus);
                    database.AddValue(4, aPNB.Notes);
                    database.AddValue(3, aPNB.PlateNumber);
                    database.AddValue(12, aPNB.PurchaseDateNH);
                    database.AddValue(14, aPNB.PurchasePriceNH, true);
                    database.AddValue(16, aPNB.SellDateNH);
                    database.AddValue(18, aPNB.SellPriceNH, true);
                    database.AddValue(11, aPNB.PurchaseDateH);
                    database.AddValue(13, aPNB.PurchasePriceH, true);
                    database.AddValue(15, aPNB.SellDateH);
                    database.AddValue(17, aPNB.SellPriceH, true);
                    database.AddValue(1, master.SeqNum);
                    database.AddValue(2, aPNB.SID);
                    database.AddValue(19, aPNB.UpdateTS);
                    database.AddValue(10, aPNB.UserNotes);
                    database.AddValue(7, aPNB.VFHQty);
                    database.AddValue(5, aPNB.VFHVal, true);
                    database.AddValue(8, aPNB.VFNHQty);
                    database.AddValue(6, aPNB.VFNHVal, true);
                    database.AddValue(9, aPNB.PNBNet, true);
                    database.AddValue(20, aPNB.Image);
                    database.AddValue(21, aPNB.Location);
                    database.DAInsert();
                }

                FASetTable(DTACommands.UDPNC);

                PlateNumberCoil aPNC;

                for (int i = 0; i < plateNumberCoils.Count; i++)
                {
                    database.DANewRecord();
                    aPNC = plateNumberCoils[i];
                    database.AddValue(0, master.Minkus);
                    database.AddValue(4, aPNC.Notes);
                    database.AddValue(3, aPNC.PlateNumber);
                    database.AddValue(13, aPNC.PurchaseDate1);
                    database.AddValue(14, aPNC.PurchaseDate3);
                    database.AddValue(15, aPNC.PurchaseDate5);
                    database.AddValue(16, aPNC.PurchasePrice1, true);
                    database.AddValue(17, aPNC.PurchasePrice3, true);
                    database.AddValue(18, aPNC.PurchasePrice5, true);
                    database.AddValue(8, aPNC.QStripOf1);
                    database.AddValue(9, aPNC.QStripOf3);
                    database.AddValue(10, aPNC.QStripOf5);
                    database.AddValue(19, aPNC.SellDate1);
                    database.AddValue(20, aPNC.SellDate3);
                    database.AddValue(21, aPNC.SellDate5);
                    database.AddValue(22, aPNC.SellPrice1, true);
                    // This column index also follows SlotCount rather than a literal.
                    database.AddValue(SlotCount, aPNC.SellPrice3, true);
                    database.AddValue(24, aPNC.SellPrice5, true);
                    database.AddValue(1, master.SeqNum);
                    database.AddValue(2, aPNC.SID);
                    database.AddValue(5, aPNC.StripOf1, true);
                    database.AddValue(6, aPNC.StripOf3, true);
                    database.AddValue(7, aPNC.StripOf5, true);
                    database.AddValue(25, aPNC.UpdateTS);
                    database.AddValue(12, aPNC.UserNotes);
                    database.AddValue(11, aPNC.PNCNet, true);
                    database.AddValue(26, aPNC.Image);
                    database.AddValue(27, aPNC.Location);
                    database.DAInsert();
                }

                FASetTable(DTACommands.GradeData);

                GradeData aGD;

                for (int i = 0; i < grades.Count; i++)
                {
                    database.DANewRecord();
                    aGD = grades[i];
                    database.AddValue(2, aGD.InternalName);
                    database.AddValue(11, aGD.MarketValue, true);
                    database.AddValue(0, master.Minkus);
                    database.AddValue(12, aGD.NetValue, true);
                    database.AddValue(5, aGD.PurchaseDate);
                    database.AddValue(6, aGD.PurchasePrice, true);
                    database.AddValue(3, aGD.Quantity);
                    database.AddValue(7, aGD.SellDate);
                    database.AddValue(8, aGD.SellPrice, true);
                    database.AddValue(1, master.SeqNum);
                    database.AddValue(13, aGD.StampQty);
                    database.AddValue(9, aGD.StampsPerGrade);
                    database.AddValue(10, aGD.UpdateTS);
                    database.AddValue(4, aGD.UserValue, true);
                    database.AddValue(14, aGD.Comments);
                    database.AddValue(15, aGD.Location);
                    database.DAInsert();
                }

                // Want list rows go to the PWL table and sell list rows to the PSL table.
                FASetTable(DTACommands.PWL);

                BuyListEntry aPWL;

                for (int i = 0; i < pwlRecords.Count; i++)
                {
                    database.DANewRecord();
                    aPWL = pwlRecords[i];
                    database.AddValue(3, aPWL.BuyQty);
                    database.AddValue(2, aPWL.Grade);
                    database.AddValue(0, master.Minkus);
                    database.AddValue(1, master.SeqNum);
                    database.AddValue(4, aPWL.TypeToBuy);
                    database.AddValue(5, aPWL.UpdateTS);
                    database.DAInsert();
                }

                FASetTable(DTACommands.PSL);

                SellList aPSL;

                for (int i = 0; i < pslRecords.Count; i++)
                {
                    database.DANewRecord();
                    aPSL = pslRecords[i];
                    database.AddValue(3, aPSL.SellQty);
                    database.AddValue(2, aPSL.Grade);
                    database.AddValue(0, master.Minkus);
                    database.AddValue(1, master.SeqNum);
                    database.AddValue(4, aPSL.TypeToSell);
                    database.AddValue(5, aPSL.UpdateTS);
                    database.DAInsert();
                }

                FASetTable(DTACommands.UDCustom);

                UDCustom aUDC;

                // Each custom field row has a column for every value type. Only the column
                // matching the field's type gets the real value; the others get a neutral value:
                // false, an empty string, zero, or the no-date marker.
                for (int i = 0; i < customFields.Count; i++)
                {
                    database.DANewRecord();
                    aUDC = customFields[i];

                    if (aUDC.Type == Constants.UserDataType.uBool)
                    {
                        database.AddValue(7, aUDC.BoolValue);
                    }
                    else
                    {
                        database.AddValue(7, false);
                    }

                    // Category, image, untyped, uppercase and URL fields all keep their value as
                    // text in column 4.
                    if (aUDC.Type == Constants.UserDataType.uCat ||
                        aUDC.Type == Constants.UserDataType.uImage ||
                        aUDC.Type == Constants.UserDataType.None ||
                        aUDC.Type == Constants.UserDataType.uUpper ||
                        aUDC.Type == Constants.UserDataType.uURL)
                    {
                        database.AddValue(4, aUDC.StringValue);
                    }
                    else
                    {
                        database.AddValue(4, string.Empty);
                    }

                    if (aUDC.Type == Constants.UserDataType.uCurrency)
                    {
                        database.AddValue(8, aUDC.CurValue, true);
                    }
                    else
                    {
                        // The zero is cast to decimal so the currency overload of AddValue is
                        // chosen, the same one used for real currency values.
                        database.AddValue(8, (decimal)(0), true);
                    }

                    if (aUDC.Type == Constants.UserDataType.uDate)
                    {
                        database.AddValue(5, aUDC.DateValue);
                    }
                    else
                    {
                        // Non-date fields store the shared no-date value from Common rather than a
                        // null.
                        database.AddValue(5, Common.NoDate());
                    }

                    if (aUDC.Type == Constants.UserDataType.uDouble)
                    {
                        database.AddValue(9, aUDC.DblValue);
                    }
                    else
                    {
                        // The zero is cast to double so this column gets the same type as real
                        // double values.
                        database.AddValue(9, (double)(0));
                    }

                    // The type is stored as a byte, so the enum values must fit in 0 to 255.
                    database.AddValue(3, (byte)aUDC.Type);
                    database.AddValue(2, aUDC.FieldName);
                    // The integer value is written for every type, with no check on the field's
                    // type.
                    database.AddValue(6, aUDC.IntValue);
                    database.AddValue(0, master.Minkus);
                    database.AddValue(1, master.SeqNum);
                    database.AddValue(10, aUDC.UpdateTS);
                    database.DAInsert();
                }

            }
            catch (Exception eX)
            {
                // Any exception from opening checks, key checks or any insert ends the whole save
                // here; later tables are not written.
                FAWriteAll = false;
                // The message keeps the inner exception's text behind a fixed prefix, so callers
                // see both this method's code and the real cause.
                lastError = "ERR94:  FAWriteAll " + eX.Message;
            }

            // Restoring after the catch rather than in a finally block means an exception thrown
            // by the catch itself would skip the restore.
            database.Mode = FOldMode;
            database.DTAIndex = oldIndex;
            return FAWriteAll;
        }
    }
}
