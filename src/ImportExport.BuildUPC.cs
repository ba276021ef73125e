/*
 * Builds one output file from a directory of tab-separated data tables whose names start with
 * datName plus one separator character, and returns true only when every table has been written.
 * It first scans the directory to pair each recognised file with a CountryDataType in two parallel
 * lists, falling back to defaultGrades when no grades table is found. It then pre-reads the key
 * column of the SDMaster table into logLines, writes a header and the control structure, and for
 * each table writes its type code, its rows and a zero terminator. A final zero integer ends the
 * file. Problems in single cells are only logged through LogMessage. Structural problems throw;
 * they are caught, described in lastError together with the file and record number, and the
 * half-written output is deleted. The method reads and changes the shared fields lastError,
 * currentRecord, logLines and logWriter.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using Xceed.Zip;
using Embedded;

namespace SyvoTo
{
	public partial class ImportExport
	{

        #region Build UPC File
        /// <summary>
        /// Builds a UPC file out of a directory filled with dat formatted files
        /// </summary>
        /// <param name="datName">
        /// Name of .dat file
        /// </param>
        /// <param name="inPath">
        /// Directory that contains the data tables in dat format 
        /// </param>
        /// <param name="outFile">
        /// Path and Name of UPC File to produce
        /// </param>
        /// <param name="effDate">
        /// Date UPC is effective for.
        /// </param>
        /// <param name="control">
        /// Control data to be built into file
        /// </param>
        /// <param name="defaultGrades">
        /// If there is no grades file available then this string can be
        /// used to define minkus grading chart
        /// </param>
        /// <param name="utf8">
        /// Read the data tables as UTF8 instead of code page 1252
        /// </param>
        public bool BuildUPC(
            string datName,
            string inPath,
            string outFile,
            string effDate,
            Structures.ControlData control,
            string defaultGrades,
            bool utf8)
        {
            // retVal becomes true only after the final terminator is written. The cleanup after
            // the catch deletes the output whenever it is still false, so any exception inside the
            // try leaves no output file rather than a truncated one.
            bool retVal = false;
            // Cleared on entry so that a caller checking lastError after a successful call does
            // not see a message from an earlier call on the same instance.
            lastError = string.Empty;
            DataStore ds = null;
            // sl is built from datName and does every catalogue-number transformation in this
            // method (FormatFenmenix, FormatAltCatalog, Unformat). Its Error and ErrorMessage are
            // read right after a formatting call. In every section except the keyword table an
            // error is only logged, and the value it returned is still written.
            FenmenixLib sl = new FenmenixLib(datName);
            int fileIndex;
            // Declared outside the try so the cleanup after the catch can close whichever reader
            // was open when an exception interrupted the work. Each place that closes a reader
            // also sets sr back to null, so it is never closed twice.
            StreamReader sr = null;
            // The log header is written only when a logWriter is attached. It records datName with
            // a timestamp, then the input directory and output path, then a blank line. A matching
            // closing line is written at the end, whether the build succeeded or failed.
            if (logWriter != null)
            {
                logWriter.WriteLine(
                    StringTable.GetString(62975) +
                    datName +
                    StringTable.GetString(63044) +
                    GetTimestamp());
                logWriter.WriteLine(StringTable.GetString(61307) + inPath);
                logWriter.WriteLine(StringTable.GetString(61322) + outFile);
                logWriter.WriteLine();
            }
            // An old output must be gone before building. This check and throw sit outside the
            // try, so a failed delete reaches the caller as an exception instead of being turned
            // into lastError and a false return.
            if (!Common.SafeDelete(outFile))
            {
                throw new Exception(
                    StringTable.GetString(61339) +
                    outFile +
                    StringTable.GetString(61364));
            }
            // The DataStore is constructed before the try so that ds.Close after the catch always
            // has an object to close. The file is not created until ds.Create runs, and that
            // happens only after the directory scan and the SDMaster pre-check have passed.
            ds = new DataStore(outFile, DataStore.StorageType.MasterUPC);
            // The encryptionKey and initVector fields are handed to the store before anything is
            // written to it. This also sits outside the try, so a failure here propagates to the
            // caller.
            ds.SetVec(
                encryptionKey,
                initVector,
                true);
            // currentRecord is reported in lastError by the catch. It is reset here so that an
            // error before any table is read reports 0 and not a count left over from a previous
            // call.
            currentRecord = 0;
            // tmpStr serves as scratch space and also names the item being worked on, because the
            // catch puts its value into lastError. It is later set to each data file path, so a
            // failure names the file that was being read.
            string tmpStr = StringTable.GetString(61407);
            // logLines is a shared field that is filled below with every key value from the
            // SDMaster table. Clearing it first stops keys from a previous build from mixing into
            // this one.
            logLines.Clear();
            try
            {
                // fileNames and fileTypes are parallel lists: entry n of one belongs to entry n of
                // the other. The write loop walks both by the same index, so they must always be
                // appended together.
                List<string> fileNames = new List<string>();
                List<Constants.CountryDataType> fileTypes =
                    new List<Constants.CountryDataType>();
                // Get all of the files from the input directory
                DirHelper dh = new DirHelper(inPath);
                // Only files are listed, so a subdirectory whose name happens to match the prefix
                // can never be opened as a table.
                dh.OnlyFiles = true;
                // A failed directory load throws with the helper's own message. The catch turns it
                // into lastError, which at this point still carries the initial value of tmpStr.
                if (false == dh.LoadDirectory())
                {
                    throw new Exception(dh.ErrorMessage);
                }
                // Holds the path that the pre-scan opens. If more than one file matched the
                // SDMaster suffix, this keeps the last one matched, while every matching file is
                // still appended to both lists.
                string sdMaster = string.Empty;
                for (int m = 0; m < dh.TotalFiles; m++)
                {
                    // Files whose name does not begin with datName followed by the separator
                    // string are ignored, so unrelated files can share the directory.
                    tmpStr = dh.GetNameU(m);
                    if (tmpStr.StartsWith(datName + StringTable.GetString(63051)))
                    {
                        // The type suffix is taken from one character past the end of datName. For
                        // a datName of length 3, Substring(4) drops the first four characters. The
                        // suffix is then compared with Equals, which is exact and case-sensitive,
                        // so a file with an unrecognised suffix is skipped silently.
                        string fileType = tmpStr.Substring(datName.Length + 1);
                        // From here on the full path is used. It is what gets stored and later
                        // opened.
                        tmpStr = dh.GetFullName(m);
                        if (fileType.Equals(StringTable.GetString(63054)))
                        {
                            // Entries are appended in the order the directory helper lists the
                            // files, and sections are written to the output in that same order. A
                            // grades table supplied through defaultGrades always comes last.
                            fileNames.Add(tmpStr);
                            fileTypes.Add(Constants.CountryDataType.KeyWord);
                        }
                        else if (fileType.Equals(StringTable.GetString(63077)))
                        {
                            fileNames.Add(tmpStr);
                            sdMaster = tmpStr;
                            fileTypes.Add(Constants.CountryDataType.SDMaster);
                        }
                        else if (fileType.Equals(StringTable.GetString(63098)))
                        {
                            fileNames.Add(tmpStr);
                            fileTypes.Add(Constants.CountryDataType.Grades);
                        }
                        else if (fileType.Equals(StringTable.GetString(63121)))
                        {
                            fileNames.Add(tmpStr);
                            fileTypes.Add(Constants.CountryDataType.PNB);
                        }
                        else if (fileType.Equals(StringTable.GetString(63136)))
                        {
                            fileNames.Add(tmpStr);
                            fileTypes.Add(Constants.CountryDataType.PNC);
                        }
                        else if (fileType.Equals(StringTable.GetString(63151)))
                        {
                            fileNames.Add(tmpStr);
                            fileTypes.Add(Constants.CountryDataType.SPI);
                        }
                    }
                }
                // With no grades table present, defaultGrades is appended as a file name and is
                // later opened like any other table. It must therefore name an existing file, or
                // the File.Exists check in the write loop aborts the build with that name in
                // lastError.
                if (fileTypes.IndexOf(Constants.CountryDataType.Grades) < 0)
                {
                    fileTypes.Add(Constants.CountryDataType.Grades);
                    fileNames.Add(defaultGrades);
                }
                int gradesIdx =
                    fileTypes.IndexOf(Constants.CountryDataType.Grades);
                if (gradesIdx < 0)
                {
                    throw new Exception(StringTable.GetString(63166));
                }
                // The SDMaster table is required. Without it the build stops here, before
                // ds.Create has run.
                int sdMasterIndex =
                    fileTypes.IndexOf(Constants.CountryDataType.SDMaster);
                if (sdMasterIndex < 0)
                {
                    throw new Exception(StringTable.GetString(63217));
                }
                // The same encoding choice, UTF-8 or code page 1252, is repeated for every reader
                // this method opens. Changing it in one place only would make tables in one build
                // be decoded differently.
                if (utf8)
                {
                    sr = new StreamReader(sdMaster, Encoding.UTF8);
                }
                else
                {
                    sr = new StreamReader(
                        sdMaster,
                        Encoding.GetEncoding(1252));
                }
                // The first line of the SDMaster table is its header. The key column is found by
                // name, and that name is also the third entry of masterHeaders below, which maps
                // to MasterColumn.Minkus. So the keys gathered here are the raw Minkus cells.
                string line = sr.ReadLine();
                string[] lineToks = line.Split('\t');
                int keyIdx = -1;
                // Header cells are unquoted and trimmed before they are compared. The loop stops
                // at the first match, so if the name repeats, the leftmost column is used.
                for (int i = 0; i < lineToks.Length; i++)
                {
                    string colName =
                        Common.RemoveQuotes(lineToks[i]).Trim();
                    if (colName.Equals(StringTable.GetString(12277)))
                    {
                        keyIdx = i;
                        break;
                    }
                }
                if (keyIdx < 0)
                {
                    throw new Exception(StringTable.GetString(63268));
                }
                currentRecord = 0;
                // Peek returns -1 at end of stream, which ends the loop. Because the test is
                // greater than zero, a line that starts with a NUL character also ends reading.
                while (sr.Peek() > 0)
                {
                    // Blank and skipped lines still advance the counter, so currentRecord stays
                    // the data-line position below the header that an error message can point to.
                    currentRecord++;
                    line = sr.ReadLine();
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    lineToks = line.Split('\t');
                    // A row too short to reach the key column is skipped silently. A row that
                    // reaches the column but leaves it blank throws and stops the whole build.
                    if (lineToks.Length <= keyIdx)
                    {
                        continue;
                    }
                    string keyValue = Common.RemoveQuotes(lineToks[keyIdx]).Trim();
                    if (keyValue.Length == 0)
                    {
                        throw new Exception(StringTable.GetString(63381));
                    }
                    // Every key is kept, duplicates included, and the list is sorted once after
                    // the loop instead of on each insert.
                    logLines.Add(keyValue);
                }
                logLines.Sort();
                // The reader is closed and cleared before the write loop, which opens the same
                // SDMaster file again when its turn comes.
                sr.Close();
                sr.Dispose();
                sr = null;
                // The output is only created once the directory listing, the required tables and
                // the SDMaster key column have all been validated.
                if (!ds.Create(true))
                {
                    throw new Exception(ds.ErrorMessage);
                }
                // doNums is allocated once and cleared at the start of each combined price cell.
                // Its six slots hold, in order, the up to six '='-separated parts of that cell.
                decimal[] doNums = new decimal[6];
                // Both indexes are set while the SDMaster header is read, and they only serve the
                // check that the Fenmenix and Minkus columns are present.
                int fenmenixIdx = -1;
                int msIdx = -1;
                // Header layout: datName, two shorts of 1, effDate, an integer 1, then the control
                // structure. Any reader of this file must consume exactly these values in this
                // order and width before the first section type code.
                ds.WriteEString(datName);
                ds.WriteShort((short)1);
                ds.WriteShort((short)1);
                ds.WriteEString(effDate);
                ds.WriteInteger(1);
                WriteStructure(ds, ref control);
                for (
                    fileIndex = 0;
                    fileIndex < fileNames.Count;
                    fileIndex++)
                {
                    // Each pass of the loop checks that the file exists, writes the type code,
                    // opens a reader, and lets the switch write that table's rows followed by a
                    // zero terminator.
                    Constants.CountryDataType dataType = fileTypes[fileIndex];
                    string dataFileName = fileNames[fileIndex];
                    // Set before anything can fail, so a missing or malformed table is named in
                    // lastError.
                    tmpStr = dataFileName;
                    if (!File.Exists(dataFileName))
                    {
                        throw new Exception(
                            StringTable.GetString(61443) +
                            dataFileName +
                            StringTable.GetString(21));
                    }
                    // A progress event announces the section by the name of its CountryDataType
                    // before any of its rows are read.
                    indicateProgress(
                        ImportExportEventArgs.ImpExpEventType.Init,
                        StringTable.GetString(63468) + dataType.ToString());
                    // The type code comes before the section's rows, so a reader knows which
                    // record layout follows until the next zero terminator.
                    ds.WriteInteger((int)dataType);
                    if (utf8)
                    {
                        sr = new StreamReader(dataFileName, Encoding.UTF8);
                    }
                    else
                    {
                        sr = new StreamReader(
                            dataFileName,
                            Encoding.GetEncoding(1252));
                    }
                    // skipSomeFields becomes true at the first header cell that does not match.
                    // prevMinkus and prevFenmenix keep raw catalogue numbers for warning text. All
                    // three are reset for each table.
                    bool skipSomeFields = false;
                    string prevMinkus = string.Empty;
                    string prevFenmenix = string.Empty;
                    // Numbering restarts for each table, so record numbers in output and in
                    // messages are positions within their own file.
                    currentRecord = 0;
                    switch (dataType)
                    {
                        case Constants.CountryDataType.Grades:
                            {
                                // The leading lines of the grades table follow a fixed pattern.
                                // Blank lines and lines starting with the first marker string are
                                // skipped. The first other line must start with the second marker
                                // string or the build stops. The line after that marker line is
                                // read and thrown away, and only then does the header follow.
                                // currentRecord is not advanced for any of these lines, so the
                                // header counts as record 1.
                                LogMessage(StringTable.GetString(63726));
                                // Skip the leading comment lines
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    string text = Common.RemoveQuotes(
                                        line.Trim());
                                    if (text.Length == 0)
                                    {
                                        continue;
                                    }
                                    if (text.StartsWith(StringTable.GetString(3721)))
                                    {
                                        continue;
                                    }
                                    if (!text.StartsWith(StringTable.GetString(3724)))
                                    {
                                        throw new Exception(
                                            StringTable.GetString(63773));
                                    }
                                    sr.ReadLine();
                                    break;
                                }
                                // Get header fields
                                line = sr.ReadLine();
                                lineToks = line.Split('\t');
                                currentRecord++;
                                // These thirteen names must appear as the first thirteen header
                                // cells, each at the same position it has in this array.
                                string[] keywordHeaders = new string[]
                                {
                                    StringTable.GetString(20782),
                                    StringTable.GetString(63860),
                                    StringTable.GetString(63881),
                                    StringTable.GetString(63910),
                                    StringTable.GetString(63937),
                                    StringTable.GetString(63958),
                                    StringTable.GetString(63973),
                                    StringTable.GetString(63988),
                                    StringTable.GetString(64011),
                                    StringTable.GetString(20994),
                                    StringTable.GetString(64026),
                                    StringTable.GetString(64045),
                                    StringTable.GetString(64062)
                                };
                                // Important Columns
                                for (int i = 0; i < 13; i++)
                                {
                                    // Each of the first thirteen header cells is unquoted, trimmed
                                    // and looked up. Array.IndexOf must return that cell's own
                                    // position, so a correct name in the wrong column counts as a
                                    // mismatch. The loop stops at the first mismatch, and header
                                    // cells past the thirteenth are never checked.
                                    if (skipSomeFields)
                                    {
                                        break;
                                    }
                                    lineToks[i] =
                                        Common.RemoveQuotes(lineToks[i].Trim());
                                    skipSomeFields =
                                        Array.IndexOf(keywordHeaders, lineToks[i]) != i;
                                } // end of for up to valid columns
                                // For the grades table a header mismatch is fatal, unlike the PNB
                                // table where it only logs a warning.
                                if (skipSomeFields)
                                {
                                    throw new Exception(
                                        StringTable.GetString(61794));
                                }
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    currentRecord++;
                                    if (line.Trim().Length == 0)
                                    {
                                        continue;
                                    }
                                    lineToks = line.Split('\t');
                                    // Rows with fewer than thirteen cells are skipped silently,
                                    // and cells past the thirteenth are ignored. Data cells are
                                    // written as split, without trimming or quote removal.
                                    if (lineToks.Length < 13)
                                    {
                                        continue;
                                    }
                                    // Record layout: line number, then cells 0 to 12 in order.
                                    // Cells 0 to 3 and 6 are strings, 4, 5, 9 and 10 are shorts, 7
                                    // is a byte and 8, 11 and 12 are bools. Each short comes from
                                    // short.Parse, so a non-numeric cell throws and stops the
                                    // build.
                                    ds.WriteInteger(currentRecord);
                                    ds.WriteEString(
                                        StringTable.GetString(64077) + lineToks[0]);
                                    ds.WriteEString(lineToks[1]);
                                    ds.WriteEString(lineToks[2]);
                                    ds.WriteEString(lineToks[3]);
                                    ds.WriteShort(short.Parse(lineToks[4]));
                                    ds.WriteShort(short.Parse(lineToks[5]));
                                    // The prefix is added only to a non-empty cell, so an empty
                                    // cell stays empty in the output instead of becoming the
                                    // prefix alone.
                                    if (lineToks[6].Length > 0)
                                    {
                                        ds.WriteEString(
                                            StringTable.GetString(64077) + lineToks[6]);
                                    }
                                    else
                                    {
                                        ds.WriteEString(lineToks[6]);
                                    }
                                    // Common.TranslatePrice converts the text, and its result is
                                    // stored as a single byte.
                                    ds.WriteByte(
                                        (byte)Common.TranslatePrice(lineToks[7]));
                                    // A bool is true only when the cell equals the string from
                                    // StringTable entry 4066 exactly. Any other text, including
                                    // the same word in another case, is written as false.
                                    ds.WriteBool(
                                        lineToks[8].Equals(StringTable.GetString(4066)));
                                    ds.WriteShort(short.Parse(lineToks[9]));
                                    ds.WriteShort(short.Parse(lineToks[10]));
                                    ds.WriteBool(
                                        lineToks[11].Equals(StringTable.GetString(4066)));
                                    ds.WriteBool(
                                        lineToks[12].Equals(StringTable.GetString(4066)));
                                }
                                // Every record number written in any section is at least 1,
                                // because the counter is advanced before it is used. So a zero
                                // integer cannot be mistaken for a record and safely marks the end
                                // of the section.
                                ds.WriteInteger(0);
                            }
                            break;
                        case Constants.CountryDataType.SDMaster:
                            {
                                // The SDMaster header does not need a fixed order. Each non-empty
                                // header cell is mapped to a MasterColumn, and sdeKeyControl[i]
                                // then tells what data column i holds. An unknown name stops the
                                // build.
                                LogMessage(StringTable.GetString(64767));
                                // Get header fields
                                line = sr.ReadLine();
                                currentRecord++;
                                lineToks = line.Split('\t');
                                List<ImportExport.MasterColumn> sdeKeyControl =
                                    new List<ImportExport.MasterColumn>();
                                ImportExport.EncMaster upcData =
                                    new ImportExport.EncMaster();
                                StringCollection minkusSeen = new StringCollection();
                                StringCollection scottsSeen = new StringCollection();
                                // masterHeaders and masterColumns are parallel arrays of 35
                                // entries each. The name at position n of the first is read into
                                // the field at position n of the second, so both must keep the
                                // same length and order.
                                string[] masterHeaders = new string[]
                                {
                                    StringTable.GetString(8447),
                                    StringTable.GetString(64824),
                                    StringTable.GetString(12277),
                                    StringTable.GetString(8621),
                                    StringTable.GetString(8534),
                                    StringTable.GetString(64845),
                                    StringTable.GetString(8603),
                                    StringTable.GetString(64852),
                                    StringTable.GetString(8541),
                                    StringTable.GetString(64903),
                                    StringTable.GetString(20771),
                                    StringTable.GetString(64912),
                                    StringTable.GetString(64919),
                                    StringTable.GetString(64926),
                                    StringTable.GetString(64933),
                                    StringTable.GetString(64938),
                                    StringTable.GetString(64951),
                                    StringTable.GetString(64964),
                                    StringTable.GetString(64985),
                                    StringTable.GetString(64994),
                                    StringTable.GetString(13412),
                                    StringTable.GetString(13469),
                                    StringTable.GetString(13526),
                                    StringTable.GetString(65003),
                                    StringTable.GetString(65022),
                                    StringTable.GetString(65045),
                                    StringTable.GetString(65072),
                                    StringTable.GetString(65097),
                                    StringTable.GetString(65122),
                                    StringTable.GetString(65147),
                                    StringTable.GetString(65172),
                                    StringTable.GetString(65195),
                                    StringTable.GetString(65212),
                                    StringTable.GetString(65229),
                                    StringTable.GetString(65246)
                                };
                                ImportExport.MasterColumn[] masterColumns =
                                    new ImportExport.MasterColumn[]
                                {
                                    ImportExport.MasterColumn.Fenmenix,
                                    ImportExport.MasterColumn.FenmenixMixed,
                                    ImportExport.MasterColumn.Minkus,
                                    ImportExport.MasterColumn.Year,
                                    ImportExport.MasterColumn.DOI,
                                    ImportExport.MasterColumn.D_C,
                                    ImportExport.MasterColumn.Perf,
                                    ImportExport.MasterColumn.Mint_Used_FDC_PBV_PBS_MSV,
                                    ImportExport.MasterColumn.H2O,
                                    ImportExport.MasterColumn.Desc,
                                    ImportExport.MasterColumn.Image,
                                    ImportExport.MasterColumn.Wid,
                                    ImportExport.MasterColumn.Hgt,
                                    ImportExport.MasterColumn.NH,
                                    ImportExport.MasterColumn.MV,
                                    ImportExport.MasterColumn.MNHV_R,
                                    ImportExport.MasterColumn.NO_NHV,
                                    ImportExport.MasterColumn.QTY_Issued,
                                    ImportExport.MasterColumn.LPMV,
                                    ImportExport.MasterColumn.LPUV,
                                    ImportExport.MasterColumn.Image2,
                                    ImportExport.MasterColumn.Image3,
                                    ImportExport.MasterColumn.Image4,
                                    ImportExport.MasterColumn.FDC_Image,
                                    ImportExport.MasterColumn.MSheet_Size,
                                    ImportExport.MasterColumn.PB_Used_Value,
                                    ImportExport.MasterColumn.Extra_Price1,
                                    ImportExport.MasterColumn.Extra_Price2,
                                    ImportExport.MasterColumn.Extra_Price3,
                                    ImportExport.MasterColumn.Extra_Price4,
                                    ImportExport.MasterColumn.Design_Type,
                                    ImportExport.MasterColumn.Alt_Cat1,
                                    ImportExport.MasterColumn.Alt_Cat2,
                                    ImportExport.MasterColumn.Alt_Cat3,
                                    ImportExport.MasterColumn.Alt_Cat4
                                };
                                // Important Columns
                                for (int i = 0; i < lineToks.Length; i++)
                                {
                                    // Blank header cells are skipped without adding an entry.
                                    // Positions in sdeKeyControl therefore line up with data
                                    // columns only when no blank header cell comes before a named
                                    // one. If a name repeats, both columns map to the same field,
                                    // and the rightmost cell's value wins.
                                    lineToks[i] = Common.RemoveQuotes(
                                        lineToks[i].Trim());
                                    if (lineToks[i].Length == 0)
                                    {
                                        continue;
                                    }
                                    int col = Array.IndexOf(masterHeaders, lineToks[i]);
                                    if (col < 0)
                                    {
                                        throw new Exception(
                                            StringTable.GetString(65263) + lineToks[i]);
                                    }
                                    sdeKeyControl.Add(masterColumns[col]);
                                } // end of for up to valid columns
                                // A header made up only of blank cells yields no columns at all
                                // and stops the build.
                                if (sdeKeyControl.Count == 0)
                                {
                                    throw new Exception(
                                        StringTable.GetString(65326));
                                }
                                // Both the Fenmenix and Minkus columns must be present.
                                for (int i = 0; i < sdeKeyControl.Count; i++)
                                {
                                    if (sdeKeyControl[i] ==
                                        ImportExport.MasterColumn.Fenmenix)
                                    {
                                        fenmenixIdx = i;
                                    }
                                    if (sdeKeyControl[i] ==
                                        ImportExport.MasterColumn.Minkus)
                                    {
                                        msIdx = i;
                                    }
                                }
                                if (fenmenixIdx < 0 || msIdx < 0)
                                {
                                    throw new Exception(
                                        StringTable.GetString(65369));
                                }
                                // Each data row is handled in four steps: reset every field, fill
                                // fields from the cells, run the cross-column checks, and write
                                // one fixed-layout record.
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    currentRecord++;
                                    if (line.Trim().Length == 0)
                                    {
                                        continue;
                                    }
                                    // The same EncMaster is reused for every row, so every field
                                    // is reset first. Otherwise a value from the previous row
                                    // would carry into a row that leaves that column blank.
                                    // FenmenixPlain is not reset here. It is set only when the Fenmenix
                                    // column is read.
                                    upcData.Alt_Cat1 = string.Empty;
                                    upcData.Alt_Cat2 = string.Empty;
                                    upcData.Alt_Cat3 = string.Empty;
                                    upcData.Alt_Cat4 = string.Empty;
                                    upcData.D_C = string.Empty;
                                    upcData.Desc = string.Empty;
                                    upcData.Design_Type = string.Empty;
                                    upcData.DOI = string.Empty;
                                    upcData.Extra_Price1 = 0;
                                    upcData.Extra_Price2 = 0;
                                    upcData.Extra_Price3 = 0;
                                    upcData.Extra_Price4 = 0;
                                    upcData.FDC_Image = string.Empty;
                                    upcData.H2O = string.Empty;
                                    upcData.Hgt = 0;
                                    upcData.Image = string.Empty;
                                    upcData.Image2 = string.Empty;
                                    upcData.Image3 = string.Empty;
                                    upcData.Image4 = string.Empty;
                                    upcData.LPMV = 0;
                                    upcData.LPUV = 0;
                                    upcData.Minkus = string.Empty;
                                    upcData.MNHV_R = 0;
                                    upcData.MSheet_Size = 0;
                                    upcData.MV = string.Empty;
                                    upcData.NH = 0;
                                    upcData.NO_NHV = false;
                                    upcData.PB_Used_Value = 0;
                                    upcData.PBSize = 0;
                                    upcData.Perf = string.Empty;
                                    upcData.QTY_Issued = 0;
                                    upcData.Fenmenix = string.Empty;
                                    upcData.FenmenixMixed = string.Empty;
                                    upcData.ValueFDC = 0;
                                    upcData.ValueMint = 0;
                                    upcData.ValueMS = 0;
                                    upcData.ValuePB = 0;
                                    upcData.ValueUsed = 0;
                                    upcData.Wid = 0;
                                    upcData.Year = string.Empty;
                                    // Cells past the last header column are ignored because of the
                                    // break below. A row with fewer cells than the header leaves
                                    // the remaining fields at their reset values.
                                    lineToks = line.Split('\t');
                                    for (int i = 0; i < lineToks.Length; i++)
                                    {
                                        if (i >= sdeKeyControl.Count)
                                        {
                                            break;
                                        }
                                        // ps = preprocessed string
                                        string ps =
                                            Common.RemoveQuotes(lineToks[i].Trim());
                                        // Text columns are stored as the unquoted, trimmed cell.
                                        // Numeric columns go through the Common.Str2 helpers, each
                                        // of which is given the column's enum name along with the
                                        // text.
                                        switch (sdeKeyControl[i])
                                        {
                                            case ImportExport.MasterColumn.Fenmenix:
                                            case ImportExport.MasterColumn.Minkus:
                                                {
                                                    // Fenmenix and Minkus share the same formatting
                                                    // through sl.FormatFenmenix. They differ only in
                                                    // which raw holder and which field receive the
                                                    // value.
                                                    if (sdeKeyControl[i] == ImportExport.MasterColumn.Fenmenix)
                                                    {
                                                        // The raw number is kept in prevFenmenix or prevMinkus
                                                        // for the warning messages below, before formatting
                                                        // changes it.
                                                        prevFenmenix = ps;
                                                        upcData.FenmenixPlain = ps;
                                                    }
                                                    else
                                                    {
                                                        prevMinkus = ps;
                                                    }
                                                    // The formatted value is stored even when sl reports
                                                    // an error; the error is only logged.
                                                    ps = sl.FormatFenmenix(ps, false);
                                                    if (sl.Error)
                                                    {
                                                        LogMessage(sl.ErrorMessage);
                                                    }
                                                    if (sdeKeyControl[i] == ImportExport.MasterColumn.Fenmenix)
                                                    {
                                                        upcData.Fenmenix = ps;
                                                    }
                                                    else
                                                    {
                                                        upcData.Minkus = ps;
                                                    }
                                                }
                                                break;
                                            case ImportExport.MasterColumn.FenmenixMixed:
                                                // FenmenixMixed is stored as written, without
                                                // formatting, because it is later compared with the
                                                // raw Fenmenix value in FenmenixPlain.
                                                upcData.FenmenixMixed = ps;
                                                break;
                                            case ImportExport.MasterColumn.D_C:
                                                upcData.D_C = ps;
                                                break;
                                            case ImportExport.MasterColumn.Year:
                                                upcData.Year = ps;
                                                break;
                                            case ImportExport.MasterColumn.Desc:
                                                upcData.Desc = ps;
                                                break;
                                            case ImportExport.MasterColumn.Design_Type:
                                                upcData.Design_Type = ps;
                                                break;
                                            case ImportExport.MasterColumn.DOI:
                                                upcData.DOI = ps;
                                                break;
                                            case ImportExport.MasterColumn.Extra_Price1:
                                                upcData.Extra_Price1 =
                                                    Common.Str2Price(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.Extra_Price2:
                                                upcData.Extra_Price2 =
                                                    Common.Str2Price(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.Extra_Price3:
                                                upcData.Extra_Price3 =
                                                    Common.Str2Price(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.Extra_Price4:
                                                upcData.Extra_Price4 =
                                                    Common.Str2Price(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.FDC_Image:
                                                upcData.FDC_Image = ps;
                                                break;
                                            case ImportExport.MasterColumn.H2O:
                                                upcData.H2O = ps;
                                                break;
                                            case ImportExport.MasterColumn.Hgt:
                                                upcData.Hgt =
                                                    Common.Str2Double(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.Image:
                                                upcData.Image = ps;
                                                break;
                                            case ImportExport.MasterColumn.Image2:
                                                upcData.Image2 = ps;
                                                break;
                                            case ImportExport.MasterColumn.Image3:
                                                upcData.Image3 = ps;
                                                break;
                                            case ImportExport.MasterColumn.Image4:
                                                upcData.Image4 = ps;
                                                break;
                                            case ImportExport.MasterColumn.LPMV:
                                                upcData.LPMV =
                                                    Common.Str2Price(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.LPUV:
                                                upcData.LPUV =
                                                    Common.Str2Price(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.MNHV_R:
                                                upcData.MNHV_R =
                                                    Common.Str2Short(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.NH:
                                                upcData.NH =
                                                    Common.Str2Short(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.NO_NHV:
                                                upcData.NO_NHV =
                                                    Common.Str2Bool(ps, sdeKeyControl[i].ToString());
                                                break;
                                            // MV is accepted only when it is empty or equals one
                                            // of two fixed strings. Any other value logs a warning
                                            // and leaves MV empty from the reset.
                                            case ImportExport.MasterColumn.MV:
                                                {
                                                    if (ps.Equals(StringTable.GetString(4066)) ||
                                                        ps.Equals(StringTable.GetString(4157)) ||
                                                        ps.Length == 0)
                                                    {
                                                        upcData.MV = ps;
                                                    }
                                                    else
                                                    {
                                                        LogMessage(StringTable.GetString(65638));
                                                    }
                                                }
                                                break;
                                            case ImportExport.MasterColumn.Perf:
                                                upcData.Perf = ps;
                                                break;
                                            case ImportExport.MasterColumn.MSheet_Size:
                                                upcData.MSheet_Size =
                                                    Common.Str2Short(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.PB_Used_Value:
                                                upcData.PB_Used_Value =
                                                    Common.Str2Price(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.QTY_Issued:
                                                upcData.QTY_Issued =
                                                    Common.Str2Long(ps, sdeKeyControl[i].ToString());
                                                break;
                                            case ImportExport.MasterColumn.Wid:
                                                upcData.Wid =
                                                    Common.Str2Double(ps, sdeKeyControl[i].ToString());
                                                break;
                                            // The combined cell holds up to six '='-separated
                                            // parts: mint, used, FDC, PB, PB size and MS value.
                                            // For example, "1.50=0.75==3.00=8=12" gives Mint 1.50,
                                            // Used 0.75, FDC 0 (empty part), PB 3.00, PBSize 8 and
                                            // MS 12. A part count outside 2 to 6 only logs a
                                            // warning.
                                            case ImportExport.MasterColumn.Mint_Used_FDC_PBV_PBS_MSV:
                                                {
                                                    for (int ii = 0; ii < doNums.Length; ii++)
                                                    {
                                                        doNums[ii] = 0;
                                                    }
                                                    string[] prices = ps.Split('=');
                                                    if (prices.Length < 2 || prices.Length > 6)
                                                    {
                                                        LogMessage(StringTable.GetString(65482));
                                                    }
                                                    for (int ii = 0; ii < prices.Length; ii++)
                                                    {
                                                        ps = prices[ii].Trim();
                                                        if (ps.Length != 0)
                                                        {
                                                            // decimal.Parse uses the current culture, so the
                                                            // decimal separator it accepts depends on the
                                                            // machine running the build. A non-numeric part
                                                            // throws and stops the build.
                                                            doNums[ii] = decimal.Parse(ps);
                                                        }
                                                        // The fifth part is a count. A comma or a dot in it
                                                        // logs a warning, and the part is still parsed and
                                                        // then truncated when cast to short, so 4.7 becomes
                                                        // 4.
                                                        if (4 == ii)
                                                        {
                                                            // check for weirdo
                                                            if (-1 != prices[ii].IndexOf(',') || -1 != prices[ii].IndexOf('.'))
                                                            {
                                                                LogMessage(StringTable.GetString(65579));
                                                            }
                                                        }
                                                    }
                                                    upcData.ValueMint = doNums[0];
                                                    upcData.ValueUsed = doNums[1];
                                                    upcData.ValueFDC = doNums[2];
                                                    upcData.ValuePB = doNums[3];
                                                    upcData.ValueMS = doNums[5];
                                                    if (doNums[4] > 0)
                                                    {
                                                        upcData.PBSize = (short)doNums[4];
                                                    }
                                                    // PBSize is 0 after the reset. A row whose fifth
                                                    // part is missing, empty, zero or negative therefore
                                                    // gets 4. A row whose header has no combined column
                                                    // never enters this case and keeps 0.
                                                    if (upcData.PBSize == 0)
                                                    {
                                                        upcData.PBSize = 4;
                                                    }
                                                }
                                                break;
                                            case ImportExport.MasterColumn.Alt_Cat1:
                                                {
                                                    // The four Alt_Cat cases differ only in the
                                                    // catalogue number passed to sl.FormatAltCatalog, 1
                                                    // to 4, and the field that receives the result.
                                                    if (sdeKeyControl[i] == ImportExport.MasterColumn.Alt_Cat1)
                                                    {
                                                        string tmp = sl.FormatAltCatalog(1, ps);
                                                        ps = tmp;
                                                    }
                                                    if (sl.Error)
                                                    {
                                                        LogMessage(sl.ErrorMessage);
                                                    }
                                                    upcData.Alt_Cat1 = ps;
                                                }
                                                break;
                                            case ImportExport.MasterColumn.Alt_Cat2:
                                                {
                                                    if (sdeKeyControl[i] == ImportExport.MasterColumn.Alt_Cat2)
                                                    {
                                                        string tmp = sl.FormatAltCatalog(2, ps);
                                                        ps = tmp;
                                                    }
                                                    if (sl.Error)
                                                    {
                                                        LogMessage(sl.ErrorMessage);
                                                    }
                                                    upcData.Alt_Cat2 = ps;
                                                }
                                                break;
                                            case ImportExport.MasterColumn.Alt_Cat3:
                                                {
                                                    if (sdeKeyControl[i] == ImportExport.MasterColumn.Alt_Cat3)
                                                    {
                                                        string tmp = sl.FormatAltCatalog(3, ps);
                                                        ps = tmp;
                                                    }
                                                    if (sl.Error)
                                                    {
                                                        string log = sl.ErrorMessage;
                                                        LogMessage(log);
                                                    }
                                                    upcData.Alt_Cat3 = ps;
                                                }
                                                break;
                                            case ImportExport.MasterColumn.Alt_Cat4:
                                                {
                                                    if (sdeKeyControl[i] == ImportExport.MasterColumn.Alt_Cat4)
                                                    {
                                                        string tmp =
                                                            sl.FormatAltCatalog(4, ps);
                                                        ps = tmp;
                                                    }
                                                    if (sl.Error)
                                                    {
                                                        LogMessage(sl.ErrorMessage);
                                                    }
                                                    upcData.Alt_Cat4 = ps;
                                                }
                                                break;
                                        }
                                    }
                                    // FenmenixPlain and FenmenixMixed are compared
                                    // case-insensitively to decide whether to warn, but Mixed is
                                    // cleared only on an exact match. With plain "12a" and mixed
                                    // "12A" there is no warning, and Mixed is kept.
                                    if (upcData.Fenmenix.Length > 0)
                                    {
                                        if (upcData.FenmenixMixed.Length > 0)
                                        {
                                            if (string.Compare(upcData.FenmenixPlain, upcData.FenmenixMixed, true) != 0)
                                            {
                                                string blob = StringTable.GetString(65701)
                                                    + upcData.FenmenixPlain
                                                    + StringTable.GetString(65718)
                                                    + upcData.FenmenixMixed
                                                    + StringTable.GetString(65757);
                                                LogMessage(blob);
                                            }
                                            // If they're the same don't set it
                                            if (upcData.FenmenixMixed.Equals(upcData.FenmenixPlain))
                                            {
                                                upcData.FenmenixMixed = string.Empty;
                                            }
                                        }
                                    }
                                    // Duplicates are checked on the formatted values and only
                                    // produce a warning; both rows are still written. An empty
                                    // value is added to the lists too, so a second row with an
                                    // empty Minkus also triggers the warning.
                                    if (minkusSeen.IndexOf(upcData.Minkus) >= 0)
                                    {
                                        string blob = StringTable.GetString(65784)
                                            + prevMinkus
                                            + StringTable.GetString(65811);
                                        LogMessage(blob);
                                    }
                                    if (scottsSeen.IndexOf(upcData.Fenmenix) >= 0)
                                    {
                                        string blob = StringTable.GetString(65836)
                                            + prevFenmenix
                                            + StringTable.GetString(65811);
                                        LogMessage(blob);
                                    }
                                    minkusSeen.Add(upcData.Minkus);
                                    scottsSeen.Add(upcData.Fenmenix);
                                    // Type of display controlled by only one of Mixed - Perf or NH-NHV0-MNHV
                                    if ((upcData.NH != 0 && (upcData.MNHV_R != 0 || upcData.NO_NHV)) ||
                                        (upcData.NO_NHV && (upcData.NH != 0 || upcData.MNHV_R != 0)) ||
                                        (upcData.MNHV_R != 0 && (upcData.NO_NHV || upcData.NH != 0)))
                                    {
                                        string blob = StringTable.GetString(65861) + prevFenmenix;
                                        LogMessage(blob);
                                    }
                                    // The record is written in a fixed field order that does not
                                    // depend on the header's column order. Any reader has to
                                    // follow this exact sequence of types.
                                    ds.WriteInteger(currentRecord);
                                    ds.WriteEString(upcData.Alt_Cat1);
                                    ds.WriteEString(upcData.Alt_Cat2);
                                    ds.WriteEString(upcData.Alt_Cat3);
                                    ds.WriteEString(upcData.Alt_Cat4);
                                    ds.WriteEString(upcData.D_C);
                                    ds.WriteEString(upcData.Desc);
                                    ds.WriteEString(upcData.Design_Type);
                                    ds.WriteEString(upcData.DOI);
                                    ds.WriteDecimal(upcData.Extra_Price1);
                                    ds.WriteDecimal(upcData.Extra_Price2);
                                    ds.WriteDecimal(upcData.Extra_Price3);
                                    ds.WriteDecimal(upcData.Extra_Price4);
                                    ds.WriteEString(upcData.FDC_Image);
                                    ds.WriteEString(upcData.H2O);
                                    ds.WriteDouble(upcData.Hgt);
                                    // An empty Image is filled from sl.Unformat of the formatted
                                    // Minkus value. A non-empty one that ends in either of two
                                    // suffixes, compared in upper case, loses its last four
                                    // characters. Image2 to Image4 and FDC_Image are written
                                    // unchanged.
                                    if (0 == upcData.Image.Length)
                                    {
                                        upcData.Image = sl.Unformat(upcData.Minkus);
                                    }
                                    else
                                    {
                                        if (upcData.Image.ToUpper().EndsWith(StringTable.GetString(32542)) ||
                                            upcData.Image.ToUpper().EndsWith(StringTable.GetString(32571)))
                                        {
                                            // Trim off the Extensions
                                            string s2 = upcData.Image;
                                            upcData.Image = s2.Substring(0, s2.Length - 4);
                                        }
                                    }
                                    ds.WriteEString(upcData.Image);
                                    ds.WriteEString(upcData.Image2);
                                    ds.WriteEString(upcData.Image3);
                                    ds.WriteEString(upcData.Image4);
                                    ds.WriteDecimal(upcData.LPMV);
                                    ds.WriteDecimal(upcData.LPUV);
                                    ds.WriteEString(upcData.Minkus);
                                    ds.WriteShort(upcData.MNHV_R);
                                    ds.WriteShort(upcData.MSheet_Size);
                                    // MV is the only field written with WritePString; every other
                                    // string here uses WriteEString.
                                    ds.WritePString(upcData.MV);
                                    ds.WriteShort(upcData.NH);
                                    ds.WriteBool(upcData.NO_NHV);
                                    ds.WriteDecimal(upcData.PB_Used_Value);
                                    ds.WriteShort(upcData.PBSize);
                                    ds.WriteEString(upcData.Perf);
                                    ds.WriteLong(upcData.QTY_Issued);
                                    ds.WriteEString(upcData.Fenmenix);
                                    ds.WriteEString(upcData.FenmenixMixed);
                                    ds.WriteDecimal(upcData.ValueFDC);
                                    ds.WriteDecimal(upcData.ValueMint);
                                    ds.WriteDecimal(upcData.ValueMS);
                                    ds.WriteDecimal(upcData.ValuePB);
                                    ds.WriteDecimal(upcData.ValueUsed);
                                    ds.WriteDouble(upcData.Wid);
                                    ds.WriteEString(upcData.Year);
                                }
                                ds.WriteInteger(0);
                            }
                            break;
                        case Constants.CountryDataType.KeyWord:
                            {
                                LogMessage(StringTable.GetString(63483));
                                // Key words take two passes. The first pass collects the distinct
                                // chart names, upper-cased and then sorted, so each chart gets a
                                // fixed index. The second pass writes each grade entry along with
                                // the index of its chart.
                                List<string> fenmenixList = new List<string>();
                                // grChs holds one key per written grade entry (abbreviation plus
                                // chart index) and is used only to drop repeats.
                                List<string> grChs = new List<string>();
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    currentRecord++;
                                    // The first pass does not skip blank or empty-number rows. Any
                                    // row with two or more cells adds its first cell to the chart
                                    // list, even when that cell is empty, and an empty string
                                    // sorts first, so it would take index 0.
                                    lineToks = line.Split('\t');
                                    if (lineToks.Length < 2)
                                    {
                                        continue;
                                    }
                                    // The normalisation order (trim, upper-case, remove quotes)
                                    // must stay the same as in the second pass, because the second
                                    // pass looks up scNum in this list by exact match.
                                    string scNum = Common.RemoveQuotes(
                                        lineToks[0].Trim().ToUpper());
                                    string scAbbr = Common.RemoveQuotes(
                                        lineToks[1].Trim());
                                    if (-1 == fenmenixList.IndexOf(scNum))
                                    {
                                        fenmenixList.Add(scNum);
                                    }
                                    // An abbreviation that FindKeyIndex does not find only logs a
                                    // warning in this pass. The raw cell is checked, not the
                                    // formatted value.
                                    if (FindKeyIndex(scAbbr) < 0)
                                    {
                                        string msg = StringTable.GetString(63534) + scAbbr;
                                        LogMessage(msg);
                                    }
                                }
                                // List<string>.Sort uses the default culture-sensitive comparer.
                                // Each chart's index is its position after this sort, so the same
                                // file can produce different indexes under a culture that orders
                                // the names differently.
                                fenmenixList.Sort();
                                sr.Close();
                                sr.Dispose();
                                sr = null;
                                // The table is opened a second time to read it again from the
                                // start. currentRecord is reset so record numbers in the second
                                // pass count from the first line again.
                                if (utf8)
                                {
                                    sr = new StreamReader(dataFileName,
                                    Encoding.UTF8);
                                }
                                else
                                {
                                    sr = new StreamReader(dataFileName,
                                    Encoding.GetEncoding(1252));
                                }
                                currentRecord = 0;
                                // The chart table comes before the grade entries: a count, then
                                // index and name pairs. Each index written equals its position in
                                // the sorted list.
                                ds.WriteInteger(fenmenixList.Count);
                                for (int jj=0;jj<fenmenixList.Count;jj++)
                                {
                                    ds.WriteInteger(jj);
                                    ds.WriteEString(fenmenixList[jj]);
                                }
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    currentRecord++;
                                    // Blank lines are skipped here but still counted. A row
                                    // missing either cell, or whose abbreviation sl cannot format,
                                    // is logged and skipped. This is the only section where a
                                    // formatting error drops the row.
                                    if (line.Trim().Length > 0)
                                    {
                                        lineToks = line.Split('\t');
                                        if (lineToks.Length < 2)
                                        {
                                            continue;
                                        }
                                        string scNum = lineToks[0].Trim();
                                        scNum = scNum.ToUpper();
                                        scNum = Common.RemoveQuotes(scNum);
                                        string scAbbr = lineToks[1].Trim();
                                        scAbbr = Common.RemoveQuotes(scAbbr);
                                        if (scNum.Length == 0)
                                        {
                                            LogMessage(StringTable.GetString(63617));
                                            continue;
                                        }
                                        if (scAbbr.Length == 0)
                                        {
                                            LogMessage(StringTable.GetString(63658));
                                            continue;
                                        }
                                        scAbbr = sl.FormatFenmenix(scAbbr, false);
                                        if (sl.Error)
                                        {
                                            string s1 = sl.ErrorMessage;
                                            LogMessage(s1);
                                            continue;
                                        }
                                        // after sort!
                                        int iidx = fenmenixList.IndexOf(scNum);
                                        // The key joins the formatted abbreviation, a separator
                                        // string and the chart index. The same abbreviation can
                                        // appear once in each chart: an abbreviation A in charts 0
                                        // and 1 is written twice, but a second A in chart 0 is
                                        // logged and dropped.
                                        string gradeKey = scAbbr + StringTable.GetString(1017) + iidx.ToString();
                                        if (-1 != grChs.IndexOf(gradeKey))
                                        {
                                            string msg = StringTable.GetString(63687) +
                                                sl.Unformat(scAbbr) +
                                                StringTable.GetString(9378) +
                                                fenmenixList[iidx];
                                            LogMessage(msg);
                                            continue;
                                        }
                                        grChs.Add(gradeKey);
                                        // Each grade entry is the line number, the formatted
                                        // abbreviation and the chart index found in the sorted
                                        // list.
                                        ds.WriteInteger(currentRecord);
                                        ds.WriteEString(scAbbr);
                                        ds.WriteInteger(iidx);
                                    }
                                }
                                ds.WriteInteger(0);
                            }
                            break;
                        case Constants.CountryDataType.SPI:
                            {
                                LogMessage(StringTable.GetString(64517));
                                // The SPI header must match the three expected names at their own
                                // positions, and must have exactly three columns. An extra column
                                // fails the IndexOf check.
                                line = sr.ReadLine();
                                lineToks = line.Split('\t');
                                currentRecord++;
                                string[] pnbHeaders = new string[]
                                {
                                    StringTable.GetString(64558),
                                    StringTable.GetString(64575),
                                    StringTable.GetString(64590)
                                };
                                for (int i = 0; i < lineToks.Length; i++)
                                {
                                    if (skipSomeFields)
                                    {
                                        break;
                                    }
                                    lineToks[i] = Common.RemoveQuotes(lineToks[i].Trim());
                                    skipSomeFields =
                                        Array.IndexOf(pnbHeaders, lineToks[i]) != i;
                                } // end of for up to valid columns
                                if (skipSomeFields)
                                {
                                    throw new Exception(StringTable.GetString(61794));
                                }
                                List<string> titleKeys = new List<string>();
                                List<string> titleValues = new List<string>();
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    currentRecord++;
                                    if (line.Trim().Length == 0)
                                    {
                                        continue;
                                    }
                                    lineToks = line.Split('\t');
                                    if (lineToks.Length == 0)
                                    {
                                        continue;
                                    }
                                    // Rows whose first cell is blank are ignored, here and in the
                                    // second pass.
                                    if (lineToks[0].Trim().Length == 0)
                                    {
                                        continue;
                                    }
                                    string ps = Common.RemoveQuotes(lineToks[2].Trim());
                                    // Rows whose third cell starts with the reference marker are
                                    // skipped in this pass. Only rows holding real text add a
                                    // title, so a reference cannot point to another reference.
                                    if (ps.StartsWith(StringTable.GetString(64607)))
                                    {
                                        continue;
                                    }
                                    // titleValues and titleKeys are appended together for each
                                    // accepted row, so position n in one matches position n in the
                                    // other. The text is stored after ConvertText.
                                    titleValues.Add(ConvertText(ps));
                                    ps = Common.RemoveQuotes(lineToks[0].Trim());
                                    // A catalogue number that FindKeyIndex does not find only logs
                                    // a warning; the row still supplies a title.
                                    if (FindKeyIndex(ps) < 0)
                                    {
                                        LogMessage(StringTable.GetString(64614) + ps);
                                    }
                                    ps = sl.FormatFenmenix(ps, false);
                                    if (sl.Error)
                                    {
                                        LogMessage(sl.ErrorMessage);
                                    }
                                    titleKeys.Add(ps);
                                }
                                sr.Close();
                                sr.Dispose();
                                sr = null;
                                if (utf8)
                                {
                                    sr = new StreamReader(dataFileName, Encoding.UTF8);
                                }
                                else
                                {
                                    sr = new StreamReader(dataFileName,
                                    Encoding.GetEncoding(1252));
                                }
                                // The header is re-read and discarded, and currentRecord starts at
                                // 1, so the first data row is numbered 2 here, as it was in the
                                // first pass.
                                line = sr.ReadLine();
                                currentRecord = 1;
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    currentRecord++;
                                    lineToks = line.Split('\t');
                                    if (line.Trim().Length == 0 || lineToks.Length == 0)
                                    {
                                        continue;
                                    }
                                    if (lineToks[0].Trim().Length == 0)
                                    {
                                        continue;
                                    }
                                    // Record layout: line number, formatted catalogue number,
                                    // second cell in upper case, then the text.
                                    ds.WriteInteger(currentRecord);
                                    for (int i = 0; i < 3; i++)
                                    {
                                        string ps = Common.RemoveQuotes(lineToks[i].Trim());
                                        // An empty cell logs a warning with its position, except
                                        // the second cell, which may be empty.
                                        if (ps.Length == 0 && i != 1)
                                        {
                                            LogMessage(StringTable.GetString(61839) + i.ToString());
                                        }
                                        switch (i)
                                        {
                                            case 0:
                                                {
                                                    ps = sl.FormatFenmenix(ps, false);
                                                    if (sl.Error)
                                                    {
                                                        LogMessage(sl.ErrorMessage);
                                                    }
                                                    ds.WriteEString(ps);
                                                }
                                                break;
                                            case 1:
                                                {
                                                    ds.WriteEString(ps.ToUpper());
                                                }
                                                break;
                                            case 2:
                                                {
                                                    // A reference cell loses its first three characters,
                                                    // the rest is formatted, and the title at the
                                                    // matching position is written. For example, if row
                                                    // A has key K1 and text T, a row whose third cell is
                                                    // the marker plus K1 is written with the converted
                                                    // T. An unknown key writes a fixed placeholder
                                                    // string and logs the unformatted key.
                                                    if (ps.StartsWith(StringTable.GetString(64607)))
                                                    {
                                                        ps = ps.Substring(3);
                                                        string title = ps;
                                                        ps = sl.FormatFenmenix(ps, false);
                                                        if (sl.Error)
                                                        {
                                                            LogMessage(sl.ErrorMessage);
                                                        }
                                                        int idxRec = titleKeys.IndexOf(ps);
                                                        if (idxRec < 0)
                                                        {
                                                            ds.WriteEString(StringTable.GetString(64671));
                                                            LogMessage(StringTable.GetString(64700) + title);
                                                        }
                                                        else
                                                        {
                                                            ds.WriteEString(titleValues[idxRec]);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ds.WriteEString(ConvertText(ps));
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                }
                                ds.WriteInteger(0);
                            }
                            break;
                        case Constants.CountryDataType.PNB:
                            {
                                // Record layout: line number, a short from cell 0, the formatted
                                // catalogue number from cell 1, the strings in cells 2 and 3, and
                                // two decimals from cells 4 and 5.
                                LogMessage(StringTable.GetString(64080));
                                line = sr.ReadLine();
                                lineToks = line.Split('\t');
                                currentRecord++;
                                string[] pncHeaders = new string[]
                                {
                                    StringTable.GetString(61593),
                                    StringTable.GetString(64121),
                                    StringTable.GetString(64140),
                                    StringTable.GetString(64157),
                                    StringTable.GetString(64178),
                                    StringTable.GetString(64197)
                                };
                                // The header is checked against the expected names the same way as
                                // SPI. For PNB a mismatch only logs a warning, and the data is
                                // still read in the expected column order.
                                for (int i = 0; i < 6; i++)
                                {
                                    if (skipSomeFields)
                                    {
                                        break;
                                    }
                                    lineToks[i] = Common.RemoveQuotes(lineToks[i].Trim());
                                    skipSomeFields =
                                        Array.IndexOf(pncHeaders, lineToks[i]) != i;
                                } // end of for up to valid columns
                                if (skipSomeFields)
                                {
                                    LogMessage(StringTable.GetString(61794));
                                }
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    currentRecord++;
                                    if (line.Trim().Length == 0)
                                    {
                                        continue;
                                    }
                                    // The line number is written before the row is split and
                                    // parsed, so an exception within the row leaves a partial
                                    // record. The catch deletes the output in that case.
                                    ds.WriteInteger(currentRecord);
                                    lineToks = line.Split('\t');
                                    for (int i = 0; i < 6; i++)
                                    {
                                        string ps = Common.RemoveQuotes(lineToks[i].Trim());
                                        switch (i)
                                        {
                                            case 0:
                                                {
                                                    if (ps.Length == 0)
                                                    {
                                                        LogMessage(StringTable.GetString(64218));
                                                    }
                                                    // A first cell of zero or less only logs a warning,
                                                    // and the value is still written. short.Parse throws
                                                    // on non-numeric text, which stops the build.
                                                    if (short.Parse(ps) <= 0)
                                                    {
                                                        LogMessage(StringTable.GetString(64253));
                                                    }
                                                    ds.WriteShort(short.Parse(ps));
                                                }
                                                break;
                                            case 1:
                                                {
                                                    if (ps.Length == 0)
                                                    {
                                                        LogMessage(StringTable.GetString(61839) + i.ToString());
                                                    }
                                                    // Cell 1 is checked with FindKeyIndex on its raw
                                                    // text, and a miss only logs a warning. The cell is
                                                    // then formatted by sl before it is written.
                                                    if (FindKeyIndex(ps) < 0)
                                                    {
                                                        LogMessage(StringTable.GetString(64284) + ps);
                                                    }
                                                    ps = sl.FormatFenmenix(ps, false);
                                                    if (sl.Error)
                                                    {
                                                        LogMessage(sl.ErrorMessage);
                                                    }
                                                    ds.WriteEString(ps);
                                                }
                                                break;
                                            case 2:
                                                {
                                                    if (ps.Length == 0)
                                                    {
                                                        LogMessage(StringTable.GetString(61839) + i.ToString());
                                                    }
                                                    ds.WriteEString(ps);
                                                }
                                                break;
                                            case 3:
                                                {
                                                    ds.WriteEString(ps);
                                                }
                                                break;
                                            case 4:
                                            case 5:
                                                {
                                                    if (ps.Length == 0)
                                                    {
                                                        LogMessage(StringTable.GetString(61839) + i.ToString());
                                                    }
                                                    // Prices go through Common.Str2Price with a label
                                                    // made from a fixed string and the cell index.
                                                    ds.WriteDecimal(
                                                        Common.Str2Price(ps, StringTable.GetString(62834) + i.ToString()));
                                                }
                                                break;
                                        }
                                    }
                                }
                                ds.WriteInteger(0);
                            }
                            break;
                        case Constants.CountryDataType.PNC:
                            {
                                // Record layout: line number, a short from cell 0, the formatted
                                // catalogue number from cell 1, the strings in cells 2 and 3, and
                                // three decimals from cells 4 to 6.
                                LogMessage(StringTable.GetString(64341));
                                line = sr.ReadLine();
                                lineToks = line.Split('\t');
                                currentRecord++;
                                string[] spiHeaders = new string[]
                                {
                                    StringTable.GetString(61593),
                                    StringTable.GetString(64382),
                                    StringTable.GetString(64395),
                                    StringTable.GetString(64406),
                                    StringTable.GetString(64421),
                                    StringTable.GetString(64434),
                                    StringTable.GetString(64447)
                                };
                                // PNC has the same layout as PNB with one more price column. Here
                                // a header mismatch stops the build instead of warning.
                                for (int i = 0; i < 7; i++)
                                {
                                    if (skipSomeFields)
                                    {
                                        break;
                                    }
                                    lineToks[i] = Common.RemoveQuotes(lineToks[i].Trim());
                                    skipSomeFields =
                                        Array.IndexOf(spiHeaders, lineToks[i]) != i;
                                } // end of for up to valid columns
                                if (skipSomeFields)
                                {
                                    throw new Exception(StringTable.GetString(61794));
                                }
                                while (sr.Peek() > 0)
                                {
                                    line = sr.ReadLine();
                                    currentRecord++;
                                    if (line.Trim().Length == 0)
                                    {
                                        continue;
                                    }
                                    ds.WriteInteger(currentRecord);
                                    lineToks = line.Split('\t');
                                    for (int i = 0; i < 7; i++)
                                    {
                                        string ps = Common.RemoveQuotes(lineToks[i].Trim());
                                        switch (i)
                                        {
                                            case 0:
                                                {
                                                    if (ps.Length == 0)
                                                    {
                                                        LogMessage(StringTable.GetString(64218));
                                                    }
                                                    // As in the PNB table, a first cell of zero or less
                                                    // only warns and is still written, and text that
                                                    // cannot be parsed as a short throws.
                                                    if (short.Parse(ps) <= 0)
                                                    {
                                                        LogMessage(StringTable.GetString(64253));
                                                    }
                                                    ds.WriteShort(short.Parse(ps));
                                                }
                                                break;
                                            case 1:
                                                {
                                                    if (ps.Length == 0)
                                                    {
                                                        LogMessage(StringTable.GetString(61839) + i.ToString());
                                                    }
                                                    if (FindKeyIndex(ps) < 0)
                                                    {
                                                        LogMessage(StringTable.GetString(64460) + ps);
                                                    }
                                                    ps = sl.FormatFenmenix(ps, false);
                                                    if (sl.Error)
                                                    {
                                                        LogMessage(sl.ErrorMessage);
                                                    }
                                                    ds.WriteEString(ps);
                                                }
                                                break;
                                            case 2:
                                                {
                                                    if (ps.Length == 0)
                                                    {
                                                        LogMessage(StringTable.GetString(61839) + i.ToString());
                                                    }
                                                    ds.WriteEString(ps);
                                                }
                                                break;
                                            case 3:
                                                {
                                                    ds.WriteEString(ps);
                                                }
                                                break;
                                            case 4:
                                            case 5:
                                            case 6:
                                                {
                                                    if (ps.Length == 0)
                                                    {
                                                        LogMessage(StringTable.GetString(61839) + i.ToString());
                                                    }
                                                    ds.WriteDecimal(
                                                        Common.Str2Price(ps, StringTable.GetString(62834) + i.ToString()));
                                                }
                                                break;
                                        }
                                    }
                                }
                                ds.WriteInteger(0);
                            }
                            break;
                        // A CountryDataType without a case here stops the build, with the type's
                        // name in the message.
                        default:
                            string error = StringTable.GetString(65978);
                            throw new Exception(error + dataType.ToString());
                    }
                    // Closing after each table frees the file before the next one opens. Clearing
                    // sr keeps the cleanup after the catch from closing it again.
                    sr.Close();
                    sr.Dispose();
                    sr = null;
                }
                // Finish with an empty entry as an ending indicator
                ds.WriteInteger(0);
                // Set only after every section and the final terminator are written. It is the
                // single condition that keeps the output file.
                retVal = true;
            }
            catch (Exception exc)
            {
                // The message joins tmpStr, currentRecord and the exception text. During the
                // SDMaster pre-scan tmpStr still holds whatever the directory loop left in it, so
                // the named file may differ from the one being read.
                lastError = StringTable.GetString(62902) + tmpStr +
                    StringTable.GetString(62935) + currentRecord.ToString() +
                    StringTable.GetString(25431) + exc.Message;
            }
            // Runs after both success and failure. sr is non-null only when an exception
            // interrupted a read.
            if (sr != null)
            {
                sr.Close();
                sr.Dispose();
                sr = null;
            }
            // The store is closed in every case, including when an exception came before ds.Create
            // ran.
            ds.Close();
            // On failure the incomplete output is removed. The result of the delete is not checked
            // here, and lastError keeps the original cause.
            if (!retVal)
            {
                Common.SafeDelete(outFile);
            }
            // The closing log line is written for both outcomes, so each header written at the
            // start has a matching end line.
            if (logWriter != null)
            {
                logWriter.WriteLine(StringTable.GetString(62950));
                logWriter.WriteLine();
            }
            // A false return means lastError holds the reason. Failures in the early steps outside
            // the try (deleting the old output, building the store, SetVec) reach the caller as
            // exceptions instead.
            return retVal;
        }
        #endregion
    }
}
