using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Xceed.FileSystem;
using Xceed.Zip;

namespace SyvoTo
{
    public partial class Stamp
    {
        #region MasterFile Information Methods

        /// <summary>
        /// This function write the summary totals back to file.
        /// </summary>
        /// <param name="recChange">This is used to determin if the files postage totals should be updated or not.</param>
        /// <returns>Is true if write was successful. False is write failed for some</returns>
        public bool FAWriteUDMasterTotals(bool recChange)
        {
            // Setup local variables
            int default_index = database.DTAIndex;

            // Set stamp values to Master UD and save
            database.DTAIndex = TableIndexes[14];
            // Every SetValue below writes into the record selected by TableIndexes[14], so this
            // block must stay after the DTAIndex switch.
            database.SetValue((int)RsUDMaster.RCGrades, master.RCGrades);
            database.SetValue((int)RsUDMaster.QCGrades, master.QCGrades);
            // Some fields pass a third argument of true and others omit it. The grouping follows
            // the field families: the NV, NPP, NSP and ANP counts and all header values pass true,
            // while the RC and QC counts do not. Keep this pattern when adding a field.
            database.SetValue((int)RsUDMaster.NVGrades, master.NVGrades, true);
            database.SetValue((int)RsUDMaster.SCGrades, master.SCGrades);
            database.SetValue((int)RsUDMaster.RCFDC, master.RCFDC);
            database.SetValue((int)RsUDMaster.QCFDC, master.QCFDC);
            database.SetValue((int)RsUDMaster.NVFDC, master.NVFDC, true);
            database.SetValue((int)RsUDMaster.RCPNC, master.RCPNC);
            database.SetValue((int)RsUDMaster.QCPNC1, master.QCPNC1);
            database.SetValue((int)RsUDMaster.QCPNC2, master.QCPNC2);
            database.SetValue((int)RsUDMaster.QCPNC3, master.QCPNC3);
            database.SetValue((int)RsUDMaster.QCPNCT, master.QCPNCT);
            database.SetValue((int)RsUDMaster.NVPNC1, master.NVPNC1, true);
            database.SetValue((int)RsUDMaster.NVPNC2, master.NVPNC2, true);
            database.SetValue((int)RsUDMaster.NVPNC3, master.NVPNC3, true);
            database.SetValue((int)RsUDMaster.NVPNCT, master.NVPNCT, true);
            database.SetValue((int)RsUDMaster.RCPNB, master.RCPNB);
            database.SetValue((int)RsUDMaster.QCPNB1, master.QCPNB1);
            database.SetValue((int)RsUDMaster.QCPNB2, master.QCPNB2);
            database.SetValue((int)RsUDMaster.QCPNBT, master.QCPNBT);
            database.SetValue((int)RsUDMaster.NVPNB1, master.NVPNB1, true);
            database.SetValue((int)RsUDMaster.NVPNB2, master.NVPNB2, true);
            database.SetValue((int)RsUDMaster.NVPNBT, master.NVPNBT, true);
            database.SetValue((int)RsUDMaster.RCPWL, master.RCPWL);
            database.SetValue((int)RsUDMaster.QCPWL, master.QCPWL);
            database.SetValue((int)RsUDMaster.RCPSL, master.RCPSL);
            database.SetValue((int)RsUDMaster.QCPSL, master.QCPSL);
            database.SetValue((int)RsUDMaster.NPPFDC, master.NPPFDC, true);
            database.SetValue((int)RsUDMaster.NPPGRD, master.NPPGRD, true);
            database.SetValue((int)RsUDMaster.NPPPNB, master.NPPPNB, true);
            database.SetValue((int)RsUDMaster.NPPPNC, master.NPPPNC, true);
            database.SetValue((int)RsUDMaster.NSPFDC, master.NSPFDC, true);
            database.SetValue((int)RsUDMaster.NSPGRD, master.NSPGRD, true);
            database.SetValue((int)RsUDMaster.NSPPNB, master.NSPPNB, true);
            database.SetValue((int)RsUDMaster.NSPPNC, master.NSPPNC, true);
            database.SetValue((int)RsUDMaster.ANPFDC, master.ANPFDC, true);
            database.SetValue((int)RsUDMaster.ANPGRD, master.ANPGRD, true);
            database.SetValue((int)RsUDMaster.ANPPNB, master.ANPPNB, true);
            database.SetValue((int)RsUDMaster.ANPPNC, master.ANPPNC, true);
            if (recChange)
            {
                // Catalogue value totals are only written when recChange is true. Otherwise the
                // values already stored in the master record are left as they were, even if master
                // holds newer figures.
                database.SetValue((int)RsUDMaster.MintValue, master.MintValue, true);
                database.SetValue((int)RsUDMaster.UsedValue, master.UsedValue, true);
                database.SetValue((int)RsUDMaster.FDCValue, master.FDCValue, true);
                database.SetValue((int)RsUDMaster.LPMintValue, master.LPMintValue, true);
                database.SetValue((int)RsUDMaster.LPUsedValue, master.LPUsedValue, true);
                database.SetValue((int)RsUDMaster.PBMintValue, master.PBMintValue, true);
                database.SetValue((int)RsUDMaster.PBUsedValue, master.PBUsedValue, true);
                database.SetValue((int)RsUDMaster.SHValue, master.SHValue, true);
                database.SetValue((int)RsUDMaster.Extra1Value, master.Extra1Value, true);
                database.SetValue((int)RsUDMaster.Extra2Value, master.Extra2Value, true);
                database.SetValue((int)RsUDMaster.Extra3Value, master.Extra3Value, true);
                // The last value slot is addressed by SlotCount rather than an RsUDMaster member,
                // so if the header layout gains or loses slots this write moves with SlotCount and
                // may no longer land on the Extra4 field.
                database.SetValue(SlotCount, master.Extra4Value, true);// hard coded so we don't need a number to enum for this one value
            }
            // return to where we started and save
            database.DTAIndex = default_index;
            // The index is restored before saving so that FAWriteUDMaster and any later caller see
            // the same DTAIndex as on entry; the values set above stay pending until this call
            // commits them.
            return FAWriteUDMaster();
        }
        #endregion
    }
}
