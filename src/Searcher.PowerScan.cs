/*
 * Scans records for matches against a power profile's search levels and records, per matched
 * record, which levels it met as bits in pendingIds. ExecutePowerProfile walks the dataset one
 * record at a time, while RunSearchLevel runs one level as a SQL query. Both find the record's
 * slot with BinarySearchSortKey over the parallel lists matchedMinkus and matchedSeqNums, which
 * must first be put in ascending order by ShellSortKeys. Failures and cancellation
 * (cancelRequested) are caught, stored in lastError and reported as a false return. The remaining
 * helpers find field indexes, resolve field types and names, and build operator text fragments.
 */
using System;
using System.Text;
using DBSM = SyvoTo.DatabaseManager;

namespace SyvoTo
{
    public partial class Searcher
    {
        /// <summary>
        /// Returns true without touching the dataset when none of the first
        /// PowerDepth(profile.Level) searches is an All* type. Otherwise it matches every record
        /// against each level and then registers the fields or sources of matched fields. It
        /// returns false with lastError set if opening, reading or cancelling fails.
        /// </summary>
        private bool ExecutePowerProfile(PowerProfile profile)
        {
            bool b = true;
            int ndx;

            Stamp stmp = new Stamp(ref database, ref fenmenixLib, controlData.CurDecimals, controlData.CurFactor, controlData.CalcNH, controlData.CalcAuto, controlData.CalcNPerc);

            int i = 0;

            // Only the first depth entries of profile.Searches are examined, both in the pre-check
            // and in the record loop.
            int depth = PowerDepth(profile.Level);
            int search_sign;
            PowerLevel search;
            bool pool_flag = false;

            for (int j = 0; j < depth; j++)
            {
                search = profile.Searches[j];
                if (search.Type == PowerSearchType.AllText ||
                    search.Type == PowerSearchType.AllCurrency ||
                    search.Type == PowerSearchType.AllDate ||
                    search.Type == PowerSearchType.AllNumeric)
                    pool_flag = true;
            }
            if (!pool_flag)
                return true;

            Structures.MasterField mf;

            try
            {
                // The dataset is closed after the try/catch, so FAClose runs whether the scan
                // succeeds, fails or is cancelled.
                if (!stmp.FAOpen(false)) // open the dataset
                    throw new Exception(stmp.ErrorMessage);

                while (stmp.FAReadNext()) // for each record
                {
                    i++;
                    // Progress is reported every 100 records, e.g. at records 100, 200, 300.
                    if (i % 100 == 0)
                        RaiseMessage(Embedded.StringTable.GetString(10315) + i.ToString());

                    // clear cur_file_exist
                    for (int j = 0; j < masterFields2.Count; j++)
                        fieldIndexes[j] = 0;

                    // Cancellation is checked once per record and surfaces as an exception, so it
                    // ends up in lastError like any other failure.
                    if (cancelRequested == true)
                        throw new Exception(Embedded.StringTable.GetString(10350));

                    // examine current record
                    for (int j = 0; j < depth; j++)
                    {
                        // Level j gets sign 1, 2 or 4 for j = 0, 1, 2, the same bit that is ORed
                        // into pendingIds below.
                        search_sign = 1;
                        if (j == 1)
                            search_sign = 2;
                        if (j == 2)
                            search_sign = 4;


                        search = profile.Searches[j];
                        if (MatchStampRows(search_sign, profile.Searches[j], stmp))
                        {
                            // found an item, add serial number and lotus id to search results
                            ndx = BinarySearchSortKey(stmp.Minkus, stmp.SeqNum);
                            if (ndx >= 0)
                            {
                                // mark the lookup table
                                for (int k = 0; k < masterFields2.Count; k++)
                                {
                                    // fieldIndexes is zeroed at the start of each record, so only
                                    // entries made nonzero while examining this record mark
                                    // fieldMatched; fieldMatched itself is never reset here and
                                    // accumulates across records.
                                    if (fieldIndexes[k] != 0)
                                        fieldMatched[k] = true;
                                }

                                // Bits are ORed, so a record matching levels 1 and 3 ends with
                                // pendingIds 1 | 4 = 5.
                                if (j == 0)
                                    pendingIds[ndx] |= 1; // level 1
                                if (j == 1)
                                    pendingIds[ndx] |= 2; // level 2
                                if (j == 2)
                                    pendingIds[ndx] |= 4; // level 3
                            }
                        }
                    }
                }
                // FAReadNext returning false ends the loop both at the end of the data and on a
                // read error; stmp.Error tells the two apart.
                if (stmp.Error)
                    throw new Exception(stmp.ErrorMessage);
            }
            catch (Exception e)
            {
                b = false;
                lastError = e.Message;
            }

            stmp.FAClose();

            // Fields are registered only after a successful scan. Comments, KeyWord, SDMaster,
            // SpecialInfo, UDCustom and UDMaster add the single field, while FDC, GradeData, PSL,
            // PWL, UDPNB and UDPNC add the whole source. Sources not listed are ignored.
            if (b)
            {
                for (i = 0; i < masterFields2.Count; i++)
                {
                    if (fieldMatched[i])
                    {
                        mf = masterFields2[i];

                        // we assume that if one field is used, all fields from that table is used.

                        if (mf.Source == Constants.TableSource.Comments)
                            AddField(mf);

                        if (mf.Source == Constants.TableSource.FDC)
                            AddSource(mf.Source);

                        if (mf.Source == Constants.TableSource.GradeData)
                            AddSource(mf.Source);

                        if (mf.Source == Constants.TableSource.KeyWord)
                            AddField(mf);

                        if (mf.Source == Constants.TableSource.PSL)
                            AddSource(mf.Source);

                        if (mf.Source == Constants.TableSource.PWL)
                            AddSource(mf.Source);

                        if (mf.Source == Constants.TableSource.SDMaster)
                            AddField(mf);

                        if (mf.Source == Constants.TableSource.SpecialInfo)
                            AddField(mf);

                        if (mf.Source == Constants.TableSource.UDCustom)
                            AddField(mf);

                        if (mf.Source == Constants.TableSource.UDMaster)
                            AddField(mf);

                        if (mf.Source == Constants.TableSource.UDPNB)
                            AddSource(mf.Source);

                        if (mf.Source == Constants.TableSource.UDPNC)
                            AddSource(mf.Source);
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// lvl selects the search: 1 uses Searches[0], 2 uses Searches[1], and any other value uses
        /// Searches[2]. lvl is ORed unchanged into pendingIds for each matched row.
        /// </summary>
        private bool RunSearchLevel(PowerProfile profile, int lvl)
        {
            bool b = true;
            StringBuilder sb = new StringBuilder();

            int i = 0;
            int cmd_index = -1;
            int ndx;

            string recordId="";
            int seq=0;
            string dbalias="";

            PowerLevel search;
            if (lvl == 1)
                search = profile.Searches[0];
            else if (lvl == 2)
                search = profile.Searches[1];
            else
                search = profile.Searches[2];

            // The query text depends on which known name the search has. The checks are
            // independent ifs, and an unknown name leaves sb empty, so an empty query is then
            // executed.
            if (search.Name.Equals(Embedded.StringTable.GetString(8447)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12901)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12277)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12926)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12290)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12953)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12305)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(12980)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12320)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(13007)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12335)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(13034)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12350)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(13061)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12367)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(13090)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12384)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(13119)));

            if (search.Name.Equals(Embedded.StringTable.GetString(12401)))
                sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(13148)));

            try
            {
                // build new command and exec query
                cmd_index = database.CreateCommand();
                // A negative index means no command was created, and the cleanup below skips
                // DeleteCommand in that case.
                if (cmd_index < 0)
                    throw new Exception(database.ErrorMessage);
                if (!database.ExecQuery(sb.ToString()))
                    throw new Exception(database.ErrorMessage);

                while (database.NextRow()) // for each record
                {
                    i++;
                    if (i % 100 == 0)
                        RaiseMessage(Embedded.StringTable.GetString(10315) + i.ToString());

                    if (cancelRequested == true)
                        throw new Exception(Embedded.StringTable.GetString(10350));

                    // For this one search name the row has two columns, and the record id also
                    // serves as the alias for the key lookup. All other queries return id, alias
                    // and sequence in columns 0, 1 and 2.
                    if (search.Name.Equals(Embedded.StringTable.GetString(12277)))
                    {
                        recordId = database.GetString(0);
                        dbalias = recordId;
                        seq = database.GetInt(1);
                    }
                    else
                    {
                        recordId = database.GetString(0);
                        dbalias = database.GetString(1);
                        seq = database.GetInt(2);
                    }

                    if (MatchPowerLevel(search, recordId))
                    {
                        ndx = BinarySearchSortKey(dbalias, seq);
                        if (ndx >= 0)
                        {
                            // add fake TableSource field object
                            Structures.MasterField mf = new Structures.MasterField();
                            mf.Name = search.Name;
                            mf.Source = Constants.TableSource.UDMaster;
                            AddField(mf);

                            // mark as having met
                            pendingIds[ndx] |= lvl;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                b = false;
                lastError = e.Message;
            }

            // Runs after the catch, so the command is released on success, error and cancellation
            // alike.
            if (cmd_index >= 0)
                database.DeleteCommand(cmd_index);

            return b;
        }

        /// <summary>
        /// Returns the first userFields index whose FieldName equals field_name by case-sensitive
        /// ordinal comparison. It throws instead of returning -1 when there is none.
        /// </summary>
        private int FindUserFieldIndex(string field_name) // applies to any tables implement UDx
        {
            for (int i = 0; i < userFields.Count; i++)
            {
                Structures.UserField u = userFields[i];
                if (u.FieldName.Equals(field_name))
                    return i;
            }
            throw new Exception(Embedded.StringTable.GetString(13177) + field_name);
        }

        /// <summary>
        /// Both name (case-sensitive) and source must match, so a field name present under another
        /// source still throws. The first matching index is returned.
        /// </summary>
        private int FindMasterFieldIndex(string field_name, Constants.TableSource src)
        {
            Structures.MasterField mf;
            for (int i = 0; i < masterFields2.Count; i++)
            {
                mf = masterFields2[i];
                if (mf.Name.Equals(field_name))
                    if (mf.Source == src)
                        return i;
            }
            throw new Exception(Embedded.StringTable.GetString(13218) + field_name);
        }

        ///// binary search /////
        private int BinarySearchSortKey(string t, int s)
        {
            int lo = 0;
            int hi = matchedMinkus.Count - 1;
            int mid=0;

            int comparison;
            while (lo <= hi)
            {
                comparisonCount++;
                // Example: minkus [A,B,B,B,C] with seqs [1,1,2,3,1], searching (B,3). lo=0, hi=4
                // gives mid=2, which equals B, so the loop breaks with hi still 4.
                mid = (lo + hi) / 2;
                comparison = String.Compare(t, matchedMinkus[mid]);
                if (comparison < 0) 
                    hi = mid - 1;
                else if (comparison > 0) 
                    lo = mid + 1;
                else 
                    break;
            }
            // lo passing hi means the loop ended without a break, so no entry has minkus t.
            if (lo > hi)
                return -1;

            comparisonCount++;
            if (String.Compare(matchedMinkus[mid], t) != 0)
                return -1; // we found an array order that is not equal to t. return.


            /// now we find the entry with the same minkus and sequence number ///

            // calculate where to look next based on the sequence number
            int look_direction;
            // Continuing the example, 3 > seqs[2]=2, so the walk goes right. mid=2 fails on its
            // sequence, mid=3 matches, and 3 is returned.
            if (s < matchedSeqNums[mid])
                look_direction = -1;
            else
                look_direction = 1;

            bool found;
            bool keep_looking = false;

            do
            {
                // The walk is bounded by 0 and the hi left by the binary search, not by the list
                // end. It does not stop when the minkus changes, only when a full (t, s) match is
                // found or the index leaves that range.
                if (mid >= 0 && mid <= hi)
                {
                    found = matchedMinkus[mid].Equals(t) && matchedSeqNums[mid]==s;
                }
                else
                    found = false;

                if (!found) // if not found, step left/right and look again
                {
                    if (mid >= 0 && mid <= hi)
                    {
                        comparisonCount++;
                        mid = mid + look_direction;
                        keep_looking = true;
                    }
                    else
                        keep_looking = false;
                }
                else
                    keep_looking = false;
            }
            while (keep_looking);

            if (!found)
                return -1;
            return mid;
        }

        // this is done as set-up for faster lotus-id searches
        private void ShellSortKeys()
        {
            // Nothing to sort with fewer than two entries.
            int n = matchedMinkus.Count;
            if (n < 2)
                return;
            
            int h, i, j, k;
            bool c;
            // Shell sort with gaps n/2, n/4, ..., 1 (integer halving). For n=5 the gaps are 2 then
            // 1, and the final gap-1 pass is an insertion sort that leaves the lists fully
            // ordered.
            for (h = n; (h /= 2) != 0; )
            {
                k = n - h;
                for (i = 1; i <= k; ++i)
                {
                    j = i;
                    do
                    {
                        // Compares 0-based positions j-1 and j-1+h. It keeps swapping and stepping
                        // back by h while a pair is out of order and j stays at least 1.
                        c = CompareSortEntries(j-1, j+h-1)>0;
                        if (c)
                            SwapSortEntries(j-1,j-1+h);
                        j -= h;
                    }
                    while (c && j >= 1);
                }
            }
        }

        /// <summary>
        /// Orders entries by minkus ignoring case, then by sequence number ascending. For example,
        /// ("ab",5) against ("AB",3) gives 1, and ("ab",3) against ("ac",1) is decided by the names
        /// alone.
        /// </summary>
        private int CompareSortEntries(int i, int j)
        {
            string s1 = matchedMinkus[i];
            int s1n = matchedSeqNums[i];
            string s2 = matchedMinkus[j];
            int s2n = matchedSeqNums[j];

            int c = String.Compare(s1, s2, true);
            if (c == 0)
            {
                if (s1n > s2n)
                    return 1;
                if (s1n < s2n)
                    return -1;
                return 0;
            }
            else
                return c;
        }

        /// <summary>
        /// Both lists are swapped together so that each minkus stays paired with its sequence
        /// number.
        /// </summary>
        private void SwapSortEntries(int i, int j)
        {
            string s = matchedMinkus[i];
            int n = matchedSeqNums[i];

            matchedMinkus[i] = matchedMinkus[j];
            matchedSeqNums[i] = matchedSeqNums[j];

            matchedMinkus[j] = s;
            matchedSeqNums[j] = n;
        }

        /// <summary>
        /// True for Between, Equal, GreaterThan, GreaterThanEqual, LessThan, LessThanEqual and
        /// NotEqual. IsNo, IsYes, Empty, NotEmpty and any other operator give false.
        /// </summary>
        private bool IsComparisonOperator(Operator op)
        {
            switch (op)
            {
                case Operator.Between:
                case Operator.Equal:
                case Operator.GreaterThan:
                case Operator.GreaterThanEqual:
                case Operator.LessThan:
                case Operator.LessThanEqual:
                case Operator.NotEqual:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds a clause by appending an operator fragment after val1. Between uses val1 twice,
        /// and its second fragment is the same one LessThanEqual uses. dt matters only for Empty
        /// and NotEmpty, and any unhandled operator or type yields an empty string.
        /// </summary>
        private string BuildOperatorClause(Operator op, string val1, DBSM.DataType dt)
        {
            if (op == Operator.Between)
                return val1 + Embedded.StringTable.GetString(11855) + val1 + Embedded.StringTable.GetString(11876);

            if (op == Operator.Equal)
                return val1 + Embedded.StringTable.GetString(12042);

            if (op == Operator.GreaterThan)
                return val1 + Embedded.StringTable.GetString(12062);

            if (op == Operator.GreaterThanEqual)
                return val1 + Embedded.StringTable.GetString(12084);

            if (op == Operator.IsNo)
                return val1 + Embedded.StringTable.GetString(13263);

            if (op == Operator.IsYes)
                return val1 + Embedded.StringTable.GetString(13272);

            if (op == Operator.LessThan)
                return val1 + Embedded.StringTable.GetString(12106);

            if (op == Operator.LessThanEqual)
                return val1 + Embedded.StringTable.GetString(11876);

            if (op == Operator.NotEqual)
                return val1 + Embedded.StringTable.GetString(12234);

            if (op == Operator.Empty)
            {
                // Int32, Double and Money share one fragment, and for Empty it is the same
                // fragment as IsNo. DateTime uses its own, and text or other types get no clause.
                switch (dt)
                {
                    case DBSM.DataType.Int32:
                    case DBSM.DataType.Double:
                    case DBSM.DataType.Money:
                        return val1 + Embedded.StringTable.GetString(13263);
                    case DBSM.DataType.DateTime:
                        return val1 + Embedded.StringTable.GetString(13281);
                    default:
                        return "";
                }
            }

            if (op == Operator.NotEmpty)
            {
                switch (dt)
                {
                    case DBSM.DataType.Int32:
                    case DBSM.DataType.Double:
                    case DBSM.DataType.Money:
                        return val1 + Embedded.StringTable.GetString(13298);
                    case DBSM.DataType.DateTime:
                        return val1 + Embedded.StringTable.GetString(13309);
                    default:
                        return "";
                }
            }

            return "";
        }

        /// <summary>
        /// Maps each of ten known names onto one of five names, two inputs per output. Any other
        /// name is returned unchanged. LookupFieldInfo uses this only when asking the data
        /// dictionary for a type.
        /// </summary>
        private string NormalizeFieldName(string field_name)
        {
            if (field_name.Equals(Embedded.StringTable.GetString(13334)))
                return Embedded.StringTable.GetString(13355);

            if (field_name.Equals(Embedded.StringTable.GetString(13368)))
                return Embedded.StringTable.GetString(13355);

            if (field_name.Equals(Embedded.StringTable.GetString(13391)))
                return Embedded.StringTable.GetString(13412);

            if (field_name.Equals(Embedded.StringTable.GetString(13425)))
                return Embedded.StringTable.GetString(13412);

            if (field_name.Equals(Embedded.StringTable.GetString(13448)))
                return Embedded.StringTable.GetString(13469);

            if (field_name.Equals(Embedded.StringTable.GetString(13482)))
                return Embedded.StringTable.GetString(13469);

            if (field_name.Equals(Embedded.StringTable.GetString(13505)))
                return Embedded.StringTable.GetString(13526);

            if (field_name.Equals(Embedded.StringTable.GetString(13539)))
                return Embedded.StringTable.GetString(13526);

            if (field_name.Equals(Embedded.StringTable.GetString(13562)))
                return Embedded.StringTable.GetString(13587);

            if (field_name.Equals(Embedded.StringTable.GetString(13604)))
                return Embedded.StringTable.GetString(13587);

            return field_name;
        }

        /// looks up the provided fieldname for stamping/seraching.
        /// outputs its proper sql datatype and master field object
        private void LookupFieldInfo(string field_name, Constants.TableSource source, ref Structures.MasterField mf, ref DBSM.DataType sql_t)
        {
            Structures.MasterField curfield;
            int i = 0;
            
            /// we first find the field in the in-memory cache first
            while (i < masterFields2.Count)
            {
                curfield = masterFields2[i];
                // Matching is case-sensitive on the name and exact on the source, and the first
                // such entry wins. mf receives a copy made by Structures.Copy.
                if (curfield.Name.Equals(field_name) && curfield.Source == source)
                {
                    Structures.Copy(ref curfield, ref mf);

                    Boolean wrinkle = false;
                    if (source == Constants.TableSource.GradeData)
                        if (field_name.Equals(Embedded.StringTable.GetString(12503)))
                            wrinkle = true;

                    // One GradeData field and every UDCustom field are typed as String directly,
                    // without consulting the data dictionary.
                    if (wrinkle)
                    {
                        sql_t = DBSM.DataType.String;
                        break;
                    }

                    if (source == Constants.TableSource.UDCustom)
                    {
                        sql_t = DBSM.DataType.String; // hack
                        break;
                    }

                    // obtains the sql datatype from the data dictionary
                    sql_t = database.DBGetFieldType(source.ToString(), NormalizeFieldName(field_name));
                    break;
                }
                i++;
            }

            /// report error if source object is not found
            /// note that we compare by CaSe SeNsiTiVe
            if (i >= masterFields2.Count)
                throw new Exception(Embedded.StringTable.GetString(13631) + field_name + Embedded.StringTable.GetString(9321) + source.ToString() + Embedded.StringTable.GetString(21));
        }
    }

}
