/*
 * Builds a list cache file of matching record ids and sequence numbers for two kinds of search.
 * Both methods follow the same pattern: create a ListCache at cacheFile, fill it with id and
 * sequence pairs, store the count in entryCount, then end and close the cache and return true. On
 * failure they close the cache on the failure path, set lastError and return false. The keyword
 * search either runs one SQL query or walks every record through a Stamp reader and tests keywords
 * and description in memory. The advanced search can first run a query that yields an allowed set
 * of pairs, sort it, and then keep only those rows of a second query, assembled condition by
 * condition from the profile, that appear in that set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Embedded;

namespace SyvoTo
{
    public partial class Searcher
    {
        /// <summary>
        /// Keyword search. It takes the SQL path only when NoNotes and IgnoreDups are set and
        /// MainOnly is not; every other combination walks the records.
        /// </summary>
        public bool Execute(KeyWordProfile profile, string cacheFile)
        {
            bool result = false;
            lastError = string.Empty;
            ListCache cache = new ListCache();
            // The Stamp reader is created before the try, so the cleanup after the catch can call
            // FAClose on it however the try ended.
            Stamp stamp = new Stamp(ref database,
                    ref fenmenixLib, controlData.CurDecimals,
                    controlData.CurFactor, controlData.CalcNH,
                    controlData.CalcAuto, controlData.CalcNPerc);
            // Stays -1 until a command exists; the cleanup after the catch deletes only a
            // non-negative id.
            int commandId = -1;
            try
            {
                // The cache is created first; if that fails, nothing else runs and the failure is
                // handled by the catch.
                if (!cache.CreateCache(cacheFile,
                        controlData.DataName, StringTable.GetString(10201), true, 0))
                {
                    throw new Exception(cache.ErrorMessage);
                }
                int recordCount = 0;
                // This condition must stay identical to the one in the cleanup below, which
                // decides between deleting the command and closing the Stamp reader.
                if ((profile.NoNotes && profile.IgnoreDups) && !profile.MainOnly)
                {
                    // With descriptions ignored, duplicates excluded and no main-variety
                    // restriction, the keyword test is pushed into a single query and no record
                    // walk is needed.
                    StringBuilder builder = new StringBuilder(sqlData.GetSQL(StringTable.GetString(10248)));
                    commandId = database.CreateCommand();
                    if (commandId < 0)
                    {
                        throw new Exception(database.ErrorMessage);
                    }
                    database.ClearParameters(StringTable.GetString(10271));
                    builder.Append(StringTable.GetString(9378));
                    // BuildExpression with Contains builds the keyword condition, matching the
                    // operator Evaluate applies on the walk path.
                    builder.Append(BuildExpression(Operator.Contains, StringTable.GetString(10288), profile.KeyWord, string.Empty, false));
                    if (!database.ExecQuery(builder.ToString()))
                    {
                        throw new Exception(database.ErrorMessage);
                    }
                    while (database.NextRow())
                    {
                        // Every returned row is stored with sequence number 1; only the first
                        // column supplies the id.
                        if (!cache.AddCache(database.GetString(0), 1))
                        {
                            throw new Exception(cache.ErrorMessage);
                        }
                    }
                }
                else
                {
                    // Walk path: FAReadNext returns false at the end of the records or on a read
                    // error, and stamp.Error tells the two apart after the loop.
                    if (!stamp.FAOpen(false))
                    {
                        throw new Exception(stamp.ErrorMessage);
                    }
                    bool matched;
                    int keywordIndex;
                    while (stamp.FAReadNext())
                    {
                        recordCount++;
                        // Progress is reported every 100 records, for example after records 100,
                        // 200 and 300, and never for the first 99.
                        if ((recordCount % 100) == 0)
                        {
                            RaiseMessage(StringTable.GetString(10315) + recordCount.ToString());
                        }
                        // Cancellation is polled once per record and raised as an exception so the
                        // cache is closed on the failure path; the catch then reports the cancel
                        // text instead of this message.
                        if (cancelRequested)
                        {
                            throw new Exception(StringTable.GetString(10350));
                        }
                        matched = false;
                        // Every keyword of the record is tested, and a single hit is enough
                        // because matched is never reset inside the loop.
                        for (keywordIndex = 0; keywordIndex < stamp.TotalKeywords; keywordIndex++)
                        {
                            if (Evaluate(Operator.Contains, stamp.GetKeyword(keywordIndex), profile.KeyWord, string.Empty, false))
                            {
                                matched = true;
                            }
                        }
                        // The description is searched only when NoNotes is false.
                        if (!profile.NoNotes && Evaluate(Operator.Contains, stamp.Description, profile.KeyWord, string.Empty, false))
                        {
                            matched = true;
                        }
                        if (matched)
                        {
                            // With IgnoreDups, a record with SeqNum above 1 counts as a duplicate
                            // and is dropped. A record must pass the keyword test and both filters
                            // to be stored under its Minkus id and sequence number.
                            if (profile.IgnoreDups && (stamp.SeqNum > 1))
                            {
                                matched = false;
                            }
                            if (profile.MainOnly && !stamp.MainVariety)
                            {
                                matched = false;
                            }
                            if (matched && !cache.AddCache(stamp.Minkus, stamp.SeqNum))
                            {
                                throw new Exception(cache.ErrorMessage);
                            }
                        }
                    }
                    // Separates a read failure from a normal end of records.
                    if (stamp.Error)
                    {
                        throw new Exception(stamp.ErrorMessage);
                    }
                }
                // The count is read before EndCache so it includes every entry added.
                entryCount = cache.Entries;
                if (!cache.EndCache())
                {
                    throw new Exception(cache.ErrorMessage);
                }
                cache.CloseCache(false);
                result = true;
            }
            catch (Exception exception)
            {
                // CloseCache receives true here and false on the success path.
                cache.CloseCache(true);
                result = false;
                // A cancel yields only the fixed cancel text; any other failure yields a fixed
                // prefix followed by the exception message.
                if (cancelRequested)
                {
                    lastError = StringTable.GetString(9912);
                }
                else
                {
                    lastError = StringTable.GetString(10363) + exception.Message;
                }
            }
            // Runs after both success and failure and releases whichever resource the chosen path
            // used.
            if ((profile.NoNotes && profile.IgnoreDups) && !profile.MainOnly)
            {
                if (commandId >= 0)
                {
                    database.DeleteCommand(commandId);
                }
            }
            else
            {
                stamp.FAClose();
            }
            return result;
        }

        /// <summary>
        /// Advanced search. It runs up to two queries on one database command: an optional first
        /// query that yields allowed id and sequence pairs, then a main query built from the
        /// profile. repType and profile.GradeFilter select the first query, and fieldData supplies
        /// the grade groups.
        /// </summary>
        public bool Execute(AdvFromToProfile profile, string cacheFile, Constants.ReportType repType, ref Reporter.FieldProfile fieldData)
        {
            bool result = false;
            lastError = string.Empty;
            ListCache cache = new ListCache();
            int commandId = -1;
            bool useMatchList = false;
            // Starts with the grade query's base text. The same builder is cleared and reused for
            // the main query once any first query has run.
            StringBuilder prepareCommand = new StringBuilder(sqlData.GetSQL(StringTable.GetString(9188)));
            int gradeCount = 0;
            bool gradeFilterApplied = false;
            try
            {
                // These lists are shared with ShellSortKeys and BinarySearchSortKey, so they are
                // emptied before each search and again after the main query.
                matchedMinkus.Clear();
                matchedSeqNums.Clear();
                pendingIds.Clear();
                if (!cache.CreateCache(cacheFile, controlData.DataName, StringTable.GetString(10410), true, 0))
                {
                    throw new Exception(cache.ErrorMessage);
                }
                commandId = database.CreateCommand();
                if (commandId < 0)
                {
                    throw new Exception(database.ErrorMessage);
                }
                // The first-query sources are exclusive and checked in order: comments report,
                // then priority want or sell list, then grade filter. The grade filter applies
                // only when neither report type matched.
                if (repType == Constants.ReportType.Comments)
                {
                    useMatchList = true;
                    database.ClearParameters(StringTable.GetString(8496));
                    if (!database.ExecQuery(sqlData.GetSQL(StringTable.GetString(9264))))
                    {
                        throw new Exception(database.ErrorMessage);
                    }
                }
                else if (repType == Constants.ReportType.PriorityWantList || repType == Constants.ReportType.PrioritySellList)
                {
                    string listField;
                    useMatchList = true;
                    if (repType == Constants.ReportType.PriorityWantList)
                    {
                        listField = StringTable.GetString(9293);
                    }
                    else
                    {
                        listField = StringTable.GetString(9300);
                    }
                    database.ClearParameters(listField);
                    // Both priority lists use the same query text and differ only in the field
                    // name spliced into it.
                    if (!database.ExecQuery(sqlData.GetSQL(StringTable.GetString(9307) + listField + StringTable.GetString(9314))))
                    {
                        throw new Exception(database.ErrorMessage);
                    }
                }
                else if (profile.GradeFilter && (fieldData.GradeGroups.Count > 0))
                {
                    // Collects the distinct grades across all groups in order of first appearance;
                    // groups {A,B} and {B,C} give A, B, C.
                    List<string> list = new List<string>();
                    for (int i = 0; i < fieldData.GradeGroups.Count; i++)
                    {
                        Reporter.GradeGroup group = fieldData.GradeGroups[i];
                        for (int j = 0; j < group.Grades.Count; j++)
                        {
                            if (list.IndexOf(group.Grades[j]) < 0)
                            {
                                list.Add(group.Grades[j]);
                            }
                        }
                    }
                    if (list.Count > 0)
                    {
                        for (int k = 0; k < list.Count; k++)
                        {
                            // Maps each grade to its master grade entry, whose InternalName goes
                            // into the query text.
                            int index = Common.FindMasterGrade(list[k], masterGrades);
                            Structures.MasterGrade grade = masterGrades[index];
                            // A separator is appended before every grade except the first. Three
                            // grades therefore give name, separator, name, separator, name, each
                            // name wrapped in the same text on both sides.
                            if (gradeCount != 0)
                            {
                                prepareCommand.Append(StringTable.GetString(9321));
                            }
                            prepareCommand.Append(StringTable.GetString(9326));
                            prepareCommand.Append(grade.InternalName);
                            prepareCommand.Append(StringTable.GetString(9326));
                            gradeCount++;
                        }
                        // Set only when at least one grade was found, so grade groups that are all
                        // empty leave the search unfiltered.
                        gradeFilterApplied = true;
                    }
                }
                if (gradeFilterApplied)
                {
                    prepareCommand.Append(StringTable.GetString(9329));
                    useMatchList = true;
                    database.ClearParameters(StringTable.GetString(9332));
                    if (!database.ExecQuery(prepareCommand.ToString()))
                    {
                        throw new Exception(database.ErrorMessage);
                    }
                }
                // Reads the first query's rows into parallel lists, so entry i of matchedMinkus
                // pairs with entry i of matchedSeqNums. ShellSortKeys then sorts them so
                // BinarySearchSortKey can find pairs.
                if (useMatchList)
                {
                    while (database.NextRow())
                    {
                        matchedMinkus.Add(database.GetString(0));
                        matchedSeqNums.Add(database.GetInt(1));
                    }
                    ShellSortKeys();
                    // An empty allowed set means nothing can match, so the method ends early with
                    // an empty but properly ended cache. It deletes the command itself because the
                    // return skips the cleanup at the end.
                    if (matchedMinkus.Count == 0)
                    {
                        database.DeleteCommand(commandId);
                        entryCount = cache.Entries;
                        if (!cache.EndCache())
                        {
                            throw new Exception(cache.ErrorMessage);
                        }
                        cache.CloseCache(false);
                        return true;
                    }
                }
                // The main query is assembled in the same builder from here on.
                prepareCommand.Clear();
                prepareCommand.Append(sqlData.GetSQL(StringTable.GetString(9351)));
                prepareCommand.Append(StringTable.GetString(9378));
                // Tracks whether any condition has been appended. Each later condition adds the
                // joining text first only when this is true, so the first condition never gets a
                // leading separator.
                bool hasCondition = false;
                // A want-list report overrides profile.SearchIn, and SuppliedNoInv appends the
                // same condition as a want list. A SearchIn value matching none of these branches
                // adds no scope condition.
                if (repType == Constants.ReportType.WantList)
                {
                    prepareCommand.Append(StringTable.GetString(10483));
                    hasCondition = true;
                }
                else if (profile.SearchIn == Searcher.SearchIn.Modified)
                {
                    prepareCommand.Append(StringTable.GetString(10514));
                    hasCondition = true;
                }
                else if (profile.SearchIn == Searcher.SearchIn.Custom)
                {
                    prepareCommand.Append(StringTable.GetString(10539));
                    hasCondition = true;
                }
                else if (profile.SearchIn == Searcher.SearchIn.ModifiedCustom)
                {
                    prepareCommand.Append(StringTable.GetString(10560));
                    hasCondition = true;
                }
                else if (profile.SearchIn == Searcher.SearchIn.Inventoried)
                {
                    prepareCommand.Append(StringTable.GetString(10617));
                    hasCondition = true;
                }
                else if (profile.SearchIn == Searcher.SearchIn.All)
                {
                    prepareCommand.Append(StringTable.GetString(10648));
                    hasCondition = true;
                }
                else if (profile.SearchIn == Searcher.SearchIn.SuppliedNoInv)
                {
                    prepareCommand.Append(StringTable.GetString(10483));
                    hasCondition = true;
                }
                // Want lists always get the condition used for IgnoreDups, whatever
                // profile.DupType is. Otherwise IgnoreDups and OnlyDups each add their own
                // condition, and any other DupType adds none.
                if (repType == Constants.ReportType.WantList)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    prepareCommand.Append(StringTable.GetString(10680));
                    hasCondition = true;
                }
                else
                {
                    if (profile.DupType == Constants.DupType.IgnoreDups)
                    {
                        if (hasCondition)
                        {
                            prepareCommand.Append(StringTable.GetString(10669));
                        }
                        prepareCommand.Append(StringTable.GetString(10680));
                        hasCondition = true;
                    }
                    if (profile.DupType == Constants.DupType.OnlyDups)
                    {
                        if (hasCondition)
                        {
                            prepareCommand.Append(StringTable.GetString(10669));
                        }
                        prepareCommand.Append(StringTable.GetString(10701));
                        hasCondition = true;
                    }
                }
                // The main-variety condition is joined like the others and applies to every report
                // type.
                if (profile.MainOnly)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    prepareCommand.Append(StringTable.GetString(10724));
                    hasCondition = true;
                }
                // FromID triggers the range condition, but the range values come from KeyFrom and
                // KeyTo, with null treated as empty. Single quotes are doubled because the values
                // are spliced into the query text, so A'B becomes A''B.
                if (profile.FromID.Length > 0)
                {
                    string keyFrom = (profile.KeyFrom ?? string.Empty).Replace("'", "''");
                    string keyTo = (profile.KeyTo ?? string.Empty).Replace("'", "''");
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    prepareCommand.Append(StringTable.GetString(9792));
                    prepareCommand.Append(keyFrom);
                    prepareCommand.Append(StringTable.GetString(9813));
                    prepareCommand.Append(keyTo);
                    prepareCommand.Append(StringTable.GetString(9326));
                    hasCondition = true;
                }
                // Each text filter is upper-cased and added only when non-empty, always through
                // BuildExpression with Contains.
                if (profile.Category.Length > 0)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8479), profile.Category.ToUpper(), string.Empty, false));
                    hasCondition = true;
                }
                if (profile.DenomColor.Length > 0)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8513), profile.DenomColor.ToUpper(), string.Empty, false));
                    hasCondition = true;
                }
                if (profile.DOI.Length > 0)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8534), profile.DOI.ToUpper(), string.Empty, false));
                    hasCondition = true;
                }
                if (profile.H2O.Length > 0)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8541), profile.H2O.ToUpper(), string.Empty, false));
                    hasCondition = true;
                }
                if (profile.Location.Length > 0)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    hasCondition = true;
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8586), profile.Location.ToUpper(), string.Empty, false));
                }
                if (profile.Notes.Length > 0)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    hasCondition = true;
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8563), profile.Notes.ToUpper(), string.Empty, false));
                }
                if (profile.Perf.Length > 0)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    hasCondition = true;
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8603), profile.Perf.ToUpper(), string.Empty, false));
                }
                if (profile.XRef.Length > 0)
                {
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    hasCondition = true;
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8612), profile.XRef.ToUpper(), string.Empty, false));
                }
                // Counts the year values to bind later, so the binding matches the chosen
                // expression: 2 for a from-to range, 1 for a from value alone. A to value without
                // a from value adds nothing.
                int yearParamCount = 0;
                if ((profile.YearFrom.Length > 0) && (profile.YearTo.Length > 0))
                {
                    yearParamCount = 2;
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    hasCondition = true;
                    prepareCommand.Append(BuildExpression(Operator.Between, StringTable.GetString(8621), profile.YearFrom.ToUpper(), profile.YearTo.ToUpper(), false));
                }
                else if (profile.YearFrom.Length > 0)
                {
                    yearParamCount = 1;
                    if (hasCondition)
                    {
                        prepareCommand.Append(StringTable.GetString(10669));
                    }
                    hasCondition = true;
                    prepareCommand.Append(BuildExpression(Operator.Contains, StringTable.GetString(8621), profile.YearFrom.ToUpper(), string.Empty, false));
                }
                prepareCommand.Append(StringTable.GetString(10755));
                // Parameters are cleared after the text is built, then added in the order the year
                // expression uses them, the from value before the to value.
                database.ClearParameters(StringTable.GetString(9895));
                if (yearParamCount == 1)
                {
                    database.AddParameter(StringTable.GetString(8621), profile.YearFrom);
                }
                if (yearParamCount == 2)
                {
                    database.AddParameter(StringTable.GetString(8621), profile.YearFrom);
                    database.AddParameter(StringTable.GetString(8621), profile.YearTo);
                }
                if (!database.ExecQuery(prepareCommand.ToString()))
                {
                    throw new Exception(database.ErrorMessage);
                }
                // With a match list, a row is stored only if its id and sequence pair is in the
                // sorted allowed set; without one, every row is stored.
                while (database.NextRow())
                {
                    string internalId = database.GetString(0);
                    int seq = database.GetInt(1);
                    if (useMatchList)
                    {
                        if (BinarySearchSortKey(internalId, seq) >= 0)
                        {
                            if (!cache.AddCache(internalId, seq))
                            {
                                throw new Exception(cache.ErrorMessage);
                            }
                        }
                    }
                    else if (!cache.AddCache(internalId, seq))
                    {
                        throw new Exception(cache.ErrorMessage);
                    }
                }
                entryCount = cache.Entries;
                // The sorted lists are released once the main query has been filtered.
                matchedMinkus.Clear();
                matchedSeqNums.Clear();
                if (!cache.EndCache())
                {
                    throw new Exception(cache.ErrorMessage);
                }
                cache.CloseCache(false);
                result = true;
            }
            catch (Exception exception)
            {
                // Same failure handling as the keyword search, but with its own message prefix.
                cache.CloseCache(true);
                result = false;
                if (cancelRequested)
                {
                    lastError = StringTable.GetString(9912);
                }
                else
                {
                    lastError = StringTable.GetString(9955) + exception.Message;
                }
            }
            // Deletes the command after both success and failure; the early return above handles
            // its own deletion.
            if (commandId >= 0)
            {
                database.DeleteCommand(commandId);
            }
            return result;
        }
    }
}
