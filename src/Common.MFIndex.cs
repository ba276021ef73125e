/*
 * Maps a column name, taken together with the table it belongs to, to one Constants.MFI value.
 * GetMFIndex chooses a branch by source, then compares name against a fixed run of strings fetched
 * from Embedded.StringTable by index, and returns the MFI tied to the first string that equals it.
 * The same index, and so the same text, is checked under several sources and gives each source its
 * own MFI, so the caller must pass the right source. No state is kept between calls. A name with
 * no match under its source, or a source with no branch, ends in a thrown System.Exception.
 */
namespace SyvoTo
{
    public static partial class Common
    {
        /// <summary>
        /// Returns the MFI for name within source, or throws; it never falls back to a default
        /// value. The match uses string.Equals(string), which is ordinal and case-sensitive. A name
        /// that differs from the table text only in letter case or surrounding spaces is therefore
        /// not found and leads to the exception. A null name throws NullReferenceException at the
        /// first comparison of the UDMaster pre-check or of whichever case is taken. For a source
        /// with no case, name is never dereferenced and reaches the final throw, where string
        /// concatenation treats null as empty.
        /// </summary>
        public static Constants.MFI GetMFIndex(string name, Constants.TableSource source)
        {
            // For UDMaster this returns on the Fenmenix column before the switch is entered. The same
            // comparison is repeated as the first check of the UDMaster case, so the result is the
            // same either way. Removing one of the two copies leaves the mapping unchanged.
            if (source == Constants.TableSource.UDMaster)
            {
                // GetString is called once for each candidate tried, with no local caching. A name
                // near the end of a long case therefore pays for one fetch and one comparison per
                // entry above it. For example, a GTMaster name matching the last entry costs 139
                // fetches.
                if (name.Equals(Embedded.StringTable.GetString(8447)))
                {
                    return Constants.MFI.UDMaster_Fenmenix;
                }
            }
            // The switch reads a local copy of source. It holds the same value, so branching on it
            // or on source gives the same result. The throw at the end reports source itself.
            Constants.TableSource tableSource = source;
            // Each case is a chain of early returns in which the first match wins. If two indices
            // inside one case produced equal strings, the later entry could not be reached, so
            // adding entries means checking that their text is new within that case. When nothing
            // matches, a case's break leaves the switch and goes to the throw. A source value with
            // no case label goes there too, because there is no default label.
            switch (tableSource)
            {
                // UDMaster has 100 comparisons, counting the repeated Fenmenix check. They cover
                // the descriptive fields, the value fields, images with their links, several
                // flags, and the NV, NPP, NSP, ANP, QC, RC and SC groups. An unmatched name costs
                // all 100 comparisons before the exception.
                case Constants.TableSource.UDMaster:
                    // This repeats the check made before the switch, so for UDMaster it only runs
                    // if name is not the Fenmenix column.
                    if (name.Equals(Embedded.StringTable.GetString(8447)))
                    {
                        return Constants.MFI.UDMaster_Fenmenix;
                    }
                    // Minkus is followed by the AltCat1–4 and UserCat1–4 slots. Each slot has its
                    // own string index and its own MFI member, so adding a slot needs a new index,
                    // a new MFI member and a new check in this chain.
                    if (name.Equals(Embedded.StringTable.GetString(12277)))
                    {
                        return Constants.MFI.UDMaster_Minkus;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12290)))
                    {
                        return Constants.MFI.UDMaster_AltCat1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12305)))
                    {
                        return Constants.MFI.UDMaster_AltCat2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12320)))
                    {
                        return Constants.MFI.UDMaster_AltCat3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12335)))
                    {
                        return Constants.MFI.UDMaster_AltCat4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12350)))
                    {
                        return Constants.MFI.UDMaster_UserCat1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12367)))
                    {
                        return Constants.MFI.UDMaster_UserCat2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12384)))
                    {
                        return Constants.MFI.UDMaster_UserCat3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12401)))
                    {
                        return Constants.MFI.UDMaster_UserCat4;
                    }
                    // The value fields run from MintValue to Extra4Value, twelve entries in a
                    // fixed order. The GTMaster GTV, GTQ, GTR, GSQ, GTB, GTS and GTP blocks repeat
                    // the same kind order. Index 19661, used here for UDMaster_FDCValue, is also
                    // checked by the FDC case, where the same text returns FDC_FDCValue.
                    if (name.Equals(Embedded.StringTable.GetString(19623)))
                    {
                        return Constants.MFI.UDMaster_MintValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19642)))
                    {
                        return Constants.MFI.UDMaster_UsedValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19661)))
                    {
                        return Constants.MFI.UDMaster_FDCValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19678)))
                    {
                        return Constants.MFI.UDMaster_PBMintValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19701)))
                    {
                        return Constants.MFI.UDMaster_PBUsedValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19724)))
                    {
                        return Constants.MFI.UDMaster_SHValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19739)))
                    {
                        return Constants.MFI.UDMaster_LPMintValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19762)))
                    {
                        return Constants.MFI.UDMaster_LPUsedValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19785)))
                    {
                        return Constants.MFI.UDMaster_Extra1Value;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19808)))
                    {
                        return Constants.MFI.UDMaster_Extra2Value;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19831)))
                    {
                        return Constants.MFI.UDMaster_Extra3Value;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19854)))
                    {
                        return Constants.MFI.UDMaster_Extra4Value;
                    }
                    // Year, DOI, DenomColor, H2O, Perf and Description come next. Index 8563
                    // (Description) is also checked by the KeyWord, FDC and GTMaster cases. With
                    // source KeyWord, that text returns KeyWord_Description, and with source
                    // UDMaster it returns UDMaster_Description.
                    if (name.Equals(Embedded.StringTable.GetString(8621)))
                    {
                        return Constants.MFI.UDMaster_Year;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8534)))
                    {
                        return Constants.MFI.UDMaster_DOI;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8513)))
                    {
                        return Constants.MFI.UDMaster_DenomColor;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8541)))
                    {
                        return Constants.MFI.UDMaster_H2O;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8603)))
                    {
                        return Constants.MFI.UDMaster_Perf;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8563)))
                    {
                        return Constants.MFI.UDMaster_Description;
                    }
                    // This is the run from NHPercent to NoNHV, nine entries in all. Each has an
                    // index that no other case here checks, so these names resolve only with
                    // source UDMaster and throw under any other source.
                    if (name.Equals(Embedded.StringTable.GetString(19877)))
                    {
                        return Constants.MFI.UDMaster_NHPercent;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19896)))
                    {
                        return Constants.MFI.UDMaster_PBSize;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19909)))
                    {
                        return Constants.MFI.UDMaster_SHSize;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19922)))
                    {
                        return Constants.MFI.UDMaster_DesignType;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19943)))
                    {
                        return Constants.MFI.UDMaster_QtyIssued;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19962)))
                    {
                        return Constants.MFI.UDMaster_Width;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19973)))
                    {
                        return Constants.MFI.UDMaster_Height;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19986)))
                    {
                        return Constants.MFI.UDMaster_MNHReducer;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20007)))
                    {
                        return Constants.MFI.UDMaster_NoNHV;
                    }
                    // Index 8586 (Location) is shared with the GradeData, FDC, UDPNC and UDPNB
                    // cases. The returned member depends only on source: under GradeData the same
                    // text yields GradeData_Location after 15 earlier comparisons miss.
                    if (name.Equals(Embedded.StringTable.GetString(8479)))
                    {
                        return Constants.MFI.UDMaster_Category;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8586)))
                    {
                        return Constants.MFI.UDMaster_Location;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8612)))
                    {
                        return Constants.MFI.UDMaster_XRef;
                    }
                    // Each of the four picture slots and the FDC picture has two entries, image
                    // first and link second, each with its own index. SDMaster checks different
                    // indices for its S-suffixed versions. A UDMaster image name passed with
                    // source SDMaster is therefore compared only against the SDMaster indices.
                    if (name.Equals(Embedded.StringTable.GetString(13355)))
                    {
                        return Constants.MFI.UDMaster_Image1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13334)))
                    {
                        return Constants.MFI.UDMaster_Image1Link;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13412)))
                    {
                        return Constants.MFI.UDMaster_Image2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13391)))
                    {
                        return Constants.MFI.UDMaster_Image2Link;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13469)))
                    {
                        return Constants.MFI.UDMaster_Image3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13448)))
                    {
                        return Constants.MFI.UDMaster_Image3Link;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13526)))
                    {
                        return Constants.MFI.UDMaster_Image4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13505)))
                    {
                        return Constants.MFI.UDMaster_Image4Link;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13587)))
                    {
                        return Constants.MFI.UDMaster_FDCImage;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13562)))
                    {
                        return Constants.MFI.UDMaster_FDCImageLink;
                    }
                    // Custom through UpdateTS are single entries. Of these, only 12503
                    // (Inventoried) recurs elsewhere: under GradeData the same text returns
                    // GradeData_Inventoried.
                    if (name.Equals(Embedded.StringTable.GetString(20018)))
                    {
                        return Constants.MFI.UDMaster_Custom;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12503)))
                    {
                        return Constants.MFI.UDMaster_Inventoried;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20031)))
                    {
                        return Constants.MFI.UDMaster_LockPricing;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20054)))
                    {
                        return Constants.MFI.UDMaster_MainVariety;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20077)))
                    {
                        return Constants.MFI.UDMaster_Modified;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20094)))
                    {
                        return Constants.MFI.UDMaster_SeqNum;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20107)))
                    {
                        return Constants.MFI.UDMaster_UpdateTS;
                    }
                    // The NV group has ten entries: a grades entry, an FDC entry, two PNB entries
                    // with a PNB total, three PNC entries with a PNC total, and an overall total.
                    // The QC group further down repeats this layout with its own indices and then
                    // adds PSL and PWL entries.
                    if (name.Equals(Embedded.StringTable.GetString(20124)))
                    {
                        return Constants.MFI.UDMaster_NVGrades;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20141)))
                    {
                        return Constants.MFI.UDMaster_NVFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20152)))
                    {
                        return Constants.MFI.UDMaster_NVPNB1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20165)))
                    {
                        return Constants.MFI.UDMaster_NVPNB2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20178)))
                    {
                        return Constants.MFI.UDMaster_NVPNBT;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20191)))
                    {
                        return Constants.MFI.UDMaster_NVPNC1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20204)))
                    {
                        return Constants.MFI.UDMaster_NVPNC2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20217)))
                    {
                        return Constants.MFI.UDMaster_NVPNC3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20230)))
                    {
                        return Constants.MFI.UDMaster_NVPNCT;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20243)))
                    {
                        return Constants.MFI.UDMaster_NVTOTAL;
                    }
                    // NPP, NSP and ANP each come in four variants, suffixed FDC, GRD, PNB and PNC,
                    // twelve entries in all. The bare NSP and NPP entries that follow use their
                    // own indices, 20414 and 20421. A bare name therefore does not match any
                    // suffixed entry unless the table texts are equal.
                    if (name.Equals(Embedded.StringTable.GetString(20258)))
                    {
                        return Constants.MFI.UDMaster_NPPFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20271)))
                    {
                        return Constants.MFI.UDMaster_NPPGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20284)))
                    {
                        return Constants.MFI.UDMaster_NPPPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20297)))
                    {
                        return Constants.MFI.UDMaster_NPPPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20310)))
                    {
                        return Constants.MFI.UDMaster_NSPFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20323)))
                    {
                        return Constants.MFI.UDMaster_NSPGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20336)))
                    {
                        return Constants.MFI.UDMaster_NSPPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20349)))
                    {
                        return Constants.MFI.UDMaster_NSPPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20362)))
                    {
                        return Constants.MFI.UDMaster_ANPFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20375)))
                    {
                        return Constants.MFI.UDMaster_ANPGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20388)))
                    {
                        return Constants.MFI.UDMaster_ANPPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20401)))
                    {
                        return Constants.MFI.UDMaster_ANPPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20414)))
                    {
                        return Constants.MFI.UDMaster_NSP;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20421)))
                    {
                        return Constants.MFI.UDMaster_NPP;
                    }
                    // Index 20428 (NetProfit) is the most widely shared here. It is also checked
                    // by the GradeData, FDC, UDPNC and UDPNB cases, and each returns its own
                    // NetProfit member. In the UDPNC case it comes after the three strip-specific
                    // NetProfit indices, 21666, 21687 and 21708, which are separate entries.
                    if (name.Equals(Embedded.StringTable.GetString(20428)))
                    {
                        return Constants.MFI.UDMaster_NetProfit;
                    }
                    // The QC group has twelve entries. It mirrors the NV layout (grades, FDC,
                    // PNB1, PNB2, PNB total, PNC1–3, PNC total) and then adds QCPSL and QCPWL.
                    if (name.Equals(Embedded.StringTable.GetString(20447)))
                    {
                        return Constants.MFI.UDMaster_QCGrades;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20464)))
                    {
                        return Constants.MFI.UDMaster_QCFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20475)))
                    {
                        return Constants.MFI.UDMaster_QCPNB1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20488)))
                    {
                        return Constants.MFI.UDMaster_QCPNB2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20501)))
                    {
                        return Constants.MFI.UDMaster_QCPNBT;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20514)))
                    {
                        return Constants.MFI.UDMaster_QCPNC1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20527)))
                    {
                        return Constants.MFI.UDMaster_QCPNC2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20540)))
                    {
                        return Constants.MFI.UDMaster_QCPNC3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20553)))
                    {
                        return Constants.MFI.UDMaster_QCPNCT;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20566)))
                    {
                        return Constants.MFI.UDMaster_QCPSL;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20577)))
                    {
                        return Constants.MFI.UDMaster_QCPWL;
                    }
                    // The RC group is flatter than QC. It has one entry each for grades, FDC, PNB,
                    // PNC, PSL and PWL, with no numbered sub-entries or totals, six in all.
                    if (name.Equals(Embedded.StringTable.GetString(20588)))
                    {
                        return Constants.MFI.UDMaster_RCGrades;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20605)))
                    {
                        return Constants.MFI.UDMaster_RCFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20616)))
                    {
                        return Constants.MFI.UDMaster_RCPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20627)))
                    {
                        return Constants.MFI.UDMaster_RCPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20638)))
                    {
                        return Constants.MFI.UDMaster_RCPSL;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20649)))
                    {
                        return Constants.MFI.UDMaster_RCPWL;
                    }
                    // SCGrades is the only SC entry and the last UDMaster check. A name placed
                    // after it in this chain would cost the full run of comparisons on every
                    // lookup.
                    if (name.Equals(Embedded.StringTable.GetString(20660)))
                    {
                        return Constants.MFI.UDMaster_SCGrades;
                    }
                    // This is reached only when none of the UDMaster comparisons matched. Control
                    // leaves the switch and ends at the throw, and no other case is tried, even if
                    // the name would match there.
                    break;
                // SDMaster has ten entries: four image and link pairs plus the FDC image and link,
                // all S-suffixed. Its link indices (13368, 13425, 13482, 13539, 13604) differ from
                // UDMaster's link indices, so the two sources resolve separately.
                case Constants.TableSource.SDMaster:
                    if (name.Equals(Embedded.StringTable.GetString(20677)))
                    {
                        return Constants.MFI.SDMaster_Image1S;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13368)))
                    {
                        return Constants.MFI.SDMaster_Image1LinkS;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20692)))
                    {
                        return Constants.MFI.SDMaster_Image2S;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13425)))
                    {
                        return Constants.MFI.SDMaster_Image2LinkS;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20707)))
                    {
                        return Constants.MFI.SDMaster_Image3S;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13482)))
                    {
                        return Constants.MFI.SDMaster_Image3LinkS;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20722)))
                    {
                        return Constants.MFI.SDMaster_Image4S;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13539)))
                    {
                        return Constants.MFI.SDMaster_Image4LinkS;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20737)))
                    {
                        return Constants.MFI.SDMaster_FDCImageS;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(13604)))
                    {
                        return Constants.MFI.SDMaster_FDCImageLinkS;
                    }
                    break;
                // SpecialInfo has two entries. Index 20771 (Image) is shared with the FDC, UDPNC
                // and UDPNB cases, where the same text returns FDC_Image, UDPNC_Image or
                // UDPNB_Image. Any other name throws.
                case Constants.TableSource.SpecialInfo:
                    if (name.Equals(Embedded.StringTable.GetString(20756)))
                    {
                        return Constants.MFI.SpecialInfo_Comment;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20771)))
                    {
                        return Constants.MFI.SpecialInfo_Image;
                    }
                    break;
                // KeyWord accepts a single name, index 8563, the same text as
                // UDMaster_Description, FDC_Description and GTMaster_Description. Any other name
                // under KeyWord throws.
                case Constants.TableSource.KeyWord:
                    if (name.Equals(Embedded.StringTable.GetString(8563)))
                    {
                        return Constants.MFI.KeyWord_Description;
                    }
                    break;
                // GradeData has 16 entries and shares many of them with other cases. Quantity
                // (20872), purchase date and price (20906, 20931) and sell date and price (20958,
                // 20975) are also checked by FDC. NetProfit (20428), Comments (8496), Inventoried
                // (12503) and Location (8586) recur elsewhere as well. Only InternalName through
                // NetValue, StampsPerGrade and StampQty use indices unique to this case.
                case Constants.TableSource.GradeData:
                    if (name.Equals(Embedded.StringTable.GetString(20782)))
                    {
                        return Constants.MFI.GradeData_InternalName;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20807)))
                    {
                        return Constants.MFI.GradeData_DisplayName;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20830)))
                    {
                        return Constants.MFI.GradeData_MarketValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20853)))
                    {
                        return Constants.MFI.GradeData_UserValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20872)))
                    {
                        return Constants.MFI.GradeData_Quantity;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20889)))
                    {
                        return Constants.MFI.GradeData_NetValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20906)))
                    {
                        return Constants.MFI.GradeData_PurchaseDate;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20931)))
                    {
                        return Constants.MFI.GradeData_PurchasePrice;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20958)))
                    {
                        return Constants.MFI.GradeData_SellDate;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20975)))
                    {
                        return Constants.MFI.GradeData_SellPrice;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20428)))
                    {
                        return Constants.MFI.GradeData_NetProfit;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20994)))
                    {
                        return Constants.MFI.GradeData_StampsPerGrade;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21023)))
                    {
                        return Constants.MFI.GradeData_StampQty;
                    }
                    // Index 8496 (Comments) is also the sole entry of the Comments case and the
                    // first entry of the FDC case. The three sources return GradeData_Comments,
                    // Comments_Comments and FDC_Comments respectively.
                    if (name.Equals(Embedded.StringTable.GetString(8496)))
                    {
                        return Constants.MFI.GradeData_Comments;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(12503)))
                    {
                        return Constants.MFI.GradeData_Inventoried;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8586)))
                    {
                        return Constants.MFI.GradeData_Location;
                    }
                    break;
                // The Comments case has one entry. A source of Comments with any other name goes
                // to the throw.
                case Constants.TableSource.Comments:
                    if (name.Equals(Embedded.StringTable.GetString(8496)))
                    {
                        return Constants.MFI.Comments_Comments;
                    }
                    break;
                // FDC has 15 entries. Only DayIssued, FDCMaker, FDCNumber and FDCNet use indices
                // unique to this case; the rest are shared with UDMaster or GradeData. For
                // example, the text at index 19661 under FDC misses Comments, DayIssued,
                // Description, FDCMaker and FDCNumber, then returns FDC_FDCValue on the sixth
                // comparison.
                case Constants.TableSource.FDC:
                    if (name.Equals(Embedded.StringTable.GetString(8496)))
                    {
                        return Constants.MFI.FDC_Comments;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21040)))
                    {
                        return Constants.MFI.FDC_DayIssued;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8563)))
                    {
                        return Constants.MFI.FDC_Description;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21059)))
                    {
                        return Constants.MFI.FDC_FDCMaker;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21076)))
                    {
                        return Constants.MFI.FDC_FDCNumber;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(19661)))
                    {
                        return Constants.MFI.FDC_FDCValue;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21095)))
                    {
                        return Constants.MFI.FDC_FDCNet;
                    }
                    // The purchase and sell date and price entries use the same four indices as
                    // GradeData. Only the source decides whether FDC_ or GradeData_ members come
                    // back.
                    if (name.Equals(Embedded.StringTable.GetString(20906)))
                    {
                        return Constants.MFI.FDC_PurchaseDate;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20931)))
                    {
                        return Constants.MFI.FDC_PurchasePrice;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20872)))
                    {
                        return Constants.MFI.FDC_Quantity;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20958)))
                    {
                        return Constants.MFI.FDC_SellDate;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20975)))
                    {
                        return Constants.MFI.FDC_SellPrice;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20428)))
                    {
                        return Constants.MFI.FDC_NetProfit;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20771)))
                    {
                        return Constants.MFI.FDC_Image;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8586)))
                    {
                        return Constants.MFI.FDC_Location;
                    }
                    break;
                // UDPNC has 34 entries. PlateNumber and Notes come first, then three strip groups
                // for lengths 5, 3 and 1, each with a value, a quantity and a net entry. The net
                // entries are numbered PNCNet3, PNCNet2 and PNCNet1 in that order. Totals,
                // per-strip purchase and sell data, net buy and sell, per-strip and overall
                // profit, Image and Location follow.
                case Constants.TableSource.UDPNC:
                    // Indices 21108 (PlateNumber), 21131 (Notes), 21295 (NetQuantity), 21331
                    // (UserNotes), 21638 (NetBuy) and 21651 (NetSell) are shared with UDPNB. The
                    // same text returns the UDPNC_ or UDPNB_ member depending on source.
                    if (name.Equals(Embedded.StringTable.GetString(21108)))
                    {
                        return Constants.MFI.UDPNC_PlateNumber;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21131)))
                    {
                        return Constants.MFI.UDPNC_Notes;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21142)))
                    {
                        return Constants.MFI.UDPNC_StripOf5;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21159)))
                    {
                        return Constants.MFI.UDPNC_QStripOf5;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21178)))
                    {
                        return Constants.MFI.UDPNC_PNCNet3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21193)))
                    {
                        return Constants.MFI.UDPNC_StripOf3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21210)))
                    {
                        return Constants.MFI.UDPNC_QStripOf3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21229)))
                    {
                        return Constants.MFI.UDPNC_PNCNet2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21244)))
                    {
                        return Constants.MFI.UDPNC_StripOf1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21261)))
                    {
                        return Constants.MFI.UDPNC_QStripOf1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21280)))
                    {
                        return Constants.MFI.UDPNC_PNCNet1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21295)))
                    {
                        return Constants.MFI.UDPNC_NetQuantity;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21318)))
                    {
                        return Constants.MFI.UDPNC_PNCNet;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21331)))
                    {
                        return Constants.MFI.UDPNC_UserNotes;
                    }
                    // The per-strip purchase and sell dates and prices use indices separate from
                    // the plain PurchaseDate and PurchasePrice of GradeData and FDC. The text at
                    // index 20906 under UDPNC therefore matches none of these and throws.
                    if (name.Equals(Embedded.StringTable.GetString(21350)))
                    {
                        return Constants.MFI.UDPNC_PurchaseDate5;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21377)))
                    {
                        return Constants.MFI.UDPNC_PurchasePrice5;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21406)))
                    {
                        return Constants.MFI.UDPNC_PurchaseDate3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21433)))
                    {
                        return Constants.MFI.UDPNC_PurchasePrice3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21462)))
                    {
                        return Constants.MFI.UDPNC_PurchaseDate1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21489)))
                    {
                        return Constants.MFI.UDPNC_PurchasePrice1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21518)))
                    {
                        return Constants.MFI.UDPNC_SellDate5;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21537)))
                    {
                        return Constants.MFI.UDPNC_SellPrice5;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21558)))
                    {
                        return Constants.MFI.UDPNC_SellDate3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21577)))
                    {
                        return Constants.MFI.UDPNC_SellPrice3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21598)))
                    {
                        return Constants.MFI.UDPNC_SellDate1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21617)))
                    {
                        return Constants.MFI.UDPNC_SellPrice1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21638)))
                    {
                        return Constants.MFI.UDPNC_NetBuy;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21651)))
                    {
                        return Constants.MFI.UDPNC_NetSell;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21666)))
                    {
                        return Constants.MFI.UDPNC_NetProfit5;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21687)))
                    {
                        return Constants.MFI.UDPNC_NetProfit3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21708)))
                    {
                        return Constants.MFI.UDPNC_NetProfit1;
                    }
                    // The overall NetProfit check (20428) comes after the three strip-specific
                    // ones. Each has its own index, so there is no overlap that first-match order
                    // would hide.
                    if (name.Equals(Embedded.StringTable.GetString(20428)))
                    {
                        return Constants.MFI.UDPNC_NetProfit;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20771)))
                    {
                        return Constants.MFI.UDPNC_Image;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8586)))
                    {
                        return Constants.MFI.UDPNC_Location;
                    }
                    break;
                // UDPNB has 26 entries. In place of UDPNC's strip lengths it splits into H and NH
                // halves: a value, a quantity and a net entry for each, then purchase and sell
                // dates and prices for each, and NetProfitH and NetProfitNH before the overall
                // NetProfit.
                case Constants.TableSource.UDPNB:
                    if (name.Equals(Embedded.StringTable.GetString(21108)))
                    {
                        return Constants.MFI.UDPNB_PlateNumber;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21131)))
                    {
                        return Constants.MFI.UDPNB_Notes;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21729)))
                    {
                        return Constants.MFI.UDPNB_VFHVal;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21742)))
                    {
                        return Constants.MFI.UDPNB_VFHQty;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21755)))
                    {
                        return Constants.MFI.UDPNB_PNBNet1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21770)))
                    {
                        return Constants.MFI.UDPNB_VFNHVal;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21785)))
                    {
                        return Constants.MFI.UDPNB_VFNHQty;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21800)))
                    {
                        return Constants.MFI.UDPNB_PNBNet2;
                    }
                    // NetQuantity (21295) is shared with UDPNC. PNBNet uses 21815, distinct from
                    // UDPNC's PNCNet at 21318.
                    if (name.Equals(Embedded.StringTable.GetString(21295)))
                    {
                        return Constants.MFI.UDPNB_NetQuantity;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21815)))
                    {
                        return Constants.MFI.UDPNB_PNBNet;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21331)))
                    {
                        return Constants.MFI.UDPNB_UserNotes;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21828)))
                    {
                        return Constants.MFI.UDPNB_PurchaseDateH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21855)))
                    {
                        return Constants.MFI.UDPNB_PurchasePriceH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21884)))
                    {
                        return Constants.MFI.UDPNB_PurchaseDateNH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21913)))
                    {
                        return Constants.MFI.UDPNB_PurchasePriceNH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21944)))
                    {
                        return Constants.MFI.UDPNB_SellDateH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21963)))
                    {
                        return Constants.MFI.UDPNB_SellPriceH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21984)))
                    {
                        return Constants.MFI.UDPNB_SellDateNH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22005)))
                    {
                        return Constants.MFI.UDPNB_SellPriceNH;
                    }
                    // NetBuy and NetSell use the same indices as in UDPNC. The entries between
                    // them and the final ones (NetProfitH, NetProfitNH) are unique to this case.
                    if (name.Equals(Embedded.StringTable.GetString(21638)))
                    {
                        return Constants.MFI.UDPNB_NetBuy;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(21651)))
                    {
                        return Constants.MFI.UDPNB_NetSell;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22028)))
                    {
                        return Constants.MFI.UDPNB_NetProfitH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22049)))
                    {
                        return Constants.MFI.UDPNB_NetProfitNH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20428)))
                    {
                        return Constants.MFI.UDPNB_NetProfit;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(20771)))
                    {
                        return Constants.MFI.UDPNB_Image;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(8586)))
                    {
                        return Constants.MFI.UDPNB_Location;
                    }
                    break;
                // PWL has three entries. Index 22072 (Grade) is shared with PSL, so the same text
                // returns PWL_Grade here and PSL_Grade under PSL. BuyQty and TypeToBuy have their
                // own indices.
                case Constants.TableSource.PWL:
                    if (name.Equals(Embedded.StringTable.GetString(22072)))
                    {
                        return Constants.MFI.PWL_Grade;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22083)))
                    {
                        return Constants.MFI.PWL_BuyQty;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22096)))
                    {
                        return Constants.MFI.PWL_TypeToBuy;
                    }
                    break;
                // PSL mirrors PWL: the shared Grade index, then SellQty and TypeToSell with their
                // own indices.
                case Constants.TableSource.PSL:
                    if (name.Equals(Embedded.StringTable.GetString(22072)))
                    {
                        return Constants.MFI.PSL_Grade;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22115)))
                    {
                        return Constants.MFI.PSL_SellQty;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22130)))
                    {
                        return Constants.MFI.PSL_TypeToSell;
                    }
                    break;
                // GTMaster is the longest case, with 139 comparisons. Eighteen single entries,
                // Description through VProfit, come first. Then come seven blocks of per-kind
                // entries and totals, in the order GTV, GTQ, GTR, GSQ, GTB, GTS and GTP. Only
                // Description (8563) is shared with other cases.
                case Constants.TableSource.GTMaster:
                    if (name.Equals(Embedded.StringTable.GetString(8563)))
                    {
                        return Constants.MFI.GTMaster_Description;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22151)))
                    {
                        return Constants.MFI.GTMaster_CountryName;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22174)))
                    {
                        return Constants.MFI.GTMaster_FileName;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22191)))
                    {
                        return Constants.MFI.GTMaster_DataName;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22208)))
                    {
                        return Constants.MFI.GTMaster_FlagFile;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22225)))
                    {
                        return Constants.MFI.GTMaster_Ebay;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22234)))
                    {
                        return Constants.MFI.GTMaster_StampWants;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22255)))
                    {
                        return Constants.MFI.GTMaster_AutoCalc;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22272)))
                    {
                        return Constants.MFI.GTMaster_AutoNH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22285)))
                    {
                        return Constants.MFI.GTMaster_AutoNPerc;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22304)))
                    {
                        return Constants.MFI.GTMaster_VGradeType;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22325)))
                    {
                        return Constants.MFI.GTMaster_VRecords;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22342)))
                    {
                        return Constants.MFI.GTMaster_VItems;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22355)))
                    {
                        return Constants.MFI.GTMaster_VStamps;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22370)))
                    {
                        return Constants.MFI.GTMaster_VNet;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22379)))
                    {
                        return Constants.MFI.GTMaster_VSell;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22390)))
                    {
                        return Constants.MFI.GTMaster_VBuy;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22399)))
                    {
                        return Constants.MFI.GTMaster_VProfit;
                    }
                    // Each of GTV, GTQ and GTR has 19 entries. Twelve follow the kind order Mint,
                    // Used, FDC, PBMint, PBUsed, SH, LPMint, LPUsed and Extra1–4. Seven totals
                    // follow: GRD, PNB, PNC, FDC, ALL, PWL and PSL. Each block uses its own
                    // indices, so a GTV name does not resolve to a GTQ member.
                    if (name.Equals(Embedded.StringTable.GetString(22414)))
                    {
                        return Constants.MFI.GTMaster_GTV_Mint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22431)))
                    {
                        return Constants.MFI.GTMaster_GTV_Used;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22448)))
                    {
                        return Constants.MFI.GTMaster_GTV_FDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22463)))
                    {
                        return Constants.MFI.GTMaster_GTV_PBMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22484)))
                    {
                        return Constants.MFI.GTMaster_GTV_PBUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22505)))
                    {
                        return Constants.MFI.GTMaster_GTV_SH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22518)))
                    {
                        return Constants.MFI.GTMaster_GTV_LPMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22539)))
                    {
                        return Constants.MFI.GTMaster_GTV_LPUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22560)))
                    {
                        return Constants.MFI.GTMaster_GTV_Extra1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22581)))
                    {
                        return Constants.MFI.GTMaster_GTV_Extra2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22602)))
                    {
                        return Constants.MFI.GTMaster_GTV_Extra3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22623)))
                    {
                        return Constants.MFI.GTMaster_GTV_Extra4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22644)))
                    {
                        return Constants.MFI.GTMaster_GTV_TotalGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22669)))
                    {
                        return Constants.MFI.GTMaster_GTV_TotalPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22694)))
                    {
                        return Constants.MFI.GTMaster_GTV_TotalPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22719)))
                    {
                        return Constants.MFI.GTMaster_GTV_TotalFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22744)))
                    {
                        return Constants.MFI.GTMaster_GTV_TotalALL;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22769)))
                    {
                        return Constants.MFI.GTMaster_GTV_TotalPWL;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22794)))
                    {
                        return Constants.MFI.GTMaster_GTV_TotalPSL;
                    }
                    // The GTQ block repeats the GTV layout: twelve per-kind entries followed by
                    // the seven totals, ending with TotalPSL.
                    if (name.Equals(Embedded.StringTable.GetString(22819)))
                    {
                        return Constants.MFI.GTMaster_GTQ_Mint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22836)))
                    {
                        return Constants.MFI.GTMaster_GTQ_Used;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22853)))
                    {
                        return Constants.MFI.GTMaster_GTQ_FDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22868)))
                    {
                        return Constants.MFI.GTMaster_GTQ_PBMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22889)))
                    {
                        return Constants.MFI.GTMaster_GTQ_PBUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22910)))
                    {
                        return Constants.MFI.GTMaster_GTQ_SH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22923)))
                    {
                        return Constants.MFI.GTMaster_GTQ_LPMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22944)))
                    {
                        return Constants.MFI.GTMaster_GTQ_LPUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22965)))
                    {
                        return Constants.MFI.GTMaster_GTQ_Extra1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(22986)))
                    {
                        return Constants.MFI.GTMaster_GTQ_Extra2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23007)))
                    {
                        return Constants.MFI.GTMaster_GTQ_Extra3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23028)))
                    {
                        return Constants.MFI.GTMaster_GTQ_Extra4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23049)))
                    {
                        return Constants.MFI.GTMaster_GTQ_TotalGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23074)))
                    {
                        return Constants.MFI.GTMaster_GTQ_TotalPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23099)))
                    {
                        return Constants.MFI.GTMaster_GTQ_TotalPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23124)))
                    {
                        return Constants.MFI.GTMaster_GTQ_TotalFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23149)))
                    {
                        return Constants.MFI.GTMaster_GTQ_TotalALL;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23174)))
                    {
                        return Constants.MFI.GTMaster_GTQ_TotalPWL;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23199)))
                    {
                        return Constants.MFI.GTMaster_GTQ_TotalPSL;
                    }
                    // The GTR block has the same 19-entry layout as GTV and GTQ, with its own run
                    // of indices.
                    if (name.Equals(Embedded.StringTable.GetString(23224)))
                    {
                        return Constants.MFI.GTMaster_GTR_Mint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23241)))
                    {
                        return Constants.MFI.GTMaster_GTR_Used;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23258)))
                    {
                        return Constants.MFI.GTMaster_GTR_FDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23273)))
                    {
                        return Constants.MFI.GTMaster_GTR_PBMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23294)))
                    {
                        return Constants.MFI.GTMaster_GTR_PBUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23315)))
                    {
                        return Constants.MFI.GTMaster_GTR_SH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23328)))
                    {
                        return Constants.MFI.GTMaster_GTR_LPMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23349)))
                    {
                        return Constants.MFI.GTMaster_GTR_LPUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23370)))
                    {
                        return Constants.MFI.GTMaster_GTR_Extra1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23391)))
                    {
                        return Constants.MFI.GTMaster_GTR_Extra2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23412)))
                    {
                        return Constants.MFI.GTMaster_GTR_Extra3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23433)))
                    {
                        return Constants.MFI.GTMaster_GTR_Extra4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23454)))
                    {
                        return Constants.MFI.GTMaster_GTR_TotalGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23479)))
                    {
                        return Constants.MFI.GTMaster_GTR_TotalPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23504)))
                    {
                        return Constants.MFI.GTMaster_GTR_TotalPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23529)))
                    {
                        return Constants.MFI.GTMaster_GTR_TotalFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23554)))
                    {
                        return Constants.MFI.GTMaster_GTR_TotalALL;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23579)))
                    {
                        return Constants.MFI.GTMaster_GTR_TotalPWL;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23604)))
                    {
                        return Constants.MFI.GTMaster_GTR_TotalPSL;
                    }
                    // The GSQ block is shorter, with 13 entries. It has the twelve per-kind
                    // entries and only a TotalGRD total, so a GSQ name with a PNB, PNC, FDC, ALL,
                    // PWL or PSL total does not match and throws.
                    if (name.Equals(Embedded.StringTable.GetString(23629)))
                    {
                        return Constants.MFI.GTMaster_GSQ_Mint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23646)))
                    {
                        return Constants.MFI.GTMaster_GSQ_Used;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23663)))
                    {
                        return Constants.MFI.GTMaster_GSQ_FDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23678)))
                    {
                        return Constants.MFI.GTMaster_GSQ_PBMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23699)))
                    {
                        return Constants.MFI.GTMaster_GSQ_PBUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23720)))
                    {
                        return Constants.MFI.GTMaster_GSQ_SH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23733)))
                    {
                        return Constants.MFI.GTMaster_GSQ_LPMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23754)))
                    {
                        return Constants.MFI.GTMaster_GSQ_LPUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23775)))
                    {
                        return Constants.MFI.GTMaster_GSQ_Extra1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23796)))
                    {
                        return Constants.MFI.GTMaster_GSQ_Extra2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23817)))
                    {
                        return Constants.MFI.GTMaster_GSQ_Extra3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23838)))
                    {
                        return Constants.MFI.GTMaster_GSQ_Extra4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23859)))
                    {
                        return Constants.MFI.GTMaster_GSQ_TotalGRD;
                    }
                    // GTB, GTS and GTP each have 17 entries: the twelve per-kind entries plus
                    // totals for GRD, PNB, PNC, FDC and ALL. None of them has PWL or PSL totals.
                    if (name.Equals(Embedded.StringTable.GetString(23884)))
                    {
                        return Constants.MFI.GTMaster_GTB_Mint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23901)))
                    {
                        return Constants.MFI.GTMaster_GTB_Used;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23918)))
                    {
                        return Constants.MFI.GTMaster_GTB_FDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23933)))
                    {
                        return Constants.MFI.GTMaster_GTB_PBMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23954)))
                    {
                        return Constants.MFI.GTMaster_GTB_PBUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23975)))
                    {
                        return Constants.MFI.GTMaster_GTB_SH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(23988)))
                    {
                        return Constants.MFI.GTMaster_GTB_LPMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24009)))
                    {
                        return Constants.MFI.GTMaster_GTB_LPUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24030)))
                    {
                        return Constants.MFI.GTMaster_GTB_Extra1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24051)))
                    {
                        return Constants.MFI.GTMaster_GTB_Extra2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24072)))
                    {
                        return Constants.MFI.GTMaster_GTB_Extra3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24093)))
                    {
                        return Constants.MFI.GTMaster_GTB_Extra4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24114)))
                    {
                        return Constants.MFI.GTMaster_GTB_TotalGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24139)))
                    {
                        return Constants.MFI.GTMaster_GTB_TotalPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24164)))
                    {
                        return Constants.MFI.GTMaster_GTB_TotalPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24189)))
                    {
                        return Constants.MFI.GTMaster_GTB_TotalFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24214)))
                    {
                        return Constants.MFI.GTMaster_GTB_TotalALL;
                    }
                    // The GTS block has the same 17-entry layout as GTB.
                    if (name.Equals(Embedded.StringTable.GetString(24239)))
                    {
                        return Constants.MFI.GTMaster_GTS_Mint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24256)))
                    {
                        return Constants.MFI.GTMaster_GTS_Used;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24273)))
                    {
                        return Constants.MFI.GTMaster_GTS_FDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24288)))
                    {
                        return Constants.MFI.GTMaster_GTS_PBMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24309)))
                    {
                        return Constants.MFI.GTMaster_GTS_PBUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24330)))
                    {
                        return Constants.MFI.GTMaster_GTS_SH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24343)))
                    {
                        return Constants.MFI.GTMaster_GTS_LPMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24364)))
                    {
                        return Constants.MFI.GTMaster_GTS_LPUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24385)))
                    {
                        return Constants.MFI.GTMaster_GTS_Extra1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24406)))
                    {
                        return Constants.MFI.GTMaster_GTS_Extra2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24427)))
                    {
                        return Constants.MFI.GTMaster_GTS_Extra3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24448)))
                    {
                        return Constants.MFI.GTMaster_GTS_Extra4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24469)))
                    {
                        return Constants.MFI.GTMaster_GTS_TotalGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24494)))
                    {
                        return Constants.MFI.GTMaster_GTS_TotalPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24519)))
                    {
                        return Constants.MFI.GTMaster_GTS_TotalPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24544)))
                    {
                        return Constants.MFI.GTMaster_GTS_TotalFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24569)))
                    {
                        return Constants.MFI.GTMaster_GTS_TotalALL;
                    }
                    // The GTP block, also 17 entries, ends the GTMaster chain. Its last entry,
                    // TotalALL, is the most expensive match in the whole method, reached only
                    // after 138 failed comparisons.
                    if (name.Equals(Embedded.StringTable.GetString(24594)))
                    {
                        return Constants.MFI.GTMaster_GTP_Mint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24611)))
                    {
                        return Constants.MFI.GTMaster_GTP_Used;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24628)))
                    {
                        return Constants.MFI.GTMaster_GTP_FDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24643)))
                    {
                        return Constants.MFI.GTMaster_GTP_PBMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24664)))
                    {
                        return Constants.MFI.GTMaster_GTP_PBUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24685)))
                    {
                        return Constants.MFI.GTMaster_GTP_SH;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24698)))
                    {
                        return Constants.MFI.GTMaster_GTP_LPMint;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24719)))
                    {
                        return Constants.MFI.GTMaster_GTP_LPUsed;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24740)))
                    {
                        return Constants.MFI.GTMaster_GTP_Extra1;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24761)))
                    {
                        return Constants.MFI.GTMaster_GTP_Extra2;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24782)))
                    {
                        return Constants.MFI.GTMaster_GTP_Extra3;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24803)))
                    {
                        return Constants.MFI.GTMaster_GTP_Extra4;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24824)))
                    {
                        return Constants.MFI.GTMaster_GTP_TotalGRD;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24849)))
                    {
                        return Constants.MFI.GTMaster_GTP_TotalPNB;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24874)))
                    {
                        return Constants.MFI.GTMaster_GTP_TotalPNC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24899)))
                    {
                        return Constants.MFI.GTMaster_GTP_TotalFDC;
                    }
                    if (name.Equals(Embedded.StringTable.GetString(24924)))
                    {
                        return Constants.MFI.GTMaster_GTP_TotalALL;
                    }
                    // This is reached after all 139 GTMaster comparisons miss. As with every other
                    // case, control goes straight to the throw below.
                    break;
            }
            // Every name that is not found ends here. So does every source without a case label.
            // The message joins two strings from the table with name and with the text of
            // source.ToString(), so both values show up in logs. The thrown type is the base
            // System.Exception. A caller that wants to treat an unknown column as non-fatal must
            // catch that base type, which also catches any other exception raised inside the call.
            throw new System.Exception(Embedded.StringTable.GetString(24949) + name + Embedded.StringTable.GetString(18177) + source.ToString());
        }
    }
}
