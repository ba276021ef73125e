/*
 * Holds the program's settings as private fields, each read and written through a get/set property
 * that stores the assigned value as given, with no range or null checks. The class is partial, so
 * its members can be spread over several declarations of AppSettings. The constructor allocates
 * the two recent-file arrays and the list fields, fills both arrays with empty strings and caches
 * four strings returned by Common. Its last step is ResetDefaults(true), so any field that call
 * assigns replaces what the constructor set earlier. PrinterPageSize is the one property that
 * copies members instead of storing the assigned value.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using Xceed.Zip;
using Xceed.FileSystem;

namespace SyvoTo {
	public partial class AppSettings {
		/// <summary>
		/// Sets the length of both recentFileNames and recentFileDescriptions, so valid slots are
		/// indices 0 to 3. It is public, so code outside the class can size loops over recent files
		/// by the same number.
		/// </summary>
		public const int MAX_RECENT_FILES = 4;			// Max number of files in Recent File List

		// Private vars
		private const int maxHistoryEntries = 100;

		private bool ezREnabledValue;
		private short compactLevelValue;
		private bool userDataCopyValue, multiSaveValue;
		private string urlDirValue;
		private Constants.GradeSort gradeSortTypeValue;
		private Stamp.FieldsGRD gradeSortColumnValue;
		private bool gradeSortAscValue;
		/// <summary>
		/// disableCd is exposed through the NoCdSearch property, not through a property that shares
		/// its name.
		/// </summary>
		private bool keepUpdatesValue, confirmDelete, fpbDupCopyValue, fullFdcDoiValue, disableCd;
		private string linkPathValue, eziPathValue;
		/// <summary>
		/// Created empty in the constructor before ResetDefaults runs, so it is not null once
		/// construction finishes unless something reassigns it.
		/// </summary>
		private List<Constants.FloatWindows> floatWindows;

		// EZCat Options
		private Constants.EzCommand lcQStatsValue, lcSearchValue, lcReportValue;
		private Constants.TVImageType agexImageTypeValue;
		private Searcher.KeyType agexCat1Value, agexCat2Value;
		/// <summary>
		/// Two arrays of equal length, MAX_RECENT_FILES, filled slot by slot in the same
		/// constructor loop, so index i in one lines up with index i in the other.
		/// </summary>
		private string[] recentFileNames, recentFileDescriptions;

		// Browse code
		private bool srsMainOnlyValue, ezBrowseSmoValue, ezBrowseImoValue;
		private bool srsPowerValue, tabRefreshValue, vfOnlyValue, autoColumnsValue, expandColumnsValue;

		// SyvoTo Printing
		private bool globalPrinterValue;
		private string printerNameValue;
		private string srsCtrlPathValue, srsBinPathValue;
		private bool blockLinksValue;
		private string altImgFdcValue, altImgPnbValue, altImgPncValue;
		private Structures.PageSize printerPageSizeValue;
		private double marginLeftValue, marginRightValue, marginTopValue, marginBottomValue;
		private double headerMargin, footerMargin;
		private ReportLib.PageOrientation orientationValue;
		private bool advFromToValue;
		private string aGenPathValue;

		private bool altCatReportValue, dupSeqReportValue;
		/// <summary>
		/// Allocated empty in the constructor and holds AttrCopy items, a type nested in
		/// AppSettings.
		/// </summary>
		private List<AppSettings.AttrCopy> attrCopies;
		private bool autoBackupValue, autoHideValue, showTipsValue, cacheClearValue, cacheEnableValue;
		private Color hintBackValue, hintTextValue, cellCursorBackValue, cellCursorTextValue, cellEvenBackValue, cellEvenTextValue, cellGridValue, cellHeaderBackValue, cellHeaderTextValue;
		private int cellHeightAdjValue;
		private Color cellHiBackValue, cellHiBackRoValue, cellHiTextValue, cellHiTextRoValue, cellImageBackValue;
		private InterpolationMode cellImageQualityValue;
		private int cellImageSizeValue;
		private Color cellMarkedBackValue, cellMarkedTextValue, cellMatchBackValue, cellMatchTextValue, cellOddBackValue, cellOddTextValue;
		private string clipSaveFormatValue;
		private int commentLevelValue;
		private string countryFolderValue;
		private int curDecValue, tipCounterValue;
		private decimal curFactorValue;
		private string curSymbolValue, dateInputValue, datePatternValue;
		private bool delInvSuppValue;
		private Color diffBackValue, diffForeValue;
		private bool diffShowValue;
		private string dirAltImageValue, baseDirectory, dirBackupValue, dirCacheValue, cdImageFolder;
		private string dirCustomImageValue, dirDbValue, dirHdImageValue, tempCacheValue;
		private string lastErrorMessage;
		private string ezUpdUrlValue, ezEmailValue, ezSubjectValue, ezUrlValue, ezContactPhoneValue;
		private string ftpPasswordValue, ftpFolderValue, ftpSourceValue;
		private Color colorIETFace, colorIETRequired, colorRequireList, colorIETOptional, colorIETAlert, colorIETError, colorSelected, colorSelectedText;
		private Color qstatsColorText, qstatsColorLabel, qstatsColorCatalog, qstatsColorAttributes, qstatsColorGCGrade, qstatsColorPrices;
		private string nRows, nCols, spaceV, nHoriz, nVert, nWide, nHigh;
		private string cfmCurrencyValue, mCfmText, mCfmUpper, mCfmDouble, mCfmDate, mCfmInt, mCfmBool, mCfmCategory;
		private decimal highValueMinValue;
		private bool highValueUseValue;
		private Color imageBackValue;
		private bool imageExpandValue, imgAspectValue, autoSizeIcValue, imageSubValue;
		private InterpolationMode imageModeValue;
		private Color invRecordBackValue, invRecordTextValue;
		private Constants.ListSortMode listSortMode;
		private Stamp.LookupType lookupMode;
		private int maxListSizeValue;
		private bool autoOpenValue, autoAddValue, qeSortValue, memSortValue, mixedFenmenixValue;
		private string navRepProfileValue;
		private bool netProfitSellValue;
		private bool noWarnValue, quickPlValue;
		private Color qvImageBackValue;
		private int qvImageCountValue;
		private bool printCollate, countryLabelsValue, searchReportValue, shortRvValue;
		private bool showCustomValue, disableTipsValue, showPslValue, showPwlValue;
		private int slideDelayValue;
		private bool smartMouseValue, stampEntryValue, stepDupsValue;
		private Constants.StepMethod stepMethod;
		private Constants.ThumbMode thumbMode;
		private Constants.ZeroSupress zeroSuppression;
		private Font mfTextValue, mfGridValue;
		private bool mfText8Value, mfGrid8Value;
		private int tvAlphaValue;
		private Color tvBackValue, tvBorderValue;
		private int tvColsValue;
		private bool tvExpandValue;
		private Font tvFontValue;
		private bool tvGridLinesValue;
		private Color tvLabelBCustValue, tvLabelBNormValue, tvLabelBUserValue;
		private bool tvLabelsValue;
		private Color tvLabelTextValue;
		private int tvmColsValue, tvmRowsValue;
		private InterpolationMode tvQualityValue;
		private int tvRowsValue;
		private Color tvSelectorValue;
		private Constants.TVImageType tvImageType;
		private string userEmailValue, userKvValue, userNameValue, userPhoneValue;
		private Constants.ImageViewSet imageViewSet;
		private Constants.ImageViewType imageViewType;
		private int wgtDiffValue, wgtLabelWidthValue, wgtOffXValue, wgtOffYValue, wgtSpacingValue;
		private string xcCompValue, xcFileValue, xcZipValue, xcFtpValue;

		public bool DisableTips { get { return disableTipsValue; } set { disableTipsValue = value; } }

		public string AGenPath { get { return aGenPathValue; } set { aGenPathValue = value; } }

		// EZSort & Report options
		public Constants.EzCommand LCQStats { get { return lcQStatsValue; } set { lcQStatsValue = value; } }
		public Constants.EzCommand LCReport { get { return lcReportValue; } set { lcReportValue = value; } }
		public Constants.EzCommand LCSearch { get { return lcSearchValue; } set { lcSearchValue = value; } }

		public bool ShowPSL { get { return showPslValue; } set { showPslValue = value; } }
		public bool ShowPWL { get { return showPwlValue; } set { showPwlValue = value; } }

		public bool NetProfitSell { get { return netProfitSellValue; } set { netProfitSellValue = value; } }

		public bool ShowCustom { get { return showCustomValue; } set { showCustomValue = value; } }

		public bool BlockLinks { get { return blockLinksValue; } set { blockLinksValue = value; } }

		public bool SRSMainOnly { get { return srsMainOnlyValue; } set { srsMainOnlyValue = value; } }
		public bool EzBrowseIMO { get { return ezBrowseImoValue; } set { ezBrowseImoValue = value; } }
		public bool EzBrowseSMO { get { return ezBrowseSmoValue; } set { ezBrowseSmoValue = value; } }

		public bool SRSPower { get { return srsPowerValue; } set { srsPowerValue = value; } }
		public bool VFOnly { get {return vfOnlyValue; } set { vfOnlyValue = value; } }

		public bool AutoColumns { get { return autoColumnsValue; } set { autoColumnsValue = value; } }
		public bool TabRefresh { get { return tabRefreshValue; } set { tabRefreshValue = value; } }
		public bool ExpandColumns { get { return expandColumnsValue; } set { expandColumnsValue = value; } }

		public string PrinterName { get { return printerNameValue; } set { printerNameValue = value; } }
		/// <summary>
		/// The setter does not keep the caller's value. It writes that value's Height, Kind, Name
		/// and Width into the existing printerPageSizeValue. Only these four members carry over,
		/// and the getter returns the stored field.
		/// </summary>
		public Structures.PageSize PrinterPageSize {
			get { return printerPageSizeValue; }
			set {
				printerPageSizeValue.Height = value.Height;
				printerPageSizeValue.Kind = value.Kind;
				printerPageSizeValue.Name = value.Name;
				printerPageSizeValue.Width = value.Width;
			}
		}
		public ReportLib.PageOrientation Orientation { get { return orientationValue; } set { orientationValue = value; } }
		public double MarginLeft { get { return marginLeftValue; } set { marginLeftValue = value; } }
		public double MarginRight { get { return marginRightValue; } set { marginRightValue = value; } }
		public double MarginTop { get { return marginTopValue; } set { marginTopValue = value; } }
		public double MarginBottom { get { return marginBottomValue; } set { marginBottomValue = value; } }

		public string NavRepProfile { get { return navRepProfileValue; } set { navRepProfileValue = value; } }

		public int CellHeightAdj { get { return cellHeightAdjValue; } set { cellHeightAdjValue = value; } }

		public int WgtSpacing { get { return wgtSpacingValue; } set { wgtSpacingValue = value; } }
		public int WgtOffX { get { return wgtOffXValue; } set { wgtOffXValue = value; } }
		public int WgtOffY { get { return wgtOffYValue; } set { wgtOffYValue = value; } }
		public int WgtDiff { get { return wgtDiffValue; } set { wgtDiffValue = value; } }
		public int WgtLabelWidth { get { return wgtLabelWidthValue; } set { wgtLabelWidthValue = value; } }

		/// <summary>
		/// Declared beside its property. Like the other Wgt values it is a plain int with no range
		/// check, so zero or negative values are stored unchanged.
		/// </summary>
		private int wgtLabelHeightValue;
		public int WgtLabelHeight { get { return wgtLabelHeightValue; } set { wgtLabelHeightValue = value; } }

		private int wgtComboHeightValue;
		public int WgtComboHeight { get { return wgtComboHeightValue; } set { wgtComboHeightValue = value; } }

		private int wgtTextBoxHeightValue;
		public int WgtTextBoxHeight { get { return wgtTextBoxHeightValue; } set { wgtTextBoxHeightValue = value; } }

		// Cached data
		private string pnbData, pncData, pnbSum, pncSum;

		private string ftpServerValue, ftpUserValue;

		public string FtpServer { get { return ftpServerValue; } set { ftpServerValue = value; } }
		public string FtpUser { get { return ftpUserValue; } set { ftpUserValue = value; } }

		public string EzURL { get { return ezUrlValue; } set { ezUrlValue = value; } }
		public string EzUpdUrl { get { return ezUpdUrlValue; } set { ezUpdUrlValue = value; } }
		public string EzEmail { get { return ezEmailValue; } set { ezEmailValue = value; } }
		public string EzSubject { get { return ezSubjectValue; } set { ezSubjectValue = value; } }
		public string EzContactPhone { get { return ezContactPhoneValue; } set { ezContactPhoneValue = value; } }
		public string FtpFolder { get { return ftpFolderValue; } set { ftpFolderValue = value; } }
		public string FtpPassword { get { return ftpPasswordValue; } set { ftpPasswordValue = value; } }
		public string FtpSource { get { return ftpSourceValue; } set { ftpSourceValue = value; } }

		public string XCZip { get { return xcZipValue; } set { xcZipValue = value; } }
		public string XCFile { get { return xcFileValue; } set { xcFileValue = value; } }
		public string XCFTP { get { return xcFtpValue; } set { xcFtpValue = value; } }
		public string XCComp { get { return xcCompValue; } set { xcCompValue = value; } }

		public bool FullFdcDoi { get { return fullFdcDoiValue; } set { fullFdcDoiValue = value; } }
		/// <summary>
		/// NoCdSearch reads and writes disableCd, so setting NoCdSearch to true sets that flag to
		/// true.
		/// </summary>
		public bool NoCdSearch { get { return disableCd; } set { disableCd = value; } }
		public bool FpbDupCopy { get { return fpbDupCopyValue; } set { fpbDupCopyValue = value; } }
		public bool KeepUpdates { get { return keepUpdatesValue; } set { keepUpdatesValue = value; } }
		public bool MultiSave { get { return multiSaveValue; } set { multiSaveValue = value; } }
		public bool GradeSortAsc { get { return gradeSortAscValue; } set { gradeSortAscValue = value; } }
		/// <summary>
		/// EzR reads and writes ezREnabledValue, whose name differs from the property's.
		/// </summary>
		public bool EzR { get { return ezREnabledValue; } set { ezREnabledValue = value; } }
		/// <summary>
		/// Stored as a short, so any value from -32768 to 32767 is accepted without adjustment.
		/// </summary>
		public short CompactLevel { get { return compactLevelValue; } set { compactLevelValue = value; } }
		public bool GlobalPrinter { get { return globalPrinterValue; } set { globalPrinterValue = value; } }

		public Constants.TVImageType AgexImageType { get { return agexImageTypeValue; } set { agexImageTypeValue = value; } }

		public Searcher.KeyType AgexCat1 { get { return agexCat1Value; } set { agexCat1Value = value; } }
		public Searcher.KeyType AgexCat2 { get { return agexCat2Value; } set { agexCat2Value = value; } }
		public Constants.GradeSort GradeSortType { get { return gradeSortTypeValue; } set { gradeSortTypeValue = value; } }
		public Stamp.FieldsGRD GradeSortColumn { get { return gradeSortColumnValue; } set { gradeSortColumnValue = value; } }
		/// <summary>
		/// The order of steps matters. The fields, arrays and lists are assigned first and
		/// ResetDefaults(true) runs last. A value ResetDefaults assigns wins over the earlier ones,
		/// such as stampEntryValue = false or countryFolderValue = string.Empty.
		/// </summary>
		public AppSettings() {
			// A new instance starts with StampEntry off and an empty error message, never
			// null.
			stampEntryValue = false;
			lastErrorMessage = string.Empty;
			attrCopies = new List<AttrCopy>();
			// Calls each of the four Common methods once per instance and keeps the results in
			// pnbData, pncData, pnbSum and pncSum. Later reads of these fields see the strings
			// captured here, unless they are reassigned.
			pnbData = Common.PNBData();
			pncData = Common.PNCData();
			pnbSum = Common.PNBSum();
			pncSum = Common.PNCSum();

			countryFolderValue = string.Empty;
			// Each array is created with MAX_RECENT_FILES slots. With the constant at 4, both
			// arrays have indices 0 through 3, and every slot starts as null until the loop below
			// runs.
			recentFileNames = new string[AppSettings.MAX_RECENT_FILES];
			recentFileDescriptions = new string[AppSettings.MAX_RECENT_FILES];
			floatWindows = new List<Constants.FloatWindows>();

			// Replaces the null that every new string array slot starts with by string.Empty. Code
			// reading a slot that has not been set therefore gets an empty string in both arrays,
			// never null.
			for (int i = 0; i < AppSettings.MAX_RECENT_FILES; i++) {
				recentFileNames[i] = string.Empty;
				recentFileDescriptions[i] = string.Empty;
			}

			// Runs after every array and list above has been allocated, so any assignment it makes
			// into them finds them already in place.
			ResetDefaults(true);
		}

		/// <summary>
		/// All Cfm properties except CfmCurrency are backed by fields with an m prefix; CfmCurrency
		/// uses cfmCurrencyValue. Each stores the string as given, including null or empty.
		/// </summary>
		public string CfmText { get { return mCfmText; } set { mCfmText = value; } }
		public string CfmUpper { get { return mCfmUpper; } set { mCfmUpper = value; } }
		public string CfmInt { get { return mCfmInt; } set { mCfmInt = value; } }
		public string CfmDate { get { return mCfmDate; } set { mCfmDate = value; } }
		public string CfmDouble { get { return mCfmDouble; } set { mCfmDouble = value; } }
		public string CfmCurrency { get { return cfmCurrencyValue; } set { cfmCurrencyValue = value; } }
		public string CfmBool { get { return mCfmBool; } set { mCfmBool = value; } }
		public string CfmCategory { get { return mCfmCategory; } set { mCfmCategory = value; } }
	}
}
