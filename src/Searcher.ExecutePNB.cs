/*
 * Runs a plate-number-block search in two passes and writes the matching keys to a cache file. The
 * first pass walks the direct-access rows, gathers consecutive rows that share a Minkus number and
 * sequence number into one group, and tests each group with MatchPNB, recording the keys of groups
 * that match. If any group matched, those keys are sorted, a filtered query built from the profile
 * is run, and each returned row whose key is among the matched keys is added to the cache. The
 * command and direct-access handles are released whether or not an error occurs, and the cache is
 * closed in both the success and error paths.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Embedded;


namespace SyvoTo
{
    public partial class Searcher
    {
		// processes a search request according to profile, results are returned
		// via a ListCache object, serialized to cacheFile
		public bool Execute( PNBSearchProfile profile, string cacheFile)

		{
			// Stays false unless every step in the try block completes.
			bool res = false;

			// Reset so a message from an earlier search is not reported for this one.
			lastError = string.Empty;

			ListCache cache = new ListCache();

			// A value of -1 marks the command as not created, so the cleanup at the end deletes
			// only handles that exist; dbAccess below follows the same rule.
			int dbCmd = -1;

			// These lists are shared with other methods of the class, so they are emptied here to
			// keep keys from a previous search out of this one.
			pendingIds.Clear();
			matchedMinkus.Clear();
			matchedSeqNums.Clear();

			// The translated operators are stored on the profile, which is what MatchPNB receives
			// for each group.
			profile.OpV = TranslateOperator( profile.OpValue);
			profile.OpQ = TranslateOperator( profile.OpQuantity);

			int dbAccess = -1;

			try
			{
				// The cache is created before any database work; if this or any later step throws,
				// the catch block closes the cache with true.
				if ( !cache.CreateCache( cacheFile, controlData.DataName, StringTable.GetString( 11497), true, 0))
					throw new Exception( cache.ErrorMessage);

				// A negative handle means the command could not be created.
				dbCmd = database.CreateCommand();

				if ( dbCmd < 0)
					throw new Exception( database.ErrorMessage);

				dbAccess = database.CreateDirectAccess( StringTable.GetString( 11534), StringTable.GetString( 11545));

				// oldSeq starts at -1 to mean that no group is open yet.
				string mincNo, oldMincNo = string.Empty;
				int seq, oldSeq = -1;

				List<Stamp.PlateNumberBlock> PNBList = new List<Stamp.PlateNumberBlock>();
				Stamp.PlateNumberBlock refPNB;
				List<bool> match = new List<bool>();
				// Index of the next free slot in PNBList, which always equals its count.
				int x = 0;

				while( database.DANextKey())
				{
					mincNo = database.GetString( 0);
					seq = database.GetInt( 1);

					// On the first row the previous key is set to that row's key, so the first row
					// opens a group instead of ending an empty one.
					if ( oldSeq < 0)
					{
						oldMincNo = mincNo;
						oldSeq = seq;
					}

					// A group ends at the first row whose key differs. For keys (A,1), (A,1),
					// (A,2), the first two rows form one group; the third row sends that two-row
					// group to MatchPNB and then opens a new group.
					if ( ( mincNo.Equals( oldMincNo)) && ( seq == oldSeq))
					{
						PNBList.Add( new Stamp.PlateNumberBlock());

						// The new entry is read out, filled from the current row, and stored back
						// at the same index before x moves to the next slot.
						refPNB = PNBList[x];

						refPNB.Minkus = mincNo;
						refPNB.SeqNum = seq;

						// Column ordinals are not read in order; this mapping must stay identical
						// to the one in the else branch, since both build a block from the current
						// row.
						refPNB.Notes = database.GetString( 4);
						refPNB.PlateNumber = database.GetString( 3);
						refPNB.VFHQty = database.GetInt( 7);
						refPNB.VFNHQty = database.GetInt( 8);
						refPNB.VFHVal = database.GetMoney( 5);
						refPNB.VFNHVal = database.GetMoney( 6);
						refPNB.UserNotes = database.GetString( 10);
						refPNB.PurchaseDateH = database.GetDateTime( 11);
						refPNB.PurchasePriceH = database.GetMoney( 13);
						refPNB.SellDateH = database.GetDateTime( 15);
						refPNB.SellPriceH = database.GetMoney( 17);
						refPNB.PurchaseDateNH = database.GetDateTime( 12);
						refPNB.PurchasePriceNH = database.GetMoney( 14);
						refPNB.SellDateNH = database.GetDateTime( 16);
						refPNB.SellPriceNH = database.GetMoney( 18);
						refPNB.SID = database.GetShort( 2);
						refPNB.UpdateTS = database.GetDateTime( 19);
						refPNB.PNBNet = database.GetMoney( 9);
						refPNB.Image = database.GetString( 20);
						refPNB.Location = database.GetString( 21);

						PNBList[x++] = refPNB;
					}
					else
					{
						// Every entry in the finished group shares one key, so only the first
						// entry's key is recorded.
						if ( MatchPNB( ref profile, ref PNBList, ref match))
						{
							refPNB = PNBList[0];

							matchedMinkus.Add( refPNB.Minkus);
							matchedSeqNums.Add( refPNB.SeqNum);
						}

						// The finished group is discarded, and the current row, which belongs to
						// the next key, starts the new group.
						PNBList.Clear();
						x = 0;
						oldMincNo = mincNo;
						oldSeq = seq;

						PNBList.Add( new Stamp.PlateNumberBlock());

						refPNB = PNBList[x];

						refPNB.Minkus = mincNo;
						refPNB.SeqNum = seq;

						refPNB.Notes = database.GetString( 4);
						refPNB.PlateNumber = database.GetString( 3);
						refPNB.VFHQty = database.GetInt( 7);
						refPNB.VFNHQty = database.GetInt( 8);
						refPNB.VFHVal = database.GetMoney( 5);
						refPNB.VFNHVal = database.GetMoney( 6);
						refPNB.UserNotes = database.GetString( 10);
						refPNB.PurchaseDateH = database.GetDateTime( 11);
						refPNB.PurchasePriceH = database.GetMoney( 13);
						refPNB.SellDateH = database.GetDateTime( 15);
						refPNB.SellPriceH = database.GetMoney( 17);
						refPNB.PurchaseDateNH = database.GetDateTime( 12);
						refPNB.PurchasePriceNH = database.GetMoney( 14);
						refPNB.SellDateNH = database.GetDateTime( 16);
						refPNB.SellPriceNH = database.GetMoney( 18);
						refPNB.SID = database.GetShort( 2);
						refPNB.UpdateTS = database.GetDateTime( 19);
						refPNB.PNBNet = database.GetMoney( 9);
						refPNB.Image = database.GetString( 20);
						refPNB.Location = database.GetString( 21);

						PNBList[x++] = refPNB;
					}
				}

				// The last group is never followed by a key change, so it is tested here after the
				// loop.
				if ( MatchPNB( ref profile, ref PNBList, ref match))
				{
					refPNB = PNBList[0];

					matchedMinkus.Add( refPNB.Minkus);
					matchedSeqNums.Add( refPNB.SeqNum);
				}

				// obtain the relevant inventory
				if ( matchedMinkus.Count > 0)
				{
					database.Mode = DatabaseManager.DataAccess.Query;

					// The matched keys must be sorted before BinarySearchSortKey looks them up in
					// the result loop.
					ShellSortKeys();

					// construct the query to obtain the remaining stamps
					StringBuilder where = new StringBuilder();

					// get the SQL
					where.Append( sqlData.GetSQL( StringTable.GetString( 9351)));

					where.Append( StringTable.GetString( 9378));

					// Becomes true once any clause is appended, so every later clause is preceded
					// by the connector string.
					bool andReqd = false;

					// start of filtering (SearchIn/IgnoreDups/MainOnly)
					if ( profile.SearchIn == SearchIn.Custom)
					{
						where.Append( StringTable.GetString( 10539));

						andReqd = true;
					}
					else if ( profile.SearchIn == SearchIn.Inventoried)
					{
						where.Append( StringTable.GetString( 10617));

						andReqd = true;
					}
					else if ( profile.SearchIn == SearchIn.SuppliedNoInv)
					{
						where.Append( StringTable.GetString( 10483));

						andReqd = true;
					}
					else if ( profile.SearchIn == SearchIn.All)
					{
						where.Append( StringTable.GetString( 10648));
						andReqd = true;
					}

					if ( profile.IgnoreDups)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						where.Append( StringTable.GetString( 10680));
						andReqd = true;
					}

					if ( profile.MainOnly)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						where.Append( StringTable.GetString( 10724));
						andReqd = true;
					}

					string keyFrom, keyTo;

					// The key range is applied only when FromID is set; single quotes are doubled
					// so the values stay inside their SQL string literals.
					if ( profile.FromID.Length > 0)
					{
						keyFrom = profile.KeyFrom.Replace( "'", "''");
						keyTo = profile.KeyTo.Replace( "'", "''");

						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						where.Append( StringTable.GetString( 9792));
						where.Append( keyFrom);
						where.Append( StringTable.GetString( 9813));
						where.Append( keyTo);
						where.Append( StringTable.GetString( 9326));

						andReqd = true;
					}

					// Each text filter is upper-cased and added as a Contains expression, and only
					// when it is non-empty.
					if ( profile.Category.Length > 0)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8479), profile.Category.ToUpper(), string.Empty, false));

						andReqd = true;
					}

					if ( profile.DenomColor.Length > 0)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8513), profile.DenomColor.ToUpper(), string.Empty, false));

						andReqd = true;
					}

					if ( profile.DOI.Length > 0)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8534), profile.DOI.ToUpper(), string.Empty, false));

						andReqd = true;
					}

					if ( profile.H2O.Length > 0)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8541), profile.H2O.ToUpper(), string.Empty, false));

						andReqd = true;
					}

					if ( profile.Location.Length > 0)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						andReqd = true;
						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8586), profile.Location.ToUpper(), string.Empty, false));
					}

					if ( profile.Notes.Length > 0)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						andReqd = true;
						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8563), profile.Notes.ToUpper(), string.Empty, false));
					}

					if ( profile.Perf.Length > 0)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						andReqd = true;
						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8603), profile.Perf.ToUpper(), string.Empty, false));
					}

					if ( profile.XRef.Length > 0)
					{
						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						andReqd = true;
						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8612), profile.XRef.ToUpper(), string.Empty, false));
					}

					// 0 means no year filter, 1 means YearFrom only, and 2 means both years;
					// YearTo on its own is ignored. The same value selects which parameters are
					// added below.
					int yearSel = 0;

					if ( ( profile.YearFrom.Length > 0) && ( profile.YearTo.Length > 0))
					{
						yearSel = 2;

						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						andReqd = true;
						where.Append( BuildExpression( Operator.Between, StringTable.GetString( 8621), profile.YearFrom.ToUpper(), profile.YearTo.ToUpper(), false));
					}
					else if ( profile.YearFrom.Length > 0)
					{
						yearSel = 1;

						if ( andReqd)
							where.Append( StringTable.GetString( 10669));

						andReqd = true;
						where.Append( BuildExpression( Operator.Contains, StringTable.GetString( 8621), profile.YearFrom.ToUpper(), string.Empty, false));
					}

					// finish the SQL statement
					where.Append( StringTable.GetString( 10755));

					// Parameters are cleared before the year values are added, so none remain from
					// an earlier query.
					database.ClearParameters( StringTable.GetString( 9895));

					if ( yearSel == 1)
					{
						database.AddParameter( StringTable.GetString( 8621), profile.YearFrom);
					}

					if ( yearSel == 2)
					{
						database.AddParameter( StringTable.GetString( 8621), profile.YearFrom);
						database.AddParameter( StringTable.GetString( 8621), profile.YearTo);
					}

					if ( !database.ExecQuery( where.ToString()))
						throw new Exception( database.ErrorMessage);

					while( database.NextRow())
					{
						mincNo = database.GetString( 0);
						seq = database.GetInt( 1);

						// A negative result means the row's key did not match in the first pass,
						// so the row is skipped.
						if ( BinarySearchSortKey( mincNo, seq) >= 0)
						{
							if ( !cache.AddCache( mincNo, seq))
								throw new Exception( cache.ErrorMessage);
						}

					}
				}

				// The entry count is read before the cache is ended.
				entryCount = cache.Entries;

				if ( !cache.EndCache())
					throw new Exception( cache.ErrorMessage);

				// Closes with false on success; the catch block closes with true.
				bool closeRes = cache.CloseCache( false);

				res = true;
			}
			catch( Exception caught)
			{
				bool closeRes = cache.CloseCache( true);

				res = false;

				// A cancelled search reports its own message instead of the exception text.
				if ( cancelRequested)
					lastError = StringTable.GetString( 9912);
				else
					lastError = StringTable.GetString( 11560) + caught.Message;
			}

			// Cleared on both paths, so the key lists hold nothing once the search returns.
			matchedMinkus.Clear();
			matchedSeqNums.Clear();

			// The mode is reset to Query on every exit, including when no group matched.
			database.Mode = DatabaseManager.DataAccess.Query;

			if ( dbAccess >= 0)
				database.DeleteDirectAccess( dbAccess);

			if ( dbCmd >= 0)
				database.DeleteCommand( dbCmd);

			return res;
		}
	}
}
