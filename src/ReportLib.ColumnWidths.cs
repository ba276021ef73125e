using System;
using System.Data.SqlServerCe;
using Xceed.Zip;

namespace SyvoTo
{
public partial class ReportLib
{
/// <summary>
/// Calculates the width for each column based on the
/// widest piece of text for each column.
/// </summary>
public bool CalculateWidths()
{
	int pg;
	int r;
	int i;
	int index;
	double cw;
	string[] SplitEnter;
	bool result = true;
	LastError = "";
	cellHeaderLineCount = 0;
	try
	{
		// Only Block reports may have no columns.
		if (columnCount == 0)
		{
			if (reportType != ReportType.Block)
			{
				// Missing column definition
				throw (new Exception("At least one output column must be defined."));
			}
		}
		if (printDocument == null)
		{
			throw (new Exception("Printer cannot be null."));
		}
		// At least one data or footer row is needed for measuring.
		if (dataRowCount + footerRowCount == 0)
		{
			throw (new Exception("Nothing to calculate."));
		}
		for (r = 0; r < columnCount; r++)
		{
			if (columnRenderModes[r] == Constants.FieldRender.Image)
			{
				if (columnWidths[r] <= 0)
				{
					throw (new Exception("Image columns must have a width greater than 0."));
				}
			}
			if (columnRenderModes[r] == Constants.FieldRender.MultiLine
				|| columnRenderModes[r] == Constants.FieldRender.Truncated)
			{
				if (columnWidths[r] == 0)
				{
					throw (new Exception("Multi-line and truncated columns must have a width greater than 0."));
				}
			}
			// '^' separates header lines. The tallest header sets the line count for all headers.
			if (columnHeaders[r].Length > 0)
			{
				SplitEnter = columnHeaders[r].Split('^');
				if (SplitEnter.Length > cellHeaderLineCount)
				{
					cellHeaderLineCount = SplitEnter.Length;
				}
			}

		}

		// Set the document to the requested printer.
		if (!gdiPrinter.SetDeviceContext(printDocument.PrinterSettings.PrinterName))
		{
			throw (new Exception(gdiPrinter.ErrorMessage));
		}


		// Determine device resolution and get printable area.
		gdiPrinter.GetDeviceInfo();
		printPageWidth = gdiPrinter.PageWidth;
		printPageHeight = gdiPrinter.PageHeight;


		// Calculate the available area to print in.
		usableHeight = printPageHeight - bottomMargin - topMargin - (cellPaddingY * 2);
		usableWidth = printPageWidth - leftMargin - rightMargin - (cellPaddingX * 2);

		if (usableHeight < 1 || usableWidth < 1)
		{
			throw (new Exception("Printer area is not large enough after margin and data margin allocation."));
		}

		// If there is a header multiline the max multis
		if (cellHeaderLineCount > 0)
		{
			if (!gdiPrinter.SetFont(cellHeaderFont.Name, cellHeaderFont.Width, cellHeaderFont.Height, 0, cellHeaderFont.Bold, cellHeaderFont.Italic, System.Drawing.Color.FromArgb(0, 0, 0), false, false))
			{
				throw (new Exception(gdiPrinter.ErrorMessage));
			}
		}



		// Calculate the header column widths
		for (i = 0; i < columnCount; i++)
		{
			if (columnRenderModes[i] == Constants.FieldRender.Normal)
			{
				// Normal columns are measured again from zero. Other render modes keep their
				// configured width.
				columnWidths[i] = 0;

				if (cellHeaderLineCount > 0)
				{
					cw = 0;
					if (columnHeaders[i].Length > 0)
					{
						SplitEnter = columnHeaders[i].Split('^');

						foreach (string checkvalue in SplitEnter)
						{
							if ((columnRotationAngle == 0) || (columnRotationAngle == 180)) // 0,180
							{
								// Horizontal headers use the widest line plus padding on both
								// sides.
								cw = gdiPrinter.TextWidthSplit(checkvalue) + (cellOffsetHorizontal * 2);
								if (cw > columnWidths[i])
								{
									columnWidths[i] = cw;
								}
							}
							else // 90,270
							{
								// Be compatible with older finalistics
								cw += gdiPrinter.TextHeightInch(checkvalue);
							}
							// Block and staggered reports measure only the first header line.
							if (reportType == ReportType.Block || reportType == ReportType.Staggered)
								break; // Only the first header line counts on blocks
						}
					}
					// Rotated headers stack their lines, so the width is the sum of the line
					// heights, with the padding added once.
					if (columnRotationAngle == 90 || columnRotationAngle == 270)
					{
						if (cw > 0)
						{
							// Be compatible with older finalistics
							cw += (cellOffsetHorizontal * 2);
						}
					}
					if (cw > columnWidths[i])
					{
						columnWidths[i] = cw;
					}
				}

			}
		}
		// Swap font
		if (!gdiPrinter.SetFont(cellDataFont.Name, cellDataFont.Width, cellDataFont.Height, 0, cellDataFont.Bold, cellDataFont.Italic, System.Drawing.Color.FromArgb(0, 0, 0), false, false))
		{
			throw (new Exception(gdiPrinter.ErrorMessage));
		}

		// Calculate the normal column widths
		index = 0;
		// index runs on through the footer loop, so footer cells are requested after the last data
		// row index.
		for (pg = 0; pg < dataRowCount; pg++)
		{
			for (i = 0; i < columnCount; i++)
			{
				if (columnRenderModes[i] == Constants.FieldRender.Normal)
				{
					RaiseNeedCellValue(index, i);
					cw = gdiPrinter.TextWidthSplit(CellData) + (cellOffsetHorizontal * 2);
					if (cw > columnWidths[i])
					{
						columnWidths[i] = cw;
					}
				}
			}
			index += 1;
		}

		if ((reportType == ReportType.Block) || (reportType == ReportType.SingleBlock))
		{
			if (blocksPerRowCount > 0)
			{
				// A fixed block count splits the width evenly. Otherwise one block is as wide as
				// the sample text.
				blockWidth = usableWidth / blocksPerRowCount;
			}
			else
			{
				if (blockSampleText.Length == 0)
				{
					throw (new Exception("RELData ^-table rows missing."));
				}
				blockWidth = gdiPrinter.TextWidthInch(blockSampleText) + (cellOffsetHorizontal * 2);
			}
		}

		// Determine width of footer rows
		if (footerRowCount != 0)
		{
			if (!gdiPrinter.SetFont(cellTotalFont.Name, cellTotalFont.Width, cellTotalFont.Height, 0, cellTotalFont.Bold, cellTotalFont.Italic, System.Drawing.Color.FromArgb(0, 0, 0), false, false))
			{
				throw (new Exception(gdiPrinter.ErrorMessage));
			}
			for (pg = 0; pg < footerRowCount; pg++)
			{
				for (i = 0; i < columnCount; i++)
				{
					if (columnRenderModes[i] == Constants.FieldRender.Normal)
					{
						RaiseNeedCellValue(index, i);
						cw = gdiPrinter.TextWidthSplit(CellData) + (cellOffsetHorizontal * 2);
						if (cw > columnWidths[i])
						{
							columnWidths[i] = cw;
						}
					}
				}
				index += 1;
			}
		}

		if (fixedColumnCount > 0)
		{
			cw = 0;
			for (i = 0; i < fixedColumnCount; i++)
			{
				cw += columnWidths[i];
			}
			// Fixed columns must leave more than 0.25 of width, so they cannot take the whole
			// page.
			if (cw >= usableWidth - .25)
				throw (new Exception("Sum of output column widths exceed available width."));
		}


	}
	catch (Exception ex)
	{
		result = false;
		// Errors are not thrown to the caller: it gets false, and the reason is in LastError.
		LastError = "ReportLib.CalculateWidths, Unexpected error: " + ex.Message;
	}
	// The printer is closed on success and on failure, because the catch keeps every exception
	// inside.
	gdiPrinter.ClosePrint(true);
	return result;
}
/// <summary>
/// Sets the device info.
/// </summary>
/// <param name="width">The width.</param>
/// <param name="height">The height.</param>
/// <param name="offX">The off X.</param>
/// <param name="offY">The off Y.</param>
public void SetDeviceInfo(double width, double height, double offX, double offY)
{
	if (!gdiPrinter.SetDeviceContext(printDocument.PrinterSettings.PrinterName))
	{
		throw (new Exception(gdiPrinter.ErrorMessage));
	}
	gdiPrinter.SetDeviceInfo(width, height, offX, offY);
}
/// <summary>
/// Note CalculateWidths has done the biggest part of this job
/// </summary>
public bool SetColumnWidths(GridCenterType type, bool expandColumns)
{
	int i;
	double scw;
	double csw;
	double sw;
	double cw;
	bool result = true;
	LastError = "";
	try
	{
		centerOffset = 0;
		if (printDocument == null)
		{
			// Wasn't checked in this order in CalculateWidths
			throw (new Exception("Printer cannot be null."));
		}
		if (columnCount == 0 && reportType != ReportType.Block)
		{
			throw (new Exception("At least one output column must be defined."));
		}

		for (i = 0; i < columnCount; i++)
		{
			// Every column needs a positive width, because later steps divide by column widths and
			// their sums.
			if (columnWidths[i] <= 0)
			{
				throw (new Exception("Possible division by zero error, a column was too small."));
			}
		}
		// The printable area is read again only when it was not set before, for example if
		// CalculateWidths was not run or failed before measuring.
		if ((usableWidth <= 0) || (usableHeight <= 0))
		{
			if (!gdiPrinter.SetDeviceContext(printDocument.PrinterSettings.PrinterName))
			{
				throw (new Exception(gdiPrinter.ErrorMessage));
			}
			gdiPrinter.GetDeviceInfo();
			printPageWidth = gdiPrinter.PageWidth;
			printPageHeight = gdiPrinter.PageHeight;


			// Calculate the available area to print in.
			usableHeight = printPageHeight - bottomMargin - topMargin - (cellPaddingY * 2);
			usableWidth = printPageWidth - leftMargin - rightMargin - (cellPaddingX * 2);

			// We didn't need this device open just to lookup stuff.
			gdiPrinter.ClosePrint(true);
			if (usableHeight < 1 || usableWidth < 1)
			{
				throw (new Exception("Invalid configuration, not enough content area."));
			}
		}

		// Expand last column to fill the empty space,
		// only done on SingleRow comment columns.
		int CommentsColumn = -1;
		if (reportType == ReportType.SingleRow)
		{
			scw = 0;
			for (i = 0; i < columnCount; i++)
			{
				if (columnSources[i] == Constants.TableSource.Comments)
				{
					CommentsColumn = i;
				}
				else
				{
					scw += columnWidths[i];
				}
			}
			if (CommentsColumn >= 0)
			{
				// The comments column takes all the width the other columns leave. It must be at
				// least 0.1 wide.
				cw = usableWidth - scw;
				if (cw < .1)
				{
					throw (new Exception("Not enough space for comments to fit."));
				}
				columnWidths[CommentsColumn] = cw;
			}
		}


		if (reportType == ReportType.SingleBlock || reportType == ReportType.SingleRow)
		{
			sw = 0;
			scw = 0;
			for (i = 0; i < columnCount; i++)
			{
				if (columnRenderModes[i] == Constants.FieldRender.MultiLine || columnRenderModes[i] == Constants.FieldRender.Truncated)
				{
					sw += columnWidths[i];
				}
				else
				{
					scw += columnWidths[i];
				}
			}

			if (sw > 0)
			{
				cw = usableWidth - scw;
				// Multi-line and truncated columns need at least 0.25 of width left beside the
				// other columns.
				if (cw < .25)
				{
					throw (new Exception("Not enough space for multiline and truncated columns to fit."));
				}
				// If it is too large, or if we are required to expand it automatically
				if (sw > cw || expandColumns)
				{
					for (i = 0; i < columnCount; i++)
					{
						if (columnRenderModes[i] == Constants.FieldRender.MultiLine || columnRenderModes[i] == Constants.FieldRender.Truncated)
						{
							// Multi-line and truncated columns share the free width in proportion
							// to their measured widths. Example: widths 2 and 1 (sw 3) with cw 1.5
							// become 1 and 0.5.
							columnWidths[i] = (columnWidths[i] / sw) * cw;
						}
					}
				}
			}
		}

		// Be compatible with our finalistics by rounding out the column widths
		for (i = 0; i < columnCount; i++)
		{
			// Math.Floor truncates to four decimals instead of rounding, so the sum can only
			// shrink; 1.23456 becomes 1.2345.
			cw = columnWidths[i];
			cw = cw * 10000;
			cw = Math.Floor(cw);
			columnWidths[i] = cw / 10000;
		}

		switch (reportType)
		{
			case ReportType.SingleRow:
			case ReportType.SingleBlock:

				cw = 0;
				for (i = 0; i < columnCount; i++)
				{
					cw += columnWidths[i];
				}
				if (cw > usableWidth)
				{
					throw (new Exception("Sum of columns widths exceeds available width."));
				}

				// It's us, put it in the center.
				if (type == GridCenterType.Centered)
				{
					// Half the unused width goes to the left. Example: usableWidth 7.5 and a sum of
					// 6.5 give an offset of 0.5.
					centerOffset = (usableWidth - cw) / 2;
				}

				// Resize all columns so they stretch all the way out
				if (type == GridCenterType.Justified)
				{
					double scalableWidth = 0;
					double imageWidth = 0;
					for (i = 0; i < columnCount; i++)
					{
						if (columnRenderModes[i] != Constants.FieldRender.Image)
						{
							scalableWidth += columnWidths[i];
						}
						else
						{
							imageWidth += columnWidths[i];
						}
					}
					// With only image columns there is nothing to scale, and this guard avoids
					// dividing by zero.
					if (scalableWidth > 0)
					{
						// From here imageWidth holds the width left after image columns, which the
						// non-image columns scale to fill; image columns keep their width.
						imageWidth = usableWidth - imageWidth;
						for (i = 0; i < columnCount; i++)
						{
							if (columnRenderModes[i] != Constants.FieldRender.Image)
							{
								columnWidths[i] = (columnWidths[i] / scalableWidth) * imageWidth;
							}
						}
						// Be compatible with our finalistics by rounding out the column widths
						for (i = 0; i < columnCount; i++)
						{
							cw = columnWidths[i];
							cw = cw * 10000;
							cw = Math.Floor(cw);
							columnWidths[i] = cw / 10000;
						}
					}
				}
				// One page across unless the Multipage branch counts more.
				pagesAcross = 1;
				if (reportType == ReportType.SingleBlock)
				{
					if (blockWidth <= 0 || totalBlocks == 0)
						throw (new Exception("Invalid configuration, block content size isn't configured."));
					if (blocksPerRowCount == 0)
					{
						// Number of whole blocks across. Example: 7.5 / 2 = 3.75, floored to 3.
						blocksPerRowCount = (int)Math.Floor(usableWidth / blockWidth);
					}
					if (blocksPerRowCount == 0)
						throw (new Exception("Block content was too large for this content area."));
				}
				break;
			case ReportType.Multipage:
				scw = 0;
				for (i = 0; i < fixedColumnCount; i++)
				{
					scw += columnWidths[i];
				}
				pagesAcross = 0;
				// Each column must fit beside the fixed columns on its own, or the page count
				// below would place it on a page it overflows.
				for (i = fixedColumnCount; i < columnCount; i++)
				{
					if (columnWidths[i] + scw > usableWidth)
					{
						throw (new Exception("A column is larger than the content area."));
					}
				}
				csw = scw;
				pagesAcross = 1;
				// Counts the pages needed when every page repeats the fixed columns. Example:
				// usableWidth 7, fixed sum 2, other widths 3, 3, 2: 2+3=5, then 5+3=8>7 opens page 2
				// at 2+3=5, then 5+2=7 still fits, so pagesAcross is 2.
				for (i = fixedColumnCount; i < columnCount; i++)
				{
					if (csw + columnWidths[i] > usableWidth)
					{
						pagesAcross += 1;
						csw = scw;
					}
					csw += columnWidths[i];
				}
				break;
			case ReportType.Staggered:
				pagesAcross = 1;
				break;
			case ReportType.Block:
				pagesAcross = 1;
				if (blockWidth <= 0 || totalBlocks == 0)
					throw (new Exception("Invalid configuration, block content size isn't configured."));
				if (blocksPerRowCount == 0)
				{
					blocksPerRowCount = (int)Math.Floor(usableWidth / blockWidth);
				}
				if (blocksPerRowCount == 0)
					throw (new Exception("Block content was too large for this content area."));
				if (type == GridCenterType.Centered)
				{
					// Centers the row of whole blocks. Example: 7.5 - 3 * 2 = 1.5, so an offset of
					// 0.75.
					centerOffset = (usableWidth - (blocksPerRowCount * blockWidth)) / 2;
				}
				if (type == GridCenterType.Justified)
				{
					// Blocks widen to share the full width. Example: 7.5 / 3 = 2.5.
					blockWidth = usableWidth / blocksPerRowCount;
					blockWidth = blockWidth * 10000;
					blockWidth = Math.Floor(blockWidth);
					blockWidth = blockWidth / 10000;
				}
				break;
		}
		if (type == GridCenterType.Justified && reportType == ReportType.Multipage && pagesAcross == 1)
		{
			// We wanted every thing centered, but there is nothing else to worry about
			// so change.
			reportType = ReportType.SingleRow;
			// The type is now SingleRow, so this branch cannot match again and the recursion stops
			// after one level; the call redoes the checks and fitting under SingleRow rules, and
			// its result is returned.
			return SetColumnWidths(type, expandColumns);
		}
	}
	catch (Exception ex)
	{
		result = false;
		LastError = "ReportLib.SetColumnWidths, Unexpected error: " + ex.Message;

	}
	return result;
}
}
}
