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
            // Stays false only if the save is never reached; the result always comes from
            // FAWriteUDMaster.
            bool success = false;

            // Set stamp values to Master UD and save
            database.DTAIndex = TableIndexes[14];
            // Every SetValue below writes into the record selected by TableIndexes[14], so this
            // block must stay after the DTAIndex switch.
            database.SetValue((int)EnumExtras.ExtraRCGrades, master.RCGrades);
            database.SetValue((int)EnumExtras.ExtraQCGrades, master.QCGrades);
            // Some fields pass a third argument of true and others omit it. The grouping follows
            // the field families: the NV, NPP, NSP and ANP counts and all header values pass true,
            // while the RC and QC counts do not. Keep this pattern when adding a field.
            database.SetValue((int)EnumExtras.ExtraNVGrads, master.NVGrades, true);
            database.SetValue((int)EnumExtras.ExtraSCGrades, master.SCGrades);
            database.SetValue((int)EnumExtras.ExtraRCFDC, master.RCFDC);
            database.SetValue((int)EnumExtras.ExtraQCFDC, master.QCFDC);
            database.SetValue((int)EnumExtras.ExtraNVFDC, master.NVFDC, true);
            database.SetValue((int)EnumExtras.ExtraRCPNC, master.RCPNC);
            database.SetValue((int)EnumExtras.ExtraQCPNC1, master.QCPNC1);
            database.SetValue((int)EnumExtras.ExtraQCPNC2, master.QCPNC2);
            database.SetValue((int)EnumExtras.ExtraQCPNC3, master.QCPNC3);
            database.SetValue((int)EnumExtras.ExtraQCPNCT, master.QCPNCT);
            database.SetValue((int)EnumExtras.ExtraNVPNC1, master.NVPNC1, true);
            database.SetValue((int)EnumExtras.ExtraNVPNC2, master.NVPNC2, true);
            database.SetValue((int)EnumExtras.ExtraNVPNC3, master.NVPNC3, true);
            database.SetValue((int)EnumExtras.ExtraNVPNCT, master.NVPNCT, true);
            database.SetValue((int)EnumExtras.ExtraRCPNB, master.RCPNB);
            database.SetValue((int)EnumExtras.ExtraQCPNB1, master.QCPNB1);
            database.SetValue((int)EnumExtras.ExtraQCPNB2, master.QCPNB2);
            database.SetValue((int)EnumExtras.ExtraQCPNBT, master.QCPNBT);
            database.SetValue((int)EnumExtras.ExtraNVPNB1, master.NVPNB1, true);
            database.SetValue((int)EnumExtras.ExtraNVPNB2, master.NVPNB2, true);
            database.SetValue((int)EnumExtras.ExtraNVPNBT, master.NVPNBT, true);
            database.SetValue((int)EnumExtras.ExtraRCPWL, master.RCPWL);
            database.SetValue((int)EnumExtras.ExtraQCPWL, master.QCPWL);
            database.SetValue((int)EnumExtras.ExtraRCPSL, master.RCPSL);
            database.SetValue((int)EnumExtras.ExtraQCPSL, master.QCPSL);
            database.SetValue((int)EnumExtras.ExtraNPPFDC, master.NPPFDC, true);
            database.SetValue((int)EnumExtras.ExtraNPPGRD, master.NPPGRD, true);
            database.SetValue((int)EnumExtras.ExtraNPPPNB, master.NPPPNB, true);
            database.SetValue((int)EnumExtras.ExtraNPPPNC, master.NPPPNC, true);
            database.SetValue((int)EnumExtras.ExtraNSPFDC, master.NSPFDC, true);
            database.SetValue((int)EnumExtras.ExtraNSPGRD, master.NSPGRD, true);
            database.SetValue((int)EnumExtras.ExtraNSPPNB, master.NSPPNB, true);
            database.SetValue((int)EnumExtras.ExtraNSPPNC, master.NSPPNC, true);
            database.SetValue((int)EnumExtras.ExtraANPFDC, master.ANPFDC, true);
            database.SetValue((int)EnumExtras.ExtraANPGRD, master.ANPGRD, true);
            database.SetValue((int)EnumExtras.ExtraANPPNB, master.ANPPNB, true);
            database.SetValue((int)EnumExtras.ExtraANPPNC, master.ANPPNC, true);
            if (recChange)
            {
                // Catalogue value totals are only written when recChange is true. Otherwise the
                // values already stored in the master record are left as they were, even if master
                // holds newer figures.
                database.SetValue((int)EnumHeader.mintValue, master.MintValue, true);
                database.SetValue((int)EnumHeader.usedValue, master.UsedValue, true);
                database.SetValue((int)EnumHeader.fdcValue, master.FDCValue, true);
                database.SetValue((int)EnumHeader.LPMintValue, master.LPMintValue, true);
                database.SetValue((int)EnumHeader.LPUsedValue, master.LPUsedValue, true);
                database.SetValue((int)EnumHeader.PBMintValue, master.PBMintValue, true);
                database.SetValue((int)EnumHeader.PBUsedValue, master.PBUsedValue, true);
                database.SetValue((int)EnumHeader.SHValue, master.SHValue, true);
                database.SetValue((int)EnumHeader.Extra1Value, master.Extra1Value, true);
                database.SetValue((int)EnumHeader.Extra2Value, master.Extra2Value, true);
                database.SetValue((int)EnumHeader.Extra3Value, master.Extra3Value, true);
                // The last value slot is addressed by SlotCount rather than an EnumHeader member,
                // so if the header layout gains or loses slots this write moves with SlotCount and
                // may no longer land on the Extra4 field.
                database.SetValue(SlotCount, master.Extra4Value, true);// hard coded so we don't need a number to enum for this one value
            }
            // return to where we started and save
            database.DTAIndex = default_index;
            // The index is restored before saving so that FAWriteUDMaster and any later caller see
            // the same DTAIndex as on entry; the values set above stay pending until this call
            // commits them.
            success = FAWriteUDMaster();
            return success;
        }
        #endregion
    }
}
