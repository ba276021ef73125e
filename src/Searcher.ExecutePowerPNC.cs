/*
 * Two Execute overloads run a search and write each matching key, a minkus string plus a sequence
 * number, into a ListCache file, sharing the instance lists pendingIds, matchedMinkus and
 * matchedSeqNums along with lastError, entryCount and cancelRequested. The PowerProfile overload
 * sets per-level bits in fieldMasks, runs SearchDatabase and ExecutePowerProfile, and marks
 * records for up to three levels with the bits 1, 2 and 4. It then caches each entry that
 * EvaluateSearchLevel accepts. The PNCSearchProfile overload groups consecutive direct-access rows
 * by key, passes each group to MatchPNC, sorts the matched keys, then runs a filter query and
 * caches only rows whose key is among them. Both overloads close the cache with false on success
 * and true on failure, and return whether the search succeeded.
 */
using System.Text;

namespace SyvoTo
{
   /// <summary>
   /// Search utility.
   /// </summary>
   public partial class Searcher
   {
      /// <summary>
      /// Executes the specified Power Search.
      /// </summary>
      /// <param name="powerData">Power search profile.</param>
      /// <param name="cacheFile">Name of the Minkus™ cache file.</param>
      /// <param name="blockLinks">True if links are to be blocked.</param>
      /// <returns>True if search succeeded.</returns>
      public bool Execute( PowerProfile powerData, string cacheFile, bool blockLinks )
      {
         // Stays false unless the try block runs to its end; the no-match path returns true on its
         // own without touching it.
         bool retCode = false;
         lastError = "";

         // Local cache writer; every exit path below, including the early return and the catch,
         // calls CloseCache on it.
         ListCache mmc = new ListCache();
         // These three lists are later read together by the same index in the cache-building loop,
         // so all of them must start empty for each run.
         pendingIds.Clear();
         matchedMinkus.Clear();
         matchedSeqNums.Clear();
         masterFields.Clear();
         hasResults = blockLinks;
         // The counter is reset so each run counts its own comparisons.
         comparisonCount = 0;

         #region Try
         // Every failure inside is turned into an exception so the catch block is the one place
         // that closes the cache and sets lastError.
         try
         {
            // Open cache
            if ( !mmc.CreateCache( cacheFile,
                                   controlData.DataName,
                                   Embedded.StringTable.GetString( 11315 ),
                                   true, 0 ) )
               throw new System.Exception( mmc.ErrorMessage );

            // Zero search fields
            for ( int i = 0; i < fieldMasks.Count; i++ )
               fieldMasks[ i ] = 0;

            // Clear consumption flags
            for ( int i = 0; i < masterFields2.Count; i++ )
               fieldMatched[ i ] = false;

            // Determine search depth
            currentPage = PowerDepth( powerData.Level );

            // Look for type-only fields (first pass, depth of 3)
            PowerLevel psf;
            // The value from PowerDepth is the number of levels walked here and indexes Searches
            // directly, so Searches needs at least that many entries. Levels 0, 1 and 2 map to
            // mask bits 0x1, 0x2 and 0x4, and a level past 2 would set no bit.
            for ( int level = 0; level < currentPage; level++ )
            {
               // Only the four "All…" search types touch fieldMasks; any other type leaves the
               // masks as zeroed above.
               psf = powerData.Searches[ level ];

               // Only searching for fields of a certain type?
               if ( psf.Type == PowerSearchType.AllCurrency ||
                    psf.Type == PowerSearchType.AllDate ||
                    psf.Type == PowerSearchType.AllNumeric ||
                    psf.Type == PowerSearchType.AllText )
               {
                  // Looking for ALL currency, date, numeric, or text fields
                  if ( psf.Fields.Count == 0 )
                  {
                     // An empty field list means the level applies to every column. For example, a
                     // column that already has 0x1 from level 0 becomes 0x3 after level 1.
                     for ( int j = 0; j < fieldMasks.Count; j++ )
                     {
                        if ( level == 0 )
                           fieldMasks[ j ] = fieldMasks[ j ] | 0x1;
                        if ( level == 1 )
                           fieldMasks[ j ] = fieldMasks[ j ] | 0x2;
                        if ( level == 2 )
                           fieldMasks[ j ] = fieldMasks[ j ] | 0x4;
                     }
                  }
                  else
                  {
                     // Fields and Sources are parallel lists, read with the same index j, so they
                     // must have equal length.
                     for ( int j = 0; j < psf.Fields.Count; j++ )
                     {
                        string fieldName = psf.Fields[ j ];
                        Constants.TableSource tableSource = psf.Sources[ j ];

                        // The returned column is used directly as the index into fieldMasks.
                        int column = FindMasterFieldIndex( fieldName,
                                                           tableSource );

                        if ( level == 0 )
                           fieldMasks[ column ] = fieldMasks[ column ] | 0x1;
                        if ( level == 1 )
                           fieldMasks[ column ] = fieldMasks[ column ] | 0x2;
                        if ( level == 2 )
                           fieldMasks[ column ] = fieldMasks[ column ] | 0x4;
                     }
                  }
               }
            }

            // Get SQL data
            int modelLevel;
            // IgnoreDups only chooses the duplicate mode passed on. The result has three cases:
            // negative is a failure, zero is no matches, and positive continues.
            if ( powerData.IgnoreDups )
               modelLevel = SearchDatabase( Constants.DupType.IgnoreDups,
                                            powerData.MainVariety,
                                            powerData.SearchIn );
            else
               modelLevel = SearchDatabase( Constants.DupType.All,
                                            powerData.MainVariety,
                                            powerData.SearchIn );

            // FAILED?
            if ( modelLevel < 0 )
               throw new System.Exception( lastError );

            // NO MATCHES?
            if ( modelLevel == 0 )
            {
               // A search with no matches still succeeds: entryCount is 0, the cache is closed
               // with false without calling EndCache, and the method returns true.
               entryCount = 0;
               bool bret = mmc.CloseCache( false );
               return true;
            }

            // BUILD QUERY MODEL
            if ( !ExecutePowerProfile( powerData ) )
               throw new System.Exception( lastError );

            // GET FIRST LEVEL ENTRIES
            PowerLevel m = powerData.Searches[ 0 ];
            // The level number passed here (1, 2, then 4 for the third level) matches the
            // fieldMasks bit set for that level above. Cancellation is checked after each marking
            // pass.
            if ( !MarkMatchingRecords( 1, m, powerData ) )
               throw new System.Exception( lastError );
            if ( cancelRequested )
               throw new System.Exception( Embedded.StringTable.GetString( 10350 ) );

            // RETRY USING SIMPLE KEYWORD SEARCH
            if ( m.Source == 0 &&
                 m.Name.Equals( Embedded.StringTable.GetString( 8563 ) ) )
            {
               // When the level's Source is 0 and its Name equals that string, Source is switched
               // to KeyWord and the same level bit is marked again.
               m.Source = Constants.TableSource.KeyWord;
               m.Name = Embedded.StringTable.GetString( 8563 );

               if ( !MarkMatchingRecords( 1, m, powerData ) )
                  throw new System.Exception( lastError );
               if ( cancelRequested )
                  throw new System.Exception( Embedded.StringTable.GetString( 10350 ) );
            }

            // GET SECOND LEVEL ENTRIES?
            if ( currentPage > 1 )
            {
               // The second level runs only when the depth is at least 2.
               m = powerData.Searches[ 1 ];

               if ( !MarkMatchingRecords( 2, m, powerData ) )
                  throw new System.Exception( lastError );
               if ( cancelRequested )
                  throw new System.Exception( Embedded.StringTable.GetString( 10350 ) );

               // RETRY USING SIMPLE KEYWORD SEARCH
               if ( m.Source == 0 )
               {
                  if ( m.Name.Equals( Embedded.StringTable.GetString( 8563 ) ) )
                  {
                     m.Source = Constants.TableSource.KeyWord;
                     m.Name = Embedded.StringTable.GetString( 8563 );

                     if ( !MarkMatchingRecords( 2, m, powerData ) )
                        throw new System.Exception( lastError );
                     if ( cancelRequested )
                        throw new System.Exception( Embedded.StringTable.GetString( 10350 ) );
                  }
               }
            }

            // GET THIRD LEVEL ENTRIES?
            if ( currentPage == 3 )
            {
               // The third level runs only when the depth is exactly 3, and it marks with the
               // value 4.
               m = powerData.Searches[ 2 ];

               if ( !MarkMatchingRecords( 4, m, powerData ) )
                  throw new System.Exception( lastError );
               if ( cancelRequested )
                  throw new System.Exception( Embedded.StringTable.GetString( 10350 ) );

                  // RETRY USING SIMPLE KEYWORD SEARCH
               if ( m.Source == 0 )
               {
                  if ( m.Name.Equals( Embedded.StringTable.GetString( 8563 ) ) )
                  {
                     m.Source = Constants.TableSource.KeyWord;
                     m.Name = Embedded.StringTable.GetString( 8563 );

                     if ( !MarkMatchingRecords( 4, m, powerData ) )
                        throw new System.Exception( lastError );
                     if ( cancelRequested )
                        throw new System.Exception( Embedded.StringTable.GetString( 10350 ) );
                  }
               }
            }

            // CREATE CACHE
            for ( int entry = 0; entry < matchedMinkus.Count; entry++ )
            {
               // The three lists are indexed in step by entry with matchedMinkus.Count as the
               // bound, so pendingIds and matchedSeqNums must hold at least as many items. Only
               // entries that EvaluateSearchLevel accepts for powerData.Level reach the cache.
               if ( EvaluateSearchLevel( powerData.Level, pendingIds[ entry ] ) )
               {
                  if ( !mmc.AddCache( matchedMinkus[ entry ],
                                      matchedSeqNums[ entry ] ) )
                     throw new System.Exception( mmc.ErrorMessage );
               }
            }

            // STOW CACHE
            entryCount = mmc.Entries;
            // entryCount is read from the cache before EndCache is called, so it reflects the
            // entries added above.
            if ( !mmc.EndCache() )
               throw new System.Exception( mmc.ErrorMessage );

            // CLOSE AND MOVE CACHE FILE
            bool ret = mmc.CloseCache( false );
            // Reached only when every step above succeeded.
            retCode = true;
         }
         #endregion

         #region On failure
         catch ( System.Exception exc )
         {
            // The failure close passes true, unlike the success path, and its result is not used.
            bool bwret = mmc.CloseCache( true );
            retCode = false;
            // A cancellation takes precedence: the exception message is dropped and the fixed
            // cancel text is used instead of the prefixed message.
            if ( cancelRequested )
               lastError = Embedded.StringTable.GetString( 9912 );
            else
               lastError = Embedded.StringTable.GetString( 11356 ) + exc.Message;
         }
         #endregion

         // Done
         return retCode;
      }

      /// <summary>
      /// Executes the specified PNC search.
      /// </summary>
      /// <param name="profile">PNC search profile.</param>
      /// <param name="cacheFile">Name of the Minkus™ cache file.</param>
      /// <returns>True if search succeeded.</returns>
      public bool Execute( PNCSearchProfile profile, string cacheFile )
      {
         // Same result convention as the Power overload: false unless the try block completes.
         bool retCode = false;
         lastError = "";

         ListCache mmc = new ListCache();
         // -1 marks the command handle as not created, so finally deletes it only when
         // CreateCommand returned a valid one; da follows the same rule.
         int qcon = -1;
         pendingIds.Clear();
         matchedMinkus.Clear();
         matchedSeqNums.Clear();
         // The operators are translated once and stored on the profile, which MatchPNC receives by
         // ref for every group.
         profile.OpV = TranslateOperator( profile.OpValue );
         profile.OpQ = TranslateOperator( profile.OpQuantity );

         int da = -1;

         #region Try
         // Failures throw, the catch sets lastError, and finally releases the database handles in
         // every case.
         try
         {
            // OPEN CACHE
            if ( !mmc.CreateCache( cacheFile,
                                   controlData.DataName,
                                   Embedded.StringTable.GetString( 11397 ),
                                   true, 0 ) )
               throw new System.Exception( mmc.ErrorMessage );

            // SQL QUERY
            qcon = database.CreateCommand();
            // A negative handle from CreateCommand means failure.
            if ( qcon < 0 )
               throw new System.Exception( database.ErrorMessage );
            // Rows are read from this direct-access handle through DANextKey. Grouping below joins
            // only consecutive rows, so rows with the same key must arrive next to each other to
            // form one group.
            da = database.CreateDirectAccess( Embedded.StringTable.GetString( 11434 ),
                                              Embedded.StringTable.GetString( 11445 ) );

            // Consider each entry
            string key1 = string.Empty;
            // -1 means no key has been read yet. The first row overwrites it so that row falls
            // into the match branch.
            int key2 = -1;
            System.Collections.Generic.List< Stamp.PlateNumberCoil > Mints = new System.Collections.Generic.List< Stamp.PlateNumberCoil >();
            Stamp.PlateNumberCoil Mint;
            // This list is passed by ref to every MatchPNC call and is not cleared here, so
            // whatever MatchPNC keeps in it carries across groups within this call.
            System.Collections.Generic.List< bool > IncompleteCancel = new System.Collections.Generic.List< bool >();
            // Next free slot in Mints; it equals Mints.Count while a group is being built.
            int index = 0;
            while ( database.DANextKey() )
            {
               // Get candidate
               string minkus = database.GetString( 0 );
               int seqnum = database.GetInt( 1 );

               // First one is easy
               if ( key2 < 0 )
               {
                  // The first row sets the current group key.
                  key1 = minkus;
                  key2 = seqnum;
               }

               // Match?
               if ( minkus.Equals( key1 ) && seqnum == key2 )
               {
                  // Column ordinals read: 0 minkus, 1 seqnum, 2 SID, 3 plate number, 4 notes, 5 to
                  // 7 strip prices, 8 to 10 strip quantities, 11 net, 12 user notes, 13 to 15
                  // purchase dates, 16 to 18 purchase prices, 19 to 21 sell dates, 22 to 24 sell
                  // prices, 25 update time, 26 image, 27 location.
                  Mints.Add( new Stamp.PlateNumberCoil() );
                  Mint = Mints[ index ];
                  Mint.Minkus = minkus;
                  Mint.SeqNum = seqnum;
                  Mint.Notes = database.GetString( 4 );
                  Mint.PlateNumber = database.GetString( 3 );
                  Mint.QStripOf1 = database.GetInt( 8 );
                  Mint.QStripOf3 = database.GetInt( 9 );
                  Mint.QStripOf5 = database.GetInt( 10 );
                  Mint.StripOf1 = database.GetMoney( 5 );
                  Mint.StripOf3 = database.GetMoney( 6 );
                  Mint.StripOf5 = database.GetMoney( 7 );
                  Mint.UserNotes = database.GetString( 12 );
                  Mint.PurchaseDate1 = database.GetDateTime( 13 );
                  Mint.PurchasePrice1 = database.GetMoney( 16 );
                  Mint.SellDate1 = database.GetDateTime( 19 );
                  Mint.SellPrice1 = database.GetMoney( 22 );
                  Mint.PurchaseDate3 = database.GetDateTime( 14 );
                  Mint.PurchasePrice3 = database.GetMoney( 17 );
                  Mint.SellDate3 = database.GetDateTime( 20 );
                  Mint.SellPrice3 = database.GetMoney( 23 );
                  Mint.PurchaseDate5 = database.GetDateTime( 15 );
                  Mint.PurchasePrice5 = database.GetMoney( 18 );
                  Mint.SellDate5 = database.GetDateTime( 21 );
                  Mint.SellPrice5 = database.GetMoney( 24 );
                  Mint.SID = database.GetShort( 2 );
                  Mint.UpdateTS = database.GetDateTime( 25 );
                  Mint.PNCNet = database.GetMoney( 11 );
                  Mint.Image = database.GetString( 26 );
                  Mint.Location = database.GetString( 27 );
                  // The filled object is stored back in its slot and index advances to the next
                  // slot.
                  Mints[ index++ ] = Mint;
               }
               else // New key - matching required
               {
                  // A key change closes the previous group. For rows (A,1), (A,1), (B,2), the
                  // first two form one group, which is matched when (B,2) arrives. If it matches,
                  // its first element's key is recorded once, however many rows the group had.
                  if ( MatchPNC( ref profile, ref Mints, ref IncompleteCancel ) )
                  {
                     Mint = Mints[ 0 ];

                     matchedMinkus.Add( Mint.Minkus );
                     matchedSeqNums.Add( Mint.SeqNum );
                  }

                  // The group is reset and the current row, which triggered the key change, starts
                  // the new group with the same column mapping as above.
                  Mints.Clear();
                  index = 0;

                  key1 = minkus;
                  key2 = seqnum;

                  Mints.Add( new Stamp.PlateNumberCoil() );
                  Mint = Mints[ index ];
                  Mint.Minkus = minkus;
                  Mint.SeqNum = seqnum;
                  Mint.Notes = database.GetString( 4 );
                  Mint.PlateNumber = database.GetString( 3 );
                  Mint.QStripOf1 = database.GetInt( 8 );
                  Mint.QStripOf3 = database.GetInt( 9 );
                  Mint.QStripOf5 = database.GetInt( 10 );
                  Mint.StripOf1 = database.GetMoney( 5 );
                  Mint.StripOf3 = database.GetMoney( 6 );
                  Mint.StripOf5 = database.GetMoney( 7 );
                  Mint.UserNotes = database.GetString( 12 );
                  Mint.PurchaseDate1 = database.GetDateTime( 13 );
                  Mint.PurchasePrice1 = database.GetMoney( 16 );
                  Mint.SellDate1 = database.GetDateTime( 19 );
                  Mint.SellPrice1 = database.GetMoney( 22 );
                  Mint.PurchaseDate3 = database.GetDateTime( 14 );
                  Mint.PurchasePrice3 = database.GetMoney( 17 );
                  Mint.SellDate3 = database.GetDateTime( 20 );
                  Mint.SellPrice3 = database.GetMoney( 23 );
                  Mint.PurchaseDate5 = database.GetDateTime( 15 );
                  Mint.PurchasePrice5 = database.GetMoney( 18 );
                  Mint.SellDate5 = database.GetDateTime( 21 );
                  Mint.SellPrice5 = database.GetMoney( 24 );
                  Mint.SID = database.GetShort( 2 );
                  Mint.UpdateTS = database.GetDateTime( 25 );
                  Mint.PNCNet = database.GetMoney( 11 );
                  Mint.Image = database.GetString( 26 );
                  Mint.Location = database.GetString( 27 );
                  Mints[ index++ ] = Mint;
               }
            }

            // Check last one
            if ( MatchPNC( ref profile, ref Mints, ref IncompleteCancel ) )
            {
               Mint = Mints[ 0 ];

               matchedMinkus.Add( Mint.Minkus );
               matchedSeqNums.Add( Mint.SeqNum );
            }

            // Move from matched lists to cache
            if ( matchedMinkus.Count > 0 )
            {
               // Switches the database to query mode for the filter query; finally sets the same
               // mode again on every exit.
               database.Mode = DatabaseManager.DataAccess.Query;

               // Sorts the matched keys so that BinarySearchSortKey below can find them; this must
               // come before the result loop.
               ShellSortKeys();

               StringBuilder sb = new StringBuilder();

               // Base query
               sb.Append( sqlData.GetSQL( Embedded.StringTable.GetString( 9351 ) ) );
               sb.Append( Embedded.StringTable.GetString( 9378 ) );

               // Tracks whether any condition has been appended yet, so the separator string is
               // written only between conditions and never before the first one.
               bool once = false;

               // Restrict by collection scope
               if ( profile.SearchIn == SearchIn.Custom )
               {
                  sb.Append( Embedded.StringTable.GetString( 10539 ) );
                  once = true;
               }
               else if ( profile.SearchIn == SearchIn.Inventoried )
               {
                  sb.Append( Embedded.StringTable.GetString( 10617 ) );
                  once = true;
               }
               else if ( profile.SearchIn == SearchIn.All )
               {
                  sb.Append( Embedded.StringTable.GetString( 10648 ) );
                  once = true;
               }
               else if ( profile.SearchIn == SearchIn.SuppliedNoInv )
               {
                  sb.Append( Embedded.StringTable.GetString( 10483 ) );
                  once = true;
               }

               // Want mains only?
               if ( profile.IgnoreDups )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( Embedded.StringTable.GetString( 10680 ) );
                  once = true;
               }
               if ( profile.MainOnly )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( Embedded.StringTable.GetString( 10724 ) );
                  once = true;
               }

               // ID from / to?
               if ( profile.FromID.Length > 0 )
               {
                  string from = profile.KeyFrom;
                  string to = profile.KeyTo;

                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( Embedded.StringTable.GetString( 9792 ) );
                  sb.Append( from );
                  sb.Append( Embedded.StringTable.GetString( 9813 ) );
                  sb.Append( to );
                  sb.Append( Embedded.StringTable.GetString( 9326 ) );
                  once = true;
               }

               // Category
               if ( profile.Category.Length > 0 )
               {
                  // Each text filter below follows the same pattern: it applies only when its
                  // profile value is non-empty, uses Contains on the upper-cased value, and passes
                  // no second value.
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( BuildExpression( Searcher.Operator.Contains,
                                              Embedded.StringTable.GetString( 8479 ),
                                              profile.Category.ToUpper(),
                                              string.Empty,
                                              false ) );
                  once = true;
               }

               // Denomination color
               if ( profile.DenomColor.Length > 0 )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( BuildExpression( Searcher.Operator.Contains,
                                              Embedded.StringTable.GetString( 8513 ),
                                              profile.DenomColor.ToUpper(),
                                              string.Empty,
                                              false ) );
                  once = true;
               }

               // DOI
               if ( profile.DOI.Length > 0 )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( BuildExpression( Searcher.Operator.Contains,
                                              Embedded.StringTable.GetString( 8534 ),
                                              profile.DOI.ToUpper(),
                                              string.Empty,
                                              false ) );
                  once = true;
               }

               // H2O
               if ( profile.H2O.Length > 0 )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( BuildExpression( Searcher.Operator.Contains,
                                              Embedded.StringTable.GetString( 8541 ),
                                              profile.H2O.ToUpper(),
                                              string.Empty,
                                              false ) );
                  once = true;
               }

               // Location
               if ( profile.Location.Length > 0 )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( BuildExpression( Searcher.Operator.Contains,
                                              Embedded.StringTable.GetString( 8586 ),
                                              profile.Location.ToUpper(),
                                              string.Empty,
                                              false ) );
                  once = true;
               }

               // Notes
               if ( profile.Notes.Length > 0 )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( BuildExpression( Searcher.Operator.Contains,
                                              Embedded.StringTable.GetString( 8563 ),
                                              profile.Notes.ToUpper(),
                                              string.Empty,
                                              false ) );
                  once = true;
               }

               // PERF/IMP
               if ( profile.Perf.Length > 0 )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( BuildExpression( Searcher.Operator.Contains,
                                              Embedded.StringTable.GetString( 8603 ),
                                              profile.Perf.ToUpper(),
                                              string.Empty,
                                              false ) );
                  once = true;
               }

               // X-Ref
               if ( profile.XRef.Length > 0 )
               {
                  if ( once )
                     sb.Append( Embedded.StringTable.GetString( 10669 ) );
                  sb.Append( BuildExpression( Searcher.Operator.Contains,
                                              Embedded.StringTable.GetString( 8612 ),
                                              profile.XRef.ToUpper(),
                                              string.Empty,
                                              false ) );
                  once = true;
               }

               // Year issued (1/2)
               int wasYears = 0;
               // wasYears records the form used: 0 for no year filter, 1 for a single Contains
               // value, and 2 for Between. For example, YearFrom "1990" with an empty YearTo gives
               // 1, so one year parameter is added below.
               if ( profile.YearFrom.Length > 0 )
               {
                  if ( profile.YearTo.Length > 0 )
                  {
                     wasYears = 2;

                     if ( once )
                        sb.Append( Embedded.StringTable.GetString( 10669 ) );
                     sb.Append( BuildExpression( Searcher.Operator.Between,
                                                 Embedded.StringTable.GetString( 8621 ),
                                                 profile.YearFrom.ToUpper(),
                                                 profile.YearTo.ToUpper(),
                                                 false ) );
                     once = true;
                  }
                  else
                  {
                     wasYears = 1;

                     if ( once )
                        sb.Append( Embedded.StringTable.GetString( 10669 ) );
                     sb.Append( BuildExpression( Searcher.Operator.Contains,
                                                 Embedded.StringTable.GetString( 8621 ),
                                                 profile.YearFrom.ToUpper(),
                                                 string.Empty,
                                                 false ) );
                     once = true;
                  }
               }
               // The closing fragment is appended whether or not any condition was added.
               sb.Append( Embedded.StringTable.GetString( 10755 ) );

               // Parameters are cleared first so none from an earlier query remain. Then one or
               // two year values are added to match wasYears, in from-then-to order for Between.
               database.ClearParameters( Embedded.StringTable.GetString( 9895 ) );
               if ( wasYears == 1 )
                  database.AddParameter( Embedded.StringTable.GetString( 8621 ), profile.YearFrom );
               if ( wasYears == 2 )
               {
                  database.AddParameter( Embedded.StringTable.GetString( 8621 ), profile.YearFrom );
                  database.AddParameter( Embedded.StringTable.GetString( 8621 ), profile.YearTo );
               }

               // Execute
               if ( !database.ExecQuery( sb.ToString() ) )
                  throw new System.Exception( database.ErrorMessage );

               // Each query row is cached only if its key is among the sorted matched keys, so the
               // cache holds keys that both matched a PNC group and passed the SQL filter. When
               // nothing matched, the query is skipped and the cache ends empty.
               while ( database.NextRow() )
               {
                  string minkus = database.GetString( 0 );
                  int seqnum = database.GetInt( 1 );

                  if ( BinarySearchSortKey( minkus, seqnum ) >= 0 )
                  {
                     if ( !mmc.AddCache( minkus,
                                         seqnum ) )
                        throw new System.Exception( mmc.ErrorMessage );
                  }
               }
            }

            // STOW CACHE
            entryCount = mmc.Entries;
            if ( !mmc.EndCache() )
               throw new System.Exception( mmc.ErrorMessage );

            // CLOSE AND MOVE CACHE FILE
            bool ret = mmc.CloseCache( false );
            retCode = true;
         }
         #endregion

         #region Catch
         catch ( System.Exception exc )
         {
            // Same failure handling as the Power overload: close with true, then use the cancel
            // text or the prefixed exception message.
            bool bwret = mmc.CloseCache( true );
            retCode = false;
            if ( cancelRequested )
               lastError = Embedded.StringTable.GetString( 9912 );
            else
               lastError = Embedded.StringTable.GetString( 11460 ) + exc.Message;
         }
         #endregion

         // Cleanup
         finally
         {
            // Runs after success and after failure, so the matched lists never carry over to
            // another search, and query mode is restored.
            matchedMinkus.Clear();
            matchedSeqNums.Clear();
            database.Mode = DatabaseManager.DataAccess.Query;
            // Only handles that were actually created are released, based on the -1 sentinels set
            // at the start.
            if ( da >= 0 )
               database.DeleteDirectAccess( da );
            if ( qcon >= 0 )
               database.DeleteCommand( qcon );
         }

         // Done
         return retCode;
      }
   }
}
