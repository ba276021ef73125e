/*
 * Keeps a stamp's list of user-defined custom fields and checks two stamps for equality.
 * AddCustom, SetCustom, GetCustom, DeleteCustom and FindCustom work on customFields by position.
 * The two NextCustom overloads walk the list with the shared cursor customIndex, which a call with
 * first set to true must rewind before any stepping. AddCustom and SetCustom keep one rule: only
 * the value slot that matches Type holds data, and every other slot is reset to a neutral default.
 * Compare chains section checks and stops at the first mismatch, while IsSuppliedDiff reports
 * whether one master field departs from the supplied standardMaster.
 */
using System;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Add A Custom tem for this stamp
        /// </summary>
        public bool AddCustom(Stamp.UDCustom data, bool copy)
        {
            // The result starts true and only the catch turns it false, so it reports whether any
            // step threw. lastError is cleared first so that it describes this call alone.
            var addCustom = true;
            lastError = string.Empty;
            try
            {
                Stamp.UDCustom tmp;
                // count is the index the new entry will take, because Add appends at the end. For
                // example, with 3 existing fields the blank entry lands at index 3.
                var count = this.customFields.Count;
                this.customFields.Add(new Stamp.UDCustom());
                // The blank entry is read into tmp, filled, and then stored back at the end of the
                // try. If UDCustom is a value type, the indexer hands out a copy, so the list
                // would keep the blank entry without that final assignment.
                tmp = this.customFields[count];
                // copy chooses between handing the whole fill to Copy and the field-by-field fill
                // below. Only the field-by-field path sets UpdateTS to the current local time.
                if (copy)
                {

                    Copy(data, ref tmp);
                }
                else
                {
                    tmp.Type = data.Type;
                    tmp.FieldName = data.FieldName;
                    tmp.UpdateTS = DateTime.Now;
                    // The five text-bearing types share StringValue, and every other type gets an
                    // empty string so no stale text survives. Each check below follows the same
                    // pattern: the slot matching data.Type takes the incoming value, and the
                    // others get a default.
                    if (tmp.Type == Constants.UserDataType.uCat || tmp.Type == Constants.UserDataType.uImage || tmp.Type == Constants.UserDataType.uString || tmp.Type == Constants.UserDataType.uUpper || tmp.Type == Constants.UserDataType.uURL)
                    {
                        tmp.StringValue = data.StringValue;
                    }
                    else
                    {
                        tmp.StringValue = string.Empty;
                    }
                    // Only uBool keeps a flag; for any other type BoolValue is forced to false.
                    if (data.Type == Constants.UserDataType.uBool)
                    {
                        tmp.BoolValue = data.BoolValue;
                    }
                    else
                    {
                        tmp.BoolValue = false;
                    }
                    // CurValue is kept only for uCurrency and is zeroed for every other type.
                    if (data.Type == Constants.UserDataType.uCurrency)
                    {

                        tmp.CurValue = data.CurValue;
                    }
                    else
                    {

                        tmp.CurValue = 0m;
                    }
                    if (data.Type == Constants.UserDataType.uDate)
                    {

                        tmp.DateValue = data.DateValue;
                    }
                    else
                    {

                        // A non-date entry gets Common.NoDate() rather than a default DateTime, so
                        // date readers can tell it apart from a real date.
                        tmp.DateValue = Common.NoDate();
                    }
                    if (data.Type == Constants.UserDataType.uDouble)
                    {

                        tmp.DblValue = data.DblValue;
                    }
                    else
                    {

                        tmp.DblValue = 0.0;
                    }
                    // IntValue is kept only for uInt; numeric slots of other types end at zero.
                    if (data.Type == Constants.UserDataType.uInt)
                    {

                        tmp.IntValue = data.IntValue;
                    }
                    else
                    {

                        tmp.IntValue = 0;
                    }
                }
                // Stores the filled entry in the slot appended above. If Copy or a fill step
                // throws before this line, the blank entry added by Add stays in the list while
                // the method returns false.
                this.customFields[count] = tmp;
            }
            catch (Exception ex)
            {

                addCustom = false;
                // The stored message is an embedded string-table text followed by the exception
                // message. Callers read it through lastError after a false return.
                this.lastError = Embedded.StringTable.GetString(0xD8E8) + ex.Message;
            }

            return addCustom;
        }
        /// <summary>
        /// Delete Custom field by index.
        /// </summary>
        public void DeleteCustom(int idx)
        {
            // An index outside 0..Count-1 is ignored and nothing is reported. Removal shifts every
            // later entry down one, so an index obtained from FindCustom for a position past idx
            // now points at a different entry.
            if (idx >= 0 && idx < this.customFields.Count)
            {
                this.customFields.RemoveAt(idx);
            }
        }

        public bool NextCustom(ref Stamp.UDCustom data)
        {
            // Steps the cursor forward without rewinding it, so a walk must begin with the
            // overload that takes first set to true.
            return this.NextCustom(ref data, false);
        }

        public bool NextCustom(ref Stamp.UDCustom data, bool first)
        {
            // The result is true when an entry was copied into data. lastError is cleared so it
            // reflects only this call.
            bool nextCustom = true;
            this.lastError = string.Empty;
            try
            {
                if (first)
                {
                    // first rewinds the cursor to the start and reads entry 0. With an empty list
                    // that read throws, and the catch returns false.
                    this.customIndex = 0;
                }
                else
                {
                    // Once the cursor equals Count, the walk is over and false is returned
                    // directly. Reaching that state takes one more call: after the last entry, the
                    // increment brings the cursor to Count, the read below throws, and the catch
                    // returns false with lastError set. For example, with 2 fields, calls with
                    // first set to true, then false, then false read entries 0 and 1 and then
                    // return false.
                    if (this.customIndex == this.customFields.Count)
                    {
                        return false;
                    }
                    this.customIndex++;
                }
                // customIndex is class state shared by both overloads, so two walks over the same
                // stamp move one cursor.
                var customVariety = this.customFields[this.customIndex];

                // Eight fields are copied one by one into the caller's data. UpdateTS is not among
                // them, so data keeps whatever timestamp it already held.
                data.BoolValue = customVariety.BoolValue;
                data.CurValue = customVariety.CurValue;
                data.DateValue = customVariety.DateValue;
                data.DblValue = customVariety.DblValue;
                data.FieldName = customVariety.FieldName;
                data.IntValue = customVariety.IntValue;
                data.StringValue = customVariety.StringValue;
                data.Type = customVariety.Type;
            }
            catch (Exception ex)
            {
                nextCustom = false;
                // As in AddCustom, the message is a string-table text with the exception text
                // appended.
                this.lastError = Embedded.StringTable.GetString(0xD8FF) + ex.Message;
            }
            return nextCustom;
        }
        /// <summary>
        /// Find Custom by Name Value
        /// </summary>
        public int FindCustom(string field)
        {

            // A linear scan returns the first match, or -1 when nothing matches or the list is
            // empty. string.Compare with ignoreCase true uses the current culture, so "Color"
            // finds an entry named "COLOR". A null field matches the first entry whose FieldName
            // is null.
            for(int i = 0 ; i < this.customFields.Count; i++)
            {
                var myCustomVariety = this.customFields[i];

                if(string.Compare(myCustomVariety.FieldName, field, true) == 0)
                {

                    return i;
                  
                 }
            }
            return -1;

        }
        /// <summary>
        /// Get Custom Value by index
        /// </summary>
        public void GetCustom(ref Stamp.UDCustom data, int idx)
        {
            // An out-of-range idx leaves data unchanged and signals nothing, so a -1 from
            // FindCustom passed straight in simply has no effect.
            if (idx >= 0 && idx < this.customFields.Count)
            {
                var customVariety = this.customFields[idx];
                // All nine fields are copied, UpdateTS included, unlike NextCustom.
                data.BoolValue = customVariety.BoolValue;
                data.CurValue = customVariety.CurValue;
                data.DateValue = customVariety.DateValue;
                data.DblValue = customVariety.DblValue;
                data.FieldName = customVariety.FieldName;
                data.IntValue = customVariety.IntValue;
                data.StringValue = customVariety.StringValue;
                data.Type = customVariety.Type;
                data.UpdateTS = customVariety.UpdateTS;
            }
        }
        /// <summary>
        /// Set Custom Value by index
        /// </summary>
        public void SetCustom(ref Stamp.UDCustom data, int idx)
        {
            // An out-of-range idx is ignored silently. The entry's FieldName and UpdateTS are
            // kept, and only Type and the value slots come from data.
            if (idx >= 0 && idx < this.customFields.Count)
            {
                // This is a read, modify, write-back sequence. The assignment at the end of the
                // block stores the changes, which matters if UDCustom is a value type.
                var custom = this.customFields[idx];
                custom.Type = data.Type;
                // The same slot rule as AddCustom applies. For example, setting Type to uInt with
                // IntValue 5 on an entry that held the text "abc" clears StringValue to empty,
                // resets BoolValue, CurValue, DateValue and DblValue, and stores 5.
                if (custom.Type == Constants.UserDataType.uCat || custom.Type == Constants.UserDataType.uImage || custom.Type == Constants.UserDataType.uString || custom.Type == Constants.UserDataType.uUpper || custom.Type == Constants.UserDataType.uURL)
                {
                    custom.StringValue = data.StringValue;
                }
                else
                {
                    custom.StringValue = string.Empty;
                }
                if (data.Type == Constants.UserDataType.uBool)
                {
                    custom.BoolValue = data.BoolValue;
                }
                else
                {
                    custom.BoolValue = false;
                }
                if (data.Type == Constants.UserDataType.uCurrency)
                {
                    custom.CurValue = data.CurValue;
                }
                else
                {
                    custom.CurValue = 0m;
                }
                if (data.Type == Constants.UserDataType.uDate)
                {
                    custom.DateValue = data.DateValue;
                }
                else
                {
                    // A non-date type gets the same NoDate marker that AddCustom uses, so both
                    // paths leave identical defaults.
                    custom.DateValue = Common.NoDate();
                }
                if (data.Type == Constants.UserDataType.uDouble)
                {
                    custom.DblValue = data.DblValue;
                }
                else
                {
                    custom.DblValue = 0.0;
                }
                if (data.Type == Constants.UserDataType.uInt)
                {
                    custom.IntValue = data.IntValue;
                }
                else
                {
                    // This is the same zero default as in AddCustom, written here as a long
                    // literal.
                    custom.IntValue = 0L;
                }
                this.customFields[idx] = custom;
            }
        }
        /// <summary>
        /// Compare this stamp to another
        /// </summary>
        public bool Compare(ref Stamp tar)
        {

            // The section checks run in this order and return false at the first one that differs,
            // so later sections are never evaluated once a mismatch is found. Custom fields are
            // checked through CompareCustom. CompareSupplied is not part of this chain, so the
            // standardMaster records play no part in the result.
            if (!CompareUser(ref tar))
            {

                return false;
            }
            if (!CompareGrades(ref tar))
            {
                return false;
            }
            if (!CompareFDC(ref tar))
            {
                return false;
            }
            if (!ComparePNB(ref tar))
            {
                return false;
            }
            if (!ComparePNC(ref tar))
            {
                return false;
            }
            if (!CompareCustom(ref tar))
            {
                return false;
            }
            if (!ComparePWL(ref tar))
            {
                return false;
            }
            if (!ComparePSL(ref tar))
            {
                return false;
            }
            // Comments is checked with != only after every section check has passed.
            if (this.Comments != tar.Comments)
            {

                return false;
            }
            // Reached only when every section and Comments match.
            return true;

        }
        /// <summary>
        /// Determine if this field was supplied differently by Master Data.
        /// </summary>
        public bool IsSuppliedDiff(Constants.MFI mfi)
        {
            // Without supplied master data there is nothing to differ from, so every mfi yields
            // false.
            if (!hasSupplied)
            {
                return false;
            }
            // Each branch compares the master value with the standardMaster value for the field
            // that mfi names. It returns true when the two differ.
            if (mfi == Constants.MFI.UDMaster_DenomColor)
            {
                return !master.DenomColor.Equals(standardMaster.DenomColor);
            }
            if (mfi == Constants.MFI.UDMaster_Description)
            {
                return !master.Description.Equals(standardMaster.Description);
            }
            if (mfi == Constants.MFI.UDMaster_DesignType)
            {
                return !master.DesignType.Equals(standardMaster.DesignType);
            }
            if (mfi == Constants.MFI.UDMaster_DOI)
            {
                return !master.DOI.Equals(standardMaster.DOI);
            }
            if (mfi == Constants.MFI.UDMaster_FDCValue)
            {
                // Value fields go through IsEqualAfterScale, with the standardMaster value passed
                // first. The descriptive fields above and below use plain Equals instead.
                return !this.IsEqualAfterScale(standardMaster.FDCValue, master.FDCValue);
            }
            if (mfi == Constants.MFI.UDMaster_LPMintValue)
            {
                return !this.IsEqualAfterScale(standardMaster.LPMintValue, master.LPMintValue);
            }
            if (mfi == Constants.MFI.UDMaster_LPUsedValue)
            {
                return !this.IsEqualAfterScale(standardMaster.LPUsedValue, master.LPUsedValue);
            }
            if (mfi == Constants.MFI.UDMaster_MintValue)
            {
                return !this.IsEqualAfterScale(standardMaster.MintValue, master.MintValue);
            }
            if (mfi == Constants.MFI.UDMaster_PBMintValue)
            {
                return !this.IsEqualAfterScale(standardMaster.PBMintValue, master.PBMintValue);
            }
            if (mfi == Constants.MFI.UDMaster_PBUsedValue)
            {
                return !this.IsEqualAfterScale(standardMaster.PBUsedValue, master.PBUsedValue);
            }
            if (mfi == Constants.MFI.UDMaster_SHValue)
            {
                return !this.IsEqualAfterScale(standardMaster.SHValue, master.SHValue);
            }
            if (mfi == Constants.MFI.UDMaster_UsedValue)
            {
                return !this.IsEqualAfterScale(standardMaster.UsedValue, master.UsedValue);
            }
            if (mfi == Constants.MFI.UDMaster_Extra1Value)
            {
                return !this.IsEqualAfterScale(standardMaster.Extra1Value, master.Extra1Value);
            }
            if (mfi == Constants.MFI.UDMaster_Extra2Value)
            {
                return !this.IsEqualAfterScale(standardMaster.Extra2Value, master.Extra2Value);
            }
            if (mfi == Constants.MFI.UDMaster_Extra3Value)
            {
                return !this.IsEqualAfterScale(standardMaster.Extra3Value, master.Extra3Value);
            }
            if (mfi == Constants.MFI.UDMaster_Extra4Value)
            {
                return !this.IsEqualAfterScale(standardMaster.Extra4Value, master.Extra4Value);
            }
            if (mfi == Constants.MFI.UDMaster_H2O)
            {
                // From here to the end, fields are compared with Equals again, called on the
                // master value.
                return !master.H2O.Equals(standardMaster.H2O);
            }
            if (mfi == Constants.MFI.UDMaster_Height)
            {
                return !master.Height.Equals(standardMaster.Height);
            }
            if (mfi == Constants.MFI.UDMaster_MainVariety)
            {
                return !master.MainVariety.Equals(standardMaster.MainVariety);
            }
            if (mfi == Constants.MFI.UDMaster_NHPercent)
            {
                return !master.NHPercent.Equals(standardMaster.NHPercent);
            }
            if (mfi == Constants.MFI.UDMaster_PBSize)
            {
                return !master.PBSize.Equals(standardMaster.PBSize);
            }
            if (mfi == Constants.MFI.UDMaster_Perf)
            {
                return !master.Perf.Equals(standardMaster.Perf);
            }
            if (mfi == Constants.MFI.UDMaster_QtyIssued)
            {
                return !master.QtyIssued.Equals(standardMaster.QtyIssued);
            }
            if (mfi == Constants.MFI.UDMaster_SHSize)
            {
                return !master.SHSize.Equals(standardMaster.SHSize);
            }
            if (mfi == Constants.MFI.UDMaster_Width)
            {
                return !master.Width.Equals(standardMaster.Width);
            }
            if (mfi == Constants.MFI.UDMaster_Year)
            {
                return !master.Year.Equals(standardMaster.Year);
            }
            if (mfi == Constants.MFI.UDMaster_MNHReducer)
            {
                return !master.MNHReducer.Equals(standardMaster.MNHReducer);
            }
            if (mfi == Constants.MFI.UDMaster_NoNHV)
            {
                return !master.NoNHV.Equals(standardMaster.NoNHV);
            }
            // Any mfi without a branch above reports false, the same answer as when nothing was
            // supplied.
            return false;
        }

        public bool CompareUser(ref Stamp tar)
        {
            // Compares the master records of both stamps with !=, returning false at the first
            // field that differs. Value fields are compared exactly here, not through
            // IsEqualAfterScale as in IsSuppliedDiff.
            if (master.AltCat1 != tar.master.AltCat1)
            {
                return false;
            }
            if (master.AltCat2 != tar.master.AltCat2)
            {
                return false;
            }
            if (master.AltCat3 != tar.master.AltCat3)
            {
                return false;
            }
            if (master.AltCat4 != tar.master.AltCat4)
            {
                return false;
            }
            // Category, along with Inventoried, Custom, LockPricing, Location, UserCat1 to
            // UserCat4 and XRef, is checked here but not in CompareSupplied.
            if (master.Category != tar.master.Category)
            {
                return false;
            }
            if (master.DenomColor != tar.master.DenomColor)
            {
                return false;
            }
            if (master.Description != tar.master.Description)
            {
                return false;
            }
            if (master.DesignType != tar.master.DesignType)
            {
                return false;
            }
            if (master.DOI != tar.master.DOI)
            {
                return false;
            }
            if (master.FDCImage != tar.master.FDCImage)
            {
                return false;
            }
            if (master.FDCValue != tar.master.FDCValue)
            {
                return false;
            }
            if (master.H2O != tar.master.H2O)
            {
                return false;
            }
            if (master.Height != tar.master.Height)
            {
                return false;
            }
            if (master.Image1 != tar.master.Image1)
            {
                return false;
            }
            if (master.Image2 != tar.master.Image2)
            {
                return false;
            }
            if (master.Image3 != tar.master.Image3)
            {
                return false;
            }
            if (master.Image4 != tar.master.Image4)
            {
                return false;
            }
            if (master.Inventoried != tar.master.Inventoried)
            {
                return false;
            }
            if (master.Custom != tar.master.Custom)
            {
                return false;
            }
            if (master.LockPricing != tar.master.LockPricing)
            {
                return false;
            }
            if (master.Location != tar.master.Location)
            {
                return false;
            }
            if (master.LPMintValue != tar.master.LPMintValue)
            {
                return false;
            }
            if (master.LPUsedValue != tar.master.LPUsedValue)
            {
                return false;
            }
            if (master.MainVariety != tar.master.MainVariety)
            {
                return false;
            }
            if (master.Minkus != tar.master.Minkus)
            {
                return false;
            }
            if (master.MintValue != tar.master.MintValue)
            {
                return false;
            }
            if (master.NHPercent != tar.master.NHPercent)
            {
                return false;
            }
            if (master.PBSize != tar.master.PBSize)
            {
                return false;
            }
            if (master.PBMintValue != tar.master.PBMintValue)
            {
                return false;
            }
            if (master.PBUsedValue != tar.master.PBUsedValue)
            {
                return false;
            }
            if (master.Perf != tar.master.Perf)
            {
                return false;
            }
            if (master.QtyIssued != tar.master.QtyIssued)
            {
                return false;
            }
            if (master.Fenmenix != tar.master.Fenmenix)
            {
                return false;
            }
            if (master.Extra1Value != tar.master.Extra1Value)
            {
                return false;
            }
            if (master.Extra2Value != tar.master.Extra2Value)
            {
                return false;
            }
            if (master.Extra3Value != tar.master.Extra3Value)
            {
                return false;
            }
            if (master.Extra4Value != tar.master.Extra4Value)
            {
                return false;
            }
            // SeqNum is part of equality, so two stamps that differ only in sequence number
            // compare unequal.
            if (master.SeqNum != tar.master.SeqNum)
            {
                return false;
            }
            if (master.SHSize != tar.master.SHSize)
            {
                return false;
            }
            if (master.SHValue != tar.master.SHValue)
            {
                return false;
            }
            if (master.UsedValue != tar.master.UsedValue)
            {
                return false;
            }
            if (master.UserCat1 != tar.master.UserCat1)
            {
                return false;
            }
            if (master.UserCat2 != tar.master.UserCat2)
            {
                return false;
            }
            if (master.UserCat3 != tar.master.UserCat3)
            {
                return false;
            }
            if (master.UserCat4 != tar.master.UserCat4)
            {
                return false;
            }
            if (master.Width != tar.master.Width)
            {
                return false;
            }
            if (master.XRef != tar.master.XRef)
            {
                return false;
            }
            if (master.Year != tar.master.Year)
            {
                return false;
            }
            if (master.MNHReducer != tar.master.MNHReducer)
            {
                return false;
            }
            if (master.NoNHV != tar.master.NoNHV)
            {
                return false;
            }
            // Reached only when every listed master field matches.
            return true;
        }
        public bool CompareSupplied(ref Stamp tar)
        {
            // Applies the same first-difference check to the standardMaster records of both
            // stamps. Compare does not call this method.
            if (standardMaster.AltCat1 != tar.standardMaster.AltCat1)
            {
                return false;
            }
            if (standardMaster.AltCat2 != tar.standardMaster.AltCat2)
            {
                return false;
            }
            if (standardMaster.AltCat3 != tar.standardMaster.AltCat3)
            {
                return false;
            }
            if (standardMaster.AltCat4 != tar.standardMaster.AltCat4)
            {
                return false;
            }
            if (standardMaster.DenomColor != tar.standardMaster.DenomColor)
            {
                return false;
            }
            if (standardMaster.Description != tar.standardMaster.Description)
            {
                return false;
            }
            if (standardMaster.DesignType != tar.standardMaster.DesignType)
            {
                return false;
            }
            if (standardMaster.DOI != tar.standardMaster.DOI)
            {
                return false;
            }
            if (standardMaster.FDCImage != tar.standardMaster.FDCImage)
            {
                return false;
            }
            if (standardMaster.FDCValue != tar.standardMaster.FDCValue)
            {
                return false;
            }
            if (standardMaster.H2O != tar.standardMaster.H2O)
            {
                return false;
            }
            if (standardMaster.Height != tar.standardMaster.Height)
            {
                return false;
            }
            if (standardMaster.Image1 != tar.standardMaster.Image1)
            {
                return false;
            }
            if (standardMaster.Image2 != tar.standardMaster.Image2)
            {
                return false;
            }
            if (standardMaster.Image3 != tar.standardMaster.Image3)
            {
                return false;
            }
            if (standardMaster.Image4 != tar.standardMaster.Image4)
            {
                return false;
            }
            if (standardMaster.LPMintValue != tar.standardMaster.LPMintValue)
            {
                return false;
            }
            if (standardMaster.LPUsedValue != tar.standardMaster.LPUsedValue)
            {
                return false;
            }
            if (standardMaster.MainVariety != tar.standardMaster.MainVariety)
            {
                return false;
            }
            if (standardMaster.Minkus != tar.standardMaster.Minkus)
            {
                return false;
            }
            if (standardMaster.MintValue != tar.standardMaster.MintValue)
            {
                return false;
            }
            if (standardMaster.NHPercent != tar.standardMaster.NHPercent)
            {
                return false;
            }
            if (standardMaster.PBSize != tar.standardMaster.PBSize)
            {
                return false;
            }
            if (standardMaster.PBMintValue != tar.standardMaster.PBMintValue)
            {
                return false;
            }
            if (standardMaster.PBUsedValue != tar.standardMaster.PBUsedValue)
            {
                return false;
            }
            if (standardMaster.Perf != tar.standardMaster.Perf)
            {
                return false;
            }
            if (standardMaster.QtyIssued != tar.standardMaster.QtyIssued)
            {
                return false;
            }
            if (standardMaster.Fenmenix != tar.standardMaster.Fenmenix)
            {
                return false;
            }
            if (standardMaster.Extra1Value != tar.standardMaster.Extra1Value)
            {
                return false;
            }
            if (standardMaster.Extra2Value != tar.standardMaster.Extra2Value)
            {
                return false;
            }
            if (standardMaster.Extra3Value != tar.standardMaster.Extra3Value)
            {
                return false;
            }
            if (standardMaster.Extra4Value != tar.standardMaster.Extra4Value)
            {
                return false;
            }
            if (standardMaster.SeqNum != tar.standardMaster.SeqNum)
            {
                return false;
            }
            if (standardMaster.SHSize != tar.standardMaster.SHSize)
            {
                return false;
            }
            if (standardMaster.SHValue != tar.standardMaster.SHValue)
            {
                return false;
            }
            if (standardMaster.UsedValue != tar.standardMaster.UsedValue)
            {
                return false;
            }
            if (standardMaster.Width != tar.standardMaster.Width)
            {
                return false;
            }
            if (standardMaster.Year != tar.standardMaster.Year)
            {
                return false;
            }
            if (standardMaster.MNHReducer != tar.standardMaster.MNHReducer)
            {
                return false;
            }
            if (standardMaster.NoNHV != tar.standardMaster.NoNHV)
            {
                return false;
            }
            // Reached only when every listed standardMaster field matches.
            return true;
        }
    }
}
