/*
 * Runs a line-item search in two passes and writes the matching catalog keys to a list cache file.
 * The first pass builds a SQL query over Catalog joined to User from the profile's status, range,
 * text and year filters. It stores every returned key and sequence number, ordered by KeyCatalog,
 * in a temporary cache. The second pass reopens that cache, loads each stamp through a Stamp
 * reader and keeps only those that pass the profile's quantity and grade checks, adding them to
 * the output cache. Errors and cancellation throw into one handler that releases the command, the
 * reader and both caches and deletes the temporary file.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace SyvoTo
{
  public partial class Searcher
  {
    #region Public Methods

    /// <summary>
    /// Returns true on success, with entryCount holding the number of kept entries. On failure it
    /// returns false and sets lastError. cacheFile receives the result, and tempCacheFile is
    /// scratch storage that every shown path deletes before returning.
    /// </summary>
    public Boolean Execute (LineItemProfile profile, String cacheFile, String tempCacheFile)
    {
      Boolean bRet = false;
      // Cleared first so that a caller reading lastError after a true result never sees a message
      // left by an earlier call.
      lastError = String.Empty;

      ListCache fileListCache = new ListCache ();
      ListCache tempListCache = new ListCache ();

      // A value of -1 means no command is held; the catch block deletes a command only when this
      // is non-negative.
      Int32 iSQLCommand = -1;

      Stamp.GradeData gradeData = default (Stamp.GradeData);

      Boolean bGradeOK;

      // The reader takes the currency decimals, factor and calculation switches from controlData.
      // It is opened later, and only when the first pass found rows.
      Stamp cStamp = new Stamp (ref database, ref fenmenixLib,
                                  controlData.CurDecimals, controlData.CurFactor, 
                                  controlData.CalcNH, controlData.CalcAuto, controlData.CalcNPerc);
      // Reset at the start so that a cancel from an earlier run does not stop this one. The
      // second-pass loop checks it on every entry.
      cancelRequested = false;
      try
      {
        // Shared search state is emptied at the start of each run.
        matchedMinkus.Clear ();
        matchedSeqNums.Clear ();
        pendingIds.Clear ();

        // Both caches are created before any query runs, so a bad path fails before any database
        // work begins.
        if (!fileListCache.CreateCache (cacheFile, controlData.DataName, Constants.STAMP_CAT_MEM, true, 0))
        {
          throw new Exception (fileListCache.ErrorMessage);
        }

        if (!tempListCache.CreateCache (tempCacheFile, controlData.DataName, Constants.STAMP_CAT_MEM, true, 0))
        {
          throw new Exception (tempListCache.ErrorMessage);
        }

        iSQLCommand = database.CreateCommand ();
        if (iSQLCommand < 0)
        {
          throw new Exception (database.ErrorMessage);
        }

        StringBuilder sbSql = new StringBuilder ();
        // The select list comes from SQL_GET_ALL_QRY. The read loop takes column 0 as the catalog
        // key and column 1 as the sequence number, so that list must start with those two columns
        // in that order.
        sbSql.Append (sqlData.GetSQL (Constants.SQL_GET_ALL_QRY));
        sbSql.Append ("FROM Catalog as c " +
                      "LEFT OUTER JOIN [User] as u ON c.KeyUser = u.KeyUser ");

        Boolean bNeedAnd = false;

        sbSql.Append ("WHERE 1 = 1 ");

        // WHERE starts with an always-true term, so every clause after it is prefixed with
        // SQL_AND, and a profile with no filter still gives valid SQL.
        bNeedAnd = true;

        // IgnoreDups keeps only rows whose Status is K or F, while OnlyDups excludes only Status
        // Z. Any other DupType adds no status filter.
        if (profile.DupType == Constants.DupType.IgnoreDups)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          sbSql.Append ("c.Status IN ('K','F') ");
          bNeedAnd = true;
        }

        if (profile.DupType == Constants.DupType.OnlyDups)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          sbSql.Append ("c.Status <> 'Z' ");
          bNeedAnd = true;
        }

        // MainOnly limits rows to those with Country US and Letter NF.
        if (profile.MainOnly)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          sbSql.Append ("c.Country = 'US' AND c.Letter = 'NF' ");
          bNeedAnd = true;
        }

        String sTemp1;
        String sTemp2;
        Int32 iTemp1;

        // The range filter is switched on by FromID but bounded by KeyFrom and KeyTo, each treated
        // as empty when null. Single quotes are doubled because the values are pasted into the SQL
        // text, so A'1 becomes A''1. BETWEEN includes both ends.
        if (profile.FromID.Length > 0)
        {
          sTemp1 = (profile.KeyFrom ?? String.Empty).Replace ("'", "''");
          sTemp2 = (profile.KeyTo ?? String.Empty).Replace ("'", "''");

          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          sbSql.Append ("c.KeyCatalog BETWEEN '");
          sbSql.Append (sTemp1);
          sbSql.Append ("' AND '");
          sbSql.Append (sTemp2);
          sbSql.Append ("' ");
          bNeedAnd = true;
        }

        // Each text filter is upper-cased and passed to BuildExpression as a Contains test on its
        // column. An empty field adds nothing to the query.
        if (profile.Category.Length > 0)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          sbSql.Append (
            BuildExpression (Operator.Contains,
                                          Constants.CAT_COLOR,
                                          profile.Category.ToUpper (),
                                          String.Empty,
                                          false));
          bNeedAnd = true;
        }

        if (profile.DenomColor.Length > 0)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          sbSql.Append (
            BuildExpression (Operator.Contains,
                                          Constants.DENOM_COLOR,
                                          profile.DenomColor.ToUpper (),
                                          String.Empty,
                                          false));
          bNeedAnd = true;
        }

        if (profile.DOI.Length > 0)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          sbSql.Append (
            BuildExpression (Operator.Contains,
                                          Constants.DOI,
                                          profile.DOI.ToUpper (),
                                          String.Empty,
                                          false));
          bNeedAnd = true;
        }

        if (profile.H2O.Length > 0)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          sbSql.Append (
            BuildExpression (Operator.Contains,
                                          Constants.H2O,
                                          profile.H2O.ToUpper (),
                                          String.Empty,
                                          false));
          bNeedAnd = true;
        }

        if (profile.Location.Length > 0)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          bNeedAnd = true;

          sbSql.Append (
            BuildExpression (Operator.Contains,
                                          Constants.LOCATION,
                                          profile.Location.ToUpper (),
                                          String.Empty,
                                          false));
        }

        if (profile.Notes.Length > 0)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          bNeedAnd = true;
        
          sbSql.Append (
            BuildExpression (Operator.Contains,
                                          Constants.NOTES,
                                          profile.Notes.ToUpper (),
                                          String.Empty,
                                          false));
        }

        if (profile.Perf.Length > 0)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          bNeedAnd = true;
        
          sbSql.Append (
            BuildExpression (Operator.Contains,
                                          Constants.PERF,
                                          profile.Perf.ToUpper (),
                                          String.Empty,
                                          false));
        }

        if (profile.XRef.Length > 0)
        {
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          bNeedAnd = true;
        
          sbSql.Append (
            BuildExpression (Operator.Contains,
                                          Constants.XREF,
                                          profile.XRef.ToUpper (),
                                          String.Empty,
                                          false));
        }

        // iOptionType records which year filter was emitted: 0 for none, 1 for YearFrom only and 2
        // for both, so that the parameters added below match. A YearTo without a YearFrom adds no
        // year filter.
        Int32 iOptionType = 0;

        if (profile.YearFrom.Length > 0 && profile.YearTo.Length > 0)
        {
          iOptionType = 2;      // Option two
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          bNeedAnd = true;

          sbSql.Append (
            BuildExpression (Operator.Between, 
                                      Constants.YEAR, 
                                      profile.YearFrom.ToUpper (), 
                                      profile.YearTo.ToUpper (), 
                                      false));
        }
        else if (profile.YearFrom.Length > 0)
        {
          iOptionType = 1;      // Option one
          if (bNeedAnd)
          {
            sbSql.Append (Constants.SQL_AND);
          }

          bNeedAnd = true;

          sbSql.Append (
            BuildExpression (Operator.Contains, 
                                      Constants.YEAR, 
                                      profile.YearFrom.ToUpper (), 
                                      String.Empty, 
                                      false));
        }

        sbSql.Append ("ORDER BY c.KeyCatalog ASC ");

        // Parameters are cleared just before the year values are added, so values from a previous
        // query do not carry over.
        database.ClearParameters (Constants.SQL_LIST);

        if (iOptionType == 1)
        {
          database.AddParameter (Constants.YEAR, profile.YearFrom);
        }

        if (iOptionType == 2)
        {
          database.AddParameter (Constants.YEAR, profile.YearFrom);
          database.AddParameter (Constants.YEAR, profile.YearTo);
        }

        if (!database.ExecQuery (sbSql.ToString ()))
        {
          throw new Exception (database.ErrorMessage);
        }

        // Every returned row goes into the temporary cache in KeyCatalog order. The grade filter
        // is applied later, one stamp at a time.
        while (database.NextRow ())
        {
          String sCatalog = database.GetString (0);
          Int32 iSeq = database.GetInt (1);

          if (!tempListCache.AddCache (sCatalog, iSeq))
          {
            throw new Exception (tempListCache.ErrorMessage);
          }
        }

        // Holds the first-pass row count, which decides whether the second pass runs. It is
        // replaced by the output count once the second pass ends.
        entryCount = tempListCache.Entries;

        if (!tempListCache.EndCache ())
        {
          throw new Exception (tempListCache.ErrorMessage);
        }
        // The temporary cache is ended and closed with false so that its file can be reopened for
        // reading by index. The command is released and iSQLCommand reset, so the catch block does
        // not delete it a second time.
        tempListCache.CloseCache (false);
        database.DeleteCommand (iSQLCommand);
        iSQLCommand = -1;

        if (entryCount > 0)
        {
          if (!tempListCache.OpenCache (tempCacheFile, controlData.DataName))
          {
            throw new Exception (tempListCache.ErrorMessage);
          }

          if (!cStamp.FAOpen (false))
          {
            throw new Exception (cStamp.ErrorMessage);
          }

          // Progress is reported at entries 0, 100, 200 and so on, and cancel is polled on every
          // entry. A cancel throws, so the catch block does the cleanup.
          for (Int32 i = 0; i < tempListCache.Entries; i++)
          {
            if (i % 100 == 0)
            {
              RaiseMessage (Constants.SEARCHING_PROGRESS + i.ToString ());
            }

            if (cancelRequested)
            {
              throw new Exception (Embedded.StringTable.GetString (10350));
            }

            // Each entry gives back a catalog key and sequence number. FAReadStamp uses them to
            // load that stamp's record into cStamp for the checks below.
            if (!tempListCache.ReadCache (i, out sTemp1, out iTemp1))
            {
              throw new Exception (tempListCache.ErrorMessage);
            }

            if (!cStamp.FAReadStamp (sTemp1, iTemp1))
            {
              throw new Exception (cStamp.ErrorMessage);
            }

            // Filter non-matches (currently just for grades)
            bGradeOK = false;

            // The checks are combined with OR: any enabled test that passes keeps the stamp. When
            // none of UseFDC, UsePNB, UsePNC or UseGRD is set, no stamp is kept.
            if (profile.UseFDC)
            {
              if (cStamp.GetDenominationQty () > 0)
                bGradeOK = true;
            }

            if (profile.UsePNB)
            {
              if (cStamp.GetValueQty () > 0)
                bGradeOK = true;
            }

            if (profile.UsePNC)
            {
              if (cStamp.GetPNCQty () > 0)
                bGradeOK = true;
            }

            // With AllGrades, any stamp that has at least one grade passes. Otherwise grades are
            // read by index from 0 to TotalGrades - 1, and the first one whose InternalName is
            // found in profile.Grades passes and ends the scan.
            if (profile.UseGRD)
            {
              if (profile.AllGrades)
              {
                if (cStamp.TotalGrades > 0)
                  bGradeOK = true;
              }
              else
              {
                for (Int32 j = 0; j < cStamp.TotalGrades; j++)
                {
                  cStamp.GetGrade (ref gradeData, j);

                  if (profile.Grades.IndexOf (gradeData.InternalName) >= 0)
                  {
                    bGradeOK = true;
                    break;
                  }
                }
              }
            }

            // Only passing stamps reach the output cache, which keeps the KeyCatalog order of the
            // first pass.
            if (bGradeOK)
            {
              if (!fileListCache.AddCache (sTemp1, iTemp1))
              {
                throw new Exception (fileListCache.ErrorMessage);
              }
            }
          }
        }

        // entryCount now reports the kept entries, and it is 0 when the query returned no rows.
        entryCount = fileListCache.Entries;

        cStamp.FAClose ();

        // The output cache is ended and closed with false, which keeps its file as the result. The
        // temporary cache is then closed with true and its file deleted.
        if (!fileListCache.EndCache ())
        {
          throw new Exception (fileListCache.ErrorMessage);
        }
        fileListCache.CloseCache (false);

        // Close local cache and delete it
        tempListCache.CloseCache (true);
        Common.SafeDelete (tempCacheFile);

        bRet = true;
      }
      catch (Exception ex)
      {
        // Both branches release the same resources: the command if one is held, the stamp reader
        // and both caches, which are closed with true. Both also delete the temporary file. They
        // differ only in lastError: a cancel stores a fixed string-table message, and any other
        // error stores FATAL_ERROR followed by the exception text.
        if (cancelRequested)
        {
          if (iSQLCommand >= 0)
          {
            database.DeleteCommand (iSQLCommand);
          }

          cStamp.FAClose ();
          fileListCache.CloseCache (true);
          tempListCache.CloseCache (true);
          Common.SafeDelete (tempCacheFile);
          bRet = false;
          lastError = Embedded.StringTable.GetString (9912);
        }
        else
        {
          if (iSQLCommand >= 0)
          {
            database.DeleteCommand (iSQLCommand);
          }

          cStamp.FAClose ();
          fileListCache.CloseCache (true);
          tempListCache.CloseCache (true);
          Common.SafeDelete (tempCacheFile);
          bRet = false;
          lastError = Constants.FATAL_ERROR + ex.Message;
        }
      }

      return bRet;
    }

    #endregion
  }
}
