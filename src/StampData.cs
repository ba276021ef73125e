/*
 * Keeps the per-stamp collections (grades, buy-list and sell-list entries, first day covers, plate
 * number coils and blocks, custom fields) and answers searches, edits and valuations over them.
 * Most lists follow one pattern: Add appends a blank record, fills it and writes it back by index,
 * and Find scans for an exact ordinal string match and returns the index or -1. Separate cursors
 * (gradeIndex, lpCount, extraCount) back the Next methods, so a call with first set to true must
 * start each walk and walks over different lists do not disturb each other. Valuation methods take
 * the master grade list as a parameter and combine it with the stamp's own block and sheet sizes
 * and user overrides. ReadPWL and ReadPSL load rows for one key from the database into a
 * caller-supplied list rather than into the stamp's own lists.
 */
namespace SyvoTo {
   using System;
   using System.Collections.Generic;


   /// <summary>
   /// Grades, buy list, sale list, first day covers, plate numbers and custom fields held for a stamp.
   /// </summary>
   public partial class Stamp {
      /// <summary>
      /// Returns the full DOI when fullCopy is set; otherwise keeps the leading run of digits,
      /// blanks and at most one dash, prefixed by master.Year. For DOI "12-05-1990" the scan stops
      /// at the second dash (l = 5), giving "12-05", and with Year "1990" the result is "1990 -
      /// 12-05". A DOI starting with a letter yields l = 0, so only the Year (or an empty string)
      /// is returned. The result always passes through Common.SqueezeBlanks.
      /// </summary>
      public string FDCDateOfIssue(bool fullCopy) {
         if (fullCopy) {
            return master.DOI;
         }
         int l = 0;
         int c = 0;
         // l ends on the first character that is excluded from the kept prefix: the second dash or
         // any character that is not a digit, blank or dash.
         while (l < master.DOI.Length) {
            if (master.DOI[l] == '-') {
               c += 1;
               if (c == 2) {
                  break;
               }
               ++l;
            }
            else if (!char.IsDigit(master.DOI[l])) {
               if (master.DOI[l] != ' ') {
                  break;
               }
               else {
                  ++l;
               }
            }
            else {
               ++l;
            }
         }
         string xval = string.Empty;
         if (l > 0) {
            xval = master.DOI.Substring(0, l);
         }
         // The Year is put first and joined with " - " only when both parts are non-empty, so no
         // dangling separator appears.
         if (master.Year.Length > 0) {
            if (xval.Length > 0) {
               xval = master.Year + " - " + xval;
            }
            else {
               xval = master.Year;
            }
            return Common.SqueezeBlanks(xval);
         }
         return Common.SqueezeBlanks(xval);
      }
      /// <summary>
      /// FDC search methodology.
      /// </summary>
      public int FindFDC(string value) {
         // Exact, case-sensitive match on FDCNumber; the index returned is the list position,
         // valid only until the list changes.
         for (int k = 0; k < firstDayCovers.Count; k++) {
            FirstDayCover rec = firstDayCovers[k];
            if (value.Equals(rec.FDCNumber)) {
               return k;
            }
         }
         return -1;
      }
      #region grade
      /// <summary>
      /// Hands out the stamp's own list rather than a copy, so anything the caller adds or removes
      /// changes this stamp's grades.
      /// </summary>
      public void GetGradeList(ref List<GradeData> grdList) {
         grdList = grades;
      }
      /// <summary>
      /// Zero out all the UserValues. Returns true if any grade had a user value.
      /// </summary>
      public bool ZeroUserValues() {
         GradeData rec;
         bool xret = false;
         for (int k = 0; k < grades.Count; k++) {
            rec = grades[k];
            // Only positive user values are zeroed and counted; a negative UserValue is left as it
            // is and does not make the result true.
            if (rec.UserValue > 0) {
               xret = true;
               rec.UserValue = 0;
               // The record is written back by index so the change is kept even when reading it
               // from the list gives a copy.
               grades[k] = rec;
            }
         }
         return xret;
      }
      /// <summary>
      /// Delete all grades for this stamp.
      /// </summary>
      public void ClearGrades() {
         grades.Clear();
      }
      /// <summary>
      /// Delete the grade specified by idx.
      /// </summary>
      public void DeleteGrade(int idx) {
         if (idx >= 0 && idx < grades.Count) {
            grades.RemoveAt(idx);
         }
      }
      /// <summary>
      /// Add the grade to the set of grades.
      /// </summary>
      public void AddGrade(GradeData data, bool newDate) {
         GradeData rec;
         int k = grades.Count;
         // A blank record is appended first and then filled, so the new grade always lands at
         // index k, the old Count.
         grades.Add(new GradeData());
         rec = grades[k];
         Copy(data, ref rec);
         if (newDate) {
            rec.UpdateTS = DateTime.Now;
         }
         else {
            rec.UpdateTS = data.UpdateTS;
         }
         // Minkus and SeqNum are assigned from data after Copy, so the stored keys always come
         // from the supplied record.
         rec.Minkus = data.Minkus;
         rec.SeqNum = data.SeqNum;
         grades[k] = rec;
      }
      /// <summary>
      /// Get the next record in the set. Return boolean if successful.
      /// </summary>
      public bool NextGrade(ref GradeData data) {
         return NextGrade(ref data, false);
      }
      /// <summary>
      /// first resets the cursor to 0; otherwise the cursor advances one step before reading. On an
      /// empty list, or once the cursor steps past the last record, the indexer throws and the
      /// catch returns false with lastError set; once gradeIndex equals Count, later calls return
      /// false straight away.
      /// </summary>
      public bool NextGrade(ref GradeData data, bool first) {
         bool xret = true;
         lastError = string.Empty;
         try {
            if (first) {
               gradeIndex = 0;
            }
            else {
               if (gradeIndex == grades.Count) {
                  return false;
               }
               gradeIndex += 1;
            }
            GradeData rec = grades[gradeIndex];
            Copy(rec, ref data);
         }
         catch (Exception ex) {
            xret = false;
            lastError = Embedded.StringTable.GetString(55305) + ex.Message;
         }
         return xret;
      }
      /// <summary>
      /// Search methodology to look for the grade.
      /// </summary>
      public int FindGrade(string value) {
         // Same search as GetGrade(string) but calls Equals on value, so the argument must be
         // non-null here.
         for (int k = 0; k < grades.Count; k++) {
            GradeData rec = grades[k];
            if (value.Equals(rec.InternalName)) {
               return k;
            }
         }
         return -1;
      }
      /// <summary>
      /// Find a plate number code within the set of plate numbers.
      /// </summary>
      public int FindPNC(string value) {
         // Matches plate number coils on PlateNumber exactly; FindPNB does the same over plate
         // number blocks.
         for (int k = 0; k < plateNumberCoils.Count; k++) {
            PlateNumberCoil rec = plateNumberCoils[k];
            if (value.Equals(rec.PlateNumber)) {
               return k;
            }
         }
         return -1;
      }
      /// <summary>
      /// Determine if a plate number (block) is contained in a set of plate numbers (blocks).
      /// </summary>
      public int FindPNB(string value) {
         for (int k = 0; k < plateNumberBlocks.Count; k++) {
            PlateNumberBlock rec = plateNumberBlocks[k];
            if (value.Equals(rec.PlateNumber)) {
               return k;
            }
         }
         return -1;
      }
      /// <summary>
      /// Determine if the grade holds no values.
      /// </summary>
      public bool EmptyGrade(GradeData grade) {
         // A grade counts as empty only when both dates equal Common.NoDate(), every numeric field
         // is exactly zero, and Comments and Location have zero length; any negative number also
         // makes it non-empty.
         if (grade.PurchaseDate != Common.NoDate()) {
            return false;
         }
         if (grade.PurchasePrice != 0) {
            return false;
         }
         if (grade.Quantity != 0) {
            return false;
         }
         if (grade.SellDate != Common.NoDate()) {
            return false;
         }
         if (grade.SellPrice != 0) {
            return false;
         }
         if (grade.StampsPerGrade != 0) {
            return false;
         }
         if (grade.UserValue != 0) {
            return false;
         }
         if (grade.Comments.Length > 0) {
            return false;
         }
         if (grade.Location.Length > 0) {
            return false;
         }
         return true;
      }
      /// <summary>
      /// An out-of-range idx returns silently and leaves data untouched, so callers cannot tell a
      /// miss from a hit by the result.
      /// </summary>
      public void GetGrade(ref GradeData data, int idx) {
         if (idx < 0 || idx >= grades.Count) {
            return;
         }
         GradeData rec = grades[idx];
         Copy(rec, ref data);
      }
      /// <summary>
      /// Fills the list with InternalName values in grade order, so position k in the result
      /// matches index k in the grades list.
      /// </summary>
      public void GetGradeList(List<string> list) {
         list.Clear();
         for (int k = 0; k < grades.Count; k++) {
            GradeData rec = grades[k];
            list.Add(rec.InternalName);
         }
      }
      public int GetGrade(string name) {
         for (int k = 0; k < grades.Count; k++) {
            GradeData rec = grades[k];
            // Equals is called on the stored name, so a null name argument simply matches nothing
            // and -1 is returned.
            if (rec.InternalName.Equals(name)) {
               return k;
            }
         }
         return -1;
      }
      /// <summary>
      /// Out-of-range indexes are ignored; otherwise the fields that Copy moves from grade
      /// overwrite the stored record.
      /// </summary>
      public void SetGrade(ref GradeData grade, int idx) {
         if (idx < 0 || idx >= grades.Count) {
            return;
         }
         GradeData rec = grades[idx];
         Copy(grade, ref rec);
         grades[idx] = rec;
      }
      #endregion
      /// <summary>
      /// Compute the net value of the grade specified. The value is multiplied by the
      /// quantity of the grade.
      /// </summary>
      public decimal GetGradeNet(ref GradeData user, ref List<Structures.MasterGrade> grades) {
         // The grades parameter hides the field of the same name, so this searches the master
         // grade list that was passed in. A positive UserValue replaces the market value per item:
         // with market value 2.50 and Quantity 4 the result is 10.00, but with UserValue 3 it is
         // 12.00. Returns 0 when no master record has the same InternalName.
         decimal nRet = 0;
         for (int k = 0; k < grades.Count; k++) {
            Structures.MasterGrade rec = grades[k];
            if (user.InternalName.Equals(rec.InternalName)) {
               nRet = GetMarketValue(ref rec, ref grades);
               decimal uValue = user.UserValue;
               if (uValue > 0) {
                  nRet = uValue * user.Quantity;
               }
               else {
                  nRet *= user.Quantity;
               }
               break;
            }
         }
         return nRet;
      }
      public decimal GetGradeNetReport(ref GradeData user, ref List<Structures.MasterGrade> grades, bool vfOnly) {
         decimal nRet = 0;
         decimal uValue = 0;
         for (int k = 0; k < grades.Count; k++) {
            Structures.MasterGrade rec = grades[k];
            if (user.InternalName.Equals(rec.InternalName)) {
               // With vfOnly, a master grade whose SourceValue (or, when that is None, its
               // SourceDerived) is Mint or Used is priced by GetPrice for that source. In those
               // branches uValue stays 0, so the user's value override is ignored.
               if (vfOnly) {
                  if (rec.SourceValue == Constants.PriceSource.None) {
                        if (rec.SourceDerived == Constants.PriceSource.Mint) {
                        nRet = GetPrice(Constants.PriceSource.Mint);
                     }
                     else if (rec.SourceDerived == Constants.PriceSource.Used) {
                        nRet = GetPrice(Constants.PriceSource.Used);
                     }
                     else {
                        nRet = GetMarketValue(ref rec, ref grades);
                        uValue = user.UserValue;
                     }
                  }
                  else if (rec.SourceValue == Constants.PriceSource.Mint) {
                     nRet = GetPrice(Constants.PriceSource.Mint);
                  }
                  else if (rec.SourceValue == Constants.PriceSource.Used) {
                     nRet = GetPrice(Constants.PriceSource.Used);
                  }
                  else {
                     nRet = GetMarketValue(ref rec, ref grades);
                     uValue = user.UserValue;
                  }
               }
               else {
                  nRet = GetMarketValue(ref rec, ref grades);
                  uValue = user.UserValue;
               }
                  // Whatever price was chosen is multiplied by Quantity; a positive uValue, set
                  // only on the market-value paths, takes the place of that price.
                  if (uValue > 0) {
                  nRet = uValue * user.Quantity;
               }
               else {
                  nRet *= user.Quantity;
               }
               break;
            }
         }
         return nRet;
      }

      /// <summary>
      /// Copies the first master record whose InternalName matches into target; with no match it
      /// throws, and target is left unchanged.
      /// </summary>
      public void GetGradeMaster(ref GradeData user, ref List<Structures.MasterGrade> grades, ref Structures.MasterGrade target) {
         bool found = false;
         for (int k = 0; k < grades.Count; k++) {
            Structures.MasterGrade rec = grades[k];
            if (user.InternalName.Equals(rec.InternalName)) {
               Structures.Copy(ref rec, ref target);
               found = true;
               break;
            }
         }
         if (!found) {
            throw new Exception("No master grade record for " + user.InternalName.Substring(1) + Embedded.StringTable.GetString(21));
         }
      }
      /// <summary>
      /// Counts individual stamps held in a grade. The user's own StampsPerGrade wins when
      /// positive; otherwise plate-block grades use PBSize and mint-sheet grades use SHSize when
      /// those are positive, and all other cases use the master StampsPerGrade. Example: Quantity 3
      /// in a plate-block grade with PBSize 4 gives 12.
      /// </summary>
      public int GetStampQty(ref GradeData user, ref List<Structures.MasterGrade> grades) {
         int nRet = 0;
         for (int k = 0; k < grades.Count; k++) {
            Structures.MasterGrade rec = grades[k];
            if (user.InternalName.Equals(rec.InternalName)) {
               if (user.StampsPerGrade > 0) {
                  nRet = (user.Quantity * user.StampsPerGrade);
               }
               else {
                  Constants.PriceGroup fndGroup = Common.GetPriceGroup(rec, ref grades);
                  if (fndGroup == Constants.PriceGroup.PlateBlock) {
                     if (PBSize > 0) {
                        nRet = user.Quantity * PBSize;
                     }
                     else {
                        nRet = user.Quantity * rec.StampsPerGrade;
                     }
                  }
                  else if (fndGroup == Constants.PriceGroup.MintSheet) {
                     if (SHSize > 0) {
                        nRet = user.Quantity * SHSize;
                     }
                     else {
                        nRet = user.Quantity * rec.StampsPerGrade;
                     }
                  }
                  else {
                     nRet = user.Quantity * rec.StampsPerGrade;
                  }
               }
               break;
            }
         }
         return nRet;
      }
      /// <summary>
      /// Determines the number of stamps to multiply the grade value.
      /// </summary>
      public int GetStampsPerGrade(ref GradeData user, ref List<Structures.MasterGrade> grades, out int userCount) {
         short fndSPG = 0;
         userCount = 0;
         for (int k = 0; k < grades.Count; k++) {
            Structures.MasterGrade rec = grades[k];
            if (user.InternalName.Equals(rec.InternalName)) {
               if (user.StampsPerGrade > 0) {
                  userCount = user.StampsPerGrade;
               }
               Constants.PriceGroup fndGroup = Common.GetPriceGroup(rec, ref grades);
               if (fndGroup == Constants.PriceGroup.PlateBlock) {
                  if (PBSize > 0) {
                     fndSPG = PBSize;
                  } else {
                     fndSPG = rec.StampsPerGrade;
                  }
               }
               else if (fndGroup == Constants.PriceGroup.MintSheet) {
                  if (SHSize > 0) {
                     fndSPG = SHSize;
                  } else {
                     fndSPG = rec.StampsPerGrade;
                  }
               } else {
                  fndSPG = rec.StampsPerGrade;
               }
            }
         }
         return fndSPG;
      }
      public void ClearPWL() {
         pwlRecords.Clear();
      }
      /// <summary>
      /// Determines the total quantity of PWLs in the list.
      /// </summary>
      public int GetPWLQty() {
         // Sums BuyQty over all buy-list entries; an empty list gives 0.
         int xret = 0;
         for (int k = 0; k < pwlRecords.Count; k++) {
            BuyListEntry rec = pwlRecords[k];
            xret += rec.BuyQty;
         }
         return xret;
      }
      /// <summary>
      /// Copies quantity, grade and type, then takes the timestamp from data or the current time
      /// depending on newDate, and the keys from data.
      /// </summary>
      public void AddPWL(BuyListEntry data, bool newDate) {
         BuyListEntry rec;
         int k = pwlRecords.Count;
         pwlRecords.Add(new BuyListEntry());
         rec = pwlRecords[k];
         rec.BuyQty = data.BuyQty;
         rec.Grade = data.Grade;
         rec.TypeToBuy = data.TypeToBuy;
         if (newDate) {
            rec.UpdateTS = DateTime.Now;
         }
         else {
            rec.UpdateTS = data.UpdateTS;
         }
         rec.Minkus = data.Minkus;
         rec.SeqNum = data.SeqNum;
         pwlRecords[k] = rec;
      }
      /// <summary>
      /// Adds an entry whose grade is string table entry 55373, keyed to the master record's Minkus
      /// and SeqNum; replace clears the list first, which makes this the only entry.
      /// </summary>
      public void AddPWL(int qty, string type, bool replace) {
         if (replace) {
            pwlRecords.Clear();
         }
         BuyListEntry rec;
         int k = pwlRecords.Count;
         pwlRecords.Add(new BuyListEntry());
         rec = pwlRecords[k];
         rec.BuyQty = qty;
         rec.Grade = Embedded.StringTable.GetString(55373);
         rec.TypeToBuy = type;
         rec.UpdateTS = DateTime.Now;
         rec.Minkus = master.Minkus;
         rec.SeqNum = master.SeqNum;
         pwlRecords[k] = rec;
      }
      /// <summary>
      /// True only when the list holds exactly one entry and its grade is string table entry 55373;
      /// that same entry among others gives false.
      /// </summary>
      public bool IsPWLAll() {
         if (pwlRecords.Count == 1) {
            return pwlRecords[0].Grade.Equals(Embedded.StringTable.GetString(55373));
         }
         return false;
      }
      /// <summary>
      /// Copies only quantity, grade and type; timestamp and keys in data are left as they were. An
      /// invalid idx throws instead of returning a flag.
      /// </summary>
      public void GetPWL(int idx, ref BuyListEntry data) {
         if (idx >= 0 && idx < pwlRecords.Count) {
            BuyListEntry rec = pwlRecords[idx];
            data.BuyQty = rec.BuyQty;
            data.Grade = rec.Grade;
            data.TypeToBuy = rec.TypeToBuy;
         }
         else {
            throw new Exception("GetPWL: No index to get the record.");
         }
      }
      /// <summary>
      /// Retrieve next record from PWL set. Return boolean if successful.
      /// </summary>
      public bool NextPWL(ref BuyListEntry data) {
         return NextPWL(ref data, false);
      }
      /// <summary>
      /// Walks the buy list with lpCount as the cursor, using the same pattern and end-of-list
      /// behaviour as NextGrade.
      /// </summary>
      public bool NextPWL(ref BuyListEntry data, bool first) {
         bool xret = true;
         lastError = string.Empty;
         try {
            if (first) {
               lpCount = 0;
            }
            else {
               if (lpCount == pwlRecords.Count) {
                  return false;
               }
               lpCount += 1;
            }
            BuyListEntry rec = pwlRecords[lpCount];
            data.BuyQty = rec.BuyQty;
            data.Grade = rec.Grade;
            data.TypeToBuy = rec.TypeToBuy;
         }
         catch (Exception ex) {
            xret = false;
            lastError = "NextPWL: " + ex.Message;
         }
         return xret;
      }
      /// <summary>
      /// Returns the first entry whose Grade equals the argument exactly, or -1.
      /// </summary>
      public int FindPWL(string grade) {
         for (int k = 0; k < pwlRecords.Count; k++) {
            BuyListEntry rec = pwlRecords[k];
            if (rec.Grade.Equals(grade)) {
               return k;
            }
         }
         return -1;
      }
      public void DeletePWL(int idx) {
         if (idx >= 0 && idx < pwlRecords.Count) {
            pwlRecords.RemoveAt(idx);
         }
      }
      public void DeletePWLzall() {
         // Walks backwards so RemoveAt never shifts entries that have not been checked yet.
         for (int k = pwlRecords.Count - 1; k >= 0; k--) {
            BuyListEntry rec = pwlRecords[k];
            if (rec.Grade.Equals(Embedded.StringTable.GetString(55373))) {
               pwlRecords.RemoveAt(k);
            }
         }
      }
      /// <summary>
      /// Replaces the target stamp's buy list with field-by-field copies of this one, timestamps
      /// and keys included.
      /// </summary>
      public void CopyPWL(ref Stamp stamp) {
         stamp.pwlRecords.Clear();
         for (int k = 0; k < pwlRecords.Count; k++) {
            BuyListEntry reci = pwlRecords[k];
            stamp.pwlRecords.Add(new BuyListEntry());
            BuyListEntry reco = stamp.pwlRecords[k];
            reco.BuyQty = reci.BuyQty;
            reco.Grade = reci.Grade;
            reco.TypeToBuy = reci.TypeToBuy;
            reco.UpdateTS = reci.UpdateTS;
            reco.Minkus = reci.Minkus;
            reco.SeqNum = reci.SeqNum;
            stamp.pwlRecords[k] = reco;
         }
      }
      /// <summary>
      /// Updates quantity, grade and type in place but keeps the stored timestamp and keys; a bad
      /// idx returns false with lastError set instead of throwing.
      /// </summary>
      public bool SetPWL(ref BuyListEntry pwl, int idx) {
         bool xret = true;
         lastError = string.Empty;
         try {
            if (idx < 0 || idx >= pwlRecords.Count) {
               throw new Exception("SetPWL(1) idx out of bounds.");
            }
            BuyListEntry rec = pwlRecords[idx];
            rec.BuyQty = pwl.BuyQty;
            rec.Grade = pwl.Grade;
            rec.TypeToBuy = pwl.TypeToBuy;
            pwlRecords[idx] = rec;
         }
         catch (Exception ex) {
            xret = false;
            lastError = "SetPWL(2): " + ex.Message;
         }
         return xret;
      }

      /// <summary>
      /// Fills the caller's list, not pwlRecords, with the buy-list rows stored for the given key,
      /// each given that minkus and seqNum.
      /// </summary>
      public void ReadPWL(List<BuyListEntry> pwlData, string minkus, int seqNum) {
         pwlData.Clear();
         FASetTable(DTACommands.PWL);
         int j = 0;
         // Nothing is read unless positioning on the key succeeds; the list then stays empty after
         // the Clear above.
         if (database.DAFindKey(new object[] { minkus, seqNum })) {
            bool doLoop = true;
            do {
               // Rows are read in key order until one has a different Minkus or SequenceNum, or
               // DANextKey returns false, so only the run of rows for this key is loaded.
               if (database.GetString(FieldsWNT.Minkus).Equals(minkus)) {
                  if (database.GetInt(FieldsWNT.SequenceNum).Equals(seqNum)) {
                     pwlData.Add(new BuyListEntry());
                     BuyListEntry rec = pwlData[j];
                     rec.Minkus = minkus;
                     rec.SeqNum = seqNum;
                     rec.BuyQty = database.GetInt(FieldsWNT.Quantity);
                     rec.Grade = database.GetString(FieldsWNT.Grade);
                     rec.TypeToBuy = database.GetString(FieldsWNT.TypeToBuy);
                     rec.UpdateTS = database.GetDateTime(FieldsWNT.UpdateTS);
                     pwlData[j++] = rec;
                     doLoop = database.DANextKey();
                  }
                  else {
                     doLoop = false;
                  }
               }
               else {
                  doLoop = false;
               }
            } while (doLoop == true);
         }
      }
      public void ClearPSL() {
         pslRecords.Clear();
      }
      /// <summary>
      /// Determines the total quantity of PSLs in the list.
      /// </summary>
      public int GetPSLQty() {
         // Sums SellQty over all sell-list entries; an empty list gives 0.
         int xret = 0;
         for (int k = 0; k < pslRecords.Count; k++) {
            SellList rec = pslRecords[k];
            xret += rec.SellQty;
         }
         return xret;
      }
      /// <summary>
      /// Sell-list counterpart of AddPWL(BuyListEntry, bool): copies grade, quantity and type, then
      /// the timestamp as chosen by newDate, and the keys from data.
      /// </summary>
      public void AddPSL(SellList data, bool newDate) {
         SellList rec;
         int k = pslRecords.Count;
         pslRecords.Add(new SellList());
         rec = pslRecords[k];
         rec.Grade = data.Grade;
         rec.SellQty = data.SellQty;
         rec.TypeToSell = data.TypeToSell;
         if (newDate) {
            rec.UpdateTS = DateTime.Now;
         } else {
            rec.UpdateTS = data.UpdateTS;
         }
         rec.Minkus = data.Minkus;
         rec.SeqNum = data.SeqNum;
         pslRecords[k] = rec;
      }
      /// <summary>
      /// Adds a sell entry with string table entry 55373 as its grade, keyed to the master record;
      /// replace clears the list first.
      /// </summary>
      public void AddPSL(int qty, string type, bool replace) {
         if (replace) {
            pslRecords.Clear();
         }
         SellList rec;
         int k = pslRecords.Count;
         pslRecords.Add(new SellList());
         rec = pslRecords[k];
         rec.Grade = Embedded.StringTable.GetString(55373);
         rec.SellQty = qty;
         rec.TypeToSell = type;
         rec.UpdateTS = DateTime.Now;
         rec.Minkus = master.Minkus;
         rec.SeqNum = master.SeqNum;
         pslRecords[k] = rec;
      }
      /// <summary>
      /// True only when the sole sell entry carries the string table entry 55373 grade.
      /// </summary>
      public bool IsPSLAll() {
         if (pslRecords.Count == 1) {
            return pslRecords[0].Grade.Equals(Embedded.StringTable.GetString(55373));
         }
         return false;
      }

      /// <summary>
      /// Retrieve next record from PSL set. Return boolean if successful.
      /// </summary>
      public bool NextPSL(ref SellList data) {
         return NextPSL(ref data, false);
      }
      /// <summary>
      /// Walks the sell list with extraCount as the cursor, using the same end-of-list behaviour as
      /// NextGrade; only grade, quantity and type are copied out.
      /// </summary>
      public bool NextPSL(ref SellList data, bool first) {
         bool xret = true;
         lastError = string.Empty;
         try {
            if (first) {
               extraCount = 0;
            }
            else {
               if (extraCount == pslRecords.Count) {
                  return false;
               }
               extraCount += 1;
            }
            SellList rec = pslRecords[extraCount];
            data.Grade = rec.Grade;
            data.SellQty = rec.SellQty;
            data.TypeToSell = rec.TypeToSell;
         }
         catch (Exception ex) {
            xret = false;
            lastError = "NextPSL: " + ex.Message;
         }
         return xret;
      }
      public int FindPSL(string grade) {
         for (int k = 0; k < pslRecords.Count; k++) {
            SellList rec = pslRecords[k];
            if (rec.Grade.Equals(grade)) {
               return k;
            }
         }
         return -1;
      }
      public void DeletePSL(int idx) {
         if (idx >= 0 && idx < pslRecords.Count) {
            pslRecords.RemoveAt(idx);
         }
      }
      /// <summary>
      /// Removes every sell entry with the string table entry 55373 grade, going backwards so
      /// removals do not skip entries.
      /// </summary>
      public void DeletePSLzall() {
         for (int k = pslRecords.Count - 1; k >= 0; k--) {
            SellList rec = pslRecords[k];
            if (rec.Grade.Equals(Embedded.StringTable.GetString(55373))) {
               pslRecords.RemoveAt(k);
            }
         }
      }
      /// <summary>
      /// Copies quantity, grade and type only; an invalid idx throws.
      /// </summary>
      public void GetPSL(int idx, ref SellList data) {
         if (idx >= 0 && idx < pslRecords.Count) {
            SellList rec = pslRecords[idx];
            data.SellQty = rec.SellQty;
            data.Grade = rec.Grade;
            data.TypeToSell = rec.TypeToSell;
         }
         else {
            throw new Exception("GetPSL: No index to get the record.");
         }
      }
      /// <summary>
      /// Replaces the target stamp's sell list with copies of every entry, timestamps and keys
      /// included.
      /// </summary>
      public void CopyPSL(ref Stamp stamp) {
         stamp.pslRecords.Clear();
         for (int k = 0; k < pslRecords.Count; k++) {
            SellList reci = pslRecords[k];
            stamp.pslRecords.Add(new SellList());
            SellList reco = stamp.pslRecords[k];
            reco.SellQty = reci.SellQty;
            reco.Grade = reci.Grade;
            reco.TypeToSell = reci.TypeToSell;
            reco.Minkus = reci.Minkus;
            reco.SeqNum = reci.SeqNum;
            reco.UpdateTS = reci.UpdateTS;
            stamp.pslRecords[k] = reco;
         }
      }
      /// <summary>
      /// Updates quantity, grade and type in place and keeps the timestamp and keys; failures
      /// return false and set lastError.
      /// </summary>
      public bool SetPSL(ref SellList psl, int idx) {
         bool xret = true;
         lastError = string.Empty;
         try {
            if (idx < 0 || idx >= pslRecords.Count) {
               throw new Exception("SetPWL(1) idx out of bounds.");
            }
            SellList rec = pslRecords[idx];
            rec.SellQty = psl.SellQty;
            rec.Grade = psl.Grade;
            rec.TypeToSell = psl.TypeToSell;
            pslRecords[idx] = rec;
         }
         catch (Exception ex) {
            xret = false;
            lastError = "SetPSL(2): " + ex.Message;
         }
         return xret;
      }

      /// <summary>
      /// Same read loop as ReadPWL over the PSL table, filling the caller's list with rows for one
      /// Minkus and sequence number.
      /// </summary>
      public void ReadPSL(List<SellList> pslData, string minkus, int seqNum) {
         pslData.Clear();
         FASetTable(DTACommands.PSL);
         int j = 0;
         if (database.DAFindKey(new object[] { minkus, seqNum })) {
            bool doLoop = true;
            do {
               if (database.GetString(FieldsWNT.Minkus).Equals(minkus)) {
                  if (database.GetInt(FieldsWNT.SequenceNum).Equals(seqNum)) {
                     pslData.Add(new SellList());
                     SellList rec = pslData[j];
                     rec.Minkus = minkus;
                     rec.SeqNum = seqNum;
                     rec.SellQty = database.GetInt(FieldsWNT.Quantity);
                     rec.Grade = database.GetString(FieldsWNT.Grade);
                     rec.TypeToSell = database.GetString(FieldsWNT.TypeToSell);
                     rec.UpdateTS = database.GetDateTime(FieldsWNT.UpdateTS);
                     pslData[j++] = rec;
                     doLoop = database.DANextKey();
                  }
                  else {
                     doLoop = false;
                  }
               }
               else {
                  doLoop = false;
               }
            } while (doLoop == true);
         }
      }
      /// <summary>
      /// Clears names, then lists FieldName for each custom field in stored order.
      /// </summary>
      public void GetCustFields(List<string> names) {
         names.Clear();
         for (int k = 0; k < customFields.Count; k++) {
            UDCustom rec = customFields[k];
            names.Add(rec.FieldName);
         }
      }
      public void ClearCustom() {
         customFields.Clear();
      }
      /// <summary>
      /// Passes false as the second argument of the two-argument overload.
      /// </summary>
      public bool AddCustom(UDCustom data) {
         return AddCustom(data, false);
      }
   }
}
