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
        /// These colour fields are owned by this part of the class. The others are declared
        /// elsewhere in the partial class. Color is a value type and defaults to Color.Empty until
        /// it is assigned.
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
        /// Most properties below are plain pass-throughs to fields whose names do not match the
        /// property name. For example, HighValueMin stores into marginScale. Look up the backing
        /// field before relying on the name when tracing persistence.
        /// </summary>
        public bool DelInvSupp { get { return enableLogging; } set { enableLogging = value; } }
        /// <summary>
        /// No range check is made. Any decimal, including negative values, is stored as given.
        /// </summary>
        public decimal HighValueMin { get { return marginScale; } set { marginScale = value; } }
        public Color HighValueFore { get { return highValueFore; } set { highValueFore = value; } }
        public Color HighValueBack { get { return highValueBack; } set { highValueBack = value; } }
        public bool HighValueUse { get { return useHighDpi; } set { useHighDpi = value; } }
        public Constants.ListSortMode ListSortMode { get { return listSortMode; } set { listSortMode = value; } }
		/// <summary>
		/// No range check is made. Zero or negative values are stored unchanged.
		/// </summary>
		public int MaxListSize { get { return searchLimit; } set { searchLimit = value; } }
        public string EziPath { get { return importFolder; } set { importFolder = value; } }
        public string LinkPath { get { return exportFolder; } set { exportFolder = value; } }
        public string SRSCtrlPath { get { return reportTitle; } set { reportTitle = value; } }
        public string AltImgFDC { get { return reportHeader; } set { reportHeader = value; } }
        public string AltImgPNB { get { return reportSubtitle; } set { reportSubtitle = value; } }
        public string AltImgPNC { get { return reportFilter; } set { reportFilter = value; } }
        public string UrlDir { get { return printerNameText; } set { printerNameText = value; } }
        public string SRSBinPath { get { return reportFooter; } set { reportFooter = value; } }
        /// <summary>
        /// Only three values from the embedded string table are accepted, and any other value is
        /// silently ignored, so the old value stays. A null value throws, because Equals is called
        /// on it.
        /// </summary>
        public string ClipSaveFormat
        {
            get { return fontFamily; }
            set { if ((value.Equals(Embedded.StringTable.GetString(32031))) || (value.Equals(Embedded.StringTable.GetString(32038))) || (value.Equals(Embedded.StringTable.GetString(32045)))) fontFamily = value; }
        }
        public bool QuickPL {get{return printDuplex;} set{printDuplex = value;}}
        public bool StampEntry { get { return hasPendingChanges; } set { hasPendingChanges = value; } }
        public bool NoWarn { get { return skipEmptyPages; } set { skipEmptyPages = value; } }
		public bool AltCatReport {get{return showToolbar;} set{showToolbar = value;}}
		public bool DupSeqReport {get{return showStatusBar;} set{showStatusBar = value;}}
        public bool CountryLabels { get { return printPreview; } set { printPreview = value; } }
		public bool SearchReport {get{return printAsGray;} set{printAsGray = value;}}
		public bool StepDups {get{return keepAspectRatio;} set{keepAspectRatio = value;}}
		public bool AdvFromTo {get{return printBackground;} set{printBackground = value;}}
		public bool SmartMouse {get{return alwaysOnTop;} set{alwaysOnTop = value;}}
        public bool DiffShow { get { return stampOnSave; } set { stampOnSave = value; } }
        public Color DiffBack { get { return logColor; } set { logColor = value; } }
        public Color DiffFore { get { return warnColor; } set { warnColor = value; } }
		/// <summary>
		/// The four code and list properties below are read-only here. Their fields can only change
		/// inside this class.
		/// </summary>
		public string PnbkCode {get {return pnbSum;} }
		public string PnckCode {get {return pncSum;} }
		public string PNBL {get {return pnbData;} }
		public string PNCL {get {return pncData;} }
        /// <summary>
        /// Disposes the current body font before replacing it, so the returned Font is owned here
        /// and becomes unusable after the next set. A copy is built from the name, size and style,
        /// so the caller keeps ownership of the Font it passed in. A null value throws when its
        /// members are read, after the old font is already disposed.
        /// </summary>
        public Font TVFont { get { return bodyFont; } set { bodyFont.Dispose(); bodyFont = new Font(value.Name, value.Size, value.Style); } }
        /// <summary>
        /// The incoming size is ignored. The size comes from MfGrid8: 8.25 points when it is true,
        /// 9 points otherwise. MfGrid8 must therefore be set before this font for the choice to
        /// take effect. The old font is disposed first, as with TVFont.
        /// </summary>
        public Font MfGrid { get { return footerFont; } set { footerFont.Dispose(); if (showDateStamp == true) footerFont = new Font(value.Name, 8.25f, value.Style); else footerFont = new Font(value.Name, 9f, value.Style); } }
        /// <summary>
        /// Changing this flag does not resize the existing footer font. Only the next MfGrid
        /// assignment reads it.
        /// </summary>
        public bool MfGrid8 { get { return showDateStamp; } set { showDateStamp = value; } }
        /// <summary>
        /// Same sizing rule as MfGrid, but driven by MfText8: 8.25 points when it is true, 9 points
        /// otherwise. Set MfText8 first.
        /// </summary>
        public Font MfText { get { return headerFont; } set { headerFont.Dispose(); if (showPageNumbers == true) headerFont = new Font(value.Name, 8.25f, value.Style); else headerFont = new Font(value.Name, 9f, value.Style); } }
        /// <summary>
        /// Changing this flag does not resize the existing header font. Only the next MfText
        /// assignment reads it.
        /// </summary>
        public bool MfText8 { get { return showPageNumbers; } set { showPageNumbers = value; } }
        public InterpolationMode TVQuality { get { return legendInterpolation; } set { legendInterpolation = value; } }
        public Color TVLabelBUser { get { return gridLineColor; } set { gridLineColor = value; } }
        public Color TVSelector { get { return pageBorderColor; } set { pageBorderColor = value; } }
        public Constants.TVImageType TVType { get { return tvImageType; } set { tvImageType = value; } }
        /// <summary>
        /// Stored unchecked, so it is not clamped to an alpha range such as 0 to 255.
        /// </summary>
        public int TVAlpha { get { return pageNumberOffset; } set { pageNumberOffset = value; } }
        public Color TVLabelBNorm { get { return lineColor; } set { lineColor = value; } }
        public Color TVLabelBCust { get { return noteColor; } set { noteColor = value; } }
        public Color TVBack { get { return pageNumberColor; } set { pageNumberColor = value; } }
        public Color TVBorder { get { return dateStampColor; } set { dateStampColor = value; } }
        /// <summary>
        /// The row and column counts below are stored unchecked. Zero or negative values pass
        /// through to whatever reads them.
        /// </summary>
        public int TVRows { get { return pageSpacing; } set { pageSpacing = value; } }
        public int TVCols { get { return dateStampOffset; } set { dateStampOffset = value; } }
        public int TVMRows { get { return legendRows; } set { legendRows = value; } }
        public int TVMCols { get { return legendColumns; } set { legendColumns = value; } }
        public bool TVGridLines { get { return italicNotes; } set { italicNotes = value; } }
        public bool TVExpand { get { return boldHeaders; } set { boldHeaders = value; } }
        public bool TVLabels { get { return showLegend; } set { showLegend = value; } }
        public Color TVLabelText { get { return legendColor; } set { legendColor = value; } }
        public Color ImageBack { get { return shadowColor; } set { shadowColor = value; } }
        public InterpolationMode ImageMode { get { return thumbInterpolation; } set { thumbInterpolation = value; } }
        public bool ImgAspect { get { return showThumbnails; } set { showThumbnails = value; } }
        public bool ImageExpand { get { return showHiddenItems; } set { showHiddenItems = value; } }
        public bool AutoSizeIC { get { return cacheThumbnails; } set { cacheThumbnails = value; } }
        public bool ImageSub { get { return extraFoldersEnabled; } set { extraFoldersEnabled = value; } }
        public string UserName {get{return tvImageFolder;} set{tvImageFolder = value;}}
		public string UserKV {get{return tvImageCaption;} set{tvImageCaption = value;}}
		public string UserPhone {get{return tvImageFormat;} set{tvImageFormat = value;}}
		public string UserEmail {get{return tvImagePath;} set{tvImagePath = value;}}
        public bool MemSort { get { return openLastFile; } set { openLastFile = value; } }
        public bool AutoOpen { get { return autoRefresh; } set { autoRefresh = value; } }
        public bool AutoAdd { get { return showHelpHints; } set { showHelpHints = value; } }
        public bool QESort { get { return confirmExit; } set { confirmExit = value; } }
		public bool UserDataCopy {get{return showGridLines;} set{showGridLines = value;}}
		public bool AutoBackup {get{return compactMode;} set{compactMode = value;}}
        public string CountryFolder { get { return subFolder; } set { subFolder = value; } }
        public string DirDB { get { return watermarkFont; } set { watermarkFont = value; } }
        public string DirCache { get { return stampSuffix; } set { stampSuffix = value; } }
        public string TempCache { get { return watermarkPosition; } set { watermarkPosition = value; } }
        public string DirBackup { get { return stampPrefix; } set { stampPrefix = value; } }
        public string DirApplication { get { return baseDirectory; } set { baseDirectory = value; } }
        public string DirHDImage { get { return primaryImagePath; } set { primaryImagePath = value; } }
        public string DirAltImage { get { return stampText; } set { stampText = value; } }
        public string DirCD { get { return cdImageFolder; } set { cdImageFolder = value; } }
        public string DirCustomImage { get { return watermarkText; } set { watermarkText = value; } }
        /// <summary>
        /// Accepts 0 or any value from 10 through 30 inclusive. Anything else, such as 5 or 31, is
        /// silently dropped and the previous value is kept.
        /// </summary>
        public int CommentLevel { get { return fontSize; } set { if ((value >= 10 && value <= 30) || value == 0) fontSize = value; } }
        /// <summary>
        /// Stored unchecked. A factor of zero is accepted.
        /// </summary>
        public decimal CurFactor {get{return scaleFactor;} set{scaleFactor = value;}}
		public string CurSymbol {get{return outputFolder;} set{outputFolder = value;}}
		public int TipCounter {get{return rowHeight;} set{rowHeight = value;}}
		/// <summary>
		/// Stored unchecked. A negative count of decimal places is accepted.
		/// </summary>
		public int CurDec {get{return columnWidth;} set{columnWidth = value;}}
		public string DatePattern {get{return tempFolder;} set{tempFolder = value;}}
		public string DateInput {get{return logFolder;} set{logFolder = value;}}
		public Stamp.LookupType LookupMethod {get{return lookupMode;} set{lookupMode = value;}}
        public Constants.StepMethod StepMethod { get { return stepMethod; } set { stepMethod = value; } }
        public Constants.ThumbMode TVMethod { get { return thumbMode; } set { thumbMode = value; } }
        public Color CellMarkedBack {get{return thumbBorderColor;} set{thumbBorderColor = value;}}
		public Color CellMarkedText {get{return thumbBackColor;} set{thumbBackColor = value;}}
		public Color HintBack {get{return gridColor;} set{gridColor = value;}}
		public Color HintText {get{return headerColor;} set{headerColor = value;}}
        public Color CellCursorBack { get { return rowColor; } set { rowColor = value; } }
        public Color CellCursorText { get { return alternateRowColor; } set { alternateRowColor = value; } }
        public Color CellOddBack { get { return captionColor; } set { captionColor = value; } }
        public Color CellEvenBack { get { return selectionColor; } set { selectionColor = value; } }
        public Color CellOddText { get { return captionBackColor; } set { captionBackColor = value; } }
        public Color CellEvenText { get { return borderColor; } set { borderColor = value; } }
        public Color CellGrid { get { return textColor; } set { textColor = value; } }
        public Color CellHiText { get { return statusColor; } set { statusColor = value; } }
        public Color CellHiBack { get { return menuColor; } set { menuColor = value; } }
        public Color CellHiTextRO { get { return tabColor; } set { tabColor = value; } }
        public Color CellHiBackRO { get { return toolbarColor; } set { toolbarColor = value; } }
        public Color CellHeaderBack { get { return highlightColor; } set { highlightColor = value; } }
        public Color CellHeaderText { get { return backColor; } set { backColor = value; } }
        public Color CellMatchText { get { return thumbTextColor; } set { thumbTextColor = value; } }
        public Color CellMatchBack { get { return thumbHighlightColor; } set { thumbHighlightColor = value; } }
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
        public Color QVImageBack { get { return printColor; } set { printColor = value; } }
        public Color InvRecordBack { get { return shadeColor; } set { shadeColor = value; } }
        public Color InvRecordText { get { return frameColor; } set { frameColor = value; } }
        public Constants.ImageViewSet ViewSet { get { return imageViewSet; } set { imageViewSet = value; } }
        public Constants.ImageViewType ViewType { get { return imageViewType; } set { imageViewType = value; } }
        /// <summary>
        /// Stored unchecked, so a count of zero or less is kept as given.
        /// </summary>
        public int QVImageCount { get { return printCopies; } set { printCopies = value; } }
        public InterpolationMode CellImageQuality { get { return imageInterpolation; } set { imageInterpolation = value; } }
        public Color CellImageBack { get { return accentColor; } set { accentColor = value; } }
        /// <summary>
        /// Stored unchecked. No minimum or maximum size is enforced.
        /// </summary>
        public int CellImageSize { get { return thumbnailSize; } set { thumbnailSize = value; } }
        public bool CacheEnable { get { return highlightRows; } set { highlightRows = value; } }
        public bool MixedFenmenix { get { return checkUpdates; } set { checkUpdates = value; } }
        public bool ShortRV { get { return fitToPage; } set { fitToPage = value; } }
        /// <summary>
        /// Stored unchecked, so a zero or negative delay is kept as given.
        /// </summary>
        public int SlideDelay { get { return zoomPercent; } set { zoomPercent = value; } }
        public bool AutoHide { get { return allowDuplicates; } set { allowDuplicates = value; } }
        public bool ShowTips { get { return useDarkTheme; } set { useDarkTheme = value; } }
        public bool CacheClear { get { return showGrid; } set { showGrid = value; } }
        public Constants.ZeroSupress SuppressZeroes { get { return zeroSuppression; } set { zeroSuppression = value; } }
        #endregion
    }
}
