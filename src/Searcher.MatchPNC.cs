/*
 * Decides whether a list of plate number coil records satisfies a search profile, and marks each
 * record as kept or rejected in a parallel list of flags. Each record carries three strip sizes
 * (1, 3 and 5), and each size has its own prices, dates, quantity and value. The work runs in two
 * stages. First, sums over the whole list are tested, and a failure there rejects the list
 * outright. Then each record is checked on its own against dates, text filters, zero suppression
 * and the per-size tests. The caller reads both the returned bool and matchList, whose entries
 * line up by index with lstPNC.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;

namespace SyvoTo
{
    public partial class Searcher
    {
        /// <summary>
        /// returns if there was a match or not
        /// array for each item in list as result
        /// </summary>
        public bool MatchPNC(ref PNCSearchProfile profile, ref List<Stamp.PlateNumberCoil> lstPNC, ref List<bool> matchList)
        {
            // matchList is rebuilt so it holds exactly one flag per record, in lstPNC order, all
            // starting as kept. The later per-record stage only ever turns flags to false. Any
            // return taken before that stage leaves every entry of a non-empty list true.
            matchList.Clear();
            for (int i = 0; i < lstPNC.Count; i++)
            {
                matchList.Add(true);
            }
            // An empty list is reported as no match before the default-profile check, so even a
            // default profile returns false here, with an empty matchList.
            if (lstPNC.Count == 0)
            {
                return false;
            }
            // A default profile accepts every record: all flags stay true and no totals or filters
            // are computed.
            if (profile.Default)
            {
                return true;
            }
            // With this setting on, a size adds to net profit only when its sell price is above
            // zero. Sizes without a positive sell price then add nothing, instead of their negated
            // purchase price.
            bool adv = settings.NetProfitSell;
            Stamp.PlateNumberCoil p;
            bool isMatch1;
            bool isMatch3;
            bool isMatch5;
            bool totalFail;
            // anyMatch records whether at least one of a record's three sizes has a date that
            // fits, during the AnyDates filter.
            bool anyMatch;
            // Running totals per strip size over the whole list; the suffix 1, 3 or 5 names the
            // size.
            decimal totalNetProfit1 = 0;
            decimal totalNetProfit3 = 0;
            decimal totalNetProfit5 = 0;
            decimal totalNetVal1 = 0;
            decimal totalNetVal3 = 0;
            decimal totalNetVal5 = 0;
            decimal totalBuy1 = 0;
            decimal totalBuy3 = 0;
            decimal totalBuy5 = 0;
            decimal totalSell1 = 0;
            decimal totalSell3 = 0;
            decimal totalSell5 = 0;
            int totalQty1 = 0;
            int totalQty3 = 0;
            int totalQty5 = 0;
            // Sums every record into the per-size totals. Example: record A has SellPrice1 10 and
            // PurchasePrice1 4, record B has SellPrice1 0 and PurchasePrice1 5. totalNetProfit1 is
            // 6 with adv on (B is skipped) and 1 with it off (6 plus -5).
            for (int i = lstPNC.Count-1; i >= 0; i--)
            {
                p = lstPNC[i];
                if (!adv || p.SellPrice1 > 0)
                {
                    totalNetProfit1 += p.SellPrice1 - p.PurchasePrice1;
                }
                if (!adv || p.SellPrice3 > 0)
                {
                    totalNetProfit3 += p.SellPrice3 - p.PurchasePrice3;
                }
                if (!adv || p.SellPrice5 > 0)
                {
                    totalNetProfit5 += p.SellPrice5 - p.PurchasePrice5;
                }
                // Net value is quantity times value per record, so QStripOf1 2 with StripOf1 3.5
                // adds 7 to totalNetVal1.
                totalNetVal1 += p.QStripOf1*p.StripOf1;
                totalNetVal3 += p.QStripOf3*p.StripOf3;
                totalNetVal5 += p.QStripOf5*p.StripOf5;
                // Buy and sell totals take every record, unlike the net profit sums above, so the
                // adv setting does not change them.
                totalBuy1+=p.PurchasePrice1;
                totalBuy3+=p.PurchasePrice3;
                totalBuy5+=p.PurchasePrice5;
                totalSell1 += p.SellPrice1;
                totalSell3 += p.SellPrice3;
                totalSell5 += p.SellPrice5;
                // Quantity totals add the raw per-size quantities, negatives included.
                totalQty1 += p.QStripOf1;
                totalQty3 += p.QStripOf3;
                totalQty5 += p.QStripOf5;
            }
            // In this method isMatch1, isMatch3 and isMatch5 become true when a size fails a test,
            // not when it passes. totalFail means rejection.
            totalFail = false;
            isMatch1 = false;
            isMatch3 = false;
            isMatch5 = false;
            // Strip-level check for size 1: profile.ValueType selects which per-size sum is tested
            // with OpV against ValueFrom and ValueTo. Item-level and whole-list value types match
            // none of these branches, so they are not tested here. OpValue set to All turns the
            // value test off.
            if (profile.OpValue != VQOperator.All)
            {
                if (profile.ValueType == PNCValueType.StripNetProfit)
                {
                    // Evaluate returning false means the sum does not satisfy OpV with the given
                    // range, which marks size 1 as failed.
                    if (!Evaluate(profile.OpV, totalNetProfit1, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch1 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripTotalBuy)
                {
                    if (!Evaluate(profile.OpV, totalBuy1, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch1 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripTotalSell)
                {
                    if (!Evaluate(profile.OpV, totalSell1, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch1 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripNetValue)
                {
                    if (!Evaluate(profile.OpV, totalNetVal1, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch1 = true;
                    }
                }
            }
            // The quantity test uses its own operator and range but marks the same flag. Size 1
            // fails if either its value sum or its quantity sum misses.
            if (profile.OpQuantity != VQOperator.All)
            {
                if (profile.QType == PNCQtyType.StripQuantity)
                {
                    if (!Evaluate(profile.OpQ, totalQty1, profile.QuantityFrom, profile.QuantityTo))
                    {
                        isMatch1 = true;
                    }
                }
            }

            // The same value and quantity tests, applied to the size-3 sums.
            if (profile.OpValue != VQOperator.All)
            {
                if (profile.ValueType == PNCValueType.StripNetProfit)
                {
                    if (!Evaluate(profile.OpV, totalNetProfit3, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch3 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripTotalBuy)
                {
                    if (!Evaluate(profile.OpV, totalBuy3, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch3 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripTotalSell)
                {
                    if (!Evaluate(profile.OpV, totalSell3, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch3 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripNetValue)
                {
                    if (!Evaluate(profile.OpV, totalNetVal3, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch3 = true;
                    }
                }
            }
            if (profile.OpQuantity != VQOperator.All)
            {
                if (profile.QType == PNCQtyType.StripQuantity)
                {
                    if (!Evaluate(profile.OpQ, totalQty3, profile.QuantityFrom, profile.QuantityTo))
                    {
                        isMatch3 = true;
                    }
                }
            }

            // The same tests again, applied to the size-5 sums.
            if (profile.OpValue != VQOperator.All)
            {
                if (profile.ValueType == PNCValueType.StripNetProfit)
                {
                    if (!Evaluate(profile.OpV, totalNetProfit5, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch5 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripTotalBuy)
                {
                    if (!Evaluate(profile.OpV, totalBuy5, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch5 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripTotalSell)
                {
                    if (!Evaluate(profile.OpV, totalSell5, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch5 = true;
                    }
                }
                if (profile.ValueType == PNCValueType.StripNetValue)
                {
                    if (!Evaluate(profile.OpV, totalNetVal5, profile.ValueFrom, profile.ValueTo))
                    {
                        isMatch5 = true;
                    }
                }
            }
            if (profile.OpQuantity != VQOperator.All)
            {
                if (profile.QType == PNCQtyType.StripQuantity)
                {
                    if (!Evaluate(profile.OpQ, totalQty5, profile.QuantityFrom, profile.QuantityTo))
                    {
                        isMatch5 = true;
                    }
                }
            }

            // The list fails this stage only when all three sizes failed, so one passing size lets
            // it go on. These tests ignore which sizes the profile selects. If both OpValue and
            // OpQuantity are All, no flag is set and nothing fails here.
            if (isMatch1 && isMatch3 && isMatch5)
            {
                totalFail = true;
            }
            // Whole-list tests use sums across all three sizes. For example, totalBuy1 4,
            // totalBuy3 6 and totalBuy5 0 are tested as 10. They run only if the strip-level stage
            // passed.
            if (!totalFail)
            {
                if (profile.OpValue != VQOperator.All)
                {
                    // Only value types naming whole-list totals are tested here; strip-level and
                    // item-level types fall through every branch.
                    if (profile.ValueType == PNCValueType.TotalBuy)
                    {
                        if (!Evaluate(profile.OpV, totalBuy1 + totalBuy3 + totalBuy5, profile.ValueFrom, profile.ValueTo))
                        {
                            totalFail = true;
                        }
                    }
                    if (profile.ValueType == PNCValueType.TotalNetProfit)
                    {
                        if (!Evaluate(profile.OpV, totalNetProfit1 + totalNetProfit3 + totalNetProfit5, profile.ValueFrom, profile.ValueTo))
                        {
                            totalFail = true;
                        }
                    }
                    if (profile.ValueType == PNCValueType.TotalNetValue)
                    {
                        if (!Evaluate(profile.OpV, totalNetVal1 + totalNetVal3 + totalNetVal5, profile.ValueFrom, profile.ValueTo))
                        {
                            totalFail = true;
                        }
                    }
                    if (profile.ValueType == PNCValueType.TotalSell)
                    {
                        if (!Evaluate(profile.OpV, totalSell1 + totalSell3 + totalSell5, profile.ValueFrom, profile.ValueTo))
                        {
                            totalFail = true;
                        }
                    }
                }
                // The combined quantity test is skipped once a whole-list value test has already
                // rejected the list.
                if (!totalFail)
                {
                    if (profile.OpQuantity != VQOperator.All)
                    {
                        // NetQuantity is tested as the sum of all three sizes' quantities over all
                        // records.
                        if (profile.QType == PNCQtyType.NetQuantity)
                        {
                            if (!Evaluate(profile.OpQ, totalQty1 + totalQty3 + totalQty5, profile.QuantityFrom, profile.QuantityTo))
                            {
                                totalFail = true;
                            }
                        }
                    }
                }
            }
            // A failure in either aggregate stage returns false for the whole list. Every entry of
            // matchList keeps the true value set at the start.
            if (totalFail)
            {
                return false;
            }
            // Per-record stage: each record is tested on its own, and its matchList entry is set
            // false on rejection. Flags are reset at the top of each pass, so no result carries
            // over from the previous record.
            for (int i = lstPNC.Count-1; i >= 0; i--)
            {
                totalFail = false;
                isMatch1 = false;
                isMatch3 = false;
                isMatch5 = false;
                p = lstPNC[i];
                // A size counts as empty when both its dates equal Common.NoDate(), its purchase
                // price, sell price and value are zero, and its quantity is zero or below. These
                // flags are used only by the unselected-size rules further down.
                bool strip1Empty = (p.PurchaseDate1 == Common.NoDate() && p.PurchasePrice1 == 0 && p.QStripOf1 <= 0 && p.SellDate1 == Common.NoDate() && p.StripOf1 == 0 && p.SellPrice1 == 0);
                bool strip3Empty = (p.PurchaseDate3 == Common.NoDate() && p.PurchasePrice3 == 0 && p.QStripOf3 <= 0 && p.SellDate3 == Common.NoDate() && p.StripOf3 == 0 && p.SellPrice3 == 0);
                bool strip5Empty = (p.PurchaseDate5 == Common.NoDate() && p.PurchasePrice5 == 0 && p.QStripOf5 <= 0 && p.SellDate5 == Common.NoDate() && p.StripOf5 == 0 && p.SellPrice5 == 0);
                // With AnyDates, the date filter looks at all three sizes at once, selected or
                // not. The record passes if any one purchase date fits, and likewise for sell
                // dates. When both filters are set, both must pass.
                if (profile.AnyDates)
                {
                    // A bound equal to Common.NoDate() means that filter is not set.
                    if (profile.BuyFrom != Common.NoDate())
                    {
                        // With both bounds set, the test is Between. With only the lower bound
                        // set, the date must be Equal to BuyFrom, and BuyTo is still passed even
                        // though it holds NoDate.
                        if (profile.BuyTo != Common.NoDate())
                        {
                            anyMatch = false;
                            if (Evaluate(Operator.Between, p.PurchaseDate1, profile.BuyFrom, profile.BuyTo)) { anyMatch = true; }
                            if (Evaluate(Operator.Between, p.PurchaseDate3, profile.BuyFrom, profile.BuyTo)) { anyMatch = true; }
                            if (Evaluate(Operator.Between, p.PurchaseDate5, profile.BuyFrom, profile.BuyTo)) { anyMatch = true; }
                            if (!anyMatch)
                            {
                                totalFail = true;
                            }
                        }
                        else
                        {
                            anyMatch = false;
                            if (Evaluate(Operator.Equal, p.PurchaseDate1, profile.BuyFrom, profile.BuyTo)) { anyMatch = true; }
                            if (Evaluate(Operator.Equal, p.PurchaseDate3, profile.BuyFrom, profile.BuyTo)) { anyMatch = true; }
                            if (Evaluate(Operator.Equal, p.PurchaseDate5, profile.BuyFrom, profile.BuyTo)) { anyMatch = true; }
                            if (!anyMatch)
                            {
                                totalFail = true;
                            }
                        }
                    }
                    // Sell dates follow the same rules against SellFrom and SellTo. A failed buy
                    // filter is not undone by a passing sell filter, because anyMatch only ever
                    // sets totalFail, never clears it.
                    if (profile.SellFrom != Common.NoDate())
                    {
                        if (profile.SellTo != Common.NoDate())
                        {
                            anyMatch = false;
                            if (Evaluate(Operator.Between, p.SellDate1, profile.SellFrom, profile.SellTo)) { anyMatch = true; }
                            if (Evaluate(Operator.Between, p.SellDate3, profile.SellFrom, profile.SellTo)) { anyMatch = true; }
                            if (Evaluate(Operator.Between, p.SellDate5, profile.SellFrom, profile.SellTo)) { anyMatch = true; }
                            if (!anyMatch)
                            {
                                totalFail = true;
                            }
                        }
                        else
                        {
                            anyMatch = false;
                            if (Evaluate(Operator.Equal, p.SellDate1, profile.SellFrom, profile.SellTo)) { anyMatch = true; }
                            if (Evaluate(Operator.Equal, p.SellDate3, profile.SellFrom, profile.SellTo)) { anyMatch = true; }
                            if (Evaluate(Operator.Equal, p.SellDate5, profile.SellFrom, profile.SellTo)) { anyMatch = true; }
                            if (!anyMatch)
                            {
                                totalFail = true;
                            }
                        }
                    }
                }
                // From here on, each filter runs only while the record has not yet been rejected,
                // so the first failure decides.
                if (!totalFail)
                {
                    // Each text filter is a case-insensitive substring search done by uppercasing
                    // both sides; an empty filter string skips the test. Example: filter "ab"
                    // matches notes "xAbc".
                    if (profile.SNotes.Length > 0)
                    {
                        if (p.Notes.ToUpper().IndexOf(profile.SNotes.ToUpper()) < 0)
                        {
                            totalFail = true;
                        }
                    }
                }
                if (!totalFail)
                {
                    if (profile.UNotes.Length > 0)
                    {
                        if (p.UserNotes.ToUpper().IndexOf(profile.UNotes.ToUpper()) < 0)
                        {
                            totalFail = true;
                        }
                    }
                }
                if (!totalFail)
                {
                    if (profile.Image.Length > 0)
                    {
                        if (p.Image.ToUpper().IndexOf(profile.Image.ToUpper()) < 0)
                        {
                            totalFail = true;
                        }
                    }
                }
                if (!totalFail)
                {
                    if (profile.PlateNumber.Length > 0)
                    {
                        if (p.PlateNumber.ToUpper().IndexOf(profile.PlateNumber.ToUpper()) < 0)
                        {
                            totalFail = true;
                        }
                    }
                }
                if (!totalFail)
                {
                    // Zero suppression rejects a record whose three quantities sum to zero, which
                    // also covers quantities such as 2, -2 and 0.
                    if (profile.SuppZeroQty)
                    {
                        if (p.QStripOf1 + p.QStripOf3 + p.QStripOf5 == 0)
                        {
                            totalFail = true;
                        }
                    }
                }
                if (!totalFail)
                {
                    // The same rule applied to the sum of the three per-size values.
                    if (profile.SuppZeroVal)
                    {
                        if (p.StripOf1 + p.StripOf3 + p.StripOf5 == 0)
                        {
                            totalFail = true;
                        }
                    }
                }
                if (!totalFail)
                {
                    // Size 1 is tested only when the profile selects it. Each failing test sets
                    // isMatch1 without stopping the rest, and the flags are combined at the end of
                    // the record.
                    if (profile.StripOf1)
                    {
                        if (profile.OpValue != VQOperator.All)
                        {
                            // Item value types test one field of this record alone. ItemNetValue
                            // multiplies value by quantity, so StripOf1 3.5 with QStripOf1 2 is
                            // tested as 7.
                            if (profile.ValueType == PNCValueType.ItemValue)
                            {
                                if (!Evaluate(profile.OpV, p.StripOf1, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch1 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemNetValue)
                            {
                                if (!Evaluate(profile.OpV, p.StripOf1*p.QStripOf1, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch1 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemPurchasePrice)
                            {
                                if (!Evaluate(profile.OpV, p.PurchasePrice1, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch1 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemSellPrice)
                            {
                                if (!Evaluate(profile.OpV, p.SellPrice1, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch1 = true;
                                }
                            }
                            // Item net profit is sell price minus purchase price. The exception is
                            // adv on with no positive sell price, where it stays 0. Example: sell
                            // 0 and buy 5 tests as 0 with adv on and -5 with it off.
                            if (profile.ValueType == PNCValueType.ItemNetProfit)
                            {
                                decimal diff = 0;
                                if (adv && p.SellPrice1 > 0)
                                {
                                    diff = p.SellPrice1 - p.PurchasePrice1;
                                }
                                if(!adv)
                                {
                                    diff = p.SellPrice1 - p.PurchasePrice1;
                                }
                                if (!Evaluate(profile.OpV, diff, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch1 = true;
                                }
                            }
                        }
                        // This compares the record's own quantity for this size, not the list
                        // total used in the strip-level stage.
                        if (profile.OpQuantity != VQOperator.All)
                        {
                            if (profile.QType == PNCQtyType.StripQuantity)
                            {
                                if (!Evaluate(profile.OpQ, p.QStripOf1, profile.QuantityFrom, profile.QuantityTo))
                                {
                                    isMatch1 = true;
                                }
                            }
                        }
                        // Without AnyDates, the date filters apply per selected size. A miss fails
                        // only this size, so another selected size can still keep the record.
                        if (!profile.AnyDates)
                        {
                            if (profile.BuyFrom != Common.NoDate())
                            {
                                if (profile.BuyTo != Common.NoDate())
                                {
                                    if (!Evaluate(Operator.Between, p.PurchaseDate1, profile.BuyFrom, profile.BuyTo))
                                    {
                                        isMatch1 = true;
                                    }
                                }
                                else
                                {
                                    if (!Evaluate(Operator.Equal, p.PurchaseDate1, profile.BuyFrom, profile.BuyTo))
                                    {
                                        isMatch1 = true;
                                    }
                                }
                            }
                            if (profile.SellFrom != Common.NoDate())
                            {
                                if (profile.SellTo != Common.NoDate())
                                {
                                    if (!Evaluate(Operator.Between, p.SellDate1, profile.SellFrom, profile.SellTo))
                                    {
                                        isMatch1 = true;
                                    }
                                }
                                else
                                {
                                    if (!Evaluate(Operator.Equal, p.SellDate1, profile.SellFrom, profile.SellTo))
                                    {
                                        isMatch1 = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With size 1 not selected, the record is rejected when size 1 is its only
                        // non-empty size. Data only in size 1 gives true; data in sizes 1 and 3
                        // gives false. The assignment runs only while totalFail is false, so it
                        // cannot clear an earlier rejection.
                        totalFail = !strip1Empty && strip3Empty && strip5Empty; 
                    }
                }
                // Size 3 goes through the same tests as size 1 against its own fields, provided
                // the record is still not rejected.
                if (!totalFail)
                {
                    if (profile.StripOf3)
                    {
                        if (profile.OpValue != VQOperator.All)
                        {
                            if (profile.ValueType == PNCValueType.ItemValue)
                            {
                                if (!Evaluate(profile.OpV, p.StripOf3, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch3 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemNetValue)
                            {
                                if (!Evaluate(profile.OpV, p.StripOf3 * p.QStripOf3, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch3 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemPurchasePrice)
                            {
                                if (!Evaluate(profile.OpV, p.PurchasePrice3, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch3 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemSellPrice)
                            {
                                if (!Evaluate(profile.OpV, p.SellPrice3, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch3 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemNetProfit)
                            {
                                decimal diff = 0;
                                if (adv && p.SellPrice3 > 0)
                                {
                                    diff = p.SellPrice3 - p.PurchasePrice3;
                                }
                                if (!adv)
                                {
                                    diff = p.SellPrice3 - p.PurchasePrice3;
                                }
                                if (!Evaluate(profile.OpV, diff, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch3 = true;
                                }
                            }
                        }
                        if (profile.OpQuantity != VQOperator.All)
                        {
                            if (profile.QType == PNCQtyType.StripQuantity)
                            {
                                if (!Evaluate(profile.OpQ, p.QStripOf3, profile.QuantityFrom, profile.QuantityTo))
                                {
                                    isMatch3 = true;
                                }
                            }
                        }
                        if (!profile.AnyDates)
                        {
                            if (profile.BuyFrom != Common.NoDate())
                            {
                                if (profile.BuyTo != Common.NoDate())
                                {
                                    if (!Evaluate(Operator.Between, p.PurchaseDate3, profile.BuyFrom, profile.BuyTo))
                                    {
                                        isMatch3 = true;
                                    }
                                }
                                else
                                {
                                    if (!Evaluate(Operator.Equal, p.PurchaseDate3, profile.BuyFrom, profile.BuyTo))
                                    {
                                        isMatch3 = true;
                                    }
                                }
                            }
                            if (profile.SellFrom != Common.NoDate())
                            {
                                if (profile.SellTo != Common.NoDate())
                                {
                                    if (!Evaluate(Operator.Between, p.SellDate3, profile.SellFrom, profile.SellTo))
                                    {
                                        isMatch3 = true;
                                    }
                                }
                                else
                                {
                                    if (!Evaluate(Operator.Equal, p.SellDate3, profile.SellFrom, profile.SellTo))
                                    {
                                        isMatch3 = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With size 3 not selected, a record whose only data sits in size 3 is
                        // rejected.
                        totalFail = strip1Empty && !strip3Empty && strip5Empty; 
                    }
                }
                // Size 5 goes through the same tests against its own fields.
                if (!totalFail)
                {
                    if (profile.StripOf5)
                    {
                        if (profile.OpValue != VQOperator.All)
                        {
                            if (profile.ValueType == PNCValueType.ItemValue)
                            {
                                if (!Evaluate(profile.OpV, p.StripOf5, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch5 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemNetValue)
                            {
                                if (!Evaluate(profile.OpV, p.StripOf5 * p.QStripOf5, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch5 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemPurchasePrice)
                            {
                                if (!Evaluate(profile.OpV, p.PurchasePrice5, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch5 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemSellPrice)
                            {
                                if (!Evaluate(profile.OpV, p.SellPrice5, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch5 = true;
                                }
                            }
                            if (profile.ValueType == PNCValueType.ItemNetProfit)
                            {
                                decimal diff = 0;
                                if (adv && p.SellPrice5 > 0)
                                {
                                    diff = p.SellPrice5 - p.PurchasePrice5;
                                }
                                if (!adv)
                                {
                                    diff = p.SellPrice5 - p.PurchasePrice5;
                                }
                                if (!Evaluate(profile.OpV, diff, profile.ValueFrom, profile.ValueTo))
                                {
                                    isMatch5 = true;
                                }
                            }
                        }
                        if (profile.OpQuantity != VQOperator.All)
                        {
                            if (profile.QType == PNCQtyType.StripQuantity)
                            {
                                if (!Evaluate(profile.OpQ, p.QStripOf5, profile.QuantityFrom, profile.QuantityTo))
                                {
                                    isMatch5 = true;
                                }
                            }
                        }
                        if (!profile.AnyDates)
                        {
                            if (profile.BuyFrom != Common.NoDate())
                            {
                                if (profile.BuyTo != Common.NoDate())
                                {
                                    if (!Evaluate(Operator.Between, p.PurchaseDate5, profile.BuyFrom, profile.BuyTo))
                                    {
                                        isMatch5 = true;
                                    }
                                }
                                else
                                {
                                    if (!Evaluate(Operator.Equal, p.PurchaseDate5, profile.BuyFrom, profile.BuyTo))
                                    {
                                        isMatch5 = true;
                                    }
                                }
                            }
                            if (profile.SellFrom != Common.NoDate())
                            {
                                if (profile.SellTo != Common.NoDate())
                                {
                                    if (!Evaluate(Operator.Between, p.SellDate5, profile.SellFrom, profile.SellTo))
                                    {
                                        isMatch5 = true;
                                    }
                                }
                                else
                                {
                                    if (!Evaluate(Operator.Equal, p.SellDate5, profile.SellFrom, profile.SellTo))
                                    {
                                        isMatch5 = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With size 5 not selected, a record whose only data sits in size 5 is
                        // rejected.
                        totalFail = strip1Empty && strip3Empty && !strip5Empty; 
                    }
                }
                if (!totalFail)
                {
                    // A record that reaches this point is rejected only when every selected
                    // strip size failed a test. If one selected size passes, the record stays a
                    // match.
                    if ((isMatch1 || !profile.StripOf1) && (isMatch3 || !profile.StripOf3) && (isMatch5 || !profile.StripOf5) && (isMatch1 || isMatch3 || isMatch5))
                    {
                        // The last term keeps a record when no size is selected. The first three
                        // terms are then all true, but no isMatch flag can have been set, so this
                        // line is not reached.
                        totalFail = true;
                    }
                }
                // Only this record's entry changes; entries for other records keep whatever they
                // already hold.
                if (totalFail)
                {
                    matchList[i] = false;
                }
            }
            // The result is true when at least one record survived. If every record was rejected,
            // the method returns false and all flags are false.
            for (int i = 0; i < matchList.Count; i++)
            {
                if (matchList[i])
                {
                    return true;
                }
            }
            return false;
        }


    }

}
