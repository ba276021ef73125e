// Stands in for the commercial Xceed zip library (namespace Xceed.Zip): only the members SyvoTo
// calls, handing on to System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xceed.FileSystem;
using Sys = System.IO.Compression;

namespace Xceed.Zip {

	/// <summary>a folder inside a zip file; entry names use '/' and end in '/' for folders</summary>
	public class ZippedFolder : AbstractFolder {
		internal readonly string zipPath;
		readonly string prefix;		// "" for the archive root, else "a/b/"
		internal DateTime? modified;

		public ZippedFolder(AbstractFile zipFile, string folderPath)
			: this(((DiskFile)zipFile).info.FullName, FolderPrefix(folderPath)) { }

		internal ZippedFolder(string zipPath, string prefix) {
			this.zipPath = zipPath;
			this.prefix = prefix;
		}

		internal static string Norm(string entryName) { return entryName.Replace('\\', '/'); }

		static string FolderPrefix(string folder) {
			folder = Norm(folder).Trim('/');
			return folder.Length == 0 ? folder : folder + "/";
		}

		public override string Name {
			get { string p = prefix.TrimEnd('/'); return p.Substring(p.LastIndexOf('/') + 1); }
		}
		public override FileAttributes Attributes { get { return FileAttributes.Directory; } }
		internal override DateTime? GetTime(int which) { return which == 2 ? modified : null; }

		internal Sys.ZipArchive OpenRead() {
			if (!File.Exists(zipPath))
				throw new ItemDoesNotExistException(zipPath);
			Sys.ZipArchive zip = Sys.ZipFile.OpenRead(zipPath);
			if (prefix.Length > 0 && !zip.Entries.Any(e => Norm(e.FullName).StartsWith(prefix))) {
				zip.Dispose();
				throw new ItemDoesNotExistException(zipPath + "/" + prefix);
			}
			return zip;
		}

		internal static Sys.ZipArchiveEntry Find(Sys.ZipArchive zip, string name) {
			foreach (Sys.ZipArchiveEntry e in zip.Entries)
				if (Norm(e.FullName) == name)
					return e;
			return null;
		}

		/// <summary>files in this folder, and with recursive those of all its subfolders</summary>
		public AbstractFile[] GetFiles(bool recursive) {
			List<AbstractFile> files = new List<AbstractFile>();
			using (Sys.ZipArchive zip = OpenRead()) {
				foreach (Sys.ZipArchiveEntry e in zip.Entries) {
					string n = Norm(e.FullName);
					if (n.Length > prefix.Length && n.StartsWith(prefix) && !n.EndsWith("/")
							&& (recursive || n.IndexOf('/', prefix.Length) < 0)) {
						int dos = e.ExternalAttributes & 0x27;	// read-only, hidden, system, archive
						files.Add(new ZippedFile(zipPath, n, e.Length, e.LastWriteTime.DateTime,
							dos == 0 ? FileAttributes.Normal : (FileAttributes)dos));
					}
				}
			}
			return files.ToArray();
		}

		/// <summary>subfolders, named by folder entries or by the paths of the entries below them</summary>
		public AbstractFolder[] GetFolders(bool recursive) {
			Dictionary<string, ZippedFolder> found = new Dictionary<string, ZippedFolder>();
			List<AbstractFolder> folders = new List<AbstractFolder>();
			using (Sys.ZipArchive zip = OpenRead()) {
				foreach (Sys.ZipArchiveEntry e in zip.Entries) {
					string n = Norm(e.FullName);
					if (!n.StartsWith(prefix))
						continue;
					for (int end = n.IndexOf('/', prefix.Length); end >= 0; end = recursive ? n.IndexOf('/', end + 1) : -1) {
						string path = n.Substring(0, end + 1);
						ZippedFolder folder;
						if (!found.TryGetValue(path, out folder)) {
							folder = new ZippedFolder(zipPath, path);
							found.Add(path, folder);
							folders.Add(folder);
						}
						if (path == n)
							folder.modified = e.LastWriteTime.DateTime;
					}
				}
			}
			return folders.ToArray();
		}

		internal override FileSystemItem Put(AbstractFile source, bool replaceExisting) {
			string name = prefix + source.Name;
			DateTime? time = source.GetTime(2);
			long size = source.Size;
			using (Sys.ZipArchive zip = Sys.ZipFile.Open(zipPath, Sys.ZipArchiveMode.Update)) {
				Sys.ZipArchiveEntry old = Find(zip, name);
				if (old != null) {
					if (!replaceExisting)
						throw new ItemAlreadyExistsException(zipPath + "/" + name);
					old.Delete();
				}
				Sys.ZipArchiveEntry entry = zip.CreateEntry(name);
				if (time.HasValue)
					entry.LastWriteTime = time.Value;
				using (Stream output = entry.Open())
					source.Read(input => input.CopyTo(output));
			}
			return new ZippedFile(zipPath, name, size, time, FileAttributes.Normal);
		}
	}

	/// <summary>the root folder of a zip file; the file is made on the first write</summary>
	public class ZipArchive : ZippedFolder {
		public ZipArchive(AbstractFile zipFile) : base(zipFile, string.Empty) { }

		// Each CopyTo into the archive writes the zip file at once, so there is no batch to
		// open or commit.
		public void BeginUpdate() { }
		public void EndUpdate() { }
	}

	/// <summary>a file entry of a zip file</summary>
	internal sealed class ZippedFile : AbstractFile {
		readonly string zipPath, entryName;
		readonly long size;
		readonly DateTime? modified;
		readonly FileAttributes attributes;

		internal ZippedFile(string zipPath, string entryName, long size, DateTime? modified, FileAttributes attributes) {
			this.zipPath = zipPath;
			this.entryName = entryName;
			this.size = size;
			this.modified = modified;
			this.attributes = attributes;
		}

		public override string Name { get { return entryName.Substring(entryName.LastIndexOf('/') + 1); } }
		public override FileAttributes Attributes { get { return attributes; } }
		public override long Size { get { return size; } }
		internal override DateTime? GetTime(int which) { return which == 2 ? modified : null; }

		internal override void Read(Action<Stream> use) {
			using (Sys.ZipArchive zip = Sys.ZipFile.OpenRead(zipPath)) {
				Sys.ZipArchiveEntry entry = ZippedFolder.Find(zip, entryName);
				if (entry == null)
					throw new ItemDoesNotExistException(zipPath + "/" + entryName);
				using (Stream input = entry.Open())
					use(input);
			}
		}
	}
}
