/*
 * Exposes the application's settings as public properties over private fields, so callers read and
 * write options through one object instead of touching storage directly. Most accessors pass
 * values straight through without checks. A few enforce rules: the clip format setter keeps only
 * one of three accepted strings, the comment level setter keeps only 0 or 10 to 30, and the three
 * font setters dispose the held font and store a freshly built one. Because the font setters
 * dispose before replacing, a Font read from this object stays valid only until the next
 * assignment to the same property. Four code and list properties have getters only, so only code
 * inside the class can change them.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace SyvoTo
{
    public partial class AppSettings
    {
        #region Backing fields
        /// <summary>
        /// Backing fields for the high-value and header colours. Color is a struct, so until
        /// assigned each holds its default value, which equals Color.Empty.
        /// </summary>
        private Color highValueFore;
        private Color highValueBack;
        private Color headerPncText;
        private Color headerPncBack;
        private Color headerPnbText;
        private Color headerPnbBack;
        private Color headerFdcText;
        private Color headerFdcBack;
        private Color headerGrdText;
        private Color headerGrdBack;
        private Color headerPwlText;
        private Color headerPwlBack;
        private Color headerPslText;
        private Color headerPslBack;
        #endregion
        #region Property Wrappers
        /// <summary>
        /// Apart from ClipSaveFormat, CommentLevel and the three font properties, no setter here
        /// validates its input. Null strings, negative counts and any enum value are kept as
        /// passed, so any checking falls to the caller. Color and enum values are copied on each
        /// get, so only a set changes the stored setting.
        /// </summary>
        public bool DelInvSupp { get { return delInvSuppValue; } set { delInvSuppValue = value; } }
        /// <summary>
        /// HighValueMin and HighValueUse are stored independently. Setting the minimum does not
        /// turn the flag on, and neither setter reads the other.
        /// </summary>
        public decimal HighValueMin { get { return highValueMinValue; } set { highValueMinValue = value; } }
        public Color HighValueFore { get { return highValueFore; } set { highValueFore = value; } }
        public Color HighValueBack { get { return highValueBack; } set { highValueBack = value; } }
        public bool HighValueUse { get { return highValueUseValue; } set { highValueUseValue = value; } }
        public Constants.ListSortMode ListSortMode { get { return listSortMode; } set { listSortMode = value; } }
		public int MaxListSize { get { return maxListSizeValue; } set { maxListSizeValue = value; } }
        public string EziPath { get { return eziPathValue; } set { eziPathValue = value; } }
        public string LinkPath { get { return linkPathValue; } set { linkPathValue = value; } }
        public string SRSCtrlPath { get { return srsCtrlPathValue; } set { srsCtrlPathValue = value; } }
        public string AltImgFDC { get { return altImgFdcValue; } set { altImgFdcValue = value; } }
        public string AltImgPNB { get { return altImgPnbValue; } set { altImgPnbValue = value; } }
        public string AltImgPNC { get { return altImgPncValue; } set { altImgPncValue = value; } }
        public string UrlDir { get { return urlDirValue; } set { urlDirValue = value; } }
        public string SRSBinPath { get { return srsBinPathValue; } set { srsBinPathValue = value; } }
        public string ClipSaveFormat
        {
            get { return clipSaveFormatValue; }
            // The assignment happens only when the new value equals one of three strings fetched
            // from Embedded.StringTable by id. Any other string is dropped silently and the
            // previous format stays, so the setter gives no sign of whether it took effect. String
            // equality here is ordinal and case-sensitive, so a value differing only in case is
            // also dropped. A null value throws NullReferenceException when Equals is called on
            // it, before the field changes.
            set { if ((value.Equals(Embedded.StringTable.GetString(32031))) || (value.Equals(Embedded.StringTable.GetString(32038))) || (value.Equals(Embedded.StringTable.GetString(32045)))) clipSaveFormatValue = value; }
        }
        public bool QuickPL {get{return quickPlValue;} set{quickPlValue = value;}}
        public bool StampEntry { get { return stampEntryValue; } set { stampEntryValue = value; } }
        public bool NoWarn { get { return noWarnValue; } set { noWarnValue = value; } }
		public bool AltCatReport {get{return altCatReportValue;} set{altCatReportValue = value;}}
		public bool DupSeqReport {get{return dupSeqReportValue;} set{dupSeqReportValue = value;}}
        public bool CountryLabels { get { return countryLabelsValue; } set { countryLabelsValue = value; } }
		public bool SearchReport {get{return searchReportValue;} set{searchReportValue = value;}}
		public bool StepDups {get{return stepDupsValue;} set{stepDupsValue = value;}}
		public bool AdvFromTo {get{return advFromToValue;} set{advFromToValue = value;}}
		public bool SmartMouse {get{return smartMouseValue;} set{smartMouseValue = value;}}
        public bool DiffShow { get { return diffShowValue; } set { diffShowValue = value; } }
        public Color DiffBack { get { return diffBackValue; } set { diffBackValue = value; } }
        public Color DiffFore { get { return diffForeValue; } set { diffForeValue = value; } }
		/// <summary>
		/// These four have getters only, so their values can be changed only from inside
		/// AppSettings. Callers can read them but cannot assign them.
		/// </summary>
		public string PnbkCode {get {return pnbSum;} }
		public string PnckCode {get {return pncSum;} }
		public string PNBL {get {return pnbData;} }
		public string PNCL {get {return pncData;} }
        /// <summary>
        /// Disposes the current font before replacing it, so the returned Font is owned here
        /// and becomes unusable after the next set. A copy is built from the name, size and style,
        /// so the caller keeps ownership of the Font it passed in. A null value throws when its
        /// members are read, after the old font is already disposed.
        /// </summary>
        public Font TVFont { get { return tvFontValue; } set { tvFontValue.Dispose(); tvFontValue = new Font(value.Name, value.Size, value.Style); } }
        /// <summary>
        /// Like TVFont, the setter disposes the held font first, so the property must already hold
        /// a Font or Dispose throws. Only the name and style of the passed font are kept, and the
        /// size comes from MfGrid8: true gives 8.25 points, false gives 9. For example, assigning a
        /// 12-point Arial with MfGrid8 false stores a new 9-point Arial. The caller's 12-point font
        /// is left undisposed and still belongs to the caller.
        /// </summary>
        public Font MfGrid { get { return mfGridValue; } set { mfGridValue.Dispose(); if (mfGrid8Value == true) mfGridValue = new Font(value.Name, 8.25f, value.Style); else mfGridValue = new Font(value.Name, 9f, value.Style); } }
        /// <summary>
        /// Changing this flag does not resize the existing MfGrid font. Only the next MfGrid
        /// assignment reads it.
        /// </summary>
        public bool MfGrid8 { get { return mfGrid8Value; } set { mfGrid8Value = value; } }
        /// <summary>
        /// Same sizing rule as MfGrid, but driven by MfText8, so the two fonts can differ in size
        /// even when assigned the same Font. For example, with MfGrid8 true and MfText8 false, one
        /// 10-point font becomes an 8.25-point grid font and a 9-point text font. The getter
        /// returns the held instance, which is disposed on the next set, so callers should neither
        /// cache it nor dispose it themselves.
        /// </summary>
        public Font MfText { get { return mfTextValue; } set { mfTextValue.Dispose(); if (mfText8Value == true) mfTextValue = new Font(value.Name, 8.25f, value.Style); else mfTextValue = new Font(value.Name, 9f, value.Style); } }
        /// <summary>
        /// Changing this flag does not resize the existing MfText font. Only the next MfText
        /// assignment reads it.
        /// </summary>
        public bool MfText8 { get { return mfText8Value; } set { mfText8Value = value; } }
        public InterpolationMode TVQuality { get { return tvQualityValue; } set { tvQualityValue = value; } }
        public Color TVLabelBUser { get { return tvLabelBUserValue; } set { tvLabelBUserValue = value; } }
        public Color TVSelector { get { return tvSelectorValue; } set { tvSelectorValue = value; } }
        public Constants.TVImageType TVType { get { return tvImageType; } set { tvImageType = value; } }
        /// <summary>
        /// TVAlpha and the row and column counts below take any int, including zero or negative
        /// values; no setter here clamps them.
        /// </summary>
        public int TVAlpha { get { return tvAlphaValue; } set { tvAlphaValue = value; } }
        public Color TVLabelBNorm { get { return tvLabelBNormValue; } set { tvLabelBNormValue = value; } }
        public Color TVLabelBCust { get { return tvLabelBCustValue; } set { tvLabelBCustValue = value; } }
        public Color TVBack { get { return tvBackValue; } set { tvBackValue = value; } }
        public Color TVBorder { get { return tvBorderValue; } set { tvBorderValue = value; } }
        public int TVRows { get { return tvRowsValue; } set { tvRowsValue = value; } }
        public int TVCols { get { return tvColsValue; } set { tvColsValue = value; } }
        public int TVMRows { get { return tvmRowsValue; } set { tvmRowsValue = value; } }
        public int TVMCols { get { return tvmColsValue; } set { tvmColsValue = value; } }
        public bool TVGridLines { get { return tvGridLinesValue; } set { tvGridLinesValue = value; } }
        public bool TVExpand { get { return tvExpandValue; } set { tvExpandValue = value; } }
        public bool TVLabels { get { return tvLabelsValue; } set { tvLabelsValue = value; } }
        public Color TVLabelText { get { return tvLabelTextValue; } set { tvLabelTextValue = value; } }
        public Color ImageBack { get { return imageBackValue; } set { imageBackValue = value; } }
        public InterpolationMode ImageMode { get { return imageModeValue; } set { imageModeValue = value; } }
        public bool ImgAspect { get { return imgAspectValue; } set { imgAspectValue = value; } }
        public bool ImageExpand { get { return imageExpandValue; } set { imageExpandValue = value; } }
        public bool AutoSizeIC { get { return autoSizeIcValue; } set { autoSizeIcValue = value; } }
        public bool ImageSub { get { return imageSubValue; } set { imageSubValue = value; } }
        /// <summary>
        /// User name, phone and e-mail strings are kept exactly as passed, including null or empty,
        /// with no trimming or format checks.
        /// </summary>
        public string UserName {get{return userNameValue;} set{userNameValue = value;}}
		public string UserKV {get{return userKvValue;} set{userKvValue = value;}}
		public string UserPhone {get{return userPhoneValue;} set{userPhoneValue = value;}}
		public string UserEmail {get{return userEmailValue;} set{userEmailValue = value;}}
        public bool MemSort { get { return memSortValue; } set { memSortValue = value; } }
        public bool AutoOpen { get { return autoOpenValue; } set { autoOpenValue = value; } }
        public bool AutoAdd { get { return autoAddValue; } set { autoAddValue = value; } }
        public bool QESort { get { return qeSortValue; } set { qeSortValue = value; } }
		public bool UserDataCopy {get{return userDataCopyValue;} set{userDataCopyValue = value;}}
		public bool AutoBackup {get{return autoBackupValue;} set{autoBackupValue = value;}}
        public string CountryFolder { get { return countryFolderValue; } set { countryFolderValue = value; } }
        public string DirDB { get { return dirDbValue; } set { dirDbValue = value; } }
        public string DirCache { get { return dirCacheValue; } set { dirCacheValue = value; } }
        public string TempCache { get { return tempCacheValue; } set { tempCacheValue = value; } }
        public string DirBackup { get { return dirBackupValue; } set { dirBackupValue = value; } }
        /// <summary>
        /// DirApplication reads and writes the field baseDirectory directly, so the property and
        /// that field always hold the same value. The other path properties likewise store the
        /// string as given, without checking that the folder exists or adding a trailing separator.
        /// </summary>
        public string DirApplication { get { return baseDirectory; } set { baseDirectory = value; } }
        public string DirHDImage { get { return dirHdImageValue; } set { dirHdImageValue = value; } }
        public string DirAltImage { get { return dirAltImageValue; } set { dirAltImageValue = value; } }
        public string DirCD { get { return cdImageFolder; } set { cdImageFolder = value; } }
        public string DirCustomImage { get { return dirCustomImageValue; } set { dirCustomImageValue = value; } }
        /// <summary>
        /// Accepted values are 0 and the inclusive range 10 to 30; anything else is ignored and the
        /// old level is kept. For example, 0, 10, 20 and 30 are stored, while 5, 9 and 31 leave the
        /// previous value unchanged and raise no exception.
        /// </summary>
        public int CommentLevel { get { return commentLevelValue; } set { if ((value >= 10 && value <= 30) || value == 0) commentLevelValue = value; } }
        /// <summary>
        /// CurFactor and CurDec take any value, including a zero or negative factor and a negative
        /// number of decimal places. Nothing here ties CurDec to CurSymbol or to the factor.
        /// </summary>
        public decimal CurFactor {get{return curFactorValue;} set{curFactorValue = value;}}
		public string CurSymbol {get{return curSymbolValue;} set{curSymbolValue = value;}}
		public int TipCounter {get{return tipCounterValue;} set{tipCounterValue = value;}}
		public int CurDec {get{return curDecValue;} set{curDecValue = value;}}
		public string DatePattern {get{return datePatternValue;} set{datePatternValue = value;}}
		public string DateInput {get{return dateInputValue;} set{dateInputValue = value;}}
		/// <summary>
		/// The lookup, step and thumbnail mode properties map to fields whose names differ from the
		/// property names (lookupMode, stepMethod, thumbMode). Keep that in mind when searching for
		/// where a setting is written.
		/// </summary>
		public Stamp.LookupType LookupMethod {get{return lookupMode;} set{lookupMode = value;}}
        public Constants.StepMethod StepMethod { get { return stepMethod; } set { stepMethod = value; } }
        public Constants.ThumbMode TVMethod { get { return thumbMode; } set { thumbMode = value; } }
        public Color CellMarkedBack {get{return cellMarkedBackValue;} set{cellMarkedBackValue = value;}}
		public Color CellMarkedText {get{return cellMarkedTextValue;} set{cellMarkedTextValue = value;}}
		public Color HintBack {get{return hintBackValue;} set{hintBackValue = value;}}
		public Color HintText {get{return hintTextValue;} set{hintTextValue = value;}}
        public Color CellCursorBack { get { return cellCursorBackValue; } set { cellCursorBackValue = value; } }
        public Color CellCursorText { get { return cellCursorTextValue; } set { cellCursorTextValue = value; } }
        public Color CellOddBack { get { return cellOddBackValue; } set { cellOddBackValue = value; } }
        public Color CellEvenBack { get { return cellEvenBackValue; } set { cellEvenBackValue = value; } }
        public Color CellOddText { get { return cellOddTextValue; } set { cellOddTextValue = value; } }
        public Color CellEvenText { get { return cellEvenTextValue; } set { cellEvenTextValue = value; } }
        public Color CellGrid { get { return cellGridValue; } set { cellGridValue = value; } }
        public Color CellHiText { get { return cellHiTextValue; } set { cellHiTextValue = value; } }
        public Color CellHiBack { get { return cellHiBackValue; } set { cellHiBackValue = value; } }
        public Color CellHiTextRO { get { return cellHiTextRoValue; } set { cellHiTextRoValue = value; } }
        public Color CellHiBackRO { get { return cellHiBackRoValue; } set { cellHiBackRoValue = value; } }
        public Color CellHeaderBack { get { return cellHeaderBackValue; } set { cellHeaderBackValue = value; } }
        public Color CellHeaderText { get { return cellHeaderTextValue; } set { cellHeaderTextValue = value; } }
        public Color CellMatchText { get { return cellMatchTextValue; } set { cellMatchTextValue = value; } }
        public Color CellMatchBack { get { return cellMatchBackValue; } set { cellMatchBackValue = value; } }
        /// <summary>
        /// Each header pair maps to its own Text and Back field declared at the top of this file. A
        /// colour never assigned reads back as Color.Empty.
        /// </summary>
        public Color HeaderPNCText { get { return headerPncText; } set { headerPncText = value; } }
        public Color HeaderPNCBack { get { return headerPncBack; } set { headerPncBack = value; } }
        public Color HeaderPNBText { get { return headerPnbText; } set { headerPnbText = value; } }
        public Color HeaderPNBBack { get { return headerPnbBack; } set { headerPnbBack = value; } }
        public Color HeaderFDCText { get { return headerFdcText; } set { headerFdcText = value; } }
        public Color HeaderFDCBack { get { return headerFdcBack; } set { headerFdcBack = value; } }
        public Color HeaderGRDText { get { return headerGrdText; } set { headerGrdText = value; } }
        public Color HeaderGRDBack { get { return headerGrdBack; } set { headerGrdBack = value; } }
        public Color HeaderPWLText { get { return headerPwlText; } set { headerPwlText = value; } }
        public Color HeaderPWLBack { get { return headerPwlBack; } set { headerPwlBack = value; } }
        public Color HeaderPSLText { get { return headerPslText; } set { headerPslText = value; } }
        public Color HeaderPSLBack { get { return headerPslBack; } set { headerPslBack = value; } }
        public Color QVImageBack { get { return qvImageBackValue; } set { qvImageBackValue = value; } }
        public Color InvRecordBack { get { return invRecordBackValue; } set { invRecordBackValue = value; } }
        public Color InvRecordText { get { return invRecordTextValue; } set { invRecordTextValue = value; } }
        public Constants.ImageViewSet ViewSet { get { return imageViewSet; } set { imageViewSet = value; } }
        public Constants.ImageViewType ViewType { get { return imageViewType; } set { imageViewType = value; } }
        public int QVImageCount { get { return qvImageCountValue; } set { qvImageCountValue = value; } }
        /// <summary>
        /// The image size and count properties accept any int, and the cache flags are independent
        /// of each other. Setting CacheClear does not clear anything by itself; it only records the
        /// flag.
        /// </summary>
        public InterpolationMode CellImageQuality { get { return cellImageQualityValue; } set { cellImageQualityValue = value; } }
        public Color CellImageBack { get { return cellImageBackValue; } set { cellImageBackValue = value; } }
        public int CellImageSize { get { return cellImageSizeValue; } set { cellImageSizeValue = value; } }
        public bool CacheEnable { get { return cacheEnableValue; } set { cacheEnableValue = value; } }
        public bool MixedFenmenix { get { return mixedFenmenixValue; } set { mixedFenmenixValue = value; } }
        public bool ShortRV { get { return shortRvValue; } set { shortRvValue = value; } }
        public int SlideDelay { get { return slideDelayValue; } set { slideDelayValue = value; } }
        public bool AutoHide { get { return autoHideValue; } set { autoHideValue = value; } }
        public bool ShowTips { get { return showTipsValue; } set { showTipsValue = value; } }
        public bool CacheClear { get { return cacheClearValue; } set { cacheClearValue = value; } }
        /// <summary>
        /// Like the other enum wrappers, SuppressZeroes stores any value cast to
        /// Constants.ZeroSupress, including numbers outside its declared members.
        /// </summary>
        public Constants.ZeroSupress SuppressZeroes { get { return zeroSuppression; } set { zeroSuppression = value; } }
        #endregion
    }
}
