/*
 * Handles the pricing and record-keeping work of a stamp: it converts stored user currency values
 * to a new exchange rate, works out a grade's market value, reads and writes catalog prices,
 * re-keys every child record under a new Minkus and sequence, copies one stamp into another, and
 * checks whether anything that feeds totals differs between two stamps. GetMarketValue gets its
 * base price from GetPrice, which reads master when accessMode is User and standardMaster
 * otherwise, while SetPrice writes only master. The methods share the stamp's master records, its
 * child lists (grades, first day covers, plate number blocks and coils, custom fields, buy and
 * sell lists) and its calculation flags.
 */
namespace SyvoTo
{
    using System;
    using System.Collections.Generic;

    public partial class Stamp
    {
        /// <summary>
        /// Converts the stored values of one child table from the old rate to the new one: each
        /// positive value is divided by oldRate, multiplied by newRate and rounded to newDecs
        /// places. For example, 10 with oldRate 2, newRate 3 and newDecs 2 becomes 15.00. Decimal
        /// division by zero throws, so an oldRate of 0 fails as soon as a positive value is met,
        /// while a table with no positive values never divides at all.
        /// </summary>
        public bool RemapCurrency(Constants.TableSource source, decimal oldRate, decimal newRate, int newDecs)
        {
            // Turns true as soon as any value is positive and gets converted, even when rounding
            // leaves that value unchanged, so callers learn that a conversion ran, not that a
            // number moved.
            bool changed = false;
            int index;
            switch (source)
            {
                case Constants.TableSource.GradeData:
                    index = 0;
                    while (index < this.grades.Count)
                    {
                        GradeData data = this.grades[index];
                        // Zero and negative values are left as they are, so an unset value of 0
                        // stays 0 and is not counted as a change.
                        if (data.UserValue > 0M)
                        {
                            changed = true;
                            data.UserValue = Math.Round((data.UserValue / oldRate) * newRate, newDecs);
                        }
                        // Each item is written back after the check whether or not it changed;
                        // when the item type is a value type the local is a copy, and this write
                        // is what stores the new value in the list.
                        this.grades[index] = data;
                        index++;
                    }
                    break;

                case Constants.TableSource.FDC:
                    index = 0;
                    while (index < this.firstDayCovers.Count)
                    {
                        FirstDayCover cover = this.firstDayCovers[index];
                        if (cover.FDCValue > 0M)
                        {
                            changed = true;
                            cover.FDCValue = Math.Round((cover.FDCValue / oldRate) * newRate, newDecs);
                        }
                        this.firstDayCovers[index] = cover;
                        index++;
                    }
                    break;

                // Only the UDPNC, UDPNB and UDCustom sources are handled here; any other source
                // leaves every table alone and the method returns false.
                default:
                    if (source == Constants.TableSource.UDPNC)
                    {
                        index = 0;
                        while (index < this.plateNumberCoils.Count)
                        {
                            PlateNumberCoil coil = this.plateNumberCoils[index];
                            // The strip of 1, strip of 3 and strip of 5 values are each checked
                            // and converted on their own, so a coil with only some of them set has
                            // just those converted.
                            if (coil.StripOf1 > 0M)
                            {
                                changed = true;
                                coil.StripOf1 = Math.Round((coil.StripOf1 / oldRate) * newRate, newDecs);
                            }
                            if (coil.StripOf3 > 0M)
                            {
                                changed = true;
                                coil.StripOf3 = Math.Round((coil.StripOf3 / oldRate) * newRate, newDecs);
                            }
                            if (coil.StripOf5 > 0M)
                            {
                                changed = true;
                                coil.StripOf5 = Math.Round((coil.StripOf5 / oldRate) * newRate, newDecs);
                            }
                            this.plateNumberCoils[index] = coil;
                            index++;
                        }
                    }
                    else if (source == Constants.TableSource.UDPNB)
                    {
                        index = 0;
                        while (index < this.plateNumberBlocks.Count)
                        {
                            PlateNumberBlock pnb = this.plateNumberBlocks[index];
                            // The two block values are converted on their own, in the same way as
                            // the coil strips.
                            if (pnb.VFHVal > 0M)
                            {
                                changed = true;
                                pnb.VFHVal = Math.Round((pnb.VFHVal / oldRate) * newRate, newDecs);
                            }
                            if (pnb.VFNHVal > 0M)
                            {
                                changed = true;
                                pnb.VFNHVal = Math.Round((pnb.VFNHVal / oldRate) * newRate, newDecs);
                            }
                            this.plateNumberBlocks[index] = pnb;
                            index++;
                        }
                    }
                    else if (source == Constants.TableSource.UDCustom)
                    {
                        index = 0;
                        while (index < this.customFields.Count)
                        {
                            UDCustom custom = this.customFields[index];
                            // Only custom fields whose type is currency are converted; fields of
                            // any other type are still written back unchanged.
                            if (custom.Type == Constants.UserDataType.uCurrency)
                            {
                                if (custom.CurValue > 0M)
                                {
                                    changed = true;
                                    custom.CurValue = Math.Round((custom.CurValue / oldRate) * newRate, newDecs);
                                }
                            }
                            this.customFields[index] = custom;
                            index++;
                        }
                    }
                    break;
            }
            // The result is true only when at least one positive value in the chosen table was
            // converted.
            return changed;
        }

        /// <summary>
        /// Works out the market value of one grade. If the grade names a Derived grade, the price
        /// comes from that grade's source, found in grades by InternalName. If the Derived name is
        /// not in the list, or the chosen source is None, the result is 0. Mint-type prices may
        /// first be scaled by MNHReducer for hinged grades, or set to 0 for no-hinge grades when
        /// NoHingeValueSuppressed is on. The Multiplier percent is applied when calcAuto is set,
        /// then the no-hinge premium, and the result is rounded to currencyDecimals decimal places. For
        /// example, price 100 with MNHReducer 80 on a hinged grade gives 80. A Multiplier of 150
        /// then gives 120.
        /// </summary>
        public decimal GetMarketValue(ref Structures.MasterGrade grade, ref List<Structures.MasterGrade> grades)
        {
            // Stays at its default when Derived is empty; the mint-type test below reads it only
            // when Derived is non-empty, so the default is never used as a real source.
            Structures.MasterGrade derivedGrade = new Structures.MasterGrade();
            int index = 0;
            decimal price = 0M;
            decimal value = 0M;
            // Reading Length means Derived must not be null, or a NullReferenceException is thrown
            // before any lookup.
            if (grade.Derived.Length > 0)
            {
                index = 0;
                // Linear search by exact InternalName match; the loop stops at the first match, so
                // if names repeat, the earliest grade in the list is used.
                while (index < grades.Count)
                {
                    derivedGrade = grades[index];
                    if (derivedGrade.InternalName.Equals(grade.Derived))
                    {
                        break;
                    }
                    index++;
                }
                // The loop ends with index equal to Count only when nothing matched, which also
                // covers an empty grades list.
                if (index == grades.Count)
                {
                    return 0M;
                }
                if (derivedGrade.SourceValue == Constants.PriceSource.None)
                {
                    return 0M;
                }
                // Only the derived grade's source is taken from it; the multiplier and no-hinge
                // settings applied below still come from the grade being priced.
                price = this.GetPrice(derivedGrade.SourceValue);
            }
            else
            {
                if (grade.SourceValue == Constants.PriceSource.None)
                {
                    return 0M;
                }
                price = this.GetPrice(grade.SourceValue);
            }
            // The price counts as mint-type when the derived grade's source, or the grade's own
            // source, is Mint, LinePairMint or MintSheet; the reducer and suppression below apply
            // only to such prices.
            if (((grade.Derived.Length > 0) && ((derivedGrade.SourceValue == Constants.PriceSource.Mint) || (derivedGrade.SourceValue == Constants.PriceSource.LinePairMint) || (derivedGrade.SourceValue == Constants.PriceSource.MintSheet))) || ((grade.SourceValue == Constants.PriceSource.Mint) || (grade.SourceValue == Constants.PriceSource.LinePairMint)) || (grade.SourceValue == Constants.PriceSource.MintSheet))
            {
                // A reducer of 0 means no scaling; any other value is treated as a percent of the
                // price.
                if ((this.MNHReducer != 0) && !grade.NHGrade)
                {
                    price *= this.MNHReducer / 100.0M;
                }
                // Checked after the reducer, so suppression gives 0 for a no-hinge grade whatever
                // the reducer, and every step after that stays at 0.
                if (this.NoHingeValueSuppressed && grade.NHGrade)
                {
                    price = 0M;
                }
            }
            // Multiplier is a whole-number percent: 100 leaves the price as it is, 150 raises 80
            // to 120, and when calcAuto is off the multiplier is skipped entirely.
            if ((grade.Multiplier != 100) && this.calcAuto)
            {
                value = price * (((decimal) grade.Multiplier) / 100.0M);
            }
            else
            {
                value = price;
            }
            // Adds the no-hinge premium; grades not marked NHGrade keep the value computed so far.
            if (grade.NHGrade)
            {
                short nhPercent = this.NHPercent;
                // With calcNPercent off the stamp's percent counts as 0, so only the grade's
                // NHRatio branch below can add a premium.
                if (!this.calcNPercent)
                {
                    nhPercent = 0;
                }
                decimal percentFactor = nhPercent / 100.0M;
                decimal ratioFactor = ((decimal) grade.NHRatio) / 100.0M;
                // Worked case for value 120, NHPercent 10 and NHRatio 50: with applyNHPercent the
                // premium is 120 × 0.10 × 0.50 = 6, giving 126; without it only the ratio is used,
                // giving 120 + 60 = 180.
                if ((nhPercent > 0) && (grade.NHRatio > 0))
                {
                    if (this.applyNHPercent)
                    {
                        value += value * percentFactor * ratioFactor;
                    }
                    else
                    {
                        value += value * ratioFactor;
                    }
                }
                else if (nhPercent > 0)
                {
                    if (this.applyNHPercent)
                    {
                        value += value * percentFactor;
                    }
                }
                else if (grade.NHRatio > 0)
                {
                    value += value * ratioFactor;
                }
            }
            // Math.Round throws if currencyDecimals is outside 0 to 28.
            return Math.Round(value, this.currencyDecimals);
        }

        /// <summary>
        /// Returns the catalog price for a source, read from master when accessMode is User and
        /// from standardMaster for every other mode. A source matching none of the checks,
        /// including None, falls through and returns 0.
        /// </summary>
        public decimal GetPrice(Constants.PriceSource source)
        {
            if (this.accessMode == AccessMode.User)
            {
                // Each source maps to one field of master; the checks are exclusive, so the first
                // match returns.
                if (source == Constants.PriceSource.Extra1)
                {
                    return this.master.Extra1Value;
                }
                if (source == Constants.PriceSource.Extra2)
                {
                    return this.master.Extra2Value;
                }
                if (source == Constants.PriceSource.Extra3)
                {
                    return this.master.Extra3Value;
                }
                if (source == Constants.PriceSource.Extra4)
                {
                    return this.master.Extra4Value;
                }
                if (source == Constants.PriceSource.FDC)
                {
                    return this.master.FDCValue;
                }
                if (source == Constants.PriceSource.LinePairMint)
                {
                    return this.master.LPMintValue;
                }
                if (source == Constants.PriceSource.LinePairUsed)
                {
                    return this.master.LPUsedValue;
                }
                if (source == Constants.PriceSource.Mint)
                {
                    return this.master.MintValue;
                }
                if (source == Constants.PriceSource.MintSheet)
                {
                    return this.master.SHValue;
                }
                if (source == Constants.PriceSource.PlateBlockMint)
                {
                    return this.master.PBMintValue;
                }
                if (source == Constants.PriceSource.PlateBlockUsed)
                {
                    return this.master.PBUsedValue;
                }
                if (source == Constants.PriceSource.Used)
                {
                    return this.master.UsedValue;
                }
            }
            else
            {
                // Same mapping as the User branch above, but reading standardMaster.
                if (source == Constants.PriceSource.Extra1)
                {
                    return this.standardMaster.Extra1Value;
                }
                if (source == Constants.PriceSource.Extra2)
                {
                    return this.standardMaster.Extra2Value;
                }
                if (source == Constants.PriceSource.Extra3)
                {
                    return this.standardMaster.Extra3Value;
                }
                if (source == Constants.PriceSource.Extra4)
                {
                    return this.standardMaster.Extra4Value;
                }
                if (source == Constants.PriceSource.FDC)
                {
                    return this.standardMaster.FDCValue;
                }
                if (source == Constants.PriceSource.LinePairMint)
                {
                    return this.standardMaster.LPMintValue;
                }
                if (source == Constants.PriceSource.LinePairUsed)
                {
                    return this.standardMaster.LPUsedValue;
                }
                if (source == Constants.PriceSource.Mint)
                {
                    return this.standardMaster.MintValue;
                }
                if (source == Constants.PriceSource.MintSheet)
                {
                    return this.standardMaster.SHValue;
                }
                if (source == Constants.PriceSource.PlateBlockMint)
                {
                    return this.standardMaster.PBMintValue;
                }
                if (source == Constants.PriceSource.PlateBlockUsed)
                {
                    return this.standardMaster.PBUsedValue;
                }
                if (source == Constants.PriceSource.Used)
                {
                    return this.standardMaster.UsedValue;
                }
            }
            // Reached for any source without a price field, so callers such as GetMarketValue get
            // 0 instead of an error.
            return 0M;
        }

        /// <summary>
        /// Stores a price in master only, whatever the access mode, so in a non-User mode GetPrice
        /// does not return a value set here. A source with no matching field, such as None, changes
        /// nothing.
        /// </summary>
        public void SetPrice(Constants.PriceSource source, decimal value)
        {
            if (source == Constants.PriceSource.Extra1)
            {
                this.master.Extra1Value = value;
            }
            if (source == Constants.PriceSource.Extra2)
            {
                this.master.Extra2Value = value;
            }
            if (source == Constants.PriceSource.Extra3)
            {
                this.master.Extra3Value = value;
            }
            if (source == Constants.PriceSource.Extra4)
            {
                this.master.Extra4Value = value;
            }
            if (source == Constants.PriceSource.FDC)
            {
                this.master.FDCValue = value;
            }
            if (source == Constants.PriceSource.LinePairMint)
            {
                this.master.LPMintValue = value;
            }
            if (source == Constants.PriceSource.LinePairUsed)
            {
                this.master.LPUsedValue = value;
            }
            if (source == Constants.PriceSource.Mint)
            {
                this.master.MintValue = value;
            }
            if (source == Constants.PriceSource.MintSheet)
            {
                this.master.SHValue = value;
            }
            if (source == Constants.PriceSource.PlateBlockMint)
            {
                this.master.PBMintValue = value;
            }
            if (source == Constants.PriceSource.PlateBlockUsed)
            {
                this.master.PBUsedValue = value;
            }
            if (source == Constants.PriceSource.Used)
            {
                this.master.UsedValue = value;
            }
        }

        /// <summary>
        /// Loads by Minkus lookup with the given sequence number; the result is whatever LoadStamp
        /// returns.
        /// </summary>
        public bool ReadStamp(string key, int sequence, ref SQLData sqlData)
        {
            return this.LoadStamp(key, LookupType.Minkus, sequence, ref sqlData);
        }

        /// <summary>
        /// Loads with the caller's lookup type and a sequence of 0; the result is whatever
        /// LoadStamp returns.
        /// </summary>
        public bool ReadStamp(string key, LookupType method, ref SQLData sqlData)
        {
            return this.LoadStamp(key, method, 0, ref sqlData);
        }

        /// <summary>
        /// Re-keys the stamp: master and every child record in all seven lists get the new Minkus
        /// and sequence number, so the children stay linked to the master under the new key.
        /// </summary>
        public void RemapMinkus(string minkus, int seqNum)
        {
            this.master.Minkus = minkus;
            this.master.SeqNum = seqNum;
            // standardMaster gets the new Minkus but keeps its old SeqNum.
            this.standardMaster.Minkus = minkus;
            int index = 0;
            while (index < this.customFields.Count)
            {
                UDCustom custom = this.customFields[index];
                custom.Minkus = minkus;
                custom.SeqNum = seqNum;
                // Written back in the same way as in RemapCurrency, so the new key is stored even
                // when the item is a value-type copy.
                this.customFields[index] = custom;
                index++;
            }
            index = 0;
            while (index < this.grades.Count)
            {
                GradeData data = this.grades[index];
                data.Minkus = minkus;
                data.SeqNum = seqNum;
                this.grades[index] = data;
                index++;
            }
            index = 0;
            while (index < this.firstDayCovers.Count)
            {
                FirstDayCover fdc = this.firstDayCovers[index];
                fdc.Minkus = minkus;
                fdc.SeqNum = seqNum;
                this.firstDayCovers[index] = fdc;
                index++;
            }
            index = 0;
            while (index < this.plateNumberBlocks.Count)
            {
                PlateNumberBlock pnb = this.plateNumberBlocks[index];
                pnb.Minkus = minkus;
                pnb.SeqNum = seqNum;
                this.plateNumberBlocks[index] = pnb;
                index++;
            }
            index = 0;
            while (index < this.plateNumberCoils.Count)
            {
                PlateNumberCoil pnc = this.plateNumberCoils[index];
                pnc.Minkus = minkus;
                pnc.SeqNum = seqNum;
                this.plateNumberCoils[index] = pnc;
                index++;
            }
            index = 0;
            while (index < this.pwlRecords.Count)
            {
                BuyListEntry pwl = this.pwlRecords[index];
                pwl.Minkus = minkus;
                pwl.SeqNum = seqNum;
                this.pwlRecords[index] = pwl;
                index++;
            }
            index = 0;
            while (index < this.pslRecords.Count)
            {
                SellList psl = this.pslRecords[index];
                psl.Minkus = minkus;
                psl.SeqNum = seqNum;
                this.pslRecords[index] = psl;
                index++;
            }
        }

        /// <summary>
        /// Makes tar match this stamp: settings and master records are assigned, tar's per-stamp
        /// counters and indexes are reset to 0, and each of its lists is emptied and then refilled
        /// from this stamp in the same order.
        /// </summary>
        public void CopyStamp(ref Stamp tar)
        {
            tar.currencyDecimals = this.currencyDecimals;
            tar.baseValue = this.baseValue;
            tar.calcAuto = this.calcAuto;
            tar.applyNHPercent = this.applyNHPercent;
            tar.calcNPercent = this.calcNPercent;
            tar.fenmenixLibrary = this.fenmenixLibrary;
            // Master and standard master records are copied by the overload taking the two
            // records, not by plain assignment.
            this.CopyStamp(ref this.master, ref tar.master);
            this.CopyStamp(ref this.standardMaster, ref tar.standardMaster);
            tar.comments = this.comments;
            tar.hasSupplied = this.hasSupplied;
            // These indexes and totals are set to 0 instead of being copied, so tar starts with
            // fresh counts before its records are re-added below.
            tar.customIndex = 0;
            tar.denominationIndex = 0;
            tar.gradeIndex = 0;
            tar.fdcTotal = 0;
            tar.gradeTotal = 0;
            tar.extraCount = 0;
            tar.lpCount = 0;
            tar.isActive = this.isActive;
            tar.lookupKind = this.lookupKind;
            tar.accessMode = this.accessMode;
            tar.haveSpi = this.haveSpi;
            tar.spiImage = this.spiImage;
            tar.spiText = this.spiText;
            // The lists are cleared first so copying into a stamp that already holds records
            // replaces them instead of adding to them.
            tar.customFields.Clear();
            tar.grades.Clear();
            tar.firstDayCovers.Clear();
            tar.plateNumberBlocks.Clear();
            tar.plateNumberCoils.Clear();
            tar.pwlRecords.Clear();
            tar.pslRecords.Clear();
            tar.sequences.Clear();
            tar.keywords.Clear();
            // Keywords and sequences are appended straight into the lists, keeping their order.
            int index = 0;
            while (index < this.keywords.Count)
            {
                tar.keywords.Add(this.keywords[index]);
                index++;
            }
            index = 0;
            while (index < this.sequences.Count)
            {
                tar.sequences.Add(this.sequences[index]);
                index++;
            }
            index = 0;
            while (index < this.customFields.Count)
            {
                UDCustom item = this.customFields[index];
                // Child records go through the target's Add methods rather than straight into its
                // lists: custom fields are added with true and every other kind with false.
                tar.AddCustom(item, true);
                index++;
            }
            index = 0;
            while (index < this.grades.Count)
            {
                GradeData data = this.grades[index];
                tar.AddGrade(data, false);
                index++;
            }
            index = 0;
            while (index < this.firstDayCovers.Count)
            {
                FirstDayCover fdc = this.firstDayCovers[index];
                tar.AddDenomination(fdc, false);
                index++;
            }
            index = 0;
            while (index < this.plateNumberBlocks.Count)
            {
                PlateNumberBlock pnb = this.plateNumberBlocks[index];
                tar.AddValue(pnb, false);
                index++;
            }
            index = 0;
            while (index < this.plateNumberCoils.Count)
            {
                PlateNumberCoil pnc = this.plateNumberCoils[index];
                tar.AddPNC(pnc, false);
                index++;
            }
            index = 0;
            while (index < this.pwlRecords.Count)
            {
                BuyListEntry pwl = this.pwlRecords[index];
                tar.AddPWL(pwl, false);
                index++;
            }
            index = 0;
            while (index < this.pslRecords.Count)
            {
                SellList psl = this.pslRecords[index];
                tar.AddPSL(psl, false);
                index++;
            }
        }

        /// <summary>
        /// Returns true as soon as any value that feeds totals differs between src and this stamp,
        /// and false only when all of them match. The master prices and summary fields are compared
        /// first, then the grades, matched by InternalName.
        /// </summary>
        public bool ChangedCalcTotals(ref Stamp src)
        {
            int index;
            // The twelve catalog price fields of master are compared first; any difference ends
            // the check at once.
            if (src.master.MintValue != this.master.MintValue)
            {
                return true;
            }
            if (src.master.UsedValue != this.master.UsedValue)
            {
                return true;
            }
            if (src.master.FDCValue != this.master.FDCValue)
            {
                return true;
            }
            if (src.master.LPMintValue != this.master.LPMintValue)
            {
                return true;
            }
            if (src.master.LPUsedValue != this.master.LPUsedValue)
            {
                return true;
            }
            if (src.master.PBMintValue != this.master.PBMintValue)
            {
                return true;
            }
            if (src.master.PBUsedValue != this.master.PBUsedValue)
            {
                return true;
            }
            if (src.master.SHValue != this.master.SHValue)
            {
                return true;
            }
            if (src.master.Extra1Value != this.master.Extra1Value)
            {
                return true;
            }
            if (src.master.Extra2Value != this.master.Extra2Value)
            {
                return true;
            }
            if (src.master.Extra3Value != this.master.Extra3Value)
            {
                return true;
            }
            if (src.master.Extra4Value != this.master.Extra4Value)
            {
                return true;
            }
            // Next the summary counts and values kept in master for each kind of record are
            // compared field by field, with the same early return.
            if (this.master.RCGrades != src.master.RCGrades)
            {
                return true;
            }
            if (this.master.RCFDC != src.master.RCFDC)
            {
                return true;
            }
            if (this.master.RCPNB != src.master.RCPNB)
            {
                return true;
            }
            if (this.master.RCPNC != src.master.RCPNC)
            {
                return true;
            }
            if (this.master.RCPSL != src.master.RCPSL)
            {
                return true;
            }
            if (this.master.RCPWL != src.master.RCPWL)
            {
                return true;
            }
            if (this.master.SCGrades != src.master.SCGrades)
            {
                return true;
            }
            if (this.master.NVFDC != src.master.NVFDC)
            {
                return true;
            }
            if (this.master.NVGrades != src.master.NVGrades)
            {
                return true;
            }
            if (this.master.NVPNB1 != src.master.NVPNB1)
            {
                return true;
            }
            if (this.master.NVPNB2 != src.master.NVPNB2)
            {
                return true;
            }
            if (this.master.NVPNC1 != src.master.NVPNC1)
            {
                return true;
            }
            if (this.master.NVPNC2 != src.master.NVPNC2)
            {
                return true;
            }
            if (this.master.NVPNC3 != src.master.NVPNC3)
            {
                return true;
            }
            if (this.master.QCFDC != src.master.QCFDC)
            {
                return true;
            }
            if (this.master.QCGrades != src.master.QCGrades)
            {
                return true;
            }
            if (this.master.QCPNB1 != src.master.QCPNB1)
            {
                return true;
            }
            if (this.master.QCPNB2 != src.master.QCPNB2)
            {
                return true;
            }
            if (this.master.QCPNC1 != src.master.QCPNC1)
            {
                return true;
            }
            if (this.master.QCPNC2 != src.master.QCPNC2)
            {
                return true;
            }
            if (this.master.QCPNC3 != src.master.QCPNC3)
            {
                return true;
            }
            if (this.master.QCPSL != src.master.QCPSL)
            {
                return true;
            }
            if (this.master.QCPWL != src.master.QCPWL)
            {
                return true;
            }
            if (this.master.NPPFDC != src.master.NPPFDC)
            {
                return true;
            }
            if (this.master.NPPGRD != src.master.NPPGRD)
            {
                return true;
            }
            if (this.master.NPPPNB != src.master.NPPPNB)
            {
                return true;
            }
            if (this.master.NPPPNC != src.master.NPPPNC)
            {
                return true;
            }
            if (this.master.NSPFDC != src.master.NSPFDC)
            {
                return true;
            }
            if (this.master.NSPGRD != src.master.NSPGRD)
            {
                return true;
            }
            if (this.master.NSPPNB != src.master.NSPPNB)
            {
                return true;
            }
            if (this.master.NSPPNC != src.master.NSPPNC)
            {
                return true;
            }
            if (this.master.ANPFDC != src.master.ANPFDC)
            {
                return true;
            }
            if (this.master.ANPGRD != src.master.ANPGRD)
            {
                return true;
            }
            if (this.master.ANPPNB != src.master.ANPPNB)
            {
                return true;
            }
            if (this.master.ANPPNC != src.master.ANPPNC)
            {
                return true;
            }
            // A difference in the number of grades is a change; this also makes the name match
            // below cover both lists, as long as names are not repeated.
            if (src.grades.Count != this.grades.Count)
            {
                return true;
            }
            index = 0;
            // For each grade here, src is searched by InternalName and the fields that feed totals
            // are compared.
            while (index < this.grades.Count)
            {
                int srcIndex;
                GradeData srcGrade;
                bool found = false;
                GradeData grade = this.grades[index];
                srcIndex = 0;
                while (srcIndex < src.grades.Count)
                {
                    srcGrade = src.grades[srcIndex];
                    // Only the first src grade with the same InternalName is compared; once all
                    // its fields agree, the search for that grade stops.
                    if (grade.InternalName.Equals(srcGrade.InternalName))
                    {
                        if (grade.PurchasePrice != srcGrade.PurchasePrice)
                        {
                            return true;
                        }
                        if (grade.Quantity != srcGrade.Quantity)
                        {
                            return true;
                        }
                        if (grade.SellDate != srcGrade.SellDate)
                        {
                            return true;
                        }
                        if (grade.SellPrice != srcGrade.SellPrice)
                        {
                            return true;
                        }
                        if (grade.StampsPerGrade != srcGrade.StampsPerGrade)
                        {
                            return true;
                        }
                        if (grade.UserValue != srcGrade.UserValue)
                        {
                            return true;
                        }
                        if (grade.Comments != srcGrade.Comments)
                        {
                            return true;
                        }
                        if (grade.MarketValue != srcGrade.MarketValue)
                        {
                            return true;
                        }
                        if (grade.NetValue != srcGrade.NetValue)
                        {
                            return true;
                        }
                        if (grade.PurchaseDate != srcGrade.PurchaseDate)
                        {
                            return true;
                        }
                        found = true;
                        break;
                    }
                    srcIndex++;
                }
                // A grade whose name is missing from src counts as a change, for example after a
                // grade is renamed.
                if (!found)
                {
                    return true;
                }
                index++;
            }
            // Reached only when every compared master field and every grade matched.
            return false;
        }
    }
}
