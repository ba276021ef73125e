using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using Xceed.Zip;
using Xceed.FileSystem;

namespace SyvoTo
{
    /// <summary>
    /// The class that keeps global variables and error message display routines
    /// </summary>
    public partial class AppSettings
    {
        /// <summary>
        /// Used to display a topic for the specified input form
        /// </summary>
        /// <param name="owner">The owner form that invokes this method</param>
        /// <param name="formName">The name or caption of the form</param>
        public void ShowHelp(Form owner, string formName)
        {
            // An empty form name opens the help file at a fixed default topic instead of looking
            // up a cross-reference.
            if (formName.Length == 0)
            {
                Help.ShowHelp(owner, Path.Combine(Application.StartupPath, Embedded.StringTable.GetString(32052)), HelpNavigator.Topic, Embedded.StringTable.GetString(32075));
                return;
            }
            // This form name opens the table of contents rather than one topic.
            if (formName.Equals(Embedded.StringTable.GetString(32112)))
            {
                Help.ShowHelp(owner, Path.Combine(Application.StartupPath, Embedded.StringTable.GetString(32052)), HelpNavigator.TableOfContents);
                return;
            }
            DataStore ds = null;
            string helpUrl = string.Empty;
            try
            {
                string strStore = Path.Combine(baseDirectory, Embedded.StringTable.GetString(32125));
                ds = new DataStore(strStore, DataStore.StorageType.HelpXRef);
                // The cross-reference store must have its vector set before Open, otherwise it
                // cannot be read.
                ds.SetVec(PnbkCode, PnckCode, false);
                if (!ds.Open()) throw new Exception(ds.ErrorMessage);
                // Records run until the leading integer is zero; each record is a caption followed
                // by its topic, and the caption match ignores case. The first match wins.
                while (ds.ReadInteger() != 0)
                {
                    string szCaption = ds.ReadEString();
                    string szTopic = ds.ReadEString();
                    if (string.Compare(szCaption, formName, true) == 0)
                    {
                        helpUrl = szTopic;
                        break;
                    }
                }
                // ds is set to null after closing so the catch block does not close it a second
                // time if a later step throws.
                ds.Close(); ds = null;
            }
            catch(Exception ex)
            {
                if (ds != null) ds.Close();
                ShowError(Embedded.StringTable.GetString(32148), ex.Message);
                return;
            }
            // No matching caption leaves helpUrl empty; the user gets an information message and
            // no help window opens.
            if (helpUrl.Length == 0)
            {
                ShowInfo(Embedded.StringTable.GetString(32183), Embedded.StringTable.GetString(32218));
                return;
            }
            // The stored topic is wrapped with a fixed prefix and suffix to form the topic path
            // passed to the help viewer.
            helpUrl = Embedded.StringTable.GetString(32317) + helpUrl + Embedded.StringTable.GetString(32330);
            Help.ShowHelp(owner, Path.Combine(Application.StartupPath, Embedded.StringTable.GetString(32052)), HelpNavigator.Topic, helpUrl);
        }

        /// <summary>
        /// Keeps floatWindows a set of open floating windows: showing a window already listed adds
        /// nothing, so each value appears at most once and hiding removes that single entry. Hiding
        /// a window that is not listed does nothing.
        /// </summary>
        public void UpdateWin(Constants.FloatWindows win, bool shown)
        {
            int iPos;
            if (shown)
            {
                for (iPos = 0; iPos < floatWindows.Count; iPos++)
                {
                    if (floatWindows[iPos] == win) return;
                }
                floatWindows.Add(win);
            }
            else
            {
                for (iPos = 0; iPos < floatWindows.Count; iPos++)
                {
                    if (floatWindows[iPos] == win)
                    {
                        floatWindows.RemoveAt(iPos);
                        break;
                    }
                }
            }
        }

        public bool WinShown(Constants.FloatWindows win)
        {
            for (int iPos = 0; iPos < floatWindows.Count; iPos++)
            {
                if (floatWindows[iPos] == win) return true;
            }
            return false;
        }

        /// <summary>
        /// fileNum must be 0 to 3; outside that range the array index throws. Slots never filled or
        /// cleared hold empty strings.
        /// </summary>
        public string GetRecentFile(int fileNum, out string desc)
        {
            desc = recentFileDescriptions[fileNum];
            return recentFileNames[fileNum];
        }

        /// <summary>
        /// Moves or inserts fileName at the head of the four-slot recent list; names match
        /// case-insensitively, so a differently cased path counts as the same file and takes the
        /// new casing and description.
        /// </summary>
        public void AddRecentFile(string fileName, string description)
        {
            int iPos = -1;
            int i;
            for (i = 0; i < AppSettings.MAX_RECENT_FILES; i++)
            {
                if (string.Compare(fileName, recentFileNames[i], true) == 0)
                {
                    iPos = i;
                    break;
                }
            }
            // New file: shift slots 0..2 down one place so the oldest entry in slot 3 falls off,
            // then put the new file in slot 0.
            if (iPos < 0)
            {
                for (i = AppSettings.MAX_RECENT_FILES - 1; i > 0; i--)
                {
                    recentFileNames[i] = recentFileNames[i - 1];
                    recentFileDescriptions[i] = recentFileDescriptions[i - 1];
                }
                recentFileNames[0] = fileName;
                recentFileDescriptions[0] = description;
            }
            else
            {
                // Existing file: collect the other three entries in order, blank all four slots,
                // then write the file at slot 0 and the rest after it. For list A,B,C,D and file C
                // the result is C,A,B,D.
                List<string> lsDexFile = new List<string>();
                List<string> lsFileDesc = new List<string>();
                for (i = 0; i < AppSettings.MAX_RECENT_FILES; i++)
                {
                    if (string.Compare(fileName, recentFileNames[i], true) != 0)
                    {
                        lsDexFile.Add(recentFileNames[i]);
                        lsFileDesc.Add(recentFileDescriptions[i]);
                    }
                    recentFileNames[i] = string.Empty;
                    recentFileDescriptions[i] = string.Empty;
                }
                recentFileNames[0] = fileName;
                recentFileDescriptions[0] = description;
                // lsDexFile holds at most three entries here because one slot matched, so i + 1
                // never passes index 3.
                for (i = 0; i < lsDexFile.Count; i++)
                {
                    recentFileNames[i + 1] = lsDexFile[i];
                    recentFileDescriptions[i + 1] = lsFileDesc[i];
                }
            }
        }

        public void ClearRecentFiles()
        {
            for (int i = 0; i < AppSettings.MAX_RECENT_FILES; i++)
            {
                recentFileNames[i] = string.Empty;
                recentFileDescriptions[i] = string.Empty;
            }
        }

        /// <summary>
        /// Sets the copy attribute as part of the preference setting of the application
        /// </summary>
        /// <param name="attr">The attribute to set</param>
        /// <param name="value">The value to set, true is to include it in the copy</param>
        public void SetCopyAttribute(AttrCopy attr, bool value)
        {
            // attrCopies acts as a set: enabling an attribute already present or disabling one
            // that is absent changes nothing, so each attribute is listed at most once.
            int idx = attrCopies.IndexOf(attr);
            if (!value)
            {
                if (idx >= 0) attrCopies.RemoveAt(idx);
            }
            else
            {
                if (idx < 0) attrCopies.Add(attr);
            }
        }

        /// <summary>
        /// Gets the copy attribute setting for the specified attribute
        /// </summary>
        /// <param name="attr">The attribute to inquiry about</param>
        /// <returns>true if the attribute is included for copy</returns>
        public bool GetCopyAttribute(AttrCopy attr)
        {
            int idx = attrCopies.IndexOf(attr);
            return idx >= 0;
        }

        /// <summary>
        /// Gets the last occurred error message
        /// </summary>
        public string ErrorMessage { get { return lastErrorMessage; } }

        /// <summary>
        /// Converts the entered string to a date after consulting the DateInput and
        /// DatePattern properties and configured in the preference setting
        /// </summary>
        /// <param name="value">The string representing the date</param>
        /// <param name="outValue">The return date value</param>
        /// <returns>true if the conversion is successful</returns>
        public bool DateFromString(string value, out DateTime outValue)
        {
            // Clear the last error first so ErrorMessage only reflects this call.
            lastErrorMessage = string.Empty;
            DateTime dateVal;
            bool bRetVal = true;
            // change the separator to match the entered input format
            if (DateInput.IndexOf('-') > 0)
            {
                // The separator swap only happens when the format's separator is past position 0
                // and the input has the other separator past position 0; a value starting with a
                // separator is left as is.
                if (value.IndexOf('/') > 0)
                {
                    value = value.Replace('/', '-');
                }
            }
            else if (DateInput.IndexOf('/') > 0)
            {
                if (value.IndexOf('-') > 0)
                {
                    value = value.Replace('-', '/');
                }
            }
            // try to convert using the different input format
            if (DateTime.TryParseExact(value, DateInput, null, DateTimeStyles.None, out dateVal))
            {
                outValue = dateVal;
            }
            else
            {
                // change the separator to match the edit/display format
                if (DatePattern.IndexOf('-') > 0)
                {
                    if (value.IndexOf('/') > 0)
                    {
                        value = value.Replace('/', '-');
                    }
                }
                else if (DatePattern.IndexOf('/') > 0)
                {
                    if (value.IndexOf('-') > 0)
                    {
                        value = value.Replace('-', '/');
                    }
                }
                // try to convert using the edit/display format
                if (DateTime.TryParseExact(value, DatePattern, null, DateTimeStyles.None, out dateVal))
                {
                    outValue = dateVal;
                }
                else if (DateTime.TryParse(value, out dateVal))
                {
                    // last attempt, try to see if the .NET framework understands it
                    outValue = dateVal;
                }
                else
                {
                    lastErrorMessage = Embedded.StringTable.GetString(32339);
                    // On failure outValue is the NoDate value and false is returned, with the
                    // reason in ErrorMessage.
                    outValue = Common.NoDate();
                    bRetVal = false;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Methods used to convert string to a date value character by character
        /// </summary>
        /// <param name="dateString">The string that needs to be converted to a date</param>
        /// <param name="value">The date return value</param>
        /// <returns>true if the converstion is successful</returns>
        public bool ConvertDateTime(string dateString, out DateTime value)
        {
            lastErrorMessage = string.Empty;
            // Empty input is treated as success meaning no date, not as an error.
            if (dateString.Length == 0) { value = Common.NoDate(); return true; };
            DateTime dt;
            // Unlike DateFromString no separators are swapped here; each result is cut to its date
            // part so any time of day is dropped.
            if (DateTime.TryParseExact(dateString, DateInput, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
            {
                value = new DateTime(dt.Year, dt.Month, dt.Day);
                return true;
            }
            if (DateTime.TryParseExact(dateString, DatePattern, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
            {
                value = new DateTime(dt.Year, dt.Month, dt.Day);
                return true;
            }
            if (DateTime.TryParse(dateString, out dt))
            {
                value = new DateTime(dt.Year, dt.Month, dt.Day);
                return true;
            }
            value = Common.NoDate();
            lastErrorMessage = Embedded.StringTable.GetString(32339);
            return false;
        }

        /// <summary>
        /// Formats the decimal price value according to the decimal precission and currency settings
        /// </summary>
        /// <param name="value">The decimal price to format</param>
        /// <returns>The formatted string</returns>
        public string FormatPrice(decimal value)
        {
            return FormatPrice(value, false);
        }

        /// <summary>
        /// Formats the decimal price according to decimal precision and currency settings
        /// </summary>
        /// <param name="value">The decimal price value to format</param>
        /// <param name="nonZero">If true, will return an empty string if the value is zero</param>
        /// <returns>The formatted string</returns>
        public string FormatPrice(decimal value, bool nonZero)
        {
            if (nonZero)
            {
                // With nonZero set, zero becomes an empty string, so a blank price shows instead
                // of a formatted zero.
                if (value == 0) return string.Empty;
            }
            // The 1.0m factor leaves the amount unscaled; CurDec and CurSymbol control precision
            // and symbol. UnformatPrice uses the same settings so formatting and parsing agree.
            return Common.PriceString(value, CurDec, CurSymbol, 1.0m);
        }

        /// <summary>
        /// Converts the price string to the decimal value
        /// </summary>
        /// <param name="value">The string to convert</param>
        /// <returns>The converted value</returns>
        public decimal UnformatPrice(string value)
        {
            return Common.PriceValue(value, CurDec, CurSymbol, 1.0m);
        }

        /// <summary>
        /// Shows the input error by using form EzMessage
        /// </summary>
        /// <param name="errorMessage">The error message as a string</param>
        public void ShowInputError(string errorMessage)
        {
            ShowError(Embedded.StringTable.GetString(32380), errorMessage);
        }

        /// <summary>
        /// Shows an error message by using form EzMesage
        /// </summary>
        public void ShowError(string caption, string errorMessage)
        {
            // use the EzMessage form to show an error message
            EzMessage msg = new EzMessage(smartMouseValue, caption, errorMessage, true);
            DialogResult result = msg.ShowDialog();
            // dispose the dialog to free-up resources
            msg.Close(); msg.Dispose(); msg = null;
        }

        /// <summary>
        /// Shows an information message by using form EzMessage
        /// </summary>
        public void ShowInfo(string caption, string infoMessage)
        {
            // use the EzMessage form to show an information message
            EzMessage msg = new EzMessage(smartMouseValue, caption, infoMessage);
            DialogResult result = msg.ShowDialog();
            // dispose the dialog to free-up resources
            msg.Close(); msg.Dispose(); msg = null;
        }

        /// <summary>
        /// Shows an information message by using form EzMessage
        /// </summary>
        /// <param name="caption">The caption for the message box</param>
        /// <param name="infoMessage">The message text to display</param>
        /// <param name="owner">The owner window for this message</param>
        public void ShowInfo(string caption, string infoMessage, Form owner)
        {
            // use the EzMessage form to show an information message
            EzMessage msg = new EzMessage(smartMouseValue, caption, infoMessage);
            msg.Owner = owner;
            msg.ShowDialog();
            // dispose the dialog to free-up resources
            msg.Close(); msg.Dispose(); msg = null;
        }

        /// <summary>
        /// Shows a confirmation dialog by using form EzMessage
        /// </summary>
        /// <returns>The result of button clicked</returns>
        public bool ShowConfirm(string caption, string confirmMessage, bool defYes)
        {
            // user the EzMessage form to ask for user confirmation
            EzMessage msg = new EzMessage(smartMouseValue, caption, confirmMessage,
                EzMessage.ButtonType.YesNo, EzMessage.MessageType.Confirmation, defYes);
            // The dialog returns OK for the affirmative button, so Yes counts as true and No or
            // closing the dialog counts as false.
            bool bResult = msg.ShowDialog() == DialogResult.OK;
            // dispose the confirmation dialog
            msg.Close(); msg.Dispose(); msg = null;
            return bResult;
        }

        /// <summary>
        /// Shows a confirmation dialog by using form EzMessage
        /// </summary>
        /// <returns>The result of button clicked</returns>
        public bool ShowOkCancel(string caption, string confirmMessage, bool defYes)
        {
            // user the EzMessage form to ask for user confirmation
            EzMessage msg = new EzMessage(smartMouseValue, caption, confirmMessage,
                EzMessage.ButtonType.OkCancel, EzMessage.MessageType.Confirmation, defYes);
            bool bResult = msg.ShowDialog() == DialogResult.OK;
            // dispose the confirmation dialog
            msg.Close(); msg.Dispose(); msg = null;
            return bResult;
        }

        /// <summary>
        /// Appends at most one subfolder for loc. The Extra locations add nothing while
        /// imageSubValue is false, and any other location leaves path unchanged.
        /// </summary>
        public void AdjustSubFolder(StringBuilder path, ImageLoc loc)
        {
            if (loc == ImageLoc.AltFDC)
            {
                path.Append(Path.DirectorySeparatorChar);
                path.Append(Embedded.StringTable.GetString(32413));
            }
            if (loc == ImageLoc.AltPNB)
            {
                path.Append(Path.DirectorySeparatorChar);
                path.Append(Embedded.StringTable.GetString(32422));
            }
            if (loc == ImageLoc.AltPNC)
            {
                path.Append(Path.DirectorySeparatorChar);
                path.Append(Embedded.StringTable.GetString(32431));
            }
            if (loc == ImageLoc.SPI)
            {
                path.Append(Path.DirectorySeparatorChar);
                path.Append(Embedded.StringTable.GetString(32440));
            }
            if (loc == ImageLoc.FDC)
            {
                path.Append(Path.DirectorySeparatorChar);
                path.Append(Embedded.StringTable.GetString(11634));
            }
            if (loc == ImageLoc.Extra2 && imageSubValue)
            {
                path.Append(Path.DirectorySeparatorChar);
                path.Append(Embedded.StringTable.GetString(32447));
            }
            if (loc == ImageLoc.Extra3 && imageSubValue)
            {
                path.Append(Path.DirectorySeparatorChar);
                path.Append(Embedded.StringTable.GetString(25623));
            }
            if (loc == ImageLoc.Extra4 && imageSubValue)
            {
                path.Append(Path.DirectorySeparatorChar);
                path.Append(Embedded.StringTable.GetString(32450));
            }
        }

        /// <summary>
        /// SPI, FDC and enabled Extra locations get their subfolder between path and file.
        /// Everything else, including Extra locations with extra folders disabled, goes straight
        /// under path.
        /// </summary>
        public string SetImageFileName(string path, string file, ImageLoc loc)
        {
            if (loc == ImageLoc.SPI)
            {
                return Path.Combine(path, Embedded.StringTable.GetString(32440)) + Path.DirectorySeparatorChar + file;
            }
            else if (loc == ImageLoc.Extra2)
            {
                if (imageSubValue) return Path.Combine(path, Embedded.StringTable.GetString(32447)) + Path.DirectorySeparatorChar + file;
            }
            else if (loc == ImageLoc.Extra3)
            {
                if (imageSubValue) return Path.Combine(path, Embedded.StringTable.GetString(25623)) + Path.DirectorySeparatorChar + file;
            }
            else if (loc == ImageLoc.Extra4)
            {
                if (imageSubValue) return Path.Combine(path, Embedded.StringTable.GetString(32450)) + Path.DirectorySeparatorChar + file;
            }
            else if (loc == ImageLoc.FDC)
            {
                return Path.Combine(path, Embedded.StringTable.GetString(11634)) + Path.DirectorySeparatorChar + file;
            }

            return path + Path.DirectorySeparatorChar + file;
        }

        /// <summary>
        /// The primary image path takes precedence over the CD folder; empty means neither is
        /// configured.
        /// </summary>
        public string SuppliedImagePath()
        {
            if (dirHdImageValue.Length > 0) return dirHdImageValue;
            if (cdImageFolder.Length > 0) return cdImageFolder;
            return string.Empty;
        }

        /// <summary>
        /// The routine that helps to locate an image file from specified sub-folder
        /// </summary>
        /// <param name="fileName">The fileName to look for</param>
        /// <param name="loc">The location, application root or the alternate location set in the preference</param>
        /// <returns></returns>
        public string FindSuppliedImage(string fileName, ImageLoc loc)
        {
            StringBuilder sb = new StringBuilder();
            // An empty extension means the name is tried with each known image type; with an
            // extension only that exact file is checked.
            string strExt = Path.GetExtension(fileName).ToUpper();

            // A name holding a directory separator is taken as a full path and is not searched for
            // in the image folders.
            if (fileName.Length == 0 || fileName.IndexOf(Path.DirectorySeparatorChar) >= 0)
            {
                if (fileName.Length == 0) return fileName;
                // An extensionless path that does not exist gets the first image extension that
                // produces an existing file; the order of checks sets priority. A missing path
                // that already has an extension returns empty.
                if (!File.Exists(fileName))
                {
                    // not existing, try the extensions to see which one is the valid image file
                    if (strExt.Length == 0)
                    {
                        if (File.Exists(fileName + Embedded.StringTable.GetString(32453)))
                        {
                            fileName += Embedded.StringTable.GetString(32453);
                        }
                        else if (File.Exists(fileName + Embedded.StringTable.GetString(32462)))
                        {
                            fileName += Embedded.StringTable.GetString(32462);
                        }
                        else if (File.Exists(fileName + Embedded.StringTable.GetString(32471)))
                        {
                            fileName += Embedded.StringTable.GetString(32471);
                        }
                        else if (File.Exists(fileName + Embedded.StringTable.GetString(32480)))
                        {
                            fileName += Embedded.StringTable.GetString(32480);
                        }
                        else if (File.Exists(fileName + Embedded.StringTable.GetString(32491)))
                        {
                            fileName += Embedded.StringTable.GetString(32491);
                        }
                        else if (File.Exists(fileName + Embedded.StringTable.GetString(32500)))
                        {
                            fileName += Embedded.StringTable.GetString(32500);
                        }
                        else if (File.Exists(fileName + Embedded.StringTable.GetString(32509)))
                        {
                            fileName += Embedded.StringTable.GetString(32509);
                        }
                        else if (File.Exists(fileName + Embedded.StringTable.GetString(32520)))
                        {
                            fileName += Embedded.StringTable.GetString(32520);
                        }
                        else return string.Empty;
                    }
                    else return string.Empty;
                }
                return fileName;
            }

            // Search order is primary image path, CD folder, application image folder, then the
            // alternate folder. The first hit wins, and each root gets countryFolderValue and the loc
            // subfolder before the file name.
            if (dirHdImageValue.Length > 0)
            {
                sb.Length = 0;
                sb.Append(dirHdImageValue);
                if (countryFolderValue.Length > 0)
                {
                    sb.Append(Path.DirectorySeparatorChar);
                    sb.Append(countryFolderValue);
                }
                AdjustSubFolder(sb, loc);
                sb.Append(Path.DirectorySeparatorChar);
                sb.Append(fileName);
                if (strExt.Length == 0)
                {
                    string strLookup = CheckAllFileTypes(sb.ToString());
                    if (strLookup.Length > 0) return strLookup;
                }
                else
                {
                    // let's see if it is there though
                    string strLookup = sb.ToString();
                    if (File.Exists(strLookup)) return strLookup;
                }
            }

            // The CD folder is skipped when disableCd is set, even if configured.
            if (cdImageFolder.Length > 0 && !disableCd)
            {
                sb.Length = 0;
                sb.Append(Path.Combine(cdImageFolder, Embedded.StringTable.GetString(4142)));
                if (countryFolderValue.Length > 0)
                {
                    sb.Append(Path.DirectorySeparatorChar);
                    sb.Append(countryFolderValue);
                }
                AdjustSubFolder(sb, loc);
                sb.Append(Path.DirectorySeparatorChar);
                sb.Append(fileName);
                if (strExt.Length == 0)
                {
                    string strLookup = CheckAllFileTypes(sb.ToString());
                    if (strLookup.Length > 0) return strLookup;
                }
                else
                {
                    // let's see if it is there though
                    string strLookup = sb.ToString();
                    if (File.Exists(strLookup)) return strLookup;
                }
            }

            // The application's own image folder is always searched, since it needs no setting.
            sb.Length = 0;
            sb.Append(Path.Combine(baseDirectory, Embedded.StringTable.GetString(32529)));
            if (countryFolderValue.Length > 0)
            {
                sb.Append(Path.DirectorySeparatorChar);
                sb.Append(countryFolderValue);
            }
            AdjustSubFolder(sb, loc);
            sb.Append(Path.DirectorySeparatorChar);
            sb.Append(fileName);
            if (strExt.Length == 0)
            {
                string strLookup = CheckAllFileTypes(sb.ToString());
                if (strLookup.Length > 0) return strLookup;
            }
            else
            {
                // let's see if it is there though
                string strLookup = sb.ToString();
                if (File.Exists(strLookup)) return strLookup;
            }

            if (DirAltImage.Length > 0)
            {
                sb.Length = 0;
                sb.Append(DirAltImage);
                if (countryFolderValue.Length > 0)
                {
                    sb.Append(Path.DirectorySeparatorChar);
                    sb.Append(countryFolderValue);
                }
                AdjustSubFolder(sb, loc);
                sb.Append(Path.DirectorySeparatorChar);
                sb.Append(fileName);
                if (strExt.Length == 0)
                {
                    string strLookup = CheckAllFileTypes(sb.ToString());
                    if (strLookup.Length > 0) return strLookup;
                }
                else
                {
                    // let's see if it is there though
                    string strLookup = sb.ToString();
                    if (File.Exists(strLookup)) return strLookup;
                }
            }

            // Empty means the file was found in no location.
            return string.Empty;
        }

        /// <summary>
        /// Given the list of the folders, retrieve the root folder specified in the object
        /// and tack on the requested folders to create a folder location
        /// </summary>
        /// <param name="list">The comma separated list of the folders. The first folder
        /// in the list is the app root folder</param>
        /// <returns>The new requested location</returns>
        public string GetAppSubfolder(string list)
        {
            StringBuilder sb = new StringBuilder();
            // Only the first entry is combined with baseDirectory; later entries are joined with
            // the separator as they are. Path.Combine returns the first entry alone if it is
            // rooted.
            string[] strArray = list.Split(',');
            sb.Append(Path.Combine(baseDirectory, strArray[0]));
            for (int i = 1; i < strArray.Length; i++)
            {
                sb.Append(Path.DirectorySeparatorChar);
                sb.Append(strArray[i]);
            }
            return sb.ToString();
        }
    }
}
