// Stand-in for the main program FDC.exe, whose file version the fix tool (Form1) checks.
// When run, it makes FDC.sd (the schema) and FDC.db (the database) beside itself with the two log
// tables and a few rows, some that the fix removes and some that stay, through the project's own
// DataStore and DatabaseManager.
using System;
using System.IO;
using SyvoTo;

namespace FDC
{
  internal static class Program
  {
    private static readonly string[] Tables = { Constants.SZ_FDC_LOG, Constants.SZ_FDC_LOG_OLD };
    private static readonly string[] Keys = { Constants.SZ_FDC_LOG_KEYS, Constants.SZ_FDC_LOG_OLD_KEYS };

    private static int Main()
    {
      string folder = AppDomain.CurrentDomain.BaseDirectory;
      AppSettings appSett = new AppSettings();
      string schema = Path.Combine( folder, Constants.SZ_FDC_SD );
      string db = Path.Combine( folder, Constants.SZ_FDC_DB );
      WriteSchema( schema, appSett.PnbkCode, appSett.PnckCode );

      DatabaseManager dbsm = new DatabaseManager();
      if( !dbsm.LoadSchema( schema, appSett.PnbkCode, appSett.PnckCode ) ||
        !dbsm.CreateDatabase( db, appSett.PnbkCode, appSett.PnckCode, true ) ||
        !dbsm.OpenDatabase( db, appSett.PnbkCode, appSett.PnckCode ) ||
        !dbsm.CreateSchema() )
      {
        Console.Error.WriteLine( dbsm.ErrorMessage );
        return 1;
      }
      for( int t = 0; t < Tables.Length; t++ )
      {
        int dacc = dbsm.CreateDirectAccess( Tables[t], Keys[t], true );
        if( dacc < 0 )
        {
          Console.Error.WriteLine( dbsm.ErrorMessage );
          return 1;
        }
        int seq = 0;
        // every source under the message type, then the same sources under another type
        foreach( string type in new[] { Constants.SZ_MSG, "ERR" } )
        {
          foreach( Constants.TableSource source in new[] { Constants.TableSource.FDC, Constants.TableSource.GradeData,
            Constants.TableSource.UDPNB, Constants.TableSource.UDPNC, Constants.TableSource.Master, Constants.TableSource.KeyWord } )
          {
            dbsm.DANewRecord();
            dbsm.AddValue( 0, type );
            dbsm.AddValue( 1, (byte)source );
            dbsm.AddValue( 2, ++seq );
            dbsm.AddValue( 3, type + " from " + source );
            dbsm.DAInsert();
          }
        }
        dbsm.DeleteDirectAccess( dacc );
      }
      dbsm.CloseDatabase();
      Console.WriteLine( "Made " + db + " and " + schema );
      return 0;
    }

    /// <summary>
    /// Writes the schema in the layout DatabaseManager.LoadSchema reads: each log table has the
    /// message type, its source, a sequence number and the text, keyed by the sequence number.
    /// </summary>
    private static void WriteSchema( string file, string key, string vec )
    {
      DataStore ds = new DataStore( file, DataStore.StorageType.Schema );
      ds.SetVec( key, vec, false );
      ds.Create( true );
      ds.WriteShort( 1 );
      ds.WriteShort( 0 );
      ds.WriteInteger( Tables.Length * 4 );
      ds.WriteInteger( Tables.Length );
      foreach( string table in Tables )
      {
        WriteField( ds, table, "MsgType", DatabaseManager.DataType.String, 20 );
        WriteField( ds, table, "Source", DatabaseManager.DataType.Int8, 0 );
        WriteField( ds, table, "Seq", DatabaseManager.DataType.Int32, 0 );
        WriteField( ds, table, "Text", DatabaseManager.DataType.String, 100 );
      }
      for( int t = 0; t < Tables.Length; t++ )
      {
        ds.WriteEString( Tables[t] );
        ds.WriteEString( Keys[t] );
        ds.WriteInteger( 1 );
        ds.WriteEString( "Seq" );
        ds.WriteEString( "A" );
        ds.WriteBool( true );
        ds.WriteBool( true );
      }
      ds.Close();
    }

    private static void WriteField( DataStore ds, string table, string field, DatabaseManager.DataType type, int size )
    {
      ds.WriteEString( table );
      ds.WriteEString( field );
      ds.WriteByte( (byte)type );
      ds.WriteInteger( size );
      ds.WriteInteger( 0 );
      ds.WriteBool( false );
    }
  }
}
