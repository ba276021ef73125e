// Stands in for the commercial Xceed zip library (namespace Xceed.FileSystem): only the members
// SyvoTo calls, working on plain disk files and folders.
using System;
using System.IO;

namespace Xceed.FileSystem {

	/// <summary>base of files and folders, on disk or in a zip archive</summary>
	public abstract class FileSystemItem {
		public abstract string Name { get; }
		public abstract FileAttributes Attributes { get; }
		// which: 0 creation, 1 last access, 2 last write; null when the item has no such time
		internal abstract DateTime? GetTime(int which);

		public bool HasCreationDateTime { get { return GetTime(0).HasValue; } }
		public DateTime CreationDateTime { get { return GetTime(0) ?? DateTime.MinValue; } }
		public bool HasLastAccessDateTime { get { return GetTime(1).HasValue; } }
		public DateTime LastAccessDateTime { get { return GetTime(1) ?? DateTime.MinValue; } }
		public bool HasLastWriteDateTime { get { return GetTime(2).HasValue; } }
		public DateTime LastWriteDateTime { get { return GetTime(2) ?? DateTime.MinValue; } }

		internal static DateTime? DiskTime(FileSystemInfo info, int which) {
			info.Refresh();
			if (!info.Exists)
				return null;
			return which == 0 ? info.CreationTime : which == 1 ? info.LastAccessTime : info.LastWriteTime;
		}
	}

	public abstract class AbstractFile : FileSystemItem {
		public abstract long Size { get; }
		// hands an open read stream of the content to use
		internal abstract void Read(Action<Stream> use);

		/// <summary>copies this file into dest under its own name; an existing item there is
		/// replaced when replaceExisting is true, else ItemAlreadyExistsException is raised</summary>
		public FileSystemItem CopyTo(AbstractFolder dest, bool replaceExisting) {
			return dest.Put(this, replaceExisting);
		}
	}

	public abstract class AbstractFolder : FileSystemItem {
		internal abstract FileSystemItem Put(AbstractFile source, bool replaceExisting);
	}

	public class DiskFile : AbstractFile {
		internal readonly FileInfo info;

		public DiskFile(string path) {
			info = new FileInfo(path);
		}

		public override string Name { get { return info.Name; } }
		public override FileAttributes Attributes { get { info.Refresh(); return info.Attributes; } }
		public override long Size { get { info.Refresh(); return info.Length; } }
		internal override DateTime? GetTime(int which) { return DiskTime(info, which); }

		internal override void Read(Action<Stream> use) {
			if (!File.Exists(info.FullName))
				throw new ItemDoesNotExistException(info.FullName);
			using (FileStream stream = File.OpenRead(info.FullName))
				use(stream);
		}
	}

	public class DiskFolder : AbstractFolder {
		readonly DirectoryInfo info;

		public DiskFolder(string path) {
			info = new DirectoryInfo(path);
		}

		public override string Name { get { return info.Name; } }
		public override FileAttributes Attributes { get { info.Refresh(); return info.Attributes; } }
		internal override DateTime? GetTime(int which) { return DiskTime(info, which); }

		internal override FileSystemItem Put(AbstractFile source, bool replaceExisting) {
			if (!Directory.Exists(info.FullName))
				throw new ItemDoesNotExistException(info.FullName);
			string target = Path.Combine(info.FullName, source.Name);
			if (File.Exists(target) && !replaceExisting)
				throw new ItemAlreadyExistsException(target);
			DateTime? modified = source.GetTime(2);
			source.Read(input => {
				using (FileStream output = File.Create(target))
					input.CopyTo(output);
			});
			if (modified.HasValue)
				File.SetLastWriteTime(target, modified.Value);
			return new DiskFile(target);
		}
	}

	public class ItemDoesNotExistException : Exception {
		public ItemDoesNotExistException(string item) : base("The item does not exist: " + item) { }
	}

	public class ItemAlreadyExistsException : Exception {
		public ItemAlreadyExistsException(string item) : base("The item already exists: " + item) { }
	}
}
