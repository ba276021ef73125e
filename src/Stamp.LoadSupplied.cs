/*
 * Reads catalogue-supplied plate-number coil and block rows, and per-stamp grade rows, from
 * database tables into lists. Each loader clears its target list, positions the table on a key
 * with DAFindKey, then steps forward with DANextKey while each row still matches that key,
 * stopping at the first mismatch or at the end. The coil and block loaders switch the shared
 * database object to Direct access and put the old mode back afterwards, while the grade loader
 * switches DTAIndex and restores it. A failure is caught, its message is stored in lastError, and
 * false is returned.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Embedded;

namespace SyvoTo
{
  public partial class Stamp
  {
    /// <summary>
    /// Fills pncData with one entry per supplied coil row for master.Minkus and returns true on
    /// success, including when no rows match.
    /// </summary>
    public bool LoadSuppliedPNC(List<PlateNumberCoil> pncData)
    {
      bool result = true;
      PlateNumberCoil dt;

      lastError = String.Empty;
      // The caller's list is emptied first, so on an early return or an exception it holds only
      // what was read before that point.
      pncData.Clear();

      // Only sequence number 1 has supplied coil data; any other value returns true with an empty
      // list.
      if (master.SeqNum != 1)
      {
        return true;
      }

      // The caller's access mode is saved here and restored after the catch, so it comes back on
      // both success and failure.
      DatabaseManager.DataAccess origMode = database.Mode;
      database.Mode = DatabaseManager.DataAccess.Direct;

      try
      {
        String myMinkus;
        int myEntry = 0;
        myMinkus = master.Minkus;
        object[] args = { master.Minkus, 1 };
        FASetTable(DTACommands.SDPNC);
        // The key is Minkus plus sequence 1; if it is not found, the loop is skipped and the list
        // stays empty.
        if (database.DAFindKey(args))
        {
          bool haveMore = true;
          while (haveMore)
          {
            // Rows after the key are read in order, and the first row with a different Minkus ends
            // the run.
            if (database.GetString(0).Equals(myMinkus))
            {
              pncData.Add(new PlateNumberCoil());
              dt = pncData[myEntry];
              dt.Minkus = myMinkus;
              dt.SeqNum = 1;
              dt.Notes = database.GetString(4);
              dt.PlateNumber = database.GetString(3);
              // Owner quantities, prices, dates and notes start at zero, empty or no-date; only
              // catalogue values come from the row.
              dt.QStripOf1 = 0;
              dt.QStripOf3 = 0;
              dt.QStripOf5 = 0;
              dt.StripOf1 = database.GetMoney(5);
              dt.StripOf3 = database.GetMoney(6);
              dt.StripOf5 = database.GetMoney(7);
              dt.UserNotes = String.Empty;
              dt.PurchaseDate1 = Common.NoDate();
              dt.PurchasePrice1 = 0;
              dt.SellDate1 = Common.NoDate();
              dt.SellPrice1 = 0;
              dt.PurchaseDate3 = Common.NoDate();
              dt.PurchasePrice3 = 0;
              dt.SellDate3 = Common.NoDate();
              dt.SellPrice3 = 0;
              dt.PurchaseDate5 = Common.NoDate();
              dt.PurchasePrice5 = 0;
              dt.SellDate5 = Common.NoDate();
              dt.SellPrice5 = 0;
              dt.SID = database.GetShort(2);
              dt.UpdateTS = database.GetDateTime(8);
              dt.PNCNet = 0;
              dt.Image = String.Empty;
              dt.Location = String.Empty;
              // Storing dt back at its index keeps the filled values even if PlateNumberCoil is a
              // value type, where dt would be a copy.
              pncData[myEntry++] = dt;
              haveMore = database.DANextKey();
            }
            else
            {
              haveMore = false;
            }
          }
        }

        result = true;
      }
      catch (Exception ex)
      {
        result = false;
        // A localized prefix from the string table is joined to the exception text.
        lastError = StringTable.GetString(55611) + ex.Message;
      }

      database.Mode = origMode;

      return result;
    }

    /// <summary>
    /// Same walk as LoadSuppliedPNC, but on the block table, filling hinged and never-hinged values
    /// from columns 5 and 6 and the timestamp from column 7.
    /// </summary>
    public bool LoadSuppliedPNB(List<PlateNumberBlock> pnbData)
    {
      bool result = true;
      PlateNumberBlock dt;

      lastError = String.Empty;
      pnbData.Clear();

      if (master.SeqNum != 1)
      {
        return true;
      }

      DatabaseManager.DataAccess origMode = database.Mode;
      database.Mode = DatabaseManager.DataAccess.Direct;

      try
      {
        String myMinkus;
        int myEntry = 0;
        myMinkus = master.Minkus;
        object[] args = { master.Minkus, 1 };
        FASetTable(DTACommands.SDPNB);
        if (database.DAFindKey(args))
        {
          bool haveMore = true;
          while (haveMore)
          {
            if (database.GetString(0).Equals(myMinkus))
            {
              pnbData.Add(new PlateNumberBlock());
              dt = pnbData[myEntry];
              dt.Minkus = myMinkus;
              dt.SeqNum = 1;
              dt.Notes = database.GetString(4);
              dt.PlateNumber = database.GetString(3);
              // The hinged (H) and never-hinged (NH) quantities start at zero; only the catalogue
              // values are read.
              dt.VFHQty = 0;
              dt.VFNHQty = 0;
              dt.VFHVal = database.GetMoney(5);
              dt.VFNHVal = database.GetMoney(6);
              dt.UserNotes = String.Empty;
              dt.SID = database.GetShort(2);
              dt.UpdateTS = database.GetDateTime(7);
              dt.PNBNet = 0;
              dt.PurchaseDateH = Common.NoDate();
              dt.PurchaseDateNH = Common.NoDate();
              dt.SellDateH = Common.NoDate();
              dt.SellDateNH = Common.NoDate();
              dt.PurchasePriceH = 0;
              dt.PurchasePriceNH = 0;
              dt.SellPriceH = 0;
              dt.SellPriceNH = 0;
              dt.Image = String.Empty;
              dt.Location = String.Empty;
              // The write-back has the same purpose as in the coil loader.
              pnbData[myEntry++] = dt;
              haveMore = database.DANextKey();
            }
            else
            {
              haveMore = false;
            }
          }
        }

        result = true;
      }
      catch (Exception ex)
      {
        result = false;
        lastError = StringTable.GetString(55646) + ex.Message;
      }

      database.Mode = origMode;

      return result;
    }

    /// <summary>
    /// Loads grade rows for a given table index, Minkus and sequence into the shared grades list,
    /// replacing what it held before.
    /// </summary>
    public bool LoadGradeData(int dtaIndex, String minkus, int seqNum)
    {
      bool result = true;
      GradeData dt;
      lastError = String.Empty;
      grades.Clear();
      int myEntry;

      // The current table index is saved so the restore after the catch returns to it on success
      // or failure.
      int oldDta = database.DTAIndex;
      try
      {
        database.DTAIndex = dtaIndex;
        object[] args={minkus, seqNum};
        myEntry = 0;
        if (database.DAFindKey(args))
        {
          bool more = true;
          while (more)
          {
            // Both key columns must match, so the walk stops at the first row belonging to another
            // stamp or another sequence.
            if (database.GetString(0).Equals(minkus) && database.GetInt(1).Equals(seqNum))
            {
              grades.Add(new GradeData());
              dt = grades[myEntry];
              dt.InternalName = database.GetString(2);
              dt.PurchaseDate = database.GetDateTime(5);
              dt.PurchasePrice = database.GetMoney(6);
              // Quantity is read from column 3 and the user value from column 4, out of column
              // order relative to the assignments above.
              dt.Quantity = database.GetInt(3);
              dt.SellDate = database.GetDateTime(7);
              dt.SellPrice = database.GetMoney(8);
              dt.StampsPerGrade = database.GetShort(9);
              dt.UserValue = database.GetMoney(4);
              dt.UpdateTS = database.GetDateTime(10);
              dt.MarketValue = database.GetMoney(11);
              dt.NetValue = database.GetMoney(12);
              dt.StampQty = database.GetInt(13);
              dt.Comments = database.GetString(14);
              dt.Location = database.GetString(15);
              grades[myEntry++] = dt;
              more = database.DANextKey();
            }
            else
            {
              more = false;
            }
          }
        }

        result = true;
      }
      catch (Exception ex)
      {
        result = false;
        lastError = StringTable.GetString(55681)+ex.Message;
      }
      // Restoring the index lets other table operations on the shared database continue against
      // the table they expect.
      database.DTAIndex = oldDta;
      return result;
    }
  }
}
