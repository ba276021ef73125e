/*
 * Duplicates application settings from one AppSettings object into another, and restores the
 * default fonts for the grid and text views. Copy reads the fields of the instance it is called on
 * and writes them into an existing target, so the source object is not changed; ResetFonts changes
 * only the current instance. Most fields are assigned directly. The page size is written member by
 * member, and the attribute, recent-file and float-window collections are refilled in place on the
 * target. Calling ResetFonts before Copy is what makes a reset font reach the target, since Copy
 * simply carries over whatever the font fields hold at that moment.
 */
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
            // The target must already be a constructed AppSettings: a null reference throws
            // NullReferenceException here, before any field is written. The ref modifier does not
            // change the result, because target itself is never reassigned; every write goes into
            // the object it refers to, and the caller sees the changes through that object.
            target.ezREnabledValue = ezREnabledValue;
            target.advFromToValue = advFromToValue;
            target.aGenPathValue = aGenPathValue;
            target.altCatReportValue = altCatReportValue;
            target.altImgFdcValue = altImgFdcValue;
            target.altImgPnbValue = altImgPnbValue;
            target.altImgPncValue = altImgPncValue;
            target.autoBackupValue = autoBackupValue;
            target.autoAddValue = autoAddValue;
            target.autoOpenValue = autoOpenValue;
            target.autoHideValue = autoHideValue;
            target.autoSizeIcValue = autoSizeIcValue;
            target.blockLinksValue = blockLinksValue;
            target.cacheClearValue = cacheClearValue;
            target.cacheEnableValue = cacheEnableValue;
            target.cellCursorBackValue = cellCursorBackValue;
            target.cellCursorTextValue = cellCursorTextValue;
            target.cellEvenBackValue = cellEvenBackValue;
            target.cellEvenTextValue = cellEvenTextValue;
            target.cellGridValue = cellGridValue;
            target.cellHeaderBackValue = cellHeaderBackValue;
            target.cellHeaderTextValue = cellHeaderTextValue;
            target.cellHeightAdjValue = cellHeightAdjValue;
            target.cellHiBackValue = cellHiBackValue;
            target.cellHiBackRoValue = cellHiBackRoValue;
            target.cellHiTextValue = cellHiTextValue;
            target.cellHiTextRoValue = cellHiTextRoValue;
            target.cellImageBackValue = cellImageBackValue;
            target.cellImageQualityValue = cellImageQualityValue;
            target.cellImageSizeValue = cellImageSizeValue;
            target.cellMarkedBackValue = cellMarkedBackValue;
            target.cellMarkedTextValue = cellMarkedTextValue;
            target.cellMatchBackValue = cellMatchBackValue;
            target.cellMatchTextValue = cellMatchTextValue;
            target.cellOddBackValue = cellOddBackValue;
            target.cellOddTextValue = cellOddTextValue;
            target.clipSaveFormatValue = clipSaveFormatValue;
            target.commentLevelValue = commentLevelValue;
            target.compactLevelValue = compactLevelValue;
            target.confirmDelete = confirmDelete;
            target.countryFolderValue = countryFolderValue;
            target.curDecValue = curDecValue;
            target.curFactorValue = curFactorValue;
            target.curSymbolValue = curSymbolValue;
            target.dateInputValue = dateInputValue;
            target.datePatternValue = datePatternValue;
            target.delInvSuppValue = delInvSuppValue;
            target.diffBackValue = diffBackValue;
            target.diffForeValue = diffForeValue;
            target.diffShowValue = diffShowValue;
            target.dirAltImageValue = dirAltImageValue;
            target.baseDirectory = baseDirectory;
            target.dirBackupValue = dirBackupValue;
            target.dirCacheValue = dirCacheValue;
            target.cdImageFolder = cdImageFolder;
            target.dirCustomImageValue = dirCustomImageValue;
            target.dirDbValue = dirDbValue;
            target.dirHdImageValue = dirHdImageValue;
            target.disableTipsValue = disableTipsValue;
            target.dupSeqReportValue = dupSeqReportValue;
            // The last error text is carried over along with the settings, so the target also
            // takes on the source's most recent error message.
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
            target.highValueMinValue = highValueMinValue;
            target.highValueUseValue = highValueUseValue;
            target.hintBackValue = hintBackValue;
            target.hintTextValue = hintTextValue;
            target.imageBackValue = imageBackValue;
            target.imageExpandValue = imageExpandValue;
            target.imageModeValue = imageModeValue;
            target.imageSubValue = imageSubValue;
            target.imgAspectValue = imgAspectValue;
            target.invRecordBackValue = invRecordBackValue;
            target.invRecordTextValue = invRecordTextValue;
            target.keepUpdatesValue = keepUpdatesValue;
            target.linkPathValue = linkPathValue;
            target.listSortMode = listSortMode;
            target.lookupMode = lookupMode;
            target.maxListSizeValue = maxListSizeValue;
            target.memSortValue = memSortValue;
            // Font is a reference type, so after this assignment and the mfTextValue one below,
            // both objects point at the same Font instances rather than separate copies. Disposing
            // such a font through one object leaves the other holding a disposed font. ResetFonts
            // avoids disturbing a copy by assigning a new Font instead of changing the existing
            // one.
            target.mfGridValue = mfGridValue;
            target.mfGrid8Value = mfGrid8Value;
            target.mfTextValue = mfTextValue;
            target.mfText8Value = mfText8Value;
            target.mixedFenmenixValue = mixedFenmenixValue;
            target.multiSaveValue = multiSaveValue;
            target.navRepProfileValue = navRepProfileValue;
            target.netProfitSellValue = netProfitSellValue;
            target.disableCd = disableCd;
            target.noWarnValue = noWarnValue;
            target.qeSortValue = qeSortValue;
            target.quickPlValue = quickPlValue;
            target.qvImageBackValue = qvImageBackValue;
            target.qvImageCountValue = qvImageCountValue;
            target.printCollate = printCollate;
            target.countryLabelsValue = countryLabelsValue;
            target.searchReportValue = searchReportValue;
            target.shortRvValue = shortRvValue;
            target.showCustomValue = showCustomValue;
            target.showPslValue = showPslValue;
            target.showPwlValue = showPwlValue;
            target.showTipsValue = showTipsValue;
            target.slideDelayValue = slideDelayValue;
            target.smartMouseValue = smartMouseValue;
            target.srsMainOnlyValue = srsMainOnlyValue;
            target.srsBinPathValue = srsBinPathValue;
            target.srsCtrlPathValue = srsCtrlPathValue;
            target.eziPathValue = eziPathValue;
            target.srsPowerValue = srsPowerValue;
            target.stampEntryValue = stampEntryValue;
            target.stepDupsValue = stepDupsValue;
            target.stepMethod = stepMethod;
            target.pnbSum = pnbSum;
            target.pncSum = pncSum;
            target.pnbData = pnbData;
            target.pncData = pncData;
            target.zeroSuppression = zeroSuppression;
            target.tabRefreshValue = tabRefreshValue;
            target.tipCounterValue = tipCounterValue;
            target.tvAlphaValue = tvAlphaValue;
            target.tvBackValue = tvBackValue;
            target.tvBorderValue = tvBorderValue;
            target.tvColsValue = tvColsValue;
            target.tvExpandValue = tvExpandValue;
            target.tvFontValue = tvFontValue;
            target.tvGridLinesValue = tvGridLinesValue;
            target.tvLabelBCustValue = tvLabelBCustValue;
            target.tvLabelBNormValue = tvLabelBNormValue;
            target.tvLabelBUserValue = tvLabelBUserValue;
            target.tvLabelsValue = tvLabelsValue;
            target.tvLabelTextValue = tvLabelTextValue;
            target.tvmColsValue = tvmColsValue;
            target.thumbMode = thumbMode;
            target.tvmRowsValue = tvmRowsValue;
            target.tvQualityValue = tvQualityValue;
            target.tvRowsValue = tvRowsValue;
            target.tvSelectorValue = tvSelectorValue;
            target.tvImageType = tvImageType;
            target.urlDirValue = urlDirValue;
            target.userDataCopyValue = userDataCopyValue;
            target.userEmailValue = userEmailValue;
            target.userKvValue = userKvValue;
            target.userNameValue = userNameValue;
            target.userPhoneValue = userPhoneValue;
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
            // The page size is transferred one member at a time into target's own
            // printerPageSizeValue instead of assigning the whole field. Target therefore keeps
            // its own page-size value, and only its Height, Kind, Name and Width change; any other
            // member it has stays as it was.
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
            target.tempCacheValue = tempCacheValue;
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
            target.ftpPasswordValue = ftpPasswordValue;
            target.ftpServerValue = ftpServerValue;
            target.ftpSourceValue = ftpSourceValue;
            target.ftpUserValue = ftpUserValue;

            // Clearing first means the target ends with exactly this object's entries, in the same
            // order, rather than its old entries plus these, so calling Copy twice does not
            // duplicate anything. The target's list object is kept, so code already holding a
            // reference to it sees the new contents.
            target.attrCopies.Clear();
            // Each element is added as it stands; no new AttrCopy is built here.
            foreach (AttrCopy g in attrCopies) target.attrCopies.Add(g);
            // Exactly MAX_RECENT_FILES recent-file slots are copied. Both arrays on both objects
            // must therefore have at least that length, or an IndexOutOfRangeException is thrown.
            // Any slots beyond it are left untouched in target.
            for (int k = 0; k < AppSettings.MAX_RECENT_FILES; k++)
            {
                // Name and description are copied at the same index, so slot k of the target pairs
                // the same file name and description as slot k of the source.
                target.recentFileNames[k] = recentFileNames[k];
                target.recentFileDescriptions[k] = recentFileDescriptions[k];
            }

            // As with attrCopies, the target's list is emptied and refilled rather than replaced,
            // so its length ends equal to floatWindows.Count. For example, three source entries
            // copied over five old target entries leave the target with exactly three, in the
            // source order.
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
            // Only one of the two fonts is reset on each call. When grid is true the MfGrid font
            // is reset and MfGrid8 is turned back on. When grid is false the MfText font is
            // reset and MfText8 is turned back on. The font that was not chosen keeps its
            // current value.
            if (grid)
            {
                // The default face name comes from the embedded string table, and the size is
                // fixed at 8.25 points with a regular style. A new Font object is created rather
                // than altering the current one, so any other AppSettings that received the old
                // font through Copy keeps it unchanged.
                mfGridValue = new Font(Embedded.StringTable.GetString(37812), 8.25f, FontStyle.Regular);
                // The flag is set together with the font, so a grid reset leaves both the font and
                // its flag in their default state.
                mfGrid8Value = true;
            }
            else
            {
                // Same face, size and style as the grid branch, so after both fonts have been
                // reset the grid and text fonts match, even though they are separate Font objects.
                mfTextValue = new Font(Embedded.StringTable.GetString(37812), 8.25f, FontStyle.Regular);
                mfText8Value = true;
            }
        }

    }
}
