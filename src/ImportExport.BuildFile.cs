/*
 * Turns a text input file into a DataStore output file whose storage type is chosen by the
 * BuildType argument. BuildFile creates the store and finds an identification line near the top of
 * the input, which can also supply the file date. One switch branch then reads the rest of the
 * input line by line and writes typed values through the store's Write methods. Many branches
 * first check a header row against StringTable entries, and most write an integer marker before
 * each record and a zero integer at the end. Any exception becomes lastError, and the partly
 * written output is deleted.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Constants = SyvoTo.Constants;
using Embedded;

namespace SyvoTo
{
	public partial class ImportExport
	{	public bool BuildFile(ImportExport.BuildType type, string inFile, string outFile, List<string> seeds,
			ref List<Structures.Country> countries, bool utf8)
		{	bool retVal = false;
			// Cleared first so a caller reading lastError after a true return sees no message from
			// an earlier call; only the catch block sets it again.
			lastError = string.Empty;

            DataStore hFile = null;
            if (logWriter != null)
            {
                // The log gets the build type, a timestamp and the input and output paths, but
                // only when logWriter is set; a closing line follows after the store is closed,
                // whatever the outcome.
                logWriter.WriteLine(StringTable.GetString(66033) + type.ToString() + StringTable.GetString(25431) + GetTimestamp());
                logWriter.WriteLine(StringTable.GetString(61307) + inFile);
                logWriter.WriteLine(StringTable.GetString(61322) + outFile);
                logWriter.WriteLine();
            }

			// Each build type maps to one DataStore storage type, and at most one of these tests
			// matches; the store gets the output path here but is not created on disk until inside
			// the try block.
			if (type == BuildType.DefaultGrades)
				hFile = new DataStore(outFile, DataStore.StorageType.DefaultGrades);

			if (type == BuildType.Category)
				hFile = new DataStore(outFile, DataStore.StorageType.Category);

			if (type == BuildType.FDCMaker)
				hFile = new DataStore(outFile, DataStore.StorageType.FDCMaker);

            if (type == BuildType.PWLPSL)
                hFile = new DataStore(outFile, DataStore.StorageType.PWL);

			if (type == BuildType.FenmenixTypes)
				hFile = new DataStore(outFile, DataStore.StorageType.FenmenixTypeRanges);
			
			if (type == BuildType.GradeGroups)
				hFile = new DataStore(outFile, DataStore.StorageType.GradeGroups);

			if (type == BuildType.LicKeys)
				hFile = new DataStore(outFile, DataStore.StorageType.LicKeys);
			
			if (type == BuildType.FeatureKD)
				hFile = new DataStore(outFile, DataStore.StorageType.FeatureKD);
			
			if (type == BuildType.Features)
				hFile = new DataStore(outFile, DataStore.StorageType.Features);

			if (type == BuildType.Volumes)
				hFile = new DataStore(outFile, DataStore.StorageType.Volumes);

			if (type == BuildType.VID_CID)
				hFile = new DataStore(outFile, DataStore.StorageType.VID_CID);
			
			if (type == BuildType.GridFields)
				hFile = new DataStore(outFile, DataStore.StorageType.GridFields);

			if (type == BuildType.WFID)
				hFile = new DataStore(outFile, DataStore.StorageType.WFID);
			
			if (type == BuildType.TextData)
				hFile = new DataStore(outFile, DataStore.StorageType.TextData);

			if (type == BuildType.SQLData)
				hFile = new DataStore(outFile, DataStore.StorageType.SQL);

			if (type == BuildType.ColorGuide)
				hFile = new DataStore(outFile, DataStore.StorageType.ColorGuide);

			if (type == BuildType.H2O)
				hFile = new DataStore(outFile, DataStore.StorageType.WaterMarks);
			
			if (type == BuildType.Envelopes)
				hFile = new DataStore(outFile, DataStore.StorageType.Envelopes);
			
			if (type == BuildType.Dealers)
				hFile = new DataStore(outFile, DataStore.StorageType.Dealers);
			
			if (type == BuildType.TipsOfDay)
				hFile = new DataStore(outFile, DataStore.StorageType.TipsOfDay);

			if (type == BuildType.QuickHelp)
				hFile = new DataStore(outFile, DataStore.StorageType.QuickHelp);

			if (type == BuildType.HelpXRef)
				hFile = new DataStore(outFile, DataStore.StorageType.HelpXRef);

			if (type == BuildType.LineItemMasterFields)
				hFile = new DataStore(outFile, DataStore.StorageType.LineItemMaster);

			// SetVec gets the class's encryptionKey and initVector before the store is created and
			// before any value is written.
			hFile.SetVec(encryptionKey, initVector, true);
			int i;
			StreamReader reader=null;

			// Counts input lines consumed, or in some branches only accepted records. lastError
			// reports it when an exception is caught, and many branches also write it as the
			// marker before each record.
			int currentRecord = 0;
			int start = 0;
			Structures.Country country;
			int pos;
            string str, upperStr;
			string[] arrString, items;
			int j;
            string exStr;
			string[] w;
			int x;
			bool found = false;
			// Holds the numeric column keys parsed from the header in the Volumes, Features and
			// VID_CID branches, in column order, so slotKeys[i - 1] belongs to data column i.
			List<short> slotKeys = new List<short>();
			short id, id2, countryID, rev;
			// Collects composed key strings in Features and VID_CID so each key is kept once
			// across the whole input, in first-seen order.
			List<string> CartridgeKeys = new List<string>();
            string keyString = string.Empty;
			// saveFileDate keeps the time of the call unless the identification line gives a date
			// through Common.ValYMonD; SetDate stamps it on the store at the end.
			DateTime fileDate=DateTime.Now;
			DateTime saveFileDate = fileDate;
			
			string dataEntryDate;
			List<string> lines;
			string[] headers;
			string item;
			Constants.TableSource gridFieldTable;
			Stamp.FieldsFDC fdcField = Stamp.FieldsFDC.Comments;
			Stamp.FieldsGRD gradeDataField = Stamp.FieldsGRD.DisplayName;
			Stamp.FieldsPNB pnbField = Stamp.FieldsPNB.NetBuy;
			Stamp.FieldsPNC pncField = Stamp.FieldsPNC.NetBuy;
			Stamp.FieldsPSL pslField = Stamp.FieldsPSL.Grade;
			Stamp.FieldsPWL pwlField = Stamp.FieldsPWL.BuyQty;
			bool fFound;
			string tStr;
			System.Text.StringBuilder builder;
            string tag, formTag;
            bool fText, fTextForm;
			List<Structures.QHData> qhLines;
			int formTagStart;
			Structures.QHData x1;
			int qhStart, qhStop;
			short y;
			double d;
			Constants.TableSource tSrc;
			Constants.FieldType fldType;
			Constants.FieldClass fldClass;
			Constants.FieldRender fldRend;
			Dealer xD;

			try
			{	if (!File.Exists(inFile)) throw new Exception(StringTable.GetString(61443) + inFile + StringTable.GetString(21));

				// Any existing output is removed before creation; if it cannot be removed, the
				// build stops here and the catch block reports the message.
				if (!Common.SafeDelete(outFile)) throw new Exception(StringTable.GetString(61339) + outFile + StringTable.GetString(61364));
				
				// Create the Database
				if (type == BuildType.QuickHelp)
				{	if (!hFile.Create(true, false)) throw new Exception(hFile.ErrorMessage);
				}
				else if (!hFile.Create(true)) throw new Exception(hFile.ErrorMessage);	

				// Create a stream for the file.
				if (utf8) reader = new StreamReader(inFile, Encoding.UTF8);
					else reader = new StreamReader(inFile, Encoding.GetEncoding(1252));

				// Scans forward to the identification line. Blank lines and lines starting with
				// StringTable entry 3721 are skipped, and the first other line must start with
				// entry 3724 or the build fails. Peek returns -1 at end of stream, so the loop
				// ends there; it also stops if the next character is a NUL, because Peek then
				// returns 0.
				while (reader.Peek() > 0)
				{	str = reader.ReadLine();
					// Quotes are removed from the trimmed line before the prefix tests, so a
					// quoted identification line is accepted.
					upperStr = Common.RemoveQuotes(str.Trim());
					str = upperStr;
					++currentRecord;
					
					if (str.Length > 0)
					{	if (!str.StartsWith(StringTable.GetString(3721)))
                        {   // Check for compatible file type.
							if (!str.StartsWith(StringTable.GetString(3724))) throw new Exception(StringTable.GetString(66070));
							// Everything after the first 14 characters is taken as the date text
							// and upper-cased before it is compared or parsed.
							exStr = str.Substring(14);

                            upperStr = exStr.Trim();
							upperStr = upperStr.ToUpper();
							exStr = upperStr;

							// When the text starts with entry 66117 no date is parsed and
							// saveFileDate keeps its default; otherwise text that Common.ValYMonD
							// rejects ends the build.
							if (!exStr.StartsWith(StringTable.GetString(66117)))
							{	if (!Common.ValYMonD(exStr, out dataEntryDate, out saveFileDate))
									throw new Exception(StringTable.GetString(66124));
							}

                            // The line after the identification line is read and discarded without
                            // being counted. If the input ends before any identification line, the
                            // branch below starts with the reader already at the end.
                            reader.ReadLine();
							break;
						}
					}
				}

				// Only the branch for the requested type runs. found is still false when each
				// branch starts, because nothing above sets it; TipsOfDay resets it anyway.
				switch (type)
				{	
#region Default Grades
					// Default grades: a 13-column header must match the expected names in order.
					// After that, each data row with at least 13 tab-separated fields becomes one
					// record preceded by its line number.
					case BuildType.DefaultGrades:
                        upperStr = reader.ReadLine();
					    arrString = upperStr.Split('\t');
						++currentRecord;

						headers = new string[] { StringTable.GetString(20782), StringTable.GetString(63860), StringTable.GetString(63881),
							StringTable.GetString(63910), StringTable.GetString(63937), StringTable.GetString(63958), StringTable.GetString(63973),
							StringTable.GetString(63988), StringTable.GetString(64011), StringTable.GetString(20994), StringTable.GetString(64026),
							StringTable.GetString(64045), StringTable.GetString(64062) };

						// Verify column order
						for (i = 0; i < 13; ++i)
						{   if (found) break;	
                            // The header check stops at the first mismatch: found becomes true and
                            // the test at the top of the next pass breaks out. A header with fewer
                            // than 13 fields throws IndexOutOfRangeException, which the catch
                            // block reports like any other failure.
                            arrString[i] = Common.RemoveQuotes(arrString[i].Trim());
                            found = arrString[i] != headers[i];
						}
                    	if (found) throw new Exception(StringTable.GetString(61794));

                        while (reader.Peek() > 0)
                        {   upperStr = reader.ReadLine();
                            str = upperStr;
                            ++currentRecord;
                            // Blank lines are still counted, so currentRecord keeps matching the
                            // input line number.
                            if (str.Trim().Length == 0) continue;
                            arrString = str.Split('\t');

                            // Rows with fewer than 13 fields are skipped without a log entry, and
                            // fields after the 13th are ignored. Data fields are split but not
                            // unquoted or trimmed.
                            if (arrString.Length >= 13)
                            {   hFile.WriteInteger(currentRecord);
                                // Field 0 is written with StringTable entry 64077 in front, and so
                                // is field 6 when it is non-empty. An empty field 6 is written as
                                // an empty string without the prefix.
                                hFile.WriteEString(StringTable.GetString(64077) + arrString[0]);
                                hFile.WriteEString(arrString[1]);
                                hFile.WriteEString(arrString[2]);
                                hFile.WriteEString(arrString[3]);
                                // short.Parse throws on non-numeric or out-of-range text. For
                                // example, 40000 exceeds 32767 and raises OverflowException, which
                                // fails the whole build and deletes the output.
                                hFile.WriteShort(short.Parse(arrString[4]));
                                hFile.WriteShort(short.Parse(arrString[5]));

                                if (arrString[6].Length > 0) hFile.WriteEString(StringTable.GetString(64077) + arrString[6]);
									else hFile.WriteEString(arrString[6]);

                                // Field 7 is converted by Common.TranslatePrice and then narrowed
                                // to a single byte.
                                hFile.WriteByte((byte)Common.TranslatePrice(arrString[7]));
								// Flag columns 8, 11 and 12 are true only for an exact,
								// case-sensitive match with entry 4066; any other text, including
								// an empty field, writes false.
								hFile.WriteBool(arrString[8].Equals(StringTable.GetString(4066)));
								hFile.WriteShort(short.Parse(arrString[9]));
								hFile.WriteShort(short.Parse(arrString[10]));
								hFile.WriteBool(arrString[11].Equals(StringTable.GetString(4066)));
								hFile.WriteBool(arrString[12].Equals(StringTable.GetString(4066)));
							}
                        }

                        // A zero integer ends the list. Markers written in this branch are line
                        // numbers of at least 1, so the end cannot be mistaken for a record.
                        hFile.WriteInteger(0);
						break;
#endregion

#region Category
					// Category, FDCMaker and PWLPSL share one layout with no header row: each
					// non-empty line, trimmed and unquoted, is written as a single string after
					// its line number.
					case BuildType.Category:
					case BuildType.FDCMaker:
					case BuildType.PWLPSL:
                        while (reader.Peek() > 0)
                        {   upperStr = reader.ReadLine();
                            str = Common.RemoveQuotes(upperStr.Trim());
                            upperStr = str;
                            ++currentRecord;

                            if (upperStr.Length > 0)
                            {
                                hFile.WriteInteger(currentRecord);
                                hFile.WriteEString(upperStr);
                            }
                        }

                        hFile.WriteInteger(0);
						break;
#endregion

#region GradeGroup
					// Grade groups: header columns from index 1 on become group labels, each
					// prefixed with entry 64077. Empty header cells are not added to lines, so
					// lines[i - 1] lines up with data column i as long as no earlier header cell
					// is empty.
					case BuildType.GradeGroups:
						upperStr = reader.ReadLine();
                        ++currentRecord;
                        
                        arrString = upperStr.Split('\t');
						items = arrString;
						lines = new List<string>();
						
						i = 1;
						while (i < items.Length)
						{	str = Common.RemoveQuotes(items[i].Trim());
							if (str.Length > 0) lines.Add(StringTable.GetString(64077) + str);
							++i;
						}

                        while (reader.Peek() > 0)
                        {	upperStr = reader.ReadLine();
                            ++currentRecord;

                            if (upperStr.Trim().Length == 0) continue;
							arrString = upperStr.Split('\t');

                            // Every data row needs at least lines.Count + 1 fields or indexing
                            // throws. Field 0 is written as is; for the other columns, the label
                            // is written only when the cell equals entry 66181. Example: labels
                            // [L1, L2] with the second cell matching and the third empty writes
                            // field 0, then L1.
                            for (i = 0; i < lines.Count + 1; ++i)
							{	str = Common.RemoveQuotes(arrString[i].Trim());

                                if (i == 0) hFile.WriteEString(str);
                                else if (str.Equals(StringTable.GetString(66181))) hFile.WriteEString(lines[i - 1]);
							}

                            // Each row is closed with the string in entry 66184 instead of an
                            // integer marker, and after the loop entry 66195 closes the whole
                            // list.
                            hFile.WriteEString(StringTable.GetString(66184));
						}

                        hFile.WriteEString(StringTable.GetString(66195));
						break;
#endregion

#region Fenmenix Types
					// Fenmenix types: a four-column header must match. Each non-blank row then
					// writes its line number and four unquoted strings.
					case BuildType.FenmenixTypes:
                        upperStr = reader.ReadLine();
                        str = upperStr;
                        arrString = str.Split('\t');
						items = arrString;
                        ++currentRecord;

						headers = new string[] { StringTable.GetString(66204), StringTable.GetString(8563),
							StringTable.GetString(66219), StringTable.GetString(66228) };
						
						for (i = 0; i < 4; ++i)
						{   if (found) break;
							arrString[i] = Common.RemoveQuotes(arrString[i].Trim());
							found = arrString[i] != headers[i];
						}
                    	if (found) throw new Exception(StringTable.GetString(61794));

                        while (reader.Peek() > 0)
                        {   upperStr = reader.ReadLine();
                            str = upperStr;
                            ++currentRecord;
                            if (str.Trim().Length == 0) continue;
							hFile.WriteInteger(currentRecord);
                            arrString = str.Split('\t');

                            for (i = 0; i < 4; ++i)
                            {   str = Common.RemoveQuotes(arrString[i].Trim());
                                // An empty cell is logged by its column index but still written. A
                                // non-blank row with fewer than four fields throws when the
                                // missing cell is indexed.
                                if (str.Length == 0) LogText(StringTable.GetString(61839) + i.ToString());
								hFile.WriteEString(str);
                            }                            
                        }

						hFile.WriteInteger(0);
						break;
#endregion

#region Product Keys
					// Product keys: there is no header row. Every line with at least two tab
					// fields writes a record; here currentRecord counts accepted records, not
					// input lines, and empty key parts are logged but still written.
					case BuildType.LicKeys:
						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;
							arrString = str.Split('\t');

							if (arrString.Length >= 2)
							{	++currentRecord;
								hFile.WriteInteger(currentRecord);

								for (i = 0; i < 2; ++i)
								{	str = Common.RemoveQuotes(arrString[i].Trim());
									if (str.Length == 0) LogText(StringTable.GetString(66233));
									hFile.WriteEString(str);
								}
							}
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region Feature Mismatch
					case BuildType.FeatureKD:
						// The first line after the identification block is read as a header and
						// not checked.
						upperStr = reader.ReadLine();
						++currentRecord;

						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							++currentRecord;
							str = upperStr;
							items = str.Split('\t');

							if (items.Length >= 2)
							{	for (j = 0; j < items.Length; ++j) items[j] = Common.RemoveQuotes(items[j]).Trim();
								if (!items[1].Equals(StringTable.GetString(1011)))
								{	hFile.WriteInteger(1);

									for (j = 0; j < items.Length; ++j)
									{	str = Common.RemoveQuotes(items[j].Trim());
										if (str.Length == 0) LogText(StringTable.GetString(66233));

										if (j == 0)
										{	id = short.Parse(str);
											hFile.WriteShort(id);
											hFile.WriteEString(seeds[id - 1]);
										}

										if (j == 1) hFile.WriteEString(str);
									}
								}
							}
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region Volumes
				// Volumes: header column 0 must equal entry 66589, and the first column equal to
				// entry 66401 ends the key columns; its index becomes start. Each cell in columns
				// 1 to start - 1 holds a number before a colon, which becomes that column's key.
				// Example: with the end marker at index 3 and key cells 5:a and 7:b, start = 3 and
				// slotKeys = [5, 7].
				case BuildType.Volumes:
						slotKeys.Clear();
						upperStr = reader.ReadLine();
						str = upperStr;
						items = str.Split('\t');
						if (items.Length < 3) throw new Exception(StringTable.GetString(66370));
						start = 0;
						for (i = 0; i < items.Length; ++i)
						{	items[i] = Common.RemoveQuotes(items[i]).Trim();
							if (items[i].Equals(StringTable.GetString(66401)))
							{	start = i;
								break;
							}
						}

						// start stays 0 when no end marker is found; a marker in column 0 also
						// leaves it at 0. Both cases are treated as a malformed header.
						if (start == 0) throw new Exception(StringTable.GetString(61794));
						if (!items[0].Equals(StringTable.GetString(66589))) throw new Exception(StringTable.GetString(61794));

						// Load volume key values.
						for (i = 1; i < start; ++i)
						{	arrString = items[i].Split(':');
							if (arrString.Length < 2) throw new Exception(StringTable.GetString(61794));
							id = short.Parse(arrString[0]);
							pos = slotKeys.IndexOf(id);
							// A key repeated in two header columns stops the build, so each key
							// belongs to exactly one column.
							if (pos >= 0) throw new Exception(StringTable.GetString(66416));
							slotKeys.Add(id);
						}
						
						++currentRecord;

						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;
							++currentRecord;
							items = str.Split('\t');
							
							// Rows need at least slotKeys.Count + 2 fields, one more than the
							// marker index; shorter rows are skipped silently. Column 0 is the row
							// id and is parsed without unquoting.
							if (items.Length >= slotKeys.Count + 2)
							{	id = short.Parse(items[0]);
								// A zero or negative id is logged, but the row is still written.
								if (id <= 0) LogText(StringTable.GetString(66602));

								for (i = 1; i < start; ++i)
								{	items[i] = Common.RemoveQuotes(items[i]).Trim();
									// Each non-empty key cell becomes its own record: 1, the
									// column's key, the row id and the cell text. With slotKeys =
									// [5, 7], a row of 12, x and an empty cell writes only (1, 5,
									// 12, x).
									if (items[i].Length > 0)
									{	hFile.WriteInteger(1);

										hFile.WriteShort(slotKeys[i - 1]);
										hFile.WriteShort(id);
										hFile.WriteEString(items[i]);
									}
								}
							}
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region Features
					// Features: the header is scanned as in Volumes, but column 0 must equal entry
					// 61598. Data rows need only slotKeys.Count + 1 fields, which equals the
					// marker index.
					case BuildType.Features:
						slotKeys.Clear();
						upperStr = reader.ReadLine();
						str = upperStr;
						items = str.Split('\t');
						if (items.Length < 2) throw new Exception(StringTable.GetString(66370));
						start = 0;
						
						for (i = 0; i < items.Length; ++i)
						{	items[i] = Common.RemoveQuotes(items[i]).Trim();
							if (items[i].Equals(StringTable.GetString(66401)))
							{	start = i;
								break;
							}
						}

						if (start == 0) throw new Exception(StringTable.GetString(61794));
						if (!items[0].Equals(StringTable.GetString(61598))) throw new Exception(StringTable.GetString(61794));

						// Load condition key values.
						for (i = 1; i < start; ++i)
						{	arrString = items[i].Split(':');
							if (arrString.Length < 2) throw new Exception(StringTable.GetString(61794));
							id = short.Parse(arrString[0]);
							pos = slotKeys.IndexOf(id);
							if (pos >= 0) throw new Exception(StringTable.GetString(66416));
							slotKeys.Add(id);
						}

						++currentRecord;

                        while (reader.Peek() > 0)
                        {   upperStr = reader.ReadLine();
                            str = upperStr;
                            ++currentRecord;
                            items = str.Split('\t');

                            if (items.Length >= slotKeys.Count + 1)
                            {   items[0] = Common.RemoveQuotes(items[0]).Trim();
                                // Column 0 names a country, which Common.GetCountry looks up in
                                // the countries list passed by ref; an unknown name ends the
                                // build, and the message includes that name.
                                pos = Common.GetCountry(items[0], countries);

								if (pos < 0) throw new Exception(StringTable.GetString(66479) + items[0]);
                                country = countries[pos];
								countryID = (short)country.CountryID;

								for (i = 1; i < start; ++i)
								{	items[i] = Common.RemoveQuotes(items[i]).Trim();
									if (items[i].Length > 0)
									{	w = items[i].Split(',');
										for (j = 0; j < w.Length; ++j)
										{	upperStr = w[j].Trim();
											upperStr = upperStr.ToUpper();
											item = upperStr;

											if (item.Equals(StringTable.GetString(66550)))
												tag = StringTable.GetString(66553) + slotKeys[i - 1].ToString() + StringTable.GetString(66558);
											else if (item.Equals(StringTable.GetString(3124)))
												tag = StringTable.GetString(66567) + slotKeys[i - 1].ToString() + StringTable.GetString(1014) +
													countryID.ToString() + StringTable.GetString(66572);
											else tag = StringTable.GetString(66577) + slotKeys[i - 1].ToString() + StringTable.GetString(66582) +
													short.Parse(item).ToString();

											// The composed tag decides whether a record was
											// already written. Only kind-2 tags include the
											// country, so the same kind-0 or kind-1 token under
											// the same key is written once for the whole file.
											// Example: key 5 with token 17 in rows for two
											// countries produces one record.
											x = CartridgeKeys.IndexOf(tag);
											if (x < 0)
											{	hFile.WriteInteger(1);
												CartridgeKeys.Add(tag);
												// Each new record is 1, the key, a kind byte (0, 1
												// or 2), the country ID or 0, the token number or 0,
												// and the revision Common.GetRev returns for the
												// key.
												rev = Common.GetRev(slotKeys[i - 1]);
												if (item.Equals(StringTable.GetString(66550)))
												{	hFile.WriteShort(slotKeys[i - 1]);
													hFile.WriteByte(0);
													hFile.WriteShort(0);
													hFile.WriteShort(0);
													hFile.WriteShort(rev);
												}else if (item.Equals(StringTable.GetString(3124)))
												{	hFile.WriteShort(slotKeys[i - 1]);
													hFile.WriteByte(2);
													hFile.WriteShort(countryID);
													hFile.WriteShort(0);
													hFile.WriteShort(rev);
												}
												else
												{	hFile.WriteShort(slotKeys[i - 1]);
													hFile.WriteByte(1);
													hFile.WriteShort(0);
													// The number is parsed from w[j], which is not
													// trimmed itself; short.Parse accepts surrounding
													// white space under its default number style.
													hFile.WriteShort(short.Parse(w[j]));
													hFile.WriteShort(rev);
												}
											}
										}
									}
								}
							}	
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region VID_CID
					// VID_CID: header and country handling match Features, but tokens are gathered
					// first and written only after the whole input has been read.
					case BuildType.VID_CID:
						slotKeys.Clear();
						upperStr = reader.ReadLine();
						str = upperStr;
						items = str.Split('\t');
						if (items.Length < 2) throw new Exception(StringTable.GetString(66370));

						start = 0;
						for (i = 0; i < items.Length; ++i)
						{	items[i] = Common.RemoveQuotes(items[i]).Trim();
							if (items[i].Equals(StringTable.GetString(66401)))
							{	start = i;
								break;
							}
					
						}

						if (start == 0) throw new Exception(StringTable.GetString(61794));
						if (!items[0].Equals(StringTable.GetString(61598))) throw new Exception(StringTable.GetString(61794));

						// Load filter key values.
						for (i = 1; i < start; ++i)
						{	arrString = items[i].Split(':');
							if (arrString.Length < 2) throw new Exception(StringTable.GetString(61794));
							id = short.Parse(arrString[0]);
							pos = slotKeys.IndexOf(id);
							if (pos >= 0) throw new Exception(StringTable.GetString(66416));
							slotKeys.Add(id);
						}

						++currentRecord;

						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;
							++currentRecord;
							items = str.Split('\t');
							
							if (items.Length >= slotKeys.Count + 1)
							{	items[0] = Common.RemoveQuotes(items[0]).Trim();
								pos = Common.GetCountry(items[0], countries);

								if (pos < 0) throw new Exception(StringTable.GetString(66479) + items[0]);
								country = countries[pos];
								countryID = (short)country.CountryID;

								for (i = 1; i < start; ++i)
								{	items[i] = Common.RemoveQuotes(items[i]).Trim();
									if (items[i].Length > 0)
									{	w = items[i].Split(',');
										for (j = 0; j < w.Length; ++j)
										{	w[j] = w[j].Trim();
											upperStr = w[j].ToUpper();
											item = upperStr;
											// Only numeric tokens count here; the two special
											// tokens are skipped. Each one becomes a key string of
											// country ID, column key and token number joined with
											// entry 1014, stored once in first-seen order.
											if (!item.Equals(StringTable.GetString(3124)) && !item.Equals(StringTable.GetString(66550)))
											{	id = slotKeys[i - 1];
												id2 = short.Parse(w[j]);
												arrString = new string[5];
												arrString[0] = countryID.ToString();
												arrString[1] = StringTable.GetString(1014);
												arrString[2] = id.ToString();
												arrString[3] = StringTable.GetString(1014);
												arrString[4] = id2.ToString();
												keyString = string.Concat(arrString);
												pos = CartridgeKeys.IndexOf(keyString);
												if (pos < 0) CartridgeKeys.Add(keyString);
											}
										}
									}
								}
							}
						}
						
						// Each stored key is split on ':' and written after a marker of 1 as three
						// shorts: country ID, column key and token number.
						for (i = 0; i < CartridgeKeys.Count; ++i)
						{	arrString = CartridgeKeys[i].Split(':');
							hFile.WriteInteger(1);
							hFile.WriteShort(short.Parse(arrString[0]));
							hFile.WriteShort(short.Parse(arrString[1]));
							hFile.WriteShort(short.Parse(arrString[2]));
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region Grid Fields
					// Grid fields: the table and field variables are reset once here and then
					// carry over from row to row. An unknown table name is logged, and the
					// previous row's table (PSL for the first row) is written. An unknown field
					// name is logged, and the last field matched for that table, or its default,
					// is written.
					case BuildType.GridFields:
						gridFieldTable = Constants.TableSource.PSL;
						fdcField = Stamp.FieldsFDC.Comments;
						gradeDataField = Stamp.FieldsGRD.DisplayName;
						pnbField = Stamp.FieldsPNB.NetBuy;
						pncField = Stamp.FieldsPNC.NetBuy;
						pslField = Stamp.FieldsPSL.Grade;
						pwlField = Stamp.FieldsPWL.BuyQty;

						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;

							if (str.Trim().Length != 0)
							{	++currentRecord;
								arrString = str.Split('\t');

								if (arrString.Length >= 2)
								{	hFile.WriteInteger(1);

									for (i = 0; i < 2; ++i)
									{
										str = Common.RemoveQuotes(arrString[i].Trim());
										if (str.Length == 0) LogText(StringTable.GetString(66233));

										if (i == 0)
										{	if (str.Equals(StringTable.GetString(66260))) gridFieldTable = Constants.TableSource.GradeData;
											else if (str.Equals(StringTable.GetString(11634))) gridFieldTable = Constants.TableSource.FDC;
											else if (str.Equals(StringTable.GetString(61688))) gridFieldTable = Constants.TableSource.UDPNC;
											else if (str.Equals(StringTable.GetString(61681))) gridFieldTable = Constants.TableSource.UDPNB;
											else if (str.Equals(StringTable.GetString(9293))) gridFieldTable = Constants.TableSource.PWL;
											else if (str.Equals(StringTable.GetString(9300))) gridFieldTable = Constants.TableSource.PSL;
											else LogText(StringTable.GetString(66267) + str);

											hFile.WriteByte((byte)gridFieldTable);
										}
										else if (gridFieldTable == Constants.TableSource.GradeData)
										{	fFound = false;
											// Field names are matched case-sensitively against the
											// enum member names that ToString returns.
											foreach (Stamp.FieldsGRD xGD in Enum.GetValues(typeof(Stamp.FieldsGRD)))
											{	if (str.Equals(xGD.ToString()))
												{	gradeDataField = xGD;
													fFound = true;
													break;
												}
											}

											if (!fFound)
											{	LogText(StringTable.GetString(66318) + str + StringTable.GetString(66347) + gridFieldTable.ToString());
											}

											hFile.WriteByte((byte)gradeDataField);
										}
										else if (gridFieldTable == Constants.TableSource.FDC)
										{	fFound = false;
											foreach (Stamp.FieldsFDC xF in Enum.GetValues(typeof(Stamp.FieldsFDC)))
											{	if (str.Equals(xF.ToString()))
												{	fdcField = xF;
													fFound = true;
													break;
												}
											}

											if (!fFound)
											{	LogText(StringTable.GetString(66318) + str + StringTable.GetString(66347) + gridFieldTable.ToString());
											}

											hFile.WriteByte((byte)fdcField);
										}
										else if (gridFieldTable == Constants.TableSource.UDPNC)
										{	fFound = false;
											foreach (Stamp.FieldsPNC xNC in Enum.GetValues(typeof(Stamp.FieldsPNC)))
											{	if (str.Equals(xNC.ToString()))
												{	pncField = xNC;
													fFound = true;
													break;
												}
											}

											if (!fFound)
											{	LogText(StringTable.GetString(66318) + str + StringTable.GetString(66347) + gridFieldTable.ToString());
											}

											hFile.WriteByte((byte)pncField);
										}
										else if (gridFieldTable == Constants.TableSource.UDPNB)
										{	fFound = false;
											foreach (Stamp.FieldsPNB xNB in Enum.GetValues(typeof(Stamp.FieldsPNB)))
											{	if (str.Equals(xNB.ToString()))
												{	pnbField = xNB;
													fFound = true;
													break;
												}
											}

											if (!fFound) LogText(StringTable.GetString(66318) + str + StringTable.GetString(66347) + gridFieldTable.ToString());
											hFile.WriteByte((byte)pnbField);
										}
										else if (gridFieldTable == Constants.TableSource.PWL)
										{	fFound = false;
											foreach (Stamp.FieldsPWL xW in Enum.GetValues(typeof(Stamp.FieldsPWL)))
											{	if (str.Equals(xW.ToString()))
												{	pwlField = xW;
													fFound = true;
													break;
												}
											}

											if (!fFound) LogText(StringTable.GetString(66318) + str + StringTable.GetString(66347) + gridFieldTable.ToString());
											hFile.WriteByte((byte)pwlField);
										}
										else if (gridFieldTable == Constants.TableSource.PSL)
										{	fFound = false;
											foreach (Stamp.FieldsPSL xS in Enum.GetValues(typeof(Stamp.FieldsPSL)))
											{
												if (str.Equals(xS.ToString()))
												{	pslField = xS;
													fFound = true;
													break;
												}
											}

											if (!fFound) LogText(StringTable.GetString(66318) + str + StringTable.GetString(66347) + gridFieldTable.ToString());
											hFile.WriteByte((byte)pslField);
                                        }
									}
								}
							}
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region WFID and SQLData
					// WFID and SQLData have no header row: each non-empty line, unquoted and then
					// trimmed, is stored as one string behind its line number.
					case BuildType.WFID:
					case BuildType.SQLData:
						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							++currentRecord;
							str = Common.RemoveQuotes(upperStr).Trim();

							if (str.Length > 0)
							{	hFile.WriteInteger(currentRecord);
								hFile.WriteEString(str);
							}
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region TextData
					case BuildType.TextData:
						Structures.TextData textData = new Structures.TextData();

						upperStr = reader.ReadLine();
						str = upperStr;
						arrString = str.Split('\t');
						++currentRecord;

						// Text data: the header needs at least seven fields that match the
						// expected names exactly, compared without trimming or unquoting.
						if (arrString.Length < 7) throw new Exception(StringTable.GetString(3800));
						if (arrString[0].Equals(StringTable.GetString(3847)) && (arrString[1].Equals(StringTable.GetString(3856))) &&
							(arrString[2].Equals(StringTable.GetString(3875))) && (arrString[3].Equals(StringTable.GetString(3890))) &&
							(arrString[4].Equals(StringTable.GetString(3913))) && (arrString[5].Equals(StringTable.GetString(3936))) &&
							(arrString[6].Equals(StringTable.GetString(3957))))
						{	while (ReadTextData(reader, ref textData))
							{	hFile.WriteInteger(1);
								// ReadTextData fills textData and returns false to stop. It
								// receives neither currentRecord nor hFile, so an error inside it
								// is reported with the header's line number. Each record is 1,
								// form, integer tag, tooltip, message, two flags and the image
								// narrowed to a short.
								hFile.WriteEString(textData.Form);
								hFile.WriteInteger(textData.Tag);
								hFile.WriteEString(textData.ToolTip);
								hFile.WriteEString(textData.Message);
								hFile.WriteBool(textData.Country);
								hFile.WriteBool(textData.DataChange);
								hFile.WriteShort((short)textData.Image);
							}
						}
						else
							throw new Exception(StringTable.GetString(3800));

						hFile.WriteInteger(0);
						break;
#endregion

#region Color Guide
					// Color guide: after a four-column header check, each row with at least four
					// fields writes its line number, field 0, a fixed integer and then fields 1 to
					// 3.
					case BuildType.ColorGuide:
						upperStr = reader.ReadLine();
						str = upperStr;
						arrString = str.Split('\t');
						items = arrString;
						++currentRecord;

						headers = new string[] { StringTable.GetString(66641), StringTable.GetString(13355),
							StringTable.GetString(13412), StringTable.GetString(13469) };

						for (i = 0; i < 4; ++i)
						{	if (found) break;	
							arrString[i] = Common.RemoveQuotes(arrString[i].Trim());
							found = arrString[i] != headers[i];
						}

                        if (found) throw new Exception(StringTable.GetString(61794));
						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;
							++currentRecord;
							arrString = str.Split('\t');
							items = arrString;

							if (items.Length >= 4)
							{	hFile.WriteInteger(currentRecord);
								for (i = 0; i < 4; ++i)
								{	items[i] = Common.RemoveQuotes(items[i].Trim());
									if (items[i].Length == 0) LogText(StringTable.GetString(61839) + i.ToString());

									if (i == 0)
									{	hFile.WriteEString(items[i]);
                                        // The constant 3 goes right after the first string and
                                        // before the other three; continue skips the shared write
                                        // below so field 0 is not written twice.
                                        hFile.WriteInteger(3);
                                        continue;
									}

                                    hFile.WriteEString(items[i]);
								}
							}
						}

                        hFile.WriteInteger(0);
						break;
#endregion

#region Watermarks
					// Watermarks: after a two-column header check, each row with at least two
					// fields writes its line number, the country ID for column 0 and the
					// dash-separated marks of column 1.
					case BuildType.H2O:
						upperStr = reader.ReadLine();
						str = upperStr;
						arrString = str.Split('\t');
						items = arrString;
						++currentRecord;

						headers = new string[] { StringTable.GetString(61598), StringTable.GetString(66652) };

						for (i = 0; i < 2; ++i)
						{	if (found) break;	
							arrString[i] = Common.RemoveQuotes(arrString[i].Trim());
							found = arrString[i] != headers[i];
						}

						if (found) throw new Exception(StringTable.GetString(61794));

						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							++currentRecord;
							items = upperStr.Split('\t');

							if (items.Length >= 2)
							{	hFile.WriteInteger(currentRecord);
								for (i = 0; i < 2; ++i)
								{	str = Common.RemoveQuotes(items[i].Trim());
									if (str.Length == 0) LogText(StringTable.GetString(61839) + i.ToString());

									if (i == 0)
									{	pos = Common.GetCountry(str, countries);
										if (pos < 0) throw new Exception(StringTable.GetString(66479) + str);
										country = countries[pos];
										countryID = (short)country.CountryID;
										hFile.WriteShort(countryID);
									}
									else
									{	w = str.Split('-');
										hFile.WriteInteger(w.Length);

										foreach (string mark in w)
										{	if (mark.Length != 4) throw new Exception(StringTable.GetString(66673));
											hFile.WriteEString(mark);
										}
									}
								}
							}
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region Envelopes
					// Envelopes: seven header columns must match. Blank rows are skipped without
					// counting, so currentRecord here numbers the written records and is
					// incremented before it is written.
					case BuildType.Envelopes:
						upperStr = reader.ReadLine();
						str = upperStr;
						items = str.Split('\t');
						arrString = items;
						++currentRecord;

						headers = new string[] { StringTable.GetString(66641), StringTable.GetString(66906), StringTable.GetString(66917),
							StringTable.GetString(66928), StringTable.GetString(13355), StringTable.GetString(13412), StringTable.GetString(13469) };

						for (i = 0; i < 7; ++i)
						{	if (found) break;	
							items[i] = Common.RemoveQuotes(items[i].Trim());
							found = items[i] != headers[i];
						}

                    	if (found) throw new Exception(StringTable.GetString(61794));

                        while (reader.Peek() > 0)
                        {	upperStr = reader.ReadLine();
                            str = upperStr.Trim();
                            if (str.Length == 0) continue;
							items = upperStr.Split('\t');

                            if (items.Length > 0)
                            {	hFile.WriteInteger(++currentRecord);
                                for (i = 0; i < 7; ++i)
								{	str = i >= items.Length ? string.Empty : Common.RemoveQuotes(items[i].Trim());
									if (str.Length == 0 && i == 0) LogText(StringTable.GetString(61839) + i.ToString());
                                    if (str.Equals(StringTable.GetString(66939)) || str.Equals(StringTable.GetString(66181))) str = string.Empty;
                                    hFile.WriteEString(str);
                                }
                            }
                        }

                        hFile.WriteInteger(0);
                        break;
#endregion

#region Tip of the Day
					// Tips of the day: a line starting with entry 67007 opens a tip, and its title
					// is the text after the first five characters. A line starting with entry
					// 67125 closes it. Lines in between are joined with no separator, and lines
					// outside a tip are ignored.
					case BuildType.TipsOfDay:
						builder = new System.Text.StringBuilder();
						tStr = string.Empty;
						found = false;

						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;
							++currentRecord;

							if (str.StartsWith(StringTable.GetString(67007)))
							{	if (found) throw new Exception(StringTable.GetString(67018));
								found = true;
								if (str.Length > 5)
								{	upperStr = str.Substring(5);
									upperStr = upperStr.Trim();
									tStr = upperStr;
								}
								else tStr = string.Empty;
							}
							else if (str.StartsWith(StringTable.GetString(67125)))
							{	if (!found) throw new Exception(StringTable.GetString(67136));
								found = false;
								if (builder.Length == 0) throw new Exception(StringTable.GetString(67167));
								// The marker is the closing line's number, and the builder is then
								// emptied for the next tip. A tip still open when the input ends
								// is not written.
								hFile.WriteInteger(currentRecord);
								hFile.WriteEString(tStr);
								hFile.WriteEString(builder.ToString());
								builder.Length = 0;
							}
							else if (found)	builder.Append(str);
						}

                        hFile.WriteInteger(0);
						break;
#endregion

#region QuickHelp
					// Quick help: entry 67202 opens a form, named by the text from character 7 on,
					// and entry 67566 opens a text block tagged by the text from character 2 on.
					// Entry 67516 closes the block and entry 67334 closes the form. Lines inside
					// both an open form and an open block are collected, each followed by a
					// newline.
					case BuildType.QuickHelp:
						builder = new System.Text.StringBuilder();
						tag = string.Empty;
						formTag = string.Empty;
						fText = false;
						fTextForm = false;
						qhLines = new List<Structures.QHData>();
						formTagStart = 0;
						x1 = new Structures.QHData();
						
						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;
							++currentRecord;

							if (str.StartsWith(StringTable.GetString(67202)))
							{	if (fTextForm) throw new Exception(StringTable.GetString(67217));
								fTextForm = true;
								formTag = (str.Substring(7)).Trim();
								// A new entry is appended and read back at formTagStart. That
								// index matches the new entry because formTagStart only advances
								// when a form closes, and a second form opening throws.
								qhLines.Add(new Structures.QHData());
								x1 = qhLines[formTagStart];
								x1.Form = formTag;
								x1.Tags = new List<string>();
								x1.Text = new List<string>();
							}
							else if (str.StartsWith(StringTable.GetString(67334)))
							{	if (fText) throw new Exception(StringTable.GetString(67353));
								if (!fTextForm) throw new Exception(StringTable.GetString(67414));
								// A form cannot close while a text block is open or before it has
								// any block. The finished x1 is stored back at its index before
								// formTagStart moves on.
								if (x1.Text.Count == 0) throw new Exception(StringTable.GetString(67477) + formTag);
								qhLines[formTagStart++] = x1;
								fTextForm = false;
							}
							else if (str.StartsWith(StringTable.GetString(67516)))
							{	if (!fText) throw new Exception(StringTable.GetString(67527));
								// Tag and text are added together, so Tags and Text stay the same
								// length and index j of one matches index j of the other.
								x1.Tags.Add(tag);
								x1.Text.Add(builder.ToString());
								fText = false;
							}
							else if (str.StartsWith(StringTable.GetString(67566)))
							{	if (fText) throw new Exception(StringTable.GetString(67571));
								fText = true;
								tag = str.Substring(2);
								tag = tag.Trim();
								// The builder is cleared when a block opens, not when it closes.
								builder.Length = 0;
							}
							else if ((fText) && (fTextForm))
							{	builder.Append(str);
								builder.Append(Environment.NewLine);
							}
						}

						// An input with no form ends the build before anything is written to the
						// store.
						if (qhLines.Count == 0) throw new Exception(StringTable.GetString(67682)); 
						// Output layout: a placeholder integer; then, for each form, its block
						// count and tag/text string pairs; then an index with the form count and
						// each name with the position of its blocks. At the end the placeholder is
						// overwritten with the index position so a reader can jump straight to the
						// index.
						qhStart = hFile.Position;
						hFile.WriteInteger(0);

						for (i = 0; i < qhLines.Count; ++i)
						{	x1 = qhLines[i];
							// The store position before a form's data becomes its Offset and is
							// saved back into the list so the index written later can point at it.
							x1.Offset = hFile.Position;
							qhLines[i] = x1;
							hFile.WriteInteger(x1.Tags.Count);

							j = 0;
							while (j < x1.Tags.Count)
							{	hFile.WriteEString(x1.Tags[j]);
								hFile.WriteEString(x1.Text[j]);
								++j;
							}
						}

						qhStop = hFile.Position;
						hFile.WriteInteger(qhLines.Count);

						foreach (Structures.QHData xQ in qhLines)
						{	x1 = xQ;
							hFile.WriteEString(x1.Form);
							hFile.WriteInteger(x1.Offset);
						}

						// Seeking back to qhStart overwrites the placeholder 0 with qhStop; this
						// layout has no trailing zero marker.
						hFile.Position = qhStart;
						hFile.WriteInteger(qhStop);
						break;
#endregion

#region Help Cross Reference
					// Help cross-reference: the header needs four matching names after unquoting
					// and trimming. In data rows, column 3 holds comma-separated keys, and each
					// key writes a record of 1, the key and column 2.
					case BuildType.HelpXRef:
						upperStr = reader.ReadLine();
						str = upperStr;
						items = str.Split('\t');
						++currentRecord;

						for (i = 0; i < items.Length; ++i)
						{	items[i] = Common.RemoveQuotes(items[i]).Trim();
						}

						if (items.Length < 4) throw new Exception(StringTable.GetString(3800));
						if (items[0].Equals(StringTable.GetString(66942)) && items[1].Equals(StringTable.GetString(8563)) &&
							(items[2].Equals(StringTable.GetString(66953))) && (items[3].Equals(StringTable.GetString(66982))))
						{	while (reader.Peek() > 0)
							{	upperStr = reader.ReadLine();
								str = upperStr;
								items = str.Split('\t');

								// Clean up value possibilities.
								for (i = 0; i < items.Length; ++i)
								{	items[i] = Common.RemoveQuotes(items[i]).Trim();
								}
								
								// Rows with fewer than four fields or an empty column 3 write
								// nothing. Split keys are not trimmed again, so a space after a
								// comma stays in the key. Example: keys a,b with column 2 T write
								// (1, a, T) and (1, b, T). currentRecord is not advanced in this
								// loop.
								if (items.Length < 4) continue;
								exStr = items[3].Trim();
								if (exStr.Length > 0)
								{	w = items[3].Trim().Split(',');
									foreach (string x1s in w)
									{	hFile.WriteInteger(1);
										hFile.WriteEString(x1s);
										exStr = items[2].Trim();
										hFile.WriteEString(exStr);
									}
								}
							}
						}
						else throw new Exception(StringTable.GetString(3800));

						hFile.WriteInteger(0);
						break;
#endregion

#region Custom Line Item Master
					// Custom line item master: a 22-column header must match. Rows that are blank
					// or whose first character is ';' are skipped; every other row writes its line
					// number and one typed value per column.
					case BuildType.LineItemMasterFields:
						upperStr = reader.ReadLine();
						str = upperStr;
						arrString = str.Split('\t');
						++currentRecord;

						headers = new string[] { StringTable.GetString(61905), StringTable.GetString(61916), StringTable.GetString(61929),
							StringTable.GetString(61938), StringTable.GetString(61949), StringTable.GetString(61968), StringTable.GetString(61987),
							StringTable.GetString(62012), StringTable.GetString(62035), StringTable.GetString(62058), StringTable.GetString(62079),
							StringTable.GetString(62100), StringTable.GetString(62113), StringTable.GetString(62134), StringTable.GetString(62151),
							StringTable.GetString(62168), StringTable.GetString(62195), StringTable.GetString(62220), StringTable.GetString(62241),
							StringTable.GetString(62264), StringTable.GetString(21131), StringTable.GetString(62285) };

						for (i = 0; i < 22; ++i)
						{	if (found) break;
							arrString[i] = Common.RemoveQuotes(arrString[i].Trim());
							found = arrString[i] != headers[i];
						}

						if (found) throw new Exception(StringTable.GetString(61794));

						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;
							++currentRecord;

							// Skip blank lines.
							if (str.Trim().Length != 0 && str[0] != ';')
							{	arrString = str.Split('\t');
								// A row with fewer than 22 fields is logged before its columns are
								// read.
								if (arrString.Length < 22) LogText(StringTable.GetString(62306));
								hFile.WriteInteger(currentRecord);

								for (i = 0; i < 22; ++i)
								{	str = Common.RemoveQuotes(arrString[i].Trim());
									switch (i)
									{   case 0:
                                        case 15:
									    case 16:
									    case 17:
									    case 18:
                                        case 19:
									    case 20:
									    {   if (str.Length == 0) LogText(StringTable.GetString(62337) + i.ToString() + StringTable.GetString(208));
										    hFile.WriteEString(str);
										    break;
									    }
										// Columns 1, 2, 3 and 8 map names to enum values written
										// as bytes. Unknown names are logged and fall back to
										// UDMaster, Master, Bool and Fixed respectively.
										case 1:
										{   tSrc = Constants.TableSource.UDMaster;
                                            if (str == StringTable.GetString(44946)) tSrc = Constants.TableSource.GTMaster;
                                            else if (str == StringTable.GetString(9895)) tSrc = Constants.TableSource.UDMaster;
                                            else if (str == StringTable.GetString(10125)) tSrc = Constants.TableSource.SDMaster;
                                            else if (str == StringTable.GetString(44005)) tSrc = Constants.TableSource.KeyWord;
                                            else if (str == StringTable.GetString(44193)) tSrc = Constants.TableSource.SpecialInfo;
                                            else if (str == StringTable.GetString(9332)) tSrc = Constants.TableSource.GradeData;
                                            else if (str == StringTable.GetString(8496)) tSrc = Constants.TableSource.Comments;
                                            else if (str == StringTable.GetString(11634)) tSrc = Constants.TableSource.FDC;
                                            else if (str == StringTable.GetString(11534)) tSrc = Constants.TableSource.UDPNB;
                                            else if (str == StringTable.GetString(11434)) tSrc = Constants.TableSource.UDPNC;
                                            else if (str == StringTable.GetString(9300)) tSrc = Constants.TableSource.PSL;
                                            else if (str == StringTable.GetString(9293)) tSrc = Constants.TableSource.PWL;
                                            else LogText(StringTable.GetString(62419) + str);

										    hFile.WriteByte((byte)tSrc);
										    break;
										}
										case 2:
										{   fldType = Constants.FieldType.Master;
										    if (str == StringTable.GetString(20018)) fldType = Constants.FieldType.Custom;
										    else if (str == StringTable.GetString(11634)) fldType = Constants.FieldType.FDC;
										    else if (str == StringTable.GetString(22072)) fldType = Constants.FieldType.Grade;
										    else if (str == StringTable.GetString(62464)) fldType = Constants.FieldType.Master;
										    else if (str == StringTable.GetString(61681)) fldType = Constants.FieldType.PNB;
										    else if (str == StringTable.GetString(61688)) fldType = Constants.FieldType.PNC;
										    else if (str == StringTable.GetString(9300)) fldType = Constants.FieldType.PSL;
										    else if (str == StringTable.GetString(9293)) fldType = Constants.FieldType.PWL;
										    else LogText(StringTable.GetString(62477) + str);

										    hFile.WriteByte((byte)fldType);
										    break;
										}
										case 3:
										{   fldClass = Constants.FieldClass.Bool;
										    if (str == StringTable.GetString(50456)) fldClass = Constants.FieldClass.Bool;
										    else if (str == StringTable.GetString(62518)) fldClass = Constants.FieldClass.Date;
										    else if (str == StringTable.GetString(62527)) fldClass = Constants.FieldClass.Decimal;
										    else if (str == StringTable.GetString(50500)) fldClass = Constants.FieldClass.Double;
										    else if (str == StringTable.GetString(20771)) fldClass = Constants.FieldClass.Image;
										    else if (str == StringTable.GetString(62542)) fldClass = Constants.FieldClass.Int;
										    else if (str == StringTable.GetString(50625)) fldClass = Constants.FieldClass.String;
										    else LogText(StringTable.GetString(62549) + str);
										    hFile.WriteByte((byte)fldClass);
										    break;
										}
										case 4:
										{   if (str == StringTable.GetString(62592)) hFile.WriteByte(0);
										    else if (str == StringTable.GetString(62601)) hFile.WriteByte(1);
										    else if (str == StringTable.GetString(62614)) hFile.WriteByte(2);
										    else LogText(StringTable.GetString(62625) + str);
										    break;
										}
										case 5:
										{   if (str.Length == 0)
										    {   hFile.WriteShort(0);
										        break;
										    }
										    // TryParse sets y to 0 when it fails, so unparsable
										    // text is logged and written as 0; a negative number
										    // such as -3 is logged and written as -3.
										    if (!short.TryParse(str, out y) || y < 0)
										        LogText(StringTable.GetString(62676) + str);
										    hFile.WriteShort(y);
										    break;
										}
										case 6:
										{   hFile.WriteEString(str);
										    break;
										}
										// An empty cell writes 0.0, and a non-negative number
										// writes its parsed value.
										case 7:
										{   if (str.Length == 0) hFile.WriteDouble(0d);
										    else if (!double.TryParse(str, out d) || d < 0d)
										        LogText(StringTable.GetString(62707) + str);
										    else hFile.WriteDouble(d);
										    break;
										}
										case 8:
										{   fldRend = Constants.FieldRender.Fixed;
										    if (str == StringTable.GetString(62742)) fldRend = Constants.FieldRender.Fixed;
										    else if (str == StringTable.GetString(20771)) fldRend = Constants.FieldRender.Image;
										    else if (str == StringTable.GetString(62753)) fldRend = Constants.FieldRender.MultiLine;
										    else if (str == StringTable.GetString(62772)) fldRend = Constants.FieldRender.Truncated;
										    else LogText(StringTable.GetString(62791) + str);
										    hFile.WriteByte((byte)fldRend);
										    break;
										}
										// Flag columns 9 to 14 write false when empty; otherwise
										// Common.Str2Bool converts the text and gets a label that
										// includes the column index.
										case 9:
										case 10:
										case 11:
										case 12:
										case 13:
										case 14:
                                        {   if (str.Length == 0) hFile.WriteBool(false);
										    else hFile.WriteBool(Common.Str2Bool(str, StringTable.GetString(62834) + i.ToString()));
										    break;
										}
										// The last column is parsed like column 5, but an empty
										// cell gets no special case: TryParse fails, so it is
										// logged and written as 0.
										case 21:
										{   if (!short.TryParse(str, out y) || y < 0)
										        LogText(StringTable.GetString(62386) + str);
										    hFile.WriteShort(y);
										    break;
										}
									}
								}
							}
						}

						hFile.WriteInteger(0);
						break;
#endregion

#region Record dealer information.
					// Dealers: after an 11-column header check, each data row fills one pending
					// xD, which is written only when the next data row arrives or the input ends.
					// Lines starting with entry 1017 are comments, added to the pending xD's
					// Comments after StripComment with entry 9378 in front.
					case BuildType.Dealers:
                        xD = new Dealer();
						upperStr = reader.ReadLine();
						str = upperStr;
						arrString = str.Split('\t');
						++currentRecord;

						headers = new string[] { StringTable.GetString(66780), StringTable.GetString(20771), StringTable.GetString(66791),
							StringTable.GetString(66808), StringTable.GetString(66825), StringTable.GetString(66842), StringTable.GetString(66853),
							StringTable.GetString(66860), StringTable.GetString(8496), StringTable.GetString(66871), StringTable.GetString(66886) };

						for (i = 0; i < 11; ++i)
						{	if (found) break;	
							arrString[i] = Common.RemoveQuotes(arrString[i].Trim());
							found = arrString[i] != headers[i];
						}

                        if (found) throw new Exception(StringTable.GetString(61794));
                     
                        xD.Title = string.Empty;
						while (reader.Peek() > 0)
						{	upperStr = reader.ReadLine();
							str = upperStr;
							
							// Blank lines are skipped without counting; currentRecord here counts
							// written dealers, not lines.
							if (str.Trim().Length > 0)
							{	if (str.StartsWith(StringTable.GetString(1017)))
								{	str = str.Trim();
									if (str.Length > 0)
									{	xD.Comments += StringTable.GetString(9378);
										xD.Comments += StripComment(Common.RemoveQuotes(str));
									}

									continue;
								}

                                items = str.Split('\t');
								if (items.Length > 0)
								{	if (xD.Title.Length > 0)
									{	++currentRecord;
										// Before writing, each occurrence of entry 66901 in
										// Comments is replaced with entry 29922.
										xD.Comments = xD.Comments.Replace(StringTable.GetString(66901), StringTable.GetString(29922));
										hFile.WriteInteger(currentRecord);
										hFile.WriteEString(xD.Title);
										hFile.WriteEString(xD.Image);
										hFile.WriteEString(xD.Address1);
										hFile.WriteEString(xD.Address2);
										hFile.WriteEString(xD.Address3);
										hFile.WriteEString(xD.Phone);
										hFile.WriteEString(xD.Fax);
										hFile.WriteEString(xD.Email);
										hFile.WriteEString(xD.Comments);
										hFile.WriteEString(xD.Website);
										hFile.WriteEString(xD.Contact);
										xD.Title = string.Empty;
									}

                                    // Missing trailing fields become empty strings. Field 8
                                    // overwrites Comments, so comment lines only reach the output
                                    // through the data row above them.
                                    for (i = 0; i < 11; ++i)
                                    {   if (i >= items.Length) str = string.Empty;
										else
										{	str = items[i].Trim();
											str = Common.RemoveQuotes(str);
										}

                                        if (str.Length == 0 && i == 0) LogText(StringTable.GetString(61839) + i.ToString());
                                        if (i == 0) xD.Title = str;
                                        if (i == 1) xD.Image = str;
                                        if (i == 2) xD.Address1 = str;
                                        if (i == 3) xD.Address2 = str;
                                        if (i == 4) xD.Address3 = str;
                                        if (i == 5) xD.Phone = str;
                                        if (i == 6) xD.Fax = str;
                                        if (i == 7) xD.Email = str;
                                        if (i == 8) xD.Comments = str;
                                        if (i == 9) xD.Website = str;
										if (i == 10) xD.Contact = str;
                                    }
                                }
                            }
						}

						// Writes the last pending xD, which the loop cannot flush because no later
						// data row follows it.
						if (xD.Title.Length > 0)
						{	++currentRecord;
							xD.Comments = xD.Comments.Replace(StringTable.GetString(66901), StringTable.GetString(29922));
							hFile.WriteInteger(currentRecord);
							hFile.WriteEString(xD.Title);
							hFile.WriteEString(xD.Image);
							hFile.WriteEString(xD.Address1);
							hFile.WriteEString(xD.Address2);
							hFile.WriteEString(xD.Address3);
							hFile.WriteEString(xD.Phone);
							hFile.WriteEString(xD.Fax);
							hFile.WriteEString(xD.Email);
							hFile.WriteEString(xD.Comments);
							hFile.WriteEString(xD.Website);
							hFile.WriteEString(xD.Contact);
						}

						hFile.WriteInteger(0);
						break;
#endregion

					default:
						break;
				}

				// The date from the identification line, or the time of the call, is stamped on
				// the store only after the branch finished without throwing.
				hFile.SetDate(saveFileDate);
				retVal = true;
			}
			catch (Exception ex)
			{	lastError = StringTable.GetString(67755) + inFile + StringTable.GetString(62935) + currentRecord.ToString() +
					StringTable.GetString(25431) + ex.Message;
			}

			// The reader is closed whenever it was opened, whether the build succeeded or not; it
			// starts as null, so failures before opening skip this.
			if (reader != null)
			{	reader.Close();
				reader.Dispose();
				reader = null;
			}

			// The store is closed in both outcomes. On failure the partly written output is then
			// deleted so no incomplete file is left behind.
			hFile.Close();

			if (!retVal) Common.SafeDelete(outFile);

			if (logWriter != null)
			{	logWriter.WriteLine(StringTable.GetString(67798));
				logWriter.WriteLine();
			}

			// True only when the chosen branch ran to its end. False means lastError holds the
			// input path, the record count reached and the exception message.
			return retVal;
		}
	}
}
