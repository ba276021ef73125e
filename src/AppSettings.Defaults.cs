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
		public enum RXChecks : short {
			SyvoTo,SRS,WFID,EzScan,Stuff
		}
		#endregion
		public void ResetDefaults(bool init) {
			floatWindows.Clear();
			attrCopies.Clear();

			nRows = Constants.GetValueInCMS(0.0415);
			nCols = Constants.GetValueInCMS(0.1500);
			cfmCurrencyValue = Constants.GetValueInCMS(0.3140);
			spaceV = Constants.GetValueInCMS(0.4375);
			nHoriz = Constants.GetValueInCMS(0.0667);
			nVert = Constants.GetValueInCMS(0.2333);
			nWide = Constants.GetValueInCMS(1.2125);
			nHigh = Constants.GetValueInCMS(1.1250);
			selectionColor = Color.FromArgb(0xC0,0xC0,0xC0);
			captionColor = Color.FromArgb(0xFF,0xFF,0xFF);
			menuColor = Color.FromArgb(0xC0,0xE0,0xFF);
			statusColor = Color.FromArgb(0x00,0x00,0x00);
			rowColor = Color.FromArgb(0x00,0x00,0x80);
			alternateRowColor = Color.FromArgb(255,255,255);
			toolbarColor = Color.FromArgb(255,213,213);
			tabColor = Color.FromArgb(155,0,0);
			textColor = Color.FromKnownColor(KnownColor.ControlDark);
			borderColor = Color.FromKnownColor(KnownColor.ControlText);
			backColor = Color.FromKnownColor(KnownColor.ControlText);
			highlightColor = Color.FromKnownColor(KnownColor.ButtonFace);
			thumbBorderColor = Color.FromArgb(0x80,0x00,0x00);
			thumbBackColor = Color.FromArgb(255,255,255);
			thumbnailSize = 50;
			thumbHighlightColor = Color.FromArgb(255,255,0);
			thumbTextColor = Color.FromArgb(0,0,0);
			colorIETFace = Color.FromArgb(0xD9,0xE4,0xFF);
			colorIETRequired = Color.FromArgb(0xFF,0xDD,0xFF);
			colorRequireList = Color.FromArgb(0xff,0xff,0xce);
			colorIETOptional = Color.FromArgb(0xDD,0xFF,0xDD);
			colorIETAlert = Color.FromArgb(0xff,0xdf,0xbf); //255,223,191
			colorIETError = Color.FromArgb(0xff,0xd1,0x7d); // 255,209,125
			gridColor = Color.FromArgb(0xFF,0xFF,0xC0);
			headerColor = Color.FromArgb(0x00,0x00,0x80);
			printColor = Color.FromArgb(0x00,0x00,0x00);

			#region strings that don't need to be set to ""
			if(init) {
				tvImageFolder = string.Empty;
				tvImageCaption = string.Empty;
				tvImageFormat = string.Empty;
				tvImagePath = string.Empty;
				aGenPathValue = string.Empty;
				subFolder = string.Empty;
				columnWidth = 2;
				outputFolder = string.Empty;

				scaleFactor = 1.0M;
				rowHeight = -1;
				primaryImagePath = string.Empty;
				ezREnabledValue = false;
				stampText = string.Empty;
				primaryImagePath = string.Empty;
				cdImageFolder = string.Empty;
				baseDirectory = string.Empty;
				stampPrefix = string.Empty;
				stampSuffix = string.Empty;
				watermarkPosition = string.Empty;
				watermarkFont = string.Empty;
				watermarkText = string.Empty;
			}

			#endregion
			#region Grading Form Colors
			qstatsColorText = Color.FromArgb(0, 0, 0);
			qstatsColorLabel = Color.FromArgb(0, 0, 0);
			qstatsColorCatalog = Color.FromArgb(0, 0, 0);
			qstatsColorAttributes = Color.FromArgb(0, 0, 0);
			qstatsColorGCGrade = Color.FromArgb(0, 0, 0);
			qstatsColorPrices = Color.FromArgb(0, 0, 0);
			captionBackColor = borderColor;
			showGridLines = false;
			confirmExit = true;
			showCustomValue = false;
			showPslValue = false;
			showPwlValue = false;
			disableTipsValue = false;
			openLastFile = false;
			autoRefresh = false;
			showHelpHints = true;
			cacheThumbnails = true;
			#endregion

			tempFolder = "box";
			logFolder = "syvoto";

			fontSize = 10;

			compactMode = true;
			shadowColor = Color.Black;
			showHiddenItems = false;
			showThumbnails = false;
			thumbInterpolation = InterpolationMode.HighQualityBicubic;
			extraFoldersEnabled = false;

			imageViewSet = Constants.ImageViewSet.Images14;
			imageViewType = Constants.ImageViewType.Single;
			printCopies = 1;

			pageNumberColor = Color.Black;
			dateStampColor = Color.White;

			dateStampOffset = 10;
			pageSpacing = 6;
			legendColumns = 10;
			legendRows = 3;

			footerFont = new Font("Tahoma",8.25F,FontStyle.Regular);
			headerFont = new Font("Tahoma", 8.25f, FontStyle.Regular);
			showDateStamp = true;
			showPageNumbers = true;
			bodyFont = new Font("Small Fonts", 8.0f, FontStyle.Regular);
			italicNotes = true;
			noteColor = Color.FromArgb(0x80, 0xff, 0x80);
			lineColor = Color.FromArgb(0xe0, 0xe0, 0xe0);
			gridLineColor = Color.FromArgb(0, 0xff, 0xff);
			legendColor = Color.Black;

			boldHeaders = false;
			legendInterpolation = InterpolationMode.HighQualityBicubic;

			showLegend = true;
			pageNumberOffset = 5;
			pageBorderColor = Color.FromArgb(Common.Ten255(pageNumberOffset),255,0,0);

			tvImageType = Constants.TVImageType.Image1;
			fitToPage = false;
			printBackground = false;
			stampOnSave = true;

			warnColor = Color.FromArgb(0x00, 0x31, 0x62);
			logColor = Color.FromArgb(0xff,0xd5,0xbf);

			checkUpdates = true;
			netProfitSellValue = true;

			stepMethod = Constants.StepMethod.Fenmenix;

			lookupMode = Stamp.LookupType.UserCat1;
			thumbMode = Constants.ThumbMode.Fenmenix;

			zoomPercent = 5;

			printCollate = false;

			alwaysOnTop = true;
			keepAspectRatio = true;
			printDuplex = false;

			fontFamily = @".\Catalog.sdf";

			compactLevelValue = 1;

			reportFooter = string.Empty;
			reportTitle = string.Empty;
			importFolder = string.Empty;
			exportFolder = string.Empty;
			reportFilter = string.Empty;
			reportSubtitle = string.Empty;
			reportHeader = string.Empty;
			printerNameText = string.Empty;

			listSortMode = Constants.ListSortMode.Alpha;

			searchLimit = maxHistoryEntries;

			colorSelected = Color.FromArgb(0, 128, 0);
			colorSelectedText = Color.FromArgb(255,255,255);
			useHighDpi = false;
			marginScale = 1000.0M;
			cellHeightAdjValue = 0;
			allowDuplicates = false;
			navRepProfileValue = string.Empty;
			tabRefreshValue = true;
			thumbnailSize = 50;
			accentColor = Color.FromArgb(0, 0, 0);
			imageInterpolation = InterpolationMode.HighQualityBicubic;
			showGrid = true;
			useDarkTheme = true;
			highlightRows = true;
			srsMainOnlyValue = false;
			ezBrowseSmoValue = false;
			ezBrowseImoValue = false;
			blockLinksValue = true;
			srsPowerValue = false;
			zeroSuppression = Constants.ZeroSupress.ReportLevel;
			frameColor = Color.FromArgb(0, 0, 0);
			shadeColor = Color.FromArgb(192,255,192);
			enableLogging = true;
			printPreview = false;
			keepUpdatesValue = true;
			confirmDelete = false;
			fpbDupCopyValue = false;
			fullFdcDoiValue = false;
			disableCd = false;
			skipEmptyPages = false;
			showToolbar = false;
			showStatusBar = false;
			printAsGray = true;
			printerNameValue = string.Empty;
			orientationValue = ReportLib.PageOrientation.System;
			globalPrinterValue = false;
			autoColumnsValue = false;
			vfOnlyValue = false;
			expandColumnsValue = false;
			#region print preview page size initialization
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
			for(int i = 0; i < 4; i++) {
				recentFileNames[i] = string.Empty;
				recentFileDescriptions[i] = string.Empty;
			}
			lcQStatsValue = Constants.EzCommand.QStats1Report;
			lcReportValue = Constants.EzCommand.RPT_FenmenixInfo;
			lcSearchValue = Constants.EzCommand.EzInventory;
		}
	}
}
