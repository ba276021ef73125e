/*
 * Moves whole database contents between an encrypted DataStore stream and the database held by
 * this class. The load methods open a transaction, empty every table and then read integer section
 * tags from the store. Each tag is passed to a matching section reader until a tag of 0 is read.
 * They commit on success and roll back when any step throws. Failures are not thrown to callers:
 * each public method sets lastError and returns false. ExportCountry goes the other way, writing a
 * fixed list of tables to a temporary file and packing that file into a zip archive.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Xceed.Zip;
using Xceed.FileSystem;

using static SyvoTo.GLYPHS;

namespace SyvoTo
{
	public partial class ImportExport
	{
		/// <summary>
		/// Reads lines until one gives a record, then fills data and returns true; returns false
		/// when the reader has nothing left. A line is skipped if it has fewer than six
		/// tab-separated fields, a blank first field, or a first field starting with "//". Each
		/// call yields at most one record, so callers loop on it. int.Parse throws on a non-numeric
		/// tag field.
		/// </summary>
		bool ReadTextData(System.IO.StreamReader sr, ref Structures.TextData data)
		{
			while (sr.Peek() > 0) {
				string s = sr.ReadLine();
				string[] flds = s.Split('\t');

				if (flds.Length < 6)
					continue;

				s = flds[0].Trim();

				if ((s.Length == 0) || s.StartsWith("//"))
					continue;

				data.Form = Common.RemoveQuotes(flds[0]);
				data.Tag = int.Parse(Common.RemoveQuotes(flds[1]));
				data.ToolTip = Common.RemoveQuotes(flds[2]);
				data.Message = Common.RemoveQuotes(flds[3]);
				// Only the exact text "Yes", after quote removal, sets the flag; "yes" or "Y"
				// gives false.
				if (Common.RemoveQuotes(flds[4]).Equals("Yes"))
					data.Country = true;
				else
					data.Country = false;
				if (Common.RemoveQuotes(flds[5]).Equals("Yes"))
					data.DataChange = true;
				else
					data.DataChange = false;

				// Image is reset for every record so a value left in the ref struct by an earlier
				// call does not carry over. A missing or empty seventh field leaves UNKNOWN, but a
				// non-empty one that matches no name throws.
				data.Image = IRef.UNKNOWN;
				if (flds.Length > 6) {
					if (flds[6].Length > 0) {
						int n;
						// Tries each IRef value from 0 to TOTAL_IMAGES - 1 inclusive, comparing its enum name
						// to the field without regard to case. IRef values outside that range can
						// never be matched from text.
						for (n = 0; n <= (int)IRef.TOTAL_IMAGES - 1; n++)
							if (string.Compare(flds[6], ((IRef)(Int16)n).ToString(), true) == 0) {
								data.Image = ((IRef)(Int16)n);
								break;
							}
						if (data.Image == IRef.UNKNOWN)
							throw new Exception("Invalid Icon Reference: " + flds[6]);
					}
				}

				return true;
			}
			return false;
		}

		#region Defn File
		/// <summary>
		/// Loads the schema and then opens the database file, both with this instance's key and
		/// vector. It stops at the first failure and copies the database's error message into
		/// lastError.
		/// </summary>
		public bool OpenDB(string dbName, string schema)
		{
			lastError = string.Empty;
			if (!database.LoadSchema(
				schema,
				encryptionKey,
				initVector
				)) {
				lastError = database.ErrorMessage;
				return false;
			}
			if (!database.OpenDatabase(dbName, encryptionKey, initVector)) {
				lastError = database.ErrorMessage;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks Opened first, so calling this when nothing is open does nothing.
		/// </summary>
		public void CloseDB()
		{
			if (database.Opened)
				database.CloseDatabase();
		}

		/// <summary>
		/// Replaces the whole database with the sections read from store, then rebuilds an index
		/// table and copies grades to the working currency. effDate is passed only to the catalog
		/// section reader.
		/// </summary>
		public bool LoadCountry(
				DataStore store,
				ref List<Structures.MasterField> masterFields,
				string effDate
				)
		{
			lastError = string.Empty;
			bool ret = true;
			// inTrans stays false until StartTransaction succeeds, so a failed start never
			// triggers a rollback.
			bool inTrans = false;
			Structures.ControlData control = new Structures.ControlData();

			try {
				if (!database.StartTransaction())
					throw new Exception(database.ErrorMessage);
				inTrans = true;
				// Every table the database reports is emptied before any section is read, so the
				// load replaces existing data rather than merging into it.
				List<string> tnames = new List<string>();
				database.DBGetTableNames(tnames);
				foreach (string name in tnames) {
					if (!database.EmptyTableNT(name))
						throw new Exception("Cannot empty table " + name + "; " + database.ErrorMessage);
				}
				// The store is read as a series of sections, each led by an integer type. Type 0
				// ends the loop, and an unlisted type aborts the whole load.
				Constants.CountryDataType dt = (Constants.CountryDataType)store.ReadInteger();
				while (dt != 0) {
					switch (dt) {
						// control is filled only by a Control section. The SDMaster case reads
						// control.DataName, so a Control section must come before it or the
						// default struct is used. LoadLabels and CopyTable also read control after
						// the loop.
						case Constants.CountryDataType.Control:
							ReadStructure(store, ref control);
							if (!Initialize(control))
								throw new Exception(lastError);
							break;

						case Constants.CountryDataType.Grades:
							if (!LoadMasterGrades(store))
								throw new Exception(lastError);
							break;

						case Constants.CountryDataType.KeyWord:
							if (!ImportTwoPassRecords(store))
								throw new Exception(lastError);
							break;

						case Constants.CountryDataType.PNB:
							if (!ImportDetailedRecords(store))
								throw new Exception(lastError);
							break;

						case Constants.CountryDataType.PNC:
							if (!ImportPricedRecords(store))
								throw new Exception(lastError);
							break;

						case Constants.CountryDataType.SDMaster:
							if (!ImportCatalogRecords(control.DataName, store, effDate))
								throw new Exception(lastError);
							break;

						case Constants.CountryDataType.SPI:
							if (!ImportStandardRecords(store))
								throw new Exception(lastError);
							break;

						default:
							throw new Exception("Invalid data type: " + dt.ToString());
					}
					dt = (Constants.CountryDataType)store.ReadInteger();
				}
				if (!LoadLabels(ref masterFields, control, null)) {
					throw new Exception(lastError);
				}
				// Section data is committed before BuildIndex runs, and BuildIndex opens its own
				// transaction. The grade copy afterwards uses the control's currency decimals and
				// factor.
				database.Commit(true);
				if (!BuildIndex(Embedded.StringTable.GetString(44255), true))
					throw new Exception(lastError);
				if (!database.CopyTable(
					DatabaseManager.TableCopyRef.Grades,
					control.CurDecimals,
					control.CurFactor,
					true
					))
					throw new Exception("Could not conversion grades to working currency.");
			}
			catch (Exception e) {
				if (inTrans)
					database.Rollback();
				lastError = e.Message;
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Sets up from a control the caller supplies instead of one read from a store. With an
		/// empty gradeFile, only Initialize runs before the commit. With a grade file, its grades
		/// are loaded and then copied to the working currency.
		/// </summary>
		public bool LoadCustom(
			Structures.ControlData control,
			string gradeFile)
		{
			lastError = string.Empty;
			bool ret = true;
			bool inTrans = false;
			DataStore ds = new DataStore(gradeFile, DataStore.StorageType.DefaultGrades);
			ds.SetVec(encryptionKey, initVector, false);

			try {
				if (!database.StartTransaction())
					throw new Exception(database.ErrorMessage);
				inTrans = true;

				if (!Initialize(control))
					throw new Exception(lastError);
				if (gradeFile.Length > 0) {
					if (!ds.Open())
						throw new Exception(ds.ErrorMessage);
					if (!LoadMasterGrades(ds))
						throw new Exception(lastError);
					if (!database.CopyTable(DatabaseManager.TableCopyRef.Grades, control.CurDecimals, control.CurFactor, true))
						throw new Exception(database.ErrorMessage);
				}
				database.Commit(true);
			}
			catch (Exception e) {
				if (inTrans)
					database.Rollback();
				lastError = e.Message;
				ret = false;
			}
			// The DataStore is closed on both the success and failure paths, after the try block
			// ends.
			ds.Close();
			return ret;
		}
		#endregion

		#region Grading

		#region Index

		/// <summary>
		/// Empties indexTable and refills it from a query, inside its own transaction. It returns
		/// true only when lastError is still empty at the end.
		/// </summary>
		public bool BuildIndex(
			string indexTable,
			bool fromSDMaster
			)
		{
			lastError = string.Empty;
			// currentRecord counts rows for progress reporting and starts from zero on each build.
			// Progress is reported every 100 rows, for example at rows 100, 200 and 300.
			currentRecord = 0;
			bool inTrans = false;
			int cmd = -1;

			try {
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Building " + indexTable);
				if (!database.StartTransaction())
					throw new Exception(database.ErrorMessage);
				inTrans = true;
				if (!database.EmptyTableNT(indexTable))
					throw new Exception(database.ErrorMessage);
				if (!database.StartLoad(indexTable))
					throw new Exception(database.ErrorMessage);
				cmd = database.CreateCommand();
				if (cmd < 0)
					throw new Exception(database.ErrorMessage);

				// The SDMaster query is used only when fromSDMaster is set and the table either
				// equals one name or starts with a given prefix. Every other case uses the general
				// query with its own parameter set.
				if (fromSDMaster && ((indexTable.Equals(Embedded.StringTable.GetString(44255))) || (indexTable.StartsWith(Embedded.StringTable.GetString(27223))))) {
					database.ClearParameters(Embedded.StringTable.GetString(10125));
					if (!database.ExecQuery(sqlData.GetSQL(Embedded.StringTable.GetString(68090))))
						throw new Exception(database.ErrorMessage);
				}
				else {
					database.ClearParameters(Embedded.StringTable.GetString(9895));
					if (!database.ExecQuery(sqlData.GetSQL(Embedded.StringTable.GetString(68121))))
						throw new Exception(database.ErrorMessage);
				}

				List<string> fnames = new List<string>();
				List<int> fidxs = new List<int>();
				database.DBGetFieldNames(indexTable, fnames);
				database.DBGetFieldIndexes(indexTable, fidxs);
				int j;
				int i = 0;
				List<string> vals = new List<string>();
				while (database.NextRow()) {
					i++;
					currentRecord++;
					if ((currentRecord % 100) == 0)
						indicateProgress(currentRecord, indexTable);
					// For each row, vals is sized to the table's field count and filled with empty
					// strings. Only the first two slots are set: slot 0 from column 0, and slot 1
					// from the column named by the table's second field. The table must therefore
					// have at least two fields. Rows whose second value is empty are skipped.
					vals.Clear();
					for (j = 0; j < fnames.Count; j++)
						vals.Add(string.Empty);
					vals[0] = database.GetString(0);
					vals[1] = database.GetString(fnames[1]);
					if (vals[1].Length > 0) {
						// Without fromSDMaster, the row's DC flag decides where it goes. A set
						// flag loads it into any table except the one named by string 44255, and a
						// clear flag loads it into any table except "DC". With fromSDMaster, every
						// non-empty row is loaded.
						if (!fromSDMaster) {
							if (database.GetBool("DC")) {
								if (!indexTable.Equals(Embedded.StringTable.GetString(44255))) {
									if (!database.LoadRecord(fidxs, vals))
										throw new Exception(database.ErrorMessage);
								}
							}
							else if (!indexTable.Equals("DC")) {
								if (!database.LoadRecord(fidxs, vals))
									throw new Exception(database.ErrorMessage);
							}
						}
						else {
							if (!database.LoadRecord(fidxs, vals))
								throw new Exception(database.ErrorMessage);
						}
					}
				}
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, " Builded for records = " + i.ToString());
				database.CloseQuery();
				database.DeleteCommand(cmd);
				cmd = -1;
				database.EndLoad();
				database.Commit(true);
			}
			catch (Exception e) {
				// The query and command are released only if the command was created; cmd is reset
				// to -1 after a normal release so this block does not repeat it. EndLoad runs
				// before the rollback.
				if (cmd >= 0) {
					database.CloseQuery();
					database.DeleteCommand(cmd);
					cmd = -1;
				}
				lastError = Embedded.StringTable.GetString(68197) + e.Message;
				database.EndLoad();
				if (inTrans)
					database.Rollback();
			}
			return (lastError.Length == 0);
		}
		#endregion
		#endregion

		#region Ez Master
		/// <summary>
		/// Empties all tables, writes a status record from the version numbers and effective date,
		/// and then reads tagged sections until tag 0. It commits on success and rolls back on any
		/// failure.
		/// </summary>
		public bool LoadEzMaster(
			DataStore store,
			Int16 major,
			Int16 minor,
			string effDate
			)
		{
			lastError = string.Empty;
			bool ret = true;
			bool inTrans = false;

			try {
				if (!database.StartTransaction())
					throw new Exception(database.ErrorMessage);
				inTrans = true;

				List<string> tableList = new List<string>();
				database.DBGetTableNames(tableList);
				foreach (string tname in tableList)
					if (!database.EmptyTableNT(tname))
						throw new Exception("Cannot empty table " + tname + "; " + database.ErrorMessage);

				if (!WriteStatusRecord(major, minor, effDate))
					throw new Exception(lastError);

				Constants.MasterDataType tag = (Constants.MasterDataType)store.ReadInteger();
				while (tag != 0) {
					switch (tag) {
						case Constants.MasterDataType.BlackList:
							if (!ImportKeyRecords(store))
								throw new Exception(lastError);
							break;

						case Constants.MasterDataType.Categories:
							if (!ImportBinaryRecords(store))
								throw new Exception(lastError);
							break;

						case Constants.MasterDataType.Country:
							if (!ImportDetailedRecords2(store))
								throw new Exception(lastError);
							break;

						case Constants.MasterDataType.FDCMakers:
							if (!ImportSimpleRecords(store))
								throw new Exception(lastError);
							break;

						case Constants.MasterDataType.GTFields:
							// The same section is imported twice. The position is saved, the
							// section goes into "GTBig", the store is rewound, and the section
							// goes into "GT". The store ends up after the second pass.
							int idx = store.Position;
							if (!ImportMasterData(store, "GTBig", Constants.MasterDataType.GTFields))
								throw new Exception(lastError);
							store.Position = idx;
							if (!ImportMasterData(store, "GT", Constants.MasterDataType.GTFields))
								throw new Exception(lastError);
							break;

						case Constants.MasterDataType.MasterFields:
							// Follows the same two-pass pattern as GTFields, first into
							// "MasterFieldsBig" and then into "MasterFields".
							idx = store.Position;
							if (!ImportMasterData(store, "MasterFieldsBig", Constants.MasterDataType.MasterFields))
								throw new Exception(lastError);
							store.Position = idx;
							if (!ImportMasterData(store, "MasterFields", Constants.MasterDataType.MasterFields))
								throw new Exception(lastError);
							break;
			
						case Constants.MasterDataType.PWLPSL:
							if (!ImportSimpleRecords2(store))
								throw new Exception(lastError);
							break;

						default:
							throw new Exception("Invalid data type: " + tag.ToString());
					}
					tag = (Constants.MasterDataType)store.ReadInteger();
				}

				database.Commit(true);
				ret = true;
			}
			catch (Exception e) {
				if (inTrans)
					database.Rollback();
				lastError = e.Message;
				ret = false;
			}
			return ret;
		}
		#endregion

		#region GLYPHS Export
		/// <summary>
		/// Writes the tables to fileName plus ".~gly", then packs that file into fileName plus
		/// ".zipx". On success only the zip remains.
		/// </summary>
		public bool ExportCountry(string fileName, bool fullDB)
		{
			string zipName = fileName + ".zipx";
			string tempName = fileName + ".~gly";

			lastError = string.Empty;
			cancelRequested = false;
			try {
				// Files left over from an earlier run are deleted first; if either cannot be
				// deleted, the export stops.
				if (!Common.SafeDelete(zipName))
					throw new Exception("Cannot delete " + zipName);
				if (!Common.SafeDelete(tempName))
					throw new Exception("Cannot delete " + tempName);

				// An already-open dataStore means an earlier operation left it open, so the export
				// refuses to reuse it.
				if (dataStore.Opened)
					throw new Exception("Last import had an error, please retry");

				dataStore.FileName = tempName;
				dataStore.SetVec(encryptionKey, initVector, true);
				if (!dataStore.Create(true))
					throw new Exception(dataStore.ErrorMessage);
				// The fullDB flag is written ahead of the tables. The second group of tables is
				// written only when this flag is true.
				dataStore.WriteBool(fullDB);
				WriteTable(Embedded.StringTable.GetString(19209));
				WriteTable(Embedded.StringTable.GetString(43472));
				WriteTable(Embedded.StringTable.GetString(43294));
				WriteTable(Embedded.StringTable.GetString(43830));
				WriteTable(Embedded.StringTable.GetString(43526));
				WriteTable(Embedded.StringTable.GetString(8496));
				WriteTable(Embedded.StringTable.GetString(11634));
				WriteTable(Embedded.StringTable.GetString(43355));
				WriteTable(Embedded.StringTable.GetString(43403));
				WriteTable(Embedded.StringTable.GetString(43772));
				WriteTable(Embedded.StringTable.GetString(44417));
				WriteTable(Embedded.StringTable.GetString(10976));
				WriteTable(Embedded.StringTable.GetString(9895));
				WriteTable(Embedded.StringTable.GetString(9332));
				WriteTable(Embedded.StringTable.GetString(9300));
				WriteTable(Embedded.StringTable.GetString(9293));
				WriteTable(Embedded.StringTable.GetString(11534));
				WriteTable(Embedded.StringTable.GetString(11434));
				if (fullDB) {
					WriteTable(Embedded.StringTable.GetString(12290));
					WriteTable(Embedded.StringTable.GetString(12305));
					WriteTable(Embedded.StringTable.GetString(12320));
					WriteTable(Embedded.StringTable.GetString(12335));
					WriteTable("DC");
					WriteTable(Embedded.StringTable.GetString(44005));
					WriteTable(Embedded.StringTable.GetString(10271));
					WriteTable(Embedded.StringTable.GetString(10125));
					WriteTable(Embedded.StringTable.GetString(44121));
					WriteTable(Embedded.StringTable.GetString(44157));
					WriteTable(Embedded.StringTable.GetString(44193));
					WriteTable(Embedded.StringTable.GetString(44255));
					WriteTable(Embedded.StringTable.GetString(12350));
					WriteTable(Embedded.StringTable.GetString(12367));
					WriteTable(Embedded.StringTable.GetString(12384));
					WriteTable(Embedded.StringTable.GetString(12401));
				}
				// TAG_END closes the table list. If cancelRequested became true during writing,
				// the export fails with its own message and no zip is made.
				dataStore.WriteInteger(TAG_END);
				dataStore.Close();
				if (cancelRequested)
					throw new Exception("DB Verification Failed");

				indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, "Creating ZIPX file");
				// The temporary file is copied into the archive between BeginUpdate and EndUpdate,
				// and is then deleted.
				ZipArchive zipFile = new ZipArchive(new DiskFile(zipName));
				zipFile.BeginUpdate();
				DiskFile src = new DiskFile(tempName);
				src.CopyTo(zipFile, false);
				zipFile.EndUpdate();
				Common.SafeDelete(tempName);
				return true;
			}
			catch (Exception e) {
				// On failure the store is closed and both output files are deleted. A cancelled
				// export keeps the bare message; any other error gets a prefix.
				dataStore.Close();
				Common.SafeDelete(tempName);
				Common.SafeDelete(zipName);
				if (cancelRequested)
					lastError = e.Message;
				else
					lastError = "Error Export Master: " + e.Message;
			}
			return false;
		}
		#endregion
	}
}
