/*
 * Sorts and copies the record tables a Stamp holds: first day covers, grades, plate number blocks
 * and coils, and the sell and buy list records. CompareRecords reads two rows by index from one of
 * these lists and returns the result of a Common helper for the chosen field. Descending order
 * comes from reading the two rows the other way round. SwapRecords exchanges two rows by index in
 * the same lists, so a sort over a list can pair a compare with a swap. CopyUserData pulls
 * selected properties, custom values and child records from another Stamp as AppSettings copy
 * flags allow, and the last methods set calculation flags and report table counts.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using System.Text;

#endregion

namespace SyvoTo
{
    #region Class Stamp
    public partial class Stamp
    {
        #region CompareRecords

        /// <summary>
        /// Compares two properties in the specified table
        /// </summary>
        /// <param name="Source">Source Table</param>
        /// <param name="Field">Field to compare data for</param>
        /// <param name="bAsc">True=Ascending; False=Descending</param>
        /// <param name="iLocX">Index of Record X</param>
        /// <param name="iLocY">Index of record Y to compare with record X</param>
        /// <returns></returns>
        /// <remarks>Record X compares to record Y</remarks>
        private int CompareRecords(Constants.TableSource Source, int Field,
            bool bAsc, int iLocX, int iLocY)
        {
            // s1 and s2 hold each row's identifying text (cover number, formatted grade sort order
            // or plate number). They go to almost every Diff helper as the last two arguments.
            // They start empty so the variables hold a value on every path.
            string s1 = String.Empty;
            string s2 = String.Empty;
            
            switch (Source)
            {
                // First day covers: Field is read as a FieldsFDC value, and f1/f2 are the two rows
                // in the order the chosen direction needs.
                case Constants.TableSource.DataFDC:
                    #region Inline
                    FirstDayCover f1;
                    FirstDayCover f2;

                    // The cast has no range check. A number that matches no FieldsFDC case below
                    // ends at the break and the method returns 0.
                    FieldsFDC f = (FieldsFDC)Field;

                    // In ascending order f1 is row X and f2 row Y. In descending order they are
                    // read the other way round, so every field comparison below reverses without
                    // any change to the helpers.
                    if (bAsc)
                    {
                        f1 = firstDayCovers[iLocX];
                        f2 = firstDayCovers[iLocY];

                        // In both branches s1 gets row X's FDCNumber and s2 gets row Y's. In the
                        // descending branch f2 is row X, so s1 = f2.FDCNumber is still X. Only f1
                        // and f2 change places.
                        s1 = f1.FDCNumber;
                        s2 = f2.FDCNumber;
                    }
                    else
                    {
                        f1 = firstDayCovers[iLocY];
                        f2 = firstDayCovers[iLocX];

                        s1 = f2.FDCNumber;
                        s2 = f1.FDCNumber;
                    }

                    switch (f)
                    {
                        case FieldsFDC.Location:
                            return Common.DiffString(f1.Location, f2.Location,
                                s1, s2);

                        case FieldsFDC.Comments:
                            return Common.DiffString(f1.Comments, f2.Comments,
                                s1, s2);

                        case FieldsFDC.DayIssued:
                            return Common.DiffString(f1.DayIssued, f2.DayIssued,
                                s1, s2);

                        case FieldsFDC.Description:
                            return Common.DiffString(f1.Description, f2.Description, 
                                s1, s2);

                        case FieldsFDC.FDCMaker:
                            return Common.DiffString(f1.FDCMaker, 
                                f2.FDCMaker, s1, s2);

                        // Sorting by the cover number needs no extra key: String.Compare with true
                        // ignores case, so "a12" and "A12" compare as 0. The f1/f2 swap above
                        // reverses it for descending order.
                        case FieldsFDC.FDCNumber:
                            return String.Compare(f1.FDCNumber, f2.FDCNumber, 
                                true);

                        // Money fields go through DiffDecimal, dates through DiffDate and counts
                        // through DiffInt. Each gets the same s1/s2 pair as the string fields.
                        case FieldsFDC.FDCValue:
                            return Common.DiffDecimal(f1.FDCValue, 
                                f2.FDCValue, s1, s2);

                        case FieldsFDC.PurchaseDate:
                            return Common.DiffDate(f1.PurchaseDate, 
                                f2.PurchaseDate, s1, s2);

                        case FieldsFDC.PurchasePrice:
                            return Common.DiffDecimal(f1.PurchasePrice, 
                                f2.PurchasePrice, s1, s2);

                        case FieldsFDC.Quantity:
                            return Common.DiffInt(f1.Quantity, f2.Quantity, 
                                s1, s2);

                        case FieldsFDC.SellDate:
                            return Common.DiffDate(f1.SellDate, f2.SellDate, 
                                s1, s2);

                        case FieldsFDC.SellPrice:
                            return Common.DiffDecimal(f1.SellPrice, 
                                f2.SellPrice, s1, s2);

                        case FieldsFDC.FDCNet:
                            return Common.DiffDecimal(f1.FDCNet, f2.FDCNet, 
                                s1, s2);

                        case FieldsFDC.Image:
                            return Common.DiffString(f1.Image, f2.Image, s1, s2);

                        // Net profit is not a stored field. It is worked out here for both rows
                        // before comparing, starting from 0 for each.
                        case FieldsFDC.NetProfit:
                            {
                                decimal dNet1 = new decimal(0);
                                decimal dNet2 = new decimal(0);
                                
                                // With fillMissingSellPrice set, a row whose SellPrice is 0 or
                                // less keeps a profit of 0 instead of showing a loss of its whole
                                // purchase price. For example, SellPrice 0 and PurchasePrice 12
                                // give 0 with the flag on and -12 with it off. A row with
                                // SellPrice 20 gives 8 either way.
                                if (!this.fillMissingSellPrice || f1.SellPrice 
                                    > 0)
                                {
                                    dNet1 = f1.SellPrice - f1.PurchasePrice;
                                }

                                if (!this.fillMissingSellPrice || f2.SellPrice 
                                    > 0)
                                {
                                    dNet2 = f2.SellPrice - f2.PurchasePrice;
                                }

                                return Common.DiffDecimal(dNet1, dNet2, 
                                    s1, s2);
                            }
                    }

                    // Reached only when the field matched none of the cases. Control leaves the
                    // switch and the method returns 0, so the two rows count as equal.
                    break;
                #endregion

                // Grades: unlike the other sources, s1 and s2 here follow the direction. In
                // descending order s1 is row Y's text.
                case Constants.TableSource.DataGrades:
                    #region Inline
                    if (bAsc)
                    {
                        // SortOrder is turned into text with a format string taken from the
                        // embedded string table. The same format is used for both rows so their
                        // texts line up for comparison.
                        s1 = this.grades[iLocX].SortOrder.ToString(Embedded.StringTable.GetString(52689));
                        s2 = this.grades[iLocY].SortOrder.ToString(Embedded.StringTable.GetString(52689));
                    }
                    else
                    {
                        s1 = this.grades[iLocY].SortOrder.ToString(Embedded.StringTable.GetString(52689));
                        s2 = this.grades[iLocX].SortOrder.ToString(Embedded.StringTable.GetString(52689));
                    }

                    // A negative Field means sorting by SortOrder alone. The formatted texts are
                    // compared with string.Compare, a culture-aware text comparison, so the order
                    // follows the formatted text rather than the numeric value. Because s1/s2 were
                    // already swapped, descending order holds here too.
                    if (Field < 0)
                    {
                        return string.Compare(s1, s2);
                    }

                    GradeData gd1;
                    GradeData gd2;

                    // Any Field of zero or more is cast to FieldsGRD. Values outside that enum
                    // fall through to the break and return 0.
                    FieldsGRD gfd = (FieldsGRD)Field;

                    // gd1/gd2 are swapped the same way as s1/s2 above, so for grades both the
                    // field values and the identifying texts reverse together in descending order.
                    if (bAsc)
                    {
                        gd1 = this.grades[iLocX];
                        gd2 = this.grades[iLocY];
                    }
                    else
                    {
                        gd1 = this.grades[iLocY];
                        gd2 = this.grades[iLocX];
                    }

                    switch (gfd)
                    {
                        case FieldsGRD.Location:
                            return Common.DiffString(gd1.Location, 
                                gd2.Location, s1, s2);

                        case FieldsGRD.Comments:
                            return Common.DiffString(gd1.Comments, 
                                gd2.Comments, s1, s2);

                        case FieldsGRD.InternalName:
                            return Common.DiffString(gd1.InternalName, 
                                gd2.InternalName, s1, s2);

                        case FieldsGRD.MarketValue:
                            return Common.DiffDecimal(gd1.MarketValue, 
                                gd2.MarketValue, s1, s2);

                        case FieldsGRD.NetValue:
                            return Common.DiffDecimal(gd1.NetValue, 
                                gd2.NetValue, s1, s2);

                        case FieldsGRD.PurchaseDate:
                            return Common.DiffDate(gd1.PurchaseDate, 
                                gd2.PurchaseDate, s1, s2);

                        case FieldsGRD.PurchasePrice:
                            return Common.DiffDecimal(gd1.PurchasePrice, 
                                gd2.PurchasePrice, s1, s2);

                        case FieldsGRD.Quantity:
                            return Common.DiffInt(gd1.Quantity, gd2.Quantity, 
                                s1, s2);

                        case FieldsGRD.SellDate:
                            return Common.DiffDate(gd1.SellDate, gd2.SellDate, 
                                s1, s2);

                        case FieldsGRD.SellPrice:
                            return Common.DiffDecimal(gd1.SellPrice, 
                                gd2.SellPrice, s1, s2);

                        case FieldsGRD.StampQty:
                            return Common.DiffInt(gd1.StampQty, gd2.StampQty, 
                                s1, s2);

                        case FieldsGRD.StampsPerGrade:
                            return Common.DiffInt(gd1.StampsPerGrade, 
                                gd2.StampsPerGrade, s1, s2);

                        case FieldsGRD.UserValue:
                            return Common.DiffDecimal(gd1.UserValue, 
                                gd2.UserValue, s1, s2);

                        case FieldsGRD.DisplayName:
                            return Common.DiffString(gd1.DisplayName, 
                                gd2.DisplayName, s1, s2);

                        // Same rule as for covers. With fillMissingSellPrice set, a grade with no
                        // positive SellPrice counts as 0 profit rather than minus its
                        // PurchasePrice.
                        case FieldsGRD.NetProfit:
                            {
                                decimal dNet1 = new decimal(0);
                                decimal dNet2 = new decimal(0);

                                if (!this.fillMissingSellPrice || gd1.SellPrice > 0)
                                {
                                    dNet1 = gd1.SellPrice - gd1.PurchasePrice;
                                }

                                if (!this.fillMissingSellPrice || gd2.SellPrice > 0)
                                {
                                    dNet2 = gd2.SellPrice - gd2.PurchasePrice;
                                }

                                return Common.DiffDecimal(dNet1, dNet2, s1, s2);
                            }
                    }
                    #endregion
                    // Leaves the grade case for fields with no match, ending at return 0.
                    break;

                // Plate number blocks: each row carries two parallel sets of prices, dates and
                // quantities, suffixed H and NH. Several cases below combine the two sets.
                case Constants.TableSource.DataPNB:
                    #region Inline
                    PlateNumberBlock p1;
                    PlateNumberBlock p2;

                    // Cast without a range check. A value outside FieldsPNB reaches the break and
                    // returns 0.
                    FieldsPNB p = (FieldsPNB)Field;

                    if (bAsc)
                    {
                        p1 = this.plateNumberBlocks[iLocX];
                        p2 = this.plateNumberBlocks[iLocY];

                        // As with covers, s1 is always row X's PlateNumber and s2 row Y's in both
                        // directions. Only p1 and p2 swap.
                        s1 = p1.PlateNumber;
                        s2 = p2.PlateNumber;
                    }
                    else
                    {
                        p1 = this.plateNumberBlocks[iLocY];
                        p2 = this.plateNumberBlocks[iLocX];

                        s1 = p2.PlateNumber;
                        s2 = p1.PlateNumber;
                    }

                    switch (p)
                    {
                        case FieldsPNB.Location:
                            return Common.DiffString(p1.Location, p2.Location, 
                                s1, s2);

                        case FieldsPNB.Notes:
                            return Common.DiffString(p1.Notes, p2.Notes,
                                s1, s2);

                        // Sorting by plate number compares the plate numbers of p1 and p2 through
                        // DiffNum, so this case is reversed by the row swap above like the others.
                        case FieldsPNB.PlateNumber:
                            return Common.DiffNum(p1.PlateNumber, p2.PlateNumber);

                        case FieldsPNB.PNBNet:
                            return Common.DiffDecimal(p1.PNBNet, p2.PNBNet,
                                s1, s2);

                        case FieldsPNB.PurchaseDateH:
                            return Common.DiffDate(p1.PurchaseDateH, p2.PurchaseDateH,
                                s1, s2);

                        case FieldsPNB.PurchaseDateNH:
                            return Common.DiffDate(p1.PurchaseDateNH, p2.PurchaseDateNH,
                                s1, s2);

                        case FieldsPNB.PurchasePriceH:
                            return Common.DiffDecimal(p1.PurchasePriceH, p2.PurchasePriceH,
                                s1, s2);

                        case FieldsPNB.PurchasePriceNH:
                            return Common.DiffDecimal(p1.PurchasePriceNH, p2.PurchasePriceNH,
                                s1, s2);

                        case FieldsPNB.SellDateH:
                            return Common.DiffDate(p1.SellDateH, p2.SellDateH,
                                s1, s2);

                        case FieldsPNB.SellDateNH:
                            return Common.DiffDate(p1.SellDateNH, p2.SellDateNH,
                                s1, s2);

                        case FieldsPNB.SellPriceH:
                            return Common.DiffDecimal(p1.SellPriceH, p2.SellPriceH,
                                s1, s2);

                        case FieldsPNB.SellPriceNH:
                            return Common.DiffDecimal(p1.SellPriceNH, p2.SellPriceNH,
                                s1, s2);

                        case FieldsPNB.UserNotes:
                            return Common.DiffString(p1.UserNotes, p2.UserNotes,
                                s1, s2);

                        case FieldsPNB.VFHQty:
                            return Common.DiffInt(p1.VFHQty, p2.VFHQty,
                                s1, s2);

                        case FieldsPNB.VFHVal:
                            return Common.DiffDecimal(p1.VFHVal, p2.VFHVal,
                                s1, s2);

                        case FieldsPNB.VFNHQty:
                            return Common.DiffInt(p1.VFNHQty, p2.VFNHQty,
                                s1, s2);

                        case FieldsPNB.VFNHVal:
                            return Common.DiffDecimal(p1.VFNHVal, p2.VFNHVal,
                                s1, s2);

                        case FieldsPNB.Image:
                            return Common.DiffString(p1.Image, p2.Image, 
                                s1, s2);

                        // NetBuy compares the sum of the H and NH purchase prices. For example, H
                        // 3.50 plus NH 2.00 gives 5.50 for that row.
                        case FieldsPNB.NetBuy:
                            return Common.DiffDecimal(
                                p1.PurchasePriceH + p1.PurchasePriceNH,
                                p2.PurchasePriceH + p2.PurchasePriceNH, s1, s2);

                        // The three profit fields share one calculation. Each row's H and NH
                        // profits are worked out separately, then the requested field picks their
                        // sum, the H part or the NH part.
                        case FieldsPNB.NetProfit:
                        case FieldsPNB.NetProfitH:
                        case FieldsPNB.NetProfitNH:
                            {
                                decimal p1p = new decimal(0);
                                decimal p1np = new decimal(0);
                                decimal p2p = new decimal(0);
                                decimal p2np = new decimal(0);

                                // The fill rule applies to each part on its own. For example,
                                // SellPriceH 10, PurchasePriceH 4, SellPriceNH 0 and
                                // PurchasePriceNH 3 give H 6 and NH 0 with fillMissingSellPrice
                                // set, so NetProfit is 6. With the flag off NH is -3 and NetProfit
                                // is 3.
                                if (!this.fillMissingSellPrice || p1.SellPriceH > 0)
                                {
                                    p1p = p1.SellPriceH - p1.PurchasePriceH;
                                }

                                if (!this.fillMissingSellPrice || p1.SellPriceNH > 0)
                                {
                                    p1np = p1.SellPriceNH - p1.PurchasePriceNH;
                                }

                                // p1p is reused as the result: the H and NH sum for NetProfit,
                                // left as the H part for NetProfitH, and replaced by the NH part
                                // for the remaining case, NetProfitNH.
                                if (p == FieldsPNB.NetProfit)
                                {
                                    p1p = p1p + p1np;
                                }
                                else if (p == FieldsPNB.NetProfitH)
                                {
                                    p1p = p1p;
                                }
                                else
                                {
                                    p1p = p1np;
                                }

                                // The second row goes through exactly the same steps, so both
                                // values being compared come from the same rule and the same
                                // choice of part.
                                if (!this.fillMissingSellPrice || p2.SellPriceH > 0)
                                {
                                    p2p = p2.SellPriceH - p2.PurchasePriceH;
                                }

                                if (!this.fillMissingSellPrice || p2.SellPriceNH > 0)
                                {
                                    p2np = p2.SellPriceNH - p2.PurchasePriceNH;
                                }

                                if (p == FieldsPNB.NetProfit)
                                {
                                    p2p = p2p + p2np;
                                }
                                else if (p == FieldsPNB.NetProfitH)
                                {
                                    p2p = p2p;
                                }
                                else
                                {
                                    p2p = p2np;
                                }

                                // p1p and p2p now hold the chosen profit for each row. The s1/s2
                                // plate numbers go along as for every other field.
                                return Common.DiffDecimal(p1p, p2p, s1, s2);
                            }

                        // The two integer quantities are added as int and then cast to decimal, so
                        // this case compares through DiffDecimal rather than DiffInt.
                        case FieldsPNB.NetQuantity:
                            return Common.DiffDecimal(
                                (decimal)(p1.VFHQty + p1.VFNHQty),
                                (decimal)(p2.VFHQty + p2.VFNHQty), s1, s2);

                        // NetSell compares the sum of the H and NH sell prices. Unlike the profit
                        // cases, it ignores fillMissingSellPrice.
                        case FieldsPNB.NetSell:
                            return Common.DiffDecimal(p1.SellPriceH + p1.SellPriceNH,
                                p2.SellPriceH + p2.SellPriceNH, s1, s2);

                        // PNBNet1 compares each row's H value times its H quantity. For example,
                        // VFHVal 0.75 with VFHQty 4 gives 3.00.
                        case FieldsPNB.PNBNet1:
                            return Common.DiffDecimal(p1.VFHVal * p1.VFHQty,
                                p2.VFHVal * p2.VFHQty, s1, s2);

                        // PNBNet2 does the same with the NH value and quantity.
                        case FieldsPNB.PNBNet2:
                            return Common.DiffDecimal(p1.VFNHVal * p1.VFNHQty,
                                p2.VFNHVal * p2.VFNHQty, s1, s2);

                    }

                    // Unmatched block fields leave here and return 0.
                    break;
                #endregion

                // Plate number coils: each row carries three parallel sets of fields, for strips
                // of 1, 3 and 5. The cases below compare one set or combine all three.
                case Constants.TableSource.DataPNC:
                    #region Inline
                    PlateNumberCoil pn1;
                    PlateNumberCoil pn2;

                    // Cast without a range check. A value outside FieldsPNC reaches the break and
                    // returns 0.
                    FieldsPNC pn = (FieldsPNC)Field;

                    if (bAsc)
                    {
                        pn1 = this.plateNumberCoils[iLocX];
                        pn2 = this.plateNumberCoils[iLocY];

                        // s1 is always row X's PlateNumber and s2 row Y's, as for blocks and
                        // covers. Only pn1 and pn2 swap for descending order.
                        s1 = pn1.PlateNumber;
                        s2 = pn2.PlateNumber;
                    }
                    else
                    {
                        pn1 = this.plateNumberCoils[iLocY];
                        pn2 = this.plateNumberCoils[iLocX];

                        s1 = pn2.PlateNumber;
                        s2 = pn1.PlateNumber;
                    }

                    switch (pn)
                    {
                        case FieldsPNC.Location:
                            return Common.DiffString(pn1.Location, pn2.Location, 
                                s1, s2);

                        case FieldsPNC.Notes:
                            return Common.DiffString(pn1.Notes, pn2.Notes,
                                s1, s2);

                        // Like blocks, the coil plate number compares the plate numbers of pn1 and
                        // pn2, so the row swap reverses it.
                        case FieldsPNC.PlateNumber:
                            return Common.DiffNum(pn1.PlateNumber, pn2.PlateNumber);

                        case FieldsPNC.PNCNet:
                            return Common.DiffDecimal(pn1.PNCNet, pn2.PNCNet,
                                s1, s2);

                        case FieldsPNC.PurchaseDate1:
                            return Common.DiffDate(pn1.PurchaseDate1, 
                                pn2.PurchaseDate1, s1, s2);

                        case FieldsPNC.PurchaseDate3:
                            return Common.DiffDate(pn1.PurchaseDate3, 
                                pn2.PurchaseDate3, s1, s2);

                        case FieldsPNC.PurchaseDate5:
                            return Common.DiffDate(pn1.PurchaseDate5, 
                                pn2.PurchaseDate5, s1, s2);

                        case FieldsPNC.PurchasePrice1:
                            return Common.DiffDecimal(pn1.PurchasePrice1,
                                pn2.PurchasePrice1, s1, s2);

                        case FieldsPNC.PurchasePrice3:
                            return Common.DiffDecimal(pn1.PurchasePrice3,
                                pn2.PurchasePrice3, s1, s2);

                        case FieldsPNC.PurchasePrice5:
                            return Common.DiffDecimal(pn1.PurchasePrice5,
                                pn2.PurchasePrice5, s1, s2);

                        case FieldsPNC.QStripOf1:
                            return Common.DiffInt(pn1.QStripOf1, pn2.QStripOf1,
                                s1, s2);

                        case FieldsPNC.QStripOf3:
                            return Common.DiffInt(pn1.QStripOf3, pn2.QStripOf3,
                                s1, s2);

                        case FieldsPNC.QStripOf5:
                            return Common.DiffInt(pn1.QStripOf5, pn2.QStripOf5,
                                s1, s2);

                        case FieldsPNC.SellDate1:
                            return Common.DiffDate(pn1.SellDate1, pn2.SellDate1,
                                s1, s2);

                        case FieldsPNC.SellDate3:
                            return Common.DiffDate(pn1.SellDate3, pn2.SellDate3,
                                s1, s2);

                        case FieldsPNC.SellDate5:
                            return Common.DiffDate(pn1.SellDate5, pn2.SellDate5,
                                s1, s2);

                        case FieldsPNC.SellPrice1:
                            return Common.DiffDecimal(pn1.SellPrice1, 
                                pn2.SellPrice1, s1, s2);

                        case FieldsPNC.SellPrice3:
                            return Common.DiffDecimal(pn1.SellPrice3, 
                                pn2.SellPrice3, s1, s2);

                        case FieldsPNC.SellPrice5:
                            return Common.DiffDecimal(pn1.SellPrice5, 
                                pn2.SellPrice5, s1, s2);

                        case FieldsPNC.StripOf1:
                            return Common.DiffDecimal(pn1.StripOf1, 
                                pn2.StripOf1, s1, s2);

                        case FieldsPNC.StripOf3:
                            return Common.DiffDecimal(pn1.StripOf3, 
                                pn2.StripOf3, s1, s2);

                        case FieldsPNC.StripOf5:
                            return Common.DiffDecimal(pn1.StripOf5, 
                                pn2.StripOf5, s1, s2);

                        case FieldsPNC.UserNotes:
                            return Common.DiffString(pn1.UserNotes, 
                                pn2.UserNotes, s1, s2);

                        case FieldsPNC.Image:
                            return Common.DiffString(pn1.Image, pn2.Image, s1, s2);

                        // NetBuy compares the total purchase price across the three strip sizes
                        // for each row.
                        case FieldsPNC.NetBuy:
                            return Common.DiffDecimal(pn1.PurchasePrice1 +
                                pn1.PurchasePrice3 + pn1.PurchasePrice5,
                                pn2.PurchasePrice1 + pn2.PurchasePrice3 +
                                pn2.PurchasePrice5, s1, s2);

                        // The four profit fields share one calculation. The profit for each strip
                        // size is worked out per row, then the field picks the total or a single
                        // size.
                        case FieldsPNC.NetProfit:
                        case FieldsPNC.NetProfit1:
                        case FieldsPNC.NetProfit3:
                        case FieldsPNC.NetProfit5:
                            {
                                decimal p1p1 = new decimal(0);
                                decimal p1p3 = new decimal(0);
                                decimal p1p5 = new decimal(0);
                                decimal p2p1 = new decimal(0);
                                decimal p2p3 = new decimal(0);
                                decimal p2p5 = new decimal(0);

                                // Each size follows the fill rule on its own. For example,
                                // SellPrice1 6 with PurchasePrice1 2 gives 4. SellPrice3 0 with
                                // PurchasePrice3 5 gives 0 with fillMissingSellPrice set and -5
                                // without it.
                                if (!this.fillMissingSellPrice || pn1.SellPrice1 > 0)
                                {
                                    p1p1 = pn1.SellPrice1 - pn1.PurchasePrice1;
                                }

                                if (!this.fillMissingSellPrice || pn1.SellPrice3 > 0)
                                {
                                    p1p3 = pn1.SellPrice3 - pn1.PurchasePrice3;
                                }

                                if (!this.fillMissingSellPrice || pn1.SellPrice5 > 0)
                                {
                                    p1p5 = pn1.SellPrice5 - pn1.PurchasePrice5;
                                }

                                // p1p1 becomes the result: the sum of all three for NetProfit, the
                                // strip-of-1 profit for NetProfit1, and the strip-of-3 profit for
                                // NetProfit3. The final else can only be NetProfit5, since the
                                // case labels limit pn to these four.
                                if (pn == FieldsPNC.NetProfit)
                                {
                                    p1p1 = p1p1 + p1p3 + p1p5;
                                }
                                else if (pn == FieldsPNC.NetProfit1)
                                {
                                    p1p1 = p1p1;
                                }
                                else if (pn == FieldsPNC.NetProfit3)
                                {
                                    p1p1 = p1p3;
                                }
                                else
                                {
                                    p1p1 = p1p5;
                                }

                                // The second row repeats the same steps, so both compared values
                                // use the same sizes and the same fill rule.
                                if (!this.fillMissingSellPrice || pn2.SellPrice1 > 0)
                                {
                                    p2p1 = pn2.SellPrice1 - pn2.PurchasePrice1;
                                }

                                if (!this.fillMissingSellPrice || pn2.SellPrice3 > 0)
                                {
                                    p2p3 = pn2.SellPrice3 - pn2.PurchasePrice3;
                                }

                                if (!this.fillMissingSellPrice || pn2.SellPrice5 > 0)
                                {
                                    p2p5 = pn2.SellPrice5 - pn2.PurchasePrice5;
                                }

                                if (pn == FieldsPNC.NetProfit)
                                {
                                    p2p1 = p2p1 + p2p3 + p2p5;
                                }
                                else if (pn == FieldsPNC.NetProfit1)
                                {
                                    p2p1 = p2p1;
                                }
                                else if (pn == FieldsPNC.NetProfit3)
                                {
                                    p2p1 = p2p3;
                                }
                                else
                                {
                                    p2p1 = p2p5;
                                }

                                // p1p1 and p2p1 hold the selected profit for the two rows.
                                return Common.DiffDecimal(p1p1, p2p1, s1, s2);
                            }

                        // Unlike blocks, the coil total quantity stays an int and compares through
                        // DiffInt.
                        case FieldsPNC.NetQuantity:
                            return Common.DiffInt(pn1.QStripOf1 +
                                pn1.QStripOf3 + pn1.QStripOf5,
                                pn2.QStripOf1 + pn2.QStripOf3 + pn2.QStripOf5,
                                s1, s2);

                        // NetSell adds the three sell prices per row and ignores
                        // fillMissingSellPrice.
                        case FieldsPNC.NetSell:
                            return Common.DiffDecimal(pn1.SellPrice1 +
                                pn1.SellPrice3 + pn1.SellPrice5,
                                pn2.SellPrice1 + pn2.SellPrice3 +
                                pn2.SellPrice5, s1, s2);

                        // PNCNet1 compares the strip-of-1 value times its quantity. For example,
                        // StripOf1 1.20 with QStripOf1 5 gives 6.00.
                        case FieldsPNC.PNCNet1:
                            return Common.DiffDecimal(pn1.StripOf1 * pn1.QStripOf1,
                                pn2.StripOf1 * pn2.QStripOf1, s1, s2);

                        // PNCNet2 uses the strip-of-3 value and quantity, and PNCNet3 below uses
                        // the strip-of-5 pair.
                        case FieldsPNC.PNCNet2:
                            return Common.DiffDecimal(pn1.StripOf3 * pn1.QStripOf3,
                                pn2.StripOf3 * pn2.QStripOf3, s1, s2);

                        case FieldsPNC.PNCNet3:
                            return Common.DiffDecimal(pn1.StripOf5 * pn1.QStripOf5,
                                pn2.StripOf5 * pn2.QStripOf5, s1, s2);

                    }

                    #endregion
                    // Unmatched coil fields leave here and return 0.
                    break;
            }

            // Reached for unmatched fields and for sources with no case in this method, such as
            // DataPSL and DataPWL, which SwapRecords does handle. Such rows are reported as equal.
            return 0;
        }
        #endregion

        #region SwapRecords

        /// <summary>
        /// Exchanges the rows at iLoc1 and iLoc2 in the list chosen by Source. One row is held in a
        /// local while the other is moved over it. A Source with no case leaves every list
        /// unchanged. Six sources are covered here, two more than CompareRecords compares.
        /// </summary>
        private void SwapRecords(Constants.TableSource Source, int iLoc1, 
            int iLoc2)
        {
            switch (Source)
            {
                case Constants.TableSource.DataFDC:
                    #region Inline
                    // The local keeps the first row so it is not lost when its slot is overwritten
                    // on the next line.
                    FirstDayCover fdc = this.firstDayCovers[iLoc1];

                    this.firstDayCovers[iLoc1] = this.firstDayCovers[iLoc2];
                    this.firstDayCovers[iLoc2] = fdc;

                    break;
                #endregion

                case Constants.TableSource.DataGrades:
                    #region Inline
                    GradeData grd = this.grades[iLoc1];

                    this.grades[iLoc1] = this.grades[iLoc2];
                    this.grades[iLoc2] = grd;

                    break;
                #endregion

                case Constants.TableSource.DataPNB:
                    #region Inline
                    PlateNumberBlock pnb = this.plateNumberBlocks[iLoc1];

                    this.plateNumberBlocks[iLoc1] = this.plateNumberBlocks[iLoc2];
                    this.plateNumberBlocks[iLoc2] = pnb;

                    break;
                #endregion

                case Constants.TableSource.DataPNC:
                    #region Inline
                    PlateNumberCoil pnc = this.plateNumberCoils[iLoc1];

                    this.plateNumberCoils[iLoc1] = this.plateNumberCoils[iLoc2];
                    this.plateNumberCoils[iLoc2] = pnc;

                    break;
                #endregion

                // The sell list and buy list records can be swapped here, even though
                // CompareRecords has no ordering for them.
                case Constants.TableSource.DataPSL:
                    #region Inline
                    SellList psl = this.pslRecords[iLoc1];

                    this.pslRecords[iLoc1] = this.pslRecords[iLoc2];
                    this.pslRecords[iLoc2] = psl;

                    break;
                #endregion

                case Constants.TableSource.DataPWL:
                    #region Inline
                    BuyListEntry pwl = this.pwlRecords[iLoc1];

                    this.pwlRecords[iLoc1] = this.pwlRecords[iLoc2];
                    this.pwlRecords[iLoc2] = pwl;

                    break;
                    #endregion
            }
        }
        #endregion

        #region CopyUserData

        /// <summary>
        /// Copies from source into this Stamp only what the AppSettings copy attributes allow.
        /// UserDataCopy is checked first, and when it is off nothing at all is copied.
        /// </summary>
        public void CopyUserData(ref AppSettings app, ref Stamp source,
            ref List<Structures.UserField> userFields)
        {
            if (!app.UserDataCopy)
            {
                return;
            }

            // Every grade of source is passed to AddGrade with true, one by one, in source order.
            if (app.GetCopyAttribute(AppSettings.AttrCopy.GradeData))
            {
                foreach (GradeData gd in source.grades)
                {
                    this.AddGrade(gd, true);
                }
            }

            // Location, XRef, Category and Comments are plain assignments, each guarded by its own
            // copy attribute. Unselected properties keep this Stamp's current values.
            if (app.GetCopyAttribute(AppSettings.AttrCopy.Location))
            {
                this.Location = source.Location;
            }

            if (app.GetCopyAttribute(AppSettings.AttrCopy.XRef))
            {
                this.XRef = source.XRef;
            }

            if (app.GetCopyAttribute(AppSettings.AttrCopy.Category))
            {
                this.Category = source.Category;
            }

            if (app.GetCopyAttribute(AppSettings.AttrCopy.Comments))
            {
                this.Comments = source.Comments;
            }

            // Copy UserData
            for (int i = 0; i < source.customFields.Count; i++)
            {
                // A source custom field is copied only if a user field with the same FieldName
                // exists, that user field's Copy flag is set, and either AllCust or CopyCust is
                // allowed. A source field whose name matches no user field is skipped.
                UDCustom ud = source.customFields[i];

                for (int j = 0; j < userFields.Count; j++)
                {
                    Structures.UserField fld = userFields[j];

                    // FieldName values are matched with Equals. The break below stops at the first
                    // match whether or not anything was copied, so later entries in userFields
                    // with the same name are never checked.
                    if (ud.FieldName.Equals(fld.FieldName))
                    {
                        if (fld.Copy && (app.GetCopyAttribute(AppSettings.AttrCopy.AllCust) || 
                            app.GetCopyAttribute(AppSettings.AttrCopy.CopyCust)))
                        {
                            // AddCustom reports a bool, and the loop carries on to the next source
                            // field whatever it returns.
                            bool br = this.AddCustom(ud);
                        }
                        break;
                    }
                }
            }

            // Each source cover is handed to AddDenomination with true, so the covers are added
            // through that method.
            if (app.GetCopyAttribute(AppSettings.AttrCopy.FDC))
            {
                for (int i = 0; i < source.firstDayCovers.Count; i++)
                {
                    FirstDayCover f = source.firstDayCovers[i];
                    this.AddDenomination(f, true);
                }
            }

            if (app.GetCopyAttribute(AppSettings.AttrCopy.PNB))
            {
                for (int i = 0; i < source.plateNumberBlocks.Count; i++)
                {
                    PlateNumberBlock p = source.plateNumberBlocks[i];

                    // Only blocks whose SID is 0 are copied. Blocks with any other SID are
                    // skipped.
                    if (p.SID == 0)
                    {
                        this.AddValue(p, true);
                    }
                }
            }

            if (app.GetCopyAttribute(AppSettings.AttrCopy.PNC))
            {
                for (int i = 0; i < source.plateNumberCoils.Count; i++)
                {
                    PlateNumberCoil p = source.plateNumberCoils[i];

                    // Coils follow the same SID rule as blocks: only those with SID 0 reach
                    // AddPNC.
                    if (p.SID == 0)
                    {
                        this.AddPNC(p, true);
                    }
                }
            }
        }

        #endregion

        #region SetCalcOptions

        /// <summary>
        /// The parameter order differs from the field order. The first argument sets
        /// applyNHPercent, the second calcAuto and the third calcNPercent, so callers must pass
        /// them in that order.
        /// </summary>
        public void SetCalcOptions(bool calcNH, bool calcAuto, 
            bool calcNPerc)
        {
            this.calcNPercent = calcNPerc;

            this.calcAuto = calcAuto;

            this.applyNHPercent = calcNH;
        }


        #endregion

        #region GetRecordCount

        /// <summary>
        /// Returns the size of the list for the given type. Any type not named in a case, including
        /// one added to RecordType later, falls to the default and reports the pwlRecords count.
        /// </summary>
        public int GetRecordCount(RecordType type)
        {
            switch (type)
            {
                case RecordType.FDC:
                    return this.firstDayCovers.Count;

                case RecordType.Grades:
                    return this.grades.Count;

                case RecordType.PNB:
                    return this.plateNumberBlocks.Count;

                case RecordType.PNC:
                    return this.plateNumberCoils.Count;

                case RecordType.PSL:
                    return this.pslRecords.Count;

                default:
                    return this.pwlRecords.Count;

            }
        }

        #endregion

        #region GetQuantity

        /// <summary>
        /// Forwards to the two-argument overload with 0 as the second argument. Any range or
        /// default handling lives in that overload.
        /// </summary>
        public int GetQuantity(RecordType type)
        {
            return GetQuantity(type, 0);
        }

        #endregion
    }
    #endregion
}
