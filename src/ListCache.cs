/*
 * Keeps a file-backed list of fixed-width records, each a 15-character minkus key and an integer
 * sequence number, stored after a header that holds the entry count, a country name and a
 * description. CreateCache or one of the OpenCache overloads must run first. They record where the
 * count field and the first record lie, and ReadCache, WriteCache and AddCache then find record n
 * by arithmetic from that start. Changes to the count stay in memory until EndCache rewrites the
 * header. MergeCache builds a new file from two such lists: it loads their records into MergeData
 * items, sorts them to bring equal keys together, flags removals by merge method, then sorts back
 * into file order before writing. Most operations return false on failure and leave the reason in
 * ErrorMessage rather than throwing.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace SyvoTo
{
    /// <summary>
    /// One instance owns at most one DataStore at a time, and the open and create methods refuse to
    /// run while it is open, so an instance must be closed before it is reused for another file.
    /// </summary>
    public class ListCache
    {
        /// <summary>
        /// Fixed character width of every minkus key. WriteCache and AddCache reject keys of any
        /// other length, and record reads take exactly this many characters.
        /// </summary>
        private const int Width = 15;

        private const int LowThreshold = 100;
        private const int HighThreshold = 32000;

        // Entry size, plus sequence number
        private int Increment = (Width + 4);

        // Data instance
        private DataStore m_cache;

        // Current directory index
        private int m_nIndex = -1;

        // Error message
        private string errorText;

        // Cache file name
        private string m_cacheName;

        // Cache file description
        private string m_cacheDesc;

        // Country file name
        private string m_country;

        // Total entries in cache
        private int m_entries;

        // Position of the entry count
        private int m_cacheStart;

        // Position of the first entry
        private int m_cachePos;

        // Skip cache validation
        private bool m_bSkipValidation;

        // Merge join total
        private int m_nMergeJoins;

        /// <summary>
        /// Starts with no store and a count of zero, so Opened stays false until one of the create
        /// or open methods succeeds.
        /// </summary>
        public ListCache()
        {
            m_nMergeJoins = 0;
            m_nIndex = -1;
            m_cache = null;
            m_entries = 0;
            m_bSkipValidation = false;
        }

        //
        // Public properties
        //
        public int Entries
        {
            set
            {
                // A negative count is ignored, leaving the previous value. A changed count reaches
                // the file only when EndCache writes it.
                if (value >= 0)
                    m_entries = value;
            }
            get
            {
                return m_entries;
            }
        }

        /// <summary>
        /// Set this before an open call: when it is true, the validating OpenCache overload skips
        /// the database check and behaves like the fast overload.
        /// </summary>
        public bool SkipValidation
        {
            set
            {
                m_bSkipValidation = value;
            }
            get
            {
                return m_bSkipValidation;
            }
        }

        // Return error message
        public string ErrorMessage
        {
            get
            {
                return errorText;
            }
        }

        public int MergeJoinTotal
        {
            get
            {
                return m_nMergeJoins;
            }
        }

        // Get/Set current country index
        // Calling code must ensure valid index
        public int Index
        {
            set
            {
                // Stored as given with no range check. The open methods reset it to -1, and
                // nothing else in this class reads it.
                m_nIndex = value;
            }
            get
            {
                return(m_nIndex);
            }
        }

        // Test whether cache is open
        public bool Opened
        {
            get
            {
                // Both a store object and an open state are required, so a closed store left in
                // m_cache still reports false.
                if (null == m_cache)
                    return false;
                if (!m_cache.Opened)
                    return false;
                return true;
            }
        }

        public string Description
        {
            get
            {
                return(m_cacheDesc);
            }
        }

        public string FileName
        {
            get
            {
                // Returns only the name and extension of the path passed to the last open or
                // create call, without its directory.
                return(Path.GetFileName(m_cacheName));
            }
        }

        // Open the data store for read and begin cacheing
        public bool OpenCache(string fileName, string countryName, ref DatabaseManager country)
        {
            // Returns true only when the header names countryName and, unless validation is
            // skipped, every listed record has been checked against the country database. Any
            // failure closes the store and leaves the reason in ErrorMessage.
            bool success = false;
            // Stays -1 unless a direct-access handle is created, so the cleanup after the try
            // releases only a handle that exists.
            int index = -1;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                // An instance that was opened and then closed may be opened again; only a store
                // that is still open is refused.
                if (null != m_cache)
                {
                    // Cache may be already open
                    if (m_cache.Opened)
                        throw new Exception("Directory cache is already open");
                }

                // Check invalid parameters
                if (0 == fileName.Length)
                    throw new ArgumentException("File name not specified");
                if (0 == countryName.Length)
                    throw new ArgumentException("Country name not specified");

                // Make sure file is present
                if (!File.Exists(fileName))
                    throw new ArgumentException("Cache file not found");

                // Store data and open
                m_cacheName = fileName;
                string sz15 = Common.StringOfChar('z', Width);
                m_country = countryName;

                // Open the store
                m_cache = new DataStore(fileName, DataStore.StorageType.ListCache);
                m_cache.EnableCRC = false;
                if (!m_cache.Open(true, true))
                    throw new Exception(m_cache.ErrorMessage);

                // Remembers the offset of the count field so EndCache can later overwrite it in
                // place.
                m_cacheStart = m_cache.Position;

                // Read number of cached registrants
                m_entries = m_cache.ReadInteger();

                // The header is read in the order count, country, description. That order is
                // required because each read advances the store position.
                string strCountry = m_cache.ReadPString();

                // Verify country name matches
                if (!strCountry.Equals(countryName))
                    throw new Exception("Invalid cache file. Country name found: " +
                        strCountry + " not in list of countries, " + countryName);
                
                // After the description the position sits at the first record. It is saved as
                // m_cachePos and is the base for every record offset.
                m_cacheDesc = m_cache.ReadPString();

                // Store cache start position
                m_cachePos = m_cache.Position;

                // Index initialized
                m_nIndex = -1;

                // Go through a country search to validate all entries
                // and to ensure display order matches status
                if (!m_bSkipValidation)
                {
                    // Holds each surviving record as one string: the 15-character key followed by
                    // the sequence zero-padded to 9 digits. A sequence of 42 therefore becomes the
                    // key plus "000000042".
                    List<string> results = new List<string>();
                    string minkus;
                    int seqNum;

                    // Opens a keyed lookup on the country database. The handle is released after
                    // the try whether validation succeeds or fails.
                    index = country.CreateDirectAccess("MinkusSeq", "MinkusSeqIndex");
                    if (index < 0)
                        throw new Exception(country.ErrorMessage);

                    object[] keyData = new object[2];
                    // Records are read one after another from the first-record position, relying
                    // on each read leaving the position at the start of the next record.
                    for (int i = 0; i < m_entries; i++)
                    {
                        minkus = m_cache.ReadPString(Width);
                        seqNum = m_cache.ReadInteger();

                        // A key of the wrong length or a sequence outside 1 to 1,000,000,000
                        // aborts the whole open. Records that are merely absent from the database
                        // are dropped instead.
                        if (minkus.Length != Width || seqNum < 1 || seqNum > 1000000000)
                            throw new Exception("Cache file corrupt: invalid minkus or seqnum");

                        keyData[0] = minkus;
                        keyData[1] = seqNum;
                        // Both key parts are looked up together, and only records the database
                        // still holds are kept.
                        if (country.DAFindKey(keyData))
                            results.Add(minkus + seqNum.ToString().PadLeft(9, '0'));
                    }

                    // When some records were dropped, the survivors are written back to the front
                    // of the list in their original order and the header count is lowered. When
                    // nothing was dropped, nothing is written.
                    if (results.Count != m_entries)
                    {
                        // The count must be lowered first, because WriteCache rejects any index at
                        // or beyond m_entries.
                        m_entries = results.Count;

                        for (int i = 0; i < results.Count; i++)
                        {
                            minkus = results[i].Substring(0, Width);
                            // Substring(Width) takes everything after the key, so the parse also
                            // works for a 10-digit sequence longer than the padding. For example,
                            // "000000042" yields 42.
                            seqNum = int.Parse(results[i].Substring(Width));
                            WriteCache(i, minkus, seqNum);
                        }
                        // Writes the reduced count into the header at m_cacheStart.
                        EndCache();
                    }

                    results.Clear();
                }

                success = true;
            }
            catch (Exception x)
            {
                // Closing here leaves Opened false after a failed open, so the instance can be
                // opened again.
                if (null != m_cache)
                    m_cache.Close();

                errorText = "OpenCache error:" + x.Message;
            }

            if(0 <= index)
                country.DeleteDirectAccess(index);

            return success;
        }

        // Open the cache with no validation for speed
        public bool OpenCache(string fileName, string countryName)
        {
            // Reads and checks the header exactly as the validating overload does but never
            // consults a database, so the stored records and count are taken as found.
            bool success = false;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                if (null != m_cache)
                {
                    // Cache may be already open
                    if (m_cache.Opened)
                        throw new Exception("Directory cache is already open");
                }

                // Check invalid parameters
                if (0 == fileName.Length)
                    throw new ArgumentException("File name not specified");
                if (0 == countryName.Length)
                    throw new ArgumentException("Country name not specified");

                // Make sure file is present
                if (!File.Exists(fileName))
                    throw new ArgumentException("Cache file not found");

                // Store data and open
                m_cacheName = fileName;
                string sz15 = Common.StringOfChar('z', Width);
                m_country = countryName;

                // Open the store
                m_cache = new DataStore(fileName, DataStore.StorageType.ListCache);
                m_cache.EnableCRC = false;
                if (!m_cache.Open(true, true))
                    throw new Exception(m_cache.ErrorMessage);

                m_cacheStart = m_cache.Position;

                // Read number of cached registrants
                m_entries = m_cache.ReadInteger();

                string strCountry = m_cache.ReadPString();

                // Verify country name matches
                if (!strCountry.Equals(countryName))
                    throw new Exception("Invalid cache file. Country name found: " +
                        strCountry + " not in list of countries, " + countryName);

                m_cacheDesc = m_cache.ReadPString();

                // Store cache start position
                m_cachePos = m_cache.Position;

                // Index initialized
                m_nIndex = -1;

                success = true;
            }
            catch (Exception x)
            {
                if (null != m_cache)
                    m_cache.Close();

                errorText = "OpenCache error:" + x.Message;
            }

            return success;
        }

        // Create a cache to check the contents (used for merge)
        public bool CheckCache(string fileName, string countryName)
        {
            // Opens the file only long enough to read and verify the header. The store is closed
            // on both success and failure, so afterwards Entries and Description hold the header
            // values, but Opened is false and the record methods fail.
            bool success = false;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                if (null != m_cache)
                {
                    // Cache may be already open
                    if (m_cache.Opened)
                        throw new Exception("Directory cache is already open");
                }

                // Check invalid parameters
                if (0 == fileName.Length)
                    throw new ArgumentException("File name not specified");
                if (0 == countryName.Length)
                    throw new ArgumentException("Country name not specified");

                // Make sure file is present
                if (!File.Exists(fileName))
                    throw new ArgumentException("Cache file not found");

                // Store data and open
                m_cacheName = fileName;
                string sz15 = Common.StringOfChar('z', Width);
                m_country = countryName;
                m_cache = new DataStore(fileName, DataStore.StorageType.ListCache);
                m_cache.EnableCRC = false;
                if (!m_cache.Open(false, true))
                    throw new Exception(m_cache.ErrorMessage);

                m_cacheStart = m_cache.Position;

                m_entries = m_cache.ReadInteger();

                string strCountry = m_cache.ReadPString();

                // Verify country name matches
                if (!strCountry.Equals(countryName))
                    throw new Exception("Invalid cache file. Country name found: " +
                        strCountry + " not in list of countries, " + countryName);

                m_cacheDesc = m_cache.ReadPString();

                m_cachePos = m_cache.Position;

                success = true;
            }
            catch (Exception x)
            {
                errorText = "CheckCache error:" + x.Message;
            }

            // Close stream
            if(null != m_cache)
                m_cache.Close();

            return success;
        }

        public bool MergeCache(MergeMethod method, string outFile, string desc, string countryName, string srcFile, string mrgFile, out int entries)
        {
            // Builds outFile from the first list and, except for Replace, from the list in
            // mrgFile. The first list is this instance's own open store when srcFile is null or
            // empty, and otherwise the list in srcFile. On success entries receives the output
            // count; on failure the output file is deleted.
            bool publicSuccess = false;

            // Clear any error condition
            errorText = String.Empty;

            // The source and merge lists are opened through the fast overload, with SkipValidation
            // also set, so no database check runs on them.
            ListCache mergeCache = new ListCache();
            ListCache mergeCache2 = new ListCache();
            // The output starts with zero records and grows through AddCache. Its header count is
            // written by EndCache near the end.
            ListCache outCache = new ListCache();

            mergeCache.SkipValidation = true;
            mergeCache2.SkipValidation = true;

            List<MergeData> dir = new List<MergeData>();
            // When true, this instance serves as the first list, so it must already be open with
            // its records readable.
            bool currentCache = String.IsNullOrEmpty(srcFile);

            entries = 0;
            try
            {
                // The flag is set on this instance and stays set after the call returns, so later
                // validating opens on this instance skip validation.
                m_bSkipValidation = true;

                // Create the output cache
                if (!outCache.CreateCache(outFile, countryName, desc, true, 0))
                    throw new Exception(outCache.ErrorMessage);

                // Open the first cache
                if (!currentCache && !mergeCache.OpenCache(srcFile, countryName))
                {
                    throw new Exception(mergeCache.ErrorMessage);
                }

                // Replace copies the first list unchanged. Every other method needs the records of
                // both lists in memory.
                if (method != MergeMethod.Replace)
                {
                    // Open the second cache
                    if (!mergeCache2.OpenCache(mrgFile, countryName))
                    {
                        throw new Exception(mergeCache2.ErrorMessage);
                    }

                    // Get the directory entries from both files.
                    int dirCount = 0;
                    int firstCount = currentCache ? Entries : mergeCache.Entries;
                    for (int i = 0; i < firstCount; i++)
                    {
                        // Read the data from the main file
                        string minkus;
                        int seqNum;

                        if (currentCache)
                        {
                            if (!ReadCache(i, out minkus, out seqNum))
                                throw new Exception(errorText);
                        }
                        else
                        {
                            if (!mergeCache.ReadCache(i, out minkus, out seqNum))
                                throw new Exception(mergeCache.errorText);
                        }

                        // Make some space for a MergeData object
                        dir.Add(new MergeData());

                        // Store the information in the merge array
                        MergeData item = dir[dirCount];
                        // Index keeps the record's position within its own file, so the second
                        // sort can restore the original order.
                        item.Index = i;
                        item.Minkus = minkus;
                        item.SeqNum = seqNum;
                        // Primary marks records from the first list. Both comparers and all
                        // removal passes depend on it.
                        item.Primary = true;
                        item.Remove = false;
                        // MergeData is a struct, so the modified copy must be stored back into the
                        // list or the changes would be lost.
                        dir[dirCount++] = item;
                    }

                    // Do the same for the second file
                    for (int i = 0; i < mergeCache2.Entries; i++)
                    {
                        // Read the data from the second file
                        string minkus;
                        int seqNum;

                        if (!mergeCache2.ReadCache(i, out minkus, out seqNum))
                            throw new Exception(mergeCache2.errorText);

                        // Make some space for a MergeData object
                        dir.Add(new MergeData());

                        // Store the information in the merge array
                        MergeData item = dir[dirCount];
                        item.Index = i;
                        item.Minkus = minkus;
                        item.SeqNum = seqNum;
                        item.Primary = false;
                        item.Remove = false;
                        dir[dirCount++] = item;
                    }

                    // Sort the directory by minkus and seq num to handle duplicates
                    MergeDataComparer sc = new MergeDataComparer();
                    // After this sort, records with the same key and sequence sit next to each
                    // other, with any first-list copy ahead of second-list copies. For example:
                    // (K,5,primary), (K,5,secondary), (K,7,secondary).
                    dir.Sort(sc);
                }
                else if (currentCache)
                {
                    // Replace from this instance streams records straight to the output without
                    // building the in-memory list.
                    for (int i = 0; i < Entries; i++)
                    {
                        string minkus;
                        int seqNum;

                        if (!ReadCache(i, out minkus, out seqNum))
                        {
                            throw new Exception(errorText);
                        }

                        // Write the information out immediately
                        if (!outCache.AddCache(minkus, seqNum))
                            throw new Exception(outCache.errorText);
                    }
                }
                else
                {
                    // Replace from srcFile streams that file's records straight to the output in
                    // the same way.
                    for (int i = 0; i < mergeCache.Entries; i++)
                    {
                        string minkus;
                        int seqNum;

                        if (!mergeCache.ReadCache(i, out minkus, out seqNum))
                            throw new Exception(mergeCache.errorText);

                        // Write the information out immediately
                        if (!outCache.AddCache(minkus, seqNum))
                            throw new Exception(outCache.errorText);
                    }
                }

                /* Go through the directory and flag matching entries
                    * for removal according to the merge method. */
                if (method != MergeMethod.Replace)
                {
                    // These starting values match no record read from a list, because every stored
                    // key is 15 characters long.
                    string lastMinkus = String.Empty;
                    int lastSeq = -1;

                    // Now merge by marking duplicates
                    if (method == MergeMethod.Add)
                    {
                        // Add keeps the first record of each run of equal key and sequence and
                        // flags the rest. Because primaries sort first, a record found in both
                        // lists survives as its first-list copy, and repeats within a single list
                        // are also dropped.
                        for (int i = 0; i < dir.Count; i++)
                        {
                            MergeData item = dir[i];
                            if (item.Minkus.Equals(lastMinkus) && item.SeqNum == lastSeq)
                            {
                                item.Remove = true;
                                dir[i] = item;
                            }

                            lastMinkus = item.Minkus;
                            lastSeq = item.SeqNum;
                        }
                    }
                    else if (method == MergeMethod.Combine)
                    {
                        // Combine keeps a first-list record only when the record right after it
                        // has the same key and sequence, and flags unmatched first-list records.
                        // Trace: sorted (A,1,P), (A,1,S), (B,2,P), (C,3,S) keeps A, flags B, moves
                        // on to C and flags C as the last item.
                        for (int i = 0; i < dir.Count; )
                        {
                            // Check minkus/seq of next entry
                            MergeData item1 = dir[i];
                            // The last record has no successor to match against, so it is flagged
                            // whichever list it came from.
                            if (i == (dir.Count - 1))
                            {
                                item1.Remove = true;
                                dir[i++] = item1;
                                continue;
                            }

                            MergeData item2 = dir[i + 1];

                            // Make sure primary entries are first
                            if (!item1.Primary)
                            {
                                // Second-list records are stepped over without a flag, and the
                                // write loop leaves them out anyway.
                                i++;
                                continue;
                            }

                            // If minkus and seq match, remove both
                            if (item1.Minkus.Equals(item2.Minkus))
                            {
                                if (item1.SeqNum.Equals(item2.SeqNum))
                                {
                                    // Moving on by two keeps the first-list record and steps past
                                    // its partner, which stays unflagged.
                                    i += 2;
                                    continue;
                                }
                            }

                            // Otherwise, remove the first one
                            item1.Remove = true;
                            dir[i++] = item1;
                        }
                    }
                    else if (method == MergeMethod.Subtract)
                    {
                        // Subtract flags a first-list record when the next record has the same key
                        // and sequence. The loop stops before the last record, so a first-list
                        // record in last place is kept. Trace: (A,1,P), (A,1,S), (B,2,P) flags A
                        // and keeps B.
                        for (int i = 0; i < dir.Count - 1; )
                        {
                            // Check minkus/seq of next entry
                            MergeData item1 = dir[i];

                            // Only check primary entries
                            if (!item1.Primary)
                            {
                                i++;
                                continue;
                            }

                            MergeData item2 = dir[i + 1];

                            // If minkus and seq match, remove the first entry
                            if (item1.Minkus.Equals(item2.Minkus))
                            {
                                if (item1.SeqNum.Equals(item2.SeqNum))
                                {
                                    item1.Remove = true;
                                    dir[i] = item1;
                                    i += 2;
                                    continue;
                                }
                            }

                            // Otherwise, check the next set
                            i += 1;
                        }
                    }

                    /* Resort the array back to its original order. This time, we want
                        * the primary items first */
                    MergeIndexComparer mc = new MergeIndexComparer();
                    // Restores output order: all first-list records in their file order, followed
                    // by second-list records in theirs.
                    dir.Sort(mc);

                    // Write out all of the non-remove items
                    for (int i = 0; i < dir.Count; i++)
                    {
                        MergeData item = dir[i];
                        // Add writes the surviving second-list records after the first list, while
                        // Combine and Subtract write only first-list records.
                        if (!item.Remove)
                        {
                            /* Make sure we don't include 2ndary items on subtract */
                            if (method == MergeMethod.Subtract && !item.Primary)
                                continue;

                            /* If we are combining, don't include 2ndary items */
                            if (method == MergeMethod.Combine && !item.Primary)
                                continue;

                            // AddCache accepts sequences only from 0 to 999999, so a larger
                            // sequence here stops the merge and the output file is deleted.
                            if (!outCache.AddCache(item.Minkus, item.SeqNum))
                                throw new Exception(outCache.ErrorMessage);
                        }
                    }
                }

                // Writes the final record count into the output header before the count is read
                // back below.
                outCache.EndCache();

                entries = outCache.Entries;

                publicSuccess = true;
            }
            catch (Exception x)
            {
                publicSuccess = false;
                errorText = x.Message;
            }


            // close caches
            mergeCache2.CloseCache(false);
            // Closing a list that was never opened does nothing, so both calls also run when
            // currentCache or Replace left a list unused.
            mergeCache.CloseCache(false);

            // A failed merge deletes the partial output file, while a successful one closes it and
            // keeps it.
            if (!publicSuccess)
            {
                // Delete output file
                outCache.CloseCache(true);
            }
            else
                outCache.CloseCache(false);

            return publicSuccess;
        }

        // Create a cache and initialize for n entries
        public bool CreateCache(string fileName, string country, string description, bool overWrite, int entries)
        {
            // Writes the header, then `entries` placeholder records, each holding a key of 15 'z'
            // characters and a sequence equal to its position 0, 1, 2 and so on. WriteCache can
            // then fill any index below entries.
            bool success = false;
            bool created = false;

            // Clear any error condition
            errorText = String.Empty;

            // Store data
            m_cacheName = fileName;
            // The placeholder key written into every pre-allocated record.
            string sz15 = Common.StringOfChar('z', Width);
            // These header fields are stored before the try, so they change even when creation
            // fails.
            m_entries = entries;
            m_country = country;
            m_cacheDesc = description;

            try
            {
                if (null != m_cache)
                {
                    if (m_cache.Opened)
                        throw new Exception("Directory cache data is already open");
                }

                if (0 == fileName.Length)
                    throw new ArgumentException("File name not specified");

                // Delete any existing file
                if(File.Exists(fileName))
                {
                    // Without overWrite, an existing file aborts the call and is left untouched.
                    if (!overWrite)
                        throw new Exception("A cache file by the same name already exists");

                    if(!Common.SafeDelete(fileName))
                        throw new Exception("Could not replace the specified file");
                }

                m_cache = new DataStore(fileName, DataStore.StorageType.ListCache);
                created = true;
                m_cache.EnableCRC = false;
                if (!m_cache.Create(true))
                    throw new Exception(m_cache.ErrorMessage);

                // Saves the count field's offset so EndCache can rewrite it after records are
                // added or removed.
                m_cacheStart = m_cache.Position;

                // Write number of registrants in file
                m_cache.WriteInteger(m_entries);

                // Write country name
                m_cache.WritePString(m_country);

                // Write description
                m_cache.WritePString(m_cacheDesc);

                // Store cache start position
                m_cachePos = m_cache.Position;

                // Fill out the file
                for (int i = 0; i < m_entries; i++)
                {
                    // Write dummy fields
                    m_cache.WritePString(sz15, false);
                    m_cache.WriteInteger(i);
                }

                success = true;
            }
            catch (Exception x)
            {
                if (null != m_cache)
                {
                    m_cache.Close();
                    // A failed create removes the partly written file, but no file it did not make.
                    if (created)
                        Common.SafeDelete(fileName);
                }

                errorText = "CreatedCache error:" + x.Message;
            }

            return success;
        }

        // Close the data store
        public bool CloseCache(bool delete)
        {
            // With delete true, the file named by the last open or create is removed after
            // closing. The store object itself is kept, so Opened becomes false and the instance
            // can be opened again.
            bool success = false;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                if (null != m_cache)
                {
                    m_cache.Close();
                    if (delete)
                        Common.SafeDelete(m_cacheName);
                }
                success = true;
            }
            catch (Exception x)
            {
                errorText = "CloseCache error:" + x.Message;
            }
            return success;
        }

        // Write a cache entry
        public bool WriteCache(int idx, string minkus, int seq)
        {
            // Overwrites record idx in place. The index must be below the current count, so new
            // records have to go through AddCache instead.
            bool success = false;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                if (null == m_cache || !m_cache.Opened)
                {
                    throw new Exception("DataCache:WriteCache: Cache not initialized");
                }
                if (idx < 0 || idx >= m_entries)
                {
                    throw new Exception("DataCache:WriteCache: Invalid index");
                }

                if (minkus.Length != Width || seq < 0 || seq > 1000000000)
                {
                    throw new Exception("DataCache:WriteCache: Min data isn't 15 wide or seq is invalid");
                }

                // Position within file
                m_cache.Position = m_cachePos + (idx * Increment);
                // The placeholder records in CreateCache are written with the same two-argument
                // form, so every record shares one layout.
                m_cache.WritePString(minkus, false);
                m_cache.WriteInteger(seq);

                success = true;
            }
            catch (Exception x)
            {
                errorText = "WriteCache error:" + x.Message;
            }
            return success;
        }

        public bool ReadCache(int idx, out string minkus, out int seq)
        {
            // On failure, minkus stays empty, seq stays zero and ErrorMessage holds the reason.
            bool success = false;
            minkus = String.Empty;
            seq = 0;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                if (null == m_cache || !m_cache.Opened)
                {
                    throw new Exception("DataCache:WriteCache: Cache not initialized");
                }
                if (idx < 0 || idx >= m_entries)
                {
                    throw new Exception("DataCache:WriteCache: Invalid index");
                }

                // Position within file
                m_cache.Position = m_cachePos + (idx * Increment);
                minkus = m_cache.ReadPString(Width);
                seq = m_cache.ReadInteger();

                success = true;
            }
            catch (Exception x)
            {
                errorText = "ReadCache error:" + x.Message;
            }

            return success;
        }

        // Add a dir entry
        public bool AddCache(string minkus, int seq)
        {
            // Appends at the slot just past the current count and raises the count in memory. The
            // header keeps the old count until EndCache runs.
            bool success = false;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                if (null == m_cache || !m_cache.Opened)
                {
                    throw new Exception("DataCache:WriteCache: Cache not initialized");
                }

                // Sequences are limited here to 0 through 999999, a narrower range than WriteCache
                // allows.
                if (minkus.Length != Width || seq < 0 || seq > 999999)
                {
                    throw new Exception("DataCache:WriteCache: Min data isn't 15 wide or seq is invalid");
                }

                // With 2 records stored, the new record goes to m_cachePos + 38 and the count
                // becomes 3.
                m_cache.Position = m_cachePos + (m_entries * Increment);
                m_cache.WritePString(minkus, false);
                m_cache.WriteInteger(seq);
                m_entries++;

                success = true;
            }
            catch (Exception x)
            {
                errorText = "AddCache error:" + x.Message;
            }
            return success;
        }

        // Remove a dir entry
        public bool RemoveCache()
        {
            // Drops only the last record, and only from the in-memory count; its bytes stay in the
            // file. When the count is already zero, the call still succeeds and changes nothing.
            bool success = false;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                if (null == m_cache || !m_cache.Opened)
                {
                    throw new Exception("DataCache:WriteCache: Cache not initialized");
                }

                if (m_entries != 0)
                    m_entries--;
                
                success = true;
            }
            catch (Exception x)
            {
                errorText = "RemoveCache error:" + x.Message;
            }
            return success;
        }

        // Complete updating a cache
        public bool EndCache()
        {
            // Must be called after AddCache, RemoveCache or a change to Entries so that the header
            // count matches the records that are meant to be used.
            bool success = false;

            // Clear any error condition
            errorText = String.Empty;
            try
            {
                if (null == m_cache || !m_cache.Opened)
                {
                    throw new Exception("DataCache:WriteCache: Cache not initialized");
                }

                m_cache.Position = m_cacheStart;
                m_cache.WriteInteger(m_entries);

                success = true;
            }
            catch (Exception x)
            {
                errorText = "EndCache error:" + x.Message;
            }

            return success;
        }

        /// <summary>
        /// Scans linearly from the first record and returns the first matching index. A result of
        /// -1 means either no match or a failed read, and ErrorMessage is set only when a read
        /// failed.
        /// </summary>
        public int FindCacheIndex(string minkus, int seqNum)
        {
            string curMinkus;
            int curSeqNum;

            for (int i = 0; i < m_entries; i++)
            {
                if (!ReadCache(i, out curMinkus, out curSeqNum))
                    return -1;

                if (minkus.Equals(curMinkus) && seqNum.Equals(curSeqNum))
                    return i;
            }

            return -1;
        }

        // Sort by minkus, then seq num, primary entries first
        private class MergeDataComparer : IComparer<MergeData>
        {
            public MergeDataComparer()
            {
            }

            /// <summary>
            /// When key and sequence are equal, the first-list record sorts ahead. The Add, Combine
            /// and Subtract passes rely on this order.
            /// </summary>
            public int Compare(MergeData c1, MergeData c2)
            {
                if (c1.Minkus.Equals(c2.Minkus))
                {
                    if (c1.SeqNum == c2.SeqNum)
                    {
                        if (c1.Primary == c2.Primary)
                            return 0;
                        if (c1.Primary)
                            return -1;
                        return 1;
                    }
                    return c1.SeqNum - c2.SeqNum;
                }
                // Keys that differ are ordered by String.Compare, which is culture-sensitive by
                // default.
                return String.Compare(c1.Minkus, c2.Minkus);
            }
        }

        // Sort primary entries first, then by original index
        private class MergeIndexComparer : IComparer<MergeData>
        {
            public MergeIndexComparer()
            {
            }

            public int Compare(MergeData c1, MergeData c2)
            {
                if (c1.Primary != c2.Primary)
                {
                    if (c1.Primary)
                        return -1;
                    return 1;
                }
                // Index is a non-negative position within one file, so the difference cannot
                // overflow.
                return c1.Index - c2.Index;
            }
        }

        /// <summary>
        /// Holds one record's key, its sequence, its position in its source file, which list it
        /// came from and its removal flag during a merge.
        /// </summary>
        public struct MergeData
        {
            public string Minkus;
            public int SeqNum;
            public int Index;
            public bool Primary;
            public bool Remove;
        }

        /// <summary>
        /// Replace copies the first list. Add combines both lists, dropping records repeated in
        /// sequence order. Combine keeps first-list records that also appear in the second list.
        /// Subtract keeps first-list records that are absent from the second list.
        /// </summary>
        public enum MergeMethod : int
        {
            Replace = 0,
            Add = 1,
            Combine = 2,
            Subtract = 3,
        }
    }
}
