/*
 * Sorts command enum values into groups (query statistics, search, report) and maps a field
 * identifier for one table to a fixed column ordinal. The three command tests compare underlying
 * enum values against inclusive bounds, so their results depend on the order in which the enum
 * declares its members. The ordinal lookup is a chain of equality tests that returns on the first
 * match and throws for any table/field pair it does not list.
 */
using System;

namespace SyvoTo
{
	public static partial class Common
	{
		/// <summary>
		/// True when the command's integer value lies within the inclusive range from
		/// eCmdQStatsMonth to eCmdQStatsEntry. Any enum member declared between those two bounds is
		/// also counted, so inserting a new member there changes the result.
		/// </summary>
		public static bool IsQStatsCmd(Constants.EzCommand command)
		{
			return (int) command >= (int) Constants.EzCommand.eCmdQStatsMonth && (int) command <= (int) Constants.EzCommand.eCmdQStatsEntry;
		}

		public static bool IsSearchCmd(Constants.EzCommand command)
		{
			// Because && binds tighter than ||, each pair of >= and <= forms its own inclusive
			// range test. The expression is true for either of the two single commands or for a
			// value inside any of the three ranges. Enum comparisons here use the underlying
			// values directly, with no casts needed.
			return command == Constants.EzCommand.eCmdGetFTSInfo || command == Constants.EzCommand.eCmdDoPackageSearch || command >= Constants.EzCommand.eCmdFindFieldAutoComp && command <= Constants.EzCommand.eCmdDoFindQuery || command >= Constants.EzCommand.eCmdFindOptions && command <= Constants.EzCommand.eCmdFindQueryTypes || command >= Constants.EzCommand.eCmdFindResBMinkus && command <= Constants.EzCommand.eCmdFindResDMinkus;
		}

		public static bool IsReportCmd(Constants.EzCommand command)
		{
			// True for the four commands tested singly or for a value inside any of the three
			// inclusive ranges. The last range begins at eCmdQStatsMonth, which is also
			// IsQStatsCmd's lower bound, so the two methods can both return true for the same
			// command.
			return command == Constants.EzCommand.eCmdPrintReportStd || command == Constants.EzCommand.eCmdRptSidebarChanged || command == Constants.EzCommand.eCmdGetReport || command == Constants.EzCommand.eCmdGetTallyResults || command >= Constants.EzCommand.eCmdRptChangeView && command <= Constants.EzCommand.eCmdRptGetPageData || command >= Constants.EzCommand.eCmdUpdateReportDifferencing && command <= Constants.EzCommand.eCmdGetReportDifferencing || command >= Constants.EzCommand.eCmdQStatsMonth && command <= Constants.EzCommand.eCmdRptGetSummary;
		}

		/// <summary>
		/// Returns the zero-based column ordinal of a field within a table's row layout. Ordinals
		/// are mostly sequential but not contiguous: for example, UDMaster_Country returns 2 and
		/// UDMaster_AltCat1 returns 4. No field maps to 3, 39, 40 or 79.
		/// </summary>
		public static int MFIToOrdinal(Stamp.DTACommands table, Constants.MFI field)
		{
			// UDMaster is the only table handled; any other table skips every test and reaches the
			// throw below.
			if (table == Stamp.DTACommands.UDMaster)
			{
				if (field == Constants.MFI.UDMaster_Minkus)
				{
					return 0;
				}
				if (field == Constants.MFI.UDMaster_SeqNum)
				{
					return 1;
				}
				if (field == Constants.MFI.UDMaster_Country)
				{
					return 2;
				}
				if (field == Constants.MFI.UDMaster_AltCat1)
				{
					// Ordinal 3 is skipped, so the alternate catalogue fields occupy 4 through 7
					// rather than following Country directly.
					return 4;
				}
				if (field == Constants.MFI.UDMaster_AltCat2)
				{
					return 5;
				}
				if (field == Constants.MFI.UDMaster_AltCat3)
				{
					return 6;
				}
				if (field == Constants.MFI.UDMaster_AltCat4)
				{
					return 7;
				}
				if (field == Constants.MFI.UDMaster_Year)
				{
					return 8;
				}
				if (field == Constants.MFI.UDMaster_DOI)
				{
					return 9;
				}
				if (field == Constants.MFI.UDMaster_DenomColor)
				{
					return 10;
				}
				if (field == Constants.MFI.UDMaster_Perf)
				{
					return 11;
				}
				if (field == Constants.MFI.UDMaster_MintValue)
				{
					return 12;
				}
				if (field == Constants.MFI.UDMaster_UsedValue)
				{
					return 13;
				}
				if (field == Constants.MFI.UDMaster_FDCValue)
				{
					return 14;
				}
				if (field == Constants.MFI.UDMaster_PBMintValue)
				{
					return 15;
				}
				if (field == Constants.MFI.UDMaster_PBUsedValue)
				{
					return 16;
				}
				if (field == Constants.MFI.UDMaster_SHValue)
				{
					return 17;
				}
				if (field == Constants.MFI.UDMaster_LPMintValue)
				{
					return 18;
				}
				if (field == Constants.MFI.UDMaster_LPUsedValue)
				{
					return 19;
				}
				if (field == Constants.MFI.UDMaster_Extra1Value)
				{
					return 20;
				}
				if (field == Constants.MFI.UDMaster_Extra2Value)
				{
					return 21;
				}
				if (field == Constants.MFI.UDMaster_Extra3Value)
				{
					return 22;
				}
				if (field == Constants.MFI.UDMaster_Extra4Value)
				{
					return 23;
				}
				if (field == Constants.MFI.UDMaster_PBSize)
				{
					return 24;
				}
				if (field == Constants.MFI.UDMaster_SHSize)
				{
					return 25;
				}
				if (field == Constants.MFI.UDMaster_H2O)
				{
					return 26;
				}
				if (field == Constants.MFI.UDMaster_Description)
				{
					return 27;
				}
				if (field == Constants.MFI.UDMaster_Image1)
				{
					return 28;
				}
				if (field == Constants.MFI.UDMaster_Image2)
				{
					return 29;
				}
				if (field == Constants.MFI.UDMaster_Image3)
				{
					return 30;
				}
				if (field == Constants.MFI.UDMaster_Image4)
				{
					return 31;
				}
				if (field == Constants.MFI.UDMaster_FDCImage)
				{
					return 32;
				}
				if (field == Constants.MFI.UDMaster_Width)
				{
					return 33;
				}
				if (field == Constants.MFI.UDMaster_Height)
				{
					return 34;
				}
				if (field == Constants.MFI.UDMaster_NHPercent)
				{
					return 35;
				}
				if (field == Constants.MFI.UDMaster_MainVariety)
				{
					return 36;
				}
				if (field == Constants.MFI.UDMaster_QtyIssued)
				{
					return 37;
				}
				if (field == Constants.MFI.UDMaster_DesignType)
				{
					return 38;
				}
				if (field == Constants.MFI.UDMaster_UpdateTS)
				{
					// The sequence jumps here from 38 to 41; DesignType and UpdateTS are adjacent
					// in this chain but not in the ordinals.
					return 41;
				}
				if (field == Constants.MFI.UDMaster_Inventoried)
				{
					return 42;
				}
				if (field == Constants.MFI.UDMaster_LockPricing)
				{
					return 43;
				}
				if (field == Constants.MFI.UDMaster_UserCat1)
				{
					return 44;
				}
				if (field == Constants.MFI.UDMaster_UserCat2)
				{
					return 45;
				}
				if (field == Constants.MFI.UDMaster_UserCat3)
				{
					return 46;
				}
				if (field == Constants.MFI.UDMaster_UserCat4)
				{
					return 47;
				}
				if (field == Constants.MFI.UDMaster_Location)
				{
					return 48;
				}
				if (field == Constants.MFI.UDMaster_XRef)
				{
					return 49;
				}
				if (field == Constants.MFI.UDMaster_Custom)
				{
					return 50;
				}
				if (field == Constants.MFI.UDMaster_Category)
				{
					return 51;
				}
				if (field == Constants.MFI.UDMaster_RCGrades)
				{
					// The grade, FDC, PNC, PNB and PWL/PSL groups continue in one unbroken run
					// from 52 through 78.
					return 52;
				}
				if (field == Constants.MFI.UDMaster_QCGrades)
				{
					return 53;
				}
				if (field == Constants.MFI.UDMaster_NVGrades)
				{
					return 54;
				}
				if (field == Constants.MFI.UDMaster_SCGrades)
				{
					return 55;
				}
				if (field == Constants.MFI.UDMaster_RCFDC)
				{
					return 56;
				}
				if (field == Constants.MFI.UDMaster_QCFDC)
				{
					return 57;
				}
				if (field == Constants.MFI.UDMaster_NVFDC)
				{
					return 58;
				}
				if (field == Constants.MFI.UDMaster_RCPNC)
				{
					return 59;
				}
				if (field == Constants.MFI.UDMaster_QCPNC1)
				{
					return 60;
				}
				if (field == Constants.MFI.UDMaster_QCPNC2)
				{
					return 61;
				}
				if (field == Constants.MFI.UDMaster_QCPNC3)
				{
					return 62;
				}
				if (field == Constants.MFI.UDMaster_QCPNCT)
				{
					return 63;
				}
				if (field == Constants.MFI.UDMaster_NVPNC1)
				{
					return 64;
				}
				if (field == Constants.MFI.UDMaster_NVPNC2)
				{
					return 65;
				}
				if (field == Constants.MFI.UDMaster_NVPNC3)
				{
					return 66;
				}
				if (field == Constants.MFI.UDMaster_NVPNCT)
				{
					return 67;
				}
				if (field == Constants.MFI.UDMaster_RCPNB)
				{
					return 68;
				}
				if (field == Constants.MFI.UDMaster_QCPNB1)
				{
					return 69;
				}
				if (field == Constants.MFI.UDMaster_QCPNB2)
				{
					return 70;
				}
				if (field == Constants.MFI.UDMaster_QCPNBT)
				{
					return 71;
				}
				if (field == Constants.MFI.UDMaster_NVPNB1)
				{
					return 72;
				}
				if (field == Constants.MFI.UDMaster_NVPNB2)
				{
					return 73;
				}
				if (field == Constants.MFI.UDMaster_NVPNBT)
				{
					return 74;
				}
				if (field == Constants.MFI.UDMaster_RCPWL)
				{
					return 75;
				}
				if (field == Constants.MFI.UDMaster_QCPWL)
				{
					return 76;
				}
				if (field == Constants.MFI.UDMaster_RCPSL)
				{
					return 77;
				}
				if (field == Constants.MFI.UDMaster_QCPSL)
				{
					return 78;
				}
				if (field == Constants.MFI.UDMaster_NPPFDC)
				{
					// Ordinal 79 is skipped, and the eight remaining fields take 80 through 87.
					return 80;
				}
				if (field == Constants.MFI.UDMaster_NPPGRD)
				{
					return 81;
				}
				if (field == Constants.MFI.UDMaster_NPPPNB)
				{
					return 82;
				}
				if (field == Constants.MFI.UDMaster_NPPPNC)
				{
					return 83;
				}
				if (field == Constants.MFI.UDMaster_NSPFDC)
				{
					return 84;
				}
				if (field == Constants.MFI.UDMaster_NSPGRD)
				{
					return 85;
				}
				if (field == Constants.MFI.UDMaster_NSPPNB)
				{
					return 86;
				}
				if (field == Constants.MFI.UDMaster_NSPPNC)
				{
					return 87;
				}
			}
			// Reached both for a non-UDMaster table and for a UDMaster field not listed above. The
			// message includes only the field's name from ToString, or its number if the value is
			// not a defined member, and not the table, so the two causes produce the same text.
			throw new Exception("Stamp.cs.MFIToOrdinal - unrecognized pair: " + field.ToString());
		}
	}
}
