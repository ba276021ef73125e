using Xceed.FileSystem;
using Xceed.Zip;

namespace SyvoTo
{
	/// <summary>
	/// Enumerates possible user responses when a file already exists on file.
	/// </summary>
	public enum ResponseAction
	{
		/// <summary>
		/// None means no choice has been made yet.
		/// </summary>
		None, 
		Overwrite, 
		AutoRename, 
		Skip, 
		Cancel
	}
}
