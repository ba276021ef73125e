/*
 * Reads and writes saved search profiles as ordered binary records through DataStore. Each loader
 * builds a DataStore for one storage type, calls SetVec with the two codes from settings, opens
 * the file and reads it into a profile passed by ref. Each saver builds the store the same way,
 * calls Create and writes the profile's fields one after another. Every method first clears the
 * shared lastError field. On failure it catches the exception, puts a string-table prefix and the
 * exception message into lastError and returns false; loaders also reset the profile. Sort
 * criteria are stored as a count followed by triples of ascending flag, name and table-source
 * byte.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo
{
    public partial class Searcher
    {
        #region Get Profiles

        /// <summary>
        /// Loads a PNC search profile from fileName into prof and returns true on success. prof is
        /// passed by ref so that ResetPNCProfile can reset it through the same reference when
        /// reading fails.
        /// </summary>
        public bool LoadPNCProfile (ref PNCSearchProfile prof, string fileName)
        {
            // Clearing lastError first means a successful call always leaves it empty, even if an
            // earlier call on this Searcher failed.
            lastError = string.Empty;
            bool rv = true;
            // The store is built and SetVec is called outside the try block. An exception from
            // either of them reaches the caller instead of becoming a false return, and the Close
            // below is then skipped.
            DataStore ds = new DataStore(fileName, DataStore.StorageType.PNCSearch);
            // Every loader passes false as SetVec's third argument, and every save method below
            // passes true.
            ds.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                // A failed Open becomes an exception carrying ds.ErrorMessage. It then takes the
                // same path as a read failure: the profile is reset, lastError is set and false is
                // returned.
                if (!ds.Open ())
                {
                    throw new Exception(ds.ErrorMessage);
                }

                // read everything available...
                //  note that order is important here!!!!
                prof.SearchIn = (SearchIn) ds.ReadByte ();
                // SearchIn, read just above as a single byte, is the first field of a PNC file.
                // Category follows it as the first string.
                prof.Category = ds.ReadEString();
                prof.DenomColor = ds.ReadEString();
                prof.DOI = ds.ReadEString();
                prof.FromID = ds.ReadEString();
                prof.H2O = ds.ReadEString();
                // Values are read purely by position. For example, if IgnoreDups were read after
                // KeyType, the KeyType byte would land in the bool and the bool's data would be
                // cast to KeyType, and every later field would shift too.
                prof.IgnoreDups = ds.ReadBool ();
                // Enum fields are stored as one byte and cast back with no range check. A byte
                // that matches no member gives an undeclared enum value rather than an exception.
                prof.KeyType = (KeyType) ds.ReadByte ();
                prof.Location = ds.ReadEString();
                prof.Notes = ds.ReadEString();
                prof.Perf = ds.ReadEString();
                prof.Profile = ds.ReadEString();
                prof.ReportSort = ds.ReadBool ();
                prof.ShowAs = (ShowResults) ds.ReadByte ();
                prof.ToID = ds.ReadEString();
                prof.TypeToShow = ds.ReadEString();
                prof.XRef = ds.ReadEString();
                prof.YearFrom = ds.ReadEString();
                prof.YearTo = ds.ReadEString();
                prof.MainOnly = ds.ReadBool ();
                // ValueType and QType use the PNC enums here. The PNB and FDC loaders read the
                // same positions into their own enum types, and the Grade loader reads the second
                // one into QtyType.
                prof.ValueType = (PNCValueType) ds.ReadByte ();
                prof.OpQuantity = (VQOperator) ds.ReadByte ();
                prof.OpValue = (VQOperator) ds.ReadByte ();
                prof.QType = (PNCQtyType) ds.ReadByte ();
                // Value bounds are read as decimals and quantity bounds as integers, in each case
                // From before To.
                prof.ValueFrom = ds.ReadDecimal ();
                prof.ValueTo = ds.ReadDecimal ();
                prof.QuantityFrom = ds.ReadInteger ();
                prof.QuantityTo = ds.ReadInteger ();
                // The buy and sell ranges are four DateTime reads in the order BuyFrom, BuyTo,
                // SellFrom, SellTo.
                prof.BuyFrom = ds.ReadDateTime ();
                prof.BuyTo = ds.ReadDateTime ();
                prof.SellFrom = ds.ReadDateTime ();
                prof.SellTo = ds.ReadDateTime ();
                // The three StripOf flags occupy the position where a PNB file holds VF_H and
                // VF_NH. As a result a PNC record has one more bool than a PNB record from here
                // on.
                prof.StripOf1 = ds.ReadBool ();
                prof.StripOf3 = ds.ReadBool ();
                prof.StripOf5 = ds.ReadBool ();
                prof.SuppZeroQty = ds.ReadBool ();
                prof.SuppZeroVal = ds.ReadBool ();
                prof.ExcludeNonMatch = ds.ReadBool ();
                prof.AnyDates = ds.ReadBool ();
                prof.PlateNumber = ds.ReadEString();
                prof.SNotes = ds.ReadEString();
                prof.UNotes = ds.ReadEString();
                prof.Image = ds.ReadEString();
                // This count prefixes the sort list. A count of zero or a negative count skips the
                // loop and leaves all three sort lists empty.
                int count = ds.ReadInteger ();
                // Non-null lists are cleared rather than replaced, so any reference to the
                // existing list objects sees the loaded entries. Null lists are created.
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool> ();
                else
                    prof.SortAsc.Clear ();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string> ();
                else
                    prof.SortNames.Clear ();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource> ();
                else
                    prof.SortSources.Clear ();
                // Each pass consumes one triple in the order bool, string, byte, which keeps the
                // three lists index-aligned. For example, a count of 2 performs six reads, and
                // SortAsc[1], SortNames[1] and SortSources[1] then describe the second sort key.
                for (int i = 0; i < count; ++i)
                {
                    prof.SortAsc.Add (ds.ReadBool ());
                    prof.SortNames.Add (ds.ReadEString());
                    // The stored byte is widened to int before the enum cast, so only table-source
                    // values from 0 to 255 can come back from the file.
                    prof.SortSources.Add ((Constants.TableSource)((int)ds.ReadByte ()));
                }
            }
            catch (Exception ex)
            {
                // The reset discards any fields already assigned before the failure, so the caller
                // does not get a mix of file and old values.
                ResetPNCProfile(ref prof);
                // The message is this loader's string-table prefix followed by the exception text,
                // for example the Open error raised above.
                lastError = Embedded.StringTable.GetString(7810) + ex.Message;
                rv = false;
            }
            // Close runs after both success and a caught failure, because the catch block does not
            // rethrow.
            ds.Close ();
            return rv;
        }

        /// <summary>
        /// Loads a PNB search profile with the same read pattern as the PNC loader. The only layout
        /// difference is the pair of VF flags and the PNB enum types.
        /// </summary>
        public bool LoadPNBProfile (ref PNBSearchProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool rv = true;
            DataStore ds = new DataStore(fileName, DataStore.StorageType.PNBSearch);
            // Uses the same settings codes and false flag as the other loaders, but a PNBSearch
            // storage type.
            ds.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!ds.Open ())
                {
                    // The error text from a failed Open reaches lastError through the catch block
                    // below.
                    throw new Exception(ds.ErrorMessage);
                }

                // read everything available...
                //  note that order is important here!!!!
                prof.SearchIn = (SearchIn)ds.ReadByte ();
                prof.Category = ds.ReadEString();
                prof.DenomColor = ds.ReadEString();
                prof.DOI = ds.ReadEString();
                prof.FromID = ds.ReadEString();
                prof.H2O = ds.ReadEString();
                prof.IgnoreDups = ds.ReadBool ();
                prof.KeyType = (KeyType) ds.ReadByte ();
                prof.Location = ds.ReadEString();
                prof.Notes = ds.ReadEString();
                prof.Perf = ds.ReadEString();
                prof.Profile = ds.ReadEString();
                prof.ReportSort = ds.ReadBool ();
                prof.ShowAs = (ShowResults) ds.ReadByte ();
                prof.ToID = ds.ReadEString();
                prof.TypeToShow = ds.ReadEString();
                prof.XRef = ds.ReadEString();
                prof.YearFrom = ds.ReadEString();
                prof.YearTo = ds.ReadEString();
                prof.MainOnly = ds.ReadBool ();
                // ValueType and QType are cast to the PNB enums. The bytes sit in the same
                // positions as in a PNC file.
                prof.ValueType = (PNBValueType) ds.ReadByte ();
                prof.OpQuantity = (VQOperator) ds.ReadByte ();
                prof.OpValue = (VQOperator) ds.ReadByte ();
                prof.QType = (PNBQtyType) ds.ReadByte ();
                prof.ValueFrom = ds.ReadDecimal ();
                prof.ValueTo = ds.ReadDecimal ();
                prof.QuantityFrom = ds.ReadInteger ();
                prof.QuantityTo = ds.ReadInteger ();
                prof.BuyFrom = ds.ReadDateTime ();
                prof.BuyTo = ds.ReadDateTime ();
                prof.SellFrom = ds.ReadDateTime ();
                prof.SellTo = ds.ReadDateTime ();
                // VF_H and VF_NH take the place of the three PNC StripOf flags. After these two
                // bools, SuppZeroQty is the next read.
                prof.VF_H = ds.ReadBool ();
                prof.VF_NH = ds.ReadBool ();
                prof.SuppZeroQty = ds.ReadBool ();
                prof.SuppZeroVal = ds.ReadBool ();
                prof.ExcludeNonMatch = ds.ReadBool ();
                prof.AnyDates = ds.ReadBool ();
                prof.PlateNumber = ds.ReadEString();
                prof.SNotes = ds.ReadEString();
                prof.UNotes = ds.ReadEString();
                prof.Image = ds.ReadEString();
                // The sort list is read with the same count-then-triples format, and existing
                // lists are cleared or null lists are created.
                int count = ds.ReadInteger ();
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool> ();
                else
                    prof.SortAsc.Clear ();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string> ();
                else
                    prof.SortNames.Clear ();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource> ();
                else
                    prof.SortSources.Clear ();
                for (int i = 0; i < count; ++i)
                {
                    prof.SortAsc.Add (ds.ReadBool ());
                    prof.SortNames.Add (ds.ReadEString());
                    prof.SortSources.Add ((Constants.TableSource)((int)ds.ReadByte ()));
                }
            }
            catch (Exception ex)
            {
                // Resets the PNB profile and uses the PNB-specific string-table prefix before
                // returning false.
                ResetPNBProfile(ref prof);
                lastError = Embedded.StringTable.GetString(7843) + ex.Message;
                rv = false;
            }
            ds.Close ();
            return rv;
        }

        /// <summary>
        /// Loads an FDC search profile. Unlike the PNC and PNB loaders, it reads no leading
        /// SearchIn byte.
        /// </summary>
        public bool LoadFDCProfile (ref FDCSearchProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool rv = true;
            DataStore ds = new DataStore(fileName, DataStore.StorageType.FDCSearch);
            // The key setup is identical to the other loaders. Only the FDCSearch storage type
            // differs.
            ds.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!ds.Open ())
                {
                    throw new Exception(ds.ErrorMessage);
                }

                // read everything available...
                //  note that order is important here!!!!
                prof.Category = ds.ReadEString();
                // Category, read just above, is the very first field of an FDC file. If a SearchIn
                // byte were read first, every later field would be shifted.
                prof.DenomColor = ds.ReadEString();
                prof.DOI = ds.ReadEString();
                prof.FromID = ds.ReadEString();
                prof.H2O = ds.ReadEString();
                prof.IgnoreDups = ds.ReadBool ();
                prof.KeyType = (KeyType) ds.ReadByte ();
                prof.Location = ds.ReadEString();
                prof.Notes = ds.ReadEString();
                prof.Perf = ds.ReadEString();
                prof.Profile = ds.ReadEString();
                prof.ReportSort = ds.ReadBool ();
                prof.ShowAs = (ShowResults)ds.ReadByte ();
                prof.ToID = ds.ReadEString();
                prof.TypeToShow = ds.ReadEString();
                prof.XRef = ds.ReadEString();
                prof.YearFrom = ds.ReadEString();
                prof.YearTo = ds.ReadEString();
                prof.MainOnly = ds.ReadBool ();
                // ValueType and QType are cast to the FDC enums from single bytes.
                prof.ValueType = (FDCValueType)ds.ReadByte ();
                prof.OpQuantity = (VQOperator)ds.ReadByte ();
                prof.OpValue = (VQOperator)ds.ReadByte ();
                prof.QType = (FDCQtyType)ds.ReadByte ();
                prof.ValueFrom = ds.ReadDecimal ();
                prof.ValueTo = ds.ReadDecimal ();
                prof.QuantityFrom = ds.ReadInteger ();
                prof.QuantityTo = ds.ReadInteger ();
                prof.BuyFrom = ds.ReadDateTime ();
                prof.BuyTo = ds.ReadDateTime ();
                prof.SellFrom = ds.ReadDateTime ();
                prof.SellTo = ds.ReadDateTime ();
                // An FDC record has no strip or VF flags and no AnyDates flag. After SellTo come
                // straight the three suppression and exclusion bools.
                prof.SuppZeroQty = ds.ReadBool ();
                prof.SuppZeroVal = ds.ReadBool ();
                prof.ExcludeNonMatch = ds.ReadBool ();
                // These five FDC-only strings and Image come after ExcludeNonMatch and before the
                // sort count.
                prof.FDCNumber = ds.ReadEString();
                prof.FDCMaker = ds.ReadEString();
                prof.DayIssued = ds.ReadEString();
                prof.Description = ds.ReadEString();
                prof.Comments = ds.ReadEString();
                prof.Image = ds.ReadEString();

                // The sort list follows Image directly, in the shared count-then-triples format.
                int count = ds.ReadInteger ();
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool> ();
                else
                    prof.SortAsc.Clear ();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string> ();
                else
                    prof.SortNames.Clear ();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource> ();
                else
                    prof.SortSources.Clear ();
                for (int i = 0; i < count; ++i)
                {
                    prof.SortAsc.Add (ds.ReadBool ());
                    prof.SortNames.Add (ds.ReadEString());
                    prof.SortSources.Add ((Constants.TableSource)((int)ds.ReadByte ()));
                }
            }
            catch (Exception ex)
            {
                // Resets the FDC profile and sets the FDC-specific prefix in lastError.
                ResetFDCProfile(ref prof);
                lastError = Embedded.StringTable.GetString(7876) + ex.Message;
                rv = false;
            }
            ds.Close ();
            return rv;
        }

        /// <summary>
        /// Loads a grade search profile. The file has no leading SearchIn byte and holds a grade
        /// list between Comments and the sort list.
        /// </summary>
        public bool LoadGradeProfile (ref GradeSearchProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool rv = true;
            DataStore ds = new DataStore(fileName, DataStore.StorageType.GRDSearch);
            ds.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!ds.Open ())
                {
                    throw new Exception(ds.ErrorMessage);
                }

                // read everything available...
                //  note that order is important here!!!!
                prof.Category = ds.ReadEString();
                prof.DenomColor = ds.ReadEString();
                prof.DOI = ds.ReadEString();
                prof.FromID = ds.ReadEString();
                prof.H2O = ds.ReadEString();
                prof.IgnoreDups = ds.ReadBool ();
                prof.KeyType = (KeyType) ds.ReadByte ();
                prof.Location = ds.ReadEString();
                prof.Notes = ds.ReadEString();
                prof.Perf = ds.ReadEString();
                prof.Profile = ds.ReadEString();
                prof.ReportSort = ds.ReadBool ();
                prof.ShowAs = (ShowResults) ds.ReadByte ();
                prof.ToID = ds.ReadEString();
                prof.TypeToShow = ds.ReadEString();
                prof.XRef = ds.ReadEString();
                prof.YearFrom = ds.ReadEString();
                prof.YearTo = ds.ReadEString();
                prof.MainOnly = ds.ReadBool ();
                prof.ValueType = (GRDValueType)ds.ReadByte ();
                prof.OpQuantity = (VQOperator)ds.ReadByte ();
                prof.OpValue = (VQOperator)ds.ReadByte ();
                // The quantity type goes into QtyType on this profile, not QType as in the other
                // three loaders.
                prof.QtyType = (GRDQtyType)ds.ReadByte ();
                prof.ValueFrom = ds.ReadDecimal ();
                prof.ValueTo = ds.ReadDecimal ();
                prof.QuantityFrom = ds.ReadInteger ();
                prof.QuantityTo = ds.ReadInteger ();
                prof.BuyFrom = ds.ReadDateTime ();
                prof.BuyTo = ds.ReadDateTime ();
                prof.SellFrom = ds.ReadDateTime ();
                prof.SellTo = ds.ReadDateTime ();
                prof.SuppZeroQty = ds.ReadBool ();
                prof.SuppZeroVal = ds.ReadBool ();
                prof.ExcludeNonMatch = ds.ReadBool ();
                // Comments is the last scalar field, and the grade list count follows it.
                prof.Comments = ds.ReadEString();

                // A count of zero or less leaves Grades empty. A non-null Grades list is cleared
                // and kept rather than replaced.
                int count = ds.ReadInteger ();
                if (prof.Grades == null)
                    prof.Grades = new List<string>();
                else
                    prof.Grades.Clear();
                // Every stored grade string is read, even when it is then dropped. This keeps the
                // stream aligned so the sort count comes next.
                for (int i = 0; i < count; ++i)
                {
                    string s = ds.ReadEString();
                    // Only grades that FindMasterGrade locates in masterGrades (index >= 0) are
                    // kept. For example, if three grades are stored and one is not in
                    // masterGrades, Grades ends with two entries, and the sort count is still read
                    // correctly after the third string.
                    if (Common.FindMasterGrade (s, masterGrades) >= 0)
                        prof.Grades.Add (s);
                }
                // count is reused for the sort list, which is read in the same triple format as
                // the other profiles.
                count = ds.ReadInteger ();
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool> ();
                else
                    prof.SortAsc.Clear ();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string> ();
                else
                    prof.SortNames.Clear ();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource> ();
                else
                    prof.SortSources.Clear ();
                for (int i = 0; i < count; ++i)
                {
                    prof.SortAsc.Add (ds.ReadBool ());
                    prof.SortNames.Add (ds.ReadEString());
                    prof.SortSources.Add ((Constants.TableSource)((int)ds.ReadByte ()));
                }
            }
            catch (Exception ex)
            {
                // Resets the grade profile, so grades already added before the failure are
                // discarded.
                ResetGradeProfile(ref prof);
                lastError = Embedded.StringTable.GetString(7909) + ex.Message;
                rv = false;
            }
            ds.Close ();
            return rv;
        }

        #endregion

        #region Save Profiles

        /// <summary>
        /// Writes a FromTo profile to fileName and returns false with lastError set on any failure.
        /// prof is not passed by ref, because it is only read.
        /// </summary>
        public bool SaveFromToProfile (FromToProfile prof, string fileName)
        {
            // ds starts as null and is built inside the try block. A constructor failure therefore
            // becomes a false return, and the null check before Close skips closing a store that
            // was never created.
            DataStore ds = null;
            lastError = string.Empty;
            bool rv = true;
            try
            {
                ds = new DataStore(fileName, DataStore.StorageType.FromToProfile);
                // Every save method passes true as SetVec's third argument, where the loaders pass
                // false.
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                // A failed Create becomes an exception carrying ds.ErrorMessage, so it lands in
                // the catch block like a write failure.
                if (!ds.Create (true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // write basic stuff...
                ds.WriteBool (prof.GradeFilter);
                ds.WriteEString(prof.FromFenmenix);
                // Enum fields are written as one byte. In the default unchecked context a value
                // above 255 keeps only its low eight bits; for example, 256 would be stored as 0.
                ds.WriteByte ((byte)prof.DupType);
                ds.WriteEString(prof.Profile);
                ds.WriteBool (prof.ReportSort);
                ds.WriteByte ((byte)prof.SearchIn);
                ds.WriteByte ((byte)prof.ShowAs);
                ds.WriteEString(prof.ToFenmenix);
                ds.WriteEString(prof.TypeToShow);
                ds.WriteBool (prof.MainOnly);
                // write the sort list
                ds.WriteInteger (prof.SortNames.Count);
                for (int i = 0; i < prof.SortNames.Count; ++i)
                {
                    ds.WriteBool (prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    // Each entry is written as bool, string, byte, the same triple order the
                    // loaders read.
                    ds.WriteByte ((byte)prof.SortSources[i]);
                }
            }
            catch (Exception ex)
            {
                // On failure the prefix comes from this saver's own string-table entry, followed
                // by the exception message.
                lastError = Embedded.StringTable.GetString(7946) + ex.Message;
                rv = false;
            }
            // Close runs only for a store that was built. It runs both after success and after a
            // caught failure.
            if (ds != null)
                ds.Close ();
            return rv;
        }

        /// <summary>
        /// Writes an advanced FromTo profile. It starts with GradeFilter like the plain FromTo
        /// format, but stores Category and the ID range fields instead of the Fenmenix bounds.
        /// </summary>
        public bool SaveAdvFromToProfile (AdvFromToProfile prof, string fileName)
        {
            DataStore ds = null;
            lastError = string.Empty;
            bool rv = true;
            try
            {
                ds = new DataStore(fileName, DataStore.StorageType.AdvFromToProfile);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                // Create failures are routed to lastError through the catch block.
                if (!ds.Create (true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // write basic stuff...
                ds.WriteBool (prof.GradeFilter);
                ds.WriteEString(prof.Category);
                ds.WriteEString(prof.DenomColor);
                ds.WriteEString(prof.DOI);
                ds.WriteEString(prof.FromID);
                ds.WriteEString(prof.H2O);
                // DupType and KeyType are written as single bytes, with the same truncation rule
                // as the other enum writes.
                ds.WriteByte ((byte)prof.DupType);
                ds.WriteByte ((byte)prof.KeyType);
                ds.WriteEString(prof.Location);
                ds.WriteEString(prof.Notes);
                ds.WriteEString(prof.Perf);
                ds.WriteEString(prof.Profile);
                ds.WriteBool (prof.ReportSort);
                ds.WriteByte ((byte)prof.SearchIn);
                ds.WriteByte ((byte)prof.ShowAs);
                ds.WriteEString(prof.ToID);
                ds.WriteEString(prof.TypeToShow);
                ds.WriteEString(prof.XRef);
                ds.WriteEString(prof.YearFrom);
                ds.WriteEString(prof.YearTo);
                ds.WriteBool (prof.MainOnly);
                // write the sort list
                ds.WriteInteger (prof.SortNames.Count);
                for (int i = 0; i < prof.SortNames.Count; ++i)
                {
                    ds.WriteBool (prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte ((byte)prof.SortSources[i]);
                }
            }
            catch (Exception ex)
            {
                lastError = Embedded.StringTable.GetString(7985) + ex.Message;
                rv = false;
            }
            if (ds != null)
                ds.Close ();
            return rv;
        }

        /// <summary>
        /// Writes a line-item profile. Its record has no GradeFilter, ReportSort, SearchIn or
        /// ShowAs fields, and the grade list comes after the sort list.
        /// </summary>
        public bool SaveLineItemProfile (LineItemProfile prof, string fileName)
        {
            DataStore ds = null;
            lastError = string.Empty;
            bool rv = true;
            try
            {
                ds = new DataStore(fileName, DataStore.StorageType.LineItemSettings);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                // The same Create check and exception path apply as in every other saver.
                if (!ds.Create (true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // write basic stuff...
                ds.WriteEString(prof.Category);
                ds.WriteEString(prof.DenomColor);
                ds.WriteEString(prof.DOI);
                ds.WriteEString(prof.FromID);
                ds.WriteEString(prof.H2O);
                // DupType and KeyType are stored as bytes between H2O and Location.
                ds.WriteByte ((byte)prof.DupType);
                ds.WriteByte ((byte)prof.KeyType);
                ds.WriteEString(prof.Location);
                ds.WriteEString(prof.Notes);
                ds.WriteEString(prof.Perf);
                ds.WriteEString(prof.Profile);
                ds.WriteEString(prof.ToID);
                ds.WriteEString(prof.TypeToShow);
                ds.WriteEString(prof.XRef);
                ds.WriteEString(prof.YearFrom);
                ds.WriteEString(prof.YearTo);
                ds.WriteBool (prof.MainOnly);
                // write the sort list
                ds.WriteInteger (prof.SortNames.Count);
                for (int i = 0; i < prof.SortNames.Count; ++i)
                {
                    ds.WriteBool (prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte ((byte)prof.SortSources[i]);
                }
                // The five flags are written after the sort list, so a reader must read the sort
                // triples first and then these bools in the order AllGrades, UseFDC, UseGRD,
                // UsePNB, UsePNC.
                ds.WriteBool (prof.AllGrades);
                ds.WriteBool (prof.UseFDC);
                ds.WriteBool (prof.UseGRD);
                ds.WriteBool (prof.UsePNB);
                ds.WriteBool (prof.UsePNC);
                // write the grade list
                ds.WriteInteger (prof.Grades.Count);
                for (int i = 0; i < prof.Grades.Count; ++i)
                {
                    ds.WriteEString(prof.Grades[i]);
                }
            }
            catch (Exception ex)
            {
                lastError = Embedded.StringTable.GetString(8030) + ex.Message;
                rv = false;
            }
            if (ds != null)
                ds.Close ();
            return rv;
        }

        /// <summary>
        /// Writes an RME profile as a flat sequence of a WholeRange bool and strings. It has no
        /// enum bytes and no sort list.
        /// </summary>
        public bool SaveRMEProfile (RMECustProfile prof, string fileName)
        {
            DataStore ds = null;
            lastError = string.Empty;
            bool rv = true;
            try
            {
                ds = new DataStore(fileName, DataStore.StorageType.RMEProfile);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                // If Create fails, nothing is written and lastError receives the store's message.
                if (!ds.Create (true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // write basic stuff...
                ds.WriteBool (prof.WholeRange);
                ds.WriteEString(prof.DenomColor);
                ds.WriteEString(prof.DOI);
                ds.WriteEString(prof.FromID);
                ds.WriteEString(prof.H2O);
                ds.WriteEString(prof.Notes);
                ds.WriteEString(prof.Perf);
                ds.WriteEString(prof.Profile);
                ds.WriteEString(prof.ToID);
                // Year, Prefix and Suffix are the last three strings, after ToID.
                ds.WriteEString(prof.Year);
                ds.WriteEString(prof.Prefix);
                ds.WriteEString(prof.Suffix);
            }
            catch (Exception ex)
            {
                lastError = Embedded.StringTable.GetString(8073) + ex.Message;
                rv = false;
            }
            if (ds != null)
                ds.Close ();
            return rv;
        }

        /// <summary>
        /// Writes a one-field profile. The shared base fields and sort list come first, then the
        /// fields that describe a single condition.
        /// </summary>
        public bool SaveOneFieldProfile (OneFieldProfile prof, string fileName)
        {
            DataStore ds = null;
            lastError = string.Empty;
            bool rv = true;
            try
            {
                ds = new DataStore(fileName, DataStore.StorageType.OneFieldProfile);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                if (!ds.Create (true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // write the base stuff
                ds.WriteEString (prof.FromFenmenix);
                ds.WriteByte ((byte)prof.DupType);
                ds.WriteEString (prof.Profile);
                ds.WriteBool (prof.ReportSort);
                ds.WriteByte ((byte)prof.SearchIn);
                ds.WriteByte ((byte)prof.ShowAs);
                ds.WriteEString (prof.ToFenmenix);
                ds.WriteEString (prof.TypeToShow);
                ds.WriteBool (prof.MainOnly);
                // write the sort list
                ds.WriteInteger (prof.SortNames.Count);
                for (int i = 0; i < prof.SortNames.Count; ++i)
                {
                    ds.WriteBool (prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte ((byte)prof.SortSources[i]);
                }
                // now the one field stuff...
                ds.WriteEString(prof.FieldName);
                ds.WriteByte ((byte)prof.FieldSource);
                ds.WriteEString(prof.FromValue);
                ds.WriteByte ((byte)prof.Operator);
                ds.WriteEString(prof.ToValue);
                // KeyOnly and AllCustom are the final two bools.
                ds.WriteBool (prof.KeyOnly);
                ds.WriteBool (prof.AllCustom);
            }
            catch (Exception ex)
            {
                lastError = Embedded.StringTable.GetString(8106) + ex.Message;
                rv = false;
            }
            if (ds != null)
                ds.Close ();
            return rv;
        }

        /// <summary>
        /// Writes a location search profile. It stores two profile strings, ProfileStd and
        /// ProfileLin, in place of the single Profile string.
        /// </summary>
        public bool SaveLocationProfile (LocSearchProfile prof, string fileName)
        {
            DataStore ds = null;
            lastError = string.Empty;
            bool rv = true;
            try
            {
                ds = new DataStore(fileName, DataStore.StorageType.LocSearchProfile);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                if (!ds.Create (true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                ds.WriteEString(prof.FromFenmenix);
                ds.WriteByte ((byte)prof.DupType);
                // ProfileStd is written before ProfileLin, and both come between DupType and
                // ReportSort.
                ds.WriteEString(prof.ProfileStd);
                ds.WriteEString(prof.ProfileLin);
                ds.WriteBool (prof.ReportSort);
                ds.WriteByte ((byte)prof.SearchIn);
                ds.WriteByte ((byte)prof.ShowAs);
                ds.WriteEString(prof.ToFenmenix);
                ds.WriteEString(prof.TypeToShow);
                ds.WriteBool (prof.MainOnly);
                // write the sort list
                ds.WriteInteger (prof.SortNames.Count);
                for (int i = 0; i < prof.SortNames.Count; ++i)
                {
                    ds.WriteBool (prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte ((byte)prof.SortSources[i]);
                }
                // MatchMain and MatchSub are single bytes, followed by ExcludeNonMatches and the
                // four source flags in the order FDC, GRD, PNB, PNC.
                ds.WriteByte ((byte)prof.MatchMain);
                ds.WriteByte ((byte)prof.MatchSub);
                ds.WriteBool (prof.ExcludeNonMatches);
                ds.WriteBool (prof.SearchFDC);
                ds.WriteBool (prof.SearchGRD);
                ds.WriteBool (prof.SearchPNB);
                ds.WriteBool (prof.SearchPNC);
                ds.WriteBool (prof.UseLineItem);
                // ValueMain and ValueSub follow UseLineItem, and MatchBoth is written last.
                ds.WriteEString(prof.ValueMain);
                ds.WriteEString(prof.ValueSub);
                ds.WriteBool (prof.MatchBoth);
            }
            catch (Exception ex)
            {
                lastError = Embedded.StringTable.GetString(8149) + ex.Message;
                rv = false;
            }
            if (ds != null)
                ds.Close ();
            return rv;
        }

        /// <summary>
        /// Writes a special-price profile. Unlike the line-item format, its grade list comes before
        /// the sort list.
        /// </summary>
        public bool SaveSPriceProfile (SPriceProfile prof, string fileName)
        {
            DataStore ds = null;
            lastError = string.Empty;
            bool rv = true;
            try
            {
                ds = new DataStore(fileName, DataStore.StorageType.SPriceProfile);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                if (!ds.Create (true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // write the base stuff
                ds.WriteEString(prof.Profile);
                ds.WriteBool (prof.ReportSort);
                ds.WriteByte ((byte)prof.ShowAs);
                ds.WriteBool (prof.MainOnly);
                ds.WriteBool (prof.ByPrice);
                ds.WriteEString(prof.FromFenmenix);
                ds.WriteEString(prof.ToFenmenix);
                ds.WriteEString(prof.TypeToShow);
                // The value bounds are written as decimals, From before To, followed by the Price
                // and Operator enums as single bytes.
                ds.WriteDecimal (prof.FromValue);
                ds.WriteDecimal (prof.ToValue);
                ds.WriteByte ((byte)prof.Price);
                ds.WriteByte ((byte)prof.Operator);
                // The grade list is a count followed by one string each. Grades must not be null,
                // or the catch block returns false.
                ds.WriteInteger (prof.Grades.Count);
                for (int i = 0; i < prof.Grades.Count; ++i)
                {
                    ds.WriteEString(prof.Grades[i]);
                }
                // The sort triples close the record.
                ds.WriteInteger (prof.SortNames.Count);
                for (int i = 0; i < prof.SortNames.Count; ++i)
                {
                    ds.WriteBool (prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte ((byte)prof.SortSources[i]);
                }
            }
            catch (Exception ex)
            {
                lastError = Embedded.StringTable.GetString(8192) + ex.Message;
                rv = false;
            }
            if (ds != null)
                ds.Close ();
            return rv;
        }

        /// <summary>
        /// Writes a keyword profile: base flags, the KeyWord string, then the sort list.
        /// </summary>
        public bool SaveKeyWordProfile (KeyWordProfile prof, string fileName)
        {
            DataStore ds = null;
            lastError = string.Empty;
            bool rv = true;
            try
            {
                ds = new DataStore(fileName, DataStore.StorageType.KeyWordProfile);
                ds.SetVec(settings.PnbkCode, settings.PnckCode, true);
                if (!ds.Create (true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // write base stuff
                ds.WriteBool (prof.IgnoreDups);
                ds.WriteEString(prof.Profile);
                ds.WriteBool (prof.ReportSort);
                ds.WriteByte ((byte)prof.ShowAs);
                ds.WriteBool (prof.MainOnly);
                // NoNotes is written after MainOnly and before the KeyWord string.
                ds.WriteBool (prof.NoNotes);
                ds.WriteEString(prof.KeyWord);
                // The sort count and triples end the record, with the same length requirement on
                // SortAsc and SortSources as in the other savers.
                ds.WriteInteger (prof.SortNames.Count);
                for (int i = 0; i < prof.SortNames.Count; ++i)
                {
                    ds.WriteBool (prof.SortAsc[i]);
                    ds.WriteEString(prof.SortNames[i]);
                    ds.WriteByte ((byte)prof.SortSources[i]);
                }
            }
            catch (Exception ex)
            {
                // The failure text uses this saver's own prefix and the exception message, and
                // false is returned.
                lastError = Embedded.StringTable.GetString(8231) + ex.Message;
                rv = false;
            }
            if (ds != null)
                ds.Close ();
            return rv;
        }

        #endregion
    }
}
