/*
 * Runs stamp-collection searches that write the keys of matching records (a path string plus a
 * sequence number) into a ListCache results file and report the hit count through entryCount. The
 * one-field overload takes one of two routes: custom, comment and category searches first call
 * SearchDatabase and then scan value rows one by one, caching only keys that BinarySearchSortKey
 * accepts; the other supported modes build a single SQL query from the profile's filters and cache
 * every row it returns. The location overload always runs the SQL query and loads each returned
 * stamp to test its location values. Both overloads set lastError and return false on any failure,
 * and they release the database command or direct-access handle they created.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo
{
    /// <summary>
    /// class for searching the stamp collection database
    /// </summary>
    public partial class Searcher
    {
        /// <summary>
        /// execute a one field search
        /// </summary>
        /// <param name="profile">the search profile</param>
        /// <param name="cacheFile">the name of the file to use for saving search results</param>
        /// <param name="mode">the type of search to run</param>
        /// <param name="userFields"></param>
        /// <param name="masterFields"></param>
        /// <returns></returns>
        public bool Execute(OneFieldProfile profile, string cacheFile, Constants.ReportType mode, ref List<Structures.UserField> userFields, ref List<Structures.MasterField> masterFields)
        {
            // Results stays false unless every step in the try block completes; it is returned
            // only after the handles have been released below.
            bool Results = false;
            string FPath;
            int Snum;
            int SSeq;
            bool TestBool = false;
            // TestUD is filled through ref by GetCustom, once for each custom slot of the current
            // stamp in the category scan.
            Stamp.UDCustom TestUD = default(Stamp.UDCustom);
            double TestDouble;
            long TestLong;
            decimal TestCurrency;
            DateTime TestDate;
            DateTime Date1;
            DateTime Date2;
            decimal CurVal1;
            decimal CurVal2;
            double Double1;
            double Double2;
            long Long1;
            long Long2;
            bool Boolean1;
            // LastName and LastSeq hold the key of the previous row in the all-custom scan; the
            // empty name means no row has been seen yet, so the first row is always treated as
            // new.
            string LastName = string.Empty;
            int LastSeq = -1;
            // Cmd and Direct use -1 to mean no handle exists; the cleanup after the try block
            // releases only values of zero or above, so they must stay -1 until creation succeeds.
            int Cmd = -1;
            int Direct = -1;
            // ParamMode records how many query parameters the SQL branch must bind: 0 when the
            // value is built into the expression, 1 for a single year, 2 for a year range.
            int ParamMode;
            StringBuilder SQL = new StringBuilder();
            // Catnames collects the names of category-type user fields; it decides whether a
            // category search uses the row scan, and which custom values that scan tests.
            List<string> Catnames = new List<string>();

            // Cleared so that a message from an earlier run is not reported after this one
            // succeeds.
            lastError = string.Empty;
            ListCache MyCache = new ListCache();

            // Keeps the caller's user field list for this search and starts an empty master field
            // list, then calls AddField for the master fields the profile selects.
            this.userFields = userFields;
            this.masterFields = new List<Structures.MasterField>();
            // Example: with AllCustom off and two master entries that both match FieldSource and
            // FieldName, only the first is passed to AddField, because the loop breaks on the
            // first match.
            for (int i = 0; i < masterFields.Count; i++)
            {
                Structures.MasterField rec = masterFields[i];

                // In an all-custom custom search, each master field whose source is UDCustom is
                // added and the loop moves on without checking its name.
                if (profile.AllCustom)
                {
                    if (mode == Constants.ReportType.SearchCustom)
                    {
                        if (rec.Source == Constants.TableSource.UDCustom)
                        {
                            AddField(rec);
                            continue;
                        }
                    }
                }

                // Otherwise the first field matching both the profile's source and its name is
                // added, and the loop ends there. Equals is an exact, case-sensitive comparison.
                if (rec.Source == profile.FieldSource)
                {
                    if (rec.Name.Equals(profile.FieldName))
                    {
                        AddField(rec);
                        break;
                    }
                }
            }

            try
            {
                // The key bounds are used only by the SQL branch, where they are appended to the
                // query text as the key range.
                string KeyFrom = profile.KeyFrom;
                string KeyTo = profile.KeyTo;

                // The cache file must exist before any result is written; a failure is raised with
                // the cache's own message, and the catch block turns it into lastError.
                if (!MyCache.CreateCache(cacheFile, controlData.DataName, Embedded.StringTable.GetString(10900), true, 0))
                {
                    throw new Exception(MyCache.ErrorMessage);
                }

                Structures.UserField rec = new Structures.UserField();
                // Comment and custom searches always use the row scan. A category search uses it
                // only when at least one user field has the category type; otherwise it falls
                // through to the SQL branch.
                bool IsCustom = false;
                if (mode == Constants.ReportType.SearchComments)
                {
                    IsCustom = true;
                }

                if (mode == Constants.ReportType.SearchCustom)
                {
                    IsCustom = true;
                }

                // Example: if the user fields include two of category type, both names go into
                // Catnames and IsCustom becomes true; if there are none, Catnames stays empty and
                // the SQL branch searches the category column instead.
                if (mode == Constants.ReportType.SearchCategory)
                {
                    for (int i = 0; i < userFields.Count; i++)
                    {
                        rec = userFields[i];

                        if (rec.DataType == Constants.UserDataType.uCat)
                        {
                            Catnames.Add(rec.FieldName);
                            IsCustom = true;
                        }
                    }
                }

                if (IsCustom)
                {
                    // SearchDatabase applies the duplicate, main-only and search-in filters. A
                    // negative status means it failed and has set lastError, which is rethrown
                    // here.
                    int Status = SearchDatabase(profile.DupType, profile.MainOnly, profile.SearchIn);
                    if (Status < 0)
                    {
                        throw new Exception(lastError);
                    }

                    // Zero means nothing qualified. The cache is closed as on success but without
                    // EndCache, entryCount becomes 0 and success is returned; no handle has been
                    // created yet, so skipping the cleanup below leaves nothing open.
                    if (Status == 0)
                    {
                        entryCount = 0;
                        MyCache.CloseCache(false);
                        return true;
                    }

                    // Comment search reads a direct-access cursor over stored text: column 2 holds
                    // the text to test, and columns 0 and 1 hold the record key.
                    if (mode == Constants.ReportType.SearchComments)
                    {
                        Direct = database.CreateDirectAccess(Embedded.StringTable.GetString(8496), Embedded.StringTable.GetString(10955));
                        if (Direct < 0)
                        {
                            throw new Exception(database.ErrorMessage);
                        }

                        while (database.DANextKey())
                        {
                            string iposn = database.GetString(2);
                            if (Evaluate(Searcher.Operator.Contains, iposn, profile.FromValue, string.Empty, false))
                            {
                                FPath = database.GetString(0);
                                Snum = database.GetInt(1);
                                // Only keys for which BinarySearchSortKey returns zero or more are
                                // cached, so a row whose text matches can still be left out.
                                SSeq = BinarySearchSortKey(FPath, Snum);
                                if (SSeq >= 0)
                                {
                                    if (!MyCache.AddCache(FPath, Snum))
                                    {
                                        throw new Exception(MyCache.ErrorMessage);
                                    }
                                }
                            }
                        }
                    }
                    else if (mode == Constants.ReportType.SearchCategory)
                    {
                        // Category search loads every stamp in turn through file access, using the
                        // control data's currency and calculation settings.
                        Stamp MyStamp = new Stamp(ref database, ref fenmenixLib, controlData.CurDecimals, controlData.CurFactor, controlData.CalcNH, controlData.CalcAuto, controlData.CalcNPerc);
                        int Count = 0;

                        if (!MyStamp.FAOpen(false))
                        {
                            throw new Exception(MyStamp.ErrorMessage);
                        }

                        // Progress is reported every 100 stamps, for example at 100, 200 and 300.
                        // A cancel request throws, and because cancelRequested is then set, the
                        // catch block stores the cancel message rather than the fault text.
                        while (MyStamp.FAReadNext())
                        {
                            Count++;
                            if ((Count % 100) == 0)
                            {
                                RaiseMessage(Embedded.StringTable.GetString(10315) + Count.ToString());
                            }

                            if (cancelRequested)
                            {
                                throw new Exception(Embedded.StringTable.GetString(10350));
                            }

                            // TestBool is reset for each stamp and becomes true if the main
                            // category, or any listed custom category value, contains FromValue;
                            // once true, it stays true for that stamp.
                            TestBool = false;
                            if (Evaluate(Searcher.Operator.Contains, MyStamp.Category, profile.FromValue, string.Empty, false))
                            {
                                TestBool = true;
                            }

                            if (Catnames.Count > 0)
                            {
                                // Custom slots run from 0 to TotalUser-1; a slot whose field name
                                // is not in Catnames is skipped. Example: with Catnames holding
                                // one name, a stamp with three custom slots has only the slot of
                                // that name tested.
                                for (int i = 0; i < MyStamp.TotalUser; i++)
                                {
                                    MyStamp.GetCustom(ref TestUD, i);
                                    if (Catnames.IndexOf(TestUD.FieldName) < 0)
                                    {
                                        continue;
                                    }

                                    if (Evaluate(Searcher.Operator.Contains, TestUD.StringValue, profile.FromValue, string.Empty, false))
                                    {
                                        TestBool = true;
                                    }
                                }
                            }

                            if (TestBool)
                            {
                                SSeq = BinarySearchSortKey(MyStamp.Minkus, MyStamp.SeqNum);
                                if (SSeq >= 0)
                                {
                                    if (!MyCache.AddCache(MyStamp.Minkus, MyStamp.SeqNum))
                                    {
                                        throw new Exception(MyCache.ErrorMessage);
                                    }
                                }
                            }
                        }

                        // The stamp file is closed before Error is checked, and a set flag turns
                        // the scan into a failure with the stamp's message.
                        MyStamp.FAClose();
                        if (MyStamp.Error)
                        {
                            throw new Exception(MyStamp.ErrorMessage);
                        }
                    }
                    else if (mode == Constants.ReportType.SearchCustom)
                    {
                        // The typed bounds start at zero, false or NoDate, so that the comparison
                        // for the chosen field type always has defined values.
                        Double1 = 0;
                        Double2 = 0;
                        Long1 = 0;
                        Long2 = 0;
                        CurVal1 = 0;
                        CurVal2 = 0;
                        Boolean1 = false;
                        Date1 = Common.NoDate();
                        Date2 = Common.NoDate();

                        // A non-empty ToValue switches the typed comparisons below from equality
                        // to a Between range.
                        bool IsRange = profile.ToValue.Length > 0;

                        Direct = database.CreateDirectAccess(Embedded.StringTable.GetString(10976), Embedded.StringTable.GetString(10993));
                        if (Direct < 0)
                        {
                            throw new Exception(database.ErrorMessage);
                        }

                        // For a single named field, the user field is looked up by name and the
                        // search fails if it is missing. rec then selects, for every row, which
                        // value column and comparison are used.
                        if (!profile.AllCustom)
                        {
                            int fnum = Common.FindUserField(profile.FieldName, this.userFields);
                            if (fnum < 0)
                            {
                                throw new Exception(Embedded.StringTable.GetString(11014) + profile.FieldName + Embedded.StringTable.GetString(11037));
                            }

                            rec = this.userFields[fnum];
                            // For a boolean field the operator is forced to Equal, and Boolean1 is
                            // true only when FromValue exactly matches the string table entry
                            // (case-sensitive); any other text means false.
                            if (rec.DataType == Constants.UserDataType.uBool)
                            {
                                profile.Operator = Searcher.Operator.Equal;
                                if (profile.FromValue.Equals(Embedded.StringTable.GetString(4066)))
                                {
                                    Boolean1 = true;
                                }
                                else
                                {
                                    Boolean1 = false;
                                }
                            }
                            else if (rec.DataType == Constants.UserDataType.uDate)
                            {
                                profile.Operator = Searcher.Operator.Equal;
                                // Example: with both FromValue and ToValue given, the operator
                                // becomes Between and dates are tested against Date1..Date2; with
                                // only FromValue, the operator is Equal against Date1.
                                Date1 = Common.Str2Date(profile.FromValue);
                                if (IsRange)
                                {
                                    Date2 = Common.Str2Date(profile.ToValue);
                                    profile.Operator = Searcher.Operator.Between;
                                }
                            }
                            else if (rec.DataType == Constants.UserDataType.uCurrency)
                            {
                                profile.Operator = Searcher.Operator.Equal;
                                // Currency text goes through settings.UnformatPrice, so the bounds
                                // follow the same price format as displayed values.
                                CurVal1 = settings.UnformatPrice(profile.FromValue);
                                if (IsRange)
                                {
                                    CurVal2 = settings.UnformatPrice(profile.ToValue);
                                    profile.Operator = Searcher.Operator.Between;
                                }
                            }
                            else if (rec.DataType == Constants.UserDataType.uDouble)
                            {
                                profile.Operator = Searcher.Operator.Equal;
                                // double.Parse uses the current culture and throws on text it
                                // cannot read; that exception is caught below and reported through
                                // lastError.
                                Double1 = double.Parse(profile.FromValue);
                                if (IsRange)
                                {
                                    Double2 = double.Parse(profile.ToValue);
                                    profile.Operator = Searcher.Operator.Between;
                                }
                            }
                            else if (rec.DataType == Constants.UserDataType.uInt)
                            {
                                profile.Operator = Searcher.Operator.Equal;
                                // Example: FromValue "10" and ToValue "20" give Long1 10, Long2 20
                                // and the Between operator. Non-numeric text makes long.Parse
                                // throw.
                                Long1 = long.Parse(profile.FromValue);
                                if (IsRange)
                                {
                                    Long2 = long.Parse(profile.ToValue);
                                    profile.Operator = Searcher.Operator.Between;
                                }
                            }
                        }

                        // Each direct-access row is one stored custom value. Column 2 is its field
                        // name, columns 0 and 1 the record key, and the value sits in a column
                        // that depends on its type: 4 for text, 5 for a date, 6 for a long, 7 for
                        // a bool, 8 for money and 9 for a double.
                        while (database.DANextKey())
                        {
                            string FieldName = database.GetString(2);
                            // Rows for other fields are skipped unless every custom field is being
                            // searched.
                            if (profile.AllCustom || FieldName.Equals(profile.FieldName))
                            {
                                FPath = database.GetString(0);
                                Snum = database.GetInt(1);
                                if (profile.AllCustom)
                                {
                                    // Consecutive rows with the same key are cached once, which
                                    // relies on a record's rows arriving together. Example: rows
                                    // keyed A/1, A/1, A/2 add A/1 and then A/2.
                                    if (LastName.Length == 0 || (!LastName.Equals(FPath) || LastSeq != Snum))
                                    {
                                        SSeq = BinarySearchSortKey(FPath, Snum);
                                        if (SSeq >= 0)
                                        {
                                            if (!MyCache.AddCache(FPath, Snum))
                                            {
                                                throw new Exception(MyCache.ErrorMessage);
                                            }
                                        }
                                    }

                                    LastName = FPath;
                                    LastSeq = Snum;
                                    continue;
                                }

                                // Boolean fields match only on exact equality with Boolean1; this
                                // branch ignores ToValue.
                                if (rec.DataType == Constants.UserDataType.uBool)
                                {
                                    TestBool = database.GetBool(7);
                                    if (TestBool == Boolean1)
                                    {
                                        SSeq = BinarySearchSortKey(FPath, Snum);
                                        if (SSeq >= 0)
                                        {
                                            if (!MyCache.AddCache(FPath, Snum))
                                            {
                                                throw new Exception(MyCache.ErrorMessage);
                                            }
                                        }
                                    }
                                }
                                else if (rec.DataType == Constants.UserDataType.uCat || rec.DataType == Constants.UserDataType.uImage
                                    || rec.DataType == Constants.UserDataType.uString || rec.DataType == Constants.UserDataType.uUpper
                                    || rec.DataType == Constants.UserDataType.uURL)
                                {
                                    // Text-like types always use Contains on FromValue, whatever
                                    // profile.Operator holds, and ignore ToValue; FieldName is
                                    // reused here to hold the stored value.
                                    FieldName = database.GetString(4);
                                    if (Evaluate(Searcher.Operator.Contains, FieldName, profile.FromValue, string.Empty, false))
                                    {
                                        SSeq = BinarySearchSortKey(FPath, Snum);
                                        if (SSeq >= 0)
                                        {
                                            if (!MyCache.AddCache(FPath, Snum))
                                            {
                                                throw new Exception(MyCache.ErrorMessage);
                                            }
                                        }
                                    }
                                }
                                else if (rec.DataType == Constants.UserDataType.uDate)
                                {
                                    TestDate = database.GetDateTime(5);
                                    // profile.Operator, set above to Equal or Between, decides
                                    // whether Date2 takes part in the test.
                                    if (Evaluate(profile.Operator, TestDate, Date1, Date2))
                                    {
                                        SSeq = BinarySearchSortKey(FPath, Snum);
                                        if (SSeq >= 0)
                                        {
                                            if (!MyCache.AddCache(FPath, Snum))
                                            {
                                                throw new Exception(MyCache.ErrorMessage);
                                            }
                                        }
                                    }
                                }
                                else if (rec.DataType == Constants.UserDataType.uCurrency)
                                {
                                    TestCurrency = database.GetMoney(8);
                                    if (Evaluate(profile.Operator, TestCurrency, CurVal1, CurVal2))
                                    {
                                        // These numeric branches apply the same
                                        // BinarySearchSortKey gate without keeping its result.
                                        if (BinarySearchSortKey(FPath, Snum) >= 0)
                                        {
                                            if (!MyCache.AddCache(FPath, Snum))
                                            {
                                                throw new Exception(MyCache.ErrorMessage);
                                            }
                                        }
                                    }
                                }
                                else if (rec.DataType == Constants.UserDataType.uDouble)
                                {
                                    TestDouble = database.GetDouble(9);
                                    if (Evaluate(profile.Operator, TestDouble, Double1, Double2))
                                    {
                                        if (BinarySearchSortKey(FPath, Snum) >= 0)
                                        {
                                            if (!MyCache.AddCache(FPath, Snum))
                                            {
                                                throw new Exception(MyCache.ErrorMessage);
                                            }
                                        }
                                    }
                                }
                                else if (rec.DataType == Constants.UserDataType.uInt)
                                {
                                    TestLong = database.GetLong(6);
                                    if (Evaluate(profile.Operator, TestLong, Long1, Long2))
                                    {
                                        if (BinarySearchSortKey(FPath, Snum) >= 0)
                                        {
                                            if (!MyCache.AddCache(FPath, Snum))
                                            {
                                                throw new Exception(MyCache.ErrorMessage);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception(Embedded.StringTable.GetString(11104));
                    }
                }
                else
                {
                    // The remaining modes run one SQL query through a command handle; the
                    // statement is assembled from string table pieces in a fixed order.
                    Cmd = database.CreateCommand();
                    if (Cmd < 0)
                    {
                        throw new Exception(database.ErrorMessage);
                    }

                    // A base statement comes first, followed by a clause chosen by SearchIn; any
                    // other SearchIn value adds no clause.
                    SQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(9351)));
                    SQL.Append(Embedded.StringTable.GetString(9378));
                    if (profile.SearchIn == SearchIn.Custom)
                    {
                        SQL.Append(Embedded.StringTable.GetString(11149));
                    }
                    else if (profile.SearchIn == SearchIn.Inventoried)
                    {
                        SQL.Append(Embedded.StringTable.GetString(9615));
                    }
                    else if (profile.SearchIn == SearchIn.SuppliedNoInv)
                    {
                        SQL.Append(Embedded.StringTable.GetString(9381));
                    }
                    else if (profile.SearchIn == SearchIn.CommonOnly)
                    {
                        SQL.Append(Embedded.StringTable.GetString(9656));
                    }

                    // Duplicate handling adds a clause only for IgnoreDups or OnlyDups; any other
                    // value leaves duplicates unfiltered.
                    if (profile.DupType == Constants.DupType.IgnoreDups)
                    {
                        SQL.Append(Embedded.StringTable.GetString(9687));
                    }
                    else if (profile.DupType == Constants.DupType.OnlyDups)
                    {
                        SQL.Append(Embedded.StringTable.GetString(9718));
                    }

                    if (profile.MainOnly)
                    {
                        SQL.Append(Embedded.StringTable.GetString(9751));
                    }

                    // The key range is placed between fixed pieces, with the bounds inserted as
                    // text.
                    SQL.Append(Embedded.StringTable.GetString(9792));
                    SQL.Append(KeyFrom);
                    SQL.Append(Embedded.StringTable.GetString(9813));
                    SQL.Append(KeyTo);
                    SQL.Append(Embedded.StringTable.GetString(11180));

                    // The text modes build a Contains expression on one column, using the
                    // upper-cased FromValue, and bind no parameters, so ParamMode stays 0.
                    ParamMode = 0;
                    if (mode == Constants.ReportType.SearchCategory)
                    {
                        SQL.Append(BuildExpression(Searcher.Operator.Contains, Embedded.StringTable.GetString(8479), profile.FromValue.ToUpper(), string.Empty, false));
                    }
                    else if (mode == Constants.ReportType.SearchDenomColor)
                    {
                        SQL.Append(BuildExpression(Searcher.Operator.Contains, Embedded.StringTable.GetString(8513), profile.FromValue.ToUpper(), string.Empty, false));
                    }
                    else if (mode == Constants.ReportType.SearchDOI)
                    {
                        SQL.Append(BuildExpression(Searcher.Operator.Contains, Embedded.StringTable.GetString(8534), profile.FromValue.ToUpper(), string.Empty, false));
                    }
                    else if (mode == Constants.ReportType.SearchH2O)
                    {
                        SQL.Append(BuildExpression(Searcher.Operator.Contains, Embedded.StringTable.GetString(8541), profile.FromValue.ToUpper(), string.Empty, false));
                    }
                    else if (mode == Constants.ReportType.SearchLocation)
                    {
                        SQL.Append(BuildExpression(Searcher.Operator.Contains, Embedded.StringTable.GetString(8586), profile.FromValue.ToUpper(), string.Empty, false));
                    }
                    else if (mode == Constants.ReportType.SearchPerf)
                    {
                        SQL.Append(BuildExpression(Searcher.Operator.Contains, Embedded.StringTable.GetString(8603), profile.FromValue.ToUpper(), string.Empty, false));
                    }
                    else if (mode == Constants.ReportType.SearchXRef)
                    {
                        SQL.Append(BuildExpression(Searcher.Operator.Contains, Embedded.StringTable.GetString(8612), profile.FromValue.ToUpper(), string.Empty, false));
                    }
                    else if (mode == Constants.ReportType.SearchNotes)
                    {
                        SQL.Append(BuildExpression(Searcher.Operator.Contains, Embedded.StringTable.GetString(8563), profile.FromValue.ToUpper(), string.Empty, false));
                    }
                    else if (mode == Constants.ReportType.SearchYear)
                    {
                        // Example: FromValue "1900" with ToValue "1910" builds a Between
                        // expression and binds two parameters; FromValue alone builds an Equal
                        // expression and binds one.
                        if (profile.ToValue.Length > 0)
                        {
                            ParamMode = 2;
                            SQL.Append(BuildExpression(Searcher.Operator.Between, Embedded.StringTable.GetString(8621), profile.FromValue, profile.ToValue, false));
                        }
                        else
                        {
                            ParamMode = 1;
                            SQL.Append(BuildExpression(Searcher.Operator.Equal, Embedded.StringTable.GetString(8621), profile.FromValue.ToUpper(), string.Empty, false));
                        }
                    }
                    else
                    {
                        // A mode with no column mapping here aborts the search with an error.
                        throw new Exception(Embedded.StringTable.GetString(11193));
                    }

                    SQL.Append(Embedded.StringTable.GetString(10755));
                    // Parameters are cleared before binding so that values from an earlier query
                    // do not carry over.
                    database.ClearParameters(Embedded.StringTable.GetString(9895));
                    if (ParamMode == 1)
                    {
                        database.AddParameter(Embedded.StringTable.GetString(8621), profile.FromValue);
                    }

                    if (ParamMode == 2)
                    {
                        // Both parameters share one name and are added From then To, matching the
                        // order of the Between bounds.
                        database.AddParameter(Embedded.StringTable.GetString(8621), profile.FromValue);
                        database.AddParameter(Embedded.StringTable.GetString(8621), profile.ToValue);
                    }

                    if (!database.ExecQuery(SQL.ToString()))
                    {
                        throw new Exception(database.ErrorMessage);
                    }

                    // This branch caches every returned row without a BinarySearchSortKey check.
                    while (database.NextRow())
                    {
                        FPath = database.GetString(0);
                        Snum = database.GetInt(1);
                        if (!MyCache.AddCache(FPath, Snum))
                        {
                            throw new Exception(MyCache.ErrorMessage);
                        }
                    }
                }

                // entryCount is taken before EndCache, so it is already updated if EndCache then
                // fails.
                entryCount = MyCache.Entries;
                if (!MyCache.EndCache())
                {
                    throw new Exception(MyCache.ErrorMessage);
                }

                // On success the cache is closed with false; the catch block uses true.
                MyCache.CloseCache(false);
                Results = true;
            }
            catch (Exception Fault)
            {
                // Cancellation is detected from the flag, not from the exception type, so any
                // failure after a cancel request is reported with the cancel message.
                MyCache.CloseCache(true);
                Results = false;
                if (cancelRequested)
                {
                    lastError = Embedded.StringTable.GetString(9912);
                }
                else
                {
                    lastError = Embedded.StringTable.GetString(9955) + Fault.Message;
                }
            }

            // This release runs after both success and failure, because it sits outside the
            // try/catch.
            if (Cmd >= 0)
            {
                database.DeleteCommand(Cmd);
            }

            if (Direct >= 0)
            {
                database.DeleteDirectAccess(Direct);
            }

            return Results;
        }

        public bool Execute(LocSearchProfile profile, string cacheFile, ref List<Structures.UserField> userFields, ref List<Structures.MasterField> masterFields)
        {
            // Same result contract as the one-field search: false with lastError set on any
            // failure.
            bool Results = false;

            lastError = string.Empty;
            ListCache MyCache = new ListCache();
            int Cmd = -1;
            string FPath;
            int Snum;
            StringBuilder SQL = new StringBuilder();

            this.userFields = userFields;
            // The master field list is reset to empty and nothing is added to it in this method.
            this.masterFields = new List<Structures.MasterField>();
            // The stamp reader is created up front; Opened records whether FAOpen succeeded, so
            // the catch block closes only access that was actually opened.
            Stamp MyStamp = new Stamp(ref database, ref fenmenixLib, controlData.CurDecimals, controlData.CurFactor, controlData.CalcNH, controlData.CalcAuto, controlData.CalcNPerc);
            bool Opened = false;

            try
            {
                string KeyFrom = profile.KeyFrom;
                string KeyTo = profile.KeyTo;

                // The results cache must be created before the stamp file and the query are
                // opened.
                if (!MyCache.CreateCache(cacheFile, controlData.DataName, Embedded.StringTable.GetString(11250), true, 0))
                {
                    throw new Exception(MyCache.ErrorMessage);
                }

                int Count = 0;
                if (!MyStamp.FAOpen(false))
                {
                    throw new Exception(MyStamp.ErrorMessage);
                }
                Opened = true;

                // A command handle is needed for the query; Cmd keeps -1 until creation succeeds,
                // so the catch block releases only a real handle.
                Cmd = database.CreateCommand();
                if (Cmd < 0)
                {
                    throw new Exception(database.ErrorMessage);
                }

                // The filters are built in the same order and from the same pieces as the SQL
                // branch of the one-field search, but a different closing piece follows the key
                // range and no parameters are bound.
                SQL.Append(sqlData.GetSQL(Embedded.StringTable.GetString(9351)));
                SQL.Append(Embedded.StringTable.GetString(9378));
                if (profile.SearchIn == SearchIn.Custom)
                {
                    SQL.Append(Embedded.StringTable.GetString(11149));
                }
                else if (profile.SearchIn == SearchIn.Inventoried)
                {
                    SQL.Append(Embedded.StringTable.GetString(9615));
                }
                else if (profile.SearchIn == SearchIn.SuppliedNoInv)
                {
                    SQL.Append(Embedded.StringTable.GetString(9381));
                }
                else if (profile.SearchIn == SearchIn.CommonOnly)
                {
                    SQL.Append(Embedded.StringTable.GetString(9656));
                }

                if (profile.DupType == Constants.DupType.IgnoreDups)
                {
                    SQL.Append(Embedded.StringTable.GetString(9687));
                }
                else if (profile.DupType == Constants.DupType.OnlyDups)
                {
                    SQL.Append(Embedded.StringTable.GetString(9718));
                }

                if (profile.MainOnly)
                {
                    SQL.Append(Embedded.StringTable.GetString(9751));
                }

                SQL.Append(Embedded.StringTable.GetString(9792));
                SQL.Append(KeyFrom);
                SQL.Append(Embedded.StringTable.GetString(9813));
                SQL.Append(KeyTo);
                SQL.Append(Embedded.StringTable.GetString(9326));
                SQL.Append(Embedded.StringTable.GetString(10755));

                database.ClearParameters(Embedded.StringTable.GetString(9895));
                if (!database.ExecQuery(SQL.ToString()))
                {
                    throw new Exception(database.ErrorMessage);
                }

                // Each key returned by the query is loaded as a full stamp; one failed load aborts
                // the whole search.
                while (database.NextRow())
                {
                    FPath = database.GetString(0);
                    Snum = database.GetInt(1);
                    if (!MyStamp.FAReadStamp(FPath, Snum))
                    {
                        throw new Exception(MyStamp.ErrorMessage);
                    }

                    // Progress is reported every 100 stamps, and a cancel request throws so the
                    // catch block reports the cancel message.
                    Count++;
                    if ((Count % 100) == 0)
                    {
                        RaiseMessage(Embedded.StringTable.GetString(10315) + Count.ToString());
                    }

                    if (cancelRequested)
                    {
                        throw new Exception(Embedded.StringTable.GetString(10350));
                    }

                    // The main location is tested against the master source only when MatchMain is
                    // not All; otherwise MainFound stays false.
                    bool MainFound = false;
                    if (profile.MatchMain != Constants.LT.All)
                    {
                        MainFound = MyStamp.MatchLocation(profile.MatchMain, profile.ValueMain, Constants.TableSource.UDMaster);
                    }

                    // Each enabled sub-source is tested in turn, and any match sets SubFound.
                    // Example: with SearchFDC off and SearchGRD on, a grade-data match alone makes
                    // SubFound true.
                    bool SubFound = false;
                    if (profile.MatchSub != Constants.LT.All)
                    {
                        if (profile.SearchFDC)
                        {
                            if (MyStamp.MatchLocation(profile.MatchSub, profile.ValueSub, Constants.TableSource.FDC))
                            {
                                SubFound = true;
                            }
                        }

                        if (profile.SearchGRD)
                        {
                            if (MyStamp.MatchLocation(profile.MatchSub, profile.ValueSub, Constants.TableSource.GradeData))
                            {
                                SubFound = true;
                            }
                        }

                        if (profile.SearchPNB)
                        {
                            if (MyStamp.MatchLocation(profile.MatchSub, profile.ValueSub, Constants.TableSource.UDPNB))
                            {
                                SubFound = true;
                            }
                        }

                        if (profile.SearchPNC)
                        {
                            if (MyStamp.MatchLocation(profile.MatchSub, profile.ValueSub, Constants.TableSource.UDPNC))
                            {
                                SubFound = true;
                            }
                        }
                    }
                    
                    // When both criteria are active, MatchBoth requires both to match; otherwise
                    // either is enough. Example: MainFound true and SubFound false caches the
                    // stamp only when MatchBoth is off.
                    if (profile.MatchMain != Constants.LT.All && profile.MatchSub != Constants.LT.All)
                    {
                        if (profile.MatchBoth)
                        {
                            if (MainFound)
                            {
                                if (SubFound)
                                {
                                    if (!MyCache.AddCache(FPath, Snum))
                                    {
                                        throw new Exception(MyCache.ErrorMessage);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (MainFound ||SubFound)
                            {
                                if (!MyCache.AddCache(FPath, Snum))
                                {
                                    throw new Exception(MyCache.ErrorMessage);
                                }
                            }
                        }
                    }
                    else
                    {
                        // When one criterion is All, its flag stays false and the other alone
                        // decides; when both are All, nothing is cached.
                        if (MainFound || SubFound)
                        {
                            if (!MyCache.AddCache(FPath, Snum))
                            {
                                throw new Exception(MyCache.ErrorMessage);
                            }
                        }
                    }
                }

                // Handles are released on the success path and their markers reset, so that if
                // EndCache then fails the catch block does not release them a second time.
                database.DeleteCommand(Cmd);
                Cmd = -1;
                MyStamp.FAClose();
                Opened = false;

                // The count is taken from the cache before it is finalised.
                entryCount = MyCache.Entries;
                if (!MyCache.EndCache())
                {
                    throw new Exception(MyCache.ErrorMessage);
                }

                MyCache.CloseCache(false);
                Results = true;
            }
            catch (Exception Fault)
            {
                // Only handles still held are released here: a command created before the failure
                // and stamp access that was opened.
                if (Cmd >= 0)
                {
                    database.DeleteCommand(Cmd);
                }

                if (Opened)
                {
                    MyStamp.FAClose();
                }

                MyCache.CloseCache(true);
                Results = false;
                if (cancelRequested)
                {
                    lastError = Embedded.StringTable.GetString(9912);
                }
                else
                {
                    lastError = Embedded.StringTable.GetString(9955) + Fault.Message;
                }
            }

            // Unlike the one-field search, all release of handles happens inside the try and catch
            // blocks.
            return Results;
        }
    }
}
