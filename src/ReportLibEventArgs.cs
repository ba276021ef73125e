/*
 * Holds one report request and its answer. The EventType value says what the report needs next: a
 * new page, a cell value, block values, a comment, an image, a title or an idle signal. The
 * handler fills the matching fields, such as CellData, BlockData, Comment, ImageName or TitleText,
 * and can set StopPrinting to end printing. Each property is a plain read/write wrapper over a
 * private field.
 */
using System;

namespace SyvoTo {
	// This class is used by thw Report class to share data
	public class ReportLibEventArgs:EventArgs {
		#region Declarations
		/// <summary>
		/// No explicit values are given, so NewPage is 0 and EndPrePrep is 7. Changing the order
		/// changes those numbers.
		/// </summary>
		public enum ReportEventType { NewPage, NeedCellValue, NeedBlockValues, NeedComment, NeedImage, Idle, NeedTitle, EndPrePrep };
		#endregion
		/// <summary>
		/// All strings start as empty rather than null, and all numbers start at zero. A handler
		/// that leaves a field untouched therefore hands back an empty string. The event type
		/// defaults to NewPage.
		/// </summary>
		public ReportLibEventArgs() {
			stopPrinting = false;
			imageName = string.Empty;
			blockNumber = 0;
			// A chained assignment that sets both cellColumn and cellRow to zero.
			cellRow = cellColumn = 0;
			prepMode = false;
			blockData = cellData = comment = blockHeader = string.Empty;
			pageNumber = 0;
			type = ReportEventType.NewPage;
			titlePosition = ReportLib.TitlePosition.TopLeft;
			titleText = string.Empty;
			titleType = ReportLib.TitleType.Title;
		}
		ReportLib.TitleType titleType;
		public ReportLib.TitleType TitleType {
			get { return titleType; }
			set { titleType = value; }
		}
		ReportLib.TitlePosition titlePosition;
		public ReportLib.TitlePosition TitlePosition {
			get { return titlePosition; }
			set { titlePosition = value; }
		}
		string titleText;
		public string TitleText {
			get { return titleText; }
			set { titleText = value; }
		}
		bool prepMode;
		public bool PrepMode {
			get { return prepMode; }
			set { prepMode = value; }
		}
		ReportEventType type;
		public ReportEventType EventType {
			get { return type; }
			set { type = value; }
		}
		int pageNumber;
		public int PageNumber {
			get { return pageNumber; }
			set { pageNumber = value; }
		}
		int cellRow;
		public int CellRow {
			get { return cellRow; }
			set { cellRow = value; }
		}
		int cellColumn;
		public int CellColumn {
			get { return cellColumn; }
			set { cellColumn = value; }
		}
		string cellData;
		public string CellData {
			get { return cellData; }
			set { cellData = value; }
		}
		string blockData;
		public string BlockData {
			get { return blockData; }
			set { blockData = value; }
		}
		string blockHeader;
		public string BlockHeader {
			get { return blockHeader; }
			set { blockHeader = value; }
		}
		/// <summary>
		/// Starts false, so printing goes on unless a handler sets this to true.
		/// </summary>
		bool stopPrinting;
		public bool StopPrinting {
			get { return stopPrinting; }
			set { stopPrinting = value; }
		}
		string comment;
		public string Comment {
			get { return comment; }
			set { comment = value; }
		}
		int blockNumber;
		public int BlockNumber {
			get { return blockNumber; }
			set { blockNumber = value; }
		}
		string imageName;
		public string ImageName {
			get { return imageName; }
			set { imageName = value; }
		}
	}
}
