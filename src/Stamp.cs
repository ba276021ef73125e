/*
 * Holds one stamp record in memory: a user-side master and a supplied-side master, plus child
 * lists for grades, first-day covers, plate number blocks and coils, buy and sell lists, custom
 * fields, sequences and keywords. The constructor sets every list, flag and string to a starting
 * value, so the getters work before any data is loaded. The static Copy and CopyList methods copy
 * records field by field. Many scalar properties choose a master on each call, using the supplied
 * one only when accessMode is Supplied and hasSupplied is true. Errors are reported through a
 * message string rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace SyvoTo
{
	public partial class Stamp
	{
		/// <summary>
		/// Sets the size of both commandSlots and TableIndexes; the constructor fills exactly this
		/// many slots in each.
		/// </summary>
		private const int SlotCount = 23;

		/// <summary>
		/// Parallel arrays indexed by slot number: slot i holds the command value cast from i, and
		/// TableIndexes holds an int for the same slot.
		/// </summary>
		DTACommands[] commandSlots;
		int[] TableIndexes;

		private FenmenixLib fenmenixLibrary;

		private int currencyDecimals;
		private decimal baseValue;

		private bool fillMissingSellPrice;

		private bool applyNHPercent;
		private bool calcAuto;
		private bool calcNPercent;

		private int gradeTotal;
		private int fdcTotal;
		private int denominationIndex;
		private int gradeIndex;
		private int customIndex;
		private int lpCount;
		private int extraCount;

		private String lastError;

		private DatabaseManager database;
		private LookupType lookupKind;

		private List<UDCustom> customFields;
		private List<GradeData> grades;
		private List<FirstDayCover> firstDayCovers;
		private List<PlateNumberBlock> plateNumberBlocks;
		private List<PlateNumberCoil> plateNumberCoils;
		private List<BuyListEntry> pwlRecords;
		private List<SellList> pslRecords;

		private List<int> sequences;
		private List<String> keywords;

		/// <summary>
		/// User-side record. Routed properties fall back to it, and LockPricing, PriceMod,
		/// Modified, UpdateTS and StampCount always use it.
		/// </summary>
		private UDMaster master;
		/// <summary>
		/// Supplied-side record. Routed properties reach it only when accessMode is Supplied and
		/// hasSupplied is true.
		/// </summary>
		private SDMaster standardMaster;
		private bool hasSupplied;

		/// <summary>
		/// Starts as User, so routed properties use master until Mode is set to Supplied and
		/// HaveSupplied is set to true.
		/// </summary>
		private AccessMode accessMode;

		private bool isActive;

		/// <param name="dbsm">Database object</param>
		/// <param name="slib">FenmenixLib object</param>
		public Stamp(ref DatabaseManager dbsm, ref FenmenixLib slib, int decimals, decimal currencyFactor, bool calcNH, bool calcAuto, bool calcNPerc)
		{
			// Stores the settings and the given references. The ref parameters are only read,
			// never reassigned, so the caller's variables stay as they were.
			calcNPercent = calcNPerc;			// Set percentage calculation flag
			this.calcAuto = calcAuto;
			applyNHPercent = calcNH;				// Set the NH calc flag
			this.currencyDecimals = decimals;
			this.baseValue = currencyFactor;
			this.fenmenixLibrary = slib;

			commandSlots = new DTACommands[SlotCount];
			TableIndexes = new int[SlotCount];

			// Slot i pairs with (DTACommands)i, so slot 5 gets the enum value 5. Every table index
			// starts at -1.
			for (int i = 0; i < SlotCount; i++)
			{
				commandSlots[i] = (DTACommands)i;
				TableIndexes[i] = -1;
			}

			sequences = new List<int>();

			hasSupplied = false;
			isActive = false;
			lastError = String.Empty;
			comments = String.Empty;
			haveSpi = false;
			spiImage = String.Empty;
			spiText = String.Empty;

			database = dbsm;
			keywords = new List<string>();

			this.accessMode = AccessMode.User;

			// EraseStamp runs on both masters before the assignments below. As a result, SeqNum 1
			// and the empty category and number strings replace whatever EraseStamp set for those
			// fields.
			this.standardMaster = new SDMaster();
			this.EraseStamp(ref this.standardMaster);
			this.master = new UDMaster();
			this.EraseStamp(ref this.master, false);

			plateNumberBlocks = new List<PlateNumberBlock>();
			plateNumberCoils = new List<PlateNumberCoil>();
			customFields = new List<UDCustom>();
			grades = new List<GradeData>();
			firstDayCovers = new List<FirstDayCover>();
			pwlRecords = new List<BuyListEntry>();
			pslRecords = new List<SellList>();

			this.standardMaster.SeqNum = 1;
			this.master.SeqNum = 1;
			this.master.UserCat1 = String.Empty;
			this.master.UserCat2 = String.Empty;
			this.master.UserCat3 = String.Empty;
			this.master.UserCat4 = String.Empty;
			this.master.AltCat1 = String.Empty;
			this.master.AltCat2 = String.Empty;
			this.master.AltCat3 = String.Empty;
			this.master.AltCat4 = String.Empty;
			this.master.Fenmenix = String.Empty;
			this.master.Minkus = String.Empty;
		}

		/// <summary>
		/// Copies each listed field from src into tar; src is only read. A field added to UDMaster
		/// but not listed here keeps tar's old value after the copy.
		/// </summary>
		public static void Copy(ref UDMaster src, ref UDMaster tar)
		{
			tar.AltCat1 = src.AltCat1;
			tar.AltCat2 = src.AltCat2;
			tar.AltCat3 = src.AltCat3;
			tar.AltCat4 = src.AltCat4;
			tar.DenomColor = src.DenomColor;
			tar.Description = src.Description;
			tar.DesignType = src.DesignType;
			tar.DOI = src.DOI;
			tar.FDCImage = src.FDCImage;
			tar.FDCValue = src.FDCValue;
			tar.H2O = src.H2O;
			tar.Height = src.Height;
			tar.Image1 = src.Image1;
			tar.Image2 = src.Image2;
			tar.Image3 = src.Image3;
			tar.Image4 = src.Image4;
			tar.LPMintValue = src.LPMintValue;
			tar.LPUsedValue = src.LPUsedValue;
			tar.MainVariety = src.MainVariety;
			tar.Minkus = src.Minkus;
			tar.MintValue = src.MintValue;
			tar.NHPercent = src.NHPercent;
			tar.PBSize = src.PBSize;
			tar.PBMintValue = src.PBMintValue;
			tar.PBUsedValue = src.PBUsedValue;
			tar.Perf = src.Perf;
			tar.QtyIssued = src.QtyIssued;
			tar.Fenmenix = src.Fenmenix;
			tar.FenmenixMixed = src.FenmenixMixed;
			tar.Extra1Value = src.Extra1Value;
			tar.Extra2Value = src.Extra2Value;
			tar.Extra3Value = src.Extra3Value;
			tar.Extra4Value = src.Extra4Value;
			tar.SeqNum = src.SeqNum;
			tar.SHSize = src.SHSize;
			tar.SHValue = src.SHValue;
			tar.UpdateTS = src.UpdateTS;
			tar.UsedValue = src.UsedValue;
			tar.Width = src.Width;
			tar.Year = src.Year;
			tar.MNHReducer = src.MNHReducer;
			tar.NoNHV = src.NoNHV;

			tar.LockPricing = src.LockPricing;
			tar.Category = src.Category;
			tar.Custom = src.Custom;
			tar.Inventoried = src.Inventoried;
			tar.Location = src.Location;
			tar.UserCat1 = src.UserCat1;
			tar.UserCat2 = src.UserCat2;
			tar.UserCat3 = src.UserCat3;
			tar.UserCat4 = src.UserCat4;
			tar.XRef = src.XRef;

			tar.RCFDC = src.RCFDC;
			tar.RCGrades = src.RCGrades;
			tar.RCPNB = src.RCPNB;
			tar.RCPNC = src.RCPNC;
			tar.RCPSL = src.RCPSL;
			tar.RCPWL = src.RCPWL;

			tar.SCGrades = src.SCGrades;

			tar.QCFDC = src.QCFDC;
			tar.QCGrades = src.QCGrades;
			tar.QCPNB1 = src.QCPNB1;
			tar.QCPNB2 = src.QCPNB2;
			tar.QCPNBT = src.QCPNBT;
			tar.QCPNC1 = src.QCPNC1;
			tar.QCPNC2 = src.QCPNC2;
			tar.QCPNC3 = src.QCPNC3;
			tar.QCPNCT = src.QCPNCT;
			tar.QCPSL = src.QCPSL;
			tar.QCPWL = src.QCPWL;

			tar.NVFDC = src.NVFDC;
			tar.NVGrades = src.NVGrades;
			tar.NVPNB1 = src.NVPNB1;
			tar.NVPNB2 = src.NVPNB2;
			tar.NVPNBT = src.NVPNBT;
			tar.NVPNC1 = src.NVPNC1;
			tar.NVPNC2 = src.NVPNC2;
			tar.NVPNC3 = src.NVPNC3;
			tar.NVPNCT = src.NVPNCT;

			tar.NPPFDC = src.NPPFDC;
			tar.NPPGRD = src.NPPGRD;
			tar.NPPPNB = src.NPPPNB;
			tar.NPPPNC = src.NPPPNC;

			tar.NSPFDC = src.NSPFDC;
			tar.NSPGRD = src.NSPGRD;
			tar.NSPPNB = src.NSPPNB;
			tar.NSPPNC = src.NSPPNC;

			tar.ANPFDC = src.ANPFDC;
			tar.ANPGRD = src.ANPGRD;
			tar.ANPPNB = src.ANPPNB;
			tar.ANPPNC = src.ANPPNC;

			// The change flags are copied as well, so tar has the same Modified and PriceMod state
			// as src.
			tar.Modified = src.Modified;
			tar.PriceMod = src.PriceMod;
		}

		/// <summary>
		/// Copies this stamp's coil list into tList by calling the static overload.
		/// </summary>
		public void CopyList(List<PlateNumberCoil> tList)
		{
			CopyList(this.plateNumberCoils, tList);
		}
		/// <summary>
		/// Clears tList first, so its old entries are dropped. For each source item, an empty
		/// element is appended, filled by Copy and written back at the same index. The write-back
		/// keeps the copy in the list even if the element type is a value type. An empty sList
		/// leaves tList empty.
		/// </summary>
		public static void CopyList(List<PlateNumberCoil> sList, List<PlateNumberCoil> tList)
		{
			tList.Clear();

			for (int i = 0; i < sList.Count; i++)
			{
				PlateNumberCoil src = sList[i];
				tList.Add(new PlateNumberCoil());
				PlateNumberCoil tar = tList[i];
				Copy(src, ref tar);
				tList[i] = tar;
			}
		}

		/// <summary>
		/// Copies one coil record field by field. Because tar is passed by ref, the caller's
		/// variable gets the values even when PlateNumberCoil is a value type.
		/// </summary>
		public static void Copy(PlateNumberCoil src, ref PlateNumberCoil tar)
		{
			tar.Minkus = src.Minkus;
			tar.Notes = src.Notes;
			tar.PlateNumber = src.PlateNumber;
			tar.PNCNet = src.PNCNet;
			tar.PurchaseDate1 = src.PurchaseDate1;
			tar.PurchaseDate3 = src.PurchaseDate3;
			tar.PurchaseDate5 = src.PurchaseDate5;
			tar.PurchasePrice1 = src.PurchasePrice1;
			tar.PurchasePrice3 = src.PurchasePrice3;
			tar.PurchasePrice5 = src.PurchasePrice5;
			tar.QStripOf1 = src.QStripOf1;
			tar.QStripOf3 = src.QStripOf3;
			tar.QStripOf5 = src.QStripOf5;
			tar.SellDate1 = src.SellDate1;
			tar.SellDate3 = src.SellDate3;
			tar.SellDate5 = src.SellDate5;
			tar.SellPrice1 = src.SellPrice1;
			tar.SellPrice3 = src.SellPrice3;
			tar.SellPrice5 = src.SellPrice5;
			tar.SeqNum = src.SeqNum;
			tar.SID = src.SID;
			tar.StripOf1 = src.StripOf1;
			tar.StripOf3 = src.StripOf3;
			tar.StripOf5 = src.StripOf5;
			tar.UpdateTS = src.UpdateTS;
			tar.UserNotes = src.UserNotes;
			tar.Image = src.Image;
			tar.Location = src.Location;
		}

		public void CopyList(List<PlateNumberBlock> tList)
		{
			CopyList(this.plateNumberBlocks, tList);
		}
		/// <summary>
		/// Uses the same clear, append, copy and write-back steps as the coil overload. With three
		/// blocks in sList and seven in tList, tList ends up holding three copies.
		/// </summary>
		public static void CopyList(List<PlateNumberBlock> sList, List<PlateNumberBlock> tList)
		{
			tList.Clear();

			for (int i = 0; i < sList.Count; i++)
			{
				PlateNumberBlock src = sList[i];
				tList.Add(new PlateNumberBlock());
				PlateNumberBlock tar = tList[i];
				Copy(src, ref tar);
				tList[i] = tar;
			}
		}

		/// <summary>
		/// Copies one block record, including both the H and NH purchase and sale pairs.
		/// </summary>
		public static void Copy(PlateNumberBlock src, ref PlateNumberBlock tar)
		{
			tar.Minkus = src.Minkus;
			tar.Notes = src.Notes;
			tar.PlateNumber = src.PlateNumber;
			tar.PNBNet = src.PNBNet;
			tar.PurchaseDateH = src.PurchaseDateH;
			tar.PurchaseDateNH = src.PurchaseDateNH;
			tar.PurchasePriceH = src.PurchasePriceH;
			tar.PurchasePriceNH = src.PurchasePriceNH;
			tar.SellDateH = src.SellDateH;
			tar.SellDateNH = src.SellDateNH;
			tar.SellPriceH = src.SellPriceH;
			tar.SellPriceNH = src.SellPriceNH;
			tar.SeqNum = src.SeqNum;
			tar.SID = src.SID;
			tar.UpdateTS = src.UpdateTS;
			tar.UserNotes = src.UserNotes;
			tar.VFHQty = src.VFHQty;
			tar.VFHVal = src.VFHVal;
			tar.VFNHQty = src.VFNHQty;
			tar.VFNHVal = src.VFNHVal;
			tar.Image = src.Image;
			tar.Location = src.Location;
		}

		public void CopyList(List<FirstDayCover> tList)
		{
			CopyList(this.firstDayCovers, tList);
		}
		/// <summary>
		/// Uses the same clear, append, copy and write-back steps as the other list overloads,
		/// applied to first-day covers.
		/// </summary>
		public static void CopyList(List<FirstDayCover> sList, List<FirstDayCover> tList)
		{
			tList.Clear();

			for (int i = 0; i < sList.Count; i++)
			{
				FirstDayCover src = sList[i];
				tList.Add(new FirstDayCover());
				FirstDayCover tar = tList[i];
				Copy(src, ref tar);
				tList[i] = tar;
			}
		}

		public static void Copy(FirstDayCover src, ref FirstDayCover tar)
		{
			tar.Image = src.Image;
			tar.Comments = src.Comments;
			tar.DayIssued = src.DayIssued;
			tar.Description = src.Description;
			tar.FDCMaker = src.FDCMaker;
			tar.FDCNet = src.FDCNet;
			tar.FDCNumber = src.FDCNumber;
			tar.FDCValue = src.FDCValue;
			tar.Minkus = src.Minkus;
			tar.PurchaseDate = src.PurchaseDate;
			tar.PurchasePrice = src.PurchasePrice;
			tar.Quantity = src.Quantity;
			tar.SellDate = src.SellDate;
			tar.SellPrice = src.SellPrice;
			tar.SeqNum = src.SeqNum;
			tar.UpdateTS = src.UpdateTS;
			tar.Location = src.Location;
		}

		public void CopyList(List<GradeData> tList)
		{
			CopyList(this.grades, tList);
		}
		/// <summary>
		/// Uses the same steps applied to grades. tList ends up with the same count and order as
		/// sList, and SortOrder is copied rather than recomputed.
		/// </summary>
		public static void CopyList(List<GradeData> sList, List<GradeData> tList)
		{
			tList.Clear();

			for (int i = 0; i < sList.Count; i++)
			{
				GradeData src = sList[i];
				tList.Add(new GradeData());
				GradeData tar = tList[i];
				Copy(src, ref tar);
				tList[i] = tar;
			}
		}

		public static void Copy(GradeData src, ref GradeData tar)
		{
			tar.Comments = src.Comments;
			tar.InternalName = src.InternalName;
			tar.MarketValue = src.MarketValue;
			tar.Minkus = src.Minkus;
			tar.NetValue = src.NetValue;
			tar.PurchaseDate = src.PurchaseDate;
			tar.PurchasePrice = src.PurchasePrice;
			tar.Quantity = src.Quantity;
			tar.SellDate = src.SellDate;
			tar.SellPrice = src.SellPrice;
			tar.SeqNum = src.SeqNum;
			tar.SortOrder = src.SortOrder;
			tar.StampQty = src.StampQty;
			tar.StampsPerGrade = src.StampsPerGrade;
			tar.UpdateTS = src.UpdateTS;
			tar.UserValue = src.UserValue;
			tar.Location = src.Location;
		}

		/// <summary>
		/// Copies a single custom field. Every typed value member is copied whatever Type holds, so
		/// the unused ones carry over too.
		/// </summary>
		public static void Copy(UDCustom src, ref UDCustom tar)
		{
			tar.BoolValue = src.BoolValue;
			tar.CurValue = src.CurValue;
			tar.DateValue = src.DateValue;
			tar.DblValue = src.DblValue;
			tar.FieldName = src.FieldName;
			tar.IntValue = src.IntValue;
			tar.Minkus = src.Minkus;
			tar.SeqNum = src.SeqNum;
			tar.StringValue = src.StringValue;
			tar.Type = src.Type;
			tar.UpdateTS = src.UpdateTS;
		}

		/// <summary>
		/// Reads master.SCGrades directly, whatever the access mode.
		/// </summary>
		public int StampCount { get { return master.SCGrades; } }

		public DateTime UpdateTS
		{
			set { master.UpdateTS = value; }
			get { return master.UpdateTS; }
		}

		// Handle multiple sequences
		public int TotalSequences {
			get {
				return sequences.Count;
			}
		}

		/// <summary>
		/// Returns the 1-based position of master.SeqNum in sequences, or 0 if it isn't there. For
		/// example, with sequences [5, 7, 9] and SeqNum 7 the result is 2. It reads master.SeqNum
		/// directly, not through the routed SeqNum property, and it takes the first match if a
		/// value repeats.
		/// </summary>
		public int SeqPosition {
			get {
				for (int i = 0; i < sequences.Count; i++) {
					if (master.SeqNum == sequences[i]) {
						return i + 1;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns -1 only when the list is empty. Otherwise idx goes straight to the List indexer,
		/// which throws ArgumentOutOfRangeException when idx is outside 0 to Count-1.
		/// </summary>
		public int GetSequence(int idx)
		{
			if (sequences.Count == 0) return -1;
			return sequences[idx];
		}

		public int TotalUser {
			get {
				return customFields.Count;
			}
		}

		public int TotalGrades {
			get {
				return grades.Count;
			}
		}

		public int TotalKeywords {
			get {
				return keywords.Count;
			}
		}

		public int TotalFDC {
			get {
				return firstDayCovers.Count;
			}
		}

		public int TotalPNB {
			get {
				return plateNumberBlocks.Count;
			}
		}

		public int TotalPNC {
			get {
				return plateNumberCoils.Count;
			}
		}

		public int TotalPWL {
			get {
				return pwlRecords.Count;
			}
		}

		public int TotalPSL {
			get {
				return pslRecords.Count;
			}
		}

		private bool haveSpi;
		public bool HaveSPI {
			get { return haveSpi; }
		}

		private String spiText;
		public String SPIText {
			get { return spiText; }
		}

		private String spiImage;
		public String SPIImage {
			get { return spiImage; }
		}

		/// <summary>
		/// The setter trims the value and then keeps at most 4000 characters. A value of 4005
		/// characters after trimming keeps its first 4000. A null value throws, because Trim is
		/// called on it.
		/// </summary>
		private String comments;
		public String Comments {
			set {
				comments = value.Trim();
				if (comments.Length > 4000) comments = comments.Substring(0, 4000);
			}
			get { return comments; }
		}
		private DateTime commentDate;
		public DateTime CommentDate { get { return commentDate; } }

		/// <summary>
		/// True once lastError holds any text. The constructor sets lastError to empty, so a new
		/// stamp reports no error.
		/// </summary>
		public bool Error
		{
			get
			{
				return this.lastError.Length > 0;
			}
		}
		public String ErrorMessage
		{
			get
			{
				return this.lastError;
			}
		}

		/// <summary>
		/// Changing Mode changes which master the routed properties below read and write from then
		/// on. Values already stored in either master stay as they are.
		/// </summary>
		public AccessMode Mode
		{
			set { accessMode = value; }
			get { return accessMode; }
		}

		/// <summary>
		/// A flag that callers set and read. Nothing in this class sets it except the constructor,
		/// which sets it to false.
		/// </summary>
		public bool Loaded
		{
			set { this.isActive = value; }
			get { return this.isActive; }
		}

		public bool HaveSupplied
		{
			set { this.hasSupplied = value; }
			get { return this.hasSupplied; }
		}

		/// <summary>
		/// Routed property: with Mode Supplied but HaveSupplied false, reads and writes still go to
		/// master. Writes made in Supplied mode land in standardMaster and are not seen once Mode
		/// is back to User.
		/// </summary>
		public String Minkus {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.Minkus = value;
				else master.Minkus = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.Minkus;
				return master.Minkus;
			}
		}
		/// <summary>
		/// Not routed: it always reads and writes master, even in Supplied mode.
		/// </summary>
		public bool LockPricing {
			set { master.LockPricing = value; }
			get { return master.LockPricing; }
		}
		/// <summary>
		/// Routed like Minkus. SeqPosition compares only master.SeqNum, so a value set here in
		/// Supplied mode does not change the position it reports.
		/// </summary>
		public int SeqNum
		{
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.SeqNum = value;
				else master.SeqNum = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.SeqNum;
				return master.SeqNum;
			}
		}
		public String Fenmenix {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.Fenmenix = value;
				else master.Fenmenix = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.Fenmenix;
				return master.Fenmenix;
			}
		}
		public String AltCat1 {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.AltCat1 = value;
				else master.AltCat1 = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.AltCat1;
				return master.AltCat1;
			}
		}
		public String AltCat2 {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.AltCat2 = value;
				else master.AltCat2 = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.AltCat2;
				return master.AltCat2;
			}
		}
		public String AltCat3 {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.AltCat3 = value;
				else master.AltCat3 = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.AltCat3;
				return master.AltCat3;
			}
		}
		public String AltCat4 {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.AltCat4 = value;
				else master.AltCat4 = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.AltCat4;
				return master.AltCat4;
			}
		}
		public String Year {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.Year = value;
				else master.Year = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.Year;
				return master.Year;
			}
		}
		public String DOI {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.DOI = value;
				else master.DOI = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.DOI;
				return master.DOI;
			}
		}

		/// <summary>
		/// PriceMod and Modified always use master, so flags set while in Supplied mode still end
		/// up on the user record.
		/// </summary>
		public int PriceMod {
			set { master.PriceMod = value; }
			get { return master.PriceMod; }
		}
		public bool Modified
		{
			set { master.Modified = value; }
			get { return master.Modified; }
		}

		public String DenomColor {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.DenomColor = value;
				else master.DenomColor = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.DenomColor;
				return master.DenomColor;
			}
		}
		public String Perf {
			set {
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) standardMaster.Perf = value;
				else master.Perf = value;
			}
			get
			{
				if (this.accessMode == AccessMode.Supplied && this.hasSupplied) return standardMaster.Perf;
				return master.Perf;
			}
		}

		/// <summary>
		/// Checks only hasSupplied and ignores accessMode, so it returns the supplied mint value
		/// even in User mode. It returns 0 when no supplied data is present.
		/// </summary>
		public decimal SuMintValue
		{
			get
			{ // Supplied data
				if (this.hasSupplied) return standardMaster.MintValue;
				return 0;
			}
		}
	}
}
