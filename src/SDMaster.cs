/*
 * Copies and blanks stamp records of two shapes: SDMaster, which is handled here through 42 fields
 * from AltCat1 to NoNHV, and UDMaster, which carries those same fields plus per-record fields such
 * as Category, Location, UserCat1 to UserCat4, XRef, many numeric fields, LockPricing, Modified
 * and PriceMod. The CopyStamp overloads assign field by field between records, or from the class's
 * master and standardMaster fields. When the source is an SDMaster and the target a UDMaster, only
 * the shared fields move. The EraseStamp overloads blank records, and the three-argument overload
 * combines an erase with a copy. Erasing also changes class state: the SDMaster erase resets
 * hasSupplied, and a full UDMaster erase clears the sequences collection.
 */
using System;

namespace SyvoTo
{
    public partial class Stamp
    {
        /// <summary>
        /// Copies all 93 fields listed here from one UDMaster to another. These are the 42 fields
        /// shared with SDMaster plus the per-record fields that follow NoNHV. Both records are
        /// passed by ref, so the writes reach the caller's variable even if UDMaster is a value
        /// type.
        /// </summary>
        public void CopyStamp(ref UDMaster src, ref UDMaster tar)
        {
            tar.AltCat1 = src.AltCat1;
            tar.AltCat2 = src.AltCat2;
            tar.AltCat3 = src.AltCat3;
            tar.AltCat4 = src.AltCat4;
            tar.DenomColor = src.DenomColor;
            tar.Description = src.Description;
            tar.DesignType = src.DesignType;
            tar.DOI = src.DOI;
            tar.FDCImage = src.FDCImage;
            tar.FDCValue = src.FDCValue;
            tar.H2O = src.H2O;
            tar.Height = src.Height;
            tar.Image1 = src.Image1;
            tar.Image2 = src.Image2;
            tar.Image3 = src.Image3;
            tar.Image4 = src.Image4;
            tar.LPMintValue = src.LPMintValue;
            tar.LPUsedValue = src.LPUsedValue;
            tar.MainVariety = src.MainVariety;
            tar.Minkus = src.Minkus;
            tar.MintValue = src.MintValue;
            tar.NHPercent = src.NHPercent;
            tar.PBSize = src.PBSize;
            tar.PBMintValue = src.PBMintValue;
            tar.PBUsedValue = src.PBUsedValue;
            tar.Perf = src.Perf;
            tar.QtyIssued = src.QtyIssued;
            tar.Fenmenix = src.Fenmenix;
            tar.FenmenixMixed = src.FenmenixMixed;
            tar.Extra1Value = src.Extra1Value;
            tar.Extra2Value = src.Extra2Value;
            tar.Extra3Value = src.Extra3Value;
            tar.Extra4Value = src.Extra4Value;
            // SeqNum and UpdateTS are copied too, so tar takes src's sequence number and timestamp
            // instead of keeping its own.
            tar.SeqNum = src.SeqNum;
            tar.SHSize = src.SHSize;
            tar.SHValue = src.SHValue;
            tar.UpdateTS = src.UpdateTS;
            tar.UsedValue = src.UsedValue;
            tar.Width = src.Width;
            tar.Year = src.Year;
            tar.MNHReducer = src.MNHReducer;
            tar.NoNHV = src.NoNHV;
            tar.LockPricing = src.LockPricing;
            // From here on the assignments cover fields that the SDMaster overloads never copy;
            // the SDMaster-to-UDMaster overload stops before this point.
            tar.Category = src.Category;
            tar.Custom = src.Custom;
            tar.Inventoried = src.Inventoried;
            tar.Location = src.Location;
            tar.UserCat1 = src.UserCat1;
            tar.UserCat2 = src.UserCat2;
            tar.UserCat3 = src.UserCat3;
            tar.UserCat4 = src.UserCat4;
            tar.XRef = src.XRef;
            tar.RCFDC = src.RCFDC;
            tar.RCGrades = src.RCGrades;
            tar.RCPNB = src.RCPNB;
            tar.RCPNC = src.RCPNC;
            tar.RCPSL = src.RCPSL;
            tar.RCPWL = src.RCPWL;
            tar.SCGrades = src.SCGrades;
            tar.QCFDC = src.QCFDC;
            tar.QCGrades = src.QCGrades;
            tar.QCPNB1 = src.QCPNB1;
            tar.QCPNB2 = src.QCPNB2;
            tar.QCPNBT = src.QCPNBT;
            tar.QCPNC1 = src.QCPNC1;
            tar.QCPNC2 = src.QCPNC2;
            tar.QCPNC3 = src.QCPNC3;
            tar.QCPNCT = src.QCPNCT;
            tar.QCPSL = src.QCPSL;
            tar.QCPWL = src.QCPWL;
            tar.NVFDC = src.NVFDC;
            tar.NVGrades = src.NVGrades;
            tar.NVPNB1 = src.NVPNB1;
            tar.NVPNB2 = src.NVPNB2;
            tar.NVPNBT = src.NVPNBT;
            tar.NVPNC1 = src.NVPNC1;
            tar.NVPNC2 = src.NVPNC2;
            tar.NVPNC3 = src.NVPNC3;
            tar.NVPNCT = src.NVPNCT;
            tar.NPPFDC = src.NPPFDC;
            tar.NPPGRD = src.NPPGRD;
            tar.NPPPNB = src.NPPPNB;
            tar.NPPPNC = src.NPPPNC;
            tar.NSPFDC = src.NSPFDC;
            tar.NSPGRD = src.NSPGRD;
            tar.NSPPNB = src.NSPPNB;
            tar.NSPPNC = src.NSPPNC;
            tar.ANPFDC = src.ANPFDC;
            tar.ANPPNC = src.ANPPNC;
            tar.ANPPNB = src.ANPPNB;
            tar.ANPGRD = src.ANPGRD;
            // Modified and PriceMod are taken from src unchanged; nothing here recomputes them.
            tar.Modified = src.Modified;
            tar.PriceMod = src.PriceMod;
        }

        #region Copy Stamps


        /// <summary>
        /// Uses the same field list as the two-record overload, but reads from the class's master
        /// field. The result therefore depends on whatever master holds at the time of the call,
        /// and master itself is only read.
        /// </summary>
        public void CopyStamp(ref UDMaster tar)
        {
            tar.AltCat1 = master.AltCat1;
            tar.AltCat2 = master.AltCat2;
            tar.AltCat3 = master.AltCat3;
            tar.AltCat4 = master.AltCat4;
            tar.DenomColor = master.DenomColor;
            tar.Description = master.Description;
            tar.DesignType = master.DesignType;
            tar.DOI = master.DOI;
            tar.FDCImage = master.FDCImage;
            tar.FDCValue = master.FDCValue;
            tar.H2O = master.H2O;
            tar.Height = master.Height;
            tar.Image1 = master.Image1;
            tar.Image2 = master.Image2;
            tar.Image3 = master.Image3;
            tar.Image4 = master.Image4;
            tar.LPMintValue = master.LPMintValue;
            tar.LPUsedValue = master.LPUsedValue;
            tar.MainVariety = master.MainVariety;
            tar.Minkus = master.Minkus;
            tar.MintValue = master.MintValue;
            tar.NHPercent = master.NHPercent;
            tar.PBSize = master.PBSize;
            tar.PBMintValue = master.PBMintValue;
            tar.PBUsedValue = master.PBUsedValue;
            tar.Perf = master.Perf;
            tar.QtyIssued = master.QtyIssued;
            tar.Fenmenix = master.Fenmenix;
            tar.FenmenixMixed = master.FenmenixMixed;
            tar.Extra1Value = master.Extra1Value;
            tar.Extra2Value = master.Extra2Value;
            tar.Extra3Value = master.Extra3Value;
            tar.Extra4Value = master.Extra4Value;
            tar.SeqNum = master.SeqNum;
            tar.SHSize = master.SHSize;
            tar.SHValue = master.SHValue;
            tar.UpdateTS = master.UpdateTS;
            tar.UsedValue = master.UsedValue;
            tar.Width = master.Width;
            tar.Year = master.Year;
            tar.MNHReducer = master.MNHReducer;
            tar.NoNHV = master.NoNHV;
            tar.LockPricing = master.LockPricing;
            tar.Category = master.Category;
            tar.Custom = master.Custom;
            tar.Inventoried = master.Inventoried;
            tar.Location = master.Location;
            tar.UserCat1 = master.UserCat1;
            tar.UserCat2 = master.UserCat2;
            tar.UserCat3 = master.UserCat3;
            tar.UserCat4 = master.UserCat4;
            tar.XRef = master.XRef;
            tar.RCFDC = master.RCFDC;
            tar.RCGrades = master.RCGrades;
            tar.RCPNB = master.RCPNB;
            tar.RCPNC = master.RCPNC;
            tar.RCPSL = master.RCPSL;
            tar.RCPWL = master.RCPWL;
            tar.SCGrades = master.SCGrades;
            tar.QCFDC = master.QCFDC;
            tar.QCGrades = master.QCGrades;
            tar.QCPNB1 = master.QCPNB1;
            tar.QCPNB2 = master.QCPNB2;
            tar.QCPNBT = master.QCPNBT;
            tar.QCPNC1 = master.QCPNC1;
            tar.QCPNC2 = master.QCPNC2;
            tar.QCPNC3 = master.QCPNC3;
            tar.QCPNCT = master.QCPNCT;
            tar.QCPSL = master.QCPSL;
            tar.QCPWL = master.QCPWL;
            tar.NVFDC = master.NVFDC;
            tar.NVGrades = master.NVGrades;
            tar.NVPNB1 = master.NVPNB1;
            tar.NVPNB2 = master.NVPNB2;
            tar.NVPNBT = master.NVPNBT;
            tar.NVPNC1 = master.NVPNC1;
            tar.NVPNC2 = master.NVPNC2;
            tar.NVPNC3 = master.NVPNC3;
            tar.NVPNCT = master.NVPNCT;
            tar.NPPFDC = master.NPPFDC;
            tar.NPPGRD = master.NPPGRD;
            tar.NPPPNB = master.NPPPNB;
            tar.NPPPNC = master.NPPPNC;
            tar.NSPFDC = master.NSPFDC;
            tar.NSPGRD = master.NSPGRD;
            tar.NSPPNB = master.NSPPNB;
            tar.NSPPNC = master.NSPPNC;
            tar.ANPFDC = master.ANPFDC;
            tar.ANPGRD = master.ANPGRD;
            tar.ANPPNB = master.ANPPNB;
            tar.ANPPNC = master.ANPPNC;
            tar.Modified = master.Modified;
            tar.PriceMod = master.PriceMod;
        }

        /// <summary>
        /// Copies the 42 listed fields, AltCat1 through NoNHV, from one SDMaster to another,
        /// including SeqNum and UpdateTS.
        /// </summary>
        public void CopyStamp(ref SDMaster src, ref SDMaster tar)
        {
            tar.AltCat1 = src.AltCat1;
            tar.AltCat2 = src.AltCat2;
            tar.AltCat3 = src.AltCat3;
            tar.AltCat4 = src.AltCat4;
            tar.DenomColor = src.DenomColor;
            tar.Description = src.Description;
            tar.DesignType = src.DesignType;
            tar.DOI = src.DOI;
            tar.FDCImage = src.FDCImage;
            tar.FDCValue = src.FDCValue;
            tar.H2O = src.H2O;
            tar.Height = src.Height;
            tar.Image1 = src.Image1;
            tar.Image2 = src.Image2;
            tar.Image3 = src.Image3;
            tar.Image4 = src.Image4;
            tar.LPMintValue = src.LPMintValue;
            tar.LPUsedValue = src.LPUsedValue;
            tar.MainVariety = src.MainVariety;
            tar.Minkus = src.Minkus;
            tar.MintValue = src.MintValue;
            tar.NHPercent = src.NHPercent;
            tar.PBSize = src.PBSize;
            tar.PBMintValue = src.PBMintValue;
            tar.PBUsedValue = src.PBUsedValue;
            tar.Perf = src.Perf;
            tar.QtyIssued = src.QtyIssued;
            tar.Fenmenix = src.Fenmenix;
            tar.FenmenixMixed = src.FenmenixMixed;
            tar.Extra1Value = src.Extra1Value;
            tar.Extra2Value = src.Extra2Value;
            tar.Extra3Value = src.Extra3Value;
            tar.Extra4Value = src.Extra4Value;
            tar.SeqNum = src.SeqNum;
            tar.SHSize = src.SHSize;
            tar.SHValue = src.SHValue;
            tar.UpdateTS = src.UpdateTS;
            tar.UsedValue = src.UsedValue;
            tar.Width = src.Width;
            tar.Year = src.Year;
            tar.MNHReducer = src.MNHReducer;
            tar.NoNHV = src.NoNHV;
        }

        /// <summary>
        /// Fills tar with the same 42 fields taken from the class's standardMaster field, which is
        /// only read; the order matches the two-record SDMaster overload.
        /// </summary>
        public void CopyStamp(ref SDMaster tar)
        {
            tar.AltCat1 = standardMaster.AltCat1;
            tar.AltCat2 = standardMaster.AltCat2;
            tar.AltCat3 = standardMaster.AltCat3;
            tar.AltCat4 = standardMaster.AltCat4;
            tar.DenomColor = standardMaster.DenomColor;
            tar.Description = standardMaster.Description;
            tar.DesignType = standardMaster.DesignType;
            tar.DOI = standardMaster.DOI;
            tar.FDCImage = standardMaster.FDCImage;
            tar.FDCValue = standardMaster.FDCValue;
            tar.H2O = standardMaster.H2O;
            tar.Height = standardMaster.Height;
            tar.Image1 = standardMaster.Image1;
            tar.Image2 = standardMaster.Image2;
            tar.Image3 = standardMaster.Image3;
            tar.Image4 = standardMaster.Image4;
            tar.LPMintValue = standardMaster.LPMintValue;
            tar.LPUsedValue = standardMaster.LPUsedValue;
            tar.MainVariety = standardMaster.MainVariety;
            tar.Minkus = standardMaster.Minkus;
            tar.MintValue = standardMaster.MintValue;
            tar.NHPercent = standardMaster.NHPercent;
            tar.PBSize = standardMaster.PBSize;
            tar.PBMintValue = standardMaster.PBMintValue;
            tar.PBUsedValue = standardMaster.PBUsedValue;
            tar.Perf = standardMaster.Perf;
            tar.QtyIssued = standardMaster.QtyIssued;
            tar.Fenmenix = standardMaster.Fenmenix;
            tar.FenmenixMixed = standardMaster.FenmenixMixed;
            tar.Extra1Value = standardMaster.Extra1Value;
            tar.Extra2Value = standardMaster.Extra2Value;
            tar.Extra3Value = standardMaster.Extra3Value;
            tar.Extra4Value = standardMaster.Extra4Value;
            tar.SeqNum = standardMaster.SeqNum;
            tar.SHSize = standardMaster.SHSize;
            tar.SHValue = standardMaster.SHValue;
            tar.UpdateTS = standardMaster.UpdateTS;
            tar.UsedValue = standardMaster.UsedValue;
            tar.Width = standardMaster.Width;
            tar.Year = standardMaster.Year;
            tar.MNHReducer = standardMaster.MNHReducer;
            tar.NoNHV = standardMaster.NoNHV;
        }

        /// <summary>
        /// Moves only the 42 shared fields from an SDMaster into a UDMaster. Category, Location,
        /// UserCat1 to UserCat4, XRef, the numeric fields from RCFDC to ANPPNC, LockPricing,
        /// Custom, Inventoried, Modified and PriceMod keep whatever tar held before. The
        /// three-argument EraseStamp relies on this to refill a freshly erased UDMaster.
        /// </summary>
        public void CopyStamp(ref SDMaster src, ref UDMaster tar)
        {
            tar.AltCat1 = src.AltCat1;
            tar.AltCat2 = src.AltCat2;
            tar.AltCat3 = src.AltCat3;
            tar.AltCat4 = src.AltCat4;
            tar.DenomColor = src.DenomColor;
            tar.Description = src.Description;
            tar.DesignType = src.DesignType;
            tar.DOI = src.DOI;
            tar.FDCImage = src.FDCImage;
            tar.FDCValue = src.FDCValue;
            tar.H2O = src.H2O;
            tar.Height = src.Height;
            tar.Image1 = src.Image1;
            tar.Image2 = src.Image2;
            tar.Image3 = src.Image3;
            tar.Image4 = src.Image4;
            tar.LPMintValue = src.LPMintValue;
            tar.LPUsedValue = src.LPUsedValue;
            tar.MainVariety = src.MainVariety;
            tar.Minkus = src.Minkus;
            tar.MintValue = src.MintValue;
            tar.NHPercent = src.NHPercent;
            tar.PBSize = src.PBSize;
            tar.PBMintValue = src.PBMintValue;
            tar.PBUsedValue = src.PBUsedValue;
            tar.Perf = src.Perf;
            tar.QtyIssued = src.QtyIssued;
            tar.Fenmenix = src.Fenmenix;
            tar.FenmenixMixed = src.FenmenixMixed;
            tar.Extra1Value = src.Extra1Value;
            tar.Extra2Value = src.Extra2Value;
            tar.Extra3Value = src.Extra3Value;
            tar.Extra4Value = src.Extra4Value;
            // SeqNum comes from src here, replacing the SeqNum that the UDMaster erase leaves in
            // place on tar.
            tar.SeqNum = src.SeqNum;
            tar.SHSize = src.SHSize;
            tar.SHValue = src.SHValue;
            tar.UpdateTS = src.UpdateTS;
            tar.UsedValue = src.UsedValue;
            tar.Width = src.Width;
            tar.Year = src.Year;
            tar.MNHReducer = src.MNHReducer;
            tar.NoNHV = src.NoNHV;
        }

        #endregion // Copy Stamps

        #region Erase Stamps

        /// <summary>
        /// Resets a UDMaster in one of two ways. With custom true, both records are blanked: src
        /// goes through the SDMaster erase, which also sets its SeqNum to 1 and clears hasSupplied,
        /// and tar gets a full erase. With custom false, tar gets a full erase and then has its 42
        /// shared fields refilled from src. It ends up matching src on those fields, with the
        /// per-record fields cleared by the erase.
        /// </summary>
        public void EraseStamp(ref UDMaster tar, ref SDMaster src, Boolean custom)
        {
            if (custom)
            {
                // src is passed by ref, so this changes the caller's SDMaster, not a local copy.
                EraseStamp(ref src);
                // tar keeps the SeqNum it already had in this branch, so that value alone decides
                // whether its UserCat fields are cleared.
                EraseStamp(ref tar, false);
            }
            else
            {
                // The erase has to run before the copy, because in the reverse order it would wipe
                // the shared fields just copied from src. This full erase also empties sequences.
                EraseStamp(ref tar, false);
                // The copy overwrites tar's SeqNum and UpdateTS with src's values; the per-record
                // fields cleared just before stay cleared.
                CopyStamp(ref src, ref tar);
            }
        }

        /// <summary>
        /// This blanks a standard record. Strings become string.Empty and numbers become 0, and
        /// MainVariety is set to true. The Fenmenix and Minkus numbers survive when they have text, so
        /// the record can still be matched to its catalog entry.
        /// </summary>
        public void EraseStamp(ref SDMaster tar)
        {
            tar.AltCat1 = string.Empty;
            tar.AltCat2 = string.Empty;
            tar.AltCat3 = string.Empty;
            tar.AltCat4 = string.Empty;
            tar.DenomColor = string.Empty;
            tar.Description = string.Empty;
            tar.DesignType = string.Empty;
            tar.DOI = string.Empty;
            tar.FDCImage = string.Empty;
            tar.FDCValue = 0;
            tar.H2O = string.Empty;
            tar.Height = 0;
            tar.Image1 = string.Empty;
            tar.Image2 = string.Empty;
            tar.Image3 = string.Empty;
            tar.Image4 = string.Empty;
            tar.LPMintValue = 0;
            tar.LPUsedValue = 0;
            tar.MainVariety = true;
            // Only a null Minkus changes here, to string.Empty. Any non-empty value is kept as it
            // is, including one made only of spaces.
            if (string.IsNullOrEmpty(tar.Minkus)) tar.Minkus = string.Empty;
            tar.MintValue = 0;
            tar.NHPercent = 0;
            tar.PBSize = 0;
            tar.PBMintValue = 0;
            tar.PBUsedValue = 0;
            tar.Perf = string.Empty;
            tar.QtyIssued = 0;
            // The same rule applies to the Fenmenix number. FenmenixMixed is not touched in this
            // overload, so it keeps its value.
            if (string.IsNullOrEmpty(tar.Fenmenix)) tar.Fenmenix = string.Empty;
            tar.Extra1Value = 0;
            tar.Extra2Value = 0;
            tar.Extra3Value = 0;
            tar.Extra4Value = 0;
            // SeqNum is reset to 1 here, whereas the UDMaster erase leaves SeqNum alone. UpdateTS
            // is not written and keeps its old value.
            tar.SeqNum = 1;
            tar.SHSize = 0;
            tar.SHValue = 0;
            tar.UsedValue = 0;
            tar.Width = 0;
            tar.Year = string.Empty;
            tar.MNHReducer = 0;
            tar.NoNHV = false;
            // hasSupplied belongs to the Stamp instance, not to tar, so blanking any SDMaster
            // through this overload clears it for the whole object.
            hasSupplied = false;
        }

        /// <summary>
        /// Blanks a UDMaster. With userOnly false, the shared fields other than SeqNum and UpdateTS
        /// are cleared, PriceMod is zeroed and the sequences collection is emptied. The per-record
        /// fields after the block are cleared in both modes. Custom, Inventoried, Modified,
        /// UpdateTS and SeqNum are never written, so they keep their values.
        /// </summary>
        public void EraseStamp(ref UDMaster tar, Boolean userOnly)
        {
            // userOnly true skips this block, so the shared fields, PriceMod and sequences survive
            // and only the per-record fields are reset.
            if (!userOnly)
            {
                tar.AltCat1 = string.Empty;
                tar.AltCat2 = string.Empty;
                tar.AltCat3 = string.Empty;
                tar.AltCat4 = string.Empty;
                tar.DenomColor = string.Empty;
                tar.Description = string.Empty;
                tar.DesignType = string.Empty;
                tar.DOI = string.Empty;
                tar.FDCImage = string.Empty;
                tar.FDCValue = 0;
                tar.H2O = string.Empty;
                tar.Height = 0;
                tar.Image1 = string.Empty;
                tar.Image2 = string.Empty;
                tar.Image3 = string.Empty;
                tar.Image4 = string.Empty;
                tar.LPMintValue = 0;
                tar.LPUsedValue = 0;
                tar.MainVariety = true;
                // As in the SDMaster erase, only a null Minkus is changed, to string.Empty.
                if (string.IsNullOrEmpty(tar.Minkus)) tar.Minkus = string.Empty;
                tar.MintValue = 0;
                tar.NHPercent = 0;
                tar.PBSize = 0;
                tar.PBMintValue = 0;
                tar.PBUsedValue = 0;
                tar.Perf = string.Empty;
                tar.QtyIssued = 0;
                // FenmenixMixed is cleared only together with an empty Fenmenix. A record that keeps its
                // Fenmenix number also keeps its FenmenixMixed value.
                if (string.IsNullOrEmpty(tar.Fenmenix))
                {
                    tar.Fenmenix = string.Empty;
                    tar.FenmenixMixed = string.Empty;
                }
                tar.Extra1Value = 0;
                tar.Extra2Value = 0;
                tar.Extra3Value = 0;
                tar.Extra4Value = 0;
                // SeqNum is not reset in this block, so the UserCat check below reads the value
                // tar had on entry.
                tar.SHSize = 0;
                tar.SHValue = 0;
                tar.UsedValue = 0;
                tar.Width = 0;
                tar.Year = string.Empty;
                tar.MNHReducer = 0;
                tar.NoNHV = false;
                // PriceMod is zeroed only in a full erase; a userOnly erase keeps it.
                tar.PriceMod = 0;
                // sequences is class state, so a full erase of any single UDMaster empties it for
                // every later use on this instance.
                sequences.Clear();
            }

            // Everything from here runs for both values of userOnly.
            tar.Category = string.Empty;
            tar.Location = string.Empty;
            // User categories are cleared only on a record whose SeqNum is 1. For example, with
            // SeqNum 3, UserCat1 to UserCat4 keep their values, while Category, Location and XRef
            // are still cleared.
            if (tar.SeqNum == 1)
            {
                tar.UserCat1 = string.Empty;
                tar.UserCat2 = string.Empty;
                tar.UserCat3 = string.Empty;
                tar.UserCat4 = string.Empty;
            }
            tar.XRef = string.Empty;
            // Every numeric field from RCFDC through ANPPNC is set to 0 without exception.
            tar.RCFDC = 0;
            tar.RCGrades = 0;
            tar.RCPNB = 0;
            tar.RCPNC = 0;
            tar.RCPSL = 0;
            tar.RCPWL = 0;
            tar.SCGrades = 0;
            tar.QCFDC = 0;
            tar.QCGrades = 0;
            tar.QCPNB1 = 0;
            tar.QCPNB2 = 0;
            tar.QCPNBT = 0;
            tar.QCPNC1 = 0;
            tar.QCPNC2 = 0;
            tar.QCPNC3 = 0;
            tar.QCPNCT = 0;
            tar.QCPSL = 0;
            tar.QCPWL = 0;
            tar.NVFDC = 0;
            tar.NVGrades = 0;
            tar.NVPNB1 = 0;
            tar.NVPNB2 = 0;
            tar.NVPNBT = 0;
            tar.NVPNC1 = 0;
            tar.NVPNC2 = 0;
            tar.NVPNC3 = 0;
            tar.NVPNCT = 0;
            tar.NPPFDC = 0;
            tar.NPPGRD = 0;
            tar.NPPPNB = 0;
            tar.NPPPNC = 0;
            tar.NSPFDC = 0;
            tar.NSPGRD = 0;
            tar.NSPPNB = 0;
            tar.NSPPNC = 0;
            tar.ANPFDC = 0;
            tar.ANPGRD = 0;
            tar.ANPPNB = 0;
            tar.ANPPNC = 0;
            // LockPricing is reset in both modes, while PriceMod is reset only in a full erase. A
            // userOnly erase can therefore leave a nonzero PriceMod with LockPricing false.
            tar.LockPricing = false;
        }
        #endregion
    }
}
