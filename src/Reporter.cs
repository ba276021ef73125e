/*
 * Holds the layout settings of a report (page size, margins, fonts, colors, title areas, grid
 * options) together with a FieldProfile that lists its columns, sort keys and grade groups, and
 * reads and writes them through DataStore. Both constructors allocate the lists first and then
 * call DefaultReportProfile, which fills six title areas and six fonts per title row and builds
 * the default field profile for the chosen ProfileType. LoadReport and SaveReport walk the same
 * values in the same order, so a value added to one must be added to the other at the same
 * position. CopyReport and CompareReport, with the CopyFieldProfile and CompareFieldProfile pair,
 * copy or compare two profiles member by member, and the profile type picks which DataStore
 * storage type is used for a file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SyvoTo {
	
    /// <summary>
    /// One instance carries one report profile. The masterGrades and masterFields lists given to
    /// the constructor are kept as references and are read only when LoadReport checks the stored
    /// columns and grades against them.
    /// </summary>
    public class Reporter {
		
        /// <summary>
        /// Size of both title-area lists and both title font lists. The constructors create this
        /// many fonts per list, DefaultReportProfile adds this many areas, and every index-based
        /// title accessor accepts only 0 to MAX_TITLE_AREAS - 1, so with 6 the valid indexes are 0
        /// to 5.
        /// </summary>
        public const int MAX_TITLE_AREAS = 6;

        /// <summary>
        /// Exposed only through ReportDate; it is not saved, loaded, copied or compared.
        /// </summary>
        private DateTime orpDateRetrieved;
        /// <summary>
        /// Exposed only through ReportWM and never assigned by the constructors, so it reads as
        /// null until a caller sets it; it is not persisted or compared.
        /// </summary>
        private string orpWaterMark;
        private string orpReportDescription;
        /// <summary>
        /// Only LoadReport reads this list, collecting each InternalName so that grade names in
        /// Standard profiles can be checked against it.
        /// </summary>
        private List<Structures.MasterGrade> orpMasterGrades;
        /// <summary>
        /// LoadReport searches this list by name and source to drop or reject stored columns that
        /// have no matching master field.
        /// </summary>
        private List<Structures.MasterField> orpMasterFields;
        /// <summary>
        /// The column, sort and grade-group layout that SaveReport writes and LoadReport rebuilds;
        /// it is a separate list from orpColumnList.
        /// </summary>
        private FieldProfile orpFieldProfile;
        /// <summary>
        /// Exposed as Supplied; it is the first value written to a stored report and the value
        /// CheckReport reads into ProfileData.Supplied.
        /// </summary>
        private bool StampRecord;
        /// <summary>
        /// Set to the current time on construction and at the start of LoadReport, then to the
        /// storage's effective date after a successful load, or to the date passed to SaveReport.
        /// </summary>
        private DateTime orpEffective;
        /// <summary>
        /// This and orpInitVector hold the two constructor strings unchanged and are handed to
        /// DataStore.SetVec before every LoadReport and SaveReport.
        /// </summary>
        private string orpEncryptionKey;
        private string orpInitVector;
        /// <summary>
        /// Last failure text, exposed as ErrorMessage. AddColumn, LoadReport and SaveReport reset
        /// it to empty on entry, while GetColumn and SetColumn write it only when they fail, so
        /// after their success it still holds any earlier message.
        /// </summary>
        private string errorText;
        private Constants.CellAlign orpCellAlign;
        private DataGroupRepeat orpDataGroupRepeat;
        private ReportFormat orpReportFormat;
        private bool orpFontScaling;
        private bool orpLongNames;
        private bool orpSuppressZeroes;
        private string orpPrinterName;
        private Structures.PageSize orpPaperPageSize;
        /// <summary>
        /// Working column list handled by AddColumn, GetColumn, SetColumn and ClearColumns and
        /// counted by TotalColumns. It is not saved, loaded, copied or compared; the stored columns
        /// are orpFieldProfile.Columns.
        /// </summary>
        private List<Column> orpColumnList;
        private ReportLib.PageOrientation orpOrientation;
        private ReportLib.GridCenterType orpGridJustify;
        private ReportLib.GridLineType orpGridType;
        private Constants.DateFormat orpCellDateFormat;
        private Constants.DateFormat orpDatePrintFormat;
        private Constants.TimeFormat orpTimePrintFormat;
        private Constants.PageNumFormat orpPagePrintFormat;
        private int orpMaxPixels;
        private System.Drawing.Drawing2D.InterpolationMode orpRenderedMode;
        private string orpReportTitle;
        private string orpReportSubTitle;
        private string orpReportUser1;
        private string orpReportUser2;
        private string orpReportUser3;
        private string orpReportUser4;
        private double orpMarginLeft;
        private double orpMarginRight;
        private double orpMarginTop;
        private double orpMarginBottom;
        /// <summary>
        /// This and orpQualityThreshold have no property; DefaultReportProfile sets both to 0.5 and
        /// afterwards they only move through LoadReport, SaveReport, CopyReport and CompareReport.
        /// </summary>
        private double orpImageBorderWeight;
        private double orpQualityThreshold;
        private double orpHeadFootMarginGap;
        private double orpHeadFootTextGap;
        private bool orpDrawHeaderLine;
        private bool orpDrawFooterLine;
        private double orpHeadFootLineWeight;
        private double orpCellLineWeight;
        private double orpGridOffsetX;
        private double orpGridOffsetY;
        private double orpImageHeight;
        private double orpCellOffsetX;
        private double orpCellOffsetY;
        private double orpScalingMin;
        private double orpScalingAdj;
        private bool orpCellBanding;
        private double orpBandGap;
        private int orpColumnRepeat;
        private double orpStaggerIndent;
        private int orpColumnRotate;
        private double orpImageWidth;
        private bool orpComments;
        private bool orpRotateTopDown;
        /// <summary>
        /// The item shown in each title slot. DefaultReportProfile fills six entries, and
        /// LoadReport replaces them with as many as the file holds, each stored as one byte.
        /// </summary>
        private List<Constants.TitleArea> orpTitleAreas;
        private List<Constants.TitleArea> orpSubTitleAreas;
        /// <summary>
        /// One font per title slot. The constructors seed MAX_TITLE_AREAS entries so
        /// DefaultReportProfile can overwrite them by index; LoadReport and CopyReport rebuild the
        /// list with whatever count the source has.
        /// </summary>
        private List<ReportLib.FontSpecs> orpFontTitles;
        private List<ReportLib.FontSpecs> orpFontSubTitles;
        private ReportLib.FontSpecs orpFontCellData;
        private ReportLib.FontSpecs orpFontCellTotal;
        private ReportLib.FontSpecs orpFontCellHeader;
        private Color orpCellHeaderColor;
        private Color orpCellDataOddColor;
        private Color orpCellDataEvenColor;
        private Color orpCellTotalsColor;
        private Color orpBackgroundImageColor;
        private Color orpBandColor;
        private Color orpGridLineColor;
        /// <summary>
        /// The hide flag, the yes and no strings and the mask are stored together right after the
        /// subtitle areas; the strings start from embedded string-table entries in both the
        /// constructors and DefaultReportProfile.
        /// </summary>
        private bool orpHideNo;
        private bool orpVFOnly;
        private string orpStringYes;
        private string orpStringNo;
        private string orpQVMask;
        /// <summary>
        /// Passed as su to DefaultFieldProfile. When false, LoadReport also drops any stored column
        /// named by string-table entry 12277, the same name DefaultFieldProfile adds only when this
        /// flag is true.
        /// </summary>
        private bool orpStampEntry;
        /// <summary>
        /// Fixed at construction. It picks the DataStore storage type for load and save, the
        /// default columns and sort keys, and whether LoadReport checks grade names.
        /// </summary>
        private ProfileType orProfile;
		
        /// <summary>
        /// Stored as one byte per column in a saved report, so existing numbers must stay stable
        /// and below 256. The values from 1 to 7 share names and numbers with BlockFormat.
        /// </summary>
        public enum ColumnType {
			
            Field = 0,
            GradeValues = 1,
            Grades = 2,
            FDC = 3,
            PNC = 4,
            PNB = 5,
            PSL = 6,
            PWL = 7
        }

        /// <summary>
        /// A struct, so an item read from a List&lt;Column&gt; is a copy: code that changes one
        /// reads it into a local, edits the local and writes it back to the same index, as
        /// AddColumn and DefaultFieldProfile do.
        /// </summary>
        public struct Column {

            public string Name;

            public Constants.TableSource Source;

            public ColumnType Type;
        }

        /// <summary>
        /// Stored as one byte right after the description; DefaultReportProfile selects
        /// MultiplePages.
        /// </summary>
        public enum ReportFormat {
			
            OnScreenOnly = 0,
            FitToPage = 1,
            MultiplePages = 2,
            Staggered = 3
        }
		
        /// <summary>
        /// Stored as one byte among the layout enums; DefaultReportProfile selects Fenmenix.
        /// </summary>
        public enum DataGroupRepeat {
			
            None = 0,
            Fenmenix = 1,
            All = 2
        }

        /// <summary>
        /// Not written to the file. It chooses GTReport or LineItemReport storage, with Standard
        /// falling through to ReportProfile, and GrandTotals and Standard also change the default
        /// columns and the checks LoadReport makes.
        /// </summary>
        public enum ProfileType {

            Standard = 0,
            GrandTotals = 1,
            LineItem = 2
        }
		
        /// <summary>
        /// Stored as one byte after the profile's columns; InitFieldProfile and DefaultFieldProfile
        /// reset it to None.
        /// </summary>
        public enum BlockFormat {
			
            None = 0,
            GradeValues = 1,
            Grades = 2,
            FDC = 3,
            PNC = 4,
            PNB = 5,
            PSL = 6,
            PWL = 7
        }
		
        /// <summary>
        /// Each grade group's format is saved as one byte, so these numbers are part of the stored
        /// layout and must not be renumbered.
        /// </summary>
        public enum GradeFormat {
			
            GradeQuantityGradeValue = 0,
            GradeQuantityNetValue = 1,
            StampQuantityGradeValue = 2,
            StampQuantityNetValue = 3,
            GradeQuantity = 4,
            StampQuantity = 5,
            GradeValue = 6,
            NetValue = 7,
            PurchasePrice = 8,
            SellPrice = 9,
            PurchaseDate = 10,
            SellDate = 11,
            NetProfit = 12,
            SuppliedPrice = 13,
            SpMint = 14,
            SpUsed = 15,
            SpPBMint = 16,
            SpPBUsed = 17,
            SpMintSheet = 18,
            SpFDC = 19,
            SpLPMint = 20,
            SpLPUsed = 21,
            SpExtra1 = 22,
            SpExtra2 = 23,
            SpExtra3 = 24,
            SpExtra4 = 25
        }
        
        /// <summary>
        /// Grades must already be a list before CopyGradeGroup or CompareGradeGroup touch it;
        /// CopyFieldProfile and LoadReport give every new group its own list first.
        /// </summary>
        public struct GradeGroup {
			
            public string DisplayName;

            public string PrintShort;

            public string PrintLong;

            public List<string> Grades;

            public GradeFormat Format;
        }
        
        /// <summary>
        /// A struct holding list references. default(FieldProfile) has every list null until
        /// InitFieldProfile creates them, and assigning one FieldProfile to another shares the same
        /// list objects instead of duplicating them, which is why CopyFieldProfile copies element
        /// by element.
        /// </summary>
        public struct FieldProfile {

            public List<Column> Columns;

            public BlockFormat BlockFormat;

            /// <summary>
            /// The six Group lists hold enum values saved as one byte each; DefaultFieldProfile
            /// hands them to Common.GetMasterFieldOrder.
            /// </summary>
            public List<Stamp.FieldsGRD> GroupGrades;

            public List<Stamp.FieldsFDC> GroupFDC;

            public List<Stamp.FieldsPNB> GroupPNB;

            public List<Stamp.FieldsPNC> GroupPNC;

            public List<Stamp.FieldsPWL> GroupPWL;

            public List<Stamp.FieldsPSL> GroupPSL;

            /// <summary>
            /// SortSources, SortNames and SortAsc are parallel: entry i of each describes one sort
            /// key. LoadReport adds to all three together, and SaveReport takes the count from
            /// SortNames while indexing all three.
            /// </summary>
            public List<Constants.TableSource> SortSources;

            public List<string> SortNames;

            public List<bool> SortAsc;

            /// <summary>
            /// Per-block sort names with their direction flags; InitFieldProfile sets the names to
            /// empty strings and the flags to ascending.
            /// </summary>
            public string SortGRD;
            public bool AscSortGRD;

            public string SortFDC;
            public bool AscSortFDC;

            public string SortPNB;
            public bool AscSortPNB;

            public string SortPNC;
            public bool AscSortPNC;

            public List<GradeGroup> GradeGroups;
        }
		
        /// <summary>
        /// Fields are set in dependency order: the font lists get MAX_TITLE_AREAS entries and the
        /// area and column lists exist before DefaultReportProfile runs, because that method
        /// indexes orpFontTitles[a], clears orpColumnList and fills the area lists. orpFieldProfile
        /// starts as default with null lists and receives them from InitFieldProfile inside
        /// DefaultFieldProfile.
        /// </summary>
        public Reporter(string stmp1, string stmp2, bool stampEntry, ref List<Structures.MasterGrade> masterGrades, ref List<Structures.MasterField> masterFields, ProfileType type) {
			
            orProfile = type;
			
            // The list references are stored, not the items, so later changes the caller makes to
            // these lists are what LoadReport sees.
            orpMasterGrades = masterGrades;
            orpMasterFields = masterFields;
            orpStampEntry = stampEntry;
			
            StampRecord = false;
            orpEffective = DateTime.Now;
			
            orpEncryptionKey = stmp1;
            orpInitVector = stmp2;
            orpReportDescription = string.Empty;
            orpEffective = DateTime.Now;
			
            StampRecord = false;
			
            orpEncryptionKey = stmp1;
            orpInitVector = stmp2;
			
            orpStringYes = Embedded.StringTable.GetString(9033);

            orpStringNo = Embedded.StringTable.GetString(9028);

            orpHideNo = false;
            orpVFOnly = false;
			
            orpQVMask = Embedded.StringTable.GetString(26986);

            orpColumnList = new List<Column>();

            orpPaperPageSize = default(Structures.PageSize);

            orpFontCellData = default(ReportLib.FontSpecs);
            orpFontCellTotal = default(ReportLib.FontSpecs);
            orpFontCellHeader = default(ReportLib.FontSpecs);

            orpFontSubTitles = new List<ReportLib.FontSpecs>();
            orpFontTitles = new List<ReportLib.FontSpecs>();
			
            // Runs MAX_TITLE_AREAS times, so with 6 each font list ends with indexes 0 to 5, the
            // positions DefaultReportProfile overwrites.
            for (int a = 0; a <= MAX_TITLE_AREAS - 1; a++) {
                orpFontSubTitles.Add(new ReportLib.FontSpecs());
                orpFontTitles.Add(new ReportLib.FontSpecs());
            }

            orpTitleAreas = new List<Constants.TitleArea>();
            orpSubTitleAreas = new List<Constants.TitleArea>();

            errorText = string.Empty;

            // All lists in this profile are null at this point; the last step of
            // DefaultReportProfile calls DefaultFieldProfile, whose first act is InitFieldProfile,
            // which creates them.
            orpFieldProfile = default(FieldProfile);
			
            DefaultReportProfile();
        }

        /// <summary>
        /// Same setup as the constructor above with ProfileType.Standard, so files use
        /// ReportProfile storage and the default columns come from the non-GrandTotals branch.
        /// </summary>
        public Reporter(string stmp1, string stmp2, bool stampEntry, ref List<Structures.MasterGrade> masterGrades, ref List<Structures.MasterField> masterFields) {
			
            orProfile = ProfileType.Standard;
			
            orpMasterGrades = masterGrades;
            orpMasterFields = masterFields;
            orpStampEntry = stampEntry;
			
            StampRecord = false;
            orpEffective = DateTime.Now;
			
            orpEncryptionKey = stmp1;
            orpInitVector = stmp2;
            orpReportDescription = string.Empty;
            orpEffective = DateTime.Now;
			
            StampRecord = false;

            orpEncryptionKey = stmp1;
            orpInitVector = stmp2;

            orpStringYes = Embedded.StringTable.GetString(9033);

            orpStringNo = Embedded.StringTable.GetString(9028);

            orpHideNo = false;
            orpVFOnly = false;

            orpQVMask = Embedded.StringTable.GetString(26986);

            orpColumnList = new List<Column>();

            orpPaperPageSize = default(Structures.PageSize);

            orpFontCellData = default(ReportLib.FontSpecs);
            orpFontCellTotal = default(ReportLib.FontSpecs);
            orpFontCellHeader = default(ReportLib.FontSpecs);

            orpFontSubTitles = new List<ReportLib.FontSpecs>();
            orpFontTitles = new List<ReportLib.FontSpecs>();
			
            for (int a = 0; a <= MAX_TITLE_AREAS - 1; a++) {
                orpFontSubTitles.Add(new ReportLib.FontSpecs());
                orpFontTitles.Add(new ReportLib.FontSpecs());
            }

            orpTitleAreas = new List<Constants.TitleArea>();
            orpSubTitleAreas = new List<Constants.TitleArea>();

            errorText = string.Empty;

            orpFieldProfile = default(FieldProfile);
			
            DefaultReportProfile();
        }
		
        #region Properties

        public DateTime ReportDate {
            get { return orpDateRetrieved; }
            set { orpDateRetrieved = value; }
        }
		
        public string Description {
            get { return orpReportDescription; }
            set { orpReportDescription = value; }
        }
		
        public string ReportWM {
            get { return orpWaterMark; }
            set { orpWaterMark = value; }
        }
		
        public DataGroupRepeat DGRepeat {
            get { return orpDataGroupRepeat; }
            set { orpDataGroupRepeat = value; }
        }
		
        /// <summary>
        /// Counts orpColumnList only; the columns a saved report holds are in the field profile and
        /// are not counted here.
        /// </summary>
        public int TotalColumns {
            get { return orpColumnList.Count; }
        }
		
        public string ErrorMessage {
            get { return errorText; }
        }
		
        /// <summary>
        /// The setter copies Height, Kind, Name and Width into the existing field rather than
        /// replacing the field with value.
        /// </summary>
        public Structures.PageSize PrinterPageSize {

            get {
                return orpPaperPageSize;
            }

            set {
				
                orpPaperPageSize.Height = value.Height;
                orpPaperPageSize.Kind = value.Kind;
                orpPaperPageSize.Name = value.Name;
                orpPaperPageSize.Width = value.Width;
            }
        }
		
        public ReportFormat Format {
            get { return orpReportFormat; }
            set { orpReportFormat = value; }
        }
		
        public bool SuppressZeroes {
            get { return orpSuppressZeroes; }
            set { orpSuppressZeroes = value; }
        }
		
        public bool LongNames {
            get { return orpLongNames; }
            set { orpLongNames = value; }
        }
		
        public bool FontScaling {
            get { return orpFontScaling; }
            set { orpFontScaling = value; }
        }
		
        public string PrinterName {
            get { return orpPrinterName; }
            set { orpPrinterName = value; }
        }
		
        public string ReportTitle {
            get { return orpReportTitle; }
            set { orpReportTitle = value; }
        }
		
        public Constants.CellAlign CellAlign {
            get { return orpCellAlign; }
            set { orpCellAlign = value; }
        }
		
        /// <summary>
        /// Read-only to callers; the constructors, LoadReport and SaveReport change it.
        /// </summary>
        public DateTime Effective {
            get { return orpEffective; }
        }

        public bool Supplied {
            get { return StampRecord; }
            set { StampRecord = value; }
        }
		
        public string ReportSubTitle {
            get { return orpReportSubTitle; }
            set { orpReportSubTitle = value; }
        }
		
        public string ReportUser1 {
            get { return orpReportUser1; }
            set { orpReportUser1 = value; }
        }
		
        public string ReportUser2 {
            get { return orpReportUser2; }
            set { orpReportUser2 = value; }
        }
		
        public string ReportUser3 {
            get { return orpReportUser3; }
            set { orpReportUser3 = value; }
        }
		
        public string ReportUser4 {
            get { return orpReportUser4; }
            set { orpReportUser4 = value; }
        }
		
        public ReportLib.PageOrientation Orientation {
            get { return orpOrientation; }
            set { orpOrientation = value; }
        }
		
        public ReportLib.GridCenterType GridJustify {
            get { return orpGridJustify; }
            set { orpGridJustify = value; }
        }
		
        public ReportLib.GridLineType GridType {
            get { return orpGridType; }
            set { orpGridType = value; }
        }
		
        public Constants.DateFormat CellDateFormat {
            get { return orpCellDateFormat; }
            set { orpCellDateFormat = value; }
        }
		
        public Constants.DateFormat DatePrintFormat {
            get { return orpDatePrintFormat; }
            set { orpDatePrintFormat = value; }
        }
		
        public Constants.TimeFormat TimePrintFormat {
            get { return orpTimePrintFormat; }
            set { orpTimePrintFormat = value; }
        }
		
        public Constants.PageNumFormat PagePrintFormat {
            get { return orpPagePrintFormat; }
            set { orpPagePrintFormat = value; }
        }
		
        public int MaxPixels {
            get { return orpMaxPixels; }
            set { orpMaxPixels = value; }
        }
		
        public System.Drawing.Drawing2D.InterpolationMode RenderMode {
            get { return orpRenderedMode; }
            set { orpRenderedMode = value; }
        }
		
        public double MarginLeft {
            get { return orpMarginLeft; }
            set { orpMarginLeft = value; }
        }
		
        public double MarginRight {
            get { return orpMarginRight; }
            set { orpMarginRight = value; }
        }
		
        public double MarginTop {
            get { return orpMarginTop; }
            set { orpMarginTop = value; }
        }
		
        public double MarginBottom {
            get { return orpMarginBottom; }
            set { orpMarginBottom = value; }
        }
		
        public double HeadFootMarginGap {
            get { return orpHeadFootMarginGap; }
            set { orpHeadFootMarginGap = value; }
        }
		
        public double HeadFootTextGap {
            get { return orpHeadFootTextGap; }
            set { orpHeadFootTextGap = value; }
        }
		
        public bool DrawHeaderLine {
            get { return orpDrawHeaderLine; }
            set { orpDrawHeaderLine = value; }
        }
		
        public bool DrawFooterLine {
            get { return orpDrawFooterLine; }
            set { orpDrawFooterLine = value; }
        }
		
        public double HeadFootLineWeight {
            get { return orpHeadFootLineWeight; }
            set { orpHeadFootLineWeight = value; }
        }
		
        public double CellLineWeight {
            get { return orpCellLineWeight; }
            set { orpCellLineWeight = value; }
        }
		
        public double GridOffsetX {
            get { return orpGridOffsetX; }
            set { orpGridOffsetX = value; }
        }
		
        public double GridOffsetY {
            get { return orpGridOffsetY; }
            set { orpGridOffsetY = value; }
        }
		
        public double ImageHeight {
            get { return orpImageHeight; }
            set { orpImageHeight = value; }
        }
		
        public double CellOffsetX {
            get { return orpCellOffsetX; }
            set { orpCellOffsetX = value; }
        }
		
        public double CellOffsetY {
            get { return orpCellOffsetY; }
            set { orpCellOffsetY = value; }
        }
		
        public double ScalingMin {
            get { return orpScalingMin; }
            set { orpScalingMin = value; }
        }
		
        public double ScalingAdj {
            get { return orpScalingAdj; }
            set { orpScalingAdj = value; }
        }
		
        public bool CellBanding {
            get { return orpCellBanding; }
            set { orpCellBanding = value; }
        }
		
        public double BandGap {
            get { return orpBandGap; }
            set { orpBandGap = value; }
        }
		
        public int ColumnRepeat {
            get { return orpColumnRepeat; }
            set { orpColumnRepeat = value; }
        }
		
        public double StaggerIndent {
            get { return orpStaggerIndent; }
            set { orpStaggerIndent = value; }
        }
		
        public int ColumnRotate {
            get { return orpColumnRotate; }
            set { orpColumnRotate = value; }
        }
		
        public double ImageWidth {
            get { return orpImageWidth; }
            set { orpImageWidth = value; }
        }
		
        public bool Comments {
            get { return orpComments; }
            set { orpComments = value; }
        }
		
        public bool RotateTopDown {
            get { return orpRotateTopDown; }
            set { orpRotateTopDown = value; }
        }
		
        /// <summary>
        /// The three cell font setters copy the six members through CopyFont into the field instead
        /// of assigning value directly.
        /// </summary>
        public ReportLib.FontSpecs FontCellData {
            get { return orpFontCellData; }
            set { CopyFont(value, ref orpFontCellData); }
        }
		
        public ReportLib.FontSpecs FontCellHeader {
            get { return orpFontCellHeader; }
            set { CopyFont(value, ref orpFontCellHeader); }
        }
		
        public ReportLib.FontSpecs FontCellTotal {
            get { return orpFontCellTotal; }
            set { CopyFont(value, ref orpFontCellTotal); }
        }
		
        public System.Drawing.Color CellHeaderColor {
            get { return orpCellHeaderColor; }
            set { orpCellHeaderColor = value; }
        }
		
        public System.Drawing.Color CellDataOddColor {
            get { return orpCellDataOddColor; }
            set { orpCellDataOddColor = value; }
        }
		
        public System.Drawing.Color CellDataEvenColor {
            get { return orpCellDataEvenColor; }
            set { orpCellDataEvenColor = value; }
        }
		
        public System.Drawing.Color CellTotalsColor {
            get { return orpCellTotalsColor; }
            set { orpCellTotalsColor = value; }
        }
		
        public System.Drawing.Color ImageBackground {
            get { return orpBackgroundImageColor; }
            set { orpBackgroundImageColor = value; }
        }
		
        public System.Drawing.Color BandColor {
            get { return orpBandColor; }
            set { orpBandColor = value; }
        }
		
        public System.Drawing.Color GridLineColor {
            get { return orpGridLineColor; }
            set { orpGridLineColor = value; }
        }

        public bool HideNo {
            get { return orpHideNo; }
            set { orpHideNo = value; }
        }
        public bool VFOnly {
            get { return orpVFOnly; }
            set { orpVFOnly = value; }
        }
        public string YesValue {
            get { return orpStringYes; }
            set { orpStringYes = value; }
        }
        public string NoValue {
            get { return orpStringNo; }
            set { orpStringNo = value; }
        }
        public string QtyValMask {
            get { return orpQVMask; }
            set { orpQVMask = value; }
        }
		
        #endregion Properties

        #region Sets and Gets
        /// <summary>
        /// An index outside 0 to 5 is ignored without error. Inside that range the list must
        /// already hold entry idx, which is true after DefaultReportProfile (six entries) or after
        /// LoadReport when the file stored at least idx + 1 areas.
        /// </summary>
        public void SetTitleArea(int idx, Constants.TitleArea area) {
			
            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
                orpTitleAreas[idx] = area;
            }
        }
		
        public void SetSubTitleArea(int idx, Constants.TitleArea area) {
			
            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
                orpSubTitleAreas[idx] = area;
            }
        }
		
        /// <summary>
        /// Returns TitleArea.Nothing instead of throwing for an index outside 0 to 5, for example
        /// GetTitleArea(6) or GetTitleArea(-1).
        /// </summary>
        public Constants.TitleArea GetTitleArea(int idx) {
            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
                return orpTitleAreas[idx];
            } else {
                return Constants.TitleArea.Nothing;
            }
        }
		
        public Constants.TitleArea GetSubTitleArea(int idx) {
            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
                return orpSubTitleAreas[idx];
            } else {
                return Constants.TitleArea.Nothing;
            }
        }

        /// <summary>
        /// Copies all six members of source into slot idx by reading the entry, changing it and
        /// storing it back; an index outside 0 to 5 leaves the fonts unchanged.
        /// </summary>
        public void SetFontTitle(int idx, ReportLib.FontSpecs source) {

            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
				
                ReportLib.FontSpecs temp = orpFontTitles[idx];
                temp.Bold = source.Bold;
                temp.Color = source.Color;
                temp.Height = source.Height;
                temp.Italic = source.Italic;
                temp.Name = source.Name;
                temp.Width = source.Width;
                orpFontTitles[idx] = temp;
            }
        }

        /// <summary>
        /// Copies only the members listed in from, and Size brings Height and Width together. For
        /// example from = [Bold, Size] takes Bold, Height and Width from source and keeps the
        /// slot's own Color, Italic and Name. from must not be null, since IndexOf is called on it.
        /// </summary>
        public void SetFontTitle(int idx, ReportLib.FontSpecs source, List<Constants.FCFromAttr> from) {

            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
				
                ReportLib.FontSpecs font = orpFontTitles[idx];
				
                if (from.IndexOf(Constants.FCFromAttr.Bold) >= 0) {
                    font.Bold = source.Bold;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Color) >= 0) {
                    font.Color = source.Color;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Size) >= 0) {
                    font.Height = source.Height;
                    font.Width = source.Width;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Italic) >= 0) {
                    font.Italic = source.Italic;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Name) >= 0) {
                    font.Name = source.Name;
                }
				
                orpFontTitles[idx] = font;
            }
        }

        /// <summary>
        /// Subtitle counterpart of the full-copy SetFontTitle, with the same 0 to 5 bounds and
        /// silent ignore outside them.
        /// </summary>
        public void SetFontSubTitle(int idx, ReportLib.FontSpecs source) {

            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
				
                ReportLib.FontSpecs temp = orpFontSubTitles[idx];
                temp.Bold = source.Bold;
                temp.Color = source.Color;
                temp.Height = source.Height;
                temp.Italic = source.Italic;
                temp.Name = source.Name;
                temp.Width = source.Width;
                orpFontSubTitles[idx] = temp;
            }
        }

        /// <summary>
        /// Subtitle counterpart of the selective SetFontTitle; only the members named in from are
        /// taken from source.
        /// </summary>
        public void SetFontSubTitle(int idx, ReportLib.FontSpecs source, List<Constants.FCFromAttr> from) {

            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
				
                ReportLib.FontSpecs font = orpFontSubTitles[idx];
				
                if (from.IndexOf(Constants.FCFromAttr.Bold) >= 0) {
                    font.Bold = source.Bold;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Color) >= 0) {
                    font.Color = source.Color;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Size) >= 0) {
                    font.Height = source.Height;
                    font.Width = source.Width;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Italic) >= 0) {
                    font.Italic = source.Italic;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Name) >= 0) {
                    font.Name = source.Name;
                }
				
                orpFontSubTitles[idx] = font;
            }
        }

        /// <summary>
        /// idx picks the cell font to change: 0 is the header font, 1 the data font, 2 the totals
        /// font, and any other value changes nothing. Members are copied only when named in from,
        /// with Size covering both Height and Width.
        /// </summary>
        public void SetFontData(int idx, ReportLib.FontSpecs source, List<Constants.FCFromAttr> from) {

            if (idx == 0) {
				
                if (from.IndexOf(Constants.FCFromAttr.Bold) >= 0) {
                    orpFontCellHeader.Bold = source.Bold;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Color) >= 0) {
                    orpFontCellHeader.Color = source.Color;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Size) >= 0) {
                    orpFontCellHeader.Height = source.Height;
                    orpFontCellHeader.Width = source.Width;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Italic) >= 0) {
                    orpFontCellHeader.Italic = source.Italic;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Name) >= 0) {
                    orpFontCellHeader.Name = source.Name;
                }
				
            } else if (idx == 1) {
				
                if (from.IndexOf(Constants.FCFromAttr.Bold) >= 0) {
                    orpFontCellData.Bold = source.Bold;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Color) >= 0) {
                    orpFontCellData.Color = source.Color;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Size) >= 0) {
                    orpFontCellData.Height = source.Height;
                    orpFontCellData.Width = source.Width;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Italic) >= 0) {
                    orpFontCellData.Italic = source.Italic;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Name) >= 0) {
                    orpFontCellData.Name = source.Name;
                }
				
            } else if (idx == 2) {
				
                if (from.IndexOf(Constants.FCFromAttr.Bold) >= 0) {
                    orpFontCellTotal.Bold = source.Bold;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Color) >= 0) {
                    orpFontCellTotal.Color = source.Color;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Size) >= 0) {
                    orpFontCellTotal.Height = source.Height;
                    orpFontCellTotal.Width = source.Width;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Italic) >= 0) {
                    orpFontCellTotal.Italic = source.Italic;
                }
				
                if (from.IndexOf(Constants.FCFromAttr.Name) >= 0) {
                    orpFontCellTotal.Name = source.Name;
                }
            }
        }

        /// <summary>
        /// For an index outside 0 to 5, target is left exactly as the caller passed it, so the
        /// caller cannot tell from the result that nothing was copied.
        /// </summary>
        public void GetFontTitle(int idx, ref ReportLib.FontSpecs target) {

            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {

                ReportLib.FontSpecs temp = orpFontTitles[idx];
                target.Bold = temp.Bold;
                target.Color = temp.Color;
                target.Height = temp.Height;
                target.Italic = temp.Italic;
                target.Name = temp.Name;
                target.Width = temp.Width;
            }
        }

        /// <summary>
        /// Unlike the ref overload, this one throws an Exception carrying a string-table message
        /// for an index outside 0 to 5.
        /// </summary>
        public ReportLib.FontSpecs GetFontTitle(int idx) {

            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
                return orpFontTitles[idx];
            } else {
                throw new Exception(Embedded.StringTable.GetString(26936));
            }
        }
		
        public void GetFontSubTitle(int idx, ref ReportLib.FontSpecs target) {
			
            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
				
                ReportLib.FontSpecs temp = orpFontSubTitles[idx];
				
                target.Bold = temp.Bold;
                target.Color = temp.Color;
                target.Height = temp.Height;
                target.Italic = temp.Italic;
                target.Name = temp.Name;
                target.Width = temp.Width;
            }
        }
		
        public ReportLib.FontSpecs GetFontSubTitle(int idx) {
            if ((idx >= 0) && (idx < MAX_TITLE_AREAS)) {
                return orpFontSubTitles[idx];
            } else {
                throw new Exception(Embedded.StringTable.GetString(26936));
            }
        }

        /// <summary>
        /// Resets font to black, 8 by 8, neither bold nor italic, named by string-table entry
        /// 26975; DefaultReportProfile uses it for the cell data font.
        /// </summary>
        public void SetFontSpec(ref ReportLib.FontSpecs font) {
			
            font.Bold = false;
            font.Color = Color.FromArgb(0, 0, 0);
            font.Height = 8;
            font.Italic = false;
            font.Name = Embedded.StringTable.GetString(26975);
            font.Width = 8;
        }
		
        /// <summary>
        /// Same defaults with a chosen bold flag; DefaultReportProfile passes true for the header
        /// and totals fonts.
        /// </summary>
        public void SetFontSpec(ref ReportLib.FontSpecs font, bool bold) {
			
            font.Bold = bold;
            font.Color = Color.FromArgb(0, 0, 0);
            font.Height = 8;
            font.Italic = false;
            font.Name = Embedded.StringTable.GetString(26975);
            font.Width = 8;
        }

        /// <summary>
        /// Width is set equal to height, so passing a height of 12 gives a 12 by 12 font, black and
        /// neither bold nor italic.
        /// </summary>
        public void SetFontSpec(ref ReportLib.FontSpecs font, string name, double height) {
			
            font.Bold = false;
            font.Color = Color.FromArgb(0, 0, 0);
            font.Height = height;
            font.Italic = false;
            font.Name = name;
            font.Width = height;
        }
		
        /// <summary>
        /// Separate width and height; the color stays black and bold and italic are off.
        /// </summary>
        public void SetFontSpec(ref ReportLib.FontSpecs font, string name, double height, double width) {
			
            font.Bold = false;
            font.Color = Color.FromArgb(0, 0, 0);
            font.Height = height;
            font.Italic = false;
            font.Name = name;
            font.Width = width;
        }
		
        /// <summary>
        /// Width again follows height, while bold and italic are chosen by the caller.
        /// </summary>
        public void SetFontSpec(ref ReportLib.FontSpecs font, string name, double height, bool bold, bool italic) {
			
            font.Bold = bold;
            font.Color = Color.FromArgb(0, 0, 0);
            font.Height = height;
            font.Italic = italic;
            font.Name = name;
            font.Width = height;
        }
		
        /// <summary>
        /// DefaultReportProfile uses this form for the title fonts: subtitles become 9 by 9 bold
        /// and titles 10 by 10 regular.
        /// </summary>
        public void SetFontSpec(ref ReportLib.FontSpecs font, string name, double height, double width, bool bold, bool italic) {
			
            font.Bold = bold;
            font.Color = Color.FromArgb(0, 0, 0);
            font.Height = height;
            font.Italic = italic;
            font.Name = name;
            font.Width = width;
        }
		
        /// <summary>
        /// The only overload that sets a color other than black.
        /// </summary>
        public void SetFontSpec(ref ReportLib.FontSpecs font, string name, double height, double width, bool bold, bool italic, Color color) {
			
            font.Bold = bold;
            font.Color = color;
            font.Height = height;
            font.Italic = italic;
            font.Name = name;
            font.Width = width;
        }
		
        /// <summary>
        /// Fills target through CopyFieldProfile, so target ends with its own lists (created if
        /// null, otherwise cleared and refilled) holding copies of this profile's items.
        /// </summary>
        public void GetFieldProfile(ref FieldProfile target) {
			
            CopyFieldProfile(ref orpFieldProfile, ref target);
        }
		
        /// <summary>
        /// Replaces the internal profile with a copy of source; source's lists must not be null,
        /// since CopyFieldProfile reads their Count.
        /// </summary>
        public void SetFieldProfile(ref FieldProfile source) {
			
            CopyFieldProfile(ref source, ref orpFieldProfile);
        }
		
        /// <summary>
        /// Empties this instance's profile in place; the lists remain allocated.
        /// </summary>
        public void InitFieldProfile() {
			
            InitFieldProfile(ref orpFieldProfile);
        }
		
        /// <summary>
        /// Empties a profile in place: null lists are created, existing ones are cleared, the four
        /// single sort names become empty and their flags ascending. Clearing acts on the list
        /// objects, so any other FieldProfile sharing them is emptied too. DefaultFieldProfile,
        /// CopyFieldProfile and LoadReport all start with this call.
        /// </summary>
        public static void InitFieldProfile(ref FieldProfile profile) {
			
            profile.BlockFormat = BlockFormat.None;
			
            if (profile.Columns == null) {
                profile.Columns = new List<Column>();
            } else {
                profile.Columns.Clear();
            }
			
            if (profile.GradeGroups == null) {
                profile.GradeGroups = new List<GradeGroup>();
            } else {
                profile.GradeGroups.Clear();
            }
			
            if (profile.GroupFDC == null) {
                profile.GroupFDC = new List<Stamp.FieldsFDC>();
            } else {
                profile.GroupFDC.Clear();
            }
			
            if (profile.GroupGrades == null) {
                profile.GroupGrades = new List<Stamp.FieldsGRD>();
            } else {
                profile.GroupGrades.Clear();
            }
			
            if (profile.GroupPNB == null) {
                profile.GroupPNB = new List<Stamp.FieldsPNB>();
            } else {
                profile.GroupPNB.Clear();
            }
			
            if (profile.GroupPNC == null) {
                profile.GroupPNC = new List<Stamp.FieldsPNC>();
            } else {
                profile.GroupPNC.Clear();
            }
			
            if (profile.GroupPSL == null) {
                profile.GroupPSL = new List<Stamp.FieldsPSL>();
            } else {
                profile.GroupPSL.Clear();
            }
			
            if (profile.GroupPWL == null) {
                profile.GroupPWL = new List<Stamp.FieldsPWL>();
            } else {
                profile.GroupPWL.Clear();
            }
			
            if (profile.SortAsc == null) {
                profile.SortAsc = new List<bool>();
            } else {
                profile.SortAsc.Clear();
            }
			
            profile.SortFDC = string.Empty;
            profile.SortGRD = string.Empty;
			
            if (profile.SortNames == null) {
                profile.SortNames = new List<string>();
            } else {
                profile.SortNames.Clear();
            }
			
            profile.SortPNB = string.Empty;
            profile.SortPNC = string.Empty;
            if (profile.SortSources == null) {
                profile.SortSources = new List<Constants.TableSource>();
            } else {
                profile.SortSources.Clear();
            }
			
            profile.AscSortFDC = true;
            profile.AscSortGRD = true;
            profile.AscSortPNB = true;
            profile.AscSortPNC = true;
        }
		
        /// <summary>
        /// Builds the starting profile for a profile type. GrandTotals gets two GTMaster field
        /// columns; Standard and LineItem get one UDMaster column, plus two more when su is true.
        /// Each column is appended as an empty struct, read back, filled and stored at index a,
        /// which advances as each column is stored.
        /// </summary>
        public static void DefaultFieldProfile(ref FieldProfile profile, ProfileType type, bool su) {
			
            InitFieldProfile(ref profile);
			
            profile.BlockFormat = BlockFormat.None;
			
            profile.Columns.Clear();
			
            Column column = default(Column);
            int a = 0;
			
            if (type == ProfileType.GrandTotals) {
				
                profile.Columns.Add(new Column());
                column = profile.Columns[a];
                column.Name = Embedded.StringTable.GetString(22174);
                column.Source = Constants.TableSource.GTMaster;
                column.Type = ColumnType.Field;
                profile.Columns[a++] = column;
				
                profile.Columns.Add(new Column());
                column = profile.Columns[a];
                column.Name = Embedded.StringTable.GetString(22151);
                column.Source = Constants.TableSource.GTMaster;
                column.Type = ColumnType.Field;
                profile.Columns[a++] = column;
				
            } else {
				
                profile.Columns.Add(new Column());
                column = profile.Columns[a];
                column.Name = Embedded.StringTable.GetString(8447);
                column.Source = Constants.TableSource.UDMaster;
                column.Type = ColumnType.Field;
                profile.Columns[a++] = column;
				
                // su comes from orpStampEntry when DefaultReportProfile calls this. The first
                // extra column uses string-table entry 12277, the same name LoadReport drops when
                // orpStampEntry is false.
                if (su) {
					
                    profile.Columns.Add(new Column());
                    column = profile.Columns[a];
                    column.Name = Embedded.StringTable.GetString(12277);
                    column.Source = Constants.TableSource.UDMaster;
                    column.Type = ColumnType.Field;
                    profile.Columns[a++] = column;
					
                    profile.Columns.Add(new Column());
                    column = profile.Columns[a];
                    column.Name = Embedded.StringTable.GetString(20094);
                    column.Source = Constants.TableSource.UDMaster;
                    column.Type = ColumnType.Field;
                    profile.Columns[a] = column;
                }
            }
			
            profile.GradeGroups.Clear();
			
            // The group lists, just emptied by InitFieldProfile, are passed by reference to
            // Common.GetMasterFieldOrder one at a time; the list's element type selects the
            // overload.
            SyvoTo.Common.GetMasterFieldOrder(ref profile.GroupFDC);
            SyvoTo.Common.GetMasterFieldOrder(ref profile.GroupGrades);
            SyvoTo.Common.GetMasterFieldOrder(ref profile.GroupPNB);
            SyvoTo.Common.GetMasterFieldOrder(ref profile.GroupPNC);
            SyvoTo.Common.GetMasterFieldOrder(ref profile.GroupPSL);
            SyvoTo.Common.GetMasterFieldOrder(ref profile.GroupPWL);
			
            profile.SortGRD = string.Empty;
            // The FDC block sorts by one string-table name, PNB and PNC share another, and GRD
            // stays empty.
            profile.SortFDC = Embedded.StringTable.GetString(21076);
            profile.SortPNB = Embedded.StringTable.GetString(21108);
            profile.SortPNC = Embedded.StringTable.GetString(21108);
			
            profile.SortSources.Clear();
            profile.SortNames.Clear();
            profile.SortAsc.Clear();
			
            // GrandTotals sorts first by the 22151 column and then by 22174, the reverse of the
            // order those columns were added above; other types sort by the single 8447 column.
            // Each key adds one entry to each of the three parallel sort lists, all ascending.
            if (type == ProfileType.GrandTotals) {
				
                profile.SortNames.Add(Embedded.StringTable.GetString(22151));
                profile.SortSources.Add(Constants.TableSource.GTMaster);
                profile.SortAsc.Add(true);
                profile.SortNames.Add(Embedded.StringTable.GetString(22174));
                profile.SortSources.Add(Constants.TableSource.GTMaster);
                profile.SortAsc.Add(true);
				
            } else {
				
                profile.SortNames.Add(Embedded.StringTable.GetString(8447));
                profile.SortSources.Add(Constants.TableSource.UDMaster);
                profile.SortAsc.Add(true);
            }
			
            profile.AscSortFDC = true;
            profile.AscSortGRD = true;
            profile.AscSortPNB = true;
            profile.AscSortPNC = true;
        }
		
        /// <summary>
        /// Copies the three members into tar; because Column is a struct, a caller editing a list
        /// item must store tar back into the list afterwards.
        /// </summary>
        public static void CopyColumn(ref Column src, ref Column tar) {
			
            tar.Name = src.Name;
            tar.Source = src.Source;
            tar.Type = src.Type;
        }
		
        /// <summary>
        /// Replaces tar's grades with src's. tar.Grades must already be a list and must not be the
        /// same list object as src.Grades, or Clear would empty the source before the loop reads
        /// it.
        /// </summary>
        public static void CopyGradeGroup(ref GradeGroup src, ref GradeGroup tar) {
			
            tar.DisplayName = src.DisplayName;
            tar.Format = src.Format;
            tar.Grades.Clear();

            for (int a = 0; a <= src.Grades.Count - 1; a++) {
                tar.Grades.Add(src.Grades[a]);
            }

            tar.PrintLong = src.PrintLong;
            tar.PrintShort = src.PrintShort;
        }

        /// <summary>
        /// Copies this instance's profile into tar; the result is the same as GetFieldProfile.
        /// </summary>
        public void CopyFieldProfile(ref FieldProfile tar) {

            CopyFieldProfile(ref orpFieldProfile, ref tar);
        }

        /// <summary>
        /// Makes tar an element-by-element copy of src. InitFieldProfile first creates or empties
        /// tar's lists, then each list is refilled from src. src and tar must not share list
        /// objects, or that first clear would also empty src. Grade groups get fresh Grades lists
        /// so the copy's grades are independent of the source.
        /// </summary>
        public static void CopyFieldProfile(ref FieldProfile src, ref FieldProfile tar) {
			
            InitFieldProfile(ref tar);
			
            tar.Columns.Clear();
            for (int a = 0; a <= src.Columns.Count - 1; a++) {
				
                // Appends an empty column, fills a local copy from src and writes it back, as
                // required for a struct item.
                tar.Columns.Add(new Column());
				
                Column column = tar.Columns[a];
                Column temp = src.Columns[a];
				
                CopyColumn(ref temp, ref column);
				
                tar.Columns[a] = column;
            }

            tar.GradeGroups.Clear();
            for (int a = 0; a <= src.GradeGroups.Count - 1; a++) {
				
                tar.GradeGroups.Add(new GradeGroup());
				
                GradeGroup gg = tar.GradeGroups[a];
                // A new list keeps tar's grades apart from src's and gives CopyGradeGroup the
                // non-null list it clears and fills.
                gg.Grades = new List<string>();
                GradeGroup tag = src.GradeGroups[a];
				
                CopyGradeGroup(ref tag, ref gg);
				tar.GradeGroups[a] = gg;
            }

            // Group and sort items are enums, bools and strings, so adding them gives tar the same
            // values without further copying.
            tar.GroupFDC.Clear();
            for (int a = 0; a <= src.GroupFDC.Count - 1; a++) {
                tar.GroupFDC.Add(src.GroupFDC[a]);
            }

            tar.GroupGrades.Clear();
            for (int a = 0; a <= src.GroupGrades.Count - 1; a++) {
                tar.GroupGrades.Add(src.GroupGrades[a]);
            }

            tar.GroupPNB.Clear();
            for (int a = 0; a <= src.GroupPNB.Count - 1; a++) {
                tar.GroupPNB.Add(src.GroupPNB[a]);
            }

            tar.GroupPNC.Clear();
            for (int a = 0; a <= src.GroupPNC.Count - 1; a++) {
                tar.GroupPNC.Add(src.GroupPNC[a]);
            }

            tar.GroupPSL.Clear();
            for (int a = 0; a <= src.GroupPSL.Count - 1; a++) {
                tar.GroupPSL.Add(src.GroupPSL[a]);
            }

            tar.GroupPWL.Clear();
            for (int a = 0; a <= src.GroupPWL.Count - 1; a++) {
                tar.GroupPWL.Add(src.GroupPWL[a]);
            }

            tar.SortAsc.Clear();
            for (int a = 0; a <= src.SortAsc.Count - 1; a++) {
                tar.SortAsc.Add(src.SortAsc[a]);
            }
			
            tar.SortFDC = src.SortFDC;
            tar.SortGRD = src.SortGRD;

            // Names and sources are both emptied before either is refilled, so after the two loops
            // below all three sort lists have src's lengths.
            tar.SortNames.Clear();
			
            tar.SortPNB = src.SortPNB;
            tar.SortPNC = src.SortPNC;

            tar.SortSources.Clear();
            for (int a = 0; a <= src.SortNames.Count - 1; a++) {
                tar.SortNames.Add(src.SortNames[a]);
            }

            for (int a = 0; a <= src.SortSources.Count - 1; a++) {
                tar.SortSources.Add(src.SortSources[a]);
            }
            
            tar.AscSortFDC = src.AscSortFDC;
            tar.AscSortGRD = src.AscSortGRD;
            tar.AscSortPNB = src.AscSortPNB;
            tar.AscSortPNC = src.AscSortPNC;
        }
        #endregion Sets and Gets

        /// <summary>
        /// Returns true when some column has the same name (case-sensitive string Equals) and the
        /// same source as master; an empty columns list gives false.
        /// </summary>
        public bool IsMasterInColumns(Structures.MasterField master, List<Column> columns) {

            for (int a = 0; a <= columns.Count - 1; a++) {

                Column temp = columns[a];

                if (temp.Name.Equals(master.Name)) {
                    if (temp.Source == master.Source) {
                        return true;
                    }
                }
            }

            return false;
        }

        #region Compare Functions


        /// <summary>
        /// Compares this instance's profile with tar using the two-argument overload.
        /// </summary>
        public bool CompareFieldProfile(ref FieldProfile tar) {

            return CompareFieldProfile(ref orpFieldProfile, ref tar);
        }
		
        /// <summary>
        /// Returns true only when both profiles match member by member and in order: every list
        /// must have the same count and equal items at each index, so the same columns in another
        /// order count as different. Checking stops at the first difference. Group items are
        /// compared by their enum values.
        /// </summary>
        public bool CompareFieldProfile(ref FieldProfile src, ref FieldProfile tar) {
			
            if (src.BlockFormat != tar.BlockFormat) {
                return false;
            }
			
            if (src.Columns.Count != tar.Columns.Count) {
                return false;
            }
			
            for (int a = 0; a <= src.Columns.Count - 1; a++) {
				
                Column s1 = src.Columns[a];
                Column t1 = tar.Columns[a];
				
                if (!CompareColumn(s1, t1)) {
                    return false;
                }
            }
			
            if (src.GradeGroups.Count != tar.GradeGroups.Count) {
                return false;
            }
			
            for (int a = 0; a <= src.GradeGroups.Count - 1; a++) {
				
                GradeGroup s1 = src.GradeGroups[a];
                GradeGroup t1 = tar.GradeGroups[a];
				
                if (!CompareGradeGroup(s1, t1)) {
                    return false;
                }
            }

            if (src.GroupFDC.Count != tar.GroupFDC.Count) {
                return false;
            }

            for (int a = 0; a <= src.GroupFDC.Count - 1; a++) {
                if (!src.GroupFDC[a].Equals(tar.GroupFDC[a])) {
                    return false;
                }
            }

            if (src.GroupGrades.Count != tar.GroupGrades.Count) {
                return false;
            }

            for (int a = 0; a <= src.GroupGrades.Count - 1; a++) {
                if (!src.GroupGrades[a].Equals(tar.GroupGrades[a])) {
                    return false;
                }
            }

            if (src.GroupPNB.Count != tar.GroupPNB.Count) {
                return false;
            }

            for (int a = 0; a <= src.GroupPNB.Count - 1; a++) {
                if (!src.GroupPNB[a].Equals(tar.GroupPNB[a])) {
                    return false;
                }
            }

            if (src.GroupPNC.Count != tar.GroupPNC.Count) {
                return false;
            }

            for (int a = 0; a <= src.GroupPNC.Count - 1; a++) {
                if (!src.GroupPNC[a].Equals(tar.GroupPNC[a])) {
                    return false;
                }
            }

            if (src.GroupPSL.Count != tar.GroupPSL.Count) {
                return false;
            }

            for (int a = 0; a <= src.GroupPSL.Count - 1; a++) {
                if (!src.GroupPSL[a].Equals(tar.GroupPSL[a])) {
                    return false;
                }
            }

            if (src.GroupPWL.Count != tar.GroupPWL.Count) {
                return false;
            }

            for (int a = 0; a <= src.GroupPWL.Count - 1; a++) {
                if (!src.GroupPWL[a].Equals(tar.GroupPWL[a])) {
                    return false;
                }
            }

            if (src.SortAsc.Count != tar.SortAsc.Count) {
                return false;
            }

            for (int a = 0; a <= src.SortAsc.Count - 1; a++) {
                if (!src.SortAsc[a].Equals(tar.SortAsc[a])) {
                    return false;
                }
            }

            if (src.SortNames.Count != tar.SortNames.Count) {
                return false;
            }

            for (int a = 0; a <= src.SortNames.Count - 1; a++) {
                if (!src.SortNames[a].Equals(tar.SortNames[a])) {
                    return false;
                }
            }

            if (src.SortSources.Count != tar.SortSources.Count) {
                return false;
            }

            for (int a = 0; a <= src.SortSources.Count - 1; a++) {
                if (!src.SortSources[a].Equals(tar.SortSources[a])) {
                    return false;
                }
            }
			
            // The single sort names are compared by calling Equals on src's value, so src's four
            // names must not be null; InitFieldProfile sets them to empty strings.
            if (!src.SortFDC.Equals(tar.SortFDC)) {
                return false;
            }
			
            if (!src.SortGRD.Equals(tar.SortGRD)) {
                return false;
            }

            if (!src.SortPNB.Equals(tar.SortPNB)) {
                return false;
            }
			
            if (!src.SortPNC.Equals(tar.SortPNC)) {
                return false;
            }

            if (!src.AscSortFDC.Equals(tar.AscSortFDC)) {
                return false;
            }

            if (!src.AscSortPNC.Equals(tar.AscSortPNC)) {
                return false;
            }

            if (!src.AscSortPNB.Equals(tar.AscSortPNB)) {
                return false;
            }

            if (!src.AscSortGRD.Equals(tar.AscSortGRD)) {
                return false;
            }
			
            return true;
        }
		
        /// <summary>
        /// Two groups match when display name, format, every grade at the same position and both
        /// print names are equal; grade order matters, so a group with grades A then B differs from
        /// one with B then A.
        /// </summary>
        public bool CompareGradeGroup(GradeGroup src, GradeGroup tar) {
			
            if (src.DisplayName != tar.DisplayName) {
                return false;
            }
			
            if (src.Format != tar.Format) {
                return false;
            }
			
            if (src.Grades.Count != tar.Grades.Count) {
                return false;
            }
			
            for (int a = 0; a <= src.Grades.Count - 1; a++) {
                if (!src.Grades[a].Equals(tar.Grades[a])) {
                    return false;
                }
            }
			
            if (!src.PrintLong.Equals(tar.PrintLong)) {
                return false;
            }
			
            if (!src.PrintShort.Equals(tar.PrintShort)) {
                return false;
            }
			
            return true;
        }

        /// <summary>
        /// All three members must match; names use ordinal string equality, so case differences
        /// count.
        /// </summary>
        public bool CompareColumn(Column src, Column tar) {
			
            if (src.Name != tar.Name) {
                return false;
            }
			
            if (src.Source != tar.Source) {
                return false;
            }
			
            if (src.Type != tar.Type) {
                return false;
            }
			
            return true;
        }

        #endregion Compare Functions

        #region Defaults
		
        /// <summary>
        /// Resets the layout settings to their defaults, empties orpColumnList, rebuilds both
        /// title-area lists with six entries, resets the printer page and rebuilds the field
        /// profile for orProfile. Font entries are edited by index, so orpFontTitles and
        /// orpFontSubTitles must already hold MAX_TITLE_AREAS items, which the constructors
        /// provide.
        /// </summary>
        public void DefaultReportProfile() {
			
            orpStringYes = Embedded.StringTable.GetString(9033);

            orpStringNo = Embedded.StringTable.GetString(9028);

            orpHideNo = false;
            orpVFOnly = false;

            orpQVMask = Embedded.StringTable.GetString(26986);
			
            orpReportDescription = string.Empty;
			
            orpGridLineColor = Color.FromArgb(0, 0, 0);

            // Band fill is a light gray of 224 on each channel, while the four cell fills start as
            // the known color Transparent.
            orpBandColor = Color.FromArgb(224, 224, 224);
            orpBandGap = 0;

            orpCellBanding = true;
            orpCellHeaderColor = Color.FromKnownColor(KnownColor.Transparent);
            orpCellDataOddColor = Color.FromKnownColor(KnownColor.Transparent);
            orpCellDataEvenColor = Color.FromKnownColor(KnownColor.Transparent);
            orpCellTotalsColor = Color.FromKnownColor(KnownColor.Transparent);

            orpCellLineWeight = 0.25;
            orpHeadFootLineWeight = 0.25;

            // 1.0 / 16 is evaluated in double arithmetic and gives 0.0625; written as 1 / 16 it
            // would be integer division and give 0.
            orpCellOffsetX = 1.0 / 16;
            orpCellOffsetY = 1.0 / 16;

            orpGridOffsetX = 0;
            orpGridOffsetY = 0;
            orpHeadFootMarginGap = 1.0 / 8;
            orpHeadFootTextGap = 1.0 / 16;

            orpImageHeight = 0.5;
            orpImageWidth = 0.5;
			
            orpMarginBottom = 1;
            orpMarginLeft = 0.5;
            orpMarginRight = 0.5;
            orpMarginTop = 1;

            orpScalingAdj = 0.5;
            orpScalingMin = 4;

            orpStaggerIndent = 1;
			
            // Default of 600 for the MaxPixels setting, also saved and loaded as an integer.
            orpMaxPixels = 600;
			
            orpOrientation = ReportLib.PageOrientation.Landscape;
			
            orpRenderedMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			
            orpRotateTopDown = true;

            orpColumnRepeat = 0;
			
            orpColumnRotate = 0;

            orpColumnList.Clear();
			
            orpDataGroupRepeat = DataGroupRepeat.Fenmenix;
			
            orpComments = false;
			
            orpReportFormat = ReportFormat.MultiplePages;
			
            orpDatePrintFormat = Constants.DateFormat.DefaultShort;
            orpCellDateFormat = Constants.DateFormat.DefaultShort;
            orpDrawFooterLine = true;
            orpDrawHeaderLine = true;
			
            orpLongNames = false;
            orpSuppressZeroes = true;
            orpFontScaling = true;
			
            SetFontSpec(ref orpFontCellData);
			
            SetFontSpec(ref orpFontCellHeader, true);
            SetFontSpec(ref orpFontCellTotal, true);
			
            // Each subtitle font becomes 9 by 9 bold and each title font 10 by 10 regular, both
            // named by string-table entry 26975; every entry is read into a local, set through
            // SetFontSpec and written back.
            for (int a = 0; a <= MAX_TITLE_AREAS - 1; a++) {

                ReportLib.FontSpecs temp = orpFontSubTitles[a];
                SetFontSpec(ref temp, Embedded.StringTable.GetString(26975), 9, 9, true, false);
                orpFontSubTitles[a] = temp;
				
                temp = orpFontTitles[a];
                SetFontSpec(ref temp, Embedded.StringTable.GetString(26975), 10, 10, false, false);
                orpFontTitles[a] = temp;
            }
			
            orpGridJustify = ReportLib.GridCenterType.Centered;
            orpGridLineColor = Color.FromArgb(0, 0, 0);
            orpGridOffsetX = 0;
            orpGridOffsetY = 0;
            orpGridType = ReportLib.GridLineType.Both;
			
            orpHeadFootLineWeight = 0.25;
            orpHeadFootMarginGap = 0.125;
            orpHeadFootTextGap = 0.0625;
            // The image background defaults to a mid gray, 128 on each channel.
            orpBackgroundImageColor = Color.FromArgb(128, 128, 128);
			
            orpCellOffsetX = 0.0625;
            orpCellOffsetY = 0.0625;

            orpImageBorderWeight = 0.5;
            orpQualityThreshold = 0.5;
			
            orpImageHeight = 0.5;
            orpImageWidth = 0.5;
			
            orpMaxPixels = 600;
			
            orpPagePrintFormat = Constants.PageNumFormat.PageXofY;
			
            orpOrientation = ReportLib.PageOrientation.Landscape;
			
            orpPrinterName = string.Empty;
			
            orpRenderedMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			
            orpReportTitle = string.Empty;
            orpReportSubTitle = string.Empty;
			
            orpReportUser1 = string.Empty;
            orpReportUser2 = string.Empty;
            orpReportUser3 = string.Empty;
            orpReportUser4 = string.Empty;
			
            // Default title row across the six slots is CountryName, Title, DateTime, Nothing,
            // CountryDesc, PageNumbers, while every subtitle slot starts as Nothing. Exactly six
            // entries are added so that the index-based setters for 0 to 5 can overwrite them.
            orpTitleAreas.Clear();
            orpTitleAreas.Add(Constants.TitleArea.CountryName);
            orpTitleAreas.Add(Constants.TitleArea.Title);
            orpTitleAreas.Add(Constants.TitleArea.DateTime);
            orpTitleAreas.Add(Constants.TitleArea.Nothing);
            orpTitleAreas.Add(Constants.TitleArea.CountryDesc);
            orpTitleAreas.Add(Constants.TitleArea.PageNumbers);
			
            orpSubTitleAreas.Clear();
            orpSubTitleAreas.Add(Constants.TitleArea.Nothing);
            orpSubTitleAreas.Add(Constants.TitleArea.Nothing);
            orpSubTitleAreas.Add(Constants.TitleArea.Nothing);
            orpSubTitleAreas.Add(Constants.TitleArea.Nothing);
            orpSubTitleAreas.Add(Constants.TitleArea.Nothing);
            orpSubTitleAreas.Add(Constants.TitleArea.Nothing);
            
            orpTimePrintFormat = Constants.TimeFormat.NoTime;
			
            orpCellAlign = Constants.CellAlign.Middle;
			
            orpDataGroupRepeat = DataGroupRepeat.Fenmenix;

            // DefaultFieldProfile receives orProfile and orpStampEntry, both fixed at
            // construction, so the default columns depend on how the instance was created.
            DefaultPrinter();
            DefaultFieldProfile(ref orpFieldProfile, orProfile, orpStampEntry);
        }
		
        /// <summary>
        /// Clears the printer name and sets a Letter page of 850 by 1100, which is 8.5 by 11 inches
        /// when read in the hundredths of an inch that System.Drawing.Printing uses for paper
        /// sizes.
        /// </summary>
        public void DefaultPrinter() {

            orpPrinterName = string.Empty;
			
            orpPaperPageSize.Width = 850;
            orpPaperPageSize.Height = 1100;
            orpPaperPageSize.Name = string.Empty;
            orpPaperPageSize.Kind = System.Drawing.Printing.PaperKind.Letter;
        }

        #endregion Defaults

        #region Columns
		
        /// <summary>
        /// Rejects a column whose name and source match an existing one, whatever its Type, by
        /// setting ErrorMessage and returning false; otherwise appends a copy and returns true. The
        /// duplicate check is a linear scan, so adding n columns one by one takes about n squared
        /// over two comparisons.
        /// </summary>
        public bool AddColumn(Column column) {
			
            errorText = string.Empty;
			
            for (int idx = 0; idx <= orpColumnList.Count - 1; idx++) {
				
                Column temp = orpColumnList[idx];
				
                if (temp.Name.Equals(column.Name) && temp.Source == column.Source) {
                    errorText = Embedded.StringTable.GetString(27017);
                    return false;
                }
            }
			
            orpColumnList.Add(new Column());
			
            // TotalColumns - 1 is the index of the entry just appended; with 3 columns before the
            // call, the new column sits at index 3.
            Column target = orpColumnList[TotalColumns - 1];
			
            target.Name = column.Name;
            target.Source = column.Source;
            target.Type = column.Type;
			
            orpColumnList[TotalColumns - 1] = target;
			
            return true;
        }
		
        public void ClearColumns() {
			
            orpColumnList.Clear();
        }
		
        /// <summary>
        /// For idx outside 0 to TotalColumns - 1 it sets ErrorMessage and returns false with target
        /// unchanged; otherwise it copies the three members into target and returns true.
        /// </summary>
        public bool GetColumn(int idx, ref Column target) {
			
            if ((idx < 0) || (idx >= TotalColumns)) {
				
                errorText = Embedded.StringTable.GetString(27088);
				
                return false;
            }
			
            Column temp = orpColumnList[idx];
			
            target.Name = temp.Name;
            target.Source = temp.Source;
            target.Type = temp.Type;
			
            return true;
        }
		
        /// <summary>
        /// Overwrites the column at idx with source's members. Unlike AddColumn, it does not look
        /// for another column with the same name and source.
        /// </summary>
        public bool SetColumn(int idx, Column source) {
			
            if ((idx < 0) || (idx >= TotalColumns)) {
				
                errorText = Embedded.StringTable.GetString(27141);
				
                return false;
            }
			
            Column target = orpColumnList[idx];
			
            target.Name = source.Name;
            target.Source = source.Source;
            target.Type = source.Type;
			
            orpColumnList[idx] = target;
			
            return true;
        }
		
        #endregion Columns

        /// <summary>
        /// Reads only the start of a stored report, the Supplied flag and the description, into
        /// profile, plus the bare file name and the full path, without building a Reporter. The
        /// SetVec strings come from app instead of a Reporter instance. On any failure errorMessage
        /// gets a string-table text, the file name and the exception message, and the result is
        /// false; Close runs on both paths.
        /// </summary>
        public static bool CheckReport(string fileName, ref Structures.ProfileData profile, ref AppSettings app, ProfileType type, out string errorMessage) {

            errorMessage = string.Empty;

            DataStore dataStorage;

            // Same profile-type to storage-type choice as LoadReport and SaveReport, so the type
            // passed here must match the type the file was saved with.
            if (type == ProfileType.GrandTotals) {
                dataStorage = new DataStore(fileName, DataStore.StorageType.GTReport);
            } else if (type == ProfileType.LineItem) {
                dataStorage = new DataStore(fileName, DataStore.StorageType.LineItemReport);
            } else {
                dataStorage = new DataStore(fileName, DataStore.StorageType.ReportProfile);
            }

            dataStorage.SetVec(app.PnbkCode, app.PnckCode, false);

            bool res = true;

            try {
                if (!dataStorage.Open()) {
                    // Throwing here sends a failed Open into the same catch as a failed read, so
                    // both produce the same kind of errorMessage.
                    throw new Exception();
                }

                profile.Supplied = dataStorage.ReadBool();
                profile.Description = dataStorage.ReadEString();
                // Name keeps only the file part of the path, so a path ending in reports/sales.dat
                // gives sales.dat, while FileName keeps the full path.
                profile.Name = System.IO.Path.GetFileName(fileName);
                profile.FileName = fileName;
            } catch (Exception e) {
                errorMessage = Embedded.StringTable.GetString(27194) + fileName + Embedded.StringTable.GetString(25431) + e.Message;
                res = false;
            }

            dataStorage.Close();

            return res;
        }

        #region Load/Save Report
		
        /// <summary>
        /// Reads a report written by SaveReport and overwrites this instance's settings with it.
        /// Values are read in exactly the order SaveReport writes them, so the two methods must
        /// change together. Any exception, including a stored column or grade that fails its check,
        /// stops reading, puts a string-table prefix plus the exception message in ErrorMessage and
        /// returns false; settings read before the failure stay changed. Close runs either way.
        /// </summary>
        public bool LoadReport(string fileName) {
			
            // These three are reset first so a value from an earlier load does not survive into
            // this one.
            StampRecord = false;
            orpEffective = DateTime.Now;
            errorText = string.Empty;
			
            bool res = false;
			
            DataStore dataStorage;

            if (orProfile == ProfileType.GrandTotals) {
                dataStorage = new DataStore(fileName, DataStore.StorageType.GTReport);
            } else if (orProfile == ProfileType.LineItem) {
                dataStorage = new DataStore(fileName, DataStore.StorageType.LineItemReport);
            } else {
                dataStorage = new DataStore(fileName, DataStore.StorageType.ReportProfile);
            }
			
            // The constructor strings go to SetVec with false as the third argument; SaveReport
            // passes true in the same position.
            dataStorage.SetVec(orpEncryptionKey, orpInitVector, false);
			
            try {
				
                if (!dataStorage.Open()) {
                    throw new Exception(dataStorage.ErrorMessage);
                }
				
                StampRecord = dataStorage.ReadBool();
                Description = dataStorage.ReadEString();
                // Enums come back as raw bytes and are cast without any range check, so an unknown
                // byte becomes an enum value that matches no named member.
                orpReportFormat = (ReportFormat)dataStorage.ReadByte();
                orpBandColor = dataStorage.ReadColor();
                orpCellDataEvenColor = dataStorage.ReadColor();
                orpCellDataOddColor = dataStorage.ReadColor();
                orpCellHeaderColor = dataStorage.ReadColor();
                orpCellTotalsColor = dataStorage.ReadColor();
                orpGridLineColor = dataStorage.ReadColor();
                orpBackgroundImageColor = dataStorage.ReadColor();
                orpCellBanding = dataStorage.ReadBool();
                orpComments = dataStorage.ReadBool();
                orpDrawFooterLine = dataStorage.ReadBool();
                orpDrawHeaderLine = dataStorage.ReadBool();
                orpLongNames = dataStorage.ReadBool();
                orpSuppressZeroes = dataStorage.ReadBool();
                orpRotateTopDown = dataStorage.ReadBool();
                orpFontScaling = dataStorage.ReadBool();
                orpCellAlign = (Constants.CellAlign)dataStorage.ReadByte();
                orpDatePrintFormat = (Constants.DateFormat)dataStorage.ReadByte();
                orpCellDateFormat = (Constants.DateFormat)dataStorage.ReadByte();
                orpDataGroupRepeat = (DataGroupRepeat)dataStorage.ReadByte();
                orpGridJustify = (ReportLib.GridCenterType)dataStorage.ReadByte();
                orpGridType = (ReportLib.GridLineType)dataStorage.ReadByte();
                orpOrientation = (ReportLib.PageOrientation)dataStorage.ReadByte();
                orpPagePrintFormat = (Constants.PageNumFormat)dataStorage.ReadByte();
                orpTimePrintFormat = (Constants.TimeFormat)dataStorage.ReadByte();
                orpBandGap = dataStorage.ReadDouble();
                orpCellLineWeight = dataStorage.ReadDouble();
                // A stored weight of exactly 0.1 is replaced by 0.25, so saving 0.1 and loading it
                // again gives 0.25; any other value passes through unchanged. The header and
                // footer line weight below follows the same rule.
                if (orpCellLineWeight == 0.1) {
                    orpCellLineWeight = 1.0 / 4;
                }
                orpCellOffsetX = dataStorage.ReadDouble();
                orpCellOffsetY = dataStorage.ReadDouble();
                orpGridOffsetX = dataStorage.ReadDouble();
                orpGridOffsetY = dataStorage.ReadDouble();
                orpHeadFootLineWeight = dataStorage.ReadDouble();
                if (orpHeadFootLineWeight == 0.1) {
                    orpHeadFootLineWeight = 1.0 / 4;
                }
                orpHeadFootMarginGap = dataStorage.ReadDouble();
                orpHeadFootTextGap = dataStorage.ReadDouble();
                orpImageHeight = dataStorage.ReadDouble();
                orpImageWidth = dataStorage.ReadDouble();
                orpScalingAdj = dataStorage.ReadDouble();
                orpScalingMin = dataStorage.ReadDouble();
                orpStaggerIndent = dataStorage.ReadDouble();
                orpMarginBottom = dataStorage.ReadDouble();
                orpQualityThreshold = dataStorage.ReadDouble();
                orpImageBorderWeight = dataStorage.ReadDouble();
                orpMarginLeft = dataStorage.ReadDouble();
                orpMarginRight = dataStorage.ReadDouble();
                orpMarginTop = dataStorage.ReadDouble();
                orpColumnRepeat = dataStorage.ReadInteger();
                orpColumnRotate = dataStorage.ReadInteger();
                orpMaxPixels = dataStorage.ReadInteger();
                orpPrinterName = dataStorage.ReadEString();
                orpReportSubTitle = dataStorage.ReadEString();
                orpReportTitle = dataStorage.ReadEString();
                orpReportUser1 = dataStorage.ReadEString();
                orpReportUser2 = dataStorage.ReadEString();
                orpReportUser3 = dataStorage.ReadEString();
                orpReportUser4 = dataStorage.ReadEString();
				
                // Fonts are read by DeserializeFontSpec, which takes the name with ReadPString
                // rather than ReadEString, mirroring SerializeFontSpec.
                DeserializeFontSpec(dataStorage, ref orpFontCellData);
                DeserializeFontSpec(dataStorage, ref orpFontCellHeader);
                DeserializeFontSpec(dataStorage, ref orpFontCellTotal);
				
                int n, z;
                // The title and subtitle font lists are rebuilt with the stored counts, which may
                // differ from MAX_TITLE_AREAS, while the index-based font accessors still check
                // only against 0 to 5.
                int ctr = dataStorage.ReadInteger();
                orpFontTitles.Clear();
				
                ReportLib.FontSpecs temp;
				
                for (z = 0; z < ctr; z++) {
					
                    orpFontTitles.Add(new ReportLib.FontSpecs());
                    temp = orpFontTitles[z];
                    DeserializeFontSpec(dataStorage, ref temp);
                    orpFontTitles[z] = temp;
                }
				
                ctr = dataStorage.ReadInteger();
                orpFontSubTitles.Clear();
                for (z = 0; z <= ctr - 1; z++) {
					
                    orpFontSubTitles.Add(new ReportLib.FontSpecs());
                    temp = orpFontSubTitles[z];
                    DeserializeFontSpec(dataStorage, ref temp);
                    orpFontSubTitles[z] = temp;
                }
				
                orpPaperPageSize.Name = dataStorage.ReadEString();
                orpPaperPageSize.Width = dataStorage.ReadInteger();
                orpPaperPageSize.Height = dataStorage.ReadInteger();
                orpPaperPageSize.Kind = (System.Drawing.Printing.PaperKind)dataStorage.ReadInteger();
				
                // SaveReport writes three zero integers at this point; reading them keeps every
                // later value in step with the writer.
                int dk = dataStorage.ReadInteger();
                int dl = dataStorage.ReadInteger();
                int dm = dataStorage.ReadInteger();
				
                // The interpolation mode is stored as an integer and mapped back through the int
                // overload of Common.ImageQuality.
                orpRenderedMode = Common.ImageQuality(dataStorage.ReadInteger());

                //Title Areas
                ctr = dataStorage.ReadInteger();
                // Both area lists take their length from the file, and each area is read as one
                // byte and cast through int.
                orpTitleAreas.Clear();
                for (n = 0; n < ctr; n++) {
                    orpTitleAreas.Add((Constants.TitleArea)(int)dataStorage.ReadByte());
                }

                orpSubTitleAreas.Clear();
                ctr = dataStorage.ReadInteger();
                for (n = 0; n < ctr; n++) {
                    orpSubTitleAreas.Add((Constants.TitleArea)(int)dataStorage.ReadByte());
                }
				
                orpHideNo = dataStorage.ReadBool();
                orpVFOnly = dataStorage.ReadBool();
                orpStringYes = dataStorage.ReadEString();
                orpStringNo = dataStorage.ReadEString();
                orpQVMask = dataStorage.ReadEString();
				
                // Empties the profile so that the stored columns, groups, sort keys and grade
                // groups below are appended to empty lists.
                InitFieldProfile(ref orpFieldProfile);
                int colct = dataStorage.ReadInteger();
                Column column = default(Column);
                int j = 0;
                Structures.MasterField master;
                // Each column is read in full before filtering, so skipped columns still advance
                // the stream. A column named by string-table entry 12277 is kept only when
                // orpStampEntry is true; a UDMaster column whose name starts with string-table
                // entry 27223 is dropped when Common.FindMasterField returns a negative index; a
                // Field column with no master field of the same name and source ends the whole
                // load with an exception.
                for (n = 0; n <= colct - 1; n++) {
                    column.Name = dataStorage.ReadEString();
                    column.Source = (Constants.TableSource)dataStorage.ReadByte();
                    column.Type = (ColumnType)dataStorage.ReadByte();
					
                    if (!column.Name.Equals(Embedded.StringTable.GetString(12277)) || orpStampEntry) {
						
                        if ((column.Source == Constants.TableSource.UDMaster) && (column.Name.StartsWith(Embedded.StringTable.GetString(27223)) && Common.FindMasterField(column.Name, column.Source, orpMasterFields) < 0)) {
                            continue;
                        }
						
                        // The skip above happens before this Add, so j counts kept columns only
                        // and the empty entry added here is always the one at index j filled
                        // below, leaving no gaps.
                        orpFieldProfile.Columns.Add(new Column());
						
                        if (column.Type == ColumnType.Field) {

                            bool masterFound = false;

                            // Linear search for a master field with the same name and source, the
                            // same match IsMasterInColumns uses for columns.
                            for (int idx = 0; idx <= orpMasterFields.Count - 1; idx++) {

                                master = orpMasterFields[idx];

                                if (column.Name.Equals(master.Name)) {
                                    if (column.Source.Equals(master.Source)) {
                                        masterFound = true;
                                        break;
                                    }
                                }
                            }

                            if (!masterFound) {
                                throw new Exception(Embedded.StringTable.GetString(27236) + column.Name + Embedded.StringTable.GetString(9329));
                            }
                        }
						
                        orpFieldProfile.Columns[j++] = column;
                    }
                }
				
                orpFieldProfile.BlockFormat = (BlockFormat)dataStorage.ReadByte();

                colct = dataStorage.ReadInteger();
                for (n = 0; n <= colct - 1; n++) {
                    // Each group list is stored as a count followed by one byte per item, and is
                    // appended to the list InitFieldProfile just emptied.
                    orpFieldProfile.GroupFDC.Add((Stamp.FieldsFDC)(int)dataStorage.ReadByte());
                }

                colct = dataStorage.ReadInteger();
                for (n = 0; n <= colct - 1; n++) {
                    orpFieldProfile.GroupGrades.Add((Stamp.FieldsGRD)(int)dataStorage.ReadByte());
                }
				
                colct = dataStorage.ReadInteger();
                for (n = 0; n <= colct - 1; n++) {
                    orpFieldProfile.GroupPNB.Add((Stamp.FieldsPNB)(int)dataStorage.ReadByte());
                }
				
                colct = dataStorage.ReadInteger();
                for (n = 0; n <= colct - 1; n++) {
                    orpFieldProfile.GroupPNC.Add((Stamp.FieldsPNC)(int)dataStorage.ReadByte());
                }
				
                colct = dataStorage.ReadInteger();
                for (n = 0; n <= colct - 1; n++) {
                    orpFieldProfile.GroupPSL.Add((Stamp.FieldsPSL)(int)dataStorage.ReadByte());
                }
				
                colct = dataStorage.ReadInteger();
                for (n = 0; n <= colct - 1; n++) {
                    orpFieldProfile.GroupPWL.Add((Stamp.FieldsPWL)(int)dataStorage.ReadByte());
                }
				
                colct = dataStorage.ReadInteger();
                // Each sort key is stored as source byte, name and direction flag, and one entry
                // goes to each parallel list so their lengths stay equal.
                for (n = 0; n <= colct - 1; n++) {
					
                    orpFieldProfile.SortSources.Add((Constants.TableSource)(int)dataStorage.ReadByte());
                    orpFieldProfile.SortNames.Add(dataStorage.ReadEString());
                    orpFieldProfile.SortAsc.Add(dataStorage.ReadBool());
                }
				
                orpFieldProfile.SortFDC = dataStorage.ReadEString();
                orpFieldProfile.SortGRD = dataStorage.ReadEString();
                orpFieldProfile.SortPNB = dataStorage.ReadEString();
                orpFieldProfile.SortPNC = dataStorage.ReadEString();
				
                orpFieldProfile.AscSortFDC = dataStorage.ReadBool();
                orpFieldProfile.AscSortGRD = dataStorage.ReadBool();
                orpFieldProfile.AscSortPNB = dataStorage.ReadBool();
                orpFieldProfile.AscSortPNC = dataStorage.ReadBool();

                colct = dataStorage.ReadInteger();
                GradeGroup gg;
                int t;
                // Each group gets a new Grades list before its grades are read; j is reused as the
                // inner counter because the column loop no longer needs it.
                for (n = 0; n <= colct - 1; n++) {
					
                    orpFieldProfile.GradeGroups.Add(new GradeGroup());
                    gg = orpFieldProfile.GradeGroups[n];
                    gg.Grades = new List<string>();
                    gg.DisplayName = dataStorage.ReadEString();
                    gg.Format = (GradeFormat)dataStorage.ReadByte();
                    t = dataStorage.ReadInteger();
                    for (j = 0; j <= t - 1; j++) {
                        gg.Grades.Add(dataStorage.ReadEString());
                    }
                    gg.PrintLong = dataStorage.ReadEString();
                    gg.PrintShort = dataStorage.ReadEString();
                    orpFieldProfile.GradeGroups[n] = gg;
                }

                // Gathers every master grade's InternalName for the membership checks below.
                List<string> list = new List<string>();

                for (int idx = 0; idx <= orpMasterGrades.Count - 1; idx++) {
                    Structures.MasterGrade mg = orpMasterGrades[idx];
                    list.Add(mg.InternalName);
                }

                // Only Standard profiles check grades: each grade name in each group must equal
                // some master grade's InternalName, compared case-sensitively by IndexOf, or the
                // load fails with a message built from the name without its first character. An
                // empty grade name makes Substring(1) throw instead, which the catch still reports
                // as a failed load.
                for (int idx = 0; idx <= orpFieldProfile.GradeGroups.Count - 1; idx++) {
                    if (orProfile == ProfileType.Standard) {
					
                        gg = orpFieldProfile.GradeGroups[idx];

                        for (j = 0; j <= gg.Grades.Count - 1; j++) {
                            if (list.IndexOf(gg.Grades[j]) < 0) {
                                throw new Exception(Embedded.StringTable.GetString(27361) + gg.Grades[j].Substring(1) + Embedded.StringTable.GetString(9329));
                            }
                        }
                    }
                }

                // The effective date is taken from storage only after every read succeeded; after
                // a failure orpEffective keeps the time set at the start of the method.
                orpEffective = dataStorage.EffectiveDate;
                res = true;
            } catch (Exception e) {
                errorText = Embedded.StringTable.GetString(27491) + e.Message;
            }
			
            dataStorage.Close();
            return res;
        }
		
        /// <summary>
        /// Copies this report's settings into rep member by member; fonts, title areas and the
        /// field profile go into rep's own lists after clearing them. rep keeps its own profile
        /// type, constructor strings, master lists, stamp-entry flag, orpColumnList, watermark and
        /// report date.
        /// </summary>
        public void CopyReport(ref Reporter rep) {
			
            rep.orpEffective = orpEffective;
            rep.StampRecord = StampRecord;
            rep.orpReportFormat = orpReportFormat;
            rep.orpReportDescription = orpReportDescription;
            rep.orpBackgroundImageColor = orpBackgroundImageColor;
            rep.orpBandColor = orpBandColor;
            rep.orpCellDataEvenColor = orpCellDataEvenColor;
            rep.orpCellDataOddColor = orpCellDataOddColor;
            rep.orpCellTotalsColor = orpCellTotalsColor;
            rep.orpCellHeaderColor = orpCellHeaderColor;
            rep.orpGridLineColor = orpGridLineColor;
            rep.orpCellBanding = orpCellBanding;
            rep.orpComments = orpComments;
            rep.orpDrawFooterLine = orpDrawFooterLine;
            rep.orpDrawHeaderLine = orpDrawHeaderLine;
            rep.orpLongNames = orpLongNames;
            rep.orpSuppressZeroes = orpSuppressZeroes;
            rep.orpRotateTopDown = orpRotateTopDown;
            rep.orpFontScaling = orpFontScaling;
            rep.orpCellAlign = orpCellAlign;
            rep.orpDatePrintFormat = orpDatePrintFormat;
            rep.orpCellDateFormat = orpCellDateFormat;
            rep.orpDataGroupRepeat = orpDataGroupRepeat;
            rep.orpGridJustify = orpGridJustify;
            rep.orpGridType = orpGridType;
            rep.orpOrientation = orpOrientation;
            rep.orpPagePrintFormat = orpPagePrintFormat;
            rep.orpTimePrintFormat = orpTimePrintFormat;
            rep.orpCellLineWeight = orpCellLineWeight;
            rep.orpCellOffsetX = orpCellOffsetX;
            rep.orpCellOffsetY = orpCellOffsetY;
            rep.orpGridOffsetX = orpGridOffsetX;
            rep.orpGridOffsetY = orpGridOffsetY;
            rep.orpHeadFootLineWeight = orpHeadFootLineWeight;
            rep.orpHeadFootMarginGap = orpHeadFootMarginGap;
            rep.orpHeadFootTextGap = orpHeadFootTextGap;
            rep.orpImageHeight = orpImageHeight;
            rep.orpImageWidth = orpImageWidth;
            rep.orpScalingAdj = orpScalingAdj;
            rep.orpScalingMin = orpScalingMin;
            rep.orpStaggerIndent = orpStaggerIndent;
            rep.orpMarginBottom = orpMarginBottom;
            rep.orpQualityThreshold = orpQualityThreshold;
            rep.orpImageBorderWeight = orpImageBorderWeight;
            rep.orpMarginTop = orpMarginTop;
            rep.orpMarginLeft = orpMarginLeft;
            rep.orpMarginRight = orpMarginRight;
            rep.orpBandGap = orpBandGap;
            rep.orpColumnRepeat = orpColumnRepeat;
            rep.orpColumnRotate = orpColumnRotate;
            rep.orpMaxPixels = orpMaxPixels;
            rep.orpPrinterName = orpPrinterName;
            rep.orpReportTitle = orpReportTitle;
            rep.orpReportSubTitle = orpReportSubTitle;
            rep.orpReportUser1 = orpReportUser1;
            rep.orpReportUser2 = orpReportUser2;
            rep.orpReportUser3 = orpReportUser3;
            rep.orpReportUser4 = orpReportUser4;
			
            CopyFont(orpFontCellData, ref rep.orpFontCellData);
            CopyFont(orpFontCellHeader, ref rep.orpFontCellHeader);
            CopyFont(orpFontCellTotal, ref rep.orpFontCellTotal);
			
            // rep's title fonts are rebuilt with this instance's count, which may differ from six
            // after a load.
            rep.orpFontTitles.Clear();
			
            for (int idx = 0; idx < orpFontTitles.Count; idx++) {
				
                rep.orpFontTitles.Add(new ReportLib.FontSpecs());
				
                ReportLib.FontSpecs font = rep.orpFontTitles[idx];
                ReportLib.FontSpecs temp = orpFontTitles[idx];

                CopyFont(temp, ref font);
                rep.orpFontTitles[idx] = font;
            }
			
            rep.orpFontSubTitles.Clear();
            for (int idx = 0; idx <= orpFontSubTitles.Count - 1; idx++) {
				
                rep.orpFontSubTitles.Add(new ReportLib.FontSpecs());
				
                ReportLib.FontSpecs font = rep.orpFontSubTitles[idx];
                ReportLib.FontSpecs temp = orpFontSubTitles[idx];

                CopyFont(temp, ref font);
                rep.orpFontSubTitles[idx] = font;
            }

            // The page size is copied member by member into rep's existing value, as the
            // PrinterPageSize setter does.
            rep.orpPaperPageSize.Height = orpPaperPageSize.Height;
            rep.orpPaperPageSize.Width = orpPaperPageSize.Width;
            rep.orpPaperPageSize.Kind = orpPaperPageSize.Kind;
            rep.orpPaperPageSize.Name = orpPaperPageSize.Name;
			
            rep.orpRenderedMode = orpRenderedMode;
			
            rep.orpTitleAreas.Clear();
            for (int idx = 0; idx <= orpTitleAreas.Count - 1; idx++) {
				
                rep.orpTitleAreas.Add(orpTitleAreas[idx]);
            }
			
            rep.orpSubTitleAreas.Clear();
            for (int idx = 0; idx <= orpSubTitleAreas.Count - 1; idx++) {
				
                rep.orpSubTitleAreas.Add(orpSubTitleAreas[idx]);
            }
			
            rep.orpHideNo = orpHideNo;
            rep.orpVFOnly = orpVFOnly;
            rep.orpStringYes = orpStringYes;
            rep.orpStringNo = orpStringNo;
            rep.orpQVMask = orpQVMask;
			
            // CopyFieldProfile clears rep's profile lists before filling them, so rep must not
            // share those list objects with this instance.
            CopyFieldProfile(ref orpFieldProfile, ref rep.orpFieldProfile);
        }
		
        /// <summary>
        /// Returns true when every setting CopyReport copies matches, except StampRecord and the
        /// effective date, which are not compared. Checking stops at the first difference, and
        /// doubles are compared exactly, so 0.1 + 0.2 and 0.3 count as different.
        /// </summary>
        public bool CompareReport(Reporter rep) {
			
            if (orpReportFormat != rep.orpReportFormat) {
                return false;
            }
			
            if (orpReportDescription != rep.orpReportDescription) {
                return false;
            }
			
            // System.Drawing.Color equality also compares how a color was made, so
            // Color.FromKnownColor(KnownColor.Transparent) and Color.FromArgb(0, 255, 255, 255)
            // are unequal even though their ARGB values are the same.
            if (orpBackgroundImageColor != rep.orpBackgroundImageColor) {
                return false;
            }
			
            if (orpBandColor != rep.orpBandColor) {
                return false;
            }
			
            if (orpCellDataEvenColor != rep.orpCellDataEvenColor) {
                return false;
            }
			
            if (orpCellDataOddColor != rep.orpCellDataOddColor) {
                return false;
            }
			
            if (orpCellTotalsColor != rep.orpCellTotalsColor) {
                return false;
            }
			
            if (orpCellHeaderColor != rep.orpCellHeaderColor) {
                return false;
            }
			
            if (orpGridLineColor != rep.orpGridLineColor) {
                return false;
            }
			
            if (orpCellBanding != rep.orpCellBanding) {
                return false;
            }
			
            if (orpComments != rep.orpComments) {
                return false;
            }
			
            if (orpDrawFooterLine != rep.orpDrawFooterLine) {
                return false;
            }
			
            if (orpDrawHeaderLine != rep.orpDrawHeaderLine) {
                return false;
            }
			
            if (orpLongNames != rep.orpLongNames) {
                return false;
            }
			
            if (orpSuppressZeroes != rep.orpSuppressZeroes) {
                return false;
            }
			
            if (orpRotateTopDown != rep.orpRotateTopDown) {
                return false;
            }
			
            if (orpFontScaling != rep.orpFontScaling) {
                return false;
            }
			
            if (orpCellAlign != rep.orpCellAlign) {
                return false;
            }
			
            if (orpDatePrintFormat != rep.orpDatePrintFormat) {
                return false;
            }
			
            if (orpCellDateFormat != rep.orpCellDateFormat) {
                return false;
            }
			
            if (orpDataGroupRepeat != rep.orpDataGroupRepeat) {
                return false;
            }
			
            if (orpGridJustify != rep.orpGridJustify) {
                return false;
            }
			
            if (orpGridType != rep.orpGridType) {
                return false;
            }
			
            if (orpOrientation != rep.orpOrientation) {
                return false;
            }
			
            if (orpPagePrintFormat != rep.orpPagePrintFormat) {
                return false;
            }
			
            if (orpTimePrintFormat != rep.orpTimePrintFormat) {
                return false;
            }
			
            if (orpCellLineWeight != rep.orpCellLineWeight) {
                return false;
            }
			
            if (orpCellOffsetX != rep.orpCellOffsetX) {
                return false;
            }
			
            if (orpCellOffsetY != rep.orpCellOffsetY) {
                return false;
            }
			
            if (orpGridOffsetX != rep.orpGridOffsetX) {
                return false;
            }
			
            if (orpGridOffsetY != rep.orpGridOffsetY) {
                return false;
            }
			
            if (orpHeadFootLineWeight != rep.orpHeadFootLineWeight) {
                return false;
            }
			
            if (orpHeadFootMarginGap != rep.orpHeadFootMarginGap) {
                return false;
            }
			
            if (orpHeadFootTextGap != rep.orpHeadFootTextGap) {
                return false;
            }
			
            if (orpImageHeight != rep.orpImageHeight) {
                return false;
            }
			
            if (orpImageWidth != rep.orpImageWidth) {
                return false;
            }
			
            if (orpScalingAdj != rep.orpScalingAdj) {
                return false;
            }
			
            if (orpScalingMin != rep.orpScalingMin) {
                return false;
            }
			
            if (orpStaggerIndent != rep.orpStaggerIndent) {
                return false;
            }
			
            if (orpMarginBottom != rep.orpMarginBottom) {
                return false;
            }

            if (orpQualityThreshold != rep.orpQualityThreshold) {
                return false;
            }

            if (orpImageBorderWeight != rep.orpImageBorderWeight) {
                return false;
            }
			
            if (orpMarginTop != rep.orpMarginTop) {
                return false;
            }
			
            if (orpMarginLeft != rep.orpMarginLeft) {
                return false;
            }
			
            if (orpMarginRight != rep.orpMarginRight) {
                return false;
            }
			
            if (orpBandGap != rep.orpBandGap) {
                return false;
            }
			
            if (orpColumnRepeat != rep.orpColumnRepeat) {
                return false;
            }
			
            if (orpColumnRotate != rep.orpColumnRotate) {
                return false;
            }
			
            if (orpMaxPixels != rep.orpMaxPixels) {
                return false;
            }

            if (orpPrinterName != rep.orpPrinterName) {
                return false;
            }

            if (!orpPaperPageSize.Equals(rep.orpPaperPageSize)) {
                return false;
            }
			
            if (orpReportTitle != rep.orpReportTitle) {
                return false;
            }
			
            if (orpReportSubTitle != rep.orpReportSubTitle) {
                return false;
            }
			
            if (orpReportUser1 != rep.orpReportUser1) {
                return false;
            }
			
            if (orpReportUser2 != rep.orpReportUser2) {
                return false;
            }
			
            if (orpReportUser3 != rep.orpReportUser3) {
                return false;
            }
			
            if (orpReportUser4 != rep.orpReportUser4) {
                return false;
            }

            if (!CompareFont(orpFontCellData, rep.orpFontCellData)) {
                return false;
            }
			
            if (!CompareFont(orpFontCellHeader, rep.orpFontCellHeader)) {
                return false;
            }
			
            if (!CompareFont(orpFontCellTotal, rep.orpFontCellTotal)) {
                return false;
            }
			
            // Title font lists must have the same length before they are compared pairwise by
            // position.
            if (orpFontTitles.Count != rep.orpFontTitles.Count) {
                return false;
            }
			
            for (int a = 0; a <= orpFontTitles.Count - 1; a++) {
				
                ReportLib.FontSpecs s, t;
				
                s = orpFontTitles[a];
                t = rep.orpFontTitles[a];
				
                if (!CompareFont(s, t)) {
                    return false;
                }
            }
			
            if (orpFontSubTitles.Count != rep.orpFontSubTitles.Count) {
                return false;
            }
			
            for (int a = 0; a <= orpFontSubTitles.Count - 1; a++) {
				
                ReportLib.FontSpecs s, t;
				
                s = orpFontSubTitles[a];
                t = rep.orpFontSubTitles[a];
				
                if (!CompareFont(s, t)) {
                    return false;
                }
            }
			
            if (orpRenderedMode != rep.orpRenderedMode) {
                return false;
            }
			
            // Title areas are compared in order, so the same areas in different slots count as a
            // different report.
            if (orpTitleAreas.Count != rep.orpTitleAreas.Count) {
                return false;
            }
			
            for (int a = 0; a <= orpTitleAreas.Count - 1; a++) {
                if (orpTitleAreas[a] != rep.orpTitleAreas[a]) {
                    return false;
                }
            }

            if (orpSubTitleAreas.Count != rep.orpSubTitleAreas.Count) {
                return false;
            }

            for (int a = 0; a <= orpSubTitleAreas.Count - 1; a++) {
                if (orpSubTitleAreas[a] != rep.orpSubTitleAreas[a]) {
                    return false;
                }
            }
			
            if (orpHideNo != rep.orpHideNo) {
                return false;
            }
			
            if (orpVFOnly != rep.orpVFOnly) {
                return false;
            }
			
            if (orpStringYes != rep.orpStringYes) {
                return false;
            }
			
            if (orpStringNo != rep.orpStringNo) {
                return false;
            }
			
            if (orpQVMask != rep.orpQVMask) {
                return false;
            }
			
            if (!CompareFieldProfile(ref orpFieldProfile, ref rep.orpFieldProfile)) {
                return false;
            }
			
            return true;
        }
		
        /// <summary>
        /// Writes the whole report in the order LoadReport reads it, then records the effective
        /// date. DataStore.Create(true) starts the file; any exception sets ErrorMessage and leaves
        /// the result false, and after Close a failed save passes the file name to
        /// Common.SafeDelete.
        /// </summary>
        public bool SaveReport(string fileName, DateTime effective) {
			
            DataStore dataStorage;

            if (orProfile == ProfileType.GrandTotals) {
                dataStorage = new DataStore(fileName, DataStore.StorageType.GTReport);
            } else if (orProfile == ProfileType.LineItem) {
                dataStorage = new DataStore(fileName, DataStore.StorageType.LineItemReport);
            } else {
                dataStorage = new DataStore(fileName, DataStore.StorageType.ReportProfile);
            }
			
            dataStorage.SetVec(orpEncryptionKey, orpInitVector, true);

            errorText = string.Empty;
            bool res = false;
			
            try {
				
                if (!dataStorage.Create(true)) {
                    throw new Exception(dataStorage.ErrorMessage);
                }
				
                // These first two values, the Supplied flag and the description, are all that
                // CheckReport reads back.
                dataStorage.WriteBool(StampRecord);
                dataStorage.WriteEString(orpReportDescription);
                // Enum values are written with a byte cast, which in C#'s default unchecked
                // context keeps only the low eight bits, so a value of 256 would be stored as 0.
                dataStorage.WriteByte((byte)orpReportFormat);
                dataStorage.WriteColor(orpBandColor);
                dataStorage.WriteColor(orpCellDataEvenColor);
                dataStorage.WriteColor(orpCellDataOddColor);
                dataStorage.WriteColor(orpCellHeaderColor);
                dataStorage.WriteColor(orpCellTotalsColor);
                dataStorage.WriteColor(orpGridLineColor);
                dataStorage.WriteColor(orpBackgroundImageColor);
                dataStorage.WriteBool(orpCellBanding);
                dataStorage.WriteBool(orpComments);
                dataStorage.WriteBool(orpDrawFooterLine);
                dataStorage.WriteBool(orpDrawHeaderLine);
                dataStorage.WriteBool(orpLongNames);
                dataStorage.WriteBool(orpSuppressZeroes);
                dataStorage.WriteBool(orpRotateTopDown);
                dataStorage.WriteBool(orpFontScaling);
                dataStorage.WriteByte((byte)orpCellAlign);
                dataStorage.WriteByte((byte)orpDatePrintFormat);
                dataStorage.WriteByte((byte)orpCellDateFormat);
                dataStorage.WriteByte((byte)orpDataGroupRepeat);
                dataStorage.WriteByte((byte)orpGridJustify);
                dataStorage.WriteByte((byte)orpGridType);
                dataStorage.WriteByte((byte)orpOrientation);
                dataStorage.WriteByte((byte)orpPagePrintFormat);
                dataStorage.WriteByte((byte)orpTimePrintFormat);
                dataStorage.WriteDouble(orpBandGap);
                // LoadReport turns a stored 0.1 into 0.25 for this weight and for the header and
                // footer line weight.
                dataStorage.WriteDouble(orpCellLineWeight);
                dataStorage.WriteDouble(orpCellOffsetX);
                dataStorage.WriteDouble(orpCellOffsetY);
                dataStorage.WriteDouble(orpGridOffsetX);
                dataStorage.WriteDouble(orpGridOffsetY);
                dataStorage.WriteDouble(orpHeadFootLineWeight);
                dataStorage.WriteDouble(orpHeadFootMarginGap);
                dataStorage.WriteDouble(orpHeadFootTextGap);
                dataStorage.WriteDouble(orpImageHeight);
                dataStorage.WriteDouble(orpImageWidth);
                dataStorage.WriteDouble(orpScalingAdj);
                dataStorage.WriteDouble(orpScalingMin);
                dataStorage.WriteDouble(orpStaggerIndent);
                dataStorage.WriteDouble(orpMarginBottom);
                dataStorage.WriteDouble(orpQualityThreshold);
                dataStorage.WriteDouble(orpImageBorderWeight);
                dataStorage.WriteDouble(orpMarginLeft);
                dataStorage.WriteDouble(orpMarginRight);
                dataStorage.WriteDouble(orpMarginTop);
                dataStorage.WriteInteger(orpColumnRepeat);
                dataStorage.WriteInteger(orpColumnRotate);
                dataStorage.WriteInteger(orpMaxPixels);
                dataStorage.WriteEString(orpPrinterName);
                dataStorage.WriteEString(orpReportSubTitle);
                dataStorage.WriteEString(orpReportTitle);
                dataStorage.WriteEString(orpReportUser1);
                dataStorage.WriteEString(orpReportUser2);
                dataStorage.WriteEString(orpReportUser3);
                dataStorage.WriteEString(orpReportUser4);
				
                SerializeFontSpec(dataStorage, orpFontCellData);
                SerializeFontSpec(dataStorage, orpFontCellHeader);
                SerializeFontSpec(dataStorage, orpFontCellTotal);
				
                // The count goes before the title fonts so LoadReport can rebuild the list at that
                // length.
                dataStorage.WriteInteger(orpFontTitles.Count);
				
                ReportLib.FontSpecs font;

                for (int idx = 0; idx < orpFontTitles.Count; idx++) {

                    font = orpFontTitles[idx];
                    SerializeFontSpec(dataStorage, font);
                }
				
                dataStorage.WriteInteger(orpFontSubTitles.Count);
                for (int idx = 0; idx <= orpFontSubTitles.Count - 1; idx++) {
					
                    font = orpFontSubTitles[idx];
                    SerializeFontSpec(dataStorage, font);
                }
				
                dataStorage.WriteEString(orpPaperPageSize.Name);
                dataStorage.WriteInteger(orpPaperPageSize.Width);
                dataStorage.WriteInteger(orpPaperPageSize.Height);
                dataStorage.WriteInteger((int)orpPaperPageSize.Kind);
				
                // LoadReport reads these three integers into dk, dl and dm; they must stay at this
                // position for later values to line up.
                dataStorage.WriteInteger(0);
                dataStorage.WriteInteger(0);
                dataStorage.WriteInteger(0);
				
                // The interpolation mode is stored as the integer Common.ImageQuality returns for
                // it.
                dataStorage.WriteInteger(Common.ImageQuality(orpRenderedMode));

                //    Title Areas

                dataStorage.WriteInteger(orpTitleAreas.Count);
                // Each title area is written as one byte after the count, matching LoadReport's
                // loop.
                for (int idx = 0; idx <= orpTitleAreas.Count - 1; idx++) {
                    dataStorage.WriteByte((byte)orpTitleAreas[idx]);
                }

                //    SubTitle Areas

                dataStorage.WriteInteger(orpSubTitleAreas.Count);
                // Subtitle areas follow the same count-then-bytes layout as the title areas.
                for (int idx = 0; idx <= orpSubTitleAreas.Count - 1; idx++) {
                    dataStorage.WriteByte((byte)orpSubTitleAreas[idx]);
                }
				
                dataStorage.WriteBool(orpHideNo);
                dataStorage.WriteBool(orpVFOnly);
                dataStorage.WriteEString(orpStringYes);
                dataStorage.WriteEString(orpStringNo);
                dataStorage.WriteEString(orpQVMask);
				
                // The saved columns come from the field profile, not from orpColumnList; each is
                // written as name, source byte and type byte.
                dataStorage.WriteInteger(orpFieldProfile.Columns.Count);
                for (int idx = 0; idx <= orpFieldProfile.Columns.Count - 1; idx++) {
                    Column column = orpFieldProfile.Columns[idx];
                    dataStorage.WriteEString(column.Name);
                    dataStorage.WriteByte((byte)column.Source);
                    dataStorage.WriteByte((byte)column.Type);
                }
				
                dataStorage.WriteByte((byte)orpFieldProfile.BlockFormat);
				
                dataStorage.WriteInteger(orpFieldProfile.GroupFDC.Count);
                for (int idx = 0; idx <= orpFieldProfile.GroupFDC.Count - 1; idx++) {
                    dataStorage.WriteByte((byte)orpFieldProfile.GroupFDC[idx]);
                }
				
                dataStorage.WriteInteger(orpFieldProfile.GroupGrades.Count);
                for (int idx = 0; idx <= orpFieldProfile.GroupGrades.Count - 1; idx++) {
                    dataStorage.WriteByte((byte)orpFieldProfile.GroupGrades[idx]);
                }
				
                dataStorage.WriteInteger(orpFieldProfile.GroupPNB.Count);
                for (int idx = 0; idx <= orpFieldProfile.GroupPNB.Count - 1; idx++) {
                    dataStorage.WriteByte((byte)orpFieldProfile.GroupPNB[idx]);
                }
				
                dataStorage.WriteInteger(orpFieldProfile.GroupPNC.Count);
                for (int idx = 0; idx <= orpFieldProfile.GroupPNC.Count - 1; idx++) {
                    dataStorage.WriteByte((byte)orpFieldProfile.GroupPNC[idx]);
                }
				
                dataStorage.WriteInteger(orpFieldProfile.GroupPSL.Count);
                for (int idx = 0; idx <= orpFieldProfile.GroupPSL.Count - 1; idx++) {
                    dataStorage.WriteByte((byte)orpFieldProfile.GroupPSL[idx]);
                }
				
                dataStorage.WriteInteger(orpFieldProfile.GroupPWL.Count);
                for (int idx = 0; idx <= orpFieldProfile.GroupPWL.Count - 1; idx++) {
                    dataStorage.WriteByte((byte)orpFieldProfile.GroupPWL[idx]);
                }
				
                // The count comes from SortNames while SortSources and SortAsc are indexed at the
                // same positions, so both must hold at least that many entries; a shorter list
                // throws and the save fails.
                dataStorage.WriteInteger(orpFieldProfile.SortNames.Count);
                for (int idx = 0; idx <= orpFieldProfile.SortNames.Count - 1; idx++) {
					
                    dataStorage.WriteByte((byte)orpFieldProfile.SortSources[idx]);
                    dataStorage.WriteEString(orpFieldProfile.SortNames[idx]);
                    dataStorage.WriteBool(orpFieldProfile.SortAsc[idx]);
                }
				
                dataStorage.WriteEString(orpFieldProfile.SortFDC);
                dataStorage.WriteEString(orpFieldProfile.SortGRD);
                dataStorage.WriteEString(orpFieldProfile.SortPNB);
                dataStorage.WriteEString(orpFieldProfile.SortPNC);
				
                dataStorage.WriteBool(orpFieldProfile.AscSortFDC);
                dataStorage.WriteBool(orpFieldProfile.AscSortGRD);
                dataStorage.WriteBool(orpFieldProfile.AscSortPNB);
                dataStorage.WriteBool(orpFieldProfile.AscSortPNC);
				
                // Each grade group is written as display name, format byte, grade count, each
                // grade, then the long and short print names.
                dataStorage.WriteInteger(orpFieldProfile.GradeGroups.Count);
                for (int idx = 0; idx <= orpFieldProfile.GradeGroups.Count - 1; idx++) {
					
                    GradeGroup gg = orpFieldProfile.GradeGroups[idx];
					
                    dataStorage.WriteEString(gg.DisplayName);
                    dataStorage.WriteByte((byte)gg.Format);
                    dataStorage.WriteInteger(gg.Grades.Count);
					
                    for (int j = 0; j <= gg.Grades.Count - 1; j++) {
                        dataStorage.WriteEString(gg.Grades[j]);
                    }
					
                    dataStorage.WriteEString(gg.PrintLong);
                    dataStorage.WriteEString(gg.PrintShort);
                }

                // The effective date is stored on this instance and passed to SetDate after every
                // other value has been written.
                orpEffective = effective;
                dataStorage.SetDate(effective);

                res = true;
            } catch (Exception e) {
                errorText = Embedded.StringTable.GetString(27518) + e.Message;
            }
			
            dataStorage.Close();

            // Runs only when an exception stopped the save; a successful save leaves the file in
            // place.
            if (!res) {
                bool zz = SyvoTo.Common.SafeDelete(fileName);
            }
			
            return res;
        }
		
        /// <summary>
        /// All six members must match; Color uses System.Drawing.Color equality and the sizes use
        /// exact double comparison.
        /// </summary>
        public bool CompareFont(ReportLib.FontSpecs src, ReportLib.FontSpecs tar) {
			
            if (src.Bold != tar.Bold) {
                return false;
            }
			
            if (src.Color != tar.Color) {
                return false;
            }
			
            if (src.Height != tar.Height) {
                return false;
            }
			
            if (src.Italic != tar.Italic) {
                return false;
            }
			
            if (src.Name != tar.Name) {
                return false;
            }
			
            if (src.Width != tar.Width) {
                return false;
            }
			
            return true;
        }
		
        /// <summary>
        /// Copies member by member into tar; the font properties and CopyReport use it to fill
        /// existing values.
        /// </summary>
        public void CopyFont(ReportLib.FontSpecs src, ref ReportLib.FontSpecs tar) {
			
            tar.Bold = src.Bold;
            tar.Color = src.Color;
            tar.Height = src.Height;
            tar.Italic = src.Italic;
            tar.Name = src.Name;
            tar.Width = src.Width;
        }
		
        /// <summary>
        /// Writes name with WritePString, then width, height, bold, italic and color;
        /// DeserializeFontSpec reads the same order, so the two must change together.
        /// </summary>
        private void SerializeFontSpec(DataStore dataStorage, ReportLib.FontSpecs font) {
			
            dataStorage.WritePString(font.Name);

            dataStorage.WriteDouble(font.Width);
            dataStorage.WriteDouble(font.Height);
            dataStorage.WriteBool(font.Bold);
            dataStorage.WriteBool(font.Italic);
            dataStorage.WriteColor(font.Color);
        }
		
        private void DeserializeFontSpec(DataStore dataStorage, ref ReportLib.FontSpecs font) {
			
            font.Name = dataStorage.ReadPString();
			
            font.Width = dataStorage.ReadDouble();
            font.Height = dataStorage.ReadDouble();
            font.Bold = dataStorage.ReadBool();
            font.Italic = dataStorage.ReadBool();
            font.Color = dataStorage.ReadColor();
        }
		
        /// <summary>
        /// Sorts the list in place by Description ignoring case; List.Sort is not stable, so
        /// profiles with equal descriptions may change their relative order.
        /// </summary>
        public static void SortProfiles(ref List<Structures.ProfileData> data) {
			
            ProfileDescriptionComparer pc = new ProfileDescriptionComparer();
            data.Sort(pc);
        }
		
        #endregion Load/Save Report

        /// <summary>
        /// Compares with string.Compare and ignoreCase true, under which a null Description sorts
        /// before any string and two nulls compare equal.
        /// </summary>
        private class ProfileDescriptionComparer : IComparer<Structures.ProfileData> {
			
            public int Compare(Structures.ProfileData c1, Structures.ProfileData c2) {
				
                return string.Compare(c1.Description, c2.Description, true);
            }
        }
    }
}
