/*
 * Holds lookup and conversion helpers for the program's label, field, grade and price data. Label,
 * master field, user field and grade lists are searched linearly, and a miss gives -1, an empty
 * string or a marker string. MergeMasterUser rebuilds the custom tail of the master field list
 * from the user field definitions. GetMasterFieldOrder gives a fixed column order for the same six
 * sources that IsDataGroup accepts. Master grades are read from a DataStore, after which
 * UpdateMGSources fills SourceDerived, and FilterMasterGrades repeats that step on the visible
 * subset. PriceValue and PriceString parse and format amounts with a shared '~' convention for a
 * currency symbol placed after the number.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvoTo
{
    public static partial class Common
    {
        /// <summary>
        /// Appends one LabelData built from the master field's display, short, print and MFI
        /// values. No check is made for an existing entry with the same MFI, so a second call adds
        /// a duplicate, and GetLabelType and GetLabelDisplay will only ever see the first of the
        /// two.
        /// </summary>
        public static void AddLabelType(Structures.MasterField master, ref List<Structures.LabelData> list)
        {
            // index is taken before Add, so it is the position the new element lands at; for an
            // empty list it is 0.
            int index = list.Count;
            list.Add(new Structures.LabelData());
            Structures.LabelData c = list[index];
            c.DisplayName = master.DisplayName;
            c.PrintLong = master.PrintLong;
            c.PrintShort = master.PrintShort;
            c.ShortName = master.ShortName;
            c.MFI = master.MFI;
            // Writing the edited copy back is what makes the changes stick when LabelData is a
            // value type, because list[index] hands out a copy; for a reference type it is a
            // harmless reassignment.
            list[index] = c;
        }
        /// <summary>
        /// Linear search that returns the position of the first label whose MFI matches, or -1 when
        /// none does, including for an empty list.
        /// </summary>
        public static int GetLabelType(Constants.MFI mfi, ref List<Structures.LabelData> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Structures.LabelData c = list[i];
                if (c.MFI == mfi)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Uses the same search as GetLabelType but returns the display name. An absent MFI gives
        /// string.Empty, so a missing label can't be told apart from one whose name is empty.
        /// </summary>
        public static string GetLabelDisplay(Constants.MFI mfi, ref List<Structures.LabelData> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Structures.LabelData c = list[i];
                if (c.MFI == mfi)
                {
                    return c.DisplayName;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Copies the four label strings from list onto master fields, but only for the ten
        /// user-defined master IDs tested below; every other master field keeps its own labels. A
        /// master field with no matching label entry is left unchanged, and when several labels
        /// share an MFI the first one wins because of the break.
        /// </summary>
        public static void ReplaceMasterLabels(ref List<Structures.LabelData> list, ref List<Structures.MasterField> masterFields)
        {
            for (int i = 0; i < masterFields.Count; i++)
            {
                Structures.MasterField mf = masterFields[i];
                if (mf.MFI == Constants.MFI.UDMaster_XRef
                    || mf.MFI == Constants.MFI.UDMaster_Location
                    || mf.MFI == Constants.MFI.UDMaster_AltCat1
                    || mf.MFI == Constants.MFI.UDMaster_AltCat2
                    || mf.MFI == Constants.MFI.UDMaster_AltCat3
                    || mf.MFI == Constants.MFI.UDMaster_AltCat4
                    || mf.MFI == Constants.MFI.UDMaster_UserCat1
                    || mf.MFI == Constants.MFI.UDMaster_UserCat2
                    || mf.MFI == Constants.MFI.UDMaster_UserCat3
                    || mf.MFI == Constants.MFI.UDMaster_UserCat4)
                {
                    for (int j = 0; j < list.Count; j++)
                    {
                        Structures.LabelData ld = list[j];
                        if (ld.MFI == mf.MFI)
                        {
                            mf.DisplayName = ld.DisplayName;
                            mf.ShortName = ld.ShortName;
                            mf.PrintLong = ld.PrintLong;
                            mf.PrintShort = ld.PrintShort;
                            // mf is a copy taken from masterFields, so this write-back is what
                            // carries the new labels into the list if MasterField is a value type.
                            masterFields[i] = mf;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This getter and the three after it require mfi to be present in masterFields. Otherwise
        /// FindMasterField returns -1, and indexing a List with -1 throws
        /// ArgumentOutOfRangeException instead of returning a default label.
        /// </summary>
        public static string GetDisplayLabel(Constants.MFI mfi, ref List<Structures.MasterField> masterFields)
        {
            int index = FindMasterField(mfi, masterFields);
            return masterFields[index].DisplayName;
        }
        public static string GetShortLabel(Constants.MFI mfi, ref List<Structures.MasterField> masterFields)
        {
            int index = FindMasterField(mfi, masterFields);
            return masterFields[index].ShortName;
        }
        public static string GetPrintShortLabel(Constants.MFI mfi, ref List<Structures.MasterField> masterFields)
        {
            int index = FindMasterField(mfi, masterFields);
            return masterFields[index].PrintShort;
        }
        public static string GetPrintLongLabel(Constants.MFI mfi, ref List<Structures.MasterField> masterFields)
        {
            int index = FindMasterField(mfi, masterFields);
            return masterFields[index].PrintLong;
        }
        /// <summary>
        /// Matches on both name and table source, so two fields sharing a name in different
        /// sources, such as Location in FDC and in grade data, are kept apart. The name test is the
        /// ordinal, case-sensitive string.Equals. Returns -1 when no entry matches both.
        /// </summary>
        public static int FindMasterField(string name, Constants.TableSource source, List<Structures.MasterField> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Structures.MasterField f = list[i];
                if (f.Name.Equals(name))
                {
                    if (f.Source == source)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Ignores the source, so when the same name appears under several sources the earliest
        /// entry in the list is returned; use the three-argument overload when the source matters.
        /// </summary>
        public static int FindMasterField(string name, List<Structures.MasterField> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Structures.MasterField f = list[i];
                if (f.Name.Equals(name))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// The first match wins, so a search for CUSTOM, which MergeMasterUser assigns to every
        /// user field, returns only the first custom entry.
        /// </summary>
        public static int FindMasterField(Constants.MFI mfi, List<Structures.MasterField> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Structures.MasterField f = list[i];
                if (f.MFI == mfi)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Ordinal, case-sensitive match on FieldName; returns -1 when the name is absent.
        /// </summary>
        public static int FindUserField(string name, List<Structures.UserField> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Structures.UserField f = list[i];
                if (f.FieldName.Equals(name))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Starts from 0, so an empty list, or one whose sort orders are all zero or negative,
        /// yields 0. For sort orders 3, 7 and 5 the result is 7.
        /// </summary>
        public static Int16 FindMaxSortIndex(List<Structures.UserField> list)
        {
            Int16 rc = 0;
            for (int i = 0; i < list.Count; i++)
            {
                Structures.UserField f = list[i];
                if (f.SortOrder > rc)
                {
                    rc = f.SortOrder;
                }
            }
            return rc;
        }
        /// <summary>
        /// Fills list with field names in the fixed column order for source, using the enum member
        /// names from ToString; for example, FDC starts with "FDCNumber", "Description". The list
        /// is cleared first. Only the six sources that IsDataGroup accepts are handled, so for any
        /// other source list comes back empty.
        /// </summary>
        public static void GetMasterFieldOrder(ref List<string> list, Constants.TableSource source)
        {
            list.Clear();
            if (source == Constants.TableSource.FDC)
            {
                List<Stamp.FieldsFDC> flist = new List<Stamp.FieldsFDC>();
                Common.GetMasterFieldOrder(ref flist);
                foreach (Stamp.FieldsFDC x in flist)
                {
                    list.Add(x.ToString());
                }
            }
            if (source == Constants.TableSource.GradeData)
            {
                List<Stamp.FieldsGRD> flist = new List<Stamp.FieldsGRD>();
                Common.GetMasterFieldOrder(ref flist);
                foreach (Stamp.FieldsGRD x in flist)
                {
                    list.Add(x.ToString());
                }
            }
            if (source == Constants.TableSource.UDPNC)
            {
                List<Stamp.FieldsPNC> flist = new List<Stamp.FieldsPNC>();
                Common.GetMasterFieldOrder(ref flist);
                foreach (Stamp.FieldsPNC x in flist)
                {
                    list.Add(x.ToString());
                }
            }
            if (source == Constants.TableSource.UDPNB)
            {
                List<Stamp.FieldsPNB> flist = new List<Stamp.FieldsPNB>();
                Common.GetMasterFieldOrder(ref flist);
                foreach (Stamp.FieldsPNB x in flist)
                {
                    list.Add(x.ToString());
                }
            }
            if (source == Constants.TableSource.PWL)
            {
                List<Stamp.FieldsPWL> flist = new List<Stamp.FieldsPWL>();
                Common.GetMasterFieldOrder(ref flist);
                foreach (Stamp.FieldsPWL x in flist)
                {
                    list.Add(x.ToString());
                }
            }
            if (source == Constants.TableSource.PSL)
            {
                List<Stamp.FieldsPSL> flist = new List<Stamp.FieldsPSL>();
                Common.GetMasterFieldOrder(ref flist);
                foreach (Stamp.FieldsPSL x in flist)
                {
                    list.Add(x.ToString());
                }
            }
        }
        /// <summary>
        /// Each typed overload clears its list before adding, so repeated calls replace the
        /// contents rather than append to them. The order of the Add calls is the column order the
        /// string overload passes on: 15 columns for FDC and for grade data, 34 for PNC, 26 for
        /// PNB, and 3 each for PWL and PSL.
        /// </summary>
        public static void GetMasterFieldOrder(ref List<Stamp.FieldsFDC> fields)
        {
            fields.Clear();
            fields.Add(Stamp.FieldsFDC.FDCNumber);
            fields.Add(Stamp.FieldsFDC.Description);
            fields.Add(Stamp.FieldsFDC.DayIssued);
            fields.Add(Stamp.FieldsFDC.FDCMaker);
            fields.Add(Stamp.FieldsFDC.Comments);
            fields.Add(Stamp.FieldsFDC.Location);
            fields.Add(Stamp.FieldsFDC.FDCValue);
            fields.Add(Stamp.FieldsFDC.Quantity);
            fields.Add(Stamp.FieldsFDC.FDCNet);
            fields.Add(Stamp.FieldsFDC.PurchaseDate);
            fields.Add(Stamp.FieldsFDC.PurchasePrice);
            fields.Add(Stamp.FieldsFDC.SellDate);
            fields.Add(Stamp.FieldsFDC.SellPrice);
            fields.Add(Stamp.FieldsFDC.NetProfit);
            fields.Add(Stamp.FieldsFDC.Image);
        }
        public static void GetMasterFieldOrder(ref List<Stamp.FieldsGRD> fields)
        {
            fields.Clear();
            fields.Add(Stamp.FieldsGRD.InternalName);
            fields.Add(Stamp.FieldsGRD.DisplayName);
            fields.Add(Stamp.FieldsGRD.MarketValue);
            fields.Add(Stamp.FieldsGRD.UserValue);
            fields.Add(Stamp.FieldsGRD.Quantity);
            fields.Add(Stamp.FieldsGRD.NetValue);
            fields.Add(Stamp.FieldsGRD.PurchaseDate);
            fields.Add(Stamp.FieldsGRD.PurchasePrice);
            fields.Add(Stamp.FieldsGRD.SellDate);
            fields.Add(Stamp.FieldsGRD.SellPrice);
            fields.Add(Stamp.FieldsGRD.NetProfit);
            fields.Add(Stamp.FieldsGRD.StampsPerGrade);
            fields.Add(Stamp.FieldsGRD.StampQty);
            fields.Add(Stamp.FieldsGRD.Comments);
            fields.Add(Stamp.FieldsGRD.Location);
        }
        public static void GetMasterFieldOrder(ref List<Stamp.FieldsPNC> fields)
        {
            fields.Clear();
            fields.Add(Stamp.FieldsPNC.PlateNumber);
            fields.Add(Stamp.FieldsPNC.Notes);
            fields.Add(Stamp.FieldsPNC.StripOf5);
            fields.Add(Stamp.FieldsPNC.QStripOf5);
            fields.Add(Stamp.FieldsPNC.PNCNet3);
            fields.Add(Stamp.FieldsPNC.StripOf3);
            fields.Add(Stamp.FieldsPNC.QStripOf3);
            fields.Add(Stamp.FieldsPNC.PNCNet2);
            fields.Add(Stamp.FieldsPNC.StripOf1);
            fields.Add(Stamp.FieldsPNC.QStripOf1);
            fields.Add(Stamp.FieldsPNC.PNCNet1);
            fields.Add(Stamp.FieldsPNC.NetQuantity);
            fields.Add(Stamp.FieldsPNC.PNCNet);
            fields.Add(Stamp.FieldsPNC.UserNotes);
            fields.Add(Stamp.FieldsPNC.Location);
            fields.Add(Stamp.FieldsPNC.PurchaseDate5);
            fields.Add(Stamp.FieldsPNC.PurchasePrice5);
            fields.Add(Stamp.FieldsPNC.PurchaseDate3);
            fields.Add(Stamp.FieldsPNC.PurchasePrice3);
            fields.Add(Stamp.FieldsPNC.PurchaseDate1);
            fields.Add(Stamp.FieldsPNC.PurchasePrice1);
            fields.Add(Stamp.FieldsPNC.SellDate5);
            fields.Add(Stamp.FieldsPNC.SellPrice5);
            fields.Add(Stamp.FieldsPNC.SellDate3);
            fields.Add(Stamp.FieldsPNC.SellPrice3);
            fields.Add(Stamp.FieldsPNC.SellDate1);
            fields.Add(Stamp.FieldsPNC.SellPrice1);
            fields.Add(Stamp.FieldsPNC.NetBuy);
            fields.Add(Stamp.FieldsPNC.NetSell);
            fields.Add(Stamp.FieldsPNC.NetProfit5);
            fields.Add(Stamp.FieldsPNC.NetProfit3);
            fields.Add(Stamp.FieldsPNC.NetProfit1);
            fields.Add(Stamp.FieldsPNC.NetProfit);
            fields.Add(Stamp.FieldsPNC.Image);
        }
        public static void GetMasterFieldOrder(ref List<Stamp.FieldsPNB> fields)
        {
            fields.Clear();
            fields.Add(Stamp.FieldsPNB.PlateNumber);
            fields.Add(Stamp.FieldsPNB.Notes);
            fields.Add(Stamp.FieldsPNB.VFHVal);
            fields.Add(Stamp.FieldsPNB.VFHQty);
            fields.Add(Stamp.FieldsPNB.PNBNet1);
            fields.Add(Stamp.FieldsPNB.VFNHVal);
            fields.Add(Stamp.FieldsPNB.VFNHQty);
            fields.Add(Stamp.FieldsPNB.PNBNet2);
            fields.Add(Stamp.FieldsPNB.NetQuantity);
            fields.Add(Stamp.FieldsPNB.PNBNet);
            fields.Add(Stamp.FieldsPNB.UserNotes);
            fields.Add(Stamp.FieldsPNB.Location);
            fields.Add(Stamp.FieldsPNB.PurchaseDateH);
            fields.Add(Stamp.FieldsPNB.PurchasePriceH);
            fields.Add(Stamp.FieldsPNB.PurchaseDateNH);
            fields.Add(Stamp.FieldsPNB.PurchasePriceNH);
            fields.Add(Stamp.FieldsPNB.SellDateH);
            fields.Add(Stamp.FieldsPNB.SellPriceH);
            fields.Add(Stamp.FieldsPNB.SellDateNH);
            fields.Add(Stamp.FieldsPNB.SellPriceNH);
            fields.Add(Stamp.FieldsPNB.NetBuy);
            fields.Add(Stamp.FieldsPNB.NetSell);
            fields.Add(Stamp.FieldsPNB.NetProfitH);
            fields.Add(Stamp.FieldsPNB.NetProfitNH);
            fields.Add(Stamp.FieldsPNB.NetProfit);
            fields.Add(Stamp.FieldsPNB.Image);
        }
        public static void GetMasterFieldOrder(ref List<Stamp.FieldsPWL> fields)
        {
            fields.Clear();
            fields.Add(Stamp.FieldsPWL.Grade);
            fields.Add(Stamp.FieldsPWL.BuyQty);
            fields.Add(Stamp.FieldsPWL.TypeToBuy);
        }
        public static void GetMasterFieldOrder(ref List<Stamp.FieldsPSL> fields)
        {
            fields.Clear();
            fields.Add(Stamp.FieldsPSL.Grade);
            fields.Add(Stamp.FieldsPSL.SellQty);
            fields.Add(Stamp.FieldsPSL.TypeToSell);
        }
        /// <summary>
        /// Rebuilds the custom-field tail of lstMaster in place from lstUser. All existing UDCustom
        /// entries are removed first, so running it again after the user list changes leaves no
        /// stale or duplicated custom fields. Non-custom entries keep their order, and the new
        /// entries are appended in lstUser order.
        /// </summary>
        public static void MergeMasterUser(List<Structures.MasterField> lstMaster, List<Structures.UserField> lstUser)
        {
            // Walking backwards keeps RemoveAt from shifting entries that are still to be visited;
            // a forward loop would skip the element after each one it removes.
            for (int i = lstMaster.Count - 1; i >= 0; i--)
            {
                Structures.MasterField mf = lstMaster[i];
                if (mf.Source == Constants.TableSource.UDCustom)
                {
                    lstMaster.RemoveAt(i);
                }
            }
            // outer is the index of the entry just added. It starts at the count left after
            // removal and is advanced in the write-back, so after each Add it equals
            // lstMaster.Count - 1.
            int outer = lstMaster.Count;
            for (int i = 0; i < lstUser.Count; i++)
            {
                Structures.UserField user = lstUser[i];
                lstMaster.Add(new Structures.MasterField());
                Structures.MasterField master = lstMaster[outer];
                master.Align = user.Align;
                // CFI records the field's position in lstUser, which links the master entry back
                // to its user definition, since every custom entry shares MFI.CUSTOM.
                master.CFI = i;
                master.MFI = Constants.MFI.CUSTOM;
                // Only the listed user data types set Class; any other type leaves Class at the
                // default of a freshly constructed MasterField.
                if (user.DataType == Constants.UserDataType.uBool) master.Class = Constants.FieldClass.Bool;
                if (user.DataType == Constants.UserDataType.uImage || user.DataType == Constants.UserDataType.uMemo
                    || user.DataType == Constants.UserDataType.uCat || user.DataType == Constants.UserDataType.uUpper
                    || user.DataType == Constants.UserDataType.uURL) master.Class = Constants.FieldClass.String;
                if (user.DataType == Constants.UserDataType.uCurrency) master.Class = Constants.FieldClass.Decimal;
                if (user.DataType == Constants.UserDataType.uDate) master.Class = Constants.FieldClass.Date;
                if (user.DataType == Constants.UserDataType.uDouble) master.Class = Constants.FieldClass.Double;
                if (user.DataType == Constants.UserDataType.uInt) master.Class = Constants.FieldClass.Int;
                master.Description = user.DisplayName;
                master.DisplayName = user.DisplayName;
                master.InternalName = user.FieldName;
                master.IsDisabled = false;
                master.IsReportable = true;
                master.IsRestricted = false;
                master.IsSearchable = true;
                master.IsSortable = true;
                master.IsTotaled = user.Totals;
                master.MaxChars = user.MaxChars;
                master.DisplayMask = user.DisplayMask;
                master.Name = user.FieldName;
                master.PrintLong = user.PrintLongName;
                // ShortName takes the display name, because only the print names have their own
                // separate short and long user values.
                master.ShortName = user.DisplayName;
                master.PrintShort = user.PrintShortName;
                master.RenderMode = user.RenderMode;
                master.PrintWidth = user.PrintWidth;
                master.DisplayMask = user.DisplayMask;
                master.Source = Constants.TableSource.UDCustom;
                master.Type = Constants.FieldType.Custom;
                // Offsetting by 5000 orders custom fields by their lstUser position; the third
                // user field (i = 2) gets 5002. The Int16 cast keeps the value unchanged only
                // while i + 5000 stays at or below 32767.
                master.SortOrder = (Int16)(i + 5000);
                lstMaster[outer++] = master;
            }
        }
        /// <summary>
        /// A positive MaxChars takes precedence: the mask comes from StringOfChar with 'w' and
        /// MaxChars, and DisplayMask is ignored. With MaxChars zero or negative, the stored
        /// DisplayMask is returned as it is.
        /// </summary>
        public static string GetMaskChars(Structures.MasterField master)
        {
            if (master.MaxChars > 0)
            {
                return StringOfChar('w', master.MaxChars);
            }
            else
            {
                return master.DisplayMask;
            }
        }
        /// <summary>
        /// Returns true for exactly the six sources that GetMasterFieldOrder has a fixed column
        /// order for; UDCustom and every other source give false.
        /// </summary>
        public static bool IsDataGroup(Constants.TableSource source)
        {
            switch (source)
            {
                case Constants.TableSource.FDC:
                case Constants.TableSource.GradeData:
                case Constants.TableSource.PSL:
                case Constants.TableSource.PWL:
                case Constants.TableSource.UDPNB:
                case Constants.TableSource.UDPNC:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Loads the grade table from a DefaultGrades DataStore into masterGrades, replacing its
        /// contents. Each record is preceded by an integer, and reading stops at the first integer
        /// that is zero or negative. The fields below must be read in the order they were written.
        /// On any failure the store is closed and the exception is rethrown, which leaves
        /// masterGrades empty or partly filled.
        /// </summary>
        public static void LoadMasterGrades(string fileName, string stmp1, string stmp2, List<Structures.MasterGrade> masterGrades)
        {
            DataStore data = new DataStore(fileName, DataStore.StorageType.DefaultGrades);
            data.SetVec(stmp1, stmp2, false);
            try
            {
                // The list is cleared so that count, used as the write-back index, lines up with
                // list positions from 0.
                masterGrades.Clear();
                if (!data.Open())
                {
                    throw (new Exception(data.ErrorMessage));
                }
                int j = data.ReadInteger();
                int count = 0;
                while (j > 0)
                {
                    masterGrades.Add(new Structures.MasterGrade());
                    Structures.MasterGrade mg = masterGrades[count];
                    mg.InternalName = data.ReadEString();
                    mg.ScreenName = data.ReadEString();
                    mg.PrintShortName = data.ReadEString();
                    mg.PrintLongName = data.ReadEString();
                    mg.Multiplier = data.ReadShort();
                    mg.NHRatio = data.ReadShort();
                    mg.Derived = data.ReadEString();
                    // SourceValue is stored as a single byte and cast straight to PriceSource, so
                    // a byte with no matching enum member still loads without error.
                    mg.SourceValue = (Constants.PriceSource)data.ReadByte();
                    mg.NHGrade = data.ReadBool();
                    mg.StampsPerGrade = data.ReadShort();
                    mg.SortOrder = data.ReadShort();
                    mg.ReadOnly = data.ReadBool();
                    mg.Visible = data.ReadBool();
                    masterGrades[count++] = mg;
                    j = data.ReadInteger();
                }
                // SourceDerived is not read from the stream. It is computed here once all grades
                // are loaded, so a grade can be derived from one that appears later in the file.
                UpdateMGSources(ref masterGrades);
                data.Close();
            }
            catch (Exception ex)
            {
                // Close runs on both paths: in the try after the last read, and here before the
                // exception is rethrown.
                data.Close();
                throw ex;
            }
        }
        /// <summary>
        /// Returns the position of the first grade whose InternalName matches name ordinally, or
        /// -1.
        /// </summary>
        public static int FindMasterGrade(string name, List<Structures.MasterGrade> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Structures.MasterGrade g = list[i];
                if (g.InternalName.Equals(name))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Maps a grade to its price group. A grade with a non-empty Derived takes the group of the
        /// grade it names, and the lookup goes only one level: that grade's own Derived is not
        /// followed. A Derived name that matches no grade, or a source outside the listed cases,
        /// gives None. The mint and used variants of line pairs and plate blocks each collapse into
        /// one group; for example, PlateBlockUsed maps to PlateBlock.
        /// </summary>
        public static Constants.PriceGroup GetPriceGroup(Structures.MasterGrade grade, ref List<Structures.MasterGrade> grades)
        {
            if (grade.Derived.Length > 0)
            {
                foreach (Structures.MasterGrade clh in grades)
                {
                    if (clh.InternalName.Equals(grade.Derived))
                    {
                        switch (clh.SourceValue)
                        {
                            case Constants.PriceSource.Extra1:
                                return Constants.PriceGroup.Extra1;
                            case Constants.PriceSource.Extra2:
                                return Constants.PriceGroup.Extra2;
                            case Constants.PriceSource.Extra3:
                                return Constants.PriceGroup.Extra3;
                            case Constants.PriceSource.Extra4:
                                return Constants.PriceGroup.Extra4;
                            case Constants.PriceSource.FDC:
                                return Constants.PriceGroup.FDC;
                            case Constants.PriceSource.LinePairMint:
                            case Constants.PriceSource.LinePairUsed:
                                return Constants.PriceGroup.LinePair;
                            case Constants.PriceSource.Mint:
                                return Constants.PriceGroup.Mint;
                            case Constants.PriceSource.MintSheet:
                                return Constants.PriceGroup.MintSheet;
                            case Constants.PriceSource.PlateBlockMint:
                            case Constants.PriceSource.PlateBlockUsed:
                                return Constants.PriceGroup.PlateBlock;
                            case Constants.PriceSource.Used:
                                return Constants.PriceGroup.Used;
                            default:
                                return Constants.PriceGroup.None;
                        }
                    }
                }
                return Constants.PriceGroup.None;
            }
            else
            {
                switch (grade.SourceValue)
                {
                    case Constants.PriceSource.Extra1:
                        return Constants.PriceGroup.Extra1;
                    case Constants.PriceSource.Extra2:
                        return Constants.PriceGroup.Extra2;
                    case Constants.PriceSource.Extra3:
                        return Constants.PriceGroup.Extra3;
                    case Constants.PriceSource.Extra4:
                        return Constants.PriceGroup.Extra4;
                    case Constants.PriceSource.FDC:
                        return Constants.PriceGroup.FDC;
                    case Constants.PriceSource.LinePairMint:
                    case Constants.PriceSource.LinePairUsed:
                        return Constants.PriceGroup.LinePair;
                    case Constants.PriceSource.Mint:
                        return Constants.PriceGroup.Mint;
                    case Constants.PriceSource.MintSheet:
                        return Constants.PriceGroup.MintSheet;
                    case Constants.PriceSource.PlateBlockMint:
                    case Constants.PriceSource.PlateBlockUsed:
                        return Constants.PriceGroup.PlateBlock;
                    case Constants.PriceSource.Used:
                        return Constants.PriceGroup.Used;
                    default:
                        return Constants.PriceGroup.None;
                }
            }
        }
        /// <summary>
        /// Uses the same one-level lookup as GetPriceGroup but returns the raw PriceSource, so
        /// LinePairMint and LinePairUsed stay distinct. An unmatched Derived gives None.
        /// </summary>
        public static Constants.PriceSource GetPriceSource(Structures.MasterGrade grade, ref List<Structures.MasterGrade> grades)
        {
            if (grade.Derived.Length > 0)
            {
                foreach (Structures.MasterGrade clh in grades)
                {
                    if (clh.InternalName.Equals(grade.Derived))
                    {
                        return clh.SourceValue;
                    }
                }
                return Constants.PriceSource.None;
            }
            else
            {
                return grade.SourceValue;
            }
        }
        /// <summary>
        /// Sets SourceDerived on every grade. For names that don't start with 'Z', it is the root
        /// price from GetRootPrice. For names that start with 'Z', it is the grade's own
        /// SourceValue even when Derived is set. The lookup covers only list, so the result depends
        /// on which grades the list holds.
        /// </summary>
        public static void UpdateMGSources(ref List<Structures.MasterGrade> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Structures.MasterGrade g = list[i];
                // InternalName must be non-empty here, because indexing [0] on an empty string
                // throws IndexOutOfRangeException.
                if (g.InternalName[0] != 'Z')
                {
                    g.SourceDerived = GetRootPrice(g, list);
                }
                else
                {
                    g.SourceDerived = g.SourceValue;
                }
                list[i] = g;
            }
        }
        /// <summary>
        /// Returns the grade's own SourceValue when Derived is empty. Otherwise it returns the
        /// SourceValue of the first grade in list whose InternalName equals Derived, or None when
        /// there is no such grade. Like GetPriceSource, it resolves only one level.
        /// </summary>
        public static Constants.PriceSource GetRootPrice(Structures.MasterGrade grade1, List<Structures.MasterGrade> list)
        {
            if (grade1.Derived.Length == 0)
            {
                return grade1.SourceValue;
            }
            for (int i = 0; i < list.Count; i++)
            {
                Structures.MasterGrade grade = list[i];
                if (grade.InternalName.Equals(grade1.Derived))
                {
                    return grade.SourceValue;
                }
            }
            return Constants.PriceSource.None;
        }
        /// <summary>
        /// Grade counterpart of the UserField overload: it starts at 0, so an empty list or one
        /// with only non-positive sort orders yields 0.
        /// </summary>
        public static Int16 FindMaxSortIndex(List<Structures.MasterGrade> list)
        {
            Int16 rc = 0;
            for (int i = 0; i < list.Count; i++)
            {
                Structures.MasterGrade f = list[i];
                if (f.SortOrder > rc)
                {
                    rc = f.SortOrder;
                }
            }
            return rc;
        }
        /// <summary>
        /// Parses a price string into a decimal and reports problems with status codes instead of
        /// exceptions. It returns 0 for null or empty input or a parsed zero. It returns -1 when
        /// nothing is left after the currency is stripped, when parsing fails, or when the price is
        /// negative, and -2 above 99,000,000,000. Otherwise it returns the price rounded to
        /// decimals places. A currency that begins with '~' marks a symbol placed after the number,
        /// and only the text after the tilde is stripped.
        /// </summary>
        public static Decimal PriceValue(string value, int decimals, string currency, Decimal factor)
        {
            if (string.IsNullOrEmpty(value))
            {
                return (decimal)0;
            }
            if (currency.Length > 0)
            {
                if (currency[0] == '~')
                {
                    // Replace removes the symbol wherever it occurs in value, not just at one end.
                    value = value.Replace(currency.Substring(1), string.Empty).Trim();
                }
                else
                {
                    value = value.Replace(currency, string.Empty).Trim();
                }
            }
            if (string.IsNullOrEmpty(value))
            {
                return (decimal)(-1);
            }
            decimal price = 0;
            // decimal.TryParse uses the current culture and its default style allows group
            // separators, so under an English culture "1,234.50" parses as 1234.50.
            if (decimal.TryParse(value, out price) == false)
            {
                return (decimal)(-1);
            }
            if (price == (decimal)0)
            {
                return (decimal)0;
            }
            else if (price < (decimal)0)
            {
                return (decimal)(-1);
            }
            else if (price > (decimal)99000000000L)
            {
                return (decimal)(-2);
            }
            else
            {
                // Math.Round on a decimal rounds half to even. With currency "$" and decimals 2,
                // "$12.345" is stripped to "12.345" and returns 12.34, while "12.355" returns
                // 12.36.
                return Math.Round(price, decimals);
            }
        }
        /// <summary>
        /// Formats value with a custom numeric format of 12 comma-grouped integer places plus
        /// decimals fixed places, then adds the currency symbol. For decimals 2 the format is
        /// "###,###,###,##0.00", so 1234.5 with currency "$" gives "$1,234.50", and with currency
        /// "~kr" it gives "1,234.50kr". The separators follow the current culture.
        /// </summary>
        public static string PriceString(decimal value, int decimals, string currency, Decimal factor)
        {
            StringBuilder sb = new StringBuilder();
            if (decimals > 0)
            {
                sb.Append('.');
                // Appends one '0' per decimal place after the point. When decimals is 0 or less,
                // no fractional part is added, so the value is shown rounded to a whole number.
                while (decimals-- != 0)
                {
                    sb.Append('0');
                }
            }
            int count = 0;
            bool zero = true;
            int places = 12;
            // Characters are inserted at the front, so the format is built right to left. The
            // first placeholder, nearest the point, is '0' so that at least one integer digit
            // always shows, and the rest are '#'. A comma follows every third placeholder unless
            // it would come first, giving four groups of three.
            while (places-- != 0)
            {
                if (zero)
                {
                    sb.Insert(0, '0');
                }
                else
                {
                    sb.Insert(0, '#');
                }
                zero = false;
                if (++count == 3 && places != 0)
                {
                    sb.Insert(0, ',');
                    count = 0;
                }
            }
            // A leading '~' puts the rest of the symbol after the number, which is the same
            // convention PriceValue strips on input.
            if (currency.StartsWith("~"))
            {
                if (sb.Length > 0)
                {
                    return value.ToString(sb.ToString()) + currency.Substring(1);
                }
                return value.ToString() + currency.Substring(1);
            }
            else
            {
                if (sb.Length > 0)
                {
                    return currency + value.ToString(sb.ToString());
                }
                return currency + value.ToString();
            }
        }
        /// <summary>
        /// Returns the grade's ScreenName, or the marker string "!INVALID!" when name matches no
        /// InternalName, so a check for an empty result won't detect a miss.
        /// </summary>
        public static string GetGradeDisplay(string name, List<Structures.MasterGrade> masterGrades)
        {
            for (int i = 0; i < masterGrades.Count; i++)
            {
                Structures.MasterGrade mg = masterGrades[i];
                if (mg.InternalName.Equals(name))
                {
                    return mg.ScreenName;
                }
            }
            return "!INVALID!";
        }
        /// <summary>
        /// Copies only Visible grades from slist into a cleared tlist, in slist order, each through
        /// Structures.Copy into a freshly constructed entry. SourceDerived is then recomputed
        /// against tlist alone. As a result, a visible grade whose name doesn't start with 'Z' and
        /// that derives from a hidden grade ends up with SourceDerived None.
        /// </summary>
        public static void FilterMasterGrades(ref List<Structures.MasterGrade> slist, ref List<Structures.MasterGrade> tlist)
        {
            tlist.Clear();
            int count = 0;
            for (int i = 0; i < slist.Count; i++)
            {
                Structures.MasterGrade source = slist[i];
                if (source.Visible)
                {
                    tlist.Add(new Structures.MasterGrade());
                    Structures.MasterGrade target = tlist[count];
                    Structures.Copy(ref source, ref target);
                    tlist[count++] = target;
                }
            }
            UpdateMGSources(ref tlist);
        }
    }
}
