/*
 * Prints report pages for a PrintDocument. Each PrintPage call lays out one page of records
 * through the gdiPrinter wrapper, drawing on the printer's raw device context, and asks the host
 * for titles, cell values, comments, block values and image paths through the Raise methods. On
 * the first call with PrepMode set, it runs a full dry run through ComputeLayout and
 * RenderReportPage, then resets the shared paging fields before the real first page. Three layouts
 * exist: row-based (SingleRow, Multipage, SingleBlock), Staggered and Block; each fills a per-page
 * table of row slots, draws text and fills, releases the device context so GDI+ can paint images
 * on ev.Graphics, takes the context back, then draws grid lines from the slot table. Fields such
 * as lastBlockIndex, currentBlockIndex, blockIndex, rowIndex, columnIndex, copyCount and
 * currentPageNumber carry paging state from one call to the next, and failures are caught, kept in
 * LastError and end the job.
 */
#region Directives

using System;
using System.Data;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using Xceed.Zip;
using Xceed.FileSystem;

#endregion

namespace SyvoTo {
    public partial class ReportLib {
        #region Private instance methods called as event handlers

        /// <summary>
        /// Sets ev.HasMorePages to tell the print system whether to call again. It stays true while
        /// records, carried-over lines or further copies remain, and becomes false once the report
        /// is complete, the page range is passed, StopPrinting is set or an exception is caught.
        /// Nothing is thrown to the caller; failures are reported through LastError and
        /// StopPrinting.
        /// </summary>
        private void RenderPage(object sender, PrintPageEventArgs ev)
        {
            // True only on the pass where copyCount equals pagesAcross; only that pass saves the
            // carry-over state for the next page and may end the job.
            bool bLastCopy;
            int n, i, j, k;
            string sMsg;
            double dGridBottom, dLeft, dY, dTitleTop, dSubTitleTop;
            FontSpecs oFontSpecs;
            bool bSuppressOutput;
            bool bHasImages = false;
            double dTop, dUsed;
            int nLines;
            string[] ArrayLines;
            int nLabelLines;
            double dTextWidth;
            bool bRunning = true;
            bool bHasMultiLine = false;
            double dRowHeight, dTemp;
            int nMaxRows;
            // One entry per horizontal slot on the page, in top-to-bottom order: the column
            // header, band gaps, record rows, block lines, comment rows and totals. The image and
            // grid passes walk these heights and sum them to recover the top of each slot, so the
            // fill order here decides where every later line lands.
            double[] dPageRowHeight;
            // Slot-kind flags, indexed like dPageRowHeight: band gap, comment row and staggered
            // filler. The grid passes read them to keep inner vertical lines out of rows that span
            // the whole table, and the image passes read them to step over slots that hold no
            // pictures.
            bool[] bPageRowBand, bPageRowComment, bPageRowFiller;
            // Record tops used only by the staggered layout; the other layouts leave every entry
            // at the cleared marker value.
            double[] dPageRowTop;
            // Marks slots that hold block header or block data lines, so the row grid leaves its
            // column lines out of them and the block divider pass draws there instead.
            bool[] bPageRowBlock;
            StringBuilder sbLines = new StringBuilder(string.Empty);
            // nRowCount is the number of slots filled so far and also the next free index; nRowOn
            // walks the slots a second time in the image pass; nDataRowsPrinted counts the records
            // that were given a row slot on this page.
            int nRowOn, nRowCount, nDataRowsPrinted;
            bool bContinued, bFirstRow;
            double dTableWidth;
            // nLinesLeft, nLineOn and nLineTotal describe a record whose lines are split across
            // pages: lines still to print, the next line index and the wrapped total. nDataRow is
            // the record being laid out, nFirstDataRow the first record whose row begins on this
            // page, and nLastDataRow becomes the record the next page starts from.
            int nLinesLeft, nLineOn, nLineTotal, nDataRow, nFirstDataRow, nLastDataRow;
            double dCommentHeight, dImageInset;
            bool bOddRow;
            double dContinuedHeight;
            bool bFillBlock;
            double dAvailableWidth;
            // Set once the totals rows are drawn, or in the Block layout once the last record is
            // placed; together with bLastCopy it ends the job.
            bool bTotalsPrinted = false;
            // Scratch flags for the grid passes: bEdge marks the outer lines of the table and
            // bDraw whether the current line segment is drawn.
            bool bEdge, bDraw;
            double dImageLeft;

            // When the page limit is on, a page number already past the last page ends the job
            // before any drawing or device context work.
            if (StopPrinting || pageRangeEnabled && currentPageNumber > endPage) {
                // Clearing HasMorePages tells the print system not to raise another PrintPage
                // event, so the job ends with this call.
                ev.HasMorePages = false;
                return;
            }

            int nImageRow;
            string[] ArrayTabs;
            int nBlockRow;
            bool bHdcHeld = false;
            // Every exit path below must leave the printer device context released, so bHdcHeld
            // tracks whether GetHdc is outstanding for the cleanup after the catch.
            try {
                // PRE-PREPARATION PASS
                if (PrepMode) {
                    // The preparation pass needs a live printer device context so that
                    // measurements match the real device, even though nothing is printed yet.
                    gdiPrinter.PrinterDC = ev.Graphics.GetHdc();
                    // The flag is set at once, so an exception inside ComputeLayout or the dry run
                    // still lets the cleanup after the catch release this context.
                    bHdcHeld = true;
                    // ComputeLayout must run before the dry run, because RenderReportPage depends
                    // on the layout values it sets.
                    ComputeLayout();
                    // The dry run starts from the first record. currentBlockIndex is zeroed again
                    // once the dry run is over, so whatever the dry run leaves there never reaches
                    // the first real page.
                    currentBlockIndex = 0;
                    pageTally = 0;
                    // Empty body: RenderReportPage does all the work and returns false once there
                    // are no more pages to lay out.
                    do {
                    }
                    while (RenderReportPage());
                    // All paging state is reset after the dry run, so the first real page starts
                    // at record zero, page one, copy one, with no carried-over lines.
                    PrepMode = false;
                    currentBlockIndex = 0;
                    currentPageNumber = 1;
                    lastBlockIndex = 0;
                    pagesPrinted = 0;
                    isFirstPage = true;
                    rowIndex = 0;
                    blockIndex = 0;
                    copyCount = 1;
                    columnIndex = 0;
                    currentBlockIndex = 0;
                    // The device context is released before LastError is checked, so a throw here
                    // never leaves GetHdc unmatched.
                    ev.Graphics.ReleaseHdc();
                    bHdcHeld = false;
                    // An error recorded during the dry run is turned into an exception so the
                    // shared catch below stops the job.
                    if (LastError.Length > 0)
                        throw new Exception(LastError);
                    // Reached only when the dry run recorded no error, because an error throws
                    // first; listeners therefore hear the end of preparation only after a run
                    // without errors.
                    RaiseEndPrePrep();
                }
                // Only the row-based layouts can wrap cells across lines; Block and Staggered
                // never set bHasMultiLine.
                if (reportType == ReportType.Multipage || reportType == ReportType.SingleBlock || reportType == ReportType.SingleRow) {
                    // All columnCount columns are checked, not only those listed in
                    // columnIndexValues, so any multi-line column in the set turns on the
                    // multi-line handling used for carried lines further down.
                    for (j = 0; j < columnCount; j++) {
                        if (columnRenderModes[j] == Constants.FieldRender.MultiLine)
                            bHasMultiLine = true;
                    }
                }
                // COUNT THE MOST ROWS A PAGE CAN HOLD
                nMaxRows = 0;
                // The row arrays need one slot per horizontal band a page can hold. The smallest
                // of the three row heights and a non-zero band gap is used so that any mix of rows
                // and gaps fits. Example:
                // usableHeight 9 with heights 0.25, 0.2 and 0.3 gives 45 slots.
                dUsed = 0D;
                // Starting from the data line height, dTemp is lowered to whichever height is
                // smaller, so it ends as the smallest unit a single slot can have.
                dTemp = cellDataLineHeight;
                if (cellHeaderLineHeight < dTemp)
                    dTemp = cellHeaderLineHeight;
                if (cellTotalLineHeight < dTemp)
                    dTemp = cellTotalLineHeight;
                // A zero band gap is left out of the minimum, because no gap slot is ever added
                // when bandGap is zero.
                if (bandGap > 0D && bandGap < dTemp)
                    dTemp = bandGap;
                // With a zero or negative minimum height this loop would never end, so all three
                // heights are assumed to be positive.
                while (dUsed + dTemp <= usableHeight) {
                    nMaxRows++;
                    dUsed += dTemp;
                }
                // One slot beyond nMaxRows is allocated because the grid passes loop up to n equal
                // to nRowCount and read the flags and height at that index when drawing the
                // closing edge.
                dPageRowHeight = new double[nMaxRows + 1];
                bPageRowBand = new bool[nMaxRows + 1];
                bPageRowComment = new bool[nMaxRows + 1];
                bPageRowFiller = new bool[nMaxRows + 1];
                dPageRowTop = new double[nMaxRows + 1];
                bPageRowBlock = new bool[nMaxRows + 1];
                // Per-area widths and gaps for the title positions. They are refilled for each
                // page, so the trimming step can subtract the neighbours that share a band.
                double[] dTitleWidth = new double[MAX_TITLE_AREAS];
                double[] dSubTitleWidth = new double[MAX_TITLE_AREAS];
                double[] dTitleGap = new double[MAX_TITLE_AREAS];
                double[] dSubTitleGap = new double[MAX_TITLE_AREAS];
                // A single PrintPage call can lay out several pages. It keeps looping only while
                // the page limit is on and pages before the requested range are being skipped.
                while (bRunning) {
                    // lastBlockIndex is the first record of this page; it can be rewound below so
                    // that a copy repeats the same records.
                    nDataRow = lastBlockIndex;
                    // Until a record is laid out, the page's last record equals its first one; the
                    // Block layout later overwrites this from lastBlockIndex.
                    nLastDataRow = lastBlockIndex;
                    nDataRowsPrinted = 0;
                    // Row positions are assigned afresh on each pass of the page loop, before any
                    // row is placed.
                    AssignRowPositions();
                    nLinesLeft = 0;
                    nLineTotal = 0;
                    nLineOn = 0;
                    // Kept apart from nDataRow so the image pass can restart from the first record
                    // of the page after a carried record is finished.
                    nFirstDataRow = nDataRow;
                    // Per-page row tables are cleared each pass. A top of 9999 marks a slot with
                    // no recorded row top, and the staggered image and grid passes skip those
                    // slots.
                    for (n = 0; n < nMaxRows; n++) {
                        dPageRowHeight[n] = 0D;
                        bPageRowBand[n] = false;
                        bPageRowComment[n] = false;
                        bPageRowFiller[n] = false;
                        dPageRowTop[n] = 9999D;
                        bPageRowBlock[n] = false;
                    }
                    // A fresh page has no slots and nothing carried yet; the carry-over step
                    // further down sets bContinued when the previous page left lines.
                    nRowCount = 0;
                    bContinued = false;
                    // StopPrinting is tested right after RaiseIdle, so a stop request made during
                    // that call ends the loop before this page is drawn.
                    RaiseIdle();
                    bHasImages = false;
                    if (StopPrinting)
                        break;
                    // Listeners hear about the new page before titles are requested, so they can
                    // change title text per page.
                    RaiseNewPage(currentPageNumber, nDataRow);
                    // Both title kinds are requested for every title position on every page,
                    // including pages that are laid out but not printed.
                    for (i = 0; i < MAX_TITLE_AREAS; i++) {
                        RaiseNeedTitle(TitleType.Title, (TitlePosition) i, 1);
                        RaiseNeedTitle(TitleType.SubTitle, (TitlePosition) i, 1);
                    }
                    // Pages outside the chosen range are still laid out in full so that record and
                    // line positions advance, but the printer is told to draw nothing.
                    if (pageRangeEnabled && (currentPageNumber < pageRangeStart || currentPageNumber > endPage)) {
                        // Example: with a range of 3 to 5, pages 1, 2 and 6 onward are suppressed
                        // while pages 3, 4 and 5 are drawn.
                        bSuppressOutput = true;
                    }
                    else {
                        bSuppressOutput = false;
                    }
                    // pagesPrinted counts only pages that are actually output.
                    if (!bSuppressOutput)
                        pagesPrinted++;
                    // The suppress flag goes to gdiPrinter, so every drawing call made through the
                    // wrapper on this page follows the page range.
                    gdiPrinter.SuppressOutput = bSuppressOutput;
                    // bHasImages is rebuilt for each page: any column rendered as Image, or image
                    // block data in the Block or SingleBlock layouts, makes it true.
                    for (j = 0; j < columnCount; j++) {
                        if (columnRenderModes[j] == Constants.FieldRender.Image)
                            bHasImages = true;
                    }
                    if (blockDataKind == BlockDataType.Image) {
                        if (reportType == ReportType.Block || reportType == ReportType.SingleBlock)
                            bHasImages = true;
                    }
                    // A fresh device context is taken for each page, because the one from the
                    // previous page was released before it ended.
                    gdiPrinter.PrinterDC = ev.Graphics.GetHdc();
                    bHdcHeld = true;
                    // Page size is read from the device only once per job and is reused for later
                    // pages.
                    if (isFirstPage) {
                        isFirstPage = false;
                        // GetDeviceInfo fills gdiPrinter.PageWidth and PageHeight, which are
                        // copied into the fields that all later positions on every page are
                        // measured from.
                        gdiPrinter.GetDeviceInfo();
                        printPageWidth = gdiPrinter.PageWidth;
                        printPageHeight = gdiPrinter.PageHeight;
                    }
                    // MEASURE THE TITLES
                    for (i = 0; i < MAX_TITLE_AREAS; i++) {
                        dTitleWidth[i] = 0D;
                        dSubTitleWidth[i] = 0D;
                        dTitleGap[i] = 0D;
                        dSubTitleGap[i] = 0D;
                        oFontSpecs = headerFontList[i];
                        // A failed SetFont becomes an exception carrying gdiPrinter.ErrorMessage;
                        // the catch at the end turns it into LastError and stops the job. The same
                        // pattern follows every SetFont call in this method.
                        if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                        dTitleWidth[i] = gdiPrinter.TextWidthInch(HeaderTexts[i]);
                        // The 0.25 inch gap is reserved only beside titles that have text, so an
                        // empty neighbour costs no width.
                        if (dTitleWidth[i] > 0D)
                            dTitleGap[i] = 0.25;
                        oFontSpecs = footerFontList[i];
                        if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                        dSubTitleWidth[i] = gdiPrinter.TextWidthInch(FooterTexts[i]);
                        if (dSubTitleWidth[i] > 0D)
                            dSubTitleGap[i] = 0.25;
                    }
                    // HEADER AND FOOTER RULES
                    if (drawHeaderRule) {
                        // Rules use the grid line colour and run from the left margin to the page
                        // width less the right margin.
                        gdiPrinter.GFXColor = gridLineColorValue;
                        // Line thickness is given in points; dividing by 72 converts it to inches,
                        // the unit used by every coordinate here.
                        gdiPrinter.DrawLine(headerFooterLineThickness / 72D, leftMargin, topMargin, printPageWidth - rightMargin, topMargin, GDIPrint.EndCaps.Flat);
                    }
                    if (drawFooterRule) {
                        gdiPrinter.GFXColor = gridLineColorValue;
                        // The footer rule lies at printPageHeight - bottomMargin, the same edge
                        // that the bottom-band titles are measured down from.
                        gdiPrinter.DrawLine(headerFooterLineThickness / 72D, leftMargin, printPageHeight - bottomMargin, printPageWidth - rightMargin, printPageHeight - bottomMargin, GDIPrint.EndCaps.Flat);
                    }
                    // Titles print with no ellipsis and no font scaling; the table cells set both
                    // flags for themselves before each PrintText.
                    gdiPrinter.TextEllipsis = false;
                    gdiPrinter.FontScaling = false;
                    // Font-scaling limits for the cells below that turn font scaling on.
                    gdiPrinter.FontScaleMin = fontScaleMin;
                    gdiPrinter.FontScaleAmount = fontScaleAmount;
                    // PRINT THE TITLES
                    for (i = 0; i < MAX_TITLE_AREAS; i++) {
                        // Positions 0 to 2 form the top band and 3 to 5 the bottom band. The
                        // alignment is set once at the start of each band and holds for all three
                        // items.
                        if (i == 0)
                            gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_BOTTOM;
                        if (i == 3)
                            gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_NOUPDATECP;
                        // In the top band the subtitle sits just above the margin and the title is
                        // stacked above it. In the bottom band the title sits just below the
                        // footer margin and the subtitle below it.
                        if (i < 3) {
                            // Example: topMargin 1, headerFooterMarginSpacing 0.1, marginList[1]
                            // 0.2 and headerFooterTextGap 0.05 place the subtitle at 0.9 and the
                            // title at 0.9 - 0.2 - 0.05 = 0.65.
                            if (marginList[1] > 0D) {
                                dSubTitleTop = topMargin - headerFooterMarginSpacing;
                                dTitleTop = dSubTitleTop - marginList[1] - headerFooterTextGap;
                            }
                            else {
                                dTitleTop = topMargin - headerFooterMarginSpacing;
                                // Without a top subtitle height the top subtitle is anchored at
                                // zero.
                                dSubTitleTop = 0D;
                            }
                        }
                        else if (marginList[2] > 0D) {
                            // Example: a page height of 11, bottomMargin 1 and spacing 0.1 give a
                            // title top of 10.1; with marginList[2] 0.2 and a gap of 0.05 the
                            // subtitle lands at 10.35.
                            dTitleTop = printPageHeight - bottomMargin + headerFooterMarginSpacing;
                            dSubTitleTop = dTitleTop + marginList[2] + headerFooterTextGap;
                        }
                        else {
                            dTitleTop = printPageHeight - bottomMargin + headerFooterMarginSpacing;
                            // Without a bottom subtitle height, the title and the subtitle share
                            // one top.
                            dSubTitleTop = dTitleTop;
                        }
                        // An empty title is neither trimmed nor printed, and its zero width was
                        // already left out of its neighbours' available width.
                        if (HeaderTexts[i].Length > 0) {
                            sMsg = HeaderTexts[i];
                            oFontSpecs = headerFontList[i];
                            if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                            // Only titles in the Parameters area are trimmed to fit. Other titles
                            // print at full width and may overlap.
                            if (titleAreaList[i] == Constants.TitleArea.Parameters) {
                                // Available width is the printable width minus the other two items
                                // in the same band and their gaps. Example: 8 inches less 2 and
                                // 1.5 of text and 0.5 of gaps leaves 4 inches.
                                dAvailableWidth = printPageWidth - leftMargin - rightMargin;
                                if (i < 3) {
                                    if (i == 0)
                                        dAvailableWidth -= dTitleWidth[1] + dTitleWidth[2] + dTitleGap[1] + dTitleGap[2];
                                    if (i == 1)
                                        dAvailableWidth -= dTitleWidth[0] + dTitleWidth[2] + dTitleGap[0] + dTitleGap[2];
                                    if (i == 2)
                                        dAvailableWidth -= dTitleWidth[0] + dTitleWidth[1] + dTitleGap[0] + dTitleGap[1];
                                }
                                else {
                                    if (i == 3)
                                        dAvailableWidth -= dTitleWidth[4] + dTitleWidth[5] + dTitleGap[4] + dTitleGap[5];
                                    if (i == 4)
                                        dAvailableWidth -= dTitleWidth[3] + dTitleWidth[5] + dTitleGap[3] + dTitleGap[5];
                                    if (i == 5)
                                        dAvailableWidth -= dTitleWidth[3] + dTitleWidth[4] + dTitleGap[3] + dTitleGap[4];
                                }
                                // Characters are removed from the end one at a time until the text
                                // fits; if nothing fits, an empty string is printed.
                                while (sMsg.Length > 0 && gdiPrinter.TextWidthInch(sMsg) > dAvailableWidth)
                                    sMsg = sMsg.Substring(0, sMsg.Length - 1);
                            }
                            // The margins form the text window that PrintText justifies within,
                            // and the cursor starts at its left edge on the computed title top.
                            gdiPrinter.LeftMargin = leftMargin;
                            // The left and right margins span the full printable width, so the
                            // justification alone places left, centre and right items.
                            gdiPrinter.RightMargin = printPageWidth - rightMargin;
                            gdiPrinter.CursorX = leftMargin;
                            gdiPrinter.CursorY = dTitleTop;
                            // Positions 0 and 3 print left-justified, 1 and 4 centred, and 2 and 5
                            // right-justified.
                            switch (i)
                            {
                                case 0:
                                case 3:
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                    gdiPrinter.PrintText(sMsg);
                                    break;
                                case 1:
                                case 4:
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Center;
                                    gdiPrinter.PrintText(sMsg);
                                    break;
                                case 2:
                                case 5:
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Right;
                                    gdiPrinter.PrintText(sMsg);
                                    break;
                            }
                        }
                        // Footer texts are printed at the subtitle top computed above, each with
                        // the footer font for its position.
                        if (FooterTexts[i].Length > 0) {
                            sMsg = FooterTexts[i];
                            oFontSpecs = footerFontList[i];
                            if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                            // Footer truncation depends on titleAreaStates, whereas title
                            // truncation depends on titleAreaList.
                            if (titleAreaStates[i] == Constants.TitleArea.Parameters) {
                                dAvailableWidth = printPageWidth - leftMargin - rightMargin;
                                if (i < 3) {
                                    if (i == 0)
                                        dAvailableWidth -= dSubTitleWidth[1] + dSubTitleWidth[2] + dSubTitleGap[1] + dSubTitleGap[2];
                                    if (i == 1)
                                        dAvailableWidth -= dSubTitleWidth[0] + dSubTitleWidth[2] + dSubTitleGap[0] + dSubTitleGap[2];
                                    if (i == 2)
                                        dAvailableWidth -= dSubTitleWidth[0] + dSubTitleWidth[1] + dSubTitleGap[0] + dSubTitleGap[1];
                                }
                                else {
                                    if (i == 3)
                                        dAvailableWidth -= dSubTitleWidth[4] + dSubTitleWidth[5] + dSubTitleGap[4] + dSubTitleGap[5];
                                    if (i == 4)
                                        dAvailableWidth -= dSubTitleWidth[3] + dSubTitleWidth[5] + dSubTitleGap[3] + dSubTitleGap[5];
                                    if (i == 5)
                                        dAvailableWidth -= dSubTitleWidth[3] + dSubTitleWidth[4] + dSubTitleGap[3] + dSubTitleGap[4];
                                }
                                while (sMsg.Length > 0 && gdiPrinter.TextWidthInch(sMsg) > dAvailableWidth)
                                    sMsg = sMsg.Substring(0, sMsg.Length - 1);
                            }
                            // The same full-width window as for the title, so the justification
                            // again decides where the item sits.
                            gdiPrinter.LeftMargin = leftMargin;
                            gdiPrinter.RightMargin = printPageWidth - rightMargin;
                            gdiPrinter.CursorX = leftMargin;
                            gdiPrinter.CursorY = dSubTitleTop;
                            switch (i)
                            {
                                case 0:
                                case 3:
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                    gdiPrinter.PrintText(sMsg);
                                    break;
                                case 1:
                                case 4:
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Center;
                                    gdiPrinter.PrintText(sMsg);
                                    break;
                                case 2:
                                case 5:
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Right;
                                    gdiPrinter.PrintText(sMsg);
                                    break;
                            }
                        }
                    }
                    // The table width sums only the visible columns, taken in display order
                    // through columnIndexValues.
                    dTableWidth = 0D;
                    for (i = 0; i < headerColumnCount; i++) {
                        dTableWidth += columnWidths[columnIndexValues[i]];
                    }
                    // ROW LAYOUTS
                    if (reportType == ReportType.SingleRow || reportType == ReportType.Multipage || reportType == ReportType.SingleBlock) {
                        // fontScaleRatio is added to the fit tests below; zeroing it for SingleRow
                        // and Multipage means only SingleBlock reserves that extra height for each
                        // record.
                        if (reportType != ReportType.SingleBlock)
                            fontScaleRatio = 0D;
                        // Table text is placed with TA_NOUPDATECP, and CursorY is set explicitly
                        // before each line drawn in this layout.
                        gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_NOUPDATECP;
                        // dTop tracks the top of the next slot in page inches, starting at the
                        // table's top padding.
                        dTop = topMargin + cellPaddingY;
                        // COLUMN LABELS
                        if (cellHeaderLineCount > 0) {
                            if (cellHeaderColorValue != Color.Transparent) {
                                gdiPrinter.GFXColor = cellHeaderColorValue;
                                // A wide flat line whose thickness equals the header height fills
                                // the header background; its centre line sits half a height down.
                                gdiPrinter.DrawLine(headerRowHeight, leftMargin + cellPaddingX + centerOffset, topMargin + cellPaddingY + headerRowHeight / 2D, leftMargin + cellPaddingX + dTableWidth + centerOffset, topMargin + cellPaddingY + headerRowHeight / 2D, GDIPrint.EndCaps.Flat);
                            }
                            // The header is always the first row slot when present. The image pass
                            // depends on this and starts at slot 1.
                            dPageRowHeight[nRowCount++] = headerRowHeight;
                            // The header font is the only font set with columnRotationAngle, so
                            // only the column labels rotate.
                            oFontSpecs = cellHeaderFont;
                            if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, columnRotationAngle, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                            // k walks the visible columns in display order, while j is the
                            // underlying column index used for widths, positions and
                            // justification.
                            for (k = 0; k < headerColumnCount; k++) {
                                j = columnIndexValues[k];
                                if (columnHeaders[j].Length > 0) {
                                    // A caret in a column heading starts a new label line.
                                    ArrayLines = columnHeaders[j].Split('^');
                                    // Example: a heading of Unit^Price gives two label lines,
                                    // printed one above the other at 0 degrees.
                                    nLabelLines = ArrayLines.Length;
                                    // This test can never pass inside the row layouts, so
                                    // nLabelLines keeps the full count.
                                    if (reportType == ReportType.Block || reportType == ReportType.Staggered)
                                        nLabelLines = 1;
                                    // Only 0, 90, 180 and 270 degrees have placement rules; any
                                    // other angle prints no labels.
                                    switch (columnRotationAngle) {
                                        case 0:
                                            // Headings with fewer lines than the tallest heading
                                            // are centred vertically. Example: 3 header lines, 1
                                            // label line and a 0.2 line height shift it down by
                                            // 0.2.
                                            gdiPrinter.CursorY = dTop + cellOffsetVertical + (cellHeaderLineCount - nLabelLines) * cellHeaderLineHeight / 2D;
                                            dY = gdiPrinter.CursorY;
                                            for (i = 0; i < nLabelLines; i++) {
                                                // Centred labels use the whole column width, while
                                                // left and right labels are inset by
                                                // cellOffsetHorizontal on both sides.
                                                if (columnJustifications[j] == Constants.TextAlign.Center) {
                                                    gdiPrinter.LeftMargin = columnNumericValues[j];
                                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j];
                                                }
                                                else {
                                                    gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                                }
                                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                                gdiPrinter.Justification = ToTextJustify(columnJustifications[j]);
                                                gdiPrinter.CursorY = dY;
                                                gdiPrinter.PrintText(ArrayLines[i]);
                                                // Each label line is placed one header line height
                                                // below the previous one, starting from the centred
                                                // top dY.
                                                dY += cellHeaderLineHeight;
                                            }
                                            break;
                                        case 90:
                                            // For rotated text, lines stack horizontally, so
                                            // justification moves the left edge of the whole stack
                                            // of nLabelLines lines.
                                            if (columnJustifications[j] == Constants.TextAlign.Left) {
                                                dLeft = columnNumericValues[j] + cellOffsetHorizontal;
                                            }
                                            else if (columnJustifications[j] == Constants.TextAlign.Right) {
                                                dLeft = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal - cellHeaderLineHeight * nLabelLines;
                                            }
                                            else {
                                                // Example: a centred two-line label in a column at 2
                                                // with width 1 and a 0.2 line height starts at 2 +
                                                // 0.5 - 0.2 = 2.3, so the stack spans 2.3 to 2.7.
                                                dLeft = columnNumericValues[j] + columnWidths[j] / 2D - cellHeaderLineHeight * nLabelLines / 2D;
                                            }
                                            gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_BOTTOM;
                                            // At 90 degrees lines are drawn last to first, so the
                                            // first line ends up on the right after rotation.
                                            for (i = nLabelLines - 1; i >= 0; i--) {
                                                dTextWidth = gdiPrinter.TextWidthInch(ArrayLines[i]);
                                                gdiPrinter.CursorX = dLeft;
                                                gdiPrinter.LeftMargin = dLeft;
                                                gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                                // rotateTopEnabled anchors rotated text at the top
                                                // of the header; otherwise the text width is
                                                // subtracted so the text ends at the bottom.
                                                if (rotateTopEnabled) {
                                                    gdiPrinter.CursorY = dTop + cellOffsetVertical;
                                                }
                                                else {
                                                    // Example: dTop 1, cellOffsetVertical 0.05,
                                                    // headerRowHeight 1 and a text width of 0.6 give
                                                    // CursorY 1.35, which is the lower limit 1.95 less
                                                    // the text width.
                                                    gdiPrinter.CursorY = dTop + cellOffsetVertical + headerRowHeight - cellOffsetVertical * 2D - dTextWidth;
                                                }
                                                gdiPrinter.PrintText(ArrayLines[i]);
                                                dLeft += cellHeaderLineHeight;
                                            }
                                            // Alignment returns to TA_NOUPDATECP so the next
                                            // column and the data rows are not placed with
                                            // TA_BOTTOM.
                                            gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_NOUPDATECP;
                                            break;
                                        case 180:
                                            // At 180 degrees text runs upward from the bottom, and
                                            // margins are shifted by the text width because the
                                            // glyphs extend left of the cursor.
                                            gdiPrinter.CursorY = dTop + headerRowHeight - cellOffsetVertical - (cellHeaderLineCount - nLabelLines) * cellHeaderLineHeight / 2D;
                                            dY = gdiPrinter.CursorY;
                                            for (i = 0; i < nLabelLines; i++) {
                                                dTextWidth = gdiPrinter.TextWidthInch(ArrayLines[i]);
                                                if (columnJustifications[j] == Constants.TextAlign.Center) {
                                                    gdiPrinter.LeftMargin = columnNumericValues[j] + dTextWidth;
                                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] + dTextWidth;
                                                }
                                                else {
                                                    gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal + dTextWidth;
                                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal + dTextWidth;
                                                }
                                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                                gdiPrinter.Justification = ToTextJustify(columnJustifications[j]);
                                                gdiPrinter.CursorY = dY;
                                                gdiPrinter.PrintText(ArrayLines[i]);
                                                dY -= cellHeaderLineHeight;
                                            }
                                            break;
                                        case 270:
                                            // The left edge of the label stack follows the same
                                            // three rules as at 90 degrees.
                                            if (columnJustifications[j] == Constants.TextAlign.Left) {
                                                dLeft = columnNumericValues[j] + cellOffsetHorizontal;
                                            }
                                            else if (columnJustifications[j] == Constants.TextAlign.Right) {
                                                dLeft = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal - cellHeaderLineHeight * nLabelLines;
                                            }
                                            else {
                                                dLeft = columnNumericValues[j] + columnWidths[j] / 2D - cellHeaderLineHeight * nLabelLines / 2D;
                                            }
                                            // At 270 degrees the lines are drawn first to last,
                                            // the reverse of the 90-degree order, and
                                            // rotateTopEnabled adds the text width instead of
                                            // subtracting it.
                                            gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_NOUPDATECP;
                                            for (i = 0; i < nLabelLines; i++) {
                                                dTextWidth = gdiPrinter.TextWidthInch(ArrayLines[i]);
                                                gdiPrinter.CursorX = dLeft;
                                                gdiPrinter.LeftMargin = dLeft;
                                                gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                                if (rotateTopEnabled) {
                                                    gdiPrinter.CursorY = dTop + cellOffsetVertical + dTextWidth;
                                                } else {
                                                    gdiPrinter.CursorY = dTop + headerRowHeight - cellOffsetVertical;
                                                }
                                                gdiPrinter.PrintText(ArrayLines[i]);
                                                dLeft += cellHeaderLineHeight;
                                            }
                                            gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_NOUPDATECP;
                                            break;
                                    }
                                }
                            }
                            // dTop moves past the header slot, so block lines or data rows start
                            // right below it.
                            dTop += headerRowHeight;
                        }
                        // BLOCK HEADERS AT THE TOP OF THE PAGE
                        if (reportType == ReportType.SingleBlock && blockHeaderTop && blockHeadersEnabled) {
                            if (blockHeaderColor != Color.Transparent) {
                                gdiPrinter.GFXColor = blockHeaderColor;
                                // The header fill uses frameWidth as its thickness, centred half
                                // of that below dTop, across the table width.
                                gdiPrinter.DrawLine(frameWidth, leftMargin + cellPaddingX, dTop + frameWidth / 2D, leftMargin + cellPaddingX + dTableWidth, dTop + frameWidth / 2D, GDIPrint.EndCaps.Flat);
                            }
                            // One row slot is reserved for each block line, so grid and image
                            // passes count these rows as block rows.
                            for (i = 0; i < pageIndex; i++) {
                                bPageRowBlock[nRowCount] = true;
                                dPageRowHeight[nRowCount++] = cellHeight;
                            }
                            oFontSpecs = blockHeaderFont;
                            if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                            i = 0;
                            dY = dTop;
                            // dLeft starts at the table's left edge, shifted by centerOffset like
                            // the column header fill.
                            dLeft = leftMargin + cellPaddingX + centerOffset;
                            // Block cells flow left to right, blocksPerRowCount per line; when the
                            // counter resets, the cursor moves down one block height and back to
                            // the left.
                            for (j = 0; j < totalBlocks; j++) {
                                if (i == 0)
                                    dLeft = leftMargin + cellPaddingX + centerOffset;
                                // Headers at the top of the page are taken from the page's first
                                // record, lastBlockIndex.
                                RaiseNeedBlockValues(lastBlockIndex, j);
                                if (blockJustifyMode == Constants.TextAlign.Center) {
                                    gdiPrinter.LeftMargin = dLeft;
                                    gdiPrinter.RightMargin = dLeft + blockWidth;
                                }
                                else {
                                    gdiPrinter.LeftMargin = dLeft + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = dLeft + blockWidth - cellOffsetHorizontal;
                                }
                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                // Scaling and ellipsis are exclusive choices driven by the block
                                // data type.
                                gdiPrinter.FontScaling = blockDataKind == BlockDataType.Scaled;
                                gdiPrinter.TextEllipsis = blockDataKind == BlockDataType.Truncated;
                                if (cellAlign == Constants.CellAlign.Middle) {
                                    // Example: a header height of 0.3 and a header line height of
                                    // 0.2 put a middle-aligned header 0.05 below the line top.
                                    gdiPrinter.CursorY = dY + (cellHeight - blockHeaderLineHeight) / 2D;
                                }
                                else if (cellAlign == Constants.CellAlign.Top) {
                                    gdiPrinter.CursorY = dY + cellOffsetVertical;
                                }
                                else {
                                    gdiPrinter.CursorY = dY + cellHeight - blockHeaderLineHeight - cellOffsetVertical;
                                }
                                gdiPrinter.PrintText(BlockHeader);
                                i++;
                                dLeft += blockWidth;
                                if (i == blocksPerRowCount) {
                                    dY += cellHeight;
                                    i = 0;
                                }
                            }
                            // The top advances by pageIndex header lines, matching the slots
                            // reserved above.
                            dTop += pageIndex * cellHeight;
                        }
                        oFontSpecs = cellDataFont;
                        if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                        // dUsed counts the height used inside the table area, starting after the
                        // column header. usableHeight is its limit.
                        dUsed = headerRowHeight;
                        // Example: headerRowHeight 0.3 with pageIndex 2 and cellHeight 0.25 starts
                        // dUsed at 0.8 before the first record.
                        if (reportType == ReportType.SingleBlock && blockHeaderTop && blockHeadersEnabled) {
                            dUsed += pageIndex * cellHeight;
                        }
                        // Banding restarts with an odd row at the top of every page, whatever
                        // parity the previous page ended with.
                        bOddRow = true;
                        // These three fields carry a comment or multi-line cell that was split at
                        // the end of the previous page: lines still left, the line reached, and
                        // the total.
                        nLinesLeft = blockIndex;
                        // These are the fields saved by the last copy of the previous page; on the
                        // first page they are zero from the reset after the dry run.
                        nLineOn = rowIndex;
                        nLineTotal = columnIndex;
                        // LINES CARRIED OVER FROM THE PREVIOUS PAGE
                        if (nLinesLeft > 0) {
                            // bContinued makes the first new record on this page take a band gap,
                            // and tells the image pass to skip the carried slot.
                            bContinued = true;
                            // The carried-over part is trimmed one line at a time until it fits.
                            // nLinesLeft is reused to count lines that must move on again to the
                            // next page.
                            dTemp = nLinesLeft * cellDataLineHeight + cellOffsetVertical * 2D;
                            // Example: 5 lines left at 0.2 with padding 0.05 need 1.1; with dUsed
                            // 0.3 and usableHeight 1.0, two lines are taken off, leaving 0.7 for 3
                            // lines and nLinesLeft 2.
                            nLinesLeft = 0;
                            while (dTemp + dUsed > usableHeight) {
                                nLinesLeft++;
                                dTemp -= cellDataLineHeight;
                            }
                            dY = topMargin + cellPaddingY + dUsed + cellOffsetVertical;
                            if (commentsEnabled)
                                bPageRowComment[nRowCount] = true;
                            // This row slot is marked as a comment so that inner vertical grid
                            // lines are not drawn through it.
                            dPageRowHeight[nRowCount++] = dTemp;
                            // The carried slot is filled with the odd colour whatever the banding
                            // setting, then bOddRow flips so the next record takes the even
                            // colour.
                            if (cellDataOddColorValue != Color.Transparent) {
                                gdiPrinter.GFXColor = cellDataOddColorValue;
                                gdiPrinter.DrawLine(dTemp, columnNumericValues[0], dTop + dTemp / 2D, columnNumericValues[0] + dTableWidth, dTop + dTemp / 2D, GDIPrint.EndCaps.Flat);
                            }
                            bOddRow = !bOddRow;
                            dTop += dTemp;
                            dUsed += dTemp;
                            // Printing resumes at nLineOn and stops before the lines that still do
                            // not fit.
                            while (nLineOn < nLineTotal - nLinesLeft) {
                                // When any multi-line column exists the carried lines are treated
                                // as cell lines; otherwise they are treated as comment lines.
                                if (bHasMultiLine) {
                                    for (k = 0; k < headerColumnCount; k++) {
                                        j = columnIndexValues[k];
                                        if (columnRenderModes[j] == Constants.FieldRender.MultiLine) {
                                            // Wrapping is repeated with the same width as on the
                                            // first page, so the line numbers continue exactly
                                            // where they stopped.
                                            RaiseNeedCellValue(nDataRow, j);
                                            if (StopPrinting)
                                                break;
                                            nLines = WrapText(CellData, columnWidths[j] - cellOffsetHorizontal * 2D);
                                            // A column with fewer wrapped lines than nLineOn
                                            // prints nothing on this line.
                                            if (nLineOn < nLines) {
                                                if (columnJustifications[j] == Constants.TextAlign.Center) {
                                                    gdiPrinter.LeftMargin = columnNumericValues[j];
                                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j];
                                                }
                                                else {
                                                    gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                                }
                                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                                gdiPrinter.Justification = ToTextJustify(columnJustifications[j]);
                                                gdiPrinter.FontScaling = false;
                                                gdiPrinter.TextEllipsis = false;
                                                gdiPrinter.CursorY = dY;
                                                gdiPrinter.PrintText(Lines[nLineOn]);
                                            }
                                        }
                                    }
                                }
                                else {
                                    // The comment is fetched and wrapped again for each carried
                                    // line, across the table width less the side padding on both
                                    // sides.
                                    RaiseNeedComment(nDataRow);
                                    nLines = WrapText(Comment, dTableWidth - cellOffsetHorizontal * 2D);
                                    if (nLineOn < nLines) {
                                        gdiPrinter.LeftMargin = columnNumericValues[0] + cellOffsetHorizontal;
                                        gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                        gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                        gdiPrinter.FontScaling = false;
                                        gdiPrinter.TextEllipsis = false;
                                        gdiPrinter.CursorY = dY;
                                        gdiPrinter.PrintText(Lines[nLineOn]);
                                    }
                                }
                                // nLineOn counts every line slot even where a column had nothing
                                // to print, so it stays in step with nLineTotal and the saved
                                // value.
                                nLineOn++;
                                dY += cellDataLineHeight;
                            }
                            // The record counts as finished only when no lines remain; otherwise
                            // the next page resumes the same record.
                            if (nLinesLeft == 0) {
                                nFirstDataRow++;
                                nDataRow++;
                            }
                        }
                        nRowOn = 0;
                        // bFirstRow is false when a carried slot already sits at the top of the
                        // page, so the first new record then takes a band gap.
                        bFirstRow = !bContinued;
                        // DATA ROWS
                        while (nDataRow < dataRowCount && nLinesLeft == 0) {
                            if (StopPrinting)
                                break;
                            // nLastDataRow tracks the record being laid out, so the paging code
                            // below knows where the next page starts.
                            for (k = 0; k < columnCount; k++) {
                                nLastDataRow = nDataRow;
                                RaiseNeedCellValue(nDataRow, k);
                                if (StopPrinting)
                                    break;
                                columnTexts[k] = CellData;
                            }
                            if (commentsEnabled)
                                RaiseNeedComment(nDataRow);
                            // The reserve counts only one comment line; a longer comment is split
                            // later if it runs past the page.
                            if (Comment.Length > 0) {
                                // A comment needs room for at least one line plus top and bottom
                                // padding before a record is started.
                                dCommentHeight = cellDataLineHeight + 2D * cellOffsetVertical;
                            }
                            else {
                                dCommentHeight = 0D;
                            }
                            // Kept before the record counter can advance, for the block values
                            // requested after the row is drawn.
                            nBlockRow = nDataRow;
                            // The first row on a page gets no band gap, so its fit test leaves the
                            // gap out.
                            if (bandGap > 0D && !bFirstRow) {
                                // Example: dUsed 8.0, textHeight 0.25, bandGap 0.1 and a comment
                                // reserve of 0.3 make 8.65, which exceeds a usableHeight of 8.5,
                                // so the record goes to the next page.
                                if (dUsed + textHeight + fontScaleRatio + bandGap + dCommentHeight > usableHeight) {
                                    // The record does not fit, so it is given back to the next
                                    // page; the +1 in the paging code then lands on this record
                                    // again.
                                    nLastDataRow--;
                                    break;
                                }
                            }
                            else if (dUsed + textHeight + fontScaleRatio + dCommentHeight > usableHeight) {
                                // Without a band gap the test covers only the row, its
                                // fontScaleRatio reserve and the comment reserve.
                                nLastDataRow--;
                                break;
                            }
                            if (bandGap > 0D && !bFirstRow) {
                                // The gap gets its own slot flagged as a band, so the grid keeps
                                // inner column lines out of it and the image pass steps over it.
                                dPageRowHeight[nRowCount] = bandGap;
                                bPageRowBand[nRowCount++] = true;
                                if (bandFillColor != Color.Transparent) {
                                    gdiPrinter.GFXColor = bandFillColor;
                                    gdiPrinter.DrawLine(bandGap, columnNumericValues[0], dTop + bandGap / 2D, columnNumericValues[0] + dTableWidth, dTop + bandGap / 2D, GDIPrint.EndCaps.Flat);
                                }
                                dTop += bandGap;
                                dUsed += bandGap;
                            }
                            // From here on, every further record on this page is preceded by a
                            // band gap when bandGap is positive.
                            bFirstRow = false;
                            dRowHeight = 0D;
                            nLineTotal = 0;
                            nLineOn = 0;
                            nLinesLeft = 0;
                            // nLineTotal ends as the largest line count of any multi-line column
                            // in this record; a column that wraps to a single line keeps its text
                            // as fetched.
                            if (bHasMultiLine) {
                                for (j = 0; j < columnCount; j++) {
                                    if (columnRenderModes[j] == Constants.FieldRender.MultiLine) {
                                        // Wrapped lines are joined into one string per cell, which
                                        // the multi-line drawing below splits again on '\r'.
                                        nLines = WrapText(columnTexts[j], columnWidths[j] - cellOffsetHorizontal * 2D);
                                        if (nLines > 1) {
                                            if (nLines > nLineTotal)
                                                nLineTotal = nLines;
                                            sbLines.Length = 0;
                                            for (i = 0; i < nLines; i++) {
                                                if (i > 0)
                                                    sbLines.Append(Embedded.StringTable.GetString(41472));
                                                sbLines.Append(Lines[i]);
                                            }
                                            // The joined text replaces the cell value, so the
                                            // drawing step sees the wrapped lines instead of the
                                            // raw value.
                                            columnTexts[j] = sbLines.ToString();
                                        }
                                    }
                                }
                            }
                            // Height from line count. Example: 3 lines at 0.2 with 0.05 padding
                            // gives 0.7 inches.
                            dRowHeight = nLineTotal * cellDataLineHeight + cellOffsetVertical * 2D;
                            // Wrapped rows no taller than the standard row use the standard height
                            // and count as not wrapped.
                            if (dRowHeight <= textHeight) {
                                dRowHeight = 0D;
                                nLineTotal = 0;
                            }
                            // Example: dUsed 7.9 and a five-line row of 1.1 against usableHeight
                            // 8.5 lose three lines, since 1.1, 0.9 and 0.7 are all too tall,
                            // leaving 0.5 and nLinesLeft 3.
                            if (dRowHeight > 0D && dUsed + dRowHeight > usableHeight) {
                                // Lines that overflow the page are cut off and counted in
                                // nLinesLeft, and they continue on the next page.
                                while (dUsed + dRowHeight > usableHeight) {
                                    nLinesLeft++;
                                    dRowHeight -= cellDataLineHeight;
                                }
                            }
                            // The slot takes the wrapped height when it is taller than textHeight;
                            // otherwise it takes textHeight.
                            if (dRowHeight > textHeight) {
                                dPageRowHeight[nRowCount++] = dRowHeight;
                            }
                            else {
                                dPageRowHeight[nRowCount++] = textHeight;
                            }
                            // This count tells the image pass how many record rows to visit on
                            // this page.
                            nDataRowsPrinted++;
                            for (k = 0; k < headerColumnCount; k++) {
                                j = columnIndexValues[k];
                                if (StopPrinting)
                                    break;
                                // Image columns get no fill or text here; their cells are filled
                                // and painted later in the GDI+ pass.
                                if (columnRenderModes[j] != Constants.FieldRender.Image) {
                                    // Odd rows get the odd colour in every case. With banding on,
                                    // the even colour is then drawn over it for even rows.
                                    if (bOddRow || cellBandingEnabled) {
                                        if (cellDataOddColorValue != Color.Transparent) {
                                            gdiPrinter.GFXColor = cellDataOddColorValue;
                                            gdiPrinter.DrawLine(dPageRowHeight[nRowCount - 1], columnNumericValues[j], dTop + dPageRowHeight[nRowCount - 1] / 2D, columnNumericValues[j] + columnWidths[j], dTop + dPageRowHeight[nRowCount - 1] / 2D, GDIPrint.EndCaps.Flat);
                                        }
                                    }
                                    if (!bOddRow && cellBandingEnabled) {
                                        if (cellDataEvenColorValue != Color.Transparent) {
                                            gdiPrinter.GFXColor = cellDataEvenColorValue;
                                            gdiPrinter.DrawLine(dPageRowHeight[nRowCount - 1], columnNumericValues[j], dTop + dPageRowHeight[nRowCount - 1] / 2D, columnNumericValues[j] + columnWidths[j], dTop + dPageRowHeight[nRowCount - 1] / 2D, GDIPrint.EndCaps.Flat);
                                        }
                                    }
                                    if (columnJustifications[j] == Constants.TextAlign.Center) {
                                        gdiPrinter.LeftMargin = columnNumericValues[j];
                                        gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j];
                                    }
                                    else {
                                        gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                        gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                    }
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = ToTextJustify(columnJustifications[j]);
                                    if (columnRenderModes[j] != Constants.FieldRender.MultiLine) {
                                        // Truncated columns always get an ellipsis and scale only
                                        // when fontScaling is on; the other single-line modes
                                        // print at full size without an ellipsis.
                                        if (columnRenderModes[j] == Constants.FieldRender.Truncated) {
                                            gdiPrinter.FontScaling = fontScaling;
                                            gdiPrinter.TextEllipsis = true;
                                        }
                                        else {
                                            gdiPrinter.TextEllipsis = false;
                                            gdiPrinter.FontScaling = false;
                                        }
                                        if (cellAlign == Constants.CellAlign.Middle) {
                                            // Example: a 0.5 slot and a 0.2 line height put
                                            // middle-aligned text at dTop + 0.15.
                                            gdiPrinter.CursorY = dTop + (dPageRowHeight[nRowCount - 1] - cellDataLineHeight) / 2D;
                                        }
                                        else if (cellAlign == Constants.CellAlign.Top) {
                                            gdiPrinter.CursorY = dTop + cellOffsetVertical;
                                        }
                                        else {
                                            gdiPrinter.CursorY = dTop + dPageRowHeight[nRowCount - 1] - cellDataLineHeight - cellOffsetVertical;
                                        }
                                        // Tab-split text puts the part before the first tab on the
                                        // left and the next part on the right of the same cell;
                                        // any further parts are ignored.
                                        if (columnRenderModes[j] == Constants.FieldRender.Text && columnTexts[j].IndexOf('\t') >= 0) {
                                            // A tab is known to be present, so the split yields at
                                            // least two parts and ArrayTabs[1] exists.
                                            ArrayTabs = columnTexts[j].Split('\t');
                                            gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                            gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                            gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                            gdiPrinter.PrintText(ArrayTabs[0]);
                                            gdiPrinter.Justification = GDIPrint.TextJustify.Right;
                                            gdiPrinter.PrintText(ArrayTabs[1]);
                                        }
                                        else {
                                            gdiPrinter.PrintText(columnTexts[j]);
                                        }
                                    }
                                    else {
                                        gdiPrinter.FontScaling = false;
                                        gdiPrinter.TextEllipsis = false;
                                        // nLineOn is reset for each multi-line column, so after
                                        // the column loop it holds the count reached by the last
                                        // such column drawn.
                                        nLineOn = 0;
                                        ArrayLines = columnTexts[j].Split('\r');
                                        // A cell that did not wrap uses the same cellAlign
                                        // placement as an ordinary single-line cell.
                                        if (ArrayLines.Length == 1) {
                                            if (cellAlign == Constants.CellAlign.Middle) {
                                                gdiPrinter.CursorY = dTop + (dPageRowHeight[nRowCount - 1] - cellDataLineHeight) / 2D;
                                            }
                                            else if (cellAlign == Constants.CellAlign.Top) {
                                                gdiPrinter.CursorY = dTop + cellOffsetVertical;
                                            }
                                            else {
                                                gdiPrinter.CursorY = dTop + dPageRowHeight[nRowCount - 1] - cellDataLineHeight - cellOffsetVertical;
                                            }
                                            gdiPrinter.PrintText(ArrayLines[0]);
                                            nLineOn++;
                                        }
                                        else {
                                            // Wrapped cells are always top-aligned, one padding
                                            // below the slot top, whatever cellAlign says.
                                            dY = dTop + cellOffsetVertical;
                                            // Only the lines that fit on this page are drawn. The
                                            // rest wait in the carry-over state.
                                            foreach (string sLine in ArrayLines) {
                                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                                gdiPrinter.CursorY = dY;
                                                gdiPrinter.PrintText(sLine);
                                                dY += cellDataLineHeight;
                                                nLineOn++;
                                                // Example: nLineTotal 5 and nLinesLeft 3 stop after
                                                // two lines; a column with fewer lines ends when its
                                                // own lines run out.
                                                if (nLineOn == nLineTotal - nLinesLeft)
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                            // dTop and dUsed advance together by the slot height, keeping the page
                            // position and the used height in step.
                            dTop += dPageRowHeight[nRowCount - 1];
                            dUsed += dPageRowHeight[nRowCount - 1];
                            // BLOCK CELLS BELOW THE ROW
                            if (reportType == ReportType.SingleBlock) {
                                // i counts blocks on the current block line, and dY is the top of
                                // that line, starting just below the record row.
                                i = 0;
                                dY = dTop;
                                dLeft = leftMargin + cellPaddingX + centerOffset;
                                for (j = 0; j < totalBlocks; j++) {
                                    if (i == 0) {
                                        dLeft = leftMargin + cellPaddingX + centerOffset;
                                        // When headers sit beside the data, each block line begins
                                        // with its own header slot of cellHeight.
                                        if (blockHeadersEnabled && !blockHeaderTop) {
                                            bPageRowBlock[nRowCount] = true;
                                            dPageRowHeight[nRowCount++] = cellHeight;
                                            dUsed += cellHeight;
                                            // When blockFillAsCell is set, the cell header colour
                                            // is used; otherwise the block header colour is used.
                                            // Either one that is not transparent triggers the
                                            // fill.
                                            if (cellHeaderColorValue != Color.Transparent && blockFillAsCell || blockHeaderColor != Color.Transparent) {
                                                if (blockFillAsCell) {
                                                    gdiPrinter.GFXColor = cellHeaderColorValue;
                                                }
                                                else {
                                                    gdiPrinter.GFXColor = blockHeaderColor;
                                                }
                                                // This fill spans usableWidth from the table's left
                                                // edge, not the table width.
                                                gdiPrinter.DrawLine(cellHeight, dLeft, dY + cellHeight / 2D, dLeft + usableWidth, dY + cellHeight / 2D, GDIPrint.EndCaps.Flat);
                                            }
                                        }
                                        bPageRowBlock[nRowCount] = true;
                                        // The data line slot uses cellWidth as its height, and
                                        // every block data position below uses cellWidth the same
                                        // way.
                                        dPageRowHeight[nRowCount++] = cellWidth;
                                        dUsed += cellWidth;
                                        // Odd and even fills follow the same scheme as the row
                                        // cells; blockFillAsCell chooses the cell colours over
                                        // blockDataColor.
                                        if (bOddRow || cellBandingEnabled) {
                                            if (blockFillAsCell && cellDataOddColorValue != Color.Transparent || blockDataColor != Color.Transparent) {
                                                if (blockFillAsCell) {
                                                    gdiPrinter.GFXColor = cellDataOddColorValue;
                                                }
                                                else {
                                                    gdiPrinter.GFXColor = blockDataColor;
                                                }
                                                // With headers beside the data, the fill moves down
                                                // one cellHeight so it covers the data line and not
                                                // its header.
                                                if (blockHeadersEnabled && !blockHeaderTop) {
                                                    gdiPrinter.DrawLine(cellWidth, dLeft, dY + cellHeight + cellWidth / 2D, dLeft + usableWidth, dY + cellHeight + cellWidth / 2D, GDIPrint.EndCaps.Flat);
                                                }
                                                else {
                                                    gdiPrinter.DrawLine(cellWidth, dLeft, dY + cellWidth / 2D, dLeft + usableWidth, dY + cellWidth / 2D, GDIPrint.EndCaps.Flat);
                                                }
                                            }
                                        }
                                        if (!bOddRow && cellBandingEnabled) {
                                            if (blockFillAsCell && cellDataEvenColorValue != Color.Transparent || blockDataColor != Color.Transparent) {
                                                if (blockFillAsCell) {
                                                    gdiPrinter.GFXColor = cellDataEvenColorValue;
                                                }
                                                else {
                                                    gdiPrinter.GFXColor = blockDataColor;
                                                }
                                                if (blockHeadersEnabled && !blockHeaderTop) {
                                                    gdiPrinter.DrawLine(cellWidth, dLeft, dY + cellHeight + cellWidth / 2D, dLeft + usableWidth, dY + cellHeight + cellWidth / 2D, GDIPrint.EndCaps.Flat);
                                                }
                                                else {
                                                    gdiPrinter.DrawLine(cellWidth, dLeft, dY + cellWidth / 2D, dLeft + usableWidth, dY + cellWidth / 2D, GDIPrint.EndCaps.Flat);
                                                }
                                            }
                                        }
                                    }
                                    // Block values belong to the record just printed, captured as
                                    // nBlockRow before the record counter moves on.
                                    RaiseNeedBlockValues(nBlockRow, j);
                                    // The block header is printed on its own line above the data
                                    // only when headers are enabled and not placed at the page
                                    // top.
                                    if (blockHeadersEnabled && !blockHeaderTop) {
                                        oFontSpecs = blockHeaderFont;
                                        if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                                        if (blockJustifyMode == Constants.TextAlign.Center) {
                                            gdiPrinter.LeftMargin = dLeft;
                                            gdiPrinter.RightMargin = dLeft + blockWidth;
                                        }
                                        else {
                                            gdiPrinter.LeftMargin = dLeft + cellOffsetHorizontal;
                                            gdiPrinter.RightMargin = dLeft + blockWidth - cellOffsetHorizontal;
                                        }
                                        gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                        gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                        gdiPrinter.FontScaling = blockDataKind == BlockDataType.Scaled;
                                        gdiPrinter.TextEllipsis = blockDataKind == BlockDataType.Truncated;
                                        if (cellAlign == Constants.CellAlign.Middle) {
                                            gdiPrinter.CursorY = dY + (cellHeight - blockHeaderLineHeight) / 2D;
                                        }
                                        else if (cellAlign == Constants.CellAlign.Top) {
                                            gdiPrinter.CursorY = dY + cellOffsetVertical;
                                        }
                                        else {
                                            gdiPrinter.CursorY = dY + cellHeight - blockHeaderLineHeight - cellOffsetVertical;
                                        }
                                        gdiPrinter.PrintText(BlockHeader);
                                    }
                                    // Block data uses its own font, set for every block because
                                    // the header step above may have switched fonts.
                                    oFontSpecs = blockDataFont;
                                    if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                                    if (blockJustifyMode == Constants.TextAlign.Center) {
                                        gdiPrinter.LeftMargin = dLeft;
                                        gdiPrinter.RightMargin = dLeft + blockWidth;
                                    }
                                    else {
                                        gdiPrinter.LeftMargin = dLeft + cellOffsetHorizontal;
                                        gdiPrinter.RightMargin = dLeft + blockWidth - cellOffsetHorizontal;
                                    }
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                    gdiPrinter.FontScaling = blockDataKind == BlockDataType.Scaled;
                                    gdiPrinter.TextEllipsis = blockDataKind == BlockDataType.Truncated;
                                    // dTemp is the header offset: cellHeight when a header line
                                    // precedes each data line, otherwise zero.
                                    if (blockHeadersEnabled && !blockHeaderTop) {
                                        dTemp = cellHeight;
                                    }
                                    else {
                                        dTemp = 0D;
                                    }
                                    if (cellAlign == Constants.CellAlign.Middle) {
                                        // Example: dTemp 0.25, cellWidth 0.3 and a data line
                                        // height of 0.2 put middle-aligned data 0.3 below dY.
                                        gdiPrinter.CursorY = dY + dTemp + (cellWidth - blockDataLineHeight) / 2D;
                                    }
                                    else if (cellAlign == Constants.CellAlign.Top) {
                                        gdiPrinter.CursorY = dY + dTemp + cellOffsetVertical;
                                    }
                                    else {
                                        gdiPrinter.CursorY = dY + dTemp + cellWidth - blockDataLineHeight - cellOffsetVertical;
                                    }
                                    gdiPrinter.PrintText(BlockData);
                                    i++;
                                    dLeft += blockWidth;
                                    if (i == blocksPerRowCount) {
                                        // Each completed block line moves dY down by one data
                                        // height plus the header offset.
                                        dY += cellWidth + dTemp;
                                        i = 0;
                                    }
                                }
                                // pageIndex is the number of block lines per record, so the row
                                // top advances by that many data heights, plus header heights when
                                // headers sit beside the data.
                                dTop += pageIndex * cellWidth;
                                // Example: pageIndex 2, cellWidth 0.3 and cellHeight 0.25 with
                                // headers beside the data move dTop down by 1.1.
                                if (blockHeadersEnabled && !blockHeaderTop) {
                                    dTop += pageIndex * cellHeight;
                                }
                            }
                            // ROW COMMENT
                            if (Comment.Length > 0) {
                                // Each record's comment starts with nothing carried; nLinesLeft
                                // then counts lines that do not fit.
                                nLinesLeft = 0;
                                nLines = WrapText(Comment, dTableWidth - cellOffsetHorizontal * 2D);
                                // nLineTotal is kept as the carry-over total in case the comment
                                // is split.
                                nLineTotal = nLines;
                                // If not even one comment line fits, the whole comment moves to
                                // the next page with no row slot here.
                                if (dUsed + cellDataLineHeight + cellOffsetVertical * 2D > usableHeight) {
                                    nLinesLeft = nLines;
                                }
                                else {
                                    // Example: 4 lines at 0.2 plus 0.1 padding need 0.9; with
                                    // dUsed 7.9 and usableHeight 8.5 two lines are cut, leaving
                                    // 0.5 and nLinesLeft 2.
                                    dRowHeight = nLines * cellDataLineHeight + cellOffsetVertical * 2D;
                                    // The comment is trimmed from the bottom until it fits; lines
                                    // cut off are counted for the next page.
                                    while (dRowHeight + dUsed > usableHeight) {
                                        dRowHeight -= cellDataLineHeight;
                                        nLinesLeft++;
                                    }
                                    dPageRowHeight[nRowCount] = dRowHeight;
                                    // Flagged as a comment so the column grid leaves out inner
                                    // vertical lines and the image pass steps over it.
                                    bPageRowComment[nRowCount++] = true;
                                    gdiPrinter.FontScaling = false;
                                    gdiPrinter.TextEllipsis = false;
                                    // The comment row takes the same odd or even fill as the
                                    // record it belongs to, across the whole table width.
                                    if (bOddRow || cellBandingEnabled) {
                                        if (cellDataOddColorValue != Color.Transparent) {
                                            gdiPrinter.GFXColor = cellDataOddColorValue;
                                            gdiPrinter.DrawLine(dPageRowHeight[nRowCount - 1], columnNumericValues[0], dTop + dPageRowHeight[nRowCount - 1] / 2D, columnNumericValues[0] + dTableWidth, dTop + dPageRowHeight[nRowCount - 1] / 2D, GDIPrint.EndCaps.Flat);
                                        }
                                    }
                                    if (!bOddRow && cellBandingEnabled) {
                                        if (cellDataEvenColorValue != Color.Transparent) {
                                            gdiPrinter.GFXColor = cellDataEvenColorValue;
                                            gdiPrinter.DrawLine(dPageRowHeight[nRowCount - 1], columnNumericValues[0], dTop + dPageRowHeight[nRowCount - 1] / 2D, columnNumericValues[0] + dTableWidth, dTop + dPageRowHeight[nRowCount - 1] / 2D, GDIPrint.EndCaps.Flat);
                                        }
                                    }
                                    nLineOn = 0;
                                    dY = dTop + cellOffsetVertical;
                                    // Lines still holds the wrapped comment from the WrapText call
                                    // above; it prints left-justified from the first column's left
                                    // edge.
                                    foreach (string sLine in Lines) {
                                        gdiPrinter.LeftMargin = columnNumericValues[0] + cellOffsetHorizontal;
                                        gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                        gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                        gdiPrinter.CursorY = dY;
                                        gdiPrinter.PrintText(sLine);
                                        dY += cellDataLineHeight;
                                        nLineOn++;
                                        if (nLineOn == nLineTotal - nLinesLeft)
                                            break;
                                    }
                                    dUsed += dPageRowHeight[nRowCount - 1];
                                    dTop += dPageRowHeight[nRowCount - 1];
                                }
                            }
                            // Parity flips once per record, after its row, its block lines and its
                            // comment.
                            bOddRow = !bOddRow;
                            // While comment or cell lines remain, the record is not advanced, so
                            // the next page resumes it.
                            if (nLinesLeft == 0)
                                nDataRow++;
                        }
                        // TOTALS
                        if (nDataRow == dataRowCount && footerRowCount > 0 && nLinesLeft == 0 && dTop + textWidth <= topMargin + cellPaddingY + usableHeight) {
                            oFontSpecs = cellTotalFont;
                            if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                            // One slot holds all footer rows, stacked at cellTotalLineHeight
                            // inside the textWidth height.
                            dPageRowHeight[nRowCount++] = textWidth;
                            for (k = 0; k < headerColumnCount; k++) {
                                j = columnIndexValues[k];
                                if (StopPrinting)
                                    break;
                                // The totals fill is drawn for every visible column, image columns
                                // included.
                                if (cellTotalsColorValue != Color.Transparent) {
                                    gdiPrinter.GFXColor = cellTotalsColorValue;
                                    gdiPrinter.DrawLine(textWidth, columnNumericValues[j], dTop + textWidth / 2D, columnNumericValues[j] + columnWidths[j], dTop + textWidth / 2D, GDIPrint.EndCaps.Flat);
                                }
                                // Image columns get the totals fill but no total text.
                                if (columnRenderModes[j] != Constants.FieldRender.Image) {
                                    dY = dTop + cellOffsetVertical;
                                    for (i = 0; i < footerRowCount; i++) {
                                        // Total rows are requested as record numbers following the
                                        // data, from dataRowCount up to dataRowCount +
                                        // footerRowCount - 1.
                                        RaiseNeedCellValue(nDataRow + i, j);
                                        if (columnJustifications[j] == Constants.TextAlign.Center) {
                                            gdiPrinter.LeftMargin = columnNumericValues[j];
                                            gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j];
                                        }
                                        else {
                                            gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                            gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                        }
                                        gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                        gdiPrinter.CursorY = dY;
                                        gdiPrinter.Justification = ToTextJustify(columnJustifications[j]);
                                        // In totals, Truncated columns get both scaling and
                                        // ellipsis, whatever fontScaling says.
                                        gdiPrinter.FontScaling = columnRenderModes[j] == Constants.FieldRender.Truncated;
                                        gdiPrinter.TextEllipsis = columnRenderModes[j] == Constants.FieldRender.Truncated;
                                        gdiPrinter.PrintText(CellData);
                                        dY += cellTotalLineHeight;
                                    }
                                }
                            }
                            dTop += textWidth;
                            // Moving past every data and total row makes the paging test below
                            // treat the report as complete.
                            nDataRow = dataRowCount + footerRowCount;
                            lastBlockIndex = dataRowCount + footerRowCount;
                            bTotalsPrinted = true;
                        }
                        // The text window of the last cell drawn is cleared once the table text is
                        // done.
                        gdiPrinter.LeftMargin = 0D;
                        gdiPrinter.RightMargin = 0D;
                        // IMAGES ARE DRAWN WITH GDI+ AFTER THE DEVICE CONTEXT IS RELEASED
                        if (bHasImages && nDataRowsPrinted > 0) {
                            // GDI+ calls on ev.Graphics fail while its HDC is held, so the context
                            // is released before any image is drawn.
                            ev.Graphics.ReleaseHdc();
                            bHdcHeld = false;
                            // The wrapper's handle is cleared while the surface is used through
                            // GDI+.
                            gdiPrinter.PrinterDC = IntPtr.Zero;
                            ev.Graphics.InterpolationMode = renderModeValue;
                            // Pixel units and the chosen interpolation mode apply to the GDI+
                            // fills and images below.
                            ev.Graphics.PageUnit = GraphicsUnit.Pixel;
                            // SourceCopy writes image pixels over the filled cell without
                            // blending.
                            ev.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                            // Images are inset by 1/64 inch in total, half on each side, so cell
                            // borders stay visible.
                            dImageInset = 0.015625;
                            // n is the record for each image row; it starts at nFirstDataRow,
                            // which is past a carried record that finished at the top of the page.
                            n = nFirstDataRow;
                            // dTop starts below the column header, matching where the first data
                            // slot was placed.
                            dTop = topMargin + cellPaddingY + headerRowHeight;
                            dUsed = headerRowHeight;
                            if (cellHeaderLineCount > 0) {
                                // Slot 0 is the column header whenever labels exist, so the walk
                                // starts at slot 1.
                                nRowOn = 1;
                            }
                            else {
                                nRowOn = 0;
                            }
                            // The carried-over row at the top of the page holds no images, so its
                            // slot is skipped.
                            if (bContinued) {
                                dTop += dPageRowHeight[nRowOn];
                                dUsed += dPageRowHeight[nRowOn];
                                nRowOn++;
                            }
                            // nLines is reused as a countdown of record rows still to visit.
                            nLines = nDataRowsPrinted;
                            while (nLines != 0) {
                                nLines--;
                                // Band and comment rows hold no images and are stepped over, so
                                // each image lines up with its record row.
                                while (bPageRowBand[nRowOn] || bPageRowComment[nRowOn]) {
                                    dTop += dPageRowHeight[nRowOn];
                                    dUsed += dPageRowHeight[nRowOn];
                                    nRowOn++;
                                }
                                // Example: slots of header, record, band and record put image rows
                                // in slots 1 and 3, since the band in slot 2 is stepped over
                                // above.
                                for (k = 0; k < headerColumnCount; k++) {
                                    j = columnIndexValues[k];
                                    if (columnRenderModes[j] == Constants.FieldRender.Image) {
                                        RaiseNeedCellValue(n, j);
                                        // The cell is first filled with imageBackColor, so a
                                        // missing file still shows a plain cell.
                                        gdiPrinter.FillRectangle(ev.Graphics, columnNumericValues[j], dTop, columnWidths[j], dPageRowHeight[nRowOn], imageBackColor);
                                        // Example: a column at 2.0 gives an image left of
                                        // 2.0078125 and a width reduced by 0.015625.
                                        dLeft = columnNumericValues[j] + dImageInset / 2D;
                                        // Cell values for image columns are file paths; a missing
                                        // file leaves only the background fill.
                                        if (CellData.Length > 0 && File.Exists(CellData)) {
                                            // The image is scaled to fit inside the inset cell and
                                            // placed at the top, middle or bottom to follow
                                            // cellAlign.
                                            switch (cellAlign) {
                                                case Constants.CellAlign.Top:
                                                    gdiPrinter.PrintImage(ev.Graphics, dLeft, dTop + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, columnWidths[j] - dImageInset, dPageRowHeight[nRowOn] - dImageInset, 0, CellData, imageBackColor, GDIPrint.ImageJustify.Top);
                                                    break;
                                                case Constants.CellAlign.Middle:
                                                    gdiPrinter.PrintImage(ev.Graphics, dLeft, dTop + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, columnWidths[j] - dImageInset, dPageRowHeight[nRowOn] - dImageInset, 0, CellData, imageBackColor, GDIPrint.ImageJustify.Center);
                                                    break;
                                                case Constants.CellAlign.Bottom:
                                                    gdiPrinter.PrintImage(ev.Graphics, dLeft, dTop + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, columnWidths[j] - dImageInset, dPageRowHeight[nRowOn] - dImageInset, 0, CellData, imageBackColor, GDIPrint.ImageJustify.Bottom);
                                                    break;
                                            }
                                        }
                                    }
                                }
                                // One record row is used per pass, moving on to the next slot and
                                // the next record.
                                dUsed += dPageRowHeight[nRowOn];
                                dTop += dPageRowHeight[nRowOn];
                                nRowOn++;
                                n++;
                            }
                            // The context is taken back so the grid lines below can be drawn
                            // through gdiPrinter.
                            gdiPrinter.PrinterDC = ev.Graphics.GetHdc();
                            bHdcHeld = true;
                        }
                        // GRID LINES
                        gdiPrinter.GFXColor = gridLineColorValue;
                        if (nRowCount > 0) {
                            // Lines are placed by summing slot heights from the table top, in the
                            // same order the slots were filled.
                            dTop = topMargin + cellPaddingY;
                            dGridBottom = dTop;
                            // The loop runs to nRowCount inclusive so the closing bottom edge is
                            // drawn; the edge rows are the first and the closing one.
                            for (n = 0; n <= nRowCount; n++) {
                                bEdge = n == 0 || n == nRowCount;
                                bDraw = false;
                                // Outline draws only the first and closing lines; Horizontal and
                                // Both draw a line at the top of every slot and the closing one.
                                if (bEdge && gridLineStyle == GridLineType.Outline)
                                    bDraw = true;
                                if (gridLineStyle == GridLineType.Horizontal || gridLineStyle == GridLineType.Both)
                                    bDraw = true;
                                if (bDraw) {
                                    gdiPrinter.DrawLine(cellLineThickness / 72D, leftMargin + cellPaddingX + centerOffset, dTop, leftMargin + cellPaddingX + centerOffset + dTableWidth, dTop, GDIPrint.EndCaps.Square);
                                    dGridBottom = dTop;
                                }
                                // Vertical lines start at the left of the first visible column and
                                // step by each visible column's width, giving headerColumnCount +
                                // 1 positions.
                                dLeft = columnNumericValues[columnIndexValues[0]];
                                for (k = 0; k <= headerColumnCount; k++) {
                                    bEdge = k == 0 || k == headerColumnCount;
                                    bDraw = false;
                                    if (bEdge && gridLineStyle == GridLineType.Outline)
                                        bDraw = true;
                                    if (gridLineStyle == GridLineType.Vertical || gridLineStyle == GridLineType.Both)
                                        bDraw = true;
                                    // Band, comment and block rows span the whole table, so only
                                    // the outer vertical edges cross them.
                                    if (bPageRowBand[n] && !bEdge)
                                        bDraw = false;
                                    if (bPageRowComment[n] && !bEdge)
                                        bDraw = false;
                                    if (bPageRowBlock[n] && !bEdge)
                                        bDraw = false;
                                    // Each vertical segment spans only one slot, so it can be left
                                    // out in band, comment and block rows while drawn in the
                                    // others.
                                    if (bDraw)
                                        gdiPrinter.DrawLine(cellLineThickness / 72D, dLeft, dTop, dLeft, dTop + dPageRowHeight[n], GDIPrint.EndCaps.Square);
                                    if (k < headerColumnCount)
                                        dLeft += columnWidths[columnIndexValues[k]];
                                }
                                dTop += dPageRowHeight[n];
                            }
                            dTop = topMargin + cellPaddingY;
                            dGridBottom = dTop;
                            // A second pass draws the inner vertical lines between block cells,
                            // which the column pass above skipped.
                            for (n = 0; n <= nRowCount; n++) {
                                dLeft = leftMargin + cellPaddingX + centerOffset;
                                for (k = 0; k <= blocksPerRowCount; k++) {
                                    bDraw = false;
                                    if (gridLineStyle == GridLineType.Vertical || gridLineStyle == GridLineType.Both)
                                        bDraw = true;
                                    if (!bPageRowBlock[n])
                                        bDraw = false;
                                    if (bDraw)
                                        gdiPrinter.DrawLine(cellLineThickness / 72D, dLeft, dTop, dLeft, dTop + dPageRowHeight[n], GDIPrint.EndCaps.Square);
                                    dLeft += blockWidth;
                                }
                                dTop += dPageRowHeight[n];
                            }
                        }
                        // ClosePrint flushes the GDI output before the context is released for
                        // this page.
                        gdiPrinter.ClosePrint(false);
                        // Released after the grid, so no handle from this page is still held when
                        // the page ends.
                        ev.Graphics.ReleaseHdc();
                        bHdcHeld = false;
                        gdiPrinter.PrinterDC = IntPtr.Zero;
                        // A stop request made during this call ends the job at once, with
                        // HasMorePages false.
                        RaiseIdle();
                        if (StopPrinting) {
                            ev.HasMorePages = false;
                            return;
                        }
                    }
                    // STAGGERED LAYOUT
                    if (reportType == ReportType.Staggered) {
                        // Each staggered record spreads its columns over CurrentPage sub-rows
                        // chosen by ItemGroups, with an optional image strip imageCount ×
                        // imageWidthValue wide at the left.
                        gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_NOUPDATECP;
                        dTop = topMargin + cellPaddingY;
                        // nFirstDataRow restarts at the page's first record for this layout.
                        nFirstDataRow = lastBlockIndex;
                        if (cellHeaderLineCount > 0) {
                            if (cellHeaderColorValue != Color.Transparent) {
                                gdiPrinter.GFXColor = cellHeaderColorValue;
                                // The header bar is barHeight thick across the whole usable width.
                                gdiPrinter.DrawLine(barHeight, leftMargin + cellPaddingX + centerOffset, topMargin + cellPaddingY + barHeight / 2D, leftMargin + cellPaddingX + usableWidth + centerOffset, topMargin + cellPaddingY + barHeight / 2D, GDIPrint.EndCaps.Flat);
                            }
                            // In the staggered layout each record spans CurrentPage sub-rows, and
                            // the header reserves the same number of slots.
                            for (i = 0; i < CurrentPage; i++) {
                                // Each header sub-row slot is barWidth tall.
                                dPageRowHeight[nRowCount++] = barWidth;
                            }
                            oFontSpecs = cellHeaderFont;
                            if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, columnRotationAngle, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                            // All columns are labelled in column order, not through
                            // columnIndexValues.
                            for (j = 0; j < columnCount; j++) {
                                // dY restarts at dTop for every column, so columns in one group
                                // share the same label top.
                                dY = dTop;
                                if (columnHeaders[j].Length > 0) {
                                    ArrayLines = columnHeaders[j].Split('^');
                                    // Labels are top-aligned one padding below the sub-row top.
                                    gdiPrinter.CursorY = dY + cellOffsetVertical;
                                    if (columnJustifications[j] == Constants.TextAlign.Center) {
                                        gdiPrinter.LeftMargin = columnNumericValues[j];
                                        gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j];
                                    }
                                    else {
                                        gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                        gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                    }
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = ToTextJustify(columnJustifications[j]);
                                    // Only the first caret-separated part of a heading prints in
                                    // this layout.
                                    gdiPrinter.PrintText(ArrayLines[0]);
                                }
                                // Columns whose group number rises start a new sub-row, so the
                                // cursor moves down one sub-row height.
                                if (j + 1 < columnCount && ItemGroups[j + 1] > ItemGroups[j])
                                    dTop += barWidth;
                            }
                        }
                        oFontSpecs = cellDataFont;
                        if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                        // Data starts one barHeight below the table top.
                        dUsed = barHeight;
                        dTop = topMargin + cellPaddingY + barHeight;
                        bOddRow = true;
                        // The carry-over fields are read again for this layout; here only comment
                        // lines are ever carried.
                        nLinesLeft = blockIndex;
                        nLineOn = rowIndex;
                        nLineTotal = columnIndex;
                        dContinuedHeight = 0D;
                        // COMMENT LINES CARRIED OVER FROM THE PREVIOUS PAGE
                        if (nLinesLeft > 0) {
                            bContinued = true;
                            // Only comments carry over in this layout. Cells never wrap here.
                            dTemp = nLinesLeft * cellDataLineHeight + cellOffsetVertical * 2D;
                            dContinuedHeight = dTemp;
                            nLinesLeft = 0;
                            // Same trimming as the row layouts: each line that does not fit is
                            // taken off and counted for the next page.
                            while (dTemp + dUsed > usableHeight) {
                                nLinesLeft++;
                                dTemp -= cellDataLineHeight;
                            }
                            dY = topMargin + cellPaddingY + dUsed + cellOffsetVertical;
                            if (commentsEnabled)
                                bPageRowComment[nRowCount] = true;
                            dPageRowHeight[nRowCount++] = dTemp;
                            if (cellDataOddColorValue != Color.Transparent) {
                                gdiPrinter.GFXColor = cellDataOddColorValue;
                                // The carried fill spans the whole usable width from the table's
                                // left edge.
                                gdiPrinter.DrawLine(dTemp, leftMargin + cellPaddingX, dTop + dTemp / 2D, leftMargin + cellPaddingX + usableWidth, dTop + dTemp / 2D, GDIPrint.EndCaps.Flat);
                            }
                            bOddRow = !bOddRow;
                            dTop += dTemp;
                            dUsed += dTemp;
                            while (nLineOn < nLineTotal - nLinesLeft) {
                                RaiseNeedComment(nDataRow);
                                // Comments wrap across the usable width, since a staggered record
                                // spans the page.
                                nLines = WrapText(Comment, usableWidth - cellOffsetHorizontal * 2D);
                                if (nLineOn < nLines) {
                                    gdiPrinter.LeftMargin = leftMargin + cellPaddingX + cellOffsetHorizontal;
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                    gdiPrinter.FontScaling = false;
                                    gdiPrinter.TextEllipsis = false;
                                    gdiPrinter.CursorY = dY;
                                    gdiPrinter.PrintText(Lines[nLineOn]);
                                }
                                nLineOn++;
                                dY += cellDataLineHeight;
                            }
                            // A finished carried comment moves nDataRow on, so nImageRow below
                            // starts at the first record that gets a row here.
                            if (nLinesLeft == 0) {
                                nFirstDataRow++;
                                nDataRow++;
                            }
                        }
                        bFirstRow = !bContinued;
                        // nImageRow marks the first record whose images are drawn in the image
                        // pass.
                        nImageRow = nDataRow;
                        // DATA ROWS
                        while (nDataRow < dataRowCount && nLinesLeft == 0) {
                            if (StopPrinting)
                                break;
                            // Values for all columns go into columnTexts, and nLastDataRow points
                            // at this record before the fit test.
                            for (k = 0; k < columnCount; k++) {
                                nLastDataRow = nDataRow;
                                RaiseNeedCellValue(nDataRow, k);
                                if (StopPrinting)
                                    break;
                                columnTexts[k] = CellData;
                            }
                            if (commentsEnabled)
                                RaiseNeedComment(nDataRow);
                            if (Comment.Length > 0) {
                                dCommentHeight = cellDataLineHeight + 2D * cellOffsetVertical;
                            }
                            else {
                                dCommentHeight = 0D;
                            }
                            // A staggered record's full height is dividerHeight, which the fit
                            // test adds to the band gap and comment reserve.
                            if (bandGap > 0D && !bFirstRow) {
                                if (dUsed + dividerHeight + bandGap + dCommentHeight > usableHeight) {
                                    nLastDataRow--;
                                    break;
                                }
                            }
                            else if (dUsed + dividerHeight + dCommentHeight > usableHeight) {
                                nLastDataRow--;
                                break;
                            }
                            if (bandGap > 0D && !bFirstRow) {
                                dPageRowHeight[nRowCount] = bandGap;
                                bPageRowBand[nRowCount++] = true;
                                if (bandFillColor != Color.Transparent) {
                                    gdiPrinter.GFXColor = bandFillColor;
                                    gdiPrinter.DrawLine(bandGap, leftMargin + cellPaddingX, dTop + bandGap / 2D, leftMargin + cellPaddingX + usableWidth, dTop + bandGap / 2D, GDIPrint.EndCaps.Flat);
                                }
                                dTop += bandGap;
                                dUsed += bandGap;
                            }
                            bFirstRow = false;
                            dRowHeight = 0D;
                            nLineTotal = 0;
                            nLineOn = 0;
                            nLinesLeft = 0;
                            // The record's top is stored so the image and grid passes can find
                            // each record among its sub-rows, band rows and comment rows.
                            dPageRowTop[nRowCount] = dTop;
                            for (i = 0; i < CurrentPage; i++) {
                                // Each record reserves CurrentPage sub-row slots of dividerWidth.
                                dPageRowHeight[nRowCount++] = dividerWidth;
                            }
                            // If the sub-rows are shorter than the record height, a filler slot
                            // makes up the difference so the row total still matches.
                            if (CurrentPage * dividerWidth < dividerHeight) {
                                // Example: three sub-rows of 0.25 against a dividerHeight of 1.0
                                // add a filler slot of 0.25.
                                dPageRowHeight[nRowCount] = dividerHeight - CurrentPage * dividerWidth;
                                bPageRowFiller[nRowCount++] = true;
                            }
                            nDataRowsPrinted++;
                            if (bOddRow || cellBandingEnabled) {
                                if (cellDataOddColorValue != Color.Transparent) {
                                    gdiPrinter.GFXColor = cellDataOddColorValue;
                                    // The record fill runs from the first column's left position
                                    // to the right edge of the usable width, one dividerHeight
                                    // tall.
                                    gdiPrinter.DrawLine(dividerHeight, columnNumericValues[0], dTop + dividerHeight / 2D, leftMargin + cellPaddingX + usableWidth, dTop + dividerHeight / 2D, GDIPrint.EndCaps.Flat);
                                }
                            }
                            if (!bOddRow && cellBandingEnabled) {
                                if (cellDataEvenColorValue != Color.Transparent) {
                                    gdiPrinter.GFXColor = cellDataEvenColorValue;
                                    gdiPrinter.DrawLine(dividerHeight, columnNumericValues[0], dTop + dividerHeight / 2D, leftMargin + cellPaddingX + usableWidth, dTop + dividerHeight / 2D, GDIPrint.EndCaps.Flat);
                                }
                            }
                            // dY is the top of the current sub-row and steps down by dividerWidth
                            // at each group change.
                            dY = dTop;
                            for (j = 0; j < columnCount; j++) {
                                if (StopPrinting)
                                    break;
                                if (columnJustifications[j] == Constants.TextAlign.Center) {
                                    gdiPrinter.LeftMargin = columnNumericValues[j];
                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j];
                                }
                                else {
                                    gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                }
                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.Justification = ToTextJustify(columnJustifications[j]);
                                gdiPrinter.FontScaling = false;
                                gdiPrinter.TextEllipsis = false;
                                if (cellAlign == Constants.CellAlign.Middle) {
                                    // Example: a 0.3 sub-row and a 0.2 line height put
                                    // middle-aligned text 0.05 below the sub-row top.
                                    gdiPrinter.CursorY = dY + (dividerWidth - cellDataLineHeight) / 2D;
                                }
                                else if (cellAlign == Constants.CellAlign.Top) {
                                    gdiPrinter.CursorY = dY + cellOffsetVertical;
                                }
                                else {
                                    gdiPrinter.CursorY = dY + dividerWidth - cellDataLineHeight - cellOffsetVertical;
                                }
                                // Tab-split text works as in the row layouts: the part before the
                                // first tab on the left, the next part on the right.
                                if (columnRenderModes[j] == Constants.FieldRender.Text && columnTexts[j].IndexOf('\t') >= 0) {
                                    ArrayTabs = columnTexts[j].Split('\t');
                                    gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                    gdiPrinter.PrintText(ArrayTabs[0]);
                                    gdiPrinter.Justification = GDIPrint.TextJustify.Right;
                                    gdiPrinter.PrintText(ArrayTabs[1]);
                                }
                                else {
                                    gdiPrinter.PrintText(columnTexts[j]);
                                }
                                // Example: groups 0, 0, 1, 1, 2 put columns 0 and 1 on the first
                                // sub-row, 2 and 3 on the second, and 4 on the third.
                                if (j + 1 < columnCount && ItemGroups[j + 1] > ItemGroups[j])
                                    dY += dividerWidth;
                            }
                            // The record advances by dividerHeight, which covers its sub-rows and
                            // any filler.
                            dTop += dividerHeight;
                            dUsed += dividerHeight;
                            // ROW COMMENT
                            if (Comment.Length > 0) {
                                nLinesLeft = 0;
                                // nLineTotal is set before any trimming, so a split comment
                                // carries its full wrapped count to the next page.
                                nLines = WrapText(Comment, usableWidth - cellOffsetHorizontal * 2D);
                                nLineTotal = nLines;
                                if (dUsed + cellDataLineHeight + cellOffsetVertical * 2D > usableHeight) {
                                    nLinesLeft = nLines;
                                }
                                else {
                                    dRowHeight = nLines * cellDataLineHeight + cellOffsetVertical * 2D;
                                    // Lines that do not fit are trimmed from the bottom and left
                                    // for the next page.
                                    while (dRowHeight + dUsed > usableHeight) {
                                        dRowHeight -= cellDataLineHeight;
                                        nLinesLeft++;
                                    }
                                    dPageRowHeight[nRowCount] = dRowHeight;
                                    // Comment rows are left out of the image pass, the inner
                                    // column lines and the sub-row group count.
                                    bPageRowComment[nRowCount++] = true;
                                    gdiPrinter.FontScaling = false;
                                    gdiPrinter.TextEllipsis = false;
                                    if (bOddRow || cellBandingEnabled) {
                                        if (cellDataOddColorValue != Color.Transparent) {
                                            gdiPrinter.GFXColor = cellDataOddColorValue;
                                            gdiPrinter.DrawLine(dPageRowHeight[nRowCount - 1], leftMargin + cellPaddingX, dTop + dPageRowHeight[nRowCount - 1] / 2D, leftMargin + cellPaddingX + usableWidth, dTop + dPageRowHeight[nRowCount - 1] / 2D, GDIPrint.EndCaps.Flat);
                                        }
                                    }
                                    if (!bOddRow && cellBandingEnabled) {
                                        if (cellDataEvenColorValue != Color.Transparent) {
                                            gdiPrinter.GFXColor = cellDataEvenColorValue;
                                            gdiPrinter.DrawLine(dPageRowHeight[nRowCount - 1], leftMargin + cellPaddingX, dTop + dPageRowHeight[nRowCount - 1] / 2D, leftMargin + cellPaddingX + usableWidth, dTop + dPageRowHeight[nRowCount - 1] / 2D, GDIPrint.EndCaps.Flat);
                                        }
                                    }
                                    nLineOn = 0;
                                    dY = dTop + cellOffsetVertical;
                                    // Drawing stops after nLineTotal - nLinesLeft lines, the ones
                                    // that fit on this page.
                                    foreach (string sLine in Lines) {
                                        gdiPrinter.LeftMargin = leftMargin + cellPaddingX + cellOffsetHorizontal;
                                        gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                        gdiPrinter.Justification = GDIPrint.TextJustify.Left;
                                        gdiPrinter.CursorY = dY;
                                        gdiPrinter.PrintText(sLine);
                                        dY += cellDataLineHeight;
                                        nLineOn++;
                                        if (nLineOn == nLineTotal - nLinesLeft)
                                            break;
                                    }
                                    dUsed += dPageRowHeight[nRowCount - 1];
                                    dTop += dPageRowHeight[nRowCount - 1];
                                }
                            }
                            bOddRow = !bOddRow;
                            if (nLinesLeft == 0)
                                nDataRow++;
                        }
                        // TOTALS
                        if (nDataRow == dataRowCount && footerRowCount > 0 && nLinesLeft == 0 && dTop + shadowWidth <= topMargin + cellPaddingY + usableHeight) {
                            for (i = 0; i < CurrentPage; i++) {
                                // Totals reserve CurrentPage slots of shadowOffset, one for each
                                // column group.
                                dPageRowHeight[nRowCount++] = shadowOffset;
                            }
                            oFontSpecs = cellTotalFont;
                            if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                            dY = dTop + cellOffsetVertical;
                            if (cellTotalsColorValue != Color.Transparent) {
                                gdiPrinter.GFXColor = cellTotalsColorValue;
                                // The totals fill starts to the right of the image strip, whose
                                // width is imageCount × imageWidthValue.
                                gdiPrinter.DrawLine(shadowWidth, leftMargin + cellPaddingX + imageCount * imageWidthValue, dTop + shadowWidth / 2D, leftMargin + cellPaddingX + usableWidth, dTop + shadowWidth / 2D, GDIPrint.EndCaps.Flat);
                            }
                            for (j = 0; j < columnCount; j++) {
                                if (StopPrinting)
                                    break;
                                // Each column's totals start at the current group top, and dTop
                                // steps by shadowOffset when the next column starts a higher
                                // group.
                                dY = dTop;
                                for (i = 0; i < footerRowCount; i++) {
                                    // Total rows are requested as records from dataRowCount
                                    // onward, as in the row layouts.
                                    RaiseNeedCellValue(nDataRow + i, j);
                                    if (columnJustifications[j] == Constants.TextAlign.Center) {
                                        gdiPrinter.LeftMargin = columnNumericValues[j];
                                        gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j];
                                    }
                                    else {
                                        gdiPrinter.LeftMargin = columnNumericValues[j] + cellOffsetHorizontal;
                                        gdiPrinter.RightMargin = columnNumericValues[j] + columnWidths[j] - cellOffsetHorizontal;
                                    }
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.CursorY = dY;
                                    gdiPrinter.Justification = ToTextJustify(columnJustifications[j]);
                                    gdiPrinter.FontScaling = false;
                                    gdiPrinter.TextEllipsis = false;
                                    gdiPrinter.PrintText(CellData);
                                    dY += cellTotalLineHeight;
                                }
                                if (j + 1 < columnCount && ItemGroups[j + 1] > ItemGroups[j])
                                    dTop += shadowOffset;
                            }
                            nDataRow = dataRowCount + footerRowCount;
                            lastBlockIndex = dataRowCount + footerRowCount;
                            bTotalsPrinted = true;
                        }
                        // IMAGES ARE DRAWN WITH GDI+ AFTER THE DEVICE CONTEXT IS RELEASED
                        if (imageCount > 0 && imageWidthValue > 0D) {
                            ev.Graphics.ReleaseHdc();
                            gdiPrinter.PrinterDC = IntPtr.Zero;
                            bHdcHeld = false;
                            ev.Graphics.InterpolationMode = renderModeValue;
                            ev.Graphics.PageUnit = GraphicsUnit.Pixel;
                            ev.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                            dImageInset = 0.015625;
                            // Only slots with a recorded top are records; bands, comments,
                            // sub-rows and fillers keep the marker and are skipped.
                            for (i = 0; i < nRowCount; i++) {
                                if (dPageRowTop[i] != 9999D) {
                                    dTop = dPageRowTop[i];
                                    for (j = 0; j < imageCount; j++) {
                                        // Images are requested per record in order, and nImageRow
                                        // advances once for each slot with a recorded top.
                                        RaiseNeedImage(nImageRow, j);
                                        if (ImageName.Length > 0 && File.Exists(ImageName)) {
                                            // Example: image 2 with imageWidthValue 0.75 starts
                                            // 1.5 to the right of the table's left edge.
                                            dLeft = leftMargin + cellPaddingX + j * imageWidthValue;
                                            // The background is filled only when the file exists,
                                            // so an image cell with no file keeps the record fill.
                                            gdiPrinter.FillRectangle(ev.Graphics, dLeft, dTop, imageWidthValue, imageFieldHeight, imageBackColor);
                                            switch (cellAlign) {
                                                case Constants.CellAlign.Top:
                                                    gdiPrinter.PrintImage(ev.Graphics, dLeft, dTop + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, imageWidthValue - dImageInset, imageFieldHeight - dImageInset, 0, ImageName, imageBackColor, GDIPrint.ImageJustify.Top);
                                                    break;
                                                case Constants.CellAlign.Middle:
                                                    gdiPrinter.PrintImage(ev.Graphics, dLeft, dTop + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, imageWidthValue - dImageInset, imageFieldHeight - dImageInset, 0, ImageName, imageBackColor, GDIPrint.ImageJustify.Center);
                                                    break;
                                                case Constants.CellAlign.Bottom:
                                                    gdiPrinter.PrintImage(ev.Graphics, dLeft, dTop + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, imageWidthValue - dImageInset, imageFieldHeight - dImageInset, 0, ImageName, imageBackColor, GDIPrint.ImageJustify.Bottom);
                                                    break;
                                            }
                                        }
                                    }
                                    nImageRow++;
                                }
                            }
                            gdiPrinter.PrinterDC = ev.Graphics.GetHdc();
                            bHdcHeld = true;
                        }
                        gdiPrinter.LeftMargin = 0D;
                        gdiPrinter.RightMargin = 0D;
                        // GRID LINES
                        gdiPrinter.GFXColor = gridLineColorValue;
                        if (nRowCount > 0) {
                            // Image dividers are drawn for Both, or for Vertical when there is
                            // more than one image.
                            if (gridLineStyle == GridLineType.Both || gridLineStyle == GridLineType.Vertical && imageCount > 1) {
                                for (n = 0; n < nRowCount; n++) {
                                    if (dPageRowTop[n] != 9999D) {
                                        dTop = dPageRowTop[n];
                                        // i runs from 1 to imageCount, giving the right edge of
                                        // each image cell, each line spanning one full record
                                        // height.
                                        for (i = 1; i <= imageCount; i++) {
                                            dLeft = leftMargin + cellPaddingX + i * imageWidthValue;
                                            gdiPrinter.DrawLine(cellLineThickness / 72D, dLeft, dTop, dLeft, dTop + dividerHeight, GDIPrint.EndCaps.Square);
                                        }
                                    }
                                }
                            }
                            dTop = topMargin + cellPaddingY;
                            dGridBottom = dTop;
                            // The horizontal pass walks every slot, drawing the closing line at n
                            // equal to nRowCount.
                            for (n = 0; n <= nRowCount; n++) {
                                bEdge = n == 0 || n == nRowCount;
                                bDraw = false;
                                if (bEdge && gridLineStyle == GridLineType.Outline)
                                    bDraw = true;
                                if (gridLineStyle == GridLineType.Horizontal || gridLineStyle == GridLineType.Both)
                                    bDraw = true;
                                if (bDraw) {
                                    dLeft = leftMargin + cellPaddingX + centerOffset;
                                    // Horizontal lines inside a record start right of the image
                                    // strip, so the strip stays one undivided cell; after a band
                                    // row they span the full width again.
                                    if (imageCount > 0 && imageWidthValue > 0D && !bEdge && !bPageRowBand[n] && !bPageRowComment[n])
                                        dLeft += imageCount * imageWidthValue;
                                    if (n > 0 && imageCount > 0 && imageWidthValue > 0D && !bEdge && bPageRowBand[n - 1])
                                        dLeft = leftMargin + cellPaddingX + centerOffset;
                                    gdiPrinter.DrawLine(cellLineThickness / 72D, dLeft, dTop, leftMargin + cellPaddingX + centerOffset + usableWidth, dTop, GDIPrint.EndCaps.Square);
                                    // dGridBottom keeps the last horizontal line drawn.
                                    dGridBottom = dTop;
                                }
                                dTop += dPageRowHeight[n];
                            }
                            if (imageCount > 0 && imageWidthValue > 0D) {
                                if (gridLineStyle == GridLineType.Both || gridLineStyle == GridLineType.Horizontal) {
                                    dLeft = leftMargin + cellPaddingX;
                                    dTemp = dLeft + imageCount * imageWidthValue;
                                    // The line under the header spans only the image strip, which
                                    // the line loop above leaves out.
                                    dTop = topMargin + cellPaddingY + barHeight;
                                    gdiPrinter.DrawLine(cellLineThickness / 72D, dLeft, dTop, dTemp, dTop, GDIPrint.EndCaps.Square);
                                }
                            }
                            if (gridLineStyle == GridLineType.Outline || gridLineStyle == GridLineType.Vertical || gridLineStyle == GridLineType.Both) {
                                // The outer edges run from the table top down to dGridBottom, the
                                // last horizontal line drawn.
                                gdiPrinter.DrawLine(cellLineThickness / 72D, leftMargin + cellPaddingX, topMargin + cellPaddingY, leftMargin + cellPaddingX, dGridBottom, GDIPrint.EndCaps.Square);
                                gdiPrinter.DrawLine(cellLineThickness / 72D, leftMargin + cellPaddingX + usableWidth, topMargin + cellPaddingY, leftMargin + cellPaddingX + usableWidth, dGridBottom, GDIPrint.EndCaps.Square);
                                if (gridLineStyle == GridLineType.Both || gridLineStyle == GridLineType.Vertical) {
                                    // i is the group whose column edges belong to the current
                                    // sub-row.
                                    i = 0;
                                    dTop = topMargin + cellPaddingY;
                                    for (n = 0; n < nRowCount; n++) {
                                        // Group number i cycles through 0 to CurrentPage-1, so
                                        // each sub-row draws only the column edges of its own
                                        // group. Band, filler and comment rows do not advance it.
                                        if (!bPageRowBand[n] && !bPageRowFiller[n] && !bPageRowComment[n]) {
                                            // Example: groups 0, 0, 1 give the first sub-row lines
                                            // at the left of columns 0 and 1 and the right of
                                            // column 1, and the second sub-row lines at the left
                                            // and right of column 2.
                                            for (j = 0; j <= columnCount; j++) {
                                                if (j < columnCount - 1) {
                                                    if (ItemGroups[j] < ItemGroups[j + 1] && ItemGroups[j] == i)
                                                        gdiPrinter.DrawLine(cellLineThickness / 72D, columnNumericValues[j] + columnWidths[j], dTop, columnNumericValues[j] + columnWidths[j], dTop + dPageRowHeight[n], GDIPrint.EndCaps.Square);
                                                }
                                                if (j == columnCount) {
                                                    dLeft = columnNumericValues[j - 1] + columnWidths[j - 1];
                                                    if (ItemGroups[j - 1] == i)
                                                        gdiPrinter.DrawLine(cellLineThickness / 72D, dLeft, dTop, dLeft, dTop + dPageRowHeight[n], GDIPrint.EndCaps.Square);
                                                }
                                                else if (ItemGroups[j] == i) {
                                                    dLeft = columnNumericValues[j];
                                                    gdiPrinter.DrawLine(cellLineThickness / 72D, dLeft, dTop, dLeft, dTop + dPageRowHeight[n], GDIPrint.EndCaps.Square);
                                                }
                                            }
                                            i++;
                                            if (i == CurrentPage)
                                                i = 0;
                                        }
                                        dTop += dPageRowHeight[n];
                                    }
                                }
                            }
                        }
                        // Output is closed and the context released, as in the other layouts.
                        gdiPrinter.ClosePrint(false);
                        ev.Graphics.ReleaseHdc();
                        bHdcHeld = false;
                        gdiPrinter.PrinterDC = IntPtr.Zero;
                        RaiseIdle();
                        if (StopPrinting) {
                            ev.HasMorePages = false;
                            return;
                        }
                    }
                    // BLOCK LAYOUT
                    if (reportType == ReportType.Block) {
                        // nDataRow keeps the page's first record so the image pass can rewind to
                        // it.
                        nDataRow = lastBlockIndex;
                        gdiPrinter.TextAlignment = GDIPrint.GDITextAlign.TA_NOUPDATECP;
                        dTop = topMargin + cellPaddingY;
                        // dUsed starts at zero because this layout has no column header.
                        dUsed = 0D;
                        bOddRow = true;
                        bFirstRow = true;
                        // Without block headers the header height is zeroed, and every position
                        // below uses it as an offset.
                        if (!blockHeadersEnabled)
                            cellHeight = 0D;
                        // lastBlockIndex itself is the running record here and advances once per
                        // placed record.
                        while (lastBlockIndex < dataRowCount) {
                            if (bFirstRow) {
                                // fontScaleRatio is the full height of one record's block grid; a
                                // record is placed only if all of it fits.
                                if (dUsed + fontScaleRatio > usableHeight)
                                    break;
                            }
                            else if (dUsed + fontScaleRatio + bandGap > usableHeight) {
                                break;
                            }
                            if (StopPrinting)
                                break;
                            // Each record starts at the table's left edge, shifted by
                            // centerOffset.
                            dLeft = leftMargin + cellPaddingX + centerOffset;
                            if (bandGap > 0D && !bFirstRow) {
                                dPageRowHeight[nRowCount] = bandGap;
                                bPageRowBand[nRowCount++] = true;
                                if (bandFillColor != Color.Transparent) {
                                    gdiPrinter.GFXColor = bandFillColor;
                                    // The band fill spans blocksPerRowCount blocks.
                                    gdiPrinter.DrawLine(bandGap, dLeft, dTop + bandGap / 2D, dLeft + blockWidth * blocksPerRowCount, dTop + bandGap / 2D, GDIPrint.EndCaps.Flat);
                                }
                                dTop += bandGap;
                                dUsed += bandGap;
                            }
                            bFirstRow = false;
                            i = 0;
                            dY = dTop;
                            for (j = 0; j < totalBlocks; j++) {
                                if (i == 0) {
                                    dLeft = leftMargin + cellPaddingX + centerOffset;
                                    if (blockHeadersEnabled) {
                                        // A header slot of cellHeight precedes each block line
                                        // when headers are enabled.
                                        dPageRowHeight[nRowCount++] = cellHeight;
                                        if (blockHeaderColor != Color.Transparent) {
                                            gdiPrinter.GFXColor = blockHeaderColor;
                                            gdiPrinter.DrawLine(cellHeight, dLeft, dY + cellHeight / 2D, dLeft + blockWidth * blocksPerRowCount, dY + cellHeight / 2D, GDIPrint.EndCaps.Flat);
                                        }
                                    }
                                    // Then a data slot of cellWidth; these slots are not flagged
                                    // as block rows, and the Block grid draws its dividers through
                                    // all of them.
                                    dPageRowHeight[nRowCount++] = cellWidth;
                                    // bFillBlock is set only when a colour was chosen, and then
                                    // one DrawLine covers the data line.
                                    bFillBlock = false;
                                    if (bOddRow || cellBandingEnabled) {
                                        if (!blockFillAsCell) {
                                            if (blockDataColor != Color.Transparent) {
                                                gdiPrinter.GFXColor = blockDataColor;
                                                bFillBlock = true;
                                            }
                                        }
                                        else if (cellDataOddColorValue != Color.Transparent) {
                                            gdiPrinter.GFXColor = cellDataOddColorValue;
                                            bFillBlock = true;
                                        }
                                    }
                                    if (!bOddRow && cellBandingEnabled) {
                                        if (!blockFillAsCell) {
                                            if (blockDataColor != Color.Transparent) {
                                                gdiPrinter.GFXColor = blockDataColor;
                                                bFillBlock = true;
                                            }
                                        }
                                        else if (cellDataEvenColorValue != Color.Transparent) {
                                            gdiPrinter.GFXColor = cellDataEvenColorValue;
                                            bFillBlock = true;
                                        }
                                    }
                                    if (bFillBlock) {
                                        // The fill is offset by cellHeight, which is zero without
                                        // headers, so it sits on the data line either way.
                                        gdiPrinter.DrawLine(cellWidth, dLeft, dY + cellHeight + cellWidth / 2D, dLeft + blockWidth * blocksPerRowCount, dY + cellHeight + cellWidth / 2D, GDIPrint.EndCaps.Flat);
                                    }
                                }
                                // The host supplies BlockHeader and BlockData for record
                                // lastBlockIndex and block j, which are read below.
                                RaiseNeedBlockValues(lastBlockIndex, j);
                                if (blockHeadersEnabled) {
                                    oFontSpecs = blockHeaderFont;
                                    if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                                    if (blockJustifyMode == Constants.TextAlign.Center) {
                                        gdiPrinter.LeftMargin = dLeft;
                                        gdiPrinter.RightMargin = dLeft + blockWidth;
                                    }
                                    else {
                                        gdiPrinter.LeftMargin = dLeft + cellOffsetHorizontal;
                                        gdiPrinter.RightMargin = dLeft + blockWidth - cellOffsetHorizontal;
                                    }
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                    gdiPrinter.FontScaling = blockDataKind == BlockDataType.Scaled;
                                    gdiPrinter.TextEllipsis = blockDataKind == BlockDataType.Truncated;
                                    if (cellAlign == Constants.CellAlign.Middle) {
                                        gdiPrinter.CursorY = dY + (cellHeight - blockHeaderLineHeight) / 2D;
                                    }
                                    else if (cellAlign == Constants.CellAlign.Top) {
                                        gdiPrinter.CursorY = dY + cellOffsetVertical;
                                    }
                                    else {
                                        gdiPrinter.CursorY = dY + cellHeight - blockHeaderLineHeight - cellOffsetVertical;
                                    }
                                    gdiPrinter.PrintText(BlockHeader);
                                }
                                // Image blocks print only the header here; the pictures are drawn
                                // in the GDI+ pass.
                                if (blockDataKind != BlockDataType.Image) {
                                    oFontSpecs = blockDataFont;
                                    if (gdiPrinter.SetFont(oFontSpecs.Name, oFontSpecs.Width, oFontSpecs.Height, 0, oFontSpecs.Bold, oFontSpecs.Italic, oFontSpecs.Color, false, false) == false) throw new Exception(gdiPrinter.ErrorMessage);
                                    if (blockJustifyMode == Constants.TextAlign.Center) {
                                        gdiPrinter.LeftMargin = dLeft;
                                        gdiPrinter.RightMargin = dLeft + blockWidth;
                                    }
                                    else {
                                        gdiPrinter.LeftMargin = dLeft + cellOffsetHorizontal;
                                        gdiPrinter.RightMargin = dLeft + blockWidth - cellOffsetHorizontal;
                                    }
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                    gdiPrinter.FontScaling = blockDataKind == BlockDataType.Scaled;
                                    gdiPrinter.TextEllipsis = blockDataKind == BlockDataType.Truncated;
                                    if (cellAlign == Constants.CellAlign.Middle) {
                                        // Example: cellHeight 0.25, cellWidth 0.3 and a data line
                                        // height of 0.2 put middle-aligned data 0.3 below dY.
                                        gdiPrinter.CursorY = dY + cellHeight + (cellWidth - blockDataLineHeight) / 2D;
                                    }
                                    else if (cellAlign == Constants.CellAlign.Top) {
                                        gdiPrinter.CursorY = dY + cellHeight + cellOffsetVertical;
                                    }
                                    else {
                                        gdiPrinter.CursorY = dY + cellHeight + cellWidth - blockDataLineHeight - cellOffsetVertical;
                                    }
                                    gdiPrinter.PrintText(BlockData);
                                }
                                i++;
                                dLeft += blockWidth;
                                if (i == blocksPerRowCount) {
                                    // Each full block line moves dY down by a header height and a
                                    // data height.
                                    dY += cellHeight + cellWidth;
                                    i = 0;
                                }
                            }
                            // The record advances by fontScaleRatio, the same full grid height
                            // used in the fit test, and parity flips per record.
                            dUsed += fontScaleRatio;
                            dTop += fontScaleRatio;
                            lastBlockIndex++;
                            bOddRow = !bOddRow;
                        }
                        // IMAGES ARE DRAWN WITH GDI+ AFTER THE DEVICE CONTEXT IS RELEASED
                        if (blockDataKind == BlockDataType.Image) {
                            ev.Graphics.ReleaseHdc();
                            bHdcHeld = false;
                            gdiPrinter.PrinterDC = IntPtr.Zero;
                            ev.Graphics.InterpolationMode = renderModeValue;
                            ev.Graphics.PageUnit = GraphicsUnit.Pixel;
                            ev.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                            // The pass is rewound to the page's first record, and the same fit
                            // rules are replayed so images land on the same cells.
                            lastBlockIndex = nDataRow;
                            // Images start below the first header, and each later line moves down
                            // by a header height plus a data height.
                            dTop = topMargin + cellPaddingY + cellHeight;
                            // The replay uses the same fit test, gap and advance as the drawing
                            // pass, so images fall on the same records and cells.
                            dUsed = 0D;
                            bFirstRow = true;
                            if (!blockHeadersEnabled)
                                cellHeight = 0D;
                            dImageInset = 0.015625;
                            while (lastBlockIndex < dataRowCount) {
                                if (bFirstRow) {
                                    if (dUsed + fontScaleRatio > usableHeight)
                                        break;
                                }
                                else if (dUsed + fontScaleRatio + bandGap > usableHeight) {
                                    break;
                                }
                                if (StopPrinting)
                                    break;
                                dLeft = leftMargin + cellPaddingX + centerOffset;
                                if (bandGap > 0D && !bFirstRow) {
                                    // Band gaps are replayed only as offsets; their fill was drawn
                                    // in the text pass.
                                    dTop += bandGap;
                                    dUsed += bandGap;
                                }
                                bFirstRow = false;
                                i = 0;
                                dY = dTop;
                                for (j = 0; j < totalBlocks; j++) {
                                    if (i == 0)
                                        dLeft = leftMargin + cellPaddingX + centerOffset;
                                    RaiseNeedBlockValues(lastBlockIndex, j);
                                    // The whole data cell is filled with imageBackColor before any
                                    // image is drawn.
                                    gdiPrinter.FillRectangle(ev.Graphics, dLeft, dY, blockWidth, cellWidth, imageBackColor);
                                    dImageLeft = dLeft + dImageInset / 2D;
                                    // For image blocks BlockData is used as a file path; an empty
                                    // or missing path leaves only the filled cell.
                                    if (BlockData.Length > 0 && File.Exists(BlockData)) {
                                        switch (cellAlign) {
                                            case Constants.CellAlign.Top:
                                                gdiPrinter.PrintImage(ev.Graphics, dImageLeft, dY + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, blockWidth - dImageInset, cellWidth - dImageInset, 0, BlockData, imageBackColor, GDIPrint.ImageJustify.Top);
                                                break;
                                            case Constants.CellAlign.Middle:
                                                gdiPrinter.PrintImage(ev.Graphics, dImageLeft, dY + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, blockWidth - dImageInset, cellWidth - dImageInset, 0, BlockData, imageBackColor, GDIPrint.ImageJustify.Center);
                                                break;
                                            case Constants.CellAlign.Bottom:
                                                gdiPrinter.PrintImage(ev.Graphics, dImageLeft, dY + dImageInset / 2D, GDIPrint.ScaleMethod.Contained, blockWidth - dImageInset, cellWidth - dImageInset, 0, BlockData, imageBackColor, GDIPrint.ImageJustify.Bottom);
                                                break;
                                        }
                                    }
                                    i++;
                                    dLeft += blockWidth;
                                    if (i == blocksPerRowCount) {
                                        dY += cellHeight + cellWidth;
                                        i = 0;
                                    }
                                }
                                dUsed += fontScaleRatio;
                                dTop += fontScaleRatio;
                                lastBlockIndex++;
                            }
                            // The context is taken back so the grid below can be drawn through
                            // gdiPrinter.
                            gdiPrinter.PrinterDC = ev.Graphics.GetHdc();
                            bHdcHeld = true;
                        }
                        // GRID LINES
                        gdiPrinter.GFXColor = gridLineColorValue;
                        if (nRowCount > 0) {
                            dTop = topMargin + cellPaddingY;
                            dGridBottom = dTop;
                            for (n = 0; n <= nRowCount; n++) {
                                bEdge = n == 0 || n == nRowCount;
                                bDraw = false;
                                if (bEdge && gridLineStyle == GridLineType.Outline)
                                    bDraw = true;
                                if (gridLineStyle == GridLineType.Horizontal || gridLineStyle == GridLineType.Both)
                                    bDraw = true;
                                if (bDraw) {
                                    // Horizontal lines span blocksPerRowCount blocks from the
                                    // table's left edge.
                                    gdiPrinter.DrawLine(cellLineThickness / 72D, leftMargin + cellPaddingX + centerOffset, dTop, leftMargin + cellPaddingX + centerOffset + blocksPerRowCount * blockWidth, dTop, GDIPrint.EndCaps.Square);
                                    dGridBottom = dTop;
                                }
                                dLeft = leftMargin + cellPaddingX + centerOffset;
                                for (k = 0; k <= blocksPerRowCount; k++) {
                                    bEdge = k == 0 || k == blocksPerRowCount;
                                    bDraw = false;
                                    if (bEdge && gridLineStyle == GridLineType.Outline)
                                        bDraw = true;
                                    if (gridLineStyle == GridLineType.Vertical || gridLineStyle == GridLineType.Both)
                                        bDraw = true;
                                    // Only band rows drop inner dividers in this layout; header
                                    // and data slots both get them.
                                    if (bPageRowBand[n] && !bEdge)
                                        bDraw = false;
                                    if (bDraw)
                                        gdiPrinter.DrawLine(cellLineThickness / 72D, dLeft, dTop, dLeft, dTop + dPageRowHeight[n], GDIPrint.EndCaps.Square);
                                    dLeft += blockWidth;
                                }
                                dTop += dPageRowHeight[n];
                            }
                        }
                        gdiPrinter.ClosePrint(false);
                        ev.Graphics.ReleaseHdc();
                        bHdcHeld = false;
                        gdiPrinter.PrinterDC = IntPtr.Zero;
                        RaiseIdle();
                        // Block pages carry no lines, so the blockIndex saved below is zero.
                        nLinesLeft = 0;
                        // Block paging takes the last record placed from lastBlockIndex; no lines
                        // carry over in this layout.
                        nLastDataRow = lastBlockIndex - 1;
                        // Block layout prints no totals rows, so the last record placed ends the
                        // report.
                        if (lastBlockIndex >= dataRowCount)
                            bTotalsPrinted = true;
                        if (StopPrinting) {
                            ev.HasMorePages = false;
                            return;
                        }
                    }
                    // ADVANCE TO THE NEXT PAGE OR COPY
                    if (nLinesLeft == 0)
                        nLastDataRow++;
                    // Only the last copy of a page moves the report forward and saves the
                    // carry-over state. Earlier copies rewind to currentBlockIndex so the same
                    // page prints again.
                    if (copyCount == pagesAcross) {
                        bLastCopy = true;
                        // The next page reads these at its start: lastBlockIndex for its first
                        // record, and blockIndex, rowIndex and columnIndex for split lines.
                        // Example: records 0 to 9 placed give nLastDataRow 9, then 10 after the
                        // step above; a record 10 that did not fit first drops to 9, then returns
                        // to 10.
                        currentBlockIndex = nLastDataRow;
                        lastBlockIndex = nLastDataRow;
                        columnIndex = nLineTotal;
                        rowIndex = nLineOn;
                        blockIndex = nLinesLeft;
                    }
                    else {
                        // Earlier copies only rewind the first record; the carry-over fields stay
                        // as they were, so the copy resumes the same split lines.
                        lastBlockIndex = currentBlockIndex;
                        bLastCopy = false;
                    }
                    // The page number counts every copy, so with two copies the same records
                    // appear as pages n and n + 1.
                    currentPageNumber++;
                    copyCount++;
                    // copyCount cycles from 1 to pagesAcross. Example: with 2 copies it runs 1,
                    // 2, 1, 2.
                    if (copyCount > pagesAcross)
                        copyCount = 1;
                    // The job ends after totals print on the last copy, or once every data and
                    // total row has passed on the final copy.
                    if (bTotalsPrinted && bLastCopy || lastBlockIndex >= dataRowCount + footerRowCount && bLastCopy) {
                        bRunning = false;
                    }
                    else if (StopPrinting) {
                        // A stop request ends the loop even when the report is not complete.
                        bRunning = false;
                    }
                    // The loop continues inside this call only while skipped pages before the
                    // range start are being laid out. An output page always returns to the print
                    // system.
                    if (!pageRangeEnabled) {
                        bRunning = false;
                    }
                    else if (currentPageNumber > endPage) {
                        bRunning = false;
                    }
                    else if (currentPageNumber > pageRangeStart) {
                        // Example: with a range of 3 to 5, the first call lays out pages 1 and 2
                        // without output and prints page 3 before returning; later calls print 4
                        // and 5.
                        bRunning = false;
                    }
                    // Completion is tested again for the print system: HasMorePages turns false
                    // once the report is done on the last copy or the range end is passed.
                    if (bTotalsPrinted && bLastCopy || lastBlockIndex >= dataRowCount + footerRowCount && bLastCopy) {
                        ev.HasMorePages = false;
                    }
                    else if (pageRangeEnabled && currentPageNumber > endPage) {
                        ev.HasMorePages = false;
                    }
                    else {
                        // Otherwise another PrintPage call follows, for the next page or the next
                        // copy.
                        ev.HasMorePages = true;
                    }
                }
                // A stop request made inside the loop, such as during a Raise call, overrides any
                // earlier true value.
                if (StopPrinting)
                    ev.HasMorePages = false;
            }
            catch (Exception ex) {
                // Any failure ends the job and keeps the message, with a prefix, in LastError for
                // the caller.
                ev.HasMorePages = false;
                // The prefix text comes from the string table, and the exception message follows
                // it.
                LastError = string.Concat(Embedded.StringTable.GetString(41557), ex.Message);
                // StopPrinting makes any later PrintPage call return at the first check without
                // drawing.
                StopPrinting = true;
            }
            // Printer output is always closed. The device context is released only if GetHdc is
            // still outstanding, because a second ReleaseHdc would fail.
            gdiPrinter.ClosePrint(false);
            if (bHdcHeld)
            {
                ev.Graphics.ReleaseHdc();
            }
            // The wrapper's handle is cleared last, so no handle from this call stays in
            // gdiPrinter.
            gdiPrinter.PrinterDC = IntPtr.Zero;
        }

        #endregion
    }
}
