/*
 * Saves a stamp's detail collections to their database tables, one table per kind: comments,
 * FirstDayCover, PlateNumberBlock, PlateNumberCoil, GradeData, and the two lists written through
 * FieldsWNT; it also reads and sets the inventoried flag on the master table. Each write method
 * runs the same steps on the shared database object. It remembers DTAIndex, selects the table with
 * FASetTable, and deletes the run of rows keyed by a Minkus and sequence number. It then inserts
 * one new row per in-memory item and puts DTAIndex back. The key comes from master unless the PWL
 * or PSL overloads are given one, and write methods report failure by returning false with
 * lastError filled instead of throwing.
 */
using System;
using System.Text;

namespace SyvoTo
{
    public partial class Stamp
    {
        // ***********
        public bool FAWriteComments( bool updateTS )
        {
            // Cleared first so that a true return always leaves lastError empty; only the catch
            // block sets it again.
            lastError = string.Empty;
            // The current DTAIndex is saved because FASetTable switches the shared database to
            // another table; both exits put this value back so the caller's table selection
            // survives the call.
            int DTA = database.DTAIndex;

            try
            {
                // The table must be selected before DAFindKey, DADelete and DAInsert, since those
                // calls act on whatever table the database object currently points at.
                FASetTable( DTACommands.Comments );
                // DAFindKey takes the two-part key in this order, Minkus then SeqNum. If no row
                // matches, the delete loop is skipped entirely and the method goes straight to
                // inserting.
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        // Both key fields are checked again on every row because DANextKey simply
                        // steps to the next row. The loop must stop on its own at the first row
                        // that belongs to a different Minkus/SeqNum pair, or it would delete
                        // another stamp's data.
                        if ( database.GetString( Constants.CommentsData.Minkus ).Equals( master.Minkus ) )
                            if ( database.GetInt( Constants.CommentsData.SvcBrNumber ).Equals( master.SeqNum ) )
                            {
                                // Deleting every existing row before inserting means the table
                                // ends up holding exactly the in-memory state; rows are replaced
                                // as a set, never matched and updated one by one.
                                database.DADelete();
                                // A false DANextKey means the table has run out of rows, so
                                // deleting stops there.
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        // Reached when either key field differs, which ends the run of matching
                        // rows.
                        break;
                    }

                // An empty comments string leaves no row at all for this stamp, since the old row
                // was already deleted above. A null comments value would throw here, and the catch
                // then returns false after the deletion has already happened.
                if ( comments.Length > 0 )
                {
                    // DANewRecord starts a fresh row buffer that the AddValue calls fill column by
                    // column; nothing is written until DAInsert.
                    database.DANewRecord();
                    database.AddValue( Constants.CommentsAdd.Comments, comments );
                    database.AddValue( Constants.CommentsAdd.Minkus, master.Minkus );
                    database.AddValue( Constants.CommentsAdd.SvcBrNumber, master.SeqNum );
                    // With updateTS true the row is stamped with the current local time. Otherwise
                    // master's own UpdateTS is kept, which preserves the stored time when data is
                    // only being rewritten.
                    if ( updateTS )
                        database.AddValue( Constants.CommentsAdd.UpdateTS, System.DateTime.Now );
                    else
                        database.AddValue( Constants.CommentsAdd.UpdateTS, master.UpdateTS );
                    database.DAInsert();
                }
                // Restored before returning so the database is back on the table the caller had
                // selected.
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                // Restored on failure as well, so an exception part-way through never leaves the
                // shared database pointing at this table.
                database.DTAIndex = DTA;
                // The message is a fixed prefix from the embedded string table followed by the
                // exception text. Each write method uses its own table entry, so the prefix tells
                // which table failed.
                lastError = Embedded.StringTable.GetString( 54228 ) + ex.Message;
                return false;
            }
        }

        // ***********
        public bool FAWriteFDC( bool updateTS )
        {
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                // Same replace-all pattern as FAWriteComments, applied to the first day cover
                // table keyed by master's Minkus and SeqNum.
                FASetTable( DTACommands.FDC );
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        // This table names its key column MinkusNumber, while the insert below
                        // writes the same value through FDCDataAdd.Minkus.
                        if ( database.GetString( Constants.FDCData.MinkusNumber ).Equals( master.Minkus ) )
                            if ( database.GetInt( Constants.FDCData.SvcBrNumber ).Equals( master.SeqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                // One row is inserted per FirstDayCover in list order. An empty list leaves the
                // stamp with no cover rows once the deletions above have run.
                for ( int ix = 0; ix < firstDayCovers.Count; ix++ )
                {
                    FirstDayCover fdc = firstDayCovers[ix];
                    database.DANewRecord();
                    database.AddValue( Constants.FDCDataAdd.Comments, fdc.Comments );
                    database.AddValue( Constants.FDCDataAdd.DayIssued, fdc.DayIssued );
                    database.AddValue( Constants.FDCDataAdd.Description, fdc.Description );
                    database.AddValue( Constants.FDCDataAdd.FDCMaker, fdc.FDCMaker );
                    database.AddValue( Constants.FDCDataAdd.FDCNumber, fdc.FDCNumber );
                    // The extra true argument is passed only for the value, price and net columns,
                    // here and in the methods below.
                    database.AddValue( Constants.FDCDataAdd.FDCValue, fdc.FDCValue, true );
                    database.AddValue( Constants.FDCDataAdd.Minkus, master.Minkus );
                    database.AddValue( Constants.FDCDataAdd.PurchaseDate, fdc.PurchaseDate );
                    database.AddValue( Constants.FDCDataAdd.PurchasePrice, fdc.PurchasePrice, true );
                    database.AddValue( Constants.FDCDataAdd.Quantity, fdc.Quantity );
                    database.AddValue( Constants.FDCDataAdd.SellDate, fdc.SellDate );
                    database.AddValue( Constants.FDCDataAdd.SellPrice, fdc.SellPrice, true );
                    database.AddValue( Constants.FDCDataAdd.SvcBrNumber, master.SeqNum );
                    // Each cover row carries either the current time or that cover's own UpdateTS,
                    // so untouched covers can keep their individual timestamps.
                    if ( updateTS )
                        database.AddValue( Constants.FDCDataAdd.UpdateTS, System.DateTime.Now );
                    else
                        database.AddValue( Constants.FDCDataAdd.UpdateTS, fdc.UpdateTS );
                    database.AddValue( Constants.FDCDataAdd.FDCNet, fdc.FDCNet, true );
                    database.AddValue( Constants.FDCDataAdd.Image, fdc.Image );
                    database.AddValue( Constants.FDCDataAdd.Location, fdc.Location );
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                // Prefix from its own string table entry, distinct from the comments writer's.
                lastError = Embedded.StringTable.GetString( 54263 ) + ex.Message;
                return false;
            }
        }

        // ***********
        public bool FAWritePNB( bool updateTS )
        {
            int DTA = database.DTAIndex;
            lastError = string.Empty;

            try
            {
                // Plate number blocks live in the UDPNB table and are replaced as a whole set for
                // the master key.
                FASetTable( DTACommands.UDPNB );
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( Constants.PNBData.MinkusNumber ).Equals( master.Minkus ) )
                            if ( database.GetInt( Constants.PNBData.SvcBrNumber ).Equals( master.SeqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }
                // Each PlateNumberBlock becomes one row. The values ending in NH and H are written
                // to paired column sets side by side in the same row.
                for ( int ix = 0; ix < plateNumberBlocks.Count; ix++ )
                {
                    database.DANewRecord();
                    PlateNumberBlock pnb = plateNumberBlocks[ix];
                    database.AddValue( Constants.PNBDataAdd.Minkus, master.Minkus );
                    database.AddValue( Constants.PNBDataAdd.Notes, pnb.Notes );
                    database.AddValue( Constants.PNBDataAdd.PlateNumber, pnb.PlateNumber );
                    database.AddValue( Constants.PNBDataAdd.PurchaseDateNH, pnb.PurchaseDateNH );
                    database.AddValue( Constants.PNBDataAdd.PurchasePriceNH, pnb.PurchasePriceNH, true );
                    database.AddValue( Constants.PNBDataAdd.SellDateNH, pnb.SellDateNH );
                    database.AddValue( Constants.PNBDataAdd.SellPriceNH, pnb.SellPriceNH, true );
                    database.AddValue( Constants.PNBDataAdd.PurchaseDateH, pnb.PurchaseDateH );
                    database.AddValue( Constants.PNBDataAdd.PurchasePriceH, pnb.PurchasePriceH, true );
                    database.AddValue( Constants.PNBDataAdd.SellDateH, pnb.SellDateH );
                    database.AddValue( Constants.PNBDataAdd.SellPriceH, pnb.SellPriceH, true );
                    database.AddValue( Constants.PNBDataAdd.SvcBrNumber, master.SeqNum );
                    database.AddValue( Constants.PNBDataAdd.SID, pnb.SID );
                    if ( updateTS )
                        database.AddValue( Constants.PNBDataAdd.UpdateTS, System.DateTime.Now );
                    else
                        database.AddValue( Constants.PNBDataAdd.UpdateTS, pnb.UpdateTS );
                    database.AddValue( Constants.PNBDataAdd.UserNotes, pnb.UserNotes );
                    database.AddValue( Constants.PNBDataAdd.VFHQty, pnb.VFHQty );
                    database.AddValue( Constants.PNBDataAdd.VFHVal, pnb.VFHVal, true );
                    database.AddValue( Constants.PNBDataAdd.VFNHQty, pnb.VFNHQty );
                    database.AddValue( Constants.PNBDataAdd.VFNHVal, pnb.VFNHVal, true );
                    // PNBNet is recomputed before it is written and also stored back into the
                    // in-memory block, so callers see the new total after the call. Both
                    // quantities are cast to Decimal before multiplying. For example, VFHQty 2 at
                    // VFHVal 1.50 plus VFNHQty 3 at VFNHVal 0.40 gives 3.00 + 1.20 = 4.20.
                    pnb.PNBNet = (Decimal)pnb.VFHQty * pnb.VFHVal + (Decimal)pnb.VFNHQty * pnb.VFNHVal;
                    database.AddValue( Constants.PNBDataAdd.PNBNet, pnb.PNBNet, true );
                    database.AddValue( Constants.PNBDataAdd.Image, pnb.Image );
                    database.AddValue( Constants.PNBDataAdd.Location, pnb.Location );
                    // A failure here or in any AddValue jumps to the catch, leaving the rows
                    // deleted above and any already inserted in place.
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                lastError = Embedded.StringTable.GetString( 54288 ) + ex.Message;
                return false;
            }
        }

        // ***********
        public bool FAWritePNC( bool updateTS )
        {
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                // Plate number coils use the UDPNC table with the same Minkus/SeqNum replace-all
                // pattern.
                FASetTable( DTACommands.UDPNC );
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( Constants.PNCData.MinkusNumber ).Equals( master.Minkus ) )
                            if ( database.GetInt( Constants.PNCData.SvcBrNumber ).Equals( master.SeqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                // One row per PlateNumberCoil. Its strips of 1, 3 and 5 each get their own date,
                // price, quantity and value columns in the same row.
                for ( int ix = 0; ix < plateNumberCoils.Count; ix++ )
                {
                    database.DANewRecord();
                    PlateNumberCoil pnc = plateNumberCoils[ix];
                    database.AddValue( Constants.PNCDataAdd.Minkus, master.Minkus );
                    database.AddValue( Constants.PNCDataAdd.Notes, pnc.Notes );
                    database.AddValue( Constants.PNCDataAdd.PlateNumber, pnc.PlateNumber );
                    database.AddValue( Constants.PNCDataAdd.PurchaseDate1, pnc.PurchaseDate1 );
                    database.AddValue( Constants.PNCDataAdd.PurchaseDate3, pnc.PurchaseDate3 );
                    database.AddValue( Constants.PNCDataAdd.PurchaseDate5, pnc.PurchaseDate5 );
                    database.AddValue( Constants.PNCDataAdd.PurchasePrice1, pnc.PurchasePrice1, true );
                    database.AddValue( Constants.PNCDataAdd.PurchasePrice3, pnc.PurchasePrice3, true );
                    database.AddValue( Constants.PNCDataAdd.PurchasePrice5, pnc.PurchasePrice5, true );
                    database.AddValue( Constants.PNCDataAdd.QStripOf1, pnc.QStripOf1 );
                    database.AddValue( Constants.PNCDataAdd.QStripOf3, pnc.QStripOf3 );
                    database.AddValue( Constants.PNCDataAdd.QStripOf5, pnc.QStripOf5 );
                    database.AddValue( Constants.PNCDataAdd.SellDate1, pnc.SellDate1 );
                    database.AddValue( Constants.PNCDataAdd.SellDate3, pnc.SellDate3 );
                    database.AddValue( Constants.PNCDataAdd.SellDate5, pnc.SellDate5 );
                    database.AddValue( Constants.PNCDataAdd.SellPrice1, pnc.SellPrice1, true );
                    // The column for SellPrice3 is given by SlotCount rather than by a constant,
                    // unlike its neighbours.
                    database.AddValue( SlotCount, pnc.SellPrice3, true );
                    database.AddValue( Constants.PNCDataAdd.SellPrice5, pnc.SellPrice5, true );
                    database.AddValue( Constants.PNCDataAdd.SvcBrNumber, master.SeqNum );
                    database.AddValue( Constants.PNCDataAdd.SID, pnc.SID );
                    database.AddValue( Constants.PNCDataAdd.StripOf1, pnc.StripOf1, true );
                    database.AddValue( Constants.PNCDataAdd.StripOf3, pnc.StripOf3, true );
                    database.AddValue( Constants.PNCDataAdd.StripOf5, pnc.StripOf5, true );
                    if ( updateTS )
                        database.AddValue( Constants.PNCDataAdd.UpdateTS, System.DateTime.Now );
                    else
                        database.AddValue( Constants.PNCDataAdd.UpdateTS, pnc.UpdateTS );
                    database.AddValue( Constants.PNCDataAdd.UserNotes, pnc.UserNotes );
                    // Unlike PNBNet, PNCNet is written as the coil already holds it; nothing here
                    // recomputes it.
                    database.AddValue( Constants.PNCDataAdd.PNCNet, pnc.PNCNet, true );
                    database.AddValue( Constants.PNCDataAdd.Image, pnc.Image );
                    database.AddValue( Constants.PNCDataAdd.Location, pnc.Location );
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                lastError = Embedded.StringTable.GetString( 54313 ) + ex.Message;
                return false;
            }
        }

        // ***********
        public bool FAWriteGRD( bool updateTS )
        {
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                // Grade rows are deleted and rewritten for the master key, like the other detail
                // tables.
                FASetTable( DTACommands.GradeData );
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        // The delete loop reads the key through the GradeDataAdd constants, the
                        // same ones the insert uses, while the other tables read through separate
                        // Data constants.
                        if ( database.GetString( Constants.GradeDataAdd.Minkus ).Equals( master.Minkus ) )
                            if ( database.GetInt( Constants.GradeDataAdd.SvcBrNumber ).Equals( master.SeqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                for ( int ix = 0; ix < grades.Count; ix++ )
                {
                    database.DANewRecord();
                    GradeData grd = grades[ix];
                    // The grade column receives the grade's InternalName.
                    database.AddValue( Constants.GradeDataAdd.GradeName, grd.InternalName );                    
                    database.AddValue( Constants.GradeDataAdd.MarketValue, grd.MarketValue, true );
                    database.AddValue( Constants.GradeDataAdd.Minkus, master.Minkus );
                    database.AddValue( Constants.GradeDataAdd.NetValue, grd.NetValue, true );
                    database.AddValue( Constants.GradeDataAdd.PurchaseDate, grd.PurchaseDate );
                    database.AddValue( Constants.GradeDataAdd.PurchasePrice, grd.PurchasePrice, true );
                    database.AddValue( Constants.GradeDataAdd.Quantity, grd.Quantity );
                    database.AddValue( Constants.GradeDataAdd.SellDate, grd.SellDate );
                    database.AddValue( Constants.GradeDataAdd.SellPrice, grd.SellPrice, true );
                    database.AddValue( Constants.GradeDataAdd.SvcBrNumber, master.SeqNum );
                    database.AddValue( Constants.GradeDataAdd.StampQty, grd.StampQty );
                    database.AddValue( Constants.GradeDataAdd.StampsPerGrade, grd.StampsPerGrade );
                    if ( updateTS )
                        database.AddValue( Constants.GradeDataAdd.UpdateTS, System.DateTime.Now );
                    else
                        database.AddValue( Constants.GradeDataAdd.UpdateTS, grd.UpdateTS );
                    database.AddValue( Constants.GradeDataAdd.UserValue, grd.UserValue, true );
                    database.AddValue( Constants.GradeDataAdd.Comments, grd.Comments );
                    database.AddValue( Constants.GradeDataAdd.Location, grd.Location );
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                lastError = Embedded.StringTable.GetString( 54338 ) + ex.Message;
                return false;
            }
        }

        // ***********
        public void FASetInventoried( bool inventoried, string minkus, int seqNum )
        {
            // Unlike the write methods, these two do not save or restore DTAIndex, do not touch
            // lastError and have no catch, so exceptions reach the caller. The key comes from the
            // parameters, not from master.
            FASetTable( DTACommands.UDMaster );
            // If no master row has this key, nothing is changed and the caller gets no signal.
            if ( database.DAFindKey( new object[] { minkus, seqNum } ) )
            {
                database.SetValue( Constants.StampData.InvFlag, inventoried );
                // DAUpdate writes the changed flag back to the row that DAFindKey positioned on.
                database.DAUpdate();
            }
        }

        /// <summary>
        /// Returns whether the master row exists; inventoried holds the stored flag only when it
        /// does, and false otherwise.
        /// </summary>
        public bool FAGetInventoried( out bool inventoried, string minkus, int seqNum )
        {
            FASetTable( DTACommands.UDMaster );
            if ( database.DAFindKey( new object[] { minkus, seqNum } ) )
            {
                inventoried = database.GetBool( Constants.StampData.InvFlag );
                return true;
            }
            inventoried = false;
            return false;
        }

        public bool FAWritePWL( bool updateTS )
        {
            // Passing an empty Minkus makes the full overload fall back to master's key, so the
            // zero sequence number is never used.
            return FAWritePWL( updateTS, string.Empty, 0 );
        }

        // ***********
        public bool FAWritePWL( bool updateTS, string minkus, int seqNum )
        {
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                FASetTable( DTACommands.PWL );
                // Only Minkus is tested: any empty string replaces both values with master's,
                // whatever seqNum was given. A null minkus throws here, and the catch turns that
                // into a false return.
                if ( minkus.Length == 0 )
                {
                    minkus = master.Minkus;
                    seqNum = master.SeqNum;
                }
                // From here on the local minkus and seqNum are used for the search, the deletes
                // and every inserted row. A caller can therefore write this list under a key other
                // than master's.
                if ( database.DAFindKey( new object[] { minkus, seqNum } ) )
                    while ( true )
                    {
                        // PWL and PSL rows share the FieldsWNT column names, so both tables use
                        // the same key check.
                        if ( database.GetString( FieldsWNT.Minkus ).Equals( minkus ) )
                            if ( database.GetInt( FieldsWNT.SequenceNum ).Equals( seqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                // Each BuyListEntry becomes one row; its BuyQty fills the shared Quantity column.
                for ( int ix = 0; ix < pwlRecords.Count; ix++ )
                {
                    database.DANewRecord();
                    BuyListEntry pwl = pwlRecords[ix];
                    database.AddValue( FieldsWNT.Quantity, pwl.BuyQty );
                    database.AddValue( FieldsWNT.Grade, pwl.Grade );
                    database.AddValue( FieldsWNT.Minkus, minkus );
                    database.AddValue( FieldsWNT.SequenceNum, seqNum );
                    // TypeToBuy is the only column that differs from the PSL rows, which write
                    // TypeToSell instead.
                    database.AddValue( FieldsWNT.TypeToBuy, pwl.TypeToBuy );
                    if ( updateTS )
                        database.AddValue( FieldsWNT.UpdateTS, System.DateTime.Now );
                    else
                        database.AddValue( FieldsWNT.UpdateTS, pwl.UpdateTS );
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                // Prefix from its own string table entry, so a PWL failure can be told apart from
                // the others.
                lastError = Embedded.StringTable.GetString( 54363 ) + ex.Message;
                return false;
            }
        }

        public bool FAWritePSL( bool updateTS )
        {
            // Same fallback as the PWL overload: the empty Minkus selects master's key.
            return FAWritePSL( updateTS, string.Empty, 0 );
        }

        // ***********
        public bool FAWritePSL( bool updateTS, string minkus, int seqNum )
        {
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                FASetTable( DTACommands.PSL );
                // As in FAWritePWL, an empty Minkus replaces both key parts with master's values
                // before the search.
                if ( minkus.Length == 0 )
                {
                    minkus = master.Minkus;
                    seqNum = master.SeqNum;
                }
                // The delete run uses the same FieldsWNT key check as the PWL table, but on the
                // PSL table selected above.
                if ( database.DAFindKey( new object[] { minkus, seqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( FieldsWNT.Minkus ).Equals( minkus ) )
                            if ( database.GetInt( FieldsWNT.SequenceNum ).Equals( seqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                // Each SellList entry becomes one row, with SellQty written into the shared
                // Quantity column.
                for ( int ix = 0; ix < pslRecords.Count; ix++ )
                {
                    database.DANewRecord();
                    SellList psl = pslRecords[ix];
                    database.AddValue( FieldsWNT.Quantity, psl.SellQty );
                    database.AddValue( FieldsWNT.Grade, psl.Grade );
                    database.AddValue( FieldsWNT.Minkus, minkus );
                    database.AddValue( FieldsWNT.SequenceNum, seqNum );
                    database.AddValue( FieldsWNT.TypeToSell, psl.TypeToSell );
                    // Timestamp choice follows updateTS as in every other writer; false keeps each
                    // entry's own UpdateTS.
                    if ( updateTS )
                        database.AddValue( FieldsWNT.UpdateTS, System.DateTime.Now );
                    else
                        database.AddValue( FieldsWNT.UpdateTS, psl.UpdateTS );
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                // Prefix from its own string table entry, followed by the exception text.
                lastError = Embedded.StringTable.GetString( 54388 ) + ex.Message;
                return false;
            }
        }
    }
}
