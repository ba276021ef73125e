using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo {
	
	//------------------------------------------------------------------------
	/// <summary>
	/// helper class to find files and folders
	/// </summary>
	public class DirHelper {
		private const	int		BLOCKLENGTH	= 65536;
		private			bool	ABORT;
		private			long	TOTALBYTES;
		private			int		FILES;
		private			int		FOLDERS;
		private			int		ENTRIES;
		private			string	DIRECTORY;
		private			string	errorText;
		private			SortMethod	SORT;
		private			bool	FILESFIRST;
		private			bool	PREVFIRST;
		private			bool	FOLDERSLAST;
		private			bool	ONLYFILES;
		private			bool	ONLYFOLDERS;
		private			bool	GETFREE;
		private			ulong	TOTALFREE;
		private			ulong	USERFREE;
		private			ulong	CAPACITY;
		private			List<string>	fileFList;
		private			long	selSize;
		private			int		selCount;
		private			int		selFiles;
		private			int		selFolders;
		private			List<DirectoryItem>	entries;
		private			string	FINDPATTERN;
		private			int		FINDCOUNT;
		private			Constants.FindMethod	FINDMETHOD;
		private			List<string> incFileList;
		private			List<string> excFileList;
		private			List<string> incFolderList;
		private			List<string> excFolderList;
		private			bool ATTR_HIDDEN;
		private			bool ATTR_SYSTEM;
		private			bool ATTR_ARCHIVE;
		private			bool ATTR_READ;
		private			long MINSIZE;
		private			long MAXSIZE;
		private			Constants.DateFilter		FILTERDATE;
		private			DateTime		MINDATE;
		private			DateTime		MAXDATE;
		private			int				BUFFERSIZE;
		private			uint			CRC32;
		private			uint[]			crc32Table;
		//---------------------------------------------------------------------
		public enum SortMethod {
			AscName = 0,
			DecName,
			AscType,
			DecType,
			AscSize,
			DecSize,
			AscModified,
			DecModified,
			AscCreated,
			DecCreated,
			AscAccessed,
			DecAccessed
		}
		//---------------------------------------------------------------------
		/// <summary>
		///  comparer class for items
		/// </summary>
		private class DirectoryComparer:IComparer<DirectoryItem> {
      private SortMethod methodSort;
      private bool showFilesFirst;
      private bool showFoldersLast;
      private bool prevFirst;

      public DirectoryComparer(SortMethod method, 
				bool showFilesFirst, bool showFoldersLast, bool prevFirst) {
        this.showFilesFirst = showFilesFirst;
				this.methodSort = method;
        this.showFoldersLast = showFoldersLast;
        this.prevFirst = prevFirst;
      }

      public int Compare(DirectoryItem x, DirectoryItem y) {
        SortMethod method = this.methodSort;
				int result = 0; 
				bool sameField = false;
				
        // check files/folders logic
				if (x.Folder == true) {
					if (y.Folder == false) {
						if (this.showFilesFirst == true) {
							return 1;
						} 
						return -1;
					}
				} if ((y.Folder == true) && (x.Folder == false)) {
					if (this.showFilesFirst == true) {
						return -1;
					} 
					return 1;
				}

				// check priority logic
				if (this.prevFirst == true) {
					if (x.Priority != y.Priority) {
						if (x.Priority == 0) {
							return 1;
						} if (y.Priority == 0) {
							return -1;
						} if (x.Priority > y.Priority) {
							return -1;
						} if (x.Priority < y.Priority) {
							return 1;
						} 
						// Never reached, because unequal priorities always match one of the
						// branches above.
						return 0;
					}
				}

				// folders are sorted by name unless showFoldersLast is set
				if ((x.Folder == true) && (y.Folder == true)) {
					if (this.showFoldersLast == false) {
						sameField = true;
					}
				}	
				
				// check method for sorting of files/folders
			 	switch (method) {
					case SortMethod.AscSize:
						// get details
						if (x.Size == y.Size) {
							sameField = true;
						} else if (x.Size < y.Size) {
							result = -1;
						} else {
							result = 1;
						}
						break;
					case SortMethod.DecSize:
						// get details
						if (x.Size == y.Size) {
							sameField = true;
						} else if (x.Size > y.Size) {
							result = -1;
						} else {
							result = 1;
						}
						break;
					case SortMethod.AscModified:
						// get details
						if (x.Modified.Equals(y.Modified) == true) {
							sameField = true;
						} else if (x.Modified < y.Modified) {
							result = -1;
						} else {
							result = 1;
						}
						break;
					case SortMethod.DecModified:
						// get details
						if (x.Modified == y.Modified) {
							sameField = true;
						} else if (x.Modified > y.Modified) {
							result = -1;
						} else {
							result = 1;
						}
						break;
					case SortMethod.AscCreated:
						// get details
						if (x.Created.Equals(y.Created) == true) {
							sameField = true;
						} else if (x.Created < y.Created) {
							result = -1;
						} else {
							result = 1;
						}
						break;
					case SortMethod.DecCreated:
						// get details
						if (x.Created == y.Created) {
							sameField = true;
						} else if (x.Created > y.Created) {
							result = -1;
						} else {
							result = 1;
						}
						break;
					case SortMethod.AscAccessed:
						// get details
						if (x.Accessed.Equals(y.Accessed) == true) {
							sameField = true;
						} else if (x.Accessed < y.Accessed) {
							result = -1;
						} else {
							result = 1;
						}
						break;
					case SortMethod.DecAccessed:
						// get details
						if (x.Accessed == y.Accessed) {
							sameField = true;
						} else if (x.Accessed > y.Accessed) {
							result = -1;
						} else {
							result = 1;
						}
						break;
					case SortMethod.AscType:
					case SortMethod.DecType:
						// get type
						string ext1 = Path.GetExtension(x.Name);
						string ext2 = Path.GetExtension(y.Name);
						if (ext1.Equals(ext2)) {
							sameField = true;
						} else {
							// Extensions are compared with culture-sensitive CompareTo, and the
							// result is reduced to -1 or +1. DecType only flips the sign, and
							// equal extensions fall back to name order.
							result = ext1.CompareTo(ext2);
							if (result < 0) {
								if (method == SortMethod.DecType) {
									result = 1;
								} else {
									result = -1;
								}
							} else if (result > 0) {
								if (method == SortMethod.DecType) {
									result = -1;
								} else {
									result = 1;
								}
							}
						}
						break;
				}
				// Any tie on the chosen key is broken by ascending name, even for descending
				// methods. For example, two files of equal size under DecSize end up in A-to-Z
				// order.
				if (sameField == true) {
				  // if the fields are the same sort by name
          method = SortMethod.AscName;
				}
        // sort by name
        if (method == SortMethod.AscName) {
          // For AscName and DecName the switch above has no case, so the order rests entirely on
          // this block.
          result = x.Name.CompareTo(y.Name);
          if (result < 0) {
            result = -1;
          } else if (result > 0) {
            result = 1;
          }
        } else if (method == SortMethod.DecName) {
          result = x.Name.CompareTo(y.Name);
          if (result > 0) {
            result = -1;
          } else if (result < 0) {
            result = 1;
          }
        }
        // done
        return result;
      }
		}
		//---------------------------------------------------------------------
		public struct DirectoryItem {
			public bool Folder;
			public string Name;
			public long Size;
			public DateTime Created;
			public DateTime Modified;
			public DateTime Accessed;
			public FileAttributes Attributes;
			public bool Selected;
			public uint CRC;
			public Int16 Priority;
		}
		//---------------------------------------------------------------------
		// define events
		public delegate void DirHelperEventDelegate(DirHelperEventArgs eventArgs);
		public event DirHelperEventDelegate DirHelperEvent;
		//---------------------------------------------------------------------
		/// <summary>
		/// constructor
		/// </summary>
		public DirHelper() {
			clear();
			this.DIRECTORY = string.Empty;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// constructor with preset directory
		/// </summary>
		/// <param name="pathName">path to search</param>
		public DirHelper(string pathName) {
			clear();
			this.DIRECTORY = pathName;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// constructor with preset directory and filter
		/// </summary>
		/// <param name="pathName">path to search</param>
		/// <param name="filters">filters to use</param>
		public DirHelper(string pathName, Structures.FilterList filters) {
			clear();
			this.DIRECTORY = pathName;
			this.SetFilter(filters);
		}
		//---------------------------------------------------------------------
		private void clear() {
			this.BUFFERSIZE	= BLOCKLENGTH;
			this.entries		= new List<DirectoryItem>();
			this.incFileList	= new List<string>();
			this.excFileList	= new List<string>();
			this.incFolderList	= new List<string>();
			this.excFolderList	= new List<string>();
			this.ATTR_READ		= true;
			this.ATTR_HIDDEN	= true;
			this.ATTR_SYSTEM	= true;
			this.ATTR_ARCHIVE	= true;
			this.FILTERDATE		= Constants.DateFilter.None;
			this.MINDATE		= Common.NoDate();
			this.MAXDATE		= Common.NoDate();
			this.MINSIZE		= 0;
			this.MAXSIZE		= 0;
			this.TOTALFREE		= 0;
			this.USERFREE		= 0;
			this.CAPACITY		= 0;
			this.TOTALBYTES		= 0;
			this.selCount		= 0;
			this.FILES			= 0;
			this.FOLDERS		= 0;
			this.selSize		= 0;
			this.selFiles		= 0;
			this.selFolders	= 0;
			this.GETFREE = false;
			this.fileFList	= new List<string>();
			this.FOLDERSLAST	= false;
			this.FILESFIRST	= false;
			this.PREVFIRST		= false;
			this.ONLYFILES		= false;
			this.ONLYFOLDERS	= false;
			this.errorText		= string.Empty;
			this.SORT			= DirHelper.SortMethod.AscName;
			this.FINDMETHOD		= Constants.FindMethod.Any;
			this.FINDCOUNT		= -1;
			this.FINDPATTERN	= string.Empty;
	
			// generate CRC32 table
			uint ulPolynomial = 3988292384;
			this.crc32Table = new uint[256];
			uint i, j;
			uint nValue;
			// The table is rebuilt on every clear(), which means once per constructor. It depends
			// only on the polynomial, never on instance state.
			for (i = 0; i < 256; i++) {
				nValue = i;
				for (j = 8; j > 0; j--) {
					if ((nValue & 1) == 1) {
						nValue = (nValue >> 1) ^ ulPolynomial;
					} else {
						nValue >>= 1;
					}
				}
				this.crc32Table[i] = nValue;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// specify a tab separated list of file names / patterns to include
		/// (clears the current file inclusions and exclusions)
		/// </summary>
		public string FileFilter {
			set {
				// The list is replaced by tab-separated entries. An empty value gives one empty
				// pattern, and filefilter treats that as match-all.
				string[] fileNames = value.Split('\t');
				this.incFileList.Clear();
				this.excFileList.Clear();
				foreach (string fileName in fileNames) {
					this.incFileList.Add(fileName);
				}
			}
		}	
		//---------------------------------------------------------------------
		/// <summary>
		/// specify a tab separated list of folder names / patterns to include
		/// (clears the current folder inclusions and exclusions)
		/// </summary>
		public string FolderFilter {
			set {
				string[] fileNames = value.Split('\t');
				this.incFolderList.Clear();
				this.excFolderList.Clear();
				foreach (string fileName in fileNames) {
					this.incFolderList.Add(fileName);
				}
			}
		}	
		//---------------------------------------------------------------------
		/// <summary>
		/// specify the length of the internal buffer
		/// only values above 1024 and below 100000000 are accepted
		/// </summary>
		public int BufferSize {
			get {
				return this.BUFFERSIZE;
			}
			set {
				// Values at or below 1024, or at or above 100000000, are silently ignored. The
				// previous size stays in effect.
				if (value > 1024) {
					if (value < 100000000) {
						this.BUFFERSIZE = value;
					}
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get the last error message
		/// old value is overwritten by any operation call
		/// </summary>
		public string ErrorMessage {
			get { return this.errorText; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get or set if entries with priority should be sorted first of all
		/// </summary>
		public bool SortPriority {
			get { return this.PREVFIRST; }
			set { this.PREVFIRST = value; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get total disk space free
		/// </summary>
		public long TotalFree {
			get { return (long)this.TOTALFREE; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get user disk space free
		/// </summary>
		public long UserFree {
			get { return (long)this.USERFREE; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get total capacity
		/// </summary>
		public long Capacity {
			get { return (long)this.CAPACITY; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get or set if only files should be considered
		/// </summary>
		public bool OnlyFiles
		{
			get { return this.ONLYFILES; }
			set { this.ONLYFILES = value; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get or set if only folders should be considered
		/// </summary>
		public bool OnlyFolders
		{
			get { return this.ONLYFOLDERS; }
			set { this.ONLYFOLDERS = value; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get or set if folders are sorted by the selected method, too
		/// (otherwise folders are sorted by name)
		/// </summary>
		public bool SortFolders {
			get { return this.FOLDERSLAST; }
			set { this.FOLDERSLAST = value; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get or set if default sorting is done with files before folders
		/// </summary>
		public bool FilesFirst
		{
			get { return this.FILESFIRST; }
			set { this.FILESFIRST = value; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get total bytes for current directory
		/// </summary>
		public long TotalBytes {
			get { return this.TOTALBYTES; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get total files for current directory
		/// </summary>
		public int TotalFiles {
			get { return this.FILES; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get the total folders for current directory
		/// </summary>
		public int TotalFolders {
			get { return this.FOLDERS; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get the total entries for current directory
		/// </summary>
		public int TotalEntries {
			get { return this.ENTRIES; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get or set the current directory (path)
		/// </summary>
		public string PathName {
			get { return this.DIRECTORY; }
			set { this.DIRECTORY = value; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get or set the current sorting method
		/// </summary>
		public SortMethod SortingMethod {
			get { return this.SORT; }
			set { this.SORT = value; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get or set the value if the disk space should be determined, too
		/// </summary>
		public bool DiskStats {
			get { return this.GETFREE; }
			set { this.GETFREE = value; }
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// minimum file size of interest
		/// </summary>
		public long MinSize {
			get { return this.MINSIZE; }
			set { this.MINSIZE = value;	}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// maximum file size of interest
		/// </summary>
		public long MaxSize {
			get { return this.MAXSIZE; }
			set { this.MAXSIZE = value;	}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get the current specified filters
		/// </summary>
		/// <param name="filter"></param>
		public void GetFilters(ref Structures.FilterList filter) {
			filter.ExcludeFiles = Combine(this.excFileList);
			filter.ExcludeFolders = Combine(this.excFolderList);
			filter.IncludeFiles = Combine(this.incFileList);
			filter.IncludeFolders = Combine(this.incFolderList);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// set the filters to use
		/// </summary>
		/// <param name="filter">filters</param>
		public void SetFilter(Structures.FilterList filter) {
			this.incFileList.Clear();
			this.excFileList.Clear();
			this.incFolderList.Clear();
			this.excFolderList.Clear();
			string[] temp;
			if (string.IsNullOrEmpty(filter.IncludeFiles) == false) {
				temp = filter.IncludeFiles.Split('\t');
				foreach (string entry in temp) {
					this.incFileList.Add(entry);
				}
			}
			if (string.IsNullOrEmpty(filter.IncludeFolders) == false) {
				temp = filter.IncludeFolders.Split('\t');
				foreach (string entry in temp) {
					this.incFolderList.Add(entry);
				}
			}
			if (string.IsNullOrEmpty(filter.ExcludeFiles) == false) {
				temp = filter.ExcludeFiles.Split('\t');
				foreach (string entry in temp) {
					this.excFileList.Add(entry);
				}
			}
			if (string.IsNullOrEmpty(filter.ExcludeFolders) == false) {
				temp = filter.ExcludeFolders.Split('\t');
				foreach (string entry in temp) {
					this.excFolderList.Add(entry);
				}
			}
		}	
		//---------------------------------------------------------------------
		/// <summary>
		/// calculate crc of a file
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <param name="calcCrc">calculated crc of file</param>
		/// <returns>true if calculation succeeded, else false</returns>
		public bool	CalcCRC(string fileName, out uint calcCrc) {
			bool		result = false;
			this.errorText	= string.Empty;
			// The register is a field shared by CalcCRC and ComputeCRC, so it has to be reset
			// before every file. Two overlapping calls on one instance would corrupt each other's
			// result.
			this.CRC32		= uint.MaxValue;
			calcCrc			= 0;
			FileStream	stream = null;
			long		bytesRead = 0;

			try {
				// open file in binary / read mode
				stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, 
																FileShare.ReadWrite, this.BUFFERSIZE);
				// get file size
				byte[] buffer = new byte[this.BUFFERSIZE];
				long length = stream.Length;		
				// The loop counts down the length taken before reading starts. The return value of
				// Read is not used to move forward, so a short read still counts a full block as
				// processed.
				while (length != 0) {
					if (length >= this.BUFFERSIZE) {
						stream.Read(buffer, 0, this.BUFFERSIZE);
						ComputeCRC(buffer, this.BUFFERSIZE);
						length -= this.BUFFERSIZE;
						bytesRead += this.BUFFERSIZE;
					} else {						
						// The last partial block is read and hashed with the remaining length
						// only. Stale bytes left in the buffer from the previous block are never
						// included.
						int readBytes = stream.Read(buffer, 0, (int)length);
						ComputeCRC(buffer, (int)length);
						bytesRead += length;
						length = 0;
					}
					// notify listeners about progress
					fireDirHelperEvent(Path.GetFileName(fileName), bytesRead);
				} // while
				// The register starts at uint.MaxValue and is inverted here, as the standard CRC32
				// requires. Example: an empty file never enters the loop, so the result is
				// ~0xFFFFFFFF = 0.
				calcCrc = ~this.CRC32;
				result = true;
			} catch (Exception e) {
				// On any failure calcCrc stays 0 and the method returns false. ErrorMessage then
				// holds the table text followed by the exception text.
				this.errorText	= Embedded.StringTable.GetString(700) + e.Message;
			}
			// always close stream
			if (stream != null) {
				stream.Close();
				stream.Dispose();
				stream = null;
			}
			return result;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// specify which attributes are considered
		/// </summary>
		/// <param name="hidden">include hidden items?</param>
		/// <param name="system">include system items?</param>
		/// <param name="readOnly">include read only items</param>
		/// <param name="archive">include archive items</param>
		public void SetAttrFilter(bool hidden, bool system, bool readOnly, bool archive) {
			this.ATTR_HIDDEN = hidden;
			this.ATTR_SYSTEM = system;
			this.ATTR_READ = readOnly;
			this.ATTR_ARCHIVE = archive;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// specify which attributes are considered
		/// </summary>
		/// <param name="attr">attributes to include</param>
		public void SetAttrFilter(FileAttributes attr) {
			this.ATTR_HIDDEN = ((attr & FileAttributes.Hidden) == FileAttributes.Hidden);
			this.ATTR_SYSTEM = ((attr & FileAttributes.System) == FileAttributes.System);
			this.ATTR_READ = ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
			this.ATTR_ARCHIVE = ((attr & FileAttributes.Archive) == FileAttributes.Archive);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// set date filter
		/// </summary>
		/// <param name="type">filter type to use</param>
		/// <param name="minDate">min date to use</param>
		/// <param name="maxDate">max date to use</param>
		public void SetDateFilter(Constants.DateFilter type, DateTime minDate, DateTime maxDate) {
			this.FILTERDATE = type;
			this.MINDATE = minDate;
			this.MAXDATE = maxDate;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// start a multiple entry search beginning with the first entry
		/// </summary>
		/// <param name="method">search method</param>
		/// <param name="pattern">file / folder name</param>
		/// <returns>index or -1 on error</returns>
		public int FindFirst(Constants.FindMethod method, string pattern) {
			return this.FindFirst(method, pattern, 0);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// start a multiple entry search
		/// </summary>
		/// <param name="method">search method</param>
		/// <param name="pattern">file / folder name or part thereof with * or ? (i.e. *.txt or mytest*.t?s)</param>
		/// <param name="startIndex">index of the item to start with (0 = first entry)</param>
		/// <returns>index or -1 on error</returns>
		public int FindFirst(Constants.FindMethod method, string pattern, int startIndex) {
			if (string.IsNullOrEmpty(pattern) == true) {
				return -1;
			}
			this.FINDPATTERN	= pattern;
			// FindNext increments first, so storing startIndex - 1 here makes the scan begin at
			// startIndex itself.
			this.FINDCOUNT	= startIndex - 1;
			this.FINDMETHOD	= method;
			return this.FindNext();
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get same item as specified in last FindFirst (next item)
		/// </summary>
		/// <returns>index or -1 if nothing was found</returns>
		public int FindNext() {
			if (string.IsNullOrEmpty(this.FINDPATTERN) == true) {
				return -1;
			}
			// increment search counter
			this.FINDCOUNT++;
			// check if we are done
			if ((this.FINDCOUNT < 0) || (this.FINDCOUNT >= this.entries.Count)) {
				return -1;
			}
			// go through all entries beginning with our start index
			int idx;
			DirectoryItem item;
			for (idx = this.FINDCOUNT; idx < this.entries.Count; idx++) {
				item = this.entries[idx];
				// apply search method now
				bool skip = false;
				if (item.Folder == true) {
					if (this.FINDMETHOD == Constants.FindMethod.Files) {
						skip = true;
					}
				} if (item.Folder == false) {
					if (this.FINDMETHOD == Constants.FindMethod.Folders) {
						skip = true;
					}
				}
				// for files / folders only
				if (skip == false) {
					// now check name
					if (this.filefilter(this.FINDPATTERN, item.Name) == true) {
						// this is our item
						this.FINDCOUNT = idx;
						return idx;
					}
				}
			} // for all entries
			// no entry could be found
			return -1;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get a copy of an item
		/// throws an exception if the index is out of range
		/// </summary>
		/// <param name="idx">given index</param>
		/// <param name="item">resulting item</param>
		public void GetDirectoryItem(int idx, ref DirectoryItem item) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			DirectoryItem temp = this.entries[idx];
			item.Accessed = temp.Accessed;
			item.Attributes = temp.Attributes;
			item.Created = temp.Created;
			item.Folder = temp.Folder;
			item.Modified = temp.Modified;
			item.Name = temp.Name;
			item.Priority = temp.Priority;
			item.Selected = temp.Selected;
			item.Size = temp.Size;
			item.CRC = temp.CRC;
		}
		//---------------------------------------------------------------------
		public void DeleteItem(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				return;
			}
			DirectoryItem item = this.entries[idx];
			if (item.Folder == true) {
				this.ENTRIES--;
				this.FOLDERS--;
			} else {
				this.ENTRIES--;
				this.FILES--;
				// Only the counters are updated; selection totals are left as they are even when
				// the removed item was selected.
				this.TOTALBYTES -= item.Size;
			}
			this.entries.RemoveAt(idx);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// apply current selected sorting method
		/// </summary>
		public void Sort() {
			DirectoryComparer comparer = new DirectoryComparer(this.SORT, this.FILESFIRST,
																										this.FOLDERSLAST, this.PREVFIRST);
			this.entries.Sort(comparer);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// specify sorting method
		/// </summary>
		/// <param name="method">sorting method</param>
		public void Sort(SortMethod method) {
			this.SORT = method;
			this.Sort();
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// set priority of a selected entry
		/// </summary>
		/// <param name="idx">entry to modify</param>
		/// <param name="priority">priority to use</param>
		public void SetPriority(int idx, Int16 priority) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			DirectoryItem temp = this.entries[idx];
			temp.Priority = priority;
			// DirectoryItem is a struct: the list returns a copy, so the changed copy has to be
			// written back.
			this.entries[idx] = temp;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// set flag of entry for selection
		/// </summary>
		/// <param name="idx">entry to modify</param>
		/// <param name="selected">select?</param>
		public void SetSelected(int idx, bool selected) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			DirectoryItem item = this.entries[idx];
			// The selection totals change only when the state actually flips, so repeated calls
			// cannot count an item twice.
			if (item.Selected != selected) {
				// different value is set
				item.Selected = selected;
				this.entries[idx] = item;
			  // adjust other values
				if (item.Selected == true) {
					// item was newly selected
					this.selSize += item.Size;
					if (item.Folder == false) {
						this.selFiles++;
					} else {
						this.selFolders++;
					}
					this.selCount++;
				} else {
					// item was unselected
					this.selSize -= item.Size;
					if (item.Folder == false) {
						this.selFiles--;
					} else {
						this.selFolders--;
					}
					this.selCount--;
				}
			} 
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// check if entry is selected
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>true if entry is selected</returns>
		public bool GetSelected(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Selected;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get priority of an entry
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>priority of entry</returns>
		public Int16 GetPriority(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Priority;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get last accessed time of an entry
		/// Note: May not be supported by filesystem
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>last accessed time</returns>
		public DateTime GetAccessed(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Accessed;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get last modified time of an entry
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>last modified time</returns>
		public DateTime GetModified(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Modified;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get creation time of an entry
		/// Note: May not be supported by filesystem
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>creation time</returns>
		public DateTime GetCreated(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Created;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get information if entry is a folder or a file
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>true if entry is a folder</returns>
		public bool IsFolder(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Folder;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get file size of an entry
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>size of file</returns>
		public long GetSize(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Size;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get file / folder attributes
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>attributes of file / folder</returns>
		public FileAttributes GetAttributes(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Attributes;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get file / folder name of entry
		/// (i.e. c:\temp\test.txt will return test.txt)
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>name of file / folder</returns>
		public string GetName(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Name;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get file / folder name of entry without extension
		/// (i.e. c:\temp\test.txt will return test)
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>name of file / folder w/o extension</returns>
		public string GetNameNoExt(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return Path.GetFileNameWithoutExtension(this.entries[idx].Name);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get file extension including the "."
		/// (i.e. c:\temp\test.txt will return .txt)
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>extension of file</returns>
		public string GetExt(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return Path.GetExtension(this.entries[idx].Name);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get name of file / folder in uppercase characters
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>file name in uppercase</returns>
		public string GetNameU(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			return this.entries[idx].Name.ToUpper();
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get the full path and file name of an item
		/// </summary>
		/// <param name="idx">entry to check</param>
		/// <returns>full path and file name of item</returns>
		public string GetFullName(int idx) {
			if ((idx < 0) || (idx >= this.entries.Count)) {
				throw new ArgumentException(Embedded.StringTable.GetString(735));
			}
			DirectoryItem item = this.entries[idx];
			return Path.Combine(this.DIRECTORY, item.Name);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// define a list of files that should be considered
		/// only this list will be considered, other entries ignored
		/// clears previous lists
		/// </summary>
		/// <param name="fileList">list of files to use</param>
		public void SetFileList(List<string> fileList) {
			this.fileFList.Clear();
			if (fileList != null) {
				foreach (string entry in fileList) {
					// Entries are uppercased for the case-insensitive lookup in
					// filefilter(string). A null list just clears the filter.
					this.fileFList.Add(entry.ToUpper());
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// define a single file that should be considered
		/// only this file will be considered, other entries ignored
		/// clears previous lists
		/// </summary>
		/// <param name="oneFile">file to use</param>
		public void SetFileList(string oneFile) {
			this.fileFList.Clear();
			this.fileFList.Add(oneFile.ToUpper());
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// fills entries list with folders and files
		/// </summary>
		/// <returns>true on success, else false</returns>
		public bool LoadDirectory() {
			return this.LoadDirectory(false, string.Empty);
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// fills entries list with folders and files in a zip archive
		/// </summary>
		/// <param name="folder">folder to read</param>
		/// <param name="zip">archive</param>
		/// <param name="zipFile">file system driver</param>
		/// <returns>true on success, false on error</returns>
		public bool LoadDirectory(string folder, Xceed.Zip.ZipArchive zip, 
															Xceed.FileSystem.DiskFile zipFile) {
			this.ABORT = false;
			this.errorText = string.Empty;
			bool result = true;
			DirectoryItem item = new DirectoryItem();

			// init values
			this.TOTALFREE = 0;
			this.USERFREE = 0;
			this.CAPACITY = 0;
			this.entries.Clear();
			try {
				// Zip listing never queries disk space, so the free and capacity values stay 0
				// whatever DiskStats is set to.
				Xceed.Zip.ZippedFolder zipFolder = new Xceed.Zip.ZippedFolder(zipFile, folder);
				Xceed.FileSystem.AbstractFile[] files = zipFolder.GetFiles(false);
				Xceed.FileSystem.AbstractFolder[] folders = zipFolder.GetFolders(false);
				this.USERFREE = 0;
				this.CAPACITY = 0;
				this.TOTALFREE = 0;
				this.TOTALBYTES	= 0;
				this.FILES			= 0;
				this.FOLDERS		= 0;
				this.ENTRIES		= 0;
				this.selSize = 0;
				this.selCount = 0;
				this.selFiles = 0;
				this.selFolders = 0;
				DirectoryComparer comparer;
				foreach (Xceed.FileSystem.AbstractFolder entry in folders) {
					item.Name = entry.Name;
					item.Attributes = entry.Attributes;
					bool skip = false;
					// Devices, offline items, reparse points and temporary items are dropped
					// before any filter runs, the same as in the disk listing.
					if ((item.Attributes & FileAttributes.Device) != 0) {
						skip = true;
					} if ((item.Attributes & FileAttributes.Offline) != 0) {
						skip = true;
					} if ((item.Attributes & FileAttributes.ReparsePoint) != 0) {
						skip = true;
					} if ((item.Attributes & FileAttributes.Temporary) != 0) {
						skip = true;
					} if (skip == false) {
						item.Modified = Common.NoDate();
						item.Created = Common.NoDate();
						item.Accessed = Common.NoDate();
						// set folder flag
						item.Folder = true;
						// get timestamps
						if (entry.HasCreationDateTime) {
							item.Created = entry.CreationDateTime;
						} if (entry.HasLastAccessDateTime) {
							item.Accessed = entry.LastAccessDateTime;
						} if (entry.HasLastWriteDateTime) {
							item.Modified = entry.LastWriteDateTime;
						}
						// folder does not have a size
						item.Size = 0;
						item.Selected = false;
						// add item now, if not explicitly removed
						if (this.ONLYFILES == false) {
							if (this.filterEntries(ref item) == true) {
								this.entries.Add(new DirectoryItem());
								DirectoryItem entryI = this.entries[this.ENTRIES];
								entryI.Accessed = item.Accessed;
								entryI.Attributes = item.Attributes;
								entryI.Created = item.Created;
								entryI.Folder = item.Folder;
								entryI.Modified = item.Modified;
								entryI.Name = item.Name;
								entryI.Priority = item.Priority;
								entryI.Selected = item.Selected;
								entryI.Size = item.Size;
								entryI.CRC = 0;
								this.entries[this.ENTRIES++] = entryI;
								this.FOLDERS++;
							}
						}
					}
				} 
				foreach (Xceed.FileSystem.AbstractFile entry in files) {
					item.Name = entry.Name;
					item.Attributes = entry.Attributes;
					bool skip = false;
					if ((item.Attributes & FileAttributes.Device) != 0) {
						skip = true;
					} if ((item.Attributes & FileAttributes.Offline) != 0) {
						skip = true;
					} if ((item.Attributes & FileAttributes.ReparsePoint) != 0) {
						skip = true;
					} if ((item.Attributes & FileAttributes.Temporary) != 0) {
						skip = true;
					} if (skip == false) {
						item.Modified = Common.NoDate();
						item.Created = Common.NoDate();
						item.Accessed = Common.NoDate();
						if (entry.HasCreationDateTime) {
							item.Created = entry.CreationDateTime;
						} if (entry.HasLastAccessDateTime) {
							item.Accessed = entry.LastAccessDateTime;
						} if (entry.HasLastWriteDateTime) {
							item.Modified = entry.LastWriteDateTime;
						}
						item.Folder = false;
						item.Size = entry.Size;
						item.Selected = false;
						// add item now, if not explicitly removed
						if (this.ONLYFOLDERS == false) {
							skip = false;
							// filter for name (applied to files)
							if (this.filefilter(item.Name) == false) {
								skip = true;
							} if (this.filterEntries(ref item) == false) {
								skip = true;
							} if (skip == false) {
								this.entries.Add(new DirectoryItem());
								DirectoryItem entryI = this.entries[this.ENTRIES];
								entryI.Accessed = item.Accessed;
								entryI.Attributes = item.Attributes;
								entryI.Created = item.Created;
								entryI.Folder = item.Folder;
								entryI.Modified = item.Modified;
								entryI.Name = item.Name;
								entryI.Priority = item.Priority;
								entryI.Selected = item.Selected;
								entryI.Size = item.Size;
								entryI.CRC = 0;
								this.entries[this.ENTRIES++] = entryI;
								this.TOTALBYTES += item.Size;
								this.FILES++;
							}
						}
					}
				}
				// sort elements now
	      comparer = new DirectoryComparer(this.SORT, this.FILESFIRST,
																						this.FOLDERSLAST, this.PREVFIRST);
				this.entries.Sort(comparer);
			} catch (Xceed.FileSystem.ItemDoesNotExistException) {
				this.errorText = Embedded.StringTable.GetString(784) + folder;
				result = false;
			} catch (Exception e) {
				result = false;
				this.errorText = e.Message;
			}
			return result;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// fills entries list with folders and files
		/// excludes the file given in fileStream
		/// </summary>
		/// <param name="calcCrc">calculate CRC of files?</param>
		/// <param name="fileStream">file to exclude from listing</param>
		/// <returns>true on success, else false</returns>
		public bool LoadDirectory(bool calcCrc, string fileStream) {
			this.ABORT		= false;
			this.errorText	= string.Empty;
			bool	result		= true;
			DirectoryItem item	= new DirectoryItem();

			// init values
			this.TOTALFREE = 0;
			this.USERFREE = 0;
			this.CAPACITY = 0;
			this.entries.Clear();
			string currentDirName = string.Empty;
			bool skip;
			IntPtr handle = new IntPtr(-1);
			IntPtr invalidHandle = new IntPtr(-1);
			// Throws if fileStream is null; callers pass string.Empty to mean that no file is
			// excluded.
			bool fSkip = (fileStream.Length > 0);
			try {
				if (Directory.Exists(this.DIRECTORY) == false) {
					throw new ArgumentException(Embedded.StringTable.GetString(845) + this.DIRECTORY + Embedded.StringTable.GetString(866));
				}
				// get current path
				currentDirName = Directory.GetCurrentDirectory();
				// set current path to search
				Directory.SetCurrentDirectory(this.DIRECTORY);
				// reset the current path to the resulting path (that was determined by the OS)
				this.DIRECTORY = Directory.GetCurrentDirectory();
				// get disk space
				if (this.GETFREE == true) {
					if (WinAPI.GetDiskFreeSpaceEx(this.DIRECTORY,
																				out this.USERFREE,
																				out this.CAPACITY,
																				out this.TOTALFREE) == false) {
						throw new Exception(Embedded.StringTable.GetString(897));
					}
				} else {
					this.USERFREE = 0;
					this.CAPACITY = 0;
					this.TOTALFREE = 0;
				}
				this.TOTALBYTES	= 0;
				this.FILES			= 0;
				this.FOLDERS		= 0;
				this.ENTRIES		= 0;
				this.selSize		= 0;
				this.selCount		= 0;
				this.selFiles		= 0;
				this.selFolders		= 0;
				// create a search handle to get the correct list
				WinAPI.WIN32_FIND_DATA structFindData = new WinAPI.WIN32_FIND_DATA();
				// Early return with an empty list when the find handle is invalid, after the
				// working directory is restored as at the end of the method.
				handle = WinAPI.FindFirstFile(Embedded.StringTable.GetString(962), ref structFindData);
				if (handle == invalidHandle) {
					Directory.SetCurrentDirectory(currentDirName);
					return true;
				}
        do {
					// ABORT is set only by fireDirHelperEvent, so it can trip only when calcCrc
					// has caused events. The exception leads to the catch below, which closes the
					// search handle.
					if (this.ABORT == true) {
						throw new Exception(Embedded.StringTable.GetString(969));
					}
					// skip "." and ".."
					if (!structFindData.cFileName.Equals(Embedded.StringTable.GetString(208))) {
						if (!structFindData.cFileName.Equals(Embedded.StringTable.GetString(1006))) {
							// we have something to add - get name data 
							item.Name = structFindData.cFileName;
							item.Attributes = (FileAttributes)(int)structFindData.dwFileAttributes;
							skip = false;
							// exclude devices, offline items, reparse points and temporary items
							if ((item.Attributes & FileAttributes.Device) != 0) {
								skip = true;
							} if ((item.Attributes & FileAttributes.Offline) != 0) {
								skip = true;
							} if ((item.Attributes & FileAttributes.ReparsePoint) != 0) {
								skip = true;
							} if ((item.Attributes & FileAttributes.Temporary) != 0) {
								skip = true;
							}
							if (fSkip == true) {
								// The excluded file is compared as a full path, case-insensitive,
								// against DIRECTORY joined with the found name. A caller has to
								// pass a full path, or no entry will ever match.
								if (string.Compare(Path.Combine(this.DIRECTORY, structFindData.cFileName),
																fileStream, true) == 0) {
								  skip = true;
								}
							} 
							// if all previous tests have succeeded
							if (skip == false) {
								// get other details
								item.Modified = Common.NoDate();
								item.Created = Common.NoDate();
								item.Accessed = Common.NoDate();
								WinAPI.FILETIME lpLocalFileTime;
								WinAPI.SYSTEMTIME structSystemTime;
								// Timestamps are converted from UTC FILETIME to local time, then
								// to calendar fields. If a conversion fails, the value stays
								// NoDate, and the date filter then rejects the file.
								if (WinAPI.FileTimeToLocalFileTime(ref structFindData.ftLastWriteTime, 
																						out lpLocalFileTime)) {
									if (WinAPI.FileTimeToSystemTime(ref lpLocalFileTime,
																					out structSystemTime)) {
										item.Modified = new DateTime(structSystemTime.wYear, 
									    structSystemTime.wMonth, structSystemTime.wDay,
									    structSystemTime.wHour, structSystemTime.wMinute, 
									    structSystemTime.wSecond, structSystemTime.wMilliseconds, DateTimeKind.Local);
									} // if FileTimeToSystemTime
								} // if FileTimeToLocalFileTime
								if (WinAPI.FileTimeToLocalFileTime(ref structFindData.ftLastAccessTime, 
																						out lpLocalFileTime)) {
									if (WinAPI.FileTimeToSystemTime(ref lpLocalFileTime,
																					out structSystemTime)) {
										item.Accessed = new DateTime(structSystemTime.wYear, 
									    structSystemTime.wMonth, structSystemTime.wDay,
									    structSystemTime.wHour, structSystemTime.wMinute, 
									    structSystemTime.wSecond, structSystemTime.wMilliseconds, DateTimeKind.Local);
									} // if FileTimeToSystemTime
								} // if FileTimeToLocalFileTime
								if (WinAPI.FileTimeToLocalFileTime(ref structFindData.ftCreationTime, 
																						out lpLocalFileTime)) {
									if (WinAPI.FileTimeToSystemTime(ref lpLocalFileTime,
																					out structSystemTime)) {
										item.Created = new DateTime(structSystemTime.wYear, 
									    structSystemTime.wMonth, structSystemTime.wDay,
									    structSystemTime.wHour, structSystemTime.wMinute, 
									    structSystemTime.wSecond, structSystemTime.wMilliseconds, DateTimeKind.Local);
									} // if FileTimeToSystemTime
								} // if FileTimeToLocalFileTime
								// check if item is folder or file
								item.Folder = ((item.Attributes & FileAttributes.Directory) != 0);
								if (item.Folder == true) {
									// folder has no size
									item.Size = 0;
								} else {
									// The 64-bit size is built from the high and low 32-bit
									// halves. Example: high 1, low 5 gives 4294967296 + 5 =
									// 4294967301.
									item.Size = ((long)structFindData.nFileSizeHigh << 32) + (long)structFindData.nFileSizeLow;
								}
								// current entry is not selected
								item.Selected = false;
								// add item now, if not explicitly removed
								if ((item.Folder == true) && (this.ONLYFILES == false)) {
									if (this.filterEntries(ref item) == true) {
										// Adding a blank item and then writing through ENTRIES
										// only works while ENTRIES equals entries.Count. This
										// holds because both are reset together and only grow
										// here.
										this.entries.Add(new DirectoryItem());
										DirectoryItem entry = this.entries[this.ENTRIES];
										entry.Accessed = item.Accessed;
										entry.Attributes = item.Attributes;
										entry.Created = item.Created;
										entry.Folder = item.Folder;
										entry.Modified = item.Modified;
										entry.Name = item.Name;
										entry.Priority = item.Priority;
										entry.Selected = item.Selected;
										entry.Size = item.Size;
										entry.CRC = 0;
										this.entries[this.ENTRIES++] = entry;
										this.FOLDERS++;
									}
								} else if ((item.Folder == false) && 
													 (this.ONLYFOLDERS == false)) {
									// files have size
									skip = false;
									// filter for name (applied to files)
									if (this.filefilter(item.Name) == false) {
										skip = true;
									} if (this.filterEntries(ref item) == false) {
										skip = true;
									} if (skip == false) {		
										this.entries.Add(new DirectoryItem());
										DirectoryItem entry = this.entries[this.ENTRIES];
										entry.Accessed = item.Accessed;
										entry.Attributes = item.Attributes;
										entry.Created = item.Created;
										entry.Folder = item.Folder;
										entry.Modified = item.Modified;
										entry.Name = item.Name;
										entry.Priority = item.Priority;
										entry.Selected = item.Selected;
										entry.Size = item.Size;
										entry.CRC = 0;
										// compute crc?
										if (calcCrc == true) {
											// notify listeners about the file
											fireDirHelperEvent(item.Name, 0);
											// The CRC goes directly into entry.CRC before the
											// entry is stored back into the list. If the call
											// fails, CRC stays 0 and the item is still added.
											this.CalcCRC(
												Path.Combine(this.DIRECTORY, entry.Name), out entry.CRC);
										}
										this.entries[this.ENTRIES++] = entry;
										this.TOTALBYTES += item.Size;
										this.FILES++;
									}
								} // not folder or not only folders
							} // if skip = false
						} // if not ."."
					} // if not ".." or "."
        } while (WinAPI.FindNextFile(handle, ref structFindData) != 0);
				// close search handle
        int fHandleClosed = WinAPI.FindClose(handle);
				handle = invalidHandle;
				// sort elements now
	      DirectoryComparer comparer = new DirectoryComparer(this.SORT, this.FILESFIRST,
																											this.FOLDERSLAST, this.PREVFIRST);
				this.entries.Sort(comparer);
			} catch (Exception e) {
				// The handle is closed only on the error path here. On success, FindClose runs
				// after the loop and the handle is set to invalid first.
				if (handle != invalidHandle) {
					int fhClosed = WinAPI.FindClose(handle);
				}
				result = false;
				this.errorText = e.Message;
			}
			// restore current path
			if (currentDirName.Length > 0) {
				Directory.SetCurrentDirectory(currentDirName);
			}
			return result;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// get list of entries
		/// </summary>
		/// <param name="files">true if only files should be used, else only folders</param>
		/// <param name="entries">resulting list</param>
		public void GetList(bool files, List<string> entries) {
			entries.Clear();
			for (int idx = 0; idx < this.entries.Count; idx++) {
				bool skip = false;
				if (this.IsFolder(idx) == true) {
					if (files == true) {
						skip = true;
					}
				} if (this.IsFolder(idx) == false) {
					if (files == false) {
						skip = true;
					}
				}
				if (skip == false) {
					entries.Add(this.GetName(idx));
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// fire event (callback)
		/// </summary>
		/// <param name="fileName">file name that is processed</param>
		/// <param name="byteCount">number of bytes processed for the file</param>
		private void fireDirHelperEvent(string fileName, long byteCount)
		{
			// do callback
			if (this.DirHelperEvent != null)
			{
				DirHelperEventArgs e = new DirHelperEventArgs();
				e.ByteCount = byteCount;
				e.FileName = fileName;
				e.StopProcess = false;
				this.DirHelperEvent(e);
				// A listener's StopProcess request is stored for the directory loop to check.
				this.ABORT = e.StopProcess;
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// check a file name against the defined file list (case insensitive)
		/// an empty list accepts every name
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <returns>true if fileName is part of the file list</returns>
		private bool filefilter(string fileName) {
			// check if list is empty
			if (this.fileFList.Count == 0) {
				return true;
			}
			// Names were stored uppercased by SetFileList, so this is an exact, case-insensitive,
			// whole-name match.
			if (this.fileFList.IndexOf(fileName.ToUpper()) >= 0) {
				return true;
			}
			return false;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// check item for including / excluding
		/// uses attributes, date, size and name patterns to determine if entry
		/// should be added or not; files that are explicitly excluded will never
		/// be part of the results
		/// </summary>
		/// <param name="item">item to check</param>
		/// <returns>true if the item should be added</returns>
		private bool filterEntries(ref DirectoryItem item) {
			bool result;

			// check for filters on the entry itself
			if (this.ATTR_HIDDEN == false) {
				if ((item.Attributes & FileAttributes.Hidden) != 0) {
					return false;
				}
			} if (this.ATTR_SYSTEM == false) {
				if ((item.Attributes & FileAttributes.System) != 0) {
					return false;
				}
			} if (this.ATTR_ARCHIVE == false) {
				if ((item.Attributes & FileAttributes.Archive) != 0) {
					return false;
				}
			} if (this.ATTR_READ == false) {
				if ((item.Attributes & FileAttributes.ReadOnly) != 0) {
					return false;
				}
			} if ((item.Attributes & FileAttributes.Offline) != 0) {
				return false;
			}

			// check entry for name list and pattern
			if (item.Folder == true) {
				// apply inclusions
				result = (this.incFolderList.Count == 0) ? true : false;
				foreach (string pattern in this.incFolderList) {
					if (this.filefilter(pattern, item.Name) == true) {
						result = true;
						break;
					}
				}
			} else {
				// check date
				if (this.FILTERDATE != Constants.DateFilter.None) {
					// get date
					DateTime tieDate;
					if (this.FILTERDATE == Constants.DateFilter.Accessed) {
						tieDate = item.Accessed;
					} else if (this.FILTERDATE == Constants.DateFilter.Created) {
						tieDate = item.Created;
					} else {
						tieDate = item.Modified;
					}
					// check date info
					if (tieDate == Common.NoDate()) {
						// always return false, as we cant check the date
						return false;
					}
					// check min date
					if (this.MINDATE != Common.NoDate()) {
						// check date
						if (tieDate < this.MINDATE) {
							return false;
						}
					}
					// check max date
					if (this.MAXDATE != Common.NoDate()) {
						if (tieDate > this.MAXDATE) {
							return false;
						}
					}
				} 
				// check size
				if ((this.MINSIZE != 0) && (item.Size < this.MINSIZE)) {
					return false;
				}
				if ((this.MAXSIZE != 0) && (item.Size > this.MAXSIZE)) {
					return false;
				}
				// apply filter
				result = (this.incFileList.Count == 0) ? true : false;
				foreach (string pattern in this.incFileList) {
					if (this.filefilter(pattern, item.Name) == true) {
						result = true;
						break;
					}
				}
			}
			// not included ?
			if (result == false) {
				return false;
			}

			// check entry for excluded files and patterns
			if (item.Folder == true) {
				result = true;
				foreach (string pattern in this.excFolderList) {
					if (this.filefilter(pattern, item.Name) == true) {
						result = false;
						break;
					}
				}
			} else {
				result = true;
				foreach (string pattern in this.excFileList) {
					if (this.filefilter(pattern, item.Name) == true) {
						result = false;
						break;
					}
				}
			}
			// return result
			return result;
		}	
		//---------------------------------------------------------------------
		/// <summary>
		/// match a pattern against a string
		/// </summary>
		/// <param name="text">text to search in</param>
		/// <param name="pattern">pattern to use (supports * and ? - wildcards)</param>
		/// <returns>true if match could be found</returns>
		private bool filefilter(string pattern, string text) {

			// special cases that we need to consider:
			// 1. * or *.*     return true immediately
			// 2. filename or filename.ext
			// 3. filename.*
			// 4. *.yyy

			// if pattern equals "*" or "*.*" then there will always be a match 
			if ((pattern.Equals(Embedded.StringTable.GetString(1011))) || 
					(pattern.Equals(Embedded.StringTable.GetString(962))) ||
					(pattern.Length == 0)) {
				return true;
			}
			bool inverted;
			// A leading marker inverts the pattern. Substring(2) drops two characters, the marker
			// and the one after it.
			if (pattern.Substring(0, 1).Equals(Embedded.StringTable.GetString(1014))) {
				inverted = true;
				pattern = pattern.Substring(2);
			} else {
				inverted = false;
			}
			// convert everything to upper case
			text = text.ToUpper();
			pattern = pattern.ToUpper();
			// length of file name
			int fNameLen = text.Length;
			// length of pattern name
			int pNameLen = pattern.Length;
			// find pattern extension
			int rPos = pattern.LastIndexOf('.');
			// now check extension first
			string fnameExt;
			string filename;
			if (rPos < 0) {
				// filename matches pattern
				return filenamefilter(text, pattern);
			} else {
				if (rPos == 0) {
					filename = string.Empty;
				} else {
					filename = pattern.Substring(0, rPos);
				}
				if (rPos == (pNameLen - 1)) {
					fnameExt = string.Empty;
				} else {
					fnameExt = pattern.Substring(rPos + 1);
				}
			}
			// find extension in file name
			rPos = text.LastIndexOf('.');
			string text1, text2;
			if (rPos < 0) {
				text1 = text;
				text2 = string.Empty;
			} else {
				if (rPos == 0) {
					text1 = string.Empty;
				} else {
					text1 = text.Substring(0, rPos);
				}
				if (rPos == (fNameLen - 1)) {
					text2 = string.Empty;
				} else {
					text2 = text.Substring(rPos + 1);
				}
			}
			// check name part
			if (filenamefilter(text1, filename) == true) {
			  // check extension part
				if (filenamefilter(text2, fnameExt) == true) {
					if (inverted == true) {
						return false;
					}
					return true;
				}
			} 
			if (inverted == true) {
				return true;
			}
			return false;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// filter function for file names
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <param name="pattern">pattern</param>
		/// <returns>true on match</returns>
		private bool filenamefilter(string fileName, string pattern) {
			int patternLen; // length of pattern name
			int fNameLen;   // length of file name
			int idx1;       // loop index
			int idx2;       // index in pattern
			int idx3 = 0;   // counter for * indicator
			int idx4 = 0;   // position of last *

			// get length of both names
			fNameLen = fileName.Length;
			patternLen = pattern.Length;
			// count * symbols and remember the position of the last one
			for (idx1 = 0; idx1 < patternLen; idx1++) {
				if (pattern[idx1] == '*') {
					idx4 = idx1;
					idx3++;
				}
			}
			if (patternLen > 2) {
				// check if pattern begins and ends with *
				if (pattern[0] == '*') {
					if (pattern[patternLen - 1] == '*') {
						// A pattern of three or more characters that starts and ends with *
						// becomes a plain substring test. Any ? inside it is compared as a literal
						// character.
						return (fileName.IndexOf(pattern.Substring(1, patternLen - 2)) >= 0);
					}
				}
			}

			// check other cases //
			
			if (idx3 > 1) {
				// too many *, match not possible with our logic
				return (fileName.CompareTo(pattern) == 0);
			} if (idx3 == 0) {
				// no wildcard found
				if (patternLen != fNameLen) {
					// length of both names differ, no match possible
					return false;
				}
				// check every letter of pattern
				for (idx2 = 0; idx2 < patternLen; idx2++) {
					if (pattern[idx2] != '?') { // check ?
						if (pattern[idx2] != fileName[idx2]) {
							return false;
						}
					}
				}
				// this is a match
				return true;
			} 
			
			// exactly one * in pattern
			if (patternLen == 1) {
				return true;
			}
			// search in correct direction
			if (idx4 == 0) {
				// pattern starts with *, compare from the end
				idx2 = patternLen - 1;
				idx1 = fNameLen - 1;
				// The loop stops at the * at index 0, so every suffix character has to fit inside
				// the name. Example: "*AB" against "B" fails when idx1 drops below zero.
				while (pattern[idx2] != '*') {
					if (idx1 < 0) {
						return false;
					}
					if ((pattern[idx2] != '?') && (pattern[idx2] != fileName[idx1])) {
						return false;
					}
					idx2--;
					idx1--;
				}
				return true;
			} else if (idx4 == (patternLen - 1)) {
				// pattern ends with *, compare from the beginning
				idx2 = 0;
				idx1 = fileName.Length;
				// idx2 reaching the name length means the name is shorter than the prefix before
				// the *.
				while (pattern[idx2] != '*') {
					if (idx2 == idx1) {
						return false;
					}
					if (pattern[idx2] != '?') { 
						if (pattern[idx2] != fileName[idx2]) {
							return false;
						}
					}
					idx2++;
				}
				return true;
			}
			// * in the middle: compare the part after * from the end
			idx2 = patternLen - 1;
			idx1 = fNameLen - 1;
			while (pattern[idx2] != '*') {
				if (idx1 < 0) {
					return false;
				}
				if (pattern[idx2] != '?') { // check ?
					if (pattern[idx2] != fileName[idx1]) {
						return false;
					}
				}
				idx2--;
				idx1--;
			}
			// now compare the part before * from the beginning
      idx2 = 0;
      // The prefix loop ends at the * found from the front, which is the same * the suffix loop
      // stopped at.
      idx1 = fileName.Length;
			while (pattern[idx2] != '*') {
				if (idx2 == idx1) {
					return false;
				}
				if (pattern[idx2] != '?') { // check ?
					if (pattern[idx2] != fileName[idx2]) {
						return false;
					}
				}
				idx2++;
			}
			// found
			return true;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// method that actually compute CRC32 using our CRC32 lookup table
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="length"></param>
		private void ComputeCRC(byte[] buffer, int length) {
			for(int idx = 0; idx < length; idx++) {
				// One table step per byte: the low byte of the running CRC is XORed with the input
				// byte to pick a table entry, and the CRC shifts right by 8. This is the reflected
				// form, which matches the shift-right table built in clear().
				byte temp = (byte)((this.CRC32 & 0xFF) ^ buffer[idx]);
				this.CRC32 = (this.CRC32 >> 8) ^ this.crc32Table[temp];
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// combine a list of strings
		/// </summary>
		/// <param name="sl">list of strings</param>
		/// <returns></returns>
		private string Combine(List<string> sl) {
			StringBuilder sb = new StringBuilder();
			for (int idx = 0; idx < sl.Count; idx++) {
				if (idx != 0) {
					// Joins the list with a separator string from the table; GetFilters uses this
					// to rebuild filter text from the stored lists.
					sb.Append(Embedded.StringTable.GetString(1017));
				}
				sb.Append(sl[idx]);
			}
			return sb.ToString();
		}
		//-------------------------------------------------------------------------
	}
	//-------------------------------------------------------------------------
}
//---------------------------------------------------------------------------
