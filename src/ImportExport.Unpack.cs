/*
 * Unpacks .ez64 zip archives into a cache folder and reads record streams into database tables.
 * The first UnpackEz64 overload extracts either every entry or only .ez777 entries, then decodes
 * each .ez777 file and maps its lines onto the caller's SyvoToRecord. The second overload empties
 * the cache, extracts everything and decodes each file in place. Each import method follows the
 * same order: check that the database is open, StartLoad a table, fetch its field names and
 * indexes, call LoadRecord once per record, then EndLoad. Failures are caught and reported through
 * lastError and a false return, never as a thrown exception.
 */
using System;
using System.IO;


namespace SyvoTo
{
	public partial class ImportExport
	{

		/// <summary>
		/// Returns true on success; on failure it returns false and leaves the message in
		/// lastError. The caller's files list is cleared first and then filled with the full cache
		/// path of each extracted entry, so the caller can see or clean up what was written. ex1
		/// may already be partly filled when a later step fails.
		/// </summary>
		public bool UnpackEz64(string fileName, string cachePath, bool allFiles, ref Structures.SyvoToRecord ex1, System.Collections.Generic.List<string> files)
		{

			files.Clear();
		  	// Resetting lastError here matters because success is reported through result, and
		  	// callers may read lastError after a true return.
		  	lastError = string.Empty;
			bool result = true;

			try
			{            
				// We have to have a file to unzip it and we need a place to put the files
				if ( !System.IO.File.Exists(fileName) )
					throw new System.Exception("Ez64 file "+fileName+" does not exist!" ); 

				// Both checks come before the archive is opened, so a missing input or cache
				// folder fails without writing anything.
				if ( !System.IO.Directory.Exists(cachePath) )
					throw new System.Exception("Cache directory does not exist! "+cachePath);

				Xceed.Zip.ZipArchive ez64 = new Xceed.Zip.ZipArchive(new Xceed.FileSystem.DiskFile(fileName));

				Xceed.FileSystem.DiskFolder destFolder = new Xceed.FileSystem.DiskFolder(cachePath);

				// Every extracted path below is built from cachePath plus the entry's Name alone,
				// so each entry is expected to land directly in the cache folder.
				Xceed.FileSystem.AbstractFile[] filesInEz64 = ez64.GetFiles(true);

				foreach(Xceed.FileSystem.AbstractFile erows in filesInEz64)
				{
                                                                	//dont copy master data is allfiles flag is false
				  	if ( !allFiles )
					{
						// With allFiles false, only .ez777 entries are extracted, so files ends up
						// holding only those paths.
						if ( Common.GetFileExt(erows.Name).Equals(".ez777") )
						{
							erows.CopyTo(destFolder,true);
							files.Add( System.IO.Path.Combine(cachePath,erows.Name));

						}
					}
					else
					{
						//copy all
						  Xceed.FileSystem.FileSystemItem fsi_coped =  erows.CopyTo(destFolder, true);

						  files.Add( System.IO.Path.Combine(cachePath,erows.Name));
 					}
                       }

				//OK, resolve the custom fields by reading the ex1 file
				{
					// A single decoder instance is reused for every .ez777 file found, with each
					// file loaded into it in turn.
					AGen ez777 = new AGen();
					{

						string h;
						bool found = false;
						// i counts decoded lines and is declared outside the file loop, so it
						// keeps counting if more than one .ez777 file is present.
						int i = 0;

						// CustFields is reset before parsing, so custom fields from an earlier
						// call never carry over into this result.
						if ( ex1.CustFields  == null )
							ex1.CustFields = new System.Collections.Generic.List<string>();
						else
							ex1.CustFields.Clear();

						foreach ( string ez777File in files)
						{
			                if ( Common.GetFileExt(ez777File).Equals(".ez777") )
							{
								found = true;

								// The extracted .ez777 file is deleted whether or not it decodes.
								// A load failure deletes it and then aborts, while success deletes
								// it before its buffer is read.
								if ( ! ez777.LoadEncodedFile(ez777File) )
								{
									Common.SafeDelete(ez777File);
				      				throw new System.Exception( ez777.ErrorMessage );
								}
								Common.SafeDelete(ez777File);
								while(ez777.ReadLine(out h))
								{
						        	h = Common.FixEzStr(h);
									if ( i == 1 )
										ex1.FileName = h;

									if ( i == 2 )
										ex1.Description = h;

									if ( i == 3 )
										ex1.DataName = h;

									if ( (i >= 4) &&  (i <= 21) )
										ex1.CustFields.Add(h);

									if ( i == 22 )
										ex1.Location = h;

									if ( i == 23 )
										ex1.XRef = h;

									if ( i == 24 )
										ex1.UserCat = h;

									// int.Parse throws on text that is not a whole number. The
									// catch below turns that into a false return with the parse
									// message in lastError.
									if ( i == 25 )
										ex1.AutoCalcVG = int.Parse(h);

									if ( i == 26 )
										ex1.AutoCalcF = int.Parse(h);

									if ( i == 27 )
										ex1.AutoCalcXF = int.Parse(h);

									// Unlike the integer lines above, the conversion value goes
									// through Common.GetDecimal rather than a framework parse.
									if (i == 28 )
										ex1.Conversion = Common.GetDecimal(h);

							      	if ( i == 29 )
									{
										// Only the first character counts, compared after
										// upper-casing. For example, "yes" and "Y" give true, "No"
										// gives false, and an empty line gives false instead of
										// throwing on [0].
										if ( h.Length > 0 )
											ex1.PLDetail = h.ToUpper()[0] == 'Y';
										else
											ex1.PLDetail = false;
									}

									if ( i == 30 )
									{
										if ( h.Length > 0 )
											ex1.UsNHSurcharge = h.ToUpper()[0] == 'Y';
										else
											ex1.UsNHSurcharge = false;
									}

									i++;
						    	}
							}
                		}

					  	// found is set only when at least one extracted path ends in .ez777. An
					  	// archive without one fails here after any other files have already been
					  	// copied to the cache.
					  	if (! found)
                  			throw new System.Exception( "No .ez777 file in .ez64 file!");

                	}
				}

			}
		
			catch ( System.Exception e )		//cache the exception
			{
				// Only the message is kept. The exception type and stack are dropped, so callers
				// can tell failures apart only by text.
				lastError = e.Message;
				result = false;
			}
				
			return result;
        }
		
		/// <summary>
		/// Unlike the overload above, this one first empties the cache folder, extracts every entry
		/// and decodes each one in place, with no record parsing.
		/// </summary>
		public bool UnpackEz64(string fileName, string cachePath)
		{
			
			lastError = string.Empty;
			bool result = true;

			try
			{            
				// We have to have a file to unzip it and we need a place to put the files
				if ( !System.IO.Directory.Exists(cachePath) )
					throw new System.Exception( "Cache directory does not exist! "+cachePath);

				//clean the dir
				if ( ! Common.ClearDir(cachePath,true) )
					throw new System.Exception( "Unable to clear Cache directory! ");

				// The cache is cleared before the archive's existence is checked, so a missing
				// archive still leaves the cache empty.
				if ( !System.IO.File.Exists(fileName) )
					throw new System.Exception("Ez64 file "+fileName+" does not exist!" );  

				Xceed.Zip.ZipArchive ez64 = new Xceed.Zip.ZipArchive(new Xceed.FileSystem.DiskFile(fileName));

				Xceed.FileSystem.DiskFolder destFolder = new Xceed.FileSystem.DiskFolder(cachePath);

				System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();

				Xceed.FileSystem.AbstractFile[] filesInEz64 = ez64.GetFiles(true);

				foreach(Xceed.FileSystem.AbstractFile erows in filesInEz64)
				{
                    // Passing true to CopyTo lets an entry replace a file of the same name already
                    // in the cache.
                    Xceed.FileSystem.FileSystemItem fsi_coped =  erows.CopyTo(destFolder, true);

					files.Add( System.IO.Path.Combine(cachePath,erows.Name));
				}

				AGen ez777 = new AGen();
				{
					
					foreach(string edbFile in files)
					{
						// Each file is decoded and then written back under the same path,
						// replacing the encoded content. The first file that fails stops the loop,
						// and files already rewritten stay decoded.
						if ( !ez777.LoadEncodedFile(edbFile) )
							throw new System.Exception(ez777.ErrorMessage);

						if ( !ez777.WriteBufferToFile(edbFile) )
							throw new System.Exception(ez777.ErrorMessage);
					}
				}

			}
		
			catch ( System.Exception e )		//cache the exception
			{
				lastError = e.Message;
				result = false;
			}
				
			return result;

		}

        /// <summary>
        /// Logging does nothing while logWriter is null, so callers need no check before calling
        /// it.
        /// </summary>
        public void LogMessage(string msg)
        {
            if (logWriter != null)
                logWriter.WriteLine(msg);
        }

        public void LogMessage()
        {
            if (logWriter != null)
                logWriter.WriteLine();
        }

		  /// <summary>
		  /// The current local time is formatted with the long date and long time patterns of the
		  /// current culture, joined by one space.
		  /// </summary>
		  private string GetTimestamp()
        {
            DateTime curTime = System.DateTime.Now;
            return curTime.ToLongDateString() + " " + curTime.ToLongTimeString();
        }

        //  IMPORT STUFF

        private bool WriteStatusRecord(short fromCity, short toCity, string fromDate)
        {
            // fields is filled below but only fieldIndex and values reach LoadRecord.
            System.Collections.Generic.List<string> fields = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<int> fieldIndex = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();

            lastError = string.Empty;
            // No records are streamed here, so any error message built below reports record 0.
            currentRecord = 0;

            try
            {
                if (!database.Opened)
                    throw new System.Exception("Database is not open!");

                // A table must be opened with StartLoad before its field names and indexes are
                // fetched and before LoadRecord is called.
                if (!database.StartLoad("even_rates"))
                    throw new System.Exception(database.ErrorMessage);
            
                // Get field names
                database.DBGetFieldNames("even_rates", fields);

                // Get indexes
                database.DBGetFieldIndexes("even_rates", fieldIndex);

                // Load up the values which will be passed to the SQL file
                values.Add(System.Convert.ToString(fromCity));
                values.Add(System.Convert.ToString(toCity));
                values.Add(fromDate);
                // Exactly four values are passed, positionally matched against the indexes fetched
                // for even_rates. The fourth is sent empty.
                values.Add(string.Empty);

                if (!database.LoadRecord(fieldIndex, values))
                    throw new System.Exception(database.ErrorMessage);
            
                // Clear up
                database.EndLoad();
            }
            catch (System.Exception err)
            {
                lastError = Embedded.StringTable.GetString(70582) + System.Convert.ToString(currentRecord) + ": " + err.Message;
                // EndLoad runs on failure too, including when StartLoad itself failed, so an
                // opened load is closed before the method returns.
                database.EndLoad();
            }

            // Success is judged by lastError staying empty rather than by a separate flag.
            return lastError.Length == 0;
        }


        /// <summary>
        /// The stream is a sequence of records, each preceded by an integer marker. A marker of
        /// zero or below ends the loop. The marker is kept in currentRecord for progress and error
        /// text, while recordCnt counts the records actually loaded.
        /// </summary>
        private bool ImportBinaryRecords(DataStore ds)
        {
            int i;

            lastError = string.Empty;
            currentRecord = 0;

            int recordCnt = 0;

            try
            {
                // The Init event is raised once before loading starts and once again at the end
                // with the final record count.
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Preparing EVEN DATA for import...");

                if (!database.Opened)
                    throw new System.Exception("Database is not open!");

                 // Start LOAD
                if (!database.StartLoad(Embedded.StringTable.GetString(44600)))
                    throw new System.Exception(database.ErrorMessage);

                // Get field names
                System.Collections.Generic.List<string> fieldsList = new System.Collections.Generic.List<string>();
                // The field list is used only for its Count, to size the values list for each
                // record.
                database.DBGetFieldNames(Embedded.StringTable.GetString(44600), fieldsList);

                // Get indexes
                System.Collections.Generic.List<int> fieldIndex = new System.Collections.Generic.List<int>();
                database.DBGetFieldIndexes(Embedded.StringTable.GetString(44600), fieldIndex);


                // Load up the values which will be passed to the SQL file
                System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();

                //read init count
                currentRecord = ds.ReadInteger();

                // A stream whose first integer is zero or negative loads nothing and still ends
                // with EndLoad and a count of 0.
                while (currentRecord > 0)
                {
                    recordCnt++;

                    //clean the list
                    values.Clear();

                    i = 0;

                    // values is rebuilt at full width for every record, so fields the stream does
                    // not supply are passed as empty strings and never keep values from the
                    // previous record. The table must have at least two fields, or the assignments
                    // below throw and the import fails.
                    while (i < fieldsList.Count)
                    {
                        values.Add(string.Empty);
                        i++;
                    }

                    // Progress is raised when the marker is a multiple of 100. For example,
                    // markers 100 and 200 report and 150 does not, so this depends on the marker
                    // values rather than on recordCnt.
                    if (currentRecord % 100 == 0)
                        indicateProgress(currentRecord, Embedded.StringTable.GetString(44600));

                    // The cancel flag is checked once per record before any reads. Records already
                    // passed to LoadRecord are not undone here, and the catch still calls EndLoad.
                    if (cancelRequested)
                        throw new System.Exception("Import has been aborted by the user!");

                    //get data from data file
                    values[0] = ds.ReadEString();
                    // The second field is a fixed string-table value, not data read from the
                    // stream.
                    values[1] = Embedded.StringTable.GetString(4066);

                    if (!database.LoadRecord(fieldIndex, values))
                        throw new System.Exception(database.ErrorMessage);

                    //next count until 0
                    currentRecord = ds.ReadInteger();
                }

                // Clear up
                database.EndLoad();

                // The final count uses recordCnt, which equals the number of markers above zero
                // that were read.
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, Embedded.StringTable.GetString(68152) + recordCnt.ToString());
            }
            catch (System.Exception err)
            {
                lastError = Embedded.StringTable.GetString(70753) + System.Convert.ToString(currentRecord) + ": " + err.Message;
                database.EndLoad();
            }

            return lastError.Length == 0;
        }


/// <summary>
/// tableName picks the target table, while dt only changes the opening progress text. Each record
/// is 22 values read from the stream in a fixed order and type.
/// </summary>
private bool ImportMasterData(DataStore ds, string tableName, Constants.MasterDataType dt)
        {
            int i;

            lastError = string.Empty;
            currentRecord = 0;

            int recordCnt = 0;

            try
            {
                if (dt == Constants.MasterDataType.GTFields)
                    indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Preparing ACCT.GROUPS for import...");
                else
                    indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Preparing ACCT.CODES for import...");

                if (!database.Opened)
                    throw new System.Exception("Database is not open!");

                // Start LOAD
                if (!database.StartLoad(tableName))
                    throw new System.Exception(database.ErrorMessage);

                // Get field names
                System.Collections.Generic.List<string> fieldsList = new System.Collections.Generic.List<string>();
                database.DBGetFieldNames(tableName, fieldsList);

                // Get indexes
                System.Collections.Generic.List<int> fieldIndex = new System.Collections.Generic.List<int>();
                database.DBGetFieldIndexes(tableName, fieldIndex);

                // Load up the values which will be passed to the SQL file
                System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();

                //read init count
                currentRecord = ds.ReadInteger();
                int j = 0;
                // j is incremented for each record but is not read anywhere in this method.
                while (currentRecord > 0)
                {
                    recordCnt++;

                    //clean the list
                    values.Clear();

                    i = 0;

                    while (i < fieldsList.Count)
                    {
                        values.Add(string.Empty);
                        i++;
                    }

                    if (currentRecord % 100 == 0)
                        indicateProgress(currentRecord, tableName);

                    if (cancelRequested)
                        throw new System.Exception("Import has been aborted by the user!");

                    //get data from data file
                    values[0] = ds.ReadEString(); //acct_cd
                    // Reads must stay in exactly this order and width (byte, short, double, bool)
                    // to match the writer of the stream. A single misread shifts every later field
                    // and marker.
                    values[1] = ds.ReadByte().ToString(); //admin_ind
                    values[2] = ds.ReadByte().ToString(); //customer_ind
                    values[3] = ds.ReadByte().ToString(); //freight_ind
                    values[4] = ds.ReadByte().ToString(); //fuel_ind
                    values[5] = ds.ReadShort().ToString(); //printer_num
                    values[6] = ds.ReadEString(); //description
                    values[7] = ds.ReadDouble().ToString(); //vendor_cd
                    values[8] = ds.ReadByte().ToString(); //acct_type
                    // Booleans are stored as text through Common.BoolToYN rather than as numbers.
                    values[9] = Common.BoolToYN(ds.ReadBool()); //can_distribute
                    values[10] = Common.BoolToYN(ds.ReadBool()); //can_reimburse
                    values[11] = Common.BoolToYN(ds.ReadBool()); //acct_code
                    values[12] = Common.BoolToYN(ds.ReadBool()); //direct_cd
                    values[13] = Common.BoolToYN(ds.ReadBool()); //acct_group
                    values[14] = Common.BoolToYN(ds.ReadBool()); //is_active
                    values[15] = ds.ReadEString(); //vendor_name
                    values[16] = ds.ReadEString(); //vendor_phone
                    values[17] = ds.ReadEString(); //vendor_fax
                    values[18] = ds.ReadEString(); //vendor_email
                    values[19] = ds.ReadEString(); //vendor_contact
                    values[20] = ds.ReadEString(); //vendor_department
                    // This short is read as the record's last field and stored as data. The loop
                    // still stops only on the next integer marker.
                    values[21] = ds.ReadShort().ToString(); //have_next_entry
                    j++;

                    if (!database.LoadRecord(fieldIndex, values))
                        throw new System.Exception(database.ErrorMessage);

                    //next count until 0
                    currentRecord = ds.ReadInteger();
                }

                // Clear up
                database.EndLoad();

                indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, Embedded.StringTable.GetString(68152) + recordCnt.ToString());

            }

            catch (System.Exception err)
            {
                // The error text combines a string-table prefix, the last marker read and the
                // inner message. A failure in the first record therefore reports that record's
                // marker.
                lastError = Embedded.StringTable.GetString(70912) + System.Convert.ToString(currentRecord) + ": " + err.Message;
                database.EndLoad();
            }

            return lastError.Length == 0;
        }


        /// <summary>
        /// Follows the same marker-driven pattern as ImportBinaryRecords against a different
        /// string-table-named table. Each record reads one string and adds the same fixed second
        /// value.
        /// </summary>
        private bool ImportSimpleRecords2(DataStore ds)
        {
            int i;

            lastError = string.Empty;
            currentRecord = 0;

            int recordCnt = 0;

            try
            {
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, Embedded.StringTable.GetString(70979));

                if (!database.Opened)
                    throw new System.Exception("Database is not open!");

                // Start LOAD
                if (!database.StartLoad(Embedded.StringTable.GetString(44697)))
                    throw new System.Exception(database.ErrorMessage);

                // Get field names
                System.Collections.Generic.List<string> fieldsList = new System.Collections.Generic.List<string>();
                database.DBGetFieldNames(Embedded.StringTable.GetString(44697), fieldsList);

                // Get indexes
                System.Collections.Generic.List<int> fieldIndex = new System.Collections.Generic.List<int>();
                database.DBGetFieldIndexes(Embedded.StringTable.GetString(44697), fieldIndex);

                // Load up the values which will be passed to the SQL file
                System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();

                //read init count
                currentRecord = ds.ReadInteger();

                // The loop ends only on a marker of zero or below, so a truncated stream fails
                // inside a read and is reported through the catch.
                while (currentRecord > 0)
                {
                    recordCnt++;

                    //clean the list
                    values.Clear();

                    i = 0;

                    while (i < fieldsList.Count)
                    {
                        values.Add(string.Empty);
                        i++;
                    }

                    if (currentRecord % 100 == 0)
                        indicateProgress(currentRecord, Embedded.StringTable.GetString(44697));

                    if (cancelRequested)
                        throw new System.Exception("Import has been aborted by the user!");

                    //get data from data file
                    values[0] = ds.ReadEString();
                    values[1] = Embedded.StringTable.GetString(4066);

                    if (!database.LoadRecord(fieldIndex, values))
                        throw new System.Exception(database.ErrorMessage);

                    //next count until 0
                    currentRecord = ds.ReadInteger();
                }

                // Clear up
                database.EndLoad();

                indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, Embedded.StringTable.GetString(68152) + recordCnt.ToString());
            }
            catch (System.Exception err)
            {
                lastError = Embedded.StringTable.GetString(71022) + System.Convert.ToString(currentRecord) + ": " + err.Message;
                database.EndLoad();
            }

            return lastError.Length == 0;
        }


/// <summary>
/// Each record reads a single string into the first field of afs_lnr, and every other field is
/// loaded as an empty string.
/// </summary>
private bool ImportKeyRecords(DataStore ds)
        {
            System.Collections.Generic.List<string> fields = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<int> fieldIndex = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();

            lastError = string.Empty;
            currentRecord = 0;
            int recordCnt = 0;


            try
            {
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, "Preparing AFS LNR DATA for import...");

                if (!database.Opened)
                    throw new System.Exception("Database is not open!");

                if (!database.StartLoad("afs_lnr"))
                    throw new System.Exception(database.ErrorMessage);

                // Get field names
                database.DBGetFieldNames("afs_lnr", fields);

                // Get indexes
                database.DBGetFieldIndexes("afs_lnr", fieldIndex);

                // The first marker is read before the loop, and later ones at the end of each
                // pass. Each marker therefore precedes the record it belongs to.
                currentRecord = ds.ReadInteger();

                while (currentRecord > 0)
                {
                    recordCnt++;
                    // Load up the values which will be passed to the SQL file
                    values.Clear();
                    for (int i = 0; i < fields.Count; i++)
                    {
                        values.Add(string.Empty);
                    }

                    // The progress label comes from a string-table entry rather than the literal
                    // table name used for the load.
                    if (currentRecord % 100 == 0)
                        indicateProgress(currentRecord, Embedded.StringTable.GetString(71142));
                    if (cancelRequested)
                        throw new System.Exception("Import has been aborted by the user!");

                    values[0] = ds.ReadEString();

                    if (!database.LoadRecord(fieldIndex, values))
                        throw new System.Exception(database.ErrorMessage);

                    currentRecord = ds.ReadInteger();
                }

                // Clear up
                database.EndLoad();
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Init, Embedded.StringTable.GetString(68152) + recordCnt.ToString());

            }
            catch (System.Exception err)
            {
                // As in the other imports, EndLoad runs in the catch, so a failed or cancelled
                // import still closes the load it opened.
                lastError = Embedded.StringTable.GetString(71157) + System.Convert.ToString(currentRecord) + ": " + err.Message;
                database.EndLoad();
            }

            return lastError.Length == 0;
        }
	}
}
