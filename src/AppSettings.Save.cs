/*
 * Saves the application's settings to a file, as a flat sequence of label and value entries. Each
 * label comes from StringTable.GetString with a fixed id and is written with WriteEString. The
 * setting after it is written with a writer that matches its type: bool, color, integer, short,
 * byte, double, decimal, font or string. SaveSettings is the only method here. It creates the
 * DataStore, writes every entry in one fixed order inside a try block, and then closes the store.
 * It returns true or false and records any failure text in lastErrorMessage.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Embedded;

namespace SyvoTo
{
    public partial class AppSettings
    {
        /// <summary>
        /// Returns true only when every write in the try block finishes without throwing. Any
        /// System.Exception thrown there, including the one raised when Create fails, is caught. It
        /// turns into a false result, with the exception's message stored in lastErrorMessage. The
        /// store is closed in both cases before returning.
        /// </summary>
        public bool SaveSettings(string fileName)
        {
            // The store is built and SetVec is called outside the try block. If either of them
            // throws, the exception leaves SaveSettings uncaught, lastErrorMessage is not updated,
            // and Close is not reached.
            DataStore store = new DataStore(fileName, DataStore.StorageType.Configuration);
            // SetVec runs before Create, so whatever it sets on the store is already in place when
            // the file is created and the first entry is written.
            store.SetVec(pnbSum, pncSum, true);
            // result starts as true and is only set to false in the catch block. A run that
            // reaches the end of the try block therefore returns true.
            bool result = true;
            // Cleared before any work, so after a successful save lastErrorMessage is empty rather
            // than holding the text from an earlier failed call.
            lastErrorMessage = string.Empty;
            try
            {
                // When Create returns false, the store's own ErrorMessage is wrapped in an
                // exception. That sends control to the catch block, so this failure is reported
                // the same way as a failure in any later write.
                if (!store.Create(true))
                {
                    throw (new System.Exception(store.ErrorMessage));
                }
                // From here on, each setting is preceded by its label string. The position of
                // every pair and the writer chosen for each value make up the file layout. Moving,
                // inserting or removing a pair, or switching a writer, changes what sits at every
                // later position in the file.
                store.WriteEString(StringTable.GetString(33267));
                store.WriteBool(userDataCopyValue);
                store.WriteEString(StringTable.GetString(33292));
                store.WriteBool(autoBackupValue);
                store.WriteEString(StringTable.GetString(33313));
                // Color settings go through WriteColor. The run of pairs from here on alternates a
                // label with one color value each.
                store.WriteColor(cellEvenBackValue);
                store.WriteEString(StringTable.GetString(33338));
                store.WriteColor(cellEvenTextValue);
                store.WriteEString(StringTable.GetString(33363));
                store.WriteColor(cellGridValue);
                store.WriteEString(StringTable.GetString(33380));
                store.WriteColor(cellHeaderBackValue);
                store.WriteEString(StringTable.GetString(33409));
                store.WriteColor(cellHeaderTextValue);
                store.WriteEString(StringTable.GetString(33438));
                store.WriteColor(cellHiBackValue);
                store.WriteEString(StringTable.GetString(33459));
                store.WriteColor(cellHiBackRoValue);
                store.WriteEString(StringTable.GetString(33484));
                store.WriteColor(cellHiTextValue);
                store.WriteEString(StringTable.GetString(33505));
                store.WriteColor(cellHiTextRoValue);
                store.WriteEString(StringTable.GetString(33530));
                store.WriteColor(cellMatchTextValue);
                store.WriteEString(StringTable.GetString(33557));
                store.WriteColor(cellMatchBackValue);
                store.WriteEString(StringTable.GetString(33584));
                store.WriteColor(colorIETFace);
                store.WriteEString(StringTable.GetString(33611));
                store.WriteColor(colorIETRequired);
                store.WriteEString(StringTable.GetString(33638));
                store.WriteColor(colorRequireList);
                store.WriteEString(StringTable.GetString(33665));
                store.WriteColor(colorIETOptional);
                store.WriteEString(StringTable.GetString(33692));
                store.WriteColor(colorIETAlert);
                store.WriteEString(StringTable.GetString(33719));
                store.WriteColor(colorIETError);
                store.WriteEString(StringTable.GetString(33746));
                store.WriteColor(qstatsColorText);
                store.WriteEString(StringTable.GetString(33773));
                store.WriteColor(qstatsColorLabel);
                store.WriteEString(StringTable.GetString(33800));
                store.WriteColor(qstatsColorCatalog);
                store.WriteEString(StringTable.GetString(33827));
                store.WriteColor(qstatsColorAttributes);
                store.WriteEString(StringTable.GetString(33854));
                store.WriteColor(qstatsColorGCGrade);
                store.WriteEString(StringTable.GetString(33881));
                store.WriteColor(qstatsColorPrices);
                store.WriteEString(StringTable.GetString(33908));
                store.WriteColor(qvImageBackValue);
                store.WriteEString(StringTable.GetString(33931));
                store.WriteColor(cellMarkedBackValue);
                store.WriteEString(StringTable.GetString(33960));
                store.WriteColor(cellMarkedTextValue);
                store.WriteEString(StringTable.GetString(33989));
                store.WriteColor(cellOddBackValue);
                store.WriteEString(StringTable.GetString(34012));
                store.WriteColor(cellOddTextValue);
                store.WriteEString(StringTable.GetString(34035));
                // The ClipSaveFormat value is written with WritePString, while the label before it
                // uses WriteEString; the two string writers are not interchangeable for a given
                // entry.
                store.WritePString(clipSaveFormatValue);
                store.WriteEString(StringTable.GetString(34064));
                // commentLevelValue and tipCounterValue are stored with WriteInteger, unlike the
                // bool and color entries before them.
                store.WriteInteger(commentLevelValue);
                store.WriteEString(StringTable.GetString(34089));
                store.WriteInteger(tipCounterValue);
                store.WriteEString(StringTable.GetString(34110));
                // The path and folder settings in this stretch are written with WritePString.
                // Several other string settings further down use WriteEString instead.
                store.WritePString(srsBinPathValue);
                store.WriteEString(StringTable.GetString(34131));
                store.WritePString(srsCtrlPathValue);
                store.WriteEString(StringTable.GetString(34154));
                store.WritePString(eziPathValue);
                store.WriteEString(StringTable.GetString(34169));
                store.WritePString(linkPathValue);
                store.WriteEString(StringTable.GetString(34186));
                store.WritePString(altImgFdcValue);
                store.WriteEString(StringTable.GetString(34205));
                store.WritePString(altImgPnbValue);
                store.WriteEString(StringTable.GetString(34224));
                store.WritePString(altImgPncValue);
                store.WriteEString(StringTable.GetString(34243));
                store.WritePString(urlDirValue);
                store.WriteEString(StringTable.GetString(34256));
                store.WritePString(dateInputValue);
                store.WriteEString(StringTable.GetString(34275));
                store.WritePString(datePatternValue);
                store.WriteEString(StringTable.GetString(34298));
                store.WriteColor(diffBackValue);
                store.WriteEString(StringTable.GetString(34315));
                store.WriteColor(diffForeValue);
                store.WriteEString(StringTable.GetString(34332));
                store.WriteBool(diffShowValue);
                store.WriteEString(StringTable.GetString(34349));
                store.WritePString(dirAltImageValue);
                store.WriteEString(StringTable.GetString(34372));
                store.WritePString(cdImageFolder);
                store.WriteEString(StringTable.GetString(34383));
                store.WritePString(dirCustomImageValue);
                store.WriteEString(StringTable.GetString(34412));
                store.WritePString(dirHdImageValue);
                store.WriteEString(StringTable.GetString(34433));
                store.WriteColor(colorSelectedText);
                store.WriteEString(StringTable.GetString(34460));
                store.WriteColor(colorSelected);
                store.WriteEString(StringTable.GetString(34487));
                // highValueMinValue is the only value in this method written with WriteDecimal.
                store.WriteDecimal(highValueMinValue);
                store.WriteEString(StringTable.GetString(34512));
                store.WriteBool(highValueUseValue);
                store.WriteEString(StringTable.GetString(34537));
                store.WriteColor(imageBackValue);
                store.WriteEString(StringTable.GetString(34556));
                store.WriteBool(imageExpandValue);
                store.WriteEString(StringTable.GetString(34579));
                store.WriteBool(imgAspectValue);
                store.WriteEString(StringTable.GetString(34598));
                store.WriteBool(autoSizeIcValue);
                {
                    store.WriteEString(StringTable.GetString(34619));
                    // These settings are stored as the text that ToString returns, not as a
                    // number. If they are enum values, renaming a member changes the stored text,
                    // while reordering members does not.
                    store.WritePString(imageModeValue.ToString());
                    store.WriteEString(StringTable.GetString(34638));
                    store.WritePString(listSortMode.ToString());
                    store.WriteEString(StringTable.GetString(34655));
                    store.WritePString(lookupMode.ToString());
                }
                store.WriteEString(StringTable.GetString(34680));
                store.WriteInteger(maxListSizeValue);
                store.WriteEString(StringTable.GetString(34703));
                store.WriteBool(quickPlValue);
                store.WriteEString(StringTable.GetString(34718));
                store.WriteBool(smartMouseValue);
                store.WriteEString(StringTable.GetString(34739));
                store.WriteBool(stepDupsValue);
                store.WriteEString(StringTable.GetString(34756));
                store.WritePString(stepMethod.ToString());
                store.WriteEString(StringTable.GetString(34777));
                store.WritePString(thumbMode.ToString());
                store.WriteEString(StringTable.GetString(34794));
                store.WriteInteger(tvAlphaValue);
                store.WriteEString(StringTable.GetString(34809));
                store.WriteColor(tvBackValue);
                store.WriteEString(StringTable.GetString(34822));
                store.WriteColor(tvBorderValue);
                store.WriteEString(StringTable.GetString(34839));
                store.WriteInteger(tvColsValue);
                store.WriteEString(StringTable.GetString(34852));
                store.WriteBool(tvExpandValue);
                store.WriteEString(StringTable.GetString(34869));
                // The font settings tvFontValue, mfGridValue and mfTextValue go through WriteFont.
                // Each is followed by a separate pair, so the bool flags mfGrid8Value and
                // mfText8Value come two pairs later.
                store.WriteFont(tvFontValue);
                store.WriteEString(StringTable.GetString(34882));
                store.WriteFont(mfGridValue);
                store.WriteEString(StringTable.GetString(34895));
                store.WriteFont(mfTextValue);
                store.WriteEString(StringTable.GetString(34908));
                store.WriteBool(mfGrid8Value);
                store.WriteEString(StringTable.GetString(34923));
                store.WriteBool(mfText8Value);
                store.WriteEString(StringTable.GetString(34938));
                store.WriteBool(tvGridLinesValue);
                store.WriteEString(StringTable.GetString(34961));
                store.WriteColor(tvLabelBCustValue);
                store.WriteEString(StringTable.GetString(34986));
                store.WriteColor(tvLabelBNormValue);
                store.WriteEString(StringTable.GetString(35011));
                store.WriteColor(tvLabelBUserValue);
                store.WriteEString(StringTable.GetString(35036));
                store.WriteBool(tvLabelsValue);
                store.WriteEString(StringTable.GetString(35053));
                store.WriteColor(tvLabelTextValue);
                store.WriteEString(StringTable.GetString(35076));
                store.WritePString(tvQualityValue.ToString());
                store.WriteEString(StringTable.GetString(35095));
                store.WriteInteger(tvRowsValue);
                store.WriteEString(StringTable.GetString(35108));
                store.WriteColor(tvSelectorValue);
                store.WriteEString(StringTable.GetString(35129));
                // tvImageType is cast to byte and stored in one byte. In the default unchecked
                // context, an underlying value above 255 keeps only its low eight bits, so 300
                // would be stored as 44.
                store.WriteByte((byte)tvImageType);
                store.WriteEString(StringTable.GetString(35142));
                store.WriteInteger(tvmColsValue);
                store.WriteEString(StringTable.GetString(35157));
                store.WriteInteger(tvmRowsValue);
                store.WriteEString(StringTable.GetString(35172));
                store.WritePString(imageViewSet.ToString());
                store.WriteEString(StringTable.GetString(35187));
                store.WritePString(imageViewType.ToString());
                store.WriteEString(StringTable.GetString(35204));
                store.WriteInteger(qvImageCountValue);
                store.WriteEString(StringTable.GetString(35229));
                // The count is written before the elements, so the number of bytes that follow can
                // be known. An empty list writes 0 and no element bytes, and the next label
                // follows right away.
                store.WriteInteger(attrCopies.Count);
                for (int i = 0; i < attrCopies.Count; i++)
                {
                    // Each element is converted to int and then to byte, so it occupies exactly
                    // one byte. The default unchecked conversion keeps only the low eight bits, so
                    // an element whose int value is 256 is stored as 0.
                    store.WriteByte((byte)(int)attrCopies[i]);
                }
                store.WriteEString(StringTable.GetString(35256));
                store.WriteColor(cellCursorBackValue);
                store.WriteEString(StringTable.GetString(35285));
                store.WriteColor(cellCursorTextValue);
                store.WriteEString(StringTable.GetString(35314));
                store.WriteColor(hintBackValue);
                store.WriteEString(StringTable.GetString(35331));
                store.WriteColor(hintTextValue);
                store.WriteEString(StringTable.GetString(35348));
                // cellImageQualityValue is stored as ToString text, while cellImageSizeValue two
                // pairs later is stored as an integer.
                store.WritePString(cellImageQualityValue.ToString());
                store.WriteEString(StringTable.GetString(35381));
                store.WriteColor(cellImageBackValue);
                store.WriteEString(StringTable.GetString(35408));
                store.WriteInteger(cellImageSizeValue);
                store.WriteEString(StringTable.GetString(35435));
                store.WriteBool(cacheEnableValue);
                store.WriteEString(StringTable.GetString(35458));
                store.WriteBool(cacheClearValue);
                store.WriteEString(StringTable.GetString(35479));
                store.WriteBool(showTipsValue);
                store.WriteEString(StringTable.GetString(35496));
                // zeroSuppression is stored as a single byte, as with tvImageType. Only the low
                // eight bits of its value reach the file.
                store.WriteByte((byte)zeroSuppression);
                store.WriteEString(StringTable.GetString(35525));
                store.WriteColor(invRecordBackValue);
                store.WriteEString(StringTable.GetString(35552));
                store.WriteColor(invRecordTextValue);
                store.WriteEString(StringTable.GetString(35579));
                store.WriteBool(shortRvValue);
                store.WriteEString(StringTable.GetString(35594));
                store.WriteBool(mixedFenmenixValue);
                store.WriteEString(StringTable.GetString(35615));
                store.WriteInteger(slideDelayValue);
                store.WriteEString(StringTable.GetString(35636));
                store.WriteBool(noWarnValue);
                store.WriteEString(StringTable.GetString(35649));
                store.WriteBool(altCatReportValue);
                store.WriteEString(StringTable.GetString(35674));
                store.WriteBool(dupSeqReportValue);
                store.WriteEString(StringTable.GetString(35699));
                store.WriteBool(searchReportValue);
                store.WriteEString(StringTable.GetString(35722));
                store.WriteBool(delInvSuppValue);
                store.WriteEString(StringTable.GetString(35743));
                store.WriteBool(memSortValue);
                store.WriteEString(StringTable.GetString(35758));
                store.WriteBool(countryLabelsValue);
                store.WriteEString(StringTable.GetString(35777));
                store.WriteBool(autoOpenValue);
                store.WriteEString(StringTable.GetString(35794));
                store.WriteBool(autoAddValue);
                store.WriteEString(StringTable.GetString(35809));
                store.WriteBool(qeSortValue);
                store.WriteEString(StringTable.GetString(35822));
                store.WriteBool(autoHideValue);
                store.WriteEString(StringTable.GetString(35839));
                store.WriteBool(imageSubValue);
                store.WriteEString(StringTable.GetString(35856));
                store.WriteBool(advFromToValue);
                store.WriteEString(StringTable.GetString(35875));
                store.WriteBool(printCollate);
                store.WriteEString(StringTable.GetString(35892));
                // navRepProfileValue is a string value written with WriteEString, the same writer
                // the labels use, rather than the WritePString used for the path settings above.
                store.WriteEString(navRepProfileValue);
                store.WriteEString(StringTable.GetString(35919));
                store.WriteInteger(cellHeightAdjValue);
                store.WriteEString(StringTable.GetString(35946));
                // compactLevelValue goes through WriteShort, so it takes a different stored width
                // from the WriteInteger values around it.
                store.WriteShort(compactLevelValue);
                store.WriteEString(StringTable.GetString(35971));
                store.WriteBool(netProfitSellValue);
                store.WriteEString(StringTable.GetString(35998));
                store.WriteBool(showCustomValue);
                store.WriteEString(StringTable.GetString(36019));
                store.WriteBool(disableTipsValue);
                store.WriteEString(StringTable.GetString(36042));
                store.WriteBool(showPslValue);
                store.WriteEString(StringTable.GetString(36057));
                store.WriteBool(showPwlValue);
                store.WriteEString(StringTable.GetString(36072));
                store.WriteBool(srsMainOnlyValue);
                store.WriteEString(StringTable.GetString(36095));
                store.WriteBool(srsPowerValue);
                store.WriteEString(StringTable.GetString(36112));
                store.WriteBool(blockLinksValue);
                store.WriteEString(StringTable.GetString(36133));
                store.WriteBool(ezBrowseImoValue);
                store.WriteEString(StringTable.GetString(36156));
                store.WriteBool(ezBrowseSmoValue);
                store.WriteEString(StringTable.GetString(36179));
                // aGenPathValue is written with WriteEString even though the earlier path settings
                // use WritePString.
                store.WriteEString(aGenPathValue);
                store.WriteEString(StringTable.GetString(36196));
                store.WriteBool(globalPrinterValue);
                store.WriteEString(StringTable.GetString(36223));
                store.WriteBool(autoColumnsValue);
                store.WriteEString(StringTable.GetString(36246));
                store.WriteBool(expandColumnsValue);
                store.WriteEString(StringTable.GetString(36273));
                store.WriteBool(vfOnlyValue);
                store.WriteEString(StringTable.GetString(36286));
                store.WriteBool(tabRefreshValue);
                store.WriteEString(StringTable.GetString(36307));
                // agexCat1Value, agexCat2Value, agexImageTypeValue and, a few pairs later,
                // orientationValue are each cast to byte. Each is stored in one byte with only the
                // low eight bits kept.
                store.WriteByte((byte)agexCat1Value);
                store.WriteEString(StringTable.GetString(36324));
                store.WriteByte((byte)agexCat2Value);
                store.WriteEString(StringTable.GetString(36341));
                store.WriteByte((byte)agexImageTypeValue);
                store.WriteEString(StringTable.GetString(36368));
                store.WriteEString(printerNameValue);
                store.WriteEString(StringTable.GetString(36391));
                store.WriteByte((byte)orientationValue);
                store.WriteEString(StringTable.GetString(36414));
                // The page size is split into four separate pairs: name, width, height and kind.
                // Each part has its own label, so they are stored and positioned independently.
                store.WriteEString(printerPageSizeValue.Name);
                store.WriteEString(StringTable.GetString(36429));
                store.WriteInteger(printerPageSizeValue.Width);
                store.WriteEString(StringTable.GetString(36446));
                store.WriteInteger(printerPageSizeValue.Height);
                store.WriteEString(StringTable.GetString(36465));
                // Kind is cast to int and stored as a number. This differs from the settings above
                // that are stored as ToString text.
                store.WriteInteger((int)printerPageSizeValue.Kind);
                store.WriteEString(StringTable.GetString(36480));
                // The margins are written with WriteDouble, while highValueMinValue earlier uses
                // WriteDecimal; the stored width and format follow the writer used.
                store.WriteDouble(marginBottomValue);
                store.WriteEString(StringTable.GetString(36505));
                store.WriteDouble(footerMargin);
                store.WriteEString(StringTable.GetString(36530));
                store.WriteDouble(headerMargin);
                store.WriteEString(StringTable.GetString(36555));
                store.WriteDouble(marginLeftValue);
                store.WriteEString(StringTable.GetString(36576));
                store.WriteDouble(marginRightValue);
                store.WriteEString(StringTable.GetString(36599));
                store.WriteDouble(marginTopValue);
                store.WriteEString(StringTable.GetString(36618));
                // lcQStatsValue, lcReportValue, lcSearchValue and, further down,
                // gradeSortColumnValue and gradeSortTypeValue are cast to int before WriteInteger.
                // They are stored by numeric value rather than by name.
                store.WriteInteger((int)lcQStatsValue);
                store.WriteEString(StringTable.GetString(36635));
                store.WriteInteger((int)lcReportValue);
                store.WriteEString(StringTable.GetString(36652));
                store.WriteInteger((int)lcSearchValue);
                store.WriteEString(StringTable.GetString(36669));
                store.WriteBool(gradeSortAscValue);
                store.WriteEString(StringTable.GetString(36694));
                store.WriteBool(multiSaveValue);
                store.WriteEString(StringTable.GetString(36713));
                store.WriteInteger((int)gradeSortColumnValue);
                store.WriteEString(StringTable.GetString(36744));
                store.WriteInteger((int)gradeSortTypeValue);
                store.WriteEString(StringTable.GetString(36771));
                store.WriteBool(keepUpdatesValue);
                store.WriteEString(StringTable.GetString(36794));
                store.WriteBool(confirmDelete);
                store.WriteEString(StringTable.GetString(36823));
                store.WriteBool(fpbDupCopyValue);
                store.WriteEString(StringTable.GetString(36844));
                store.WriteBool(fullFdcDoiValue);
                store.WriteEString(StringTable.GetString(36865));
                store.WriteBool(disableCd);
                store.WriteEString(StringTable.GetString(36886));
                // nRows, nCols, cfmCurrencyValue, spaceV, nHoriz, nVert, nWide and nHigh are each
                // written with WriteEString directly, as one string per pair.
                store.WriteEString(nRows);
                store.WriteEString(StringTable.GetString(36901));
                store.WriteEString(nCols);
                store.WriteEString(StringTable.GetString(36924));
                store.WriteEString(cfmCurrencyValue);
                store.WriteEString(StringTable.GetString(36947));
                store.WriteEString(spaceV);
                store.WriteEString(StringTable.GetString(36962));
                store.WriteEString(nHoriz);
                store.WriteEString(StringTable.GetString(36981));
                store.WriteEString(nVert);
                store.WriteEString(StringTable.GetString(36994));
                store.WriteEString(nWide);
                store.WriteEString(StringTable.GetString(37009));
                store.WriteEString(nHigh);
                store.WriteEString(StringTable.GetString(37026));
                // The recent-items count is written as MAX_RECENT_FILES, not taken from the arrays.
                // recentFileNames and recentFileDescriptions must each hold at least that many entries,
                // otherwise indexing throws and the save reports failure with a partly written
                // store.
                store.WriteInteger(AppSettings.MAX_RECENT_FILES);
                for (int i = 0; i < AppSettings.MAX_RECENT_FILES; i++)
                {
                    // Each recent-file entry writes its name and then its description, so the
                    // pairs interleave after the count. If MAX_RECENT_FILES were 3, the order
                    // would be name 0, description 0, name 1, description 1, name 2, description
                    // 2: six strings in all.
                    store.WriteEString(recentFileNames[i]);
                    store.WriteEString(recentFileDescriptions[i]);
                }
                store.WriteEString(StringTable.GetString(37049));
                // As with attrCopies, the count of floatWindows comes first and each element
                // follows as one byte. An empty list writes only the 0.
                store.WriteInteger(floatWindows.Count);
                for (int i = 0; i < floatWindows.Count; i++)
                {
                    // Each floatWindows element is cast to int and then to byte. Only the low
                    // eight bits of its value are stored.
                    store.WriteByte((byte)(int)floatWindows[i]);
                }
                // The store ends with this label and no value after it. Moving the floatWindows
                // pair after it would leave that list unterminated.
                store.WriteEString(StringTable.GetString(37068));
            }
            catch (System.Exception ex)
            {
                // Only the exception's Message is kept. The exception itself is not rethrown, so
                // callers see the failure through the false result and lastErrorMessage.
                lastErrorMessage = ex.Message;
                result = false;
            }
            // Close runs after the try block whether it finished or was caught. A failed save
            // still closes the store, holding whatever entries were written before the exception.
            store.Close();
            // true means every entry was written. false means the store was closed after a partial
            // write or a failed Create, with the reason in lastErrorMessage.
            return result;
        }
    }
}
