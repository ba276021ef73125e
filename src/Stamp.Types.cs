/*
 * Declares, inside the partial Stamp class, the record structs and the column and field numbering
 * enums for a stamp's catalogue entry, user entry, grades, first day covers, plate number blocks
 * and coils, want and sell lists, keywords and custom fields. The enums without explicit values
 * are numbered from zero in declaration order, so inserting or reordering a member shifts every
 * later number. A few private helpers work on shared instance state. SummarizePwl and SummarizePsl
 * copy counts and summed quantities from pwlRecords and pslRecords into master. ClearSdMaster
 * blanks standardMaster but keeps master's keys, and IsEqualAfterScale compares a value against
 * another divided by baseValue.
 */
using System;
using System.Collections.Generic;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Grade display fields are numbered 0 to 14 by order. Image is pinned to 999, so it stays
        /// clear of that run and keeps its value even when members are added before it.
        /// </summary>
        public enum FieldsGRD
        {
            InternalName,
            DisplayName,
            MarketValue,
            UserValue,
            Quantity,
            StampQty,
            NetValue,
            PurchasePrice,
            PurchaseDate,
            SellPrice,
            SellDate,
            NetProfit,
            StampsPerGrade,
            Comments,
            Location,
            Image = 999
        }

        /// <summary>
        /// Writes the want list totals into master: RCPWL gets the entry count and QCPWL gets the
        /// sum of BuyQty. For example, two entries with BuyQty 2 and 3 give RCPWL 2 and QCPWL 5,
        /// and an empty list gives 0 and 0. pwlRecords must not be null, because Count is read
        /// before the loop.
        /// </summary>
        private void SummarizePwl()
        {
            master.RCPWL = pwlRecords.Count;
            // The total is reset before it is added to, so calling this again after the list
            // changes gives a fresh sum and does not add onto the previous one.
            master.QCPWL = 0;
            foreach (BuyListEntry p in pwlRecords)
                master.QCPWL += p.BuyQty;

        }

        /// <summary>
        /// Mirrors SummarizePwl for the sell list: RCPSL is the number of entries in pslRecords and
        /// QCPSL is the sum of their SellQty. The quantity is zeroed first, so repeated calls do
        /// not pile up.
        /// </summary>
        private void SummarizePsl()
        {
            master.RCPSL = pslRecords.Count;
            master.QCPSL = 0;
            foreach (SellList p in pslRecords)
                master.QCPSL += p.SellQty;
        }

        /// <summary>
        /// Blanks every catalogue field of standardMaster. Only the identifying keys are kept,
        /// copied from master: Minkus, SeqNum, Fenmenix and FenmenixMixed. This way the cleared record
        /// still refers to the same stamp. Strings become empty, numbers become zero and flags
        /// become false.
        /// </summary>
        private void ClearSdMaster()
        {
            standardMaster.AltCat1 = String.Empty;
            standardMaster.AltCat2 = String.Empty;
            standardMaster.AltCat3 = String.Empty;
            standardMaster.AltCat4 = String.Empty;
            standardMaster.DenomColor = String.Empty;
            standardMaster.Description = String.Empty;
            standardMaster.DesignType = String.Empty;
            standardMaster.DOI = String.Empty;
            standardMaster.FDCImage = String.Empty;
            standardMaster.FDCValue = 0M;
            standardMaster.H2O = String.Empty;
            standardMaster.Height = 0.00;
            standardMaster.Image1 = String.Empty;
            standardMaster.Image2 = String.Empty;
            standardMaster.Image3 = String.Empty;
            standardMaster.Image4 = String.Empty;
            standardMaster.LPMintValue = 0M;
            standardMaster.LPUsedValue = 0M;
            standardMaster.MainVariety = false;
            // Minkus, Fenmenix, FenmenixMixed and SeqNum are read from master, so master must
            // already identify the stamp before this is called. Otherwise the cleared record keys
            // to whatever master holds.
            standardMaster.Minkus = master.Minkus;
            standardMaster.MintValue = 0M;
            standardMaster.NHPercent = 0;
            standardMaster.PBSize = 0;
            standardMaster.PBMintValue = 0M;
            standardMaster.PBUsedValue = 0M;
            standardMaster.Perf = String.Empty;
            standardMaster.QtyIssued = 0L;
            standardMaster.Fenmenix = master.Fenmenix;
            standardMaster.FenmenixMixed = master.FenmenixMixed;
            standardMaster.Extra1Value = 0M;
            standardMaster.Extra2Value = 0M;
            standardMaster.Extra3Value = 0M;
            standardMaster.Extra4Value = 0M;
            standardMaster.SeqNum = master.SeqNum;
            standardMaster.SHSize = 0;
            standardMaster.SHValue = 0M;
            // The timestamp is not blanked like the other fields. It is set to the local current
            // time, marking the record as changed at the moment of clearing.
            standardMaster.UpdateTS = DateTime.Now;
            standardMaster.UsedValue = 0M;
            standardMaster.Width = 0.00;
            standardMaster.Year = String.Empty;
            standardMaster.MNHReducer = 0;
            standardMaster.NoNHV = false;
        }

        /// <summary>
        /// Divides value2 by baseValue, rounds the quotient to two decimal places and compares it
        /// exactly with value1, which is itself not rounded. Example: baseValue 2 and value2 3.005
        /// give 1.5025, which rounds to 1.50 and so equals a value1 of 1.5. Math.Round on decimals
        /// sends midpoints to the even digit, so 0.125 becomes 0.12. A zero baseValue makes the
        /// division throw DivideByZeroException.
        /// </summary>
        private bool IsEqualAfterScale(decimal value1, decimal value2)
        {
            value2 = Math.Round(value2 / baseValue, 2);
            return value1.Equals(value2);
        }

        /// <summary>
        /// Combined is given Supplied's value of 0, so the two can't be told apart at run time. A
        /// switch can't have separate case labels for both, and converting 0 back to a name may
        /// yield either one.
        /// </summary>
        public enum AccessMode
        {
            Supplied,
            User,
            Combined = Supplied // Stamp.Properties's name for the same routing as Stamp.cs: supplied record when loaded
        }

        /// <summary>
        /// The PWL and PSL member names feed the SQLStampAuxFileWL and SQLStampAuxFileSL constants
        /// through nameof. Renaming either member therefore changes those table name strings as
        /// well.
        /// </summary>
        public enum DTACommands
        {
            Comments,
            FDC,
            GradeData,
            Inventoried,
            KeyWord,
            KWMinkus,
            PSL,
            PWL,
            SDMaster,
            SDPNB,
            SDPNC,
            SpecialInfo,
            Supplied,
            UDCustom,
            UDMaster,
            UDPNB,
            UDPNC,
            UserCat1,
            UserCat2,
            UserCat3,
            UserCat4,
            SDMasterFenmenix,
            UDMasterFenmenix
        }

        /// <summary>Want list and sell list table names (ImportExport), as FAOpen names the PWL and PSL tables.</summary>
        public const string SQLStampAuxFileWL = nameof(DTACommands.PWL), SQLStampAuxFileSL = nameof(DTACommands.PSL);

        /// <summary>
        /// Numbers the catalogue fields 0 to 25 that can be compared field by field. The Value
        /// members come last, after all the descriptive and size fields.
        /// </summary>
        public enum DiffField
        {
            Year,
            DOI,
            DenomColor,
            Perf,
            PBSize,
            SHSize,
            H2O,
            Description,
            Image1,
            Image2,
            Image3,
            Image4,
            FDCImage,
            Width,
            Height,
            NHPercent,
            QtyIssued,
            DesignType,
            ValueMint,
            ValueUsed,
            ValuePBMint,
            ValuePBUsed,
            ValueLPMint,
            ValueLPUsed,
            ValueSH,
            ValueFDC
        }

        /// <summary>
        /// Holds one grade row. It has every RsGradeData column plus SortOrder and DisplayName,
        /// which have no RsGradeData column, and its field order differs, since Comments sits
        /// before UpdateTS here but after StampQty in RsGradeData.
        /// </summary>
        public struct GradeData
        {
            public string Minkus;
            public int SeqNum;
            public string InternalName;
            public int Quantity;
            public decimal UserValue;
            public DateTime PurchaseDate;
            public decimal PurchasePrice;
            public DateTime SellDate;
            public decimal SellPrice;
            public short StampsPerGrade;
            public string Comments;
            public DateTime UpdateTS;
            public decimal MarketValue;
            public decimal NetValue;
            public int StampQty;
            public short SortOrder;
            public string DisplayName;
            public string Location;
        }

        /// <summary>
        /// The eight members run 0 to 7 and read as a three bit number: 1 means inventoried, 2
        /// means on the sell list and 4 means on the want list. For example, PwlInv is 4 + 1 = 5,
        /// and PwlPslInv is 7, so a state can be built by adding those amounts.
        /// </summary>
        public enum GradeState
        {
            Nothing,
            Inv,
            Psl,
            PslInv,
            Pwl,
            PwlInv,
            PwlPsl,
            PwlPslInv
        }

        /// <summary>
        /// Each member is a distinct power of two, so groups combine with bitwise OR. For example,
        /// Grades | PWL is 24. The enum has no Flags attribute, so ToString on such a combination
        /// prints the number rather than the names.
        /// </summary>
        public enum GroupBits
        {
            FDC = 1,
            PNC = 2,
            PNB = 4,
            Grades = 8,
            PWL = 16,
            PSL = 32
        }

        /// <summary>
        /// Selects which catalogue number or user category a lookup searches, numbered 0 to 9 by
        /// order.
        /// </summary>
        public enum LookupType
        {
            Fenmenix,
            AltCat1,
            AltCat2,
            AltCat3,
            AltCat4,
            UserCat1,
            UserCat2,
            UserCat3,
            UserCat4,
            Minkus
        }

        /// <summary>
        /// Twelve distinct bits, 1 through 2048, one per price field, so any mix fits in an int.
        /// For example, MintValue | FDCValue is 5. Bit order is not SuppliedPrice's order, because
        /// SuppliedPrice puts MintSheet before PBMint, so moving between the two needs an explicit
        /// mapping rather than a shift.
        /// </summary>
        public enum ModBits
        {
            MintValue = 1,
            UsedValue = 2,
            FDCValue = 4,
            PBMintValue = 8,
            PBUsedValue = 16,
            SHValue = 32,
            LPMintValue = 64,
            LPUsedValue = 128,
            Extra1Value = 256,
            Extra2Value = 512,
            Extra3Value = 1024,
            Extra4Value = 2048
        }

        /// <summary>
        /// All is the last member, at 6, after the six single record kinds.
        /// </summary>
        public enum RecordType
        {
            Grades,
            FDC,
            PNB,
            PNC,
            PWL,
            PSL,
            All
        }

        /// <summary>
        /// Column numbers for a comment row: the stamp keys first, then the text and its timestamp.
        /// </summary>
        public enum RsComments
        {
            Minkus,
            SeqNum,
            Comments,
            UpdateTS
        }

        /// <summary>
        /// Its order matches the FirstDayCover struct field for field, 0 to 16.
        /// </summary>
        public enum FirstDayCoverColumn
        {
            Minkus,
            SeqNum,
            FDCNumber,
            Description,
            DayIssued,
            FDCMaker,
            Comments,
            FDCValue,
            Quantity,
            FDCNet,
            PurchaseDate,
            PurchasePrice,
            SellDate,
            SellPrice,
            UpdateTS,
            Image,
            Location
        }

        /// <summary>
        /// Column numbers for a grade row, 0 to 15, with Comments and Location last.
        /// </summary>
        public enum RsGradeData
        {
            Minkus,
            SeqNum,
            InternalName,
            Quantity,
            UserValue,
            PurchaseDate,
            PurchasePrice,
            SellDate,
            SellPrice,
            StampsPerGrade,
            UpdateTS,
            MarketValue,
            NetValue,
            StampQty,
            Comments,
            Location
        }

        /// <summary>
        /// KID appears here at index 1 and in RsKeyWord at index 0, which is the value shared
        /// between a keyword link row and a keyword row.
        /// </summary>
        public enum RsKWMinkus
        {
            Minkus,
            KID
        }

        public enum RsKeyWord
        {
            KID,
            Description
        }

        /// <summary>
        /// Same layout as WantListingColumn, with SellQty and TypeToSell in the places of BuyQty
        /// and TypeToBuy.
        /// </summary>
        public enum SaleListingColumn
        {
            Minkus,
            SeqNum,
            Grade,
            SellQty,
            TypeToSell,
            UpdateTS
        }

        /// <summary>Want (PWL) and sell (PSL) list column numbers, as in WantListingColumn and SaleListingColumn.</summary>
        public static class FieldsWNT
        {
            /// <summary>
            /// One index set serves both lists because the two layouts differ only in the names at
            /// positions 3 and 4. That is why TypeToBuy and TypeToSell are both 4, and Quantity 3
            /// stands for BuyQty or SellQty.
            /// </summary>
            public const int Minkus = 0, SequenceNum = 1, Grade = 2, Quantity = 3, TypeToBuy = 4, TypeToSell = 4, UpdateTS = 5;
        }

        public enum WantListingColumn
        {
            Minkus,
            SeqNum,
            Grade,
            BuyQty,
            TypeToBuy,
            UpdateTS
        }

        /// <summary>
        /// The 42 columns, 0 to 41, follow the SDMaster struct's field order exactly, ending with
        /// UpdateTS at 41.
        /// </summary>
        public enum RsSDMaster
        {
            Minkus,
            SeqNum,
            Fenmenix,
            FenmenixMixed,
            AltCat1,
            AltCat2,
            AltCat3,
            AltCat4,
            Year,
            DOI,
            DenomColor,
            Perf,
            MintValue,
            UsedValue,
            FDCValue,
            PBMintValue,
            PBUsedValue,
            SHValue,
            LPMintValue,
            LPUsedValue,
            Extra1Value,
            Extra2Value,
            Extra3Value,
            Extra4Value,
            PBSize,
            SHSize,
            H2O,
            Description,
            Image1,
            Image2,
            Image3,
            Image4,
            FDCImage,
            Width,
            Height,
            NHPercent,
            MainVariety,
            QtyIssued,
            DesignType,
            MNHReducer,
            NoNHV,
            UpdateTS
        }

        /// <summary>
        /// Catalogue plate block columns. This shares only the first seven positions with
        /// PlateNumberBColumn: UpdateTS is 7 here but 19 there, so the two sets of indices are not
        /// interchangeable.
        /// </summary>
        public enum RsSDPNB
        {
            Minkus,
            SeqNum,
            SID,
            PlateNumber,
            Notes,
            VFHVal,
            VFNHVal,
            UpdateTS
        }

        /// <summary>
        /// Catalogue plate coil columns. The first eight positions match PlateNumberCColumn, but
        /// UpdateTS is 8 here and 25 there.
        /// </summary>
        public enum RsSDPNC
        {
            Minkus,
            SeqNum,
            SID,
            PlateNumber,
            Notes,
            StripOf1,
            StripOf3,
            StripOf5,
            UpdateTS
        }

        public enum RsSpecialInfo
        {
            Minkus,
            Comment,
            Image,
            UpdateTS
        }

        public enum RsSupplied
        {
            Minkus,
            Fenmenix
        }

        /// <summary>
        /// Each stored value kind has its own column, StringValue through DblValue at 4 to 9, with
        /// DataType at 3 ahead of them.
        /// </summary>
        public enum RsUDCustom
        {
            Minkus,
            SeqNum,
            FieldName,
            DataType,
            StringValue,
            DateValue,
            IntValue,
            BoolValue,
            CurValue,
            DblValue,
            UpdateTS
        }

        /// <summary>
        /// The first 42 members, Minkus through UpdateTS, carry the same numbers as RsSDMaster, so
        /// one column index reaches the same field in either record. User-only columns start at
        /// Inventoried, 42, and run to PriceMod at 92, in the same order as the UDMaster fields.
        /// </summary>
        public enum RsUDMaster
        {
            Minkus,
            SeqNum,
            Fenmenix,
            FenmenixMixed,
            AltCat1,
            AltCat2,
            AltCat3,
            AltCat4,
            Year,
            DOI,
            DenomColor,
            Perf,
            MintValue,
            UsedValue,
            FDCValue,
            PBMintValue,
            PBUsedValue,
            SHValue,
            LPMintValue,
            LPUsedValue,
            Extra1Value,
            Extra2Value,
            Extra3Value,
            Extra4Value,
            PBSize,
            SHSize,
            H2O,
            Description,
            Image1,
            Image2,
            Image3,
            Image4,
            FDCImage,
            Width,
            Height,
            NHPercent,
            MainVariety,
            QtyIssued,
            DesignType,
            MNHReducer,
            NoNHV,
            UpdateTS,
            Inventoried,
            LockPricing,
            UserCat1,
            UserCat2,
            UserCat3,
            UserCat4,
            Location,
            XRef,
            Custom,
            Category,
            RCGrades,
            QCGrades,
            NVGrades,
            SCGrades,
            RCFDC,
            QCFDC,
            NVFDC,
            RCPNC,
            QCPNC1,
            QCPNC2,
            QCPNC3,
            QCPNCT,
            NVPNC1,
            NVPNC2,
            NVPNC3,
            NVPNCT,
            RCPNB,
            QCPNB1,
            QCPNB2,
            QCPNBT,
            NVPNB1,
            NVPNB2,
            NVPNBT,
            RCPWL,
            QCPWL,
            RCPSL,
            QCPSL,
            Modified,
            NPPFDC,
            NPPGRD,
            NPPPNB,
            NPPPNC,
            NSPFDC,
            NSPGRD,
            NSPPNB,
            NSPPNC,
            ANPGRD,
            ANPFDC,
            ANPPNB,
            ANPPNC,
            PriceMod
        }

        /// <summary>
        /// Matches the PlateNumberBlock struct field for field, 0 to 21.
        /// </summary>
        public enum PlateNumberBColumn
        {
            Minkus,
            SeqNum,
            SID,
            PlateNumber,
            Notes,
            VFHVal,
            VFNHVal,
            VFHQty,
            VFNHQty,
            PNBNet,
            UserNotes,
            PurchaseDateH,
            PurchaseDateNH,
            PurchasePriceH,
            PurchasePriceNH,
            SellDateH,
            SellDateNH,
            SellPriceH,
            SellPriceNH,
            UpdateTS,
            Image,
            Location
        }

        /// <summary>
        /// Matches the PlateNumberCoil struct field for field, 0 to 27.
        /// </summary>
        public enum PlateNumberCColumn
        {
            Minkus,
            SeqNum,
            SID,
            PlateNumber,
            Notes,
            StripOf1,
            StripOf3,
            StripOf5,
            QStripOf1,
            QStripOf3,
            QStripOf5,
            PNCNet,
            UserNotes,
            PurchaseDate1,
            PurchaseDate3,
            PurchaseDate5,
            PurchasePrice1,
            PurchasePrice3,
            PurchasePrice5,
            SellDate1,
            SellDate3,
            SellDate5,
            SellPrice1,
            SellPrice3,
            SellPrice5,
            UpdateTS,
            Image,
            Location
        }

        /// <summary>
        /// Price kinds numbered 0 to 11. MintSheet is at 3 here, while ModBits has no member at the
        /// matching position.
        /// </summary>
        public enum SuppliedPrice
        {
            Mint,
            Used,
            FDC,
            MintSheet,
            PBMint,
            PBUsed,
            LPMint,
            LPUsed,
            Extra1,
            Extra2,
            Extra3,
            Extra4
        }

        /// <summary>
        /// The field order matches RsSDMaster. ClearSdMaster resets every one of these fields
        /// except the four keys, which it copies from master, and UpdateTS, which it sets to the
        /// current time.
        /// </summary>
        public struct SDMaster
        {
            public string Minkus;
            public int SeqNum;
            public string Fenmenix;
            public string FenmenixMixed;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public string Year;
            public string DOI;
            public string DenomColor;
            public string Perf;
            public decimal MintValue;
            public decimal UsedValue;
            public decimal FDCValue;
            public decimal PBMintValue;
            public decimal PBUsedValue;
            public decimal SHValue;
            public decimal LPMintValue;
            public decimal LPUsedValue;
            public decimal Extra1Value;
            public decimal Extra2Value;
            public decimal Extra3Value;
            public decimal Extra4Value;
            public short PBSize;
            public short SHSize;
            public string H2O;
            public string Description;
            public string Image1;
            public string Image2;
            public string Image3;
            public string Image4;
            public string FDCImage;
            public double Width;
            public double Height;
            public short NHPercent;
            public bool MainVariety;
            public long QtyIssued;
            public string DesignType;
            public short MNHReducer;
            public bool NoNHV;
            public DateTime UpdateTS;
        }

        /// <summary>
        /// The List of stamp a user has supplied information
        /// </summary>
        public struct UDMaster
        {
            /// <summary>
            /// The first 42 fields repeat SDMaster's layout. Then come the user's own settings,
            /// followed by totals whose RC, QC and NV prefixes group them as record count, quantity
            /// and value for each record kind.
            /// </summary>
            public string Minkus;
            public int SeqNum;
            public string Fenmenix;
            public string FenmenixMixed;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public string Year;
            public string DOI;
            public string DenomColor;
            public string Perf;
            public decimal MintValue;
            public decimal UsedValue;
            public decimal FDCValue;
            public decimal PBMintValue;
            public decimal PBUsedValue;
            public decimal SHValue;
            public decimal LPMintValue;
            public decimal LPUsedValue;
            public decimal Extra1Value;
            public decimal Extra2Value;
            public decimal Extra3Value;
            public decimal Extra4Value;
            public short PBSize;
            public short SHSize;
            public string H2O;
            public string Description;
            public string Image1;
            public string Image2;
            public string Image3;
            public string Image4;
            public string FDCImage;
            public double Width;
            public double Height;
            public short NHPercent;
            public bool MainVariety;
            public long QtyIssued;
            public string DesignType;
            public short MNHReducer;
            public bool NoNHV;
            public DateTime UpdateTS;
            public bool Inventoried;
            public bool LockPricing;
            public string UserCat1;
            public string UserCat2;
            public string UserCat3;
            public string UserCat4;
            public string Location;
            public string XRef;
            public bool Custom;
            public string Category;
            public int RCGrades;
            public int QCGrades;
            public decimal NVGrades;
            public int SCGrades;
            public int RCFDC;
            public int QCFDC;
            public decimal NVFDC;
            public int RCPNC;
            public int QCPNC1;
            public int QCPNC2;
            public int QCPNC3;
            public int QCPNCT;
            public decimal NVPNC1;
            public decimal NVPNC2;
            public decimal NVPNC3;
            public decimal NVPNCT;
            public int RCPNB;
            public int QCPNB1;
            public int QCPNB2;
            public int QCPNBT;
            public decimal NVPNB1;
            public decimal NVPNB2;
            public decimal NVPNBT;
            /// <summary>
            /// These four totals are written by SummarizePwl and SummarizePsl from pwlRecords and
            /// pslRecords. They only reflect the lists as of the last call to those methods.
            /// </summary>
            public int RCPWL;
            public int QCPWL;
            public int RCPSL;
            public int QCPSL;
            public bool Modified;
            public decimal NPPFDC;
            public decimal NPPGRD;
            public decimal NPPPNB;
            public decimal NPPPNC;
            public decimal NSPFDC;
            public decimal NSPGRD;
            public decimal NSPPNB;
            public decimal NSPPNC;
            public decimal ANPGRD;
            public decimal ANPFDC;
            public decimal ANPPNB;
            public decimal ANPPNC;
            public int PriceMod;
        }

        /// <summary>
        /// Field order matches FirstDayCoverColumn, 0 to 16.
        /// </summary>
        public struct FirstDayCover
        {
            public string Minkus;
            public int SeqNum;
            public string FDCNumber;
            public string Description;
            public string DayIssued;
            public string FDCMaker;
            public string Comments;
            public decimal FDCValue;
            public int Quantity;
            public decimal FDCNet;
            public DateTime PurchaseDate;
            public decimal PurchasePrice;
            public DateTime SellDate;
            public decimal SellPrice;
            public DateTime UpdateTS;
            public string Image;
            public string Location;
        }

        /// <summary>
        /// Numbers the displayed first day cover fields, which differ from the stored columns.
        /// Location moves up to 5, the stamp keys, UpdateTS and Location's stored position are
        /// absent, and NetProfit has no stored field, so these values must not be used as
        /// FirstDayCoverColumn indices.
        /// </summary>
        public enum FieldsFDC
        {
            FDCNumber,
            Description,
            DayIssued,
            FDCMaker,
            Comments,
            Location,
            FDCValue,
            Quantity,
            FDCNet,
            PurchasePrice,
            PurchaseDate,
            SellPrice,
            SellDate,
            NetProfit,
            Image
        }

        /// <summary>
        /// Field order matches PlateNumberBColumn. Each H and NH pair holds separate value,
        /// quantity, purchase and sale data for the two kinds of block.
        /// </summary>
        public struct PlateNumberBlock
        {
            public string Minkus;
            public int SeqNum;
            public short SID;
            public string PlateNumber;
            public string Notes;
            public decimal VFHVal;
            public decimal VFNHVal;
            public int VFHQty;
            public int VFNHQty;

            public decimal PNBNet;
            public string UserNotes;
            public DateTime PurchaseDateH;
            public DateTime PurchaseDateNH;
            public decimal PurchasePriceH;
            public decimal PurchasePriceNH;
            public DateTime SellDateH;
            public DateTime SellDateNH;
            public decimal SellPriceH;
            public decimal SellPriceNH;
            public DateTime UpdateTS;
            public string Image;
            public string Location;
        }

        /// <summary>
        /// Field order matches PlateNumberCColumn. Values, quantities, purchase and sale fields
        /// come in one set each for strips of 1, 3 and 5.
        /// </summary>
        public struct PlateNumberCoil
        {
            public string Minkus;
            public int SeqNum;
            public short SID;
            public string PlateNumber;
            public string Notes;
            public decimal StripOf1;
            public decimal StripOf3;
            public decimal StripOf5;
            public int QStripOf1;
            public int QStripOf3;
            public int QStripOf5;
            public decimal PNCNet;
            public string UserNotes;
            public DateTime PurchaseDate1;
            public DateTime PurchaseDate3;
            public DateTime PurchaseDate5;
            public decimal PurchasePrice1;
            public decimal PurchasePrice3;
            public decimal PurchasePrice5;
            public DateTime SellDate1;
            public DateTime SellDate3;
            public DateTime SellDate5;
            public decimal SellPrice1;
            public decimal SellPrice3;
            public decimal SellPrice5;
            public DateTime UpdateTS;
            public string Image;
            public string Location;
        }

        /// <summary>
        /// Display order groups the strips of 5 first, then 3, then 1. The net, quantity, buy, sell
        /// and profit members here have no field in PlateNumberCoil, so these numbers index display
        /// fields, not stored columns.
        /// </summary>
        public enum FieldsPNC
        {
            PlateNumber,
            Notes,
            StripOf5,
            QStripOf5,
            PNCNet3,
            StripOf3,
            QStripOf3,
            PNCNet2,
            StripOf1,
            QStripOf1,
            PNCNet1,
            NetQuantity,
            PNCNet,
            PurchasePrice5,
            PurchaseDate5,
            SellPrice5,
            SellDate5,
            NetProfit5,
            PurchasePrice3,
            PurchaseDate3,
            SellPrice3,
            SellDate3,
            NetProfit3,
            PurchasePrice1,
            PurchaseDate1,
            SellPrice1,
            SellDate1,
            NetProfit1,
            NetBuy,
            NetSell,
            NetProfit,
            UserNotes,
            Location,
            Image
        }

        /// <summary>
        /// Display order puts all H fields before NH fields. Members such as PNBNet1, NetQuantity
        /// and the NetProfit entries have no PlateNumberBlock field, so these are not column
        /// indices.
        /// </summary>
        public enum FieldsPNB
        {
            PlateNumber,
            Notes,
            VFHVal,
            VFHQty,
            PNBNet1,
            VFNHVal,
            VFNHQty,
            PNBNet2,
            NetQuantity,
            PNBNet,
            PurchasePriceH,
            PurchaseDateH,
            SellPriceH,
            SellDateH,
            NetProfitH,
            PurchasePriceNH,
            PurchaseDateNH,
            SellPriceNH,
            SellDateNH,
            NetProfitNH,
            NetBuy,
            NetSell,
            NetProfit,
            UserNotes,
            Location,
            Image
        };

        /// <summary>
        /// Field order matches SaleListingColumn. SummarizePsl adds up SellQty across pslRecords.
        /// </summary>
        public struct SellList
        {
            public string Minkus;
            public int SeqNum;
            public string Grade;
            public int SellQty;
            public string TypeToSell;
            public DateTime UpdateTS;
        }

        /// <summary>
        /// Editable sell list fields run 0 to 2, which is two less than their place in
        /// SaleListingColumn. For example, SellQty is 1 here and 3 there.
        /// </summary>
        public enum FieldsPSL
        {
            Grade,
            SellQty,
            TypeToSell
        }

        /// <summary>
        /// Field order matches WantListingColumn. SummarizePwl adds up BuyQty across pwlRecords.
        /// </summary>
        public struct BuyListEntry
        {
            public string Minkus;
            public int SeqNum;
            public string Grade;
            public int BuyQty;
            public string TypeToBuy;
            public DateTime UpdateTS;
        }

        /// <summary>
        /// Editable want list fields run 0 to 2, which is two less than their place in
        /// WantListingColumn. For example, Grade is 0 here and 2 there.
        /// </summary>
        public enum FieldsPWL
        {
            Grade,
            BuyQty,
            TypeToBuy
        }

        /// <summary>
        /// Carries one slot for each value kind: string, date, 64-bit integer, bool, currency and
        /// double. The Constants.UserDataType field sits after DblValue, whereas RsUDCustom puts
        /// DataType at index 3, so the field order does not follow the column numbers.
        /// </summary>
        public struct UDCustom
        {
            public string Minkus;
            public int SeqNum;
            public string FieldName;
            public string StringValue;
            public DateTime DateValue;
            public Int64 IntValue;
            public bool BoolValue;
            public decimal CurValue;
            public double DblValue;
            public Constants.UserDataType Type;
            public DateTime UpdateTS;
        }
    }
}
