/*
 * Converts a list of tab-separated text files into one binary store file, writing one typed
 * section per file in the order the files are listed. For each file the method first finds and
 * checks a date line and keeps the greatest date seen across all files. Then, depending on the
 * section's data type, it either validates a fixed column header and encodes each data row field
 * by field, or writes each non-blank line as a single string. Every record is prefixed by its line
 * counter and every section ends with a zero; a further zero follows the last section, and the
 * kept date is applied to the store at the end. A failure inside the main try becomes a false
 * return, with lastError naming the file and row, and the partly written output is deleted.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

namespace SyvoTo
{
    public partial class ImportExport
    {
        /// <summary>
        /// Returns true only when every listed file was read and encoded. expectedFiles and
        /// expectedTypes are paired by index, so expectedTypes needs at least as many entries as
        /// expectedFiles; a shorter list fails inside the try and yields false. inPath is the
        /// folder joined with each file name, outFile is replaced, and utf8 picks UTF-8 over code
        /// page 1252. Failures while deleting the old output or constructing the store happen
        /// before the try, so they reach the caller as exceptions rather than as a false result.
        /// </summary>
        public bool BuildUPM(List<string> expectedFiles,
            List<Constants.MasterDataType> expectedTypes, string inPath, string outFile, bool utf8)
        {
            // Stays false unless the end of the try block is reached; it decides both the return
            // value and whether the output file is deleted afterwards.
            bool output = false;
            // Cleared so that after a successful run lastError is empty, and after a failed run it
            // describes only this run's failure.
            this.lastError = string.Empty;
            DataStore ds = null;
            // Logging is optional; with no logWriter these path lines are simply not written.
            if (logWriter != null)
            {
                logWriter.WriteLine("Source files path: " + inPath);
                logWriter.WriteLine("Destination file: " + outFile);
                logWriter.WriteLine();
            }
            // The old output must be gone before the new store is created. If SafeDelete reports
            // false the method throws here, outside the try, so the caller gets an exception and
            // no store is opened.
            bool isMade = Common.SafeDelete(outFile);
            if (!isMade)
            {
                throw new Exception("Failed to delete file '" + outFile + "'.");
            }
            // Built outside the try so that the Close call after the catch can always use it; an
            // exception here also goes straight to the caller.
            ds = new DataStore(outFile, DataStore.StorageType.MasterUPM);
            // The class's encryptionKey and initVector are handed to the store before Create and
            // before any value is written.
            ds.SetVec(encryptionKey, initVector,
                true);
            // Declared outside the try so the cleanup after the catch can close a reader that an
            // exception left open part way through a file.
            StreamReader sr = null;
            // Per-file line counter that becomes each record's number and the Row shown in
            // lastError; it is reset at the start of every file.
            int currentRecord = 0;
            string line = string.Empty;
            Constants.MasterDataType type;
            System.DateTime dt;
            // Holds the greatest date string seen so far, compared as plain strings. It starts at
            // 1900, so any file date that sorts after it replaces it, and it stays 1900 if no date
            // line raises it.
            StringBuilder sbYear = new StringBuilder();
            sbYear.Append("1900");
            // Full path of the file being processed. It stays empty until the first file is
            // reached, so an error raised before then reports an empty file name.
            string asm = string.Empty;
            try
            {
                //create store file
                if (!ds.Create(true))
                {
                    // Create reporting false aborts the build with the store's own error text,
                    // which then ends up in lastError.
                    throw new Exception(ds.ErrorMessage);
                }
                // Two short values, 1 then 0, lead the stream before the first section, so a
                // reader must consume them before the first type value.
                ds.WriteShort((short)1);
                ds.WriteShort((short)0);
                // Files are processed strictly in list order, and each one produces its section in
                // that same order in the store.
                for (int jj = 0; jj < expectedFiles.Count; jj++)
                {
                    type = expectedTypes[jj];
                    asm = Path.Combine(inPath, expectedFiles[jj]);
                    // Only a BlackList source may be absent. It is skipped without writing
                    // anything, so its section is simply left out of the store, while any other
                    // missing file aborts the build.
                    if (!File.Exists(asm))
                    {
                        if (type == Constants.MasterDataType.BlackList)
                        {
                            continue;
                        }
                        else
                        {
                            throw new Exception("File '" + asm + "' is missing.");
                        }
                    }
                    // Each section starts with its data type as an int. This is written before the
                    // file is read, so a later failure leaves a partial section in a store that is
                    // then deleted.
                    ds.WriteInteger((int)type);
                    LogMessage("Looking at file: " + asm);
                    LogMessage();
                    //read source file
                    if (utf8)
                    {
                        sr = new StreamReader(asm, Encoding.UTF8);
                    }
                    else
                    {
                        sr = new StreamReader(asm,
                            Encoding.GetEncoding(1252));
                    }
                    string[] fields;
                    short sh;
                    double dbl;
                    // Header mismatch flag. It is declared inside the file loop, so it starts
                    // false for each file.
                    bool boolean = false;
                    currentRecord = 0;
                    // Scans for the date line. Blank lines and revision-date lines are skipped,
                    // and the first other line must be the date line or the build fails. Peek
                    // returns -1 at end of stream, so a file with no date line falls through to
                    // the switch with nothing left to read.
                    while (sr.Peek() > 0)
                    {
                        line = sr.ReadLine().Trim();
                        line = Common.RemoveQuotes(line);
                        if ((line.Length == 0) ||
                            line.StartsWith(Constants.TAG_REVISION_DATE))
                        {
                            continue;
                        }
                        if (!line.StartsWith(Constants.TAG_DATE_17))
                        {
                            throw new Exception("Unexpected header line.");
                        }
                        // The first 14 characters are dropped and the rest is trimmed. ValYMonD
                        // must then accept it, and its out string is what is compared and kept.
                        line = line.Substring(14);
                        line = line.Trim();
                        string sdt;
                        if (!Common.ValYMonD(line, out sdt, out dt))
                        {
                            throw new Exception("Header format error.");
                        }
                        // This is a string comparison, not a date comparison: the new string
                        // replaces the kept one only when it sorts after it.
                        if (string.Compare(sbYear.ToString(), sdt) < 0)
                        {
                            sbYear.Clear();
                            sbYear.Append(sdt);
                        }

                        // The line directly after the date line is read and discarded, so the
                        // content the switch expects starts on the line after that.
                        line = sr.ReadLine();
                        // Leaves the scan after the first date line; the remaining lines belong to
                        // the section body.
                        break;
                    }

                    // Master and Grade share one 22-column layout, and Comments has its own
                    // 21-column layout. The remaining listed types are stored as one string per
                    // line, and any other type aborts.
                    switch (type)
                    {
                        case Constants.MasterDataType.Master:
                        case Constants.MasterDataType.Grade:
                            // header!
                            line = sr.ReadLine();
                            // The column header must have at least 22 tab-separated entries; fewer
                            // raise an index exception that ends the build through the catch.
                            fields = line.Split('\t');
                            // The header row counts as record 1, so the first data row becomes
                            // record 2.
                            currentRecord++;
                            // Column i must equal FILE_HEADER_FIELD_i exactly after trimming and
                            // unquoting. A name that belongs to another position, or matches no
                            // constant, sets the flag, and the check at the top of the next pass
                            // stops the loop. Example: if column 3 holds FILE_HEADER_FIELD_4, the
                            // case for 4 evaluates i != 4, which is true for i = 3, so the flag is
                            // set.
                            for (int i = 0;
                                i < 22;
                                i++)
                            {
                                if (boolean)
                                {
                                    break;
                                }
                                fields[i] = Common.RemoveQuotes(
                                    fields[i].Trim());
                                switch (fields[i])
                                {
                                    case Constants.FILE_HEADER_FIELD_0:
                                        boolean = (i != 0) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_1:
                                        boolean = (i != 1) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_2:
                                        boolean = (i != 2) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_3:
                                        boolean = (i != 3) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_4:
                                        boolean = (i != 4) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_5:
                                        boolean = (i != 5) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_6:
                                        boolean = (i != 6) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_7:
                                        boolean = (i != 7) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_8:
                                        boolean = (i != 8) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_9:
                                        boolean = (i != 9) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_10:
                                        boolean = (i != 10) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_11:
                                        boolean = (i != 11) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_12:
                                        boolean = (i != 12) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_13:
                                        boolean = (i != 13) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_14:
                                        boolean = (i != 14) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_15:
                                        boolean = (i != 15) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_16:
                                        boolean = (i != 16) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_17:
                                        boolean = (i != 17) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_18:
                                        boolean = (i != 18) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_19:
                                        boolean = (i != 19) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_20:
                                        boolean = (i != 20) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_FIELD_21:
                                        boolean = (i != 21) ? true : false;
                                        break;
                                    default:
                                        boolean = true;
                                        break;
                                }
                            }
                            // This check also catches a mismatch in the last column, where the
                            // loop ends by its bound instead of by the break.
                            if (boolean)
                            {
                                throw new Exception(
                                    "File does not match expected layout.");
                            }

                            // ok, read data
                            while (sr.Peek() > 0)
                            {
                                // Every line read advances the counter, including skipped blank
                                // and ';' lines, so a record number equals the line's position
                                // counted from the header row.
                                line = sr.ReadLine();
                                currentRecord++;
                                // Blank lines and lines whose very first character is ';' are
                                // skipped. The ';' test uses the untrimmed line, so a ';' line
                                // with leading spaces is parsed as a record.
                                if (line.Trim().Length == 0)
                                {
                                    continue;
                                }
                                else if (line[0] == ';')
                                {
                                    continue;
                                }
                                // Rows with more than 22 fields are accepted and the extra fields
                                // are ignored; rows with fewer than 22 abort.
                                fields = line.Split('\t');
                                if (fields.Length <
                                    22)
                                {
                                    throw new Exception("Incorrect record.");
                                }

                                // The record number precedes its 22 encoded fields. It is written
                                // before the fields are validated, so a bad field leaves a partial
                                // record in a store that is then deleted.
                                ds.WriteInteger(currentRecord);
                                // Fields are written in index order 0 to 21, whatever the order of
                                // the cases below, so a reader must decode them by index.
                                for (int i = 0;
                                    i < 22;
                                    i++)
                                {
                                    fields[i] = Common.RemoveQuotes(
                                        fields[i].Trim());
                                    switch (i)
                                    {
                                        // Fields 0 and 15 to 20 are required strings; an empty
                                        // value aborts, and the message includes the field index.
                                        case 0:
                                        case 15:
                                        case 16:
                                        case 17:
                                        case 18:
                                        case 19:
                                        case 20:
                                            if (fields[i].Length == 0)
                                            {
                                                throw new Exception(
                                                    "Missing field '" +
                                                    i.ToString() + "'.");
                                            }
                                            ds.WriteEString(fields[i]);
                                            break;
                                        case 1: // TableSource
                                            Constants.TableSource ts;
                                            // Each accepted text value maps to one TableSource
                                            // member, which is written as a single byte. Text
                                            // matching none of the listed constants aborts the
                                            // build.
                                            switch (fields[i])
                                            {
                                                case Constants.FILE_TABLE_SOURCE_GT:
                                                    ts = Constants.TableSource.GTMaster;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_UD:
                                                    ts = Constants.TableSource.UDMaster;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_SD:
                                                    ts = Constants.TableSource.SDMaster;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_KW:
                                                    ts = Constants.TableSource.KeyWord;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_SI:
                                                    ts = Constants.TableSource.SpecialInfo;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_GR:
                                                    ts = Constants.TableSource.GradeData;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_CM:
                                                    ts = Constants.TableSource.Comments;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_FDC:
                                                    ts = Constants.TableSource.FDC;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_UDPNB:
                                                    ts = Constants.TableSource.UDPNB;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_UDPNC:
                                                    ts = Constants.TableSource.UDPNC;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_PSL:
                                                    ts = Constants.TableSource.PSL;
                                                    break;
                                                case Constants.FILE_TABLE_SOURCE_PWL:
                                                    ts = Constants.TableSource.PWL;
                                                    break;
                                                default:
                                                    throw new Exception(
                                                        "Incorrect TableSource: " +
                                                        fields[i]);
                                            }
                                            ds.WriteByte((byte)ts);
                                            break;
                                        case 2: // FieldType
                                            Constants.FieldType ft;
                                            // Mapping as written: the NOTES text gives Grade, CM
                                            // gives PNB and ORDNR gives PNC. The result is stored
                                            // as one byte, and unknown text aborts.
                                            switch (fields[i])
                                            {
                                                case Constants.FILE_FIELD_TYPE_CUSTOM:
                                                    ft = Constants.FieldType.Custom;
                                                    break;
                                                case Constants.FILE_FIELD_TYPE_FDC:
                                                    ft = Constants.FieldType.FDC;
                                                    break;
                                                case Constants.FILE_FIELD_TYPE_NOTES:
                                                    ft = Constants.FieldType.Grade;
                                                    break;
                                                case Constants.FILE_FIELD_TYPE_MASTER:
                                                    ft = Constants.FieldType.Master;
                                                    break;
                                                case Constants.FILE_FIELD_TYPE_CM:
                                                    ft = Constants.FieldType.PNB;
                                                    break;
                                                case Constants.FILE_FIELD_TYPE_ORDNR:
                                                    ft = Constants.FieldType.PNC;
                                                    break;
                                                case Constants.FILE_FIELD_TYPE_PSL:
                                                    ft = Constants.FieldType.PSL;
                                                    break;
                                                case Constants.FILE_FIELD_TYPE_PWL:
                                                    ft = Constants.FieldType.PWL;
                                                    break;
                                                default:
                                                    throw new Exception(
                                                        "Incorrect FieldType: " +
                                                        fields[i]);
                                            }
                                            ds.WriteByte((byte)ft);
                                            break;
                                        case 3: //Class
                                            Constants.FieldClass fc;
                                            // Only the seven listed class texts are accepted; the
                                            // chosen FieldClass is stored as one byte.
                                            switch (fields[i])
                                            {
                                                case Constants.FILE_CLASS_BOOL:
                                                    fc = Constants.FieldClass.Bool;
                                                    break;
                                                case Constants.FILE_CLASS_DATE:
                                                    fc = Constants.FieldClass.Date;
                                                    break;
                                                case Constants.FILE_CLASS_DECIMAL:
                                                    fc = Constants.FieldClass.Decimal;
                                                    break;
                                                case Constants.FILE_CLASS_DOUBLE:
                                                    fc = Constants.FieldClass.Double;
                                                    break;
                                                case Constants.FILE_CLASS_IMAGE:
                                                    fc = Constants.FieldClass.Image;
                                                    break;
                                                case Constants.FILE_CLASS_INT:
                                                    fc = Constants.FieldClass.Int;
                                                    break;
                                                case Constants.FILE_CLASS_STRING:
                                                    fc = Constants.FieldClass.String;
                                                    break;
                                                default:
                                                    throw new Exception(
                                                        "Incorrect Class: " +
                                                        fields[i]);
                                            }
                                            ds.WriteByte((byte)fc);
                                            break;
                                        case 4: //Nullable
                                            // Nullable is stored as 0 for the no text, 1 for yes
                                            // and 2 for at-least-one; any other text aborts.
                                            switch (fields[i])
                                            {
                                                case Constants.FILE_NULLABLE_NO:
                                                    ds.WriteByte(
                                                        (byte)0);
                                                    break;
                                                case Constants.FILE_NULLABLE_YES:
                                                    ds.WriteByte(
                                                        (byte)1);
                                                    break;
                                                case Constants.FILE_NULLABLE_ATLEAST1:
                                                    ds.WriteByte(
                                                        (byte)2);
                                                    break;
                                                default:
                                                    throw new Exception(
                                                        "Incorrect Nullable: " +
                                                        fields[i]);
                                            }
                                            break;
                                        case 5:// size
                                            // An empty size is stored as 0. Otherwise the value
                                            // must parse as a non-negative short. Example: 40 is
                                            // written as 40, while -1 and 40000 (which is out of
                                            // short range) both abort.
                                            if (fields[i].Length == 0)
                                            {
                                                ds.WriteShort((short)0);
                                            }
                                            else
                                            {
                                                if (!short.TryParse(fields[i],
                                                    out sh) || (sh < 0))
                                                {
                                                    throw new Exception(
                                                        "Incorrect size: " +
                                                        fields[i]);
                                                }
                                                ds.WriteShort(sh);
                                            }
                                            break;
                                        // Field 6 is written as given and may be empty.
                                        case 6:
                                            ds.WriteEString(fields[i]);
                                            break;

                                        case 7:// Decimals
                                            // An empty decimals value becomes 0. Otherwise
                                            // double.TryParse must succeed under the current
                                            // culture and give a non-negative number, so the
                                            // accepted decimal separator follows the machine's
                                            // culture.
                                            if (fields[i].Length == 0)
                                            {
                                                ds.WriteDouble(0);
                                            }
                                            else
                                            {
                                                if (!double.TryParse(fields[i],
                                                    out dbl) || (dbl < 0))
                                                {
                                                    throw new Exception(
                                                        "Incorrect value for decimals: " +
                                                        fields[i]);
                                                }
                                                ds.WriteDouble(dbl);
                                            }
                                            break;
                                        case 8: //Render
                                            Constants.FieldRender fr;
                                            // Only the four listed render texts are accepted; the
                                            // chosen FieldRender is stored as one byte.
                                            switch (fields[i])
                                            {
                                                case Constants.FILE_RENDER_FIXED:
                                                    fr = Constants.FieldRender.Fixed;
                                                    break;
                                                case Constants.FILE_RENDER_IMAGE:
                                                    fr = Constants.FieldRender.Image;
                                                    break;
                                                case Constants.FILE_RENDER_MULTI_LINE:
                                                    fr = Constants.FieldRender.MultiLine;
                                                    break;
                                                case Constants.FILE_RENDER_TRUNCATED:
                                                    fr = Constants.FieldRender.Truncated;
                                                    break;
                                                default:
                                                    throw new Exception(
                                                        "Incorrect Render: " +
                                                        fields[i]);
                                            }
                                            ds.WriteByte((byte)fr);
                                            break;

                                        //*** next are bool
                                        case 9:
                                        case 10:
                                        case 11:
                                        case 12:
                                        case 13:
                                        case 14:
                                            // Fields 9 to 14 are flags, and empty means false.
                                            // Other text is converted by Str2Bool, with a label
                                            // such as Field 9 passed for its messages.
                                            if (fields[i].Length == 0)
                                            {
                                                ds.WriteBool(false);
                                            }
                                            else
                                            {
                                                ds.WriteBool(
                                                    Common.Str2Bool(fields[i],
                                                    "Field " + i.ToString()));
                                            }
                                            break;
                                        case 21:
                                            // Unlike field 5, field 21 has no empty default: an
                                            // empty value fails TryParse and aborts, as does a
                                            // negative or out-of-range number.
                                            if (!short.TryParse(fields[i],
                                                out sh) || (sh < 0))
                                            {
                                                throw new Exception(
                                                    "Incorrect value for field 21: " +
                                                    fields[i]);
                                            }
                                            ds.WriteShort(sh);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            // Zero ends this section's record list. Data record numbers start at
                            // 2, so the terminator cannot be mistaken for a record.
                            ds.WriteInteger(0);
                            break;
                            #region comments
                        case Constants.MasterDataType.Comments:
                            // header!
                            line = sr.ReadLine();
                            // At least 21 tab-separated header entries are needed, and each must
                            // equal FILE_HEADER_CM_i at position i. The check works the same way
                            // as the Master layout check.
                            fields = line.Split('\t');
                            // Here too the header row is record 1, and data rows start at 2.
                            currentRecord++;
                            for (int i = 0;
                                i < 21;
                                i++)
                            {
                                if (boolean)
                                {
                                    break;
                                }
                                fields[i] = Common.RemoveQuotes(
                                    fields[i].Trim());
                                switch (fields[i])
                                {
                                    case Constants.FILE_HEADER_CM_0:
                                        boolean = (i != 0) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_1:
                                        boolean = (i != 1) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_2:
                                        boolean = (i != 2) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_3:
                                        boolean = (i != 3) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_4:
                                        boolean = (i != 4) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_5:
                                        boolean = (i != 5) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_6:
                                        boolean = (i != 6) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_7:
                                        boolean = (i != 7) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_8:
                                        boolean = (i != 8) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_9:
                                        boolean = (i != 9) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_10:
                                        boolean = (i != 10) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_11:
                                        boolean = (i != 11) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_12:
                                        boolean = (i != 12) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_13:
                                        boolean = (i != 13) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_14:
                                        boolean = (i != 14) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_15:
                                        boolean = (i != 15) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_16:
                                        boolean = (i != 16) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_17:
                                        boolean = (i != 17) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_18:
                                        boolean = (i != 18) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_19:
                                        boolean = (i != 19) ? true : false;
                                        break;
                                    case Constants.FILE_HEADER_CM_20:
                                        boolean = (i != 20) ? true : false;
                                        break;

                                    default:
                                        boolean = true;
                                        break;
                                }
                            }
                            // Raised for any misplaced or unknown column name, including one in
                            // the last column.
                            if (boolean)
                            {
                                throw new Exception(
                                    "File does not match expected layout.");
                            }

                            // ok, read data
                            while (sr.Peek() > 0)
                            {
                                line = sr.ReadLine();
                                currentRecord++;
                                // Blank lines are skipped but still counted. Unlike the Master
                                // layout, lines starting with ';' are not skipped here and are
                                // parsed as records.
                                if (line.Trim().Length == 0)
                                {
                                    continue;
                                }
                                // The record number is written before the row is split and
                                // checked. There is no field count check, so a row with fewer than
                                // 21 fields raises an index exception that ends the build through
                                // the catch.
                                ds.WriteInteger(currentRecord);
                                fields = line.Split(
                                    new char[] { '\t' });
                                for (int i = 0; i < 21; i++)
                                {
                                    fields[i] = Common.RemoveQuotes(
                                        fields[i].Trim());
                                    // Fields 0 to 11 must be non-empty; fields 12 to 20 may be
                                    // empty.
                                    if ((fields[i].Length == 0) && (i < 12))
                                    {
                                        throw new Exception(
                                            "Missing comment field " +
                                            i.ToString());
                                    }
                                    switch (i)
                                    {
                                        case 0:
                                            // short.Parse throws on text that is not a whole
                                            // number within short range; the exception ends the
                                            // build through the catch, reporting this row number.
                                            ds.WriteShort(short.Parse(fields[i]));
                                            break;
                                        case 1:
                                        case 2:
                                        case 3:
                                        case 4:
                                        case 7:
                                            // Fields 1 to 4 and 7 are stored in upper case using
                                            // the current culture's rules; the other string fields
                                            // keep their case.
                                            ds.WriteEString(fields[i].ToUpper());
                                            break;
                                        case 5:
                                        case 6:
                                        case 13:
                                        case 14:
                                        case 15:
                                        case 16:
                                        case 17:
                                        case 18:
                                        case 19:
                                        case 20:
                                            ds.WriteEString(fields[i]);
                                            break;
                                        case 8:
                                        case 9:
                                        case 10:
                                        case 11:
                                        case 12:
                                            // Fields 8 to 12 are flags converted by Str2Bool,
                                            // labelled as Comment field plus the index for its
                                            // messages.
                                            ds.WriteBool(Common.Str2Bool(
                                                fields[i], "Comment field " +
                                                i.ToString()));
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            // Zero terminates the comment section's records; since record numbers
                            // start at 2, it cannot be confused with a record.
                            ds.WriteInteger(0);
                            break;
                        #endregion

                        //// these ones do not change
                        case Constants.MasterDataType.FDC:
                        case Constants.MasterDataType.PNC:
                        case Constants.MasterDataType.PSL:
                        case Constants.MasterDataType.PWL:
                        case Constants.MasterDataType.BlackList:
                            // These types have no column header. Every non-blank line after the
                            // discarded line becomes one string record, after trimming and quote
                            // removal.
                            while (sr.Peek() > 0)
                            {
                                line = sr.ReadLine().Trim();
                                line = Common.RemoveQuotes(line);
                                // The first body line is record 1, so a record number is never 0
                                // and the section terminator stays distinct.
                                currentRecord++;
                                if (line.Trim().Length == 0)
                                {
                                    continue;
                                }
                                // BlackList keys are kept only when 16 characters long without dashes.
                                if (type == Constants.MasterDataType.BlackList)
                                {
                                    // Example: a key made of four groups of four characters joined
                                    // by three dashes is 19 characters long. It becomes 16 after
                                    // the dashes are removed and is kept. A key that ends up at 15
                                    // or 17 characters is dropped without error but is still
                                    // counted.
                                    line = line.Replace("-", string.Empty);
                                    if (line.Length != 16)
                                    {
                                        continue;
                                    }
                                }
                                ds.WriteInteger(currentRecord);
                                ds.WriteEString(line);
                            }
                            // Terminates the section. A file with no kept lines produces a section
                            // made of the type value and this zero alone.
                            ds.WriteInteger(0);
                            break;
                        default:
                            // The type value has already been written when this aborts the build.
                            throw new Exception("Unexpected data type: " +
                                type.ToString());
                    }
                    // The reader is closed after each file and set to null, so the cleanup after
                    // the catch only acts on a reader that an exception left open.
                    sr.Close();
                    sr.Dispose();
                    sr = null;
                }
                // close file
                ds.WriteInteger(0);
                // The store's date comes from the greatest date string across all files, parsed by
                // Str2Date. It is still 1900 only if no file's date sorted after that starting
                // value.
                ds.SetDate(Common.Str2Date(sbYear.ToString()));
                // Reached only when every file was processed and the final writes succeeded.
                output = true;
            }
            catch (Exception ex)
            {
                // Failures are reported through lastError instead of being rethrown. The message
                // names the current file path and its record counter, which is 0 while scanning
                // for the date line and 1 during the column header check.
                lastError = "File: " +
                    asm + ". Row: " +
                    currentRecord.ToString() + ". Message: " +
                    ex.Message;
            }
            // Only a reader interrupted by an exception is still assigned here, because a
            // completed file sets the variable to null.
            if (sr != null)
            {
                sr.Close();
                sr.Dispose();
                sr = null;
            }
            // The store is closed whether the build succeeded or failed, and before a failed
            // output is deleted.
            ds.Close();
            if (!output)
            {
                // A failed build removes the partial output. The delete result is not used, so an
                // undeletable file stays in place while the method still returns false.
                bool isDeleted = Common.SafeDelete(outFile);
            }
            if (logWriter != null)
            {
                logWriter.WriteLine("Done processing UPM files");
                logWriter.WriteLine();
            }
            // True means the store is complete. False means lastError is set and deleting the
            // output was attempted.
            return output;
        }
    }
}
