/*
 * Decides whether a stamp's plate number blocks, first day covers or grade records satisfy a
 * search profile, and marks which entries match. Each method rebuilds matchList with one true flag
 * per entry in list order, returns false for an empty list and true at once for a default profile.
 * Otherwise it sums totals over all entries and tests them against the profile's value and
 * quantity operators, returning false before any per-entry test when a total fails. It then walks
 * the entries from last to first and clears the flag of each entry that fails a text,
 * zero-suppression, value, quantity or date test. It returns true when at least one flag is still
 * set. All comparisons go through Evaluate, and the NetProfitSell setting decides whether unsold
 * entries count toward net profit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class Searcher
    {
        /// <summary>
        /// Matches plate number blocks, each holding two parallel sets of figures with H and NH
        /// suffixes. Each side has its own dates, prices, quantity and item value. matchList ends
        /// up with one flag per block at the same index as in lstPNB. The return value is true only
        /// when the block totals pass and at least one block passes its own tests. The profile's
        /// VF_H and VF_NH flags choose which sides the per-block value, quantity and per-side date
        /// tests look at.
        /// </summary>
        public bool MatchPNB(ref PNBSearchProfile profile, ref System.Collections.Generic.List<Stamp.PlateNumberBlock> lstPNB, ref System.Collections.Generic.List<bool> matchList)
        {
            // Read once, so the totals and the per-block profit follow the same rule. When it is
            // on, a side adds to net profit only if its sell price is above zero. A block bought
            // for 5 and not yet sold then adds 0 instead of -5.
            bool netProfitSell = settings.NetProfitSell;
            matchList.Clear();

            int idx = 0;
            // Every block starts as a match and later steps only clear flags. This keeps
            // matchList.Count equal to lstPNB.Count, which the per-block loop relies on when it
            // writes matchList at the block's own index.
            while (idx < lstPNB.Count) {
                matchList.Add(true);
                idx++;
            }
            // An empty list leaves matchList empty and reports no match.
            if (lstPNB.Count == 0)
                return false;
            // A default profile skips every test and leaves all flags true.
            if (profile.Default)
                return true;

            Stamp.PlateNumberBlock currPNB;
            // bVFH and bVFNH record a failed test on the H and NH side. bHNH records that the
            // totals, or the current block, are rejected outright.
            bool bHNH, bVFH, bVFNH;

            decimal netProfitH = 0;
            decimal netProfitNH = 0;
            decimal netValueH = 0;
            decimal netValueNH = 0;
            decimal purchasePriceH = 0;
            decimal purchasePriceNH = 0;
            decimal sellPriceH = 0;
            decimal sellPriceNH = 0;
            int quantityH = 0;
            int quantityNH = 0;

            // Totals over all blocks are kept separately per side, so the HNH value types can test
            // each side alone and the Total types can test their sum later. Net value adds
            // quantity times item value per block. For example, 3 at 0.50 plus 2 at 1.25 gives
            // 4.00.
            idx = (lstPNB.Count - 1);
            while (idx >= 0) {
                currPNB = lstPNB[idx];
                // Under the NetProfitSell rule, a side with no sell price is left out of the
                // profit total. It still counts in the purchase total below.
                if (!netProfitSell || currPNB.SellPriceH > 0)
                    netProfitH = netProfitH + (currPNB.SellPriceH - currPNB.PurchasePriceH);
                if (!netProfitSell || currPNB.SellPriceNH > 0)
                    netProfitNH = netProfitNH + (currPNB.SellPriceNH - currPNB.PurchasePriceNH);
                netValueH = netValueH + (currPNB.VFHQty * currPNB.VFHVal);
                netValueNH = netValueNH + ((decimal)currPNB.VFNHQty * currPNB.VFNHVal);
                purchasePriceH = purchasePriceH + currPNB.PurchasePriceH;
                purchasePriceNH = purchasePriceNH + currPNB.PurchasePriceNH;
                sellPriceH = sellPriceH + currPNB.SellPriceH;
                sellPriceNH = sellPriceNH + currPNB.SellPriceNH;
                quantityH = quantityH + currPNB.VFHQty;
                quantityNH = quantityNH + currPNB.VFNHQty;
                idx--;
            }

            // The side flags are reused here for the totals and reset again for each block in the
            // per-block loop.
            bHNH = false;
            bVFH = false;
            bVFNH = false;

            // all-items combined operator evaluations
            if (profile.OpValue != VQOperator.All)
            {
                // Each HNH value type tests the H-side total, and only the branch whose type
                // equals ValueType runs. A failure marks the H side only, not the whole search.
                if (profile.ValueType == PNBValueType.HNHNetProfit)
                {
                    if (Evaluate(profile.OpV, netProfitH, profile.ValueFrom, profile.ValueTo) == false)
                        bVFH = true;
                }
                if (profile.ValueType == PNBValueType.HNHTotalBuy)
                {
                    if (Evaluate(profile.OpV, purchasePriceH, profile.ValueFrom, profile.ValueTo) == false)
                        bVFH = true;
                }
                if (profile.ValueType == PNBValueType.HNHTotalSell)
                {
                    if (Evaluate(profile.OpV, sellPriceH, profile.ValueFrom, profile.ValueTo) == false)
                        bVFH = true;
                }
                if (profile.ValueType == PNBValueType.HNHNetValue)
                {
                    if (Evaluate(profile.OpV, netValueH, profile.ValueFrom, profile.ValueTo) == false)
                        bVFH = true;
                }
            }
            // The HNH quantity test can fail the H side even when its value test passed. A side's
            // totals therefore pass only if both its value and quantity tests pass.
            if (profile.OpQuantity != VQOperator.All)
            {
                if (profile.QType == PNBQtyType.HNHQuantity)
                {
                    if (Evaluate(profile.OpQ, (long)quantityH, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                        bVFH = true;
                }
            }

            // The same value types are tested against the NH totals, and the result is recorded in
            // bVFNH.
            if (profile.OpValue != VQOperator.All)
            {
                if (profile.ValueType == PNBValueType.HNHNetProfit)
                {
                    if (Evaluate(profile.OpV, netProfitNH, profile.ValueFrom, profile.ValueTo) == false)
                        bVFNH = true;
                }
                if (profile.ValueType == PNBValueType.HNHTotalBuy)
                {
                    if (Evaluate(profile.OpV, purchasePriceNH, profile.ValueFrom, profile.ValueTo) == false)
                        bVFNH = true;
                }
                if (profile.ValueType == PNBValueType.HNHTotalSell)
                {
                    if (Evaluate(profile.OpV, sellPriceNH, profile.ValueFrom, profile.ValueTo) == false)
                        bVFNH = true;
                }
                if (profile.ValueType == PNBValueType.HNHNetValue)
                {
                    if (Evaluate(profile.OpV, netValueNH, profile.ValueFrom, profile.ValueTo) == false)
                        bVFNH = true;
                }
            }
            // The NH quantity total is tested as for H. The cast to long happens after summing in
            // int.
            if (profile.OpQuantity != VQOperator.All)
            {
                if (profile.QType == PNBQtyType.HNHQuantity)
                {
                    if (Evaluate(profile.OpQ, (long)quantityNH, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                        bVFNH = true;
                }
            }

            // Totals are rejected only when both sides failed. For example, with an H purchase
            // total of 12 and an NH total of 30, if Evaluate rejects 12 but accepts 30, the search
            // goes on.
            if (bVFH && bVFNH)
                bHNH = true;

            // The Total types test the sum of both sides; for example, TotalBuy evaluates 12 + 30
            // = 42. These tests are skipped once bHNH is set, because the outcome can no longer
            // change.
            if (!bHNH && profile.OpValue != VQOperator.All)
            {
                if (profile.ValueType == PNBValueType.TotalBuy)
                {
                    if (Evaluate(profile.OpV, purchasePriceH + purchasePriceNH, profile.ValueFrom, profile.ValueTo) == false)
                        bHNH = true;
                }
                if (profile.ValueType == PNBValueType.TotalNetProfit)
                {
                    if (Evaluate(profile.OpV, netProfitH + netProfitNH, profile.ValueFrom, profile.ValueTo) == false)
                        bHNH = true;
                }
                if (profile.ValueType == PNBValueType.TotalNetValue)
                {
                    if (Evaluate(profile.OpV, netValueH + netValueNH, profile.ValueFrom, profile.ValueTo) == false)
                        bHNH = true;
                }
                if (profile.ValueType == PNBValueType.TotalSell)
                {
                    if (Evaluate(profile.OpV, sellPriceH + sellPriceNH, profile.ValueFrom, profile.ValueTo) == false)
                        bHNH = true;
                }
            }

            // NetQuantity tests the summed quantity of both sides. The int sum is formed first and
            // then cast to long.
            if (!bHNH && profile.OpQuantity != VQOperator.All && profile.QType == PNBQtyType.NetQuantity)
            {
                if (Evaluate(profile.OpQ, (long)(quantityH + quantityNH), (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                    bHNH = true;
            }

            // Failing totals end the search before any per-block test. matchList keeps every flag
            // true, so only the false return shows the rejection.
            if (bHNH)
                return false;

            // individual items evaluations
            idx = (lstPNB.Count - 1);
            // Blocks are visited from last to first. Each pass writes only its own index, so the
            // direction does not change the result. All three flags start clear for each block.
            while (idx >= 0) {
                bVFH = false;
                bVFNH = false;
                bHNH = false;

                currPNB = lstPNB[idx];
                bool bSuppVFH;
                // bSuppVFH is false when the H side holds nothing: no dates, zero prices, zero
                // item value, and a quantity of zero or less. Any one filled field makes it true.
                // It decides later whether a block is kept when a side is not searched.
                if ((currPNB.PurchaseDateH == Common.NoDate()) && (currPNB.PurchasePriceH == 0) && (currPNB.VFHQty <= 0) &&
                    (currPNB.SellDateH == Common.NoDate()) && (currPNB.VFHVal == 0) && currPNB.SellPriceH == 0)
                {
                    bSuppVFH = false;
                }
                else
                {
                    bSuppVFH = true;
                }

                bool bSuppVFNH;
                // The same emptiness test is applied to the NH side's fields.
                if ((currPNB.PurchaseDateNH == Common.NoDate()) && (currPNB.PurchasePriceNH == 0) &&
                    (currPNB.VFNHQty <= 0) && (currPNB.SellDateNH == Common.NoDate()) &&
                    (currPNB.VFNHVal == 0) && currPNB.SellPriceNH == 0)
                {
                    bSuppVFNH = false;
                }
                else
                {
                    bSuppVFNH = true;
                }
                bool bDate;

                // With AnyDates, dates apply to the block as a whole. A date filter passes when
                // either side's date fits, and a failure rejects the block outright instead of one
                // side.
                if (profile.AnyDates) {
                    // A buy filter exists only when BuyFrom is set. With BuyTo also set, the dates
                    // are tested with Between; otherwise Operator.Equal is used, since only the
                    // start date is given.
                    if (profile.BuyFrom != Common.NoDate()) {
                        if (profile.BuyTo != Common.NoDate()) {

                            bDate = false;
                            if (Evaluate(Operator.Between, currPNB.PurchaseDateH, profile.BuyFrom, profile.BuyTo) == true) {
                                bDate = true;
                            }
                            if (Evaluate(Operator.Between, currPNB.PurchaseDateNH, profile.BuyFrom, profile.BuyTo) == true) {
                                bDate = true;
                            }
                            if (bDate == false) {
                                bHNH = true;
                            }
                        }
                        else
                        {
                            bDate = false;
                            if (Evaluate(Operator.Equal, currPNB.PurchaseDateH, profile.BuyFrom, profile.BuyTo) == true) {
                                bDate = true;
                            }
                            if (Evaluate(Operator.Equal, currPNB.PurchaseDateNH, profile.BuyFrom, profile.BuyTo) == true) {
                                bDate = true;
                            }
                            if (!bDate)
                            {
                                bHNH = true;
                            }
                        }
                    }

                    // Sell dates follow the same rules as buy dates. This code can only set bHNH,
                    // so a sell match cannot undo a buy failure.
                    if (profile.SellFrom != Common.NoDate()) {
                        if (profile.SellTo != Common.NoDate()) {

                            bDate = false;
                            if (Evaluate(Operator.Between, currPNB.SellDateH, profile.SellFrom, profile.SellTo) == true) {
                                bDate = true;
                            }
                            if (Evaluate(Operator.Between, currPNB.SellDateNH, profile.SellFrom, profile.SellTo) == true) {
                                bDate = true;
                            }
                            if (bDate == false) {
                                bHNH = true;
                            }
                        }
                        else
                        {
                            bDate = false;
                            if (Evaluate(Operator.Equal, currPNB.SellDateH, profile.SellFrom, profile.SellTo) == true) {
                                bDate = true;
                            }
                            if (Evaluate(Operator.Equal, currPNB.SellDateNH, profile.SellFrom, profile.SellTo) == true) {
                                bDate = true;
                            }
                            if (bDate == false) {
                                bHNH = true;
                            }
                        }
                    }
                }

                // Text filters compare case-insensitively by upper-casing both strings, and they
                // accept the profile text anywhere in the field. For example, "a1" matches the
                // plate number "XA12". An empty profile string disables the filter, and each
                // filter runs only if the block is not yet rejected.
                if (!bHNH)
                {
                    if (profile.SNotes.Length > 0) {
                        if (currPNB.Notes.ToUpper().IndexOf(profile.SNotes.ToUpper())  < 0)
                        {
                            bHNH = true;
                        }
                    }
                }

                if (!bHNH)
                {
                    if (profile.UNotes.Length > 0) {
                        // User notes are matched against UNotes the same way as notes against
                        // SNotes.
                        if (currPNB.UserNotes.ToUpper().IndexOf(profile.UNotes.ToUpper()) < 0)
                        {
                            bHNH = true;
                        }
                    }
                }

                if (!bHNH)
                {
                    if (profile.Image.Length > 0) {
                        if (currPNB.Image.ToUpper().IndexOf(profile.Image.ToUpper()) < 0)
                        {
                            bHNH = true;
                        }
                    }
                }
                if (!bHNH)
                {
                    if (profile.PlateNumber.Length > 0) {
                        if (currPNB.PlateNumber.ToUpper().IndexOf(profile.PlateNumber.ToUpper()) < 0)
                        {
                            bHNH = true;
                        }
                    }
                }
                // Zero suppression looks at both sides' quantities summed, so the block is dropped
                // only when that sum is zero.
                if (!bHNH && profile.SuppZeroQty == true)
                {
                    if (currPNB.VFHQty + currPNB.VFNHQty == 0)
                        bHNH = true;
                }

                // Value suppression likewise drops a block only when the two sides' item values
                // sum to zero.
                if (!bHNH && profile.SuppZeroVal == true)
                {
                    if (currPNB.VFHVal + currPNB.VFNHVal == 0)
                        bHNH = true;
                }

                // These are the H-side checks, used when H is searched. Failures here set bVFH
                // only, and the combined test further down decides whether the block is dropped.
                if (!bHNH && profile.VF_H == true)
                {
                    if (profile.OpValue != VQOperator.All)
                    {
                        if (profile.ValueType == PNBValueType.ItemValue)
                        {
                            if (Evaluate(profile.OpV, currPNB.VFHVal, profile.ValueFrom, profile.ValueTo) == false)
                                bVFH = true;
                        }
                        if (profile.ValueType == PNBValueType.ItemNetValue)
                        {
                            // ItemNetValue is this side's item value times its quantity; for
                            // example, 0.50 times 4 gives 2.00.
                            if (Evaluate(profile.OpV, currPNB.VFHVal * (decimal)currPNB.VFHQty, profile.ValueFrom, profile.ValueTo) == false)
                                bVFH = true;
                        }
                        if (profile.ValueType == PNBValueType.ItemPurchasePrice)
                        {
                            if (Evaluate(profile.OpV, currPNB.PurchasePriceH, profile.ValueFrom, profile.ValueTo) == false)
                                bVFH = true;
                        }
                        if (profile.ValueType == PNBValueType.ItemSellPrice)
                        {
                            if (Evaluate(profile.OpV, currPNB.SellPriceH, profile.ValueFrom, profile.ValueTo) == false)
                                bVFH = true;
                        }
                        // Per-block net profit follows the NetProfitSell rule. With the setting on
                        // and no sell price, the profit tested is 0.
                        if (profile.ValueType == PNBValueType.ItemNetProfit)
                        {
                            decimal netProfit = 0;
                            if (netProfitSell)
                            {
                                if (currPNB.SellPriceH > 0)
                                    netProfit = currPNB.SellPriceH - currPNB.PurchasePriceH;
                            }
                            else if (!netProfitSell)
                                netProfit = currPNB.SellPriceH - currPNB.PurchasePriceH;
                            if (Evaluate(profile.OpV, netProfit, profile.ValueFrom, profile.ValueTo) == false)
                                bVFH = true;
                        }
                    }
                    // Quantity tests this side's own count. NetQuantity and HNHQuantity are tested
                    // only on totals.
                    if (profile.OpQuantity != VQOperator.All)
                    {
                        if (profile.QType == PNBQtyType.Quantity)
                        {
                            if (Evaluate(profile.OpQ, (long)currPNB.VFHQty, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                                bVFH = true;
                        }
                    }

                    // Without AnyDates, the date filters are applied per side using only the H
                    // dates here. One side's date can therefore fail while the other's passes.
                    if (profile.AnyDates == false)
                    {
                        if (profile.BuyFrom != Common.NoDate())
                        {
                            if (profile.BuyTo != Common.NoDate())
                            {
                                if (Evaluate(Operator.Between, currPNB.PurchaseDateH, profile.BuyFrom, profile.BuyTo) == false)
                                {
                                    bVFH = true;
                                }
                            }
                            else
                            {
                                if (Evaluate(Operator.Equal, currPNB.PurchaseDateH, profile.BuyFrom, profile.BuyTo) == false)
                                {
                                    bVFH = true;
                                }
                            }
                        }

                        if (profile.SellFrom != Common.NoDate())
                        {
                            if (profile.SellTo != Common.NoDate())
                            {
                                if (Evaluate(Operator.Between, currPNB.SellDateH, profile.SellFrom, profile.SellTo) == false)
                                {
                                    bVFH = true;
                                }
                            }
                            else
                            {
                                if (Evaluate(Operator.Equal, currPNB.SellDateH, profile.SellFrom, profile.SellTo) == false)
                                {
                                    bVFH = true;
                                }
                            }
                        }
                    }
                }
                else if (!bHNH)
                {
                    // When H is not searched and the block is not yet rejected, a block whose only
                    // content is on the H side is dropped. For example, if H has a price and NH is
                    // empty, true && !false rejects it.
                    bHNH = bSuppVFH && !bSuppVFNH;
                }

                // The NH checks mirror the H ones with NH fields and set bVFNH.
                if (!bHNH && profile.VF_NH == true)
                {
                    if (profile.OpValue != VQOperator.All)
                    {
                        if (profile.ValueType == PNBValueType.ItemValue)
                        {
                            if (Evaluate(profile.OpV, currPNB.VFNHVal, profile.ValueFrom, profile.ValueTo) == false)
                                bVFNH = true;
                        }
                        if (profile.ValueType == PNBValueType.ItemNetValue)
                        {
                            if (Evaluate(profile.OpV, currPNB.VFNHVal * (decimal)currPNB.VFNHQty, profile.ValueFrom, profile.ValueTo) == false)
                                bVFNH = true;
                        }
                        if (profile.ValueType == PNBValueType.ItemPurchasePrice)
                        {
                            if (Evaluate(profile.OpV, currPNB.PurchasePriceNH, profile.ValueFrom, profile.ValueTo) == false)
                                bVFNH = true;
                        }

                        if (profile.ValueType == PNBValueType.ItemSellPrice)
                        {
                            if (Evaluate(profile.OpV, currPNB.SellPriceNH, profile.ValueFrom, profile.ValueTo) == false)
                                bVFNH = true;
                        }
                        if (profile.ValueType == PNBValueType.ItemNetProfit)
                        {
                            decimal netProfit = 0;
                            if (netProfitSell)
                            {
                                if (currPNB.SellPriceNH > 0)
                                    netProfit = currPNB.SellPriceNH - currPNB.PurchasePriceNH;
                            }
                            else if (!netProfitSell)
                                netProfit = currPNB.SellPriceNH - currPNB.PurchasePriceNH;
                            if (Evaluate(profile.OpV, netProfit, profile.ValueFrom, profile.ValueTo) == false)
                                bVFNH = true;
                        }
                    }
                    if (profile.OpQuantity != VQOperator.All)
                    {
                        if (profile.QType == PNBQtyType.Quantity)
                        {
                            if (Evaluate(profile.OpQ, (long)currPNB.VFNHQty, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                                bVFNH = true;
                        }
                    }

                    // The per-side date filters here use only the NH purchase and sell dates.
                    if (profile.AnyDates == false)
                    {
                        if (profile.BuyFrom != Common.NoDate())
                        {
                            if (profile.BuyTo != Common.NoDate())
                            {
                                if (Evaluate(Operator.Between, currPNB.PurchaseDateNH, profile.BuyFrom, profile.BuyTo) == false)
                                {
                                    bVFNH = true;
                                }
                            }
                            else
                            {
                                if (Evaluate(Operator.Equal, currPNB.PurchaseDateNH, profile.BuyFrom, profile.BuyTo) == false)
                                {
                                    bVFNH = true;
                                }
                            }
                        }

                        if (profile.SellFrom != Common.NoDate())
                        {
                            if (profile.SellTo != Common.NoDate())
                            {
                                if (Evaluate(Operator.Between, currPNB.SellDateNH, profile.SellFrom, profile.SellTo) == false)
                                {
                                    bVFNH = true;
                                }
                            }
                            else
                            {
                                if (Evaluate(Operator.Equal, currPNB.SellDateNH, profile.SellFrom, profile.SellTo) == false)
                                {
                                    bVFNH = true;
                                }
                            }
                        }
                    }
                }
                else if (!bHNH)
                {
                    // When NH is not searched, a block whose only content is on the NH side is
                    // dropped. If neither side is searched, both fallbacks run. A block with
                    // content on just one side is then dropped, while one with content on both
                    // sides, or on neither, is kept.
                    bHNH = bSuppVFH == true ? false : bSuppVFNH;
                }

                // A per-item check fails only when every searched side failed. Example: the H value is out
                // of range but the NH value is in range, so the block still matches. A side that
                // was not searched counts as failed only when the searched side failed.
                if ((bVFH || !profile.VF_H) && (bVFNH || !profile.VF_NH) && (bVFH || bVFNH)) {
                    bHNH = true;
                }
                // A rejected block's flag is cleared and never set back to true.
                if (bHNH == true)
                {
                    matchList[idx] = false;
                }
                idx--;
            }

            idx = 0;
            // Returns true at the first block still flagged, and false if the per-block tests
            // cleared every flag.
            while (idx < matchList.Count) {
                if (matchList[idx] == true)
                    return true;
                idx++;
            }

            return false;
        }

        /// <summary>
        /// Matches first day covers, which have a single set of figures and so need no side logic.
        /// Otherwise it follows the same order as plate blocks: flags first, then totals, then
        /// per-cover tests. matchList mirrors lstFDC index by index.
        /// </summary>
        public bool MatchFDC(ref FDCSearchProfile profile, ref System.Collections.Generic.List<Stamp.FirstDayCover> lstFDC, ref System.Collections.Generic.List<bool> matchList)
        {
            // With NetProfitSell on, a cover with no sell price adds nothing to net profit. With
            // it off, the cover adds SellPrice minus PurchasePrice even when the result is
            // negative.
            bool netProfitSell = settings.NetProfitSell;
            matchList.Clear();
            int idx;
            for (idx = 0; idx < lstFDC.Count; idx++)
                matchList.Add(true);
            if (lstFDC.Count == 0)
                return false;
            if (profile.Default)
                return true;

            Stamp.FirstDayCover currFDC;
            bool bFDC;

            decimal netProfit = 0;
            decimal netValue = 0;
            decimal purchasePrice = 0;
            decimal sellPrice = 0;
            int quantity = 0;

            // Totals cover every cover. Net value adds quantity times FDCValue per cover; for
            // example, 2 at 3.00 gives 6.00.
            idx = lstFDC.Count - 1;
            while (idx >= 0) {
                currFDC = lstFDC[idx];
                if (!netProfitSell || currFDC.SellPrice > 0)
                    netProfit = netProfit + (currFDC.SellPrice - currFDC.PurchasePrice);
                netValue = netValue + (currFDC.Quantity * currFDC.FDCValue);
                purchasePrice = purchasePrice + currFDC.PurchasePrice;
                sellPrice = sellPrice + currFDC.SellPrice;
                quantity = quantity + currFDC.Quantity;
                idx--;
            }

            bFDC = false;

            // all-items combined operator evaluations
            if (!bFDC)
            {
                // Only the Total value types are tested here. Item types are left to the per-cover
                // loop.
                if (profile.OpValue != VQOperator.All)
                {
                    if (profile.ValueType == FDCValueType.TotalBuy)
                    {
                        if (Evaluate(profile.OpV, purchasePrice, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                    if (profile.ValueType == FDCValueType.TotalNetProfit)
                    {
                        if (Evaluate(profile.OpV, netProfit, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                    if (profile.ValueType == FDCValueType.TotalNetValue)
                    {
                        if (Evaluate(profile.OpV, netValue, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                    if (profile.ValueType == FDCValueType.TotalSell)
                    {
                        if (Evaluate(profile.OpV, sellPrice, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                }
            }
            if (!bFDC)
            {
                if (profile.OpQuantity != VQOperator.All)
                {
                    // NetQuantity tests the summed Quantity of all covers.
                    if (profile.QType == FDCQtyType.NetQuantity)
                    {
                        if (Evaluate(profile.OpQ, (long)quantity, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                            bFDC = true;
                    }
                }
            }

            // As with plate blocks, a failing total returns false with every flag in matchList
            // still true.
            if (bFDC)
                return false;

            idx = lstFDC.Count - 1;
            // Covers are visited from last to first, each writing only its own flag.
            while (idx >= 0) {
                bFDC = false;
                currFDC = lstFDC[idx];

                if (!bFDC)
                {
                    // The text filters are case-insensitive substring tests. They are skipped when
                    // the profile string is empty or the cover is already rejected.
                    if (profile.FDCMaker.Length > 0) {
                        if (currFDC.FDCMaker.ToUpper().IndexOf(profile.FDCMaker.ToUpper()) < 0)
                        {
                            bFDC = true;
                        }
                    }
                }

                if (!bFDC)
                {
                    if (profile.FDCNumber.Length > 0) {
                        if (currFDC.FDCNumber.ToUpper().IndexOf(profile.FDCNumber.ToUpper()) < 0)
                        {
                            bFDC = true;
                        }
                    }
                }

                if (!bFDC)
                {
                    if (profile.DayIssued.Length > 0) {
                        if (currFDC.DayIssued.ToUpper().IndexOf(profile.DayIssued.ToUpper()) < 0)
                        {
                            bFDC = true;
                        }
                    }
                }

                if (!bFDC)
                {
                    if (profile.Description.Length > 0) {
                        if (currFDC.Description.ToUpper().IndexOf(profile.Description.ToUpper()) < 0)
                        {
                            bFDC = true;
                        }
                    }
                }

                if (!bFDC) {
                    if (profile.Comments.Length > 0) {
                        if (currFDC.Comments.ToUpper().IndexOf(profile.Comments.ToUpper()) < 0)
                        {
                            bFDC = true;
                        }
                    }
                }

                if (!bFDC)
                {
                    if (profile.Image.Length > 0) {
                        if (currFDC.Image.ToUpper().IndexOf(profile.Image.ToUpper()) < 0)
                        {
                            bFDC = true;
                        }
                    }
                }

                // When requested, covers with a Quantity of 0 are dropped.
                if (!bFDC && profile.SuppZeroQty == true)
                {
                    if (currFDC.Quantity == 0)
                        bFDC = true;
                }

                if (!bFDC && profile.SuppZeroVal == true)
                {
                    // When requested, covers whose FDCValue is 0 are dropped.
                    if (currFDC.FDCValue == 0)
                        bFDC = true;
                }

                // The value, quantity and date tests below run even for a cover that is already
                // rejected. They can only set bFDC, so the outcome is the same.
                if (profile.OpValue != VQOperator.All)
                {
                    if (profile.ValueType == FDCValueType.ItemValue)
                    {
                        if (Evaluate(profile.OpV, currFDC.FDCValue, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                    if (profile.ValueType == FDCValueType.ItemNetValue)
                    {
                        // ItemNetValue reads the stored FDCNet instead of computing Quantity times
                        // FDCValue. It can therefore differ from the product used in the net value
                        // total.
                        if (Evaluate(profile.OpV, currFDC.FDCNet, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                    if (profile.ValueType == FDCValueType.ItemPurchasePrice)
                    {
                        if (Evaluate(profile.OpV, currFDC.PurchasePrice, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                    if (profile.ValueType == FDCValueType.ItemSellPrice)
                    {
                        if (Evaluate(profile.OpV, currFDC.SellPrice, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                    if (profile.ValueType == FDCValueType.ItemNetProfit)
                    {
                        // Named netProfit2 because netProfit, the running total, is still in
                        // scope, and C# forbids redeclaring it in a nested block.
                        decimal netProfit2 = 0;
                        if (netProfitSell)
                        {
                            if (currFDC.SellPrice > 0)
                                netProfit2 = currFDC.SellPrice - currFDC.PurchasePrice;
                        }
                        else if (!netProfitSell)
                            netProfit2 = currFDC.SellPrice - currFDC.PurchasePrice;
                        if (Evaluate(profile.OpV, netProfit2, profile.ValueFrom, profile.ValueTo) == false)
                            bFDC = true;
                    }
                }
                // Quantity tests each cover's own count. NetQuantity applies only to the totals.
                if (profile.OpQuantity != VQOperator.All)
                {
                    if (profile.QType == FDCQtyType.Quantity)
                    {
                        if (Evaluate(profile.OpQ, (long)currFDC.Quantity, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                            bFDC = true;
                    }
                }

                // Date filters always apply per cover: Between when both ends are set, Equal when
                // only the start is set. An unset start disables the filter.
                if (profile.BuyFrom != Common.NoDate())
                {
                    if (profile.BuyTo != Common.NoDate())
                    {
                        if (Evaluate(Operator.Between, currFDC.PurchaseDate, profile.BuyFrom, profile.BuyTo) == false)
                        {
                            bFDC = true;
                        }
                    }
                    else
                    {
                        if (Evaluate(Operator.Equal, currFDC.PurchaseDate, profile.BuyFrom, profile.BuyTo) == false)
                        {
                            bFDC = true;
                        }
                    }
                }

                if (profile.SellFrom != Common.NoDate())
                {
                    if (profile.SellTo != Common.NoDate())
                    {
                        if (Evaluate(Operator.Between, currFDC.SellDate, profile.SellFrom, profile.SellTo) == false)
                        {
                            bFDC = true;
                        }
                    }
                    else
                    {
                        if (Evaluate(Operator.Equal, currFDC.SellDate, profile.SellFrom, profile.SellTo) == false)
                        {
                            bFDC = true;
                        }
                    }
                }
                // The flag of a rejected cover is cleared.
                if (bFDC == true)
                {
                    matchList[idx] = false;
                }
                idx--;
            }

            idx = 0;
            // Returns true as soon as any cover still matches.
            while (idx < matchList.Count) {
                if (matchList[idx] == true)
                    return true;
                idx++;
            }

            return false;
        }

        /// <summary>
        /// Matches grade records against a set of selected grades. Totals are kept for all records
        /// and, separately, for records whose InternalName is found in profile.Grades. A record
        /// outside that set never matches, even though it still counts in the plain totals.
        /// </summary>
        public bool MatchGRD(ref GradeSearchProfile profile, ref System.Collections.Generic.List<Stamp.GradeData> lstGRD, ref System.Collections.Generic.List<bool> matchList)
        {

            // The same NetProfitSell rule decides whether unsold records add to the net profit
            // totals.
            bool netProfitSell = settings.NetProfitSell;

            matchList.Clear();
            int idx = 0;
            while (idx < lstGRD.Count) {
                matchList.Add(true);
                idx++;
            }
            if (lstGRD.Count == 0)
                return false;
            if (profile.Default)
                return true;

            Stamp.GradeData currGRD;
            bool bGRD;

            decimal netProfit = 0;
            decimal netProfitSel = 0;
            decimal netValue = 0;
            decimal netValueSel = 0;
            decimal purchasePrice = 0;
            decimal purchasePriceSel = 0;
            decimal sellPrice = 0;
            decimal sellPriceSel = 0;
            int quantity = 0;
            int quantitySel = 0;
            int stampQty = 0;
            int stampQtySel = 0;


            // Every record adds to the plain totals, but only selected grades add to the Sel
            // totals. For example, with purchase prices 4 and 6 and only the second selected,
            // purchasePrice is 10 and purchasePriceSel is 6. Net value adds the stored NetValue
            // rather than a product.
            idx = lstGRD.Count - 1;
            while (idx >= 0) {
                currGRD = lstGRD[idx];
                if (!netProfitSell || currGRD.SellPrice > 0)
                    netProfit = netProfit + (currGRD.SellPrice - currGRD.PurchasePrice);
                purchasePrice = purchasePrice + currGRD.PurchasePrice;
                sellPrice = sellPrice + currGRD.SellPrice;
                netValue = netValue + currGRD.NetValue;
                quantity = quantity + currGRD.Quantity;
                stampQty = stampQty + currGRD.StampQty;
                if (profile.Grades.IndexOf(currGRD.InternalName) >= 0)
                {
                    if (!netProfitSell || currGRD.SellPrice > 0)
                        netProfitSel = netProfitSel + (currGRD.SellPrice - currGRD.PurchasePrice);
                    purchasePriceSel = purchasePriceSel + currGRD.PurchasePrice;
                    sellPriceSel = sellPriceSel + currGRD.SellPrice;
                    netValueSel = netValueSel + currGRD.NetValue;
                    quantitySel = quantitySel + currGRD.Quantity;
                    stampQtySel = stampQtySel + currGRD.StampQty;
                }
                idx--;
            }

            bGRD = false;

            // Total types test all records, while Sel types test selected records only.
            if (profile.OpValue != VQOperator.All)
            {
                if (profile.ValueType == GRDValueType.TotalNetProfit)
                {
                    if (Evaluate(profile.OpV, netProfit, profile.ValueFrom, profile.ValueTo) == false)
                        bGRD = true;
                }
                if (profile.ValueType == GRDValueType.TotalBuyPrice)
                {
                    if (Evaluate(profile.OpV, purchasePrice, profile.ValueFrom, profile.ValueTo) == false)
                        bGRD = true;
                }
                if (profile.ValueType == GRDValueType.TotalSellPrice)
                {
                    if (Evaluate(profile.OpV, sellPrice, profile.ValueFrom, profile.ValueTo) == false)
                        bGRD = true;
                }
                if (profile.ValueType == GRDValueType.TotalNetValue)
                {
                    if (Evaluate(profile.OpV, netValue, profile.ValueFrom, profile.ValueTo) == false)
                        bGRD = true;
                }
                if (profile.ValueType == GRDValueType.SelNetProfit)
                {
                    if (Evaluate(profile.OpV, netProfitSel, profile.ValueFrom, profile.ValueTo) == false)
                        bGRD = true;
                }
                if (profile.ValueType == GRDValueType.SelBuyPrice)
                {
                    if (Evaluate(profile.OpV, purchasePriceSel, profile.ValueFrom, profile.ValueTo) == false)
                        bGRD = true;
                }
                if (profile.ValueType == GRDValueType.SelSellPrice)
                {
                    if (Evaluate(profile.OpV, sellPriceSel, profile.ValueFrom, profile.ValueTo) == false)
                        bGRD = true;
                }
                if (profile.ValueType == GRDValueType.SelNetValue)
                {
                    if (Evaluate(profile.OpV, netValueSel, profile.ValueFrom, profile.ValueTo) == false)
                        bGRD = true;
                }
            }
            // TotalGrade and SelGrade sum Quantity, while TotalStamp and SelStamp sum StampQty.
            if (profile.OpQuantity != VQOperator.All)
            {
                if (profile.QtyType == GRDQtyType.TotalGrade)
                {
                    if (Evaluate(profile.OpQ, (long)quantity, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                        bGRD = true;
                }
                if (profile.QtyType == GRDQtyType.TotalStamp)
                {
                    if (Evaluate(profile.OpQ, (long)stampQty, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                        bGRD = true;
                }
                if (profile.QtyType == GRDQtyType.SelGrade)
                {
                    if (Evaluate(profile.OpQ, (long)quantitySel, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                        bGRD = true;
                }
                if (profile.QtyType == GRDQtyType.SelStamp)
                {
                    if (Evaluate(profile.OpQ, (long)stampQtySel, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                        bGRD = true;
                }
            }

            // Failing totals return false with all flags still true.
            if (bGRD)
                return false;

            idx = lstGRD.Count - 1;
            // Records are visited from last to first, with bGRD reset for each one.
            while (idx >= 0) {
                bGRD = false;
                currGRD = lstGRD[idx];

                // Only records of a selected grade are tested further; all others go straight to
                // rejection.
                if (profile.Grades.IndexOf(currGRD.InternalName) >= 0)
                {
                    // Dates are tested first and without a guard. Once a date fails, the comment,
                    // zero and value tests are skipped by their !bGRD guards.
                    if (profile.BuyFrom != Common.NoDate())
                    {
                        if (profile.BuyTo != Common.NoDate())
                        {
                            if (Evaluate(Operator.Between, currGRD.PurchaseDate, profile.BuyFrom, profile.BuyTo) == false)
                            {
                                bGRD = true;
                            }
                        }
                        else
                        {
                            if (Evaluate(Operator.Equal, currGRD.PurchaseDate, profile.BuyFrom, profile.BuyTo) == false)
                            {
                                bGRD = true;
                            }
                        }
                    }

                    if (profile.SellFrom != Common.NoDate())
                    {
                        if (profile.SellTo != Common.NoDate())
                        {
                            if (Evaluate(Operator.Between, currGRD.SellDate, profile.SellFrom, profile.SellTo) == false)
                            {
                                bGRD = true;
                            }
                        }
                        else
                        {
                            if (Evaluate(Operator.Equal, currGRD.SellDate, profile.SellFrom, profile.SellTo) == false)
                            {
                                bGRD = true;
                            }
                        }
                    }

                    if (!bGRD)
                    {
                        if (profile.Comments.Length > 0) {
                            if (currGRD.Comments.ToUpper().IndexOf(profile.Comments.ToUpper()) < 0)
                            {
                                bGRD = true;
                            }
                        }
                    }

                    // Zero quantity suppression uses this record's own Quantity.
                    if (!bGRD && profile.SuppZeroQty == true)
                    {
                        if (currGRD.Quantity == 0)
                            bGRD = true;
                    }

                    // A record counts as zero value only when both its market and user values are
                    // zero. For example, market 0 and user 2.00 is kept.
                    if (!bGRD && profile.SuppZeroVal == true)
                    {
                        if (currGRD.MarketValue == 0 && currGRD.UserValue == 0)
                            bGRD = true;
                    }

                    if (!bGRD)
                    {
                        if (profile.OpValue != VQOperator.All)
                        {
                            if (profile.ValueType == GRDValueType.ItemBuyPrice)
                            {
                                if (Evaluate(profile.OpV, currGRD.PurchasePrice, profile.ValueFrom, profile.ValueTo) == false)
                                    bGRD = true;
                            }
                            if (profile.ValueType == GRDValueType.ItemMarketValue)
                            {
                                if (Evaluate(profile.OpV, currGRD.MarketValue, profile.ValueFrom, profile.ValueTo) == false)
                                    bGRD = true;
                            }
                            // ItemNetProfit applies the NetProfitSell rule in a single condition.
                            // An unsold record is tested as 0 when the setting is on.
                            if (profile.ValueType == GRDValueType.ItemNetProfit)
                            {
                                decimal netProfit2 = 0;
                                if (!netProfitSell || currGRD.SellPrice > 0)
                                    netProfit2 = currGRD.SellPrice - currGRD.PurchasePrice;
                                if (Evaluate(profile.OpV, netProfit2, profile.ValueFrom, profile.ValueTo) == false)
                                    bGRD = true;
                            }
                            // ItemNetValue uses the stored NetValue, the same field summed into
                            // the totals.
                            if (profile.ValueType == GRDValueType.ItemNetValue)
                            {
                                if (Evaluate(profile.OpV, currGRD.NetValue, profile.ValueFrom, profile.ValueTo) == false)
                                    bGRD = true;
                            }
                            if (profile.ValueType == GRDValueType.ItemSellPrice)
                            {
                                if (Evaluate(profile.OpV, currGRD.SellPrice, profile.ValueFrom, profile.ValueTo) == false)
                                    bGRD = true;
                            }
                            if (profile.ValueType == GRDValueType.ItemUserValue)
                            {
                                if (Evaluate(profile.OpV, currGRD.UserValue, profile.ValueFrom, profile.ValueTo) == false)
                                    bGRD = true;
                            }
                        }
                        // ItemGrade tests Quantity and ItemStamp tests StampQty. The Total and Sel
                        // quantity types apply only to the totals.
                        if (profile.OpQuantity != VQOperator.All)
                        {
                            if (profile.QtyType == GRDQtyType.ItemGrade)
                            {
                                if (Evaluate(profile.OpQ, (long)currGRD.Quantity, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                                    bGRD = true;
                            }
                            if (profile.QtyType == GRDQtyType.ItemStamp)
                            {
                                if (Evaluate(profile.OpQ, (long)currGRD.StampQty, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                                    bGRD = true;
                            }
                            // SPG tests StampsPerGrade, cast to long like the other quantities.
                            if (profile.QtyType == GRDQtyType.SPG)
                            {
                                if (Evaluate(profile.OpQ, (long)currGRD.StampsPerGrade, (long)profile.QuantityFrom, (long)profile.QuantityTo) == false)
                                    bGRD = true;
                            }
                        }
                    }
                }
                else
                {
                    bGRD = true;    // not interested in this grade
                }
                // The flag of a rejected record is cleared.
                if (bGRD == true)
                {
                    matchList[idx] = false;
                }
                idx--;
            }

            idx = 0;
            // Returns true at the first record still flagged.
            while (idx < matchList.Count) {
                if (matchList[idx] == true)
                    return true;
                idx++;
            }

            return false;
        }
    }
}
