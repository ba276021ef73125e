// Stands in for the Windows kernel32/user32 calls (GetSystemMetrics, FindFirstFile/FindNextFile/
// FindClose, FileTimeToLocalFileTime, FileTimeToSystemTime, GetDiskFreeSpaceEx, SetForegroundWindow,
// GetShortPathName), doing the same work through managed calls. Only the members SyvoTo calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SyvoTo {

	public static class WinAPI {

		public enum SystemMetric {
			SM_CYHSCROLL = 3
		}

		public struct FILETIME {
			public uint dwLowDateTime;
			public uint dwHighDateTime;
		}

		public struct SYSTEMTIME {
			public ushort wYear;
			public ushort wMonth;
			public ushort wDay;
			public ushort wHour;
			public ushort wMinute;
			public ushort wSecond;
			public ushort wMilliseconds;
		}

		public struct WIN32_FIND_DATA {
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			public string cFileName;
		}

		public static int GetSystemMetrics(SystemMetric smIndex) {
			switch (smIndex) {
				case SystemMetric.SM_CYHSCROLL:
					return SystemInformation.HorizontalScrollBarHeight;
			}
			return 0;
		}

		static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
		static readonly Dictionary<IntPtr, IEnumerator<KeyValuePair<string, FileSystemInfo>>> finds =
			new Dictionary<IntPtr, IEnumerator<KeyValuePair<string, FileSystemInfo>>>();
		static int lastHandle;

		/// <summary>
		/// Starts a search for lpFileName (a folder plus a wildcard name, relative paths taken from
		/// the current directory). Returns INVALID_HANDLE_VALUE when nothing matches.
		/// </summary>
		public static IntPtr FindFirstFile(string lpFileName, ref WIN32_FIND_DATA lpFindFileData) {
			IEnumerator<KeyValuePair<string, FileSystemInfo>> found;
			try {
				string full = Path.GetFullPath(lpFileName);
				string dir = Path.GetDirectoryName(full), pattern = Path.GetFileName(full);
				if (dir == null || pattern.Length == 0 || !Directory.Exists(dir))
					return INVALID_HANDLE_VALUE;
				found = Entries(new DirectoryInfo(dir), pattern).GetEnumerator();
				if (!found.MoveNext())
					return INVALID_HANDLE_VALUE;
			} catch (Exception) {
				return INVALID_HANDLE_VALUE;
			}
			Fill(found.Current, ref lpFindFileData);
			lock (finds) {
				IntPtr handle = new IntPtr(++lastHandle);
				finds.Add(handle, found);
				return handle;
			}
		}

		// Like Windows, a folder that is not a drive root lists "." and ".." for an all-matching
		// pattern.
		static IEnumerable<KeyValuePair<string, FileSystemInfo>> Entries(DirectoryInfo dir, string pattern) {
			if (pattern == "*.*")
				pattern = "*";
			if (pattern == "*" && dir.Parent != null) {
				yield return new KeyValuePair<string, FileSystemInfo>(".", dir);
				yield return new KeyValuePair<string, FileSystemInfo>("..", dir.Parent);
			}
			foreach (FileSystemInfo info in dir.EnumerateFileSystemInfos(pattern))
				yield return new KeyValuePair<string, FileSystemInfo>(info.Name, info);
		}

		static void Fill(KeyValuePair<string, FileSystemInfo> entry, ref WIN32_FIND_DATA data) {
			FileSystemInfo info = entry.Value;
			FileInfo file = info as FileInfo;
			long size = file != null && file.Exists ? file.Length : 0;
			data.cFileName = entry.Key;
			data.dwFileAttributes = (uint)info.Attributes;
			data.ftCreationTime = MakeFileTime(info.CreationTimeUtc.ToFileTimeUtc());
			data.ftLastAccessTime = MakeFileTime(info.LastAccessTimeUtc.ToFileTimeUtc());
			data.ftLastWriteTime = MakeFileTime(info.LastWriteTimeUtc.ToFileTimeUtc());
			data.nFileSizeHigh = (uint)(size >> 32);
			data.nFileSizeLow = (uint)size;
		}

		/// <summary>next entry of the search; 0 when there are no more</summary>
		public static int FindNextFile(IntPtr hFindFile, ref WIN32_FIND_DATA lpFindFileData) {
			IEnumerator<KeyValuePair<string, FileSystemInfo>> found;
			lock (finds) {
				if (!finds.TryGetValue(hFindFile, out found))
					return 0;
			}
			if (!found.MoveNext())
				return 0;
			Fill(found.Current, ref lpFindFileData);
			return 1;
		}

		public static int FindClose(IntPtr hFindFile) {
			lock (finds) {
				return finds.Remove(hFindFile) ? 1 : 0;
			}
		}

		static FILETIME MakeFileTime(long value) {
			FILETIME result;
			result.dwLowDateTime = (uint)value;
			result.dwHighDateTime = (uint)(value >> 32);
			return result;
		}

		static long FileTimeValue(FILETIME time) {
			return ((long)time.dwHighDateTime << 32) | time.dwLowDateTime;
		}

		public static bool FileTimeToLocalFileTime(ref FILETIME lpFileTime, out FILETIME lpLocalFileTime) {
			try {
				DateTime local = DateTime.FromFileTimeUtc(FileTimeValue(lpFileTime)).ToLocalTime();
				lpLocalFileTime = MakeFileTime(DateTime.SpecifyKind(local, DateTimeKind.Utc).ToFileTimeUtc());
				return true;
			} catch (ArgumentOutOfRangeException) {
				lpLocalFileTime = new FILETIME();
				return false;
			}
		}

		public static bool FileTimeToSystemTime(ref FILETIME lpFileTime, out SYSTEMTIME lpSystemTime) {
			lpSystemTime = new SYSTEMTIME();
			try {
				DateTime time = DateTime.FromFileTimeUtc(FileTimeValue(lpFileTime));
				lpSystemTime.wYear = (ushort)time.Year;
				lpSystemTime.wMonth = (ushort)time.Month;
				lpSystemTime.wDay = (ushort)time.Day;
				lpSystemTime.wHour = (ushort)time.Hour;
				lpSystemTime.wMinute = (ushort)time.Minute;
				lpSystemTime.wSecond = (ushort)time.Second;
				lpSystemTime.wMilliseconds = (ushort)time.Millisecond;
				return true;
			} catch (ArgumentOutOfRangeException) {
				return false;
			}
		}

		/// <summary>space of the volume holding lpDirectoryName (the mount with the longest
		/// matching root)</summary>
		public static bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable,
				out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes) {
			lpFreeBytesAvailable = lpTotalNumberOfBytes = lpTotalNumberOfFreeBytes = 0;
			try {
				string full = Path.GetFullPath(lpDirectoryName);
				if (!Directory.Exists(full))
					return false;
				StringComparison cmp = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
				char sep = Path.DirectorySeparatorChar;
				DriveInfo drive = null;
				int rootLength = 0;
				foreach (DriveInfo d in DriveInfo.GetDrives()) {
					string root = d.RootDirectory.FullName.TrimEnd(sep) + sep;
					if ((full + sep).StartsWith(root, cmp) && root.Length > rootLength) {
						drive = d;
						rootLength = root.Length;
					}
				}
				if (drive == null)
					return false;
				lpFreeBytesAvailable = (ulong)drive.AvailableFreeSpace;
				lpTotalNumberOfBytes = (ulong)drive.TotalSize;
				lpTotalNumberOfFreeBytes = (ulong)drive.TotalFreeSpace;
				return true;
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>activates the form owning hWnd when it belongs to this program; windows of
		/// other programs can't be reached, and false is returned</summary>
		public static bool SetForegroundWindow(IntPtr hWnd) {
			Control control = Control.FromHandle(hWnd);
			Form form = control == null ? null : control as Form ?? control.FindForm();
			if (form == null)
				return false;
			form.Activate();
			return true;
		}

		/// <summary>
		/// There are no 8.3 short names here, so the path is copied as given. Returns its length,
		/// the buffer size needed when cchBuffer is too small, or 0 when the path does not exist.
		/// </summary>
		public static uint GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, int cchBuffer) {
			if (!File.Exists(lpszLongPath) && !Directory.Exists(lpszLongPath))
				return 0;
			if (lpszLongPath.Length >= cchBuffer)
				return (uint)lpszLongPath.Length + 1;
			lpszShortPath.Length = 0;
			lpszShortPath.Append(lpszLongPath);
			return (uint)lpszLongPath.Length;
		}
	}
}
