/*
 * Reads a settings file as a flat run of tag and value pairs and copies each value into a field of
 * AppSettings. LoadSettings creates a DataStore in configuration mode and opens it. It then loops,
 * reading a tag string and letting the matching switch section read exactly one value with the
 * method for its type: bool, colour, string, integer, short, decimal, double, byte, font or a
 * counted list. An empty tag ends the loop. A missing file counts as success with no field
 * changed. A failed open or an unknown tag is caught, its message is kept in lastErrorMessage and
 * false is returned, while fields read before the failure keep their new values.
 */
using System;
using System.Data;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Xml.Xsl;
using System.Data.SqlServerCe;

namespace SyvoTo
{
    public partial class AppSettings
    {        
        /// <summary>
        /// Returns true when the file is absent, or when every tag up to the ending empty tag was
        /// recognised and read. Returns false after any exception, with the reason in
        /// lastErrorMessage. Tags may come in any order, and a tag may appear more than once. Each
        /// case simply assigns, so a later occurrence overwrites the value set by an earlier one.
        /// </summary>
        public bool LoadSettings(String fileName)
        {

            // The reader is created before the file-existence check, so it exists on the
            // early-return path too, where it is neither opened nor closed.
            DataStore reader = new DataStore(fileName, DataStore.StorageType.Configuration);
            // This setup call runs before Open and is made whether or not the file exists.
            reader.SetVec(pnbSum, pncSum, false);

            String tagID;
            // result starts true and is set to false only in the catch block, so the normal exit
            // through the empty tag reports success.
            bool result = true;
            // Cleared first so that a successful load does not leave behind the message from an
            // earlier failed call.
            lastErrorMessage = "";
            try
            {
                // Checked before Open so that a first run with no file is not reported as an open
                // failure; every field keeps the value it held before the call.
                if (!File.Exists(fileName))
                {
                    // If this is the first time, then return 'true' for success, 
                    // since there aren't config settings to read... this should be using defaults.
                    return true;
                }

                // Turning a failed Open into an exception sends it through the same catch as parse
                // errors, so the caller gets reader.ErrorMessage in lastErrorMessage and a false
                // result.
                if (!reader.Open())
                {
                    throw new Exception(reader.ErrorMessage);
                }

                // i and x are declared outside the switch because several cases use them as loop
                // counters or scratch values; x also receives integers that are read and then
                // ignored.
                int i;
                // done is set only by the empty-tag case; the only other way out of the loop is an
                // exception.
                bool done = false;
                int x;
                // There is no fixed count of entries. The loop runs until the empty-tag case sets
                // done, or until a read or the default case throws.
                while (!done)
                {
                    // Each pass reads one tag and then, inside the matching case, exactly one
                    // value. The stream has no lengths or separators between entries. A case that
                    // read a different type or amount than was stored would leave the next tag
                    // being read from the middle of a value.
                    tagID = reader.ReadEString();
                    // Sections are tested in order. Constant labels compare the tag directly.
                    // Guarded sections compare it with a text fetched from Embedded.StringTable,
                    // and that lookup is repeated each time the section is tested. Both
                    // comparisons are ordinal and case-sensitive, so a tag that differs only in
                    // letter case falls to the default and fails the load.
                    switch (tagID)
                    {
                        // The value is read and discarded. The tag is still accepted in files, and
                        // reading its value keeps the stream in step for the next tag. The same
                        // holds for every other case that calls a read method without storing the
                        // result.
                        case "AttrEDITFormatVR": reader.ReadBool(); break;
                        // The tag strings are the keys as stored in the file, and the field on the
                        // left of each assignment is where that value lands. Renaming a tag string
                        // here makes files that hold the old key fail with the
                        // unrecognised-parameter error.
                        case "AttrEDITFormatMS": autoBackupValue = reader.ReadBool(); break;
                        case "AttrEDITNegative": userDataCopyValue = reader.ReadBool(); break;
                        // Each tag in this run carries one colour, read with ReadColor and stored
                        // in its own field.
                        case "AttrEDITFontColor": cellEvenBackValue = reader.ReadColor(); break;
                        case "AttrEDITBackColor": cellEvenTextValue = reader.ReadColor(); break;
                        case "AttrEDITMintColor": cellGridValue = reader.ReadColor(); break;
                        case "AttrEDITCancColor": cellHeaderBackValue = reader.ReadColor(); break;
                        case "AttrEDITThinColor": cellHeaderTextValue = reader.ReadColor(); break;
                        case "AttrEDITMintCColor": cellHiBackValue = reader.ReadColor(); break;
                        case "AttrEDITCataCColor": cellHiBackRoValue = reader.ReadColor(); break;
                        case "AttrEDITThinCColor": cellHiTextValue = reader.ReadColor(); break;
                        case "AttrEDIT_Fenmenix": cellHiTextRoValue = reader.ReadColor(); break;
                        case "AttrEDIT_Minkus": cellMarkedBackValue = reader.ReadColor(); break;
                        case "AttrEDIT_Fraser": cellMarkedTextValue = reader.ReadColor(); break;
                        case "AttrEDIT_Showik": cellOddBackValue = reader.ReadColor(); break;
                        case "AttrEDIT_Sanabria": cellOddTextValue = reader.ReadColor(); break;
                        // String settings in this run are read with ReadPString and replace the
                        // field's previous text outright.
                        case "AttrEDIT_AltCat1_Name": clipSaveFormatValue = reader.ReadPString(); break;
                        case "AttrEDIT_AltCat2_Name": srsBinPathValue = reader.ReadPString(); break;
                        case "AttrEDIT_AltCat3_Name": altImgPncValue = reader.ReadPString(); break;
                        case "AttrEDIT_AltCat4_Name": urlDirValue = reader.ReadPString(); break;
                        case "AttrEDIT_UserCat1_Name": altImgPnbValue = reader.ReadPString(); break;
                        case "AttrEDIT_UserCat2_Name": altImgFdcValue = reader.ReadPString(); break;
                        case "AttrEDIT_UserCat3_Name": srsCtrlPathValue = reader.ReadPString(); break;
                        case "AttrEDIT_UserCat4_Name": eziPathValue = reader.ReadPString(); break;
                        // This tag's text is taken from Embedded.StringTable at the given index
                        // rather than written inline, and the tag matches only when it equals that
                        // text exactly.
                        case string _ when tagID == Embedded.StringTable.GetString(34169): linkPathValue = reader.ReadPString(); break;
                        // Integers are read with ReadInteger and stored without a range check, so
                        // whatever number was stored becomes the field's value.
                        case "AttrEDITFlush": commentLevelValue = reader.ReadInteger(); break;
                        case "AttrEDITMulti": reader.ReadInteger(); break;
                        case "AttrEDITRemoved": tipCounterValue = reader.ReadInteger(); break;
                        // The decimal is read only to move past it; no field receives it.
                        case "AttrEDITZDecimals": reader.ReadDecimal(); break;
                        // Assigning to the discard makes the skip explicit: the string is read and
                        // dropped.
                        case "AttrEDITZeroSupress": _ = reader.ReadPString(); break;
                        case "AttrEDITPriceExportPath": dateInputValue = reader.ReadPString(); break;
                        case "AttrEDITPriceExportHead": datePatternValue = reader.ReadPString(); break;
                        case "AttrEDIT_Interceptor_Color": diffBackValue = reader.ReadColor(); break;
                        case "AttrEDIT_Mercury_Color": diffForeValue = reader.ReadColor(); break;
                        case "AttrEDIT_DrawToThumb": diffShowValue = reader.ReadBool(); break;
                        case "AttrEDIT_PriceSource": dirAltImageValue = reader.ReadPString(); break;
                        case "AttrEDIT_FDCArial_AcquirePath": cdImageFolder = reader.ReadPString(); break;
                        case "AttrEDIT_FDCArial_FinalPath": dirCustomImageValue = reader.ReadPString(); break;
                        case "AttrEDIT_FDCArial_ImagesFilters": dirHdImageValue = reader.ReadPString(); break;
                        case "AttrEDIT_FTWBox_Color": colorSelectedText = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35594): mixedFenmenixValue = reader.ReadBool(); break;
                        case "AttrEDIT_SAppBox_Color": colorSelected = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(34487): highValueMinValue = reader.ReadDecimal(); break;
                        // The AttrIMG tags fill fields of different types, an integer here and a
                        // bool on the next line, so each read call follows its field's type, not
                        // the tag prefix.
                        case "AttrIMGFullQuality": slideDelayValue = reader.ReadInteger(); break;
                        case "AttrIMGAllowNonRectangular": highValueUseValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(34537): imageBackValue = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(34556): imageExpandValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(34579): imgAspectValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(34598): autoSizeIcValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35579): shortRvValue = reader.ReadBool(); break;
                        // Any text that matches none of the names below leaves imageModeValue
                        // unchanged. A stored "Low" is mapped to NearestNeighbor rather than to
                        // Low. The same pattern is used for the CellImageQuality and TVQuality
                        // modes below.
                        case "AttrIMGInterpolationMode":
                            {
                                // The braces around this section give x1 its own scope. All
                                // sections of a switch share one declaration space, so without the
                                // braces the x1 declarations in the other mode sections would
                                // clash with this one.
                                String x1 = reader.ReadPString();
                                // Each if compares the whole string, so at most one of these names
                                // can match. There is no else chain, and when nothing matches no
                                // assignment runs. For example, a stored "High" matches only the
                                // third test and sets High, not HighQualityBicubic.
                                if (x1.Equals(InterpolationMode.Bicubic.ToString()))
                                    imageModeValue = InterpolationMode.Bicubic;
                                if (x1.Equals(InterpolationMode.Bilinear.ToString()))
                                    imageModeValue = InterpolationMode.Bilinear;
                                if (x1.Equals(InterpolationMode.High.ToString()))
                                    imageModeValue = InterpolationMode.High;
                                if (x1.Equals(InterpolationMode.HighQualityBicubic.ToString()))
                                    imageModeValue = InterpolationMode.HighQualityBicubic;
                                if (x1.Equals(InterpolationMode.HighQualityBilinear.ToString()))
                                    imageModeValue = InterpolationMode.HighQualityBilinear;
                                if (x1.Equals(InterpolationMode.Low.ToString()))
                                    imageModeValue = InterpolationMode.NearestNeighbor;
                                break;
                            }
                        // Same mapping as the ImageMode entry above, applied to
                        // cellImageQualityValue. An unmatched name leaves the current value in place.
                        case "AttrPRTInterpolationMode":
                            {
                                // These six tests are independent ifs over distinct names, so
                                // their order does not change the result.
                                String x1 = reader.ReadPString();
                                if (x1.Equals(InterpolationMode.Bicubic.ToString()))
                                    cellImageQualityValue = InterpolationMode.Bicubic;
                                if (x1.Equals(InterpolationMode.Bilinear.ToString()))
                                    cellImageQualityValue = InterpolationMode.Bilinear;
                                if (x1.Equals(InterpolationMode.High.ToString()))
                                    cellImageQualityValue = InterpolationMode.High;
                                if (x1.Equals(InterpolationMode.HighQualityBicubic.ToString()))
                                    cellImageQualityValue = InterpolationMode.HighQualityBicubic;
                                if (x1.Equals(InterpolationMode.HighQualityBilinear.ToString()))
                                    cellImageQualityValue = InterpolationMode.HighQualityBilinear;
                                if (x1.Equals(InterpolationMode.Low.ToString()))
                                    cellImageQualityValue = InterpolationMode.NearestNeighbor;
                                break;
                            }
                        // Back to simple entries, where each line reads the single value for its
                        // tag and stores it.
                        case "AttrPRTThumb": imageSubValue = reader.ReadBool(); break;
                        // This string value is read with ReadEString, the method used for tags,
                        // rather than ReadPString as most string settings here use. Each tag's
                        // read method has to match the form its value was stored in, or later tags
                        // go out of step.
                        case "AttrPRTTVButtons": aGenPathValue = reader.ReadEString(); break;
                        case "AttrPRTFront": showCustomValue = reader.ReadBool(); break;
                        case "AttrPRTBack": disableTipsValue = reader.ReadBool(); break;
                        case "AttrPRTData": showPslValue = reader.ReadBool(); break;
                        case "AttrPRTHeader": showPwlValue = reader.ReadBool(); break;
                        case "AttrPRTLabels": reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35971): netProfitSellValue = reader.ReadBool(); break;
                        // This is the only ReadShort in the method, and the field receives a
                        // short, not an int.
                        case "AttrPRTScanDec": compactLevelValue = reader.ReadShort(); break;
                        case "AttrPRTSalesDec": cellHeightAdjValue = reader.ReadInteger(); break;
                        case "AttrPRTAll": autoHideValue = reader.ReadBool(); break;
                        case "TVBackColor": cellImageBackValue = reader.ReadColor(); break;
                        case "TVFlush": cellImageSizeValue = reader.ReadInteger(); break;
                        case "TVLockDefault": cacheEnableValue = reader.ReadBool(); break;
                        // The byte is cast straight to the enum with no check that it names a
                        // defined member. A stored 9, for example, becomes
                        // (Constants.ZeroSupress)9 whether or not such a member exists.
                        case "TVZeroSupress": zeroSuppression = (Constants.ZeroSupress)reader.ReadByte(); break;
                        case "TVFontMin": showTipsValue = reader.ReadBool(); break;
                        case "TVFauxCursor": cacheClearValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35875): printCollate = reader.ReadBool(); break;
                        case "TVSortMode":
                            {
                                // Unlike the interpolation modes, this tag has a fallback. Any
                                // text other than the exact Alpha name sets MRU, including an
                                // empty string or "alpha" in lower case.
                                String x1 = reader.ReadPString();
                                if (x1.Equals(Constants.ListSortMode.Alpha.ToString()))
                                    listSortMode = Constants.ListSortMode.Alpha;
                                else
                                    listSortMode = Constants.ListSortMode.MRU;
                                break;
                            }
                        case "TVButtonFormat":
                            {
                                // Nine names are tested as separate ifs. Any text outside that
                                // list leaves lookupMode as it was.
                                String x1 = reader.ReadPString();
                                if (x1.Equals(Stamp.LookupType.AltCat1.ToString()))
                                    lookupMode = Stamp.LookupType.AltCat1;
                                if (x1.Equals(Stamp.LookupType.AltCat2.ToString()))
                                    lookupMode = Stamp.LookupType.AltCat2;
                                if (x1.Equals(Stamp.LookupType.AltCat3.ToString()))
                                    lookupMode = Stamp.LookupType.AltCat3;
                                if (x1.Equals(Stamp.LookupType.AltCat4.ToString()))
                                    lookupMode = Stamp.LookupType.AltCat4;
                                if (x1.Equals(Stamp.LookupType.Minkus.ToString()))
                                    lookupMode = Stamp.LookupType.Minkus;
                                if (x1.Equals(Stamp.LookupType.UserCat1.ToString()))
                                    lookupMode = Stamp.LookupType.UserCat1;
                                if (x1.Equals(Stamp.LookupType.UserCat2.ToString()))
                                    lookupMode = Stamp.LookupType.UserCat2;
                                if (x1.Equals(Stamp.LookupType.UserCat3.ToString()))
                                    lookupMode = Stamp.LookupType.UserCat3;
                                if (x1.Equals(Stamp.LookupType.UserCat4.ToString()))
                                    lookupMode = Stamp.LookupType.UserCat4;
                                break;
                            }
                        case "TVPageSize": maxListSizeValue = reader.ReadInteger(); break;
                        // The FDC bools that follow are independent flags, and each tag sets only
                        // its own field.
                        case "FDFullValueImages": quickPlValue = reader.ReadBool(); break;
                        case "FDCIncludeComments": delInvSuppValue = reader.ReadBool(); break;
                        case "FDCSpace": altCatReportValue = reader.ReadBool(); break;
                        case "FDCSurcharge": dupSeqReportValue = reader.ReadBool(); break;
                        case "FDCCatV": countryLabelsValue = reader.ReadBool(); break;
                        case "FDCNoStep": searchReportValue = reader.ReadBool(); break;
                        case "FDCStandardOnly": noWarnValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(34718): smartMouseValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35856): advFromToValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(34739): stepDupsValue = reader.ReadBool(); break;
                        case "FDCStepMethod":
                            {
                                // Twelve StepMethod names are tested as separate ifs; an unmatched
                                // value keeps the current stepMethod.
                                String x1 = reader.ReadPString();
                                if (x1.Equals(Constants.StepMethod.AltCat1.ToString()))
                                    stepMethod = Constants.StepMethod.AltCat1;
                                if (x1.Equals(Constants.StepMethod.AltCat2.ToString()))
                                    stepMethod = Constants.StepMethod.AltCat2;
                                if (x1.Equals(Constants.StepMethod.AltCat3.ToString()))
                                    stepMethod = Constants.StepMethod.AltCat3;
                                if (x1.Equals(Constants.StepMethod.AltCat4.ToString()))
                                    stepMethod = Constants.StepMethod.AltCat4;
                                if (x1.Equals(Constants.StepMethod.Inventoried.ToString()))
                                    stepMethod = Constants.StepMethod.Inventoried;
                                if (x1.Equals(Constants.StepMethod.Minkus.ToString()))
                                    stepMethod = Constants.StepMethod.Minkus;
                                if (x1.Equals(Constants.StepMethod.Fenmenix.ToString()))
                                    stepMethod = Constants.StepMethod.Fenmenix;
                                if (x1.Equals(Constants.StepMethod.Supplied.ToString()))
                                    stepMethod = Constants.StepMethod.Supplied;
                                if (x1.Equals(Constants.StepMethod.UserCat1.ToString()))
                                    stepMethod = Constants.StepMethod.UserCat1;
                                if (x1.Equals(Constants.StepMethod.UserCat2.ToString()))
                                    stepMethod = Constants.StepMethod.UserCat2;
                                if (x1.Equals(Constants.StepMethod.UserCat3.ToString()))
                                    stepMethod = Constants.StepMethod.UserCat3;
                                if (x1.Equals(Constants.StepMethod.UserCat4.ToString()))
                                    stepMethod = Constants.StepMethod.UserCat4;

                                break;
                            }
                        case "FDCThumbMode":
                            {
                                // Ten ThumbMode names are tested the same way; with no match,
                                // thumbMode is left unchanged.
                                String x1 = reader.ReadPString();
                                if (x1.Equals(Constants.ThumbMode.AltCat1.ToString()))
                                    thumbMode = Constants.ThumbMode.AltCat1;
                                if (x1.Equals(Constants.ThumbMode.AltCat2.ToString()))
                                    thumbMode = Constants.ThumbMode.AltCat2;
                                if (x1.Equals(Constants.ThumbMode.AltCat3.ToString()))
                                    thumbMode = Constants.ThumbMode.AltCat3;
                                if (x1.Equals(Constants.ThumbMode.AltCat4.ToString()))
                                    thumbMode = Constants.ThumbMode.AltCat4;
                                if (x1.Equals(Constants.ThumbMode.Minkus.ToString()))
                                    thumbMode = Constants.ThumbMode.Minkus;
                                if (x1.Equals(Constants.ThumbMode.Fenmenix.ToString()))
                                    thumbMode = Constants.ThumbMode.Fenmenix;
                                if (x1.Equals(Constants.ThumbMode.UserCat1.ToString()))
                                    thumbMode = Constants.ThumbMode.UserCat1;
                                if (x1.Equals(Constants.ThumbMode.UserCat2.ToString()))
                                    thumbMode = Constants.ThumbMode.UserCat2;
                                if (x1.Equals(Constants.ThumbMode.UserCat3.ToString()))
                                    thumbMode = Constants.ThumbMode.UserCat3;
                                if (x1.Equals(Constants.ThumbMode.UserCat4.ToString()))
                                    thumbMode = Constants.ThumbMode.UserCat4;
                                break;
                            }
                        // Integer and colour settings follow, each a single read and store.
                        case "FDCLevel": tvAlphaValue = reader.ReadInteger(); break;
                        case "FDCColorFlush": tvBackValue = reader.ReadColor(); break;
                        case "FDCColorHilite": tvBorderValue = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(34839): tvColsValue = reader.ReadInteger(); break;
                        case "FDCTransparnetFluorcents": reader.ReadPString(); break; // DEAD!
                        case "FDCListTotals": tvExpandValue = reader.ReadBool(); break;
                        // Fonts are read whole with ReadFont and assigned, replacing the object
                        // the field held before.
                        case "FDCFontTVImages": TVFont = reader.ReadFont(); break;
                        case "FDCFontTVLabels": mfGridValue = reader.ReadFont(); break;
                        case "FDCFontTVText": mfTextValue = reader.ReadFont(); break;
                        case "FDCSheetTVImages": mfGrid8Value = reader.ReadBool(); break;
                        case "FDCSheetTVLabels": mfText8Value = reader.ReadBool(); break;
                        case "FDCSheetTVTexts": tvGridLinesValue = reader.ReadBool(); break;
                        case "FDCColorTVImages": tvLabelBCustValue = reader.ReadColor(); break;
                        case "FDCColorTVLabels": tvLabelBNormValue = reader.ReadColor(); break;
                        case "FDCColorTVText": tvLabelBUserValue = reader.ReadColor(); break;
                        case "FDCHideAltMarks": tvLabelsValue = reader.ReadBool(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35053): tvLabelTextValue = reader.ReadColor(); break;
                        // Uses the same mapping as the ImageMode entry, including
                        // Low becoming NearestNeighbor. An unmatched name keeps the current
                        // tvQualityValue.
                        case "FDCTVInterpolationMode":
                            {
                                String x1 = reader.ReadPString();
                                if (x1.Equals(InterpolationMode.Bicubic.ToString()))
                                    tvQualityValue = InterpolationMode.Bicubic;
                                if (x1.Equals(InterpolationMode.Bilinear.ToString()))
                                    tvQualityValue = InterpolationMode.Bilinear;
                                if (x1.Equals(InterpolationMode.High.ToString()))
                                    tvQualityValue = InterpolationMode.High;
                                if (x1.Equals(InterpolationMode.HighQualityBicubic.ToString()))
                                    tvQualityValue = InterpolationMode.HighQualityBicubic;
                                if (x1.Equals(InterpolationMode.HighQualityBilinear.ToString()))
                                    tvQualityValue = InterpolationMode.HighQualityBilinear;
                                if (x1.Equals(InterpolationMode.Low.ToString()))
                                    tvQualityValue = InterpolationMode.NearestNeighbor;
                                break;
                            }
                        // These row and column counts use string-table tags and are stored as
                        // plain integers.
                        case string _ when tagID == Embedded.StringTable.GetString(35095): tvRowsValue = reader.ReadInteger(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35157): tvmRowsValue = reader.ReadInteger(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35142): tvmColsValue = reader.ReadInteger(); break;
                        // The value is stored as a byte and cast to Constants.TVImageType without
                        // validation, like the other byte-backed enums in this method.
                        case "FDCTVImageSet": tvImageType = (Constants.TVImageType)reader.ReadByte(); break;
                        case "FDCGeneralBackground": tvSelectorValue = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(35172):
                            {
                                // Only the exact FDCLast name selects FDCLast, and every other
                                // text becomes Images14. So whenever this tag is present, the
                                // field is overwritten.
                                String x1 = reader.ReadPString();
                                if (x1.Equals(Constants.ImageViewSet.FDCLast.ToString()))
                                    imageViewSet = Constants.ImageViewSet.FDCLast;
                                else
                                    imageViewSet = Constants.ImageViewSet.Images14;
                                break;
                            }
                        case "FDCTVViewType":
                            {
                                // Six view-type names are checked. An unknown name leaves
                                // imageViewType unchanged rather than falling back to a default.
                                String x1 = reader.ReadPString();
                                if (x1.Equals(Constants.ImageViewType.Double.ToString()))
                                    imageViewType = Constants.ImageViewType.Double;
                                if (x1.Equals(Constants.ImageViewType.Linear.ToString()))
                                    imageViewType = Constants.ImageViewType.Linear;
                                if (x1.Equals(Constants.ImageViewType.Quad.ToString()))
                                    imageViewType = Constants.ImageViewType.Quad;
                                if (x1.Equals(Constants.ImageViewType.Single.ToString()))
                                    imageViewType = Constants.ImageViewType.Single;
                                if (x1.Equals(Constants.ImageViewType.Triad.ToString()))
                                    imageViewType = Constants.ImageViewType.Triad;
                                if (x1.Equals(Constants.ImageViewType.Triple.ToString()))
                                    imageViewType = Constants.ImageViewType.Triple;
                                break;
                            }
                        case "FDCColumns": qvImageCountValue = reader.ReadInteger(); break;

                        // Retired settings, the value is skipped
                        case string _ when tagID == Embedded.StringTable.GetString(37229):
                        case string _ when tagID == Embedded.StringTable.GetString(37256):
                        case string _ when tagID == Embedded.StringTable.GetString(37283):
                        case string _ when tagID == Embedded.StringTable.GetString(37310):
                        case string _ when tagID == Embedded.StringTable.GetString(37337):
                        case string _ when tagID == Embedded.StringTable.GetString(37366):
                        case string _ when tagID == Embedded.StringTable.GetString(37395):
                        case string _ when tagID == Embedded.StringTable.GetString(37424):
                        case string _ when tagID == Embedded.StringTable.GetString(37453):
                        case string _ when tagID == Embedded.StringTable.GetString(37482):
                        case string _ when tagID == Embedded.StringTable.GetString(37511):
                        case string _ when tagID == Embedded.StringTable.GetString(37540):
                        case string _ when tagID == Embedded.StringTable.GetString(37569):
                        case string _ when tagID == Embedded.StringTable.GetString(37600):
                        case string _ when tagID == Embedded.StringTable.GetString(37631):
                        case string _ when tagID == Embedded.StringTable.GetString(37662):
                            // All sixteen guarded labels above share this one body. The bool is
                            // read only so that the next tag starts at the right position.
                            reader.ReadBool();
                            break;
                        case "FDCAttrCopy":
                            {
                                // The list is emptied first, so the file's entries replace the
                                // current ones rather than extend them; a count of 0 leaves it
                                // empty.
                                attrCopies.Clear();
                                // The loop counts the stored number down to zero and reads one
                                // byte per entry. A count of 3 reads three bytes and adds three
                                // AttrCopy values in file order. Each byte is widened to Int32
                                // before the enum cast.
                                for (x = reader.ReadInteger(); x != 0; x--)
                                    attrCopies.Add((AttrCopy)(Int32)reader.ReadByte());
                                break;
                            }
                        case "AttrBuildDefault": reader.ReadBool(); break;
                        case "dgvGridCellValue":
                            {
                                // Each dgv tag below carries one colour. The braces around these
                                // sections only group the statements.
                                hintBackValue = reader.ReadColor();
                                break;
                            }
                        case "dgvGridCellReadOnly":
                            {
                                hintTextValue = reader.ReadColor();
                                break;
                            }
                        case "dgvGridCellName":
                            {
                                cellCursorBackValue = reader.ReadColor();
                                break;
                            }
                        case "dgvCheckBox":
                            {
                                cellCursorTextValue = reader.ReadColor();
                                break;
                            }
                        case "dgvGridColumnHeader":
                            {
                                invRecordBackValue = reader.ReadColor();
                                break;
                            }
                        case "dgvGridRowHeader":
                            {
                                invRecordTextValue = reader.ReadColor();
                                break;
                            }
                        case "dgvGridEditor":
                            {
                                cellMatchTextValue = reader.ReadColor();
                                break;
                            }
                        case "dgvGridError":
                            {
                                cellMatchBackValue = reader.ReadColor();
                                break;
                            }
                        // Colours in this run are matched through string-table tags and read with
                        // ReadColor, one field per tag.
                        case string _ when tagID == Embedded.StringTable.GetString(33584): colorIETFace = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33611): colorIETRequired = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33638): colorRequireList = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33665): colorIETOptional = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33692): colorIETAlert = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33719): colorIETError = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33746): qstatsColorText = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33773): qstatsColorLabel = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33800): qstatsColorCatalog = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33827): qstatsColorAttributes = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33854): qstatsColorGCGrade = reader.ReadColor(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(33881): qstatsColorPrices = reader.ReadColor(); break;
                        case "dgvCheckBoxAltCatBackColorOdd":
                            {
                                // From here the dgvCheckBox tags carry bool values, each read with
                                // ReadBool.
                                memSortValue = reader.ReadBool();
                                break;
                            }
                        case "dgvCheckBoxAltCatBackColorEven":
                            {
                                autoOpenValue = reader.ReadBool();
                                break;
                            }
                        case "dgvCheckBoxYesNoBackColorOdd":
                            {
                                autoAddValue = reader.ReadBool();
                                break;
                            }
                        case "dgvCheckBoxYesNoBackColorEven":
                            {
                                qeSortValue = reader.ReadBool();
                                break;
                            }
                        case "dgvCheckBoxAccentsColor":
                            {
                                tabRefreshValue = reader.ReadBool();
                                break;
                            }
                        case string _ when tagID == Embedded.StringTable.GetString(33908): qvImageBackValue = reader.ReadColor(); break;
                        case "GrText":
                            {
                                // GrText carries a string read with ReadEString.
                                navRepProfileValue = reader.ReadEString();
                                break;
                            }
                        case "dgvCheckBoxAltCatArrowColorOdd":
                            {
                                srsMainOnlyValue = reader.ReadBool();
                                break;
                            }
                        case "dgvCheckBoxAltCatArrowColorEven":
                            {
                                srsPowerValue = reader.ReadBool();
                                break;
                            }
                        case "dgvCheckBoxYesNoArrowColorOdd":
                            {
                                blockLinksValue = reader.ReadBool();
                                break;
                            }
                        case "dgvCheckBoxAltArrowColorEven":
                            {
                                ezBrowseImoValue = reader.ReadBool();
                                break;
                            }
                        case "dgvCheckBoxYesNoArrowColorEven":
                            {
                                ezBrowseSmoValue = reader.ReadBool();
                                break;
                            }
                        // These key types are stored as single bytes and cast directly to
                        // Searcher.KeyType without a range check.
                        case string _ when tagID == Embedded.StringTable.GetString(36307): agexCat1Value = (Searcher.KeyType)reader.ReadByte(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(36324): agexCat2Value = (Searcher.KeyType)reader.ReadByte(); break;
                        case string _ when tagID == Embedded.StringTable.GetString(36341):
                            agexImageTypeValue = (Constants.TVImageType)reader.ReadByte();
                            break;

                        // The printer name is read with ReadEString.
                        case "gsImagePath": printerNameValue = reader.ReadEString(); break;
                        case "gsTVShowAltFileName": globalPrinterValue = reader.ReadBool(); break;
                        case "gsMCouponsShowNone": autoColumnsValue = reader.ReadBool(); break;
                        case "gsMCollapsedMinkus": expandColumnsValue = reader.ReadBool(); break;
                        case "gsMCollapsedFenmenix": vfOnlyValue = reader.ReadBool(); break;
                        // Orientation is stored as a byte and cast to ReportLib.PageOrientation.
                        case "rptPageOrient": orientationValue = (ReportLib.PageOrientation)reader.ReadByte(); break;
                        case "rptPaper":
                            // The paper size is built member by member. Name comes from this tag,
                            // and Width, Height and Kind come from three string-table tags, in
                            // whatever order they appear. A file that holds only some of them
                            // updates only those members.
                            printerPageSizeValue.Name = reader.ReadEString();
                            break;
                        case string _ when tagID == Embedded.StringTable.GetString(36429):
                            printerPageSizeValue.Width = reader.ReadInteger();
                            break;
                        case string _ when tagID == Embedded.StringTable.GetString(36446):
                            printerPageSizeValue.Height = reader.ReadInteger();
                            break;
                        case string _ when tagID == Embedded.StringTable.GetString(36465):
                            // Kind is stored as an integer and cast to PaperKind, so a number with
                            // no PaperKind name is kept as it stands.
                            printerPageSizeValue.Kind = (System.Drawing.Printing.PaperKind)reader.ReadInteger();
                            break;
                        case "rptPageItems":
                        case string _ when tagID == Embedded.StringTable.GetString(37735):
                        case string _ when tagID == Embedded.StringTable.GetString(37750):
                            // These three tags share one body that reads an integer into x and
                            // then ignores it. x is only scratch here, and every later use assigns
                            // it again first.
                            x = reader.ReadInteger(); break;
                        // The margin values are doubles read with ReadDouble.
                        case "rptCOffsetImgLeft": marginBottomValue = reader.ReadDouble(); break;
                        case "rptCOffsetImgTop": footerMargin = reader.ReadDouble(); break;
                        case "rptCCaptionOffsetLeft": headerMargin = reader.ReadDouble(); break;
                        case "rptCCaptionOffsetTop": marginLeftValue = reader.ReadDouble(); break;
                        case "rptPOffsetImgLeft": marginRightValue = reader.ReadDouble(); break;
                        case "rptPOffsetImgTop": marginTopValue = reader.ReadDouble(); break;
                        case "rptPCOffsetImgLeft": keepUpdatesValue = reader.ReadBool(); break;
                        case "rptPCOffsetImgTop": confirmDelete = reader.ReadBool(); break;
                        case "rptPZUseOffset": fpbDupCopyValue = reader.ReadBool(); break;
                        case "rptPZFlushRight": fullFdcDoiValue = reader.ReadBool(); break;
                        case "rptPZFontBold": disableCd = reader.ReadBool(); break;
                        // These commands are stored as integers and cast to Constants.EzCommand
                        // without checking that the number is defined.
                        case "gsActiveGridSortMode": lcQStatsValue = (Constants.EzCommand)reader.ReadInteger(); break;
                        case "gsActiveSaleCheckMode": lcReportValue = (Constants.EzCommand)reader.ReadInteger(); break;
                        case "gsActiveCatalogCheckMode": lcSearchValue = (Constants.EzCommand)reader.ReadInteger(); break;
                        case "gsGradeManialSort": gradeSortTypeValue = (Constants.GradeSort)reader.ReadInteger(); break;
                        case "gsCopyPriceInCents": gradeSortAscValue = reader.ReadBool(); break;
                        case "gsPM6Id6": multiSaveValue = reader.ReadBool(); break;
                        // Stored as an integer and cast to Stamp.FieldsGRD.
                        case "gsGRDFormat": gradeSortColumnValue = (Stamp.FieldsGRD)reader.ReadInteger(); break;
                        // The gsGRD row tags hold strings read with ReadEString, one per field.
                        case "gsGRDHeaderRow": nRows = reader.ReadEString(); break;
                        case "gsGRDRow1Row": nCols = reader.ReadEString(); break;
                        case "gsGRDRow2Row": cfmCurrencyValue = reader.ReadEString(); break;
                        case "gsGRDRow3Row": spaceV = reader.ReadEString(); break;
                        case "gsGRDRow4Row": nHoriz = reader.ReadEString(); break;
                        case "gsGRDCatalogRow": nVert = reader.ReadEString(); break;
                        case "gsGRDPriceRow": nWide = reader.ReadEString(); break;
                        case "gsGRDQuantityRow": nHigh = reader.ReadEString(); break;
                        case "CommentsListCategory":
                            {
                                // The count is read first, then that many name and description
                                // pairs, read alternately. A count of 2 reads name 0, description
                                // 0, name 1, description 1. The arrays are not cleared, so slots
                                // at or beyond the count keep whatever they held.
                                x = reader.ReadInteger();
                                for (i = 0; i < x; i++)
                                {
                                    recentFileNames[i] = reader.ReadEString();
                                    recentFileDescriptions[i] = reader.ReadEString();
                                }
                                break;
                            }
                        case "CommentsListUsage":
                            {
                                // Unlike the recent-file arrays, floatWindows is cleared before
                                // filling. It ends with exactly numEntries items, each a byte cast
                                // to Constants.FloatWindows, and 0 entries leaves it empty.
                                int numEntries = reader.ReadInteger();
                                floatWindows.Clear();
                                for (i = 0; i < numEntries; i++)
                                    floatWindows.Add((Constants.FloatWindows)(Int32)reader.ReadByte());
                                break;
                            }
                        // An empty tag marks the end of the settings. Setting done lets the while
                        // test stop the loop once this switch is left.
                        case "":
                            {
                                done = true;
                                break;
                            }
                        default:
                            {
                                // Throwing here stops reading at the first unknown tag, and no
                                // later entries are read. The catch turns the message, which
                                // includes the tag text, into lastErrorMessage and a false result.
                                // Fields read before this tag keep their new values.
                                throw new Exception("Ez8Fix does not recognize parameter: " + tagID);
                            }
                    }
                }

            }
            catch (Exception e)
            {
                // Only the message text is kept; the exception object itself is dropped.
                lastErrorMessage = e.Message;
                // A false result tells the caller to read lastErrorMessage for the reason.
                result = false;
            }
            // Close runs after both the normal end of the loop and the catch. It is not reached on
            // the missing-file return inside the try.
            reader.Close();
            return result;
        }
    }
}
