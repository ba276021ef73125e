/*
 * Hosts a small window whose Fix button runs a one-shot database repair. It first checks that a
 * companion executable sits in the startup directory with a file version in the affected range,
 * and that the database and schema files are there. After the user confirms, it opens the
 * database, checks its index counts, and deletes message rows from four table sources across two
 * log tables in one transaction, committing only if something was removed. The m_isRunning flag,
 * set from confirmation to the end of the run, makes the FormClosing handler refuse to close the
 * form. Any failure throws, and the cleanup releases whichever database handles the -1 sentinels
 * show as open, rolls back a started transaction and reports the message.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace SyvoTo
{
  /// <summary>
  /// Two buttons and a bordered label make up the interface: Fix starts the repair run, and Close
  /// closes the form unless a run is in progress.
  /// </summary>
  public class Form1 : Form
  {
    /// <summary>
    /// initializes form
    /// </summary>
    public Form1()
    {
      m_isRunning = false;
      InitializeComponent();
    }

    /// <summary>
    /// Set true only after the user confirms, and reset before the final Close() or in the catch
    /// block, so OnClosing blocks closing only during database work.
    /// </summary>
    private bool m_isRunning;				// is application running?

    private IContainer components;
    private Button btnFix;
    private Button btnClose;
    private Label lblInfo;

    #region Form Events

    /// <summary>
    /// perform fix on button click
    /// </summary>
    private void OnLoad( object sender, EventArgs e )
    {
      bool createdNew;
      // The named mutex is held until the run ends, so a second copy is kept out while the
      // database work is in progress.
      System.Threading.Mutex mutex = new System.Threading.Mutex( true, Constants.SZ_MUTEX, out createdNew );
      // Another instance already owns the mutex, so this run drops its handle and stops after the
      // message without touching any files.
      if( !createdNew )
      {
        mutex.Close();
        DialogResult _m = MessageBox.Show( Constants.WMSG_ALREADYRUNNING );
        return;
      }
      DatabaseManager dbsm = new DatabaseManager();	// database manager object
      AppSettings appSett = new AppSettings();// application settings
      // -1 marks "not open". The catch block uses these sentinels and bTranStarted to undo exactly
      // what was acquired before the failure.
      int dacc = -1;							// if not -1 - direct access object to save
      bool bTranStarted = false;				// is transaction started?
      int	ihCmd = -1;							// if not -1 - database query object
      string szStartupPath = Application.StartupPath;// application startup directory

      try
      {
        // check if FDC.exe present
        string szFdcExe = Path.Combine( szStartupPath, Constants.SZ_FDC_EXE );
        if( !File.Exists( szFdcExe ) )
        {
          throw new Exception( Constants.EMSG_1 + szStartupPath + Constants.EMSG_2 );
        }

        // get version of the FDC.exe
        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo( szFdcExe );
        int majorPart = fvi.FileMajorPart;
        int minorPart = fvi.FileMinorPart;
        int buildPart = fvi.FileBuildPart;
        int private_Part = fvi.FilePrivatePart;

        // fix applies to versions < 8.13.3.17
        bool bApply = false;
        if( majorPart == 8 )
        {
          if( minorPart < 13 )
          {
            bApply = true;
          }
          else if( minorPart == 13 && buildPart < 3 )
          {
            bApply = true;
          }
          else if( minorPart == 13 && buildPart == 3 && private_Part < 17 )
          {
            bApply = true;
          }
        }
        // Outside the range the run ends with an informational message and the form closes, and no
        // database file is opened.
        if( !bApply )
        {
          appSett.ShowInfo( Constants.TTL_VERSION_ERROR, Constants.IMSG_VERSION_ERROR );
          Close();
          return;
        }

        // check if files required for fix present
        string szFdcDb = Path.Combine( szStartupPath, Constants.SZ_FDC_DB );
        if( !File.Exists( szFdcDb ) )
        {
          throw new Exception( Constants.EMSG_3 );
        }
        string szFdcSchema = Path.Combine( szStartupPath, Constants.SZ_FDC_SD );
        if( !File.Exists( szFdcSchema ) )
        {
          throw new Exception( Constants.EMSG_5 );
        }

        // ask if user wants to fix
        if( !appSett.ShowConfirm( Constants.BMSG_1, Constants.BMSG_2, false ) )
        {
          // Declining leaves the form open and nothing changed. m_isRunning is still false, so the
          // window can be closed.
          return;
        }
        m_isRunning = true;
        Cursor = Cursors.WaitCursor;

        // open FDC.db
        if( !dbsm.LoadSchema( szFdcSchema, appSett.PnbkCode, appSett.PnckCode ) )
        {
          throw new Exception( dbsm.ErrorMessage );
        }
        // The schema is loaded before the database is opened, and both use the same two codes from
        // AppSettings. Either failure surfaces the manager's ErrorMessage.
        if( !dbsm.OpenDatabase( szFdcDb, appSett.PnbkCode, appSett.PnckCode ) )
        {
          throw new Exception( dbsm.ErrorMessage );
        }

        // read index counts, we must work only with normal database
        ihCmd = dbsm.CreateCommand();
        if( ihCmd < 0 )
        {
          throw new Exception( dbsm.ErrorMessage );
        }
        if( !dbsm.ExecQuery( Constants.NUM_INDEXES_SQL ) )
        {
          throw new Exception( dbsm.ErrorMessage );
        }
        // An empty result counts as an error. The query is closed first because the throw skips
        // the close below.
        if( !dbsm.NextRow() )
        {
          dbsm.CloseQuery();
          throw new Exception( Constants.SMSG_3 );
        }
        short baseIndexes = dbsm.GetShort( 0 );
        short spctlIndexes = dbsm.GetShort( 1 );
        dbsm.CloseQuery();
        dbsm.DeleteCommand( ihCmd );
        // Reset so the catch block does not delete the command a second time.
        ihCmd = -1;

        // reject database with unexpected index counts
        if( ( baseIndexes != 1 ) || ( spctlIndexes != 0 ) )
        {
          // Only a database reporting exactly one base index and zero spctl indexes is processed:
          // counts 1/0 pass, while 2/0 or 1/1 throw.
          throw new Exception( Constants.SMSG_4 );
        }

        // start transaction
        if( !dbsm.StartTransaction() )
        {
          throw new Exception( dbsm.ErrorMessage );
        }
        // From here on, a failure rolls the transaction back in the catch block.
        bTranStarted = true;

        // trace all messages in FDC.log and delete them
        dacc = dbsm.CreateDirectAccess( Constants.SZ_FDC_LOG, Constants.SZ_FDC_LOG_KEYS, true );
        if( dacc < 0 )
        {
          throw new Exception( dbsm.ErrorMessage );
        }
        // DAFirstKey and DANextKey return false once no row remains, so an empty table skips the
        // loop. GetString(0) and GetByte(1) read the current row.
        bool bmore = dbsm.DAFirstKey();
        bool bSomeDeleted = false;
        Constants.TableSource ts;
        while( bmore )
        {
          if( dbsm.GetString( 0 ).Equals( Constants.SZ_MSG ) )
          {
            // Column 1 is cast to TableSource. A row is deleted only when column 0 equals SZ_MSG
            // and the source is one of the four listed; other rows stay.
            ts = (Constants.TableSource)dbsm.GetByte( 1 );
            if( ( ts == Constants.TableSource.FDC )			||
              ( ts == Constants.TableSource.GradeData )		||
              ( ts == Constants.TableSource.UDPNB )			||
              ( ts == Constants.TableSource.UDPNC ) )
            {
              dbsm.DADelete();
              bSomeDeleted = true;
            }
          }
          bmore = dbsm.DANextKey();
        }
        dbsm.DeleteDirectAccess( dacc );

        // try same for FDC.log.old
        dacc = dbsm.CreateDirectAccess( Constants.SZ_FDC_LOG_OLD, Constants.SZ_FDC_LOG_OLD_KEYS, true );
        // The second log table gets the same filter. bSomeDeleted carries over, so a deletion in
        // either table leads to a commit.
        if( dacc < 0 )
        {
          throw new Exception( dbsm.ErrorMessage );
        }
        bmore = dbsm.DAFirstKey();
        while( bmore )
        {
          if( dbsm.GetString( 0 ).Equals( Constants.SZ_MSG ) )
          {
            ts = (Constants.TableSource)dbsm.GetByte( 1 );
            if( ( ts == Constants.TableSource.FDC ) ||
              ( ts == Constants.TableSource.GradeData ) ||
              ( ts == Constants.TableSource.UDPNB ) ||
              ( ts == Constants.TableSource.UDPNC ) )
            {
              dbsm.DADelete();
              bSomeDeleted = true;
            }
          }
          bmore = dbsm.DANextKey();
        }
        dbsm.DeleteDirectAccess( dacc );
        // Cleared so the catch block does not release the handle again.
        dacc = -1;

        // commit changes if needed
        if( bSomeDeleted )
        {
          // When nothing matched there is nothing to save, so Commit is skipped. bTranStarted is
          // cleared either way, so a later failure does not roll back.
          dbsm.Commit( true );
        }
        bTranStarted = false;

        // close database
        dbsm.CloseDatabase();

        m_isRunning = false;
        Cursor = Cursors.Default;
        // No deletions means the database had nothing to repair, which is reported with the same
        // version message used for an out-of-range executable.
        if( bSomeDeleted )
        {
          appSett.ShowInfo( Constants.TTL_all_RIGHT, Constants.IMSG_all_RIGHT );
        }
        else
        {
          appSett.ShowInfo( Constants.TTL_VERSION_ERROR, Constants.IMSG_VERSION_ERROR );
        }
        Close();
      }
      catch( Exception ex )
      {
        // Each resource is released only if its sentinel or flag shows it was acquired, in the
        // order command, direct access, transaction, then the database.
        if( ihCmd >= 0 )
        {
          dbsm.DeleteCommand( ihCmd );
        }
        if( dacc >= 0 )
        {
          dbsm.DeleteDirectAccess( dacc );
        }
        if( bTranStarted )
        {
          dbsm.Rollback();
        }
        dbsm.CloseDatabase();
        m_isRunning = false;
        Cursor = Cursors.Default;
        appSett.ShowError( Constants.TTL_SEV, ex.Message );
      }
      finally
      {
        // Runs on every path out of the try block, including the early returns after the version
        // check and after a declined confirmation.
        mutex.ReleaseMutex();
        mutex.Close();
      }
    }

    /// <summary>
    /// click on close button
    /// </summary>
    private void OnClose( object sender, EventArgs e )
    {
      Close();
    }

    /// <summary>
    /// disable close during run
    /// </summary>
    private void OnClosing( object sender, FormClosingEventArgs e )
    {
      // Cancelling while m_isRunning is set keeps the form open during database work. The run's
      // own Close() calls come after the flag is reset.
      if( m_isRunning )
      {
        e.Cancel = true;
        return;
      }
    }

    /// <summary>
    /// form load handler
    /// </summary>
    private void OnLoad2( object sender, EventArgs e )
    {
    }

    #endregion

    #region Designer

    /// <summary>
    /// release used resources
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Only the components container is disposed here, and only when disposing is true.
      // base.Dispose handles the form itself.
      if( disposing )
      {
        if( components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// create interface controls
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager( typeof( Form1 ) );
      btnFix = new Button();
      btnClose = new Button();
      lblInfo = new Label();
      SuspendLayout();

      btnFix.Location = new Point( 459, 165 );
      btnFix.Name = Embedded.StringTable.GetString( 16263 );
      btnFix.Size = new Size( 75, 23 );
      btnFix.TabIndex = 1;
      btnFix.Text = Embedded.StringTable.GetString( 16276 );
      btnFix.UseVisualStyleBackColor = true;
      btnFix.Click += new EventHandler( OnLoad );

      btnClose.Location = new Point( 555, 165 );
      btnClose.Name = Embedded.StringTable.GetString( 16291 );
      btnClose.Size = new Size( 75, 23 );
      btnClose.TabIndex = 2;
      btnClose.Text = Embedded.StringTable.GetString( 16306 );
      btnClose.UseVisualStyleBackColor = true;
      btnClose.Click += new EventHandler( OnClose );

      lblInfo.BackColor = SystemColors.Window;
      lblInfo.BorderStyle = BorderStyle.FixedSingle;
      lblInfo.Location = new Point( 8, 8 );
      lblInfo.Name = Embedded.StringTable.GetString( 16315 );
      lblInfo.Size = new Size( 622, 149 );
      lblInfo.TabIndex = 4;
      lblInfo.Text = resources.GetString( Embedded.StringTable.GetString( 16328 ) );
      lblInfo.TextAlign = ContentAlignment.MiddleLeft;

      AutoScaleDimensions = new SizeF( 6f, 13f );
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size( 636, 195 );
      Controls.Add( lblInfo );
      Controls.Add( btnClose );
      Controls.Add( btnFix );
      FormBorderStyle = FormBorderStyle.FixedSingle;
      Icon = (Icon)resources.GetObject( Embedded.StringTable.GetString( 16351 ) );
      MaximizeBox = false;
      Name = Embedded.StringTable.GetString( 16372 );
      StartPosition = FormStartPosition.CenterScreen;
      Text = Embedded.StringTable.GetString( 16383 );
      Load += new EventHandler( OnLoad2 );
      FormClosing += new FormClosingEventHandler( OnClosing );
      ResumeLayout( false );
    }

    #endregion

  }
}
