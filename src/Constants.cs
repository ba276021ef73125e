/*
 * Gathers the fixed values the rest of the library shares: enums whose numbering is part of stored
 * data, integer column ordinals for stamp, grade, FDC, plate and custom rows, table and column
 * names, and message fragments that callers join with names and numbers. Every member is an enum,
 * a const, or a nested class of consts, except the read-only SqlGtNames dictionary, which is built
 * once with the class, and GetValueInCMS, a pure conversion. Several groups must agree by text:
 * table names with enum names, file codes with enum order, and upper-case words with upper-cased
 * input. A rename in one group can therefore stop matches in another, and adding or reordering an
 * enum member renumbers every member after it.
 */
using System.Collections.Generic;

namespace SyvoTo
{
	/// <summary>
	/// Enums, names and texts shared across the library. Where a value is stored in files or the
	/// database, the comment says what fixes it; other values only have to be distinct.
	/// </summary>
	public static class Constants
	{
		#region enums
		public enum BackupType { }
		/// <summary>
		/// A single member, so String is 0 and is also the default value.
		/// </summary>
		public enum BasDataType { String }
		/// <summary>
		/// Top is 0 and therefore the default for an unset field of this type.
		/// </summary>
		public enum CellAlign { Top, Middle, Bottom, Above }
		// Tag ints in a country file, 0 ends the stream; ImportExport.BuildUPC writes 1 for Control.
		public enum CountryDataType { Control = 1, KeyWord, SDMaster, Grades, PNB, PNC, SPI }
		/// <summary>
		/// None is 0, the default, so an unset filter means no date test.
		/// </summary>
		public enum DateFilter { None, Created, Accessed }
		/// <summary>
		/// Unknown is 0 and DefaultShort is 1.
		/// </summary>
		public enum DateFormat { Unknown, DefaultShort,
			/// <summary>
			/// Each of the four orders takes seven values with the same suffix order, so MDY_Long
			/// is 2, DMY_Long 9, YMD_Long 16 and YDM_Long 23. A given suffix is always 7 apart
			/// between orders: MDY_Z10 is 7 and DMY_Z10 is 14.
			/// </summary>
			MDY_Long, MDY_Abbr, MDY_ABBR, MDY_Z2010, MDY_2010, MDY_Z10, MDY_10,
			/// <summary>
			/// _Abbr and _ABBR are separate members that differ only in case, which C# allows
			/// because member names are case-sensitive.
			/// </summary>
			DMY_Long, DMY_Abbr, DMY_ABBR, DMY_Z2010, DMY_2010, DMY_Z10, DMY_10,
			YMD_Long, YMD_Abbr, YMD_ABBR, YMD_Z2010, YMD_2010, YMD_Z10, YMD_10,
			YDM_Long, YDM_Abbr, YDM_ABBR, YDM_Z2010, YDM_2010, YDM_Z10, YDM_10 }
		/// <summary>
		/// All is 0, the default, so an unset value applies no duplicate filter.
		/// </summary>
		public enum DupType { All, IgnoreDups, OnlyDups }
		// Common.FieldOrdinals tests ranges (>=, <=) over this order; the AppSettings defaults sit inside
		// their ranges (EzInventory search, RPT_FenmenixInfo report, QStats1Report QStats).
		public enum EzCommand { eCmdGetFTSInfo, eCmdDoPackageSearch,
			/// <summary>
			/// With the order fixed, EzInventory is 3, RPT_FenmenixInfo 14 and QStats1Report 19.
			/// One member inserted before any of them moves it, and moves every range bound after
			/// it.
			/// </summary>
			eCmdFindFieldAutoComp, EzInventory, eCmdDoFindQuery, eCmdFindOptions, eCmdFindQueryTypes,
			eCmdFindResBMinkus, eCmdFindResDMinkus,
			eCmdPrintReportStd, eCmdRptSidebarChanged, eCmdGetReport, eCmdGetTallyResults,
			eCmdRptChangeView, RPT_FenmenixInfo, eCmdRptGetPageData,
			eCmdUpdateReportDifferencing, eCmdGetReportDifferencing,
			/// <summary>
			/// The last member, eCmdRptGetSummary, is 21.
			/// </summary>
			eCmdQStatsMonth, QStats1Report, eCmdQStatsEntry, eCmdRptGetSummary }
		public enum FCFromAttr { Name, Size, Bold, Italic, Color }
		/// <summary>
		/// Each member's name, upper-cased, is exactly one of the FILE_CLASS_ texts further down.
		/// For example, Decimal becomes DECIMAL.
		/// </summary>
		public enum FieldClass { String, Int, Double, Decimal, Date, Bool, Image }
		public enum FieldNameTypes { Alphanumeric, FileNames, ListItems }
		/// <summary>
		/// Normal is 0. Normal and Text have no FILE_RENDER_ text, and MultiLine upper-cases to
		/// MULTILINE, while the file text is MULTI_LINE.
		/// </summary>
		public enum FieldRender { Normal, Fixed, Truncated, MultiLine, Image, Text }
		public enum FieldType { Master, Grade, FDC, PNB, PNC, PSL, PWL, Custom }
		/// <summary>
		/// Any is 0, the default, so an unset value finds both files and folders.
		/// </summary>
		public enum FindMethod { Any, Files, Folders }
		public enum FloatWindows { }
		public enum FTCType { All, Volume, Country }
		public enum GradeSort { Inventoried }
		public enum GTGradeType { }
		public enum ImageViewSet { Images14, FDCLast }
		/// <summary>
		/// Single is 0 and Linear is 5.
		/// </summary>
		public enum ImageViewType { Single, Double, Triple, Quad, Triad, Linear }
		public enum ListSortMode { Alpha, MRU }
		// Tag ints in a master data file, 0 ends the stream. LoadEzMaster reads the sections
		// BuildUPM writes under its own names, so those share the value of the matching layout.
		public enum MasterDataType { Master = 1, Grade, Comments, FDC, PNC, PSL, PWL, BlackList,
			/// <summary>
			/// Plain members run from Master 1 to PWLPSL 10. Because each alias shares a value, a
			/// switch cannot list both names of a pair, since duplicate case labels do not compile,
			/// and ToString on such a value may give either name.
			/// </summary>
			Categories, PWLPSL, MasterFields = Master, GTFields = Grade, Country = Comments, FDCMakers = FDC }
		public enum MeasureUnit { MM, CM, Inch, Point }
		// In the order Common.MFIndex maps the columns, table by table.
		public enum MFI {
			/// <summary>
			/// Values count from 0 across all tables in one sequence. The UDMaster block runs from
			/// 0 to 101, so SDMaster_Image1S is 102. Inserting a member anywhere shifts every later
			/// table's values, CUSTOM included.
			/// </summary>
			UDMaster_Fenmenix, UDMaster_Minkus, UDMaster_Country, UDMaster_AltCat1, UDMaster_AltCat2, UDMaster_AltCat3,
			UDMaster_AltCat4, UDMaster_UserCat1, UDMaster_UserCat2, UDMaster_UserCat3, UDMaster_UserCat4,
			/// <summary>
			/// These values do not line up with StampData ordinals. UDMaster_MintValue is 11 here,
			/// while StampData.MintValue is 12, so the two cannot be used for each other.
			/// </summary>
			UDMaster_MintValue, UDMaster_UsedValue, UDMaster_FDCValue, UDMaster_PBMintValue, UDMaster_PBUsedValue,
			UDMaster_SHValue, UDMaster_LPMintValue, UDMaster_LPUsedValue, UDMaster_Extra1Value, UDMaster_Extra2Value,
			UDMaster_Extra3Value, UDMaster_Extra4Value, UDMaster_Year, UDMaster_DOI, UDMaster_DenomColor, UDMaster_H2O,
			UDMaster_Perf, UDMaster_Description, UDMaster_NHPercent, UDMaster_PBSize, UDMaster_SHSize,
			UDMaster_DesignType, UDMaster_QtyIssued, UDMaster_Width, UDMaster_Height, UDMaster_MNHReducer,
			UDMaster_NoNHV, UDMaster_Category, UDMaster_Location, UDMaster_XRef, UDMaster_Image1, UDMaster_Image1Link,
			UDMaster_Image2, UDMaster_Image2Link, UDMaster_Image3, UDMaster_Image3Link, UDMaster_Image4,
			UDMaster_Image4Link, UDMaster_FDCImage, UDMaster_FDCImageLink, UDMaster_Custom, UDMaster_Inventoried,
			UDMaster_LockPricing, UDMaster_MainVariety, UDMaster_Modified, UDMaster_SeqNum, UDMaster_UpdateTS,
			UDMaster_NVGrades, UDMaster_NVFDC, UDMaster_NVPNB1, UDMaster_NVPNB2, UDMaster_NVPNBT, UDMaster_NVPNC1,
			UDMaster_NVPNC2, UDMaster_NVPNC3, UDMaster_NVPNCT, UDMaster_NVTOTAL, UDMaster_NPPFDC, UDMaster_NPPGRD,
			UDMaster_NPPPNB, UDMaster_NPPPNC, UDMaster_NSPFDC, UDMaster_NSPGRD, UDMaster_NSPPNB, UDMaster_NSPPNC,
			UDMaster_ANPFDC, UDMaster_ANPGRD, UDMaster_ANPPNB, UDMaster_ANPPNC, UDMaster_NSP, UDMaster_SellPrice,
			UDMaster_NPP, UDMaster_NetProfit, UDMaster_QCGrades, UDMaster_QCFDC, UDMaster_QCPNB1, UDMaster_QCPNB2,
			UDMaster_QCPNBT, UDMaster_QCPNC1, UDMaster_QCPNC2, UDMaster_QCPNC3, UDMaster_QCPNCT, UDMaster_QCPSL,
			UDMaster_QCPWL, UDMaster_RCGrades, UDMaster_RCFDC, UDMaster_RCPNB, UDMaster_RCPNC, UDMaster_RCPSL,
			UDMaster_RCPWL, UDMaster_SCGrades,
			/// <summary>
			/// The SDMaster block's ten members take 102 to 111.
			/// </summary>
			SDMaster_Image1S, SDMaster_Image1LinkS, SDMaster_Image2S, SDMaster_Image2LinkS, SDMaster_Image3S,
			SDMaster_Image3LinkS, SDMaster_Image4S, SDMaster_Image4LinkS, SDMaster_FDCImageS, SDMaster_FDCImageLinkS,
			SpecialInfo_Comment, SpecialInfo_Image,
			KeyWord_Description,
			GradeData_InternalName, GradeData_DisplayName, GradeData_MarketValue, GradeData_UserValue,
			GradeData_Quantity, GradeData_NetValue, GradeData_PurchaseDate, GradeData_PurchasePrice, GradeData_SellDate,
			GradeData_SellPrice, GradeData_NetProfit, GradeData_StampsPerGrade, GradeData_StampQty, GradeData_Comments,
			GradeData_Inventoried, GradeData_Location,
			Comments_Comments,
			FDC_Comments, FDC_DayIssued, FDC_Description, FDC_FDCMaker, FDC_FDCNumber, FDC_FDCValue, FDC_FDCNet,
			FDC_PurchaseDate, FDC_PurchasePrice, FDC_Quantity, FDC_SellDate, FDC_SellPrice, FDC_NetProfit, FDC_Image,
			FDC_Location,
			UDPNC_PlateNumber, UDPNC_Notes, UDPNC_StripOf5, UDPNC_QStripOf5, UDPNC_PNCNet3, UDPNC_StripOf3,
			UDPNC_QStripOf3, UDPNC_PNCNet2, UDPNC_StripOf1, UDPNC_QStripOf1, UDPNC_PNCNet1, UDPNC_NetQuantity,
			UDPNC_PNCNet, UDPNC_UserNotes, UDPNC_PurchaseDate5, UDPNC_PurchasePrice5, UDPNC_PurchaseDate3,
			UDPNC_PurchasePrice3, UDPNC_PurchaseDate1, UDPNC_PurchasePrice1, UDPNC_SellDate5, UDPNC_SellPrice5,
			UDPNC_SellDate3, UDPNC_SellPrice3, UDPNC_SellDate1, UDPNC_SellPrice1, UDPNC_NetBuy, UDPNC_NetSell,
			UDPNC_NetProfit5, UDPNC_NetProfit3, UDPNC_NetProfit1, UDPNC_NetProfit, UDPNC_Image, UDPNC_Location,
			/// <summary>
			/// The PNB members follow a different order from PNBDataAdd, where VFNHVal comes before
			/// VFHQty. Here VFHQty directly follows VFHVal.
			/// </summary>
			UDPNB_PlateNumber, UDPNB_Notes, UDPNB_VFHVal, UDPNB_VFHQty, UDPNB_PNBNet1, UDPNB_VFNHVal, UDPNB_VFNHQty,
			UDPNB_PNBNet2, UDPNB_NetQuantity, UDPNB_PNBNet, UDPNB_UserNotes, UDPNB_PurchaseDateH, UDPNB_PurchasePriceH,
			UDPNB_PurchaseDateNH, UDPNB_PurchasePriceNH, UDPNB_SellDateH, UDPNB_SellPriceH, UDPNB_SellDateNH,
			UDPNB_SellPriceNH, UDPNB_NetBuy, UDPNB_NetSell, UDPNB_NetProfitH, UDPNB_NetProfitNH, UDPNB_NetProfit,
			UDPNB_Image, UDPNB_Location,
			PWL_Grade, PWL_BuyQty, PWL_TypeToBuy,
			PSL_Grade, PSL_SellQty, PSL_TypeToSell,
			GTMaster_Description, GTMaster_CountryName, GTMaster_FileName, GTMaster_DataName, GTMaster_FlagFile,
			GTMaster_Ebay, GTMaster_StampWants, GTMaster_AutoCalc, GTMaster_AutoNH, GTMaster_AutoNPerc,
			GTMaster_VGradeType, GTMaster_VRecords, GTMaster_VItems, GTMaster_VStamps, GTMaster_VNet, GTMaster_VSell,
			GTMaster_VBuy, GTMaster_VProfit,
			GTMaster_GTV_Mint, GTMaster_GTV_Used, GTMaster_GTV_FDC, GTMaster_GTV_PBMint, GTMaster_GTV_PBUsed,
			GTMaster_GTV_SH, GTMaster_GTV_LPMint, GTMaster_GTV_LPUsed, GTMaster_GTV_Extra1, GTMaster_GTV_Extra2,
			GTMaster_GTV_Extra3, GTMaster_GTV_Extra4, GTMaster_GTV_TotalGRD, GTMaster_GTV_TotalPNB,
			GTMaster_GTV_TotalPNC, GTMaster_GTV_TotalFDC, GTMaster_GTV_TotalALL, GTMaster_GTV_TotalPWL,
			GTMaster_GTV_TotalPSL,
			GTMaster_GTQ_Mint, GTMaster_GTQ_Used, GTMaster_GTQ_FDC, GTMaster_GTQ_PBMint, GTMaster_GTQ_PBUsed,
			GTMaster_GTQ_SH, GTMaster_GTQ_LPMint, GTMaster_GTQ_LPUsed, GTMaster_GTQ_Extra1, GTMaster_GTQ_Extra2,
			GTMaster_GTQ_Extra3, GTMaster_GTQ_Extra4, GTMaster_GTQ_TotalGRD, GTMaster_GTQ_TotalPNB,
			GTMaster_GTQ_TotalPNC, GTMaster_GTQ_TotalFDC, GTMaster_GTQ_TotalALL, GTMaster_GTQ_TotalPWL,
			GTMaster_GTQ_TotalPSL,
			GTMaster_GTR_Mint, GTMaster_GTR_Used, GTMaster_GTR_FDC, GTMaster_GTR_PBMint, GTMaster_GTR_PBUsed,
			GTMaster_GTR_SH, GTMaster_GTR_LPMint, GTMaster_GTR_LPUsed, GTMaster_GTR_Extra1, GTMaster_GTR_Extra2,
			GTMaster_GTR_Extra3, GTMaster_GTR_Extra4, GTMaster_GTR_TotalGRD, GTMaster_GTR_TotalPNB,
			GTMaster_GTR_TotalPNC, GTMaster_GTR_TotalFDC, GTMaster_GTR_TotalALL, GTMaster_GTR_TotalPWL,
			GTMaster_GTR_TotalPSL,
			GTMaster_GSQ_Mint, GTMaster_GSQ_Used, GTMaster_GSQ_FDC, GTMaster_GSQ_PBMint, GTMaster_GSQ_PBUsed,
			GTMaster_GSQ_SH, GTMaster_GSQ_LPMint, GTMaster_GSQ_LPUsed, GTMaster_GSQ_Extra1, GTMaster_GSQ_Extra2,
			GTMaster_GSQ_Extra3, GTMaster_GSQ_Extra4, GTMaster_GSQ_TotalGRD,
			GTMaster_GTB_Mint, GTMaster_GTB_Used, GTMaster_GTB_FDC, GTMaster_GTB_PBMint, GTMaster_GTB_PBUsed,
			GTMaster_GTB_SH, GTMaster_GTB_LPMint, GTMaster_GTB_LPUsed, GTMaster_GTB_Extra1, GTMaster_GTB_Extra2,
			GTMaster_GTB_Extra3, GTMaster_GTB_Extra4, GTMaster_GTB_TotalGRD, GTMaster_GTB_TotalPNB,
			GTMaster_GTB_TotalPNC, GTMaster_GTB_TotalFDC, GTMaster_GTB_TotalALL,
			GTMaster_GTS_Mint, GTMaster_GTS_Used, GTMaster_GTS_FDC, GTMaster_GTS_PBMint, GTMaster_GTS_PBUsed,
			GTMaster_GTS_SH, GTMaster_GTS_LPMint, GTMaster_GTS_LPUsed, GTMaster_GTS_Extra1, GTMaster_GTS_Extra2,
			GTMaster_GTS_Extra3, GTMaster_GTS_Extra4, GTMaster_GTS_TotalGRD, GTMaster_GTS_TotalPNB,
			GTMaster_GTS_TotalPNC, GTMaster_GTS_TotalFDC, GTMaster_GTS_TotalALL,
			GTMaster_GTP_Mint, GTMaster_GTP_Used, GTMaster_GTP_FDC, GTMaster_GTP_PBMint, GTMaster_GTP_PBUsed,
			GTMaster_GTP_SH, GTMaster_GTP_LPMint, GTMaster_GTP_LPUsed, GTMaster_GTP_Extra1, GTMaster_GTP_Extra2,
			GTMaster_GTP_Extra3, GTMaster_GTP_Extra4, GTMaster_GTP_TotalGRD, GTMaster_GTP_TotalPNB,
			GTMaster_GTP_TotalPNC, GTMaster_GTP_TotalFDC, GTMaster_GTP_TotalALL,
			/// <summary>
			/// CUSTOM is the last member, so its value is the count of all named columns before it.
			/// </summary>
			CUSTOM
		}
		// XdashY, XofY and XSlashY were added later (Common.cs), so they come last.
		public enum PageNumFormat { DashXDash, Page, PageXofY, X, XdashY, XofY, XSlashY }
		/// <summary>
		/// None is 0 in both this enum and PriceSource, but the other values differ: PriceGroup.FDC
		/// is 3 while PriceSource.FDC is 7. Converting between the two has to go by meaning, not by
		/// a cast.
		/// </summary>
		public enum PriceGroup { None, Mint, Used, FDC, PlateBlock, MintSheet, LinePair, Extra1, Extra2, Extra3, Extra4 }
		public enum PriceSource { None, Mint, Used, PlateBlockMint, PlateBlockUsed, LinePairMint, LinePairUsed,
			FDC, MintSheet, Extra1, Extra2, Extra3, Extra4, Unknown }
		public enum RMEInvMode { }
		public enum RepListType { Default, Supplied, Custom }
		/// <summary>
		/// Twenty-eight members, from BasicInventory 0 to SearchYear 27.
		/// </summary>
		public enum ReportType { BasicInventory, DetailedInventory, MintInventory, UsedInventory, MintSheets,
			PBandCovers, LinePair, Comments, Custom, Customized, XRefReport, QStats2, QStats3,
			WantList, PriorityWantList, PrioritySellList,
			/// <summary>
			/// The search reports sit together at 16 to 27, from SearchCategory to SearchYear.
			/// </summary>
			SearchCategory, SearchComments, SearchCustom, SearchDenomColor, SearchDOI, SearchH2O,
			SearchKeyword, SearchLocation, SearchNotes, SearchPerf, SearchXRef, SearchYear }
		// Bit flags, combined in Stamp.FACount's scopeList.
		public enum ScopeList { IncludeBooks = 1, IncludeGradeData = 2, IncludePNHs = 4, IncludePNCs = 8,
			/// <summary>
			/// Each flag is a distinct bit, so IncludeBooks with IncludePNCs is 9. Without a Flags
			/// attribute, such a combined value prints as its number.
			/// </summary>
			IncludePWLs = 16, IncludePSLs = 32 }
		// The category names are also table names and index prefixes (Stamp.WritePWLPSL).
		public enum StepMethod { Fenmenix, Minkus, Inventoried, Supplied, AltCat1, AltCat2, AltCat3, AltCat4,
			/// <summary>
			/// Fenmenix is 0, Inventoried 2, Supplied 3, AltCat1 4 and UserCat4 11.
			/// </summary>
			UserCat1, UserCat2, UserCat3, UserCat4 }
		// Names are also table names (Searcher.PowerMarkRecords, Searcher.PowerScan); each value must fit in a byte.
		public enum TableSource { GTMaster, UDMaster, SDMaster, KeyWord, SpecialInfo, GradeData, Comments, FDC,
			/// <summary>
			/// The values run from GTMaster 0 to DataPWL 21, so 234 more members would still fit in
			/// a byte.
			/// </summary>
			UDPNB, UDPNC, PSL, PWL, UDCustom, Master, _Master, Catalog,
			DataFDC, DataGrades, DataPNB, DataPNC, DataPSL, DataPWL }
		public enum TagObject { MenuItem, ToolButton, SpeedButton }
		public enum TextAlign { Left, Center, Right }
		public enum TextEncode { ANSI, Plain, Unicode, UTF8 }
		/// <summary>
		/// This enum has the category names of StepMethod without Inventoried and Supplied, so the
		/// numbers differ: ThumbMode.AltCat1 is 2 but StepMethod.AltCat1 is 4. Converting between
		/// the two must go by name.
		/// </summary>
		public enum ThumbMode { Fenmenix, Minkus, AltCat1, AltCat2, AltCat3, AltCat4, UserCat1, UserCat2, UserCat3, UserCat4 }
		/// <summary>
		/// NoTime is 0, the default, so an unset value shows no time.
		/// </summary>
		public enum TimeFormat { NoTime, DefaultShort, DefaultLong, HHMM, HHMM_AM, HHMMSS, HHMMSS_AM }
		/// <summary>
		/// Nothing is 0, the default, so an unset area prints nothing.
		/// </summary>
		public enum TitleArea { Nothing, Title, CountryName, CountryDesc, DateTime, PageNumbers, Parameters }
		public enum TVImageType { Image1 }
		public enum UpdateType { }
		// The writers and readers of custom fields name the plain text type differently (None,
		// uNone, uString, uText, uAlpha, uMemo, uOctet, uLookup) in the same place of the same
		// list, so those names are one value.
		public enum UserDataType { None, uBool, uCat, uCurrency, uDate, uDouble, uImage, uInt, uUpper, uURL,
			/// <summary>
			/// The seven aliases all equal None, which is 0. A value read as any of them compares
			/// equal to None, and a switch can carry only one of these names.
			/// </summary>
			uNone = None, uString = None, uText = None, uAlpha = None, uMemo = None, uOctet = None, uLookup = None }
		public enum ZeroSupress { ReportLevel }
		#endregion

		/// <summary>Location matches: All is "location not searched", the LocationMatch that every
		/// MatchLocation overload accepts without looking.</summary>
		public static class LT { public const Searcher.LocationMatch All = Searcher.LocationMatch.DoNotMatch; }

		#region column ordinals (as the literal ordinals of Stamp.FAWriteUser, FAWriteDetails, FARead and FAWriteAll)
		public static class StampData {
			/// <summary>
			/// Seventy-nine ordinals, numbered 0 to 78 with no gaps. FenmenixMixed at 3 sits
			/// directly after Fenmenix at 2.
			/// </summary>
			public const int MinkusNumber = 0, SeqNumber = 1, Fenmenix = 2, FenmenixMixed = 3,
				Category1 = 4, Category2 = 5, Category3 = 6, Category4 = 7, Year = 8, DOI = 9, DenomColor = 10,
				Perf = 11, MintValue = 12, UsedValue = 13, FDCValue = 14, PBMintValue = 15, PBUsedValue = 16,
				SHValue = 17, LPMintValue = 18, LPUsedValue = 19, User1Value = 20, User2Value = 21,
				User3Value = 22, User4Value = 23, PBSize = 24, ShS = 25, H2OMark = 26, Description = 27,
				Image1 = 28, Image2 = 29, Image3 = 30, Image4 = 31, FDCImage = 32, Width = 33, Height = 34,
				NHPercent = 35, MainVariety = 36, QtyIssued = 37, DesignType = 38, MNHReducer = 39, NoNHV = 40,
				UpdateTS = 41, InvFlag = 42, LockPricing = 43, User1Cat = 44, User2Cat = 45, User3Cat = 46,
				User4Cat = 47, Location = 48, XRef = 49, CustomFlag = 50, CategoryCode = 51, RCGrades = 52,
				QCGrades = 53, NVGrades = 54, SCGrades = 55, RCFDC = 56, QCFDC = 57, NVFDC = 58, RCPNC = 59,
				QCPNCH1 = 60, QCPNCH2 = 61, QCPNCH3 = 62, QCPNCTot = 63, NVPNCH1 = 64, NVPNCH2 = 65,
				NVPNCH3 = 66, NVPNCTot = 67, RCPNB = 68, QCPNBH1 = 69, QCPNBH2 = 70, QCPNBTot = 71,
				NVPNBH1 = 72, NVPNBH2 = 73, NVPNBTot = 74, RCPWL = 75, QCPWL = 76, RCPSL = 77, QCPSL = 78;
		}
		public static class UDMasterAdd {
			/// <summary>
			/// These ordinals continue from StampData.QCPSL 78. Together the two classes number a
			/// UDMaster row from 0 to 92.
			/// </summary>
			public const int Modified = 79, NPPFDC = 80, NPPGRD = 81, NPPPNB = 82, NPPPNC = 83, NSPFDC = 84,
				NSPGRD = 85, NSPPNB = 86, NSPPNC = 87, ANPGRD = 88, ANPFDC = 89, ANPPNB = 90, ANPPNC = 91,
				PriceMod = 92;
		}
		/// <summary>
		/// Comments, at 2, lies between the key columns and UpdateTS, at 3.
		/// </summary>
		public static class CommentsAdd { public const int Minkus = 0, SvcBrNumber = 1, Comments = 2, UpdateTS = 3; }
		/// <summary>
		/// The two key ordinals here repeat the first two of CommentsAdd. Each *Data class below
		/// does the same for its *Add layout, with the key always at 0 and 1.
		/// </summary>
		public static class CommentsData { public const int Minkus = 0, SvcBrNumber = 1; }
		public static class CustomAdd {
			/// <summary>
			/// Six typed value columns run from CatValue 5 (sic: 4) to DblValue 9, with DataType at
			/// 3 just before them and UpdateTS last at 10.
			/// </summary>
			public const int MinkusNumber = 0, SvcBrNumber = 1, FieldName = 2, DataType = 3, CatValue = 4,
				DateValue = 5, IntValue = 6, BoolValue = 7, CurValue = 8, DblValue = 9, UpdateTS = 10;
		}
		public static class CustomData { public const int MinkusNumber = 0, SvcBrNumber = 1; }
		public static class FDCDataAdd {
			/// <summary>
			/// Seventeen columns, 0 to 16. UpdateTS is 14 here but 10 in GradeDataAdd, so an
			/// UpdateTS ordinal cannot be shared between layouts.
			/// </summary>
			public const int Minkus = 0, SvcBrNumber = 1, FDCNumber = 2, Description = 3, DayIssued = 4,
				FDCMaker = 5, Comments = 6, FDCValue = 7, Quantity = 8, FDCNet = 9, PurchaseDate = 10,
				PurchasePrice = 11, SellDate = 12, SellPrice = 13, UpdateTS = 14, Image = 15, Location = 16;
		}
		public static class FDCData { public const int MinkusNumber = 0, SvcBrNumber = 1; }
		public static class GradeDataAdd {
			/// <summary>
			/// Sixteen columns, 0 to 15, with Location last.
			/// </summary>
			public const int Minkus = 0, SvcBrNumber = 1, GradeName = 2, Quantity = 3, UserValue = 4,
				PurchaseDate = 5, PurchasePrice = 6, SellDate = 7, SellPrice = 8, StampsPerGrade = 9,
				UpdateTS = 10, MarketValue = 11, NetValue = 12, StampQty = 13, Comments = 14, Location = 15;
		}
		public static class PNBDataAdd {
			/// <summary>
			/// Twenty-two columns, 0 to 21. Each value, date and price comes as an H then NH pair,
			/// for example PurchaseDateH 11 and PurchaseDateNH 12.
			/// </summary>
			public const int Minkus = 0, SvcBrNumber = 1, SID = 2, PlateNumber = 3, Notes = 4, VFHVal = 5,
				VFNHVal = 6, VFHQty = 7, VFNHQty = 8, PNBNet = 9, UserNotes = 10, PurchaseDateH = 11,
				PurchaseDateNH = 12, PurchasePriceH = 13, PurchasePriceNH = 14, SellDateH = 15, SellDateNH = 16,
				SellPriceH = 17, SellPriceNH = 18, UpdateTS = 19, Image = 20, Location = 21;
		}
		public static class PNBData { public const int MinkusNumber = 0, SvcBrNumber = 1; }
		public static class PNCDataAdd {
			/// <summary>
			/// Twenty-eight columns, 0 to 27. Strip sizes go 1, 3, 5 within each group, for example
			/// StripOf1 5, StripOf3 6 and StripOf5 7, which is the reverse of the MFI order.
			/// </summary>
			public const int Minkus = 0, SvcBrNumber = 1, SID = 2, PlateNumber = 3, Notes = 4, StripOf1 = 5,
				StripOf3 = 6, StripOf5 = 7, QStripOf1 = 8, QStripOf3 = 9, QStripOf5 = 10, PNCNet = 11,
				UserNotes = 12, PurchaseDate1 = 13, PurchaseDate3 = 14, PurchaseDate5 = 15, PurchasePrice1 = 16,
				PurchasePrice3 = 17, PurchasePrice5 = 18, SellDate1 = 19, SellDate3 = 20, SellDate5 = 21,
				SellPrice1 = 22, SellPrice3 = 23, SellPrice5 = 24, UpdateTS = 25, Image = 26, Location = 27;
		}
		public static class PNCData { public const int MinkusNumber = 0, SvcBrNumber = 1; }
		/// <summary>
		/// Only the key and one value column.
		/// </summary>
		public static class CatDataAdd { public const int Minkus = 0, CatValue = 1; }
		/// <summary>
		/// InventoryList and SuppliedList share the same two ordinals.
		/// </summary>
		public static class InventoryList { public const int Minkus = 0, Fenmenix = 1; }
		public static class SuppliedList { public const int Minkus = 0, Fenmenix = 1; }
		#endregion

		#region names and texts used by Stamp
		public static class ErrorMessages {
			/// <summary>
			/// ExceptionError starts and ends with a space, so it can sit between two texts. For
			/// example, a context text plus ExceptionError plus an exception message reads "context
			/// Exception: message".
			/// </summary>
			public const string ExceptionError = " Exception: ", TotalsUpdate = "The grade totals could not be updated.",
				UnknownErrorInWritePN = "Unknown error while writing the stamp.";
		}
		// The total rows that Stamp.Totals names PNC, PNB, FDC, LP and SPL.
		public static class FenmenixGrades {
			/// <summary>
			/// There is no Total4.
			/// </summary>
			public const string Total = "PNC", Total2 = "PNB", Total3 = "FDC", Total5 = "LP", Total6 = "SPL";
		}
		// Minkus is the 5-character prefix of new user numbers (Stamp.WriteStamp keeps 10 digits after it);
		// FenmenixMinkus marks such numbers as user-created.
		public static class GeneralInfo { public const string Minkus = "USER-", FenmenixMinkus = Minkus; }
		// The grade totals table and its columns as UpdateTotals spells them.
		public static class GradeTotal {
			/// <summary>
			/// All eight names are upper case. Seven of them are the keys of SqlGtNames.
			/// </summary>
			public const string GradeName = "GRADE_NAME", Records = "RECORDS", ItemQty = "QTY", StampQty = "SQTY",
				NetValue = "NVALUE", TotalBuy = "TBUY", TotalSell = "TSELL", ANP = "APROFIT";
		}
		public static class SQLCommon { public const string MasterMaxSeq = "MasterMaxSeq"; }
		public static class SQLFenmenix {
			/// <summary>
			/// EmptyMinkus is "USER-0000000001": the 5-character prefix followed by the number 1
			/// written as ten digits, 15 characters in all.
			/// </summary>
			public const string StampNotFound = "Stamp not found.", EmptyMinkus = GeneralInfo.Minkus + "0000000001";
		}
		/// <summary>
		/// The "@" prefix is the named-parameter form that ADO.NET SQL providers accept.
		/// </summary>
		public static class SQLParameter { public const string ParmName = "@PARM"; }
		public static class SQLStamps { public const string UpdateTotals = "UpdateTotals"; }
		/// <summary>
		/// This has the same text as TableUDMaster and as the name of TableSource.UDMaster.
		/// </summary>
		public static class SQLUtility { public const string DbmSMQuery = "UDMaster"; }
		public static class UtilityDBA { public const string Totals = "grdtotal"; }

		/// <summary>GTR column names and the GradeTotal value each takes (Stamp.WritePWLPSL).</summary>
		public static readonly Dictionary<string, int> SqlGtNames = new Dictionary<string, int> {
			{ GradeTotal.Records, 0 }, { GradeTotal.ItemQty, 1 }, { GradeTotal.StampQty, 2 }, { GradeTotal.NetValue, 3 },
			{ GradeTotal.TotalBuy, 4 }, { GradeTotal.TotalSell, 5 }, { GradeTotal.ANP, 6 } };

		/// <summary>
		/// TableGtr is the table whose column names are the keys of SqlGtNames.
		/// </summary>
		public const string TableGtr = "GTR", GtrGrade = "Grade", SaveWPPSLGTR = "SaveWPPSLGTR";
		/// <summary>
		/// PWLGradeName is therefore "LP" and PSLGradeName is "SPL". Changing FenmenixGrades
		/// changes both.
		/// </summary>
		public const string PWLGradeName = FenmenixGrades.Total5, PSLGradeName = FenmenixGrades.Total6;
		/// <summary>
		/// TableInven and TableSupMaster have the same text as StepMethod.Inventoried and
		/// StepMethod.Supplied. TableUDMaster has the same text as TableSource.UDMaster.
		/// </summary>
		public const string TableInven = "Inventoried", TableSupMaster = "Supplied", TableUDMaster = "UDMaster";
		/// <summary>
		/// FInventNum is built from two constants and comes out as "InventoriedTypeNum".
		/// </summary>
		public const string FTypeNum = "TypeNum", FUDAType = "AType", FInventNum = TableInven + FTypeNum;
		/// <summary>
		/// These four are plain literals, not built from the table constants, so a change to
		/// TableSupMaster or TableUDMaster leaves them as they are.
		/// </summary>
		public const string FSupMinkus = "SuppliedMinkus", FSupFenmenix = "SDMasterFenmenix";
		public const string FUDMinkus = "UDMasterMinkus", FUDFenmenix = "UDMasterFenmenix";
		#endregion

		#region Common
		// Str2Bool compares upper-cased text, so the words are upper case.
		public const string True = "TRUE", One = "1", Yes = "YES", Y = "Y", False = "FALSE", Zero = "0", No = "NO", N = "N";
		// ParseUnit compares upper-cased text; the singular suffixes are 2 characters, the plural 3.
		public const string CM = "CM", CMS = "CMS", MM = "MM", MMS = "MMS", In = "IN", Ins = "INS", PT = "PT", PTS = "PTS";
		/// <summary>
		/// HashCrLf is the two characters carriage return and line feed, not a hash sign.
		/// </summary>
		public const string HashCrLf = "\r\n", HtmlLineBreak = "<br>", Period = ".", Spaces3 = "   ";
		/// <summary>
		/// SpaceDash and SpaceDashSpace currently hold the same text.
		/// </summary>
		public const string SpaceColonSpace = " : ", SpaceDash = " - ", SpaceDashSpace = " - ", SpaceSlashSpace = " / ";
		/// <summary>
		/// "0" as a .NET custom numeric format prints no decimals, so 12.4 prints as "12". Joined
		/// with numbers, "Page " + "3" + " of " + "10" reads "Page 3 of 10".
		/// </summary>
		public const string StringFormat = "0", WordPage = "Page ", WordOf = " of ";
		public const char Tab = '\t';
		public const string IniNote = ";";
		/// <summary>
		/// Each text ends with ": " so the name or message can follow directly.
		/// </summary>
		public const string EzsInvalidPrice = "Invalid price name: ", EzlLoadError = "Unable to load the list: ";
		/// <summary>
		/// The delete fragments wrap a file name. For example, EzlDeleteFail + "a.dat" +
		/// EzlDeleteError + a message reads "Unable to delete 'a.dat': message".
		/// </summary>
		public const string EzlDeleteFailUp = "Unable to delete the existing file ", EzlDeleteFail = "Unable to delete '",
			EzlDeleteError = "': ";
		/// <summary>
		/// EzlMoveErr1 + "a.dat" + EzlMoveErr2 reads "File 'a.dat' does not exist."; with
		/// EzlCopyErr3 in place of EzlMoveErr2 it reads "File 'a.dat' already exists."
		/// </summary>
		public const string EzlMoveErr1 = "File '", EzlMoveErr2 = "' does not exist.", EzlCopyErr3 = "' already exists.";
		/// <summary>
		/// For two names and a message, EzlMoveAttFail + "a" + EzlDataTarget + "b" +
		/// EzlMoveException + message reads "Unable to move 'a' to 'b': message". EzlCopyAttFail
		/// starts the copy form of the same text.
		/// </summary>
		public const string EzlMoveAttFail = "Unable to move '", EzlCopyAttFail = "Unable to copy '", EzlDataTarget = "' to '",
			EzlMoveException = "': ";
		// Stored price names (TranslatePrice).
		public const string Price_Mint = "Mint", Price_Used = "Used", Price_PlateMint = "PlateMint", Price_PlateUsed = "PlateUsed",
			Price_LPMint = "LPMint", Price_LPUsed = "LPUsed", Price_FDC = "FDC", Price_Sheet = "Sheet", Price_Custom1 = "Custom1",
			Price_Custom2 = "Custom2", Price_Custom3 = "Custom3", Price_Custom4 = "Custom4", Price_None = "None";

		/// <summary>A length in inches as text in centimetres, in the form Common.ParseUnit reads.</summary>
		public static string GetValueInCMS(double inches)
		{
			// One inch times 2.54 gives "2.54 cm", and 2 inches gives "5.08 cm". The format
			// "0.###" rounds to at most three decimals and drops trailing zeros, so 0.3937 inches
			// (0.999998 cm) becomes "1 cm", and 0 becomes "0 cm". The lower-case "cm" upper-cases
			// to the CM constant.
			return (inches * 2.54).ToString("0.###") + " cm";
		}
		#endregion

		#region Form1 (the fix tool)
		/// <summary>
		/// The mutex name is used to detect a second copy of the tool. The three SZ_FDC_ file names
		/// are checked in the program folder.
		/// </summary>
		public const string SZ_MUTEX = "SyvoTo.Z8Fix", SZ_FDC_EXE = "FDC.exe", SZ_FDC_DB = "FDC.db", SZ_FDC_SD = "FDC.sd";
		public const string SZ_FDC_LOG = "FDCLog", SZ_FDC_LOG_KEYS = "FDCLogKeys";
		/// <summary>
		/// SZ_FDC_LOG_OLD and its keys name the second log table.
		/// </summary>
		public const string SZ_FDC_LOG_OLD = "FDCLogOld", SZ_FDC_LOG_OLD_KEYS = "FDCLogOldKeys", SZ_MSG = "MSG";
		// One row: the primary-key indexes and the other indexes on the log table; only 1 and 0 pass.
		public const string NUM_INDEXES_SQL = "SELECT CAST(SUM(CASE WHEN PRIMARY_KEY = 1 THEN 1 ELSE 0 END) AS smallint), "
			+ "CAST(SUM(CASE WHEN PRIMARY_KEY = 1 THEN 0 ELSE 1 END) AS smallint) FROM INFORMATION_SCHEMA.INDEXES "
			+ "WHERE TABLE_NAME = '" + SZ_FDC_LOG + "' AND ORDINAL_POSITION = 1";
		public const string WMSG_ALREADYRUNNING = "The fix tool is already running.";
		/// <summary>
		/// EMSG_1 is followed by a folder, then EMSG_2 closes the sentence with a period.
		/// </summary>
		public const string EMSG_1 = "FDC.exe was not found in ", EMSG_2 = ".";
		public const string EMSG_3 = "The database FDC.db was not found.", EMSG_5 = "The schema file FDC.sd was not found.";
		/// <summary>
		/// BMSG_1 is a short heading and BMSG_2 a yes-or-no question. The other TTL_ and IMSG_
		/// pairs below follow the same heading-and-sentence shape.
		/// </summary>
		public const string BMSG_1 = "FDC fix", BMSG_2 = "Remove the FDC, GradeData, UDPNB and UDPNC messages from the FDC logs?";
		public const string SMSG_3 = "The index counts could not be read.", SMSG_4 = "The database has unexpected indexes.";
		/// <summary>
		/// The version texts pair up by their shared suffix: TTL_VERSION_ERROR with
		/// IMSG_VERSION_ERROR.
		/// </summary>
		public const string TTL_VERSION_ERROR = "Nothing to fix",
			IMSG_VERSION_ERROR = "This fix is not needed for this version of FDC or this database.";
		public const string TTL_all_RIGHT = "FDC fix", IMSG_all_RIGHT = "The FDC logs have been fixed.";
		public const string TTL_SEV = "FDC fix error";
		#endregion

		#region Searcher
		/// <summary>
		/// SQL_AND ends in a space, so the next condition can be appended straight after it.
		/// </summary>
		public const string SQL_GET_ALL_QRY = "GetAllQuery", SQL_LIST = "Catalog", SQL_AND = "AND ";
		/// <summary>
		/// These nine names equal the suffixes of the ReportType search members, from
		/// SearchCategory to SearchYear, except SearchComments, SearchCustom and SearchKeyword,
		/// which have no name here. CAT_COLOR is "Category", not a colour.
		/// </summary>
		public const string CAT_COLOR = "Category", DENOM_COLOR = "DenomColor", DOI = "DOI", H2O = "H2O", LOCATION = "Location",
			NOTES = "Notes", PERF = "Perf", XREF = "XRef", YEAR = "Year";
		/// <summary>
		/// SEARCHING_PROGRESS and FATAL_ERROR end in a space so a count or message can follow.
		/// </summary>
		public const string STAMP_CAT_MEM = "Stamp catalogue", SEARCHING_PROGRESS = "Searching... ", FATAL_ERROR = "Fatal error: ";
		#endregion

		#region ImportExport (BuildUPM text files)
		// TAG_DATE_17 is 14 characters: BuildUPM skips that many before the date.
		public const string TAG_REVISION_DATE = "Revision Date", TAG_DATE_17 = "Effective Date";
		/// <summary>
		/// The twelve codes follow the first twelve TableSource members in order, from GTMaster as
		/// GT to PWL as PWL. "CM" is also FILE_FIELD_TYPE_CM and the unit CM, so the text alone
		/// cannot tell which is meant.
		/// </summary>
		public const string FILE_TABLE_SOURCE_GT = "GT", FILE_TABLE_SOURCE_UD = "UD", FILE_TABLE_SOURCE_SD = "SD",
			FILE_TABLE_SOURCE_KW = "KW", FILE_TABLE_SOURCE_SI = "SI", FILE_TABLE_SOURCE_GR = "GR", FILE_TABLE_SOURCE_CM = "CM",
			FILE_TABLE_SOURCE_FDC = "FDC", FILE_TABLE_SOURCE_UDPNB = "UDPNB", FILE_TABLE_SOURCE_UDPNC = "UDPNC",
			FILE_TABLE_SOURCE_PSL = "PSL", FILE_TABLE_SOURCE_PWL = "PWL";
		/// <summary>
		/// ORDNR and NOTES have no FieldType member of the same name.
		/// </summary>
		public const string FILE_FIELD_TYPE_CUSTOM = "CUSTOM", FILE_FIELD_TYPE_FDC = "FDC", FILE_FIELD_TYPE_NOTES = "NOTES",
			FILE_FIELD_TYPE_MASTER = "MASTER", FILE_FIELD_TYPE_CM = "CM", FILE_FIELD_TYPE_ORDNR = "ORDNR",
			FILE_FIELD_TYPE_PSL = "PSL", FILE_FIELD_TYPE_PWL = "PWL";
		/// <summary>
		/// These texts are compared as upper case, one for each of the seven FieldClass members.
		/// </summary>
		public const string FILE_CLASS_BOOL = "BOOL", FILE_CLASS_DATE = "DATE", FILE_CLASS_DECIMAL = "DECIMAL",
			FILE_CLASS_DOUBLE = "DOUBLE", FILE_CLASS_IMAGE = "IMAGE", FILE_CLASS_INT = "INT", FILE_CLASS_STRING = "STRING";
		/// <summary>
		/// ATLEAST1 is a third choice beside YES and NO.
		/// </summary>
		public const string FILE_NULLABLE_NO = "NO", FILE_NULLABLE_YES = "YES", FILE_NULLABLE_ATLEAST1 = "ATLEAST1";
		/// <summary>
		/// IMAGE is the same text as FILE_CLASS_IMAGE; it is a separate constant for the render
		/// column.
		/// </summary>
		public const string FILE_RENDER_FIXED = "FIXED", FILE_RENDER_IMAGE = "IMAGE", FILE_RENDER_MULTI_LINE = "MULTI_LINE",
			FILE_RENDER_TRUNCATED = "TRUNCATED";
		// Column headers, checked by position.
		public const string FILE_HEADER_FIELD_0 = "Field0", FILE_HEADER_FIELD_1 = "Field1", FILE_HEADER_FIELD_2 = "Field2",
			FILE_HEADER_FIELD_3 = "Field3", FILE_HEADER_FIELD_4 = "Field4", FILE_HEADER_FIELD_5 = "Field5",
			FILE_HEADER_FIELD_6 = "Field6", FILE_HEADER_FIELD_7 = "Field7", FILE_HEADER_FIELD_8 = "Field8",
			FILE_HEADER_FIELD_9 = "Field9", FILE_HEADER_FIELD_10 = "Field10", FILE_HEADER_FIELD_11 = "Field11",
			FILE_HEADER_FIELD_12 = "Field12", FILE_HEADER_FIELD_13 = "Field13", FILE_HEADER_FIELD_14 = "Field14",
			FILE_HEADER_FIELD_15 = "Field15", FILE_HEADER_FIELD_16 = "Field16", FILE_HEADER_FIELD_17 = "Field17",
			FILE_HEADER_FIELD_18 = "Field18", FILE_HEADER_FIELD_19 = "Field19", FILE_HEADER_FIELD_20 = "Field20",
			FILE_HEADER_FIELD_21 = "Field21";
		/// <summary>
		/// Twenty-one comment headers, Comment0 to Comment20, against twenty-two field headers,
		/// Field0 to Field21.
		/// </summary>
		public const string FILE_HEADER_CM_0 = "Comment0", FILE_HEADER_CM_1 = "Comment1", FILE_HEADER_CM_2 = "Comment2",
			FILE_HEADER_CM_3 = "Comment3", FILE_HEADER_CM_4 = "Comment4", FILE_HEADER_CM_5 = "Comment5",
			FILE_HEADER_CM_6 = "Comment6", FILE_HEADER_CM_7 = "Comment7", FILE_HEADER_CM_8 = "Comment8",
			FILE_HEADER_CM_9 = "Comment9", FILE_HEADER_CM_10 = "Comment10", FILE_HEADER_CM_11 = "Comment11",
			FILE_HEADER_CM_12 = "Comment12", FILE_HEADER_CM_13 = "Comment13", FILE_HEADER_CM_14 = "Comment14",
			FILE_HEADER_CM_15 = "Comment15", FILE_HEADER_CM_16 = "Comment16", FILE_HEADER_CM_17 = "Comment17",
			FILE_HEADER_CM_18 = "Comment18", FILE_HEADER_CM_19 = "Comment19", FILE_HEADER_CM_20 = "Comment20";
		#endregion
	}
}
