/*
 * Holds the settings and running state of a report printer: paper and margins, fonts, colours,
 * grid and block layout, per-title-area lists, column lists and page counters. The constructor
 * sizes the fixed-length lists and creates the font objects, then calls Initialize to fill in
 * defaults. That order matters, because Initialize writes those lists by index and sets members on
 * the font fields. Most properties pass values straight to a private field without checks.
 * PageNumber, CellHeaderLines, PagesAcross and TotalPages are read-only. ReportEvent exposes a
 * private delegate through synchronized add and remove accessors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Text;

namespace SyvoTo
{
    public partial class ReportLib
    {
        /// <summary>
        /// Size of each per-title-area list. The constructor adds this many entries to each such
        /// list, and Initialize walks the same range, so changing it resizes all of them together.
        /// </summary>
        public const Int32 MAX_TITLE_AREAS = 6;

        /// <summary>
        /// Starts false from its initializer and is changed only through FontScaling; Initialize
        /// does not touch it, so a value set before a reset survives it.
        /// </summary>
        private Boolean fontScaling = false;
        private FontSpecs cellDataFont;
        private FontSpecs cellTotalFont;
        private FontSpecs cellHeaderFont;
        private FontSpecs blockDataFont;
        private FontSpecs blockHeaderFont;
        private Double paperWidth;                          // paper width inches
        private Double paperHeight;                         // paper height inches
        private Boolean blockHeaderTop;                     // block header at top boolean
        private Color blockHeaderColor;                     // default block header color
        private Color blockDataColor;                       // default block data color
        private Boolean blockFillAsCell;                    // fill entire block grid as cell
        private Int32 maxPixels;
        private InterpolationMode renderModeValue;
        private String LastError;
        private PageOrientation orientation;                // PageOrientation
        /// <summary>
        /// Initialize sets this to null, so a reset drops any document held from an earlier run.
        /// </summary>
        private PrintDocument printDocument;                // place holder for the print document
        /// <summary>
        /// Set to SingleRow only in the constructor; Initialize leaves it alone, so a reset keeps
        /// the current report type.
        /// </summary>
        private ReportType reportType;
        private Int32 columnCount;
        private Int32 dataRowCount;
        private Int32 footerRowCount;
        /// <summary>
        /// Page counter read back through TotalPages; Initialize sets it and the page range fields
        /// below to zero or false.
        /// </summary>
        private Int32 pageTally;
        private Int32 pageRangeStart;
        private Int32 endPage;
        private Boolean pageRangeEnabled;
        private Int32 cellHeaderLineCount;
        private GridLineType gridLineStyle;
        private Constants.DateFormat dateFormat;
        private Constants.TimeFormat timeFormat;
        private Constants.PageNumFormat pageNumFormat;
        private Double leftMargin;
        private Double rightMargin;
        private Double topMargin;
        private Double bottomMargin;
        private Double headerFooterMarginSpacing;
        private Double headerFooterTextGap;
        private Boolean drawHeaderRule;
        private Boolean drawFooterRule;
        private Double headerFooterLineThickness;
        private Double cellLineThickness;
        private Double cellPaddingX;
        private Double cellPaddingY;
        private Double imageFieldHeight;
        private Double blockImageFieldHeight;
        private Double cellOffsetHorizontal;
        private Double cellOffsetVertical;
        private Constants.CellAlign cellAlign;              // default cell data align
        /// <summary>
        /// Initialize sets fontScaleMin to 4 and fontScaleAmount to 0.5.
        /// </summary>
        private Double fontScaleMin;
        private Double fontScaleAmount;
        private Int32 pagesPrinted;
        private Boolean cellBandingEnabled;
        private Double bandGap;
        private Int32 pagesAcross;
        private Int32 fixedColumnCount;
        private BlockDataType blockDataKind;
        private Int32 blocksPerRowCount;
        private Int32 totalBlocks;
        private String blockSampleText;
        private Double staggeredIndent;
        private Boolean blockHeadersEnabled;
        private Int32 columnRotationAngle;
        private Constants.TextAlign blockJustifyMode;
        private Double imageWidthValue;
        private Int32 imageCount;
        private Boolean commentsEnabled;
        private Boolean rotateTopEnabled;
        private Color cellHeaderColorValue;
        private Color cellDataOddColorValue;
        private Color cellDataEvenColorValue;
        private Color cellTotalsColorValue;
        private Color imageBackColor;
        private Color bandFillColor;
        private Color gridLineColorValue;
        private Boolean PrepMode;
        /// <summary>
        /// Created once with the instance; Initialize does not replace it, so the same object lasts
        /// across resets.
        /// </summary>
        private GDIPrint gdiPrinter = new GDIPrint();
        /// <summary>
        /// Initialize empties columnTexts, columnIndexValues, ItemGroups and columnNumericValues.
        /// </summary>
        private List<string> columnTexts = new List<string>();
        private List<int> columnIndexValues = new List<int>();
        private List<int> ItemGroups = new List<int>();
        private List<double> columnNumericValues = new List<double>();
        /// <summary>
        /// Holds four entries, all zero after Initialize, and is kept apart from the four separate
        /// margin fields.
        /// </summary>
        private List<double> marginList = new List<double>();
        private List<string> Lines = new List<string>();
        /// <summary>
        /// rowHeightList and rowOffsetList get MAX_TITLE_AREAS zeros in the constructor, and
        /// Initialize leaves them unchanged.
        /// </summary>
        private List<double> rowHeightList = new List<double>();
        private List<double> rowOffsetList = new List<double>();
        private String CellData;
        private String BlockData;
        private String BlockHeader;
        private Boolean StopPrinting;
        private Double centerOffset;
        private Int32 lastBlockIndex;
        private Int32 currentBlockIndex;
        private Double printPageWidth;
        private Double printPageHeight;
        private Boolean isFirstPage;
        private Int32 currentPageNumber;
        private Double usableWidth;
        private Double usableHeight;
        private Double blockWidth;
        private Double cellHeaderLineHeight;
        private Double cellDataLineHeight;
        private Double cellTotalLineHeight;
        private Double blockHeaderLineHeight;
        private Double blockDataLineHeight;
        private Double headerRowHeight;
        private Double textWidth;
        private Double textHeight;
        private Double cellWidth;
        private Double cellHeight;
        private Int32 blockIndex;
        private Int32 rowIndex;
        private Int32 columnIndex;
        private String Comment;
        private Int32 copyCount;
        private Int32 headerColumnCount;
        private Int32 pageIndex;
        private Double fontScaleRatio;
        private Double frameWidth;
        private Int32 CurrentPage;
        private Double barWidth;
        private Double barHeight;
        private Double dividerWidth;
        private Double dividerHeight;
        private Double shadowOffset;
        private Double shadowWidth;
        private String ImageName;
        /// <summary>
        /// Emptied by Initialize, as are columnJustifications, columnRenderModes and columnWidths;
        /// columnSources and columnNames are not cleared there.
        /// </summary>
        private List<string> columnHeaders = new List<string>();
        private List<FontSpecs> headerFontList = new List<FontSpecs>();
        private List<FontSpecs> footerFontList = new List<FontSpecs>();
        /// <summary>
        /// Both title-area lists hold MAX_TITLE_AREAS entries, and Initialize sets each entry to
        /// Nothing.
        /// </summary>
        private List<Constants.TitleArea> titleAreaList = new List<Constants.TitleArea>();
        private List<Constants.TitleArea> titleAreaStates = new List<Constants.TitleArea>();
        /// <summary>
        /// HeaderTexts and FooterTexts get MAX_TITLE_AREAS empty strings in the constructor;
        /// Initialize does not reset them, so texts survive a reset.
        /// </summary>
        private List<string> HeaderTexts = new List<string>();
        private List<string> FooterTexts = new List<string>();
        /// <summary>
        /// Starts empty and is cleared again by Initialize.
        /// </summary>
        private List<bool> ForceBreak = new List<bool>();
        private List<Constants.TextAlign> columnJustifications = new List<Constants.TextAlign>();
        private List<Constants.FieldRender> columnRenderModes = new List<Constants.FieldRender>();
        private List<Constants.TableSource> columnSources = new List<Constants.TableSource>();
        private List<string> columnNames = new List<string>();
        private List<double> columnWidths = new List<double>();

        /// <summary>
        /// Backing delegate for ReportEvent. It stays null until a handler is added, and invoking a
        /// null delegate throws, so code that raises it must check for null first.
        /// </summary>
        private ReportLibEventDelegate Handler = null;

        //------------------------------------------------------------------------------------
        public ReportLib()
        {
            // The report type is set here and not in Initialize, so only a new instance starts as
            // SingleRow.
            reportType = ReportType.SingleRow;
            // array initialize
            for (int i = 0; i < MAX_TITLE_AREAS; i++)
            {
                // The lists start empty, and Initialize assigns headerFontList[i],
                // footerFontList[i], titleAreaList[i] and titleAreaStates[i] by index. Without
                // these entries those writes would throw ArgumentOutOfRangeException.
                headerFontList.Add(new FontSpecs());
                footerFontList.Add(new FontSpecs());
                rowHeightList.Add(0.0);
                rowOffsetList.Add(0.0);
                titleAreaList.Add(Constants.TitleArea.Nothing);
                titleAreaStates.Add(Constants.TitleArea.Nothing);
                FooterTexts.Add(String.Empty);
                HeaderTexts.Add(String.Empty);
            }
            for (int i = 0; i < 4; i++)
            {
                // Same reason as above: Initialize assigns marginList[0] to marginList[3], so four
                // entries must already exist.
                marginList.Add(0);
            }
            // The five font fields are created before Initialize, which sets their members
            // directly on the fields.
            cellDataFont = new FontSpecs();
            cellHeaderFont = new FontSpecs();
            cellTotalFont = new FontSpecs();
            blockHeaderFont = new FontSpecs();
            blockDataFont = new FontSpecs();
            // Called last, once every list has its length and every font field exists.
            Initialize();
        }

        //------------------------------------------------------------------------------------
        public static void CopyFont(FontSpecs src, ref FontSpecs tar)
        {
            // Copies all six members from src into tar one by one. tar is passed by ref, so the
            // caller's variable gets the new values even when FontSpecs is copied on assignment.
            tar.Bold = src.Bold;
            tar.Color = src.Color;
            tar.Height = src.Height;
            tar.Italic = src.Italic;
            tar.Name = src.Name;
            tar.Width = src.Width;
        }

        //------------------------------------------------------------------------------------
        public void Initialize()
        {
            // Being public, this can also reset an instance that already holds a report: settings
            // go back to defaults, column lists are emptied, and the fixed-size lists keep their
            // length.
            paperHeight = 0;                            // paper height inches
            paperWidth = 0;                             // paper width inches
            blockHeaderTop = false;                     // block header at top boolean
            blockFillAsCell = false;                    // fill entire block grid as cell
            blockHeaderColor = Color.Transparent;       // default block header color
            blockDataColor = Color.Transparent;         // default block data color
            columnCount = 0;
            maxPixels = 0;
            imageCount = 0;
            // Image widths and field heights here default to 0.5; imageCount starts at 0.
            imageWidthValue = 0.5;
            orientation = PageOrientation.System;       // PageOrientation
            Lines.Clear();
            renderModeValue = InterpolationMode.NearestNeighbor;
            cellHeaderLineCount = 0;
            columnRotationAngle = 0;
            blockWidth = 0;
            blockImageFieldHeight = 0.5;
            blockHeadersEnabled = false;
            BlockHeader = String.Empty;
            blocksPerRowCount = 0;
            blockSampleText = String.Empty;
            BlockData = String.Empty;
            totalBlocks = 0;
            staggeredIndent = 0;
            StopPrinting = false;
            // Drops the reference to any print document from an earlier run.
            printDocument = null;
            dataRowCount = 0;
            footerRowCount = 0;
            CellData = String.Empty;
            pageTally = 0;
            pageRangeStart = 0;
            endPage = 0;
            pageRangeEnabled = false;
            pagesPrinted = 0;
            fixedColumnCount = 0;
            pagesAcross = 0;
            gridLineStyle = GridLineType.None;
            dateFormat = Constants.DateFormat.DefaultShort;
            timeFormat = Constants.TimeFormat.DefaultShort;
            headerFooterTextGap = 0;
            headerFooterMarginSpacing = 0;
            drawHeaderRule = false;
            drawFooterRule = false;
            // Both the header/footer rule and the cell grid line start at a thickness of 0.5.
            headerFooterLineThickness = 0.5;
            cellLineThickness = 0.5;
            cellPaddingX = 0;
            cellPaddingY = 0;
            imageFieldHeight = 0.5;
            cellOffsetVertical = 0;
            cellOffsetHorizontal = 0;
            cellAlign = Constants.CellAlign.Middle;     // default cell data align
            bandFillColor = Color.Transparent;
            gridLineColorValue = Color.Black;
            bandGap = 0;
            // Starts true, whereas the block, rule and page-range flags above start false.
            rotateTopEnabled = true;

            for (int i = 0; i < MAX_TITLE_AREAS; i++)
            {
                // The entry is read into a local, changed and stored back, so the changes reach
                // the list whether or not FontSpecs is copied on assignment.
                FontSpecs font = headerFontList[i];
                font.Bold = false;
                font.Color = Color.Black;
                font.Height = 8d;
                font.Italic = false;
                // The name comes from the embedded string table, and the same entry supplies the
                // name of every default font in this method.
                font.Name = Embedded.StringTable.GetString(26975);
                font.Width = 8d;
                headerFontList[i] = font;

                font = footerFontList[i];
                font.Bold = false;
                font.Color = Color.Black;
                font.Height = 8d;
                font.Italic = false;
                font.Name = Embedded.StringTable.GetString(26975);
                font.Width = 8d;
                footerFontList[i] = font;
                // Entries are overwritten by index rather than cleared, so each list keeps
                // MAX_TITLE_AREAS entries and later index access stays valid.
                titleAreaList[i] = Constants.TitleArea.Nothing;
                titleAreaStates[i] = Constants.TitleArea.Nothing;
            }

            // The four margins all start at 0.5, while the four entries of marginList start at 0.
            bottomMargin = 0.5;
            leftMargin = 0.5;
            rightMargin = 0.5;
            topMargin = 0.5;

            for (int i = 0; i < 4; i++)
            {
                // Zeroes the four existing entries in place, keeping the length of four set up by
                // the constructor.
                marginList[i] = 0;
            }

            pagesPrinted = 0;
            lastBlockIndex = 0;
            printPageWidth = 0;
            printPageHeight = 0;
            // Page and layout state restarts here: the next page counts as the first, and
            // PageNumber reads 0 after a reset.
            isFirstPage = true;
            currentPageNumber = 0;
            usableWidth = 0;
            usableHeight = 0;
            cellBandingEnabled = false;
            cellDataOddColorValue = Color.Transparent;
            cellDataEvenColorValue = Color.Transparent;
            cellHeaderColorValue = Color.Transparent;
            cellTotalsColorValue = Color.Transparent;
            // The last error text is emptied, so a stale message from a previous run is not
            // carried over.
            LastError = String.Empty;

            // Each of the five cell and block fonts gets the same defaults: not bold, not italic,
            // width and height 8, black, and the table name. The members are set on the existing
            // fields.
            cellDataFont.Bold = false;
            cellDataFont.Italic = false;
            cellDataFont.Name = Embedded.StringTable.GetString(26975);
            cellDataFont.Width = 8d;
            cellDataFont.Height = 8d;
            cellDataFont.Color = Color.Black;

            cellHeaderFont.Bold = false;
            cellHeaderFont.Italic = false;
            cellHeaderFont.Name = Embedded.StringTable.GetString(26975);
            cellHeaderFont.Width = 8d;
            cellHeaderFont.Height = 8d;
            cellHeaderFont.Color = Color.Black;

            cellTotalFont.Bold = false;
            cellTotalFont.Italic = false;
            cellTotalFont.Name = Embedded.StringTable.GetString(26975);
            cellTotalFont.Width = 8d;
            cellTotalFont.Height = 8d;
            cellTotalFont.Color = Color.Black;

            blockHeaderFont.Bold = false;
            blockHeaderFont.Italic = false;
            blockHeaderFont.Name = Embedded.StringTable.GetString(26975);
            blockHeaderFont.Width = 8d;
            blockHeaderFont.Height = 8d;
            blockHeaderFont.Color = Color.Black;

            blockDataFont.Bold = false;
            blockDataFont.Italic = false;
            blockDataFont.Name = Embedded.StringTable.GetString(26975);
            blockDataFont.Width = 8d;
            blockDataFont.Height = 8d;
            blockDataFont.Color = Color.Black;

            imageBackColor = Color.Transparent;
            // Defaults for the scaling pair: a step amount of 0.5 and a minimum of 4.
            fontScaleAmount = 0.5d;
            fontScaleMin = 4d;

            Comment = String.Empty;
            commentsEnabled = false;

            // Empties the column lists so a reset report holds no columns, matching columnCount
            // being set to 0 above.
            ForceBreak.Clear();
            columnHeaders.Clear();
            columnJustifications.Clear();
            columnRenderModes.Clear();
            columnWidths.Clear();
            columnTexts.Clear();
            columnIndexValues.Clear();
            ItemGroups.Clear();
            columnNumericValues.Clear();
        }

        //------------------------------------------------------------------------------------
        public event ReportLibEventDelegate ReportEvent
        {
            // Synchronized on an instance accessor locks the instance itself for the call.
            // Concurrent add and remove calls therefore cannot lose an update to Handler, but they
            // also wait on any other lock held on this instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Combining with a null Handler yields just the new delegate; otherwise a new
                // combined delegate replaces the old one.
                Handler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Removes the last matching entry. Removing a handler that was never added leaves
                // Handler unchanged, and removing the only one sets it back to null.
                Handler -= value;
            }
        }

        #region Accessors
        //------------------------------------------------------------------------------------
        public int PageNumber
        {
            // Read-only; returns currentPageNumber, which Initialize sets to 0.
            get
            {
                return currentPageNumber;
            }
        }

        //------------------------------------------------------------------------------------
        public Boolean FontScaling
        {
            // Unlike most settings, this value is not reset by Initialize and stays false until
            // set.
            get
            {
                return fontScaling;
            }

            set
            {
                fontScaling = value;
            }
        }

        //------------------------------------------------------------------------------------
        public Double PaperWidth
        {
            // Stores the value as given, with no range check; Initialize puts it back to 0.
            set
            {
                paperWidth = value;
            }
            get
            {
                return paperWidth;
            }
        }

        //------------------------------------------------------------------------------------
        public Double PaperHeight
        {
            set
            {
                paperHeight = value;
            }
            get
            {
                return paperHeight;
            }
        }

        //------------------------------------------------------------------------------------
        public Boolean BlockHeaderTop
        {
            set
            {
                blockHeaderTop = value;
            }
            get
            {
                return blockHeaderTop;
            }
        }

        //------------------------------------------------------------------------------------
        public Color BlockHeaderColor
        {
            set
            {
                blockHeaderColor = value;
            }
            get
            {
                return blockHeaderColor;
            }
        }

        //------------------------------------------------------------------------------------
        public Color BlockDataColor
        {
            set
            {
                blockDataColor = value;
            }
            get
            {
                return blockDataColor;
            }
        }

        //------------------------------------------------------------------------------------
        public Boolean BlockFillAsCell
        {
            set
            {
                blockFillAsCell = value;
            }
            get
            {
                return blockFillAsCell;
            }
        }

        //------------------------------------------------------------------------------------
        public double ImageWidth
        {
            // Initialize sets this to 0.5; the setter takes any value.
            set
            {
                imageWidthValue = value;
            }
            get
            {
                return imageWidthValue;
            }
        }

        //------------------------------------------------------------------------------------
        public int Images
        {
            // Reads and writes imageCount, which Initialize sets to 0.
            set
            {
                imageCount = value;
            }
            get
            {
                return imageCount;
            }
        }

        //------------------------------------------------------------------------------------
        public int MaxPixels
        {
            set
            {
                maxPixels = value;
            }
            get
            {
                return maxPixels;
            }
        }

        //------------------------------------------------------------------------------------
        public Constants.TextAlign BlockJustify
        {
            // Initialize never assigns blockJustifyMode, so until set it holds the value 0 of its
            // enum type and keeps any earlier value across resets.
            set
            {
                blockJustifyMode = value;
            }
            get
            {
                return blockJustifyMode;
            }
        }
        //------------------------------------------------------------------------------------
        public Boolean Comments
        {
            set
            {
                commentsEnabled = value;
            }
            get
            {
                return commentsEnabled;
            }
        }

        //------------------------------------------------------------------------------------
        public Boolean RotateTop
        {
            // Returns true after Initialize until a caller turns it off.
            set
            {
                rotateTopEnabled = value;
            }
            get
            {
                return rotateTopEnabled;
            }
        }

        //------------------------------------------------------------------------------------
        public Color GridLineColor
        {
            // Black after Initialize.
            set
            {
                gridLineColorValue = value;
            }
            get
            {
                return gridLineColorValue;
            }
        }

        //------------------------------------------------------------------------------------
        public InterpolationMode RenderMode
        {
            // Holds a GDI+ InterpolationMode, which Initialize sets to NearestNeighbor.
            set
            {
                renderModeValue = value;
            }
            get
            {
                return renderModeValue;
            }
        }

        //------------------------------------------------------------------------------------
        public PageOrientation Orientation
        {
            // Initialize sets this to PageOrientation.System.
            set
            {
                orientation = value;
            }
            get
            {
                return orientation;
            }
        }

        //------------------------------------------------------------------------------------
        public Boolean BlockHeaders
        {
            set
            {
                blockHeadersEnabled = value;
            }
            get
            {
                return blockHeadersEnabled;
            }
        }

        //------------------------------------------------------------------------------------
        public Int32 CellHeaderLines
        {
            // Read-only; returns cellHeaderLineCount, which Initialize sets to 0.
            get
            {
                return cellHeaderLineCount;
            }
        }

        //------------------------------------------------------------------------------------
        public Double StaggeredIndent
        {
            set
            {
                staggeredIndent = value;
            }
            get
            {
                return staggeredIndent;
            }
        }

        //------------------------------------------------------------------------------------
        public BlockDataType BlockType
        {
            // Initialize does not assign blockDataKind, so it holds the value 0 of its enum type
            // until set.
            set
            {
                blockDataKind = value;
            }
            get
            {
                return blockDataKind;
            }
        }

        //------------------------------------------------------------------------------------
        public Int32 BlocksPerRow
        {
            // Initialize sets blocksPerRowCount to 0.
            set
            {
                blocksPerRowCount = value;
            }
            get
            {
                return blocksPerRowCount;
            }
        }

        //------------------------------------------------------------------------------------
        public Int32 TotalBlocks
        {
            // Reads and writes totalBlocks, which Initialize sets to 0.
            get
            {
                return totalBlocks;
            }

            set
            {
                totalBlocks = value;
            }
        }

        //------------------------------------------------------------------------------------
        public String BlockTemplate
        {
            // Stores into blockSampleText, which Initialize empties.
            set
            {
                blockSampleText = value;
            }
            get
            {
                return blockSampleText;
            }
        }

        //------------------------------------------------------------------------------------
        public int RepeatColumns
        {
            // Backed by fixedColumnCount, which Initialize sets to 0.
            set
            {
                fixedColumnCount = value;
            }
            get
            {
                return fixedColumnCount;
            }
        }

        //------------------------------------------------------------------------------------
        public int PagesAcross
        {
            // Read-only; returns pagesAcross, which Initialize sets to 0.
            get
            {
                return pagesAcross;
            }
        }

        //------------------------------------------------------------------------------------
        public Double BandGap
        {
            // Initialize sets bandGap to 0, and the setter stores any value.
            set
            {
                bandGap = value;
            }
            get
            {
                return bandGap;
            }
        }

        //------------------------------------------------------------------------------------
        public Color BandColor
        {
            // Backed by bandFillColor, which Initialize makes transparent.
            set
            {
                bandFillColor = value;
            }
            get
            {
                return bandFillColor;
            }
        }

        //------------------------------------------------------------------------------------
        public Int32 TotalPages
        {
            // Read-only; returns pageTally, which Initialize sets to 0.
            get
            {
                return pageTally;
            }
        }
        #endregion
    }
}
