/*
 * Lays out one report page with printer output suppressed, setting text positions and recording
 * each horizontal band's height in order so later passes can walk band boundaries for images and
 * grid lines. RenderReportPage picks its route by reportType: a column grid for Multipage,
 * SingleRow and SingleBlock, a grouped layout for Staggered, and a block layout for Block. Cell
 * values and comments arrive through the Raise callbacks as CellData and Comment. The fields
 * lastBlockIndex, currentBlockIndex, blockIndex, rowIndex and columnIndex carry the next record
 * and any wrapped lines still owed, and are committed only on the last of pagesAcross copies.
 */
using System;
using System.Text;

namespace SyvoTo
{
    public partial class ReportLib
    {
        /// <summary>
        /// Every local starts fresh on each call, and the page position passes between calls only
        /// through fields such as lastBlockIndex, blockIndex, rowIndex and columnIndex, which the
        /// end of this method reads and rewrites. Returns true while another page call is needed,
        /// and false once the report has ended, printing was stopped or an exception was caught.
        /// </summary>
        private bool RenderReportPage() {
            int RowLine, i, Col, ColIndex;
            double Offset, TextTop;
            FontSpecs Font;
            bool HasImage = false;
            double Height, UsedHeight;
            int WrapLines;
            string[] SpanStr;
            int SpanLines;
            double StrWidth;
            bool MultiLineField = false;
            double RowDepth, RowDepthInch;
            int RowsPerBlock;
            // BlockSize holds each band's height from the top of the content area downward, and
            // BlockCount is both the number of bands placed and the next free slot. The grid
            // passes add BlockSize[k] to Height to reach boundary k + 1.
            double[] BlockSize;
            // Parallel flags for the same band index: a gap between records, a comment or carried
            // band, and a staggered filler that pads a record out to dividerHeight. Gap and
            // comment bands suppress interior vertical lines, and the staggered column walk skips
            // all three kinds when it counts record bands.
            bool[] GapBlock, CommentBlock, FillerBlock;
            // For the staggered layout, RowTop records the absolute top of the first band of each
            // record; 9999 marks slots where no record begins.
            double[] RowTop;
            // SpanBlock marks bands that cross the block columns rather than the data columns, so
            // the data column pass keeps only the outer edges there and the block column pass
            // draws its verticals only on these bands.
            bool[] SpanBlock;
            StringBuilder StrBuilder = new StringBuilder(string.Empty);
            int BlockNum, BlockCount, GridRowCount;
            bool Continued, FirstRow;
            double TotalWidth;
            // LinesNeeded is the total wrapped line count of the field or comment being split,
            // LineNum is how many of those lines are already placed, and LinesLeft is how many
            // still do not fit. These three become columnIndex, rowIndex and blockIndex when the
            // page is committed.
            int LinesLeft, LineNum, LinesNeeded, DataRow, FirstDataRow, LastRowPrinted;
            double CommentHeight;
            double ContinuedHeight;
            // FooterPrinted is set when footer rows are placed or, for Block, when the last record
            // is reached; together with LastCopy it decides the return value.
            bool FooterPrinted = false;
            bool LastCopy;
            int BlockDataRow;
            bool IsEdge, DrawLine;
            bool Result;

            // A stop raised by a callback or by an earlier exception makes every later call return
            // false at once, before any state is touched.
            if (StopPrinting) {
                return false;
            }

            try {
                // MultiLineField decides what a carried band at the top of a grid page holds: when
                // any column renders MultiLine, the owed lines are fetched again per column;
                // otherwise they come from the record's comment.
                if (reportType == ReportLib.ReportType.Multipage || reportType == ReportLib.ReportType.SingleBlock ||
                    reportType == ReportLib.ReportType.SingleRow) {
                    for (Col = 0; Col < columnCount; Col++) {
                        if (columnRenderModes[Col] == Constants.FieldRender.MultiLine) {
                            MultiLineField = true;
                        }
                    }
                }

                // The band array length is the number of the smallest of cellDataLineHeight, cellHeaderLineHeight,
                // cellTotalLineHeight and a non-zero bandGap that fit within usableHeight. For example, with 9.0 of content
                // and a smallest height of 0.25, that gives 36 slots. Every per-band array below
                // has one slot more, for the closing boundary the grid passes read.
                RowsPerBlock = 0;
                UsedHeight = 0;
                RowDepthInch = cellDataLineHeight;
                if (cellHeaderLineHeight < RowDepthInch) {
                    RowDepthInch = cellHeaderLineHeight;
                }
                if (cellTotalLineHeight < RowDepthInch) {
                    RowDepthInch = cellTotalLineHeight;
                }
                if (bandGap > 0 && bandGap < RowDepthInch) {
                    RowDepthInch = bandGap;
                }
                while (UsedHeight + RowDepthInch <= usableHeight) {
                    RowsPerBlock++;
                    UsedHeight += RowDepthInch;
                }

                BlockSize = new double[RowsPerBlock + 1];
                GapBlock = new bool[RowsPerBlock + 1];
                CommentBlock = new bool[RowsPerBlock + 1];
                FillerBlock = new bool[RowsPerBlock + 1];
                RowTop = new double[RowsPerBlock + 1];
                SpanBlock = new bool[RowsPerBlock + 1];
                // Both start at lastBlockIndex, the first record that earlier pages did not
                // finish. The Staggered route also relies on DataRow being set here.
                DataRow = lastBlockIndex;
                LastRowPrinted = lastBlockIndex;
                GridRowCount = 0;
                AssignRowPositions();
                TotalWidth = 0;
                // TotalWidth is the sum of the displayed columns' widths in display order, and
                // grid comments wrap to it less one side offset at each end. For example, widths
                // 1.0, 1.5 and 2.0 with cellOffsetHorizontal 0.05 give a wrap width of 4.4.
                for (i = 0; i < headerColumnCount; i++) {
                    TotalWidth += columnWidths[columnIndexValues[i]];
                }
                LinesLeft = 0;
                LinesNeeded = 0;
                LineNum = 0;
                FirstDataRow = DataRow;
                // The arrays are freshly allocated, so only RowTop differs from the defaults, and
                // its 9999 marker is what the staggered passes test for. The closing slot at
                // RowsPerBlock lies outside this loop, so its RowTop stays 0.
                for (RowLine = 0; RowLine < RowsPerBlock; RowLine++) {
                    BlockSize[RowLine] = 0;
                    GapBlock[RowLine] = false;
                    CommentBlock[RowLine] = false;
                    FillerBlock[RowLine] = false;
                    RowTop[RowLine] = 9999;
                    SpanBlock[RowLine] = false;
                }
                BlockCount = 0;
                Continued = false;
                // The page is announced with the record it starts at, and pageTally counts every
                // call that gets this far, repeat copies included.
                RaiseIdle();
                HasImage = false;
                RaiseNewPage(currentPageNumber, DataRow);
                pageTally++;
                // The loop index is cast straight to TitlePosition, so titles are requested for
                // positions 0 through MAX_TITLE_AREAS - 1, with one title and one subtitle for
                // each.
                for (i = 0; i < MAX_TITLE_AREAS; i++) {
                    RaiseNeedTitle(ReportLib.TitleType.Title, (ReportLib.TitlePosition) i, 1);
                    RaiseNeedTitle(ReportLib.TitleType.SubTitle, (ReportLib.TitlePosition) i, 1);
                }

                // Output stays suppressed for the rest of the method, since nothing in this method
                // sets it back.
                gdiPrinter.SuppressOutput = true;

                // HasImage gates the image walk that follows the grid. Any Image column sets it,
                // and so does image block data in the Block and SingleBlock types.
                for (Col = 0; Col < columnCount; Col++) {
                    if (columnRenderModes[Col] == Constants.FieldRender.Image) {
                        HasImage = true;
                    }
                }
                if (blockDataKind == ReportLib.BlockDataType.Image) {
                    if (reportType == ReportLib.ReportType.Block || reportType == ReportLib.ReportType.SingleBlock) {
                        HasImage = true;
                    }
                }

                // Grid route. fontScaleRatio is a field that every grid fit test adds to a
                // record's height. Zeroing it for SingleRow and Multipage leaves it as extra
                // reserved height only for SingleBlock, and the zero stays in the field for later
                // calls.
                if (reportType == ReportLib.ReportType.SingleRow || reportType == ReportLib.ReportType.Multipage || reportType == ReportLib.ReportType.SingleBlock) {
                    if (reportType != ReportLib.ReportType.SingleBlock) {
                        fontScaleRatio = 0;
                    }
                    // TA_NOUPDATECP is the GDI flag that leaves the current position unchanged
                    // after text output. It stays in force except while rotated 90-degree header
                    // lines are placed.
                    gdiPrinter.TextAlignment = SyvoTo.GDIPrint.GDITextAlign.TA_NOUPDATECP;
                    // Height is an absolute vertical position measured from the page top, starting
                    // at the content top. UsedHeight below is measured from the content top and
                    // compared with usableHeight.
                    Height = topMargin + cellPaddingY;
                    // The header becomes band 0 only when there are header lines, and the image
                    // walk relies on this when it decides whether to start at band 1.
                    if (cellHeaderLineCount > 0) {
                        BlockSize[BlockCount++] = headerRowHeight;
                        Font = cellHeaderFont;
                        // A failed SetFont throws, and the catch at the end turns that into
                        // LastError, StopPrinting and a false result. Every font change in this
                        // method follows the same pattern.
                        if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, columnRotationAngle, Font.Bold, Font.Italic, Font.Color, false, false)) {
                            throw new Exception(gdiPrinter.ErrorMessage);
                        }
                        for (ColIndex = 0; ColIndex < headerColumnCount; ColIndex++) {
                            Col = columnIndexValues[ColIndex];
                            if (columnHeaders[Col].Length > 0) {
                                // A caret splits a header into stacked lines, each
                                // cellHeaderLineHeight apart.
                                SpanStr = columnHeaders[Col].Split('^');
                                SpanLines = SpanStr.Length;
                                if (reportType == ReportLib.ReportType.Block || reportType == ReportLib.ReportType.Staggered) {
                                    SpanLines = 1;
                                }
                                // The rotation angle picks the placement, and an angle other than
                                // 0, 90, 180 or 270 places no header text at all.
                                switch (columnRotationAngle) {
                                    case 0:
                                        // With fewer header lines than the header band allows, the
                                        // text is moved down by half of the unused lines. For
                                        // example, 3 lines allowed, 1 used and cellHeaderLineHeight 0.2
                                        // move the text down by 0.2.
                                        gdiPrinter.CursorY = Height + cellOffsetVertical + (cellHeaderLineCount - SpanLines) * cellHeaderLineHeight / 2;
                                        TextTop = gdiPrinter.CursorY;
                                        for (i = 0; i < SpanLines; i++) {
                                            // Centred text uses the full column width, while any
                                            // other alignment is inset by cellOffsetHorizontal on
                                            // both sides. The same margin rule is repeated for
                                            // data, comment and footer cells below.
                                            if (columnJustifications[Col] == Constants.TextAlign.Center) {
                                                gdiPrinter.LeftMargin = columnNumericValues[Col];
                                                gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col];
                                            } else {
                                                gdiPrinter.LeftMargin = columnNumericValues[Col] + cellOffsetHorizontal;
                                                gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal;
                                            }
                                            gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                            gdiPrinter.Justification = ToTextJustify(columnJustifications[Col]);
                                            gdiPrinter.CursorY = TextTop;
                                            TextTop += cellHeaderLineHeight;
                                        }
                                        break;

                                    case 90:
                                        // Offset is the x position of the first rotated line, and
                                        // each further line moves it right by
                                        // cellHeaderLineHeight.
                                        if (columnJustifications[Col] == Constants.TextAlign.Left) {
                                            Offset = columnNumericValues[Col] + cellOffsetHorizontal;
                                        } else if (columnJustifications[Col] == Constants.TextAlign.Right) {
                                            // Rotated header lines stack sideways, each one
                                            // cellHeaderLineHeight wide, so right and centre alignment
                                            // reserve cellHeaderLineHeight * SpanLines of width.
                                            Offset = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal - cellHeaderLineHeight * SpanLines;
                                        } else {
                                            // Centring puts the middle of the stacked lines at the
                                            // middle of the column. For example, a column at 2.0
                                            // of width 1.0 with two lines of height 0.2 starts at
                                            // 2.0 + 0.5 - 0.2 = 2.3.
                                            Offset = columnNumericValues[Col] + columnWidths[Col] / 2 - cellHeaderLineHeight * SpanLines / 2;
                                        }
                                        // Bottom alignment is in force only while the rotated
                                        // lines are placed, and it is set back to no-update right
                                        // after the loop.
                                        gdiPrinter.TextAlignment = SyvoTo.GDIPrint.GDITextAlign.TA_BOTTOM;
                                        // Lines run from last to first, so the last header line
                                        // gets the leftmost position.
                                        for (i = SpanLines - 1; i >= 0; i--) {
                                            StrWidth = gdiPrinter.TextWidthInch(SpanStr[i]);
                                            gdiPrinter.CursorX = Offset;
                                            gdiPrinter.LeftMargin = Offset;
                                            gdiPrinter.Justification = SyvoTo.GDIPrint.TextJustify.Left;
                                            if (rotateTopEnabled) {
                                                gdiPrinter.CursorY = Height + cellOffsetVertical;
                                            } else {
                                                // Without rotateTopEnabled, the far end of each line
                                                // sits cellOffsetVertical above the band bottom. For
                                                // example, Height 1.0, headerRowHeight 0.8,
                                                // cellOffsetVertical 0.05 and a 0.5-wide line give
                                                // 1.0 + 0.05 + 0.8 - 0.1 - 0.5 = 1.25, so the line
                                                // ends at 1.75.
                                                gdiPrinter.CursorY = Height + cellOffsetVertical + headerRowHeight - cellOffsetVertical * 2 - StrWidth;
                                            }
                                            Offset += cellHeaderLineHeight;
                                        }
                                        gdiPrinter.TextAlignment = SyvoTo.GDIPrint.GDITextAlign.TA_NOUPDATECP;
                                        break;

                                    case 180:
                                        // At 180 degrees the first line starts at the band bottom
                                        // less cellOffsetVertical, raised by half the unused
                                        // lines, and each later line moves up by
                                        // cellHeaderLineHeight.
                                        gdiPrinter.CursorY = Height + headerRowHeight - cellOffsetVertical - (cellHeaderLineCount - SpanLines) * cellHeaderLineHeight / 2;
                                        TextTop = gdiPrinter.CursorY;
                                        for (i = 0; i < SpanLines; i++) {
                                            StrWidth = gdiPrinter.TextWidthInch(SpanStr[i]);
                                            if (columnJustifications[Col] == Constants.TextAlign.Center) {
                                                // Both margins are shifted right by the line's
                                                // measured width. For example, a centred 0.6-wide
                                                // line in a column at 3.0 of width 1.0 gets margins
                                                // of 3.6 and 4.6.
                                                gdiPrinter.LeftMargin = columnNumericValues[Col] + StrWidth;
                                                gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] + StrWidth;
                                            } else {
                                                gdiPrinter.LeftMargin = columnNumericValues[Col] + cellOffsetHorizontal + StrWidth;
                                                gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal + StrWidth;
                                            }
                                            gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                            gdiPrinter.Justification = ToTextJustify(columnJustifications[Col]);
                                            gdiPrinter.CursorY = TextTop;
                                            TextTop -= cellHeaderLineHeight;
                                        }
                                        break;

                                    case 270:
                                        if (columnJustifications[Col] == Constants.TextAlign.Left) {
                                            Offset = columnNumericValues[Col] + cellOffsetHorizontal;
                                        } else if (columnJustifications[Col] == Constants.TextAlign.Right) {
                                            Offset = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal - cellHeaderLineHeight * SpanLines;
                                        } else {
                                            Offset = columnNumericValues[Col] + columnWidths[Col] / 2 - cellHeaderLineHeight * SpanLines / 2;
                                        }
                                        gdiPrinter.TextAlignment = SyvoTo.GDIPrint.GDITextAlign.TA_NOUPDATECP;
                                        // At 270 degrees the lines go in forward order, so the
                                        // first line is leftmost.
                                        for (i = 0; i < SpanLines; i++) {
                                            StrWidth = gdiPrinter.TextWidthInch(SpanStr[i]);
                                            gdiPrinter.CursorX = Offset;
                                            gdiPrinter.LeftMargin = Offset;
                                            gdiPrinter.Justification = SyvoTo.GDIPrint.TextJustify.Left;
                                            if (rotateTopEnabled) {
                                                // With rotateTopEnabled the cursor sits one text
                                                // width below the band top plus the offset;
                                                // otherwise it sits cellOffsetVertical above the
                                                // band bottom.
                                                gdiPrinter.CursorY = Height + cellOffsetVertical + StrWidth;
                                            } else {
                                                gdiPrinter.CursorY = Height + headerRowHeight - cellOffsetVertical;
                                            }
                                            Offset += cellHeaderLineHeight;
                                        }
                                        gdiPrinter.TextAlignment = SyvoTo.GDIPrint.GDITextAlign.TA_NOUPDATECP;
                                        break;
                                }
                            }
                        }

                        // Height moves past the header band whatever the angle, so data rows start
                        // below it.
                        Height += headerRowHeight;
                    }

                    // SingleBlock with block headers on top reserves pageIndex header bands of
                    // cellHeight, each flagged as a span, and places one label per block for the
                    // page's first record.
                    if (reportType == ReportLib.ReportType.SingleBlock && blockHeaderTop && blockHeadersEnabled) {
                        for (i = 0; i < pageIndex; i++) {
                            SpanBlock[BlockCount] = true;
                            BlockSize[BlockCount++] = cellHeight;
                        }
                        Font = blockHeaderFont;
                        if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                            throw new Exception(gdiPrinter.ErrorMessage);
                        }
                        i = 0;
                        TextTop = Height;
                        Offset = leftMargin + cellPaddingX + centerOffset;
                        // i counts the blocks placed in the current row. At blocksPerRowCount it
                        // wraps to 0, Offset returns to the left edge and TextTop moves down one
                        // cellHeight. For example, 5 blocks at 2 per row fill rows of 2, 2 and 1.
                        for (Col = 0; Col < totalBlocks; Col++) {
                            if (i == 0) {
                                Offset = leftMargin + cellPaddingX + centerOffset;
                            }
                            RaiseNeedBlockValues(lastBlockIndex, Col);
                            if (blockJustifyMode == Constants.TextAlign.Center) {
                                gdiPrinter.LeftMargin = Offset;
                                gdiPrinter.RightMargin = Offset + blockWidth;
                            } else {
                                gdiPrinter.LeftMargin = Offset + cellOffsetHorizontal;
                                gdiPrinter.RightMargin = Offset + blockWidth - cellOffsetHorizontal;
                            }

                            gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                            gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                            // Scaled block data turns on font scaling and Truncated turns on the
                            // ellipsis; other kinds get neither.
                            gdiPrinter.FontScaling = (blockDataKind == ReportLib.BlockDataType.Scaled);
                            gdiPrinter.TextEllipsis = (blockDataKind == ReportLib.BlockDataType.Truncated);

                            if (cellAlign == Constants.CellAlign.Middle) {
                                // Middle alignment centres a label of height blockHeaderLineHeight inside a
                                // cellHeight band.
                                gdiPrinter.CursorY = TextTop + (cellHeight - blockHeaderLineHeight) / 2;
                            } else if (cellAlign == Constants.CellAlign.Above) {
                                gdiPrinter.CursorY = TextTop + cellOffsetVertical;
                            } else {
                                gdiPrinter.CursorY = TextTop + cellHeight - blockHeaderLineHeight - cellOffsetVertical;
                            }
                            i++;
                            Offset += blockWidth;
                            if (i == blocksPerRowCount) {
                                TextTop += cellHeight;
                                i = 0;
                            }
                        }

                        // Height moves down by the pageIndex header bands added above.
                        Height += pageIndex * cellHeight;
                    }

                    Font = cellDataFont;
                    if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                        throw new Exception(gdiPrinter.ErrorMessage);
                    }
                    // UsedHeight restarts at headerRowHeight plus any top block header bands,
                    // replacing the total left over from the band-count sizing.
                    UsedHeight = headerRowHeight;
                    if (reportType == ReportLib.ReportType.SingleBlock && blockHeaderTop && blockHeadersEnabled) {
                        UsedHeight += pageIndex * cellHeight;
                    }

                    // These are the resume values from the previous page: blockIndex is the lines
                    // still owed, rowIndex the lines already placed, and columnIndex the total
                    // line count of the split field or comment.
                    LinesLeft = blockIndex;
                    LineNum = rowIndex;
                    LinesNeeded = columnIndex;
                    if (LinesLeft > 0) {
                        Continued = true;
                        // Shrink the carried-over band one line at a time until it fits. For
                        // example, 5 lines at cellDataLineHeight 0.2 plus cellOffsetVertical 0.05 on each side
                        // gives 1.1. If only 0.7 is free, two lines are removed and LinesLeft
                        // becomes 2, so those lines move on to the next page again.
                        RowDepthInch = LinesLeft * cellDataLineHeight + cellOffsetVertical * 2;
                        LinesLeft = 0;
                        while (RowDepthInch + UsedHeight > usableHeight) {
                            LinesLeft++;
                            RowDepthInch -= cellDataLineHeight;
                        }
                        // TextTop is where the first carried line goes: below the header and
                        // cellOffsetVertical into the new band.
                        TextTop = topMargin + cellPaddingY + UsedHeight + cellOffsetVertical;
                        // With comments enabled, the carried band is flagged as a comment band so
                        // interior vertical lines are left out across it.
                        if (commentsEnabled) {
                            CommentBlock[BlockCount] = true;
                        }
                        BlockSize[BlockCount++] = RowDepthInch;
                        Height += RowDepthInch;
                        UsedHeight += RowDepthInch;
                        while (LineNum < LinesNeeded - LinesLeft) {
                            // Each multi-line column is fetched again for DataRow and rewrapped. A
                            // column gets a line only if its own wrap count reaches LineNum, so
                            // shorter columns drop out as the lines advance.
                            if (MultiLineField) {
                                for (ColIndex = 0; ColIndex < headerColumnCount; ColIndex++) {
                                    Col = columnIndexValues[ColIndex];
                                    if (columnRenderModes[Col] == Constants.FieldRender.MultiLine) {
                                        RaiseNeedCellValue(DataRow, Col);
                                        // This break leaves only the column loop, and the outer
                                        // line loop still runs to its end.
                                        if (StopPrinting) {
                                            break;
                                        }
                                        WrapLines = WrapText(CellData, columnWidths[Col] - cellOffsetHorizontal * 2);
                                        if (LineNum < WrapLines) {
                                            if (columnJustifications[Col] == Constants.TextAlign.Center) {
                                                gdiPrinter.LeftMargin = columnNumericValues[Col];
                                                gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col];
                                            } else {
                                                gdiPrinter.LeftMargin = columnNumericValues[Col] + cellOffsetHorizontal;
                                                gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal;
                                            }
                                            gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                            gdiPrinter.Justification = ToTextJustify(columnJustifications[Col]);
                                            gdiPrinter.FontScaling = false;
                                            gdiPrinter.TextEllipsis = false;
                                            gdiPrinter.CursorY = TextTop;
                                        }
                                    }
                                }
                            } else {
                                // Without multi-line columns, the owed lines are the record's
                                // comment. It is rewrapped to TotalWidth on each pass and placed
                                // at the left of column 0.
                                RaiseNeedComment(DataRow);
                                WrapLines = WrapText(Comment, TotalWidth - cellOffsetHorizontal * 2);
                                if (LineNum < WrapLines) {
                                    gdiPrinter.LeftMargin = columnNumericValues[0] + cellOffsetHorizontal;
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = SyvoTo.GDIPrint.TextJustify.Left;
                                    gdiPrinter.FontScaling = false;
                                    gdiPrinter.TextEllipsis = false;
                                    gdiPrinter.CursorY = TextTop;
                                }
                            }
                            LineNum++;
                            TextTop += cellDataLineHeight;
                        }
                        // The record is finished only when every owed line fit, and only then do
                        // DataRow and FirstDataRow move on. Otherwise LinesLeft stays positive and
                        // the record loop below does not run.
                        if (LinesLeft == 0) {
                            FirstDataRow++;
                            DataRow++;
                        }
                    }

                    BlockNum = 0;
                    FirstRow = true;
                    // After a carried band, the first new record does not count as the first row,
                    // so it gets a bandGap before it.
                    if (Continued) {
                        FirstRow = false;
                    }
                    // The record loop ends at the end of the data, when a record leaves lines
                    // owed, on StopPrinting, or when the next record does not fit.
                    while (DataRow < dataRowCount && LinesLeft == 0) {
                        if (StopPrinting) {
                            break;
                        }
                        // All columnCount columns are fetched into columnTexts, not only the
                        // displayed ones. LastRowPrinted tracks the record being tried so a failed
                        // fit test can step it back.
                        for (ColIndex = 0; ColIndex < columnCount; ColIndex++) {
                            LastRowPrinted = DataRow;
                            RaiseNeedCellValue(DataRow, ColIndex);
                            if (StopPrinting) {
                                break;
                            }
                            columnTexts[ColIndex] = CellData;
                        }
                        if (commentsEnabled) {
                            RaiseNeedComment(DataRow);
                        }
                        // CommentHeight reserves room for one comment line in the fit test, so a
                        // record is not started unless at least the first line of its comment fits
                        // too.
                        if (Comment.Length > 0) {
                            CommentHeight = cellDataLineHeight + 2 * cellOffsetVertical;
                        } else {
                            CommentHeight = 0;
                        }
                        BlockDataRow = DataRow;
                        // For example, with usableHeight 9.0, UsedHeight 8.4, textHeight 0.3,
                        // fontScaleRatio 0, bandGap 0.1 and CommentHeight 0.3, the total of 9.1
                        // does not fit. LastRowPrinted steps back to the previous record, and the
                        // increment at the end brings it forward again, so the next page starts
                        // with this record.
                        if (bandGap > 0 && !FirstRow) {
                            if (UsedHeight + textHeight + fontScaleRatio + bandGap + CommentHeight > usableHeight) {
                                LastRowPrinted--;
                                break;
                            }
                        } else if (UsedHeight + textHeight + fontScaleRatio + CommentHeight > usableHeight) {
                            LastRowPrinted--;
                            break;
                        }
                        // The gap band is added only once the record is known to fit, and never
                        // before the first record of a page.
                        if (bandGap > 0 && !FirstRow) {
                            BlockSize[BlockCount] = bandGap;
                            GapBlock[BlockCount++] = true;
                            Height += bandGap;
                            UsedHeight += bandGap;
                        }
                        FirstRow = false;
                        RowDepth = 0;
                        LinesNeeded = 0;
                        LineNum = 0;
                        LinesLeft = 0;
                        // Each multi-line column is wrapped to its width less both side offsets,
                        // and LinesNeeded becomes the largest wrap count. A column that wraps to
                        // more than one line is rebuilt from Lines, joined by a separator from the
                        // string table, while single-line columns keep their fetched text.
                        if (MultiLineField) {
                            for (Col = 0; Col < columnCount; Col++) {
                                if (columnRenderModes[Col] == Constants.FieldRender.MultiLine) {
                                    WrapLines = WrapText(columnTexts[Col], columnWidths[Col] - cellOffsetHorizontal * 2);
                                    if (WrapLines > 1) {
                                        if (WrapLines > LinesNeeded) {
                                            LinesNeeded = WrapLines;
                                        }
                                        StrBuilder.Length = 0;
                                        for (i = 0; i < WrapLines; i++) {
                                            if (i > 0) {
                                                StrBuilder.Append(Embedded.StringTable.GetString(41472));
                                            }
                                            StrBuilder.Append(Lines[i]);
                                        }
                                        columnTexts[Col] = StrBuilder.ToString();
                                    }
                                }
                            }
                        }
                        // The record band takes the wrapped depth when that exceeds textHeight.
                        // For example, 2 lines of 0.2 with offsets of 0.05 give 0.5, which beats a
                        // textHeight of 0.3. A single line gives 0.3, which does not, so RowDepth
                        // and LinesNeeded go to 0 and nothing can be carried.
                        RowDepth = LinesNeeded * cellDataLineHeight + cellOffsetVertical * 2;
                        if (RowDepth <= textHeight) {
                            RowDepth = 0;
                            LinesNeeded = 0;
                        }
                        // Lines are trimmed off the bottom until the band fits, and they become
                        // LinesLeft. For example, UsedHeight 8.0, usableHeight 9.0 and 6 lines of
                        // 0.2 with offsets of 0.05 start at 1.3; two trims bring that to 0.9 and
                        // leave LinesLeft at 2.
                        if (RowDepth > 0 && UsedHeight + RowDepth > usableHeight) {
                            while (UsedHeight + RowDepth > usableHeight) {
                                LinesLeft++;
                                RowDepth -= cellDataLineHeight;
                            }
                        }
                        // If trimming brings the depth to textHeight or below, the band still gets
                        // textHeight.
                        if (RowDepth > textHeight) {
                            BlockSize[BlockCount++] = RowDepth;
                        } else {
                            BlockSize[BlockCount++] = textHeight;
                        }
                        // GridRowCount counts the record bands placed on this page, for the image
                        // walk.
                        GridRowCount++;
                        for (ColIndex = 0; ColIndex < headerColumnCount; ColIndex++) {
                            Col = columnIndexValues[ColIndex];
                            if (StopPrinting) {
                                break;
                            }
                            // Image columns get no text position in this pass.
                            if (columnRenderModes[Col] != Constants.FieldRender.Image) {
                                if (columnJustifications[Col] == Constants.TextAlign.Center) {
                                    gdiPrinter.LeftMargin = columnNumericValues[Col];
                                    gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col];
                                } else {
                                    gdiPrinter.LeftMargin = columnNumericValues[Col] + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal;
                                }
                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.Justification = ToTextJustify(columnJustifications[Col]);
                                if (columnRenderModes[Col] != Constants.FieldRender.MultiLine) {
                                    // Truncated cells take the fontScaling setting and the
                                    // ellipsis; other single-line cells get neither.
                                    if (columnRenderModes[Col] == Constants.FieldRender.Truncated) {
                                        gdiPrinter.FontScaling = fontScaling;
                                        gdiPrinter.TextEllipsis = true;
                                    } else {
                                        gdiPrinter.TextEllipsis = false;
                                        gdiPrinter.FontScaling = false;
                                    }
                                    if (cellAlign == Constants.CellAlign.Middle) {
                                        // For a single-line cell, middle alignment centres one
                                        // cellDataLineHeight line within the band just added.
                                        gdiPrinter.CursorY = Height + (BlockSize[BlockCount - 1] - cellDataLineHeight) / 2;
                                    } else if (cellAlign == Constants.CellAlign.Above) {
                                        gdiPrinter.CursorY = Height + cellOffsetVertical;
                                    } else {
                                        gdiPrinter.CursorY = Height + BlockSize[BlockCount - 1] - cellDataLineHeight - cellOffsetVertical;
                                    }
                                } else {
                                    // Multi-line cells are split on carriage returns and stacked
                                    // from the band top, stopping once LinesNeeded - LinesLeft
                                    // lines are placed. When LinesNeeded was reset to 0 that count
                                    // never matches, so every piece is placed.
                                    gdiPrinter.FontScaling = false;
                                    gdiPrinter.TextEllipsis = false;
                                    LineNum = 0;
                                    SpanStr = columnTexts[Col].Split('\r');
                                    TextTop = Height + cellOffsetVertical;
                                    foreach (string line in SpanStr) {
                                        gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                        gdiPrinter.CursorY = TextTop;
                                        TextTop += cellDataLineHeight;
                                        LineNum++;
                                        if (LineNum == LinesNeeded - LinesLeft) {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Height and UsedHeight move past the record band just added, which is the
                        // last slot filled.
                        Height += BlockSize[BlockCount - 1];
                        UsedHeight += BlockSize[BlockCount - 1];
                        // SingleBlock follows each record with its block rows. At the start of
                        // each row, a data band of cellWidth is added as a span band, preceded by
                        // a label band of cellHeight when labels sit inside the rows, and
                        // UsedHeight grows with each band.
                        if (reportType == ReportLib.ReportType.SingleBlock) {
                            i = 0;
                            TextTop = Height;
                            Offset = leftMargin + cellPaddingX + centerOffset;
                            for (Col = 0; Col < totalBlocks; Col++) {
                                if (i == 0) {
                                    Offset = leftMargin + cellPaddingX + centerOffset;
                                    if (blockHeadersEnabled && !blockHeaderTop) {
                                        SpanBlock[BlockCount] = true;
                                        BlockSize[BlockCount++] = cellHeight;
                                        UsedHeight += cellHeight;
                                    }
                                    SpanBlock[BlockCount] = true;
                                    BlockSize[BlockCount++] = cellWidth;
                                    UsedHeight += cellWidth;
                                }
                                // Block values come from BlockDataRow, the record just placed, not
                                // from the page's first record.
                                RaiseNeedBlockValues(BlockDataRow, Col);
                                if (blockHeadersEnabled && !blockHeaderTop) {
                                    Font = blockHeaderFont;
                                    if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                                        throw new Exception(gdiPrinter.ErrorMessage);
                                    }
                                    if (blockJustifyMode == Constants.TextAlign.Center) {
                                        gdiPrinter.LeftMargin = Offset;
                                        gdiPrinter.RightMargin = Offset + blockWidth;
                                    } else {
                                        gdiPrinter.LeftMargin = Offset + cellOffsetHorizontal;
                                        gdiPrinter.RightMargin = Offset + blockWidth - cellOffsetHorizontal;
                                    }
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                    gdiPrinter.FontScaling = (blockDataKind == ReportLib.BlockDataType.Scaled);
                                    gdiPrinter.TextEllipsis = (blockDataKind == ReportLib.BlockDataType.Truncated);
                                    if (cellAlign == Constants.CellAlign.Middle) {
                                        gdiPrinter.CursorY = TextTop + (cellHeight - blockHeaderLineHeight) / 2;
                                    } else if (cellAlign == Constants.CellAlign.Above) {
                                        gdiPrinter.CursorY = TextTop + cellOffsetVertical;
                                    } else {
                                        gdiPrinter.CursorY = TextTop + cellHeight - blockHeaderLineHeight - cellOffsetVertical;
                                    }
                                }
                                Font = blockDataFont;
                                if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                                    throw new Exception(gdiPrinter.ErrorMessage);
                                }
                                if (blockJustifyMode == Constants.TextAlign.Center) {
                                    gdiPrinter.LeftMargin = Offset;
                                    gdiPrinter.RightMargin = Offset + blockWidth;
                                } else {
                                    gdiPrinter.LeftMargin = Offset + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = Offset + blockWidth - cellOffsetHorizontal;
                                }
                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                gdiPrinter.FontScaling = (blockDataKind == ReportLib.BlockDataType.Scaled);
                                gdiPrinter.TextEllipsis = (blockDataKind == ReportLib.BlockDataType.Truncated);
                                // RowDepthInch is reused as the label offset: data sits one
                                // cellHeight lower when a label sits above it in the same row.
                                if (blockHeadersEnabled && !blockHeaderTop) {
                                    RowDepthInch = cellHeight;
                                } else {
                                    RowDepthInch = 0;
                                }
                                if (cellAlign == Constants.CellAlign.Middle) {
                                    gdiPrinter.CursorY = TextTop + RowDepthInch + (cellWidth - blockDataLineHeight) / 2;
                                } else if (cellAlign == Constants.CellAlign.Above) {
                                    gdiPrinter.CursorY = TextTop + RowDepthInch + cellOffsetVertical;
                                } else {
                                    gdiPrinter.CursorY = TextTop + RowDepthInch + cellWidth - blockDataLineHeight - cellOffsetVertical;
                                }
                                i++;
                                Offset += blockWidth;
                                if (i == blocksPerRowCount) {
                                    // At the end of a row, TextTop moves down by the data band and
                                    // any label band.
                                    TextTop += cellWidth + RowDepthInch;
                                    i = 0;
                                }
                            }
                            // Height moves down by pageIndex rows of cellWidth, plus pageIndex
                            // label bands when the labels sit inside the rows.
                            Height += pageIndex * cellWidth;
                            if (blockHeadersEnabled && !blockHeaderTop) {
                                Height += pageIndex * cellHeight;
                            }
                        }
                        if (Comment.Length > 0) {
                            LinesLeft = 0;
                            WrapLines = WrapText(Comment, TotalWidth - cellOffsetHorizontal * 2);
                            LinesNeeded = WrapLines;
                            if (UsedHeight + cellDataLineHeight + cellOffsetVertical * 2 > usableHeight) {
                                LinesLeft = WrapLines;
                            } else {
                                // Otherwise lines are trimmed until the band fits. For example, 4
                                // lines of 0.2 with offsets of 0.05 give 0.9. With UsedHeight 8.5
                                // and usableHeight 9.0, two trims give 0.5 and LinesLeft 2, so 2
                                // lines are placed here.
                                RowDepth = WrapLines * cellDataLineHeight + cellOffsetVertical * 2;
                                while (RowDepth + UsedHeight > usableHeight) {
                                    RowDepth -= cellDataLineHeight;
                                    LinesLeft++;
                                }
                                BlockSize[BlockCount] = RowDepth;
                                CommentBlock[BlockCount++] = true;
                                gdiPrinter.FontScaling = false;
                                gdiPrinter.TextEllipsis = false;
                                LineNum = 0;
                                TextTop = Height + cellOffsetVertical;
                                // Lines still holds the wrap result for this comment. Placement
                                // stops after LinesNeeded - LinesLeft lines, which leaves LineNum
                                // as the resume line.
                                foreach (string line in Lines) {
                                    gdiPrinter.LeftMargin = columnNumericValues[0] + cellOffsetHorizontal;
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = SyvoTo.GDIPrint.TextJustify.Left;
                                    gdiPrinter.CursorY = TextTop;
                                    TextTop += cellDataLineHeight;
                                    LineNum++;
                                    if (LineNum == LinesNeeded - LinesLeft) {
                                        break;
                                    }
                                }
                                UsedHeight += BlockSize[BlockCount - 1];
                                Height += BlockSize[BlockCount - 1];
                            }
                        }
                        // A record with owed comment lines does not count as done, so DataRow
                        // stays put and the loop ends because LinesLeft is positive.
                        if (LinesLeft == 0) {
                            DataRow++;
                        }
                    }

                    // The footer goes on this page only after the last data row, with nothing
                    // owed, and only when a footer band of textWidth fits above the content
                    // bottom, tested in absolute page coordinates.
                    if (DataRow == dataRowCount && footerRowCount > 0 && LinesLeft == 0 && Height + textWidth <= topMargin + cellPaddingY + usableHeight) {
                        Font = cellTotalFont;
                        if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                            throw new Exception(gdiPrinter.ErrorMessage);
                        }
                        BlockSize[BlockCount++] = textWidth;
                        for (ColIndex = 0; ColIndex < headerColumnCount; ColIndex++) {
                            Col = columnIndexValues[ColIndex];
                            if (StopPrinting) {
                                break;
                            }
                            if (columnRenderModes[Col] != Constants.FieldRender.Image) {
                                TextTop = Height + cellOffsetVertical;
                                for (i = 0; i < footerRowCount; i++) {
                                    // Footer values are fetched as the rows after the data,
                                    // dataRowCount through dataRowCount + footerRowCount - 1, and
                                    // stacked by cellTotalLineHeight within the one band.
                                    RaiseNeedCellValue(DataRow + i, Col);
                                    if (columnJustifications[Col] == Constants.TextAlign.Center) {
                                        gdiPrinter.LeftMargin = columnNumericValues[Col];
                                        gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col];
                                    } else {
                                        gdiPrinter.LeftMargin = columnNumericValues[Col] + cellOffsetHorizontal;
                                        gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal;
                                    }
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.CursorY = TextTop;
                                    gdiPrinter.Justification = ToTextJustify(columnJustifications[Col]);
                                    gdiPrinter.FontScaling = (columnRenderModes[Col] == Constants.FieldRender.Truncated);
                                    gdiPrinter.TextEllipsis = (columnRenderModes[Col] == Constants.FieldRender.Truncated);
                                    TextTop += cellTotalLineHeight;
                                }
                            }
                        }
                        Height += textWidth;
                        // DataRow and lastBlockIndex jump past the footer rows and FooterPrinted
                        // is set. The end of the method still commits LastRowPrinted as the resume
                        // point.
                        DataRow = dataRowCount + footerRowCount;
                        lastBlockIndex = dataRowCount + footerRowCount;
                        FooterPrinted = true;
                    }

                    gdiPrinter.LeftMargin = 0;
                    gdiPrinter.RightMargin = 0;
                    // The image walk retraces the record bands from the page's first record,
                    // starting below headerRowHeight. It skips the header band slot and any
                    // carried band, then steps over gap and comment bands before each counted
                    // record's own band.
                    if (HasImage && GridRowCount > 0) {
                        RowLine = FirstDataRow;
                        Height = topMargin + cellPaddingY + headerRowHeight;
                        UsedHeight = headerRowHeight;
                        if (cellHeaderLineCount > 0) {
                            BlockNum = 1;
                        } else {
                            BlockNum = 0;
                        }
                        if (Continued) {
                            Height += BlockSize[BlockNum];
                            UsedHeight += BlockSize[BlockNum];
                            BlockNum++;
                        }
                        i = GridRowCount;
                        while (i != 0) {
                            i--;
                            while (GapBlock[BlockNum] || CommentBlock[BlockNum]) {
                                Height += BlockSize[BlockNum];
                                UsedHeight += BlockSize[BlockNum];
                                BlockNum++;
                            }
                            UsedHeight += BlockSize[BlockNum];
                            Height += BlockSize[BlockNum];
                            BlockNum++;
                            RowLine++;
                        }
                    }

                    // The grid pass walks boundaries 0 through BlockCount and reads the closing
                    // slot at the last one. Outline marks only the outer edges, while Horizontal
                    // and Both mark every band boundary.
                    gdiPrinter.GFXColor = gridLineColorValue;
                    if (BlockCount > 0) {
                        Height = topMargin + cellPaddingY;
                        for (RowLine = 0; RowLine <= BlockCount; RowLine++) {
                            IsEdge = RowLine == 0 || RowLine == BlockCount;
                            DrawLine = false;
                            if (IsEdge && gridLineStyle == ReportLib.GridLineType.Outline) {
                                DrawLine = true;
                            }
                            if (gridLineStyle == ReportLib.GridLineType.Horizontal || gridLineStyle == ReportLib.GridLineType.Both) {
                                DrawLine = true;
                            }
                            // Offset starts at the first displayed column's x and steps by each
                            // displayed column's width, which gives headerColumnCount + 1 vertical
                            // positions.
                            Offset = columnNumericValues[columnIndexValues[0]];
                            for (ColIndex = 0; ColIndex <= headerColumnCount; ColIndex++) {
                                IsEdge = ColIndex == 0 || ColIndex == headerColumnCount;
                                DrawLine = false;
                                if (IsEdge && gridLineStyle == ReportLib.GridLineType.Outline) {
                                    DrawLine = true;
                                }
                                if (gridLineStyle == ReportLib.GridLineType.Vertical || gridLineStyle == ReportLib.GridLineType.Both) {
                                    DrawLine = true;
                                }
                                // Interior verticals are dropped across gap, comment and span
                                // bands, while the outer two stay.
                                if (GapBlock[RowLine] && !IsEdge) {
                                    DrawLine = false;
                                }
                                if (CommentBlock[RowLine] && !IsEdge) {
                                    DrawLine = false;
                                }
                                if (SpanBlock[RowLine] && !IsEdge) {
                                    DrawLine = false;
                                }
                                if (ColIndex < headerColumnCount) {
                                    Offset += columnWidths[columnIndexValues[ColIndex]];
                                }
                            }
                            Height += BlockSize[RowLine];
                        }
                        // A second pass covers the block columns: blocksPerRowCount + 1 vertical
                        // positions blockWidth apart, kept only on span bands and only for
                        // Vertical or Both.
                        Height = topMargin + cellPaddingY;
                        for (RowLine = 0; RowLine <= BlockCount; RowLine++) {
                            Offset = leftMargin + cellPaddingX + centerOffset;
                            for (ColIndex = 0; ColIndex <= blocksPerRowCount; ColIndex++) {
                                IsEdge = ColIndex == 0 || ColIndex == blocksPerRowCount;
                                DrawLine = false;
                                if (gridLineStyle == ReportLib.GridLineType.Vertical || gridLineStyle == ReportLib.GridLineType.Both) {
                                    DrawLine = true;
                                }
                                if (!SpanBlock[RowLine]) {
                                    DrawLine = false;
                                }
                                Offset += blockWidth;
                            }
                            Height += BlockSize[RowLine];
                        }
                    }
                    RaiseIdle();
                }

                // Staggered route. DataRow still holds lastBlockIndex from the shared setup, and
                // FirstDataRow restarts from it for the image walk.
                if (reportType == ReportLib.ReportType.Staggered) {
                    gdiPrinter.TextAlignment = SyvoTo.GDIPrint.GDITextAlign.TA_NOUPDATECP;
                    Height = topMargin + cellPaddingY;
                    FirstDataRow = lastBlockIndex;
                    // The header takes CurrentPage bands of barWidth.
                    if (cellHeaderLineCount > 0) {
                        for (i = 0; i < CurrentPage; i++) {
                            BlockSize[BlockCount++] = barWidth;
                        }
                        Font = cellHeaderFont;
                        if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, columnRotationAngle, Font.Bold, Font.Italic, Font.Color, false, false)) {
                            throw new Exception(gdiPrinter.ErrorMessage);
                        }
                        // Headers with the same ItemGroups value share one line, and Height moves
                        // down by barWidth only when the next column's group is greater. For
                        // example, groups 0, 0, 1, 2 give three header lines.
                        for (Col = 0; Col < columnCount; Col++) {
                            TextTop = Height;
                            if (columnHeaders[Col].Length > 0) {
                                SpanStr = columnHeaders[Col].Split('^');
                                gdiPrinter.CursorY = TextTop + cellOffsetVertical;
                                if (columnJustifications[Col] == Constants.TextAlign.Center) {
                                    gdiPrinter.LeftMargin = columnNumericValues[Col];
                                    gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col];
                                } else {
                                    gdiPrinter.LeftMargin = columnNumericValues[Col] + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal;
                                }

                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.Justification = ToTextJustify(columnJustifications[Col]);
                            }
                            if ((Col + 1) < columnCount) {
                                if (ItemGroups[Col + 1] > ItemGroups[Col]) {
                                    Height += barWidth;
                                }
                            }
                        }
                    }
                    Font = cellDataFont;
                    if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                        throw new Exception(gdiPrinter.ErrorMessage);
                    }
                    // Data starts barHeight below the content top, independent of the barWidth
                    // bands just recorded.
                    UsedHeight = barHeight;
                    Height = topMargin + cellPaddingY + barHeight;
                    LinesLeft = blockIndex;
                    LineNum = rowIndex;
                    LinesNeeded = columnIndex;
                    // ContinuedHeight keeps the carried band's full depth before trimming, so the
                    // image walk can start below it.
                    ContinuedHeight = 0;
                    if (LinesLeft > 0) {
                        Continued = true;
                        RowDepthInch = LinesLeft * cellDataLineHeight + cellOffsetVertical * 2;
                        ContinuedHeight = RowDepthInch;
                        LinesLeft = 0;
                        while (RowDepthInch + UsedHeight > usableHeight) {
                            LinesLeft++;
                            RowDepthInch -= cellDataLineHeight;
                        }
                        TextTop = topMargin + cellPaddingY + UsedHeight + cellOffsetVertical;
                        if (commentsEnabled) {
                            CommentBlock[BlockCount] = true;
                        }
                        BlockSize[BlockCount++] = RowDepthInch;
                        Height += RowDepthInch;
                        UsedHeight += RowDepthInch;
                        // In this route the carried lines are always the comment, wrapped to
                        // usableWidth.
                        while (LineNum < LinesNeeded - LinesLeft) {
                            RaiseNeedComment(DataRow);
                            // Staggered comments are wrapped to usableWidth, less the side offsets,
                            // and begin at the left content edge.
                            WrapLines = WrapText(Comment, usableWidth - cellOffsetHorizontal * 2);
                            if (LineNum < WrapLines) {
                                gdiPrinter.LeftMargin = leftMargin + cellPaddingX + cellOffsetHorizontal;
                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.Justification = SyvoTo.GDIPrint.TextJustify.Left;
                                gdiPrinter.FontScaling = false;
                                gdiPrinter.TextEllipsis = false;
                                gdiPrinter.CursorY = TextTop;
                            }
                            LineNum++;
                            TextTop += cellDataLineHeight;
                        }
                        // As in the grid route, only a fully placed carried comment moves on to
                        // the next record.
                        if (LinesLeft == 0) {
                            FirstDataRow++;
                            DataRow++;
                        }
                    }

                    BlockNum = 0;
                    FirstRow = true;
                    if (Continued) {
                        FirstRow = false;
                    }
                    // The staggered record loop mirrors the grid one, but every record takes a
                    // fixed dividerHeight instead of a wrapped depth.
                    while (DataRow < dataRowCount && LinesLeft == 0) {
                        if (StopPrinting) {
                            break;
                        }
                        for (ColIndex = 0; ColIndex < columnCount; ColIndex++) {
                            LastRowPrinted = DataRow;
                            RaiseNeedCellValue(DataRow, ColIndex);
                            if (StopPrinting) {
                                break;
                            }
                            columnTexts[ColIndex] = CellData;
                        }
                        if (commentsEnabled) {
                            RaiseNeedComment(DataRow);
                        }
                        if (Comment.Length > 0) {
                            CommentHeight = cellDataLineHeight + 2 * cellOffsetVertical;
                        } else {
                            CommentHeight = 0;
                        }
                        if (bandGap > 0 && !FirstRow) {
                            // A staggered record always takes dividerHeight, so the fit test uses
                            // that instead of a wrapped depth. A record that does not fit ends the
                            // page without taking any of its lines, and LastRowPrinted steps back
                            // to the record before it.
                            if (UsedHeight + dividerHeight + bandGap + CommentHeight > usableHeight) {
                                LastRowPrinted--;
                                break;
                            }
                        } else if (UsedHeight + dividerHeight + CommentHeight > usableHeight) {
                            LastRowPrinted--;
                            break;
                        }
                        if (bandGap > 0 && !FirstRow) {
                            BlockSize[BlockCount] = bandGap;
                            GapBlock[BlockCount++] = true;
                            Height += bandGap;
                            UsedHeight += bandGap;
                        }
                        FirstRow = false;
                        RowDepth = 0;
                        LinesNeeded = 0;
                        LineNum = 0;
                        LinesLeft = 0;
                        // RowTop marks the band where this record begins, before its bands are
                        // added.
                        RowTop[BlockCount] = Height;
                        // A record gets CurrentPage bands of dividerWidth, topped up by a filler
                        // band to reach dividerHeight. For example, CurrentPage 3, dividerWidth
                        // 0.25 and dividerHeight 1.0 give three 0.25 bands and a 0.25 filler.
                        for (i = 0; i < CurrentPage; i++) {
                            BlockSize[BlockCount++] = dividerWidth;
                        }
                        if (CurrentPage * dividerWidth < dividerHeight) {
                            BlockSize[BlockCount] = dividerHeight - CurrentPage * dividerWidth;
                            FillerBlock[BlockCount++] = true;
                        }
                        GridRowCount++;
                        TextTop = Height;
                        // Columns of one group share a line. TextTop moves down by dividerWidth
                        // whenever the next column's group is greater, and middle alignment
                        // centres a data line within dividerWidth.
                        for (Col = 0; Col < columnCount; Col++) {
                            if (StopPrinting) {
                                break;
                            }
                            if (columnJustifications[Col] == Constants.TextAlign.Center) {
                                gdiPrinter.LeftMargin = columnNumericValues[Col];
                                gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col];
                            } else {
                                gdiPrinter.LeftMargin = columnNumericValues[Col] + cellOffsetHorizontal;
                                gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal;
                            }
                            gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                            gdiPrinter.Justification = ToTextJustify(columnJustifications[Col]);
                            gdiPrinter.FontScaling = false;
                            gdiPrinter.TextEllipsis = false;
                            if (cellAlign == Constants.CellAlign.Middle) {
                                gdiPrinter.CursorY = TextTop + (dividerWidth - cellDataLineHeight) / 2;
                            } else if (cellAlign == Constants.CellAlign.Above) {
                                gdiPrinter.CursorY = TextTop + cellOffsetVertical;
                            } else {
                                gdiPrinter.CursorY = TextTop + dividerWidth - cellDataLineHeight - cellOffsetVertical;
                            }
                            if ((Col + 1) < columnCount) {
                                if (ItemGroups[Col + 1] > ItemGroups[Col]) {
                                    TextTop += dividerWidth;
                                }
                            }
                        }
                        // Height and UsedHeight move by dividerHeight, the record's fixed depth.
                        Height += dividerHeight;
                        UsedHeight += dividerHeight;
                        // Comment handling matches the grid route, except that it wraps to
                        // usableWidth and starts at the left content edge.
                        if (Comment.Length > 0) {
                            LinesLeft = 0;
                            WrapLines = WrapText(Comment, usableWidth - cellOffsetHorizontal * 2);
                            LinesNeeded = WrapLines;
                            if (UsedHeight + cellDataLineHeight + cellOffsetVertical * 2 > usableHeight) {
                                LinesLeft = WrapLines;
                            } else {
                                RowDepth = WrapLines * cellDataLineHeight + cellOffsetVertical * 2;
                                while (RowDepth + UsedHeight > usableHeight) {
                                    RowDepth -= cellDataLineHeight;
                                    LinesLeft++;
                                }
                                BlockSize[BlockCount] = RowDepth;
                                CommentBlock[BlockCount++] = true;
                                gdiPrinter.FontScaling = false;
                                gdiPrinter.TextEllipsis = false;
                                LineNum = 0;
                                TextTop = Height + cellOffsetVertical;
                                foreach (string line in Lines) {
                                    gdiPrinter.LeftMargin = leftMargin + cellPaddingX + cellOffsetHorizontal;
                                    gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                    gdiPrinter.Justification = SyvoTo.GDIPrint.TextJustify.Left;
                                    gdiPrinter.CursorY = TextTop;
                                    TextTop += cellDataLineHeight;
                                    LineNum++;
                                    if (LineNum == LinesNeeded - LinesLeft) {
                                        break;
                                    }
                                }
                                UsedHeight += BlockSize[BlockCount - 1];
                                Height += BlockSize[BlockCount - 1];
                            }
                        }
                        if (LinesLeft == 0) {
                            DataRow++;
                        }
                    }

                    // The staggered footer is tested against shadowWidth and recorded as
                    // CurrentPage bands of shadowOffset. Footer rows are stacked per column, and
                    // Height moves by shadowOffset at each group change.
                    if (DataRow == dataRowCount && footerRowCount > 0 && LinesLeft == 0 && Height + shadowWidth <= topMargin + cellPaddingY + usableHeight) {
                        for (i = 0; i < CurrentPage; i++) {
                            BlockSize[BlockCount++] = shadowOffset;
                        }
                        Font = cellTotalFont;
                        if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                            throw new Exception(gdiPrinter.ErrorMessage);
                        }
                        for (Col = 0; Col < columnCount; Col++) {
                            if (StopPrinting) {
                                break;
                            }
                            TextTop = Height;
                            for (i = 0; i < footerRowCount; i++) {
                                RaiseNeedCellValue(DataRow + i, Col);
                                if (columnJustifications[Col] == Constants.TextAlign.Center) {
                                    gdiPrinter.LeftMargin = columnNumericValues[Col];
                                    gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col];
                                } else {
                                    gdiPrinter.LeftMargin = columnNumericValues[Col] + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = columnNumericValues[Col] + columnWidths[Col] - cellOffsetHorizontal;
                                }
                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.CursorY = TextTop;
                                gdiPrinter.Justification = ToTextJustify(columnJustifications[Col]);
                                gdiPrinter.FontScaling = false;
                                gdiPrinter.TextEllipsis = false;
                                TextTop += cellTotalLineHeight;
                            }
                            if ((Col + 1) < columnCount) {
                                if (ItemGroups[Col + 1] > ItemGroups[Col]) {
                                    Height += shadowOffset;
                                }
                            }
                        }
                        DataRow = dataRowCount + footerRowCount;
                        lastBlockIndex = dataRowCount + footerRowCount;
                        FooterPrinted = true;
                    }

                    // This line pass runs only when imageCount and imageWidthValue are both
                    // positive. It begins below the header bar and any carried-over band.
                    if (imageCount > 0 && imageWidthValue > 0) {
                        // The image walk moves Height to each recorded record top, and RowLine
                        // counts up from the page's first record once per band.
                        RowLine = FirstDataRow;
                        Height = topMargin + cellPaddingY + barHeight + ContinuedHeight;
                        for (i = 0; i < BlockCount; i++) {
                            if (RowTop[i] != 9999) {
                                Height = RowTop[i];
                            }
                            RowLine++;
                        }
                    }
                    gdiPrinter.LeftMargin = 0;
                    gdiPrinter.RightMargin = 0;
                    gdiPrinter.GFXColor = gridLineColorValue;
                    if (BlockCount > 0) {
                        // With Both, or with Vertical and more than one image, the band tops are
                        // walked through RowTop.
                        if (gridLineStyle == ReportLib.GridLineType.Both || (gridLineStyle == ReportLib.GridLineType.Vertical && imageCount > 1)) {
                            for (RowLine = 0; RowLine < BlockCount; RowLine++) {
                                if (RowTop[RowLine] != 9999) {
                                    Height = RowTop[RowLine];
                                }
                            }
                        }
                        Height = topMargin + cellPaddingY;
                        for (RowLine = 0; RowLine <= BlockCount; RowLine++) {
                            IsEdge = RowLine == 0 || RowLine == BlockCount;
                            DrawLine = false;
                            if (IsEdge && gridLineStyle == ReportLib.GridLineType.Outline) {
                                DrawLine = true;
                            }
                            if (gridLineStyle == ReportLib.GridLineType.Horizontal || gridLineStyle == ReportLib.GridLineType.Both) {
                                DrawLine = true;
                            }
                            Height += BlockSize[RowLine];
                        }
                        if (imageCount > 0 && imageWidthValue > 0) {
                            if (gridLineStyle == ReportLib.GridLineType.Both || gridLineStyle == ReportLib.GridLineType.Horizontal) {
                                // RowDepthInch is reused as the right end of the horizontal image
                                // lines.
                                Offset = leftMargin + cellPaddingX;
                                // Horizontal lines span imageCount * imageWidthValue from the left
                                // content edge.
                                RowDepthInch = Offset + imageCount * imageWidthValue;
                                Height = topMargin + cellPaddingY + barHeight;
                            }
                        }
                        if (gridLineStyle == ReportLib.GridLineType.Outline || gridLineStyle == ReportLib.GridLineType.Vertical || gridLineStyle == ReportLib.GridLineType.Both) {
                            if (gridLineStyle == ReportLib.GridLineType.Both || gridLineStyle == ReportLib.GridLineType.Vertical) {
                                i = 0;
                                Height = topMargin + cellPaddingY;
                                // i counts record bands only, skipping gap, filler and comment
                                // bands, and wraps to 0 at CurrentPage. It therefore gives each
                                // band's position within its record's CurrentPage bands.
                                for (RowLine = 0; RowLine < BlockCount; RowLine++) {
                                    if (!GapBlock[RowLine] && !FillerBlock[RowLine] && !CommentBlock[RowLine]) {
                                        i++;
                                        if (i == CurrentPage) {
                                            i = 0;
                                        }
                                    }
                                    Height += BlockSize[RowLine];
                                }
                            }
                        }
                    }
                    RaiseIdle();
                }

                // Block route. DataRow keeps the starting record so the image pass below can
                // replay the same records.
                if (reportType == ReportLib.ReportType.Block) {
                    DataRow = lastBlockIndex;
                    gdiPrinter.TextAlignment = SyvoTo.GDIPrint.GDITextAlign.TA_NOUPDATECP;
                    Height = topMargin + cellPaddingY;
                    UsedHeight = 0;
                    FirstRow = true;
                    // cellHeight is a field, so zeroing it when headers are off also holds for
                    // later calls, and it then drops out of every offset and band below.
                    if (!blockHeadersEnabled) {
                        cellHeight = 0;
                    }
                    // Records are consumed directly through lastBlockIndex, each reserving
                    // fontScaleRatio of height. For example, with usableHeight 9.0, fontScaleRatio
                    // 2.0 and no gap, four records fit in 8.0 and a fifth is refused.
                    while (lastBlockIndex < dataRowCount) {
                        if (FirstRow) {
                            if (UsedHeight + fontScaleRatio > usableHeight) {
                                break;
                            }
                        } else if (UsedHeight + fontScaleRatio + bandGap > usableHeight) {
                            break;
                        }
                        Offset = leftMargin + cellPaddingX + centerOffset;
                        if (bandGap > 0 && !FirstRow) {
                            BlockSize[BlockCount] = bandGap;
                            GapBlock[BlockCount++] = true;
                            Height += bandGap;
                            UsedHeight += bandGap;
                        }
                        FirstRow = false;
                        i = 0;
                        TextTop = Height;
                        // Blocks go in rows of blocksPerRowCount, and each row adds a header band
                        // of cellHeight when headers are on and a data band of cellWidth. For
                        // example, 5 blocks at 2 per row with headers add six bands.
                        for (Col = 0; Col < totalBlocks; Col++) {
                            if (i == 0) {
                                Offset = leftMargin + cellPaddingX + centerOffset;
                                if (blockHeadersEnabled) {
                                    BlockSize[BlockCount++] = cellHeight;
                                }
                                BlockSize[BlockCount++] = cellWidth;
                            }
                            RaiseNeedBlockValues(lastBlockIndex, Col);
                            if (blockHeadersEnabled) {
                                Font = blockHeaderFont;
                                if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                                    throw new Exception(gdiPrinter.ErrorMessage);
                                }
                                if (blockJustifyMode == Constants.TextAlign.Center) {
                                    gdiPrinter.LeftMargin = Offset;
                                    gdiPrinter.RightMargin = Offset + blockWidth;
                                } else {
                                    gdiPrinter.LeftMargin = Offset + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = Offset + blockWidth - cellOffsetHorizontal;
                                }
                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                gdiPrinter.FontScaling = (blockDataKind == ReportLib.BlockDataType.Scaled);
                                gdiPrinter.TextEllipsis = (blockDataKind == ReportLib.BlockDataType.Truncated);
                                if (cellAlign == Constants.CellAlign.Middle) {
                                    gdiPrinter.CursorY = TextTop + (cellHeight - blockHeaderLineHeight) / 2;
                                } else if (cellAlign == Constants.CellAlign.Above) {
                                    gdiPrinter.CursorY = TextTop + cellOffsetVertical;
                                } else {
                                    gdiPrinter.CursorY = TextTop + cellHeight - blockHeaderLineHeight - cellOffsetVertical;
                                }
                            }
                            // Image block data gets no text position in this pass.
                            if (blockDataKind != ReportLib.BlockDataType.Image) {
                                Font = blockDataFont;
                                if (!gdiPrinter.SetFont(Font.Name, Font.Width, Font.Height, 0, Font.Bold, Font.Italic, Font.Color, false, false)) {
                                    throw new Exception(gdiPrinter.ErrorMessage);
                                }
                                if (blockJustifyMode == Constants.TextAlign.Center) {
                                    gdiPrinter.LeftMargin = Offset;
                                    gdiPrinter.RightMargin = Offset + blockWidth;
                                } else {
                                    gdiPrinter.LeftMargin = Offset + cellOffsetHorizontal;
                                    gdiPrinter.RightMargin = Offset + blockWidth - cellOffsetHorizontal;
                                }
                                gdiPrinter.CursorX = gdiPrinter.LeftMargin;
                                gdiPrinter.Justification = ToTextJustify(blockJustifyMode);
                                gdiPrinter.FontScaling = (blockDataKind == ReportLib.BlockDataType.Scaled);
                                gdiPrinter.TextEllipsis = (blockDataKind == ReportLib.BlockDataType.Truncated);
                                if (cellAlign == Constants.CellAlign.Middle) {
                                    // Data sits one cellHeight below the row top, so with headers
                                    // off it starts at the row top.
                                    gdiPrinter.CursorY = TextTop + cellHeight + (cellWidth - blockDataLineHeight) / 2;
                                } else if (cellAlign == Constants.CellAlign.Above) {
                                    gdiPrinter.CursorY = TextTop + cellHeight + cellOffsetVertical;
                                } else {
                                    gdiPrinter.CursorY = TextTop + cellHeight + cellWidth - blockDataLineHeight - cellOffsetVertical;
                                }
                            }
                            i++;
                            Offset += blockWidth;
                            if (i == blocksPerRowCount) {
                                TextTop += cellHeight + cellWidth;
                                i = 0;
                            }
                        }
                        // Height moves by fontScaleRatio per record, not by the sum of that
                        // record's block row bands.
                        UsedHeight += fontScaleRatio;
                        Height += fontScaleRatio;
                        lastBlockIndex++;
                    }

                    // For image data the same records are walked again from DataRow, one
                    // cellHeight lower, with the same fit tests and no new bands, so
                    // lastBlockIndex ends where the first walk left it.
                    if (blockDataKind == ReportLib.BlockDataType.Image) {
                        lastBlockIndex = DataRow;
                        Height = topMargin + cellPaddingY + cellHeight;
                        UsedHeight = 0;
                        FirstRow = true;
                        if (!blockHeadersEnabled) {
                            cellHeight = 0;
                        }
                        while (lastBlockIndex < dataRowCount) {
                            if (FirstRow) {
                                if (UsedHeight + fontScaleRatio > usableHeight) {
                                    break;
                                }
                            } else if (UsedHeight + fontScaleRatio + bandGap > usableHeight) {
                                break;
                            }
                            Offset = leftMargin + cellPaddingX + centerOffset;
                            if (bandGap > 0 && !FirstRow) {
                                Height += bandGap;
                                UsedHeight += bandGap;
                            }
                            FirstRow = false;
                            i = 0;
                            TextTop = Height;
                            for (Col = 0; Col < totalBlocks; Col++) {
                                i++;
                                Offset += blockWidth;
                                if (i == blocksPerRowCount) {
                                    TextTop += cellHeight + cellWidth;
                                    i = 0;
                                }
                            }
                            UsedHeight += fontScaleRatio;
                            Height += fontScaleRatio;
                            lastBlockIndex++;
                        }
                    }

                    // In the block grid lines, interior verticals at blockWidth steps are dropped
                    // across gap bands only.
                    gdiPrinter.GFXColor = gridLineColorValue;
                    if (BlockCount > 0) {
                        Height = topMargin + cellPaddingY;
                        for (RowLine = 0; RowLine <= BlockCount; RowLine++) {
                            IsEdge = RowLine == 0 || RowLine == BlockCount;
                            DrawLine = false;
                            if (IsEdge && gridLineStyle == ReportLib.GridLineType.Outline) {
                                DrawLine = true;
                            }
                            if (gridLineStyle == ReportLib.GridLineType.Horizontal || gridLineStyle == ReportLib.GridLineType.Both) {
                                DrawLine = true;
                            }
                            Offset = leftMargin + cellPaddingX + centerOffset;
                            for (ColIndex = 0; ColIndex <= blocksPerRowCount; ColIndex++) {
                                IsEdge = ColIndex == 0 || ColIndex == blocksPerRowCount;
                                DrawLine = false;
                                if (IsEdge && gridLineStyle == ReportLib.GridLineType.Outline) {
                                    DrawLine = true;
                                }
                                if (gridLineStyle == ReportLib.GridLineType.Vertical || gridLineStyle == ReportLib.GridLineType.Both) {
                                    DrawLine = true;
                                }
                                if (GapBlock[RowLine] && !IsEdge) {
                                    DrawLine = false;
                                }
                                Offset += blockWidth;
                            }
                            Height += BlockSize[RowLine];
                        }
                    }
                    RaiseIdle();
                    // Block layout never leaves lines pending, so the shared end-of-page code
                    // always moves past LastRowPrinted, the last record placed.
                    LinesLeft = 0;
                    LastRowPrinted = lastBlockIndex - 1;
                    // Block layout prints no footer rows, so the last record placed ends the
                    // report.
                    if (lastBlockIndex >= dataRowCount) {
                        FooterPrinted = true;
                    }
                }

                // With nothing owed, LastRowPrinted moves from the last completed record to the
                // next one to start. For example, if records 10 to 14 are placed and 15 is
                // refused, it goes from 14 to 15; when the data runs out it becomes dataRowCount.
                if (LinesLeft == 0) {
                    LastRowPrinted++;
                }
                // Resume state is committed only when copyCount has reached pagesAcross.
                // Earlier copies rewind lastBlockIndex to currentBlockIndex, so the same page is
                // laid out again. With pagesAcross 2, the first call repeats the page and the
                // second call advances.
                if (copyCount == pagesAcross) {
                    LastCopy = true;
                    currentBlockIndex = LastRowPrinted;
                    lastBlockIndex = LastRowPrinted;
                    // The next page resumes the split field or comment at line LineNum of
                    // LinesNeeded, with LinesLeft still owed. These values take effect only when
                    // blockIndex is positive.
                    columnIndex = LinesNeeded;
                    rowIndex = LineNum;
                    blockIndex = LinesLeft;
                } else {
                    LastCopy = false;
                    lastBlockIndex = currentBlockIndex;
                }
                // currentPageNumber counts every call, repeat copies included.
                currentPageNumber++;
                // copyCount cycles from 1 to pagesAcross, wrapping back to 1 after the last
                // copy.
                copyCount++;
                if (copyCount > pagesAcross) {
                    copyCount = 1;
                }
                // The report ends once the footer has gone out on the last copy, or once every
                // data and footer row is consumed on the last copy.
                if ((FooterPrinted && LastCopy) || (lastBlockIndex >= dataRowCount + footerRowCount && LastCopy)) {
                    Result = false;
                } else {
                    Result = true;
                }
            } catch (Exception ex) {
                // The error text is a string-table prefix followed by the exception message, and
                // StopPrinting makes later calls return false at once.
                LastError = string.Concat(Embedded.StringTable.GetString(41557), ex.Message);
                StopPrinting = true;
                Result = false;
            }
            return Result;
        }
    }
}
