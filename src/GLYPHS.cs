/*
 * Declares, inside the static GLYPHS class, one enumeration whose names fall into prefixed groups
 * (cmd, ico_, Main_, Status_, si_, wfid_) followed by two fixed values. Callers refer to it as
 * GLYPHS.IRef, and no behavior is defined here.
 */
using System.Windows.Forms;

namespace SyvoTo 
{
	/// <summary>
	/// A static holder only; it has no members besides the nested enum.
	/// </summary>
	public static class GLYPHS
	{
		/// <summary>
		/// Backed by short, so every value must lie between -32768 and 32767, and UNKNOWN at 30999
		/// fits. Only the last two values are explicit, so each name before TOTAL_IMAGES takes its
		/// position in the list, counting from 0.
		/// </summary>
		public enum IRef : short
		{
			/// <summary>
			/// Because values follow declaration order, inserting, removing or reordering a name
			/// here shifts the number of every later member. Any code that stores these numbers or
			/// casts integers to IRef would then map them to different names.
			/// </summary>
			cmdAddPSL, cmdAddPWL, cmdAddTag, cmdAgenExport, cmdAgenMulti, cmdCategorySearch,
			cmdChangeHistory, cmdClear, cmdClearBook, cmdClearNav, cmdClearPSL, cmdClearPWL,
			cmdClearTag, cmdClose, cmdCommentSearch, cmdCopyFDC, cmdCopyPNB, cmdCopyPNC,
			cmdCustFieldEdit, cmdCustomSearch, cmdDelInventory, cmdDelPSL, cmdDelPWL, cmdDelTag,
			cmdDemoNav, cmdDenomSearch, cmdDOISearch, cmdDuplicate, cmdEditCategories, 
			cmdEditFDC, cmdEditFDCMakers, cmdEditLocations, cmdEditPLTypes, cmdEditPNB, 
			cmdEditPNC, cmdEditProfiles, cmdEditPSL, cmdEditPWL, cmdEditXRef, cmdeLook, 
			cmdExecRep1, cmdExecRep10, cmdExecRep2, cmdExecRep3, cmdExecRep4, cmdExecRep5, 
			cmdExecRep6, cmdExecRep7, cmdExecRep8, cmdExecRep9, cmdEZBInventory, cmdEZBSupplied, 
			cmdFDCFilter, cmdFindAltCat, cmdFindFenmenix, cmdFirstTag, cmdGeAdd, cmdGeAddSave, 
			cmdGeDel, cmdGeDesel, cmdGeEditSel, cmdGeQE, cmdGetBook1, cmdGetBook2, cmdGetBook3, 
			cmdGetBook4, cmdGetBook5, cmdGetBook6, cmdGetBook7, cmdGetBook8, cmdGradeFilter, 
			cmdGradesSearch, cmdGrdSort1, cmdGrdSort2, cmdGrdSort3, cmdGrdSort4, cmdGTReport, 
			cmdH2O, cmdImageCopy, cmdImageLinks, cmdImgComp, cmdKeyWordSearch, cmdLastTag, 
			cmdLoadNav, cmdLoadTag, cmdLockPricing, cmdLocSearch, cmdMasterGradeEdit, cmdNavAdd, 
			cmdNavCombine, cmdNavSub, cmdNew, cmdNextDup, cmdNextInventoried, cmdNextList, 
			cmdNextFenmenix, cmdNextTag, cmdNL2SL, cmdNotesSearch, cmdOpen, cmdOpenList, cmdPasteFDC,
			cmdPastePNB, cmdPastePNC, cmdPerfSearch, cmdPNBFilter, cmdPNCFilter, cmdPowerSearch,
			cmdPrefs, cmdPrevDup, cmdPrevInventoried, cmdPrevList, cmdPrevFenmenix, cmdPrevTag, 
			cmdPSL, cmdPWL, cmdQStats1, cmdQStats2, cmdQStats3, cmdRepBasic, cmdRepComments, 
			cmdRepCustomized, cmdRepDetailed, cmdRepFDC, cmdRepMenuEdit, cmdRepMint, cmdRepMintSheet,
			cmdRepNav, cmdRepPBCover, cmdRepPNB, cmdRepPNC, cmdRepFenmenixInfo, cmdRepUsed, cmdRepXRef,
			cmdResetWindows, cmdSave, cmdSaveNav, cmdSaveTag, cmdSerRep, cmdSetBook1, cmdSetBook2, 
			cmdSetBook3, cmdSetBook4, cmdSetBook5, cmdSetBook6, cmdSetBook7, cmdSetBook8, 
			cmdShowHideCImage, cmdShowHideComments, cmdShowHideCustom, cmdSL2NL, cmdSnapShot, 
			cmdSortNavList, cmdSRSAuto, cmdSRSAutoRec, cmdSRSBatch, cmdSRSBatchRec, cmdSRSInter, 
			cmdSuppliedDiff, cmdSuppliedSearch, cmdThumbsAltCat, cmdThumbsList, cmdThumbsMain, 
			cmdThumbsFenmenix, cmdTL2SL, cmdUnlockPricing, cmdWantList, cmdWaterSearch, cmdWFID, 
			cmdXRefSearch, cmdYearSearch, ico_1, ico_2, ico_3, ico_4, ico_5, ico_Accept, ico_BallBlue,
			ico_BallGray, ico_BallGreen, ico_BallRed, ico_BookAdd, ico_BookDel, ico_Cancel, 
			ico_ClearList, ico_Close, ico_Custom1, ico_Custom2, ico_DefaultGrades, ico_Down, 
			ico_Edit, ico_End, ico_Export, ico_F, ico_FDC1, ico_FDC2, ico_GandV, ico_GRD1, ico_GRD2, 
			ico_Hide, ico_ImageHideShow, ico_Import, ico_Left, ico_LightBulb, ico_Minimize, ico_Minus, 
			ico_NextStamp, ico_PasteImage, ico_Plus, ico_PNB1, ico_PNB2, ico_PNC1, ico_PNC2, ico_PrevStamp,
			ico_Print, ico_PSL1, ico_PSL2, ico_PWL1, ico_PWL2, ico_RapidEntry, ico_RapidPSL, ico_RapidPWL,
			ico_RefreshDB, ico_RemRows, ico_Replace, ico_ReplaceAll, ico_RevertSupplied, ico_Right, 
			ico_Search, ico_SelectAll, ico_SelectNone, ico_ShowMain, ico_Sort, ico_Start, ico_Swap, 
			ico_Undo, ico_Unhide, ico_Up, ico_Update, ico_Zoom, Main_ChangeCat, Main_Info, Main_Lookup, 
			Main_PSL1, Main_PSL2, Main_PWL1, Main_PWL2, Main_Qstats, Main_Report, Main_Search, 
			Main_SPI1, Main_SPI2, Main_ThumbViewer, si_Supplied, si_User, Status_Busy, Status_Custom, 
			Status_Dup, Status_GInv, Status_GPsl, Status_GPslInv, Status_GPwl, Status_GPwlInv, 
			Status_GPwlPsl, Status_GPwlPslInv, Status_Hidden, Status_Inventory, Status_NextDup, 
			Status_Nothing, Status_Padlock, Status_PadlockN, Status_PrevDup, Status_SRS_Busy, 
			Status_SRS_Done, Status_Supplied, wfid_wff, wfid_wff2, wfid_wfw, wfid_wfw2, cmdFreeUpdates,
			/// <summary>
			/// The names from cmdFreeUpdates on break the alphabetical order of the list. Since
			/// values are positional, adding names at the end of the implicit run leaves every
			/// earlier value unchanged.
			/// </summary>
			cmdPaidUpdates, cmdDSA, cmdSnapView, cmdRestore, cmdBackup, cmdNewCountry, cmdEMail, 
			Main_Help, Status_NNH, cmdRepLP, ico_ClearLink, cmdQuickDup, cmdSaveSupplied, 
			/// <summary>
			/// TOTAL_IMAGES is set explicitly rather than counted, so it does not move when names
			/// are added above. C# allows an implicit value to reach 293 as well; two names would
			/// then share one value, and ToString may return either. UNKNOWN sits far above every
			/// other value.
			/// </summary>
			TOTAL_IMAGES = 293, UNKNOWN = 30999
		}
	}
}
