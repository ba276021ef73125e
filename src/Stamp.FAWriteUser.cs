using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;
using Xceed.Zip;

namespace SyvoTo
{
	public partial class Stamp
	{
		/// <summary>
		/// Inserts or updates the current master record in the UDMaster table, keyed on Minkus plus
		/// SeqNum. Returns false and fills lastError on any exception; the caller's DTAIndex is put
		/// back on both paths.
		/// </summary>
		public bool FAWriteUser(bool updateTS, bool inventoried, bool addMode)
		{
			bool result;
			this.lastError = string.Empty;
			// DTAIndex is captured before FASetTable switches tables, so it can be restored
			// whether the write succeeds or throws.
			int dtaindex = this.database.DTAIndex;
			try
			{
				this.master.Inventoried = inventoried;
				this.FASetTable(Stamp.DTACommands.UDMaster);
				// Key for the existing-record lookup: Minkus first, then SeqNum, matching what
				// DAFindKey is given below.
				object[] array = new object[]
				{
					this.master.Minkus,
					this.master.SeqNum
				};
				this.FASetTable(Stamp.DTACommands.UDMaster);
				// flag starts as addMode and decides insert versus update; it becomes true only
				// when an update finds no row to update.
				bool flag = addMode;
				// A record that is not inventoried is saved with its user flags cleared: not
				// modified, not custom and PriceMod 0.
				if (!this.master.Inventoried)
				{
					this.master.Modified = false;
					this.master.Custom = false;
					this.master.PriceMod = 0;
				}
				// A Minkus starting with this embedded prefix is always stored as a custom,
				// inventoried entry whatever was passed in. This runs after the not-inventoried
				// reset, so it overrides it.
				if (this.master.Minkus.StartsWith(Embedded.StringTable.GetString(53268)))
				{
					this.master.Custom = true;
					this.master.Inventoried = true;
					this.master.Modified = false;
					this.master.PriceMod = 0;
				}
				// In update mode with no matching row, the entry is missing from the table, so it
				// is turned into a custom, inventoried insert instead of failing. In add mode no
				// lookup is made, so a duplicate key is left to DAInsert.
				if (!addMode && !this.database.DAFindKey(array))
				{
					this.master.Inventoried = true;
					this.master.Custom = true;
					this.master.Modified = false;
					this.master.PriceMod = 0;
					flag = true;
				}
				// The insert and update branches write the same columns by index. A new field must
				// be added to both, with the same index, or inserts and updates will store
				// different data.
				if (flag)
				{
					this.database.DANewRecord();
					// Column indices are ordinal positions in the record, not a dense sequence;
					// the write order here does not need to follow the index order.
					this.database.AddValue(4, this.master.AltCat1);
					this.database.AddValue(5, this.master.AltCat2);
					this.database.AddValue(6, this.master.AltCat3);
					this.database.AddValue(7, this.master.AltCat4);
					this.database.AddValue(51, this.master.Category);
					this.database.AddValue(50, this.master.Custom);
					this.database.AddValue(10, this.master.DenomColor);
					this.database.AddValue(27, this.master.Description);
					this.database.AddValue(38, this.master.DesignType);
					this.database.AddValue(9, this.master.DOI);
					this.database.AddValue(32, this.master.FDCImage);
					// The extra true argument marks the currency/value columns; the same columns
					// take it in the update branch.
					this.database.AddValue(14, this.master.FDCValue, true);
					this.database.AddValue(26, this.master.H2O);
					this.database.AddValue(34, this.master.Height);
					this.database.AddValue(28, this.master.Image1);
					this.database.AddValue(29, this.master.Image2);
					this.database.AddValue(30, this.master.Image3);
					this.database.AddValue(31, this.master.Image4);
					this.database.AddValue(42, this.master.Inventoried);
					this.database.AddValue(48, this.master.Location);
					this.database.AddValue(43, this.master.LockPricing);
					this.database.AddValue(18, this.master.LPMintValue, true);
					this.database.AddValue(19, this.master.LPUsedValue, true);
					this.database.AddValue(36, this.master.MainVariety);
					// Key columns 0 (Minkus) and 1 (SeqNum) are written only on insert; the update
					// branch leaves the key alone.
					this.database.AddValue(0, this.master.Minkus);
					this.database.AddValue(12, this.master.MintValue, true);
					this.database.AddValue(39, this.master.MNHReducer);
					this.database.AddValue(35, this.master.NHPercent);
					this.database.AddValue(40, this.master.NoNHV);
					this.database.AddValue(58, this.master.NVFDC, true);
					this.database.AddValue(54, this.master.NVGrades, true);
					this.database.AddValue(72, this.master.NVPNB1, true);
					this.database.AddValue(73, this.master.NVPNB2, true);
					this.database.AddValue(74, this.master.NVPNBT, true);
					this.database.AddValue(64, this.master.NVPNC1, true);
					this.database.AddValue(65, this.master.NVPNC2, true);
					this.database.AddValue(66, this.master.NVPNC3, true);
					this.database.AddValue(67, this.master.NVPNCT, true);
					this.database.AddValue(24, this.master.PBSize);
					this.database.AddValue(15, this.master.PBMintValue, true);
					this.database.AddValue(16, this.master.PBUsedValue, true);
					this.database.AddValue(11, this.master.Perf);
					this.database.AddValue(57, this.master.QCFDC);
					this.database.AddValue(53, this.master.QCGrades);
					this.database.AddValue(69, this.master.QCPNB1);
					this.database.AddValue(70, this.master.QCPNB2);
					this.database.AddValue(71, this.master.QCPNBT);
					this.database.AddValue(60, this.master.QCPNC1);
					this.database.AddValue(61, this.master.QCPNC2);
					this.database.AddValue(62, this.master.QCPNC3);
					this.database.AddValue(63, this.master.QCPNCT);
					this.database.AddValue(78, this.master.QCPSL);
					this.database.AddValue(76, this.master.QCPWL);
					this.database.AddValue(37, this.master.QtyIssued);
					this.database.AddValue(56, this.master.RCFDC);
					this.database.AddValue(52, this.master.RCGrades);
					this.database.AddValue(68, this.master.RCPNB);
					this.database.AddValue(59, this.master.RCPNC);
					this.database.AddValue(77, this.master.RCPSL);
					this.database.AddValue(75, this.master.RCPWL);
					this.database.AddValue(55, this.master.SCGrades);
					this.database.AddValue(2, this.master.Fenmenix);
					this.database.AddValue(3, this.master.FenmenixMixed);
					this.database.AddValue(20, this.master.Extra1Value, true);
					this.database.AddValue(21, this.master.Extra2Value, true);
					this.database.AddValue(22, this.master.Extra3Value, true);
					// Extra4Value goes to the column given by SlotCount rather than a literal
					// index, on both insert and update.
					this.database.AddValue(SlotCount, this.master.Extra4Value, true);
					this.database.AddValue(1, this.master.SeqNum);
					this.database.AddValue(25, this.master.SHSize);
					this.database.AddValue(17, this.master.SHValue, true);
					// When updateTS is false the stored timestamp is the one already on master, so
					// a copy or import keeps its original time.
					if (updateTS)
					{
						this.master.UpdateTS = DateTime.Now;
					}
					this.database.AddValue(41, this.master.UpdateTS);
					this.database.AddValue(13, this.master.UsedValue, true);
					this.database.AddValue(44, this.master.UserCat1);
					this.database.AddValue(45, this.master.UserCat2);
					this.database.AddValue(46, this.master.UserCat3);
					this.database.AddValue(47, this.master.UserCat4);
					this.database.AddValue(33, this.master.Width);
					this.database.AddValue(49, this.master.XRef);
					this.database.AddValue(8, this.master.Year);
					this.database.AddValue(79, this.master.Modified);
					this.database.AddValue(80, this.master.NPPFDC, true);
					this.database.AddValue(81, this.master.NPPGRD, true);
					this.database.AddValue(82, this.master.NPPPNB, true);
					this.database.AddValue(83, this.master.NPPPNC, true);
					this.database.AddValue(84, this.master.NSPFDC, true);
					this.database.AddValue(85, this.master.NSPGRD, true);
					this.database.AddValue(86, this.master.NSPPNB, true);
					this.database.AddValue(87, this.master.NSPPNC, true);
					this.database.AddValue(89, this.master.ANPFDC, true);
					this.database.AddValue(88, this.master.ANPGRD, true);
					this.database.AddValue(90, this.master.ANPPNB, true);
					this.database.AddValue(91, this.master.ANPPNC, true);
					// PriceMod is 0 here for every custom or non-inventoried entry because of the
					// resets above.
					this.database.AddValue(92, this.master.PriceMod);
					// The row is committed only here; an exception during any AddValue leaves
					// nothing inserted.
					this.database.DAInsert();
				}
				else
				{
					// An update stores the entry as not custom, even if Custom was set on master
					// before the call, unless its Minkus starts with the embedded custom prefix.
					if (!this.master.Minkus.StartsWith(Embedded.StringTable.GetString(53268)))
					{
						this.master.Custom = false;
					}
					this.database.SetValue(4, this.master.AltCat1);
					this.database.SetValue(5, this.master.AltCat2);
					this.database.SetValue(6, this.master.AltCat3);
					this.database.SetValue(7, this.master.AltCat4);
					this.database.SetValue(51, this.master.Category);
					this.database.SetValue(50, this.master.Custom);
					this.database.SetValue(10, this.master.DenomColor);
					this.database.SetValue(27, this.master.Description);
					this.database.SetValue(38, this.master.DesignType);
					this.database.SetValue(9, this.master.DOI);
					this.database.SetValue(32, this.master.FDCImage);
					this.database.SetValue(14, this.master.FDCValue, true);
					this.database.SetValue(26, this.master.H2O);
					this.database.SetValue(34, this.master.Height);
					this.database.SetValue(28, this.master.Image1);
					this.database.SetValue(29, this.master.Image2);
					this.database.SetValue(30, this.master.Image3);
					this.database.SetValue(31, this.master.Image4);
					this.database.SetValue(42, this.master.Inventoried);
					this.database.SetValue(48, this.master.Location);
					this.database.SetValue(43, this.master.LockPricing);
					this.database.SetValue(18, this.master.LPMintValue, true);
					this.database.SetValue(19, this.master.LPUsedValue, true);
					this.database.SetValue(36, this.master.MainVariety);
					this.database.SetValue(12, this.master.MintValue, true);
					this.database.SetValue(39, this.master.MNHReducer);
					this.database.SetValue(35, this.master.NHPercent);
					this.database.SetValue(40, this.master.NoNHV);
					this.database.SetValue(58, this.master.NVFDC, true);
					this.database.SetValue(54, this.master.NVGrades, true);
					this.database.SetValue(72, this.master.NVPNB1, true);
					this.database.SetValue(73, this.master.NVPNB2, true);
					this.database.SetValue(74, this.master.NVPNBT, true);
					this.database.SetValue(64, this.master.NVPNC1, true);
					this.database.SetValue(65, this.master.NVPNC2, true);
					this.database.SetValue(66, this.master.NVPNC3, true);
					this.database.SetValue(67, this.master.NVPNCT, true);
					this.database.SetValue(24, this.master.PBSize);
					this.database.SetValue(15, this.master.PBMintValue, true);
					this.database.SetValue(16, this.master.PBUsedValue, true);
					this.database.SetValue(11, this.master.Perf);
					this.database.SetValue(57, this.master.QCFDC);
					this.database.SetValue(53, this.master.QCGrades);
					this.database.SetValue(69, this.master.QCPNB1);
					this.database.SetValue(70, this.master.QCPNB2);
					this.database.SetValue(71, this.master.QCPNBT);
					this.database.SetValue(60, this.master.QCPNC1);
					this.database.SetValue(61, this.master.QCPNC2);
					this.database.SetValue(62, this.master.QCPNC3);
					this.database.SetValue(63, this.master.QCPNCT);
					this.database.SetValue(78, this.master.QCPSL);
					this.database.SetValue(76, this.master.QCPWL);
					this.database.SetValue(37, this.master.QtyIssued);
					this.database.SetValue(56, this.master.RCFDC);
					this.database.SetValue(52, this.master.RCGrades);
					this.database.SetValue(68, this.master.RCPNB);
					this.database.SetValue(59, this.master.RCPNC);
					this.database.SetValue(77, this.master.RCPSL);
					this.database.SetValue(75, this.master.RCPWL);
					this.database.SetValue(55, this.master.SCGrades);
					this.database.SetValue(2, this.master.Fenmenix);
					this.database.SetValue(3, this.master.FenmenixMixed);
					this.database.SetValue(20, this.master.Extra1Value, true);
					this.database.SetValue(21, this.master.Extra2Value, true);
					this.database.SetValue(22, this.master.Extra3Value, true);
					this.database.SetValue(SlotCount, this.master.Extra4Value, true);
					this.database.SetValue(25, this.master.SHSize);
					this.database.SetValue(17, this.master.SHValue, true);
					if (updateTS)
					{
						this.master.UpdateTS = DateTime.Now;
					}
					this.database.SetValue(41, this.master.UpdateTS);
					this.database.SetValue(13, this.master.UsedValue, true);
					this.database.SetValue(44, this.master.UserCat1);
					this.database.SetValue(45, this.master.UserCat2);
					this.database.SetValue(46, this.master.UserCat3);
					this.database.SetValue(47, this.master.UserCat4);
					this.database.SetValue(33, this.master.Width);
					this.database.SetValue(49, this.master.XRef);
					this.database.SetValue(8, this.master.Year);
					this.database.SetValue(79, this.master.Modified);
					this.database.SetValue(80, this.master.NPPFDC, true);
					this.database.SetValue(81, this.master.NPPGRD, true);
					this.database.SetValue(82, this.master.NPPPNB, true);
					this.database.SetValue(83, this.master.NPPPNC, true);
					this.database.SetValue(84, this.master.NSPFDC, true);
					this.database.SetValue(85, this.master.NSPGRD, true);
					this.database.SetValue(86, this.master.NSPPNB, true);
					this.database.SetValue(87, this.master.NSPPNC, true);
					this.database.SetValue(89, this.master.ANPFDC, true);
					this.database.SetValue(88, this.master.ANPGRD, true);
					this.database.SetValue(90, this.master.ANPPNB, true);
					this.database.SetValue(91, this.master.ANPPNC, true);
					this.database.SetValue(92, this.master.PriceMod);
					// Changes reach the table only here, after all SetValue calls.
					this.database.DAUpdate();
				}
				// Restores the index the caller had selected, since FASetTable changed it for this
				// write.
				this.database.DTAIndex = dtaindex;
				result = true;
			}
			catch (Exception ex)
			{
				this.database.DTAIndex = dtaindex;
				// The message is an embedded prefix followed by the exception text. master may
				// already have had its flags changed above, even though the write failed.
				this.lastError = Embedded.StringTable.GetString(54201) + ex.Message;
				result = false;
			}
			return result;
		}
	}
}
