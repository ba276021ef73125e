/*
 * Keeps three in-memory lists on a Stamp (plate number coils, plate number blocks and first day
 * covers) and gives each list add, get, set, delete, clear, cursor-style next, and totals of
 * quantity, net value, buy and sell prices. The clear and revert methods split records by SID:
 * records with SID 0 are kept or dropped as one group, and records with a nonzero SID, which are
 * the ones counted as committed, as the other. The SQL-based revert methods reload rows for
 * master.Minkus from the database. The list-based revert methods merge a supplied list into the
 * existing one and report whether anything differed. Most methods that can fail catch the
 * exception, set lastError and return false, but the index-based Get methods throw on a bad index.
 */
using System;
using System.Collections.Generic;


namespace SyvoTo
{
   public partial class Stamp
   {
      #region "                Plate Number Coil (PNC) routines."

      /* ***************************************************
       * Return the number of PNC records with strips held.
       * ***************************************************/      
      public int CountStripsHeld()
      {
         // qc counts records, not strips: each coil adds at most one however many strips it holds.
         int qc = 0;

         foreach (PlateNumberCoil pnc in plateNumberCoils) { 
            // A record counts once if its three strip quantities sum above zero; e.g. quantities
            // 0, 2 and 0 sum to 2, so qc grows by one.
            if ( (pnc.QStripOf1 + pnc.QStripOf3 + pnc.QStripOf5) > 0) { qc++; }
         }
         return qc;
      }

      /* ***************************************************
       * Return a reference to the underlying list.
       * ***************************************************/      
      public void GetPNCList(ref List<PlateNumberCoil> pncList)
      {
         // Hands back the live list, not a copy, so adding, removing or editing through pncList
         // changes this stamp's coils directly and skips the PNCNet recomputation done in AddPNC
         // and SetPNC.
         pncList = plateNumberCoils;
      }

      /* ***************************************************
       * Clear the entire PNC list..
       * ***************************************************/      
      public void ClearPNC(bool allData)
      {
         // allData true empties the list; false removes only records whose SID is 0 and leaves
         // records with a nonzero SID in place.
         if (allData == true)
         {
            plateNumberCoils.Clear();
            return;
         }

         // Walking backwards keeps the indices of records not yet visited valid after RemoveAt
         // shifts later elements down; a forward loop would skip the element after each removal.
         for (int i = plateNumberCoils.Count - 1; i >= 0; i--)
         {
            PlateNumberCoil pnc = plateNumberCoils[i];
            if (pnc.SID == 0)
            {
               plateNumberCoils.RemoveAt(i);
            }
         }
      }
      
      /* ***************************************************
       * Add a new PNC record to the list..
       * ***************************************************/      
      public void AddPNC(PlateNumberCoil data, bool newDate)
      {
         PlateNumberCoil pnc;
         // count is the old Count, which is the index the appended record will occupy, so the new
         // slot can be read and written back by index.
         int count = plateNumberCoils.Count;

         plateNumberCoils.Add(new PlateNumberCoil());
         pnc = plateNumberCoils[count];
         // Copy fills the fresh slot from data; the fields set below are then assigned after the
         // copy.
         Copy(data, ref pnc);
          
         // newDate true stamps the local time of the add; false keeps the timestamp already
         // carried by data.
         if (newDate) { 
            pnc.UpdateTS = DateTime.Now;
         }else {
            pnc.UpdateTS = data.UpdateTS;
         }

         // PNCNet is derived from quantities and strip values, not taken from data: e.g. QStripOf1
         // 2 at StripOf1 1.50, QStripOf3 1 at StripOf3 4.00 and QStripOf5 0 give 3.00 + 4.00 + 0 =
         // 7.00.
         pnc.PNCNet   = (pnc.QStripOf1 * pnc.StripOf1) + (pnc.QStripOf3 * pnc.StripOf3) + (pnc.QStripOf5 * pnc.StripOf5);
         pnc.Minkus   = data.Minkus;
         pnc.SeqNum   = data.SeqNum;

         // Storing the local back into the slot keeps the edits even if PlateNumberCoil is a value
         // type, where pnc would be a separate copy of the list element.
         plateNumberCoils[count] = pnc;    
      }

      /* ***************************************************
       * Set/Get the next PNC record.
       * ***************************************************/      
      public bool NextPNC(ref PlateNumberCoil data)
      {
         // Continues from the current cursor position; a walk is started with the two-argument
         // overload and first set to true.
         return NextPNC(ref data, false);
      }

      /// <summary>
      /// The walk position is kept in the gradeTotal field, not a local, so it persists between
      /// calls and there is one coil cursor per Stamp.
      /// </summary>
      public bool NextPNC(ref PlateNumberCoil data, bool first)
      {
         bool rc = true;
         // lastError is cleared on entry so a stale message from an earlier call is not read after
         // this one succeeds.
         lastError = string.Empty;

         try
         {
            // first true rewinds to index 0 and reads that record; otherwise the cursor advances
            // by one before reading, so calls with first true, false, false read records 0, 1 and
            // 2.
            if (first == true)
            {
               gradeTotal = 0;
            }
            else
            {
               // Once the cursor equals Count no further advance is made and false is returned
               // without setting lastError.
               if ( gradeTotal == plateNumberCoils.Count )
               {
                  return false;
               }

               gradeTotal++;
            }
            
            // Any out-of-range read here, including index 0 on an empty list, is caught below and
            // becomes a false return with lastError set.
            PlateNumberCoil pnc = plateNumberCoils[gradeTotal];
            
            Copy(pnc, ref data);
         }
         catch (Exception e)
         {
            rc = false;
            // lastError joins a message from the string table with the exception text; callers
            // read it after a false return.
            lastError = Embedded.StringTable.GetString(55078) + e.Message;
         }

         return rc;
      }

      /* ***************************************************
       * Add all PNC NET's together and return.
       * ***************************************************/
      public decimal GetPNCNet()
      {
         decimal net = (decimal)0;

         foreach (PlateNumberCoil pnc in plateNumberCoils)
         {
            // Each record's value is recomputed from quantity times strip value rather than
            // summing stored PNCNet fields, so records edited through the list from GetPNCList are
            // totalled from their current quantities.
            net += (pnc.QStripOf1 * pnc.StripOf1);
            net += (pnc.QStripOf3 * pnc.StripOf3);
            net += (pnc.QStripOf5 * pnc.StripOf5);
         }

         return net;
      }

      /* ***************************************************
       * Add all PNC Quantities together and return.
       * ***************************************************/      
      public int GetPNCQty()
      {
         int Qty = 0;

         for (int i = 0; i < plateNumberCoils.Count; i++)
         {
            PlateNumberCoil pnc = plateNumberCoils[i];
            // Sums strips of all three sizes; e.g. records with quantities (1, 0, 2) and (0, 3, 0)
            // give 3 + 3 = 6.
            Qty += (pnc.QStripOf1 + pnc.QStripOf3 + pnc.QStripOf5);
         }

         return Qty;
      }

      /* ***************************************************
       * Add all PNC Buy Prices together and return.
       * ***************************************************/      
      public decimal GetPNCBuy()
      {
         decimal buy = (decimal)0;

         for ( int i = 0; i < plateNumberCoils.Count; i++)
         {
            PlateNumberCoil pnc = plateNumberCoils[i];
            // The three purchase prices are added as stored, with no multiplication by quantity.
            buy += (pnc.PurchasePrice1 + pnc.PurchasePrice3 + pnc.PurchasePrice5);
         }

         return buy;
      }

      /* ***************************************************
       * Add all PNC Sale Prices together and return.
       * ***************************************************/      
      public decimal GetPNCSell()
      {
         decimal val = (decimal)0;

         foreach (PlateNumberCoil pnc in plateNumberCoils)
         {
            // Same pattern for sell prices: the three stored prices per record, summed without
            // quantities.
            val += pnc.SellPrice1 + pnc.SellPrice3 + pnc.SellPrice5;
         }

         return val;
      }

      /* ***************************************************
       * Delete the PNC specified..
       * ***************************************************/      
      public void DeletePNC(int idx)
      {
         // An out-of-range index is ignored without any error, whereas GetPNC throws and SetPNC
         // returns false for the same index.
         if ( (idx < 0) || (idx >= plateNumberCoils.Count))
         {
            return;
         }

         plateNumberCoils.RemoveAt(idx);
      }

      /* ***************************************************
       * Get the PNC record at the specified index.
       * ***************************************************/      
      public void GetPNC(ref PlateNumberCoil data, int idx)
      {
         if ((idx < 0) || (idx >= plateNumberCoils.Count))
         {
            // The bad-index case is thrown to the caller rather than recorded in lastError.
            throw new Exception(Embedded.StringTable.GetString(55097));
         }

         PlateNumberCoil pnc = plateNumberCoils[idx];
         Copy(pnc, ref data);
      }

      /* ***************************************************
       * Set PNC record
       * ***************************************************/      
      public bool SetPNC(ref PlateNumberCoil pnc, int idx)
      {
         bool rc = true;
         lastError = string.Empty;

         try
         {
            // The range check throws inside the try, so a bad index becomes a false return with
            // lastError set rather than an exception.
            if ( (idx < 0) || (idx >= plateNumberCoils.Count) )
            {
               throw new Exception(Embedded.StringTable.GetString(55097));
            }

            // Reads the slot, overlays the caller's record with Copy, recomputes PNCNet from the
            // caller's quantities and strip values, and stores the result back at idx.
            PlateNumberCoil _pnc = plateNumberCoils[idx];

            Copy( pnc, ref _pnc );
            _pnc.PNCNet = (pnc.QStripOf1 * pnc.StripOf1) + (pnc.QStripOf3 * pnc.StripOf3) + (pnc.QStripOf5 * pnc.StripOf5);
            plateNumberCoils[idx] = _pnc;
         }
         catch (Exception e)
         {
            rc = false;
            lastError = Embedded.StringTable.GetString(55136) + e.Message;
         }

         return rc;
      }

      /* ***************************************************
       * Revert all PNC data
       * ***************************************************/      
      public bool RevertPNC(ref SQLData sqlData, bool revertAll)
      {
         // Returns false with lastError set if the database is closed, a command cannot be created
         // or the query fails; the list has already been cleared of the chosen records by then.
         bool rc = true;
         lastError = string.Empty;
         int hCommand = -1;
         PlateNumberCoil pnc;

         /* First clean out the PNC array.
          * NOTE: Normaly only the committed data is removed.
          */
         if (revertAll == true)
         {
            plateNumberCoils.Clear();
         }
         else
         {
            // The opposite split to ClearPNC(false): records with a nonzero SID are removed and
            // SID 0 records survive, ahead of the reload below; backwards order keeps RemoveAt
            // indices valid.
            for (int i = plateNumberCoils.Count - 1; i >= 0; i--)
            {
               pnc = plateNumberCoils[i];
               if (pnc.SID != 0)
               {
                  plateNumberCoils.RemoveAt(i);
               }
            }
         }

         /* Now repopulate with whatever is in the database..
          * ***************************************************************/
         if (hasSupplied == false)
         {
            // Without hasSupplied set, nothing is reloaded, the removal above still stands and the
            // method reports success.
            return rc;
         }

         try
         {
            if (database.Opened == false)
            {
               throw new Exception(Embedded.StringTable.GetString(53987));
            }

            // The handle is kept in hCommand so the cleanup after the try can release it; the
            // initial -1 means nothing needs releasing if an earlier step throws.
            hCommand = database.CreateCommand();
            if (hCommand < 0)
            {
               throw new Exception(database.ErrorMessage);
            }

            // Any query still open is closed before parameters are reset and the new query runs.
            database.CloseQuery();

            // The parameters bind the stamp's master.Minkus and the value 1; their names and the
            // SQL text come from the string table and sqlData.
            database.ClearParameters(Embedded.StringTable.GetString(44157));
            database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
            database.AddParameter(Embedded.StringTable.GetString(20094), 1);

            if (!database.ExecQuery(sqlData.GetSQL(Embedded.StringTable.GetString(55153))))
            {
               throw new Exception(database.ErrorMessage);
            }

            // Rows are appended after any SID 0 records kept above, so j starts at the current
            // Count and always names the slot just added.
            int j = plateNumberCoils.Count;
            while (database.NextRow())
            {
               plateNumberCoils.Add(new PlateNumberCoil());
               pnc = plateNumberCoils[j];

               // Only notes, plate number, the three strip values, SID and timestamp come from the
               // row (columns 4, 3, 5 to 7, 2 and 8); holdings, prices and dates are reset, so
               // each reloaded record has zero quantities and PNCNet 0.
               pnc.Notes          = database.GetString(4);
               pnc.PlateNumber    = database.GetString(3);

               pnc.UserNotes      = string.Empty;

               pnc.QStripOf1      = 0;
               pnc.QStripOf3      = 0;
               pnc.QStripOf5      = 0;

               pnc.StripOf1       = database.GetMoney(5);
               pnc.StripOf3       = database.GetMoney(6);
               pnc.StripOf5       = database.GetMoney(7);

               pnc.PurchaseDate1    = Common.NoDate();
               pnc.PurchasePrice1   = (decimal)0;
               pnc.SellDate1        = Common.NoDate();
               pnc.SellPrice1       = (decimal)0;

               pnc.PurchaseDate3    = Common.NoDate();
               pnc.PurchasePrice3   = (decimal)0;
               pnc.SellDate3        = Common.NoDate();
               pnc.SellPrice3       = (decimal)0;

               pnc.PurchaseDate5    = Common.NoDate();
               pnc.PurchasePrice5   = (decimal)0;
               pnc.SellDate5        = Common.NoDate();
               pnc.SellPrice5       = (decimal)0;

               pnc.PNCNet         = (decimal)0;
               // SID comes from column 2 and is the value ClearPNC(false) and the list-based
               // RevertPNC compare against.
               pnc.SID            = database.GetShort(2);

               pnc.UpdateTS       = database.GetDateTime(8);

               pnc.Image          = string.Empty;
               pnc.Location       = string.Empty;

               plateNumberCoils[j++] = pnc;
            }
         }
         catch (Exception e)
         {
            rc = false;
            lastError = Embedded.StringTable.GetString(55170) + e.Message;
         }

         // Runs after both success and failure, closing the query and freeing the command whenever
         // one was created.
         if (hCommand >= 0)
         {
            database.CloseQuery();
            database.DeleteCommand(hCommand); 
         }

         return rc;
      }

      /* ***************************************************
       * Revert all PNC data from Data
       * ***************************************************/      
      public bool RevertPNC(List<PlateNumberCoil> pncData, bool rstData, bool rstPrices)
      {
         // An empty supplied list changes nothing and reports no difference, even when local
         // records with a nonzero SID exist.
         if (pncData.Count == 0)
         {
            return false;
         }

         PlateNumberCoil    pnc, _pnc;
         int    count;
         int    qcount = 0;
         bool   dirty = false;

         /* Compute the number of committed items in the array...
          * *******************************************************/
         count = 0;
         // qcount counts local records with a nonzero SID; e.g. local SIDs 0, 12 and 15 give
         // qcount 2, and a supplied list of three then marks the result dirty before any field is
         // compared.
         while (count < plateNumberCoils.Count)
         {
            pnc = plateNumberCoils[count];
            if (pnc.SID != 0)
            {
               qcount++;
            }

            count++;
         }

         // Make reset dirty if due to difference in number...
         if (qcount != pncData.Count)
         {
            dirty = true;
         }

         /* Now reset db committed items with data provided...
          * *******************************************************/
         bool found;
         // count marks the next free slot for records appended below and grows with each append.
         count = plateNumberCoils.Count;

         int i = 0;
         while ( i < pncData.Count )
         {
            pnc = pncData[i];
            found = false;

            // Matches on SID and stops at the first local hit, so each supplied entry updates at
            // most one local record.
            for (int k = 0; k < plateNumberCoils.Count; k++)  
            {
               _pnc = plateNumberCoils[k];
               if (_pnc.SID == pnc.SID)
               {
                  found = true;

                  // rstData governs notes and plate number, rstPrices the three strip values; a
                  // field is overwritten only when it differs, and any overwrite sets dirty.
                  if (rstData)
                  {
                     if (pnc.Notes != _pnc.Notes)
                     {
                        dirty = true;
                        _pnc.Notes = pnc.Notes;
                     }

                     if (pnc.PlateNumber != _pnc.PlateNumber)
                     {
                        dirty = true;
                        _pnc.PlateNumber = pnc.PlateNumber;
                     }
                  }

                  if (rstPrices)
                  {
                     if (pnc.StripOf1 != _pnc.StripOf1)
                     {
                        dirty = true;
                        _pnc.StripOf1 = pnc.StripOf1;
                     }

                     if (pnc.StripOf3 != _pnc.StripOf3)
                     {
                        dirty = true;
                        _pnc.StripOf3 = pnc.StripOf3;
                     }

                     if (pnc.StripOf5 != _pnc.StripOf5)
                     {
                        dirty = true;
                        _pnc.StripOf5 = pnc.StripOf5;
                     }
                  }
            
                  // The edited copy is written back into slot k before leaving the scan.
                  plateNumberCoils[k] = _pnc;
                  break;
               }
            }

            // A supplied record with no local SID match is appended whole through Copy and always
            // counts as a change.
            if (found == false)
            {
               dirty = true;

               plateNumberCoils.Add(new PlateNumberCoil());
               _pnc = plateNumberCoils[count];

               Copy(pnc, ref _pnc);
               plateNumberCoils[count++] = _pnc;
            }

            i++;
         }
         
         // Local records whose SID is absent from pncData stay in the list; true means a count
         // mismatch, a changed field or an append was seen.
         return dirty;
      }

      #endregion
      
      #region "                Plate Number Block (PNB) functions."

      /* ***************************************************
       * Return the number of PNB records with items held.
       * ***************************************************/      
      public int CountValueRecordsHeld()
      {
         // Mirrors CountStripsHeld for blocks: the count of records, not of items.
         int qc = 0;

         foreach (PlateNumberBlock pnb in plateNumberBlocks)
         {
            // A block counts once if its VFH and VFNH quantities together exceed zero; e.g. 0 and
            // 3 count it once.
            if ((pnb.VFHQty + pnb.VFNHQty) > 0)
            {
               qc++;
            }
         }

         return qc;
      }

      /* ***************************************************
       * Return a reference to the PNB list..
       * ***************************************************/      
      public void GetPNBList(ref List<PlateNumberBlock> pnbList)
      {
         // Returns the live block list, so changes made through pnbList skip the PNBNet
         // recomputation of AddValue and SetPNB.
         pnbList = plateNumberBlocks;
      }

      /* ***************************************************
       * Clear the entire PNB list..
       * ***************************************************/      
      public void ClearPNB(bool allData)
      {
         // Same split as ClearPNC: true empties the list, false drops only records whose SID is 0,
         // again walking backwards so removals do not shift unvisited indices.
         if (allData == true)
         {
            plateNumberBlocks.Clear();
            return;
         }

         for (int i = plateNumberBlocks.Count - 1; i >= 0; i--)
         {
            PlateNumberBlock pnb = plateNumberBlocks[i];

            if (pnb.SID == 0)
            {
               plateNumberBlocks.RemoveAt(i);
            }
         }
      }

      /* ***************************************************
       * Add a new PNB record to the list..
       * ***************************************************/      
      public void AddValue(PlateNumberBlock data, bool newDate)
      {
         PlateNumberBlock pnb;
         // Follows AddPNC: append an empty record, fill slot count with Copy, set timestamp and
         // derived fields, then store it back.
         int count = plateNumberBlocks.Count;

         plateNumberBlocks.Add(new PlateNumberBlock());

         pnb = plateNumberBlocks[count];
         Copy(data, ref pnb);

         if (newDate)
         {
            pnb.UpdateTS = DateTime.Now;
         }
         else
         {
            pnb.UpdateTS = data.UpdateTS;
         }

         // PNBNet is the sum of the two quantity and value pairs; e.g. VFHQty 1 at VFHVal 2.00
         // plus VFNHQty 2 at VFNHVal 1.25 gives 2.00 + 2.50 = 4.50.
         pnb.PNBNet = (pnb.VFHQty * pnb.VFHVal) + (pnb.VFNHQty * pnb.VFNHVal);
         pnb.Minkus = data.Minkus;
         pnb.SeqNum = data.SeqNum;

         plateNumberBlocks[count] = pnb;
      }

      /* ***************************************************
       * Revert all PNB data
       * ***************************************************/      
      public bool RevertPNB(ref SQLData sqlData, bool revertAll)
      {
         bool     rc = true;
         
         // lastError is cleared on entry; on failure it receives a string-table message plus the
         // exception text.
         lastError = string.Empty;
         int hCommand = -1;
         PlateNumberBlock pnb;

         /* First clean out the PNB array.
          * NOTE: Normaly only the committed data is removed.
          * ************************************************************/
         if (revertAll == true)
         {
            plateNumberBlocks.Clear();
         }
         else
         {
            // Removes records with a nonzero SID and keeps SID 0 ones, the reverse of
            // ClearPNB(false), before reloading from the database.
            for (int i = plateNumberBlocks.Count - 1; i >= 0; i--)
            {
               pnb = plateNumberBlocks[i];
               
               if (pnb.SID != 0)
               {
                  plateNumberBlocks.RemoveAt(i);
               }
            }
         }
         
         /* Now repopulate with whatever is in the database..
          * ***************************************************************/
         if (hasSupplied == false)
         {
            // With hasSupplied false the removal above stands and true is returned without a
            // query.
            return rc;
         }

         try
         {
            if (database.Opened == false)
            {
               throw new Exception(Embedded.StringTable.GetString(53987));
            }

            hCommand = database.CreateCommand();
            if (hCommand < 0)
            {
               throw new Exception(database.ErrorMessage);
            }

            // Any earlier query is closed before the parameters are reset and this query runs.
            database.CloseQuery(); 

            database.ClearParameters(Embedded.StringTable.GetString(44121));
            database.AddParameter(Embedded.StringTable.GetString(12277), master.Minkus);
            database.AddParameter(Embedded.StringTable.GetString(20094), 1);

            if (!database.ExecQuery(sqlData.GetSQL(Embedded.StringTable.GetString(55193))))
            {
               throw new Exception(database.ErrorMessage);
            }

            // Appending starts after the surviving SID 0 records; i tracks the slot just added.
            int i = plateNumberBlocks.Count;
            while ( database.NextRow() )
            {
               plateNumberBlocks.Add(new PlateNumberBlock());
               pnb = plateNumberBlocks[i];

               // Columns differ from the coil query: two money values (5 and 6) and the timestamp
               // in column 7; quantities, prices, dates and PNBNet are reset to zero or no date.
               pnb.Notes            = database.GetString(4);
               pnb.PlateNumber      = database.GetString(3);

               pnb.UserNotes        = string.Empty;
               
               pnb.VFHQty           = 0;
               pnb.VFHVal           = database.GetMoney(5);

               pnb.VFNHQty          = 0;
               pnb.VFNHVal          = database.GetMoney(6);

               pnb.PurchaseDateNH   = Common.NoDate();
               pnb.PurchasePriceNH  = (decimal)0;
               pnb.SellDateNH       = Common.NoDate();
               pnb.SellPriceNH      = (decimal)0;

               pnb.PurchaseDateH    = Common.NoDate();
               pnb.PurchasePriceH   = (decimal)0;
               pnb.SellDateH        = Common.NoDate();
               pnb.SellPriceH       = (decimal)0;

               pnb.SID              = database.GetShort(2);
               pnb.UpdateTS         = database.GetDateTime(7);

               pnb.PNBNet           = (decimal)0;
               pnb.Image            = string.Empty;
               pnb.Location         = string.Empty;

               plateNumberBlocks[i++] = pnb;
            }
         }
         catch (Exception e)
         {
            rc = false;
            lastError = Embedded.StringTable.GetString(55210) + e.Message;
         }

         // Cleanup runs on both paths and only when a command handle was obtained.
         if (hCommand >= 0)
         {
            database.CloseQuery();
            database.DeleteCommand(hCommand);
         }

         return rc;
      }

      /* ***************************************************
       * Set/Get the next PNB record.
       * ***************************************************/      
      public bool NextPNB(ref PlateNumberBlock data)
      {
         // Continues from the block cursor; start a walk with first set to true.
         return NextPNB(ref data, false);
      }

      /// <summary>
      /// Same cursor scheme as NextPNC, but the position lives in the fdcTotal field.
      /// </summary>
      public bool NextPNB(ref PlateNumberBlock data, bool first)
      {
         bool rc = true;
         lastError = string.Empty;

         try
         {
            if (first == true)
            {
               fdcTotal = 0;
            }
            else
            {
               // At the end position no further advance is made and false is returned.
               if ( fdcTotal == plateNumberBlocks.Count )
               {
                  return false;
               }

               fdcTotal++;
            }
            
            // A read past the end, including index 0 on an empty list, is caught below and
            // returned as false with lastError set.
            PlateNumberBlock pnb = plateNumberBlocks[fdcTotal];
            Copy(pnb, ref data);
         }
         catch (Exception e)
         {
            rc = false;
            lastError = Embedded.StringTable.GetString(55233) + e.Message;
         }

         return rc;
      }

      /* ***************************************************
       * Return the total dollar value..
       * ***************************************************/      
      public decimal GetPNBNet()
      {
         decimal net = (decimal)0;

         foreach (PlateNumberBlock pnb in plateNumberBlocks)
         {
            // Value is recomputed from quantity and value pairs instead of summing stored PNBNet.
            net += (pnb.VFHVal * pnb.VFHQty);
            net += (pnb.VFNHVal * pnb.VFNHQty);
         }

         return net;
      }

      /* ***************************************************
       * Return the number of objects.
       * ***************************************************/      
      public int GetValueQty()
      {
         int qty = 0;

         foreach (PlateNumberBlock pnb in plateNumberBlocks) 
         {
            // Adds both quantity kinds of every block; e.g. blocks with (2, 1) and (0, 4) give 7.
            qty += (pnb.VFNHQty + pnb.VFHQty);
         }

         return qty;
      }
      
      /* ***************************************************
       * Purchase prices must be added together.
       * ***************************************************/      
      public decimal GetPNBBuy()
      {
         decimal buy = (decimal)0;

         foreach(PlateNumberBlock pnb in plateNumberBlocks)
         {
            // The two stored purchase prices per block are added without quantities.
            buy += (pnb.PurchasePriceNH + pnb.PurchasePriceH);
         }
         
         return buy;
      }

      /* ***************************************************
       * Sale prices must be added together.
       * ***************************************************/      
      public decimal GetPNBSell()
      {
         decimal val = (decimal)0;

         foreach(PlateNumberBlock pnb in plateNumberBlocks)
         {
            // The two stored sell prices per block are added the same way.
            val += (pnb.SellPriceNH + pnb.SellPriceH);
         }
         
         return val;
      }

      /* ***************************************************
       * Delete the PNB at the specified index..
       * ***************************************************/      
      public void DeletePNB(int idx)
      {
         // An out-of-range index is ignored, with no exception and no lastError.
         if ( (idx < 0) || (idx >= plateNumberBlocks.Count) )
         {
            return;
         }

         plateNumberBlocks.RemoveAt(idx);
      }

      /* ***************************************************
       * Get the PNB record at the specified index.
       * ***************************************************/      
      public void GetPNB(ref PlateNumberBlock data, int idx)
      {
         // A bad index throws to the caller instead of setting lastError.
         if ( (idx < 0) || (idx >= plateNumberBlocks.Count) )
         {
            throw new Exception(Embedded.StringTable.GetString(55097));
         }

         PlateNumberBlock pnb = plateNumberBlocks[idx];
         Copy( pnb, ref data );
      }

      /* ***************************************************
       * Set PNB record
       * ***************************************************/      
      public bool SetPNB(ref PlateNumberBlock pnb, int idx)
      {
         bool rc = true;
         lastError = string.Empty;

         try
         {   
            // Thrown inside the try, so a bad index ends as a false return with lastError set.
            if ( (idx < 0) || (idx >= plateNumberBlocks.Count) )
            {
               throw new Exception(Embedded.StringTable.GetString(55097));
            }

            // Overlays the slot with the caller's record, recomputes PNBNet from the caller's
            // quantities and values, and stores it back at idx.
            PlateNumberBlock _pnb = plateNumberBlocks[idx];

            Copy( pnb, ref _pnb );
            _pnb.PNBNet = (pnb.VFHQty * pnb.VFHVal) + (pnb.VFNHQty * pnb.VFNHVal);
            plateNumberBlocks[idx] = _pnb;
         }
         catch (Exception e)
         {
            rc = false;
            lastError = Embedded.StringTable.GetString(55252) + e.Message;
         }

         return rc;
      }

      /* ***************************************************
       * Revert all PNB data
       * ***************************************************/      
      public bool RevertPNB(List<PlateNumberBlock> pnbData, bool rstData, bool rstPrices)
      {
         // An empty supplied list returns false and leaves the blocks untouched.
         if (pnbData.Count == 0)
         {
            return false;
         }

         PlateNumberBlock   pnb, _pnb;
         int   count;
         int   qcount = 0;
         bool  dirty = false;

         /* Compute the number of committed items in the array...
          * *******************************************************/
         count = 0;
         // qcount counts local blocks with a nonzero SID; a differing count from pnbData marks the
         // result dirty.
         while (count < plateNumberBlocks.Count)
         {
            pnb = plateNumberBlocks[count];
            if (pnb.SID != 0)
            {
               qcount++;
            }

            count++;
         }

         // Make reset dirty if due to difference in number...
         if (qcount != pnbData.Count)
         {
            dirty = true;
         }

         /* Now reset db committed items with data provided...
          * *******************************************************/
         bool found;
         count = plateNumberBlocks.Count;

         for (int i = 0; i < pnbData.Count; i++ )
         {
            pnb = pnbData[i];
            found = false;

            // count is reset for each supplied entry and doubles as the scan position; when no
            // match is found the scan leaves it equal to Count, which is the index of the record
            // appended below.
            count = 0;
            while (count < plateNumberBlocks.Count)
            {
               _pnb = plateNumberBlocks[count];

               // Matching is on SID alone, and the break below stops at the first matching local
               // block.
               if (_pnb.SID == pnb.SID)  
               {
                  found = true;

                  // rstData governs notes and plate number, rstPrices the VFH and VFNH values;
                  // only differing fields are overwritten, each setting dirty.
                  if (rstData)
                  {
                     if ( pnb.Notes != _pnb.Notes )
                     {
                        dirty = true;
                        _pnb.Notes = pnb.Notes;
                     }

                     if ( pnb.PlateNumber != _pnb.PlateNumber )
                     {
                        dirty = true;
                        _pnb.PlateNumber = pnb.PlateNumber;
                     }
                  }

                  if (rstPrices)
                  {
                     if ( pnb.VFHVal != _pnb.VFHVal )
                     {
                        dirty = true;
                        _pnb.VFHVal = pnb.VFHVal;
                     }

                     if ( pnb.VFNHVal != _pnb.VFNHVal )
                     {
                        dirty = true;
                        _pnb.VFNHVal = pnb.VFNHVal;
                     }
                  }
            
                  plateNumberBlocks[count] = _pnb;
                  break;
               }

               count++;
            }

            // An unmatched supplied block is appended through Copy and marks the result dirty.
            if (found == false)
            {
               dirty = true;
               plateNumberBlocks.Add(new PlateNumberBlock());
               _pnb = plateNumberBlocks[count];

               Copy(pnb, ref _pnb);
               plateNumberBlocks[count++] = _pnb;
            }
         }

         // Local blocks missing from pnbData are left in place; the return value only reports
         // whether a difference was seen.
         return dirty;
      }

      #endregion

      #region "                FDC functions."

      /* ***************************************************
       * Return a reference to the FDC list..
       * ***************************************************/      
      public void GetFDCList(ref List<FirstDayCover> fdcList)
      {
         // Returns the live cover list; edits through fdcList skip the FDCNet recomputation of
         // AddDenomination and SetFDC.
         fdcList = firstDayCovers;
      }

      /* ***************************************************
       * Clear the entire FDC list..
       * ***************************************************/      
      public void ClearFDC()
      {
         // Unlike ClearPNC and ClearPNB there is no allData switch: every cover is removed
         // whatever its SID.
         firstDayCovers.Clear();
      }

      /* ***************************************************
       * Delete the FDC at the specified index..
       * ***************************************************/      
      public void DeleteFDC(int idx)
      {
         // An out-of-range index is ignored without error.
         if (idx < 0 || idx >= firstDayCovers.Count) 
         {
            return;
         }

         firstDayCovers.RemoveAt(idx);
      }

      /* ***************************************************
       * Add a new FDC record to the list..
       * ***************************************************/      
      public void AddDenomination(FirstDayCover data, bool newDate)
      {
         FirstDayCover     fdc;
         // count is the index the appended cover will occupy.
         int     count = firstDayCovers.Count;

         firstDayCovers.Add(new FirstDayCover());
         fdc = firstDayCovers[count];
         Copy(data, ref fdc);

         // FDCNet is one value times quantity; e.g. Quantity 3 at FDCValue 0.75 gives 2.25.
         fdc.FDCNet = (fdc.Quantity * fdc.FDCValue);
         
         // newDate true stamps the local time; false keeps data's timestamp.
         if (newDate)
         {
            fdc.UpdateTS = DateTime.Now;
         }
         else
         {
            fdc.UpdateTS = data.UpdateTS;
         }

         fdc.Minkus = data.Minkus;
         fdc.SeqNum = data.SeqNum;

         firstDayCovers[count] = fdc;
      }

      /* ***************************************************
       * Set/Get the next FDC record.
       * ***************************************************/      
      public bool NextFDC(ref FirstDayCover data)
      {
         // Continues the cover walk from the current position; begin with first set to true.
         return NextFDC(ref data, false);
      }

      /// <summary>
      /// Same cursor scheme as NextPNC, with the position kept in denominationIndex.
      /// </summary>
      public bool NextFDC(ref FirstDayCover data, bool first)
      {
         bool rc = true;
         lastError = string.Empty;

         try
         {
            if (first == true)
            {
               denominationIndex = 0;
            }
            else
            {
               // At the end position no further advance is made and false is returned.
               if ( denominationIndex == firstDayCovers.Count )
               {
                  return false;
               }
               denominationIndex++;
            }
            
            // A read past the end, including an empty list, is caught below and returned as false
            // with lastError set.
            FirstDayCover fdc = firstDayCovers[denominationIndex];
            Copy(fdc, ref data);
         }
         catch (Exception e)
         {
            rc = false;
            lastError = Embedded.StringTable.GetString(55269) + e.Message;
         }

         return rc;
      }

      /* ***************************************************
       * Get the FDC record at the specified index.
       * ***************************************************/      
      public void GetDenomination(ref FirstDayCover data, int idx)
      {
         if ( (idx < 0) || (idx >= firstDayCovers.Count) )
         {
            // A bad index throws rather than setting lastError.
            throw new Exception(Embedded.StringTable.GetString(55097));
         }

         FirstDayCover fdc = firstDayCovers[idx];
         Copy( fdc, ref data );
      }

      /* ***************************************************
       * Set FDC record
       * ***************************************************/      
      public bool SetFDC(ref FirstDayCover fdc, int idx)
      {
         bool rc = true;
         lastError = string.Empty;

         try
         {
            // Thrown inside the try, so a bad index becomes a false return with lastError set.
            if ( (idx < 0) || (idx >= firstDayCovers.Count) )
            {
               throw new Exception(Embedded.StringTable.GetString(55097));
            }
 
            FirstDayCover _fdc = firstDayCovers[idx];

            Copy( fdc, ref _fdc );
            // FDCNet is recomputed from the caller's value and quantity after the Copy overlay.
            _fdc.FDCNet = (fdc.FDCValue * fdc.Quantity);
            firstDayCovers[idx] = _fdc;
         }
         catch (Exception e)
         {
            rc = false;
            lastError = Embedded.StringTable.GetString(55288) + e.Message;
         }

         return rc;
      }

      /* ***************************************************
       * Return the total dollar value..
       * ***************************************************/      
      public decimal GetFDCNet()
      {
         decimal net = (decimal)0;

         foreach (FirstDayCover fdc in firstDayCovers)
         {
            // Value is recomputed per cover from FDCValue and Quantity instead of summing stored
            // FDCNet.
            net += (fdc.FDCValue * fdc.Quantity);
         }

         return net;
      }

      /* ***************************************************
       * Return the number of objects.
       * ***************************************************/      
      public int GetDenominationQty()
      {
         int qty = 0;

         foreach (FirstDayCover fdc in firstDayCovers)
         {
            // Quantities are summed across all covers; an empty list gives 0.
            qty += fdc.Quantity;
         }

         return qty;
      }
      
      /* ***************************************************
       * Include the Purchased prices
       * ***************************************************/      
      public decimal GetDenominationBuyTotal()
      {
         decimal buy = (decimal)0;

         foreach(FirstDayCover fdc in firstDayCovers)
         {
            // PurchasePrice is added once per cover, not multiplied by Quantity.
            buy += fdc.PurchasePrice;
         }
         
         return buy;
      }

      /* ***************************************************
       * Include the sale prices
       * ***************************************************/      
      public decimal GetFDCSell()
      {
         decimal val = (decimal)0;

         foreach(FirstDayCover fdc in firstDayCovers)
         {
            // SellPrice is likewise added once per cover with no quantity factor.
            val += fdc.SellPrice;
         }
         
         return val;
      }

      #endregion
   }
}
