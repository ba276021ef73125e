using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class AppSettings
    {
        /// <summary>
        /// Copy the settings
        /// </summary>
        /// <param name="target"></param>
        public void Copy(ref AppSettings target)
        {
            // Copies every setting field from this instance onto target, one assignment per field.
            // The copy is shallow: reference-typed fields such as fonts, strings and list elements
            // end up shared between the two objects. Because target is passed by ref, target must
            // already be a constructed instance, since every line writes through it. A field that
            // is added to AppSettings must also be copied here, or it will keep its old value in
            // the target.
            target.ezREnabledValue = ezREnabledValue;
            target.printBackground = printBackground;
            target.aGenPathValue = aGenPathValue;
            target.showToolbar = showToolbar;
            target.reportHeader = reportHeader;
            target.reportSubtitle = reportSubtitle;
            target.reportFilter = reportFilter;
            target.compactMode = compactMode;
            target.showHelpHints = showHelpHints;
            target.autoRefresh = autoRefresh;
            target.allowDuplicates = allowDuplicates;
            target.cacheThumbnails = cacheThumbnails;
            target.blockLinksValue = blockLinksValue;
            target.showGrid = showGrid;
            target.highlightRows = highlightRows;
            target.rowColor = rowColor;
            target.alternateRowColor = alternateRowColor;
            target.selectionColor = selectionColor;
            target.borderColor = borderColor;
            target.textColor = textColor;
            target.highlightColor = highlightColor;
            target.backColor = backColor;
            target.cellHeightAdjValue = cellHeightAdjValue;
            target.menuColor = menuColor;
            target.toolbarColor = toolbarColor;
            target.statusColor = statusColor;
            target.tabColor = tabColor;
            target.accentColor = accentColor;
            target.imageInterpolation = imageInterpolation;
            target.thumbnailSize = thumbnailSize;
            target.thumbBorderColor = thumbBorderColor;
            target.thumbBackColor = thumbBackColor;
            target.thumbHighlightColor = thumbHighlightColor;
            target.thumbTextColor = thumbTextColor;
            target.captionColor = captionColor;
            target.captionBackColor = captionBackColor;
            target.fontFamily = fontFamily;
            target.fontSize = fontSize;
            target.compactLevelValue = compactLevelValue;
            target.confirmDelete = confirmDelete;
            target.subFolder = subFolder;
            target.columnWidth = columnWidth;
            target.scaleFactor = scaleFactor;
            target.outputFolder = outputFolder;
            target.logFolder = logFolder;
            target.tempFolder = tempFolder;
            target.enableLogging = enableLogging;
            target.logColor = logColor;
            target.warnColor = warnColor;
            target.stampOnSave = stampOnSave;
            target.stampText = stampText;
            target.baseDirectory = baseDirectory;
            target.stampPrefix = stampPrefix;
            target.stampSuffix = stampSuffix;
            target.cdImageFolder = cdImageFolder;
            target.watermarkText = watermarkText;
            target.watermarkFont = watermarkFont;
            target.primaryImagePath = primaryImagePath;
            target.disableTipsValue = disableTipsValue;
            target.showStatusBar = showStatusBar;
            target.lastErrorMessage = lastErrorMessage;
            target.ezBrowseImoValue = ezBrowseImoValue;
            target.ezBrowseSmoValue = ezBrowseSmoValue;
            target.ezEmailValue = ezEmailValue;
            target.ezSubjectValue = ezSubjectValue;
            target.ezUrlValue = ezUrlValue;
            target.ezUpdUrlValue = ezUpdUrlValue;
            target.ezContactPhoneValue = ezContactPhoneValue;
            target.fpbDupCopyValue = fpbDupCopyValue;
            target.fullFdcDoiValue = fullFdcDoiValue;
            target.gradeSortAscValue = gradeSortAscValue;
            target.gradeSortColumnValue = gradeSortColumnValue;
            target.gradeSortTypeValue = gradeSortTypeValue;
            target.colorIETFace = colorIETFace;
            target.colorIETRequired = colorIETRequired;
            target.colorRequireList = colorRequireList;
            target.colorIETOptional = colorIETOptional;
            target.colorIETAlert = colorIETAlert;
            target.colorIETError = colorIETError;
            target.qstatsColorText = qstatsColorText;
            target.qstatsColorLabel = qstatsColorLabel;
            target.qstatsColorCatalog = qstatsColorCatalog;
            target.qstatsColorAttributes = qstatsColorAttributes;
            target.qstatsColorGCGrade = qstatsColorGCGrade;
            target.qstatsColorPrices = qstatsColorPrices;
            target.colorSelectedText = colorSelectedText;
            target.colorSelected = colorSelected;
            target.marginScale = marginScale;
            target.useHighDpi = useHighDpi;
            target.gridColor = gridColor;
            target.headerColor = headerColor;
            target.shadowColor = shadowColor;
            target.showHiddenItems = showHiddenItems;
            target.thumbInterpolation = thumbInterpolation;
            target.extraFoldersEnabled = extraFoldersEnabled;
            target.showThumbnails = showThumbnails;
            target.shadeColor = shadeColor;
            target.frameColor = frameColor;
            target.keepUpdatesValue = keepUpdatesValue;
            target.exportFolder = exportFolder;
            target.listSortMode = listSortMode;
            target.lookupMode = lookupMode;
            target.searchLimit = searchLimit;
            target.openLastFile = openLastFile;
            target.footerFont = footerFont;
            target.showDateStamp = showDateStamp;
            target.headerFont = headerFont;
            target.showPageNumbers = showPageNumbers;
            target.checkUpdates = checkUpdates;
            target.multiSaveValue = multiSaveValue;
            target.navRepProfileValue = navRepProfileValue;
            target.netProfitSellValue = netProfitSellValue;
            target.disableCd = disableCd;
            target.skipEmptyPages = skipEmptyPages;
            target.confirmExit = confirmExit;
            target.printDuplex = printDuplex;
            target.printColor = printColor;
            target.printCopies = printCopies;
            target.printCollate = printCollate;
            target.printPreview = printPreview;
            target.printAsGray = printAsGray;
            target.fitToPage = fitToPage;
            target.showCustomValue = showCustomValue;
            target.showPslValue = showPslValue;
            target.showPwlValue = showPwlValue;
            target.useDarkTheme = useDarkTheme;
            target.zoomPercent = zoomPercent;
            target.alwaysOnTop = alwaysOnTop;
            target.srsMainOnlyValue = srsMainOnlyValue;
            target.reportFooter = reportFooter;
            target.reportTitle = reportTitle;
            target.importFolder = importFolder;
            target.srsPowerValue = srsPowerValue;
            target.hasPendingChanges = hasPendingChanges;
            target.keepAspectRatio = keepAspectRatio;
            target.stepMethod = stepMethod;
            target.pnbSum = pnbSum;
            target.pncSum = pncSum;
            target.pnbData = pnbData;
            target.pncData = pncData;
            target.zeroSuppression = zeroSuppression;
            target.tabRefreshValue = tabRefreshValue;
            target.rowHeight = rowHeight;
            target.pageNumberOffset = pageNumberOffset;
            target.pageNumberColor = pageNumberColor;
            target.dateStampColor = dateStampColor;
            target.dateStampOffset = dateStampOffset;
            target.boldHeaders = boldHeaders;
            target.bodyFont = bodyFont;
            target.italicNotes = italicNotes;
            target.noteColor = noteColor;
            target.lineColor = lineColor;
            target.gridLineColor = gridLineColor;
            target.showLegend = showLegend;
            target.legendColor = legendColor;
            target.legendColumns = legendColumns;
            target.thumbMode = thumbMode;
            target.legendRows = legendRows;
            target.legendInterpolation = legendInterpolation;
            target.pageSpacing = pageSpacing;
            target.pageBorderColor = pageBorderColor;
            target.tvImageType = tvImageType;
            target.printerNameText = printerNameText;
            target.showGridLines = showGridLines;
            target.tvImagePath = tvImagePath;
            target.tvImageCaption = tvImageCaption;
            target.tvImageFolder = tvImageFolder;
            target.tvImageFormat = tvImageFormat;
            target.imageViewSet = imageViewSet;
            target.imageViewType = imageViewType;
            target.wgtComboHeightValue = wgtComboHeightValue;
            target.wgtDiffValue = wgtDiffValue;
            target.wgtLabelHeightValue = wgtLabelHeightValue;
            target.wgtLabelWidthValue = wgtLabelWidthValue;
            target.wgtOffXValue = wgtOffXValue;
            target.wgtOffYValue = wgtOffYValue;
            target.wgtSpacingValue = wgtSpacingValue;
            target.wgtTextBoxHeightValue = wgtTextBoxHeightValue;
            target.xcCompValue = xcCompValue;
            target.xcFileValue = xcFileValue;
            target.xcZipValue = xcZipValue;
            target.xcFtpValue = xcFtpValue;
            target.orientationValue = orientationValue;
            target.globalPrinterValue = globalPrinterValue;
            target.autoColumnsValue = autoColumnsValue;
            target.vfOnlyValue = vfOnlyValue;
            target.expandColumnsValue = expandColumnsValue;
            target.printerNameValue = printerNameValue;
            // printerPageSizeValue is copied one property at a time instead of as a whole
            // reference. That way target keeps its own page-size object, and a later change made
            // through either settings object does not show up in the other. It also means
            // target.printerPageSizeValue must already be non-null before Copy is called.
            target.printerPageSizeValue.Height = printerPageSizeValue.Height;
            target.printerPageSizeValue.Kind = printerPageSizeValue.Kind;
            target.printerPageSizeValue.Name = printerPageSizeValue.Name;
            target.printerPageSizeValue.Width = printerPageSizeValue.Width;
            target.marginBottomValue = marginBottomValue;
            target.footerMargin = footerMargin;
            target.headerMargin = headerMargin;
            target.marginLeftValue = marginLeftValue;
            target.marginRightValue = marginRightValue;
            target.marginTopValue = marginTopValue;
            target.agexCat1Value = agexCat1Value;
            target.agexCat2Value = agexCat2Value;
            target.agexImageTypeValue = agexImageTypeValue;
            target.watermarkPosition = watermarkPosition;
            target.lcQStatsValue = lcQStatsValue;
            target.lcReportValue = lcReportValue;
            target.lcSearchValue = lcSearchValue;
            target.nRows = nRows;
            target.nCols = nCols;
            target.cfmCurrencyValue = cfmCurrencyValue;
            target.spaceV = spaceV;
            target.nHoriz = nHoriz;
            target.nVert = nVert;
            target.nWide = nWide;
            target.nHigh = nHigh;
            target.ftpFolderValue = ftpFolderValue;
            // The FTP password is copied along with the other transfer settings, so the target
            // ends up holding the same credential value as the source.
            target.ftpPasswordValue = ftpPasswordValue;
            target.ftpServerValue = ftpServerValue;
            target.ftpSourceValue = ftpSourceValue;
            target.ftpUserValue = ftpUserValue;

            // target's list is cleared before it is refilled. Without the Clear, entries would
            // pile up and turn into duplicates each time Copy ran on the same target. Only the
            // list container stays separate, because the AttrCopy items themselves are added by
            // reference and are shared.
            target.attrCopies.Clear();
            foreach (AttrCopy g in attrCopies) target.attrCopies.Add(g);
            // Exactly four recent-file slots are copied. Both arrays on both objects must
            // therefore have a length of at least 4, or an IndexOutOfRangeException is thrown. Any
            // slots beyond index 3 are left untouched in target.
            for (int k = 0; k < 4; k++)
            {
                target.recentFileNames[k] = recentFileNames[k];
                target.recentFileDescriptions[k] = recentFileDescriptions[k];
            }

            // This works the same way as attrCopies: clear first so that entries are not
            // duplicated, then add the same element references in the same order. An empty source
            // list leaves target with an empty list.
            target.floatWindows.Clear();
            for (int k = 0; k < floatWindows.Count; k++)
                target.floatWindows.Add(floatWindows[k]);
        }

        /// <summary>
        /// Resets the fonts.
        /// </summary>
        /// <param name="grid">if set to <c>true</c> [grid].</param>
        public void ResetFonts(bool grid)
        {
            // Only one of the two fonts is reset on each call. When grid is true the footer font
            // is reset and the date stamp is turned back on. When grid is false the header font is
            // reset and page numbers are turned back on. The font that was not chosen keeps its
            // current value.
            if (grid)
            {
                // A new Font is created at 8.25 points with the regular style, using the family
                // name from the embedded string table. The previous Font object is replaced but is
                // not disposed here.
                footerFont = new Font(Embedded.StringTable.GetString(37812), 8.25f, FontStyle.Regular);
                showDateStamp = true;
            }
            else
            {
                headerFont = new Font(Embedded.StringTable.GetString(37812), 8.25f, FontStyle.Regular);
                showPageNumbers = true;
            }
        }

    }
}
