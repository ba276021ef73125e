/*
 * Builds a Searcher by first deriving, for every master field, a fixed index number from the pair
 * of its table Source and MFI, and then storing the passed settings, SQL data, lists and database
 * manager and clearing the per-search state. Three arrays and the fieldMasks list are all sized
 * from masterFields.Count, so slot i in each of them refers to masterFields[i]. A field gets -1 in
 * gradeIndexes when its Source has no case or its MFI matches no test in that case. The passed
 * master field list is kept in masterFields2, and the masterFields field starts as a new empty
 * list, so the per-field arrays line up with masterFields2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class Searcher
    {
        /// <summary>
        /// Of the ref parameters, only masterFields is read here, for its Count and elements; every
        /// ref parameter is otherwise only assigned to a field. The List arguments are reference
        /// types, so masterGrades, userFields and masterFields2 end up referring to the caller's
        /// own lists, and a change made through either side is visible to both. control is not
        /// taken by ref and is handed on to Structures.Copy further down.
        /// </summary>
        public Searcher(ref DatabaseManager country, ref AppSettings app, ref SQLData sqlData, ref System.Collections.Generic.List<Structures.MasterGrade> masterGrades, ref System.Collections.Generic.List<Structures.MasterField> masterFields, ref System.Collections.Generic.List<Structures.UserField> userFields, Structures.ControlData control)
        {
            // gradeIndexes, fieldMatched and fieldIndexes are parallel to masterFields. An empty
            // list gives zero-length arrays and the loop below runs no iterations. A null list
            // throws at this first Count access, before any field is assigned.
            gradeIndexes = new int[masterFields.Count];
            fieldMatched = new bool[masterFields.Count];
            // Nothing in this constructor writes to fieldIndexes after allocating it, so every
            // slot holds the int default of 0 when construction ends.
            fieldIndexes = new int[masterFields.Count];
            // i is declared outside the for loop because the while loop that fills fieldMasks
            // reuses it after resetting it to 0.
            Int32 i;
            // Runs once per master field. With Count equal to 0 the test 0 <= -1 is false, so the
            // body never runs.
            for (i = 0; i <= masterFields.Count - 1; i++)
            {
                // The element is read once per iteration, so every test below compares the same
                // Source and MFI values.
                Structures.MasterField masterField = masterFields[i];
                // -1 is the default for this slot and stays in place whenever no branch below
                // assigns a value. For example, a PSL field whose MFI is not PSL_Grade,
                // PSL_SellQty or PSL_TypeToSell keeps -1.
                this.gradeIndexes[i] = -1;
                // A new bool array already holds false in every slot, and this explicit write
                // leaves fieldMatched[i] false for each field as well.
                this.fieldMatched[i] = false;
                // The Source picks a group and the MFI then picks a value within that group, so
                // one number used in several groups is not a clash. The value 2 is used by
                // Comments, FDC, GradeData, PSL, PWL, SpecialInfo and UDMaster. There is no
                // default branch. Example: the fields FDC/FDC_Quantity,
                // KeyWord/KeyWord_Description and PSL/(some other MFI) give gradeIndexes [8, 1,
                // -1].
                switch (masterField.Source)
                {
                    // The Comments group maps only Comments_Comments. Any other MFI under this
                    // Source keeps -1.
                    case Constants.TableSource.Comments:
                        if ((masterField.MFI == Constants.MFI.Comments_Comments))
                        {
                            this.gradeIndexes[i] = 2;
                        }
                        break;
                    // The FDC group is an else-if chain, so the first equal constant decides the
                    // value. Its 13 mapped MFIs take 2 to 8, 10 to 13, 15 and 16. No FDC field
                    // gets 9 or 14.
                    case Constants.TableSource.FDC:
                        if (masterField.MFI == Constants.MFI.FDC_Comments)
                        {
                            this.gradeIndexes[i] = 6;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_DayIssued)
                        {
                            // The tests are not in numeric order: DayIssued gives 4, Description
                            // gives 3 and FDCMaker gives 5. Only the pairing of MFI and value
                            // matters, not the position of the test.
                            this.gradeIndexes[i] = 4;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_Description)
                        {
                            this.gradeIndexes[i] = 3;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_FDCMaker)
                        {
                            this.gradeIndexes[i] = 5;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_FDCNumber)
                        {
                            this.gradeIndexes[i] = 2;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_FDCValue)
                        {
                            this.gradeIndexes[i] = 7;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_PurchaseDate)
                        {
                            // The purchase and sell entries take four consecutive values.
                            // PurchaseDate is 10, PurchasePrice 11, SellDate 12 and SellPrice 13.
                            this.gradeIndexes[i] = 10;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_PurchasePrice)
                        {
                            this.gradeIndexes[i] = 11;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_Quantity)
                        {
                            this.gradeIndexes[i] = 8;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_SellDate)
                        {
                            this.gradeIndexes[i] = 12;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_SellPrice)
                        {
                            this.gradeIndexes[i] = 13;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_Image)
                        {
                            this.gradeIndexes[i] = 15;
                        }
                        else if (masterField.MFI == Constants.MFI.FDC_Location)
                        {
                            this.gradeIndexes[i] = 16;
                        }
                        break;
                    // The GradeData group maps 12 MFIs to 2 to 9, 11 to 13 and 15. No GradeData
                    // field gets 10 or 14.
                    case Constants.TableSource.GradeData:
                        if (masterField.MFI == Constants.MFI.GradeData_MarketValue)
                        {
                            this.gradeIndexes[i] = 11;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_NetValue)
                        {
                            this.gradeIndexes[i] = 12;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_PurchaseDate)
                        {
                            // Here the purchase and sell entries run PurchaseDate 5, PurchasePrice
                            // 6, SellDate 7 and SellPrice 8, which is a different block from the
                            // 10 to 13 used by FDC.
                            this.gradeIndexes[i] = 5;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_PurchasePrice)
                        {
                            this.gradeIndexes[i] = 6;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_Quantity)
                        {
                            this.gradeIndexes[i] = 3;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_SellDate)
                        {
                            this.gradeIndexes[i] = 7;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_SellPrice)
                        {
                            this.gradeIndexes[i] = 8;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_StampQty)
                        {
                            this.gradeIndexes[i] = 13;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_StampsPerGrade)
                        {
                            this.gradeIndexes[i] = 9;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_UserValue)
                        {
                            this.gradeIndexes[i] = 4;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_Inventoried)
                        {
                            this.gradeIndexes[i] = 2;
                        }
                        else if (masterField.MFI == Constants.MFI.GradeData_Location)
                        {
                            // Location gets a different value in each group that maps it: 15 here,
                            // 16 in FDC, 48 in UDMaster, 21 in UDPNB and 27 in UDPNC.
                            this.gradeIndexes[i] = 15;
                        }
                        break;
                    // The KeyWord group has one mapped MFI, which gives 1. SpecialInfo_Comment and
                    // UDMaster_SeqNum also use 1, each within its own group.
                    case Constants.TableSource.KeyWord:
                        if (masterField.MFI == Constants.MFI.KeyWord_Description)
                        {
                            this.gradeIndexes[i] = 1;
                        }
                        break;
                    // PSL and PWL use the same three values. Grade gives 2, the quantity gives 3
                    // and the type gives 4 in both. PWL tests its quantity before its grade, which
                    // does not change the result.
                    case Constants.TableSource.PSL:
                        if (masterField.MFI == Constants.MFI.PSL_Grade)
                        {
                            this.gradeIndexes[i] = 2;
                        }
                        else if (masterField.MFI == Constants.MFI.PSL_SellQty)
                        {
                            this.gradeIndexes[i] = 3;
                        }
                        else if ((masterField.MFI == Constants.MFI.PSL_TypeToSell))
                        {
                            this.gradeIndexes[i] = 4;
                        }
                        break;
                    case Constants.TableSource.PWL:
                        if (masterField.MFI == Constants.MFI.PWL_BuyQty)
                        {
                            this.gradeIndexes[i] = 3;
                        }
                        else if (masterField.MFI == Constants.MFI.PWL_Grade)
                        {
                            this.gradeIndexes[i] = 2;
                        }
                        else if ((masterField.MFI == Constants.MFI.PWL_TypeToBuy))
                        {
                            this.gradeIndexes[i] = 4;
                        }
                        break;
                    // The five SDMaster link MFIs take 28 to 32. UDMaster gives the same numbers
                    // to Image1Link through Image4Link (28 to 31) and to FDCImageLink (32), so
                    // each kind of link has one index in either group.
                    case Constants.TableSource.SDMaster:
                        if (masterField.MFI == Constants.MFI.SDMaster_FDCImageLinkS)
                        {
                            this.gradeIndexes[i] = 32;
                        }
                        else if (masterField.MFI == Constants.MFI.SDMaster_Image1LinkS)
                        {
                            this.gradeIndexes[i] = 28;
                        }
                        else if (masterField.MFI == Constants.MFI.SDMaster_Image2LinkS)
                        {
                            this.gradeIndexes[i] = 29;
                        }
                        else if (masterField.MFI == Constants.MFI.SDMaster_Image3LinkS)
                        {
                            this.gradeIndexes[i] = 30;
                        }
                        else if (masterField.MFI == Constants.MFI.SDMaster_Image4LinkS)
                        {
                            this.gradeIndexes[i] = 31;
                        }
                        break;
                    case Constants.TableSource.SpecialInfo:
                        if (masterField.MFI == Constants.MFI.SpecialInfo_Comment)
                        {
                            this.gradeIndexes[i] = 1;
                        }
                        else if (masterField.MFI == Constants.MFI.SpecialInfo_Image)
                        {
                            this.gradeIndexes[i] = 2;
                        }
                        break;
                    // UDCustom does not test the MFI, so every UDCustom field gets 0 and none is
                    // left at -1.
                    case Constants.TableSource.UDCustom:
                        this.gradeIndexes[i] = 0;
                        break;
                    // UDMaster has the longest chain. Each of its 87 tests assigns a distinct
                    // value, and together they cover every number from 0 to 87 except 3. As an
                    // else-if chain it stops at the first equal constant.
                    case Constants.TableSource.UDMaster:
                        if (masterField.MFI == Constants.MFI.UDMaster_AltCat1)
                        {
                            this.gradeIndexes[i] = 4;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_AltCat2)
                        {
                            this.gradeIndexes[i] = 5;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_AltCat3)
                        {
                            this.gradeIndexes[i] = 6;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_AltCat4)
                        {
                            this.gradeIndexes[i] = 7;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Category)
                        {
                            // Category (51) and Custom (50) appear here out of numeric order, next
                            // to the AltCat entries (4 to 7) and UserCat entries (44 to 47) that
                            // they are listed with.
                            this.gradeIndexes[i] = 51;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Custom)
                        {
                            this.gradeIndexes[i] = 50;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_DenomColor)
                        {
                            this.gradeIndexes[i] = 10;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Description)
                        {
                            this.gradeIndexes[i] = 27;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_DesignType)
                        {
                            this.gradeIndexes[i] = 38;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_DOI)
                        {
                            // Year is 8 and DOI is 9. The value tables give MintValue 12,
                            // UsedValue 13, FDCValue 14, PBMintValue 15, PBUsedValue 16, SHValue
                            // 17, LPMintValue 18 and LPUsedValue 19, and these assignments are
                            // spread through the chain.
                            this.gradeIndexes[i] = 9;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Extra1Value)
                        {
                            // The four Extra values take 20 to 23 in order, so ExtraNValue maps to
                            // 19 + N. For example, Extra3Value gives 22.
                            this.gradeIndexes[i] = 20;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Extra2Value)
                        {
                            this.gradeIndexes[i] = 21;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Extra3Value)
                        {
                            this.gradeIndexes[i] = 22;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Extra4Value)
                        {
                            this.gradeIndexes[i] = 23;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_FDCImageLink)
                        {
                            this.gradeIndexes[i] = 32;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_FDCValue)
                        {
                            this.gradeIndexes[i] = 14;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_H2O)
                        {
                            this.gradeIndexes[i] = 26;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Height)
                        {
                            this.gradeIndexes[i] = 34;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Image1Link)
                        {
                            this.gradeIndexes[i] = 28;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Image2Link)
                        {
                            this.gradeIndexes[i] = 29;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Image3Link)
                        {
                            this.gradeIndexes[i] = 30;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Image4Link)
                        {
                            this.gradeIndexes[i] = 31;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Inventoried)
                        {
                            this.gradeIndexes[i] = 42;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Location)
                        {
                            this.gradeIndexes[i] = 48;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_LockPricing)
                        {
                            this.gradeIndexes[i] = 43;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_LPMintValue)
                        {
                            this.gradeIndexes[i] = 18;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_LPUsedValue)
                        {
                            this.gradeIndexes[i] = 19;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_MainVariety)
                        {
                            this.gradeIndexes[i] = 36;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Minkus)
                        {
                            this.gradeIndexes[i] = 0;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_MintValue)
                        {
                            this.gradeIndexes[i] = 12;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_MNHReducer)
                        {
                            this.gradeIndexes[i] = 39;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Modified)
                        {
                            // Modified takes 79, which sits between the RC/QC block that ends at
                            // 78 and the NPP/NSP block that starts at 80.
                            this.gradeIndexes[i] = 79;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NHPercent)
                        {
                            this.gradeIndexes[i] = 35;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NoNHV)
                        {
                            this.gradeIndexes[i] = 40;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVFDC)
                        {
                            // The NV, QC, RC and SC entries form blocks by their suffix. Grades
                            // takes 52 to 55 (RC, QC, NV, SC). FDC takes 56 to 58 (RC, QC, NV).
                            // PNC takes 59 for RC, then 60 to 63 for QC 1/2/3/T, then 64 to 67 for
                            // NV 1/2/3/T. PNB takes 68 for RC, then 69 to 71 for QC 1/2/T, then 72
                            // to 74 for NV 1/2/T. PWL is 75 and 76 and PSL is 77 and 78, RC before
                            // QC.
                            this.gradeIndexes[i] = 58;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVGrades)
                        {
                            this.gradeIndexes[i] = 54;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVPNB1)
                        {
                            this.gradeIndexes[i] = 72;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVPNB2)
                        {
                            this.gradeIndexes[i] = 73;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVPNBT)
                        {
                            this.gradeIndexes[i] = 74;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVPNC1)
                        {
                            this.gradeIndexes[i] = 64;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVPNC2)
                        {
                            this.gradeIndexes[i] = 65;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVPNC3)
                        {
                            this.gradeIndexes[i] = 66;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NVPNCT)
                        {
                            this.gradeIndexes[i] = 67;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NPPFDC)
                        {
                            // NPP and NSP each take four consecutive values in the order FDC, GRD,
                            // PNB, PNC. NPP uses 80 to 83 and NSP uses 84 to 87, so NSPPNB gives
                            // 86.
                            this.gradeIndexes[i] = 80;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NPPGRD)
                        {
                            this.gradeIndexes[i] = 81;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NPPPNB)
                        {
                            this.gradeIndexes[i] = 82;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NPPPNC)
                        {
                            this.gradeIndexes[i] = 83;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NSPFDC)
                        {
                            this.gradeIndexes[i] = 84;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NSPGRD)
                        {
                            this.gradeIndexes[i] = 85;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NSPPNB)
                        {
                            this.gradeIndexes[i] = 86;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_NSPPNC)
                        {
                            this.gradeIndexes[i] = 87;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_PBMintValue)
                        {
                            this.gradeIndexes[i] = 15;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_PBSize)
                        {
                            this.gradeIndexes[i] = 24;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_PBUsedValue)
                        {
                            this.gradeIndexes[i] = 16;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Perf)
                        {
                            this.gradeIndexes[i] = 11;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCFDC)
                        {
                            this.gradeIndexes[i] = 57;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCGrades)
                        {
                            this.gradeIndexes[i] = 53;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPNB1)
                        {
                            this.gradeIndexes[i] = 69;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPNB2)
                        {
                            this.gradeIndexes[i] = 70;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPNBT)
                        {
                            this.gradeIndexes[i] = 71;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPNC1)
                        {
                            this.gradeIndexes[i] = 60;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPNC2)
                        {
                            this.gradeIndexes[i] = 61;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPNC3)
                        {
                            this.gradeIndexes[i] = 62;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPNCT)
                        {
                            this.gradeIndexes[i] = 63;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPSL)
                        {
                            this.gradeIndexes[i] = 78;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QCPWL)
                        {
                            this.gradeIndexes[i] = 76;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_QtyIssued)
                        {
                            this.gradeIndexes[i] = 37;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_RCFDC)
                        {
                            this.gradeIndexes[i] = 56;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_RCGrades)
                        {
                            this.gradeIndexes[i] = 52;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_RCPNB)
                        {
                            this.gradeIndexes[i] = 68;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_RCPNC)
                        {
                            this.gradeIndexes[i] = 59;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_RCPSL)
                        {
                            this.gradeIndexes[i] = 77;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_RCPWL)
                        {
                            this.gradeIndexes[i] = 75;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_SCGrades)
                        {
                            this.gradeIndexes[i] = 55;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_SellPrice)
                        {
                            this.gradeIndexes[i] = 2;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_SeqNum)
                        {
                            this.gradeIndexes[i] = 1;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_SHSize)
                        {
                            this.gradeIndexes[i] = 25;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_SHValue)
                        {
                            this.gradeIndexes[i] = 17;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_UpdateTS)
                        {
                            // UpdateTS is 41, and the flags Inventoried and LockPricing follow at
                            // 42 and 43. Width is 33 and Height is 34, which are listed apart from
                            // each other in the chain.
                            this.gradeIndexes[i] = 41;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_UsedValue)
                        {
                            this.gradeIndexes[i] = 13;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_UserCat1)
                        {
                            this.gradeIndexes[i] = 44;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_UserCat2)
                        {
                            this.gradeIndexes[i] = 45;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_UserCat3)
                        {
                            this.gradeIndexes[i] = 46;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_UserCat4)
                        {
                            this.gradeIndexes[i] = 47;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Width)
                        {
                            this.gradeIndexes[i] = 33;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_XRef)
                        {
                            this.gradeIndexes[i] = 49;
                        }
                        else if (masterField.MFI == Constants.MFI.UDMaster_Year)
                        {
                            this.gradeIndexes[i] = 8;
                        }
                        break;
                    // UDPNB uses separate if statements instead of else-if, so every test runs for
                    // every UDPNB field. If two of these constants were equal, the later
                    // assignment would win. The 17 mapped MFIs take 3 to 8, 10 to 18, 20 and 21.
                    // No UDPNB field gets 9 or 19.
                    case Constants.TableSource.UDPNB:
                        if (masterField.MFI == Constants.MFI.UDPNB_Notes)
                        {
                            this.gradeIndexes[i] = 4;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_PlateNumber)
                        {
                            this.gradeIndexes[i] = 3;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_PurchaseDateH)
                        {
                            // The H and NH variants alternate from 11 to 18, with H on the odd
                            // values and NH on the even ones. For example, PurchaseDateH gives 11
                            // and PurchaseDateNH gives 12, then PurchasePrice gives 13/14,
                            // SellDate 15/16 and SellPrice 17/18.
                            this.gradeIndexes[i] = 11;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_PurchasePriceH)
                        {
                            this.gradeIndexes[i] = 13;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_SellDateH)
                        {
                            this.gradeIndexes[i] = 15;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_SellPriceH)
                        {
                            this.gradeIndexes[i] = 17;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_PurchaseDateNH)
                        {
                            this.gradeIndexes[i] = 12;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_PurchasePriceNH)
                        {
                            this.gradeIndexes[i] = 14;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_SellDateNH)
                        {
                            this.gradeIndexes[i] = 16;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_SellPriceNH)
                        {
                            this.gradeIndexes[i] = 18;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_UserNotes)
                        {
                            this.gradeIndexes[i] = 10;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_VFHQty)
                        {
                            // The value and quantity entries come in pairs: VFHVal 5 and VFNHVal
                            // 6, then VFHQty 7 and VFNHQty 8.
                            this.gradeIndexes[i] = 7;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_VFHVal)
                        {
                            this.gradeIndexes[i] = 5;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_VFNHQty)
                        {
                            this.gradeIndexes[i] = 8;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_VFNHVal)
                        {
                            this.gradeIndexes[i] = 6;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_Image)
                        {
                            this.gradeIndexes[i] = 20;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNB_Location)
                        {
                            this.gradeIndexes[i] = 21;
                        }
                        break;
                    // UDPNC also uses separate if statements, so a later equal test would
                    // overwrite an earlier one. Notes (4) and PlateNumber (3) match UDPNB. The 22
                    // mapped MFIs take 3 to 10, 12 to 24, 26 and 27. No UDPNC field gets 11 or 25.
                    case Constants.TableSource.UDPNC:
                        if (masterField.MFI == Constants.MFI.UDPNC_Notes)
                        {
                            this.gradeIndexes[i] = 4;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_PlateNumber)
                        {
                            this.gradeIndexes[i] = 3;
                        }
                        // Each of the six families (StripOf, QStripOf, PurchaseDate,
                        // PurchasePrice, SellDate, SellPrice) gives its 1, 3 and 5 variants three
                        // consecutive values in that order. StripOf takes 5 to 7, QStripOf 8 to
                        // 10, PurchaseDate 13 to 15, PurchasePrice 16 to 18, SellDate 19 to 21 and
                        // SellPrice 22 to 24, so PurchasePrice3 gives 17.
                        if (masterField.MFI == Constants.MFI.UDPNC_PurchaseDate1)
                        {
                            this.gradeIndexes[i] = 13;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_PurchaseDate3)
                        {
                            this.gradeIndexes[i] = 14;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_PurchaseDate5)
                        {
                            this.gradeIndexes[i] = 15;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_PurchasePrice1)
                        {
                            this.gradeIndexes[i] = 16;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_PurchasePrice3)
                        {
                            this.gradeIndexes[i] = 17;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_PurchasePrice5)
                        {
                            this.gradeIndexes[i] = 18;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_QStripOf1)
                        {
                            this.gradeIndexes[i] = 8;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_QStripOf3)
                        {
                            this.gradeIndexes[i] = 9;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_QStripOf5)
                        {
                            this.gradeIndexes[i] = 10;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_SellDate1)
                        {
                            this.gradeIndexes[i] = 19;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_SellDate3)
                        {
                            this.gradeIndexes[i] = 20;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_SellDate5)
                        {
                            this.gradeIndexes[i] = 21;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_SellPrice1)
                        {
                            this.gradeIndexes[i] = 22;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_SellPrice3)
                        {
                            this.gradeIndexes[i] = 23;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_SellPrice5)
                        {
                            this.gradeIndexes[i] = 24;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_StripOf1)
                        {
                            this.gradeIndexes[i] = 5;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_StripOf3)
                        {
                            this.gradeIndexes[i] = 6;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_StripOf5)
                        {
                            this.gradeIndexes[i] = 7;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_UserNotes)
                        {
                            this.gradeIndexes[i] = 12;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_Image)
                        {
                            this.gradeIndexes[i] = 26;
                        }
                        if (masterField.MFI == Constants.MFI.UDPNC_Location)
                        {
                            this.gradeIndexes[i] = 27;
                        }
                        break;
                }
            }
            // This field starts as an empty list, while the list that the arrays above were sized
            // from is stored in masterFields2 a few lines below. At the end of construction,
            // this.masterFields holds no entries.
            this.masterFields = new List<Structures.MasterField>();
            // The DataName is read from the control parameter itself, before controlData is filled
            // from it.
            fenmenixLib = new FenmenixLib(control.DataName);
            // controlData is set to the type's default value and then passed by ref as the second
            // argument to Structures.Copy, with control as the first.
            controlData = default(Structures.ControlData);
            Structures.Copy(ref control, ref controlData);
            // A new Searcher starts with no cancellation pending and an empty error text.
            cancelRequested = false;
            lastError = string.Empty;
            this.settings = app;
            this.sqlData = sqlData;
            masterFields2 = masterFields;
            // fieldMasks is filled with Add because a new List starts with Count 0 and cannot be
            // written by index. It gets one 0 per master field, so position i lines up with the
            // arrays above. Three fields give [0, 0, 0], and an empty master list leaves it empty.
            fieldMasks = new List<int>();
            // i is reset because the for loop left it equal to masterFields.Count. Without the
            // reset the while loop would add nothing.
            i = 0;
            while (i < masterFields.Count)
            {
                fieldMasks.Add(0);
                i++;
            }
            // Stores the caller's list objects as they are; no copies of the grade or user field
            // lists are made here.
            this.masterGrades = masterGrades;
            this.userFields = userFields;
            database = country;
            // matchedMinkus, matchedSeqNums and pendingIds start as empty lists, and entryCount
            // starts at 0.
            matchedMinkus = new List<string>();
            matchedSeqNums = new List<int>();
            pendingIds = new List<int>();
            entryCount = 0;
        }
    }
}
