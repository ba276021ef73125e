/*
 * Searches first-day-cover records and writes the keys of matching stamps to a cache file. It
 * reads FDC rows through a direct-access handle, groups consecutive rows that share an issue key
 * and sequence number, and asks MatchFDC whether each group passes the profile. The first row of
 * each passing group supplies a key pair, stored in the shared lists matchedMinkus and
 * matchedSeqNums. If any keys match, they are sorted with ShellSortKeys, and a Stamp query is
 * built from the profile's filters. Each returned row whose key BinarySearchSortKey finds is added
 * to the cache; entryCount and lastError report the outcome to callers.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo
{
    public partial class Searcher
    {
        // search against FDC Prefixes and return the hits.
        public bool Execute(FDCSearchProfile profile, string cacheFile)
        {
            // Stays false unless every step through EndCache completes; the catch block sets it
            // back to false.
            bool ret = false;

            // Cleared first so a message from an earlier run is not reported for this one.
            lastError = string.Empty;

            ListCache cache = new ListCache();
            // The -1 values tell the cleanup at the end that no handle was created, so a failure
            // before creation skips the delete calls.
            int query1 = -1;
            int data1 = -1;

            // These lists are shared with other members of the partial class, so keys from a
            // previous search must not carry into this one.
            pendingIds.Clear();
            matchedMinkus.Clear();
            matchedSeqNums.Clear();

            // The translated operators are stored on the profile, which is passed by reference to
            // MatchFDC for every group.
            profile.OpV = TranslateOperator(profile.OpValue);
            profile.OpQ = TranslateOperator(profile.OpQuantity);

            try
            {
                // A failure here jumps to the catch block, which closes the cache with true and
                // sets lastError to "Error: " plus the cache's message.
                if (!(cache.CreateCache(cacheFile, controlData.DataName, "Cache", true, 0)))
                {
                    throw(new Exception(cache.ErrorMessage));
                }

                query1 = database.CreateCommand();
                // CreateCommand signals failure with a negative handle.
                if(query1<0)
                {
                    throw(new Exception(database.ErrorMessage));
                }
                // create the SELECT for FDC table

                data1 = database.CreateDirectAccess(Embedded.StringTable.GetString(11634), "FDC");
                string prefix, issue;
                string lastPrefix = string.Empty;

                Int32 iSeqNum;
                // A negative value means no group has started yet; the first row read sets the
                // group key.
                Int32 lastSeqNum = -1;

                // proff holds the rows of the group being collected, and pass is handed to
                // MatchFDC along with it.
                List<Stamp.FirstDayCover> proff = new List<Stamp.FirstDayCover>();
                Stamp.FirstDayCover fdc;
                List<bool> pass = new List<bool>();

                // Index of the next free slot in proff, reset to 0 whenever a new group starts.
                Int32 maxI = 0;

                // for each FDC

                while (database.DANextKey())
                {
                    // Column 0 is the issue key and column 1 the sequence number; together they
                    // identify a group.
                    issue = database.GetString(0);
                    iSeqNum = database.GetInt(1);
                    // The first row seeds the group key, so it takes the append branch below
                    // instead of evaluating an empty group.
                    if (lastSeqNum < 0)
                    {
                        lastPrefix = issue;
                        lastSeqNum = iSeqNum;
                    }
                    // Only consecutive rows are grouped; if a key pair reappears after a different
                    // one, it starts a new group and is evaluated again.
                    if (issue.Equals(lastPrefix) && iSeqNum == lastSeqNum)
                    {
                        // A fresh entry is appended and then filled from the current row; column 9
                        // is not read.
                        proff.Add(new Stamp.FirstDayCover());
                        fdc = proff[maxI];
                        fdc.Minkus = issue;
                        fdc.SeqNum = iSeqNum;
                        fdc.Description = database.GetString(3);
                        fdc.FDCNumber = database.GetString(2);
                        fdc.FDCMaker = database.GetString(5);
                        fdc.DayIssued = database.GetString(4);
                        fdc.Comments = database.GetString(6);
                        fdc.FDCValue = database.GetMoney(7);
                        fdc.FDCNet = database.GetMoney(7);
                        fdc.Quantity = database.GetInt(8);
                        fdc.PurchaseDate = database.GetDateTime(10);
                        fdc.PurchasePrice = database.GetMoney(11);
                        fdc.SellDate = database.GetDateTime(12);
                        fdc.SellPrice = database.GetMoney(13);
                        fdc.UpdateTS = database.GetDateTime(14);
                        fdc.Image = database.GetString(15);
                        fdc.Location = database.GetString(16);
                        // Writing fdc back keeps the list slot current whether FirstDayCover is a
                        // class or a struct.
                        proff[maxI++] = fdc;
                    }
                    else
                    {
                        // The key changed, so the finished group is judged as a whole; a match
                        // records its key once, taken from the group's first row.
                        if (MatchFDC(ref profile, ref proff, ref pass))
                        {
                            fdc = proff[0];
                            matchedMinkus.Add(fdc.Minkus);
                            matchedSeqNums.Add(fdc.SeqNum);
                        }

                        // The current row belongs to the next group, so the list is emptied and
                        // refilled with this row as slot 0.
                        proff.Clear();
                        maxI = 0;
                        lastPrefix = issue;
                        lastSeqNum = iSeqNum;

                        proff.Add(new Stamp.FirstDayCover());
                        fdc = proff[maxI];
                        fdc.Minkus = issue;
                        fdc.SeqNum = iSeqNum;
                        fdc.Description = database.GetString(3);
                        fdc.FDCNumber = database.GetString(2);
                        fdc.FDCMaker = database.GetString(5);
                        fdc.DayIssued = database.GetString(4);
                        fdc.Comments = database.GetString(6);
                        fdc.FDCValue = database.GetMoney(7);
                        fdc.FDCNet = database.GetMoney(7);
                        fdc.Quantity = database.GetInt(8);
                        fdc.PurchaseDate = database.GetDateTime(10);
                        fdc.PurchasePrice = database.GetMoney(11);
                        fdc.SellDate = database.GetDateTime(12);
                        fdc.SellPrice = database.GetMoney(13);
                        fdc.UpdateTS = database.GetDateTime(14);
                        fdc.Image = database.GetString(15);
                        fdc.Location = database.GetString(16);
                        proff[maxI++] = fdc;
                    }
                }
                // The last group has no later key change to trigger its check, so it is evaluated
                // here after the loop.
                if (MatchFDC(ref profile, ref proff, ref pass))
                {
                    fdc = proff[0];
                    matchedMinkus.Add(fdc.Minkus);
                    matchedSeqNums.Add(fdc.SeqNum);
                }

                // With no matches the Stamp query is skipped; the cache is still ended with zero
                // entries and the method returns true.
                if (matchedMinkus.Count > 0)
                {
                    database.Mode = DatabaseManager.DataAccess.Query;
                    // The keys must be sorted here because the row loop below finds them with a
                    // binary search.
                    ShellSortKeys();

                    StringBuilder builder = new StringBuilder();
                    builder.Append(sqlData.GetSQL("Stamp"));
                    builder.Append(" WHERE ");
                    bool started = false;

                    // The status clause is always present, so started is true from here on and
                    // every later clause is prefixed with AND.
                    builder.Append("((Status Is Null) OR (UPPER(Status) Like 'AC%'))");
                    started = true;

                    if (profile.IgnoreDups)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        builder.Append("Upper(Dup) <> 'Y'");
                        started = true;
                    }
                    if (profile.MainOnly)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        builder.Append("(PSM Is Null or PSM=0)");
                        started = true;
                    }

                    // FromID only gates the clause; the bounds come from KeyFrom and KeyTo. Single
                    // quotes are doubled for the SQL literal, so O'Brien becomes O''Brien.
                    if (profile.FromID.Length > 0)
                    {
                        string keyFrom = profile.KeyFrom;
                        string keyTo = profile.KeyTo;
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        // After this string-table text come the escaped start key, then ' AND ',
                        // then the escaped end key and a closing quote.
                        builder.Append(Embedded.StringTable.GetString(9792));
                        builder.Append(keyFrom == null ? null : keyFrom.Replace("'", "''"));
                        builder.Append("' AND '");
                        builder.Append(keyTo == null ? null : keyTo.Replace("'", "''"));
                        builder.Append("'");
                        started = true;
                    }

                    // Each text filter is upper-cased and added as a Contains expression through
                    // BuildExpression.
                    if (profile.Category.Length > 0)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        builder.Append(BuildExpression(Operator.Contains, "Category", profile.Category.ToUpper(), string.Empty, false));
                        started = true;
                    }
                    if (profile.DenomColor.Length > 0)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        builder.Append(BuildExpression(Operator.Contains, "DenomColor", profile.DenomColor.ToUpper(), string.Empty, false));
                        started = true;
                    }
                    if (profile.DOI.Length > 0)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        builder.Append(BuildExpression(Operator.Contains, "DOI", profile.DOI.ToUpper(), string.Empty, false));
                        started = true;
                    }
                    if (profile.H2O.Length > 0)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        builder.Append(BuildExpression(Operator.Contains, "H2O", profile.H2O.ToUpper(), string.Empty, false));
                        started = true;
                    }
                    if (profile.Location.Length > 0)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        started = true;
                        builder.Append(BuildExpression(Operator.Contains, "Location", profile.Location.ToUpper(), string.Empty, false));
                    }
                    if (profile.Notes.Length > 0)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        started = true;
                        builder.Append(BuildExpression(Operator.Contains, "Notes", profile.Notes.ToUpper(), string.Empty, false));
                    }
                    if (profile.Perf.Length > 0)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        started = true;
                        builder.Append(BuildExpression(Operator.Contains, "Perf", profile.Perf.ToUpper(), string.Empty, false));
                    }
                    if (profile.XRef.Length > 0)
                    {
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        started = true;
                        builder.Append(BuildExpression(Operator.Contains, "XRef", profile.XRef.ToUpper(), string.Empty, false));
                    }
                    // Counts the Yr parameters to bind below: 2 for a Between on both years, 1 for
                    // a Contains on YearFrom alone, 0 otherwise. For example, 1950 and 1960 bind
                    // two Yr values; a YearTo without a YearFrom is ignored.
                    int toFrom = 0;
                    if (profile.YearFrom.Length > 0 && profile.YearTo.Length > 0)
                    {
                        toFrom = 2;
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        started = true;
                        builder.Append(BuildExpression(Operator.Between, "Yr", profile.YearFrom.ToUpper(), profile.YearTo.ToUpper(), false));
                    }
                    else if (profile.YearFrom.Length > 0)
                    {
                        toFrom = 1;
                        if (started)
                        {
                            builder.Append(" AND ");
                        }
                        started = true;
                        builder.Append(BuildExpression(Operator.Contains, "Yr", profile.YearFrom.ToUpper(), string.Empty, false));
                    }

                    // The rows come back in key order, but the loop below does not rely on it
                    // because it checks each key by binary search.
                    builder.Append(" ORDER BY Minkus, SeqNum");
                    // Old parameters are cleared first so only this query's Yr values are bound,
                    // in from-then-to order.
                    database.ClearParameters("StampData");
                    if (toFrom == 1)
                    {
                        database.AddParameter("Yr", profile.YearFrom);
                    }
                    if (toFrom == 2)
                    {
                        database.AddParameter("Yr", profile.YearFrom);
                        database.AddParameter("Yr", profile.YearTo);
                    }

                    if (!database.ExecQuery(builder.ToString()))
                    {
                        throw (new Exception(database.ErrorMessage));
                    }

                    // Only rows that passed the SQL filters and also have a matching key pair are
                    // written to the cache.
                    while (database.NextRow())
                    {
                        issue = database.GetString(0);
                        iSeqNum = database.GetInt(1);
                        if (BinarySearchSortKey(issue, iSeqNum) >= 0)
                        {
                            if (!(cache.AddCache(issue, iSeqNum)))
                            {
                                throw (new Exception(cache.ErrorMessage));
                            }
                        }
                    }
                }

                // The entry count is read before EndCache finishes the cache.
                entryCount = cache.Entries;
                if (!(cache.EndCache()))
                {
                    throw (new Exception(cache.ErrorMessage));
                }
                // Success path closes the cache with false; the catch path passes true.
                bool x = cache.CloseCache(false);
                ret = true;
            }
            catch (Exception e)
            {
                bool x = cache.CloseCache(true);
                ret = false;
                // cancelRequested is set outside this method; an exception raised while it is set
                // is reported as "Cancel" instead of an error message.
                if (cancelRequested)
                {
                    lastError = "Cancel";
                }
                else
                {
                    lastError = "Error: " + e.Message;
                }
            }

            // The key lists are emptied on both paths; pendingIds is cleared only at the start.
            matchedMinkus.Clear();
            matchedSeqNums.Clear();

            // Mode is put back to Query whether or not the search succeeded.
            database.Mode = DatabaseManager.DataAccess.Query;
            // Only handles that were created, shown by values of 0 or more, are released.
            if (data1 >= 0)
            {
                database.DeleteDirectAccess(data1);
            }
            if (query1 >= 0)
            {
                database.DeleteCommand(query1);
            }

            // Callers read lastError for the reason when this is false and entryCount for the hit
            // total when it is true.
            return ret;
        }
    }
}
