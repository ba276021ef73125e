/*
 * Computes report page geometry before printing. ComputeLayout checks the settings, measures each
 * font's line height on gdiPrinter, and derives the usable page area and the header, footer, row
 * and block heights. It throws an Exception with a table message or gdiPrinter.ErrorMessage on the
 * first failure. AssignRowPositions then walks columnWidths against usableWidth and writes each
 * line's starting position into columnNumericValues and its index into columnIndexValues, grouping
 * lines into stamps according to reportType. Because AssignRowPositions reads usableWidth, it
 * depends on ComputeLayout having set that value first.
 */
using System;

namespace SyvoTo
{
    public partial class ReportLib
    {
        /// <summary>
        /// Adds columnWidths in order to a running position, so each placed line starts where the
        /// previous one ended. Staggered wraps lines onto new stamps with an indent. SingleRow and
        /// SingleBlock put every line in one run. Multipage repeats the fixed lines on each stamp
        /// and stops after copyCount stamps. Block assigns nothing. Only SingleRow, SingleBlock and
        /// Multipage set headerColumnCount.
        /// </summary>
        private void AssignRowPositions()
        {
            int i, line, k;
            double position;
            double used;

            switch (reportType)
            {
                case ReportType.Staggered:
                    // With images present, staggeredIndent is forced to zero, so later stamps
                    // start exactly where the first one does.
                    if (imageCount > 0)
                        staggeredIndent = 0d;

                    // The first stamp leaves room for the image strip, without staggeredIndent;
                    // later stamps also add staggeredIndent (see newStamp below).
                    position = leftMargin + cellPaddingX + imageWidthValue * imageCount;
                    // used counts only the width taken inside the padded area, without leftMargin
                    // and cellPaddingX, so it compares directly with usableWidth, which already
                    // has margins and padding removed.
                    used = imageWidthValue * imageCount;
                    i = 0;
                    bool newStamp = false;
                    // stampStart marks a stamp's first line. The overflow test skips that line, so
                    // every stamp takes at least one line and the loop always advances.
                    int stampStart = 0;

                    while (i < columnCount)
                    {
                        if (newStamp)
                        {
                            // For example, leftMargin 0.5, cellPaddingX 0.1, staggeredIndent 0.25
                            // and two images of 0.4 give position 1.65 and used 1.05.
                            position = leftMargin + cellPaddingX + staggeredIndent + imageWidthValue * imageCount;
                            used = staggeredIndent + imageWidthValue * imageCount;
                            stampStart = i;
                            newStamp = false;
                        }
                        // On overflow i is not advanced; the same line is tried again at the top
                        // of the next stamp. A line wider than usableWidth minus the fixed part
                        // is placed alone on its own stamp.
                        if ((i > stampStart) && (used + columnWidths[i] > usableWidth))  // Ran over bottom of stamp
                        {
                            // For example, with usableWidth 6, used 5.2 and a line of width 1, the
                            // sum 6.2 exceeds 6, so this line becomes the first of a new stamp.
                            newStamp = true;
                        }
                        else if (ForceBreak[i])
                        {
                            // A forced break restarts position and used at a stamp's fixed part,
                            // as newStamp would, and places this line at once rather than on the
                            // next pass.
                            position = leftMargin + cellPaddingX + staggeredIndent + imageWidthValue * imageCount;
                            used = staggeredIndent + imageWidthValue * imageCount;
                            columnNumericValues[i] = position;                   // starting vertical position of this line
                            columnIndexValues[i] = i;
                            position += columnWidths[i];
                            used += columnWidths[i];
                            i++;
                        }
                        else
                        {
                            columnNumericValues[i] = position; // starting vertical position of this line
                            columnIndexValues[i] = i;
                            used += columnWidths[i];
                            position += columnWidths[i];
                            i++;
                        }
                    }
                    break;

                case ReportType.SingleRow:
                case ReportType.SingleBlock:
                    // Every line sits in one run starting at leftMargin plus padding plus
                    // centerOffset. The widths are not compared against usableWidth here.
                    position = leftMargin + cellPaddingX + centerOffset;

                    for (i = 0; i < columnCount; i++)
                    {
                        columnNumericValues[i] = position; // starting vertical position of this line
                        columnIndexValues[i] = i;
                        position += columnWidths[i];
                    }

                    // Here headerColumnCount counts every line, since all of them are placed.
                    headerColumnCount = columnCount;
                    break;

                case ReportType.Multipage:

                    position = leftMargin + cellPaddingX;
                    used = 0d;
                    // i counts the stamps opened so far, starting at 1 for the first one.
                    i = 1;
                    // Starting with newStamp true places the fixed lines before the first
                    // non-fixed line is tried.
                    newStamp = true;
                    headerColumnCount = 0;

                    // line starts after the fixed lines, because those are placed inside the
                    // newStamp block on each stamp.
                    for (line = fixedColumnCount; line < columnCount; )
                    {
                        if (newStamp)
                        {
                            // Resetting the count on every stamp leaves headerColumnCount
                            // describing only the latest stamp: its fixed lines, then the lines
                            // placed after them.
                            headerColumnCount = 0;
                            position = leftMargin + cellPaddingX;
                            used = 0d;

                            // repeat the fixed lines at the top of every new stamp
                            for (k = 0; k < fixedColumnCount; k++)
                            {
                                columnNumericValues[k] = position; // starting vertical position of this line
                                columnIndexValues[k] = k;
                                used += columnWidths[k];
                                position += columnWidths[k];

                                headerColumnCount++;
                            }

                            newStamp = false;
                        }

                        // A line is placed only if it fits beneath what is already used. A single
                        // line wider than usableWidth never fits, so the loop keeps opening new
                        // stamps until i reaches copyCount and then stops.
                        if (used + columnWidths[line] > usableWidth)  // Ran over bottom of stamp?
                        {
                            // new stamp
                            if (i == copyCount) // exceeded the maximum number of pages allowed?
                                break;

                            // For example, with copyCount 3, when the third stamp fills, i already
                            // equals 3, so the loop breaks and the remaining lines get no
                            // position.
                            i++;
                            newStamp = true;
                        }
                        else // add this line
                        {
                            columnNumericValues[line] = position;                   // starting vertical position of this line
                            // columnIndexValues is filled by slot, so slot headerColumnCount names
                            // this line, while columnNumericValues stays indexed by line number.
                            columnIndexValues[headerColumnCount] = line;
                            used += columnWidths[line];
                            position += columnWidths[line];
                            headerColumnCount++;
                            line++;
                        }
                    }
                    break;

                case ReportType.Block:
                    // Block reports get no per-line positions from this method.
                    break;
            }
        }

        /// <summary>
        /// Checks the settings, measures the fonts, and derives the heights and usable extents that
        /// the checks at the end rely on, in that order. Every failure throws at once. Fields
        /// already assigned before the failing step keep their new values.
        /// </summary>
        private void ComputeLayout()
        {
            int i;
            FontSpecs font;
            bool hasImage;
            double commentHeight;

            for (i = 0; i < MAX_TITLE_AREAS; i++)
            {
                // Title requests go out for every title area and both title kinds before any
                // check, so they happen even if a later check throws.
                RaiseNeedTitle(TitleType.Title, (TitlePosition)i, 1);
                RaiseNeedTitle(TitleType.SubTitle, (TitlePosition)i, 1);
            }

            // These are reset so that a report type whose branch below leaves them alone sees
            // zero. A Staggered report, for example, keeps fontScaleRatio and frameWidth at zero.
            fontScaleRatio = 0d;
            frameWidth = 0d;
            cellWidth = 0d;
            cellHeight = 0d;

            // Multiline renders are kept only in Multipage and SingleRow reports;
            // elsewhere they are downgraded to Truncated

            if ((reportType != ReportType.Multipage) && (reportType != ReportType.SingleRow))
            {
                for (i = 0; i < columnCount; i++)
                {
                    if (columnRenderModes[i] == Constants.FieldRender.MultiLine)
                        columnRenderModes[i] = Constants.FieldRender.Truncated;
                }
            }

            if (commentsEnabled)
            {
                // Multipage turns comments off. Other types keep comments but lose MultiLine
                // rendering, which by this point only SingleRow can still have.
                if (reportType == ReportType.Multipage)
                    commentsEnabled = false;
                else
                {
                    for (i = 0; i < columnCount; i++)
                    {
                        if (columnRenderModes[i] == Constants.FieldRender.MultiLine)
                            columnRenderModes[i] = Constants.FieldRender.Truncated;
                    }
                }
            }

            lastBlockIndex = 0;

            // A Block report may have no lines; every other type needs at least one. Every report
            // needs at least one data or footer row.
            if ((columnCount == 0) && (reportType != ReportType.Block))
                throw new Exception(Embedded.StringTable.GetString(38857));

            if ((dataRowCount + footerRowCount) <= 0)
                throw new Exception(Embedded.StringTable.GetString(38730));

            if (printDocument == null)
                throw new Exception(Embedded.StringTable.GetString(40847));

            if ((reportType == ReportType.SingleBlock) || (reportType == ReportType.Block))
            {
                // Block-style reports that show images need a positive image field height for the
                // row sizing below.
                if ((blockDataKind == BlockDataType.Image) && (blockImageFieldHeight <= 0))
                    throw new Exception(Embedded.StringTable.GetString(40904));
            }

            for (i = 0; i < columnCount; i++)
            {
                // Refusing zero or negative widths means each line placed by AssignRowPositions
                // moves position forward.
                if (columnWidths[i] <= 0)
                    throw new Exception(Embedded.StringTable.GetString(40961));
            }

            if (pagesAcross <= 0)
                throw new Exception(Embedded.StringTable.GetString(41010));

            printPageWidth = gdiPrinter.PageWidth;
            printPageHeight = gdiPrinter.PageHeight;

            // Both usable extents are taken after margins and padding on both sides. Both must be
            // at least 1 inch or layout is refused.
            usableHeight = printPageHeight - bottomMargin - topMargin - cellPaddingY * 2d;
            // For example, a page 8.5 wide with margins of 0.5 on each side and cellPaddingX 0.1
            // gives usableWidth 8.5 - 0.5 - 0.5 - 0.2 = 7.3.
            usableWidth = printPageWidth - leftMargin - rightMargin - cellPaddingX * 2d;

            if ((usableHeight < 1d) || (usableWidth < 1d))
                throw new Exception(Embedded.StringTable.GetString(41095));

            // Calculate text heights

            for (i = 0; i < MAX_TITLE_AREAS; i++)
            {
                // Each title area's header and footer fonts are set in turn and measured with the
                // same table text. This gives per-area heights in rowHeightList and rowOffsetList.
                font = headerFontList[i];

                if (!gdiPrinter.SetFont(font.Name, font.Width, font.Height, 0, font.Bold, font.Italic, font.Color, false, false))
                    throw new Exception(gdiPrinter.ErrorMessage);

                rowHeightList[i] = gdiPrinter.TextHeightInch(Embedded.StringTable.GetString(41225));

                font = footerFontList[i];

                if (!gdiPrinter.SetFont(font.Name, font.Width, font.Height, 0, font.Bold, font.Italic, font.Color, false, false))
                    throw new Exception(gdiPrinter.ErrorMessage);

                rowOffsetList[i] = gdiPrinter.TextHeightInch(Embedded.StringTable.GetString(41225));
            }

            font = cellHeaderFont;

            if (!gdiPrinter.SetFont(font.Name, font.Width, font.Height, 0, font.Bold, font.Italic, font.Color, false, false))
                throw new Exception(gdiPrinter.ErrorMessage);

            cellHeaderLineHeight = gdiPrinter.TextHeightInch(Embedded.StringTable.GetString(41225));
            // Line heights are truncated to four decimals. For example, 0.166666 becomes 0.1666.
            cellHeaderLineHeight = Math.Floor(cellHeaderLineHeight * 10000d) / 10000d;

            // Staggered never rotates headers, so its header height always comes from the
            // line-count branch.
            if (reportType == ReportType.Staggered)
                columnRotationAngle = 0;

            // With no header lines the header row takes no height. Unrotated or upside-down
            // headers stack cellHeaderLineCount lines. Any other angle uses the widest header text
            // as the height.
            if (cellHeaderLineCount == 0)
                headerRowHeight = 0d;
            else if ((columnRotationAngle == 0) || (columnRotationAngle == 180))
                headerRowHeight = cellHeaderLineHeight * cellHeaderLineCount + cellOffsetVertical * 2d;
            else
            {
                double maxWidth = 0d;

                for (i = 0; i < columnCount; i++)
                {
                    if (columnHeaders[i].Length > 0)
                    {
                        // Headers split on '^' and are measured with the cell header font still
                        // selected. Block and Staggered measure only the first piece; other types
                        // take the widest of all pieces.
                        string[] splits = columnHeaders[i].Split(new char[] { '^' });

                        foreach (string s in splits)
                        {
                            double width = gdiPrinter.TextWidthSplit(s);

                            if (width > maxWidth)
                                maxWidth = width;

                            if ((reportType == ReportType.Block) || (reportType == ReportType.Staggered))
                                break;
                        }
                    }
                }

                // A rotated header is never shorter than one cell-header text line, e.g. maxWidth 0.1
                // with cellHeaderLineHeight 0.16 gives 0.16 + 2 * cellOffsetVertical.
                if (maxWidth < cellHeaderLineHeight) // too small?
                    headerRowHeight = cellHeaderLineHeight + cellOffsetVertical * 2d;
                else
                    headerRowHeight = maxWidth + cellOffsetVertical * 2d;
            }

            // Data, total, block header and block data fonts are each selected and measured in
            // turn. The font in effect afterwards is the last one set.
            font = cellDataFont;

            if (!gdiPrinter.SetFont(font.Name, font.Width, font.Height, 0, font.Bold, font.Italic, font.Color, false, false))
                throw new Exception(gdiPrinter.ErrorMessage);

            cellDataLineHeight = gdiPrinter.TextHeightInch(Embedded.StringTable.GetString(41225));

            font = cellTotalFont;

            if (!gdiPrinter.SetFont(font.Name, font.Width, font.Height, 0, font.Bold, font.Italic, font.Color, false, false))
                throw new Exception(gdiPrinter.ErrorMessage);

            cellTotalLineHeight = gdiPrinter.TextHeightInch(Embedded.StringTable.GetString(41225));

            font = blockHeaderFont;

            if (!gdiPrinter.SetFont(font.Name, font.Width, font.Height, 0, font.Bold, font.Italic, font.Color, false, false))
                throw new Exception(gdiPrinter.ErrorMessage);

            blockHeaderLineHeight = gdiPrinter.TextHeightInch(Embedded.StringTable.GetString(41225));

            font = blockDataFont;

            if (!gdiPrinter.SetFont(font.Name, font.Width, font.Height, 0, font.Bold, font.Italic, font.Color, false, false))
                throw new Exception(gdiPrinter.ErrorMessage);

            blockDataLineHeight = gdiPrinter.TextHeightInch(Embedded.StringTable.GetString(41225));

            cellTotalLineHeight = Math.Floor(cellTotalLineHeight * 10000d) / 10000d;
            blockDataLineHeight = Math.Floor(blockDataLineHeight * 10000d) / 10000d;
            cellDataLineHeight = Math.Floor(cellDataLineHeight * 10000d) / 10000d;
            blockHeaderLineHeight = Math.Floor(blockHeaderLineHeight * 10000d) / 10000d;

            // textWidth holds the footer total area: footerRowCount total lines plus padding, or
            // zero with no footer rows. For example, 2 rows of 0.18 with cellOffsetVertical 0.05
            // give 0.46.
            textWidth = cellTotalLineHeight * footerRowCount;
            if (textWidth > 0)
                textWidth += cellOffsetVertical * 2d;

            // Takes care of calculating header ahead of time

            for (i = 0; i < 4; i++)
                marginList[i] = 0d;

            // marginList keeps the tallest font among areas with non-empty text. Index 0 holds
            // headers of areas 0-2, index 1 footers of 0-2, index 2 headers of 3-5 and index 3
            // footers of 3-5. If all texts are empty, a slot stays zero.
            for (i = 0; i < 3; i++)
            {
                if (HeaderTexts[i].Length > 0)
                {
                    if (rowHeightList[i] > marginList[0])
                        marginList[0] = rowHeightList[i];
                }

                if (FooterTexts[i].Length > 0)
                {
                    if (rowOffsetList[i] > marginList[1])
                        marginList[1] = rowOffsetList[i];
                }

                if (HeaderTexts[i + 3].Length > 0)
                {
                    if (rowHeightList[i + 3] > marginList[2])
                        marginList[2] = rowHeightList[i + 3];
                }

                if (FooterTexts[i + 3].Length > 0)
                {
                    if (rowOffsetList[i + 3] > marginList[3])
                        marginList[3] = rowOffsetList[i + 3];
                }
            }

            // Calculate max line height with images

            hasImage = false;

            // Any Image line requires a positive imageFieldHeight. That height can then raise the
            // data row height below.
            for (i = 0; i < columnCount; i++)
            {
                if (columnRenderModes[i] == Constants.FieldRender.Image)
                {
                    hasImage = true;
                    if (imageFieldHeight <= 0)
                        throw new Exception(Embedded.StringTable.GetString(41228));
                }
            }

            // The data row height is the padded text height, or imageFieldHeight when an image
            // line is present and that is taller.
            textHeight = cellDataLineHeight + cellOffsetVertical * 2d;  // text height plus padding

            if ((hasImage) && (imageFieldHeight > textHeight))
                textHeight = imageFieldHeight;

            // cellWidth and cellHeight hold the padded block data height and block header height.
            // An image block raises cellWidth to blockImageFieldHeight when that is larger.
            cellWidth = blockDataLineHeight + cellOffsetVertical * 2d; // text height plus padding

            if ((blockDataKind == BlockDataType.Image) && (blockImageFieldHeight > cellWidth))
                cellWidth = blockImageFieldHeight;

            if (blockHeadersEnabled)
                cellHeight = blockHeaderLineHeight + cellOffsetVertical * 2d;
            else
                cellHeight = 0d;

            // Leaves the cell-data font selected on the printer for the width measurements that
            // follow.
            font = cellDataFont;

            if (!gdiPrinter.SetFont(font.Name, font.Width, font.Height, 0, font.Bold, font.Italic, font.Color, false, false))
                throw new Exception(gdiPrinter.ErrorMessage);

            // Other checks

            switch (reportType)
            {
                case ReportType.Staggered:

                    // LayoutBlocks receives each pair by reference, with the header, data and
                    // total line heights and line counts. A false return throws LastError.
                    if (!LayoutBlocks(ref barWidth, ref barHeight, cellHeaderLineHeight, 1))
                        throw new Exception(LastError);

                    if (!LayoutBlocks(ref dividerWidth, ref dividerHeight, cellDataLineHeight, 1))
                        throw new Exception(LastError);

                    if (!LayoutBlocks(ref shadowOffset, ref shadowWidth, cellTotalLineHeight, footerRowCount))
                        throw new Exception(LastError);

                    // Image lines raise dividerHeight to imageFieldHeight when the image is
                    // taller.
                    if ((imageCount > 0) && (imageFieldHeight > dividerHeight))
                        dividerHeight = imageFieldHeight;

                    // A comment line adds one padded data line to the stack when comments stay
                    // enabled.
                    if (commentsEnabled)
                        commentHeight = cellDataLineHeight + cellOffsetVertical * 2d;
                    else
                        commentHeight = 0d;

                    // The block stack plus optional comment line must fit in usableHeight, and
                    // separately the first block plus footer.
                    if (barHeight + dividerHeight + commentHeight > usableHeight)
                        throw new Exception(Embedded.StringTable.GetString(41297));

                    if (barHeight + shadowWidth > usableHeight)
                        throw new Exception(Embedded.StringTable.GetString(41297));

                    break;

                case ReportType.SingleRow:
                case ReportType.Multipage:
                case ReportType.SingleBlock:

                    if (reportType == ReportType.SingleBlock)
                    {
                        // pageIndex is reused here as the number of block rows.
                        pageIndex = 0;

                        // Counts rows of blocksPerRowCount, rounding up: totalBlocks 7 with 3 per
                        // row gives 3 rows.
                        for (i = 0; (i + blocksPerRowCount) <= totalBlocks; i += blocksPerRowCount)
                            pageIndex++;

                        if (i < totalBlocks)
                            pageIndex++;

                        // With headers beside the block (not on top), each row holds block and
                        // header together; otherwise header height is kept apart in frameWidth.
                        // Either way the sum must fit in usableHeight.
                        if ((blockHeadersEnabled) && !(blockHeaderTop))
                            fontScaleRatio = pageIndex * (cellWidth + cellHeight);
                        else
                        {
                            fontScaleRatio = pageIndex * (cellWidth);
                            frameWidth = pageIndex * (cellHeight);
                        }

                        // For example, 3 rows with cellWidth 0.3 and cellHeight 0.2 and headers on
                        // top give 0.9 + 0.6 = 1.5, which must not exceed usableHeight.
                        if (fontScaleRatio + frameWidth > usableHeight)
                            throw new Exception(Embedded.StringTable.GetString(41370));
                    }
                    else
                    {
                        // SingleRow and Multipage keep both block totals at zero and need no
                        // height check here.
                        fontScaleRatio = 0d;
                        frameWidth = 0d;

                        break;
                    }

                    break;

                case ReportType.Block:

                    // Block repeats the SingleBlock row count and height check. frameWidth stays
                    // zero from the reset when headers sit beside the blocks.
                    pageIndex = 0;

                    for (i = 0; (i + blocksPerRowCount) <= totalBlocks; i += blocksPerRowCount)
                        pageIndex++;

                    if (i < totalBlocks)
                        pageIndex++;

                    if ((blockHeadersEnabled) && !(blockHeaderTop))
                        fontScaleRatio = pageIndex * (cellWidth + cellHeight);
                    else
                    {
                        fontScaleRatio = pageIndex * (cellWidth);
                        frameWidth = pageIndex * (cellHeight);
                    }

                    if (fontScaleRatio + frameWidth > usableHeight)
                        throw new Exception(Embedded.StringTable.GetString(41370));

                    break;
            }
        }
    }
}
