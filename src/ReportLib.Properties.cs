/*
 * Holds the report printer's public settings and starts a print run. Scalar properties read and
 * write their backing fields directly. The Columns setter rebuilds every per-column list so the
 * indexed column methods have one entry per column. Font properties and SetTitleFont copy values
 * field by field into the stored font specs. PrintReport validates the settings, resets the paging
 * state, hooks RenderPage to the document's PrintPage event and calls Print, and it reports
 * failure through its return value and ErrorMessage rather than by throwing. Columns must be set
 * before any per-column setter, and all settings before PrintReport.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;

namespace SyvoTo
{
    public partial class ReportLib
    {
        #region Property definitions
        public int StartPage { get { return pageRangeStart; } set { pageRangeStart = value; } }
        public int EndPage { get { return endPage; } set { endPage = value; } }
        public bool PageRange { get { return pageRangeEnabled; } set { pageRangeEnabled = value; } }
        /// <summary>
        /// Read-only; PrintReport resets it to zero at the start of each run.
        /// </summary>
        public int PagesPrinted { get { return pagesPrinted; } }
        public Color CellHeaderColor { get { return cellHeaderColorValue; } set { cellHeaderColorValue = value; } }
        public Color CellDataOddColor { get { return cellDataOddColorValue; } set { cellDataOddColorValue = value; } }
        public Color CellDataEvenColor { get { return cellDataEvenColorValue; } set { cellDataEvenColorValue = value; } }
        public Color CellTotalsColor { get { return cellTotalsColorValue; } set { cellTotalsColorValue = value; } }
        public bool CellBanding { get { return cellBandingEnabled; } set { cellBandingEnabled = value; } }
        public Color ImageBackground { get { return imageBackColor; } set { imageBackColor = value; } }
        public double ScalingMinumum { get { return fontScaleMin; } set { fontScaleMin = value; } }
        public double ScalingAdjustment { get { return fontScaleAmount; } set { fontScaleAmount = value; } }
        /// <summary>
        /// Read-only view of LastError, which PrintReport clears on entry and fills when validation
        /// or printing fails; an empty string after a run means it succeeded.
        /// </summary>
        public string ErrorMessage { get { return LastError; } }
        public double CellOffsetX { get { return cellOffsetHorizontal; } set { cellOffsetHorizontal = value; } }
        public double CellOffsetY { get { return cellOffsetVertical; } set { cellOffsetVertical = value; } }
        public Constants.CellAlign CellAlign { get { return cellAlign; } set { cellAlign = value; } }
        /// <summary>
        /// Write-only; PrintReport refuses to run while no document has been set.
        /// </summary>
        public PrintDocument Document { set { printDocument = value; } }
        public double GridOffsetX { get { return cellPaddingX; } set { cellPaddingX = value; } }
        public double GridOffsetY { get { return cellPaddingY; } set { cellPaddingY = value; } }
        public double ImageHeight { get { return imageFieldHeight; } set { imageFieldHeight = value; } }
        public double BlockImageHeight { get { return blockImageFieldHeight; } set { blockImageFieldHeight = value; } }
        public Constants.DateFormat DateFormat { get { return dateFormat; } set { dateFormat = value; } }
        public Constants.TimeFormat TimeFormat { get { return timeFormat; } set { timeFormat = value; } }
        public Constants.PageNumFormat PageNumFormat { get { return pageNumFormat; } set { pageNumFormat = value; } }
        public GridLineType GridLines { get { return gridLineStyle; } set { gridLineStyle = value; } }
        public double HeaderFooterLineWeight { get { return headerFooterLineThickness; } set { headerFooterLineThickness = value; } }
        public double CellLineWeight { get { return cellLineThickness; } set { cellLineThickness = value; } }
        public bool DrawHeaderLine { get { return drawHeaderRule; } set { drawHeaderRule = value; } }
        public bool DrawFooterLine { get { return drawFooterRule; } set { drawFooterRule = value; } }
        public double HeaderFooterMarginGap { get { return headerFooterMarginSpacing; } set { headerFooterMarginSpacing = value; } }
        public double HeaderFooterTextGap { get { return headerFooterTextGap; } set { headerFooterTextGap = value; } }
        public double MarginLeft { get { return leftMargin; } set { leftMargin = value; } }
        public double MarginRight { get { return rightMargin; } set { rightMargin = value; } }
        public double MarginTop { get { return topMargin; } set { topMargin = value; } }
        public double MarginBottom { get { return bottomMargin; } set { bottomMargin = value; } }
        public FontSpecs FontBlockData
        {
            get { return blockDataFont; }
            set
            {
                // The six listed fields are copied one by one from value into blockDataFont
                // instead of assigning value to the field itself.
                blockDataFont.Bold = value.Bold;
                blockDataFont.Color = value.Color;
                blockDataFont.Height = value.Height;
                blockDataFont.Italic = value.Italic;
                blockDataFont.Name = value.Name;
                blockDataFont.Width = value.Width;
            }
        }
        public FontSpecs FontBlockHeader
        {
            get { return blockHeaderFont; }
            set
            {
                // Same field-by-field copy as FontBlockData, here into blockHeaderFont.
                blockHeaderFont.Bold = value.Bold;
                blockHeaderFont.Color = value.Color;
                blockHeaderFont.Height = value.Height;
                blockHeaderFont.Italic = value.Italic;
                blockHeaderFont.Name = value.Name;
                blockHeaderFont.Width = value.Width;
            }
        }
        public FontSpecs FontCellData
        {
            get { return cellDataFont; }
            set
            {
                // Same field-by-field copy, into cellDataFont.
                cellDataFont.Bold = value.Bold;
                cellDataFont.Color = value.Color;
                cellDataFont.Height = value.Height;
                cellDataFont.Italic = value.Italic;
                cellDataFont.Name = value.Name;
                cellDataFont.Width = value.Width;
            }
        }
        public FontSpecs FontCellHeader
        {
            get { return cellHeaderFont; }
            set
            {
                cellHeaderFont.Bold = value.Bold;
                cellHeaderFont.Color = value.Color;
                cellHeaderFont.Height = value.Height;
                cellHeaderFont.Italic = value.Italic;
                cellHeaderFont.Name = value.Name;
                cellHeaderFont.Width = value.Width;
            }
        }
        public FontSpecs FontCellTotal
        {
            get { return cellTotalFont; }
            set
            {
                cellTotalFont.Bold = value.Bold;
                cellTotalFont.Color = value.Color;
                cellTotalFont.Height = value.Height;
                cellTotalFont.Italic = value.Italic;
                cellTotalFont.Name = value.Name;
                cellTotalFont.Width = value.Width;
            }
        }
        public ReportType TypeOfReport
        {
            get { return reportType; }
            set { reportType = value; }
        }
        public int Columns
        {
            get { return columnCount; }
            set
            {
                // The count is stored first. A count of zero or less leaves the per-column lists
                // with their old contents, but every idx < columnCount test below then fails, so
                // the getters return only their defaults.
                columnCount = value;
                if (columnCount > 0)
                {
                    #region Clear column array lists
                    // Every per-column list, including ForceBreak and ItemGroups, is emptied, so a
                    // new count discards all earlier column settings and not just those beyond the
                    // new count.
                    columnJustifications.Clear();
                    columnRenderModes.Clear();
                    columnWidths.Clear();
                    ForceBreak.Clear();
                    columnHeaders.Clear();
                    columnSources.Clear();
                    columnNames.Clear();
                    columnTexts.Clear();
                    columnNumericValues.Clear();
                    columnIndexValues.Clear();
                    ItemGroups.Clear();
                    #endregion
                    // Refills each list with one default per column; for Columns = 3 every list
                    // ends with exactly 3 entries, which the idx < columnCount checks rely on.
                    // Widths start at 0, so PrintReport rejects the report until SetColumnWidth
                    // has given every column a positive width.
                    for (int x = 0; x < columnCount; x++)
                    {
                        #region Set default array list values for each column
                        columnJustifications.Add(Constants.TextAlign.Left);
                        columnWidths.Add(0);
                        columnRenderModes.Add(Constants.FieldRender.Fixed);
                        columnNames.Add(string.Empty);
                        columnSources.Add(Constants.TableSource.UDMaster);
                        columnNumericValues.Add(0);
                        columnIndexValues.Add(0);
                        ItemGroups.Add(0);
                        ForceBreak.Add(false);
                        columnHeaders.Add(string.Empty);
                        columnTexts.Add(string.Empty);
                        #endregion
                    }
                }
            }
        }
        public int ColumnRotate
        {
            get { return columnRotationAngle; }
            set
            {
                columnRotationAngle = value;
                // Only the four right-angle values are kept; any other value, such as 45 or -90,
                // is stored as 0.
                if (columnRotationAngle != 270 && columnRotationAngle != 90 &&
                    columnRotationAngle != 180 && columnRotationAngle != 0)
                {
                    columnRotationAngle = 0;
                }
            }
        }
        /// <summary>
        /// DataRows plus TotalsRows must exceed zero or PrintReport refuses to print; for example,
        /// 0 data rows with 2 totals rows is accepted.
        /// </summary>
        public int DataRows { get { return dataRowCount; } set { dataRowCount = value; } }
        public int TotalsRows { get { return footerRowCount; } set { footerRowCount = value; } }
        #endregion
        #region Interface methods
        public void SetColumnBreak(int idx, bool value)
        {
            // The test is idx > 0, so index 0 is skipped and the first column's break stays at the
            // false the Columns setter gave it, while GetColumnBreak does read index 0.
            // Out-of-range indexes are ignored silently.
            if (idx > 0 && idx < columnCount) { ForceBreak[idx] = value; }
        }

        public bool GetColumnBreak(int idx)
        {
            // An out-of-range index returns false instead of throwing. The other getters follow
            // the same pattern, and each default matches the value the Columns setter fills in.
            if (idx >= 0 && idx < columnCount) { return ForceBreak[idx]; }
            return false;
        }

        public void SetColumnWidth(int idx, double width)
        {
            // Indexes outside 0..columnCount-1 are ignored without error, so a width set before
            // Columns, or for a column past the count, is lost.
            if (idx >= 0 && idx < columnCount) { columnWidths[idx] = width; }
        }

        public double GetColumnWidth(int idx)
        {
            if (idx >= 0 && idx < columnCount) { return columnWidths[idx]; }
            return 0;
        }

        public void SetColumnJustify(int idx, Constants.TextAlign just)
        {
            if (idx >= 0 && idx < columnCount) { columnJustifications[idx] = just; }
        }

        public Constants.TextAlign GetColumnJustify(int idx)
        {
            if (idx >= 0 && idx < columnCount) { return columnJustifications[idx]; }
            return Constants.TextAlign.Left;
        }

        public void SetColumnMode(int idx, Constants.FieldRender mode)
        {
            if (idx >= 0 && idx < columnCount) { columnRenderModes[idx] = mode; }
        }

        public void SetColumnName(int idx, string name)
        {
            if (idx >= 0 && idx < columnCount) { columnNames[idx] = name; }
        }

        public void SetColumnSrc(int idx, Constants.TableSource src)
        {
            if (idx >= 0 && idx < columnCount) { columnSources[idx] = src; }
        }

        public Constants.FieldRender GetColumnMode(int idx)
        {
            if (idx >= 0 && idx < columnCount) { return columnRenderModes[idx]; }
            return Constants.FieldRender.Fixed;
        }

        public string GetColumnName(int idx)
        {
            if (idx >= 0 && idx < columnCount) { return columnNames[idx]; }
            return string.Empty;
        }

        public Constants.TableSource GetColumnSrc(int idx)
        {
            if (idx >= 0 && idx < columnCount) { return columnSources[idx]; }
            return Constants.TableSource.UDMaster;
        }

        public void SetColumnHeader(int idx, string caption)
        {
            if (idx >= 0 && idx < columnCount) { columnHeaders[idx] = caption; }
        }

        public string GetColumnHeader(int idx)
        {
            if (idx >= 0 && idx < columnCount) { return columnHeaders[idx]; }
            return string.Empty;
        }

        public void SetTitleArea(TitleType type, TitlePosition position, Constants.TitleArea area)
        {
            // The TitlePosition value is used directly as a list index with no range check, so
            // each list must hold an entry for every position value.
            int pos = (int)position;
            // TitleType.Title selects titleAreaList; any other TitleType value goes to
            // titleAreaStates.
            if (type == TitleType.Title) { titleAreaList[pos] = area; }
            else { titleAreaStates[pos] = area; }
        }

        public Constants.TitleArea GetTitleArea(TitleType type, TitlePosition position)
        {
            int pos = (int)position;
            if (type == TitleType.Title) { return titleAreaList[pos]; }
            else { return titleAreaStates[pos]; }
        }

        public void SetTitleFont(TitleType type, TitlePosition position, FontSpecs value)
        {
            FontSpecs specs;
            int pos = (int)position;
            if (type == TitleType.Title)
            {
                // The stored spec is read, overwritten field by field and written back into the
                // list, so the update takes effect whether FontSpecs is a struct or a class.
                specs = headerFontList[pos];
                specs.Name = value.Name; specs.Bold = value.Bold; specs.Italic = value.Italic; specs.Width = value.Width; specs.Height = value.Height; specs.Color = value.Color;
                headerFontList[pos] = specs;
            }
            else
            {
                specs = footerFontList[pos];
                specs.Name = value.Name; specs.Bold = value.Bold; specs.Italic = value.Italic; specs.Width = value.Width; specs.Height = value.Height; specs.Color = value.Color;
                footerFontList[pos] = specs;
            }
        }
        #endregion

        #region Printing methods
        /// <summary>
        /// Debug output is delegated to gdiPrinter; StartDebug and EndDebug bracket whatever it
        /// records.
        /// </summary>
        public void StartDebug(string fileName)
        {
            gdiPrinter.OpenDebug(fileName);
        }

        public void EndDebug()
        {
            gdiPrinter.CloseDebug();
        }

        public bool PrintReport(bool prepMode)
        {
            int x;
            bool retVal = true;
            // Cleared on entry so that any message present after Print returns comes from this run
            // only.
            LastError = string.Empty;
            try
            {
                #region Check errors
                // The image-height check applies only to the two block report types, and only when
                // the block data are images.
                if (reportType == ReportType.SingleBlock || reportType == ReportType.Block) // BLOCK IMAGES
                {
                    if (blockDataKind == BlockDataType.Image && blockImageFieldHeight <= 0) { throw new Exception("Block Image Height for image must be greater than zero."); }
                }
                // This loop runs for every report type whenever columns exist, so even a Block
                // report with columns needs a positive width for each one. The first failing
                // column stops the checks.
                for (x = 0; x < columnCount; x++)
                {
                    if (columnWidths[x] <= 0) { throw new Exception("Columnar reports require a column width for each column greater than zero."); }
                    if (columnRenderModes[x] == Constants.FieldRender.Image && imageFieldHeight <= 0) { throw new Exception("Column Image Height for image must be greater than zero."); }
                }
                // pagesAcross has no setter among these properties and must be positive before
                // anything prints.
                if (pagesAcross <= 0) { throw new Exception("You must define how to print all or some of the pages."); }
                // Block is the only report type allowed to have no columns.
                if (columnCount == 0 && reportType != ReportType.Block) { throw new Exception("Non-block reports require at least one column."); }
                if (printDocument == null) { throw new Exception("A printdocument control has not been defined."); }
                // Checked last; for example, 0 data rows plus 2 totals rows passes.
                if (dataRowCount + footerRowCount <= 0) { throw new Exception("There is no data to be printed."); }
                #endregion

                #region Initialization
                // StandardPrintController prints without the progress dialog that the default
                // controller shows; a controller the caller chose (a preview) is kept.
                if (printDocument.PrintController is System.Windows.Forms.PrintControllerWithStatusDialog)
                    printDocument.PrintController = new StandardPrintController();
                // The GDI printer is set to baseline text alignment, zero margins and the pixel
                // limit before any page renders.
                gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_BASELINE;
                gdiPrinter.LeftMargin = 0;
                gdiPrinter.TopMargin = 0;
                gdiPrinter.RightMargin = 0;
                gdiPrinter.BottomMargin = 0;
                gdiPrinter.MaxPixels = maxPixels;
                printDocument.DocumentName = "Report Printing";
                // Paging state is reset so that a second call starts again at page 1, the first
                // row and the first block, instead of continuing where the last run stopped.
                StopPrinting = false;
                currentPageNumber = 1;
                lastBlockIndex = 0;
                pagesPrinted = 0;
                isFirstPage = true;
                rowIndex = 0;
                blockIndex = 0;
                copyCount = 1;
                columnIndex = 0;
                // Removing the handler before adding it keeps exactly one RenderPage subscription
                // however many times PrintReport is called; removing a handler that was never
                // added does nothing.
                printDocument.PrintPage -= new PrintPageEventHandler(RenderPage);
                printDocument.PrintPage += new PrintPageEventHandler(RenderPage);
                // Stored before Print because the page handler runs during that call.
                PrepMode = prepMode;
                // PrintDocument.Print raises PrintPage once per page and returns only after the
                // run ends, so the state set above is in place for the first page.
                printDocument.Print(); // Start printing...
                #endregion
                // LastError may have been set while pages rendered; a non-empty value makes the
                // result false even though no exception escaped.
                if (LastError.Length > 0) { retVal = false; }
            }
            catch (Exception e)
            {
                retVal = false;
                // Validation exceptions, and any that propagate out of Print, end up here. The
                // message is prefixed and exposed through ErrorMessage, and the method returns
                // false instead of throwing.
                LastError = "Report Error: " + e.Message;
            }
            return retVal;
        }
        #endregion
    }
}
