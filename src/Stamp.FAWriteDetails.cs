using System;
using System.Text;

namespace SyvoTo
{
    public partial class Stamp
    {
        // ***********
        public bool FAWriteComments( bool updateTS )
        {
            // Replaces all of this stamp's comment rows with the current comments text, in one
            // table.
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                FASetTable( DTACommands.Comments );
                // DAFindKey positions on the first row matching (Minkus, SeqNum); the loop deletes
                // rows until the key changes or the table ends, so every existing row for this
                // stamp is removed before the new set is written.
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        // Both key columns are rechecked because the cursor moves through rows in
                        // key order and stops at the first row that belongs to another stamp.
                        if ( database.GetString( 0 ).Equals( master.Minkus ) )
                            if ( database.GetInt( 1 ).Equals( master.SeqNum ) )
                            {
                                database.DADelete();
                                // After a delete the next row is reached with DANextKey; when none
                                // is left the loop ends instead of reading past the end.
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        // The first row whose key differs ends the loop, so rows for other stamps
                        // are never touched.
                        break;
                    }

                // An empty comment string writes no row, so saving empty comments removes the
                // stamp's comment row entirely.
                if ( comments.Length > 0 )
                {
                    database.DANewRecord();
                    database.AddValue( 2, comments );
                    database.AddValue( 0, master.Minkus );
                    database.AddValue( 1, master.SeqNum );
                    // When updateTS is false the stamp's stored timestamp is kept, so a copy or
                    // restore does not look like a fresh edit.
                    if ( updateTS )
                        database.AddValue( 3, System.DateTime.Now );
                    else
                        database.AddValue( 3, master.UpdateTS );
                    database.DAInsert();
                }
                // The caller's table index is put back on both the success and the failure path,
                // so callers can keep using the table they had selected.
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                // Failures are reported through lastError and a false return value rather than by
                // throwing.
                lastError = Embedded.StringTable.GetString( 54228 ) + ex.Message;
                return false;
            }
        }

        // ***********
        public bool FAWriteFDC( bool updateTS )
        {
            // Replaces all first-day cover rows for the stamp with the entries in firstDayCovers;
            // an empty list leaves the stamp with no FDC rows.
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                FASetTable( DTACommands.FDC );
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( 0 ).Equals( master.Minkus ) )
                            if ( database.GetInt( 1 ).Equals( master.SeqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                // Rows are written in list order, one row per cover.
                for ( int ix = 0; ix < firstDayCovers.Count; ix++ )
                {
                    FirstDayCover fdc = firstDayCovers[ix];
                    database.DANewRecord();
                    database.AddValue( 6, fdc.Comments );
                    database.AddValue( 4, fdc.DayIssued );
                    database.AddValue( 3, fdc.Description );
                    database.AddValue( 5, fdc.FDCMaker );
                    database.AddValue( 2, fdc.FDCNumber );
                    // The extra true argument is passed only for money values such as value,
                    // prices and net.
                    database.AddValue( 7, fdc.FDCValue, true );
                    database.AddValue( 0, master.Minkus );
                    database.AddValue( 10, fdc.PurchaseDate );
                    database.AddValue( 11, fdc.PurchasePrice, true );
                    database.AddValue( 8, fdc.Quantity );
                    database.AddValue( 12, fdc.SellDate );
                    database.AddValue( 13, fdc.SellPrice, true );
                    database.AddValue( 1, master.SeqNum );
                    if ( updateTS )
                        database.AddValue( 14, System.DateTime.Now );
                    else
                        database.AddValue( 14, fdc.UpdateTS );
                    // FDCNet is written exactly as it is held on the cover; unlike PNBNet it is
                    // not recalculated here.
                    database.AddValue( 9, fdc.FDCNet, true );
                    database.AddValue( 15, fdc.Image );
                    database.AddValue( 16, fdc.Location );
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                lastError = Embedded.StringTable.GetString( 54263 ) + ex.Message;
                return false;
            }
        }

        // ***********
        public bool FAWritePNB( bool updateTS )
        {
            // Replaces all plate number block rows for the stamp with plateNumberBlocks.
            int DTA = database.DTAIndex;
            lastError = string.Empty;

            try
            {
                FASetTable( DTACommands.UDPNB );
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( 0 ).Equals( master.Minkus ) )
                            if ( database.GetInt( 1 ).Equals( master.SeqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }
                for ( int ix = 0; ix < plateNumberBlocks.Count; ix++ )
                {
                    database.DANewRecord();
                    PlateNumberBlock pnb = plateNumberBlocks[ix];
                    database.AddValue( 0, master.Minkus );
                    database.AddValue( 4, pnb.Notes );
                    database.AddValue( 3, pnb.PlateNumber );
                    database.AddValue( 12, pnb.PurchaseDateNH );
                    database.AddValue( 14, pnb.PurchasePriceNH, true );
                    database.AddValue( 16, pnb.SellDateNH );
                    database.AddValue( 18, pnb.SellPriceNH, true );
                    database.AddValue( 11, pnb.PurchaseDateH );
                    database.AddValue( 13, pnb.PurchasePriceH, true );
                    database.AddValue( 15, pnb.SellDateH );
                    database.AddValue( 17, pnb.SellPriceH, true );
                    database.AddValue( 1, master.SeqNum );
                    database.AddValue( 2, pnb.SID );
                    if ( updateTS )
                        database.AddValue( 19, System.DateTime.Now );
                    else
                        database.AddValue( 19, pnb.UpdateTS );
                    database.AddValue( 10, pnb.UserNotes );
                    database.AddValue( 7, pnb.VFHQty );
                    database.AddValue( 5, pnb.VFHVal, true );
                    database.AddValue( 8, pnb.VFNHQty );
                    database.AddValue( 6, pnb.VFNHVal, true );
                    // PNBNet is recalculated before it is saved, and it is also written back to
                    // the in-memory block. Example: 2 hinged at 1.50 plus 3 never-hinged at 2.00
                    // gives 2*1.50 + 3*2.00 = 9.00.
                    pnb.PNBNet = (Decimal)pnb.VFHQty * pnb.VFHVal + (Decimal)pnb.VFNHQty * pnb.VFNHVal;
                    database.AddValue( 9, pnb.PNBNet, true );
                    database.AddValue( 20, pnb.Image );
                    database.AddValue( 21, pnb.Location );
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
            // Replaces all plate number coil rows for the stamp with plateNumberCoils; the
            // strip-of-1, strip-of-3 and strip-of-5 fields each have their own columns.
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                FASetTable( DTACommands.UDPNC );
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( 0 ).Equals( master.Minkus ) )
                            if ( database.GetInt( 1 ).Equals( master.SeqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                for ( int ix = 0; ix < plateNumberCoils.Count; ix++ )
                {
                    database.DANewRecord();
                    PlateNumberCoil pnc = plateNumberCoils[ix];
                    database.AddValue( 0, master.Minkus );
                    database.AddValue( 4, pnc.Notes );
                    database.AddValue( 3, pnc.PlateNumber );
                    database.AddValue( 13, pnc.PurchaseDate1 );
                    database.AddValue( 14, pnc.PurchaseDate3 );
                    database.AddValue( 15, pnc.PurchaseDate5 );
                    database.AddValue( 16, pnc.PurchasePrice1, true );
                    database.AddValue( 17, pnc.PurchasePrice3, true );
                    database.AddValue( 18, pnc.PurchasePrice5, true );
                    database.AddValue( 8, pnc.QStripOf1 );
                    database.AddValue( 9, pnc.QStripOf3 );
                    database.AddValue( 10, pnc.QStripOf5 );
                    database.AddValue( 19, pnc.SellDate1 );
                    database.AddValue( 20, pnc.SellDate3 );
                    database.AddValue( 21, pnc.SellDate5 );
                    database.AddValue( 22, pnc.SellPrice1, true );
                    // The column for SellPrice3 is given by SlotCount rather than by a literal,
                    // unlike its neighbours.
                    database.AddValue( SlotCount, pnc.SellPrice3, true );
                    database.AddValue( 24, pnc.SellPrice5, true );
                    database.AddValue( 1, master.SeqNum );
                    database.AddValue( 2, pnc.SID );
                    database.AddValue( 5, pnc.StripOf1, true );
                    database.AddValue( 6, pnc.StripOf3, true );
                    database.AddValue( 7, pnc.StripOf5, true );
                    if ( updateTS )
                        database.AddValue( 25, System.DateTime.Now );
                    else
                        database.AddValue( 25, pnc.UpdateTS );
                    database.AddValue( 12, pnc.UserNotes );
                    // PNCNet is saved as it is held on the coil and is not recalculated here.
                    database.AddValue( 11, pnc.PNCNet, true );
                    database.AddValue( 26, pnc.Image );
                    database.AddValue( 27, pnc.Location );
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
            // Replaces all grade holding rows for the stamp with the entries in grades.
            lastError = string.Empty;
            int DTA = database.DTAIndex;

            try
            {
                FASetTable( DTACommands.GradeData );
                if ( database.DAFindKey( new object[] { master.Minkus, master.SeqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( 0 ).Equals( master.Minkus ) )
                            if ( database.GetInt( 1 ).Equals( master.SeqNum ) )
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
                    database.AddValue( 2, grd.InternalName );                    
                    database.AddValue( 11, grd.MarketValue, true );
                    database.AddValue( 0, master.Minkus );
                    database.AddValue( 12, grd.NetValue, true );
                    database.AddValue( 5, grd.PurchaseDate );
                    database.AddValue( 6, grd.PurchasePrice, true );
                    database.AddValue( 3, grd.Quantity );
                    database.AddValue( 7, grd.SellDate );
                    database.AddValue( 8, grd.SellPrice, true );
                    database.AddValue( 1, master.SeqNum );
                    database.AddValue( 13, grd.StampQty );
                    database.AddValue( 9, grd.StampsPerGrade );
                    if ( updateTS )
                        database.AddValue( 10, System.DateTime.Now );
                    else
                        database.AddValue( 10, grd.UpdateTS );
                    database.AddValue( 4, grd.UserValue, true );
                    database.AddValue( 14, grd.Comments );
                    database.AddValue( 15, grd.Location );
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
            // Sets the inventoried flag on the master row for the given key. If no row matches,
            // nothing changes and no error is reported.
            FASetTable( DTACommands.UDMaster );
            if ( database.DAFindKey( new object[] { minkus, seqNum } ) )
            {
                database.SetValue( 42, inventoried );
                database.DAUpdate();
            }
        }

        /// <summary>
        /// Returns false and sets inventoried to false when the master row is missing, so the
        /// caller can tell a missing stamp from one that has not been inventoried.
        /// </summary>
        public bool FAGetInventoried( out bool inventoried, string minkus, int seqNum )
        {
            FASetTable( DTACommands.UDMaster );
            if ( database.DAFindKey( new object[] { minkus, seqNum } ) )
            {
                inventoried = database.GetBool( 42 );
                return true;
            }
            inventoried = false;
            return false;
        }

        public bool FAWritePWL( bool updateTS )
        {
            // An empty minkus tells the overload to use the current master stamp's key.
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
                // A zero-length minkus selects the current master's key, so a stamp whose minkus
                // really is empty cannot be addressed explicitly. A null minkus throws here, and
                // the catch turns that into a false return.
                if ( minkus.Length == 0 )
                {
                    minkus = master.Minkus;
                    seqNum = master.SeqNum;
                }
                if ( database.DAFindKey( new object[] { minkus, seqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( 0 ).Equals( minkus ) )
                            if ( database.GetInt( 1 ).Equals( seqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                for ( int ix = 0; ix < pwlRecords.Count; ix++ )
                {
                    database.DANewRecord();
                    BuyListEntry pwl = pwlRecords[ix];
                    database.AddValue( 3, pwl.BuyQty );
                    database.AddValue( 2, pwl.Grade );
                    // The resolved key is written to every row instead of master's, so the want
                    // list can be saved under another stamp's key.
                    database.AddValue( 0, minkus );
                    database.AddValue( 1, seqNum );
                    database.AddValue( 4, pwl.TypeToBuy );
                    if ( updateTS )
                        database.AddValue( 5, System.DateTime.Now );
                    else
                        database.AddValue( 5, pwl.UpdateTS );
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                lastError = Embedded.StringTable.GetString( 54363 ) + ex.Message;
                return false;
            }
        }

        public bool FAWritePSL( bool updateTS )
        {
            // An empty minkus tells the overload to use the current master stamp's key.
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
                // A zero-length minkus selects the current master's key. A null minkus throws
                // here, and the catch turns that into a false return.
                if ( minkus.Length == 0 )
                {
                    minkus = master.Minkus;
                    seqNum = master.SeqNum;
                }
                if ( database.DAFindKey( new object[] { minkus, seqNum } ) )
                    while ( true )
                    {
                        if ( database.GetString( 0 ).Equals( minkus ) )
                            if ( database.GetInt( 1 ).Equals( seqNum ) )
                            {
                                database.DADelete();
                                if ( !database.DANextKey() )
                                    break;
                                continue;
                            }
                        break;
                    }

                for ( int ix = 0; ix < pslRecords.Count; ix++ )
                {
                    database.DANewRecord();
                    SellList psl = pslRecords[ix];
                    database.AddValue( 3, psl.SellQty );
                    database.AddValue( 2, psl.Grade );
                    // The resolved key is written to every row, so the sell list can be saved
                    // under another stamp's key.
                    database.AddValue( 0, minkus );
                    database.AddValue( 1, seqNum );
                    database.AddValue( 4, psl.TypeToSell );
                    if ( updateTS )
                        database.AddValue( 5, System.DateTime.Now );
                    else
                        database.AddValue( 5, psl.UpdateTS );
                    database.DAInsert();
                }
                database.DTAIndex = DTA;
                return true;
            }
            catch ( Exception ex )
            {
                database.DTAIndex = DTA;
                lastError = Embedded.StringTable.GetString( 54388 ) + ex.Message;
                return false;
            }
        }
    }
}
