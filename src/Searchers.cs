/*
 * Saves the different kinds of search profile to binary files through DataStore, and resets
 * in-memory profiles to their default criteria. Every save method follows the same steps: it opens
 * a DataStore of a profile-specific storage type, calls SetVec with the two settings codes and
 * then Create, and writes the profile's fields in a fixed order. Any exception is caught, its
 * message goes into the shared lastError field, and the method returns false. The store is closed
 * whether the save succeeded or failed. The reset methods clear the profile's lists in place or
 * create them when null, install one ascending "Fenmenix No" sort key from UDMaster, and then set
 * the other fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace SyvoTo
{
    public partial class Searcher
    {

        /// <summary>
        /// Returns true when every field was written. The layout is the header fields, then the
        /// sort list, then one record per search level. If any write throws, the catch sets
        /// lastError and the method returns false. Writes that already reached the store are not
        /// rolled back.
        /// </summary>
        public bool SavePowerProfile(PowerProfile power, string fileName) {
            DataStore ds = null;
            bool result = true;
            // Clearing lastError first means it stays empty after a successful call, so a caller
            // can read it after a false return without seeing an older message.
            lastError = string.Empty;
            try {
                ds = new DataStore(fileName, DataStore.StorageType.PowerSearch);
                // Every save method here calls SetVec after constructing the store and before
                // Create. Keep that order when adding a new profile type.
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                // A false return from Create is turned into an exception carrying ds.ErrorMessage.
                // It then takes the same catch path as a failed write, so lastError becomes
                // "saving profile: " followed by that message.
                if (!ds.Create(true)) 
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // The order of the writes is the file format. A reader has to consume the fields
                // in exactly this sequence, so inserting or reordering a write makes files saved
                // before the change unreadable. Enum values are cast to byte, and in the default
                // unchecked context any value above 255 is truncated without an error.
                ds.WriteByte((byte)(power.SearchIn));
                ds.WriteByte((byte)(power.Level));
                ds.WriteByte((byte)(power.ShowAs));
                ds.WriteBool(power.IgnoreDups);
                ds.WriteBool(power.MainVariety);
                ds.WriteEString(power.ProfInventory);
                ds.WriteEString(power.ProfMixed);
                ds.WriteEString(power.ProfSupplied);
                ds.WriteBool(power.ReportSort);
                // The sort count is written once as an int. Each entry then contributes a bool, a
                // string and a byte. SortAsc and SortSources are read at the same index as
                // SortNames, so each needs at least SortNames.Count entries, or the index throws
                // and the save fails.
                ds.WriteInteger(power.SortNames.Count);
                for (int p = 0; p < power.SortNames.Count; p++) 
                {
                    ds.WriteBool(power.SortAsc[p]);
                    ds.WriteEString(power.SortNames[p]);
                    ds.WriteByte((byte)(power.SortSources[p]));
                }
                ds.WriteInteger(power.Searches.Count);
                PowerLevel PL;
                // The number of level records written comes from PowerDepth(power.Level). Searches
                // must therefore hold at least that many entries, or power.Searches[p] throws and
                // the whole save fails.
                int cntPowerLevels = PowerDepth(power.Level);
                for (int p = 0; p < cntPowerLevels; p++) 
                {
                    PL = power.Searches[p];
                    // Each level record has the same shape: type, name, source, case flag and
                    // class, then seven operator bytes, then the pair of values in every form
                    // (string, bool, date, double, decimal, long, string). All pairs are written
                    // whatever the level's type or class. For example, a string search still
                    // writes its two dates and two doubles.
                    ds.WriteByte((byte)(PL.Type));
                    ds.WriteEString(PL.Name);
                    ds.WriteByte((byte)(PL.Source));
                    ds.WriteBool(PL.CaseSensitive);
                    ds.WriteByte((byte)(PL.Class));
                    ds.WriteByte((byte)(PL.OpBoolean));
                    ds.WriteByte((byte)(PL.OpCurrency));
                    ds.WriteByte((byte)(PL.OpDate));
                    ds.WriteByte((byte)(PL.OpDouble));
                    ds.WriteByte((byte)(PL.OpInteger));
                    ds.WriteByte((byte)(PL.OpString));
                    ds.WriteEString(PL.Value1);
                    ds.WriteEString(PL.Value2);
                    ds.WriteBool(PL.BooValue1);
                    ds.WriteBool(PL.BooValue2);
                    ds.WriteDateTime(PL.DatValue1);
                    ds.WriteDateTime(PL.DatValue2);
                    ds.WriteDouble(PL.DblValue1);
                    ds.WriteDouble(PL.DblValue2);
                    ds.WriteDecimal(PL.DecValue1);
                    ds.WriteDecimal(PL.DecValue2);
                    ds.WriteLong(PL.IntValue1);
                    ds.WriteLong(PL.IntValue2);
                    ds.WriteEString(PL.StrValue1);
                    ds.WriteEString(PL.StrValue2);

                    // The count is written as a short, the width LoadPowerProfile reads.
                    ds.WriteShort((short)(PL.Grades.Count)); 

                    // The grades follow their count, one string each, with no type byte. A count
                    // above 32767 would wrap to a negative number in the short cast written just
                    // above.
                    for (int g = 0; g < PL.Grades.Count; g++) 
                    {
                        ds.WriteEString(PL.Grades[g]); 
                    }  

                    // The field count is a short too. Each field is followed by its
                    // source, so Sources must have at least as many entries as Fields or the
                    // indexer throws and the save fails.
                    ds.WriteShort((short)(PL.Fields.Count)); 

                    for (int f = 0; f < PL.Fields.Count; f++) 
                    {
                        ds.WriteEString(PL.Fields[f]); 
                        ds.WriteByte((byte)(PL.Sources[f]));
                    }  
     
                }
            } catch ( Exception e )  {
                // The exception is not rethrown. The caller only learns of a failure through the
                // false result and the message text in lastError.
                lastError = "saving profile: " + e.Message; 
                result = false;
            }
            // ds is null only when the DataStore constructor itself threw. In every other case,
            // including a failed Create or a failed write, the store is closed. Close runs outside
            // the try, so an exception thrown by Close reaches the caller.
            if (ds != null) {
                ds.Close(); 
            }
            return result;
        }
         
        /// <summary>
        /// Writes a flat profile with no nested records: SearchIn, the text criteria and flags, the
        /// value, quantity and date ranges, the PNC-specific flags and notes, and finally the sort
        /// list. The error handling and closing follow the same pattern as SavePowerProfile.
        /// </summary>
        public bool SavePNCProfile(PNCSearchProfile prof, string fileName) {
            DataStore ds = null;
            int i;
            bool result = true;
            lastError = string.Empty;
            try {
                ds = new DataStore(fileName, DataStore.StorageType.PNCSearch);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                if (!ds.Create(true)) 
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // This format starts with the SearchIn byte. The FDC and grade formats start
                // directly with Category, so the formats already differ at their first field.
                ds.WriteByte((byte)(prof.SearchIn));
                ds.WriteEString(prof.Category);
                ds.WriteEString(prof.DenomColor);
                ds.WriteEString(prof.DOI);
                ds.WriteEString(prof.FromID);
                ds.WriteEString(prof.H2O);
                ds.WriteBool(prof.IgnoreDups);
                ds.WriteByte((byte)(prof.KeyType));
                ds.WriteEString(prof.Location);
                ds.WriteEString(prof.Notes);
                ds.WriteEString(prof.Perf);
                ds.WriteEString(prof.Profile);
                ds.WriteBool(prof.ReportSort);
                ds.WriteByte((byte)(prof.ShowAs));
                ds.WriteEString(prof.ToID);
                ds.WriteEString(prof.TypeToShow);
                ds.WriteEString(prof.XRef);
                ds.WriteEString(prof.YearFrom);
                ds.WriteEString(prof.YearTo);

                // From MainOnly down to BuyTo/SellTo, the layout matches SavePNBProfile field for
                // field.
                ds.WriteBool(prof.MainOnly);
                ds.WriteByte((byte)(prof.ValueType));
                ds.WriteByte((byte)(prof.OpQuantity));
                ds.WriteByte((byte)(prof.OpValue));
                ds.WriteByte((byte)(prof.QType));
                // The value range is written as two decimals, the quantity range as two ints, and
                // the buy and sell ranges as four DateTime values, in from/to order.
                ds.WriteDecimal(prof.ValueFrom);
                ds.WriteDecimal(prof.ValueTo);
                ds.WriteInteger(prof.QuantityFrom);
                ds.WriteInteger(prof.QuantityTo);
                ds.WriteDateTime(prof.BuyFrom);
                ds.WriteDateTime(prof.BuyTo);
                ds.WriteDateTime(prof.SellFrom);
                ds.WriteDateTime(prof.SellTo);
                // Three strip flags are written here. SavePNBProfile writes two VF flags in this
                // slot instead, so every later field sits one bool further on in a PNC file than
                // in a PNB file.
                ds.WriteBool(prof.StripOf1);
                ds.WriteBool(prof.StripOf3);
                ds.WriteBool(prof.StripOf5);
                ds.WriteBool(prof.SuppZeroQty);
                ds.WriteBool(prof.SuppZeroVal);
                ds.WriteBool(prof.ExcludeNonMatch);
                ds.WriteBool(prof.AnyDates);
                ds.WriteEString(prof.PlateNumber);
                ds.WriteEString(prof.SNotes);
                ds.WriteEString(prof.UNotes);
                ds.WriteEString(prof.Image);
                // The sort list comes last, with the same int count and bool/string/byte entries
                // as the power profile. The same rule applies: SortAsc and SortSources must be at
                // least as long as SortNames.
                ds.WriteInteger(prof.SortNames.Count);
                for (i = 0; i < prof.SortNames.Count; i++) 
                {
                    ds.WriteBool(prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte((byte)(prof.SortSources[i]));
           
                }
     
            } catch ( Exception e )  {
                lastError = "saving profile: " + e.Message; 
                result = false;
            }
            if (ds != null) {
                ds.Close(); 
            }
            return result;
        }

        /// <summary>
        /// Writes the PNB profile in the same order as SavePNCProfile, except for the two VF flags
        /// that take the place of the strip flags. Failures are reported through lastError and a
        /// false return.
        /// </summary>
        public bool SavePNBProfile(PNBSearchProfile prof, string fileName) {
            DataStore ds = null;
            int i;
            bool result = true;
            lastError = string.Empty;
            try {
                ds = new DataStore(fileName, DataStore.StorageType.PNBSearch);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                if (!ds.Create(true)) 
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // SearchIn is written first, as in the PNC format.
                ds.WriteByte((byte)(prof.SearchIn));
                ds.WriteEString(prof.Category);
                ds.WriteEString(prof.DenomColor);
                ds.WriteEString(prof.DOI);
                ds.WriteEString(prof.FromID);
                ds.WriteEString(prof.H2O);
                ds.WriteBool(prof.IgnoreDups);
                ds.WriteByte((byte)(prof.KeyType));
                ds.WriteEString(prof.Location);
                ds.WriteEString(prof.Notes);
                ds.WriteEString(prof.Perf);
                ds.WriteEString(prof.Profile);
                ds.WriteBool(prof.ReportSort);
                ds.WriteByte((byte)(prof.ShowAs));
                ds.WriteEString(prof.ToID);
                ds.WriteEString(prof.TypeToShow);
                ds.WriteEString(prof.XRef);
                ds.WriteEString(prof.YearFrom);
                ds.WriteEString(prof.YearTo);

                ds.WriteBool(prof.MainOnly);
                ds.WriteByte((byte)(prof.ValueType));
                ds.WriteByte((byte)(prof.OpQuantity));
                ds.WriteByte((byte)(prof.OpValue));
                ds.WriteByte((byte)(prof.QType));
                ds.WriteDecimal(prof.ValueFrom);
                ds.WriteDecimal(prof.ValueTo);
                ds.WriteInteger(prof.QuantityFrom);
                ds.WriteInteger(prof.QuantityTo);
                ds.WriteDateTime(prof.BuyFrom);
                ds.WriteDateTime(prof.BuyTo);
                ds.WriteDateTime(prof.SellFrom);
                ds.WriteDateTime(prof.SellTo);
                // These two bools are the only layout difference from the PNC format. A reader
                // written for one of the two formats misreads the other from this point on.
                ds.WriteBool(prof.VF_H);
                ds.WriteBool(prof.VF_NH);
                ds.WriteBool(prof.SuppZeroQty);
                ds.WriteBool(prof.SuppZeroVal);
                ds.WriteBool(prof.ExcludeNonMatch);
                ds.WriteBool(prof.AnyDates);
                ds.WriteEString(prof.PlateNumber);
                ds.WriteEString(prof.SNotes);
                ds.WriteEString(prof.UNotes);
                // Image is the last scalar before the sort list, as in the PNC format.
                ds.WriteEString(prof.Image);
                ds.WriteInteger(prof.SortNames.Count);
                for (i = 0; i < prof.SortNames.Count; i++) 
                {
                    ds.WriteBool(prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte((byte)(prof.SortSources[i]));
           
                }
     
            } catch ( Exception e )  {
                lastError = "saving profile: " + e.Message; 
                result = false;
            }
            if (ds != null) {
                ds.Close(); 
            }
            return result;
        }

        /// <summary>
        /// Writes an FDC profile. It has no leading SearchIn byte and no AnyDates flag. After the
        /// shared criteria and ranges it writes six FDC-specific strings, then the sort list.
        /// Errors and closing work as in the other save methods.
        /// </summary>
        public bool SaveFDCProfile(FDCSearchProfile prof, string fileName) {
            DataStore ds = null;
            int i;
            bool result = true;
            lastError = string.Empty;
            try {
                ds = new DataStore(fileName, DataStore.StorageType.FDCSearch);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                if (!ds.Create(true)) 
                {
                    throw new Exception(ds.ErrorMessage);
                }

                // Category is the first field of this format.
                ds.WriteEString(prof.Category);
                ds.WriteEString(prof.DenomColor);
                ds.WriteEString(prof.DOI);
                ds.WriteEString(prof.FromID);
                ds.WriteEString(prof.H2O);
                ds.WriteBool(prof.IgnoreDups);
                ds.WriteByte((byte)(prof.KeyType));
                ds.WriteEString(prof.Location);
                ds.WriteEString(prof.Notes);
                ds.WriteEString(prof.Perf);
                ds.WriteEString(prof.Profile);
                ds.WriteBool(prof.ReportSort);
                ds.WriteByte((byte)(prof.ShowAs));
                ds.WriteEString(prof.ToID);
                ds.WriteEString(prof.TypeToShow);
                ds.WriteEString(prof.XRef);
                ds.WriteEString(prof.YearFrom);
                ds.WriteEString(prof.YearTo);

                ds.WriteBool(prof.MainOnly);
                ds.WriteByte((byte)(prof.ValueType));
                ds.WriteByte((byte)(prof.OpQuantity));
                ds.WriteByte((byte)(prof.OpValue));
                ds.WriteByte((byte)(prof.QType));
                ds.WriteDecimal(prof.ValueFrom);
                ds.WriteDecimal(prof.ValueTo);
                ds.WriteInteger(prof.QuantityFrom);
                ds.WriteInteger(prof.QuantityTo);
                ds.WriteDateTime(prof.BuyFrom);
                ds.WriteDateTime(prof.BuyTo);
                ds.WriteDateTime(prof.SellFrom);
                ds.WriteDateTime(prof.SellTo);
                ds.WriteBool(prof.SuppZeroQty);
                ds.WriteBool(prof.SuppZeroVal);
                // ExcludeNonMatch is followed directly by the FDC strings. The PNC and PNB formats
                // write AnyDates at this point.
                ds.WriteBool(prof.ExcludeNonMatch);

                // FDCNumber, FDCMaker, DayIssued, Description, Comments and Image are written in
                // this order.
                ds.WriteEString(prof.FDCNumber);
                ds.WriteEString(prof.FDCMaker);
                ds.WriteEString(prof.DayIssued);
                ds.WriteEString(prof.Description);
                ds.WriteEString(prof.Comments);
                ds.WriteEString(prof.Image);

                // The sort section matches the one in the other save methods.
                ds.WriteInteger(prof.SortNames.Count);
                for (i = 0; i < prof.SortNames.Count; i++) 
                {
                    ds.WriteBool(prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte((byte)(prof.SortSources[i]));
           
                }
     
            } catch ( Exception e )  {
                lastError = "saving profile: " + e.Message; 
                result = false;
            }
            if (ds != null) {
                ds.Close(); 
            }
            return result;
        }

        /// <summary>
        /// Writes a grade profile. Like the FDC format it has no leading SearchIn byte. After
        /// ExcludeNonMatch come Comments and a list of grade strings, then the sort list.
        /// </summary>
        public bool SaveGradeProfile(GradeSearchProfile prof, string fileName) {
            DataStore ds = null;
            int i;
            bool result = true;
            lastError = string.Empty;
            try {
                ds = new DataStore(fileName, DataStore.StorageType.GRDSearch);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                if (!ds.Create(true)) 
                {
                    throw new Exception(ds.ErrorMessage);
                }

                ds.WriteEString(prof.Category);
                ds.WriteEString(prof.DenomColor);
                ds.WriteEString(prof.DOI);
                ds.WriteEString(prof.FromID);
                ds.WriteEString(prof.H2O);
                ds.WriteBool(prof.IgnoreDups);
                ds.WriteByte((byte)(prof.KeyType));
                ds.WriteEString(prof.Location);
                ds.WriteEString(prof.Notes);
                ds.WriteEString(prof.Perf);
                ds.WriteEString(prof.Profile);
                ds.WriteBool(prof.ReportSort);
                ds.WriteByte((byte)(prof.ShowAs));
                ds.WriteEString(prof.ToID);
                ds.WriteEString(prof.TypeToShow);
                ds.WriteEString(prof.XRef);
                ds.WriteEString(prof.YearFrom);
                ds.WriteEString(prof.YearTo);

                ds.WriteBool(prof.MainOnly);
                ds.WriteByte((byte)(prof.ValueType));
                ds.WriteByte((byte)(prof.OpQuantity));
                ds.WriteByte((byte)(prof.OpValue));
                // QtyType fills the byte slot that the PNC, PNB and FDC formats use for QType.
                ds.WriteByte((byte)(prof.QtyType));
                ds.WriteDecimal(prof.ValueFrom);
                ds.WriteDecimal(prof.ValueTo);
                ds.WriteInteger(prof.QuantityFrom);
                ds.WriteInteger(prof.QuantityTo);
                ds.WriteDateTime(prof.BuyFrom);
                ds.WriteDateTime(prof.BuyTo);
                ds.WriteDateTime(prof.SellFrom);
                ds.WriteDateTime(prof.SellTo);
                ds.WriteBool(prof.SuppZeroQty);
                ds.WriteBool(prof.SuppZeroVal);
                ds.WriteBool(prof.ExcludeNonMatch);
                // Comments is the only free-text field between the range block and the grade list.
                ds.WriteEString(prof.Comments);

                // This grade count is written as an int, while the grade lists inside
                // power-profile levels use a short. A routine that reads one kind of grade list
                // cannot be reused for the other.
                ds.WriteInteger(prof.Grades.Count);
                for (i = 0; i < prof.Grades.Count; i++) {

                    ds.WriteEString(prof.Grades[i]);
                }
                ds.WriteInteger(prof.SortNames.Count);
                for (i = 0; i < prof.SortNames.Count; i++) 
                {
                    ds.WriteBool(prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte((byte)(prof.SortSources[i]));
           
                }
     
            } catch ( Exception e )  {
                // Same message prefix as the other save methods, so callers can show lastError
                // without checking which profile type failed.
                lastError = "saving profile: " + e.Message; 
                result = false;
            }
            if (ds != null) {
                ds.Close(); 
            }
            return result;
        }

        /// <summary>
        /// Resets a from/to profile. Existing lists are cleared in place rather than replaced, so
        /// any other holder of the same list objects sees the reset as well. The outcome is a
        /// single ascending sort on Fenmenix No from the master table.
        /// </summary>
        public void ResetFromToProfile(ref FromToProfile prof) 
        {
            // The from and to Fenmenix bounds are cleared, so the range is empty after a reset.
            prof.FromFenmenix = string.Empty;
            prof.ToFenmenix = string.Empty;
            // Each list is created when null and cleared otherwise, so the method works on a fresh
            // profile and on one being reused. The ref parameter makes the new lists and values
            // reach the caller's variable even if the profile type is a value type.
            if (prof.SortAsc == null) {
                prof.SortAsc = new List<bool>();
            } else {
                prof.SortAsc.Clear();
            }
            if (prof.SortNames == null) {
                prof.SortNames = new List<string>();
            } else {
                prof.SortNames.Clear();
            }
            if (prof.SortSources == null) {
                prof.SortSources = new List<Constants.TableSource>();
            } else {
                prof.SortSources.Clear();
            }
            // The three sort lists are parallel and must grow together. The save methods index
            // SortAsc and SortSources by position in SortNames. After these three Adds, each list
            // holds exactly one entry.
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add("Fenmenix No");
            prof.SortAsc.Add(true); 

            // GradeFilter is turned off and DupType is set to All.
            prof.GradeFilter = false;
            prof.DupType = Constants.DupType.All;
            prof.Profile = string.Empty;
            prof.MainOnly = false;
            prof.ReportSort = true;
            prof.SearchIn = SearchIn.All;
            prof.ShowAs = ShowResults.SpreadSheet;
            prof.TypeToShow = "Inventoried";
        }

        /// <summary>
        /// Resets every criterion of the advanced from/to profile to empty. The default sort is a
        /// single ascending Fenmenix No key, the same as in the other profiles.
        /// </summary>
        public void ResetAvdFromToProfile(ref AdvFromToProfile prof) 
        {
            // The sort lists are reset exactly as in ResetFromToProfile. This profile has no
            // FromFenmenix or ToFenmenix fields to clear here.
            if (prof.SortAsc == null) {
                prof.SortAsc = new List<bool>();
            } else {
                prof.SortAsc.Clear();
            }
            if (prof.SortNames == null) {
                prof.SortNames = new List<string>();
            } else {
                prof.SortNames.Clear();
            }
            if (prof.SortSources == null) {
                prof.SortSources = new List<Constants.TableSource>();
            } else {
                prof.SortSources.Clear();
            }
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add("Fenmenix No"); 
            prof.SortAsc.Add(true); 

            // All text criteria are reset to empty strings, KeyType to Fenmenix, and GradeFilter
            // to off.
            prof.Category = string.Empty;
            prof.DenomColor = string.Empty;
            prof.DOI = string.Empty;
            prof.FromID = string.Empty; 
            prof.GradeFilter = false;
            prof.H2O = string.Empty;
            prof.DupType = Constants.DupType.All;
            prof.MainOnly = false;
            prof.KeyType = KeyType.Fenmenix;
            prof.Location = string.Empty;
            prof.Notes = string.Empty;
            prof.Perf = string.Empty;
            prof.Profile = string.Empty;
            prof.ReportSort = true;
            prof.ReportSort = true;
            // SearchIn All with a SpreadSheet display, the same defaults as the simple from/to
            // profile.
            prof.SearchIn = SearchIn.All;
            prof.ShowAs = ShowResults.SpreadSheet;
            prof.TypeToShow = "Inventoried";
            prof.ToID = string.Empty;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
        }

        /// <summary>
        /// Resets a line-item profile: the single default sort key, empty text criteria, an empty
        /// grade list with AllGrades set, and every source flag on. Fields not assigned here keep
        /// their earlier values.
        /// </summary>
        public void ResetLineItemProfile(ref LineItemProfile prof) 
        {
            if (prof.SortAsc == null) {
                prof.SortAsc = new List<bool>();
            } else {
                prof.SortAsc.Clear();
            }
            if (prof.SortNames == null) {
                prof.SortNames = new List<string>();
            } else {
                prof.SortNames.Clear();
            }
            if (prof.SortSources == null) {
                prof.SortSources = new List<Constants.TableSource>();
            } else {
                prof.SortSources.Clear();
            }
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add("Fenmenix No"); 
            prof.SortAsc.Add(true); 

            // Criteria are cleared to empty strings rather than null, so later string handling of
            // this profile does not have to check for null.
            prof.Category = string.Empty;
            prof.DenomColor = string.Empty;
            prof.DOI = string.Empty;
            prof.FromID = string.Empty; 
            prof.H2O = string.Empty;
            prof.DupType = Constants.DupType.All;
            prof.MainOnly = false;
            prof.KeyType = KeyType.Fenmenix;
            prof.Location = string.Empty;
            prof.Notes = string.Empty;
            prof.Perf = string.Empty;
            prof.Profile = string.Empty;
            prof.TypeToShow = "Inventoried";
            prof.ToID = string.Empty;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;

            // The grade list is emptied in place, or created if it was null, in the same way as
            // the sort lists.
            if (prof.Grades == null) {
                prof.Grades = new List<string>();
            } else {
                prof.Grades.Clear();
            }

            // AllGrades is set to true while Grades is empty. All four Use flags (FDC, GRD, PNB,
            // PNC) are set to true.
            prof.AllGrades = true;
            prof.UseFDC = true;
            prof.UseGRD = true;
            prof.UsePNB = true;
            prof.UsePNC = true;
        }

        /// <summary>
        /// Resets only WholeRange and the string criteria, including Prefix and Suffix. This method
        /// touches no sort lists, so whatever sort settings the profile already had stay as they
        /// were.
        /// </summary>
        public void ResetRMEProfile(ref RMECustProfile prof) 
        {
            prof.WholeRange = false;
            prof.DenomColor = string.Empty;
            prof.DOI = string.Empty;
            prof.FromID = string.Empty; 
            prof.H2O = string.Empty;

            prof.Notes = string.Empty;
            prof.Perf = string.Empty;
            prof.Profile = string.Empty;
            prof.ToID = string.Empty;
            prof.Year = string.Empty;

            prof.Prefix = string.Empty;
            prof.Suffix = string.Empty;

        }

        /// <summary>
        /// mode selects the field to search. FieldSource defaults to UDMaster, and only the
        /// Comments and Custom modes change it. A mode that none of the checks below matches leaves
        /// FieldName at its previous value.
        /// </summary>
        public void ResetOneFieldProfile(ref OneFieldProfile prof, Constants.ReportType mode) 
        {
            prof.FromFenmenix = string.Empty;
            prof.ToFenmenix = string.Empty;
            // The sort lists and Fenmenix bounds are reset in the same way as for the other
            // profiles.
            if (prof.SortAsc == null) {
                prof.SortAsc = new List<bool>();
            } else {
                prof.SortAsc.Clear();
            }
            if (prof.SortNames == null) {
                prof.SortNames = new List<string>();
            } else {
                prof.SortNames.Clear();
            }
            if (prof.SortSources == null) {
                prof.SortSources = new List<Constants.TableSource>();
            } else {
                prof.SortSources.Clear();
            }
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add("Fenmenix No"); 
            prof.SortAsc.Add(true); 
            
            prof.DupType = Constants.DupType.All;
            prof.Profile = string.Empty;
            prof.MainOnly = false;
            prof.ReportSort = true;
            prof.SearchIn = SearchIn.All;
            prof.ShowAs = ShowResults.SpreadSheet;
            prof.TypeToShow = "Inventoried";
            prof.FromValue = string.Empty;
            prof.Operator = Operator.Contains;
            prof.ToValue = string.Empty;
            prof.KeyOnly = false;
            prof.Operator = Operator.Contains;
            prof.FromValue = string.Empty;
            prof.ToValue = string.Empty;
            // The default source is set before the mode checks so that the checks only have to
            // override it. For example, SearchDOI gives FieldName "DOI" with source UDMaster,
            // while SearchComments gives "COMMENTS" with source Comments.
            prof.FieldSource  = Constants.TableSource.UDMaster; 

            if (mode == Constants.ReportType.SearchCategory) {
                prof.FieldName = "SCATEGORY";
            }
            if (mode == Constants.ReportType.SearchComments) {
                prof.FieldName = "COMMENTS";
                prof.FieldSource = Constants.TableSource.Comments; 
            }
            if (mode == Constants.ReportType.SearchDenomColor) {
                prof.FieldName = "DENOM_COLOR";
            }
            if (mode == Constants.ReportType.SearchDOI) {
                prof.FieldName = "DOI";
            }
            if (mode == Constants.ReportType.SearchH2O) {
                prof.FieldName = "H20";
            }
            if (mode == Constants.ReportType.SearchKeyword) {
                prof.FieldName = "USER_KEYWORD";
            }
            if (mode == Constants.ReportType.SearchNotes) {
                prof.FieldName = "SNOTES";
            }
            if (mode == Constants.ReportType.SearchLocation) {
                prof.FieldName = "SLOCATION";
            }
            if (mode == Constants.ReportType.SearchPerf) {
                prof.FieldName = "SPERF";
            }
            if (mode == Constants.ReportType.SearchXRef) {
                prof.FieldName = "SXREF";
            }
            if (mode == Constants.ReportType.SearchYear) {
                prof.FieldName = "SYEAR";
            }
            // In custom mode no field is chosen yet (FieldName is empty) and the source becomes
            // UDCustom.
            if (mode == Constants.ReportType.SearchCustom) {
                prof.FieldName= string.Empty;
                prof.FieldSource = Constants.TableSource.UDCustom; 
            }
            // AllCustom is cleared in every mode, including SearchCustom.
            prof.AllCustom = false;
        }

        /// <summary>
        /// Resets a location search. Unlike most of the other resets, SearchIn here is Inventoried
        /// rather than All. Both profile names are cleared, the main location matches partially
        /// while the sub location is set to DoNotMatch, non-matches are excluded, all four sources
        /// are searched, and UseLineItem is off.
        /// </summary>
        public void ResetLocationProfile(ref LocSearchProfile prof) 
        {
            prof.FromFenmenix = string.Empty;
            prof.ToFenmenix = string.Empty;
            if (prof.SortAsc == null) {
                prof.SortAsc = new List<bool>();
            } else {
                prof.SortAsc.Clear();
            }
            if (prof.SortNames == null) {
                prof.SortNames = new List<string>();
            } else {
                prof.SortNames.Clear();
            }
            if (prof.SortSources == null) {
                prof.SortSources = new List<Constants.TableSource>();
            } else {
                prof.SortSources.Clear();
            }
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add("Fenmenix No"); 
            prof.SortAsc.Add(true); 
            
            prof.DupType = Constants.DupType.All;
            prof.ProfileLin = string.Empty;
            prof.ProfileStd = string.Empty;
            prof.MainOnly = false;
            prof.ReportSort = true;
            prof.SearchIn = SearchIn.Inventoried;
            prof.ShowAs = ShowResults.SpreadSheet;
            prof.TypeToShow = "Inventoried";
            prof.ValueMain = string.Empty;
            prof.ValueSub = string.Empty;
            // MatchMain Partial with MatchSub DoNotMatch means only the main location value takes
            // part in matching by default, and MatchBoth is set to true.
            prof.MatchMain = LocationMatch.Partial;
            prof.MatchSub = LocationMatch.DoNotMatch;
            prof.ExcludeNonMatches = true;
            prof.SearchFDC = true;
            prof.SearchGRD = true;
            prof.SearchPNB = true;
            prof.SearchPNC = true;
            prof.UseLineItem = false;
            prof.MatchBoth = true;
        }

        /// <summary>
        /// Resets a supplied-price profile: empty Fenmenix bounds, an empty grade list, the single
        /// default sort key, and pricing by the Mint supplied price.
        /// </summary>
        public void ResetSPriceProfile(ref SPriceProfile prof) 
        {
            prof.FromFenmenix = string.Empty;
            prof.ToFenmenix = string.Empty;
     
            if (prof.SortAsc == null) {
                prof.SortAsc = new List<bool>();
            } else {
                prof.SortAsc.Clear();
            }
            if (prof.SortNames == null) {
                prof.SortNames = new List<string>();
            } else {
                prof.SortNames.Clear();
            }
            if (prof.SortSources == null) {
                prof.SortSources = new List<Constants.TableSource>();
            } else {
                prof.SortSources.Clear();
            }
            // Grades is emptied before the sort keys are added. It takes no part in sorting, so
            // this order is not significant.
            if (prof.Grades == null) {
                prof.Grades = new List<string>();
            } else {
                prof.Grades.Clear();
            }
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add("Fenmenix No"); 
            prof.SortAsc.Add(true); 
            
            prof.ByPrice = true;

            prof.TypeToShow = "Inventoried";
            // Both bounds are set to -1 together with Operator All.
            prof.FromValue = -1; 
            prof.ToValue= -1; 
            prof.Operator = VQOperator.All;
            // With ByPrice true, the Mint supplied price is the one selected by default.
            prof.Price = Stamp.SuppliedPrice.Mint;
            prof.Profile = string.Empty;
            prof.ReportSort = true;
            prof.ShowAs = ShowResults.SpreadSheet;
            prof.MainOnly = false;
        }


        /// <summary>
        /// Resets a keyword profile. Duplicates are ignored and NoNotes is set to true, and the
        /// sort is the usual single ascending Fenmenix No key.
        /// </summary>
        public void ResetKeyWordProfile(ref KeyWordProfile prof) 
        {

            // Only the sort lists and the fields below are set. Any other field of the keyword
            // profile keeps whatever value it had before the call.
            if (prof.SortAsc == null) {
                prof.SortAsc = new List<bool>();
            } else {
                prof.SortAsc.Clear();
            }
            if (prof.SortNames == null) {
                prof.SortNames = new List<string>();
            } else {
                prof.SortNames.Clear();
            }
            if (prof.SortSources == null) {
                prof.SortSources = new List<Constants.TableSource>();
            } else {
                prof.SortSources.Clear();
            }
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add("Fenmenix No"); 
            prof.SortAsc.Add(true); 
            
            // IgnoreDups is set directly here, while most of the other resets use DupType All.
            prof.IgnoreDups = true;
            prof.Profile = string.Empty;
            prof.MainOnly = false;
            prof.NoNotes = true;
            prof.ReportSort = true;
            prof.ShowAs = ShowResults.SpreadSheet;
        }

    }

}
