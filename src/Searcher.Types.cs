using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlServerCe;
using System.Windows.Forms;

namespace SyvoTo
{
    ///<summary>[SyvoToDoc] This class is responsible for new 4.3 Searches. New searches include 
    ///Power Search, From/To Search, Plate Number Search, and New Keyword search. All other searches
    ///will continue to use the regular 4.2 search routines in Stamp.cs. Many properties of Stamp
    ///(and non-static properties of Stamp) were passed into this class so that this class could run
    ///independant of Stamp (which required a class instance just to use static methods). Stamp *must*
    ///use the Searcher class for the 4.3 searches.</summary>
    public partial class Searcher
    {        
        /// <summary>Searches endure different levels of complexity.  
        /// L1 only performs one search.  L1andL2 performs two searches where all 
        /// results from the first search must appear in the second search (similar to
        /// DB2).  L1orL2 finds all from the first search -or- the second search.
        /// L1andL2andL3 peforms three searches where results of all three searches are
        /// shown (different from DB2 in that DB2 allows you to perform three searches
        /// but only shows you the results of the third search).  L1orL2orL3 shows
        /// results for the first search or the second search or the third search
        /// combined.</summary>
        public enum PowerSearchLevel { L1, L1andL2, L1orL2, L1andL2andL3, L1orL2OrL3,
            /// <summary>
            /// The combined levels group two of the searches before joining the third. For example,
            /// L1orL2_andL3 reads as (L1 or L2) and L3, while L1and_L2orL3 reads as L1 and (L2 or
            /// L3).
            /// </summary>
            L1orL2_andL3, L1and_L2orL3, L1or_L2andL3, L1andL2_orL3 }

        /// <summary>There are several different search types that can be performed.
        /// These include Primary (Fenmenix, Minkus, etc.), Text, Numeric, Date, Currency,
        /// Custom (either conventional or modified), grade, PNC, PNB, Power Level (sub
        /// search), Power Search (contains substructure to search), and FDC.</summary>
        public enum PowerSearchType { Primary, AllText, AllNumeric, AllDate, AllCurrency, 
            Custom, Grades, PNC, PNB, PWL, PSL, FDC }

        ///<summary>[IGNORE] The value type being searched for the FDC search (either item, or
        ///totals)</summary>
        public enum FDCValueType
        {
            ItemValue, ItemNetValue, ItemPurchasePrice, ItemSellPrice, ItemNetProfit,
            TotalNetValue, TotalBuy, TotalSell, TotalNetProfit
        }
        ///<summary>[IGNORE] The quantity type being searched for the FDC search (either full
        ///quantity, or net quantity)</summary>
        public enum FDCQtyType { Quantity, NetQuantity }
        ///<summary>[IGNORE] The value type being searched for the GRD search (either item, or
        ///selection, or totals)</summary>
        public enum GRDValueType
        {
            ItemMarketValue, ItemUserValue, ItemNetValue, ItemBuyPrice, ItemSellPrice,
            ItemNetProfit, SelNetValue, SelBuyPrice, SelSellPrice, SelNetProfit, 
            TotalNetValue, TotalBuyPrice, TotalSellPrice, TotalNetProfit
        }
        ///<summary>[IGNORE] The quantity type being searched for the GRD search (either item, or
        ///selection, or totals)</summary>
        public enum GRDQtyType { ItemGrade, ItemStamp, SPG, SelGrade, SelStamp,
            TotalGrade, TotalStamp }
        ///<summary>[IGNORE] The value type being searched for the PNC search (either item, or
        ///strip, or totals)</summary>
        public enum PNCValueType
        {
            ItemValue, ItemNetValue, ItemPurchasePrice, ItemSellPrice, ItemNetProfit,
            StripNetValue, StripTotalBuy, StripTotalSell, StripNetProfit,
            TotalNetValue, TotalBuy, TotalSell, TotalNetProfit
        }
        ///<summary>[IGNORE] The quantity type being searched for the PNC search (either item, or
        ///strip, or net strip)</summary>
        public enum PNCQtyType { Quantity, StripQuantity, NetQuantity }
        ///<summary>[IGNORE] The value type being searched for the PNB search (either item, or
        ///hh, or totals)</summary>
        public enum PNBValueType
        {
            ItemValue, ItemNetValue, ItemPurchasePrice, ItemSellPrice, ItemNetProfit,
            HNHNetValue, HNHTotalBuy, HNHTotalSell, HNHNetProfit,
            TotalNetValue, TotalBuy, TotalSell, TotalNetProfit
        }
        ///<summary>[IGNORE] The quantity type being searched for the PNB search (either item, or
        ///hh, or net hh)</summary>
        public enum PNBQtyType { Quantity, HNHQuantity, NetQuantity }
        ///<summary>[IGNORE] The location to search in (either splied, inventoried, all, custom, or
        ///modified only).</summary>
        public enum SearchIn { Supplied, Inventoried, All, Custom, Modified, ModifiedCustom,
            SuppliedNoInv, Signed, CommonOnly }
        ///<summary>[IGNORE] The type of key to search on (fenmenix, minkus, or alt)</summary>
        public enum KeyType { Fenmenix, Minkus, AltCat1, AltCat2, AltCat3, AltCat4,
            UserCat1, UserCat2, UserCat3, UserCat4, NONE }
        ///<summary>[IGNORE] The operator to use in comparing values (string, currency, integer, boolean)</summary>
        public enum Operator { Contains, NotContains, Equal, NotEqual, LessThan, 
            GreaterThan, LessThanEqual, GreaterThanEqual, StartsWith, EndsWith, Between,
            NotEmpty, Empty, IsYes, IsNo }
        ///<summary>[IGNORE] The operator to search for the value and quantity in the FDC search</summary>
        public enum VQOperator { All, GT, LT, EQ, GTE, LTE, NE, BET }
        ///<summary>[IGNORE] The place in the prefs to get (set) the grade search type.</summary>
        public enum SearchGradeType { SingleValues, NetValues, YourValues, 
            PurchasePrice, SellPrice }
        ///<summary>[IGNORE] How the search results are shown.</summary>
        public enum ShowResults { SpreadSheet, Thumbnail, Navlist, MainWindow, DataBrowser }
        ///<summary>[IGNORE] The location match comparison to do.</summary>
        public enum LocationMatch { DoNotMatch, Partial, Exact, AnyLocation, 
            MissingAll, MissingLocation }

        ///<summary>Holds parameters to a search.  This is for the primary (Fenmenix, Minkus, etc.) search.</summary>
        public struct PowerLevel
        {
            ///<summary>The overall search type (cannot be Grades type, use the other function)</summary>
            public PowerSearchType Type;
            ///<summary>The actual field name to search in, such as "Country" for the text search</summary>
            public string Name;
            ///<summary>The table where the field is at</summary>
            public Constants.TableSource Source;
            ///<summary>The actual field class to search, such as "Text" for the text search</summary>
            public Constants.FieldClass Class;
            ///<summary>[IGNORE] The "from" value of the search</summary>
            public string Value1;
            ///<summary>The "to" value of the search</summary>
            public string Value2;
            ///<summary>Whether or not the search is case sensitive or not</summary>
            public bool CaseSensitive;
            ///<summary>The level 1 value for the text search</summary>
            public string StrValue1;
            ///<summary>The level 2 value for the text search</summary>
            public string StrValue2;
            ///<summary>The operator for the text search</summary>
            public Operator OpString;
            ///<summary>The level 1 value for the currency search</summary>
            public Decimal DecValue1;
            ///<summary>The level 2 value for the currency search</summary>
            public Decimal DecValue2;
            ///<summary>The operator for the currency search</summary>
            public Operator OpCurrency;
            ///<summary>The level 1 value for the integer search</summary>
            public Int64 IntValue1;
            ///<summary>The level 2 value for the integer search</summary>
            public Int64 IntValue2;
            ///<summary>The operator for the integer search</summary>
            public Operator OpInteger;
            ///<summary>The level 1 value for the double search</summary>
            public double DblValue1;
            ///<summary>The level 2 value for the double search</summary>
            public double DblValue2;
            ///<summary>The operator for the double search</summary>
            public Operator OpDouble;
            ///<summary>The level 1 value for the date search</summary>
            public DateTime DatValue1;
            ///<summary>The level 2 value for the date search</summary>
            public DateTime DatValue2;
            ///<summary>The operator for the date search</summary>
            public Operator OpDate;
            ///<summary>The level 1 value for the boolean search</summary>
            public bool BooValue1;
            ///<summary>The level 2 value for the boolean search</summary>
            public bool BooValue2;
            ///<summary>The operator for the boolean search</summary>
            public Operator OpBoolean;
            ///<summary>The grade types to search within that</summary>
            public List<string> Grades;
            ///<summary>The field names to search from</summary>
            public List<string> Fields;
            ///<summary>The sources to search from</summary>
            public List<Constants.TableSource> Sources;
        }
        ///<summary>Holds parameters to a search.  This is for the master search.  Allows
        ///multiple substructures.</summary>
        public struct PowerProfile
        {
            ///<summary>The place to search in (supplied, inventory, all, modified only, 
            ///custom, or modified custom).</summary>
            public SearchIn SearchIn;
            ///<summary>The levels to search at</summary>
            public PowerSearchLevel Level;
            ///<summary>How the results will display (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>A list of the searches to perform</summary>
            public List<PowerLevel> Searches;
            ///<summary>[IGNORE]The names of fields to sort in for the inventory Profile</summary>
            public string ProfInventory;
            ///<summary>[IGNORE]The names of fields to sort on for the supplied Profile</summary>
            public string ProfSupplied;
            ///<summary>[IGNORE]The names of fields to sort on for the mixed (other) Profile</summary>
            public string ProfMixed;
            ///<summary>Whether or not to ignore duplicates of items on search results</summary>
            public bool IgnoreDups;
            ///<summary>Whether or not to manually sort search results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>Whether or not to use only variety numbers</summary>
            public bool MainVariety;
            ///<summary>The names of the fields to sort on</summary>
            public List<string> SortNames;
            ///<summary>The tables of the fields to sort on</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort on the field ascending or descending</summary>
            public List<bool> SortAsc;
            ///<summary>[IGNORE] The title of the search.</summary>
            public string Title;
        }

        ///<summary>Holds parameters to a search.  This is for the From/To search.</summary>
        public struct FromToProfile
        {
            ///<summary>The place to search (supplied, inventory, all, modified only, 
            ///custom, or modified custom.</summary>
            public SearchIn SearchIn;
            ///<summary>The type of key to search on (Fenmenix, Minkus, etc)</summary>
            public string TypeToShow;
            ///<summary>The Fenmenix number of the starting spot</summary>
            public string FromFenmenix;
            ///<summary>The Fenmenix number of the ending spot</summary>
            public string ToFenmenix;
            ///<summary>[IGNORE]The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public Constants.DupType DupType;
            ///<summary>Whether or not to manually sort on search results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>How the results will be seen (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The names of the fields to sort on</summary>
            public List<string> SortNames;
            ///<summary>The tables of the fields to sort on</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort the fields ascending or descending</summary>
            public List<bool> SortAsc;
            ///<summary>Whether or not to only search the main varieties</summary>
            public bool MainOnly;
            ///<summary>Whether or not to use the grade filter to restrict main variety search results</summary>
            public bool GradeFilter;
            ///<summary>[IGNORE] The start of the search range</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The end of the search range</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
        }
        ///<summary>Holds parameters to a search.  This is for the advanced From/To search.</summary>
        public struct AdvFromToProfile
        {
            ///<summary>The place to search (supplied, inventory, all, modified only, 
            ///custom, or modified custom.</summary>
            public SearchIn SearchIn;
            ///<summary>The type of key to search on (Fenmenix, Minkus, etc)</summary>
            public string TypeToShow;
            ///<summary>The type of key to search from</summary>
            public KeyType KeyType;
            ///<summary>The Fenmenix number of the starting spot</summary>
            public string FromID;
            ///<summary>The Fenmenix number of the ending spot</summary>
            public string ToID;
            ///<summary>[IGNORE]The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public Constants.DupType DupType;
            ///<summary>Whether or not to manually sort on search results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>How the results will be seen (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The names of the fields to sort on</summary>
            public List<string> SortNames;
            ///<summary>The tables of the fields to sort on</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort the fields ascending or descending</summary>
            public List<bool> SortAsc;
            ///<summary>Whether or not to only search the main varieties</summary>
            public bool MainOnly;
            ///<summary>The from year to search under</summary>
            public string YearFrom;
            ///<summary>The to year to search under</summary>
            public string YearTo;
            ///<summary>The date of issue of the stamp</summary>
            public string DOI;
            ///<summary>The denomination color of the stamp</summary>
            public string DenomColor;
            ///<summary>The perforation type on the stamp</summary>
            public string Perf;
            ///<summary>The watermark on the stamp</summary>
            public string H2O;
            ///<summary>The notes to search on</summary>
            public string Notes;
            ///<summary>The location the stamp is in</summary>
            public string Location;
            ///<summary>The cross reference location on the stamp</summary>
            public string XRef;
            ///<summary>The category of the stamp</summary>
            public string Category;
            ///<summary>[IGNORE] Whether or not to allow all grades to match (or just one)</summary>
            public bool GradeFilter;
            ///<summary>[IGNORE] The start of the search range</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The end of the search range</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
        }
        ///<summary>Holds parameters to a search.  This is for the RME search.</summary>
        public struct RMECustProfile
        {
            ///<summary>Whether or not to search for the whole range</summary>
            public bool WholeRange;
            ///<summary>The starting address</summary>
            public string FromID;
            ///<summary>The ending address</summary>
            public string ToID;
            ///<summary>The prefix to add to all keys generated</summary>
            public string Prefix;
            ///<summary>The suffix to add to all keys generated</summary>
            public string Suffix;
            ///<summary>[IGNORE] The profile to search on</summary>
            public string Profile;
            ///<summary>The year of issue</summary>
            public string Year;
            ///<summary>The date of issue of the stamp</summary>
            public string DOI;
            ///<summary>The denomination color of the stamp</summary>
            public string DenomColor;
            ///<summary>The perforation of the stamp</summary>
            public string Perf;
            ///<summary>The watermark on the stamp</summary>
            public string H2O;
            ///<summary>The notes to search on</summary>
            public string Notes;
            ///<summary>[IGNORE] The starting address for all ranges selected</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The ending address for all ranges selected</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
        }
        ///<summary>Holds parameters to a search.  This is for the SPrice search.</summary>
        public struct SPriceProfile
        {
            ///<summary>The type of key to search on</summary>
            public string TypeToShow;
            ///<summary>The starting Fenmenix number</summary>
            public string FromFenmenix;
            ///<summary>The ending Fenmenix number</summary>
            public string ToFenmenix;
            ///<summary>[IGNORE] The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to manually sort or use the sort engine</summary>
            public bool ReportSort;
            ///<summary>What format to show the results in</summary>
            public ShowResults ShowAs;
            ///<summary>The field names to sort on</summary>
            public List<string> SortNames;
            ///<summary>The tables of the fields to sort on</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort the fields ascending or descending</summary>
            public List<bool> SortAsc;
            ///<summary>Whether or not to search main varieties only</summary>
            public bool MainOnly;
            ///<summary>The value of the operator (such as GT, LT, EQ, BET, etc)</summary>
            public VQOperator Operator;
            ///<summary>The start of any searching values</summary>
            public decimal FromValue;
            ///<summary>The end of any searching values</summary>
            public decimal ToValue;
            ///<summary>Whether or not to search a specific price (if false then a type)</summary>
            public bool ByPrice;
            ///<summary>[IGNORE] The value of the price to search in</summary>
            public Stamp.SuppliedPrice Price;
            ///<summary>[IGNORE] The grades to search in (if not by price)</summary>
            public List<string> Grades;
            ///<summary>[IGNORE] The start of the range</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The end of the range</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search.</summary>
            public string Title;
        }
        ///<summary>Holds parameters to a search.  This is for the Keyword search.</summary>
        public struct KeyWordProfile
        {
            ///<summary>[IGNORE] The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public bool IgnoreDups;
            ///<summary>Whether or not to manually sort search results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>How to show the results (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The field names to sort on</summary>
            public List<string> SortNames;
            ///<summary>The tables of the fields to sort on</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort ascending or descending on the fields</summary>
            public List<bool> SortAsc;
            ///<summary>Whether or not to search for main varieties only</summary>
            public bool MainOnly;
            ///<summary>Whether or not to leave notes out of the keyword search</summary>
            public bool NoNotes;
            ///<summary>The keyword to search on</summary>
            public string KeyWord;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
        }
        ///<summary>Holds parameters to a search.  This is for the In one field search.</summary>
        public struct OneFieldProfile
        {
            ///<summary>The place to search (supplied, inventory, all, modified only, 
            ///custom, or modified custom)</summary>
            public SearchIn SearchIn;
            ///<summary>The address of the keys (fenmenix, minkus, alt, etc)</summary>
            public string TypeToShow;
            ///<summary>The starting Fenmenix number</summary>
            public string FromFenmenix;
            ///<summary>The ending Fenmenix number</summary>
            public string ToFenmenix;
            ///<summary>[IGNORE] The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public Constants.DupType DupType;
            ///<summary>Whether or not to manually report on the results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>How to show results (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The names of the fields to sort on</summary>
            public List<string> SortNames;
            ///<summary>The tables of the fields to sort on</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort the fields ascending or descending</summary>
            public List<bool> SortAsc;
            ///<summary>Whether or not to manually search for main varieties only</summary>
            public bool MainOnly;
            ///<summary>The table the field belongs to</summary>
            public Constants.TableSource FieldSource;
            ///<summary>The name of the field itself</summary>
            public string FieldName;
            ///<summary>The operator to search with on the value specified</summary>
            public Operator Operator;
            ///<summary>The "from" component in comparing values</summary>
            public string FromValue;
            ///<summary>The "to" component in comparing values</summary>
            public string ToValue;
            ///<summary>Whether or not to put key and keylong in the search criteria</summary>
            public bool KeyOnly;
            ///<summary>Whether or not to include custom fields in the search criteria</summary>
            public bool AllCustom;
            ///<summary>[IGNORE] The starting range for the search</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The ending range for the search</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
        }
        ///<summary>Contains parameters of a search for line items.</summary>
        public struct LineItemProfile
        {
            ///<summary>The type of key to show results in</summary>
            public string TypeToShow;
            ///<summary>The type of key to search with</summary>
            public KeyType KeyType;
            ///<summary>The starting Fenmenix number</summary>
            public string FromID;
            ///<summary>The ending Fenmenix number</summary>
            public string ToID;
            ///<summary>[IGNORE] The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public Constants.DupType DupType;
            ///<summary>The names of the fields to sort on</summary>
            public List<string> SortNames;
            ///<summary>The tables of the fields to sort on</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort the fields ascending or descending</summary>
            public List<bool> SortAsc;
            ///<summary>Whether or not to match on main varieties only</summary>
            public bool MainOnly;
            ///<summary>The starting year to search from</summary>
            public string YearFrom;
            ///<summary>The ending year to search from</summary>
            public string YearTo;
            ///<summary>The date of issue of the stamp</summary>
            public string DOI;
            ///<summary>The denomination color of the stamp</summary>
            public string DenomColor;
            ///<summary>The perforation of the stamp</summary>
            public string Perf;
            ///<summary>The watermark of the stamp</summary>
            public string H2O;
            ///<summary>The notes to search in</summary>
            public string Notes;
            ///<summary>The location the stamp at</summary>
            public string Location;
            ///<summary>The cross reference location the stamp is at</summary>
            public string XRef;
            ///<summary>The category of the stamp</summary>
            public string Category;
            ///<summary>Whether or not to match all grades</summary>
            public bool AllGrades;
            ///<summary>The specific grades to search in</summary>
            public List<string> Grades;
            ///<summary>[IGNORE] Whether or not to search in GRD lineitems</summary>
            public bool UseGRD;
            ///<summary>[IGNORE] Whether or not to search in PNC lineitems</summary>
            public bool UsePNC;
            ///<summary>[IGNORE] Whether or not to search in PNB lineitems</summary>
            public bool UsePNB;
            ///<summary>[IGNORE] Whether or not to search in FDC lineitems</summary>
            public bool UseFDC;
            ///<summary>[IGNORE] The starting range of the search</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The ending range of the search</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
        }
        ///<summary>Holds parameters to a search.  This is for the location search.</summary>
        public struct LocSearchProfile
        {
            ///<summary>The place to search (supplied, inventory, all, modified only, 
            ///custom, or modified custom)</summary>
            public SearchIn SearchIn;
            ///<summary>The type of key to show results in</summary>
            public string TypeToShow;
            ///<summary>The starting Fenmenix number</summary>
            public string FromFenmenix;
            ///<summary>The ending Fenmenix number</summary>
            public string ToFenmenix;
            ///<summary>[IGNORE] The profile to sort on for standard results</summary>
            public string ProfileStd;
            ///<summary>[IGNORE] The profile to sort on for lineitem results</summary>
            public string ProfileLin;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public Constants.DupType DupType;
            ///<summary>Whether or not to manually report on the results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>How to show results (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The names of the fields to sort on</summary>
            public List<string> SortNames;
            ///<summary>The tables of the fields to sort on</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort the fields ascending or descending</summary>
            public List<bool> SortAsc;
            ///<summary>Whether or not to search for main varieties only</summary>
            public bool MainOnly;
            ///<summary>The main location value to match</summary>
            public string ValueMain;
            ///<summary>The sub location value to match</summary>
            public string ValueSub;
            ///<summary>Whether or not to search the lineitem locations</summary>
            public bool UseLineItem;
            ///<summary>How to match the main location</summary>
            public LocationMatch MatchMain;
            ///<summary>How to match the sub location</summary>
            public LocationMatch MatchSub;
            ///<summary>Whether or not to search in GRD lineitems</summary>
            public bool SearchGRD;
            ///<summary>Whether or not to search in FDC lineitems</summary>
            public bool SearchFDC;
            ///<summary>Whether or not to search in PNC lineitems</summary>
            public bool SearchPNC;
            ///<summary>Whether or not to search in PNB lineitems</summary>
            public bool SearchPNB;
            ///<summary>Whether or not to include non matches in the spreadsheet headers</summary>
            public bool ExcludeNonMatches;
            ///<summary>Whether or not both the main and sub location must match</summary>
            public bool MatchBoth;
            ///<summary>[IGNORE] The starting range for the search</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The ending range for the search</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
        }
        ///<summary>Holds paramaters to the PNC search.  This search relies on the value types and
        ///quantity type of inventory lineitems</summary>
        public struct PNCSearchProfile
        {
            ///<summary>The place to search in (supplied, inventory, all, modified only, 
            ///custom, or modified custom)</summary>
            public SearchIn SearchIn;
            ///<summary>The type of key to show results in</summary>
            public string TypeToShow;
            ///<summary>The type of key to search on (Fenmenix, Minkus, etc)</summary>
            public KeyType KeyType;
            ///<summary>The starting Fenmenix number</summary>
            public string FromID;
            ///<summary>The ending Fenmenix number</summary>
            public string ToID;
            ///<summary>[IGNORE] The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public bool IgnoreDups;
            ///<summary>Whether or not to manually report on the results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>Whether or not to search on main varieties only</summary>
            public bool MainOnly;
            ///<summary>How to show the results (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The from year to search in</summary>
            public string YearFrom;
            ///<summary>The ending year to search in</summary>
            public string YearTo;
            ///<summary>The date of issue of the stamp</summary>
            public string DOI;
            ///<summary>The denomination color of the stamp</summary>
            public string DenomColor;
            ///<summary>The perforation of the stamp</summary>
            public string Perf;
            ///<summary>The watermark of the stamp</summary>
            public string H2O;
            ///<summary>The notes to search in</summary>
            public string Notes;
            ///<summary>The location the stamp is at</summary>
            public string Location;
            ///<summary>The cross reference location the stamp is at</summary>
            public string XRef;
            ///<summary>The category of the stamp</summary>
            public string Category;
            ///<summary>The value type to find equal or not equal to</summary>
            public PNCValueType ValueType;
            ///<summary>The value operator (GT, LT, EQ, etc)</summary>
            public VQOperator OpValue;
            ///<summary>The quantity operator (GT, LT, EQ, etc)</summary>
            public VQOperator OpQuantity;
            ///<summary>What type of quantity to use in the search (quantity, strip quantity, net)</summary>
            public PNCQtyType QType;
            ///<summary>The starting value to search in</summary>
            public decimal ValueFrom;
            ///<summary>The ending value to search in</summary>
            public decimal ValueTo;
            ///<summary>The starting quantity to search in</summary>
            public int QuantityFrom;
            ///<summary>The ending quantity to search in</summary>
            public int QuantityTo;
            ///<summary>The starting buy date to search in</summary>
            public DateTime BuyFrom;
            ///<summary>The ending buy date to search in</summary>
            public DateTime BuyTo;
            ///<summary>The starting selling date to search in</summary>
            public DateTime SellFrom;
            ///<summary>The ending selling date to search in</summary>
            public DateTime SellTo;
            ///<summary>Whether or not to search in pencil strips of 1</summary>
            public bool StripOf1;
            ///<summary>Whether or not to search in pencil strips of 3</summary>
            public bool StripOf3;
            ///<summary>Whether or not to search in pencil strips of 5</summary>
            public bool StripOf5;
            ///<summary>Whether or not to supress zero quantities of items</summary>
            public bool SuppZeroQty;
            ///<summary>Whether or not to supress zero value lineitems</summary>
            public bool SuppZeroVal;
            ///<summary>Whether or not to include non matches in the spreadsheet headers</summary>
            public bool ExcludeNonMatch;
            ///<summary>Whether or not to allow *any* dates, such as buy, sell, or no dates</summary>
            public bool AnyDates;
            ///<summary>The plate number to search</summary>
            public string PlateNumber;
            ///<summary>The SNotes (stamp notes) to search</summary>
            public string SNotes;
            ///<summary>The UNotes (user notes) to search</summary>
            public string UNotes;
            ///<summary>Whether or not to search on image existance (and if so, this gets set)</summary>
            public string Image;
            ///<summary>The names of the fields to sort the search results by</summary>
            public List<string> SortNames;
            ///<summary>The tables to take the fields to sort the search results by from</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort in ascending or descending order</summary>
            public List<bool> SortAsc;
            ///<summary>[IGNORE] The from value of the search range</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The end value of the search range</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
            ///<summary>[IGNORE] Whether or not to search a named profile</summary>
            public bool Default;
            ///<summary>[IGNORE] The operator to use for value comparison purposes</summary>
            public Operator OpV;
            ///<summary>[IGNORE] The operator to use for quantity comparison purposes</summary>
            public Operator OpQ;
        }
        ///<summary>Holds paramaters to the PNB search.  This search relies on the value types and
        ///quantity type of inventory lineitems</summary>
        public struct PNBSearchProfile
        {
            ///<summary>The place to search in (supplied, inventory, all, modified only, 
            ///custom, or modified custom)</summary>
            public SearchIn SearchIn;
            ///<summary>The type of key to show results in</summary>
            public string TypeToShow;
            ///<summary>The type of key to search on (Fenmenix, Minkus, etc)</summary>
            public KeyType KeyType;
            ///<summary>The starting Fenmenix number</summary>
            public string FromID;
            ///<summary>The ending Fenmenix number</summary>
            public string ToID;
            ///<summary>[IGNORE] The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public bool IgnoreDups;
            ///<summary>Whether or not to manually report on the results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>Whether or not to search on main varieties only</summary>
            public bool MainOnly;
            ///<summary>How to show the results (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The from year to search in</summary>
            public string YearFrom;
            ///<summary>The ending year to search in</summary>
            public string YearTo;
            ///<summary>The date of issue of the stamp</summary>
            public string DOI;
            ///<summary>The denomination color of the stamp</summary>
            public string DenomColor;
            ///<summary>The perforation of the stamp</summary>
            public string Perf;
            ///<summary>The watermark of the stamp</summary>
            public string H2O;
            ///<summary>The notes to search in</summary>
            public string Notes;
            ///<summary>The location the stamp is at</summary>
            public string Location;
            ///<summary>The cross reference location the stamp is at</summary>
            public string XRef;
            ///<summary>The category of the stamp</summary>
            public string Category;
            ///<summary>The value type to find equal or not equal to</summary>
            public PNBValueType ValueType;
            ///<summary>The value operator (GT, LT, EQ, etc)</summary>
            public VQOperator OpValue;
            ///<summary>The quantity operator (GT, LT, EQ, etc)</summary>
            public VQOperator OpQuantity;
            ///<summary>What type of quantity to use in the search (quantity, hinged/never hinged quantity, net)</summary>
            public PNBQtyType QType;
            ///<summary>The starting value to search in</summary>
            public decimal ValueFrom;
            ///<summary>The ending value to search in</summary>
            public decimal ValueTo;
            ///<summary>The starting quantity to search in</summary>
            public int QuantityFrom;
            ///<summary>The ending quantity to search in</summary>
            public int QuantityTo;
            ///<summary>The starting buy date to search in</summary>
            public DateTime BuyFrom;
            ///<summary>The ending buy date to search in</summary>
            public DateTime BuyTo;
            ///<summary>The starting selling date to search in</summary>
            public DateTime SellFrom;
            ///<summary>The ending selling date to search in</summary>
            public DateTime SellTo;
            ///<summary>Whether or not to search hinged blocks</summary>
            public bool VF_H;
            ///<summary>Whether or not to search never hinged blocks</summary>
            public bool VF_NH;
            ///<summary>Whether or not to supress zero quantities of items</summary>
            public bool SuppZeroQty;
            ///<summary>Whether or not to supress zero value lineitems</summary>
            public bool SuppZeroVal;
            ///<summary>Whether or not to include non matches in the spreadsheet headers</summary>
            public bool ExcludeNonMatch;
            ///<summary>Whether or not to allow *any* dates, such as buy, sell, or no dates</summary>
            public bool AnyDates;
            ///<summary>The plate number to search</summary>
            public string PlateNumber;
            ///<summary>The SNotes (stamp notes) to search</summary>
            public string SNotes;
            ///<summary>The UNotes (user notes) to search</summary>
            public string UNotes;
            ///<summary>Whether or not to search on image existance (and if so, this gets set)</summary>
            public string Image;
            ///<summary>The names of the fields to sort the search results by</summary>
            public List<string> SortNames;
            ///<summary>The tables to take the fields to sort the search results by from</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort in ascending or descending order</summary>
            public List<bool> SortAsc;
            ///<summary>[IGNORE] The from value of the search range</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The end value of the search range</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
            ///<summary>[IGNORE] Whether or not to search a named profile</summary>
            public bool Default;
            ///<summary>[IGNORE] The operator to use for value comparison purposes</summary>
            public Operator OpV;
            ///<summary>[IGNORE] The operator to use for quantity comparison purposes</summary>
            public Operator OpQ;
        }
        ///<summary>Holds paramaters to the FDC search.  This search relies on the value types and
        ///quantity type of inventory lineitems</summary>
        public struct FDCSearchProfile
        {
            ///<summary>The type of key to show results in</summary>
            public string TypeToShow;
            ///<summary>The type of key to search on (Fenmenix, Minkus, etc)</summary>
            public KeyType KeyType;
            ///<summary>The starting Fenmenix number</summary>
            public string FromID;
            ///<summary>The ending Fenmenix number</summary>
            public string ToID;
            ///<summary>[IGNORE] The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public bool IgnoreDups;
            ///<summary>Whether or not to manually report on the results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>Whether or not to search on main varieties only</summary>
            public bool MainOnly;
            ///<summary>How to show the results (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The from year to search in</summary>
            public string YearFrom;
            ///<summary>The ending year to search in</summary>
            public string YearTo;
            ///<summary>The date of issue of the stamp</summary>
            public string DOI;
            ///<summary>The denomination color of the stamp</summary>
            public string DenomColor;
            ///<summary>The perforation of the stamp</summary>
            public string Perf;
            ///<summary>The watermark of the stamp</summary>
            public string H2O;
            ///<summary>The notes to search in</summary>
            public string Notes;
            ///<summary>The location the stamp is at</summary>
            public string Location;
            ///<summary>The cross reference location the stamp is at</summary>
            public string XRef;
            ///<summary>The category of the stamp</summary>
            public string Category;
            ///<summary>The value type to find equal or not equal to</summary>
            public FDCValueType ValueType;
            ///<summary>The value operator (GT, LT, EQ, etc)</summary>
            public VQOperator OpValue;
            ///<summary>The quantity operator (GT, LT, EQ, etc)</summary>
            public VQOperator OpQuantity;
            ///<summary>What type of quantity to use in the search (quantity, net)</summary>
            public FDCQtyType QType;
            ///<summary>The starting value to search in</summary>
            public decimal ValueFrom;
            ///<summary>The ending value to search in</summary>
            public decimal ValueTo;
            ///<summary>The starting quantity to search in</summary>
            public int QuantityFrom;
            ///<summary>The ending quantity to search in</summary>
            public int QuantityTo;
            ///<summary>The starting buy date to search in</summary>
            public DateTime BuyFrom;
            ///<summary>The ending buy date to search in</summary>
            public DateTime BuyTo;
            ///<summary>The starting selling date to search in</summary>
            public DateTime SellFrom;
            ///<summary>The ending selling date to search in</summary>
            public DateTime SellTo;
            ///<summary>Whether or not to supress zero quantities of items</summary>
            public bool SuppZeroQty;
            ///<summary>Whether or not to supress zero value lineitems</summary>
            public bool SuppZeroVal;
            ///<summary>Whether or not to include non matches in the spreadsheet headers</summary>
            public bool ExcludeNonMatch;
            ///<summary>Field on the FDC being searched</summary>
            public string FDCNumber;
            ///<summary>Field on the FDC being searched</summary>
            public string FDCMaker;
            ///<summary>Field on the FDC being searched</summary>
            public string DayIssued;
            ///<summary>Field on the FDC being searched</summary>
            public string Description;
            ///<summary>Field on the FDC being searched</summary>
            public string Comments;
            ///<summary>Whether or not to search on image existance (and if so, this gets set)</summary>
            public string Image;
            ///<summary>The names of the fields to sort the search results by</summary>
            public List<string> SortNames;
            ///<summary>The tables to take the fields to sort the search results by from</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort in ascending or descending order</summary>
            public List<bool> SortAsc;
            ///<summary>[IGNORE] The from value of the search range</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The end value of the search range</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
            ///<summary>[IGNORE] Whether or not to search a named profile</summary>
            public bool Default;
            ///<summary>[IGNORE] The operator to use for value comparison purposes</summary>
            public Operator OpV;
            ///<summary>[IGNORE] The operator to use for quantity comparison purposes</summary>
            public Operator OpQ;
        }
        ///<summary>Holds paramaters to the GRD search.  This search relies on the value types and
        ///quantity type of inventory lineitems</summary>
        public struct GradeSearchProfile
        {
            ///<summary>The type of key to show results in</summary>
            public string TypeToShow;
            ///<summary>The type of key to search on (Fenmenix, Minkus, etc)</summary>
            public KeyType KeyType;
            ///<summary>The starting Fenmenix number</summary>
            public string FromID;
            ///<summary>The ending Fenmenix number</summary>
            public string ToID;
            ///<summary>[IGNORE] The profile to sort on</summary>
            public string Profile;
            ///<summary>Whether or not to ignore duplicates on search results</summary>
            public bool IgnoreDups;
            ///<summary>Whether or not to manually report on the results (or use the sort engine)</summary>
            public bool ReportSort;
            ///<summary>Whether or not to search on main varieties only</summary>
            public bool MainOnly;
            ///<summary>How to show the results (spreadsheet, thumbnail, navlist)</summary>
            public ShowResults ShowAs;
            ///<summary>The from year to search in</summary>
            public string YearFrom;
            ///<summary>The ending year to search in</summary>
            public string YearTo;
            ///<summary>The date of issue of the stamp</summary>
            public string DOI;
            ///<summary>The denomination color of the stamp</summary>
            public string DenomColor;
            ///<summary>The perforation of the stamp</summary>
            public string Perf;
            ///<summary>The watermark of the stamp</summary>
            public string H2O;
            ///<summary>The notes to search in</summary>
            public string Notes;
            ///<summary>The location the stamp is at</summary>
            public string Location;
            ///<summary>The cross reference location the stamp is at</summary>
            public string XRef;
            ///<summary>The category of the stamp</summary>
            public string Category;
            ///<summary>The value type to find equal or not equal to</summary>
            public GRDValueType ValueType;
            ///<summary>What type of quantity to use in the search (item, selection, or totals)</summary>
            public GRDQtyType QtyType;
            ///<summary>The value operator (GT, LT, EQ, etc)</summary>
            public VQOperator OpValue;
            ///<summary>The quantity operator (GT, LT, EQ, etc)</summary>
            public VQOperator OpQuantity;
            ///<summary>The starting value to search in</summary>
            public decimal ValueFrom;
            ///<summary>The ending value to search in</summary>
            public decimal ValueTo;
            ///<summary>The starting quantity to search in</summary>
            public int QuantityFrom;
            ///<summary>The ending quantity to search in</summary>
            public int QuantityTo;
            ///<summary>The starting buy date to search in</summary>
            public DateTime BuyFrom;
            ///<summary>The ending buy date to search in</summary>
            public DateTime BuyTo;
            ///<summary>The starting selling date to search in</summary>
            public DateTime SellFrom;
            ///<summary>The ending selling date to search in</summary>
            public DateTime SellTo;
            ///<summary>Whether or not to supress zero quantities of items</summary>
            public bool SuppZeroQty;
            ///<summary>Whether or not to supress zero value lineitems</summary>
            public bool SuppZeroVal;
            ///<summary>Whether or not to include non matches in the spreadsheet headers</summary>
            public bool ExcludeNonMatch;
            ///<summary>The comments to search in</summary>
            public string Comments;
            ///<summary>The grades to search, leave empty for none, special code line for special code
            ///search</summary>
            public List<string> Grades;
            ///<summary>The names of the fields to sort the search results by</summary>
            public List<string> SortNames;
            ///<summary>The tables to take the fields to sort the search results by from</summary>
            public List<Constants.TableSource> SortSources;
            ///<summary>Whether or not to sort in ascending or descending order</summary>
            public List<bool> SortAsc;
            ///<summary>[IGNORE] The from value of the search range</summary>
            public string KeyFrom;
            ///<summary>[IGNORE] The end value of the search range</summary>
            public string KeyTo;
            ///<summary>[IGNORE] The title of the search</summary>
            public string Title;
            ///<summary>[IGNORE] Whether or not to search a named profile</summary>
            public bool Default;
            ///<summary>[IGNORE] The operator to use for value comparison purposes</summary>
            public Operator OpV;
            ///<summary>[IGNORE] The operator to use for quantity comparison purposes</summary>
            public Operator OpQ;
        }
        ///<summary>Handles events for progress.</summary>
        public delegate void SearcherEventDelegate(SearcherEventArgs eventArgs);
        ///<summary>[INTERNAL] Formats the value to check for the catalog key field being searched.</summary>
        private string ApplyCustomFormat(PowerLevel pl, string toCheck)
        {
            // An empty value is returned as it is, before any format lookup, so an empty search
            // value never reaches the fenmenixLib formatters or their error check.
            if (toCheck.Length == 0) return toCheck;
            FenmenixLib.CustomCat cCat = new FenmenixLib.CustomCat();
            // Only fields from the Catalog table are reformatted. Values from any other source,
            // and Catalog names not listed in the switch, come back unchanged.
            if (pl.Source == Constants.TableSource.Catalog)
            {
                switch (pl.Name)
                {
                    case "Cat1":
                        // Each alternate or user catalogue name maps to its own custom format in
                        // controlData. This lets the typed value be normalised the same way as the
                        // stored keys of that catalogue, so the comparison lines up.
                        fenmenixLib.TranslateCatalogID(ref cCat, controlData.CFAlt1);
                        toCheck = fenmenixLib.FormatCustom(toCheck, cCat);
                        // fenmenixLib reports failure through its Error flag instead of throwing. The
                        // flag is checked right after the format call and turned into an
                        // exception, which means a value that cannot be formatted stops the search
                        // and is never compared raw.
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                    case "Cat2":
                        fenmenixLib.TranslateCatalogID(ref cCat, controlData.CFAlt2);
                        toCheck = fenmenixLib.FormatCustom(toCheck, cCat);
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                    case "Cat3":
                        fenmenixLib.TranslateCatalogID(ref cCat, controlData.CFAlt3);
                        toCheck = fenmenixLib.FormatCustom(toCheck, cCat);
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                    case "Cat4":
                        fenmenixLib.TranslateCatalogID(ref cCat, controlData.CFAlt4);
                        toCheck = fenmenixLib.FormatCustom(toCheck, cCat);
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                    case "UserCat1":
                        fenmenixLib.TranslateCatalogID(ref cCat, controlData.CFUser1);
                        toCheck = fenmenixLib.FormatCustom(toCheck, cCat);
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                    case "UserCat2":
                        fenmenixLib.TranslateCatalogID(ref cCat, controlData.CFUser2);
                        toCheck = fenmenixLib.FormatCustom(toCheck, cCat);
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                    case "UserCat3":
                        fenmenixLib.TranslateCatalogID(ref cCat, controlData.CFUser3);
                        toCheck = fenmenixLib.FormatCustom(toCheck, cCat);
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                    case "UserCat4":
                        fenmenixLib.TranslateCatalogID(ref cCat, controlData.CFUser4);
                        toCheck = fenmenixLib.FormatCustom(toCheck, cCat);
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                    // Both MinKey and Key go through the same FormatFenmenix call with false as the
                    // second argument, which gives the two key columns one shared format.
                    case "MinKey":
                    case "Key":
                        toCheck = fenmenixLib.FormatFenmenix(toCheck, false);
                        if (fenmenixLib.Error) throw new Exception(fenmenixLib.ErrorMessage);
                        break;
                }
            }
            // When none of the cases apply, the value comes back exactly as the caller passed it.
            return toCheck;
        }
        ///<summary>[IGNORE] Sends a progress event to the listener.</summary>
        private void RaiseMessage(string mesg)
        {
            // Without a listener no message is sent and cancelRequested keeps its current value.
            if (progressHandler != null)
            {
                SearcherEventArgs args = new SearcherEventArgs();
                args.Message = mesg;
                progressHandler(args);
                // The handler is called synchronously, and its StopSearching answer overwrites
                // cancelRequested on every message. A false reply therefore clears an earlier
                // request to stop.
                cancelRequested = args.StopSearching;
            }
        }
        ///<summary>[IGNORE] Fills the key lists used by a later search and sorts them.
        ///Returns the number of keys found, or -1 on error.</summary>
        private int SearchDatabase(Constants.DupType DuplicatePrefs
            , bool bMainOnly, SearchIn siLoc)
        {
            int dacc = -1; //direct access identifier
            // All three result lists are cleared up front, so a new search never adds onto the
            // keys from an earlier call, even one that failed partway through.
            matchedMinkus.Clear();
            matchedSeqNums.Clear();
            pendingIds.Clear();
            try
            {
                // The column string names four fields, but the loop reads the flags at positions
                // 36, 42 and 50. The position each Get call expects has to match whatever layout
                // DANextKey actually produces.
                dacc = database.CreateDirectAccess("Stamp", 
                    "Key, Dup, RecordNo, MainVar");
                // A negative handle means the access could not be created. The database's message
                // is thrown here so the catch block reports it and the method returns -1.
                if (dacc < 0) throw new Exception(database.ErrorMessage);
                while (database.DANextKey())
                {
                    // The Dup count is read once here and reused by every branch below, so each
                    // kept record stores the same number in matchedSeqNums that the duplicate test
                    // just used.
                    int xDup = database.GetInt(1);
                    // A record is dropped when any exclusion holds: with IgnoreDups, a Dup count
                    // above 1 drops it; with OnlyDups, a Dup count of exactly 1 drops it; with
                    // bMainOnly set, a record whose column 36 flag is false drops it. Any other
                    // DupType value leaves the Dup count out of the test.
                    if (!((DuplicatePrefs == Constants.DupType.IgnoreDups && xDup > 1) ||
                        (DuplicatePrefs == Constants.DupType.OnlyDups && xDup == 1) ||
                        (bMainOnly && !database.GetBool(36))))
                    {
                        // SearchIn.All keeps every record that passed the duplicate and main
                        // variety test, with no check on a supplied or inventoried flag.
                        if (siLoc == SearchIn.All) // 2
                        {
                            matchedMinkus.Add(database.GetString(0));
                            matchedSeqNums.Add(database.GetInt(1));
                            // The three lists grow in step and share one index per record.
                            // ShellSortKeys runs afterwards, so it has to move entries in all
                            // three lists together or a key will end up next to another record's
                            // numbers.
                            pendingIds.Add(0);
                        }
                        else if (siLoc == SearchIn.Custom) // 3
                        {
                            // Custom keeps records whose column 50 flag is true.
                            if (database.GetBool(50)) //supplied
                            {
                                matchedMinkus.Add(database.GetString(0));
                                matchedSeqNums.Add(database.GetInt(1));
                                pendingIds.Add(0);
                            }
                        }
                        else if (siLoc == SearchIn.SuppliedNoInv)
                        {
                            // SuppliedNoInv keeps only records whose column 42 flag is false, so
                            // stamps that are inventoried are left out.
                            if (!database.GetBool(42)) //not inventoried
                            {
                                matchedMinkus.Add(database.GetString(0));
                                matchedSeqNums.Add(database.GetInt(1));
                                pendingIds.Add(0);
                            }
                        }
                        else if (siLoc == SearchIn.Supplied) // 0
                        {
                            // Supplied keeps records whose column 50 flag is false, which is the
                            // reverse of the Custom test above; a change to either branch needs to
                            // keep that pairing in mind.
                            if (!database.GetBool(50)) //supplied
                            {
                                matchedMinkus.Add(database.GetString(0));
                                matchedSeqNums.Add(database.GetInt(1));
                                pendingIds.Add(0);
                            }
                        }
                        else
                        {
                            // Every SearchIn value without its own branch ends up here, which
                            // covers Inventoried, Modified and ModifiedCustom. All of them keep
                            // only records whose column 42 flag is true.
                            if (database.GetBool(42))//inventoried
                            {
                                matchedMinkus.Add(database.GetString(0));
                                matchedSeqNums.Add(database.GetInt(1));
                                pendingIds.Add(0);
                            }
                        }
                    }
                }
                // The direct access handle is released before sorting, and dacc is set to -1 at
                // once so the catch block cannot release it again if the sort throws.
                database.DeleteDirectAccess(dacc); dacc = -1;
                // Sorting happens only after every record has been read, so the count that comes
                // back is the number of kept keys in sorted order. If nothing matched, the lists
                // are empty and 0 is returned, which is a different result from the -1 returned on
                // error.
                ShellSortKeys();
                return matchedMinkus.Count;
            }
            catch (Exception x)
            {
                // The handle is released here only when it was actually created. When
                // CreateDirectAccess fails, dacc stays below 0 and nothing is released.
                if (dacc >= 0) database.DeleteDirectAccess(dacc);
                // The message goes into lastError and -1 is returned instead of throwing. Callers
                // therefore need to test for a negative count, and whatever records were already
                // added stay in the lists.
                lastError = "Unhandled exception in doInitSearch: " + x.Message;
                return -1;
            }
        }
    }
}
