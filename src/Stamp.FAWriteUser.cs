/*
 * Writes the in-memory master stamp record to the UDMaster table, either inserting a new row or
 * updating the row found by its Minkus and sequence number. FAWriteUser first sets the record's
 * inventory, custom, modified and price-modifier flags, then sends every column to the shared
 * database object. New rows go through DANewRecord, AddValue and DAInsert, and existing rows
 * through SetValue and DAUpdate. The database's DTAIndex is captured on entry and restored on both
 * success and failure. Failures show up as a false return and a message in lastError, not as a
 * thrown exception.
 */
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
		/// Returns true when the insert or update completes, and false with lastError set if
		/// anything throws. The inventoried argument becomes master.Inventoried. When updateTS is
		/// true, master.UpdateTS is set to the current time before it is written. When addMode is
		/// true, an insert is forced without looking up the key. Changes made to master fields stay
		/// in place even when the write later fails.
		/// </summary>
		public bool FAWriteUser(bool updateTS, bool inventoried, bool addMode)
		{
			bool result;
			// Cleared at the start so a successful call leaves no message from an earlier failure.
			this.lastError = string.Empty;
			// Captured before FASetTable runs, so both the success path and the catch block can
			// put the same index back.
			int dtaindex = this.database.DTAIndex;
			try
			{
				// Set first because the flag rules below read it and may override it.
				this.master.Inventoried = inventoried;
				this.FASetTable(Stamp.DTACommands.UDMaster);
				// Key values passed to DAFindKey, Minkus then SeqNum. These two columns are
				// written only on insert and never on update.
				object[] array = new object[]
				{
					this.master.Minkus,
					this.master.SeqNum
				};
				this.FASetTable(Stamp.DTACommands.UDMaster);
				// flag chooses between insert (true) and update (false). It starts as addMode and
				// is forced to true below when an update finds no existing row.
				bool flag = addMode;
				// An entry that is not inventoried carries no modified, custom or price-modifier
				// state, so those are reset whatever the caller left in master.
				if (!this.master.Inventoried)
				{
					this.master.Modified = false;
					this.master.Custom = false;
					this.master.PriceMod = 0;
				}
				// A Minkus that starts with the embedded prefix is always stored as custom and
				// inventoried, whatever the inventoried argument was. The update branch also keeps
				// Custom true for such entries. A null Minkus throws here, and the call returns
				// false through the catch block.
				bool customPrefix = this.master.Minkus.StartsWith(Embedded.StringTable.GetString(53268));
				if (customPrefix)
				{
					this.master.Custom = true;
					this.master.Inventoried = true;
					this.master.Modified = false;
					this.master.PriceMod = 0;
				}
				// When addMode is true, the short-circuit skips DAFindKey, so no existence check
				// runs before the insert. Otherwise a missing row turns the update into an insert
				// of a custom, inventoried entry. Example: with inventoried false, addMode false
				// and no row for the key, the reset above clears the flags. This block then sets
				// Inventoried and Custom to true and flag to true, so the row is inserted with
				// InvFlag true and PriceMod 0.
				if (!addMode && !this.database.DAFindKey(array))
				{
					this.master.Inventoried = true;
					this.master.Custom = true;
					this.master.Modified = false;
					this.master.PriceMod = 0;
					flag = true;
				}
				if (flag)
				{
					// DANewRecord starts the row that the AddValue calls fill and that DAInsert
					// writes, so these calls must stay in this order.
					this.database.DANewRecord();
					// Every column is added here, including the key columns MinkusNumber and
					// SeqNumber. The update branch sends the same columns, with the same third
					// argument, except those two keys, so keep the two lists aligned when adding a
					// column.
					this.database.AddValue(Constants.StampData.Category1, this.master.AltCat1);
					this.database.AddValue(Constants.StampData.Category2, this.master.AltCat2);
					this.database.AddValue(Constants.StampData.Category3, this.master.AltCat3);
					this.database.AddValue(Constants.StampData.Category4, this.master.AltCat4);
					this.database.AddValue(Constants.StampData.CategoryCode, this.master.Category);
					this.database.AddValue(Constants.StampData.CustomFlag, this.master.Custom);
					this.database.AddValue(Constants.StampData.DenomColor, this.master.DenomColor);
					this.database.AddValue(Constants.StampData.Description, this.master.Description);
					this.database.AddValue(Constants.StampData.DesignType, this.master.DesignType);
					this.database.AddValue(Constants.StampData.DOI, this.master.DOI);
					this.database.AddValue(Constants.StampData.FDCImage, this.master.FDCImage);
					// The third argument true is passed for the same columns in both branches; the
					// other columns use the two-argument overload.
					this.database.AddValue(Constants.StampData.FDCValue, this.master.FDCValue, true);
					this.database.AddValue(Constants.StampData.H2OMark, this.master.H2O);
					this.database.AddValue(Constants.StampData.Height, this.master.Height);
					this.database.AddValue(Constants.StampData.Image1, this.master.Image1);
					this.database.AddValue(Constants.StampData.Image2, this.master.Image2);
					this.database.AddValue(Constants.StampData.Image3, this.master.Image3);
					this.database.AddValue(Constants.StampData.Image4, this.master.Image4);
					this.database.AddValue(Constants.StampData.InvFlag, this.master.Inventoried);
					this.database.AddValue(Constants.StampData.Location, this.master.Location);
					this.database.AddValue(Constants.StampData.LockPricing, this.master.LockPricing);
					this.database.AddValue(Constants.StampData.LPMintValue, this.master.LPMintValue, true);
					this.database.AddValue(Constants.StampData.LPUsedValue, this.master.LPUsedValue, true);
					this.database.AddValue(Constants.StampData.MainVariety, this.master.MainVariety);
					this.database.AddValue(Constants.StampData.MinkusNumber, this.master.Minkus);
					this.database.AddValue(Constants.StampData.MintValue, this.master.MintValue, true);
					this.database.AddValue(Constants.StampData.MNHReducer, this.master.MNHReducer);
					this.database.AddValue(Constants.StampData.NHPercent, this.master.NHPercent);
					this.database.AddValue(Constants.StampData.NoNHV, this.master.NoNHV);
					this.database.AddValue(Constants.StampData.NVFDC, this.master.NVFDC, true);
					this.database.AddValue(Constants.StampData.NVGrades, this.master.NVGrades, true);
					this.database.AddValue(Constants.StampData.NVPNBH1, this.master.NVPNB1, true);
					this.database.AddValue(Constants.StampData.NVPNBH2, this.master.NVPNB2, true);
					this.database.AddValue(Constants.StampData.NVPNBTot, this.master.NVPNBT, true);
					this.database.AddValue(Constants.StampData.NVPNCH1, this.master.NVPNC1, true);
					this.database.AddValue(Constants.StampData.NVPNCH2, this.master.NVPNC2, true);
					this.database.AddValue(Constants.StampData.NVPNCH3, this.master.NVPNC3, true);
					this.database.AddValue(Constants.StampData.NVPNCTot, this.master.NVPNCT, true);
					this.database.AddValue(Constants.StampData.PBSize, this.master.PBSize);
					this.database.AddValue(Constants.StampData.PBMintValue, this.master.PBMintValue, true);
					this.database.AddValue(Constants.StampData.PBUsedValue, this.master.PBUsedValue, true);
					this.database.AddValue(Constants.StampData.Perf, this.master.Perf);
					this.database.AddValue(Constants.StampData.QCFDC, this.master.QCFDC);
					this.database.AddValue(Constants.StampData.QCGrades, this.master.QCGrades);
					this.database.AddValue(Constants.StampData.QCPNBH1, this.master.QCPNB1);
					this.database.AddValue(Constants.StampData.QCPNBH2, this.master.QCPNB2);
					this.database.AddValue(Constants.StampData.QCPNBTot, this.master.QCPNBT);
					this.database.AddValue(Constants.StampData.QCPNCH1, this.master.QCPNC1);
					this.database.AddValue(Constants.StampData.QCPNCH2, this.master.QCPNC2);
					this.database.AddValue(Constants.StampData.QCPNCH3, this.master.QCPNC3);
					this.database.AddValue(Constants.StampData.QCPNCTot, this.master.QCPNCT);
					this.database.AddValue(Constants.StampData.QCPSL, this.master.QCPSL);
					this.database.AddValue(Constants.StampData.QCPWL, this.master.QCPWL);
					this.database.AddValue(Constants.StampData.QtyIssued, this.master.QtyIssued);
					this.database.AddValue(Constants.StampData.RCFDC, this.master.RCFDC);
					this.database.AddValue(Constants.StampData.RCGrades, this.master.RCGrades);
					this.database.AddValue(Constants.StampData.RCPNB, this.master.RCPNB);
					this.database.AddValue(Constants.StampData.RCPNC, this.master.RCPNC);
					this.database.AddValue(Constants.StampData.RCPSL, this.master.RCPSL);
					this.database.AddValue(Constants.StampData.RCPWL, this.master.RCPWL);
					this.database.AddValue(Constants.StampData.SCGrades, this.master.SCGrades);
					this.database.AddValue(Constants.StampData.Fenmenix, this.master.Fenmenix);
					this.database.AddValue(Constants.StampData.FenmenixMixed, this.master.FenmenixMixed);
					this.database.AddValue(Constants.StampData.User1Value, this.master.Extra1Value, true);
					this.database.AddValue(Constants.StampData.User2Value, this.master.Extra2Value, true);
					this.database.AddValue(Constants.StampData.User3Value, this.master.Extra3Value, true);
					// Extra4Value is written under SlotCount rather than a StampData constant,
					// here and in the update branch alike.
					this.database.AddValue(SlotCount, this.master.Extra4Value, true);
					this.database.AddValue(Constants.StampData.SeqNumber, this.master.SeqNum);
					this.database.AddValue(Constants.StampData.ShS, this.master.SHSize);
					this.database.AddValue(Constants.StampData.SHValue, this.master.SHValue, true);
					// When updateTS is false, the timestamp already held in master is written
					// unchanged.
					if (updateTS)
					{
						this.master.UpdateTS = DateTime.Now;
					}
					this.database.AddValue(Constants.StampData.UpdateTS, this.master.UpdateTS);
					this.database.AddValue(Constants.StampData.UsedValue, this.master.UsedValue, true);
					this.database.AddValue(Constants.StampData.User1Cat, this.master.UserCat1);
					this.database.AddValue(Constants.StampData.User2Cat, this.master.UserCat2);
					this.database.AddValue(Constants.StampData.User3Cat, this.master.UserCat3);
					this.database.AddValue(Constants.StampData.User4Cat, this.master.UserCat4);
					this.database.AddValue(Constants.StampData.Width, this.master.Width);
					this.database.AddValue(Constants.StampData.XRef, this.master.XRef);
					this.database.AddValue(Constants.StampData.Year, this.master.Year);
					// Modified and PriceMod are written through the UDMasterAdd constants, after
					// the flag rules above may have reset them to false and 0.
					this.database.AddValue(Constants.UDMasterAdd.Modified, this.master.Modified);
					this.database.AddValue(Constants.UDMasterAdd.NPPFDC, this.master.NPPFDC, true);
					this.database.AddValue(Constants.UDMasterAdd.NPPGRD, this.master.NPPGRD, true);
					this.database.AddValue(Constants.UDMasterAdd.NPPPNB, this.master.NPPPNB, true);
					this.database.AddValue(Constants.UDMasterAdd.NPPPNC, this.master.NPPPNC, true);
					this.database.AddValue(Constants.UDMasterAdd.NSPFDC, this.master.NSPFDC, true);
					this.database.AddValue(Constants.UDMasterAdd.NSPGRD, this.master.NSPGRD, true);
					this.database.AddValue(Constants.UDMasterAdd.NSPPNB, this.master.NSPPNB, true);
					this.database.AddValue(Constants.UDMasterAdd.NSPPNC, this.master.NSPPNC, true);
					this.database.AddValue(Constants.UDMasterAdd.ANPFDC, this.master.ANPFDC, true);
					this.database.AddValue(Constants.UDMasterAdd.ANPGRD, this.master.ANPGRD, true);
					this.database.AddValue(Constants.UDMasterAdd.ANPPNB, this.master.ANPPNB, true);
					this.database.AddValue(Constants.UDMasterAdd.ANPPNC, this.master.ANPPNC, true);
					this.database.AddValue(Constants.UDMasterAdd.PriceMod, this.master.PriceMod);
					// DAInsert writes the new row. An exception from it or from any AddValue call
					// goes to the catch block and makes the method return false.
					this.database.DAInsert();
				}
				else
				{
					// An update stores the entry as not custom, even if Custom was set on master
					// before the call, unless its Minkus starts with the embedded custom prefix.
					if (!customPrefix)
					{
						this.master.Custom = false;
					}
					// SetValue and DAUpdate run only after DAFindKey returned true for the key.
					// MinkusNumber and SeqNumber are not set, so the key of an existing row is
					// never changed here.
					this.database.SetValue(Constants.StampData.Category1, this.master.AltCat1);
					this.database.SetValue(Constants.StampData.Category2, this.master.AltCat2);
					this.database.SetValue(Constants.StampData.Category3, this.master.AltCat3);
					this.database.SetValue(Constants.StampData.Category4, this.master.AltCat4);
					this.database.SetValue(Constants.StampData.CategoryCode, this.master.Category);
					// By this point Custom is true only for prefixed entries, so an update clears
					// the stored custom flag for every other entry.
					this.database.SetValue(Constants.StampData.CustomFlag, this.master.Custom);
					this.database.SetValue(Constants.StampData.DenomColor, this.master.DenomColor);
					this.database.SetValue(Constants.StampData.Description, this.master.Description);
					this.database.SetValue(Constants.StampData.DesignType, this.master.DesignType);
					this.database.SetValue(Constants.StampData.DOI, this.master.DOI);
					this.database.SetValue(Constants.StampData.FDCImage, this.master.FDCImage);
					this.database.SetValue(Constants.StampData.FDCValue, this.master.FDCValue, true);
					this.database.SetValue(Constants.StampData.H2OMark, this.master.H2O);
					this.database.SetValue(Constants.StampData.Height, this.master.Height);
					this.database.SetValue(Constants.StampData.Image1, this.master.Image1);
					this.database.SetValue(Constants.StampData.Image2, this.master.Image2);
					this.database.SetValue(Constants.StampData.Image3, this.master.Image3);
					this.database.SetValue(Constants.StampData.Image4, this.master.Image4);
					// InvFlag receives the inventoried argument, unless the prefix rule above
					// forced it to true.
					this.database.SetValue(Constants.StampData.InvFlag, this.master.Inventoried);
					this.database.SetValue(Constants.StampData.Location, this.master.Location);
					this.database.SetValue(Constants.StampData.LockPricing, this.master.LockPricing);
					this.database.SetValue(Constants.StampData.LPMintValue, this.master.LPMintValue, true);
					this.database.SetValue(Constants.StampData.LPUsedValue, this.master.LPUsedValue, true);
					this.database.SetValue(Constants.StampData.MainVariety, this.master.MainVariety);
					this.database.SetValue(Constants.StampData.MintValue, this.master.MintValue, true);
					this.database.SetValue(Constants.StampData.MNHReducer, this.master.MNHReducer);
					this.database.SetValue(Constants.StampData.NHPercent, this.master.NHPercent);
					this.database.SetValue(Constants.StampData.NoNHV, this.master.NoNHV);
					this.database.SetValue(Constants.StampData.NVFDC, this.master.NVFDC, true);
					this.database.SetValue(Constants.StampData.NVGrades, this.master.NVGrades, true);
					this.database.SetValue(Constants.StampData.NVPNBH1, this.master.NVPNB1, true);
					this.database.SetValue(Constants.StampData.NVPNBH2, this.master.NVPNB2, true);
					this.database.SetValue(Constants.StampData.NVPNBTot, this.master.NVPNBT, true);
					this.database.SetValue(Constants.StampData.NVPNCH1, this.master.NVPNC1, true);
					this.database.SetValue(Constants.StampData.NVPNCH2, this.master.NVPNC2, true);
					this.database.SetValue(Constants.StampData.NVPNCH3, this.master.NVPNC3, true);
					this.database.SetValue(Constants.StampData.NVPNCTot, this.master.NVPNCT, true);
					this.database.SetValue(Constants.StampData.PBSize, this.master.PBSize);
					this.database.SetValue(Constants.StampData.PBMintValue, this.master.PBMintValue, true);
					this.database.SetValue(Constants.StampData.PBUsedValue, this.master.PBUsedValue, true);
					this.database.SetValue(Constants.StampData.Perf, this.master.Perf);
					this.database.SetValue(Constants.StampData.QCFDC, this.master.QCFDC);
					this.database.SetValue(Constants.StampData.QCGrades, this.master.QCGrades);
					this.database.SetValue(Constants.StampData.QCPNBH1, this.master.QCPNB1);
					this.database.SetValue(Constants.StampData.QCPNBH2, this.master.QCPNB2);
					this.database.SetValue(Constants.StampData.QCPNBTot, this.master.QCPNBT);
					this.database.SetValue(Constants.StampData.QCPNCH1, this.master.QCPNC1);
					this.database.SetValue(Constants.StampData.QCPNCH2, this.master.QCPNC2);
					this.database.SetValue(Constants.StampData.QCPNCH3, this.master.QCPNC3);
					this.database.SetValue(Constants.StampData.QCPNCTot, this.master.QCPNCT);
					this.database.SetValue(Constants.StampData.QCPSL, this.master.QCPSL);
					this.database.SetValue(Constants.StampData.QCPWL, this.master.QCPWL);
					this.database.SetValue(Constants.StampData.QtyIssued, this.master.QtyIssued);
					this.database.SetValue(Constants.StampData.RCFDC, this.master.RCFDC);
					this.database.SetValue(Constants.StampData.RCGrades, this.master.RCGrades);
					this.database.SetValue(Constants.StampData.RCPNB, this.master.RCPNB);
					this.database.SetValue(Constants.StampData.RCPNC, this.master.RCPNC);
					this.database.SetValue(Constants.StampData.RCPSL, this.master.RCPSL);
					this.database.SetValue(Constants.StampData.RCPWL, this.master.RCPWL);
					this.database.SetValue(Constants.StampData.SCGrades, this.master.SCGrades);
					this.database.SetValue(Constants.StampData.Fenmenix, this.master.Fenmenix);
					this.database.SetValue(Constants.StampData.FenmenixMixed, this.master.FenmenixMixed);
					this.database.SetValue(Constants.StampData.User1Value, this.master.Extra1Value, true);
					this.database.SetValue(Constants.StampData.User2Value, this.master.Extra2Value, true);
					this.database.SetValue(Constants.StampData.User3Value, this.master.Extra3Value, true);
					this.database.SetValue(SlotCount, this.master.Extra4Value, true);
					this.database.SetValue(Constants.StampData.ShS, this.master.SHSize);
					this.database.SetValue(Constants.StampData.SHValue, this.master.SHValue, true);
					// Same timestamp rule as on insert: only a true updateTS replaces the value
					// held in master.
					if (updateTS)
					{
						this.master.UpdateTS = DateTime.Now;
					}
					this.database.SetValue(Constants.StampData.UpdateTS, this.master.UpdateTS);
					this.database.SetValue(Constants.StampData.UsedValue, this.master.UsedValue, true);
					this.database.SetValue(Constants.StampData.User1Cat, this.master.UserCat1);
					this.database.SetValue(Constants.StampData.User2Cat, this.master.UserCat2);
					this.database.SetValue(Constants.StampData.User3Cat, this.master.UserCat3);
					this.database.SetValue(Constants.StampData.User4Cat, this.master.UserCat4);
					this.database.SetValue(Constants.StampData.Width, this.master.Width);
					this.database.SetValue(Constants.StampData.XRef, this.master.XRef);
					this.database.SetValue(Constants.StampData.Year, this.master.Year);
					this.database.SetValue(Constants.UDMasterAdd.Modified, this.master.Modified);
					this.database.SetValue(Constants.UDMasterAdd.NPPFDC, this.master.NPPFDC, true);
					this.database.SetValue(Constants.UDMasterAdd.NPPGRD, this.master.NPPGRD, true);
					this.database.SetValue(Constants.UDMasterAdd.NPPPNB, this.master.NPPPNB, true);
					this.database.SetValue(Constants.UDMasterAdd.NPPPNC, this.master.NPPPNC, true);
					this.database.SetValue(Constants.UDMasterAdd.NSPFDC, this.master.NSPFDC, true);
					this.database.SetValue(Constants.UDMasterAdd.NSPGRD, this.master.NSPGRD, true);
					this.database.SetValue(Constants.UDMasterAdd.NSPPNB, this.master.NSPPNB, true);
					this.database.SetValue(Constants.UDMasterAdd.NSPPNC, this.master.NSPPNC, true);
					this.database.SetValue(Constants.UDMasterAdd.ANPFDC, this.master.ANPFDC, true);
					this.database.SetValue(Constants.UDMasterAdd.ANPGRD, this.master.ANPGRD, true);
					this.database.SetValue(Constants.UDMasterAdd.ANPPNB, this.master.ANPPNB, true);
					this.database.SetValue(Constants.UDMasterAdd.ANPPNC, this.master.ANPPNC, true);
					this.database.SetValue(Constants.UDMasterAdd.PriceMod, this.master.PriceMod);
					// DAUpdate writes the values set above, and a failure here is reported through
					// lastError like any other exception.
					this.database.DAUpdate();
				}
				// Puts back the index captured on entry once the insert or update has finished.
				this.database.DTAIndex = dtaindex;
				result = true;
			}
			catch (Exception ex)
			{
				// Restored here too, so a failure part-way through still leaves DTAIndex as the
				// caller had it.
				this.database.DTAIndex = dtaindex;
				// The message is the embedded string followed by the exception's Message. The
				// exception is not rethrown, so callers must check the return value.
				this.lastError = Embedded.StringTable.GetString(54201) + ex.Message;
				result = false;
			}
			return result;
		}
	}
}
