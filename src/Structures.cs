/*
 * Defines the plain data structs and small enums the program passes around, together with static
 * helpers that copy them. The records cover grade and grand totals, report and rapid-entry
 * settings, field, grade and country definitions, and control, backup and patch records. Each Copy
 * overload assigns fields one at a time from src to tar, and takes tar by ref so the filled struct
 * reaches the caller's variable. Each CopyList clears the target list, then for every source
 * element appends a default struct, copies into a local and stores that local back at the same
 * index. Copying a PrinterProp also rebuilds its nested Sizes list, so the copied printers do not
 * share PageSize lists with the source.
 */
using System;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Generic;
using Xceed.FileSystem;
using Xceed.Zip;
namespace SyvoTo
{
    /// <summary>
    /// Only a container: it holds nested types and static copy helpers and keeps no state of its
    /// own.
    /// </summary>
    public static class Structures
    {
        /// <summary>
        /// Every field is a value type or a string, so assigning one GrandTotal to another already
        /// gives an independent copy. It differs from GradeTotal only by adding CountryID and
        /// FileName.
        /// </summary>
        public struct GrandTotal
        {
            public int CountryID;
            public string FileName;
            public string GradeName;
            /// <summary>
            /// Records, ItemQty and StampQty are int, so each count tops out at 2,147,483,647.
            /// </summary>
            public int Records;
            public int ItemQty;
            public int StampQty;
            /// <summary>
            /// The money amounts are decimal, so a sum such as 0.10 + 0.20 stays exactly 0.30
            /// rather than drifting as it would in a double.
            /// </summary>
            public decimal NetValue;
            public decimal TotalBuy;
            public decimal TotalSell;
            public decimal ANP;
        }
        /// <summary>
        /// Holds the same counters and amounts as GrandTotal without the country and file keys.
        /// </summary>
        public struct GradeTotal
        {
            public string GradeName;
            public int Records;
            public int ItemQty;
            public int StampQty;
            public decimal NetValue;
            public decimal TotalBuy;
            public decimal TotalSell;
            public decimal ANP;
        }
        /// <summary>
        /// Assigning a GradeGroup copies only the Grades reference, so both copies share one List,
        /// and an Add through either copy shows in both.
        /// </summary>
        public struct GradeGroup
        {
            public string GroupName;
            public bool Supplied;
            public List<string> Grades;
        }
        /// <summary>
        /// Sizes is null in a default PrinterProp. The Copy overload for PrinterProp allocates it
        /// on the target when it is missing.
        /// </summary>
        public struct PrinterProp
        {
            public string Name;
            public List<PageSize> Sizes;
        }
        /// <summary>
        /// Each entry of a printer's Sizes list is duplicated field by field inside Copy(ref
        /// PrinterProp, ref PrinterProp). Kind uses the System.Drawing.Printing.PaperKind enum.
        /// </summary>
        public struct PageSize 
        {
            public int Width;
            public int Height;
            public string Name;
            public PaperKind Kind;
        }
        /// <summary>
        /// Holds two lists, so a struct copy shares FileNames and GradeData with the original. No
        /// helper in this class copies GTData deeply.
        /// </summary>
        public struct GTData
        {
            public int CountryID;
            public List<string> FileNames;
            public List<GTGrade> GradeData;
        }
        /// <summary>
        /// Carries the same counters and amounts as GradeTotal, but identifies its grade by the int
        /// GradeIndex rather than by a name.
        /// </summary>
        public struct GTGrade
        {
            public int GradeIndex;
            public int Records;
            public int Items;
            public int Stamps;
            public decimal NetValue;
            public decimal TotalBuy;
            public decimal TotalSell;
            public decimal ANP;
        }
        /// <summary>
        /// The bool, number and string fields are copied by value, while Grades and Files are
        /// shared between copies of a profile. In a default GTProfile every bool is false,
        /// CurFactor and CurDecimals are 0, and the string and list fields are null.
        /// </summary>
        public struct GTProfile
        {
            public bool Horizontal;
            public bool ShowNoTotals;
            public bool CountryOnly;
            public bool SingleGrades;
            public bool GroupCountries;
            public bool DisplayImage;
            public bool ReportImage;
            public string Profile;
            public bool ShowGRD;
            public bool ShowPNC;
            public bool ShowPNB;
            public bool ShowFDC;
            public bool ShowPWL;
            public bool ShowPSL;
            public bool AllGrades;
            /// <summary>
            /// In a default profile GradeType holds the GTGradeType member whose value is 0.
            /// </summary>
            public Constants.GTGradeType GradeType;
            public bool USD;
            public string CurrencyFile;
            public List<string> Grades;
            public List<string> Files;
            public decimal CurFactor;
            /// <summary>
            /// CurDecimals is an int here but a short in ControlData, so moving it from here to
            /// ControlData needs an explicit cast, while the other direction converts implicitly.
            /// </summary>
            public int CurDecimals;
            public string CurSymbol;
        }
        /// <summary>
        /// Tags and Text are two separate lists, and nothing in the struct keeps their lengths
        /// equal.
        /// </summary>
        public struct QHData 
        {
            public string Form;
            public List<string> Tags;
            public List<string> Text;
            public int Offset;
        }
        /// <summary>
        /// Pairs a Minkus string with a SeqNum. BookMark, QVDataRow, QVDataCell and AGenExport
        /// carry the same pair.
        /// </summary>
        public struct MinkusKey
        {
            public string Minkus;
            public int SeqNum;
        }
        /// <summary>
        /// Adds a Position and a Fenmenix string to the Minkus and SeqNum pair.
        /// </summary>
        public struct BookMark
        {
            public int Position;
            public string Fenmenix;
            public string Minkus;
            public int SeqNum;
        }
        /// <summary>
        /// Holds the same four name strings that CellColumn names DisplayName, ShortName,
        /// PrintShort and PrintLong, keyed here by MFI alone.
        /// </summary>
        public struct LabelData
        {
            public Constants.MFI MFI;
            public string DisplayName;
            public string ShortName;
            public string PrintShort;
            public string PrintLong;
        }
        public struct ListData
        {
            public string Name;
            public bool Supplied;
        }
        /// <summary>
        /// Indices is shared by reference between copies of a DiscDist.
        /// </summary>
        public struct DiscDist 
        {
            public string DiscName;
            public List<int> Indices;
        }
        /// <summary>
        /// GradeName and GradeQty are two independent lists, and the struct does not keep their
        /// counts equal.
        /// </summary>
        public struct RapidEntry
        {
            public string FromFenmenix;
            public string ToFenmenix;
            public bool MainNumbers;
            public decimal MintValue;
            public decimal UsedValue;
            public decimal FDCValue;
            public short NHPercent;
            /// <summary>
            /// BuyDate and SellDate are DateTime.MinValue in a default RapidEntry.
            /// </summary>
            public DateTime BuyDate;
            public DateTime SellDate;
            public bool UsePreSupplied;
            public string Location;
            public string XRef;
            public string Comments;
            public Constants.RMEInvMode InvMode;
            public List<string> GradeName;
            public List<int> GradeQty;
            public decimal BuyPrice;
            public decimal SellPrice;
            public string GradeComments;
        }
        /// <summary>
        /// Image has type GLYPHS.IRef, as in EzMenu, which also carries an int Tag and a Message.
        /// </summary>
        public struct TextData
        {
            public string Form;
            public int Tag;
            public string ToolTip;
            public string Message;
            public bool Country;
            public bool DataChange;
            public GLYPHS.IRef Image;
        }
        /// <summary>
        /// ShortCut is a System.Windows.Forms.Keys value, which can combine a key with modifier
        /// flags, for example Keys.Control | Keys.S, in one value mapped to a Constants.EzCommand.
        /// </summary>
        public struct CommandKeys
        {
            public Keys ShortCut;
            public Constants.EzCommand Command;
        }
        /// <summary>
        /// Copy(ref ControlData, ref ControlData) below assigns most of these fields. Its exact
        /// coverage is noted there.
        /// </summary>
        public struct ControlData
        {
            public short MajorVersion;
            public short MinorVersion;
            public string Country;
            public string Description;
            public bool Custom;
            public bool PricingHave;
            public string PricingDate;
            public bool Initialized;
            public string FileName;
            public string DataName;
            public bool UseTotals;
            public DateTime CreatedOn;
            public bool Release;
            public bool CalcNH;
            public bool CalcAuto;
            public bool CalcNPerc;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public string CFAlt1;
            public string CFAlt2;
            public string CFAlt3;
            public string CFAlt4;
            public string CFUser1;
            public string CFUser2;
            public string CFUser3;
            public string CFUser4;
            public bool FDC;
            public bool PNB;
            public bool PNC;
            public short CurDecimals;
            public decimal CurFactor;
            public string CurSymbol;
            public DateTime FirstRun;
            public string Extender;
            public int Elapsed;
            public bool Expired;
            public DateTime LastCompacted;
            public string CurrentPricing;
            public bool Pending;
        }
        /// <summary>
        /// SourceValue is a Constants.PriceSource, the same type MasterGrade uses for SourceValue
        /// and SourceDerived.
        /// </summary>
        public struct UserGrade
        {
            public string FileName;
            public string GradeName;
            public int CountryID;
            public Constants.PriceSource SourceValue;
        }
        /// <summary>
        /// Width and Height are double here, while PageSize stores its dimensions as int.
        /// </summary>
        public struct AGenExport
        {
            public string Minkus;
            public int SeqNum;
            public string Fenmenix;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public string UserCat1;
            public string UserCat2;
            public string UserCat3;
            public string UserCat4;
            public string DenomColor;
            public string Image;
            public double Width;
            public double Height;
            public AppSettings.ImageLoc ImageLoc;
        }
        /// <summary>
        /// Keeps the Fenmenix string twice, as FenmenixNormal and FenmenixDisplay, and holds VFMint
        /// and VFUsed as decimal amounts.
        /// </summary>
        public struct ThumbEntry 
        {
            public string Minkus;
            public string FenmenixNormal;
            public string FenmenixDisplay;
            public string UserCat1;
            public string UserCat2;
            public string UserCat3;
            public string UserCat4;
            public string AltCat1;
            public string AltCat2;
            public string AltCat3;
            public string AltCat4;
            public int Seq;
            public string Image;
            public AppSettings.ImageLoc ImageLoc;
            public string Year;
            public string DOI;
            public string DenomColor;
            public string H2O;
            public string Perf;
            public string Notes;
            public decimal VFMint;
            public decimal VFUsed;
            public bool Custom;
            public bool Inventoried;    
        }
        public struct ProfileData
        {
            public string Name;
            public string FileName;
            public string Description;
            public bool Supplied;
        }
        /// <summary>
        /// CRC is an unsigned 32-bit value. FileSize and TotalBytes are long, so sizes past
        /// 2,147,483,647 bytes still fit.
        /// </summary>
        public struct BackupControl
        {
            public string Name;
            public string Description;
            public Constants.BackupType Type;
            public bool Trial;
            public DateTime Created;
            public uint CRC;
            public long FileSize;
            public int TotalFiles;
            public long TotalBytes;
            public short AppMajor;
            public short AppMinor;
            public short MasterMajor;
            public short MasterMinor;
            public short CountryMajor;
            public short CountryMinor;
        }
        /// <summary>
        /// Size is long, so an entry larger than about 2 GB does not overflow.
        /// </summary>
        public struct NavListEntry
        {
            public string FileName;
            public string Description;
            public int Entries;
            public long Size;
        }
        /// <summary>
        /// Shares many members with MasterField, such as MaxChars, PrintWidth, RenderMode,
        /// DisplayMask and SortOrder. Copy(ref UserField, ref UserField) assigns all 16 of its
        /// fields.
        /// </summary>
        public struct UserField
        {
            public string FieldName;
            public Constants.UserDataType DataType;
            public string DisplayName;
            public string PrintShortName;
            public string PrintLongName;
            public Constants.TextAlign Align;
            public bool Visible;
            public bool Totals;
            public bool Searchable;
            public bool Reportable;
            public bool Copy;
            public short MaxChars;
            public double PrintWidth;
            public Constants.FieldRender RenderMode;
            public string DisplayMask;
            public short SortOrder;
        }
        /// <summary>
        /// Because All is 0, a default CustomCopyFilter has Custom equal to All, even though every
        /// bool in it starts false.
        /// </summary>
        public enum CustCopyType
        {
            All = 0,
            None = 1,
            CopyEnabled = 2
        };
        /// <summary>
        /// From and To are held as strings, not numbers.
        /// </summary>
        public struct TypeRecord 
        {
            public string Country;
            public string Description;
            public string From;
            public string To;
        }
        public struct CustomCopyFilter
        {
            public bool Enabled;
            public bool Location;
            public bool XRef;
            public bool Category;
            public bool Comments;
            public CustCopyType Custom;
            public bool Year;
            public bool DOI;
            public bool Desc;
            public bool DenomColor;
            public bool Watermark;
            public bool Perf;
            public bool Links;
            public bool QtyIssued;
            public bool NHPerc;
            public bool PBSize;
            public bool MSSize;
            public bool Prices;
            public bool Grades;
            public bool PNC;
            public bool PNB;
            public bool FDC;
        }
        public struct CustReportMenu
        {
            public bool Assigned;
            public string Description;
            public string Profile;
            public Constants.ReportType Type;
        }
        /// <summary>
        /// Columns holds QVDataCell values, and each cell repeats its own Minkus and SeqNum.
        /// </summary>
        public struct QVDataRow
        {
            public string Minkus;
            public int SeqNum;
            public string Fenmenix;
            public List<QVDataCell> Columns;
        }
        /// <summary>
        /// Has one slot per kind of value, with Type, a Constants.BasDataType, beside them. Init
        /// below resets every slot.
        /// </summary>
        public struct QVDataCell 
        {
            public string Minkus;
            public int SeqNum;
            public Constants.BasDataType Type;
            public string vString;
            public decimal vCurrency;
            public long vInteger;
            public double vDouble;
            public bool vBool;
            public DateTime vDate;
        }
        /// <summary>
        /// Resets the value slots to zero, false and an empty string and sets Type to String, so a
        /// reset cell reads as an empty string. Minkus and SeqNum keep their values. The ref
        /// parameter makes the reset land on the caller's cell rather than on a copy.
        /// </summary>
        public static void Init(ref QVDataCell cell)
        {
            cell.Type = Constants.BasDataType.String;
            cell.vBool = false;
            cell.vCurrency = 0;
            // vDate takes the value Common.NoDate() returns rather than staying at
            // default(DateTime).
            cell.vDate = Common.NoDate();
            cell.vDouble = 0;
            cell.vInteger = 0;
            cell.vString = string.Empty;
        }
        /// <summary>
        /// Assigns all 26 CellColumn fields, including TotalCur, TotalDbl and TotalInt, from src to
        /// tar. Every field is a value type or a string, so the result matches a plain assignment
        /// tar = src.
        /// </summary>
        public static void Copy(ref CellColumn src, ref CellColumn tar)
        {
            tar.Added = src.Added;
            tar.Align = src.Align;
            tar.CFI = src.CFI;
            tar.Class = src.Class;
            tar.DisplayMask = src.DisplayMask;
            tar.DisplayName = src.DisplayName;
            tar.Empty = src.Empty;
            tar.GradeGroupIndex = src.GradeGroupIndex;
            tar.Hidden = src.Hidden;
            tar.IsSortable = src.IsSortable;
            tar.IsTotaled = src.IsTotaled;
            tar.MaxChars = src.MaxChars;
            tar.MFI = src.MFI;
            tar.Name = src.Name;
            tar.PrintLong = src.PrintLong;
            tar.PrintShort = src.PrintShort;
            tar.PrintWidth = src.PrintWidth;
            tar.PWidth = src.PWidth;
            tar.RenderMode = src.RenderMode;
            tar.ShortName = src.ShortName;
            tar.Source = src.Source;
            tar.TotalCur = src.TotalCur;
            tar.TotalDbl = src.TotalDbl;
            tar.TotalInt = src.TotalInt;
            tar.Type = src.Type;
            tar.Width = src.Width;
        }
        /// <summary>
        /// Repeats MasterField's descriptive members, such as MFI, CFI, Source, Type, Class, Align,
        /// MaxChars and PrintWidth. It adds GradeGroupIndex, Hidden, Width, Added, Empty, PWidth
        /// and three totals.
        /// </summary>
        public struct CellColumn
        {
            public Constants.MFI MFI;
            public int CFI;
            public string Name;
            public Constants.TableSource Source;
            public string DisplayMask;
            public Constants.FieldType Type;
            public Constants.FieldClass Class;
            public Constants.TextAlign Align;
            public int GradeGroupIndex;
            public short MaxChars;
            public double PrintWidth;
            public Constants.FieldRender RenderMode;
            public bool IsTotaled;
            public bool IsSortable;
            public string DisplayName;
            public string ShortName;
            public string PrintShort;
            public string PrintLong;
            public bool Hidden;
            public int Width;
            /// <summary>
            /// Has one total per numeric kind: decimal TotalCur, double TotalDbl and long TotalInt.
            /// </summary>
            public decimal TotalCur;
            public double TotalDbl;
            public long TotalInt;
            public bool Added;
            public bool Empty;
            public double PWidth;
        }
        /// <summary>
        /// Each include or exclude filter is held as a single string.
        /// </summary>
        public struct FilterList
        {
            public string IncludeFiles;
            public string ExcludeFiles;
            public string IncludeFolders;
            public string ExcludeFolders;
        }
        /// <summary>
        /// FID and VID appear in FVConfig, FCConfig and FAConfig, and FCConfig and FAConfig add
        /// CID. Apart from FAConfig.Type and FVConfig.Desc, every field is Int16, limited to
        /// -32,768 through 32,767.
        /// </summary>
        public struct FVConfig
        {
            public Int16 FID;
            public Int16 VID;
            public string Desc;
        }
        public struct FCConfig
        {
            public Int16 FID;
            public Int16 VID;
            public Int16 CID;
        }
        public struct FAConfig
        {
            public Int16 FID;
            public Constants.FTCType Type;
            public Int16 CID;
            public Int16 VID;
            public Int16 Revision;                        
        }
        /// <summary>
        /// Unlike the other Copy overloads, src is passed by value here, so the filter is copied
        /// once on entry. All 22 fields are then assigned to tar.
        /// </summary>
        public static void Copy(CustomCopyFilter src,ref CustomCopyFilter tar)
        {
            tar.Category = src.Category ;
            tar.Comments = src.Comments ;
            tar.Custom = src.Custom ;
            tar.DenomColor = src.DenomColor ;
            tar.Desc = src.Desc ;
            tar.DOI = src.DOI ;
            tar.Enabled = src.Enabled ;
            tar.FDC = src.FDC ;
            tar.Grades = src.Grades ;
            tar.Links = src.Links ;
            tar.Location = src.Location ;
            tar.MSSize = src.MSSize ;
            tar.NHPerc = src.NHPerc ;
            tar.PBSize = src.PBSize ;
            tar.Perf = src.Perf ;
            tar.PNB = src.PNB ;
            tar.PNC = src.PNC;
            tar.Prices = src.Prices ;
            tar.QtyIssued = src.QtyIssued ;
            tar.Watermark = src.Watermark ;
            tar.XRef = src.XRef ;
            tar.Year = src.Year ;
        }
        /// <summary>
        /// The members follow the order of MasterGrade's first thirteen fields, InternalName
        /// through Visible, and so carry the values 0 to 12. SourceDerived has no member.
        /// </summary>
        public enum RsGradeEntry
        {
            InternalName, ScreenName, PrintShortName, PrintLongName, Multiplier, NHRatio, Derived, SourceValue, NHGrade, StampsPerGrade, SortOrder, ReadOnly, Visible
        }
        public struct RegCountry 
        {
            public string FileName;
            public int CountryID;
            public string Description;
            public bool ListHide;
            public short MajorVersion;
            public short MinorVersion;
            public bool Loaded;
            public string DataName;
        }
        /// <summary>
        /// Assigns all eight RegCountry fields. Because they are value types or strings, tar ends
        /// up independent of src.
        /// </summary>
        public static void Copy(ref RegCountry src, ref RegCountry tar)
        {
            tar.CountryID = src.CountryID ;
            tar.DataName = src.DataName ;
            tar.Description = src.Description ;
            tar.FileName = src.FileName ;
            tar.ListHide = src.ListHide ;
            tar.Loaded = src.Loaded ;
            tar.MajorVersion = src.MajorVersion ;
            tar.MinorVersion = src.MinorVersion ;
        }
        /// <summary>
        /// CopyList(ref List&lt;MasterField&gt;, ...) duplicates a whole list of these through the
        /// Copy overload below.
        /// </summary>
        public struct MasterField
        {
            public string Name;
            public Constants.MFI MFI;
            public Int32 CFI;
            public Constants.TableSource Source;
            public Constants.FieldType Type;
            public Constants.FieldClass Class;
            public Constants.TextAlign Align;
            /// <summary>
            /// MaxChars is Int16, so the largest limit it can hold is 32,767.
            /// </summary>
            public Int16 MaxChars;
            public string DisplayMask;
            public double PrintWidth;
            public Constants.FieldRender RenderMode;
            public bool IsSearchable;
            public bool IsReportable;
            public bool IsTotaled;
            public bool IsRestricted;
            public bool IsSortable;
            public bool IsDisabled;
            public string InternalName;
            public string DisplayName;
            public string ShortName;
            public string PrintShort;
            public string PrintLong;
            public string Description;
            public Int16 SortOrder;
        }
        /// <summary>
        /// Assigns all 24 MasterField fields from src to tar, including MFI and CFI.
        /// </summary>
        public static void Copy(ref MasterField src, ref MasterField tar)
        {
            tar.Align = src.Align;
            tar.Class = src.Class;
            tar.Description = src.Description;
            tar.DisplayName = src.DisplayName;
            tar.InternalName = src.InternalName;
            tar.IsDisabled = src.IsDisabled;
            tar.IsReportable = src.IsReportable;
            tar.IsRestricted = src.IsRestricted;
            tar.IsSearchable = src.IsSearchable;
            tar.IsSortable = src.IsSortable;
            tar.IsTotaled = src.IsTotaled;
            tar.MaxChars = src.MaxChars;
            tar.DisplayMask = src.DisplayMask;
            tar.PrintWidth = src.PrintWidth;
            tar.Name = src.Name;
            tar.PrintLong = src.PrintLong;
            tar.PrintShort = src.PrintShort;
            tar.RenderMode = src.RenderMode;
            tar.Source = src.Source;
            tar.Type = src.Type;
            tar.ShortName = src.ShortName;
            tar.SortOrder = src.SortOrder;
            tar.MFI = src.MFI;
            tar.CFI = src.CFI;
        }
        /// <summary>
        /// Clears tarList first, so passing the same list as both arguments leaves it empty. A null
        /// srcList or tarList throws when it is first used.
        /// </summary>
        public static void CopyList(ref List<MasterField> srcList, ref List<MasterField> tarList)
        {
            tarList.Clear();
            MasterField srcMF;
            MasterField tarMF;
            // After Clear, each Add lands at index I, so tarList[I] is the element just appended.
            // A three-item source fills indices 0, 1 and 2 in turn.
            for (int I = 0; I < srcList.Count; I++)
            {
                srcMF = srcList[I];
                tarList.Add(new MasterField());
                tarMF = tarList[I];
                Copy(ref srcMF, ref tarMF);
                // The write-back is required because the List indexer returns a copy of a struct
                // element. Without it the list would keep the blank struct added above.
                tarList[I] = tarMF;
            }
        }
        public struct MasterGrade
        {
            public string InternalName;
            public string ScreenName;
            public string PrintShortName;
            public string PrintLongName;
            /// <summary>
            /// Multiplier, NHRatio, StampsPerGrade and SortOrder are Int16, so each is limited to
            /// -32,768 through 32,767.
            /// </summary>
            public Int16 Multiplier;
            public Int16 NHRatio;
            public string Derived;
            public Constants.PriceSource SourceValue;
            public bool NHGrade;
            public Int16 StampsPerGrade;
            public Int16 SortOrder;
            public bool ReadOnly;
            public bool Visible;
            public Constants.PriceSource SourceDerived;
        }
        /// <summary>
        /// Assigns all 14 MasterGrade fields, including SourceDerived, which RsGradeEntry does not
        /// list.
        /// </summary>
        public static void Copy(ref MasterGrade src, ref MasterGrade tar)
        {
            tar.InternalName = src.InternalName;
            tar.ReadOnly = src.ReadOnly;
            tar.SortOrder = src.SortOrder;
            tar.Multiplier = src.Multiplier;
            tar.Derived = src.Derived;
            tar.NHRatio = src.NHRatio;
            tar.NHGrade = src.NHGrade;
            tar.PrintLongName = src.PrintLongName;
            tar.PrintShortName = src.PrintShortName;
            tar.ScreenName = src.ScreenName;
            tar.SourceValue = src.SourceValue;
            tar.StampsPerGrade = src.StampsPerGrade;
            tar.Visible = src.Visible;
            tar.SourceDerived = src.SourceDerived;
        }
        /// <summary>
        /// Follows the same clear, append, copy and write-back pattern as the MasterField CopyList.
        /// A shared source and target list ends up empty here too.
        /// </summary>
        public static void CopyList(ref List<MasterGrade> srcList, ref List<MasterGrade> tarList)
        {
            tarList.Clear();
            MasterGrade srcMG;
            MasterGrade tarMG;
            for (int I = 0; I < srcList.Count; I++)
            {
                srcMG = srcList[I];
                tarList.Add(new MasterGrade());
                tarMG = tarList[I];
                Copy(ref srcMG, ref tarMG);
                tarList[I] = tarMG;
            }
        }
        /// <summary>
        /// Leaves the target's Extender, Elapsed and Expired fields untouched, so they keep
        /// whatever values tar held before the call. Every other ControlData field is assigned.
        /// </summary>
        public static void Copy(ref ControlData src, ref ControlData tar)
        {
            tar.AltCat1 = src.AltCat1;
            tar.AltCat2 = src.AltCat2 ;
            tar.AltCat3 = src.AltCat3 ;
            tar.AltCat4 = src.AltCat4 ;
            tar.CalcAuto = src.CalcAuto ;
            tar.CalcNH = src.CalcNH ;
            tar.CalcNPerc = src.CalcNPerc ;
            tar.CFAlt1 = src.CFAlt1 ;
            tar.CFAlt2 = src.CFAlt2 ;
            tar.CFAlt3 = src.CFAlt3 ;
            tar.CFAlt4 = src.CFAlt4 ;
            tar.CFUser1 = src.CFUser1 ;
            tar.CFUser2 = src.CFUser2 ;
            tar.CFUser3 = src.CFUser3 ;
            tar.CFUser4 = src.CFUser4 ;
            tar.Country = src.Country ;
            tar.CreatedOn = src.CreatedOn ;
            tar.CurDecimals = src.CurDecimals ;
            tar.CurFactor = src.CurFactor ;
            tar.Custom = src.Custom ;
            tar.DataName = src.DataName ;
            tar.Description = src.Description ;
            tar.FDC = src.FDC ;
            tar.FileName = src.FileName ;
            tar.Initialized = src.Initialized ;
            tar.MajorVersion = src.MajorVersion ;
            tar.MinorVersion = src.MinorVersion ;
            tar.PNB = src.PNB ;
            tar.PNC = src.PNC ;
            tar.PricingDate = src.PricingDate ;
            tar.PricingHave = src.PricingHave ;
            tar.Release = src.Release ;
            tar.UseTotals = src.UseTotals ;
            tar.FirstRun = src.FirstRun ;
            tar.LastCompacted = src.LastCompacted ;
            tar.CurrentPricing = src.CurrentPricing;
            tar.Pending = src.Pending;
            tar.CurSymbol = src.CurSymbol;

        }
        /// <summary>
        /// Assigns all 16 UserField fields from src to tar.
        /// </summary>
        public static void Copy(ref UserField src, ref UserField tar)
        {
            tar.Align = src.Align ;
            tar.Copy = src.Copy ;
            tar.DataType = src.DataType ;
            tar.DisplayName = src.DisplayName ;
            tar.FieldName = src.FieldName ;
            tar.PrintLongName = src.PrintLongName ;
            tar.PrintShortName = src.PrintShortName ;
            tar.Totals = src.Totals ;
            tar.Visible = src.Visible ;
            tar.MaxChars = src.MaxChars;
            tar.PrintWidth = src.PrintWidth;
            tar.RenderMode = src.RenderMode;
            tar.Searchable = src.Searchable;
            tar.Reportable = src.Reportable;
            tar.DisplayMask = src.DisplayMask;
            tar.SortOrder = src.SortOrder;
        }
        /// <summary>
        /// Uses the same clear, append, copy and write-back loop as the other CopyList overloads,
        /// so the filled UserField is stored back into the list.
        /// </summary>
        public static void CopyList(ref List<UserField> srcList, ref List<UserField> tarList)
        {
            tarList.Clear();
            UserField srcUF;
            UserField tarUF;
            for (int I = 0; I < srcList.Count; I++)
            {
                srcUF = srcList[I];
                tarList.Add(new UserField());
                tarUF = tarList[I];
                Copy(ref srcUF, ref tarUF);
                tarList[I] = tarUF;
            }
        }
        /// <summary>
        /// Assigns all 23 Country fields, the four Alt and four AltForm strings among them.
        /// </summary>
        public static void Copy(ref Country src, ref Country tar)
        {
            tar.Alt1 =src.Alt1 ;
            tar.Alt2 = src.Alt2 ;
            tar.Alt3 = src.Alt3 ;
            tar.Alt4 = src.Alt4 ;
            tar.AltForm1 = src.AltForm1 ;
            tar.AltForm2 = src.AltForm2 ;
            tar.AltForm3 = src.AltForm3 ;
            tar.AltForm4 = src.AltForm4 ;
            tar.CalcAuto = src.CalcAuto ;
            tar.CalcNH = src.CalcNH ;
            tar.CalcNPerc = src.CalcNPerc ;
            tar.CountryID = src.CountryID ;
            tar.DataName = src.DataName ;
            tar.EbayCat = src.EbayCat ;
            tar.FileName = src.FileName ;
            tar.FlagFile = src.FlagFile ;
            tar.HaveFDC = src.HaveFDC ;
            tar.HavePNB = src.HavePNB ;
            tar.HavePNC = src.HavePNC ;
            tar.MixedName = src.MixedName ;
            tar.StampWants = src.StampWants ;
            tar.UpperName = src.UpperName ;
            tar.Supplied = src.Supplied ;

        }
        /// <summary>
        /// Uses the same pattern as the other CopyList overloads. tarList is cleared before srcList
        /// is read.
        /// </summary>
        public static void CopyList(ref List<Country> srcList, ref List<Country> tarList)
        {
            tarList.Clear();
            Country srcC;
            Country tarC;
            for (int I = 0; I < srcList.Count; I++)
            {
                srcC = srcList[I];
                tarList.Add(new Country());
                tarC = tarList[I];
                Copy(ref srcC, ref tarC);
                tarList[I] = tarC;
            }
        }
        public struct Country
        {
            public int CountryID;
            public bool Supplied;
            public string FileName;
            public string DataName;
            public string FlagFile;
            public string UpperName;
            public string EbayCat;
            public string MixedName;
            public string StampWants;
            public bool HaveFDC;
            public bool HavePNB;
            public bool HavePNC;
            public bool CalcAuto;
            public bool CalcNH;
            public bool CalcNPerc;
            public string AltForm1;
            public string AltForm2;
            public string AltForm3;
            public string AltForm4;
            public string Alt1;
            public string Alt2;
            public string Alt3;
            public string Alt4;
        }

        public struct EXEBuildInfo
        {
            public Int16 MajorApp;
            public Int16 MajorMaster;
            public Int16 MajorCountry;
            public Int16 MinorApp;
            public Int16 MinorMaster;
            public Int16 MinorCountry;
            public Int32 BuildVersion;
            public Int16 MajorPart;
            public Int16 MinorPart;
            public Int16 BuildPart;
            public Int16 PrivatePart;
        }
        /// <summary>
        /// The Total* counters are plain fields. Nothing in the struct ties them to the Count of
        /// StoreTypes, BuildInfo, BlobNames or the other lists, and a struct copy shares all of
        /// those lists.
        /// </summary>
        public struct PatchFile
        {
            public Int32 UpdateVersion;
            public bool Trial;
            public bool Free;
            public Int16 MajorApp;
            public Int16 MajorMaster;
            public Int16 MajorCountry;
            public Int16 MajorRequired;
            public Int16 MinorApp;
            public Int16 MinorMaster;
            public Int16 MinorCountry;
            public Int16 MinorRequired;
            public Int32 BuildVersion;
            public string Name;
            public Int32 ID;
            public string Seed;
            public Int32 TotalCountry;
            public Boolean HasImages;
            public string Description;
            public string Notes;
            public string Password;
            public DateTime PatchDate;
            public Int32 TotalDataStores;
            public Int32 TotalBuilds;
            public Int32 TotalFiles;
            public Int32 TotalTypes;
            public List<DataStore.StorageType> StoreTypes;
            public List<int> StoreVersions;
            public List<EXEBuildInfo> BuildInfo;
            public List<Constants.UpdateType> UpdateTypes;
            public List<string> UpdateDates;
            public List<string> BlobNames;
            public List<int> BlobSizes;
            /// <summary>
            /// BlobCRC holds unsigned 32-bit values, the same type as BackupControl.CRC.
            /// </summary>
            public List<uint> BlobCRC;
        }
        /// <summary>
        /// Ctrl, Shift, Alt and Key are kept as separate fields beside ShortCut, a Keys value that
        /// can express the same combination as flags.
        /// </summary>
        public struct EzMenu
        {
            public int Tag;
            public Constants.EzCommand Command;
            public bool Ctrl;
            public bool Shift;
            public bool Alt;
            public string Key;
            public Keys ShortCut;
            public string MenuPath;
            public string Menu;
            public string Hint;
            public string Message;
            public GLYPHS.IRef Image;
        } 


        /// <summary>
        /// CustFields is a list, so copies of a SyvoToRecord share it.
        /// </summary>
        public struct SyvoToRecord
        {
            public string FileName;
            public string Description;
            public string DataName;
            public List<string> CustFields;
            public string Location;
            public string XRef;
            public string UserCat;
            public int AutoCalcVG;
            public int AutoCalcF;
            public int AutoCalcXF;
            public decimal Conversion;
            public bool PLDetail;
            public bool UsNHSurcharge;
        }
        public struct SortField
        {
            public string fieldName;
            public Constants.TableSource tableSource;
            public bool ascendOrder;
            public bool caseInsensitive;
        }
        /// <summary>
        /// Each appended PrinterProp starts with Sizes null, so Copy allocates a fresh list for it.
        /// The result therefore shares no Sizes list with srcList.
        /// </summary>
        public static void CopyList(ref List<PrinterProp> srcList, ref List<PrinterProp> tarList)
        {
            tarList.Clear();
            PrinterProp srcPP;
            PrinterProp tarPP;
            for (int I = 0; I < srcList.Count; I++)
            {
                srcPP = srcList[I];
                tarList.Add(new PrinterProp());
                tarPP = tarList[I];
                Copy(ref srcPP, ref tarPP);
                tarList[I] = tarPP;
            } 
        }
        /// <summary>
        /// Rebuilds tar.Sizes from src.Sizes entry by entry, reusing tar's list when it exists and
        /// clearing it first. tar.Sizes must be a different list from src.Sizes: if both name the
        /// same list, Clear empties it before the loop reads it. src.Sizes must not be null,
        /// because its Count is read.
        /// </summary>
        public static void Copy(ref PrinterProp src, ref PrinterProp tar)
        {
            tar.Name = src.Name;
            // A PrinterProp just added by CopyList has Sizes null, so a list is created for it
            // here.
            if (tar.Sizes == null)
            {
                tar.Sizes = new List<PageSize>();
            }
            else
            {
                tar.Sizes.Clear();
            }
            PageSize srcPS;
            PageSize tarPS;
            for (int I = 0; I < src.Sizes.Count; I++)
            {
                // PageSize is a struct, so tarPS is a copy of the blank entry just appended. The
                // assignment at the end of the loop stores the filled copy back into the list.
                tar.Sizes.Add(new PageSize());
                tarPS = tar.Sizes[I];
                srcPS = src.Sizes[I];
                tarPS.Height = srcPS.Height;
                tarPS.Kind = srcPS.Kind;
                tarPS.Name = srcPS.Name;
                tarPS.Width = srcPS.Width;
                tar.Sizes[I] = tarPS;
            }
        }

        /// <summary>The grade-total table and its columns, as Stamp.WriteStamp names them in Constants.</summary>
        public const string GRADE_NAME = Constants.GradeTotal.GradeName, RECORDS = Constants.GradeTotal.Records,
            ITEMQTY = Constants.GradeTotal.ItemQty, STAMPQTY = Constants.GradeTotal.StampQty, NET = Constants.GradeTotal.NetValue,
            TOTBUY = Constants.GradeTotal.TotalBuy, TOTSELL = Constants.GradeTotal.TotalSell, ANP = Constants.GradeTotal.ANP;

        /// <summary>
        /// Returns the name held in Constants.UtilityDBA.Totals. The column constants above come
        /// from a different group, Constants.GradeTotal.
        /// </summary>
        public static string GetGradeTotalTableName()
        {
            return Constants.UtilityDBA.Totals;
        }
    }
}
