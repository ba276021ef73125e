/*
 * Resets the Searcher's search-profile records to default settings and supplies the helpers that
 * apply a profile's criteria: a SearchIn-to-text lookup, a lookup of a SearchIn's position in a
 * list, a mapping from VQOperator to Operator, and Evaluate overloads that test one value against
 * an operator for long, short, decimal, string, double and DateTime data. Each Reset method takes
 * its profile by ref, so the caller's own variable holds the defaults afterwards. Each Reset
 * method leaves exactly one sort key in three parallel lists. Date fields are reset to
 * Common.NoDate(), which the DateTime overload of Evaluate treats as an empty date.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace SyvoTo
{
    public partial class Searcher
    {
        /// <summary>
        /// Restores a power-search profile to its defaults: level L1, search in All, spreadsheet
        /// output, one ascending sort key, and every slot of Searches reset to an empty Primary
        /// criterion. Because prof is passed by ref, the new values land in the caller's variable
        /// even when PowerProfile is a value type.
        /// </summary>
        public void ResetPowerProfile(ref Searcher.PowerProfile prof)
        {
            prof.Level = Searcher.PowerSearchLevel.L1;
            prof.SearchIn = Searcher.SearchIn.All;
            prof.ShowAs = Searcher.ShowResults.SpreadSheet;
            prof.IgnoreDups = false;
            prof.MainVariety = false;
            prof.ProfInventory = Embedded.StringTable.GetString(7404);
            prof.ProfMixed = Embedded.StringTable.GetString(7463);
            prof.ProfSupplied = Embedded.StringTable.GetString(7510);
            prof.ReportSort = true;
            // Existing sort lists are cleared rather than replaced, so any other holder of the
            // same list instance also sees it emptied; a null list is created so the Add calls
            // below cannot fail.
            if (prof.SortAsc == null) prof.SortAsc = new List<bool>();
            else prof.SortAsc.Clear();
            if (prof.SortNames == null) prof.SortNames = new List<string>();
            else prof.SortNames.Clear();
            if (prof.SortSources == null) prof.SortSources = new List<Constants.TableSource>();
            else prof.SortSources.Clear();
            // SortSources, SortNames and SortAsc are parallel: entry i of each describes one sort
            // key. All three get exactly one entry here, in the same order, so their lengths stay
            // equal.
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add(Embedded.StringTable.GetString(8447));
            prof.SortAsc.Add(true);
            // Searches must already hold at least MAX_POWER_LEVELS entries, and each entry's
            // Grades, Fields and Sources lists must exist, because they are cleared here without a
            // null check.
            for (int k = 0; k < MAX_POWER_LEVELS; k++)
            {
                // When PowerLevel is a value type, p is a copy, and the changes below only reach
                // the profile through the write-back at the end of the loop body.
                Searcher.PowerLevel p = prof.Searches[k];
                p.Value1 = string.Empty;
                p.Value2 = string.Empty;
                p.Grades.Clear();
                p.Fields.Clear();
                p.Sources.Clear();
                p.CaseSensitive = false;
                p.Name = Embedded.StringTable.GetString(8447);
                p.Source = Constants.TableSource.UDMaster;
                p.Type = Searcher.PowerSearchType.Primary;
                p.BooValue1 = false;
                p.BooValue2 = false;
                // Common.NoDate() marks an unset date; the DateTime Evaluate overload reports such
                // a date as Empty and fails every comparison whose first value is NoDate.
                p.DatValue1 = Common.NoDate();
                p.DatValue2 = Common.NoDate();
                p.DblValue1 = 0D;
                p.DblValue2 = 0D;
                p.DecValue1 = 0;
                p.DecValue2 = 0;
                p.IntValue1 = 0;
                p.IntValue2 = 0;
                p.StrValue1 = string.Empty;
                p.StrValue2 = string.Empty;
                // The defaults form one operator per data type: IsYes for booleans,
                // GreaterThanEqual for currency, double and integer, Equal for dates, and Contains
                // for strings. For example, IntValue1 of 0 with GreaterThanEqual passes any source
                // of 0 or more through the long Evaluate overload.
                p.OpBoolean = Operator.IsYes;
                p.OpCurrency = Operator.GreaterThanEqual;
                p.OpDate = Operator.Equal;
                p.OpDouble = Operator.GreaterThanEqual;
                p.OpInteger = Operator.GreaterThanEqual;
                p.OpString = Operator.Contains;
                // Stores the modified copy back into the array slot; without this line a
                // value-type PowerLevel would keep its old settings.
                prof.Searches[k] = p;
            }
        }
        /// <summary>
        /// Restores a PNC search profile: one ascending sort key, search in Inventoried only, all
        /// text filters empty, all buy and sell dates unset, duplicates ignored, AnyDates on, and
        /// the quantity and value ranges opened up by the All operators.
        /// </summary>
        public void ResetPNCProfile(ref Searcher.PNCSearchProfile prof)
        {
            if (prof.SortAsc == null) prof.SortAsc = new List<bool>();
            else prof.SortAsc.Clear();
            if (prof.SortNames == null) prof.SortNames = new List<string>();
            else prof.SortNames.Clear();
            if (prof.SortSources == null) prof.SortSources = new List<Constants.TableSource>();
            else prof.SortSources.Clear();
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add(Embedded.StringTable.GetString(8447));
            prof.SortAsc.Add(true);
            prof.SearchIn = Searcher.SearchIn.Inventoried;
            prof.BuyFrom = Common.NoDate();
            prof.BuyTo = Common.NoDate();
            prof.Category = string.Empty;
            prof.DenomColor = string.Empty;
            prof.DOI = string.Empty;
            prof.ExcludeNonMatch = false;
            prof.FromID = string.Empty;
            prof.H2O = string.Empty;
            prof.IgnoreDups = true;
            prof.AnyDates = true;
            prof.KeyType = Searcher.KeyType.Fenmenix;
            prof.Location = string.Empty;
            prof.MainOnly = false;
            prof.Notes = string.Empty;
            prof.OpQuantity = Searcher.VQOperator.All;
            prof.OpValue = Searcher.VQOperator.All;
            prof.Perf = string.Empty;
            prof.PlateNumber = string.Empty;
            prof.Profile = string.Empty;
            prof.QType = Searcher.PNCQtyType.Quantity;
            // The quantity and value bounds are set to -1 together with OpQuantity and OpValue of
            // All.
            prof.QuantityFrom = -1;
            prof.QuantityTo = -1;
            prof.ReportSort = true;
            prof.SellFrom = Common.NoDate();
            prof.SellTo = Common.NoDate();
            prof.ShowAs = Searcher.ShowResults.SpreadSheet;
            prof.SNotes = string.Empty;
            // The three StripOf flags all start true; these fields are specific to this profile
            // type and are absent from the PNB, FDC and grade resets.
            prof.StripOf1 = true;
            prof.StripOf3 = true;
            prof.StripOf5 = true;
            prof.SuppZeroQty = false;
            prof.SuppZeroVal = false;
            prof.Title = string.Empty;
            prof.ToID = string.Empty;
            prof.TypeToShow = Embedded.StringTable.GetString(8458);
            prof.UNotes = string.Empty;
            prof.ValueFrom = -1;
            prof.ValueTo = -1;
            prof.ValueType = Searcher.PNCValueType.ItemValue;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
            prof.Image = string.Empty;
            prof.ToID = string.Empty;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
        }
        /// <summary>
        /// Restores a PNB search profile with the same defaults as ResetPNCProfile, except that it
        /// uses the PNB quantity and value enums and sets VF_H and VF_NH instead of the StripOf
        /// flags.
        /// </summary>
        public void ResetPNBProfile(ref Searcher.PNBSearchProfile prof)
        {
            if (prof.SortAsc == null) prof.SortAsc = new List<bool>();
            else prof.SortAsc.Clear();
            if (prof.SortNames == null) prof.SortNames = new List<string>();
            else prof.SortNames.Clear();
            if (prof.SortSources == null) prof.SortSources = new List<Constants.TableSource>();
            else prof.SortSources.Clear();
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add(Embedded.StringTable.GetString(8447));
            prof.SortAsc.Add(true);
            prof.SearchIn = Searcher.SearchIn.Inventoried;
            prof.BuyFrom = Common.NoDate();
            prof.BuyTo = Common.NoDate();
            prof.Category = string.Empty;
            prof.DenomColor = string.Empty;
            prof.DOI = string.Empty;
            prof.ExcludeNonMatch = false;
            prof.FromID = string.Empty;
            prof.H2O = string.Empty;
            prof.IgnoreDups = true;
            prof.AnyDates = true;
            prof.KeyType = Searcher.KeyType.Fenmenix;
            prof.Location = string.Empty;
            prof.MainOnly = false;
            prof.Notes = string.Empty;
            prof.OpQuantity = Searcher.VQOperator.All;
            prof.OpValue = Searcher.VQOperator.All;
            prof.Perf = string.Empty;
            prof.PlateNumber = string.Empty;
            prof.Profile = string.Empty;
            prof.QType = Searcher.PNBQtyType.Quantity;
            prof.QuantityFrom = -1;
            prof.QuantityTo = -1;
            prof.ReportSort = true;
            prof.SellFrom = Common.NoDate();
            prof.SellTo = Common.NoDate();
            prof.ShowAs = Searcher.ShowResults.SpreadSheet;
            prof.SNotes = string.Empty;
            // Both VF flags start true, the counterpart of the StripOf flags in the PNC reset.
            prof.VF_H = true;
            prof.VF_NH = true;
            prof.SuppZeroQty = false;
            prof.SuppZeroVal = false;
            prof.Title = string.Empty;
            prof.ToID = string.Empty;
            prof.TypeToShow = Embedded.StringTable.GetString(8458);
            prof.UNotes = string.Empty;
            prof.ValueFrom = -1;
            prof.ValueTo = -1;
            prof.ValueType = Searcher.PNBValueType.ItemValue;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
            prof.Image = string.Empty;
            prof.ToID = string.Empty;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
        }
        /// <summary>
        /// Restores an FDC search profile. It shares the sort, date, range and text defaults of the
        /// PNC reset, but sets neither SearchIn nor AnyDates, and it also empties the FDC-specific
        /// text fields: number, maker, description, comments and day issued.
        /// </summary>
        public void ResetFDCProfile(ref Searcher.FDCSearchProfile prof)
        {
            if (prof.SortAsc == null) prof.SortAsc = new List<bool>();
            else prof.SortAsc.Clear();
            if (prof.SortNames == null) prof.SortNames = new List<string>();
            else prof.SortNames.Clear();
            if (prof.SortSources == null) prof.SortSources = new List<Constants.TableSource>();
            else prof.SortSources.Clear();
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add(Embedded.StringTable.GetString(8447));
            prof.SortAsc.Add(true);
            prof.BuyFrom = Common.NoDate();
            prof.BuyTo = Common.NoDate();
            prof.Category = string.Empty;
            prof.DenomColor = string.Empty;
            prof.DOI = string.Empty;
            prof.ExcludeNonMatch = false;
            prof.FromID = string.Empty;
            prof.H2O = string.Empty;
            prof.IgnoreDups = true;
            prof.KeyType = Searcher.KeyType.Fenmenix;
            prof.Location = string.Empty;
            prof.MainOnly = false;
            prof.Notes = string.Empty;
            prof.OpQuantity = Searcher.VQOperator.All;
            prof.OpValue = Searcher.VQOperator.All;
            prof.Perf = string.Empty;
            prof.Profile = string.Empty;
            prof.QType = Searcher.FDCQtyType.Quantity;
            prof.QuantityFrom = -1;
            prof.QuantityTo = -1;
            prof.ReportSort = true;
            prof.SellFrom = Common.NoDate();
            prof.SellTo = Common.NoDate();
            prof.ShowAs = Searcher.ShowResults.SpreadSheet;
            prof.SuppZeroQty = false;
            prof.SuppZeroVal = false;
            prof.Title = string.Empty;
            prof.ToID = string.Empty;
            prof.TypeToShow = Embedded.StringTable.GetString(8458);
            prof.ValueFrom = -1;
            prof.ValueTo = -1;
            prof.ValueType = Searcher.FDCValueType.ItemValue;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
            prof.ToID = string.Empty;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
            prof.Image = string.Empty;
            prof.FDCNumber = string.Empty;
            prof.FDCMaker = string.Empty;
            prof.Description = string.Empty;
            prof.Comments = string.Empty;
            prof.DayIssued = string.Empty;
        }
        /// <summary>
        /// Restores a grade search profile. Along with the shared sort, date, range and text
        /// defaults, it empties the Grades list and chooses ItemGrade as the quantity type and
        /// ItemNetValue as the value type.
        /// </summary>
        public void ResetGradeProfile(ref Searcher.GradeSearchProfile prof)
        {
            if (prof.SortAsc == null) prof.SortAsc = new List<bool>();
            else prof.SortAsc.Clear();
            if (prof.SortNames == null) prof.SortNames = new List<string>();
            else prof.SortNames.Clear();
            if (prof.SortSources == null) prof.SortSources = new List<Constants.TableSource>();
            else prof.SortSources.Clear();
            prof.SortSources.Add(Constants.TableSource.UDMaster);
            prof.SortNames.Add(Embedded.StringTable.GetString(8447));
            prof.SortAsc.Add(true);
            // Grades gets the same null-or-clear treatment as the sort lists, so later code can
            // add to it without a null check.
            if (prof.Grades == null) prof.Grades = new List<string>();
            else prof.Grades.Clear();
            prof.BuyFrom = Common.NoDate();
            prof.BuyTo = Common.NoDate();
            prof.Category = string.Empty;
            prof.DenomColor = string.Empty;
            prof.DOI = string.Empty;
            prof.ExcludeNonMatch = false;
            prof.FromID = string.Empty;
            prof.H2O = string.Empty;
            prof.IgnoreDups = true;
            prof.KeyType = Searcher.KeyType.Fenmenix;
            prof.Location = string.Empty;
            prof.MainOnly = false;
            prof.Notes = string.Empty;
            prof.OpQuantity = Searcher.VQOperator.All;
            prof.OpValue = Searcher.VQOperator.All;
            prof.Perf = string.Empty;
            prof.Profile = string.Empty;
            prof.QtyType = Searcher.GRDQtyType.ItemGrade;
            prof.QuantityFrom = -1;
            prof.QuantityTo = -1;
            prof.ReportSort = true;
            prof.SellFrom = Common.NoDate();
            prof.SellTo = Common.NoDate();
            prof.ShowAs = Searcher.ShowResults.SpreadSheet;
            prof.SuppZeroQty = false;
            prof.SuppZeroVal = false;
            prof.Title = string.Empty;
            prof.ToID = string.Empty;
            prof.TypeToShow = Embedded.StringTable.GetString(8458);
            prof.Comments = string.Empty;
            prof.ValueFrom = -1;
            prof.ValueTo = -1;
            prof.ValueType = Searcher.GRDValueType.ItemNetValue;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
            prof.ToID = string.Empty;
            prof.XRef = string.Empty;
            prof.YearFrom = string.Empty;
            prof.YearTo = string.Empty;
        }
        /// <summary>
        /// Maps each listed SearchIn value to its display text from the embedded string table. Any
        /// value not listed here yields string.Empty instead of an error.
        /// </summary>
        public static string GetSearchType(Searcher.SearchIn type)
        {
            if (type == Searcher.SearchIn.All) return Embedded.StringTable.GetString(8630);
            if (type == Searcher.SearchIn.Custom) return Embedded.StringTable.GetString(8651);
            if (type == Searcher.SearchIn.Inventoried) return Embedded.StringTable.GetString(8684);
            if (type == Searcher.SearchIn.Modified) return Embedded.StringTable.GetString(8717);
            if (type == Searcher.SearchIn.ModifiedCustom) return Embedded.StringTable.GetString(8762);
            if (type == Searcher.SearchIn.Signed) return Embedded.StringTable.GetString(8801);
            if (type == Searcher.SearchIn.SuppliedNoInv) return Embedded.StringTable.GetString(8828);
            return string.Empty;
        }
        /// <summary>
        /// Returns the index of the first element of list equal to type. Both a match at index 0
        /// and no match at all (including an empty list) return 0, so a caller cannot tell them
        /// apart from the result alone.
        /// </summary>
        public static int SetSearchType(Searcher.SearchIn type, List<Searcher.SearchIn> list)
        {
            for (int k = 0; k < list.Count; k++)
			{
                if (type == list[k]) return k;
            }
            return 0;
        }
        /// <summary>
        /// Converts a value/quantity operator into the general Operator used by Evaluate. Each
        /// comparison maps to its counterpart, for example GTE to GreaterThanEqual.
        /// </summary>
        public static Searcher.Operator TranslateOperator(Searcher.VQOperator op)
        {
            if (op == Searcher.VQOperator.BET) return Searcher.Operator.Between;
            if (op == Searcher.VQOperator.EQ) return Searcher.Operator.Equal;
            if (op == Searcher.VQOperator.GT) return Searcher.Operator.GreaterThan;
            if (op == Searcher.VQOperator.GTE) return Searcher.Operator.GreaterThanEqual;
            if (op == Searcher.VQOperator.LT) return Searcher.Operator.LessThan;
            if (op == Searcher.VQOperator.LTE) return Searcher.Operator.LessThanEqual;
            if (op == Searcher.VQOperator.NE) return Searcher.Operator.NotEqual;
            // Any VQOperator not matched above, including All, becomes NotEmpty, so an All filter
            // passes only non-zero values in the numeric Evaluate overloads.
            return Searcher.Operator.NotEmpty;
        }
        /// <summary>
        /// Tests a long source against op. value2 is read only by Between, where both bounds are
        /// inclusive: source 5 with bounds 5 and 9 gives true. Operators with no rule here, such as
        /// Contains, return false.
        /// </summary>
        public static bool Evaluate(Searcher.Operator op, long source, long value1, long value2)
        {
            if (op == Searcher.Operator.Between) return source >= value1 && source <= value2;
            if (op == Searcher.Operator.Equal) return source == value1;
            if (op == Searcher.Operator.GreaterThan) return source > value1;
            if (op == Searcher.Operator.GreaterThanEqual) return source >= value1;
            if (op == Searcher.Operator.LessThan) return source < value1;
            if (op == Searcher.Operator.LessThanEqual) return source <= value1;
            if (op == Searcher.Operator.NotEqual) return source != value1;
            // For numbers, Empty means zero and NotEmpty means non-zero.
            if (op == Searcher.Operator.Empty) return source == 0;
            if (op == Searcher.Operator.NotEmpty) return source != 0;
            return false;
        }
        /// <summary>
        /// Same rules as the long overload. The short operands are promoted to int before
        /// comparison, so no comparison can overflow.
        /// </summary>
        public static bool Evaluate(Searcher.Operator op, short source, short value1, short value2)
        {
            if (op == Searcher.Operator.Between) return source >= value1 && source <= value2;
            if (op == Searcher.Operator.Equal) return source == value1;
            if (op == Searcher.Operator.GreaterThan) return source > value1;
            if (op == Searcher.Operator.GreaterThanEqual) return source >= value1;
            if (op == Searcher.Operator.LessThan) return source < value1;
            if (op == Searcher.Operator.LessThanEqual) return source <= value1;
            if (op == Searcher.Operator.NotEqual) return source != value1;
            if (op == Searcher.Operator.Empty) return source == 0;
            if (op == Searcher.Operator.NotEmpty) return source != 0;
            return false;
        }
        /// <summary>
        /// Same rules as the long overload. Empty and NotEmpty are tested first, but because each
        /// op matches a single branch, the order of the checks does not change any result.
        /// </summary>
        public static bool Evaluate(Searcher.Operator op, decimal source, decimal value1, decimal value2)
        {
            if (op == Searcher.Operator.Empty) return source == 0;
            if (op == Searcher.Operator.NotEmpty) return source != 0;
            if (op == Searcher.Operator.Between) return source >= value1 && source <= value2;
            if (op == Searcher.Operator.Equal) return source == value1;
            if (op == Searcher.Operator.GreaterThan) return source > value1;
            if (op == Searcher.Operator.GreaterThanEqual) return source >= value1;
            if (op == Searcher.Operator.LessThan) return source < value1;
            if (op == Searcher.Operator.LessThanEqual) return source <= value1;
            if (op == Searcher.Operator.NotEqual) return source != value1;
            return false;
        }
        /// <summary>
        /// Tests a string source against op. When caseSense is false, all three strings are
        /// upper-cased first; for example, source "abc" with Contains and value1 "B" becomes "ABC"
        /// and "B", and IndexOf returns 1, so the result is true. Compare, IndexOf, StartsWith,
        /// EndsWith and ToUpper here all follow the current culture's rules.
        /// </summary>
        public static bool Evaluate(Searcher.Operator op, string source, string value1, string value2, bool caseSense)
        {
            // ToUpper is called on value1, value2 and source, so none of them may be null when
            // caseSense is false; value2 must be non-null even when op is not Between.
            if (!caseSense)
            {
                value1 = value1.ToUpper();
                value2 = value2.ToUpper();
                source = source.ToUpper();
            }
            // Between is inclusive at both ends. A source below value1 skips this block, and a
            // source above value2 falls through to the final false, because no later branch
            // matches Between.
            if ((op == Searcher.Operator.Between) && (string.Compare(source, value1) >= 0))
            {
                if (string.Compare(source, value2) <= 0) return true;
            }
            // Every comparison operator requires a non-empty source. An empty source skips the
            // inner return and falls through to the final false, so only Empty returns true for an
            // empty string.
            if (op == Searcher.Operator.Contains)
                if (source.Length > 0) return source.IndexOf(value1) >= 0;
            if (op == Searcher.Operator.Empty) return source.Length == 0;
            if (op == Searcher.Operator.EndsWith)
                if (source.Length > 0) return source.EndsWith(value1);
            if (op == Searcher.Operator.Equal)
                if (source.Length > 0) return string.Compare(source, value1) == 0;
            if (op == Searcher.Operator.GreaterThan)
                if (source.Length > 0) return string.Compare(source, value1) > 0;
            if (op == Searcher.Operator.GreaterThanEqual)
                if (source.Length > 0) return string.Compare(source, value1) >= 0;
            if (op == Searcher.Operator.LessThan)
                if (source.Length > 0) return string.Compare(source, value1) < 0;
            if (op == Searcher.Operator.LessThanEqual)
                if (source.Length > 0) return string.Compare(source, value1) <= 0;
            if (op == Searcher.Operator.NotContains)
                if (source.Length > 0) return source.IndexOf(value1) < 0;
            if (op == Searcher.Operator.NotEmpty) return source.Length > 0;
            if (op == Searcher.Operator.NotEqual)
                if (source.Length > 0) return string.Compare(source, value1) != 0;
            if (op == Searcher.Operator.StartsWith)
                if (source.Length > 0) return source.StartsWith(value1);
            return false;
        }
        /// <summary>
        /// Same rules as the long overload, with exact equality on doubles. A NaN source fails
        /// every ordered comparison and Equal, but passes NotEqual and NotEmpty.
        /// </summary>
        public static bool Evaluate(Searcher.Operator op, double source, double value1, double value2)
        {
            if (op == Searcher.Operator.Between) return source >= value1 && source <= value2;
            if (op == Searcher.Operator.Equal) return source == value1;
            if (op == Searcher.Operator.GreaterThan) return source > value1;
            if (op == Searcher.Operator.GreaterThanEqual) return source >= value1;
            if (op == Searcher.Operator.LessThan) return source < value1;
            if (op == Searcher.Operator.LessThanEqual) return source <= value1;
            if (op == Searcher.Operator.NotEqual) return source != value1;
            if (op == Searcher.Operator.Empty) return source == 0;
            if (op == Searcher.Operator.NotEmpty) return source != 0;
            return false;
        }
        /// <summary>
        /// Tests a date source against op, comparing year, month and day only, so times of day are
        /// ignored. Common.NoDate() stands for an unset date.
        /// </summary>
        public static bool Evaluate(Searcher.Operator op, DateTime source, DateTime value1, DateTime value2)
        {
            // Empty and NotEmpty are decided before the value1 check, since they need no
            // comparison value.
            if (op == Searcher.Operator.NotEmpty)
            {
                if (source == Common.NoDate()) return false;
                return true;
            }
            if (op == Searcher.Operator.Empty)
            {
                if (source == Common.NoDate()) return true;
                return false;
            }
            // When the first comparison value is unset, every remaining operator returns false,
            // including NotEqual.
            if (value1 == Common.NoDate()) return false;
            int y1, m1, d1, y2, m2, d2, y3, m3, d3;
            // Splitting each date into year, month and day drops the time part; two stamps on the
            // same day with different hours therefore count as Equal.
            y1 = source.Year; m1 = source.Month; d1 = source.Day;
            y2 = value1.Year; m2 = value1.Month; d2 = value1.Day;
            y3 = 0; m3 = 0; d3 = 0;
            if (op == Searcher.Operator.Between)
            {
                y3 = value2.Year; m3 = value2.Month; d3 = value2.Day;
            }
            // Between is decided year first. With a start in year 3 and an end in year 7, a source
            // in year 5 returns true immediately. A source in year 3 must be on or after the start
            // month and day; it then returns true if year 3 is before the end year, otherwise it
            // falls through to the end-month and end-day checks. For example, a source in the end
            // year with month 3 and end month 4 returns true.
            if (op == Searcher.Operator.Between)
            {
                if (y3 == 0) return false;
                if (y1 < y2 || y1 > y3) return false;
                if (y1 > y2 && y1 < y3) return true;
                if (y1 == y2)
                {
                    if (m1 < m2) return false;
                    if (m1 == m2 && d1 < d2) return false;
                    if (y1 < y3) return true;
                }
                if (m1 > m3) return false;
                if (m1 < m3) return true;
                if (d1 > d3) return false;
                return true;
            }
            // Equal and NotEqual compare all three parts, so dates differing only in time of day
            // are Equal.
            if (op == Searcher.Operator.Equal) return y1 == y2 && m1 == m2 && d1 == d2;
            // Each ordered comparison checks year, then month, then day, and returns as soon as
            // one part differs. The strict and inclusive forms differ only in the final day test.
            if (op == Searcher.Operator.GreaterThan)
            {
                if (y1 > y2) return true;
                if (y1 < y2) return false;
                if (m1 > m2) return true;
                if (m1 < m2) return false;
                if (d1 > d2) return true;
                return false;
            }
            if (op == Searcher.Operator.GreaterThanEqual)
            {
                if (y1 > y2) return true;
                if (y1 < y2) return false;
                if (m1 > m2) return true;
                if (m1 < m2) return false;
                if (d1 >= d2) return true;
                return false;
            }
            if (op == Searcher.Operator.LessThan)
            {
                if (y1 < y2) return true;
                if (y1 > y2) return false;
                if (m1 < m2) return true;
                if (m1 > m2) return false;
                if (d1 < d2) return true;
                return false;
            }
            if (op == Searcher.Operator.LessThanEqual)
            {
                if (y1 < y2) return true;
                if (y1 > y2) return false;
                if (m1 < m2) return true;
                if (m1 > m2) return false;
                if (d1 <= d2) return true;
                return false;
            }
            if (op == Searcher.Operator.NotEqual) return y1 != y2 || m1 != m2 || d1 != d2;
            return false;
        }
    }
}
