/*
 * Lays out report entries across pages, wraps text into lines, and passes requests for content to
 * one event handler. LayoutBlocks walks columnWidths in order, writes a page index for each entry
 * into ItemGroups and grows the caller's page-height total once per page. WrapText fills the
 * shared Lines list using gdiPrinter width measurements. Each Raise method builds a
 * ReportLibEventArgs, calls Handler synchronously and copies the handler's answers into fields
 * such as CellData, ImageName or HeaderTexts for later code to read. All of them except
 * RaiseEndPrePrep copy StopPrinting back and throw when it is set, so a handler can cancel a run;
 * the layout and wrap methods catch exceptions and report them through LastError.
 */
using System;
using System.Text;
namespace SyvoTo
{
	/// <summary>
	/// Implements a reporting library
	/// </summary>
	public partial class ReportLib
	{
		#region "Private Methods"
		/// <summary>
		/// Assigns each entry of columnWidths to a page by accumulating widths against usableWidth,
		/// writing the page index into ItemGroups. Returns false with LastError set when any single
		/// entry cannot fit even on a fresh page.
		/// </summary>
		private bool LayoutBlocks(ref double pdReportHeight, ref double pdPageHeight, double pdLinesInHeight, int pnOffset)
		{
			int nLine				, nPage						;
			double dPageHeight									;
			bool bReturn			= true						;
			LastError=string.Empty;

			// Every throw below lands in the catch, which returns false and sets LastError;
			// ItemGroups may then be only partly filled.
			try
			{
				CurrentPage				= 1							;
				nPage					= 0							;
				nLine					= 0							;
				// The first page starts with the image strip already used; staggeredIndent is only
				// added on later pages, and is zeroed when imageCount is positive.
				dPageHeight				= imageCount * imageWidthValue		;
				if (imageCount > 0)
					staggeredIndent					= 0							;

				// Height of one page: for example, 4 lines at offset 3 with cellOffsetVertical 0.5
				// gives 12 + 1 = 13, and pdPageHeight starts at that value.
				pdReportHeight			= (pdLinesInHeight * pnOffset) + (cellOffsetVertical * 2);
				pdPageHeight			= pdReportHeight			;

				// Example with usableWidth 10, imageCount 0, staggeredIndent 1 and widths 4, 5, 3:
				// 4 and then 9 fit on page 0; 9 + 3 = 12 overflows, so a new page starts at 1 and
				// the third entry lands on page 1 at 4.
				while(nLine < columnCount)
				{
					if(columnWidths[nLine] > usableWidth)
					{
						throw(new System.Exception(Embedded.StringTable.GetString(41297)));
					}
					else if (dPageHeight + columnWidths[nLine] > usableWidth)
					{
						// The entry doesn't fit in the space left, so a new page begins; nLine
						// isn't advanced, and the next pass tests this entry again against the new
						// page.
						CurrentPage++			;
						nPage++					;
						dPageHeight = staggeredIndent + imageCount * imageWidthValue;
						// The running total grows by one page height per page, so after two breaks
						// it is 3 times pdReportHeight.
						pdPageHeight = pdPageHeight + pdReportHeight;
						// Even after a fresh page the entry must fit after staggeredIndent and the
						// image strip, otherwise it would break pages forever.
						if (dPageHeight + columnWidths[nLine] > usableWidth)
						{
							throw(new System.Exception(Embedded.StringTable.GetString(41297)));
						}
					}
					else
					{
						// A forced break starts a new page for this entry and adds its height to
						// dPageHeight, so the next entry is measured below it.
						if (ForceBreak[nLine])
						{
							CurrentPage++		;
							nPage++				;
							ItemGroups[nLine]	= nPage	;
							dPageHeight			= staggeredIndent + imageCount * imageWidthValue;
							pdPageHeight		= pdPageHeight + pdReportHeight;
							if (dPageHeight + columnWidths[nLine] > usableWidth)
							{
								throw(new System.Exception(Embedded.StringTable.GetString(41297)));
							}
							dPageHeight			+= columnWidths[nLine];
							nLine++			;

						}
						else
						{
							// The entry fits, so it joins the current page and its width is taken
							// from the remaining space.
							ItemGroups[nLine]	= nPage	;
							dPageHeight			+= columnWidths[nLine];
							nLine				++;
						}
					}
				}
			}
			catch (System.Exception oException)
			{
				bReturn				= false				;
				LastError			= Embedded.StringTable.GetString(41429) + oException.Message;
			}
			return(bReturn)									;
		}

		private int WrapText(String psStringToSplit, double pdMaxWidth)
		{
			String[] lasWords;
			double dTestWidth;
			StringBuilder sBuilder = new StringBuilder(string.Empty);
			int nLastLength, nLength, i;
			String sString;
			int nReturn = 0;
			LastError=string.Empty;

			try
			{
				// Lines is shared state and is cleared on each call, so it holds only this
				// string's output; an empty input returns 0 with Lines empty.
				Lines.Clear();
				if (psStringToSplit.Length <= 0)
				{
					return(0);
				}
				StringBuilder sbStringToSplit = new StringBuilder(psStringToSplit);

				sbStringToSplit.Replace(Embedded.StringTable.GetString(17582), Embedded.StringTable.GetString(41472));
				
				// Each piece between carriage returns is wrapped on its own; a piece that fits
				// within pdMaxWidth is added unchanged.
				foreach(String sStringToTest in sbStringToSplit.ToString().Split('\r'))
				{
					dTestWidth = gdiPrinter.TextWidthInch(sStringToTest);
					if(dTestWidth > pdMaxWidth)
					{
						sBuilder.Length = 0;
						lasWords = sStringToTest.Split(' ');
						String sFlippedString = string.Empty;
						int nItems = lasWords.Length;
						i = 0;

						while(i < nItems)
						{
							// A leftover tail from a word that was split takes precedence over the
							// next word, and i stays on that word until the tail is placed.
							if(sFlippedString.Length > 0)
							{
								sString = sFlippedString;
								sFlippedString = string.Empty;
							}
							else
							{
								sString = lasWords[i];
							}
							// Remembers the length before appending, so an append that overflows
							// can be rolled back.
							nLastLength = sBuilder.Length;
							if (nLastLength > 0)
							{
								sBuilder.Append(Embedded.StringTable.GetString(9378));
							}
							sBuilder.Append(sString);
							dTestWidth = gdiPrinter.TextWidthInch(sBuilder.ToString());
							if (dTestWidth > pdMaxWidth)
							{
								// A single piece that is too wide on an empty line loses
								// characters from its end until it fits. For example, if only
								// "ABCDE" of "ABCDEFG" fits, "ABCDE" is emitted and "FG" starts
								// the next line.
								if (nLastLength == 0)
								{
									sFlippedString = string.Empty;
									nLength = sBuilder.Length;
									while(dTestWidth > pdMaxWidth)
									{
										sFlippedString = sBuilder[--nLength] + sFlippedString;
										sBuilder.Length = nLength;
										dTestWidth = gdiPrinter.TextWidthInch(sBuilder.ToString());
									}
									Lines.Add(sBuilder.ToString());
									sBuilder.Length = 0;
								}
								else
								{
									// Drops the word that caused the overflow and emits the line;
									// i isn't advanced, so that word starts the next line.
									sBuilder.Length = nLastLength;
									Lines.Add(sBuilder.ToString());
									sBuilder.Length = 0;
								}
							}
							else if (dTestWidth == pdMaxWidth)
							{
								// An exact fit closes the line at once, so the next word starts a
								// fresh one.
								Lines.Add(sBuilder.ToString());
								sBuilder.Length = 0;
								i++;
							}
							else
							{
								i++;
							}
						}
						// Add last segment if there is one.
						if(sBuilder.Length > 0)
							Lines.Add(sBuilder.ToString());
					}
					else
					{
						Lines.Add(sStringToTest);
					}
				}
				// The count of produced lines; -1 means an exception was caught and LastError was
				// set.
				nReturn = Lines.Count;
			}
			catch(System.Exception oException)
			{
				nReturn = -1;
				LastError = Embedded.StringTable.GetString(41475) + oException.Message;
			}
			return (nReturn);
		}

		/// <summary>
		/// Center and Right map directly; any other alignment value falls back to Left.
		/// </summary>
		private GDIPrint.TextJustify ToTextJustify(Constants.TextAlign peAlign)
		{
			if(peAlign == Constants.TextAlign.Center)
				return GDIPrint.TextJustify.Center;
			else if (peAlign == Constants.TextAlign.Right)
				return GDIPrint.TextJustify.Right;
			else
				return GDIPrint.TextJustify.Left;
		}

		/// <summary>
		/// With no Handler this does nothing, and ImageName keeps its previous value.
		/// </summary>
		private void RaiseNeedImage(int pnCellRow, int pnCellColumn)
		{
			if(Handler != null)
			{
				ReportLibEventArgs oArgs = new ReportLibEventArgs();
				oArgs.EventType = ReportLibEventArgs.ReportEventType.NeedImage;
				oArgs.CellRow = pnCellRow;
				oArgs.CellColumn = pnCellColumn;
				oArgs.PrepMode = PrepMode;
				Handler(oArgs);
				// The stop check runs before the result is read, so a cancelled request leaves
				// ImageName unchanged; the other Raise methods follow the same order.
				StopPrinting = oArgs.StopPrinting;
				if(StopPrinting)
					throw(new System.Exception(Embedded.StringTable.GetString(41512)));
				ImageName				= oArgs.ImageName;
			}
		}

		private void RaiseNeedComment(int pnCellRow)
		{
			if(Handler != null)
			{
				ReportLibEventArgs oArgs = new ReportLibEventArgs();
				oArgs.EventType = ReportLibEventArgs.ReportEventType.NeedComment;
				oArgs.CellRow = pnCellRow;
				oArgs.PrepMode = PrepMode;
				Handler(oArgs);
				StopPrinting = oArgs.StopPrinting;
				if(StopPrinting)
					throw(new System.Exception(Embedded.StringTable.GetString(41512)));
				Comment					= oArgs.Comment;
			}
		}

		private void RaiseNewPage(int pnPageNumber, int pnCellRow)
		{
			if(Handler != null)
			{
				ReportLibEventArgs oArgs = new ReportLibEventArgs();
				oArgs.EventType = ReportLibEventArgs.ReportEventType.NewPage;
				oArgs.PageNumber = pnPageNumber;
				oArgs.CellRow = pnCellRow;
				oArgs.PrepMode = PrepMode;
				Handler(oArgs);
				StopPrinting = oArgs.StopPrinting;
				if(StopPrinting)
					throw(new System.Exception(Embedded.StringTable.GetString(41512)));
			}
		}

		/// <summary>
		/// Unlike the other events, this one sets no PrepMode and ignores StopPrinting, so it can't
		/// cancel.
		/// </summary>
		private void RaiseEndPrePrep()
		{
			if (Handler != null)
			{
				ReportLibEventArgs oArgs = new ReportLibEventArgs();
				oArgs.EventType = ReportLibEventArgs.ReportEventType.EndPrePrep;
				Handler(oArgs);
			}
		}

		private void RaiseNeedTitle(TitleType peTitleType, TitlePosition peTitlePosition, int pnPageNumber)
		{
			if (Handler != null)
			{
				ReportLibEventArgs oArgs = new ReportLibEventArgs();
				oArgs.TitleType = peTitleType;
				oArgs.TitlePosition = peTitlePosition;
				oArgs.EventType = ReportLibEventArgs.ReportEventType.NeedTitle;
				oArgs.PageNumber = pnPageNumber;
				oArgs.PrepMode = PrepMode;
				Handler(oArgs);
				StopPrinting = oArgs.StopPrinting;
				if(StopPrinting)
					throw(new System.Exception(Embedded.StringTable.GetString(41512)));
				// The position's enum value is used directly as the array index; TitleType.Title
				// writes to HeaderTexts and any other type writes to FooterTexts.
				int nTitlePosition = (int) peTitlePosition;
				if (peTitleType == TitleType.Title)
					HeaderTexts[nTitlePosition] = oArgs.TitleText;
				else
					FooterTexts[nTitlePosition] = oArgs.TitleText;
			}
		}

		private void RaiseNeedCellValue(int pnCellRow, int pnCellColumn)
		{
			if(Handler != null)
			{
				ReportLibEventArgs oArgs = new ReportLibEventArgs();
				oArgs.EventType = ReportLibEventArgs.ReportEventType.NeedCellValue;
				oArgs.CellRow = pnCellRow;
				oArgs.CellColumn = pnCellColumn;
				oArgs.PrepMode = PrepMode;
				Handler(oArgs);
				StopPrinting = oArgs.StopPrinting;
				if(StopPrinting)
					throw(new System.Exception(Embedded.StringTable.GetString(41512)));
				CellData				= oArgs.CellData;
			}
		}

		private void RaiseNeedBlockValues(int pnCellRow, int pnBlockNumber)
		{
			if(Handler != null)
			{
				ReportLibEventArgs oArgs = new ReportLibEventArgs();
				oArgs.EventType = ReportLibEventArgs.ReportEventType.NeedBlockValues;
				oArgs.CellRow = pnCellRow;
				oArgs.BlockNumber = pnBlockNumber;
				oArgs.PrepMode = PrepMode;
				Handler(oArgs);
				StopPrinting = oArgs.StopPrinting;
				if(StopPrinting)
					throw(new System.Exception(Embedded.StringTable.GetString(41512)));
				// Both the block data and its header are replaced together from one handler reply.
				BlockData				= oArgs.BlockData;
				BlockHeader				= oArgs.BlockHeader;
			}
		}

		/// <summary>
		/// Gives the handler a regular chance to set StopPrinting; it returns no data.
		/// </summary>
		private void RaiseIdle()
		{

			if(Handler != null)
			{
				ReportLibEventArgs oArgs = new ReportLibEventArgs();
				oArgs.EventType = ReportLibEventArgs.ReportEventType.Idle;
				oArgs.PrepMode = PrepMode;
				Handler(oArgs);
				StopPrinting			= oArgs.StopPrinting;
				if(StopPrinting)
					throw(new System.Exception(Embedded.StringTable.GetString(41512)));
			}
		}
		#endregion
	};
}
