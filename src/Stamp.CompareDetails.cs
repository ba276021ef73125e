/*
 * Detects changes in a stamp's data. SuppliedModified and PricesModified compare the working
 * master record field by field, either against the stored standardMaster (guarded by hasSupplied)
 * or against an SDMaster the caller passes in. The boolean form stops at the first difference,
 * while the price form gathers every differing price into a bit mask. The Compare methods each
 * take another Stamp and check one child collection: grades, plate number blocks, plate number
 * coils, custom fields or first day covers. Entries are matched by name or by sorted text
 * signature rather than by position. None of these methods assign to either stamp.
 */
using System;
using System.Collections.Generic;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Returns true as soon as one of the 28 listed fields of master differs from
        /// standardMaster. Because it returns at the first mismatch, the order of the checks
        /// changes only how many comparisons run, not the result.
        /// </summary>
        public bool SuppliedModified ()
        {
            // Without a supplied record there is nothing to compare against, so the stamp counts
            // as unmodified whatever master holds.
            if (!hasSupplied)
                return false;
            if (standardMaster.DenomColor != master.DenomColor)
                return true;
            if (standardMaster.Description != master.Description)
                return true;
            if (standardMaster.DesignType != master.DesignType)
                return true;
            if (standardMaster.DOI != master.DOI)
                return true;
            if (standardMaster.FDCValue != master.FDCValue)
                return true;
            if (standardMaster.H2O != master.H2O)
                return true;
            if (standardMaster.Height != master.Height)
                return true;
            if (standardMaster.LPMintValue != master.LPMintValue)
                return true;
            if (standardMaster.LPUsedValue != master.LPUsedValue)
                return true;
            if (standardMaster.MainVariety != master.MainVariety)
                return true;
            if (standardMaster.MintValue != master.MintValue)
                return true;
            if (standardMaster.NHPercent != master.NHPercent)
                return true;
            if (standardMaster.PBSize != master.PBSize)
                return true;
            if (standardMaster.PBMintValue != master.PBMintValue)
                return true;
            if (standardMaster.PBUsedValue != master.PBUsedValue)
                return true;
            if (standardMaster.Perf != master.Perf)
                return true;
            if (standardMaster.QtyIssued != master.QtyIssued)
                return true;
            if (standardMaster.Extra1Value != master.Extra1Value)
                return true;
            if (standardMaster.Extra2Value != master.Extra2Value)
                return true;
            if (standardMaster.Extra3Value != master.Extra3Value)
                return true;
            if (standardMaster.Extra4Value != master.Extra4Value)
                return true;
            if (standardMaster.SHSize != master.SHSize)
                return true;
            if (standardMaster.SHValue != master.SHValue)
                return true;
            if (standardMaster.UsedValue != master.UsedValue)
                return true;
            if (standardMaster.Width != master.Width)
                return true;
            if (standardMaster.Year != master.Year)
                return true;
            if (standardMaster.MNHReducer != master.MNHReducer)
                return true;
            if (standardMaster.NoNHV != master.NoNHV)
                return true;
            // Reached only when all 28 compared fields are equal.
            return false;
        }
        /// <summary>
        /// Builds a bit mask with one bit per price field that differs from standardMaster. The
        /// bits are Mint 1, Used 2, FDC 4, PB mint 8, PB used 16, SH 32, LP mint 64, LP used 128,
        /// and Extra1 to Extra4 as 256, 512, 1024 and 2048. Non-price fields such as Description or
        /// Perf never affect it.
        /// </summary>
        public int PricesModified()
        {
            // Returns 0 here, the same value as "no price changed", so a caller cannot tell a
            // missing baseline from an unchanged one by the result alone.
            if (!hasSupplied)
                return 0;
            // Out starts empty and each check only ORs in its own bit, so the order of the checks
            // does not matter and several changes combine.
            int Out = 0;
            if (standardMaster.FDCValue != master.FDCValue)
                Out |= 4;
            if (standardMaster.LPMintValue != master.LPMintValue)
                Out |= 64;
            if (standardMaster.LPUsedValue != master.LPUsedValue)
                Out |= 128;
            if (standardMaster.MintValue != master.MintValue)
                Out |= 1;
            if (standardMaster.PBMintValue != master.PBMintValue)
                Out |= 8;
            if (standardMaster.PBUsedValue != master.PBUsedValue)
                Out |= 16;
            if (standardMaster.Extra1Value != master.Extra1Value)
                Out |= 256;
            if (standardMaster.Extra2Value != master.Extra2Value)
                Out |= 512;
            if (standardMaster.Extra3Value != master.Extra3Value)
                Out |= 1024;
            if (standardMaster.Extra4Value != master.Extra4Value)
                Out |= 2048;
            if (standardMaster.SHValue != master.SHValue)
                Out |= 32;
            if (standardMaster.UsedValue != master.UsedValue)
                Out |= 2;
            // For example, changed MintValue and UsedValue give 1 | 2 = 3. Changed SHValue and
            // Extra4Value give 32 | 2048 = 2080.
            return Out;
        }
        /// <summary>
        /// Runs the same 28 comparisons as the parameterless overload, but against the caller's
        /// SDMaster and with no hasSupplied guard, so it gives a real answer even when the stamp
        /// has no supplied record. sdMaster is never assigned here, so the caller's variable keeps
        /// its value.
        /// </summary>
        public bool SuppliedModified(ref SDMaster sdMaster)
        {
            if (sdMaster.DenomColor != master.DenomColor)
                return true;
            if (sdMaster.Description != master.Description)
                return true;
            if (sdMaster.DesignType != master.DesignType)
                return true;
            if (sdMaster.DOI != master.DOI)
                return true;
            if (sdMaster.FDCValue != master.FDCValue)
                return true;
            if (sdMaster.H2O != master.H2O)
                return true;
            if (sdMaster.Height != master.Height)
                return true;
            if (sdMaster.LPMintValue != master.LPMintValue)
                return true;
            if (sdMaster.LPUsedValue != master.LPUsedValue)
                return true;
            if (sdMaster.MainVariety != master.MainVariety)
                return true;
            if (sdMaster.MintValue != master.MintValue)
                return true;
            if (sdMaster.NHPercent != master.NHPercent)
                return true;
            if (sdMaster.PBSize != master.PBSize)
                return true;
            if (sdMaster.PBMintValue != master.PBMintValue)
                return true;
            if (sdMaster.PBUsedValue != master.PBUsedValue)
                return true;
            if (sdMaster.Perf != master.Perf)
                return true;
            if (sdMaster.QtyIssued != master.QtyIssued)
                return true;
            if (sdMaster.Extra1Value != master.Extra1Value)
                return true;
            if (sdMaster.Extra2Value != master.Extra2Value)
                return true;
            if (sdMaster.Extra3Value != master.Extra3Value)
                return true;
            if (sdMaster.Extra4Value != master.Extra4Value)
                return true;
            if (sdMaster.SHSize != master.SHSize)
                return true;
            if (sdMaster.SHValue != master.SHValue)
                return true;
            if (sdMaster.UsedValue != master.UsedValue)
                return true;
            if (sdMaster.Width != master.Width)
                return true;
            if (sdMaster.Year != master.Year)
                return true;
            if (sdMaster.MNHReducer != master.MNHReducer)
                return true;
            if (sdMaster.NoNHV != master.NoNHV)
                return true;
            return false;
        }
        /// <summary>
        /// Uses the same bit layout as the parameterless PricesModified, comparing master with the
        /// caller's SDMaster instead of standardMaster.
        /// </summary>
        public int PricesModified(ref SDMaster sdMaster)
        {
            // Unlike the ref overload of SuppliedModified, this still checks hasSupplied. Without
            // a supplied record it returns 0, whatever sdMaster holds.
            if (!hasSupplied)
                return 0;
            int Out = 0;
            if (sdMaster.FDCValue != master.FDCValue)
                Out |= 4;
            if (sdMaster.LPMintValue != master.LPMintValue)
                Out |= 64;
            if (sdMaster.LPUsedValue != master.LPUsedValue)
                Out |= 128;
            if (sdMaster.MintValue != master.MintValue)
                Out |= 1;
            if (sdMaster.PBMintValue != master.PBMintValue)
                Out |= 8;
            if (sdMaster.PBUsedValue != master.PBUsedValue)
                Out |= 16;
            if (sdMaster.Extra1Value != master.Extra1Value)
                Out |= 256;
            if (sdMaster.Extra2Value != master.Extra2Value)
                Out |= 512;
            if (sdMaster.Extra3Value != master.Extra3Value)
                Out |= 1024;
            if (sdMaster.Extra4Value != master.Extra4Value)
                Out |= 2048;
            if (sdMaster.SHValue != master.SHValue)
                Out |= 32;
            if (sdMaster.UsedValue != master.UsedValue)
                Out |= 2;
            return Out;
        }
        /// <summary>
        /// Returns true when tar holds the same grades as this stamp, matched by InternalName
        /// rather than by list position, with nine value fields compared for each matched pair.
        /// </summary>
        public bool CompareGrades(ref Stamp tar)
        {
            int idx, idx2;
            GradeData dSrc, dTar;

            bool Found;
            // The loop below only checks that each source grade finds a partner. This count check
            // is what makes a target with extra grades fail.
            if (tar.grades.Count != grades.Count)
                return false;
            for (idx = 0; idx < grades.Count; idx++)
            {
                dSrc = grades[idx];
                Found = false;
                // The target list is searched from its start for every source grade, so grade
                // order does not matter. The cost grows with the square of the count.
                for (idx2 = 0; idx2 < tar.grades.Count; idx2++)
                {
                    dTar = tar.grades[idx2];
                    // Only the first target grade with this InternalName is compared, because the
                    // break below ends the search there.
                    if (dSrc.InternalName.Equals(dTar.InternalName))
                    {
                        // Any differing field ends the whole comparison at once with false,
                        // without looking at the remaining grades.
                        if (dSrc.PurchasePrice != dTar.PurchasePrice)
                            return false;
                        if (dSrc.Quantity != dTar.Quantity)
                            return false;
                        if (dSrc.SellDate != dTar.SellDate)
                            return false;
                        if (dSrc.SellPrice != dTar.SellPrice)
                            return false;
                        if (dSrc.StampsPerGrade != dTar.StampsPerGrade)
                            return false;
                        if (dSrc.UserValue != dTar.UserValue)
                            return false;
                        if (dSrc.Comments != dTar.Comments)
                            return false;
                        if (dSrc.PurchaseDate != dTar.PurchaseDate)
                            return false;
                        if (dSrc.Location != dTar.Location)
                            return false;
                        Found = true;
                        break;
                    }
                }
                // A source grade with no same-named target grade means the two grade lists differ.
                if (!Found)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Decides whether both stamps hold the same plate number blocks, whatever their order.
        /// Each block is turned into one text line, both sets of lines are sorted, and the sorted
        /// lists are compared slot by slot.
        /// </summary>
        public bool ComparePNB(ref Stamp tar)
        {
            int idx;
            PlateNumberBlock pSrc, pTar;
            List<string> listSrc = new List<string>();
            List<string> listTar = new List<string>();
            System.Text.StringBuilder oSB = new System.Text.StringBuilder();

            // This guard also protects the loop, which reads tar.plateNumberBlocks with the source
            // index; a shorter target list would otherwise throw an index-out-of-range exception.
            if (tar.plateNumberBlocks.Count != plateNumberBlocks.Count)
                return false;
            for (idx = 0; idx < plateNumberBlocks.Count; idx++)
            {
                pSrc = plateNumberBlocks[idx];
                // Setting Length to 0 reuses the one builder and drops the previous block's text
                // before the next line is built.
                oSB.Length = 0;
                // The fields are joined with tabs into one line per block. The target line below
                // must list the same fields in the same order, or equal blocks would stop
                // matching.
                oSB.Append(pSrc.Notes).Append('\t');
                oSB.Append(pSrc.PlateNumber).Append('\t');
                oSB.Append(pSrc.UserNotes).Append('\t');
                oSB.Append(pSrc.VFHQty).Append('\t');
                oSB.Append(Common.C2C(pSrc.VFHVal)).Append('\t');
                oSB.Append(pSrc.VFNHQty).Append('\t');
                oSB.Append(Common.C2C(pSrc.VFNHVal)).Append('\t');
                oSB.Append(Common.D2D(pSrc.PurchaseDateNH)).Append('\t');
                oSB.Append(Common.C2C(pSrc.PurchasePriceNH)).Append('\t');
                oSB.Append(Common.D2D(pSrc.SellDateNH)).Append('\t');
                oSB.Append(Common.C2C(pSrc.SellPriceNH)).Append('\t');
                oSB.Append(Common.D2D(pSrc.PurchaseDateH)).Append('\t');
                oSB.Append(Common.C2C(pSrc.PurchasePriceH)).Append('\t');
                oSB.Append(Common.D2D(pSrc.SellDateH)).Append('\t');
                oSB.Append(Common.C2C(pSrc.SellPriceH)).Append('\t');
                oSB.Append(pSrc.SID).Append('\t');
                oSB.Append(pSrc.Image).Append('\t');
                oSB.Append(pSrc.Location);

                listSrc.Add(oSB.ToString());

                // The target block at the same index is serialized the same way. Its position does
                // not matter, because both lists are sorted before comparing.
                pTar = tar.plateNumberBlocks[idx];
                oSB.Length = 0;
                oSB.Append(pTar.Notes).Append('\t');
                oSB.Append(pTar.PlateNumber).Append('\t');
                oSB.Append(pTar.UserNotes).Append('\t');
                oSB.Append(pTar.VFHQty).Append('\t');
                oSB.Append(Common.C2C(pTar.VFHVal)).Append('\t');
                oSB.Append(pTar.VFNHQty).Append('\t');
                oSB.Append(Common.C2C(pTar.VFNHVal)).Append('\t');
                oSB.Append(Common.D2D(pTar.PurchaseDateNH)).Append('\t');
                oSB.Append(Common.C2C(pTar.PurchasePriceNH)).Append('\t');
                oSB.Append(Common.D2D(pTar.SellDateNH)).Append('\t');
                oSB.Append(Common.C2C(pTar.SellPriceNH)).Append('\t');
                oSB.Append(Common.D2D(pTar.PurchaseDateH)).Append('\t');
                oSB.Append(Common.C2C(pTar.PurchasePriceH)).Append('\t');
                oSB.Append(Common.D2D(pTar.SellDateH)).Append('\t');
                oSB.Append(Common.C2C(pTar.SellPriceH)).Append('\t');
                oSB.Append(pTar.SID).Append('\t');
                oSB.Append(pTar.Image).Append('\t');
                oSB.Append(pTar.Location);

                listTar.Add(oSB.ToString());
            }
            // Sorting both lists makes the result independent of order. Source [A, B] and target
            // [B, A] both become [A, B] and match, while [A, A] against [A, B] fails at the second
            // slot.
            listSrc.Sort();
            listTar.Sort();
            for (idx = 0; idx < listSrc.Count; idx++)
            {
                // string.Equals is an ordinal comparison. Both lists were sorted with the same
                // comparer, so matching sets put identical lines in identical slots.
                if (!listSrc[idx].Equals(listTar[idx]))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Works like ComparePNB for plate number coils. It serializes each coil to a tab-separated
        /// line, sorts both lists and compares them slot by slot, so coil order is ignored.
        /// </summary>
        public bool ComparePNC(ref Stamp tar)
        {
            int idx;
            PlateNumberCoil pSrc, pTar;
            List<string> listSrc = new List<string>();
            List<string> listTar = new List<string>();
            System.Text.StringBuilder oSB = new System.Text.StringBuilder();

            // Equal counts are required both for the result and because tar.plateNumberCoils is
            // indexed with source positions in the loop.
            if (tar.plateNumberCoils.Count != plateNumberCoils.Count)
                return false;
            for (idx = 0; idx < plateNumberCoils.Count; idx++)
            {
                pSrc = plateNumberCoils[idx];
                oSB.Length = 0;
                // Here SID comes last, a different field order from the block lines. Any field
                // added must be added in the same place in both the source and target halves.
                oSB.Append(pSrc.Notes).Append('\t');
                oSB.Append(pSrc.PlateNumber).Append('\t');
                oSB.Append(pSrc.QStripOf1).Append('\t');
                oSB.Append(pSrc.QStripOf3).Append('\t');
                oSB.Append(pSrc.QStripOf5).Append('\t');
                oSB.Append(Common.C2C(pSrc.StripOf1)).Append('\t');
                oSB.Append(Common.C2C(pSrc.StripOf3)).Append('\t');
                oSB.Append(Common.C2C(pSrc.StripOf5)).Append('\t');
                oSB.Append(pSrc.UserNotes).Append('\t');
                oSB.Append(Common.D2D(pSrc.PurchaseDate1)).Append('\t');
                oSB.Append(Common.C2C(pSrc.PurchasePrice1)).Append('\t');
                oSB.Append(Common.D2D(pSrc.SellDate1)).Append('\t');
                oSB.Append(Common.C2C(pSrc.SellPrice1)).Append('\t');
                oSB.Append(Common.D2D(pSrc.PurchaseDate3)).Append('\t');
                oSB.Append(Common.C2C(pSrc.PurchasePrice3)).Append('\t');
                oSB.Append(Common.D2D(pSrc.SellDate3)).Append('\t');
                oSB.Append(Common.C2C(pSrc.SellPrice3)).Append('\t');
                oSB.Append(Common.D2D(pSrc.PurchaseDate5)).Append('\t');
                oSB.Append(Common.C2C(pSrc.PurchasePrice5)).Append('\t');
                oSB.Append(Common.D2D(pSrc.SellDate5)).Append('\t');
                oSB.Append(Common.C2C(pSrc.SellPrice5)).Append('\t');
                oSB.Append(pSrc.Image).Append('\t');
                oSB.Append(pSrc.Location).Append('\t');
                oSB.Append(pSrc.SID);

                listSrc.Add(oSB.ToString());

                pTar = tar.plateNumberCoils[idx];
                oSB.Length = 0;
                oSB.Append(pTar.Notes).Append('\t');
                oSB.Append(pTar.PlateNumber).Append('\t');
                oSB.Append(pTar.QStripOf1).Append('\t');
                oSB.Append(pTar.QStripOf3).Append('\t');
                oSB.Append(pTar.QStripOf5).Append('\t');
                oSB.Append(Common.C2C(pTar.StripOf1)).Append('\t');
                oSB.Append(Common.C2C(pTar.StripOf3)).Append('\t');
                oSB.Append(Common.C2C(pTar.StripOf5)).Append('\t');
                oSB.Append(pTar.UserNotes).Append('\t');
                oSB.Append(Common.D2D(pTar.PurchaseDate1)).Append('\t');
                oSB.Append(Common.C2C(pTar.PurchasePrice1)).Append('\t');
                oSB.Append(Common.D2D(pTar.SellDate1)).Append('\t');
                oSB.Append(Common.C2C(pTar.SellPrice1)).Append('\t');
                oSB.Append(Common.D2D(pTar.PurchaseDate3)).Append('\t');
                oSB.Append(Common.C2C(pTar.PurchasePrice3)).Append('\t');
                oSB.Append(Common.D2D(pTar.SellDate3)).Append('\t');
                oSB.Append(Common.C2C(pTar.SellPrice3)).Append('\t');
                oSB.Append(Common.D2D(pTar.PurchaseDate5)).Append('\t');
                oSB.Append(Common.C2C(pTar.PurchasePrice5)).Append('\t');
                oSB.Append(Common.D2D(pTar.SellDate5)).Append('\t');
                oSB.Append(Common.C2C(pTar.SellPrice5)).Append('\t');
                oSB.Append(pTar.Image).Append('\t');
                oSB.Append(pTar.Location).Append('\t');
                oSB.Append(pTar.SID);

                listTar.Add(oSB.ToString());
            }
            // The same sort-then-compare step as for blocks: sorted lines line up only when both
            // sides hold the same coils.
            listSrc.Sort();
            listTar.Sort();
            for (idx = 0; idx < listSrc.Count; idx++)
            {
                if (!listSrc[idx].Equals(listTar[idx]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when tar has the same custom fields as this stamp. Fields are matched by
        /// FieldName, and for each pair only the value slot that fits the source field's type is
        /// compared.
        /// </summary>
        public bool CompareCustom(ref Stamp tar)
        {
            int idx, idx2;
            UDCustom cSrc, cTar;

            bool Found;
            // Together with the per-field search, this count check stops a target with extra
            // fields from passing.
            if (tar.customFields.Count != customFields.Count)
                return false;
            for (idx = 0; idx < customFields.Count; idx++)
            {
                cSrc = customFields[idx];
                Found = false;
                for (idx2 = 0; idx2 < tar.customFields.Count; idx2++)
                {
                    cTar = tar.customFields[idx2];
                    // Only the first target field with this name is compared, because the break
                    // after the value check ends the search.
                    if (cSrc.FieldName.Equals(cTar.FieldName))
                    {
                        // Found is set as soon as the name matches. A differing value returns
                        // false directly, so Found only decides the case where no target field has
                        // this name.
                        Found = true;
                        // The value slot to compare is chosen by the source field's Type alone;
                        // the target field's Type is not checked. Bool fields are handled before
                        // the switch.
                        if (cSrc.Type == Constants.UserDataType.uBool)
                        {
                            if (cSrc.BoolValue != cTar.BoolValue)
                                return false;
                        }
                        else
                        {
                            // A Type not listed in these cases compares no value, so for such a
                            // field the name match alone counts as equal.
                            switch (cSrc.Type)
                            {
                                case Constants.UserDataType.uCurrency:
                                    if (cSrc.CurValue != cTar.CurValue)
                                        return false;
                                    break;
                                case Constants.UserDataType.uDate:
                                    if (cSrc.DateValue != cTar.DateValue)
                                        return false;
                                    break;
                                case Constants.UserDataType.uDouble:
                                    if (cSrc.DblValue != cTar.DblValue)
                                        return false;
                                    break;
                                case Constants.UserDataType.uInt:
                                    if (cSrc.IntValue != cTar.IntValue)
                                        return false;
                                    break;
                                // These five types all keep their value in StringValue, so they
                                // share one comparison.
                                case Constants.UserDataType.uAlpha:
                                case Constants.UserDataType.uCat:
                                case Constants.UserDataType.uImage:
                                case Constants.UserDataType.uUpper:
                                case Constants.UserDataType.uURL:
                                    if (cSrc.StringValue != cTar.StringValue)
                                        return false;
                                    break;
                            }
                        }
                        break;
                    }
                }
                // A source field name missing from the target means the custom field sets differ.
                if (!Found)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Compares first day covers the same way as ComparePNB: each cover becomes a tab-separated
        /// line of 13 fields, both lists are sorted, and the lines must match slot by slot.
        /// </summary>
        public bool CompareFDC(ref Stamp tar)
        {
            int idx;
            FirstDayCover pSrc, pTar;
            List<string> listSrc = new List<string>();
            List<string> listTar = new List<string>();
            System.Text.StringBuilder oSB = new System.Text.StringBuilder();

            // Counts must agree before the loop, which indexes tar.firstDayCovers with source
            // positions.
            if (tar.firstDayCovers.Count != firstDayCovers.Count)
                return false;
            for (idx = 0; idx < firstDayCovers.Count; idx++)
            {
                pSrc = firstDayCovers[idx];
                oSB.Length = 0;
                // Location closes the line without a trailing tab, matching the target line built
                // below, so equal covers produce identical text.
                oSB.Append(pSrc.Comments).Append('\t');
                oSB.Append(pSrc.DayIssued).Append('\t');
                oSB.Append(pSrc.Description).Append('\t');
                oSB.Append(pSrc.FDCMaker).Append('\t');
                oSB.Append(pSrc.FDCNumber).Append('\t');
                oSB.Append(Common.C2C(pSrc.FDCValue)).Append('\t');
                oSB.Append(pSrc.Quantity).Append('\t');
                oSB.Append(Common.D2D(pSrc.PurchaseDate)).Append('\t');
                oSB.Append(Common.C2C(pSrc.PurchasePrice)).Append('\t');
                oSB.Append(Common.D2D(pSrc.SellDate)).Append('\t');
                oSB.Append(Common.C2C(pSrc.SellPrice)).Append('\t');
                oSB.Append(pSrc.Image).Append('\t');
                oSB.Append(pSrc.Location);

                listSrc.Add(oSB.ToString());

                pTar = tar.firstDayCovers[idx];
                oSB.Length = 0;
                oSB.Append(pTar.Comments).Append('\t');
                oSB.Append(pTar.DayIssued).Append('\t');
                oSB.Append(pTar.Description).Append('\t');
                oSB.Append(pTar.FDCMaker).Append('\t');
                oSB.Append(pTar.FDCNumber).Append('\t');
                oSB.Append(Common.C2C(pTar.FDCValue)).Append('\t');
                oSB.Append(pTar.Quantity).Append('\t');
                oSB.Append(Common.D2D(pTar.PurchaseDate)).Append('\t');
                oSB.Append(Common.C2C(pTar.PurchasePrice)).Append('\t');
                oSB.Append(Common.D2D(pTar.SellDate)).Append('\t');
                oSB.Append(Common.C2C(pTar.SellPrice)).Append('\t');
                oSB.Append(pTar.Image).Append('\t');
                oSB.Append(pTar.Location);

                listTar.Add(oSB.ToString());
            }
            // After sorting, identical sets of covers give identical sequences, so a change in any
            // of the 13 serialized fields shows up as a mismatch below.
            listSrc.Sort();
            listTar.Sort();
            for (idx = 0; idx < listSrc.Count; idx++)
            {
                if (!listSrc[idx].Equals(listTar[idx]))
                    return false;
            }
            return true;
        }
    }
}
