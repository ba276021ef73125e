/*
 * Restores every application setting held in these fields to a built-in default. ResetDefaults
 * first empties the floatWindows and attrCopies collections. It then assigns fixed values to
 * layout measures, grid and form colors, fonts, image, thumbnail, print, report and search
 * options, and blanks the recent-file slots. The init argument decides whether user details,
 * currency settings and directory paths are also reset or kept. A few defaults are computed from
 * fields set just before them, so the order of the assignments matters. The enums declared beside
 * it have no explicit values, so each member's number comes from its position.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing.Printing;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SyvoTo {
	public partial class AppSettings {
		#region Attribute copying
		/// <summary>
		/// Members take the numbers 0 (AllCust) through 10 (FDC) in declaration order, so inserting
		/// or reordering names changes the number any stored value maps to.
		/// </summary>
		public enum AttrCopy {
			AllCust,
			NoCust,
			CopyCust,
			Location,
			XRef,
			Category,
			Comments,
			GradeData,
			PNC,
			PNB,
			FDC
		}
		#endregion
		#region Misc image/menu enums
		/// <summary>
		/// As with AttrCopy, the numbers run from 0 (Primary) to 9 (AltPNC) by position, so the
		/// member order must stay fixed wherever these values are saved or compared numerically.
		/// </summary>
		public enum ImageLoc {
			Primary,
			FDC,
			SPI,
			Extra2,
			Extra3,
			Extra4,
			Absolute,
			AltFDC,
			AltPNB,
			AltPNC
		}
		#endregion
		#region SRLDB check constants
		/// <summary>
		/// Backed by short instead of int, with the values 0 through 4 in the order listed.
		/// </summary>
		public enum RXChecks : short {
			SyvoTo,SRS,WFID,EzScan,Stuff
		}
		#endregion
		/// <summary>
		/// Overwrites the settings fields in place rather than building a new object, so anything
		/// already holding this instance sees the defaults right away. Passing init as true also
		/// blanks the user, currency and folder fields. Passing false keeps them, which suits a
		/// reset that must not lose paths the user has set.
		/// </summary>
		public void ResetDefaults(bool init) {
			// Both collections are emptied before anything else, so no entries from earlier
			// settings survive the reset.
			floatWindows.Clear();
			attrCopies.Clear();

			// These measures are not stored as raw literals: each goes through
			// Constants.GetValueInCMS, so the stored value is whatever that helper returns for the
			// given number.
			nRows = Constants.GetValueInCMS(0.0415);
			nCols = Constants.GetValueInCMS(0.1500);
			cfmCurrencyValue = Constants.GetValueInCMS(0.3140);
			spaceV = Constants.GetValueInCMS(0.4375);
			nHoriz = Constants.GetValueInCMS(0.0667);
			nVert = Constants.GetValueInCMS(0.2333);
			nWide = Constants.GetValueInCMS(1.2125);
			nHigh = Constants.GetValueInCMS(1.1250);
			cellEvenBackValue = Color.FromArgb(0xC0,0xC0,0xC0);
			cellOddBackValue = Color.FromArgb(0xFF,0xFF,0xFF);
			cellHiBackValue = Color.FromArgb(0xC0,0xE0,0xFF);
			cellHiTextValue = Color.FromArgb(0x00,0x00,0x00);
			cellCursorBackValue = Color.FromArgb(0x00,0x00,0x80);
			cellCursorTextValue = Color.FromArgb(255,255,255);
			cellHiBackRoValue = Color.FromArgb(255,213,213);
			cellHiTextRoValue = Color.FromArgb(155,0,0);
			cellGridValue = Color.FromKnownColor(KnownColor.ControlDark);
			cellEvenTextValue = Color.FromKnownColor(KnownColor.ControlText);
			cellHeaderTextValue = Color.FromKnownColor(KnownColor.ControlText);
			cellHeaderBackValue = Color.FromKnownColor(KnownColor.ButtonFace);
			cellMarkedBackValue = Color.FromArgb(0x80,0x00,0x00);
			cellMarkedTextValue = Color.FromArgb(255,255,255);
			cellImageSizeValue = 50;
			cellMatchBackValue = Color.FromArgb(255,255,0);
			cellMatchTextValue = Color.FromArgb(0,0,0);
			colorIETFace = Color.FromArgb(0xD9,0xE4,0xFF);
			colorIETRequired = Color.FromArgb(0xFF,0xDD,0xFF);
			colorRequireList = Color.FromArgb(0xff,0xff,0xce);
			colorIETOptional = Color.FromArgb(0xDD,0xFF,0xDD);
			colorIETAlert = Color.FromArgb(0xff,0xdf,0xbf); //255,223,191
			colorIETError = Color.FromArgb(0xff,0xd1,0x7d); // 255,209,125
			hintBackValue = Color.FromArgb(0xFF,0xFF,0xC0);
			hintTextValue = Color.FromArgb(0x00,0x00,0x80);
			qvImageBackValue = Color.FromArgb(0x00,0x00,0x00);

			#region strings that don't need to be set to ""
			// Only a full initialisation resets these fields. A later reset with init false leaves
			// the user's name, contact details, currency format and every directory path
			// unchanged.
			if(init) {
				userNameValue = string.Empty;
				userKvValue = string.Empty;
				userPhoneValue = string.Empty;
				userEmailValue = string.Empty;
				aGenPathValue = string.Empty;
				countryFolderValue = string.Empty;
				curDecValue = 2;
				curSymbolValue = string.Empty;

				// The M suffix makes this a decimal literal, matching the type used for other
				// money values such as highValueMinValue.
				curFactorValue = 1.0M;
				tipCounterValue = -1;
				dirHdImageValue = string.Empty;
				ezREnabledValue = false;
				dirAltImageValue = string.Empty;
				dirHdImageValue = string.Empty;
				cdImageFolder = string.Empty;
				baseDirectory = string.Empty;
				dirBackupValue = string.Empty;
				dirCacheValue = string.Empty;
				tempCacheValue = string.Empty;
				dirDbValue = string.Empty;
				dirCustomImageValue = string.Empty;
			}

			#endregion
			#region Grading Form Colors
			qstatsColorText = Color.FromArgb(0, 0, 0);
			qstatsColorLabel = Color.FromArgb(0, 0, 0);
			qstatsColorCatalog = Color.FromArgb(0, 0, 0);
			qstatsColorAttributes = Color.FromArgb(0, 0, 0);
			qstatsColorGCGrade = Color.FromArgb(0, 0, 0);
			qstatsColorPrices = Color.FromArgb(0, 0, 0);
			// Color is a struct, so this copies the value assigned to cellEvenTextValue above.
			// That field must be set first, and later changes to either field do not affect the
			// other.
			cellOddTextValue = cellEvenTextValue;
			userDataCopyValue = false;
			qeSortValue = true;
			showCustomValue = false;
			showPslValue = false;
			showPwlValue = false;
			disableTipsValue = false;
			memSortValue = false;
			autoOpenValue = false;
			autoAddValue = true;
			autoSizeIcValue = true;
			#endregion

			datePatternValue = "box";
			dateInputValue = "syvoto";

			commentLevelValue = 10;

			autoBackupValue = true;
			imageBackValue = Color.Black;
			imageExpandValue = false;
			imgAspectValue = false;
			imageModeValue = InterpolationMode.HighQualityBicubic;
			imageSubValue = false;

			imageViewSet = Constants.ImageViewSet.Images14;
			imageViewType = Constants.ImageViewType.Single;
			qvImageCountValue = 1;

			tvBackValue = Color.Black;
			tvBorderValue = Color.White;

			tvColsValue = 10;
			tvRowsValue = 6;
			tvmColsValue = 10;
			tvmRowsValue = 3;

			// New Font objects are created on every call, so after a reset these fields refer to
			// different instances than before.
			mfGridValue = new Font("Tahoma",8.25F,FontStyle.Regular);
			mfTextValue = new Font("Tahoma", 8.25f, FontStyle.Regular);
			mfGrid8Value = true;
			mfText8Value = true;
			tvFontValue = new Font("Small Fonts", 8.0f, FontStyle.Regular);
			tvGridLinesValue = true;
			tvLabelBCustValue = Color.FromArgb(0x80, 0xff, 0x80);
			tvLabelBNormValue = Color.FromArgb(0xe0, 0xe0, 0xe0);
			tvLabelBUserValue = Color.FromArgb(0, 0xff, 0xff);
			tvLabelTextValue = Color.Black;

			tvExpandValue = false;
			tvQualityValue = InterpolationMode.HighQualityBicubic;

			tvLabelsValue = true;
			tvAlphaValue = 5;
			// Depends on tvAlphaValue from the line above. Common.Ten255 turns that setting into
			// the alpha channel of the selector colour, so moving this line above the previous one
			// would use the old alpha value.
			tvSelectorValue = Color.FromArgb(Common.Ten255(tvAlphaValue),255,0,0);

			tvImageType = Constants.TVImageType.Image1;
			shortRvValue = false;
			advFromToValue = false;
			diffShowValue = true;

			diffForeValue = Color.FromArgb(0x00, 0x31, 0x62);
			diffBackValue = Color.FromArgb(0xff,0xd5,0xbf);

			mixedFenmenixValue = true;
			netProfitSellValue = true;

			stepMethod = Constants.StepMethod.Fenmenix;

			lookupMode = Stamp.LookupType.UserCat1;
			thumbMode = Constants.ThumbMode.Fenmenix;

			slideDelayValue = 5;

			printCollate = false;

			smartMouseValue = true;
			stepDupsValue = true;
			quickPlValue = false;

			// A verbatim string, so the backslash is kept literally in the relative path.
			clipSaveFormatValue = @".\Catalog.sdf";

			compactLevelValue = 1;

			srsBinPathValue = string.Empty;
			srsCtrlPathValue = string.Empty;
			eziPathValue = string.Empty;
			linkPathValue = string.Empty;
			altImgPncValue = string.Empty;
			altImgPnbValue = string.Empty;
			altImgFdcValue = string.Empty;
			urlDirValue = string.Empty;

			listSortMode = Constants.ListSortMode.Alpha;

			// The list size starts at the class's maxHistoryEntries value rather than at a
			// separate literal.
			maxListSizeValue = maxHistoryEntries;

			colorSelected = Color.FromArgb(0, 128, 0);
			colorSelectedText = Color.FromArgb(255,255,255);
			highValueUseValue = false;
			highValueMinValue = 1000.0M;
			cellHeightAdjValue = 0;
			autoHideValue = false;
			navRepProfileValue = string.Empty;
			tabRefreshValue = true;
			// cellImageSizeValue was already set to 50 near the top of the method, so this
			// assignment leaves the value as it was.
			cellImageSizeValue = 50;
			cellImageBackValue = Color.FromArgb(0, 0, 0);
			cellImageQualityValue = InterpolationMode.HighQualityBicubic;
			cacheClearValue = true;
			showTipsValue = true;
			cacheEnableValue = true;
			srsMainOnlyValue = false;
			ezBrowseSmoValue = false;
			ezBrowseImoValue = false;
			blockLinksValue = true;
			srsPowerValue = false;
			zeroSuppression = Constants.ZeroSupress.ReportLevel;
			invRecordTextValue = Color.FromArgb(0, 0, 0);
			invRecordBackValue = Color.FromArgb(192,255,192);
			delInvSuppValue = true;
			countryLabelsValue = false;
			keepUpdatesValue = true;
			confirmDelete = false;
			fpbDupCopyValue = false;
			fullFdcDoiValue = false;
			disableCd = false;
			noWarnValue = false;
			altCatReportValue = false;
			dupSeqReportValue = false;
			searchReportValue = true;
			printerNameValue = string.Empty;
			orientationValue = ReportLib.PageOrientation.System;
			globalPrinterValue = false;
			autoColumnsValue = false;
			vfOnlyValue = false;
			expandColumnsValue = false;
			#region print preview page size initialization
			// The width and height are 850 by 1100, paired with PaperKind.Letter. Read in
			// hundredths of an inch, the unit System.Drawing.Printing uses for paper sizes, this
			// is 8.5 by 11 inches.
			printerPageSizeValue.Width = 850;
			printerPageSizeValue.Height = 1100;
			printerPageSizeValue.Name = string.Empty;
			printerPageSizeValue.Kind = PaperKind.Letter;
			#endregion
			agexCat1Value = Searcher.KeyType.UserCat1;
			agexCat2Value = Searcher.KeyType.NONE;
			agexImageTypeValue = Constants.TVImageType.Image1;
			marginBottomValue = 1.0;
			marginLeftValue = 0.5;
			marginRightValue = 0.5;
			marginTopValue = 1.0;
			headerMargin = 0.5;
			footerMargin = 0.5;
			gradeSortTypeValue = Constants.GradeSort.Inventoried;
			gradeSortAscValue = true;
			multiSaveValue = false;
			gradeSortColumnValue = Stamp.FieldsGRD.InternalName;
			// Assumes both recentFileNames and recentFileDescriptions hold at least
			// MAX_RECENT_FILES elements, or indexing throws. Clearing them in the same loop keeps
			// each name paired with its description slot.
			for(int i = 0; i < AppSettings.MAX_RECENT_FILES; i++) {
				recentFileNames[i] = string.Empty;
				recentFileDescriptions[i] = string.Empty;
			}
			lcQStatsValue = Constants.EzCommand.QStats1Report;
			lcReportValue = Constants.EzCommand.RPT_FenmenixInfo;
			lcSearchValue = Constants.EzCommand.EzInventory;
		}
	}
}
