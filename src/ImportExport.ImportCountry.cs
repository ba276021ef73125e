/*
 * Imports a zipped, encrypted data export into the application's open database, replacing the
 * contents of a fixed set of tables. It checks that the data store is closed and the file
 * extension matches, extracts the one matching archive entry into cachePath and opens it through
 * the class's shared dataStore with the class's encryption key and vector. It then empties the
 * target tables, compacts and reopens the database, and reads table blocks until TAG_END. The
 * control table becomes a single ControlData record that is checked against the caller's control
 * and passed to Initialize; every other table is streamed row by row through StartLoad, LoadRecord
 * and EndLoad. Any exception is turned into lastError and a false return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;

using Xceed.Zip;
using Xceed.FileSystem;

using static SyvoTo.DatabaseManager;


namespace SyvoTo
{

  public partial class ImportExport
  {

    /// <summary>
    /// Returns true when every table block has been imported, or false with lastError set.
    /// fullDBFile receives the flag stored at the start of the stream, and control is only read, to
    /// keep local settings and to check that the import matches this database.
    /// </summary>
    public Boolean  ImportCountry(string fileName,  string cachePath, 
                                  ref Structures.ControlData  control, 
                                  string  dbName,  out Boolean  fullDBFile)
    {
      // Number of field names the stream lists for the current table, which can be fewer than the
      // table's schema holds.
      int  recCount;
      
      // Name of the table being imported; declared outside the try so the catch can put it in the
      // error, and still empty if the failure came before the first table block.
      string  fieldStr = string.Empty;
      List <SchemaField>  schema = new List<SchemaField>();
      
      // Cleared here so the cancel check inside the record loop only reacts to a request made
      // during this import.
      fullDBFile = false;
      lastError = string.Empty;
      cancelRequested = false;
      
      try {
        // The data store must start closed, because its FileName is replaced with the extracted
        // file below.
        if ( dataStore.Opened ) {
          throw new Exception (Embedded.StringTable.GetString(69077));
        }

        // The extension is upper-cased before the comparison, so the expected value must be upper
        // case for any file to pass; a mismatch throws the same message as a bad archive.
        if ( System.IO.Path.GetExtension(fileName).ToUpper().Equals(Embedded.StringTable.GetString(69138)) == false ) {
          throw new Exception (Embedded.StringTable.GetString(69147));
        }
        
        ZipArchive archive = new ZipArchive(new DiskFile(fileName));
        DiskFolder diskFolder = new DiskFolder(cachePath);
        AbstractFile[] files = archive.GetFiles(true);
        List<string> namesList = new List<string>();

        // Every entry whose upper-cased name ends with the expected suffix is copied into
        // cachePath, overwriting a file of the same name, before the count is checked.
        foreach ( AbstractFile file  in  files ) {
          if ( file.Name.ToUpper().EndsWith(Embedded.StringTable.GetString(69188)) ) {
            FileSystemItem item = file.CopyTo(diskFolder, true);
            namesList.Add(Path.Combine(cachePath,file.Name ));
          }
        }
        // Exactly one matching entry is accepted; zero or two or more matches both abort with the
        // same message as a wrong extension.
        if ( namesList.Count != 1 ) {
          throw new Exception (Embedded.StringTable.GetString(69147));
        }
        dataStore.FileName = namesList[0];
       
        // The key and vector are set before Open so the stream can be decrypted from its first
        // read.
        dataStore.SetVec(encryptionKey,initVector,false);
       
        if ( dataStore.Open() == false ) {
          throw new Exception(dataStore.ErrorMessage);
        }
        
        // read if this is complete or partial db
        Boolean  partialDb = dataStore.ReadBool();
        // The first value in the stream is returned to the caller and also decides whether six
        // extra tables are emptied below.
        fullDBFile = partialDb;
        
        // validate consistency in the tables
        if ( EmptyTable(Embedded.StringTable.GetString(19209)) == false ) {
          // Each EmptyTable failure aborts the import with the database's message, leaving tables
          // emptied earlier in the list already empty. The first table listed is the same one
          // handled as the single control record further down.
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(43294)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(8496)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(11634)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(43355)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(43403)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(9332)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(43472)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(43526)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(9300)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(9293)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(10976)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(9895)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(11534)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(11434)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(43772)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(43830)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(44417)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12290)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12305)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12320)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12335)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12503)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(44255)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12350)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12367)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12384)) == false ) {
          throw new Exception(database.ErrorMessage);
        }
        if ( EmptyTable(Embedded.StringTable.GetString(12401)) == false ) {
          throw new Exception(database.ErrorMessage);
        }

        // These six tables are emptied only when the leading flag is true.
        if ( partialDb ) {
          if ( EmptyTable(Embedded.StringTable.GetString(44005)) == false ) {
            throw new Exception(database.ErrorMessage);
          }
          if ( EmptyTable(Embedded.StringTable.GetString(10271)) == false ) {
            throw new Exception(database.ErrorMessage);
          }
          if ( EmptyTable(Embedded.StringTable.GetString(10125)) == false ) {
            throw new Exception(database.ErrorMessage);
          }
          if ( EmptyTable(Embedded.StringTable.GetString(44121)) == false ) {
            throw new Exception(database.ErrorMessage);
          }
          if ( EmptyTable(Embedded.StringTable.GetString(44157)) == false ) {
            throw new Exception(database.ErrorMessage);
          }
          if ( EmptyTable(Embedded.StringTable.GetString(44193)) == false ) {
            throw new Exception(database.ErrorMessage);
          }
        }
        indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, Embedded.StringTable.GetString(69197));
        
        // The database is closed so it can be compacted by name, and it is reopened on both paths,
        // so the caller gets an open database even when compaction fails.
        database.CloseDatabase();
        
        // compact the database before importing
        if ( !database.CompactDatabase(dbName,encryptionKey,initVector,true) ) {
          // The message is taken before reopening so the thrown error reports the compaction
          // result rather than anything the reopen leaves behind.
          string outStr = database.ErrorMessage;
          database.OpenDatabase(dbName,encryptionKey,initVector);
          throw new Exception(outStr);
        }
        database.OpenDatabase(dbName,encryptionKey,initVector);

        // Filled from the stream's control fields; only the version, country and data name, plus
        // fields not restored from control below, survive to Initialize.
        Structures.ControlData  importControl = new Structures.ControlData();

        // These lists are refilled for each table; sarray is cleared and rebuilt for each record.
        List <string> strList = new List<string>();
        List <int> intList = new List<int>();
        List <string> sarray = new List<string>();
        List <DataType> dTypes = new List<DataType>();
        List <Boolean> dbNulls = new List<Boolean>();
        
        // import records
        while ( dataStore.ReadInteger() != TAG_END ) {
          
          // load table name
          fieldStr = dataStore.ReadEString();
          // Each block holds a tag integer (TAG_END stops the loop), the table name, a field
          // count, that many field names, then an integer that precedes the data.
          indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, Embedded.StringTable.GetString(69282)+ database.DBGetTableDescription(fieldStr) );
          
          // validate table fields
          recCount = dataStore.ReadInteger();
          database.DBGetTableFields(fieldStr, schema);
          // Other tables may list fewer fields than their schema but never more; the control table
          // must list exactly as many. For example, with a 10-field schema, a stream count of 8
          // passes for a normal table but fails for the control table.
          if ( recCount > schema.Count  ||  (fieldStr.Equals(Embedded.StringTable.GetString(19209)) &&  recCount != schema.Count) ) {
            throw new Exception(Embedded.StringTable.GetString(69315)+ recCount.ToString() +Embedded.StringTable.GetString(25431)+ fieldStr);
          }
          // Names are compared by position with an exact, case-sensitive match, so the stream's
          // fields must be the first recCount schema fields in schema order.
          for ( int i=0;  i < recCount;  i++ ) {
            SchemaField  schField = schema[i];
            if ( schField.Field.Equals(dataStore.ReadEString()) == false ) {
              throw new Exception(Embedded.StringTable.GetString(69372) + fieldStr);
            }
          }
          // For normal tables this value drives the record loop: nonzero means a record follows,
          // zero ends the table.
          Int32 textPrimarySortKey = dataStore.ReadInteger();

          // These four lists are indexed together by field position in the record-building loops
          // below.
          database.DBGetFieldNames(fieldStr, strList);
          database.DBGetFieldIndexes(fieldStr, intList);
          database.DBGetFieldTypes(fieldStr, dTypes);
          database.DBGetFieldNulls(fieldStr, dbNulls);

          // Load the data
          if ( fieldStr.Equals(Embedded.StringTable.GetString(19209)) ) {
            // Process the "CONTROL" record in a special way
            for ( int i = 0;  i < schema.Count;  i++ ) {
              // Each control field starts with a null byte where 1 means null. A null field sets
              // only the defaults listed here; the name checks decide which read method runs, and
              // with it how many bytes that field takes from the stream.
              SchemaField schField = schema[i];
              // Check if the null byte is true 
              if ( dataStore.ReadByte() == 1 ) {
                // Check which field is null and assigned our default values
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69437)) )  importControl.PricingDate = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69460)) )  importControl.Pending = false;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69475)) )  importControl.CurrentPricing = string.Empty;

                if ( schField.Field.Equals(Embedded.StringTable.GetString(12290)) )  importControl.AltCat1 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(12305)) )  importControl.AltCat2 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(12320)) )  importControl.AltCat3 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(12335)) )  importControl.AltCat4 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69504)) )  importControl.CFAlt1 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69517)) )  importControl.CFAlt2 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69530)) )  importControl.CFAlt3 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69543)) )  importControl.CFAlt4 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69556)) )  importControl.CFUser1 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69571)) )  importControl.CFUser2 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69586)) )  importControl.CFUser3 = string.Empty;
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69601)) )  importControl.CFUser4 = string.Empty;
                
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69616)) )  importControl.CurSymbol = string.Empty;
                
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69635)) )  importControl.FirstRun = Common.NoDate ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69652)) )  importControl.Extender = string.Empty;
                // A null last-compacted date becomes the current time; a null first-run date uses
                // Common.NoDate.
                if ( schField.Field.Equals(Embedded.StringTable.GetString(19286)) )  importControl.LastCompacted = DateTime.Now;

              } else {
              // Else process the fields normally
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69669)) )  importControl.MajorVersion = dataStore.ReadShort ();
                // A non-null field reads a typed value chosen by its name, such as a short for the
                // version parts or a decimal for the currency factor.
                if ( schField.Field.Equals(Embedded.StringTable.GetString(19338)) )  importControl.MinorVersion = dataStore.ReadShort ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(66204)) )  importControl.Country = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(22174)) )  importControl.FileName = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(22191)) )  importControl.DataName = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(8563)) )  importControl.Description = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(20018)) )  importControl.Custom = dataStore.ReadBool ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69694)) )  importControl.PricingHave = dataStore.ReadBool ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69437)) )  importControl.PricingDate = dataStore.ReadEString ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69717)) )  importControl.Initialized = dataStore.ReadBool ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69740)) )  importControl.UseTotals = dataStore.ReadBool ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69759)) )  importControl.CreatedOn = dataStore.ReadDateTime ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69778)) )  importControl.Release = dataStore.ReadBool ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(61712)) )  importControl.CalcNH = dataStore.ReadBool ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(61695)) )  importControl.CalcAuto = dataStore.ReadBool ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69793)) )  importControl.CalcNPerc = dataStore.ReadBool ();
                
                if ( schField.Field.Equals(Embedded.StringTable.GetString(12290)) )  importControl.AltCat1 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(12305)) )  importControl.AltCat2 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(12320)) )  importControl.AltCat3 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(12335)) )  importControl.AltCat4 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69504)) )  importControl.CFAlt1 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69517)) )  importControl.CFAlt2 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69530)) )  importControl.CFAlt3 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69543)) )  importControl.CFAlt4 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69556)) )  importControl.CFUser1 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69571)) )  importControl.CFUser2 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69586)) )  importControl.CFUser3 = dataStore.ReadEString ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69601)) )  importControl.CFUser4 = dataStore.ReadEString ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69812)) )  importControl.PNB = dataStore.ReadBool ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69827)) )  importControl.PNC = dataStore.ReadBool ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69842)) )  importControl.FDC = dataStore.ReadBool ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69857)) )  importControl.CurDecimals = dataStore.ReadShort ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69880)) )  importControl.CurFactor = dataStore.ReadDecimal ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69616)) )  importControl.CurSymbol = dataStore.ReadEString ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69635)) )  importControl.FirstRun = dataStore.ReadDateTime ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69652)) )  importControl.Extender = dataStore.ReadEString ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69899)) )  importControl.Elapsed = dataStore.ReadInteger ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69914)) )  importControl.Expired = dataStore.ReadBool ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(19286)) )  importControl.LastCompacted = dataStore.ReadDateTime ();

                if ( schField.Field.Equals(Embedded.StringTable.GetString(69460)) )  importControl.Pending = dataStore.ReadBool ();
                if ( schField.Field.Equals(Embedded.StringTable.GetString(69475)) )  importControl.CurrentPricing = dataStore.ReadEString ();
              }
            }
            // Keep the local settings of the current control record
            importControl.CreatedOn = control.CreatedOn;
            // These local settings overwrite whatever the import carried, so importing never
            // changes them; LastCompacted becomes now because the database was just compacted.
            importControl.Custom = control.Custom;
            importControl.Description = control.Description;
            importControl.Elapsed = control.Elapsed;
            importControl.Expired = control.Expired;
            importControl.Extender = control.Extender;
            importControl.FileName = control.FileName;
            importControl.FirstRun = control.FirstRun;
            importControl.Initialized = control.Initialized;
            importControl.PricingDate = control.PricingDate;
            importControl.PricingHave = control.PricingHave;
            importControl.CurrentPricing = control.CurrentPricing;
            importControl.Pending = control.Pending;
            importControl.Release = control.Release;
            importControl.UseTotals = control.UseTotals;
            importControl.LastCompacted = DateTime.Now;

            // After the control fields the stream must hold a zero, so the control table carries
            // exactly one record.
            textPrimarySortKey = dataStore.ReadInteger();
            if ( textPrimarySortKey != 0 ) {
              throw new Exception(Embedded.StringTable.GetString(69929));
            }
            // Make sure the partial db match
            if ( !importControl.Country.Equals(control.Country) || 
                 !importControl.DataName.Equals(control.DataName) ) 
            {
              // The import is rejected unless both country and data name equal the current
              // control's; the message names the imported and current data names.
              throw new Exception(Embedded.StringTable.GetString(70030) + importControl.DataName + Embedded.StringTable.GetString(70097) + control.DataName);
            }
            // Rejected when Common.CompareVersion, given the current version first and the
            // imported one second, returns a negative value.
            if ( Common.CompareVersion(control.MajorVersion, control.MinorVersion,
                                       importControl.MajorVersion, importControl.MinorVersion) < 0 )
            {
              throw new Exception(Embedded.StringTable.GetString(70108));
            }
            // The imported version is used only for the check above; Initialize always receives
            // version 1.1.
            importControl.MajorVersion = 1;
            importControl.MinorVersion = 1;
            // A failing Initialize rethrows with lastError as the message.
            if ( Initialize(importControl) == false )  {
              throw new Exception(lastError);
            }
       
          } else {
            // Each non-control table is loaded between StartLoad and EndLoad; the catch also calls
            // EndLoad so a failed load is ended too.
            if ( database.StartLoad(fieldStr) == false ) {
              throw new Exception(database.ErrorMessage );
            }
            
            while ( textPrimarySortKey != 0 ) {
              // Progress is raised with an empty message whenever the record key is a multiple of
              // 100, for example at 100, 200 and 300.
              if ( (textPrimarySortKey) % 100 == 0 ) {
                indicateProgress(ImportExportEventArgs.ImpExpEventType.Message, string.Empty);
              }

              // Cancellation is checked once per record; the catch then replaces the error with
              // the cancel message.
              if ( cancelRequested )  {
                throw new Exception(Embedded.StringTable.GetString(68425));
              }

              // sarray is rebuilt with one slot per schema field, including fields the stream does
              // not carry.
              sarray.Clear();
              // First initialize the record to NULLS or DEFAULT values
              for ( int i = 0;  i < strList.Count;  i++ ) {
                // Nullable fields start empty. Non-nullable fields start from a type default: a
                // table string for booleans, empty for text and dates, and another table string
                // for numeric types.
                if ( dbNulls[i] ) {
                  sarray.Add(string.Empty);
                } else {
                  switch ( dTypes[i] ) {
                    case DataType.Bool:
                      sarray.Add(Embedded.StringTable.GetString(4157));
                      break;
                    case DataType.Char:
                    case DataType.String:
                    case DataType.FString:
                    case DataType.Ilink:
                    case DataType.Calc:
                    case DataType.Memo:
                    case DataType.Hlink:
                      sarray.Add(string.Empty);
                      break;
                    case DataType.DateTime:
                      sarray.Add(string.Empty);
                      break;
                    case DataType.Number:
                    case DataType.Int16:
                    case DataType.Int32:
                    case DataType.Int64:
                    case DataType.Double:
                    case DataType.Int8:
                    case DataType.Money:
                      sarray.Add(Embedded.StringTable.GetString(6056));
                      break;
                  }
                }
              }

              // Load the fields into the array
              for ( int i = 0;  i < recCount;  i++ ) {
                // Only the first recCount slots are read from the stream. A null byte of 1 keeps
                // that slot's default; otherwise the value is read by schema type and turned into
                // a string, with booleans through Common.BoolToYN and dates through a format
                // string from the table.
                SchemaField schField = schema[i];
                // Check if the null byte is true  (Only when writing Integer, Float, String, and Date Type Fields)
                if ( dataStore.ReadByte() != 1 ) {
                  switch ( schField.Type ) {
                    case DataType.Bool:
                      sarray[i] = Common.BoolToYN(dataStore.ReadBool());
                      break;
                    case DataType.Char:
                    case DataType.String:
                    case DataType.FString:
                    case DataType.Ilink:
                    case DataType.Calc:
                    case DataType.Memo:
                    case DataType.Hlink:
                      sarray[i] = dataStore.ReadEString ();
                      break;
                    case DataType.DateTime:
                      sarray[i] = dataStore.ReadDateTime().ToString(Embedded.StringTable.GetString(50205));
                      break;
                    case DataType.Double:
                      sarray[i] = (dataStore.ReadDouble ()).ToString ();
                      break;
                    case DataType.Int16:
                      sarray[i] = dataStore.ReadShort().ToString();
                      break;
                    case DataType.Int32:
                      sarray[i] = dataStore.ReadInteger().ToString();
                      break;
                    case DataType.Int64:
                      sarray[i] = (dataStore.ReadLong ()).ToString ();
                      break;
                    case DataType.Int8:
                      // Int8 fields are read as one raw byte, the same call used for the null
                      // marker.
                      sarray[i] = ( dataStore.ReadByte ()).ToString ();
                      break;
                    case DataType.Money:
                      sarray[i] = ( dataStore.ReadDecimal ()).ToString ();
                      break;
                    case DataType.Number:
                      sarray[i] = (dataStore.ReadDecimal ()).ToString ();
                      break;
                  }
                }
              }
              
              // The record is handed over as field indexes plus string values in schema order, and
              // a refused record aborts the whole import.
              if ( database.LoadRecord(intList, sarray) == false ) {
                throw new Exception(database.ErrorMessage );
              }
              
              // The next key decides whether another record follows; zero ends this table.
              textPrimarySortKey = dataStore.ReadInteger();
            }
            
            // Finish loading data for this table
            database.EndLoad ();
          }
        }
        // The data store is closed only after every block up to TAG_END has been read.
        dataStore.Close ();      
        
        return true;

      } catch (Exception x) {
        // Cleanup runs on every failure, even one raised before any table load started.
        dataStore.Close ();
        database.EndLoad ();

        // A cancel message has priority; otherwise the error names the current table's description
        // when a table name was read, or gives the raw message alone.
        if ( cancelRequested ) {
          lastError = Embedded.StringTable.GetString(70332);
        } else if ( fieldStr.Length > 0 ) {
          lastError = Embedded.StringTable.GetString(70375) + database.DBGetTableDescription(fieldStr) +Embedded.StringTable.GetString(25431)+ x.Message;
        } else {
          lastError = Embedded.StringTable.GetString(70375) + x.Message;
        }
        return false;
      }

    }

  }
}
