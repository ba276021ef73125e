/*
 * Holds one snapshot of a stamp record so it can be copied in and out whole: a supplied master, a
 * user master, seven typed lists, sequence numbers, keywords, and a few flag and text values. The
 * Set methods copy a caller's data into private storage, and the Get methods copy it back out.
 * Lists are copied one element and one field at a time, so the cache never shares a List object
 * with a caller. Each list getter or setter clears its destination first, so a call replaces
 * content rather than appending to it. Clear returns all state to what the constructor sets up,
 * and the properties at the end expose the scalar values directly.
 */
using System;
using System.Collections.Generic;

namespace SyvoTo
{
    /// <summary>
    /// An instance can be reused across records by calling Clear, because Clear resets exactly the
    /// state the constructor initializes.
    /// </summary>
    public class StampCache
    {
        /// <summary>
        /// Gives every list an empty instance and every string an empty value, so any Get or Set
        /// called right after construction works without a null check. Both masters start as
        /// freshly constructed objects, and both flags start false.
        /// </summary>
        public StampCache()
        {
            comments = string.Empty;
            custom = new List<Stamp.UDCustom>();
            fdcs = new List<Stamp.FirstDayCover>();
            grades = new List<Stamp.GradeData>();
            keywords = new List<string>();
            pnbs = new List<Stamp.PlateNumberBlock>();
            pncs = new List<Stamp.PlateNumberCoil>();
            psls = new List<Stamp.SellList>();
            pwls = new List<Stamp.BuyListEntry>();
            Sequences = new List<int>();
            haveSPI = false;
            spiImage = string.Empty;
            spiText = string.Empty;
            sms = new Stamp.SDMaster();
            ums = new Stamp.UDMaster();
            haveSuppIssue = false;

        }

        /// <summary>
        /// Lists are emptied in place rather than replaced, so the private List objects live as
        /// long as the cache does. The two masters are replaced with new objects, which discards
        /// every value they held, including any field the Set methods never copy. The flags go back
        /// to false and the three strings go back to empty, matching the constructor.
        /// </summary>
        public void Clear()
        {
            comments = string.Empty;
            custom.Clear();
            fdcs.Clear();
            grades.Clear();
            keywords.Clear();
            pnbs.Clear();
            pncs.Clear();
            psls.Clear();
            pwls.Clear();
            Sequences.Clear();
            haveSPI = false;
            spiImage = string.Empty;
            spiText = string.Empty;
            // Building a new SDMaster here, rather than blanking its fields, means a GetSupplied
            // call before the next SetSupplied hands out whatever defaults the SDMaster
            // constructor gives.
            sms = new Stamp.SDMaster();
            ums = new Stamp.UDMaster();
            haveSuppIssue = false;

        }

        /// <summary>
        /// Copies each user-master field onto the caller's object, one assignment per field.
        /// Because the target is taken by ref, the writes land in the caller's variable even if
        /// UDMaster is a value type. Any field of a reference type ends up shared between the cache
        /// and the caller rather than duplicated. The set copied here is wider than GetSupplied's:
        /// it adds LockPricing, FenmenixMixed and the three groups below.
        /// </summary>
        public void GetUser(ref Stamp.UDMaster target)
        {
            target.AltCat1 = ums.AltCat1;
            target.AltCat2 = ums.AltCat2;
            target.AltCat3 = ums.AltCat3;
            target.AltCat4 = ums.AltCat4;
            target.DenomColor = ums.DenomColor;
            target.Description = ums.Description;
            target.DesignType = ums.DesignType;
            target.DOI = ums.DOI;
            target.FDCImage = ums.FDCImage;
            target.FDCValue = ums.FDCValue;
            target.LockPricing = ums.LockPricing;
            target.H2O = ums.H2O;
            target.Height = ums.Height;
            target.Image1 = ums.Image1;
            target.Image2 = ums.Image2;
            target.Image3 = ums.Image3;
            target.Image4 = ums.Image4;
            target.LPMintValue = ums.LPMintValue;
            target.LPUsedValue = ums.LPUsedValue;
            target.MainVariety = ums.MainVariety;
            target.Minkus = ums.Minkus;
            target.MintValue = ums.MintValue;
            target.NHPercent = ums.NHPercent;
            target.PBSize = ums.PBSize;
            target.PBMintValue = ums.PBMintValue;
            target.PBUsedValue = ums.PBUsedValue;
            target.Perf = ums.Perf;
            target.QtyIssued = ums.QtyIssued;
            target.Fenmenix = ums.Fenmenix;
            target.FenmenixMixed = ums.FenmenixMixed;
            target.Extra1Value = ums.Extra1Value;
            target.Extra2Value = ums.Extra2Value;
            target.Extra3Value = ums.Extra3Value;
            target.Extra4Value = ums.Extra4Value;
            target.SeqNum = ums.SeqNum;
            target.SHSize = ums.SHSize;
            target.SHValue = ums.SHValue;
            target.UpdateTS = ums.UpdateTS;
            target.UsedValue = ums.UsedValue;
            target.Width = ums.Width;
            target.Year = ums.Year;
            target.MNHReducer = ums.MNHReducer;
            target.NoNHV = ums.NoNHV;

            // These fields exist only on the user master, and GetSupplied has no counterpart for
            // them.
            target.Category = ums.Category;
            target.Custom = ums.Custom;
            target.Inventoried = ums.Inventoried;
            target.Location = ums.Location;
            target.UserCat1 = ums.UserCat1;
            target.UserCat2 = ums.UserCat2;
            target.UserCat3 = ums.UserCat3;
            target.UserCat4 = ums.UserCat4;
            target.XRef = ums.XRef;

            // The RC, SC, QC, NV, NPP, NSP and ANP groups are copied as plain values with no check
            // between them. SetUser copies the same set, so a SetUser followed by GetUser returns
            // each of them unchanged.
            target.RCFDC = ums.RCFDC;
            target.RCGrades = ums.RCGrades;
            target.RCPNB = ums.RCPNB;
            target.RCPNC = ums.RCPNC;
            target.RCPSL = ums.RCPSL;
            target.RCPWL = ums.RCPWL;
            target.SCGrades = ums.SCGrades;
            target.QCFDC = ums.QCFDC;
            target.QCGrades = ums.QCGrades;
            target.QCPNB1 = ums.QCPNB1;
            target.QCPNB2 = ums.QCPNB2;
            target.QCPNBT = ums.QCPNBT;
            target.QCPNC1 = ums.QCPNC1;
            target.QCPNC2 = ums.QCPNC2;
            target.QCPNC3 = ums.QCPNC3;
            target.QCPNCT = ums.QCPNCT;
            target.QCPSL = ums.QCPSL;
            target.QCPWL = ums.QCPWL;
            target.NVFDC = ums.NVFDC;
            target.NVGrades = ums.NVGrades;
            target.NVPNB1 = ums.NVPNB1;
            target.NVPNB2 = ums.NVPNB2;
            target.NVPNBT = ums.NVPNBT;
            target.NVPNC1 = ums.NVPNC1;
            target.NVPNC2 = ums.NVPNC2;
            target.NVPNC3 = ums.NVPNC3;
            target.NVPNCT = ums.NVPNCT;
            target.Modified = ums.Modified;
            target.NPPFDC = ums.NPPFDC;
            target.NPPGRD = ums.NPPGRD;
            target.NPPPNB = ums.NPPPNB;
            target.NPPPNC = ums.NPPPNC;
            target.NSPFDC = ums.NSPFDC;
            target.NSPGRD = ums.NSPGRD;
            target.NSPPNB = ums.NSPPNB;
            target.NSPPNC = ums.NSPPNC;
            target.ANPFDC = ums.ANPFDC;
            target.ANPGRD = ums.ANPGRD;
            target.ANPPNB = ums.ANPPNB;
            target.ANPPNC = ums.ANPPNC;

            // This field is copied last here but in the middle of SetUser. The assignments are
            // independent of each other, so their order has no effect on the result.
            target.PriceMod = ums.PriceMod;
        }

        /// <summary>
        /// Performs the same field-by-field copy as GetUser, but for the supplied master. It covers
        /// the first block of GetUser's fields without LockPricing and FenmenixMixed. Nothing here
        /// reads HaveSupplied, so a caller must check that flag itself to know whether these values
        /// were ever loaded.
        /// </summary>
        public void GetSupplied(ref Stamp.SDMaster target)
        {
            target.AltCat1 = sms.AltCat1;
            target.AltCat2 = sms.AltCat2;
            target.AltCat3 = sms.AltCat3;
            target.AltCat4 = sms.AltCat4;
            target.DenomColor = sms.DenomColor;
            target.Description = sms.Description;
            target.DesignType = sms.DesignType;
            target.DOI = sms.DOI;
            target.FDCImage = sms.FDCImage;
            target.FDCValue = sms.FDCValue;
            target.H2O = sms.H2O;
            target.Height = sms.Height;
            target.Image1 = sms.Image1;
            target.Image2 = sms.Image2;
            target.Image3 = sms.Image3;
            target.Image4 = sms.Image4;
            target.LPMintValue = sms.LPMintValue;
            target.LPUsedValue = sms.LPUsedValue;
            target.MainVariety = sms.MainVariety;
            target.Minkus = sms.Minkus;
            target.MintValue = sms.MintValue;
            target.NHPercent = sms.NHPercent;
            target.PBSize = sms.PBSize;
            target.PBMintValue = sms.PBMintValue;
            target.PBUsedValue = sms.PBUsedValue;
            target.Perf = sms.Perf;
            target.QtyIssued = sms.QtyIssued;
            target.Fenmenix = sms.Fenmenix;
            target.Extra1Value = sms.Extra1Value;
            target.Extra2Value = sms.Extra2Value;
            target.Extra3Value = sms.Extra3Value;
            target.Extra4Value = sms.Extra4Value;
            target.SeqNum = sms.SeqNum;
            target.SHSize = sms.SHSize;
            target.SHValue = sms.SHValue;
            target.UpdateTS = sms.UpdateTS;
            target.UsedValue = sms.UsedValue;
            target.Width = sms.Width;
            target.Year = sms.Year;
            target.MNHReducer = sms.MNHReducer;
            target.NoNHV = sms.NoNHV;
        }

        /// <summary>
        /// Replaces the caller's list content with a copy of the cached sequence numbers, in the
        /// same order. For example, three cached values copied into a target holding ten leave the
        /// target with exactly those three.
        /// </summary>
        public void GetSequences(ref List<int> target)
        {
            target.Clear();
            for (int i = 0; i < Sequences.Count; i++)
                target.Add(Sequences[i]);
        }

        /// <summary>
        /// Uses the same replace-then-copy as GetSequences. Strings are immutable, so sharing the
        /// references with the caller cannot let one side change the other's text.
        /// </summary>
        public void GetKeyWords(ref List<string> target)
        {
            target.Clear();
            for (int i = 0; i < keywords.Count; i++)
                target.Add(keywords[i]);
        }

        /// <summary>
        /// Rebuilds the caller's list with one new UDCustom per cached entry, assigning the eight
        /// fields individually and keeping the cached order.
        /// </summary>
        public void GetCustom(ref List<Stamp.UDCustom> target)
        {
            // Clearing first is what makes target[i] below refer to the element just added.
            // Without it, index i would hit an old element, and the new one would sit untouched at
            // the end.
            target.Clear();

            for (int i = 0; i < custom.Count; i++)
            {
                Stamp.UDCustom source = custom[i];

                // Adding a fresh element and reading it back by index gives a working copy of it.
                // If UDCustom is a value type, the indexer returns a copy, which is why the loop
                // writes dest back at the end.
                target.Add(new Stamp.UDCustom());
                Stamp.UDCustom dest = target[i];

                dest.BoolValue = source.BoolValue;
                dest.CurValue = source.CurValue;
                dest.DateValue = source.DateValue;
                dest.DblValue = source.DblValue;
                dest.FieldName = source.FieldName;
                dest.IntValue = source.IntValue;
                dest.StringValue = source.StringValue;
                dest.Type = source.Type;

                // Stores the filled copy into the list. This step is required for a value type,
                // since edits to dest would otherwise be lost. For a reference type it reassigns
                // the same object and changes nothing.
                target[i] = dest;
            }
        }

        /// <summary>
        /// Uses the same clear, add, fill and write-back scheme as GetCustom, over the fourteen
        /// GradeData fields. The target's List object is separate from the cache's, so adding or
        /// removing grades in it later does not affect the cache until SetGrades copies them in.
        /// </summary>
        public void GetGrades(ref List<Stamp.GradeData> target)
        {
            target.Clear();

            for (int i = 0; i < grades.Count; i++)
            {
                Stamp.GradeData source = grades[i];
                target.Add(new Stamp.GradeData());
                Stamp.GradeData dest = target[i];

                dest.InternalName = source.InternalName;
                dest.MarketValue = source.MarketValue;
                dest.NetValue = source.NetValue;
                dest.PurchaseDate = source.PurchaseDate;
                dest.PurchasePrice = source.PurchasePrice;
                dest.Quantity = source.Quantity;
                dest.SellDate = source.SellDate;
                dest.SellPrice = source.SellPrice;
                dest.SortOrder = source.SortOrder;
                dest.StampQty = source.StampQty;
                dest.StampsPerGrade = source.StampsPerGrade;
                dest.UserValue = source.UserValue;
                dest.Comments = source.Comments;
                dest.Location = source.Location;

                target[i] = dest;
            }
        }

        /// <summary>
        /// Copies each first day cover into a new element of the caller's list, fourteen fields
        /// each. Order is preserved, so index i in the target matches index i in the cache.
        /// </summary>
        public void GetFDC(ref List<Stamp.FirstDayCover> target)
        {
            target.Clear();

            for (int i = 0; i < fdcs.Count; i++)
            {
                Stamp.FirstDayCover source = fdcs[i];
                target.Add(new Stamp.FirstDayCover());
                Stamp.FirstDayCover dest = target[i];

                dest.Image = source.Image;
                
                dest.Comments = source.Comments;
                dest.DayIssued = source.DayIssued;
                dest.Description = source.Description;
                dest.FDCMaker = source.FDCMaker;
                dest.FDCNumber = source.FDCNumber;
                dest.FDCValue = source.FDCValue;
                dest.Quantity = source.Quantity;
                dest.PurchasePrice = source.PurchasePrice;
                dest.PurchaseDate = source.PurchaseDate;
                dest.SellPrice = source.SellPrice;
                dest.SellDate = source.SellDate;
                dest.FDCNet = source.FDCNet;
                dest.Location = source.Location;

                target[i] = dest;
            }
        }

        /// <summary>
        /// Copies each plate number block, nineteen fields per entry. The NH and H purchase and
        /// sale prices and dates are carried as separate pairs. An empty cache leaves the target
        /// empty rather than untouched, because Clear runs before the loop.
        /// </summary>
        public void GetPNB(ref List<Stamp.PlateNumberBlock> target)
        {
            target.Clear();

            for (int i = 0; i < pnbs.Count; i++)
            {
                Stamp.PlateNumberBlock source = pnbs[i];
                target.Add(new Stamp.PlateNumberBlock());
                Stamp.PlateNumberBlock dest = target[i];

                dest.Image = source.Image;
                dest.Notes = source.Notes;
                dest.PlateNumber = source.PlateNumber;
                dest.UserNotes = source.UserNotes;
                dest.VFHQty = source.VFHQty;
                dest.VFHVal = source.VFHVal;
                dest.VFNHQty = source.VFNHQty;
                dest.VFNHVal = source.VFNHVal;
                dest.PurchasePriceNH = source.PurchasePriceNH;
                dest.PurchaseDateNH = source.PurchaseDateNH;
                dest.SellPriceNH = source.SellPriceNH;
                dest.SellDateNH = source.SellDateNH;
                dest.PurchasePriceH = source.PurchasePriceH;
                dest.PurchaseDateH = source.PurchaseDateH;
                dest.SellPriceH = source.SellPriceH;
                dest.SellDateH = source.SellDateH;
                dest.SID = source.SID;
                dest.PNBNet = source.PNBNet;
                dest.Location = source.Location;

                target[i] = dest;
            }
        }

        /// <summary>
        /// Copies each plate number coil, twenty-five fields per entry. These include the quantity,
        /// value, purchase and sale fields for each of the 1, 3 and 5 strip variants. SetPNC copies
        /// the same set in a different order, which does not change the result.
        /// </summary>
        public void GetPNC(ref List<Stamp.PlateNumberCoil> target)
        {
            target.Clear();

            for (int i = 0; i < pncs.Count; i++)
            {
                Stamp.PlateNumberCoil source = pncs[i];
                target.Add(new Stamp.PlateNumberCoil());
                Stamp.PlateNumberCoil dest = target[i];

                dest.Notes = source.Notes;
                dest.PlateNumber = source.PlateNumber;
                dest.QStripOf1 = source.QStripOf1;
                dest.QStripOf3 = source.QStripOf3;
                dest.QStripOf5 = source.QStripOf5;
                dest.StripOf1 = source.StripOf1;
                dest.StripOf3 = source.StripOf3;
                dest.StripOf5 = source.StripOf5;
                dest.UserNotes = source.UserNotes;
                dest.PurchasePrice1 = source.PurchasePrice1;
                dest.PurchaseDate1 = source.PurchaseDate1;
                dest.SellPrice1 = source.SellPrice1;
                dest.SellDate1 = source.SellDate1;
                dest.PurchasePrice3 = source.PurchasePrice3;
                dest.PurchaseDate3 = source.PurchaseDate3;
                dest.SellPrice3 = source.SellPrice3;
                dest.SellDate3 = source.SellDate3;
                dest.PurchasePrice5 = source.PurchasePrice5;
                dest.PurchaseDate5 = source.PurchaseDate5;
                dest.SellPrice5 = source.SellPrice5;
                dest.SellDate5 = source.SellDate5;
                dest.PNCNet = source.PNCNet;
                dest.SID = source.SID;
                dest.Image = source.Image;
                dest.Location = source.Location;

                target[i] = dest;
            }
        }

        /// <summary>
        /// Copies the three buy-list fields of each entry using the same clear, add and write-back
        /// pattern. The data lives in the pwls field and is filled by SetPWL.
        /// </summary>
        public void GetPWL(ref List<Stamp.BuyListEntry> target)
        {
            target.Clear();

            for (int i = 0; i < pwls.Count; i++)
            {
                Stamp.BuyListEntry source = pwls[i];
                target.Add(new Stamp.BuyListEntry());
                Stamp.BuyListEntry dest = target[i];

                dest.BuyQty = source.BuyQty;
                dest.Grade = source.Grade;
                dest.TypeToBuy = source.TypeToBuy;
                target[i] = dest;
            }
        }

        /// <summary>
        /// Copies the three sell-list fields of each entry, mirroring GetPWL with SellQty and
        /// TypeToSell in place of the buy fields.
        /// </summary>
        public void GetPSL(ref List<Stamp.SellList> target)
        {
            target.Clear();

            for (int i = 0; i < psls.Count; i++)
            {
                Stamp.SellList source = psls[i];
                target.Add(new Stamp.SellList());
                Stamp.SellList dest = target[i];

                dest.SellQty = source.SellQty;
                dest.Grade = source.Grade;
                dest.TypeToSell = source.TypeToSell;
                target[i] = dest;
            }
        }

        /// <summary>
        /// Mirrors GetUser by copying every field GetUser reads from the caller's object into the
        /// cached user master, so a SetUser then GetUser round trip returns the same values. The
        /// ref parameter is only read here. The cached ums object itself is kept, so anything it
        /// holds beyond these assignments stays until Clear replaces it.
        /// </summary>
        public void SetUser(ref Stamp.UDMaster source)
        {
            ums.AltCat1 = source.AltCat1;
            ums.AltCat2 = source.AltCat2;
            ums.AltCat3 = source.AltCat3;
            ums.AltCat4 = source.AltCat4;
            ums.DenomColor = source.DenomColor;
            ums.Description = source.Description;
            ums.DesignType = source.DesignType;
            ums.DOI = source.DOI;
            ums.FDCImage = source.FDCImage;
            ums.FDCValue = source.FDCValue;
            ums.LockPricing = source.LockPricing;
            ums.H2O = source.H2O;
            ums.Height = source.Height;
            ums.Image1 = source.Image1;
            ums.Image2 = source.Image2;
            ums.Image3 = source.Image3;
            ums.Image4 = source.Image4;
            ums.LPMintValue = source.LPMintValue;
            ums.LPUsedValue = source.LPUsedValue;
            ums.MainVariety = source.MainVariety;
            ums.Minkus = source.Minkus;
            ums.MintValue = source.MintValue;
            ums.NHPercent = source.NHPercent;
            ums.PBSize = source.PBSize;
            ums.PBMintValue = source.PBMintValue;
            ums.PBUsedValue = source.PBUsedValue;
            ums.Perf = source.Perf;
            ums.QtyIssued = source.QtyIssued;
            ums.Fenmenix = source.Fenmenix;
            ums.FenmenixMixed = source.FenmenixMixed;
            ums.Extra1Value = source.Extra1Value;
            ums.Extra2Value = source.Extra2Value;
            ums.Extra3Value = source.Extra3Value;
            ums.Extra4Value = source.Extra4Value;
            ums.SeqNum = source.SeqNum;
            ums.SHSize = source.SHSize;
            ums.SHValue = source.SHValue;
            ums.UpdateTS = source.UpdateTS;
            ums.UsedValue = source.UsedValue;
            ums.Width = source.Width;
            ums.Year = source.Year;
            ums.MNHReducer = source.MNHReducer;
            ums.NoNHV = source.NoNHV;

            ums.Category = source.Category;
            ums.Custom = source.Custom;
            ums.Inventoried = source.Inventoried;
            ums.Location = source.Location;
            ums.UserCat1 = source.UserCat1;
            ums.UserCat2 = source.UserCat2;
            ums.UserCat3 = source.UserCat3;
            ums.UserCat4 = source.UserCat4;
            ums.XRef = source.XRef;

            ums.RCFDC = source.RCFDC;
            ums.RCGrades = source.RCGrades;
            ums.RCPNB = source.RCPNB;
            ums.RCPNC = source.RCPNC;
            ums.RCPSL = source.RCPSL;
            ums.RCPWL = source.RCPWL;
            ums.SCGrades = source.SCGrades;
            ums.QCFDC = source.QCFDC;
            ums.QCGrades = source.QCGrades;
            ums.QCPNB1 = source.QCPNB1;
            ums.QCPNB2 = source.QCPNB2;
            ums.QCPNBT = source.QCPNBT;
            ums.QCPNC1 = source.QCPNC1;
            ums.QCPNC2 = source.QCPNC2;
            ums.QCPNC3 = source.QCPNC3;
            ums.QCPNCT = source.QCPNCT;
            ums.QCPSL = source.QCPSL;
            ums.QCPWL = source.QCPWL;
            ums.NVFDC = source.NVFDC;
            ums.NVGrades = source.NVGrades;
            ums.NVPNB1 = source.NVPNB1;
            ums.NVPNB2 = source.NVPNB2;
            ums.NVPNBT = source.NVPNBT;
            ums.NVPNC1 = source.NVPNC1;
            ums.NVPNC2 = source.NVPNC2;
            ums.NVPNC3 = source.NVPNC3;
            ums.NVPNCT = source.NVPNCT;
            ums.Modified = source.Modified;
            ums.PriceMod = source.PriceMod;
            ums.NPPFDC = source.NPPFDC;
            ums.NPPGRD = source.NPPGRD;
            ums.NPPPNB = source.NPPPNB;
            ums.NPPPNC = source.NPPPNC;
            ums.NSPFDC = source.NSPFDC;
            ums.NSPGRD = source.NSPGRD;
            ums.NSPPNB = source.NSPPNB;
            ums.NSPPNC = source.NSPPNC;
            ums.ANPFDC = source.ANPFDC;
            ums.ANPGRD = source.ANPGRD;
            ums.ANPPNB = source.ANPPNB;
            ums.ANPPNC = source.ANPPNC;

        }

        /// <summary>
        /// Copies the supplied master fields into the cache, the same set GetSupplied reads. It
        /// does not set HaveSupplied. A caller that loads supplied data sets that flag separately,
        /// and only Clear and the constructor reset it here.
        /// </summary>
        public void SetSupplied(ref Stamp.SDMaster source)
        {
            sms.AltCat1 = source.AltCat1;
            sms.AltCat2 = source.AltCat2;
            sms.AltCat3 = source.AltCat3;
            sms.AltCat4 = source.AltCat4;
            sms.DenomColor = source.DenomColor;
            sms.Description = source.Description;
            sms.DesignType = source.DesignType;
            sms.DOI = source.DOI;
            sms.FDCImage = source.FDCImage;
            sms.FDCValue = source.FDCValue;
            sms.H2O = source.H2O;
            sms.Height = source.Height;
            sms.Image1 = source.Image1;
            sms.Image2 = source.Image2;
            sms.Image3 = source.Image3;
            sms.Image4 = source.Image4;
            sms.LPMintValue = source.LPMintValue;
            sms.LPUsedValue = source.LPUsedValue;
            sms.MainVariety = source.MainVariety;
            sms.Minkus = source.Minkus;
            sms.MintValue = source.MintValue;
            sms.NHPercent = source.NHPercent;
            sms.PBSize = source.PBSize;
            sms.PBMintValue = source.PBMintValue;
            sms.PBUsedValue = source.PBUsedValue;
            sms.Perf = source.Perf;
            sms.QtyIssued = source.QtyIssued;
            sms.Fenmenix = source.Fenmenix;
            sms.Extra1Value = source.Extra1Value;
            sms.Extra2Value = source.Extra2Value;
            sms.Extra3Value = source.Extra3Value;
            sms.Extra4Value = source.Extra4Value;
            sms.SeqNum = source.SeqNum;
            sms.SHSize = source.SHSize;
            sms.SHValue = source.SHValue;
            sms.UpdateTS = source.UpdateTS;
            sms.UsedValue = source.UsedValue;
            sms.Width = source.Width;
            sms.Year = source.Year;
            sms.MNHReducer = source.MNHReducer;
            sms.NoNHV = source.NoNHV;
        }

        /// <summary>
        /// Replaces the cached sequence numbers with a copy of the caller's list, in order. The
        /// caller may change or reuse its list afterward without affecting the cache, since only
        /// the int values are taken.
        /// </summary>
        public void SetSequences(ref List<int> source)
        {
            Sequences.Clear();
            for (int i = 0; i < source.Count; i++)
                Sequences.Add(source[i]);
        }

        /// <summary>
        /// Uses the same replace-then-copy for keywords. Duplicates and empty strings are kept
        /// exactly as given, since nothing filters them.
        /// </summary>
        public void SetKeyWords(ref List<string> source)
        {
            keywords.Clear();
            for (int i = 0; i < source.Count; i++)
                keywords.Add(source[i]);
        }

        /// <summary>
        /// Rebuilds the cached custom-field list from the caller's list, one new UDCustom per
        /// source entry. The source is only read.
        /// </summary>
        public void SetCustom(ref List<Stamp.UDCustom> source)
        {
            custom.Clear();

            for (int i = 0; i < source.Count; i++)
            {
                // After the Clear above, the list is empty, so the element added here sits at
                // index i and custom[i] reads it back. The write at the end of the loop stores the
                // filled copy, which matters if UDCustom is a value type.
                custom.Add(new Stamp.UDCustom());
                Stamp.UDCustom dest = custom[i];
                Stamp.UDCustom value = source[i];

                dest.BoolValue = value.BoolValue;
                dest.CurValue = value.CurValue;
                dest.DateValue = value.DateValue;
                dest.DblValue = value.DblValue;
                dest.FieldName = value.FieldName;
                dest.IntValue = value.IntValue;
                dest.StringValue = value.StringValue;
                dest.Type = value.Type;

                custom[i] = dest;
            }
        }

        /// <summary>
        /// Uses the same scheme as SetCustom, for grades. An empty source leaves the cache with no
        /// grades, replacing whatever an earlier record held.
        /// </summary>
        public void SetGrades(ref List<Stamp.GradeData> source)
        {
            grades.Clear();

            for (int i = 0; i < source.Count; i++)
            {
                grades.Add(new Stamp.GradeData());
                Stamp.GradeData dest = grades[i];
                Stamp.GradeData data = source[i];

                dest.InternalName = data.InternalName;
                dest.MarketValue = data.MarketValue;
                dest.NetValue = data.NetValue;
                dest.PurchaseDate = data.PurchaseDate;
                dest.PurchasePrice = data.PurchasePrice;
                dest.Quantity = data.Quantity;
                dest.SellDate = data.SellDate;
                dest.SellPrice = data.SellPrice;
                dest.SortOrder = data.SortOrder;
                dest.StampQty = data.StampQty;
                dest.StampsPerGrade = data.StampsPerGrade;
                dest.UserValue = data.UserValue;
                dest.Comments = data.Comments;
                dest.Location = data.Location;

                grades[i] = dest;
            }
        }

        /// <summary>
        /// Rebuilds the cached first day covers from the caller's list, fourteen fields per entry,
        /// with the same clear-first indexing rule.
        /// </summary>
        public void SetFDC(ref List<Stamp.FirstDayCover> source)
        {
            fdcs.Clear();

            for (int i = 0; i < source.Count; i++)
            {
                fdcs.Add(new Stamp.FirstDayCover());
                Stamp.FirstDayCover dest = fdcs[i];
                Stamp.FirstDayCover value = source[i];

                dest.Image = value.Image;
                dest.Comments = value.Comments;
                dest.DayIssued = value.DayIssued;
                dest.Description = value.Description;
                dest.FDCMaker = value.FDCMaker;
                dest.FDCNumber = value.FDCNumber;
                dest.FDCValue = value.FDCValue;
                dest.Quantity = value.Quantity;
                dest.PurchasePrice = value.PurchasePrice;
                dest.PurchaseDate = value.PurchaseDate;
                dest.SellPrice = value.SellPrice;
                dest.SellDate = value.SellDate;
                dest.FDCNet = value.FDCNet;
                dest.Location = value.Location;

                fdcs[i] = dest;
            }
        }

        /// <summary>
        /// Rebuilds the cached plate number blocks from the caller's list, nineteen fields per
        /// entry. SID and PNBNet are stored as given and are not recomputed here.
        /// </summary>
        public void SetPNB(ref List<Stamp.PlateNumberBlock> source)
        {
            pnbs.Clear();

            for (int i = 0; i < source.Count; i++)
            {
                pnbs.Add(new Stamp.PlateNumberBlock());
                Stamp.PlateNumberBlock dest = pnbs[i];
                Stamp.PlateNumberBlock value = source[i];

                dest.Image = value.Image;
                dest.Notes = value.Notes;
                dest.PlateNumber = value.PlateNumber;
                dest.UserNotes = value.UserNotes;
                dest.VFHQty = value.VFHQty;
                dest.VFHVal = value.VFHVal;
                dest.VFNHQty = value.VFNHQty;
                dest.VFNHVal = value.VFNHVal;
                dest.PurchasePriceNH = value.PurchasePriceNH;
                dest.PurchaseDateNH = value.PurchaseDateNH;
                dest.SellPriceNH = value.SellPriceNH;
                dest.SellDateNH = value.SellDateNH;
                dest.PurchasePriceH = value.PurchasePriceH;
                dest.PurchaseDateH = value.PurchaseDateH;
                dest.SellPriceH = value.SellPriceH;
                dest.SellDateH = value.SellDateH;
                dest.SID = value.SID;
                dest.PNBNet = value.PNBNet;
                dest.Location = value.Location;

                pnbs[i] = dest;
            }
        }

        /// <summary>
        /// Rebuilds the cached plate number coils from the caller's list, covering the same
        /// twenty-five fields GetPNC copies out.
        /// </summary>
        public void SetPNC(ref List<Stamp.PlateNumberCoil> source)
        {
            pncs.Clear();

            for (int i = 0; i < source.Count; i++)
            {
                pncs.Add(new Stamp.PlateNumberCoil());
                Stamp.PlateNumberCoil dest = pncs[i];
                Stamp.PlateNumberCoil value = source[i];

                dest.Image = value.Image;
                dest.Notes = value.Notes;
                dest.PlateNumber = value.PlateNumber;
                dest.QStripOf1 = value.QStripOf1;
                dest.QStripOf3 = value.QStripOf3;
                dest.QStripOf5 = value.QStripOf5;
                dest.StripOf1 = value.StripOf1;
                dest.StripOf3 = value.StripOf3;
                dest.StripOf5 = value.StripOf5;
                dest.UserNotes = value.UserNotes;
                dest.PurchasePrice1 = value.PurchasePrice1;
                dest.PurchaseDate1 = value.PurchaseDate1;
                dest.SellPrice1 = value.SellPrice1;
                dest.SellDate1 = value.SellDate1;
                dest.PurchasePrice3 = value.PurchasePrice3;
                dest.PurchaseDate3 = value.PurchaseDate3;
                dest.SellPrice3 = value.SellPrice3;
                dest.SellDate3 = value.SellDate3;
                dest.PurchasePrice5 = value.PurchasePrice5;
                dest.PurchaseDate5 = value.PurchaseDate5;
                dest.SellPrice5 = value.SellPrice5;
                dest.SellDate5 = value.SellDate5;
                dest.SID = value.SID;
                dest.PNCNet = value.PNCNet;
                dest.Location = value.Location;

                pncs[i] = dest;
            }
        }

        /// <summary>
        /// Rebuilds the cached buy list from the caller's entries. Each entry gets a new element
        /// whose three fields are copied, then written back by index.
        /// </summary>
        public void SetPWL(ref List<Stamp.BuyListEntry> source)
        {
            pwls.Clear();

            for (int i = 0; i < source.Count; i++)
            {
                pwls.Add(new Stamp.BuyListEntry());
                Stamp.BuyListEntry dest = pwls[i];
                Stamp.BuyListEntry pwl = source[i];

                dest.BuyQty = pwl.BuyQty;
                dest.Grade = pwl.Grade;
                dest.TypeToBuy = pwl.TypeToBuy;

                pwls[i] = dest;
            }
        }

        /// <summary>
        /// Rebuilds the cached sell list the same way as SetPWL, copying SellQty, Grade and
        /// TypeToSell.
        /// </summary>
        public void SetPSL(ref List<Stamp.SellList> source)
        {
            psls.Clear();

            for (int i = 0; i < source.Count; i++)
            {
                psls.Add(new Stamp.SellList());
                Stamp.SellList dest = psls[i];
                Stamp.SellList psl = source[i];

                dest.SellQty = psl.SellQty;
                dest.Grade = psl.Grade;
                dest.TypeToSell = psl.TypeToSell;

                psls[i] = dest;
            }
        }

        /// <summary>
        /// These hold the cached supplied and user masters. The constructor and Clear replace them
        /// with new objects, and the Set methods fill them field by field.
        /// </summary>
        private Stamp.SDMaster sms;
        private Stamp.UDMaster ums;
        /// <summary>
        /// This flag is independent of SPIText and SPIImage: setting either string does not change
        /// it, and it changes only through HaveSPI, Clear or the constructor.
        /// </summary>
        private bool haveSPI;
        private string spiText;
        private string spiImage;
        private string comments;

        /// <summary>
        /// These lists are owned by the cache. Every Get and Set copies elements across, so no
        /// caller ever holds a reference to one of these List objects.
        /// </summary>
        private List<Stamp.UDCustom> custom;
        private List<Stamp.GradeData> grades;
        private List<Stamp.FirstDayCover> fdcs;
        private List<Stamp.PlateNumberBlock> pnbs;
        private List<Stamp.PlateNumberCoil> pncs;
        private List<Stamp.SellList> psls;
        private List<Stamp.BuyListEntry> pwls;
        /// <summary>
        /// Exposed only through GetSequences and SetSequences, which copy the int values in and
        /// out.
        /// </summary>
        private List<int> Sequences;
        private List<string> keywords;

        /// <summary>
        /// Backs the HaveSupplied property, which carries a different name from this field.
        /// </summary>
        private bool haveSuppIssue;

        /// <summary>
        /// These are pass-through properties with no validation. A null assigned to SPIText,
        /// SPIImage or Comments is stored as is, and only Clear or the constructor restores the
        /// empty string.
        /// </summary>
        public bool HaveSPI { get { return haveSPI; } set { haveSPI = value; } }

        /// <summary>
        /// Set by the caller to record whether supplied data is present. SetSupplied and
        /// GetSupplied neither set nor read it.
        /// </summary>
        public bool HaveSupplied { get { return haveSuppIssue; } set { haveSuppIssue = value; } }

        public string SPIText { get { return spiText; } set { spiText = value; } }

        public string SPIImage { get { return spiImage; } set { spiImage = value; } }

        /// <summary>
        /// Holds free text for the record. Clear resets it to empty along with the other scalar
        /// values.
        /// </summary>
        public string Comments { get { return comments; } set { comments = value; } }
    }
    
}
