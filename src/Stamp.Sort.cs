/*
 * Moves a stamp's data between storage forms and answers questions about it. Buy-list and
 * sell-list entries are read from a DataStore and inserted into the PWL or PSL table, but only
 * when a UDMaster record exists for the entry's Minkus and sequence number. All per-stamp state is
 * copied to and from a StampCache. A SQL lookup finds a stamp by key. A grade is classified by the
 * lists it appears in, and the sequences list supports neighbour lookup. One of four record lists
 * is sorted in place by a shell sort driven by CompareRecords and SwapRecords.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo
{
	public partial class Stamp
	{
		/// <summary>
		/// Reads one buy-list entry from store in a fixed field order, which must match the order
		/// the store was written in. Unless UDMaster holds a record keyed by the entry's Minkus and
		/// SeqNum, the entry is consumed from the store and discarded.
		/// </summary>
		public void PWLFromStore(ref DataStore store)
		{
			BuyListEntry tempDataSend;
			tempDataSend = new BuyListEntry();
			object[] parameters = new object[2];
			// Version 100 reads Minkus and TypeToBuy with ReadPString, while every other version
			// uses ReadUString; the remaining fields are read the same way.
			if (store.Version == 100)
			{
				tempDataSend.Minkus = store.ReadPString();
				tempDataSend.SeqNum = store.ReadInteger();
				tempDataSend.Grade = store.ReadEString();
				tempDataSend.BuyQty = store.ReadInteger();
				tempDataSend.TypeToBuy = store.ReadPString();
				tempDataSend.UpdateTS = store.ReadDateTime();
			}
			else
			{
				tempDataSend.Minkus = store.ReadUString();
				tempDataSend.SeqNum = store.ReadInteger();
				tempDataSend.Grade = store.ReadEString();
				tempDataSend.BuyQty = store.ReadInteger();
				tempDataSend.TypeToBuy = store.ReadUString();
				tempDataSend.UpdateTS = store.ReadDateTime();
			}
			// The table is switched to UDMaster before DAFindKey so the key check runs there, then
			// switched to PWL before the new record is built.
			FASetTable(DTACommands.UDMaster);
			parameters[0] = tempDataSend.Minkus;
			parameters[1] = tempDataSend.SeqNum;
			if (database.DAFindKey(parameters))
			{
				FASetTable(DTACommands.PWL);
				database.DANewRecord();
				database.AddValue(FieldsWNT.Quantity, tempDataSend.BuyQty);
				database.AddValue(FieldsWNT.Grade, tempDataSend.Grade);
				database.AddValue(FieldsWNT.Minkus, tempDataSend.Minkus);
				database.AddValue(FieldsWNT.SequenceNum, tempDataSend.SeqNum);
				database.AddValue(FieldsWNT.TypeToBuy, tempDataSend.TypeToBuy);
				database.AddValue(FieldsWNT.UpdateTS, tempDataSend.UpdateTS);
				database.DAInsert();
			}
		}
		/// <summary>
		/// Works the same way as PWLFromStore, but for the sell list: SellQty goes into the shared
		/// Quantity field and the row is inserted into PSL.
		/// </summary>
		public void PSLFromStore(ref DataStore store)
		{
			SellList tempDataSend;
			tempDataSend = new SellList();
			object[] parameters = new object[2];
			if (store.Version == 100)
			{
				tempDataSend.Minkus = store.ReadPString();
				tempDataSend.SeqNum = store.ReadInteger();
				tempDataSend.Grade = store.ReadEString();
				tempDataSend.SellQty = store.ReadInteger();
				tempDataSend.TypeToSell = store.ReadPString();
				tempDataSend.UpdateTS = store.ReadDateTime();
			}
			else
			{
				tempDataSend.Minkus = store.ReadUString();
				tempDataSend.SeqNum = store.ReadInteger();
				tempDataSend.Grade = store.ReadEString();
				tempDataSend.SellQty = store.ReadInteger();
				tempDataSend.TypeToSell = store.ReadUString();
				tempDataSend.UpdateTS = store.ReadDateTime();
			}
			FASetTable(DTACommands.UDMaster);
			parameters[0] = tempDataSend.Minkus;
			parameters[1] = tempDataSend.SeqNum;
			if (database.DAFindKey(parameters))
			{
				FASetTable(DTACommands.PSL);
				database.DANewRecord();
				database.AddValue(FieldsWNT.Quantity, tempDataSend.SellQty);
				database.AddValue(FieldsWNT.Grade, tempDataSend.Grade);
				database.AddValue(FieldsWNT.Minkus, tempDataSend.Minkus);
				database.AddValue(FieldsWNT.SequenceNum, tempDataSend.SeqNum);
				database.AddValue(FieldsWNT.TypeToSell, tempDataSend.TypeToSell);
				database.AddValue(FieldsWNT.UpdateTS, tempDataSend.UpdateTS);
				database.DAInsert();
			}
		}
		/// <summary>
		/// CopyFromCache mirrors this field for field, so any state added to Stamp must be handled
		/// in both methods or it will be lost on a round trip.
		/// </summary>
		public void CopyToCache(ref StampCache tar)
		{
			tar.SetSupplied(ref standardMaster);
			tar.SetUser(ref master);
			tar.Comments = comments;
			tar.HaveSupplied = hasSupplied;
			tar.HaveSPI = haveSpi;
			tar.SPIImage = spiImage;
			tar.SPIText = spiText;
			tar.SetCustom(ref customFields);
			tar.SetFDC(ref firstDayCovers);
			tar.SetGrades(ref grades);
			tar.SetKeyWords(ref keywords);
			tar.SetPNB(ref plateNumberBlocks);
			tar.SetPNC(ref plateNumberCoils);
			tar.SetPSL(ref pslRecords);
			tar.SetPWL(ref pwlRecords);
			tar.SetSequences(ref sequences);
		}
		public void CopyFromCache(ref StampCache src)
		{
			src.GetSupplied(ref standardMaster);
			src.GetUser(ref master);
			comments = src.Comments;
			hasSupplied = src.HaveSupplied;
			haveSpi = src.HaveSPI;
			spiImage = src.SPIImage;
			spiText = src.SPIText;
			src.GetCustom(ref customFields);
			src.GetFDC(ref firstDayCovers);
			src.GetGrades(ref grades);
			src.GetKeyWords(ref keywords);
			src.GetPNB(ref plateNumberBlocks);
			src.GetPNC(ref plateNumberCoils);
			src.GetPSL(ref pslRecords);
			src.GetPWL(ref pwlRecords);
			src.GetSequences(ref sequences);
		}
		/// <summary>
		/// Returns true when the query yields at least one row, filling the out values from the
		/// first row only. Any failure is caught, its message is stored in lastError with a prefix,
		/// and the method returns false with the out values left empty or zero.
		/// </summary>
		public bool StampExists(string key, int sequence, LookupType lookup, ref SQLData sqlData, out string fenmenix, out string minkus, out int seqNum)
		{
			fenmenix = string.Empty;
			minkus = string.Empty;
			seqNum = 0;
			int hCmd = -1;
			lastError = string.Empty;
			bool result = false;
			try
			{
				database.ClearParameters(Embedded.StringTable.GetString(9895));				// clear all parameters on current command
				database.AddParameter(lookup.ToString(), key);							// set up the parameters for the query
				string sQuery;
				// A positive sequence selects a query that also filters on sequence number;
				// otherwise the query name is built by appending the lookup enum's name.
				if (sequence > 0)
				{
					sQuery = sqlData.GetSQL(Embedded.StringTable.GetString(52626));
					database.AddParameter(Embedded.StringTable.GetString(20094), sequence);
				}
				else
				{
					sQuery = sqlData.GetSQL(Embedded.StringTable.GetString(52651) + lookup);			// pick the right query to run
				}
				hCmd = database.CreateCommand();										// prepare a command
				if (hCmd < 0)
				{					// error, command not created
					throw new Exception(database.ErrorMessage);
				}
				if (! database.ExecQuery(sQuery))										// execute the query !
				{
					throw new Exception(database.ErrorMessage);
				}

				// Only the first row is read; it gives Minkus, Fenmenix and sequence number in
				// columns 0, 1 and 2.
				if (database.NextRow())												// get the first row
				{
					result = true;
					minkus = database.GetString(0);
					fenmenix = database.GetString(1);								// yes, stamp was found
					seqNum = database.GetInt(2);
				}
			}
			catch(Exception e)
			{
				lastError = Embedded.StringTable.GetString(52658) + e.Message;
			}
			// Cleanup sits after the catch so it runs on success and on failure alike; hCmd is
			// still -1 if the failure came before CreateCommand, so there is nothing to close.
			if (hCmd >= 0)
			{													// close the current query working space
				database.CloseQuery();
				database.DeleteCommand(hCmd);										// destroy the prepared command
			}
			return result;
		}
		/// <summary>
		/// Scans the given stamp's lists, not this instance's, for an exact string.Equals match on
		/// value. Each list sets one flag and the combination picks the state, e.g. a match in
		/// pwlRecords and grades but not pslRecords returns PwlInv.
		/// </summary>
		public GradeState GetGradeState(ref Stamp stamp, string value)
		{         
			bool hWant = false, hSell = false, hSpecial = false;
			int iCnt;
			for (iCnt = 0; iCnt < stamp.grades.Count; iCnt++)
			{
				GradeData grade = stamp.grades[iCnt];
				if (grade.InternalName.Equals(value))
				{
					hSpecial = true;
					break;
				}
			}
			for (iCnt = 0; iCnt < stamp.pwlRecords.Count; iCnt++)
			{
				BuyListEntry pwl = stamp.pwlRecords[iCnt];
				if (pwl.Grade.Equals(value))
				{
					hWant = true;
					break;
				}
			}
			for (iCnt = 0; iCnt < stamp.pslRecords.Count; iCnt++)
			{
				SellList psl = stamp.pslRecords[iCnt];
				if (psl.Grade.Equals(value))
				{
					hSell = true;
					break;
				}
			}
			if (hWant && hSell && hSpecial)
			{
				return GradeState.PwlPslInv;
			}
			if (hWant && hSell)
			{
				return GradeState.PwlPsl;
			}
			if (hWant && hSpecial)
			{
				return GradeState.PwlInv;
			}
			if (hSell && hSpecial)
			{
				return GradeState.PslInv;
			}
			if (hWant)
			{
				return GradeState.Pwl;
			}
			if (hSell)
			{
				return GradeState.Psl;
			}
			if (hSpecial)
			{
				return GradeState.Inv;
			}
			return GradeState.Nothing;
		}
		/// <summary>
		/// Returns the entry after seqNum in list order. The loop stops before the last element, so
		/// a seqNum that is last or absent returns false with next 0. Example: with sequences
		/// [1,2,5], seqNum 2 gives 5, and seqNum 5 gives false.
		/// </summary>
		public bool NextSequence(int seqNum, out int next)
		{
			next = 0;
			int iCnt;
			for (iCnt = 0; iCnt < sequences.Count - 1; iCnt++)
			{
				if (seqNum == sequences[iCnt])
				{
					next = sequences[iCnt + 1];
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Mirrors NextSequence by scanning from the end; the first element has no predecessor.
		/// Example: with [1,2,5], seqNum 1 gives false and seqNum 5 gives 2.
		/// </summary>
		public bool PrevSequence(int seqNum, out int prev)
		{
			prev = 0;
			int iCnt;
			for (iCnt = sequences.Count - 1; iCnt > 0 ; iCnt--)
			{
				if (seqNum == sequences[iCnt])
				{
					prev = sequences[iCnt - 1];
					return true;
				}
			}
			return false;
		}
		public int LastSequence
		{
			get
			{
				if (sequences.Count > 0)
				{
					return sequences[sequences.Count - 1];
				}
				return 0;
			}
		}
		/// <summary>
		/// Needs at least two sequences, so a stamp with one sequence reports false even when
		/// master.SeqNum matches it.
		/// </summary>
		public bool IsLastSequence
		{
			get
			{
				if (sequences.Count > 1)
				{
					if (sequences[sequences.Count - 1] == master.SeqNum)
					{
						return true;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Uses the last list element, not the maximum: [1,2,5] gives 6, and an empty list gives 1.
		/// </summary>
		public int GetNewSequence()
		{
			if (sequences.Count == 0)
			{
				return 1;
			}
			return sequences[sequences.Count - 1] + 1;
		}
		/// <summary>
		/// Stores nps in fillMissingSellPrice, then sorts the list chosen by source in place on the
		/// column named by field, ascending when asc is true.
		/// </summary>
		public void Sort(Constants.TableSource source, string field, bool asc, ref List<Structures.MasterGrade> masterGrades, bool nps)
		{
			fillMissingSellPrice = nps;
			int fieldOrd = 0;
			// For grades with an empty or default field name, fieldOrd becomes -1. Each grade's
			// SortOrder and DisplayName are refreshed from its matching master grade, or set to 0
			// and empty when there is none, and the copy is written back so the change holds even
			// if GradeData is a value type.
			if (source == Constants.TableSource.DataGrades)
			{
				if (field.Length == 0 || field.Equals(Embedded.StringTable.GetString(20807)))
				{
					fieldOrd = -1;
					for (int indx = 0; indx < grades.Count; indx++)
					{
						GradeData recData = grades[indx];
						int mast;
						if ((mast = Common.FindMasterGrade(recData.InternalName, masterGrades)) >= 0)
						{
							Structures.MasterGrade mGrade = masterGrades[mast];
							recData.SortOrder = mGrade.SortOrder;
							recData.DisplayName = mGrade.ScreenName;
						}
						else
						{
							recData.SortOrder = 0;
							recData.DisplayName = string.Empty;
						}
						grades[indx] = recData;
					}
				}
			}
			// Zero means no sort column has been chosen yet, so field is matched against the
			// member names of the source's field enum. If no name matches, fieldOrd stays 0.
			if (fieldOrd == 0)
			{										// field was not set
				if (source == Constants.TableSource.DataFDC)
				{
					foreach (FieldsFDC fdc in Enum.GetValues(typeof(FieldsFDC)))
					{
						if (field.Equals(fdc.ToString()))
						{
							fieldOrd = (int)fdc;
							break;
						}
					}
				}
				else if (source == Constants.TableSource.DataPNB)
				{
					foreach (FieldsPNB pnb in Enum.GetValues(typeof(FieldsPNB)))
					{
						if (field.Equals(pnb.ToString()))
						{
							fieldOrd = (int)pnb;
							break;
						}
					}
				}
				else if (source == Constants.TableSource.DataPNC)
				{
					foreach (FieldsPNC pnc in Enum.GetValues(typeof(FieldsPNC)))
					{
						if (field.Equals(pnc.ToString()))
						{
							fieldOrd = (int)pnc;
							break;
						}
					}
				}
				else if (source == Constants.TableSource.DataGrades)
				{
					foreach (FieldsGRD grd in Enum.GetValues(typeof(FieldsGRD)))
					{
						if (field.Equals(grd.ToString()))
						{
							fieldOrd = (int)grd;
							break;
						}
					}
				}
			}
			// A source other than these four leaves the count at 0, and the method returns before
			// sorting.
			int arrayNbr = 0;
			switch(source)
			{
				case Constants.TableSource.DataFDC:
					arrayNbr = firstDayCovers.Count;
					break;
				case Constants.TableSource.DataGrades:
					arrayNbr = grades.Count;
					break;
				case Constants.TableSource.DataPNB:
					arrayNbr = plateNumberBlocks.Count;
					break;
				case Constants.TableSource.DataPNC:
					arrayNbr = plateNumberCoils.Count;
					break;
			}
			int save = arrayNbr;
			if (arrayNbr < 2)
			{
				return;
			}
			// Shell sort with gaps halving from save/2 down to 1. Indices are 1-based and reduced
			// by one for each call. Example with 5 records: gap 2 gives end 3, comparing positions
			// (0,2), (1,3) and (2,4); then gap 1 finishes as an insertion sort.
			while ((arrayNbr = arrayNbr / 2) != 0)
			{ 
				int end = save - arrayNbr;
				for (int index = 1; index <= end; index++)
				{
					// Walks back by the gap, swapping while the earlier record compares greater.
					// Equal records break the walk, but across gaps the order of equal records is
					// not preserved.
					for (int first = index; first >= 1; first = first - arrayNbr)
					{
						int middle = first + arrayNbr;
						if (CompareRecords(source, fieldOrd, asc, first - 1, middle - 1) <= 0)
						{
							break;							// inner loop
						}
						else
						{
							SwapRecords(source, first - 1, middle - 1);
						}
					}						// end of inner loop
				}							// end of outer loop
			}
		}
	}
}
