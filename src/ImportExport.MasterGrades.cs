/*
 * Reads records from a DataStore stream and bulk-loads them into database tables, with one method
 * per table: a simple two-column set, value books, master grades and catalogue entries. Each
 * method opens a load with StartLoad and fetches the table's field names and indexes. It then
 * loops while the integer read before each record is positive, filling a string list with one slot
 * per field and passing it to LoadRecord. The methods share lastError, currentRecord,
 * cancelRequested and database with the rest of the class. A failure or cancellation is caught,
 * recorded in lastError with the record number, and followed by EndLoad, and the bool result is
 * true only when lastError stays empty.
 */
using System;
using System.Windows.Forms;
using Xceed.Zip;
using Xceed.FileSystem;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;
using System.Text;

namespace SyvoTo
{
	public partial class ImportExport
	{
		/// <summary>
		/// Reads records that carry a single string each and loads that string with "0" in the
		/// second column; unset columns stay empty.
		/// </summary>
		bool ImportSimpleRecords(DataStore store)
		{
			// Both are reset first because the catch block reports currentRecord and the return
			// value depends solely on lastError.
			lastError = string.Empty;
			currentRecord = 0;
			int i;
			int j = 0;
			try
			{
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Importing Prices");
				if (!database.Opened)
				{
					throw new System.Exception("DBSM not opened");
				}
				// StartLoad has to succeed before the field lists and LoadRecord are used; its
				// ErrorMessage becomes the exception text.
				if (!database.StartLoad(Embedded.StringTable.GetString(21059)))
				{
					throw new System.Exception(database.ErrorMessage);
				}

				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(Embedded.StringTable.GetString(21059), fieldNames);

				List<int> fieldIndexes = new List<int>();
				database.DBGetFieldIndexes(Embedded.StringTable.GetString(21059), fieldIndexes);

				List<string> values = new List<string>();

				// Each record is preceded by an integer, and a value of zero or less ends the
				// list; for example, 7, 12, 0 loads two records and leaves j at 2.
				currentRecord = store.ReadInteger();
				while (currentRecord > 0)
				{
					j++;
					// values is rebuilt with one empty slot per field name, so the table needs at
					// least two fields for the writes to indices 0 and 1.
					values.Clear();
					i = 0;
					while (i < fieldNames.Count)
					{
						values.Add(string.Empty);
						i++;
					}

					// Progress is keyed to the record number read from the stream, not to j, so it
					// fires for numbers such as 100 or 200 however many records came before.
					if (currentRecord % 100 == 0)
						indicateProgress(currentRecord, Embedded.StringTable.GetString(44465));

					// Cancellation is raised as an exception so that the catch block ends the load
					// and records the message.
					if (cancelRequested)
					{
						throw new System.Exception("Cancelled");
					}

					values[0] = store.ReadEString();
					values[1] = "0";

					if (!database.LoadRecord(fieldIndexes, values))
					{
						throw new System.Exception(database.ErrorMessage);
					}

					currentRecord = store.ReadInteger();
				}

				// The catch also calls EndLoad, so a load begun above is ended on both the success
				// and the failure path.
				database.EndLoad();

				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Total Records:" + j.ToString());
			}
			catch (System.Exception e)
			{
				// currentRecord still holds the number of the record being processed, so the
				// message names the row that failed.
				lastError = "Error Importing Row:" + Convert.ToString(currentRecord) + " -" + e.Message;
				database.EndLoad();
			}
			return (lastError.Length == 0);
		}

		/// <summary>
		/// Loads value-book records: a short id followed by a fixed run of strings and flags. Their
		/// read order must match the stream exactly, because each read advances the store.
		/// </summary>
		bool ImportDetailedRecords2(DataStore store)
		{
			lastError = string.Empty;
			currentRecord = 0;
			int i;
			int j = 0;
			try
			{
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Importing ValueBooks");
				if (!database.Opened)
				{
					throw new System.Exception("DBSM not opened");
				}
				if (!database.StartLoad(Embedded.StringTable.GetString(44748)))
				{
					throw new System.Exception(database.ErrorMessage);
				}

				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(Embedded.StringTable.GetString(44748), fieldNames);

				List<int> fieldIndexes = new List<int>();
				database.DBGetFieldIndexes(Embedded.StringTable.GetString(44748), fieldIndexes);

				List<string> values = new List<string>();

				currentRecord = store.ReadInteger();
				while (currentRecord > 0)
				{
					j++;
					// Indices up to 21 are written below, so the table needs at least 22 fields.
					values.Clear();
					i = 0;
					while (i < fieldNames.Count)
					{
						values.Add(string.Empty);
						i++;
					}

					if (currentRecord % 100 == 0)
						indicateProgress(currentRecord, Embedded.StringTable.GetString(44748));

					if (cancelRequested)
					{
						throw new System.Exception("Cancelled");
					}

					// Fields are read in file order, not in column order; values[3] is read before
					// values[2] because the name column is built from it, e.g. "Fenmenix" becomes
					// "Fenmenix Value Book".
					values[0] = (store.ReadShort()).ToString();
					values[1] = "0";
					values[3] = store.ReadEString();
					values[2] = values[3] + " Value Book";
					values[4] = store.ReadEString();
					values[5] = store.ReadEString();
					values[6] = store.ReadEString();
					values[7] = store.ReadEString();
					values[4] = store.ReadEString();
					values[8] = store.ReadEString();
					// Each flag goes through Common.BoolToYN before storing, as in
					// LoadMasterGrades.
					values[9] = Common.BoolToYN(store.ReadBool());
					values[10] = Common.BoolToYN(store.ReadBool());
					values[11] = Common.BoolToYN(store.ReadBool());
					values[12] = Common.BoolToYN(store.ReadBool());
					values[13] = Common.BoolToYN(store.ReadBool());
					values[14] = store.ReadEString();
					values[15] = store.ReadEString();
					values[16] = store.ReadEString();
					values[17] = store.ReadEString();
					values[18] = store.ReadEString();
					values[19] = store.ReadEString();
					values[20] = store.ReadEString();
					values[21] = store.ReadEString();

					if (!database.LoadRecord(fieldIndexes, values))
					{
						throw new System.Exception(database.ErrorMessage);
					}

					currentRecord = store.ReadInteger();
				}

				database.EndLoad();

				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Total Records:" + j.ToString());
			}
			catch (System.Exception e)
			{
				lastError = Embedded.StringTable.GetString(71354) + Convert.ToString(currentRecord) + " -" + e.Message;
				database.EndLoad();
			}
			return (lastError.Length == 0);
		}

		/// <summary>
		/// Each master-grade record is read into a MasterGrade structure field by field, and its
		/// fields are then copied into the value list as text.
		/// </summary>
		public bool LoadMasterGrades(DataStore store)
		{
			lastError = string.Empty;
			currentRecord = 0;
			int i;
			int j = 0;
			try
			{
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Importing MasterGrades");
				if (!database.Opened)
				{
					throw new System.Exception("DBSM not opened");
				}
				if (!database.StartLoad(Embedded.StringTable.GetString(43355)))
				{
					throw new System.Exception(database.ErrorMessage);
				}

				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(Embedded.StringTable.GetString(43355), fieldNames);

				List<int> fieldIndexes = new List<int>();
				database.DBGetFieldIndexes(Embedded.StringTable.GetString(43355), fieldIndexes);

				List<string> values = new List<string>();

				// A single MasterGrade is reused for every record, and each of its fields is
				// overwritten before being copied, so nothing carries over between records.
				Structures.MasterGrade mg = new Structures.MasterGrade();

				currentRecord = store.ReadInteger();
				while (currentRecord > 0)
				{
					j++;

					if (currentRecord % 100 == 0)
						indicateProgress(currentRecord, Embedded.StringTable.GetString(43355));

					// Cancellation is checked before the record body is read, so a cancelled run
					// leaves that record's bytes unread.
					if (cancelRequested)
					{
						throw new System.Exception("Cancelled");
					}

					values.Clear();
					i = 0;
					while (i < fieldNames.Count)
					{
						values.Add(string.Empty);
						i++;
					}

					// These reads follow the stream layout and must stay in this order; the copies
					// into values below are independent of it.
					mg.InternalName = store.ReadEString();
					mg.ScreenName = store.ReadEString();
					mg.PrintShortName = store.ReadEString();
					mg.PrintLongName = store.ReadEString();
					mg.Multiplier = store.ReadShort();
					mg.NHRatio = store.ReadShort();
					mg.Derived = store.ReadEString();
					// The byte is cast to PriceSource and back to byte at values[7], so the stored
					// number equals the byte in the stream; for example, 2 is stored as "2".
					mg.SourceValue = (Constants.PriceSource)(store.ReadByte());
					mg.NHGrade = store.ReadBool();
					mg.StampsPerGrade = store.ReadShort();
					mg.SortOrder = store.ReadShort();
					mg.ReadOnly = store.ReadBool();
					mg.Visible = store.ReadBool();
					values[0] = mg.InternalName;
					values[1] = mg.ScreenName;
					values[2] = mg.PrintShortName;
					values[3] = mg.PrintLongName;
					values[4] = mg.Multiplier.ToString();
					values[5] = mg.NHRatio.ToString();
					values[6] = mg.Derived;
					values[7] = ((byte)mg.SourceValue).ToString();
					values[8] = Common.BoolToYN(mg.NHGrade);
					values[9] = mg.StampsPerGrade.ToString();
					values[10] = mg.SortOrder.ToString();
					values[11] = Common.BoolToYN(mg.ReadOnly);
					values[12] = Common.BoolToYN(mg.Visible);
					if (!database.LoadRecord(fieldIndexes, values))
					{
						throw new System.Exception(database.ErrorMessage);
					}

					currentRecord = store.ReadInteger();
				}

				database.EndLoad();

				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Total Records:" + j.ToString());
			}
			catch (System.Exception e)
			{
				// The message names the record number that was current when the exception
				// occurred.
				lastError = "Error Importing MasterGrade Row:" + Convert.ToString(currentRecord) + " -" + e.Message;

				database.EndLoad();
			}
			return (lastError.Length == 0);
		}

		/// <summary>
		/// Loads catalogue entries with images and values; locatorString sets up the FenmenixLib used
		/// to decide main variety when the file leaves it open.
		/// </summary>
		bool ImportCatalogRecords(string locatorString, DataStore store, string SeriesSurchargeXML)
		{
			lastError = string.Empty;
			currentRecord = 0;
			int i;
			int j = 0;

			// Constructed outside the try, so an exception from the FenmenixLib constructor
			// reaches the caller without setting lastError or calling EndLoad.
			FenmenixLib sl = new FenmenixLib(locatorString);
			try
			{
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Importing 2 image MasterStamps");
				if (!database.Opened)
				{
					throw new System.Exception("DBSM not opened");
				}
				if (!database.StartLoad(Embedded.StringTable.GetString(10125)))
				{
					throw new System.Exception(database.ErrorMessage);
				}

				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(Embedded.StringTable.GetString(10125), fieldNames);

				List<int> fieldIndexes = new List<int>();
				database.DBGetFieldIndexes(Embedded.StringTable.GetString(10125), fieldIndexes);


				List<string> values = new List<string>();
				// Field types and null flags are fetched once, before the loop, so that each
				// record can start from per-column defaults.
				List<DatabaseManager.DataType> storeTypes = new List<DatabaseManager.DataType>();
				database.DBGetFieldTypes(Embedded.StringTable.GetString(10125), storeTypes);

				List<bool> nullAllowed = new List<bool>();
				database.DBGetFieldNulls(Embedded.StringTable.GetString(10125), nullAllowed);

				currentRecord = store.ReadInteger();
				EncMaster rec = new EncMaster();

				while (currentRecord > 0)
				{
					j++;
					values.Clear();
					i = 0;
					while (i < fieldNames.Count)
					{
						// Nullable columns start empty. Non-nullable ones get a default by type:
						// Bool columns get string-table entry 4157, text and date types an empty
						// string, and numeric types entry 6056.
						if (nullAllowed[i])
						{
							values.Add(string.Empty);
						}
						else
						{
							switch (storeTypes[i])
							{
								case DatabaseManager.DataType.Bool:
									values.Add(Embedded.StringTable.GetString(4157));
									break;
								case DatabaseManager.DataType.String:
								case DatabaseManager.DataType.FString:
								case DatabaseManager.DataType.Ilink:
								case DatabaseManager.DataType.Calc:
								case DatabaseManager.DataType.Memo:
								case DatabaseManager.DataType.Hlink:
								case DatabaseManager.DataType.Char:
									values.Add(string.Empty);
									break;
								case DatabaseManager.DataType.DateTime:
									values.Add(string.Empty);
									break;
								case DatabaseManager.DataType.Int16:
								case DatabaseManager.DataType.Int32:
								case DatabaseManager.DataType.Int64:
								case DatabaseManager.DataType.Double:
								case DatabaseManager.DataType.Number:
								case DatabaseManager.DataType.Int8:
								case DatabaseManager.DataType.Money:
									values.Add(Embedded.StringTable.GetString(6056));
									break;
								default:
									break;
							}
						}
						i++;
					}

					// Reads follow the stream layout, including ReadPString for MV and ReadLong
					// for QTY_Issued; changing any read or its order shifts every read after it.
					rec.Alt_Cat1 = store.ReadEString();
					rec.Alt_Cat2 = store.ReadEString();
					rec.Alt_Cat3 = store.ReadEString();
					rec.Alt_Cat4 = store.ReadEString();
					rec.D_C = store.ReadEString();
					rec.Desc = store.ReadEString();
					rec.Design_Type = store.ReadEString();
					rec.DOI = store.ReadEString();
					rec.Extra_Price1 = store.ReadDecimal();
					rec.Extra_Price2 = store.ReadDecimal();
					rec.Extra_Price3 = store.ReadDecimal();
					rec.Extra_Price4 = store.ReadDecimal();
					rec.FDC_Image = store.ReadEString();
					rec.H2O = store.ReadEString();
					rec.Hgt = store.ReadDouble();
					rec.Image = store.ReadEString();
					rec.Image2 = store.ReadEString();
					rec.Image3 = store.ReadEString();
					rec.Image4 = store.ReadEString();
					rec.LPMV = store.ReadDecimal();
					rec.LPUV = store.ReadDecimal();
					rec.Minkus = store.ReadEString();
					rec.MNHV_R = store.ReadShort();
					rec.MSheet_Size = store.ReadShort();
					rec.MV = store.ReadPString();
					rec.NH = store.ReadShort();
					rec.NO_NHV = store.ReadBool();
					rec.PB_Used_Value = store.ReadDecimal();
					rec.PBSize = store.ReadShort();
					rec.Perf = store.ReadEString();
					rec.QTY_Issued = store.ReadLong();
					rec.Fenmenix = store.ReadEString();
					rec.FenmenixMixed = store.ReadEString();
					rec.ValueFDC = store.ReadDecimal();
					rec.ValueMint = store.ReadDecimal();
					rec.ValueMS = store.ReadDecimal();
					rec.ValuePB = store.ReadDecimal();
					rec.ValueUsed = store.ReadDecimal();
					rec.Wid = store.ReadDouble();
					rec.Year = store.ReadEString();

					// Progress and cancellation are checked only after the whole record has been
					// read, so a cancelled run stops with that record consumed but not loaded.
					if (currentRecord % 100 == 0)
						indicateProgress(currentRecord, Embedded.StringTable.GetString(62464));

					if (cancelRequested)
					{
						throw new System.Exception("Cancelled");
					}

					// Slots 0 to 41 are each assigned below, so the type defaults only survive in
					// columns past 41.
					values[3] = rec.FenmenixMixed;
					values[10] = rec.D_C;
					values[27] = rec.Desc;
					values[38] = rec.Design_Type;
					values[9] = rec.DOI;
					// Decimal and double values use ToString under the current culture, so decimal
					// separators follow the machine's settings.
					values[20] = rec.Extra_Price1.ToString();
					values[21] = rec.Extra_Price2.ToString();
					values[22] = rec.Extra_Price3.ToString();
					values[23] = rec.Extra_Price4.ToString();
					values[32] = rec.FDC_Image;
					values[26] = rec.H2O;
					values[34] = rec.Hgt.ToString();
					values[28] = rec.Image;
					values[29] = rec.Image2;
					values[30] = rec.Image3;
					values[31] = rec.Image4;
					values[18] = rec.LPMV.ToString();
					values[19] = rec.LPUV.ToString();
					values[0] = rec.Minkus;
					values[12] = rec.ValueMint.ToString();
					values[13] = rec.ValueUsed.ToString();
					values[14] = rec.ValueFDC.ToString();
					values[15] = rec.ValuePB.ToString();
					values[24] = rec.PBSize.ToString();
					values[17] = rec.ValueMS.ToString();
					values[39] = rec.MNHV_R.ToString();
					values[25] = rec.MSheet_Size.ToString();
					// MV chooses the main-variety column. If it is empty, FenmenixLib is asked
					// about rec.Fenmenix and the BoolToYN result is stored. "0" is stored
					// unchanged, and any other text, for example "1", stores entry 4157, the same
					// string used as the non-null Bool default.
					if (rec.MV.Length == 0)
						values[36] = Common.BoolToYN(sl.IsMainVariety(rec.Fenmenix));
					else
						if (rec.MV.Equals("0"))
							values[36] = "0";
						else
							values[36] = Embedded.StringTable.GetString(4157);
					values[35] = rec.NH.ToString();
					values[40] = Common.BoolToYN(rec.NO_NHV);
					values[16] = rec.PB_Used_Value.ToString();
					values[11] = rec.Perf;
					values[37] = rec.QTY_Issued.ToString();
					values[2] = rec.Fenmenix;
					values[33] = rec.Wid.ToString();
					values[8] = rec.Year;
					values[4] = rec.Alt_Cat1;
					values[5] = rec.Alt_Cat2;
					values[6] = rec.Alt_Cat3;
					values[7] = rec.Alt_Cat4;
					// Column 1 gets the same string-table entry for every record, and column 41
					// gets the SeriesSurchargeXML the caller passed in.
					values[1] = Embedded.StringTable.GetString(18266);
					values[41] = SeriesSurchargeXML;
					// LoadRecord receives the list alongside fieldIndexes; a false result stops
					// the import at this record.
					if (!database.LoadRecord(fieldIndexes, values))
					{
						throw new System.Exception(database.ErrorMessage);
					}

					currentRecord = store.ReadInteger();
				}

				database.EndLoad();

				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Total Records:" + j.ToString());
			}
			catch (System.Exception e)
			{
				// The catch records the failing record number and ends the load, so the caller
				// only needs to check the bool result and lastError.
				lastError = Embedded.StringTable.GetString(71564) + Convert.ToString(currentRecord) + " -" + e.Message;
				database.EndLoad();

			}
			return (lastError.Length == 0);
		}
	}
}
