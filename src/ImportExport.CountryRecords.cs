/*
 * Loads records read one after another from a DataStore stream into database tables, using a
 * StartLoad, LoadRecord, EndLoad cycle per table. Each import method opens a load on one table and
 * gets its field names and type indexes. It then reads records, fills a values list sized to the
 * field count, and passes the list to LoadRecord. Any exception, including one raised for
 * cancelRequested, is caught and turned into lastError text that includes currentRecord, and the
 * load is ended; each method returns true only when lastError stayed empty. LoadLabels builds a
 * fixed set of label entries from master fields and control overrides, or takes a supplied list,
 * and writes them the same way. FindKeyIndex is a binary search over logLines.
 */
using System;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System.Windows.Forms;

using Xceed.Zip;
using Xceed.FileSystem;

using Embedded;


namespace SyvoTo
{
	public partial class ImportExport
	{
		#region Load Data

		/// <summary>
		/// Each record in the stream is an integer followed by three strings. The strings go to
		/// columns 0, 2 and 1 in read order, and a timestamp goes to column 3, so the table needs
		/// at least four fields or the indexed assignment throws and is reported as an error.
		/// </summary>
		private bool ImportStandardRecords(DataStore mzstore)
		{
			// Cleared first because the return value depends only on whether this text is still
			// empty at the end.
			lastError = string.Empty;
			currentRecord		= 0;
			int j;
			int recordCount = 0;

			try
			{
				// Send a event to notify the operation has started...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(71635));

				// Checked before StartLoad so no load is begun on a closed database; the throw
				// lands in the catch, which still calls EndLoad.
				if (! database.Opened)
				{
					throw new Exception(StringTable.GetString(26237));
				}

				if (! database.StartLoad(StringTable.GetString(44193)))
				{
					throw new Exception(database.ErrorMessage);
				}

				// Only the count of this list is used, to size each values list; the type indexes
				// fetched next are what LoadRecord receives.
				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(StringTable.GetString(44193), fieldNames);

				List<int> fieldTypesIndex = new List<int>();
				database.DBGetFieldIndexes(StringTable.GetString(44193), fieldTypesIndex);

				List<string> values = new List<string>();

				// Read the first record...
				currentRecord = mzstore.ReadInteger();
				// The leading integer is both the record number and the continuation flag: a
				// stream of 1, three strings, 2, three strings, 0 loads two records and stops at
				// the 0. Progress is reported when that stream number, not recordCount, is a
				// multiple of 100.
				while (currentRecord > 0)
				{
					recordCount++;
					// Rebuilt on each pass so every field starts as an empty string; columns not
					// set below are loaded empty.
					values.Clear();
					j = 0;

					while (j < fieldNames.Count)
					{
						values.Add(string.Empty);
						j++;
					}

					// Update Statics
					if ((currentRecord % 100) == 0)
						indicateProgress(currentRecord, StringTable.GetString(44216));

					// Cancel...
					if (cancelRequested)
					{
						// Cancellation is raised as an exception so the shared catch ends the load
						// and reports the record number; records already passed to LoadRecord are
						// not removed here.
						throw new Exception(StringTable.GetString(70688));
					}

					// The assignment order must follow the stream layout: the second string read
					// goes to column 2 and the third goes to column 1.
					values[0] = mzstore.ReadEString();
					values[2] = mzstore.ReadEString();
					values[1] = mzstore.ReadEString();

                    // Import time, formatted with a pattern taken from StringTable, not a value
                    // read from the stream.
                    values[3] = DateTime.Now.ToString(StringTable.GetString(17376));

					// Load the data into the table...
					if (! database.LoadRecord(fieldTypesIndex, values))
					{
						throw new Exception(database.ErrorMessage);
					}

					// Get the next record...
					currentRecord = mzstore.ReadInteger();
				}

				database.EndLoad();

				// Send a event to notify the operation has Stopped...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(68152) + recordCount.ToString());
			}
			catch(Exception cerx)
			{
				// Error message...
				lastError = StringTable.GetString(71690) + Convert.ToString(currentRecord) + StringTable.GetString(1014) + cerx.Message;

				//End the operation...
				database.EndLoad();
			}

			// True only when no exception reached the catch.
			return lastError.Length == 0;
		}



		/// <summary>
		/// Each record is a marker integer, a short, three strings and three decimals. Column 1
		/// gets a fixed StringTable text and column 8 gets a timestamp, so the table needs at least
		/// nine fields.
		/// </summary>
		private bool ImportPricedRecords(DataStore mzstore)
		{
			lastError = string.Empty;
			currentRecord		= 0;
			int j;
			int recordCount = 0;

			try
			{
				// Send a event to notify the operation has started...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(71737));

				if (! database.Opened)
				{
					throw new Exception(StringTable.GetString(26237));
				}

				if (! database.StartLoad(StringTable.GetString(44157)))
				{
					throw new Exception(database.ErrorMessage);
				}

				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(StringTable.GetString(44157), fieldNames);

				List<int> fieldTypesIndex = new List<int>();
				database.DBGetFieldIndexes(StringTable.GetString(44157), fieldTypesIndex);

				List<string> values = new List<string>();

				// Read the first record...
				currentRecord = mzstore.ReadInteger();
				while (currentRecord > 0)
				{
					recordCount++;
					values.Clear();
					j = 0;

					while (j < fieldNames.Count)
					{
						values.Add(string.Empty);
						j++;
					}

					// Update Statics
					if ((currentRecord % 100) == 0)
						indicateProgress(currentRecord, StringTable.GetString(71770));

					// Cancel...
					if (cancelRequested)
					{
						throw new Exception(StringTable.GetString(70688));
					}

					// The short is read first but stored in column 2, ahead of the strings that
					// fill columns 0, 3 and 4.
					values[2] = mzstore.ReadShort().ToString();
					values[0] = mzstore.ReadEString();
					values[1] = StringTable.GetString(18266);
					values[3] = mzstore.ReadEString();
					values[4] = mzstore.ReadEString();
                    // The three decimals fill columns 7, 6 and 5 in that order, so the first
                    // decimal read lands in the highest column. decimal.ToString() uses the
                    // current culture, so the separator in the loaded text follows the machine
                    // settings.
                    values[7] = mzstore.ReadDecimal().ToString();
                    values[6] = mzstore.ReadDecimal().ToString();
                    values[5] = mzstore.ReadDecimal().ToString();
					values[8] = DateTime.Now.ToString(StringTable.GetString(17376));

					// Load the data into the table...
					if (! database.LoadRecord(fieldTypesIndex, values))
					{
						throw new Exception(database.ErrorMessage);
					}

					// Get the next record...
					currentRecord = mzstore.ReadInteger();
				}

				database.EndLoad();

				// Send a event to notify the operation has Stopped...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(68152) + recordCount.ToString());

			}
			catch(Exception cerx)
			{
				// Error message...
				lastError = StringTable.GetString(71787) + Convert.ToString(currentRecord) + StringTable.GetString(1014) + cerx.Message;

				//End the operation...
				database.EndLoad();
			}

			return lastError.Length == 0;
		}




		/// <summary>
		/// Has the same record layout as ImportPricedRecords except that it has two decimals,
		/// stored in read order in columns 5 and 6, and the timestamp goes to column 7. The table
		/// needs at least eight fields.
		/// </summary>
		private bool ImportDetailedRecords(DataStore mzstore)
		{
			lastError = string.Empty;
			currentRecord		= 0;
			int j;
			int recordCount			= 0;

			try
			{
				// Send a event to notify the operation has started...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(71834));

				if (! database.Opened)
				{
					throw new Exception(StringTable.GetString(26237));
				}

				if (! database.StartLoad(StringTable.GetString(44121)))
				{
					throw new Exception(database.ErrorMessage);
				}

				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(StringTable.GetString(44121), fieldNames);

				List<int> fieldTypesIndex = new List<int>();
				database.DBGetFieldIndexes(StringTable.GetString(44121), fieldTypesIndex);

				List<string> values = new List<string>();

				// Read the first record...
				currentRecord = mzstore.ReadInteger();
				while (currentRecord > 0)
				{
					recordCount++;
					values.Clear();
					j = 0;

					while (j < fieldNames.Count)
					{
						values.Add(string.Empty);
						j++;
					}

					// Update Statics
					if ((currentRecord % 100) == 0)
						indicateProgress(currentRecord, StringTable.GetString(71867));

					// Cancel...
					if (cancelRequested)
					{
						throw new Exception(StringTable.GetString(70688));
					}

					values[2] = mzstore.ReadShort().ToString();
					values[0] = mzstore.ReadEString();
					values[1] = StringTable.GetString(18266);
					values[3] = mzstore.ReadEString();
					values[4] = mzstore.ReadEString();
					values[5] = mzstore.ReadDecimal().ToString();
					values[6] = mzstore.ReadDecimal().ToString();
					values[7] = DateTime.Now.ToString(StringTable.GetString(17376));

					// Load the data into the table...
					if (! database.LoadRecord(fieldTypesIndex, values))
					{
						throw new Exception(database.ErrorMessage);
					}

					// Get the next record...
					currentRecord = mzstore.ReadInteger();
				}

				database.EndLoad();
				// Send a event to notify the operation has Stopped...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(68152) + recordCount.ToString());

			}
			catch(Exception cerx)
			{
				// Error message...
				lastError = StringTable.GetString(71884) + Convert.ToString(currentRecord) + StringTable.GetString(1014) + cerx.Message;

				//End the operation...
				database.EndLoad();
			}

			return lastError.Length == 0;
		}



		/// <summary>
		/// Loads two tables from one stream in sequence. The first section is count-prefixed and
		/// the second ends at a marker integer, so the first section must be fully read before the
		/// second begins.
		/// </summary>
		private bool ImportTwoPassRecords(DataStore mzstore)
		{
			lastError = string.Empty;
			currentRecord		= 0;
			int j;
			int populationCount		= 0;
			int recordCount			= 0;

			try
			{
				// Send a event to notify the operation has started...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(71931));

				if (! database.Opened)
				{
					throw new Exception(StringTable.GetString(26237));
				}

				if (! database.StartLoad(StringTable.GetString(44005)))
				{
					throw new Exception(database.ErrorMessage);
				}

				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(StringTable.GetString(44005), fieldNames);

				List<int> fieldTypesIndex = new List<int>();
				database.DBGetFieldIndexes(StringTable.GetString(44005), fieldTypesIndex);

				List<string> values = new List<string>();

				// Read the first table, its record count comes first.
				populationCount		= mzstore.ReadInteger();
				// Used as the loop counter so an error message reports the position within the
				// first section.
				currentRecord	= 0;
				while (currentRecord < populationCount)
				{
					values.Clear();
					j = 0;

					while (j < fieldNames.Count)
					{
						values.Add(string.Empty);
						j++;
					}

					// Each first-section entry is an integer followed by a string.
					values[0] = mzstore.ReadInteger().ToString();
					values[1] = mzstore.ReadEString();

					if (! database.LoadRecord(fieldTypesIndex, values))
					{
						throw new Exception(database.ErrorMessage);
					}

					// Get the next record...
					currentRecord++;
				}

				// Close the first load and start the second one
				database.EndLoad();

				if (! database.StartLoad(StringTable.GetString(10271)))
				{
					throw new Exception(database.ErrorMessage);
				}

				database.DBGetFieldNames(StringTable.GetString(10271), fieldNames);

				database.DBGetFieldIndexes(StringTable.GetString(10271), fieldTypesIndex);

				// Read the second table.
				recordCount = 0;
				// From here, currentRecord is again a stream marker: each positive value is
				// followed by a string and an integer, and a value of zero or less stops the loop.
				currentRecord = mzstore.ReadInteger();
				while (currentRecord > 0)
				{
					recordCount++;
					values.Clear();
					j = 0;

					while (j < fieldNames.Count)
					{
						values.Add(string.Empty);
						j++;
					}
					
					// Update Statics
					if ((currentRecord % 100) == 0)
						indicateProgress(currentRecord, StringTable.GetString(71964));

					// Cancel...
					if (cancelRequested)
					{
						throw new Exception(StringTable.GetString(70688));
					}

					values[0] = mzstore.ReadEString();
					values[1] = mzstore.ReadInteger().ToString();

					// Load the data into the table...
					if (! database.LoadRecord(fieldTypesIndex, values))
					{
						throw new Exception(database.ErrorMessage);
					}

					// Get the next record...
					currentRecord = mzstore.ReadInteger();
				}

				database.EndLoad();

				// Send a event to notify the operation has Stopped...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(68152) + recordCount.ToString());

			}
			catch(Exception cerx)
			{
				// Error message...
				lastError = StringTable.GetString(72013) + Convert.ToString(currentRecord) + StringTable.GetString(1014) + cerx.Message;

				//End the operation...
				database.EndLoad();
			}

			return lastError.Length == 0;
		}
		#endregion

		#region UDMaster

		/// <summary>
		/// Writes ten label entries to a table. AltCat1 to AltCat4 take a non-empty control
		/// override or else the master display name. UserCat1 to UserCat4 copy the master display
		/// name into all four name fields. Location and XRef copy all four names from their master
		/// field. If customList is not null, its entries are written instead, but the default list
		/// is still built first, so every master field lookup must succeed either way.
		/// </summary>
		public bool LoadLabels(ref List<Structures.MasterField> masterFields, Structures.ControlData control, List<Structures.LabelData> customList)
		{
			lastError = string.Empty;

			// Null selects the built-in list; an empty but non-null list writes no records.
			bool useCustom = (customList != null);

			Structures.MasterField masterField;
			List<Structures.LabelData> list = new List<Structures.LabelData>();

			try
			{
				#region Setup User Display Names
				Structures.LabelData item;
					// Load the default values...
				int count = 0;
				// Each entry is appended as a default value, read out, edited and written back.
				// When LabelData is a value type, list[count] returns a copy, so the write-back is
				// what stores the edits.
				list.Add(default(Structures.LabelData));
				item = list[count];

				// The returned index is used directly; an out-of-range result throws, and the
				// catch turns it into lastError.
				int index = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_AltCat1, masterFields);
				masterField = masterFields[index];
						
				item.MFI  = SyvoTo.Constants.MFI.UDMaster_AltCat1;
				// A non-empty control text overrides the master display name, and the chosen text
				// is then copied into the short and print names as well.
				if (control.AltCat1.Length > 0)
				{
					item.DisplayName = control.AltCat1;
				}
				else
				{
					item.DisplayName = masterField.DisplayName;
				}
				item.ShortName   = item.DisplayName;
				item.PrintShort  = item.DisplayName;
				item.PrintLong   = item.DisplayName;
				// The post-increment stores at the current index and then advances it, keeping
				// count equal to the index of the next entry to be appended.
				list[count++]    = item;

				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_AltCat2, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_AltCat2;
				if (control.AltCat2.Length > 0)
				{
					item.DisplayName = control.AltCat2;
				}
				else
				{
					item.DisplayName = masterField.DisplayName;
				}
				item.ShortName   = item.DisplayName;
				item.PrintShort  = item.DisplayName;
				item.PrintLong   = item.DisplayName;
				list[count++]    = item;

				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_AltCat3, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_AltCat3;
				if (control.AltCat3.Length > 0)
				{
					item.DisplayName = control.AltCat3;
				}
				else
				{
					item.DisplayName = masterField.DisplayName;
				}
				item.ShortName   = item.DisplayName;
				item.PrintShort  = item.DisplayName;
				item.PrintLong   = item.DisplayName;
				list[count++]    = item;

				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_AltCat4, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_AltCat4;
				if (control.AltCat4.Length > 0)
				{
					item.DisplayName = control.AltCat4;
				}
				else
				{
					item.DisplayName = masterField.DisplayName;
				}
				item.ShortName   = item.DisplayName;
				item.PrintShort  = item.DisplayName;
				item.PrintLong   = item.DisplayName;
				list[count++]    = item;

				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_UserCat1, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_UserCat1;
				item.DisplayName = masterField.DisplayName;
				item.ShortName   = item.DisplayName;
				item.PrintShort  = item.DisplayName;
				item.PrintLong   = item.DisplayName;
				list[count++]    = item;

				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_UserCat2, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_UserCat2;
				item.DisplayName = masterField.DisplayName;
				item.ShortName   = item.DisplayName;
				item.PrintShort  = item.DisplayName;
				item.PrintLong   = item.DisplayName;
				list[count++]    = item;

				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_UserCat3, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_UserCat3;
				item.DisplayName = masterField.DisplayName;
				item.ShortName   = item.DisplayName;
				item.PrintShort  = item.DisplayName;
				item.PrintLong   = item.DisplayName;
				list[count++]    = item;

				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_UserCat4, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_UserCat4;
				item.DisplayName = masterField.DisplayName;
				item.ShortName   = item.DisplayName;
				item.PrintShort  = item.DisplayName;
				item.PrintLong   = item.DisplayName;
				list[count++]    = item;

					// Location
				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_Location, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_Location;
				item.DisplayName = masterField.DisplayName;
				// Unlike the category entries, Location keeps each of the master field's own short
				// and print names.
				item.ShortName   = masterField.ShortName;
				item.PrintShort  = masterField.PrintShort;
				item.PrintLong   = masterField.PrintLong;
				list[count++]    = item;

					// CrossRef
				list.Add(default(Structures.LabelData));
				item = list[count];
				index            = SyvoTo.Common.FindMasterField(SyvoTo.Constants.MFI.UDMaster_XRef, masterFields);
				masterField      = masterFields[index];
				item.MFI         = SyvoTo.Constants.MFI.UDMaster_XRef;
				item.DisplayName = masterField.DisplayName;
				item.ShortName   = masterField.ShortName;
				item.PrintShort  = masterField.PrintShort;
				item.PrintLong   = masterField.PrintLong;
				// No increment here, so count ends at 9 while the list holds ten entries; count is
				// not used again.
				list[count]      = item;
				#endregion

				#region Open and Clear the Table
				// Prepare the database to accept the data...
				if (! database.Opened)
				{
					throw new Exception(StringTable.GetString(26237));
				}

				if (! database.StartLoad(StringTable.GetString(43472)))
				{
					throw new Exception(database.ErrorMessage);
				}

				List<string> fieldNames = new List<string>();
				database.DBGetFieldNames(StringTable.GetString(43472), fieldNames);

				List<int> fieldTypesIndex = new List<int>();
				database.DBGetFieldIndexes(StringTable.GetString(43472), fieldTypesIndex);

				List<string> values = new List<string>();

				// Send the records to the DB...
				if (useCustom)
				{
					// Reused as the list index, so an error message shows the position within the
					// list being written.
					currentRecord = 0;
					while (currentRecord < customList.Count)
					{
						values.Clear();
						int j = 0;
						while (j < fieldNames.Count)
						{
							values.Add(string.Empty);
							j++;
						}

						item = customList[currentRecord];
						// The MFI value is stored as its integer text.
						values[0] = ((int) item.MFI).ToString();
						values[1] = item.DisplayName;
						values[2] = item.ShortName;
						values[3] = item.PrintShort;
						values[4] = item.PrintLong;

						if (! database.LoadRecord(fieldTypesIndex, values))
						{
							throw new Exception(database.ErrorMessage);
						}

						currentRecord++;
					}
				}
				else
				{
					currentRecord = 0;
					while (currentRecord < list.Count)
					{
						values.Clear();
						int j = 0;
						while (j < fieldNames.Count)
						{
							values.Add(string.Empty);
							j++;
						}

						// The columns are mapped the same way as in the custom branch, so both
						// sources produce rows of the same shape.
						item = list[currentRecord];
						values[0] = ((int) item.MFI).ToString();
						values[1] = item.DisplayName;
						values[2] = item.ShortName;
						values[3] = item.PrintShort;
						values[4] = item.PrintLong;

						if (! database.LoadRecord(fieldTypesIndex, values))
						{
							throw new Exception(database.ErrorMessage);
						}

						currentRecord++;
					}
				}

				database.EndLoad();
				#endregion
				// Send a event to notify the operation has Stopped...
				indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, StringTable.GetString(68152) + list.Count.ToString());
			}
			catch(Exception cerx)
			{
				// Error message...
				lastError = StringTable.GetString(72070) + Convert.ToString(currentRecord) + StringTable.GetString(1014) + cerx.Message;

				//End the operation...
				database.EndLoad();
			}

			return (lastError.Length == 0);
		}

		#endregion

		/// <summary>
		/// Binary search over logLines, which has to be sorted in the order String.Compare uses. It
		/// returns the index of an exact match or -1. With an empty list, r starts at -1, the loop
		/// is skipped and -1 is returned.
		/// </summary>
		private int FindKeyIndex(string partString)
		{
			int l = 0;
			int r = logLines.Count - 1;
			int m = 0;
			while (l <= r)
			{
				m = (l + r)/2;
				// A negative result means the key sorts before the middle entry, so the upper half
				// is dropped; a positive result drops the lower half.
				int cmp = String.Compare(partString, logLines[m]);
				if (cmp < 0)
					r = m - 1;
				else if (cmp > 0)
					l = m + 1;
				else break;
			}
			// The loop ends either by break on a match or when the bounds cross, and crossed
			// bounds mean no match.
			if (l > r)
			{
				return -1;
			}

			if (String.Compare(logLines[m], partString) == 0)
			{
				return m;
			}
			return -1;
		}

	}
}
