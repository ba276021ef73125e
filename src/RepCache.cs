/*
 * Keeps a file of fixed-size records, each a key string, a sequence number, a row count and four
 * flags, behind a header holding the record count and the name of the country file it was built
 * against. A cache is either created empty with CreateCache or opened with OpenCache, which can
 * also drop records whose key is no longer found in the country database. ReadCache and WriteCache
 * seek to a record by index, AddCache appends, and EndCache writes the in-memory count back to the
 * header; CloseCache closes and can delete the file. Shared state is the store, entryCount,
 * dataStart and countPosition, set when a cache is opened or created.
 */
using System;
namespace SyvoTo {
	public class RepCache
	{
		/// <summary>
		/// Stride of one record; ReadCache and WriteCache use the literal 25 for the same value, so
		/// a change to the record layout has to update both.
		/// </summary>
		private const int EntrySize = 25;
		private const int DefaultEntries = 100;
		private const int MaxBufferSize = 32000;
		
		private DataStore store;
		/// <summary>
		/// Count of records as known in memory; it reaches the file header only when EndCache runs.
		/// </summary>
		private int entryCount;
		private string errorText;
		/// <summary>
		/// File offset of record 0, just past the header; its value depends on the length of the
		/// country file name.
		/// </summary>
		private int dataStart;
		private string tempDir;
		/// <summary>
		/// Offset of the header's count integer, rewritten by EndCache.
		/// </summary>
		private int countPosition;
		private string cacheFileName;
		
		public RepCache(string tempDir) {
			this.tempDir = tempDir;
			this.store = null;
			this.entryCount = 0;
		}
		
		public int Entries {
			get {
				return this.entryCount;
			}
			// Negative values are ignored and leave the count unchanged.
			set {
				if (value >= 0) {
					this.entryCount = value;
				}
			}
		}
		
		public string ErrorMessage {
			get {
				return this.errorText;
			}
		}
		
		public bool Opened {
			get {
				if (store != null) {
					if (store.Opened) {
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Fields are listed in the order they are read and written in a record.
		/// </summary>
		public struct CacheEntry {
			public string Minkus;
			public int SeqNum;
			public short DataRows;
			public bool Inventoried;
			public bool Duplicate;
			public bool PriceLock;
			public bool Custom;
		}
		
		public bool OpenCache(string fileName, string countryFile, ref DatabaseManager country, bool skipValidate) {
			bool function_return_value = false;
			int idx = -1;
			DataStore tempDS = null;
			this.errorText = string.Empty;
			this.cacheFileName = fileName;
			try {
				if (this.store != null) {
					if (this.store.Opened) {
						throw new Exception("A cache file is already opened.");
					}
				}
				// Empty names are rejected before any file is touched, and the file must already
				// exist, as opening does not create it.
				if (fileName.Length == 0) {
					throw new ArgumentException("Please provide a file name for the cache file.");
				}
				if (countryFile.Length == 0) {
					throw new ArgumentException("Please provide a country file name.");
				}
				if (!System.IO.File.Exists(fileName)) {
					throw new ArgumentException("Cache file [" + fileName + "] does not exist.");
				}
				string text = Common.StringOfChar('z', 15);
				RepCache.CacheEntry cacheEntry = default(RepCache.CacheEntry);
				this.store = new DataStore(fileName, DataStore.StorageType.ReportCache);
				if (!this.store.Open(true, true)) {
					throw new Exception(this.store.ErrorMessage);
				}
				this.countPosition = this.store.Position;
				this.entryCount = this.store.ReadInteger();
				string text2 = this.store.ReadPString();
				this.dataStart = this.store.Position;
				// The header must name the same country file, compared ignoring case; otherwise
				// opening fails.
				if (string.Compare(text2, countryFile, true) != 0) {
					throw new Exception("Cache file is using country file [" + text2 + "] and not the one specified.");
				}
				System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
				if (!skipValidate) {
					// A direct-access handle on the country database looks up each record's Minkus
					// and SeqNum pair; indexes of records with no match are collected in list.
					idx = country.CreateDirectAccess(Embedded.StringTable.GetString(9895), Embedded.StringTable.GetString(13658));
					if (idx < 0) {
						throw new Exception(country.ErrorMessage);
					}
					for (int i = 0; i < this.entryCount; i = i + 1) {
						cacheEntry.Minkus = this.store.ReadPString(15);
						cacheEntry.SeqNum = this.store.ReadInteger();
						cacheEntry.DataRows = this.store.ReadShort();
						cacheEntry.Inventoried = this.store.ReadBool();
						cacheEntry.Duplicate = this.store.ReadBool();
						cacheEntry.PriceLock = this.store.ReadBool();
						cacheEntry.Custom = this.store.ReadBool();
						object[] array = new object[]
						{
							cacheEntry.Minkus,
							cacheEntry.SeqNum
						};
						if (!country.DAFindKey(array)) {
							list.Add(i);
						}
					}
					// Compaction: the surviving records are copied to a temporary file in tempDir
					// with a reduced count, then moved over the cache file and reopened. For
					// example 10 records with 2 missing give a header count of 8 and entryCount 8.
					if (list.Count > 0) {
						string text3 = System.IO.Path.Combine(this.tempDir, "$$$qq.tmp");
						if (!Common.SafeDelete(text3)) {
							throw new Exception("Cannot create temporary file.");
						}
						tempDS = new DataStore(text3, DataStore.StorageType.ReportCache);
						if (!tempDS.Create(false)) {
							throw new Exception(tempDS.ErrorMessage);
						}
						tempDS.WriteInteger((this.entryCount - list.Count));
						tempDS.WritePString(countryFile);
						// The validation pass left the position at the end of the records, so
						// reading restarts at dataStart.
						this.store.Position = this.dataStart;
						for (int i = 0; i < this.entryCount; i = i + 1) {
							cacheEntry.Minkus = this.store.ReadPString(15);
							cacheEntry.SeqNum = this.store.ReadInteger();
							cacheEntry.DataRows = this.store.ReadShort();
							cacheEntry.Inventoried = this.store.ReadBool();
							cacheEntry.Duplicate = this.store.ReadBool();
							cacheEntry.PriceLock = this.store.ReadBool();
							cacheEntry.Custom = this.store.ReadBool();
							if (list.IndexOf(i) < 0) {
								tempDS.WritePString(cacheEntry.Minkus, false);
								tempDS.WriteInteger(cacheEntry.SeqNum);
								tempDS.WriteShort(cacheEntry.DataRows);
								tempDS.WriteBool(cacheEntry.Inventoried);
								tempDS.WriteBool(cacheEntry.Duplicate);
								tempDS.WriteBool(cacheEntry.PriceLock);
								tempDS.WriteBool(cacheEntry.Custom);
							}
						}
						tempDS.Close();
						this.store.Close();
						string text4;
						if (!Common.SafeMove(text3, fileName, out text4)) {
							throw new Exception("Cannot remove obsolete records from cache file. " + text4 + ".");
						}
						// this.store still refers to fileName, so this reopens the compacted file.
						if (!this.store.Open(true, true)) {
							throw new Exception(this.store.ErrorMessage);
						}
						this.entryCount -= list.Count;
						list.Clear();
					}
				}
				
				function_return_value = true;
			} catch (Exception ex) {
				// Both stores are closed on failure, leaving no cache open; errorText carries the
				// cause.
				if (store != null) {
					if (store.Opened) {
						store.Close();
					}
				}
				if (tempDS != null) {
					if (tempDS.Opened) {
						tempDS.Close();
					}
				}
				errorText = "Open Cache File: " + ex.Message;
			}
			// Placed after the try block so the direct-access handle is released on success and on
			// failure alike.
			if (idx >= 0) {
				country.DeleteDirectAccess(idx);
			}
			return function_return_value;
		}
		
		public bool CreateCache(string fileName, string countryFile, bool overWrite) {
			bool function_return_value = false;
			bool created = false;
			this.errorText = string.Empty;
			string text = Common.StringOfChar('z', 15);
			try {
				if (this.store != null) {
					if (this.store.Opened) {
						throw new Exception("A cache file is already opened.");
					}
				}
				this.entryCount = 0;
				this.cacheFileName = fileName;
				if (fileName.Length > 0) {
					if (System.IO.File.Exists(fileName)) {
						if (!overWrite) {
							throw new Exception("Cache file exists and overWrite was not specified.");
						}
						if (!Common.SafeDelete(fileName)) {
							throw new Exception("Cache file exists but does not have write access.");
						}
					}
					this.store = new DataStore(fileName, DataStore.StorageType.ReportCache);
					created = true;
					if (!this.store.Create(true)) {
						throw new Exception(this.store.ErrorMessage);
					}
					this.countPosition = this.store.Position;
					// Placeholder count of 0; EndCache writes the real count once records have
					// been added.
					this.store.WriteInteger(0);
					this.store.WritePString(countryFile);
					this.dataStart = this.store.Position;
					function_return_value = true;
				} else {
					throw new ArgumentException("Please provide a file name for the cache file.");
				}
			} catch (Exception ex) {
				// Only a store and file this call created are closed and deleted on failure. An
				// existing file refused for lack of overWrite, or a cache already open, is kept.
				if (created) {
					if (store.Opened) {
						store.Close();
					}
					Common.SafeDelete(fileName);
				}
				errorText = "Create Cache File: " + ex.Message;
			}
			return function_return_value;
		}
		
		/// <summary>
		/// Closing does not write entryCount to the header, so after AddCache calls EndCache must
		/// run first for the file to keep its records counted. With delete set, the file named in
		/// the last OpenCache or CreateCache call is removed.
		/// </summary>
		public bool CloseCache(bool delete) {
			bool function_return_value = false;
			this.errorText = string.Empty;
			try {
				if (this.store != null) {
					if (this.store.Opened) {
						this.store.Close();
					}
				}
				if (delete) {
					bool deleted = Common.SafeDelete(this.cacheFileName);
				}
				function_return_value = true;
			} catch (Exception ex) {
				this.errorText = "Close Cache File: " + ex.Message;
			}
			return function_return_value;
		}
		
		/// <summary>
		/// Overwrites an existing record in place; idx must be below entryCount, so this never
		/// grows the cache.
		/// </summary>
		public bool WriteCache(int idx, RepCache.CacheEntry entry) {
			bool function_return_value = false;
			this.errorText = string.Empty;
			try {
				if (this.store != null) {
					if (this.store.Opened) {
						if (idx >= 0 && idx < this.entryCount) {
							// E.g. dataStart 40 and idx 3 give offset 40 + 75 = 115. The seek is
							// skipped when the position already matches, as after writing the
							// record before it.
							int num = this.dataStart + idx * 25;
							if (num != this.store.Position) {
								this.store.Position = num;
							}
							this.store.WritePString(entry.Minkus, false);
							this.store.WriteInteger(entry.SeqNum);
							this.store.WriteShort(entry.DataRows);
							this.store.WriteBool(entry.Inventoried);
							this.store.WriteBool(entry.Duplicate);
							this.store.WriteBool(entry.PriceLock);
							this.store.WriteBool(entry.Custom);
							function_return_value = true;
						} else {
							throw new Exception("Cache index is out of range.");
						}
					} else {
						throw new Exception("No cache file is opened.");
					}
				} else {
					throw new Exception("No cache file is opened.");
				}
			} catch (Exception ex) {
				this.errorText = "Write Cache File: " + ex.Message;
			}
			return function_return_value;
		}
		
		/// <summary>
		/// Fills the caller's entry from record idx using the same offset rule as WriteCache; if a
		/// read fails midway, the entry may be partly filled.
		/// </summary>
		public bool ReadCache(int idx, ref RepCache.CacheEntry entry) {
			bool function_return_value = false;
			this.errorText = string.Empty;
			try {
				if (this.store != null) {
					if (this.store.Opened) {
						if (idx >= 0 && idx < this.entryCount) {
							int num = this.dataStart + idx * 25;
							if (num != this.store.Position) {
								this.store.Position = num;
							}
							entry.Minkus = this.store.ReadPString(15);
							entry.SeqNum = this.store.ReadInteger();
							entry.DataRows = this.store.ReadShort();
							entry.Inventoried = this.store.ReadBool();
							entry.Duplicate = this.store.ReadBool();
							entry.PriceLock = this.store.ReadBool();
							entry.Custom = this.store.ReadBool();
							function_return_value = true;
						} else {
							throw new Exception("Cache index is out of range.");
						}
					} else {
						throw new Exception("No cache file is opened.");
					}
				} else {
					throw new Exception("No cache file is opened.");
				}
			} catch (Exception ex) {
				this.errorText = "Read Cache File: " + ex.Message;
			}
			return function_return_value;
		}
		
		/// <summary>
		/// Unlike WriteCache, no index is checked; the new record becomes index entryCount as it
		/// was before the increment.
		/// </summary>
		public bool AddCache(RepCache.CacheEntry entry) {
			bool function_return_value = false;
			this.errorText = string.Empty;
			try {
				if (this.store != null) {
					if (this.store.Opened) {
						this.store.SetAppend();
						this.store.WritePString(entry.Minkus, false);
						this.store.WriteInteger(entry.SeqNum);
						this.store.WriteShort(entry.DataRows);
						this.store.WriteBool(entry.Inventoried);
						this.store.WriteBool(entry.Duplicate);
						this.store.WriteBool(entry.PriceLock);
						this.store.WriteBool(entry.Custom);
						this.entryCount = this.entryCount + 1;
						function_return_value = true;
					} else {
						throw new Exception("No cache file is opened.");
					}
				} else {
					throw new Exception("No cache file is opened.");
				}
			} catch (Exception ex) {
				this.errorText = "Add To Cache File: " + ex.Message;
			}
			return function_return_value;
		}
		
		public bool EndCache() {
			bool function_return_value = false;
			this.errorText = string.Empty;
			try {
				if (this.store != null) {
					if (this.store.Opened) {
						// Leaves the position just after the count; the next ReadCache or
						// WriteCache seeks back to its record by offset.
						this.store.Position = this.countPosition;
						this.store.WriteInteger(this.entryCount);
						function_return_value = true;
					} else {
						throw new Exception("No cache file is opened.");
					}
				} else {
					throw new Exception("No cache file is opened.");
				}
			} catch (Exception ex) {
				this.errorText = "End Cache File: " + ex.Message;
			}
			return function_return_value;
		}
	}
}
