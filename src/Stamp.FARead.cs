using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlServerCe;
using System.Text;

namespace SyvoTo
{
    public partial class Stamp
    {
        // Lines to the #endif repeat members that Stamp.cs and Stamp.Properties.cs hold more fully; those copies are built.
#if REPEATED_MEMBERS
        const int SlotCount = 23; //Number of field indexes that must be present in the open database

        private DatabaseManager database;       //To the open database
        private string lastError;               //To pass error strings back to caller
        private int[] TableIndexes = new int[SlotCount]; //Field indexes in the open database
        private UDMaster master;                //Holds current database values
        private List<UDCustom> customFields;    //Holds UDCustom values
        private List<GradeData> grades;         //Holds Grade Data values
        private List<FirstDayCover> firstDayCovers; //Holds SDFDC values

        private List<PlateNumberBlock> plateNumberBlocks; //Holds SDPNB values
        private List<PlateNumberCoil> plateNumberCoils;   //Holds SDPNC values
        private List<BuyListEntry> pwlRecords;  //Holds SDPWL values
        private List<SellList> pslRecords;      //Holds SDPSL values

        #region Public Properties

        public DateTime UpdateTS        { get; set; }
        public AccessMode Mode          { get; set; }
        public string Minkus            { get; set; }
        public int SeqNum               { get; set; }
        public string Fenmenix             { get; set; }
        public string AltCat1           { get; set; }
        public string AltCat2           { get; set; }
        public string AltCat3           { get; set; }
        public string AltCat4           { get; set; }

        public string Year              { get; set; }
        public string DOI               { get; set; }
        public string DenomColor        { get; set; }
        public string Perf              { get; set; }

        public decimal MintValue        { get; set; }
        public decimal UsedValue        { get; set; }
        public decimal FDCValue         { get; set; }
        public decimal PBMintValue      { get; set; }
        public decimal PBUsedValue      { get; set; }
        public decimal SHValue          { get; set; }
        public decimal LPMintValue      { get; set; }
        public decimal LPUsedValue      { get; set; }
        public decimal Extra1Value      { get; set; }
        public decimal Extra2Value      { get; set; }
        public decimal Extra3Value      { get; set; }
        public decimal Extra4Value      { get; set; }
        
        public short PBSize             { get; set; }
        public short SHSize             { get; set; }
        public short MNHReducer         { get; set; }
        public bool NoHingeValueSuppressed { get; set; }

        public string Watermark         { get; set; }
        public string Description       { get; set; }

        public string Image1            { get; set; }
        public string Image2            { get; set; }
        public string Image3            { get; set; }
        public string Image4            { get; set; }
        public string FDCImage          { get; set; }

        public double Width             { get; set; }
        public double Height            { get; set; }
        
        public short NHPercent          { get; set; }
        public bool MainVariety         { get; set; }

        public string FenmenixMixed        { get; set; }
        public long QtyIssued           { get; set; }

        public string DesignType        { get; set; }
        public string Location          { get; set; }
        #endregion
#endif

        #region Database function calls

        /// <summary>
        /// Replaces the UDCustom records of the current stamp
        /// </summary>
        /// <param name="updateTS">TRUE if TS should be set to NOW, FALSE to not udpate TS</param>
        public bool FAWriteCustom(bool updateTS)
        {
            lastError = string.Empty;
            // Saved here so the table selection in use before the call can be restored afterwards.
            int SavedIndex = database.DTAIndex;
            bool boolResult;
            UDCustom data;

            try
            {
                // Must have UDMaster record loaded
                FASetTable(DTACommands.UDCustom);

                object[] argv;
                // Look for existing record
                argv = new object[2] {master.Minkus, master.SeqNum};

                // The scan starts at the first row the find lands on and deletes rows only while
                // both key columns still equal this stamp's Minkus and SeqNum; the first row with
                // any other key ends it, so other stamps' custom rows are never touched.
                if (database.DAFindKey(argv))
                {
                    bool doItAgain;
                    doItAgain = true;
                    while (doItAgain)
                    {
                        if (database.GetString(Constants.CustomData.MinkusNumber).Equals(master.Minkus))
                        {
                            if (database.GetInt(Constants.CustomData.SvcBrNumber).Equals(master.SeqNum))
                            {
                                database.DADelete();
                                // After a delete, the next key decides whether scanning goes on;
                                // reaching the end of the table returns false and ends the loop.
                                doItAgain = database.DANextKey();
                            }
                            else
                            {
                                doItAgain = false;
                            }
                        }
                        else
                        {
                            doItAgain = false;
                        }
                    }
                }

                // Each custom field becomes one new row. Every value column is always filled: the
                // column matching the field's type gets the value and all others get a neutral
                // default (false, empty string, 0, or Common.NoDate()). An empty customFields list
                // leaves the stamp with no custom rows at all.
                for (int i = 0; i < customFields.Count; i++)
                {
                    database.DANewRecord();

                    data = customFields[i];
                    if (data.Type == Constants.UserDataType.uBool)
                    {
                        database.AddValue(Constants.CustomAdd.BoolValue, data.BoolValue);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.BoolValue, false);
                    }
                    // Category, image, lookup, upper-case and URL types all keep their value in
                    // the string column; any other type stores an empty string there.
                    if (data.Type == Constants.UserDataType.uCat ||
                        data.Type == Constants.UserDataType.uImage ||
                        data.Type == Constants.UserDataType.uLookup ||
                        data.Type == Constants.UserDataType.uUpper ||
                        data.Type == Constants.UserDataType.uURL)
                    {
                        database.AddValue(Constants.CustomAdd.CatValue, data.StringValue);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.CatValue, string.Empty);
                    }
                    if (data.Type == Constants.UserDataType.uCurrency)
                    {
                        database.AddValue(Constants.CustomAdd.CurValue, data.CurValue, true);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.CurValue, 0M, true);
                    }
                    if (data.Type == Constants.UserDataType.uDate)
                    {
                        database.AddValue(Constants.CustomAdd.DateValue, data.DateValue);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.DateValue, Common.NoDate());
                    }
                    if (data.Type == Constants.UserDataType.uDouble)
                    {
                        database.AddValue(Constants.CustomAdd.DblValue, data.DblValue);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.DblValue, 0D);
                    }
                    // The type is stored as a byte, so the UserDataType values must stay within
                    // byte range.
                    database.AddValue(Constants.CustomAdd.DataType, (byte) data.Type);
                    database.AddValue(Constants.CustomAdd.FieldName, data.FieldName);
                    // The int column is written for every type, not only integer fields.
                    database.AddValue(Constants.CustomAdd.IntValue, data.IntValue);
                    database.AddValue(Constants.CustomAdd.MinkusNumber, master.Minkus);
                    database.AddValue(Constants.CustomAdd.SvcBrNumber, master.SeqNum);
                    // With updateTS false, each row keeps the timestamp the field already carried,
                    // so rewriting the rows does not mark them as changed.
                    if (updateTS)
                    {
                        database.AddValue(Constants.CustomAdd.UpdateTS, System.DateTime.Now);
                    }
                    else
                    {
                        database.AddValue(Constants.CustomAdd.UpdateTS, data.UpdateTS);
                    }
                    database.DAInsert();
                }



                // The caller's table index is put back on both the success and the error path, so
                // a failed write does not leave the database pointed at the custom-field table.
                database.DTAIndex = SavedIndex;
                boolResult = true;
            }
            catch (Exception E)
            {
                database.DTAIndex = SavedIndex;
                lastError = "Error in Stamp.FAWriteCustom()" + E.Message;
                boolResult = false;
            }
            return boolResult;
        }

        /// <summary>
        /// Updates a UDMaster record
        /// </summary>
        public bool FAWriteUDMaster()
        {
            lastError = string.Empty;
            try
            {
                // Slot 14 of TableIndexes is used as the master table index; the update writes the
                // current master record through that table.
                database.DTAIndex = TableIndexes[14];
                database.DAUpdate();
                return true;
            }
            catch (Exception E)
            {
                lastError = "Error in Stamp.FAWriteUD()" + E.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns first UDMaster record from current database.DataSetDTA
        /// </summary>
        public bool FAReadFirst()
        {
            lastError = string.Empty;
            DatabaseManager.DataAccess SavedMode = database.Mode;
            database.Mode = DatabaseManager.DataAccess.Direct;
            try
            {
                if (!database.Opened) throw new Exception("Database not open");
                // All SlotCount field indexes must be resolved, that is not negative, before any
                // read; one missing field makes the whole call fail with lastError set.
                for (int i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0) throw new Exception("Field missing from open database");
                };
                FASetTable(DTACommands.UDMaster);

                // An empty table returns false with lastError empty, so callers can tell "no
                // records" apart from an error.
                if (!database.DAFirstKey())
                {
                    database.Mode = SavedMode;
                    return false;
                }
                return LoadStampData(false);
            }
            catch (Exception E)
            {
                database.Mode = SavedMode;
                lastError = "Error in Stamp.FAReadFirst()" + E.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns next UDMaster record from current database.DataSetDTA
        /// </summary>
        public bool FAReadNext()
        {
            DatabaseManager.DataAccess SavedMode = database.Mode;
            database.Mode = DatabaseManager.DataAccess.Direct;
            lastError = string.Empty;
            try
            {
                if (!database.Opened) throw new Exception("Database not open");
                for (int i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0) throw new Exception("Field missing from open database");
                };
                FASetTable(DTACommands.UDMaster);

                // Reaching past the last key returns false without an error; the position is kept
                // from the previous First or Next call on the same table.
                if (!database.DANextKey())
                {
                    database.Mode = SavedMode;
                    return false;
                }
                database.Mode = SavedMode;
                return LoadStampData(false);
            }
            catch (Exception E)
            {
                database.Mode = SavedMode;
                lastError = "Error in Stamp.FAReadNext()" + E.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns first UDMaster record from current database.DataSetDTA
        /// in Fenmenix sequence
        /// </summary>
        public bool FAFenmenixFirst()
        {
            lastError = string.Empty;
            DatabaseManager.DataAccess SavedMode = database.Mode;
            database.Mode = DatabaseManager.DataAccess.Direct;
            try
            {
                if (!database.Opened) throw new Exception("Database not open");
                for (int i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0) throw new Exception("Field missing from open database");
                };
                FASetTable(DTACommands.UDMasterFenmenix);

                // Same as FAReadFirst, but it walks the Fenmenix-ordered table and passes true to
                // LoadStampData.
                if (!database.DAFirstKey())
                {
                    database.Mode = SavedMode;
                    return false;
                }

                return LoadStampData(true);
            }
            catch (Exception E)
            {
                database.Mode = SavedMode;
                lastError = "Error in Stamp.FAFenmenixFirst()" + E.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns next UDMaster record from current database.DataSetDTA
        /// in Fenmenix sequence
        /// </summary>
        public bool FAFenmenixNext()
        {
            DatabaseManager.DataAccess SavedMode = database.Mode;
            database.Mode = DatabaseManager.DataAccess.Direct;
            lastError = string.Empty;
            try
            {
                if (!database.Opened) throw new Exception("Database not open");
                for (int i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0) throw new Exception("Field missing from open database");
                };
                FASetTable(DTACommands.UDMasterFenmenix);

                // Must follow FAFenmenixFirst or an earlier FAFenmenixNext, because the step moves from
                // the current position of the Fenmenix-ordered table.
                if (!database.DANextKey())
                {
                    database.Mode = SavedMode;
                    return false;
                }
                database.Mode = SavedMode;
                return LoadStampData(true);
            }
            catch (Exception E)
            {
                database.Mode = SavedMode;
                lastError = "Error in Stamp.FAFenmenixNext()" + E.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the largest number of detail rows among the lists
        /// selected in scopeList (at least 1)
        /// </summary>
        public short FACount(int scopeList)
        {
            // Starting at 1 means the result is never below 1, even when every selected list is
            // empty.
            short count = 1;
            short items;
            // Counts are cast to short, so this assumes no list grows past short.MaxValue.
            items = (short) firstDayCovers.Count;
            // Only lists whose flag is set in scopeList can raise the count. Example: 3 first day
            // covers with IncludeBooks set and 5 grades without IncludeGradeData gives 3.
            if (items > count)
            {
                if ((scopeList & (int)Constants.ScopeList.IncludeBooks) != 0)
                {
                    count = items;
                }
            }
            items = (short)grades.Count;
            if (items > count)
            {
                if ((scopeList & (int)Constants.ScopeList.IncludeGradeData) != 0)
                {
                    count = items;
                }
            }
            items = (short)plateNumberBlocks.Count;
            if (items > count)
            {
                if ((scopeList & (int)Constants.ScopeList.IncludePNHs) != 0)
                {
                    count = items;
                }
            }
            items = (short)plateNumberCoils.Count;
            if (items > count)
            {
                if ((scopeList & (int)Constants.ScopeList.IncludePNCs) != 0)
                {
                    count = items;
                }
            }
            items = (short)pwlRecords.Count;
            if (items > count)
            {
                if ((scopeList & (int)Constants.ScopeList.IncludePWLs) != 0)
                {
                    count = items;
                }
            }
            items = (short)pslRecords.Count;
            if (items > count)
            {
                if ((scopeList & (int)Constants.ScopeList.IncludePSLs) != 0)
                {
                    count = items;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns supplied catalogue data for a Fenmenix number
        /// </summary>
        public bool FAReadSupplied(string fenmenix, out bool exists, ref SDMaster sdMaster, List<PlateNumberCoil> pncData, List<PlateNumberBlock> pnbData)
        {
            bool boolOK = true;
            lastError = string.Empty;
            int j;

            DatabaseManager.DataAccess SavedMode = database.Mode;
            database.Mode = DatabaseManager.DataAccess.Direct;

            // The output lists are cleared before the lookup, so a Fenmenix number that is not found,
            // or a failed read, never returns rows from an earlier call.
            pncData.Clear();
            pnbData.Clear();

            exists = false;
            try
            {
                FASetTable(DTACommands.SDMasterFenmenix);

                // A missing Fenmenix number is not an error: the method returns true with exists
                // false and sdMaster left as passed in.
                if (!database.DAFindKey(new object[1] {fenmenix}))
                    return true;
                exists = true;
                sdMaster.AltCat1 = database.GetString(4);
                sdMaster.AltCat2 = database.GetString(5);
                sdMaster.AltCat3 = database.GetString(6);
                sdMaster.AltCat4 = database.GetString(7);
                sdMaster.DenomColor = database.GetString(10);
                sdMaster.Description = database.GetString(27);
                sdMaster.DesignType = database.GetString(38);
                sdMaster.DOI = database.GetString(9);
                sdMaster.FDCImage = database.GetString(32);
                sdMaster.FDCValue = database.GetMoney(14);
                sdMaster.H2O = database.GetString(26);
                sdMaster.Height = database.GetDouble(34);
                sdMaster.Image1 = database.GetString(28);
                sdMaster.Image2 = database.GetString(29);
                sdMaster.Image3 = database.GetString(30);
                sdMaster.Image4 = database.GetString(31);
                sdMaster.LPMintValue = database.GetMoney(18);
                sdMaster.LPUsedValue = database.GetMoney(19);
                sdMaster.MainVariety = database.GetBool(36);
                sdMaster.Minkus = database.GetString(0);
                sdMaster.MintValue = database.GetMoney(12);
                sdMaster.NHPercent = database.GetShort(35);
                sdMaster.PBSize = database.GetShort(24);
                sdMaster.PBMintValue = database.GetMoney(15);
                sdMaster.PBUsedValue = database.GetMoney(16);
                sdMaster.Perf = database.GetString(11);
                sdMaster.QtyIssued = database.GetLong(37);
                sdMaster.Fenmenix = database.GetString(2);
                sdMaster.FenmenixMixed = database.GetString(3);
                sdMaster.Extra1Value = database.GetMoney(20);
                sdMaster.Extra2Value = database.GetMoney(21);
                sdMaster.Extra3Value = database.GetMoney(22);
                sdMaster.Extra4Value = database.GetMoney(23);
                sdMaster.SeqNum = database.GetInt(1);
                sdMaster.SHSize = database.GetShort(25);
                sdMaster.SHValue = database.GetMoney(17);
                sdMaster.UpdateTS = database.GetDateTime(41);
                sdMaster.UsedValue = database.GetMoney(13);
                sdMaster.Width = database.GetDouble(33);
                sdMaster.Year = database.GetString(8);
                sdMaster.MNHReducer = database.GetShort(39);
                sdMaster.NoNHV = database.GetBool(40);

                // Supplied plate-number blocks and coils are keyed by Minkus with sequence 1, and
                // every item read here is given SeqNum 1.
                object[] argv = new object[2] {sdMaster.Minkus, 1};
                
                // Read plate number blocks
                FASetTable(DTACommands.SDPNB);
                j = 0;

                if (database.DAFindKey(argv))
                {
                    bool doItAgain;
                    doItAgain = true;
                    while (doItAgain)
                    {
                        // Only the Minkus column is compared, so scanning runs until the first row
                        // belonging to a different Minkus or the end of the table.
                        if (database.GetString(0).Equals(sdMaster.Minkus))
                        {
                            pnbData.Add(new PlateNumberBlock());
                            PlateNumberBlock pnbItem;
                            pnbItem = pnbData[j];
                            pnbItem.Minkus = sdMaster.Minkus;
                            pnbItem.SeqNum = 1;
                            pnbItem.Notes = database.GetString(4);
                            pnbItem.PlateNumber = database.GetString(3);
                            // Supplied data carries only catalogue values; the collector's
                            // quantities, dates, prices, notes, image and location start empty or
                            // zero.
                            pnbItem.VFHQty = 0;
                            pnbItem.VFNHQty = 0;
                            pnbItem.VFHVal = database.GetMoney(5);
                            pnbItem.VFNHVal = database.GetMoney(6);
                            pnbItem.UserNotes = string.Empty;
                            pnbItem.SID = database.GetShort(2);
                            pnbItem.UpdateTS = database.GetDateTime(7);
                            pnbItem.PNBNet = 0;
                            pnbItem.Image = String.Empty;
                            pnbItem.PurchaseDateH = Common.NoDate();
                            pnbItem.PurchaseDateNH = Common.NoDate();
                            pnbItem.SellDateH = Common.NoDate();
                            pnbItem.SellDateNH = Common.NoDate();
                            pnbItem.PurchasePriceH = 0;
                            pnbItem.PurchasePriceNH = 0;
                            pnbItem.SellPriceH = 0;
                            pnbItem.SellPriceNH = 0;
                            pnbItem.Location = String.Empty;
                            // The filled item is stored back into the same slot, so the list holds
                            // the filled values however the item type is copied.
                            pnbData[j++] = pnbItem;
                            doItAgain = database.DANextKey();
                        }
                        else
                        {
                            doItAgain = false;
                        }
                    }
                }

                // Read plate number coils
                FASetTable(DTACommands.SDPNC);
                j = 0;
                if (database.DAFindKey(argv))
                {
                    bool doItAgain;
                    doItAgain = true;
                    while (doItAgain)
                    {
                        if (database.GetString(0).Equals(sdMaster.Minkus))
                        {
                            pncData.Add(new PlateNumberCoil());
                            PlateNumberCoil pncItem;
                            pncItem = pncData[j];
                            // Same rule as for blocks: catalogue strip values are read, and every
                            // collector-owned field starts empty, zero or Common.NoDate().
                            pncItem.Minkus = sdMaster.Minkus;
                            pncItem.SeqNum = 1;
                            pncItem.Notes = database.GetString(4);
                            pncItem.PlateNumber = database.GetString(3);
                            pncItem.QStripOf1 = 0;
                            pncItem.QStripOf3 = 0;
                            pncItem.QStripOf5 = 0;
                            pncItem.StripOf1 = database.GetMoney(5);
                            pncItem.StripOf3 = database.GetMoney(6);
                            pncItem.StripOf5 = database.GetMoney(7);
                            pncItem.UserNotes = string.Empty;
                            pncItem.PurchaseDate1 = Common.NoDate();
                            pncItem.PurchasePrice1 = 0;
                            pncItem.SellDate1 = Common.NoDate();
                            pncItem.SellPrice1 = 0;
                            pncItem.PurchaseDate3 = Common.NoDate();
                            pncItem.PurchasePrice3 = 0;
                            pncItem.SellDate3 = Common.NoDate();
                            pncItem.SellPrice3 = 0;
                            pncItem.PurchaseDate5 = Common.NoDate();
                            pncItem.PurchasePrice5 = 0;
                            pncItem.SellDate5 = Common.NoDate();
                            pncItem.SellPrice5 = 0;
                            pncItem.SID = database.GetShort(2);
                            pncItem.UpdateTS = database.GetDateTime(8);
                            pncItem.PNCNet = 0;
                            pncItem.Image = string.Empty;
                            pncItem.Location = string.Empty;
                            pncData[j++] = pncItem;
                            doItAgain = database.DANextKey();
                        }
                        else
                        {
                            doItAgain = false;
                        }
                    }
                }
                
            }
            catch (Exception E)
            {
                // The access mode is restored only on this error path, and the method returns
                // false with the lists possibly part-filled.
                database.Mode = SavedMode;
                boolOK = false;
                lastError = "Error in Stamp.FAReadSupplied()" + E.Message;
            }
            return boolOK;

        }

        /// <summary>
        /// Returns UDMaster record from database.DataSetDTA using primary key
        /// </summary>
        public bool FAReadStamp(string minkus, int sequence)
        {
            bool boolOK = true;
            lastError = string.Empty;
            int i;

            DatabaseManager.DataAccess SavedMode = database.Mode;
            database.Mode = DatabaseManager.DataAccess.Direct;

            try
            {
                if (!database.Opened) throw new Exception("Database not open");
                for (i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0) throw new Exception("Field missing from open database");
                };
                FASetTable(DTACommands.UDMaster);

                object[] argv = new object[2] {minkus, sequence};

                // The find may land on a row that is not an exact match, so both key columns are
                // checked again below; only an exact Minkus and sequence loads the stamp.
                if (!database.DAFindKey(argv))
                {
                    database.Mode = SavedMode;
                    return false;
                }

                // A row with a different Minkus or sequence is treated as not found, and lastError
                // stays empty.
                if (!database.GetString(Constants.StampData.MinkusNumber).Equals(minkus) || database.GetInt(Constants.StampData.SeqNumber) != sequence)
                {
                    database.Mode = SavedMode;
                    return false;
                }
                database.Mode = SavedMode;
                return LoadStampData(false);
            }
            catch (Exception E)
            {
                database.Mode = SavedMode;
                boolOK = false;
                lastError = "Error in Stamp.FAReadStamp()" + E.Message;
            }
            return boolOK;
        }

        /// <summary>
        /// Returns the Fenmenix number from UDMaster in the current
        /// database.DataSetDTA record using primary key
        /// </summary>
        public bool FAReadFenmenix(string minkus, int sequence, out string fenmenix)
        {
            bool boolOK = true;
            lastError = string.Empty;
            fenmenix = string.Empty;
            int i;

            try
            {
                // Unlike the other readers, this one does not switch the access mode. It returns
                // true with an empty Fenmenix number only on an exception path that sets boolOK
                // false; a missing key returns false with fenmenix empty.
                if (!database.Opened) throw new Exception("Database not open");
                for (i = 0; i < SlotCount; i++)
                {
                    if (TableIndexes[i] < 0) throw new Exception("Field missing from open database");
                };
                FASetTable(DTACommands.UDMaster);

                object[] argv = new object[2] {minkus, sequence};

                if (!database.DAFindKey(argv))
                    return false;
                if (!database.GetString(Constants.StampData.MinkusNumber).Equals(minkus) || database.GetInt(Constants.StampData.SeqNumber) != sequence)
                    return false;
                fenmenix = database.GetString(Constants.StampData.Fenmenix);
            }
            catch (Exception E)
            {
                boolOK = false;
                lastError = "Error in Stamp.FAReadFenmenix()" + E.Message;
            }
            return boolOK;
        }
        #endregion
    }
}
