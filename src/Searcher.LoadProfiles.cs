/*
 * Reads saved search profiles from DataStore files into profile objects that the caller passes by
 * ref, and sets up the state a Searcher needs before a search runs. Every loader follows one
 * pattern: clear lastError, create a DataStore of the matching storage type, call SetVec with the
 * two codes from settings, Open it, then read fields one after another in a fixed order. Reading
 * is positional, so the order of reads must match the order the file was written in; one misplaced
 * read shifts every later field. On any failure the loader resets the profile to its defaults,
 * puts a resource message plus the exception text in lastError, and returns false. Close is called
 * after the try/catch on both paths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.Data.SqlServerCe;
using DBSM = SyvoTo.DatabaseManager;

namespace SyvoTo
{
    public partial class Searcher
    {
        /// <summary>
        /// Sets up a Searcher with no master grades. controlData becomes a new ControlData filled
        /// from control by Structures.Copy, and the search lists and entryCount start empty or
        /// zero. The ref parameters are only read here and are assigned to the fields.
        /// </summary>
        public Searcher(ref DBSM country, ref AppSettings app, ref SQLData sqlData,
            Structures.ControlData control)
        {
            fenmenixLib = new FenmenixLib(control.DataName);
            controlData = new Structures.ControlData();
            Structures.Copy(ref control, ref controlData);
            cancelRequested = false;
            lastError = string.Empty;
            settings = app;
            this.sqlData = sqlData;
            // masterFields2, masterGrades and userFields start as null rather than empty, so any
            // code that uses them has to handle null until they are set elsewhere.
            masterFields2 = null;
            fieldMasks = new List<int>();
            masterGrades = null;
            userFields = null;
            database = country;
            matchedMinkus = new List<string>();
            pendingIds = new List<int>();
            matchedSeqNums = new List<int>();
            entryCount = 0;
        }

        /// <summary>
        /// Does the same as the first constructor, except that it keeps the caller's masterGrades
        /// list instead of leaving the field null.
        /// </summary>
        public Searcher(ref DBSM country, ref AppSettings app, ref SQLData sqlData,
            Structures.ControlData control, ref List<Structures.MasterGrade> masterGrades)
        {
            fenmenixLib = new FenmenixLib(control.DataName);
            controlData = new Structures.ControlData();
            Structures.Copy(ref control, ref controlData);
            cancelRequested = false;
            lastError = string.Empty;
            settings = app;
            this.sqlData = sqlData;
            masterFields2 = null;
            fieldMasks = new List<int>();
            // The field refers to the list object the caller passed in, so later changes made
            // through either reference show up in both.
            this.masterGrades = masterGrades;
            userFields = null;
            database = country;
            matchedMinkus = new List<string>();
            pendingIds = new List<int>();
            matchedSeqNums = new List<int>();
            entryCount = 0;
        }

        /// <summary>
        /// Returns the message left by the last loader call. It is empty after a successful load,
        /// because each loader clears lastError before it does anything else.
        /// </summary>
        public string ErrorMessage
        {
            get { return lastError; }
        }

        /// <summary>
        /// Reports entryCount. The constructors set it to zero, and the setter lets outside code
        /// overwrite it.
        /// </summary>
        public int Matches
        {
            get { return entryCount; }
            set { entryCount = value; }
        }

        public int Comparisons
        {
            get { return comparisonCount; }
        }
        
        /// <summary>
        /// SearchEvent forwards subscriptions to the progressHandler delegate field.
        /// </summary>
        public event SearcherEventDelegate SearchEvent
        {
            // The Synchronized attribute makes each accessor lock on the instance, so concurrent
            // subscribe and unsubscribe calls cannot lose a handler when they rebuild
            // progressHandler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                progressHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                progressHandler -= value;
            }
        }

        /// <summary>
        /// Fills prof from a from/to profile file and returns true on success. On failure prof
        /// holds the defaults set by ResetFromToProfile, and ErrorMessage explains the error.
        /// </summary>
        public bool LoadFromToProfile(ref FromToProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool success = true;
            // The storage type passed here selects the kind of profile file, so each loader opens
            // its own file type.
            DataStore input = new DataStore(fileName, DataStore.StorageType.FromToProfile);
            // SetVec is given settings.PnbkCode and settings.PnckCode before Open, so every read
            // that follows depends on those settings.
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                // A failed Open is turned into an exception carrying the DataStore's own message,
                // so it takes the same reset-and-report path as a read error.
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);
                // The byte-to-enum casts below do no range check, so a byte outside the enum's
                // named values becomes an unnamed enum value instead of an error.
                prof.GradeFilter = input.ReadBool();
                prof.FromFenmenix = input.ReadEString();
                prof.DupType = (Constants.DupType)input.ReadByte();
                prof.Profile = input.ReadEString();
                prof.ReportSort = input.ReadBool();
                prof.SearchIn = (SearchIn)input.ReadByte();
                prof.ShowAs = (ShowResults)input.ReadByte();
                prof.ToFenmenix = input.ReadEString();
                prof.TypeToShow = input.ReadEString();
                prof.MainOnly = input.ReadBool();
                // l is the number of sort keys. Each key is stored as one bool, one string and one
                // byte, written together one key after another.
                int l = input.ReadInteger();
                // An existing list is cleared and reused rather than replaced. This keeps the same
                // list object on prof and discards values left over from an earlier load.
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool>();
                else
                    prof.SortAsc.Clear();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string>();
                else
                    prof.SortNames.Clear();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource>();
                else
                    prof.SortSources.Clear();
                // Each pass adds one item to each of the three lists, so index i means the same
                // sort key in SortAsc, SortNames and SortSources. For example, l = 2 reads bool,
                // string, byte, bool, string, byte. A zero or negative l leaves all three lists
                // empty.
                for (int i = 0; i < l; i++)
                {
                    prof.SortAsc.Add(input.ReadBool());
                    prof.SortNames.Add(input.ReadEString());
                    prof.SortSources.Add((Constants.TableSource)input.ReadByte());
                }
            }
            catch (Exception e)
            {
                // Resetting here means fields read before the failure do not stay in prof mixed
                // with defaults.
                ResetFromToProfile(ref prof);
                lastError = Res.GetString("SRCH_ERR_LOADING_PROFILE1") + e.Message;
                success = false;
            }
            // Close runs after both success and failure, because the catch does not return early.
            input.Close();
            return success;
        }

        /// <summary>
        /// Reads an advanced from/to profile. Its fields are the from/to profile's plus ID, date,
        /// location and note strings, in their own order, and it ends with the same counted
        /// sort-key block.
        /// </summary>
        public bool LoadAdvFromToProfile(ref AdvFromToProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool success = true;
            DataStore input = new DataStore(fileName, DataStore.StorageType.AdvFromToProfile);
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);              
                prof.GradeFilter = input.ReadBool();
                prof.Category = input.ReadEString();
                prof.DenomColor = input.ReadEString();
                prof.DOI = input.ReadEString();
                prof.FromID = input.ReadEString();
                prof.H2O = input.ReadEString();
                prof.DupType = (Constants.DupType)input.ReadByte();
                prof.KeyType = (KeyType)input.ReadByte();
                prof.Location = input.ReadEString();
                prof.Notes = input.ReadEString();
                prof.Perf = input.ReadEString();
                prof.Profile = input.ReadEString();
                prof.ReportSort = input.ReadBool();
                prof.SearchIn = (SearchIn)input.ReadByte();
                prof.ShowAs = (ShowResults)input.ReadByte();
                prof.ToID = input.ReadEString();
                prof.TypeToShow = input.ReadEString();
                prof.XRef = input.ReadEString();            
                prof.YearFrom = input.ReadEString();
                prof.YearTo = input.ReadEString();
                prof.MainOnly = input.ReadBool();
                int l = input.ReadInteger();
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool>();
                else
                    prof.SortAsc.Clear();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string>();
                else
                    prof.SortNames.Clear();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource>();
                else
                    prof.SortSources.Clear();
                for (int i = 0; i < l; i++)
                {
                    prof.SortAsc.Add(input.ReadBool());
                    prof.SortNames.Add(input.ReadEString());
                    prof.SortSources.Add((Constants.TableSource)input.ReadByte());
                }
            }
            catch (Exception e)
            {
                // On failure prof is restored to its advanced-profile defaults, and the error
                // message uses this loader's own resource string.
                ResetAvdFromToProfile(ref prof);
                lastError = Res.GetString("SRCH_ERR_LOADING_PROFILE2") + e.Message;
                success = false;
            }
            input.Close();
            return success;
        }

        /// <summary>
        /// Reads a line-item profile. It has no GradeFilter, ReportSort, SearchIn or ShowAs fields,
        /// and after the sort keys it has four source flags and a second counted list of grades.
        /// </summary>
        public bool LoadLineItemProfile(ref LineItemProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool success = true;
            DataStore input = new DataStore(fileName, DataStore.StorageType.LineItemSettings);
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);
                prof.Category = input.ReadEString();
                prof.DenomColor = input.ReadEString();
                prof.DOI = input.ReadEString();
                prof.FromID = input.ReadEString();
                prof.H2O = input.ReadEString();
                prof.DupType = (Constants.DupType)input.ReadByte();
                prof.KeyType = (KeyType)input.ReadByte();
                prof.Location = input.ReadEString();
                prof.Notes = input.ReadEString();
                prof.Perf = input.ReadEString();
                prof.Profile = input.ReadEString();
                prof.ToID = input.ReadEString();
                prof.TypeToShow = input.ReadEString();
                prof.XRef = input.ReadEString();
                prof.YearFrom = input.ReadEString();
                prof.YearTo = input.ReadEString();
                prof.MainOnly = input.ReadBool();
                // l and i are reused for the second counted list further down.
                int l = input.ReadInteger(), i;
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool>();
                else
                    prof.SortAsc.Clear();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string>();
                else
                    prof.SortNames.Clear();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource>();
                else
                    prof.SortSources.Clear();
                for (i = 0; i < l; i++)
                {
                    prof.SortAsc.Add(input.ReadBool());
                    prof.SortNames.Add(input.ReadEString());
                    prof.SortSources.Add((Constants.TableSource)input.ReadByte());
                }
                // These flags come after the sort-key block, so a wrong sort count would misplace
                // them and every read after them.
                prof.AllGrades = input.ReadBool();
                prof.UseFDC = input.ReadBool();
                prof.UseGRD = input.ReadBool();
                prof.UsePNB = input.ReadBool();
                prof.UsePNC = input.ReadBool();
                if (prof.Grades == null)
                    prof.Grades = new List<string>();
                else
                    prof.Grades.Clear();
                // A second count, followed by that many grade strings. Unlike the loader for
                // supplied-price profiles, this one keeps grade names without checking them.
                l = input.ReadInteger();
                for (i = 0; i < l; i++)
                    prof.Grades.Add(input.ReadEString());
            }
            catch (Exception e)
            {
                ResetLineItemProfile(ref prof);
                lastError = Res.GetString("SRCH_ERR_LOADING_PROFILE3") + e.Message;
                success = false;
            }
            input.Close();
            return success;
        }

        /// <summary>
        /// Reads an RME profile made of one bool followed by eleven strings, with no counted lists.
        /// </summary>
        public bool LoadRMEProfile(ref RMECustProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool success = true;
            DataStore input = new DataStore(fileName, DataStore.StorageType.RMEProfile);
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);
                // On failure all twelve fields are reset together by ResetRMEProfile.
                prof.WholeRange = input.ReadBool();
                prof.DenomColor = input.ReadEString();
                prof.DOI = input.ReadEString();
                prof.FromID = input.ReadEString();
                prof.H2O = input.ReadEString();
                prof.Notes = input.ReadEString();
                prof.Perf = input.ReadEString();
                prof.Profile = input.ReadEString();
                prof.ToID = input.ReadEString();
                prof.Year = input.ReadEString();
                prof.Prefix = input.ReadEString();
                prof.Suffix = input.ReadEString();
            }
            catch (Exception e)
            {
                ResetRMEProfile(ref prof);
                lastError = Res.GetString("SRCH_ERR_LOADING_PROFILE4") + e.Message;
                success = false;
            }
            input.Close();
            return success;
        }

        /// <summary>
        /// Reads a one-field search profile. mode is used only on failure, where it is passed to
        /// ResetOneFieldProfile to choose the defaults.
        /// </summary>
        public bool LoadOneFieldProfile(ref OneFieldProfile prof, string fileName, Constants.ReportType mode)
        {
            lastError = string.Empty;
            bool success = true;
            DataStore input = new DataStore(fileName, DataStore.StorageType.OneFieldProfile);
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);
                prof.FromFenmenix = input.ReadEString();
                prof.DupType = (Constants.DupType)input.ReadByte();
                prof.Profile = input.ReadEString();
                prof.ReportSort = input.ReadBool();
                prof.SearchIn = (SearchIn)input.ReadByte();
                prof.ShowAs = (ShowResults)input.ReadByte();
                prof.ToFenmenix = input.ReadEString();
                prof.TypeToShow = input.ReadEString();
                prof.MainOnly = input.ReadBool();
                int l = input.ReadInteger();
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool>();
                else
                    prof.SortAsc.Clear();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string>();
                else
                    prof.SortNames.Clear();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource>();
                else
                    prof.SortSources.Clear();
                for (int i = 0; i < l; i++)
                {
                    prof.SortAsc.Add(input.ReadBool());
                    prof.SortNames.Add(input.ReadEString());
                    prof.SortSources.Add((Constants.TableSource)input.ReadByte());
                }
                // The single field's name, source, operator and from/to values are stored after
                // the sort keys, followed by two flags.
                prof.FieldName = input.ReadEString();
                prof.FieldSource = (Constants.TableSource)input.ReadByte();
                prof.FromValue = input.ReadEString();
                prof.Operator = (Operator)input.ReadByte();
                prof.ToValue = input.ReadEString();
                prof.KeyOnly = input.ReadBool();
                prof.AllCustom = input.ReadBool();
            }
            catch (Exception e)
            {
                // Reset depends on mode, so the same file can fall back to different defaults
                // depending on the report type of the caller.
                ResetOneFieldProfile(ref prof, mode);
                lastError = Res.GetString("SRCH_ERR_LOAD1") + e.Message;
                success = false;
            }
            input.Close();
            return success;
        }

        /// <summary>
        /// Reads a location search profile. It has two profile names instead of one, and after the
        /// sort keys it stores main and sub location match settings, four search flags, and their
        /// values.
        /// </summary>
        public bool LoadLocationProfile(ref LocSearchProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool success = true;
            DataStore input = new DataStore(fileName, DataStore.StorageType.LocSearchProfile);
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);
                prof.FromFenmenix = input.ReadEString();
                prof.DupType = (Constants.DupType)input.ReadByte();
                // ProfileStd and ProfileLin are stored next to each other between DupType and
                // ReportSort, so they must be read in this order.
                prof.ProfileStd = input.ReadEString();
                prof.ProfileLin = input.ReadEString();
                prof.ReportSort = input.ReadBool();
                prof.SearchIn = (SearchIn)input.ReadByte();
                prof.ShowAs = (ShowResults)input.ReadByte();
                prof.ToFenmenix = input.ReadEString();
                prof.TypeToShow = input.ReadEString();
                prof.MainOnly = input.ReadBool();
                int l = input.ReadInteger();
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool>();
                else
                    prof.SortAsc.Clear();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string>();
                else
                    prof.SortNames.Clear();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource>();
                else
                    prof.SortSources.Clear();
                for (int i = 0; i < l; i++)
                {
                    prof.SortAsc.Add(input.ReadBool());
                    prof.SortNames.Add(input.ReadEString());
                    prof.SortSources.Add((Constants.TableSource)input.ReadByte());
                }
                // MatchMain and MatchSub are read as single bytes cast to LocationMatch, in the
                // same order as ValueMain and ValueSub further down.
                prof.MatchMain = (LocationMatch)input.ReadByte();
                prof.MatchSub = (LocationMatch)input.ReadByte();
                prof.ExcludeNonMatches = input.ReadBool();
                prof.SearchFDC = input.ReadBool();
                prof.SearchGRD = input.ReadBool();
                prof.SearchPNB = input.ReadBool();
                prof.SearchPNC = input.ReadBool();
                prof.UseLineItem = input.ReadBool();
                prof.ValueMain = input.ReadEString();
                prof.ValueSub = input.ReadEString();
                prof.MatchBoth = input.ReadBool();
            }
            catch (Exception e)
            {
                ResetLocationProfile(ref prof);
                lastError = Res.GetString("SRCH_ERR_LOAD2") + e.Message;
                success = false;
            }
            input.Close();
            return success;
        }

        /// <summary>
        /// Reads a supplied-price profile. The masterGrades parameter hides the field of the same
        /// name, so grade names are checked against the list passed in here, not against the one
        /// given to the constructor.
        /// </summary>
        public bool LoadSPriceProfile(ref SPriceProfile prof, string fileName, ref List<Structures.MasterGrade> masterGrades)
        {
            lastError = string.Empty;
            bool success = true;
            DataStore input = new DataStore(fileName, DataStore.StorageType.SPriceProfile);
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);
                prof.Profile = input.ReadEString();
                prof.ReportSort = input.ReadBool();
                prof.ShowAs = (ShowResults)input.ReadByte();
                prof.MainOnly = input.ReadBool();
                prof.ByPrice = input.ReadBool();
                prof.FromFenmenix = input.ReadEString();
                prof.ToFenmenix = input.ReadEString();
                prof.TypeToShow = input.ReadEString();
                prof.FromValue = input.ReadDecimal();
                prof.ToValue = input.ReadDecimal();
                prof.Price = (Stamp.SuppliedPrice)input.ReadByte();
                prof.Operator = (VQOperator)input.ReadByte();
                // This file stores the grade list before the sort keys, which is the reverse of
                // the line-item layout, so l is read twice in that order.
                int l = input.ReadInteger(), i;
                string s;
                if (prof.Grades == null)
                    prof.Grades = new List<string>();
                else
                    prof.Grades.Clear();
                // Every stored grade string is read, whether or not it is kept, so the stream
                // stays in position for the sort-key count that follows.
                for (i = 0; i < l; i++)
                {
                    s = input.ReadEString();
                    // Only grades found by FindMasterGrade, meaning an index of 0 or more, are
                    // kept; unknown names are dropped without an error. For example, if the stored
                    // grades are "A" and "B" and only "A" is found, Grades ends up holding just
                    // "A".
                    if (Common.FindMasterGrade(s, masterGrades) >= 0)
                        prof.Grades.Add(s);
                }
                // The sort-key count comes straight after the last grade string.
                l = input.ReadInteger();
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool>();
                else
                    prof.SortAsc.Clear();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string>();
                else
                    prof.SortNames.Clear();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource>();
                else
                    prof.SortSources.Clear();
                for (i = 0; i < l; i++)
                {
                    prof.SortAsc.Add(input.ReadBool());
                    prof.SortNames.Add(input.ReadEString());
                    prof.SortSources.Add((Constants.TableSource)input.ReadByte());
                }
            }
            catch (Exception e)
            {
                ResetSPriceProfile(ref prof);
                lastError = Res.GetString("SRCH_ERR_LOAD3") + e.Message;
                success = false;
            }
            input.Close();
            return success;
        }

        /// <summary>
        /// Reads a keyword profile: five flags and settings, the keyword string, then the counted
        /// sort keys.
        /// </summary>
        public bool LoadKeyWordProfile(ref KeyWordProfile prof, string fileName)
        {
            lastError = string.Empty;
            bool success = true;
            DataStore input = new DataStore(fileName, DataStore.StorageType.KeyWordProfile);
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);
                // IgnoreDups is stored as a bool here, where several other profiles store a
                // DupType byte.
                prof.IgnoreDups = input.ReadBool();
                prof.Profile = input.ReadEString();
                prof.ReportSort = input.ReadBool();
                prof.ShowAs = (ShowResults)input.ReadByte();
                prof.MainOnly = input.ReadBool();
                prof.NoNotes = input.ReadBool();
                prof.KeyWord = input.ReadEString();
                int l = input.ReadInteger();
                if (prof.SortAsc == null)
                    prof.SortAsc = new List<bool>();
                else
                    prof.SortAsc.Clear();
                if (prof.SortNames == null)
                    prof.SortNames = new List<string>();
                else
                    prof.SortNames.Clear();
                if (prof.SortSources == null)
                    prof.SortSources = new List<Constants.TableSource>();
                else
                    prof.SortSources.Clear();
                for (int i = 0; i < l; i++)
                {
                    prof.SortAsc.Add(input.ReadBool());
                    prof.SortNames.Add(input.ReadEString());
                    prof.SortSources.Add((Constants.TableSource)input.ReadByte());
                }
            }
            catch (Exception e)
            {
                ResetKeyWordProfile(ref prof);
                lastError = Res.GetString("SRCH_ERR_LOAD4") + e.Message;
                success = false;
            }
            input.Close();
            return success;
        }

        /// <summary>
        /// Reads a power-search profile. reportProfiles is used to replace any of the three stored
        /// report profile names that no longer exist, and each search level read from the file is
        /// then checked against the profile chosen by SearchIn.
        /// </summary>
        public bool LoadPowerProfile(ref PowerProfile power, string fileName,
            List<Structures.ProfileData> reportProfiles)
        {
            lastError = string.Empty;
            bool success = true;
            DataStore input = new DataStore(fileName, DataStore.StorageType.PowerSearch);
            input.SetVec(settings.PnbkCode, settings.PnckCode, false);
            try
            {
                // The profile is reset before Open as well as in the catch, so power.Searches and
                // its lists start from defaults before the per-level reads overwrite them.
                ResetPowerProfile(ref power);
                if (!input.Open())
                    throw new Exception(input.ErrorMessage);
                power.SearchIn = (SearchIn)input.ReadByte();
                power.Level = (PowerSearchLevel)input.ReadByte();
                power.ShowAs = (ShowResults)input.ReadByte();
                power.IgnoreDups = input.ReadBool();
                power.MainVariety = input.ReadBool();
                power.ProfInventory = input.ReadEString();
                power.ProfMixed = input.ReadEString();
                power.ProfSupplied = input.ReadEString();
                power.ReportSort = input.ReadBool();
                int l = input.ReadInteger();
                if (power.SortAsc == null)
                    power.SortAsc = new List<bool>();
                else
                    power.SortAsc.Clear();
                if (power.SortNames == null)
                    power.SortNames = new List<string>();
                else
                    power.SortNames.Clear();
                if (power.SortSources == null)
                    power.SortSources = new List<Constants.TableSource>();
                else
                    power.SortSources.Clear();
                int i;
                for (i = 0; i < l; i++)
                {
                    power.SortAsc.Add(input.ReadBool());
                    power.SortNames.Add(input.ReadEString());
                    power.SortSources.Add((Constants.TableSource)input.ReadByte());
                }
                // These name checks run before the level loop, so MatchesPowerLevel below sees the
                // default names whenever a stored name was missing from reportProfiles.
                if (Common.FindProfile(power.ProfInventory, reportProfiles) < 0)
                    power.ProfInventory = Res.GetString("SPRCH_DEFAULT_INV_PROF");
                if (Common.FindProfile(power.ProfMixed, reportProfiles) < 0)
                    power.ProfMixed = Res.GetString("SPRCH_DEFAULT_MIX_PROF");
                if (Common.FindProfile(power.ProfSupplied, reportProfiles) < 0)
                    power.ProfSupplied = Res.GetString("SPRCH_DEFAULT_SUP_PROF");
                l = input.ReadInteger();
                PowerLevel cur;
                // The number of levels read, j, is given by PowerDepth(power.Level), so
                // power.Searches must have at least j entries. n holds the 16-bit counts read for
                // each level.
                int j = PowerDepth(power.Level), n;
                for (i = 0; i < j; i++)
                {
                    // cur is filled field by field and stored back into power.Searches[i] at the
                    // end. That store-back makes the changes land in the array whether PowerLevel
                    // is a class or a struct.
                    cur = power.Searches[i];
                    cur.Type = (PowerSearchType)input.ReadByte();
                    cur.Name = input.ReadEString();
                    cur.Source = (Constants.TableSource)input.ReadByte();
                    cur.CaseSensitive = input.ReadBool();
                    cur.Class = (Constants.FieldClass)input.ReadByte();
                    cur.OpBoolean = (Operator)input.ReadByte();
                    cur.OpCurrency = (Operator)input.ReadByte();
                    cur.OpDate = (Operator)input.ReadByte();
                    cur.OpDouble = (Operator)input.ReadByte();
                    cur.OpInteger = (Operator)input.ReadByte();
                    cur.OpString = (Operator)input.ReadByte();
                    // Each level stores both bounds for every value kind (strings, bools, dates,
                    // doubles, decimals, longs, and strings again) after one operator per field
                    // class, whatever Class is set to.
                    cur.Value1 = input.ReadEString();
                    cur.Value2 = input.ReadEString();
                    cur.BooValue1 = input.ReadBool();
                    cur.BooValue2 = input.ReadBool();
                    cur.DatValue1 = input.ReadDateTime();
                    cur.DatValue2 = input.ReadDateTime();
                    cur.DblValue1 = input.ReadDouble();
                    cur.DblValue2 = input.ReadDouble();
                    cur.DecValue1 = input.ReadDecimal();
                    cur.DecValue2 = input.ReadDecimal();
                    cur.IntValue1 = input.ReadLong();
                    cur.IntValue2 = input.ReadLong();
                    cur.StrValue1 = input.ReadEString();
                    cur.StrValue2 = input.ReadEString();
                    // Counts inside a level are read with ReadShort, while the profile-level
                    // counts above use ReadInteger, so the two widths must not be swapped.
                    n = input.ReadShort();
                    cur.Grades.Clear();
                    int k;
                    for (k = 0; k < n; k++)
                        cur.Grades.Add(input.ReadEString());
                    cur.Fields.Clear();
                    cur.Sources.Clear();
                    // Fields and Sources are filled in pairs from one count, which keeps index k
                    // aligned between the two lists.
                    n = input.ReadShort();
                    for (k = 0; k < n; k++)
                    {
                        cur.Fields.Add(input.ReadEString());
                        cur.Sources.Add((Constants.TableSource)input.ReadByte());
                    }
                    // Each level must fit the report profile chosen by SearchIn: All uses the
                    // mixed profile, SuppliedNoInv and Supplied use the supplied profile, and
                    // every other value uses the inventory profile. A single level that does not
                    // fit rejects the whole file, and the catch then restores defaults.
                    if (power.SearchIn == SearchIn.All)
                    {
                        if (!MatchesPowerLevel(cur, power.ProfMixed))
                            throw new Exception(
                                Res.GetString("SRCH_ERR_NOT_IN_USE"));
                    }
                    else if (power.SearchIn == SearchIn.SuppliedNoInv || power.SearchIn == SearchIn.Supplied)
                    {
                        if (!MatchesPowerLevel(cur, power.ProfSupplied))
                            throw new Exception(
                                Res.GetString("SRCH_ERR_NOT_IN_USE"));
                    }
                    else
                    {
                        if (!MatchesPowerLevel(cur, power.ProfInventory))
                            throw new Exception(
                                Res.GetString("SRCH_ERR_NOT_IN_USE"));
                    }
                    // The level is stored only after it passes the profile check. A level that
                    // fails throws first, and the catch then resets the whole profile.
                    power.Searches[i] = cur;
                }
            }
            catch (Exception e)
            {
                // The second reset discards any levels already stored, so the caller never gets a
                // mix of file data and defaults.
                ResetPowerProfile(ref power);
                lastError = Res.GetString("SRCH_ERR_LOAD5") + e.Message;
                success = false;
            }
            // Close runs on both paths. A failure leaves false as the return value and the message
            // in ErrorMessage.
            input.Close();
            return success;
        }
    }
}
