/*
 * Exposes a stamp's per-category counts and money figures (quantities, net values, purchase and
 * sell totals, profit) and folds them into a caller's running grade totals. RecalcNet is the step
 * that fills the master counters. It clears them, then walks the grade, firstDayCovers, plate
 * number coil and plate number block lists, writing per-item nets back to each list and summing
 * into master. The Get* readers only read or combine those stored figures, so they reflect the
 * last RecalcNet call. UpdateStampTotals and UpdatePWLPSLTotals add or subtract this stamp's share
 * in a list of GradeTotal rows, matched by grade name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static SyvoTo.Structures;
using Xceed.Zip;
using Xceed.FileSystem;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Gets the quantity.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="index">The index.</param>
        public int GetQuantity(RecordType type, int index)
        {
            if (type == RecordType.FDC) return master.QCFDC;
            if (type == RecordType.Grades) return master.QCGrades;
            // For plate number coils, index 0, 1 and 2 select the strip-of-1, strip-of-3 and
            // strip-of-5 counts that RecalcNet fills from QStripOf1, QStripOf3 and QStripOf5, and
            // -1 selects their total. Any other index falls through the remaining checks and
            // returns 0.
            if (type == RecordType.PNC) { if (index == 0) return master.QCPNC1; if (index == 1) return master.QCPNC2; if (index == 2) return master.QCPNC3; if (index == -1) return master.QCPNCT; }
            // For plate number blocks, index 0 is the VFH count, 1 the VFNH count and -1 their
            // sum; index 2 returns 0.
            if (type == RecordType.PNB) { if (index == 0) return master.QCPNB1; if (index == 1) return master.QCPNB2; if (index == -1) return master.QCPNBT; }
            // QCPSL and QCPWL are not assigned anywhere in RecalcNet, unlike the other counters
            // read here.
            if (type == RecordType.PSL) return master.QCPSL;
            if (type == RecordType.PWL) return master.QCPWL;
            // RecordType.All and any unlisted type land here, so there is no grand-total quantity.
            return 0;
        }

        /// <summary>
        /// Gets the net.
        /// </summary>
        /// <param name="type">The type.</param>
        public decimal GetNet(RecordType type)
        {
            // Because the index is 0, this overload returns only the first sub-value for PNC and
            // PNB (strip-of-1 or VFH), not the -1 total. For example, NVPNC1 = 2.00 and NVPNCT =
            // 6.50 gives 2.00.
            return GetNet(type, 0);
        }
        /// <summary>
        /// Gets the net.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="index">The index.</param>
        public decimal GetNet(RecordType type, int index)
        {
            // The All sum uses the PNB and PNC totals (NVPNBT, NVPNCT) and ignores index.
            if (type == RecordType.All) return master.NVFDC + master.NVGrades + master.NVPNBT + master.NVPNCT;
            if (type == RecordType.FDC) return master.NVFDC;
            if (type == RecordType.Grades) return master.NVGrades;
            if (type == RecordType.PNC) { if (index == 0) return master.NVPNC1; if (index == 1) return master.NVPNC2; if (index == 2) return master.NVPNC3; if (index == -1) return master.NVPNCT; }
            if (type == RecordType.PNB) { if (index == 0) return master.NVPNB1; if (index == 1) return master.NVPNB2; if (index == -1) return master.NVPNBT; }
            // PSL, PWL and out-of-range indices return 0.
            return 0;
        }
        /// <summary>
        /// Gets the net buy.
        /// </summary>
        /// <param name="type">The type.</param>
        public decimal GetNetBuy(RecordType type)
        {
            // Purchase totals have no sub-index. PNB and PNC values already include both block
            // sides or all three strip sizes.
            if (type == RecordType.FDC) return master.NPPFDC;
            if (type == RecordType.PNB) return master.NPPPNB;
            if (type == RecordType.PNC) return master.NPPPNC;
            if (type == RecordType.Grades) return master.NPPGRD;
            if (type == RecordType.All) return master.NPPFDC + master.NPPGRD + master.NPPPNB + master.NPPPNC;
            return 0;
        }

        /// <summary>
        /// Gets the net sell.
        /// </summary>
        /// <param name="type">The type.</param>
        public decimal GetNetSell(RecordType type)
        {
            if (type == RecordType.FDC) return master.NSPFDC;
            if (type == RecordType.PNB) return master.NSPPNB;
            if (type == RecordType.PNC) return master.NSPPNC;
            if (type == RecordType.Grades) return master.NSPGRD;
            // All adds the four category sell totals. PSL and PWL have no sell figure here and
            // return 0.
            if (type == RecordType.All) return master.NSPFDC + master.NSPGRD + master.NSPPNB + master.NSPPNC;
            return 0;
        }

        /// <summary>
        /// Gets the net profit.
        /// </summary>
        /// <param name="type">The type.</param>
        public decimal GetNetProfit(RecordType type, bool adjusted)
        {
            // Adjusted profit uses ANP sums, which count only items whose sell price is above
            // zero. Unadjusted profit is total sell minus total buy. Example: a grade bought for
            // 10 and unsold, plus one bought for 5 and sold for 8, gives adjusted 3 and unadjusted
            // 8 - 15 = -7.
            if (adjusted)
            {
                if (type == RecordType.All) return master.ANPFDC + master.ANPGRD + master.ANPPNB + master.ANPPNC;
                if (type == RecordType.FDC) return master.ANPFDC;
                if (type == RecordType.PNB) return master.ANPPNB;
                if (type == RecordType.PNC) return master.ANPPNC;
                if (type == RecordType.Grades) return master.ANPGRD;
            }
            else
            {
                if (type == RecordType.All) return (master.NSPFDC + master.NSPGRD + master.NSPPNB + master.NSPPNC) - (master.NPPFDC + master.NPPGRD + master.NPPPNB + master.NPPPNC);
                if (type == RecordType.FDC) return master.NSPFDC - master.NPPFDC;
                if (type == RecordType.PNB) return master.NSPPNB - master.NPPPNB;
                if (type == RecordType.PNC) return master.NSPPNC - master.NPPPNC;
                if (type == RecordType.Grades) return master.NSPGRD - master.NPPGRD;
            }
            // PSL, PWL and other types return 0 in either mode.
            return 0;
        }

        /// <summary>
        /// Gets the stamp count.
        /// </summary>
        public int GetStampCount()
        {
            // SCGrades sums GetStampQty over grade records only, in RecalcNet. No other category
            // adds to it.
            return master.SCGrades;
        }

        /// <summary>
        /// Adds (add true) or subtracts (add false) this stamp's contribution to each GradeTotal
        /// row whose name it recognizes. Category rows use helper totals and master ANP figures.
        /// Subtracting therefore cancels an earlier add only if the stamp's data and master figures
        /// are unchanged between the two calls.
        /// </summary>
        public void UpdateStampTotals(ref List<GradeTotal> totals, ref List<MasterGrade> grades, bool add)
        {
            GradeTotal total;
            GradeData data;

            for (int ix = 0; ix < totals.Count; ix++)
            {
                total = totals[ix];
                // Grade and category rows change only for inventoried stamps. The wheel strip rows
                // below change for every stamp.
                if (this.Inventoried)
                {
                    if (add)
                    {
                        // The three fixed names are category rows. Records moves by the whole list
                        // count, and ANP comes from the master figures left by the last RecalcNet.
                        if (total.GradeName.Equals("Plate No. Coils"))
                        {
                            total.ItemQty += GetPNCQty();
                            total.NetValue += GetPNCNet();
                            total.Records += plateNumberCoils.Count;
                            total.TotalBuy += GetPNCBuy();
                            total.TotalSell += GetPNCSell();
                            total.ANP += GetNetProfit(RecordType.PNC, true);
                        }
                        else if (total.GradeName.Equals("Plate No. Blocks"))
                        {
                            total.ItemQty += GetValueQty();
                            total.NetValue += GetPNBNet();
                            total.Records += plateNumberBlocks.Count;
                            total.TotalBuy += GetPNBBuy();
                            total.TotalSell += GetPNBSell();
                            total.ANP += GetNetProfit(RecordType.PNB, true);
                        }
                        else if (total.GradeName.Equals("Foreign Die Cancellers"))
                        {
                            total.ItemQty += GetDenominationQty();
                            total.NetValue += GetFDCNet();
                            total.Records += firstDayCovers.Count;
                            total.TotalBuy += GetDenominationBuyTotal();
                            total.TotalSell += GetFDCSell();
                            total.ANP += GetNetProfit(RecordType.FDC, true);
                        }
                        else
                        {
                            // Any other name is looked up as a grade. A negative index means this
                            // stamp has no such grade, and the row is left unchanged. A match
                            // counts as exactly one record.
                            int idx = FindGrade(total.GradeName);
                            if (idx>=0)
                            {
                                data = this.grades[idx];
                                total.ItemQty += data.Quantity;
                                total.Records += 1;
                                total.NetValue += GetGradeNet(ref data, ref grades);
                                total.StampQty += GetStampQty(ref data, ref grades);
                                total.TotalBuy += data.PurchasePrice;
                                total.TotalSell += data.SellPrice;
                                // As in RecalcNet, profit counts only once the grade has a sell
                                // price.
                                if (data.SellPrice > 0) total.ANP += data.SellPrice - data.PurchasePrice;
                            }
                        }
                    }
                    else
                    {
                        // Mirror of the add branch, using the same helpers field by field. Adding
                        // and then removing the same unchanged stamp nets to zero.
                        if (total.GradeName.Equals("Plate No. Coils"))
                        {
                            total.ItemQty -= GetPNCQty();
                            total.NetValue -= GetPNCNet();
                            total.Records -= plateNumberCoils.Count;
                            total.TotalBuy -= GetPNCBuy();
                            total.TotalSell -= GetPNCSell();
                            total.ANP -= GetNetProfit(RecordType.PNC, true);
                        }
                        else if (total.GradeName.Equals("Plate No. Blocks"))
                        {
                            total.ItemQty -= GetValueQty();
                            total.NetValue -= GetPNBNet();
                            total.Records -= plateNumberBlocks.Count;
                            total.TotalBuy -= GetPNBBuy();
                            total.TotalSell -= GetPNBSell();
                            total.ANP -= GetNetProfit(RecordType.PNB, true);
                        }
                        else if (total.GradeName.Equals("Foreign Die Cancellers"))
                        {
                            total.ItemQty -= GetDenominationQty();
                            total.NetValue -= GetFDCNet();
                            total.Records -= firstDayCovers.Count;
                            total.TotalBuy -= GetDenominationBuyTotal();
                            total.TotalSell -= GetFDCSell();
                            total.ANP -= GetNetProfit(RecordType.FDC, true);
                        }
                        else
                        {
                            int idx = FindGrade(total.GradeName);
                            if (idx >= 0)
                            {
                                data = this.grades[idx];
                                total.ItemQty -= data.Quantity;
                                total.Records -= 1;
                                total.NetValue -= GetGradeNet(ref data, ref grades);
                                total.StampQty -= GetStampQty(ref data, ref grades);
                                total.TotalBuy -= data.PurchasePrice;
                                total.TotalSell -= data.SellPrice;
                                if (data.SellPrice > 0) total.ANP -= data.SellPrice - data.PurchasePrice;
                            }
                        }
                    }
                }
                // Wheel strip rows sit outside the Inventoried check, so only add decides the
                // direction.
                if (total.GradeName.Equals("Plate Wheel Strips"))
                {
                    if (add)
                    {
                        total.ItemQty += GetPWLQty();
                        total.Records += pwlRecords.Count;
                    }
                    else
                    {
                        total.Records -= pwlRecords.Count;
                        total.ItemQty -= GetPWLQty();
                    }
                }
                else if (total.GradeName.Equals("Perf Wheel Strips"))
                {
                    if (add)
                    {
                        total.ItemQty += GetPSLQty();
                        total.Records += pslRecords.Count;
                    }
                    else
                    {
                        total.ItemQty -= GetPSLQty();
                        total.Records -= pslRecords.Count;
                    }
                }
                // The row is read into a local, changed and stored back. The list holds the new
                // figures whether GradeTotal is a value or reference type.
                totals[ix] = total;
            }
        }

        /// <summary>
        /// Applies only the wheel strip part of UpdateStampTotals, with no Inventoried check.
        /// Calling both methods with the same add value for the same stamp moves these rows twice.
        /// </summary>
        public void UpdatePWLPSLTotals(ref List<GradeTotal> totals, bool add)
        {
            GradeTotal total;
            for (int ix = 0; ix < totals.Count; ix++)
            {
                total = totals[ix];
                if (total.GradeName.Equals("Plate Wheel Strips"))
                {
                    if (add)
                    {
                        total.ItemQty += GetPWLQty();
                        total.Records += pwlRecords.Count;
                    }
                    else
                    {
                        total.ItemQty -= GetPWLQty();
                        total.Records -= pwlRecords.Count;
                    }
                }
                else if (total.GradeName.Equals("Perf Wheel Strips"))
                {
                    if (add)
                    {
                        total.ItemQty += GetPSLQty();
                        total.Records += pslRecords.Count;
                    }
                    else
                    {
                        total.ItemQty -= GetPSLQty();
                        total.Records -= pslRecords.Count;
                    }
                }
                totals[ix] = total;
            }
        }

        /// <summary>
        /// Recalcs the net.
        /// </summary>
        public void RecalcNet(ref List<MasterGrade> grades, bool saveMode)
        {
            GradeData gData;
            // One MasterGrade instance is reused: it is passed to GetGradeMaster for each grade
            // before GetMarketValue reads it.
            MasterGrade mGrade = new MasterGrade();

            // The wheel strip summaries run before any early return, regardless of saveMode or
            // Inventoried.
            SummarizePwl();
            SummarizePsl();

            // Record counts hold the list sizes unless a non-inventoried stamp is being saved, in
            // which case they are zero.
            if (this.Inventoried || !saveMode)
            {
                master.RCFDC = firstDayCovers.Count;
                master.RCGrades = this.grades.Count;
                master.RCPNB = plateNumberBlocks.Count;
                master.RCPNC = plateNumberCoils.Count;
            }
            else
            {
                master.RCFDC = 0;
                master.RCGrades = 0;
                master.RCPNB = 0;
                master.RCPNC = 0;
            }

            // Every quantity, value, buy, sell and profit counter is cleared before summing, so
            // repeated calls do not double-count.
            master.SCGrades = 0;
            master.QCFDC = 0;
            master.QCGrades = 0;
            master.QCPNB1 = 0;
            master.QCPNB2 = 0;
            master.QCPNBT = 0;
            master.QCPNC1 = 0;
            master.QCPNC2 = 0;
            master.QCPNC3 = 0;
            master.QCPNCT = 0;
            master.NVFDC = 0;
            master.NVGrades = 0;
            master.NVPNB1 = 0;
            master.NVPNB2 = 0;
            master.NVPNBT = 0;
            master.NVPNC1 = 0;
            master.NVPNC2 = 0;
            master.NVPNC3 = 0;
            master.NVPNCT = 0;
            master.NPPFDC = 0;
            master.NPPGRD = 0;
            master.NPPPNB = 0;
            master.NPPPNC = 0;
            master.NSPFDC = 0;
            master.NSPGRD = 0;
            master.NSPPNB = 0;
            master.NSPPNC = 0;
            master.ANPFDC = 0;
            master.ANPGRD = 0;
            master.ANPPNB = 0;
            master.ANPPNC = 0;

            // Saving a non-inventoried stamp stops here. All counters stay zero, and per-item
            // NetValue, StampQty, FDCNet, PNCNet and PNBNet keep their previous values.
            if (saveMode)
            {
                if (!this.Inventoried) return;
            }

            for (int ix = 0; ix < this.grades.Count; ix++)
            {
                gData = this.grades[ix];
                GetGradeMaster(ref gData, ref grades, ref mGrade);
                gData.MarketValue = GetMarketValue(ref mGrade, ref grades);
                // Quantity is summed even when zero or negative. Net value and stamp quantity are
                // computed only for positive quantities and forced to 0 otherwise.
                master.QCGrades += gData.Quantity;
                if (gData.Quantity>0)
                {
                    gData.NetValue = GetGradeNet(ref gData, ref grades);
                    gData.StampQty = GetStampQty(ref gData, ref grades);
                }
                else
                { 
                    gData.NetValue = 0;
                    gData.StampQty = 0;
                }
                master.NVGrades += gData.NetValue;
                master.SCGrades += gData.StampQty;
                master.NPPGRD += gData.PurchasePrice;
                master.NSPGRD += gData.SellPrice;
                if (gData.SellPrice > 0) master.ANPGRD += (gData.SellPrice - gData.PurchasePrice);
                // Writing gData back stores the new MarketValue, NetValue and StampQty in the
                // grade list.
                this.grades[ix] = gData;
            }

            for (int ix = 0; ix < firstDayCovers.Count; ix++)
            {
                FirstDayCover fdc = firstDayCovers[ix];
                master.QCFDC += fdc.Quantity;
                // Net is quantity times unit value, added to NVFDC and kept on the record; for
                // example, 3 at 0.50 gives 1.50.
                master.NVFDC += (fdc.Quantity * fdc.FDCValue);
                fdc.FDCNet = fdc.Quantity * fdc.FDCValue;
                master.NPPFDC += fdc.PurchasePrice;
                master.NSPFDC += fdc.SellPrice;
                if (fdc.SellPrice > 0) master.ANPFDC += (fdc.SellPrice - fdc.PurchasePrice);
                // Storing fdc back is what keeps FDCNet on the list entry.
                firstDayCovers[ix] = fdc;
            }

            for (int ix = 0; ix < plateNumberCoils.Count; ix++)
            {
                PlateNumberCoil pnc = plateNumberCoils[ix];
                // QCPNC1, QCPNC2 and QCPNC3 hold the strip-of-1, -3 and -5 counts, which match
                // indices 0, 1 and 2 in GetQuantity and GetNet.
                master.QCPNC1 += pnc.QStripOf1;
                master.QCPNC2 += pnc.QStripOf3;
                master.QCPNC3 += pnc.QStripOf5;
                master.NVPNC1 += (pnc.QStripOf1 * pnc.StripOf1);
                master.NVPNC2 += (pnc.QStripOf3 * pnc.StripOf3);
                master.NVPNC3 += (pnc.QStripOf5 * pnc.StripOf5);
                // Example: 2 strips of 1 at 1.00 and 1 strip of 3 at 2.50, with no strips of 5,
                // gives PNCNet 2.00 + 2.50 = 4.50.
                pnc.PNCNet = (pnc.QStripOf1 * pnc.StripOf1) + (pnc.QStripOf3 * pnc.StripOf3) + (pnc.QStripOf5 * pnc.StripOf5);
                // Buy and sell totals add all three strip sizes whether or not they have stock.
                master.NPPPNC += (pnc.PurchasePrice1 + pnc.PurchasePrice3 + pnc.PurchasePrice5);
                master.NSPPNC += (pnc.SellPrice1 + pnc.SellPrice3 + pnc.SellPrice5);
                // Each strip size adds profit only when its own sell price is above zero, so one
                // coil can be partly counted.
                if (pnc.SellPrice1 > 0) master.ANPPNC += (pnc.SellPrice1 - pnc.PurchasePrice1);
                if (pnc.SellPrice3 > 0) master.ANPPNC += (pnc.SellPrice3 - pnc.PurchasePrice3);
                if (pnc.SellPrice5 > 0) master.ANPPNC += (pnc.SellPrice5 - pnc.PurchasePrice5);
                plateNumberCoils[ix] = pnc;
            }
            // Totals are set after the loop from the sub-sums, so index -1 always equals the sum
            // of the per-index values.
            master.QCPNCT = master.QCPNC1 + master.QCPNC2 + master.QCPNC3;
            master.NVPNCT = master.NVPNC1 + master.NVPNC2 + master.NVPNC3;
            for (int ix = 0; ix < plateNumberBlocks.Count; ix++)
            {
                PlateNumberBlock pnb = plateNumberBlocks[ix];
                // VFH and VFNH feed PNB indices 0 and 1 respectively.
                master.QCPNB1 += pnb.VFHQty;
                master.QCPNB2 += pnb.VFNHQty;
                master.NVPNB1 += (pnb.VFHQty * pnb.VFHVal);
                master.NVPNB2 += (pnb.VFNHQty * pnb.VFNHVal);
                pnb.PNBNet = (pnb.VFHQty * pnb.VFHVal) + (pnb.VFNHQty * pnb.VFNHVal);
                master.NPPPNB += (pnb.PurchasePriceH + pnb.PurchasePriceNH);
                master.NSPPNB += (pnb.SellPriceH + pnb.SellPriceNH);
                // As with coils, each block side adds profit only when its own sell price is above
                // zero.
                if (pnb.SellPriceH > 0) master.ANPPNB += (pnb.SellPriceH - pnb.PurchasePriceH);
                if (pnb.SellPriceNH > 0) master.ANPPNB += (pnb.SellPriceNH - pnb.PurchasePriceNH);
                plateNumberBlocks[ix] = pnb;
            }
            // Like the coil totals, the block totals are derived once from the finished sub-sums.
            master.QCPNBT = master.QCPNB1 + master.QCPNB2;
            master.NVPNBT = master.NVPNB1 + master.NVPNB2;
        }
    }
}
