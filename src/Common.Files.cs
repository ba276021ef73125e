/*
 * Static helpers on the shared Common class, grouped around price names, version numbers, rx
 * availability, the patch file and file handling. ReadPatchFile and WritePatchFile go through a
 * DataStore field by field in one fixed order, so the reader must mirror the writer exactly.
 * SafeDelete clears read-only and hidden attributes before deleting, and most other file helpers
 * build on it: the copy and move helpers, WritePatchFile, SaveListToFile and ClearDir. Errors are
 * mostly caught and turned into a false return or a message string rather than thrown, except in
 * TranslatePrice.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.IO;
using System.Data.SqlServerCe;

namespace SyvoTo
{
    // these are global functions to all of the program
    public static partial class Common
    {
        /// <summary>
        /// Maps a price name to its PriceSource value through the switch. Every case assigns a
        /// value and the default throws with the unmatched name appended to EzsInvalidPrice, so the
        /// Unknown starting value is never returned.
        /// </summary>
        public static Constants.PriceSource TranslatePrice(string value)
        {
            Constants.PriceSource result = SyvoTo.Constants.PriceSource.Unknown;
            switch (value) // these constants match price names
            {
                // basic prices
                case Constants.Price_Mint:           result = SyvoTo.Constants.PriceSource.Mint; break;
                case Constants.Price_Used:           result = SyvoTo.Constants.PriceSource.Used; break;
                // plate block 
                case Constants.Price_PlateMint:      result = SyvoTo.Constants.PriceSource.PlateBlockMint; break;
                case Constants.Price_PlateUsed:      result = SyvoTo.Constants.PriceSource.PlateBlockUsed; break;
                // line pair
                case Constants.Price_LPMint:         result = SyvoTo.Constants.PriceSource.LinePairMint; break;
                case Constants.Price_LPUsed:         result = SyvoTo.Constants.PriceSource.LinePairUsed; break;
                // misc
                case Constants.Price_FDC:            result = SyvoTo.Constants.PriceSource.FDC; break;
                case Constants.Price_Sheet:          result = SyvoTo.Constants.PriceSource.MintSheet; break;
                case Constants.Price_Custom1:        result = SyvoTo.Constants.PriceSource.Extra1; break;
                case Constants.Price_Custom2:        result = SyvoTo.Constants.PriceSource.Extra2; break;
                case Constants.Price_Custom3:        result = SyvoTo.Constants.PriceSource.Extra3; break;
                case Constants.Price_Custom4:        result = SyvoTo.Constants.PriceSource.Extra4; break;
                // Price_None maps to PriceSource.None, which is kept apart from Unknown; an
                // unmatched name throws instead of giving either one.
                case Constants.Price_None:          result = SyvoTo.Constants.PriceSource.None; break;

                default :
                    throw new Exception(Constants.EzsInvalidPrice + value);
            }
            return result;
        }

        /// <summary>
        /// A zero in a requirement means that bound is not set, and all four zero accepts any
        /// version. The min and max pairs are compared as major first, then minor only when the
        /// majors are equal. Example with min 2.5 and max 3.0: version 2.4 fails because minor 4
        /// &lt; 5, 2.9 passes, and 3.1 fails because major equals 3 and minor 1 &gt; 0. A higher
        /// major passes the minimum whatever its minor, e.g. 3.0 against a minimum of 2.5.
        /// </summary>
        public static bool ValidVersion(short minMajorReq, short maxMajorReq, short minMinorReq, short maxMinorReq, short major, short minor)
        {
            // check if required min or max constraint have been specified exit true if no contraint set
            if ( (minMajorReq == 0) && (maxMajorReq == 0) && (minMinorReq == 0) && (maxMinorReq == 0))
            {
                return true;
            }
            // check if we are to check the minimum, then major must be >= min major
            else if ( (minMajorReq != 0) || (minMinorReq != 0) )
            {
                // A lower major fails outright; an equal major falls through to the minor test
                // below.
                if ( major < minMajorReq )
                {
                    return false;
                }
                // we must be greater at this point on the major so if the minor required value
                // is greater than one then the passed in minor version is invalid
                if ( major == minMajorReq)
                {
                    if (minor < minMinorReq)
                    {
                        return false;
                    }
                }
            }
            // now check max.
            if ((maxMajorReq != 0) || (maxMinorReq != 0))
            {
                // The max pair is checked whenever either of its parts is nonzero, so a max of 0.5
                // (major 0) rejects every version with major 1 or above.
                if (major > maxMajorReq)
                {
                    return false;
                }
                if (major == maxMajorReq)
                {
                    if (minor > maxMinorReq)
                    {
                        return false;
                    }
                }
            }
            return true;

        } // ValidVersion

        /// <summary>
        /// Returns a raw difference rather than exactly -1, 0 or 1, so callers should only test the
        /// sign. For example 2.7 vs 2.3 gives 4, and 1.9 vs 3.0 gives -2 because only the majors
        /// are compared when they differ.
        /// </summary>
        public static int CompareVersion(short major1, short minor1, short major2, short minor2)
        {
            // returns -1  if v1 < v2
            //          0   if v1 == v2
            //          1   if v1 > v2
            if (major1 == major2)
            {
                return minor1 - minor2; 
            }
            return (major1 - major2);

        } // CompareVersion

        public static string GetPNCDetails()
        {
            return "PLACEHOLDER_PNC_DETAILS";
        }

        public static string GetGRDDetails()
        {
            return "PLACEHOLDER_GRD_DETAILS";
        }

        /// <summary>
        /// Builds a fixed prefix, then adds one of two fixed suffixes chosen by enc.
        /// </summary>
        public static string GetGRDSummary(bool enc)
        {
            StringBuilder summary = new StringBuilder();
            summary.Append("IMcWxWal.");
            if (enc)
            {
                summary.Append("oxe");
            }
            else
            {
                summary.Append("oxu");
            }
            return summary.ToString();
        }

        public static string PNBData()
        {
            return "PLACEHOLDER_PNB_DATA";
        }

        public static string PNCData()
        {
            return "PLACEHOLDER_PNC_DATA";
        }

        public static string PNBSum()
        {
            return "PLACEHOLDER_PNB_SUM";
        }

        public static string PNCSum()
        {
            return "PLACEHOLDER_PNC_SUM";
        }

        /// <summary>
        /// True as soon as any entry has FID 0, whatever its type or revision. An empty list gives
        /// false.
        /// </summary>
        public static bool CheckRX(List<Structures.FAConfig> fuList)
        {
            for (int fIndex = 0; fIndex < fuList.Count; fIndex++)
            {
                Structures.FAConfig faInfo = fuList[fIndex];
                if (faInfo.FID == 0) return true;
            }
            return false;
        }


        // this function will do a number of lookups to determine if the rx is available
        public static bool CheckRX(AppSettings.RXChecks rxType, short vid, int cid,    List<Structures.FAConfig> fuList, List<Structures.FCConfig> fcList)
        {
            // The enum is cast to short and then widened to int, so it can be compared with FID
            // and matched against FCConfig.FID below.
            int rxid = (short)rxType;

            // Only entries whose FID equals the requested id are examined, and each is tested by
            // its Type. An All entry needs only the revision, a Volume entry needs a nonzero cid
            // and a matching fcList row, and a Country entry needs cid to equal its CID. The first
            // entry that passes returns true. Every test also requires Revision >= GetRev(FID);
            // GetRev gives 1 for ids 1 to 4, so a revision-0 entry fails for those ids.
            for (int faIndex = 0; faIndex < fuList.Count; faIndex++)
            {
                Structures.FAConfig faInfo = fuList[faIndex];
                // is this even in the list?
                if ( faInfo.FID == rxid )
                {
                    // is this an all users rx might as well pass it too if the rev is good
                    if (faInfo.Type == Constants.FTCType.All)
                    {
                        if (faInfo.Revision >= GetRev(faInfo.FID) )
                        {
                            return true;
                        }
                    }       
                    // is this rx
                    if (faInfo.Type == Constants.FTCType.Volume)
                    {
                         // is this a volume rx
                        if (cid != 0)   // got a good country
                        {
                            // With no volume from the caller, the entry's own VID is used to find
                            // an fcList row for this country and rx. When both vid and the entry's
                            // VID are 0, neither volume search runs, so the entry cannot pass as a
                            // volume rx.
                            if ((vid == 0) && (faInfo.VID != 0))    // no volume in set
                            {
                                // We didn't get a volume id so let's look if this user have any volume rx for
                                // this country
                                for (int j = 0; j < fcList.Count; j++)
                                {
                                    Structures.FCConfig fcInfo = fcList[j];
                                    if ((cid == fcInfo.CID) && (faInfo.VID == fcInfo.VID) && (rxid == fcInfo.FID))
                                    {
                                        if (faInfo.Revision >= GetRev(faInfo.FID))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                            // now if we have a valid country and volume id, then we can pass that
                            // on to look thru
                            if ((vid != 0) && (cid != 0))
                            {
                                // Here the fcList row must match the caller's vid rather than the
                                // entry's VID; the entry's VID is not consulted.
                                for (int j = 0; j < fcList.Count; j++)
                                {
                                    Structures.FCConfig fcInfo = fcList[j];
                                    if ((cid == fcInfo.CID) && (vid == fcInfo.VID) && (rxid == fcInfo.FID))
                                    {
                                        if (faInfo.Revision >= GetRev(faInfo.FID))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }

                        }

                    }
                    // Is this country rx?
                    if (faInfo.Type == Constants.FTCType.Country)
                    {
                        // if it's a country then pass thru
                        if ((cid != 0) && (cid == faInfo.CID))
                        {
                            // A zero cid never passes this test, even when the entry's CID is also
                            // 0.
                            if (faInfo.Revision >= GetRev(faInfo.FID))
                            {
                                return true;
                            }
                        }
                    }
                    // this leave the general type rx's. We will instead rely on induvial call to do the right check
                    // eg Is the country updater there instead of checking for any matching country rx

                } // if rxid check
            } // for each fa check
            return false;
        } // CheckRX

        /// <summary>
        /// Revision floor used by CheckRX: ids 1 to 4 require revision 1 and any other id requires
        /// 0, so any nonnegative revision passes for those.
        /// </summary>
        public static short GetRev(short id)
        {
            if (id == 1) { return 1; }
            if (id == 2) { return 1; }
            if (id == 3) { return 1; }
            if (id == 4) { return 1; }
            return 0;
        }
        /// <summary>
        /// Same floors keyed by the RXChecks enum: the four named values give 1 and the rest give
        /// 0.
        /// </summary>
        public static short GetRev(AppSettings.RXChecks id)
        {
            if (id == AppSettings.RXChecks.WFID)    { return 1; }
            if (id == AppSettings.RXChecks.SRS)     { return 1; }
            if (id == AppSettings.RXChecks.EzScan)  { return 1; }
            if (id == AppSettings.RXChecks.Stuff)   { return 1; }
            return 0;
        }

        /// <summary>
        /// Scans back from the end for a separator, skipping one in the last position, and returns
        /// the text before it. "C:\a\b" gives "C:\a". "C:\a" gives "C:\" because the separator sits
        /// right after a drive colon at index 1. "\\server" gives "\\" because the separator is
        /// preceded by another one. "C:\a\" skips the trailing separator and gives "C:\". A path
        /// with no usable separator, including "", comes back unchanged. Index 0 is never examined
        /// because the loop stops at i &gt; 0.
        /// </summary>
        public static string GetParentPath(string path)
        {
            for (int i = path.Length - 1; i > 0; --i)
            {
                if (path[i] == Path.DirectorySeparatorChar)
                {
                    if (i != (path.Length - 1) )
                    {
                        // check if we are _sure_ its a path. a moiety of a UNC path
                        if (path[i - 1] == Path.DirectorySeparatorChar)
                        {
                            return path.Substring(0, 2);
                        }
                        else if (path[i - 1] == ':' && i - 2 == 0)
                        {
                            return path.Substring(0, 3);
                        }
                        else
                        {
                            return path.Substring(0, i);
                        }
                    }

                }
            }
            return path;
        }

    #region PatchFile functions

        // functions for handling the patch file

        public static bool ReadPatchFile(ref Structures.PatchFile patch, string patchName, string k1, string k2)
        {
            // Opens patchName as a PatchFile DataStore with keys k1 and k2 and reads every field
            // in the exact order WritePatchFile writes them. Any failure, including a failed Open,
            // is caught, the store is closed and false is returned. Fields read before the failure
            // keep their new values in patch.
            DataStore patchFile = null;
            try
            {
                patchFile = new DataStore(patchName, DataStore.StorageType.PatchFile);
                patchFile.SetVec(k1, k2, false);     // <-- we don't want a NEW password
                if (!patchFile.Open())
                {
                    throw new Exception(patchFile.ErrorMessage);
                }

                patch.UpdateVersion = patchFile.ReadInteger();
                patch.Free = patchFile.ReadBool();
                patch.Trial = patchFile.ReadBool();

                patch.MajorApp = patchFile.ReadShort();
                patch.MajorMaster = patchFile.ReadShort();
                patch.MajorCountry = patchFile.ReadShort();
                patch.MajorRequired = patchFile.ReadShort();

                patch.MinorApp = patchFile.ReadShort();
                patch.MinorMaster = patchFile.ReadShort();
                patch.MinorCountry = patchFile.ReadShort();
                patch.MinorRequired = patchFile.ReadShort();

                patch.BuildVersion = patchFile.ReadInteger();

                patch.Name = patchFile.ReadEString();
                patch.ID = patchFile.ReadInteger();
                patch.Seed = patchFile.ReadEString();
                patch.TotalCountry = patchFile.ReadInteger();
                patch.HasImages = patchFile.ReadBool();

                patch.Description = patchFile.ReadEString();
                patch.Notes = patchFile.ReadEString();
                patch.Password = patchFile.ReadEString();
                // The stored date is the moment the file was written, because WritePatchFile
                // writes DateTime.Now rather than patch.PatchDate.
                patch.PatchDate = patchFile.ReadDateTime(); 

                // These four counts set how many records each loop below reads, so they must agree
                // with what the writer emitted for the rest of the file to line up.
                patch.TotalDataStores = patchFile.ReadInteger();
                patch.TotalBuilds = patchFile.ReadInteger();
                patch.TotalFiles = patchFile.ReadInteger();
                patch.TotalTypes = patchFile.ReadInteger();


                // Lists that already exist are cleared rather than replaced, so reading into a
                // reused patch does not pile entries onto old ones.
                if (patch.StoreTypes == null)
                {
                    patch.StoreTypes = new List<DataStore.StorageType>();
                }
                else
                {
                    patch.StoreTypes.Clear();
                }
                if (patch.StoreVersions == null)
                {
                    patch.StoreVersions = new List<int>();
                }
                else
                {
                    patch.StoreVersions.Clear();
                }
                if (patch.BuildInfo == null)
                {
                    patch.BuildInfo = new List<Structures.EXEBuildInfo>();
                }
                else
                {
                    patch.BuildInfo.Clear();
                }
                if (patch.UpdateDates == null)
                {
                    patch.UpdateDates = new List<string>();
                }
                else
                {
                    patch.UpdateDates.Clear();
                }
                if (patch.UpdateTypes == null)
                {
                    patch.UpdateTypes = new List<Constants.UpdateType>();
                }
                else
                {
                    patch.UpdateTypes.Clear();
                }
                if (patch.BlobCRC == null)
                {
                    patch.BlobCRC = new List<uint>();
                }
                else
                {
                    patch.BlobCRC.Clear();
                }
                if (patch.BlobNames == null)
                {
                    patch.BlobNames = new List<string>();
                }
                else
                {
                    patch.BlobNames.Clear();
                }
                if (patch.BlobSizes == null)
                {
                    patch.BlobSizes = new List<int>();
                }
                else
                {
                    patch.BlobSizes.Clear();
                }
                // now load them all
                Structures.EXEBuildInfo bi;  // temp variable

                // Each store record is a type followed by its version, which keeps StoreTypes[i]
                // and StoreVersions[i] paired.
                for (int i = 0; i < patch.TotalDataStores; i++)
                {
                    patch.StoreTypes.Add((DataStore.StorageType)patchFile.ReadInteger());
                    patch.StoreVersions.Add(patchFile.ReadInteger());
                }

                for (int i = 0; i < patch.TotalBuilds; i++)
                {
                    // these are readonly values which really won;t be used but anyway
                    patch.BuildInfo.Add( new Structures.EXEBuildInfo ());
                    // Reading into bi and storing it back at index i gives the same result whether
                    // EXEBuildInfo is a value type or a reference type.
                    bi = patch.BuildInfo[i];    // we can load straight into this array but to be can do temp copy
                    bi.MajorApp = patchFile.ReadShort();
                    bi.MajorMaster = patchFile.ReadShort();
                    bi.MajorCountry = patchFile.ReadShort();
                    bi.MinorApp = patchFile.ReadShort();
                    bi.MinorMaster = patchFile.ReadShort();
                    bi.MinorCountry = patchFile.ReadShort();
                    bi.BuildVersion = patchFile.ReadInteger();
                    bi.MajorPart = patchFile.ReadShort();
                    bi.MinorPart = patchFile.ReadShort();
                    bi.BuildPart = patchFile.ReadShort();
                    bi.PrivatePart = patchFile.ReadShort();
                    // put the update in place
                    patch.BuildInfo[i] = bi;
                }

                // Each entry is a type followed by its date string, which keeps UpdateTypes[i]
                // paired with UpdateDates[i].
                for (int i = 0; i < patch.TotalTypes; i++)
                {
                    patch.UpdateTypes.Add((Constants.UpdateType)patchFile.ReadInteger());
                    patch.UpdateDates.Add(patchFile.ReadEString());
                }

                // finally the filenames
                for (int i = 0; i < patch.TotalFiles; i++)
                {
                    // Name, size and CRC are read per file, so the three blob lists stay parallel
                    // and equal in length.
                    patch.BlobNames.Add(patchFile.ReadEString());
                    patch.BlobSizes.Add(patchFile.ReadInteger());
                    patch.BlobCRC.Add(patchFile.ReadUint());
                }

                patchFile.Close();
                return true;
            }
            catch
            {
                // The store is closed only if it was constructed; a failure in the constructor
                // leaves patchFile null.
                if (patchFile != null)
                {
                    patchFile.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Deletes any existing file, creates a new PatchFile store and writes the fields in the
        /// order ReadPatchFile expects. The lists are indexed up to the Total counts, so each must
        /// hold at least that many entries, or indexing throws. On any failure the store is closed,
        /// the partial file is deleted and false is returned.
        /// </summary>
        public static bool WritePatchFile(ref Structures.PatchFile patch, string patchName, string k1, string k2)
        {
            DataStore patchFile = null;
            try
            {
                // If the old file cannot be removed, the throw lands in the catch below, which
                // tries the delete once more and returns false.
                if (!SafeDelete(patchName))
                {
                    throw new Exception(Constants.EzlDeleteFailUp + patchName);
                }
                

                patchFile = new DataStore(patchName, DataStore.StorageType.PatchFile);
                patchFile.SetVec(k1, k2, true);     // <-- we SHOULD be passing back a new password
                
                if (!patchFile.Create(true))
                {
                    throw new Exception(patchFile.ErrorMessage);
                }
                
                patchFile.WriteInteger(patch.UpdateVersion);
                patchFile.WriteBool(patch.Free);
                patchFile.WriteBool(patch.Trial);
                
                patchFile.WriteShort(patch.MajorApp);
                patchFile.WriteShort(patch.MajorMaster);
                patchFile.WriteShort(patch.MajorCountry);
                patchFile.WriteShort(patch.MajorRequired);

                patchFile.WriteShort(patch.MinorApp);
                patchFile.WriteShort(patch.MinorMaster);
                patchFile.WriteShort(patch.MinorCountry);
                patchFile.WriteShort(patch.MinorRequired);

                patchFile.WriteInteger(patch.BuildVersion);

                patchFile.WriteEString(patch.Name);
                patchFile.WriteInteger(patch.ID);
                patchFile.WriteEString(patch.Seed);
                patchFile.WriteInteger(patch.TotalCountry);
                patchFile.WriteBool(patch.HasImages);

                patchFile.WriteEString(patch.Description);
                patchFile.WriteEString(patch.Notes);
                patchFile.WriteEString(patch.Password);
                // patch.PatchDate itself is left untouched; only the file gets the current time.
                patchFile.WriteDateTime(System.DateTime.Now);       // current time baby

                // The counts come from the Total fields, not from the list lengths, and they
                // decide how many records the loops below write.
                patchFile.WriteInteger(patch.TotalDataStores);
                patchFile.WriteInteger(patch.TotalBuilds);
                patchFile.WriteInteger(patch.TotalFiles);
                patchFile.WriteInteger(patch.TotalTypes);
                // ok time for additional data stuff
                for (int i = 0; i < patch.TotalDataStores; i++)
                {
                    patchFile.WriteInteger((int)patch.StoreTypes[i]);
                    patchFile.WriteInteger(patch.StoreVersions[i]);
                }
                for (int i = 0; i < patch.TotalBuilds; i++)
                {
                    Structures.EXEBuildInfo ebi = patch.BuildInfo[i];
                    patchFile.WriteShort(ebi.MajorApp);
                    patchFile.WriteShort(ebi.MajorMaster);
                    patchFile.WriteShort(ebi.MajorCountry);
                    patchFile.WriteShort(ebi.MinorApp);
                    patchFile.WriteShort(ebi.MinorMaster);
                    patchFile.WriteShort(ebi.MinorCountry);
                    patchFile.WriteInteger(ebi.BuildVersion);
                    patchFile.WriteShort(ebi.MajorPart);
                    patchFile.WriteShort(ebi.MinorPart);
                    patchFile.WriteShort(ebi.BuildPart);
                    patchFile.WriteShort(ebi.PrivatePart);
                }
                for (int i = 0; i < patch.TotalTypes; i++)
                {
                    patchFile.WriteInteger((int)patch.UpdateTypes[i]);
                    patchFile.WriteEString(patch.UpdateDates[i]);
                }


                for (int i = 0; i < patch.TotalFiles; i++)
                {
                    patchFile.WriteEString(patch.BlobNames[i]);
                    patchFile.WriteInteger(patch.BlobSizes[i]);
                    patchFile.WriteUint(patch.BlobCRC[i]);
                }


                patchFile.Close();
                return true;
            }
            catch
            {
                if ( patchFile != null )
                {
                    patchFile.Close();
                }
                // The delete result does not change the outcome; false is returned either way.
                bool dr = SafeDelete(patchName);
                return false;
            }
        }

#endregion

    #region LoadSave to/from file/List

        /// <summary>
        /// Deletes the file, then writes each string as its own line in code page 1252. Exceptions
        /// are caught and the writer closed, and nothing is reported back to the caller.
        /// </summary>
        public static void SaveListToFile(string file, List<string> list)
        {
           StreamWriter stRec = null;
            try
            {
                bool DelOK = SafeDelete(file);           // we can delete the file - doesn't care if don't exit

                // Passing false replaces the content instead of appending, although the file was
                // already deleted above.
                stRec = new StreamWriter(file, false, Encoding.GetEncoding(1252));

                foreach (string line in list)
                {
                    stRec.WriteLine(line);
                }
                stRec.Close();
                stRec.Dispose();
                stRec = null;
            }
            catch
            {
               if (stRec != null)
                {
                    stRec.Close();
                    stRec.Dispose();
                    stRec = null;
                }
            }
        }

        /// <summary>
        /// Clears list, then fills it with trimmed lines, dropping empty ones and those starting
        /// with IniNote. Returns an empty string on success, or EzlLoadError followed by the
        /// exception message. Lines added before an error stay in the list.
        /// </summary>
        public static string LoadFileToList(string file, List<string> list, Constants.TextEncode encoding)
        {
            string result = string.Empty;

            StreamReader stRead = null;
            list.Clear();
            try
            {
                // There is no default case: an encoding value outside these four leaves stRead
                // null, so the Peek call throws and the method returns the load-error message.
                switch (encoding)
                {
                    case Constants.TextEncode.ANSI:
                        stRead = new StreamReader(file, Encoding.GetEncoding(1252));
                        break;
                    case Constants.TextEncode.Plain:
                        stRead = new StreamReader(file, Encoding.ASCII);
                        break;
                    case Constants.TextEncode.Unicode:
                        stRead = new StreamReader(file, Encoding.Unicode);
                        break;
                    case Constants.TextEncode.UTF8:
                        stRead = new StreamReader(file, Encoding.UTF8);
                        break;
                }
                // read a line and add to the list
                while (stRead.Peek() > 0)
                {
                    // Trimming happens before the note test, so indented note lines are dropped as
                    // well.
                    string line = stRead.ReadLine().Trim();

                    if (line.Length > 0)
                    {
                        if (!line.StartsWith(Constants.IniNote))
                        {
                            list.Add(line);
                        }
                    }
                    // empty line ignore for now, maybe use as a sepeator
                }  // end while
            }
            catch (Exception e)
            {
                result = Constants.EzlLoadError + e.Message;
            }

            // This cleanup runs after both success and the catch, because the catch does not
            // return.
            if (stRead != null)
            {
                stRead.Close();
                stRead.Dispose();
                stRead = null;
            }
            return result;
        }

    #endregion LoadSave to/from file/List

        public static string GetShortPath(string longPath)
        {
            // The builder is created with room for 260 characters, and that same size is passed as
            // the buffer length.
            StringBuilder shortPath = new StringBuilder(260);
            WinAPI.GetShortPathName(longPath, shortPath, 260);
            return shortPath.ToString();
        }

        // functions to deal with .ext type stuff

        public static string RemoveExt(string value)
        {
            // Cuts at the last '.' anywhere in the string. "a.b.txt" gives "a.b", and a dot in a
            // folder name counts when the file name has none. A dot at index 0, as in ".ini", is
            // not used, so the value comes back unchanged; "" also comes back as "".
            int i = value.Length - 1;
            // find the last . in the string
            while ( (i > 0) && (value[i] != '.' ) ) i--;

            if (i > 0)
            {
                return value.Substring( 0, i);
            }
            return value;      // what else do we do? throw 
        }
        public static string ReplaceExt(string name, string ext )
        {
            // ext should carry its own dot: ("a.txt", ".bak") gives "a.bak", and a name without an
            // extension simply has ext appended.
            return RemoveExt(name) + ext;
        }

        // file operations

        public static bool SafeMove(string source, string target)
        {
            // Copies and then deletes the source instead of calling File.Move. The target is
            // removed with File.Delete, so a read-only target throws and the method returns false.
            // If the copy works but deleting the source fails, false is returned with both files
            // present.
            try
            {
                if (!File.Exists(source))
                {
                    return false;       // could no exist?
                }
                if (File.Exists(target))
                {
                    File.Delete(target);            // force the move
                }
                
                File.Copy(source, target);
                File.Delete(source);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool SafeMove(string source, string target, out string errMessage)
        {
            errMessage = string.Empty;

            // Makes up to 4 attempts and sleeps 500 ms between them, but not after the last, so
            // the waiting adds up to 1.5 s at most. The counter only advances in the failure
            // branches. A missing source returns at once without retrying, and errMessage keeps
            // the last failure's text.
            for (int atts = 0; atts < 4; )
            {
                if (!File.Exists(source))
                {
                    errMessage = Constants.EzlMoveErr1 + source + Constants.EzlMoveErr2;
                    return false;
                }
                try
                {
                    // The SafeDelete overload returns true when the target does not exist, so only
                    // a real delete failure triggers a retry.
                    if (!SafeDelete(target, out errMessage ))
                    {
                        // this isn't matching the expected filename this
                        // forces the _????.dta in case we are "stumped
                        // on something we just moved"

                        atts++;
                        if (atts != 4)
                        {
                            System.Threading.Thread.Sleep(500);
                        }
                        continue;
                    }
                    // File.Move is used here, unlike the copy-then-delete of the overload above.
                    File.Move(source, target);
                    return true;
                }
                catch (Exception e)
                {
                    errMessage = Constants.EzlMoveAttFail + source + Constants.EzlDataTarget + target + Constants.EzlMoveException + e.Message;
                    atts++;
                    if (atts != 4)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// With overWrite the target is removed first, and a failed delete returns false. Without
        /// overWrite, an existing target returns false. A missing source also returns false.
        /// </summary>
        public static bool SafeCopy(string source, string target, bool overWrite)
        {
            try
            {
                if (!File.Exists(source))
                {
                    return false;       // This may be ok? Used for the JPG that are optional for each country.
                }
                if (overWrite == true)
                {
                    if (!Common.SafeDelete(target))
                    {
                        return false;   // could be a problem?
                    }
                }
                if (File.Exists(target))
                {
                    return false;    // Sholdn't exist
                }
                File.Copy(source, target);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same steps as SafeCopy above, but each failure leaves a message in errMessage. A failed
        /// delete passes on SafeDelete's own message.
        /// </summary>
        public static bool SafeCopy(string source, string target, bool overWrite, out string errMessage)
        {
            errMessage = string.Empty;
            
            try
            {
                if (!File.Exists(source))
                {
                    errMessage = Constants.EzlMoveErr1 + source + Constants.EzlMoveErr2;
                    return false;
                }
                if (overWrite == true)
                {
                    if (!Common.SafeDelete(target, out errMessage))
                    {
                        return false;   // could be a problem?
                    }
                }
                if (File.Exists(target) && (overWrite == false))
                {
                    errMessage = Constants.EzlMoveErr1 + target + Constants.EzlCopyErr3;
                    return false;
                }
                File.Copy(source, target);

                return true;
            }
            catch (Exception e)
            {
                errMessage = Constants.EzlCopyAttFail + source + Constants.EzlDataTarget + target + Constants.EzlMoveException + e.Message;
                return false;
            }
        }

        // this will really delete a file and remove any attributes
        public static bool SafeDelete(string fileName)
        {
            // An empty name counts as success without touching the disk, and a name with no file
            // behind it also returns true. Read-only and hidden are cleared before deleting, and
            // the file's absence is checked again afterwards.
            if ( fileName.Length == 0 ) return true;        // don't attempt to delete this 

            if (File.Exists(fileName))
            {
                // this file exists so get the attributs first
                try
                {
                    FileAttributes fA = System.IO.File.GetAttributes(fileName);
                    if ((fA & System.IO.FileAttributes.ReadOnly) != 0)
                    {
                        // we are read only so tag us writeable
                        System.IO.File.SetAttributes(fileName, fA & (~System.IO.FileAttributes.ReadOnly));
                    }
                    // fA still holds the original attributes, so this call clears ReadOnly again
                    // together with Hidden, leaving both bits off.
                    if ((fA & System.IO.FileAttributes.Hidden) != 0)
                    {
                        System.IO.File.SetAttributes(fileName, fA & ~(System.IO.FileAttributes.Hidden | System.IO.FileAttributes.ReadOnly));
                    }

                    System.IO.File.Delete(fileName);
                }
                catch
                {
                    return false;
                }
                // check it out
                if (File.Exists(fileName))
                {
                    // A file that is still present after Delete returned without an exception is
                    // reported as a failure.
                    return false;
                }
                return true;
            }
            return true;
        } // end SafeDelete
        
        
        // added to pass in a error so it will provide useful info on what file we ctoped on.
        public static bool SafeDelete(string fileName, out string errMessage)
        {
            // Same attribute clearing as the overload above, but it returns true right after
            // Delete without checking that the file is gone. On an exception it fills errMessage
            // with the file name and the exception text.
            errMessage = string.Empty;

            if (fileName.Length == 0) return true;        // don't attempt to delete this 

                if (File.Exists(fileName))
                {
                    // this file exists so get the attributs first
                    try
                    {
                        FileAttributes fA = System.IO.File.GetAttributes(fileName);
                        if ((fA & System.IO.FileAttributes.ReadOnly) != 0)
                        {
                            // we are read only so tag us writeable
                            System.IO.File.SetAttributes(fileName, fA & (~System.IO.FileAttributes.ReadOnly));
                        }
                        if ((fA & System.IO.FileAttributes.Hidden) != 0)
                        {
                            System.IO.File.SetAttributes(fileName, fA & ~(System.IO.FileAttributes.Hidden | System.IO.FileAttributes.ReadOnly));
                        }

                        System.IO.File.Delete(fileName);
                    }
                    catch (Exception e)
                    {
                        errMessage = Constants.EzlDeleteFail + fileName + Constants.EzlDeleteError  + e.Message;
                        return false;
                    }
                    return true;
                }
                return true;
        } // end SafeDelete

        /// <summary>The extension with its dot, e.g. ".ez777"; empty when there is none.</summary>
        public static string GetFileExt(string fileName)
        {
            return Path.GetExtension(fileName);
        }

        /// <summary>
        /// Deletes every file in path through SafeDelete; with subDirs the folders below it go too.
        /// False when anything is left.
        /// </summary>
        public static bool ClearDir(string path, bool subDirs)
        {
            // Stops at the first file that SafeDelete cannot remove, leaving the files after it in
            // place. Subfolders go through Directory.Delete with recursion, not through
            // SafeDelete, so their files get no attribute clearing. Any exception gives false.
            try
            {
                foreach (string file in Directory.GetFiles(path))
                {
                    if (!SafeDelete(file))
                        return false;
                }
                if (subDirs)
                {
                    foreach (string dir in Directory.GetDirectories(path))
                        Directory.Delete(dir, true);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    } // class Common
}
