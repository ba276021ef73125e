/*
 * Moves the control settings record between three forms. ReadStructure and WriteStructure copy
 * every ControlData field to or from a DataStore stream in one fixed order. Initialize turns the
 * same fields into a row of strings that it bulk-loads into the database's control table, and it
 * reports failure through lastError instead of throwing. Both indicateProgress overloads call the
 * registered handler and copy its StopJob answer into cancelRequested. LogText uses the
 * currentRecord and errorCount state shared with the rest of the class, and the enums and structs
 * describe catalog columns, dealer and envelope records and rebuild kinds.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xceed.Zip;

namespace SyvoTo
{
    /// <summary>
	/// Import export class
	/// </summary>
	public partial class ImportExport
    {
        /// <summary>
		/// Reads structure from stream
		/// </summary>
		/// <param name="csDBSM">Database</param>
		/// <param name="structRead">Structure</param>
		private void ReadStructure(DataStore csDBSM, ref Structures.ControlData structRead)
        {
            // The stream holds no field names or tags, so this read order must match
            // WriteStructure field for field. Inserting, dropping or reordering a field on one
            // side makes every later value come from the wrong bytes or be read with the wrong
            // reader type.
            structRead.MajorVersion = csDBSM.ReadShort();
            structRead.MinorVersion = csDBSM.ReadShort();
			structRead.Country = csDBSM.ReadEString();
            structRead.FileName = csDBSM.ReadEString();
            structRead.DataName = csDBSM.ReadEString();
            structRead.Description = csDBSM.ReadEString();
            structRead.Custom = csDBSM.ReadBool();
            structRead.PricingHave = csDBSM.ReadBool();
            structRead.PricingDate = csDBSM.ReadEString();
            structRead.Initialized = csDBSM.ReadBool();
            structRead.UseTotals = csDBSM.ReadBool();
            structRead.CreatedOn = csDBSM.ReadDateTime();
            structRead.Release = csDBSM.ReadBool();
            structRead.CalcNH = csDBSM.ReadBool();
            structRead.CalcAuto = csDBSM.ReadBool();
            structRead.CalcNPerc = csDBSM.ReadBool();
            structRead.AltCat1 = csDBSM.ReadEString();
            structRead.AltCat2 = csDBSM.ReadEString();
            structRead.AltCat3 = csDBSM.ReadEString();
            structRead.AltCat4 = csDBSM.ReadEString();
            structRead.CFAlt1 = csDBSM.ReadEString();
            structRead.CFAlt2 = csDBSM.ReadEString();
            structRead.CFAlt3 = csDBSM.ReadEString();
            structRead.CFAlt4 = csDBSM.ReadEString();
            structRead.CFUser1 = csDBSM.ReadEString();
            structRead.CFUser2 = csDBSM.ReadEString();
            structRead.CFUser3 = csDBSM.ReadEString();
            structRead.CFUser4 = csDBSM.ReadEString();
            structRead.PNB = csDBSM.ReadBool();
            structRead.PNC = csDBSM.ReadBool();
            structRead.FDC = csDBSM.ReadBool();
            structRead.CurDecimals = csDBSM.ReadShort();
            structRead.CurFactor = csDBSM.ReadDecimal();
            structRead.CurSymbol = csDBSM.ReadEString();
            structRead.FirstRun = csDBSM.ReadDateTime();
			structRead.Extender = csDBSM.ReadEString();
            structRead.Elapsed = csDBSM.ReadInteger();
            structRead.Expired = csDBSM.ReadBool();
			structRead.LastCompacted = csDBSM.ReadDateTime();
            structRead.CurrentPricing = csDBSM.ReadEString();
            structRead.Pending = csDBSM.ReadBool();
        }

        /// <summary>
        /// Writes structure
        /// </summary>
        /// <param name="csDBSM">Database</param>
        /// <param name="structRead">Structure</param>
        private void WriteStructure(DataStore csDBSM, ref Structures.ControlData structRead)
        {
            // Writes the same fields in the same order and with the same types that ReadStructure
            // reads them. Together the two methods define the stream layout, so they must be
            // changed as a pair.
            csDBSM.WriteShort(structRead.MajorVersion);
            csDBSM.WriteShort(structRead.MinorVersion);
            csDBSM.WriteEString(structRead.Country);
            csDBSM.WriteEString(structRead.FileName);
            csDBSM.WriteEString(structRead.DataName);
            csDBSM.WriteEString(structRead.Description);
            csDBSM.WriteBool(structRead.Custom);
            csDBSM.WriteBool(structRead.PricingHave);
            csDBSM.WriteEString(structRead.PricingDate);
            csDBSM.WriteBool(structRead.Initialized);
            csDBSM.WriteBool(structRead.UseTotals);
            csDBSM.WriteDateTime(structRead.CreatedOn);
            csDBSM.WriteBool(structRead.Release);
            csDBSM.WriteBool(structRead.CalcNH);
            csDBSM.WriteBool(structRead.CalcAuto);
            csDBSM.WriteBool(structRead.CalcNPerc);
            csDBSM.WriteEString(structRead.AltCat1);
            csDBSM.WriteEString(structRead.AltCat2);
            csDBSM.WriteEString(structRead.AltCat3);
            csDBSM.WriteEString(structRead.AltCat4);
            csDBSM.WriteEString(structRead.CFAlt1);
            csDBSM.WriteEString(structRead.CFAlt2);
            csDBSM.WriteEString(structRead.CFAlt3);
            csDBSM.WriteEString(structRead.CFAlt4);
            csDBSM.WriteEString(structRead.CFUser1);
            csDBSM.WriteEString(structRead.CFUser2);
            csDBSM.WriteEString(structRead.CFUser3);
            csDBSM.WriteEString(structRead.CFUser4);
            csDBSM.WriteBool(structRead.PNB);
            csDBSM.WriteBool(structRead.PNC);
            csDBSM.WriteBool(structRead.FDC);
            csDBSM.WriteShort(structRead.CurDecimals);
            csDBSM.WriteDecimal(structRead.CurFactor);
            csDBSM.WriteEString(structRead.CurSymbol);
            csDBSM.WriteDateTime(structRead.FirstRun);
			csDBSM.WriteEString(structRead.Extender);
            csDBSM.WriteInteger(structRead.Elapsed);
            csDBSM.WriteBool(structRead.Expired);
			csDBSM.WriteDateTime(structRead.LastCompacted);
            csDBSM.WriteEString(structRead.CurrentPricing);
            csDBSM.WriteBool(structRead.Pending);
      }

        /// <summary>
        /// Initialize process
        /// </summary>
        /// <param name="structCDataR">Control data</param>
        /// <returns>success code</returns>
        private bool Initialize(Structures.ControlData structCDataR)
        {
            // Initialize succeeds only if lastError is still empty at the
            // end, so it is cleared first. The catch block fills it with the failure text.
            lastError = string.Empty;
            // currentRecord stays 0 for the whole method, so a failure message from here always
            // names record 0.
            currentRecord = 0;

            try
            {
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Begin process");

                // Each failure below is raised as an exception, so one catch block records the
                // message and closes the load.
                if (!database.Opened)
                    throw new Exception("Database not opened");

                // StartLoad opens a load on the control table. When it returns false, the
                // database's own ErrorMessage becomes the exception text.
                if (database.StartLoad("control") == false)
                    // Error exit
                    throw new Exception(database.ErrorMessage);

                // 
                // Build table
                // 
                List<string> rgstr = new List<string>();
                // Names and indexes come back as two separate lists. The index list is what
                // LoadRecord later pairs with each value slot.
                database.DBGetFieldNames("control", rgstr);
                List<int> rgi = new List<int>();
                database.DBGetFieldIndexes("control", rgi);

                // Adds one empty string per field, so any field this method does not assign is
                // loaded as empty.
                List<string> rgstrValues = new List<string>();
                for (int i = 0; i < rgstr.Count; i++)
                    rgstrValues.Add(string.Empty);

                // Slots 0 to 40 are filled by position, in the same order ReadStructure uses for
                // ControlData. The control table must therefore report at least 41 fields; with
                // fewer, an assignment throws and the catch turns it into lastError.
                rgstrValues[0] = structCDataR.MajorVersion.ToString();
                rgstrValues[1] = structCDataR.MinorVersion.ToString();
                rgstrValues[2] = structCDataR.Country;
                rgstrValues[3] = structCDataR.FileName;
                rgstrValues[4] = structCDataR.DataName;
                rgstrValues[5] = structCDataR.Description;
                // Booleans are stored as the text that Common.BoolToYN returns, not as .NET true
                // or false.
                rgstrValues[6] = Common.BoolToYN(structCDataR.Custom);
                rgstrValues[7] = Common.BoolToYN(structCDataR.PricingHave);

                // The pricing date is stored only when pricing is present. Otherwise the slot is
                // blanked even if PricingDate holds text.
                if (structCDataR.PricingHave == true)
                    rgstrValues[8] = structCDataR.PricingDate;
                else
                    rgstrValues[8] = string.Empty;

                rgstrValues[9] = Common.BoolToYN(structCDataR.Initialized);
                rgstrValues[10] = Common.BoolToYN(structCDataR.UseTotals);
                // Keeps only the day, as a four-digit year, two-digit month and two-digit day
                // separated by spaces; the time of day is dropped.
                rgstrValues[11] = structCDataR.CreatedOn.ToString("yyyy MM dd");
                rgstrValues[12] = Common.BoolToYN(structCDataR.Release);
                rgstrValues[13] = Common.BoolToYN(structCDataR.CalcNH);
                rgstrValues[14] = Common.BoolToYN(structCDataR.CalcAuto);
                rgstrValues[15] = Common.BoolToYN(structCDataR.CalcNPerc);
                rgstrValues[16] = structCDataR.AltCat1;
                rgstrValues[17] = structCDataR.AltCat2;
                rgstrValues[18] = structCDataR.AltCat3;
                rgstrValues[19] = structCDataR.AltCat4;
                rgstrValues[20] = structCDataR.CFAlt1;
                rgstrValues[21] = structCDataR.CFAlt2;
                rgstrValues[22] = structCDataR.CFAlt3;
                rgstrValues[23] = structCDataR.CFAlt4;
                rgstrValues[24] = structCDataR.CFUser1;
                rgstrValues[25] = structCDataR.CFUser2;
                rgstrValues[26] = structCDataR.CFUser3;
                rgstrValues[27] = structCDataR.CFUser4;
                rgstrValues[28] = Common.BoolToYN(structCDataR.PNB);
                rgstrValues[29] = Common.BoolToYN(structCDataR.PNC);
                rgstrValues[30] = Common.BoolToYN(structCDataR.FDC);
                rgstrValues[31] = structCDataR.CurDecimals.ToString();
                // decimal.ToString uses the current culture, so the decimal separator in this slot
                // follows the machine's regional settings.
                rgstrValues[32] = structCDataR.CurFactor.ToString();
                rgstrValues[33] = structCDataR.CurSymbol;
                // Slot 34 is where FirstRun sits in the stream order, but here it is loaded empty
                // rather than taken from the structure.
                rgstrValues[34] = string.Empty;
                rgstrValues[35] = structCDataR.Extender;
                rgstrValues[36] = structCDataR.Elapsed.ToString();
                // Slots 37 and 40 line up with Expired and Pending in the stream order and are
                // always loaded as N, whatever the structure holds. Slot 38, which lines up with
                // LastCompacted, is always empty.
                rgstrValues[37] = "N";
                rgstrValues[38] = string.Empty;

                // CurrentPricing follows the same rule as the pricing date in slot 8.
                if (structCDataR.PricingHave == true)
                    rgstrValues[39] = structCDataR.CurrentPricing;
                else
                    rgstrValues[39] = string.Empty;

                rgstrValues[40] = "N";

                // LoadRecord receives the field indexes and the values as parallel lists, so the
                // value order must agree with the order DBGetFieldIndexes returned.
                if (database.LoadRecord(rgi, rgstrValues) == false)
                    // Error exit
                    throw new Exception(database.ErrorMessage);

                // EndLoad runs both here and in the catch, so the load is closed whichever way the
                // try block exits.
                database.EndLoad();
            }

            catch (Exception ex)
            {
                lastError = "Initialization failed for record " + Convert.ToString(currentRecord) + Environment.NewLine + "Error: " + ex.Message;
                database.EndLoad();
            }

            // The catch always sets a non-empty message, so any exception makes this return false.
            return lastError.Length == 0;
        }

        /// <summary>
        /// Log text
        /// </summary>
        /// <param name="strText">Text to log</param>
        private void LogText(string strText)
        {
            // With a log writer open, problems are recorded and counted and processing continues.
            // Without one, the same text stops the caller as an exception.
            if (logWriter != null)
            {
                // The record number is padded to ten digits, so currentRecord 42 with text X gives
                // the line "0000000042 : X".
                logWriter.WriteLine(currentRecord.ToString("0000000000") + " : " + strText);
                // Every logged line adds to errorCount, whatever its text.
                errorCount++;
            }
            else
                throw new Exception(strText);
        }

        /// <summary>
        /// Converts text
        /// </summary>
        /// <param name="strText">Text to convert</param>
        /// <returns>converted text</returns>
        private string ConvertText(string strText)
        {
            // Undoes the escaping of quotes and line breaks: ~q~ becomes a double quote and ~nl~
            // becomes the platform newline. For example, a~q~b~nl~c turns into a, a quote, b, then
            // c on a new line.
            strText = strText.Replace("~q~", "\"");
            strText = strText.Replace("~nl~", Environment.NewLine);

            return strText;
        }

        /// <summary>
        /// Removes the comment marker (string 1017) that starts a dealer comment line
        /// </summary>
        private string StripComment(string strText)
        {
            // Drops as many leading characters as the marker has, without checking that they
            // actually are the marker, and then trims. Text shorter than the marker makes
            // Substring throw.
            return strText.Substring(Embedded.StringTable.GetString(1017).Length).Trim();
        }

        /// <summary>
        /// Import/export event notifier
        /// </summary>
        /// <param name="iRecord">Record number</param>
        /// <param name="strTable">Table name</param>
        private void indicateProgress(int iRecord, string strTable)
        {
            // With no handler registered, nothing is raised and cancelRequested keeps its previous
            // value.
            if (importExportHandler != null)
            {
                ImportExportEventArgs args = new ImportExportEventArgs();
                args.EventType = ImportExportEventArgs.ImpExpEventType.TableRecord;
                args.RecordNumber = iRecord;
                args.TableName = strTable;
                args.EventMessage = string.Empty;
                importExportHandler(args);

                // cancelRequested is overwritten with the handler's latest StopJob answer, so each
                // call can either set or clear it.
                cancelRequested = args.StopJob;
            }
        }

        /// <summary>
        /// Event notifier
        /// </summary>
        /// <param name="impexpevent">event type</param>
        /// <param name="strEventMessage">Event message for times other than TableRecord</param>
        private void indicateProgress(ImportExportEventArgs.ImpExpEventType impexpevent, string strEventMessage)
        {
            // Works like the record overload but for whole-process events: the record number is 0,
            // the table name is empty and the message carries the text.
            if (importExportHandler != null)
            {
                ImportExportEventArgs args = new ImportExportEventArgs();
                args.EventType = impexpevent;
                args.RecordNumber = 0;
                args.TableName = string.Empty;
                args.EventMessage = strEventMessage;
                importExportHandler(args);

                cancelRequested = args.StopJob;
            }
        }

        #region Things

        #region Enums

        /// <summary>
        /// Master column for cross-tracking
        /// </summary>
        private enum MasterColumn
        {
            /// <summary>
            /// The values are implicit ordinals from 0 (Fenmenix) to 34 (Alt_Cat4). Inserting or
            /// reordering a member changes the number of every member after it.
            /// </summary>
            Fenmenix,
            FenmenixMixed,
            Minkus,
            Year,
            DOI,
            D_C,
            Perf,
            Mint_Used_FDC_PBV_PBS_MSV,
            H2O,
            Desc,
            Image,
            Wid,
            Hgt,
            NH,
            MV,
            MNHV_R,
            NO_NHV,
            QTY_Issued,
            LPMV,
            LPUV,
            Image2,
            Image3,
            Image4,
            FDC_Image,
            MSheet_Size,
            PB_Used_Value,
            Extra_Price1,
            Extra_Price2,
            Extra_Price3,
            Extra_Price4,
            Design_Type,
            Alt_Cat1,
            Alt_Cat2,
            Alt_Cat3,
            Alt_Cat4
        };

        /// <summary>
        /// Used by the Dealer Directory
        /// </summary>
        protected struct Dealer
        {
            public string Title;
            public string Image;
            public string Address1;
            public string Address2;
            public string Address3;
            public string Phone;
            public string Fax;
            public string Email;
            public string Comments;
            public string Website;
            public string Contact;
        };

        /// <summary>
        /// Used by the Envelope Catalog
        /// </summary>
        public struct EncMaster
        {
            public string Fenmenix;
            public string FenmenixMixed;
            public string Minkus;
            public string Year;
            public string DOI;
            public string D_C;
            public string Perf;
            /// <summary>
            /// Where MasterColumn has the single member Mint_Used_FDC_PBV_PBS_MSV, this struct has
            /// six fields between Perf and H2O: ValueMint, ValueUsed, ValueFDC, ValuePB, ValueMS
            /// and PBSize.
            /// </summary>
            public decimal ValueMint;
            public decimal ValueUsed;
            public decimal ValueFDC;
            public decimal ValuePB;
            public decimal ValueMS;
            public Int16 PBSize;
            public string H2O;
            public string Desc;
            public string Image;
            public double Wid;
            public double Hgt;
            public Int16 NH;
            public string MV;
            public Int16 MNHV_R;
            public bool NO_NHV;
            /// <summary>
            /// A 64-bit field, so issue quantities beyond the Int32 range still fit.
            /// </summary>
            public Int64 QTY_Issued;
            public decimal LPMV;
            public decimal LPUV;
            public string Image2;
            public string Image3;
            public string Image4;
            public string FDC_Image;
            public Int16 MSheet_Size;
            public decimal PB_Used_Value;
            public decimal Extra_Price1;
            public decimal Extra_Price2;
            public decimal Extra_Price3;
            public decimal Extra_Price4;
            public string Design_Type;
            public string Alt_Cat1;
            public string Alt_Cat2;
            public string Alt_Cat3;
            public string Alt_Cat4;
            /// <summary>
            /// Comes after Alt_Cat4 and has no MasterColumn member of its own.
            /// </summary>
            public string FenmenixPlain;
        };

        /// <summary>
        /// Import/Export event delegate
        /// </summary>
        /// <param name="eventArgs">Event argument structure</param>
        public delegate void ImportExportEventDelegate(ImportExportEventArgs eventArgs);

        /// <summary>
        /// Rebuild option combobox types
        /// ONLY APPEND ADDITIONAL IF SUPPORTED BY DESKTOP
        /// </summary>
        public enum BuildType
        {
            /// <summary>
            /// Default grades grid
            /// </summary>
            DefaultGrades = 0x00,

            /// <summary>
            /// Category
            /// </summary>
            Category,

            /// <summary>
            /// Ukranian FDC Makers Listing
            /// </summary>
            FDCMaker,

            /// <summary>
            /// Canada PWL PSL Makers
            /// </summary>
            PWLPSL,

            /// <summary>
            /// Grade Groups
            /// </summary>
            GradeGroups,

            /// <summary>
            /// Fenmenix Types
            /// </summary>
            FenmenixTypes,

            /// <summary>
            /// License keys
            /// </summary>
            LicKeys,

            /// <summary>
            /// Feature keywords
            /// </summary>
            FeatureKD,

            /// <summary>
            /// Volumes
            /// </summary>
            Volumes,

            /// <summary>
            /// Feature items
            /// </summary>
            Features,

            /// <summary>
            /// StampView
            /// </summary>
            VID_CID,

            /// <summary>
            /// Grid fields
            /// </summary>
            GridFields,

            /// <summary>
            /// World Flag ID
            /// </summary>
            WFID,

            /// <summary>
            /// Text Data
            /// </summary>
            TextData,

            /// <summary>
            /// SQL data
            /// </summary>
            SQLData,

            /// <summary>
            /// Color guide
            /// </summary>
            ColorGuide,

            /// <summary>
            /// H2O reference
            /// </summary>
            H2O,

            /// <summary>
            /// Dealer Directory
            /// </summary>
            Dealers,

            /// <summary>
            /// Envelopes Catalog
            /// </summary>
            Envelopes,

            /// <summary>
            /// Tips of day
            /// </summary>
            TipsOfDay,

            /// <summary>
            /// Quick help
            /// </summary>
            QuickHelp,

            /// <summary>
            /// Help cross ref
            /// </summary>
            HelpXRef,

            /// <summary>
            /// Line item master fields
            /// </summary>
            LineItemMasterFields
        }
        #endregion

        #endregion
    }
}
