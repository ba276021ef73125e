namespace SyvoTo {
    using System.IO;
    using System;

    public class FenmenixMinkus {
        private const int cFenmenix_Entry_Size = 100;
        private const int cFenmenix_Cache_List_Size = 32000;
        private int iFenmenixRecLength;
        private string stCountryName;
        private string stFenmenixDescrip_;
        private int iFenmenixEntries;
        private DataStore oFenmenixStore;
        private int iFenmenixIndex_;             // used to enumerate cache list entries
        private string errorText;
        private int iFenmenixDataOffset;
        private int iFenmenixCountOffset;
        private string stCacheFileName;

        /// <summary>
        /// basic intialization of the cache object
        /// </summary>
        public FenmenixMinkus() {
            iFenmenixIndex_ = -1;
            oFenmenixStore = null;
            iFenmenixEntries = 0;
            // 34 bytes per entry is two 15-character strings plus a 4-byte integer (15 + 15 + 4).
            // Reads, writes and appends all use this stride, so it must match what WritePString
            // with pad: false and WriteInteger actually emit.
            iFenmenixRecLength = 34;
        }

        /// <summary>
        /// The number of entries in a Minkus cache
        /// </summary>
        public int Entries {
            get {
                return iFenmenixEntries;
            }
            set {
                // Negative counts are ignored silently, and the previous value stays.
                if (value >= 0) {
                    iFenmenixEntries = value;
                }
            }
        }

        /// <summary>
        /// Error message (if any exist)
        /// </summary>
        public string ErrorMessage {
            get {
                return errorText;
            }
        }

        /// <summary>
        /// The current index of an opened Minkus cache file
        /// </summary>
        public int Index {
            get {
                return iFenmenixIndex_;
            }
            set {
                iFenmenixIndex_ = value;
            }
        }

        /// <summary>
        /// Whether or not a Minkus cache file is opened or not
        /// </summary>
        public bool Opened {
            get {
                if (oFenmenixStore == null || !oFenmenixStore.Opened) {
                    return false;
                }
                else {
                    return true;
                }
            }
        }

        /// <summary>
        /// The cache file description
        /// </summary>
        public string Description {
            get {
                return stFenmenixDescrip_;
            }
        }

        /// <summary>
        /// Current lookup cache filename
        /// </summary>
        public string FileName {
            get {
                // This returns only the name part, without the directory; it is null until a file
                // has been opened or created.
                return Path.GetFileName(stCacheFileName);
            }
        }

        /// <summary>
        /// Open a Minkus cache for reading
        /// </summary>
        /// <param name="fileName">the cache fileName</param>
        /// <param name="countryName">the country to use as a filter</param>
        /// <param name="country">the country database (not used)</param>
        /// <returns>True if opened, false if not</returns>
        public bool OpenCache(string fileName, string countryName, ref DatabaseManager country) {
            bool bResult = false;

            errorText = string.Empty;

            try {
                if (oFenmenixStore != null) {
                    if (oFenmenixStore.Opened) {
                        throw new Exception("A Minkus cache File is already opened");
                    }
                }

                if (fileName.Length == 0) {
                    throw new ArgumentException("The Minkus cache fileName cannot be blank");
                }

                if (countryName.Length == 0) {
                    throw new ArgumentException("The Country Name cannot be blank");
                }

                if (!File.Exists(fileName)) {
                    throw new ArgumentException("The cache file does not exist");
                }

                stCacheFileName = fileName;
                string FenmenixRecord = Common.StringOfChar('z', 15);
                stCountryName = countryName;

                oFenmenixStore = new DataStore(fileName, DataStore.StorageType.FenmenixCache);
                oFenmenixStore.EnableCRC = false;
                if (!oFenmenixStore.Open(mustExist: true, readOnly: true)) {
                    throw new Exception(oFenmenixStore.ErrorMessage);
                }
                // The count is at the start of the header. Its position is kept so that EndCache
                // can rewrite it after appends.
                iFenmenixCountOffset = oFenmenixStore.Position;
                iFenmenixEntries = oFenmenixStore.ReadInteger();
                string rdCountryName = oFenmenixStore.ReadPString();

                // The comparison is exact and case-sensitive; a cache built for another country is
                // refused and the store is closed in the catch.
                if (!rdCountryName.Equals(countryName)) {
                    throw new Exception("The cache country name (" + rdCountryName +
                        ") does not match the requested country (" + countryName + ")");
                }

                stFenmenixDescrip_ = oFenmenixStore.ReadPString();
                // Entry offsets are measured from here, after the country and description strings.
                iFenmenixDataOffset = oFenmenixStore.Position;

                // -1 means no entry has been enumerated yet.
                iFenmenixIndex_ = -1;
                bResult = true;
            }
            catch (Exception ex) {
                // A failed open always leaves the store closed, so Opened reports false and a
                // retry is allowed.
                if (oFenmenixStore != null) {
                    oFenmenixStore.Close();
                }
                errorText = "OpenCache: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// This is the same as the overload above, without the country database, which that
        /// overload does not use either.
        /// </summary>
        public bool OpenCache(string fileName, string countryName) {
            bool bResult = false;

            errorText = string.Empty;

            try {
                if (oFenmenixStore != null) {
                    if (oFenmenixStore.Opened) {
                        throw new Exception("A Minkus cache File is already opened");
                    }
                }

                if (fileName.Length == 0) {
                    throw new ArgumentException("The Minkus cache fileName cannot be blank");
                }

                if (countryName.Length == 0) {
                    throw new ArgumentException("The Country Name cannot be blank");
                }

                if (!File.Exists(fileName)) {
                    throw new ArgumentException("The cache file does not exist");
                }

                stCacheFileName = fileName;
                string FenmenixRecord = Common.StringOfChar('z', 15);
                stCountryName = countryName;

                oFenmenixStore = new DataStore(fileName, DataStore.StorageType.FenmenixCache);
                oFenmenixStore.EnableCRC = false;
                if (!oFenmenixStore.Open(mustExist: true, readOnly: true)) {
                    throw new Exception(oFenmenixStore.ErrorMessage);
                }
                iFenmenixCountOffset = oFenmenixStore.Position;
                iFenmenixEntries = oFenmenixStore.ReadInteger();
                string rdCountryName = oFenmenixStore.ReadPString();

                if (!rdCountryName.Equals(countryName)) {
                    throw new Exception("The cache country name (" + rdCountryName +
                        ") does not match the requested country (" + countryName + ")");
                }

                stFenmenixDescrip_ = oFenmenixStore.ReadPString();
                iFenmenixDataOffset = oFenmenixStore.Position;

                iFenmenixIndex_ = -1;
                bResult = true;
            }
            catch (Exception ex) {
                if (oFenmenixStore != null) {
                    oFenmenixStore.Close();
                }
                errorText = "OpenCache: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Create a new Minkus file cache in BINARY format
        /// </summary>
        /// <param name="fileName">filename for the cache file</param>
        /// <param name="country">filters for a particular country</param>
        /// <param name="description">a descriptive name used by programs</param>
        /// <param name="overWrite">whether to overwrite this file if it exists</param>
        /// <param name="entries">how many entries to allocate for (0=any)</param>
        /// <returns>true if created, false if not</returns>
        public bool CreateCache(string fileName, string country, string description, bool overWrite,
                                int entries) {
            bool bResult = false;
            bool created = false;
            errorText = string.Empty;

            string FenmenixRecord = Common.StringOfChar('z', 15);
            try {
                if (oFenmenixStore != null) {
                    if (oFenmenixStore.Opened) {
                        throw new Exception("A Minkus cache File is already opened");
                    }
                }
                // These fields are assigned before the other checks, so they change even when
                // creation fails; a cache that is already open keeps its own.
                stCacheFileName = fileName;
                iFenmenixEntries = entries;
                stCountryName = country;
                stFenmenixDescrip_ = description;

                if (fileName.Length == 0) {
                    throw new ArgumentException("The Minkus cache fileName cannot be blank");
                }

                if (File.Exists(fileName)) {
                    if (!overWrite) {
                        throw new Exception("The cache file already exists");
                    }
                    // When overwriting, the old file must be removed first; if that fails, nothing
                    // is created.
                    if (!Common.SafeDelete(fileName)) {
                        throw new Exception("Unable to re-create the cache file");
                    }
                }

                oFenmenixStore = new DataStore(fileName, DataStore.StorageType.FenmenixCache);
                created = true;
                oFenmenixStore.EnableCRC = false;
                // If creation or any header write fails, the catch below closes the store and
                // deletes the half-written file.
                if (!oFenmenixStore.Create(mustExist: true)) {
                    throw new Exception(oFenmenixStore.ErrorMessage);
                }
                // The count is written first so that EndCache can later seek back to this position
                // and overwrite it.
                iFenmenixCountOffset = oFenmenixStore.Position;
                oFenmenixStore.WriteInteger(iFenmenixEntries);
                oFenmenixStore.WritePString(stCountryName);
                oFenmenixStore.WritePString(stFenmenixDescrip_);

                // The data area starts after the variable-length country and description strings,
                // so it is measured here rather than computed.
                iFenmenixDataOffset = oFenmenixStore.Position;
                // Every slot is filled with 'z' placeholders and its own index as the sequence
                // number, so a created cache of N entries already holds N readable, distinct
                // records.
                for (int Ix = 0; Ix < iFenmenixEntries; Ix++) {
                    oFenmenixStore.WritePString(FenmenixRecord, pad: false);
                    oFenmenixStore.WritePString(FenmenixRecord, pad: false);
                    oFenmenixStore.WriteInteger(Ix);   // each number is unique 
                }

                bResult = true;
            }
            catch (Exception ex) {
                // Only a store and file this call created are closed and deleted; an existing
                // file that was not to be overwritten, or a cache already open, is kept.
                if (created) {
                    oFenmenixStore.Close();
                    Common.SafeDelete(fileName);
                }
                errorText = "CreateCache: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Close the current Minkus cache
        /// </summary>
        /// <param name="delete">whether to delete the cache file after closing it</param>   
        /// <returns>true if closed, false if not</returns>
        public bool CloseCache(bool delete) {
            bool bResult = false;
            errorText = string.Empty;

            try {
                // Closing with no store is treated as success.
                if (oFenmenixStore != null) {
                    oFenmenixStore.Close();
                    // Deletion uses the name from the last open or create, even if that open
                    // failed.
                    if (delete) {
                        Common.SafeDelete(stCacheFileName);
                    }

                }
                bResult = true;
            }
            catch (Exception ex) {
                errorText = "CloseCache: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// write an entry at a given index in the Minkus cache
        /// </summary>
        /// <param name="idx">current index in list</param>
        /// <param name="minkus">minkus value</param>
        /// <param name="fenmenix">fenmenix value</param>
        /// <param name="seq">sequence number (should be unique)</param>
        /// <returns>true if written, false if not</returns>
        public bool WriteCache(int idx, string minkus, string fenmenix, int seq) {
            bool bResult = false;
            errorText = string.Empty;

            try {
                // Like every public operation, this reports failure through ErrorMessage and the
                // return value rather than by throwing.
                if (oFenmenixStore == null || !oFenmenixStore.Opened) {
                    throw new Exception("The cache file is not open");
                }
                // Only indexes inside the current count are accepted, so this cannot extend the
                // file; AddCache is the way to grow it.
                if (idx < 0 || idx >= iFenmenixEntries) {
                    throw new Exception("Specified index is out of bounds");
                }
                // Both catalogue numbers must be exactly 15 characters, or the fixed 34-byte
                // stride would no longer line up with the entries that follow.
                if (minkus.Length != 15 || fenmenix.Length != 15 || seq < 0 || seq > 1000000000) {
                    throw new Exception("argument length invalid");
                }

                // Each entry sits at a fixed stride of iFenmenixRecLength bytes from the first entry,
                // so entry 3 starts at iFenmenixDataOffset + 3 * 34 = iFenmenixDataOffset + 102.
                oFenmenixStore.Position = iFenmenixDataOffset + (idx * iFenmenixRecLength);

                oFenmenixStore.WritePString(minkus, pad: false);
                oFenmenixStore.WritePString(fenmenix, pad: false);
                oFenmenixStore.WriteInteger(seq);

                bResult = true;
            }
            catch (Exception ex) {
                errorText = "WriteCache: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// read the Minkus cache array at the given index
        /// </summary>
        /// <param name="idx">index number to read</param>
        /// <param name="minkus">value filled in</param>
        /// <param name="fenmenix">value filled in</param>
        /// <param name="seq">sequence # filled in</param>
        /// <returns>true if index is read, false if not</returns>
        public bool ReadCache(int idx, out string minkus, out string fenmenix, out int seq) {
            bool bResult = false;
            errorText = string.Empty;

            // The out values are cleared first, so callers get empty strings and 0 when the read
            // fails.
            minkus = string.Empty;
            fenmenix = string.Empty;
            seq = 0;

            try {
                if (oFenmenixStore == null || !oFenmenixStore.Opened) {
                    throw new Exception("The cache file is not open");
                }
                if (idx < 0 || idx >= iFenmenixEntries) {
                    throw new Exception("Specified index is out of bounds");
                }

                oFenmenixStore.Position = iFenmenixDataOffset + (idx * iFenmenixRecLength);

                // The fixed 15-character reads mirror the unpadded 15-character writes.
                minkus = oFenmenixStore.ReadPString(15);
                fenmenix = oFenmenixStore.ReadPString(15);
                seq = oFenmenixStore.ReadInteger();

                bResult = true;
            }
            catch (Exception ex) {
                errorText = "ReadCache: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Add a single entry to the end of the Minkus cache
        /// </summary>
        /// <param name="minkus">value of minkus read</param>
        /// <param name="fenmenix">value of fenmenix read</param>
        /// <param name="seq">sequence number read</param>
        /// <returns>true if write/read operation succeeds, false if not</returns>
        public bool AddCache(string minkus, string fenmenix, int seq) {
            bool bResult = false;
            errorText = string.Empty;

            try {
                if (oFenmenixStore == null || !oFenmenixStore.Opened) {
                    throw new Exception("The cache file is not open");
                }
                // The limit on seq here is 999999, while WriteCache accepts up to 1000000000.
                // Entries passing one method's check may fail the other's.
                if (minkus.Length != 15 || fenmenix.Length != 15 || seq < 0 || seq > 999999) {
                    throw new Exception("argument length invalid");
                }

                // Appends land right after the last counted entry. The header count is not updated
                // here, so EndCache must run afterwards or a later open will not see the new
                // entries.
                oFenmenixStore.Position = iFenmenixDataOffset + (iFenmenixEntries * iFenmenixRecLength);

                oFenmenixStore.WritePString(minkus, pad: false);
                oFenmenixStore.WritePString(fenmenix, pad: false);
                oFenmenixStore.WriteInteger(seq);

                // Only the in-memory count grows here; EndCache later writes this value back into
                // the header at iFenmenixCountOffset.
                iFenmenixEntries++;

                bResult = true;
            }
            catch (Exception ex) {
                errorText = "AddCache: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Must be called after calls to AddCache() to finalize the write
        /// </summary>
        /// <returns>true if commited properly, false if not</returns>
        public bool EndCache() {
            bool bResult = false;
            errorText = string.Empty;

            try {
                if (oFenmenixStore == null || !oFenmenixStore.Opened) {
                    throw new Exception("The cache file is not open");
                }

                // This rewrites the header count in place, which keeps the count that OpenCache
                // reads in step with the entries appended by AddCache.
                oFenmenixStore.Position = iFenmenixCountOffset;
                oFenmenixStore.WriteInteger(iFenmenixEntries);

                bResult = true;
            }
            catch (Exception ex) {
                errorText = "EndCache: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// locate the index of an entry in the lookup list Minkus cache
        /// </summary>
        /// <param name="minkus">value of minkus read</param>
        /// <param name="fenmenix">value of fenmenix read</param>
        /// <param name="seqNum">sequence number read</param>
        /// <returns>index if found, -1 if not</returns>
        public int FindCacheIndex(string minkus, string fenmenix, int seqNum) {

            // This is a linear scan over all entries, one file read per entry; a read failure
            // stops the scan and returns -1 just like "not found".
            for (int i = 0; i < iFenmenixEntries; i++) {
                string minkusRd, fenmenixRd;
                int seqNumRd;

                if (!ReadCache(i, out minkusRd, out fenmenixRd, out seqNumRd)) {
                    return -1;
                }

                // All three fields must match exactly. The first matching index is returned, so
                // duplicates after it are never reported.
                if (minkus.Equals(minkusRd) && seqNum.Equals(seqNumRd) && (fenmenix.Equals(fenmenixRd))) {
                    return (i);
                }
            }

            return -1;
        }
    }
}
