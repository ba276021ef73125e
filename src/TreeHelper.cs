using System.IO;

using Xceed.FileSystem;
using Xceed.Zip;

namespace SyvoTo
{
	/// <summary>
	/// Enumerated event types that are returned by the TreeHelper EventHadler
	/// </summary>
	public enum TreeHelperEventType
	{
		NewFolder, 
		EndFolder, 
		NewFile, 
		Progression, 
		FileProgression, 
		FileExists,
		FolderExists, 
		CRCFile, 
		OnFolderDelete, 
		OnFileDelete
	}

	/// <summary>
	/// Enumerates the available TreeList column type.
	/// </summary>
	public enum TreeListColumn
	{
		/// <summary>
		/// The explicit values keep each column's number fixed if members are reordered.
		/// </summary>
		Folder = 0,
		File = 1,
		Extension = 2,
		Attributes = 3,
		Size = 4,
		Created = 5,
		Accessed = 6,
		Modified = 7,
		CRC = 8,
	}

	/// <summary>
	/// Enumerates option constants to use while building a TreeList.
	/// </summary>
	/// <remarks>
	/// You can combine options by Or'ing them together: e.g.
	/// TreeListOptions.ShowPath | TreeListOptions.UpperCase
	/// </remarks>
	public enum TreeListOptions
	{
		/// <summary>
		/// Each option is a separate bit, so options combine with | and are tested with &amp;.
		/// Without [Flags], ToString on a combined value prints a number instead of names.
		/// </summary>
		None = 0,
		SubFolders = 1 << 0,
		RelativePaths = 1 << 1,
		ShowPath = 1 << 2,
		ShowTotals = 1 << 3,
		ShowSubTotals = 1 << 4,
		UpperCase = 1 << 5,
		Indent = 1 << 6,
		NoFileExension = 1 << 7,
		NoFolderNames = 1 << 8
	}
}
