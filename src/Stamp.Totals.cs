/*
 * Saves a stamp's supplied values and keeps per-grade running totals in step with it.
 * WriteSupplied opens a transaction, finds the stamp's UDMaster row by catalog key and sequence
 * number, loads a full copy into a temporary stamp, writes the supplied value and descriptive
 * columns back, then commits or rolls back. AdjustGradeTotals subtracts an original stamp's
 * contribution from each grade total and adds this stamp's. UpdateTotals writes a list of totals
 * to grdtotal with one parameterized UPDATE per grade. Both writers save the database mode on
 * entry and restore it before returning.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo
{
	public partial class Stamp
	{
		/// <summary>
		/// Works on the stamp passed in rather than on this, but reports failure through this
		/// instance's lastError. Returns true only once the commit call has been reached.
		/// </summary>
		public bool WriteSupplied(ref Stamp stamp)
		{
			// -1 means no command exists yet, so cleanup skips CloseQuery and DeleteCommand.
			int Cmd = -1;
			// Set only after StartTransaction succeeds, so Rollback is called only when a
			// transaction was actually opened.
			bool CommitRequired = false;
			bool Success = false;
			int i;
			lastError = string.Empty;
			object[] Key = new object[2];
			// The caller's access mode is restored after the try/catch on both the success and
			// failure paths.
			DatabaseManager.DataAccess Original = stamp.database.Mode;
			stamp.database.Mode = DatabaseManager.DataAccess.Direct;
			// Create Temporary Stamp Object
			Stamp NewStamp = new Stamp(ref stamp.database, ref stamp.fenmenixLibrary, currencyDecimals, baseValue, applyNHPercent, calcAuto, calcNPercent);

			try
			{
				if (!stamp.database.StartTransaction())
				{
					throw (new Exception(stamp.lastError));
				}
				CommitRequired = true;

				// Obtain the stamp that must be updated. It is not fully captured, but
				// rather has a copy made that represents the Supplied fields.
				if (!stamp.FAOpen(true))
				{
					throw (new Exception(lastError));
				}
				// NOw we are ready to count and update supplied
				Cmd = stamp.database.CreateCommand();
				if (Cmd < 0)
				{
					throw (new Exception(stamp.lastError));
				}

				// Reset the modified flag based on calculations about
				stamp.master.Modified = stamp.SuppliedModified();
				if (stamp.master.Modified) // if Its not modified, dont touch fields
										// effected by EZ8RE (zzzPriceMod, custflag, modflag)
				{
					stamp.master.Modified = stamp.SuppliedModified();
				}
				// If it has never been inventoried, it is incapable of being modified
				if (!stamp.master.Inventoried)
				{
					// A never-inventoried record is forced to unmodified, non-custom and zero
					// PriceMod, whatever SuppliedModified returned.
					stamp.master.Modified = false;
					stamp.master.Custom = false;
					stamp.master.PriceMod = 0;
				}

				// The lookup key is Minkus plus SeqNum, so an empty Minkus aborts before any
				// search.
				if (stamp.master.Minkus.Length == 0)
				{
					throw (new Exception(Embedded.StringTable.GetString(53500)));
				}
				string Min = stamp.master.Minkus;
				Key[0] = Min;
				Key[1] = stamp.SeqNum;
				stamp.database.Mode = DatabaseManager.DataAccess.Direct;
				stamp.FASetTable(DTACommands.UDMaster);

				// DAFindKey positions on the row that the later SetValue and DAUpdate calls write
				// to; if no row matches, the write is abandoned and rolled back.
				if (!stamp.database.DAFindKey(Key))
				{
					throw (new Exception(Embedded.StringTable.GetString(53599)));
				}

				// We are about to write UDM, must copy back a complete UDM which must 
				// contain everything from NewStamp, UDM
				for (i = 0; i < SlotCount; i++)
				{
					// Copying the SlotCount table indexes lets NewStamp.LoadStampData load the
					// same stamp's data.
					NewStamp.TableIndexes[i] = stamp.TableIndexes[i];
				}
				if (!NewStamp.LoadStampData(false))
				{
					throw (new Exception(NewStamp.lastError));
				}
				// NOw update just the values that are actually associated with supplied
				stamp.database.Mode = DatabaseManager.DataAccess.Direct;           // From Here FASet... is no longer in effect
				// Direct mode and UDMaster are selected again after the load, so the SetValue
				// calls below target UDMaster.
				stamp.FASetTable(DTACommands.UDMaster);

				// These are UDMaster column ordinals. Value columns pass true as the third
				// argument and the descriptive columns do not, so keep that split when adding
				// fields.
				stamp.database.SetValue(Constants.StampData.LPMintValue, stamp.master.LPMintValue, true);
				stamp.database.SetValue(Constants.StampData.LPUsedValue, stamp.master.LPUsedValue, true);
				stamp.database.SetValue(Constants.StampData.FDCValue, stamp.master.FDCValue, true);
				stamp.database.SetValue(Constants.StampData.MintValue, stamp.master.MintValue, true);
				stamp.database.SetValue(Constants.StampData.PBMintValue, stamp.master.PBMintValue, true);
				stamp.database.SetValue(Constants.StampData.PBUsedValue, stamp.master.PBUsedValue, true);
				stamp.database.SetValue(Constants.StampData.SHValue, stamp.master.SHValue, true);
				stamp.database.SetValue(Constants.StampData.UsedValue, stamp.master.UsedValue, true);
				stamp.database.SetValue(Constants.StampData.User1Value, stamp.master.Extra1Value, true);
				stamp.database.SetValue(Constants.StampData.User2Value, stamp.master.Extra2Value, true);
				stamp.database.SetValue(Constants.StampData.User3Value, stamp.master.Extra3Value, true);
				stamp.database.SetValue(Constants.StampData.User4Value, stamp.master.Extra4Value, true);
				stamp.database.SetValue(Constants.StampData.DenomColor, stamp.master.DenomColor);

				stamp.database.SetValue(Constants.StampData.Year, stamp.master.Year);
				stamp.database.SetValue(Constants.StampData.Description, stamp.master.Description);
				stamp.database.SetValue(Constants.StampData.DesignType, stamp.master.DesignType);
				stamp.database.SetValue(Constants.StampData.DOI, stamp.master.DOI);
				stamp.database.SetValue(Constants.StampData.H2OMark, stamp.master.H2O);
				stamp.database.SetValue(Constants.StampData.Perf, stamp.master.Perf);
				stamp.database.SetValue(Constants.StampData.NHPercent, stamp.master.NHPercent);
				stamp.database.SetValue(Constants.StampData.PBSize, stamp.master.PBSize);
				stamp.database.SetValue(Constants.StampData.ShS, stamp.master.SHSize);
				stamp.database.SetValue(Constants.StampData.QtyIssued, stamp.master.QtyIssued);
				stamp.database.SetValue(Constants.StampData.UpdateTS, stamp.master.UpdateTS);
				stamp.database.SetValue(Constants.StampData.Height, stamp.master.Height);
				stamp.database.SetValue(Constants.StampData.Width, stamp.master.Width);
				// Modified and PriceMod use UDMasterAdd ordinals and carry the values settled
				// above, including the reset for uninventoried stamps.
				stamp.database.SetValue(Constants.UDMasterAdd.Modified, stamp.master.Modified);
				stamp.database.SetValue(Constants.UDMasterAdd.PriceMod, stamp.master.PriceMod);

				// Writes every value set above to the row positioned by DAFindKey.
				stamp.database.DAUpdate();

				// The command is released and the stamp closed before Commit, mirroring the
				// cleanup in the catch block.
				stamp.database.Mode = DatabaseManager.DataAccess.Query;
				if (Cmd >= 0)
				{
					stamp.database.CloseQuery();
					stamp.database.DeleteCommand(Cmd);
				}
				stamp.FAClose();
				// Now that its all written to the UDM file, we will COMMIT
				stamp.database.Commit(true);
				Success = true;
			}
			catch (Exception e)
			{
				// Cleanup matches the success path, then the transaction is rolled back only if it
				// was started.
				if (Cmd >= 0)
				{
					stamp.database.CloseQuery();
					stamp.database.DeleteCommand(Cmd);
				}
				stamp.FAClose();
				if (CommitRequired)
				{
					stamp.database.Rollback();
				}
				// The message is a string-table prefix followed by the exception text, which is
				// often a lower layer's lastError.
				lastError = Embedded.StringTable.GetString(53704) + e.Message;
				Success = false;
			}
			stamp.database.Mode = Original;
			return (Success);
		}

		#region Core Objects

		// Core Objects are those that always relate to a specific table and cannot
		// be shunted to some other table targets

		public void AdjustGradeTotals(ref Stamp orig, ref List<Structures.GradeTotal> gradeTotals,
									ref List<Structures.MasterGrade> grades)
		{
			// Total is written back to the list at the end of each pass, so the changes reach the
			// list even if GradeTotal is a value type.
			Structures.GradeTotal Total;

			// For each total, orig's contribution is removed and this stamp's is added. For
			// example, if orig held 3 PNC items and this holds 5, ItemQty rises by 2.
			for (int i = 0; i < gradeTotals.Count; i++)
			{
				Total = gradeTotals[i];
				// Remove all total effects of data presently assigned, 
				// replaced by "this" values
				if (Total.GradeName.Equals("PNC"))
				{
					// PNC, PNB and FDC totals change only when orig was inventoried; otherwise
					// nothing is removed or added for them.
					if (orig.Inventoried)
					{
						Total.ItemQty -= orig.GetPNCQty();
						Total.NetValue -= orig.GetPNCNet();
						Total.Records -= orig.plateNumberCoils.Count;
						Total.TotalBuy -= orig.GetPNCBuy();
						Total.TotalSell -= orig.GetPNCSell();
						Total.ANP -= orig.GetNetProfit(RecordType.PNC, true);

						Total.ItemQty += GetPNCQty();
						Total.NetValue += GetPNCNet();
						Total.Records += plateNumberCoils.Count;
						Total.TotalBuy += GetPNCBuy();
						Total.TotalSell += GetPNCSell();
						Total.ANP += GetNetProfit(RecordType.PNC, true);
					}
				}
				else if (Total.GradeName.Equals("PNB"))
				{
					if (orig.Inventoried)
					{
						Total.ItemQty -= orig.GetValueQty();
						Total.NetValue -= orig.GetPNBNet();
						Total.Records -= orig.plateNumberBlocks.Count;
						Total.TotalBuy -= orig.GetPNBBuy();
						Total.TotalSell -= orig.GetPNBSell();
						Total.ANP -= orig.GetNetProfit(RecordType.PNB, true);

						Total.ItemQty += GetValueQty();
						Total.NetValue += GetPNBNet();
						Total.Records += plateNumberBlocks.Count;
						Total.TotalBuy += GetPNBBuy();
						Total.TotalSell += GetPNBSell();
						Total.ANP += GetNetProfit(RecordType.PNB, true);
					}
				}
				else if (Total.GradeName.Equals("FDC"))
				{
					if (orig.Inventoried)
					{
						Total.ItemQty -= orig.GetDenominationQty();
						Total.NetValue -= orig.GetFDCNet();
						Total.Records -= orig.firstDayCovers.Count;
						Total.TotalBuy -= orig.GetDenominationBuyTotal();
						Total.TotalSell -= orig.GetFDCSell();
						Total.ANP -= orig.GetNetProfit(RecordType.FDC, true);

						Total.ItemQty += GetDenominationQty();
						Total.NetValue += GetFDCNet();
						Total.Records += firstDayCovers.Count;
						Total.TotalBuy += GetDenominationBuyTotal();
						Total.TotalSell += GetFDCSell();
						Total.ANP += GetNetProfit(RecordType.FDC, true);
					}
				}
				else if (Total.GradeName.Equals("LP"))
				{
					// LP and SPL totals change whether or not orig was inventoried, and only
					// ItemQty and Records are touched.
					Total.ItemQty -= orig.GetPWLQty();
					Total.ItemQty += GetPWLQty();
					Total.Records -= orig.pwlRecords.Count;
					Total.Records += pwlRecords.Count;
				}
				else if (Total.GradeName.Equals("SPL"))
				{
					Total.ItemQty -= orig.GetPSLQty();
					Total.ItemQty += GetPSLQty();
					Total.Records -= orig.pslRecords.Count;
					Total.Records += pslRecords.Count;
				}
				else if (orig.Inventoried)
				{
					// Any other name is matched against the stamp's grade entries. A grade missing
					// on either side is skipped on that side, so a newly added grade only adds and
					// a dropped grade only subtracts.
					int Index = orig.FindGrade(Total.GradeName);
					if (Index >= 0)
					{
						GradeData Data = orig.grades[Index];
						Total.ItemQty -= Data.Quantity;
						// Each matching grade entry counts as one record.
						Total.Records -= 1;// needs to be in the calculation
						Total.NetValue -= orig.GetGradeNet(ref Data, ref grades);
						Total.StampQty -= orig.GetStampQty(ref Data, ref grades);
						Total.TotalBuy -= Data.PurchasePrice;
						Total.TotalSell -= Data.SellPrice;
						// Profit counts only when a sell price is set. Sell 10 and buy 4 moves ANP
						// by 6, while sell 0 and buy 4 leaves ANP unchanged even though TotalBuy
						// still moves by 4.
						if (Data.SellPrice > 0)
						{
							Total.ANP -= (Data.SellPrice - Data.PurchasePrice);
						}
					}
					Index = FindGrade(Total.GradeName);
					if (Index >= 0)
					{
						// this.grades is required because the grades parameter shadows the field.
						GradeData Data = this.grades[Index];
						Total.ItemQty += Data.Quantity;
						Total.Records += 1;
						Total.NetValue += GetGradeNet(ref Data, ref grades);
						Total.StampQty += GetStampQty(ref Data, ref grades);
						Total.TotalBuy += Data.PurchasePrice;
						Total.TotalSell += Data.SellPrice;
						if (Data.SellPrice > 0)
						{
							Total.ANP += (Data.SellPrice - Data.PurchasePrice);
						}
					}
				} // An Update...
				gradeTotals[i] = Total;
			}
		}

		/// <summary>
		/// Updates one grdtotal row per total and stops at the first failure, returning false with
		/// lastError set; rows updated before the failure were already executed.
		/// </summary>
		public bool UpdateTotals(ref List<Structures.GradeTotal> totals, ref SQLData sqlData)
		{
			bool Success;
			DatabaseManager.DataAccess Original = database.Mode;

			List<string> Fields = new List<string>();// Used only to determine UPDTS is there
			database.Mode = DatabaseManager.DataAccess.Query;
			// The table's own column names drive both the SET list and the parameters, so only
			// columns that actually exist are written.
			database.DBGetFieldNames("grdtotal", Fields);
			Structures.GradeTotal Total;


			int i;
			StringBuilder SQL = new StringBuilder();
			int index, j;
			int Query = -1;
			int Excuted;
			try
			{
				Query = database.CreateCommand();
				if (Query < 0)
				{
					throw (new Exception(database.ErrorMessage));
				}

				// Set Field Values
				for (i = 0; i < totals.Count; i++)
				{
					Total = totals[i];

					// Parameters are cleared for each total so values from the previous grade do
					// not carry over.
					database.ClearParameters("grdtotal");
					SQL.Length = 0;
					SQL.Append(sqlData.GetSQL("GradeTotalSave1"))
						.Append(' ');
					// Create the first assignment without ","
					for (j = 0, index = 0; j < Fields.Count; j++)
					{
						// Only columns listed in SqlGtNames enter the SET list. index counts the
						// columns emitted, so commas fall only between them.
						if (!Constants.SqlGtNames.ContainsKey(Fields[j])) continue;
						if (index > 0) SQL.Append(',');
						SQL.Append(Fields[j]);
						SQL.Append("=?");
						index++;

					}
					SQL.Append(sqlData.GetSQL("GradeTotalSave2"));
					// Parameters are added in the same column order as the SET placeholders and
					// GRADE_NAME comes last, so the SqlGtNames columns must match the seven
					// handled here. For example, columns RECORDS, GRADE_NAME, QTY give
					// RECORDS=?,QTY=? and parameters Records, ItemQty, then GradeName.
					for (j = 0; j < Fields.Count; j++)
					{
						if (!Fields[j].Equals("GRADE_NAME"))
						{
							if (Fields[j].Equals("RECORDS"))
							{
								database.AddParameter(Fields[j], Total.Records);
							}
							if (Fields[j].Equals("QTY"))
							{
								database.AddParameter(Fields[j], Total.ItemQty);
							}
							if (Fields[j].Equals("SQTY"))
							{
								database.AddParameter(Fields[j], Total.StampQty);
							}
							if (Fields[j].Equals("NVALUE"))
							{
								database.AddParameter(Fields[j], Total.NetValue);
							}
							if (Fields[j].Equals("TBUY"))
							{
								database.AddParameter(Fields[j], Total.TotalBuy);
							}
							if (Fields[j].Equals("TSELL"))
							{
								database.AddParameter(Fields[j], Total.TotalSell);
							}
							if (Fields[j].Equals("APROFIT"))
							{
								database.AddParameter(Fields[j], Total.ANP);
							}
						}
					}
					database.AddParameter("GRADE_NAME", Total.GradeName);
					Excuted = database.ExecCommand(SQL.ToString());
		
					// A database error is reported from ErrorMessage.
					if (Excuted == DatabaseManager.CommandError)
					{
						throw (new Exception(database.ErrorMessage));
					}
					// Exactly one row must change; zero means grdtotal has no row for that grade
					// name.
					if (Excuted != 1)
					{
						throw (new Exception(Embedded.StringTable.GetString(53279)));
					}

				} // End for(i)... for all totals
				database.DeleteCommand(Query);
				database.Mode = Original;
				Success = true;
			}
			catch (Exception e)
			{
				if (Query >= 0)
				{
					database.DeleteCommand(Query);
				}
				// The caller's access mode is restored here as well as on the success path.
				lastError = "Grade Total Save Failure - UpdateTotals.\r\n" + e.Message;
				database.Mode = Original;
				Success = false;
			}
			return (Success);
		}
		#endregion
	}
}
