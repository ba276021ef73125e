/*
 * Exposes a stamp's catalogue and user data as one set of properties by routing each get and set
 * to one of two backing objects, standardMaster or master, based on the shared accessMode and
 * hasSupplied state. In Combined mode most fields go to standardMaster when hasSupplied is true
 * and to master otherwise, and outside Combined they always use master. Image paths follow a
 * different rule: Combined always uses standardMaster, while other modes prefer a non-empty master
 * path and fall back to standardMaster. User-only fields read as empty or false in Combined mode
 * and ignore writes there. The Su* values expose supplied figures in every mode and are zero when
 * hasSupplied is false.
 */
using System.Drawing.Imaging;
using System.Data.SqlServerCe;

namespace SyvoTo
{
	public partial class Stamp
	{
		/// <summary>
		/// Checks hasSupplied before touching standardMaster, so these supplied figures read as
		/// zero whenever nothing is supplied, whatever the accessMode. The same pattern repeats
		/// through SuLPUsedValue.
		/// </summary>
		public decimal SuUsedValue		// read-only
		{
			get { return (hasSupplied ? standardMaster.UsedValue : 0); }
		}
		public decimal SuFDCValue		// read-only
		{
			get { return (hasSupplied ? standardMaster.FDCValue : 0); }
		}
		public decimal SuSHValue		// read-only
		{
			get { return (hasSupplied ? standardMaster.SHValue : 0); }
		}
		public decimal SuExtra1Value	// read-only
		{
			get { return (hasSupplied ? standardMaster.Extra1Value : 0); }
		}
		public decimal SuExtra2Value	// read-only
		{
			get { return (hasSupplied ? standardMaster.Extra2Value : 0); }
		}
		public decimal SuExtra3Value	// read-only
		{
			get { return (hasSupplied ? standardMaster.Extra3Value : 0); }
		}
		public decimal SuExtra4Value	// read-only
		{
			get { return (hasSupplied ? standardMaster.Extra4Value : 0); }
		}
		public decimal SuPBMintValue	// read-only
		{
			get { return (hasSupplied ? standardMaster.PBMintValue : 0); }
		}
		public decimal SuPBUsedValue	// read-only
		{
			get { return (hasSupplied ? standardMaster.PBUsedValue : 0); }
		}
		public decimal SuLPMintValue	// read-only
		{
			get { return (hasSupplied ? standardMaster.LPMintValue : 0); }
		}
		public decimal SuLPUsedValue	// read-only
		{
			get { return (hasSupplied ? standardMaster.LPUsedValue : 0); }
		}
		/// <summary>
		/// Getter and setter make the same choice, so a write followed by a read returns the
		/// written value. For example, in Combined mode with hasSupplied true, setting 5 writes
		/// standardMaster.MintValue and leaves master.MintValue unchanged. With hasSupplied false,
		/// or in any other mode, the 5 goes to master instead.
		/// </summary>
		public decimal MintValue
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.MintValue : master.MintValue) : master.MintValue) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.MintValue = value; else master.MintValue = value;  } else master.MintValue = value; }
		}
		public decimal UsedValue
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.UsedValue : master.UsedValue) : master.UsedValue) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.UsedValue = value; else master.UsedValue = value;  } else master.UsedValue = value; }
		}
		public decimal FDCValue
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.FDCValue : master.FDCValue) : master.FDCValue) ; }
			// The single condition Combined and hasSupplied picks the same target as the nested
			// form in the neighbouring setters, because every other case falls through to master.
			set { if(accessMode == AccessMode.Combined && (hasSupplied)) standardMaster.FDCValue = value; else master.FDCValue = value; }
		}
		public decimal PBMintValue
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.PBMintValue : master.PBMintValue) : master.PBMintValue) ; }
			set { if(accessMode == AccessMode.Combined && (hasSupplied)) standardMaster.PBMintValue = value; else master.PBMintValue = value; }
		}
		public decimal PBUsedValue
		{
			// This flat getter condition is equivalent to the nested form used elsewhere:
			// standardMaster is read only in Combined mode with hasSupplied true, and master is
			// read in every other case.
			get { return (accessMode == AccessMode.Combined && (hasSupplied) ? standardMaster.PBUsedValue : master.PBUsedValue) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.PBUsedValue = value; else master.PBUsedValue = value; } else master.PBUsedValue = value; }
		}
		public decimal SHValue
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.SHValue : master.SHValue) : master.SHValue) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.SHValue = value; else master.SHValue = value; } else master.SHValue = value; }
		}
		public decimal LPMintValue
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.LPMintValue : master.LPMintValue) : master.LPMintValue) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.LPMintValue = value; else master.LPMintValue = value; } else master.LPMintValue = value; }
		}
		public decimal LPUsedValue
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.LPUsedValue : master.LPUsedValue) : master.LPUsedValue) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.LPUsedValue = value; else master.LPUsedValue = value; } else master.LPUsedValue = value; }
		}
		public decimal Extra1Value
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.Extra1Value : master.Extra1Value) : master.Extra1Value) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.Extra1Value = value; else master.Extra1Value = value; } else master.Extra1Value = value; }
		}
		public decimal Extra2Value
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.Extra2Value : master.Extra2Value) : master.Extra2Value) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.Extra2Value = value; else master.Extra2Value = value; } else master.Extra2Value = value; }
		}
		public decimal Extra3Value
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.Extra3Value : master.Extra3Value) : master.Extra3Value) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.Extra3Value = value; else master.Extra3Value = value; } else master.Extra3Value = value; }
		}
		public decimal Extra4Value
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.Extra4Value : master.Extra4Value) : master.Extra4Value) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.Extra4Value = value; else master.Extra4Value = value; } else master.Extra4Value = value; }
		}
		/// <summary>
		/// The short-valued sizes and the reducer use the same two-level routing as the decimal
		/// values above, so the same target is used for both read and write.
		/// </summary>
		public short PBSize
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.PBSize : master.PBSize) : master.PBSize) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.PBSize = value; else master.PBSize = value; } else master.PBSize = value; }
		}
		public short SHSize
		{
			get { return (accessMode == AccessMode.Combined && (hasSupplied) ? standardMaster.SHSize : master.SHSize) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.SHSize = value; else master.SHSize = value; } else master.SHSize = value; }
		}
		public short MNHReducer
		{
			get { return (accessMode == AccessMode.Combined && (hasSupplied) ? standardMaster.MNHReducer : master.MNHReducer) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.MNHReducer = value; else master.MNHReducer = value; } else master.MNHReducer = value; }
		}
		/// <summary>
		/// Backed by the NoNHV flag on whichever object the routing selects.
		/// </summary>
		public bool NoHingeValueSuppressed
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.NoNHV : master.NoNHV) : master.NoNHV) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.NoNHV = value; else master.NoNHV = value; } else master.NoNHV = value; }
		}
		/// <summary>
		/// Backed by the H2O field of the selected backing object, with the same routing as the
		/// other catalogue fields.
		/// </summary>
		public string Watermark
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.H2O : master.H2O) : master.H2O) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.H2O = value; else master.H2O = value; } else master.H2O = value; }
		}
		public string Description
		{
			get { return (accessMode == AccessMode.Combined && (hasSupplied) ? standardMaster.Description : master.Description) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.Description = value; else master.Description = value; } else master.Description = value; }
		}
		/// <summary>
		/// These getters read standardMaster directly, without checking accessMode or hasSupplied.
		/// Unlike the Su* values, they do not substitute a default when nothing is supplied.
		/// </summary>
		public string Image1Supp	// read-only
		{
			get { return standardMaster.Image1; }
		}
		public string Image2Supp	// read-only
		{
			get { return standardMaster.Image2; }
		}
		public string Image3Supp	// read-only
		{
			get { return standardMaster.Image3; }
		}
		public string Image4Supp	// read-only
		{
			get { return standardMaster.Image4; }
		}
		public string FDCImageSupp	// read-only
		{
			get { return standardMaster.FDCImage; }
		}
		/// <summary>
		/// The user counterparts read master directly in every mode, so callers can compare the
		/// user image path with the supplied one.
		/// </summary>
		public string Image1User	// read-only
		{
			get { return master.Image1; }
		}
		public string Image2User	// read-only
		{
			get { return master.Image2; }
		}
		public string Image3User	// read-only
		{
			get { return master.Image3; }
		}
		public string Image4User	// read-only
		{
			get { return master.Image4; }
		}
		public string FDCImageUser	// read-only
		{
			get { return master.FDCImage; }
		}
		/// <summary>
		/// Unlike the value fields, Combined mode ignores hasSupplied here and always reads and
		/// writes standardMaster. In other modes an empty master path falls back on read: with
		/// master.Image1 empty and standardMaster.Image1 set to "a.jpg", the getter returns
		/// "a.jpg". A write in those modes updates only master. The Length check requires
		/// master.Image1 to be non-null outside Combined mode.
		/// </summary>
		public string Image1
		{
			get { return (accessMode == AccessMode.Combined ? standardMaster.Image1 : ((master.Image1.Length > 0) ? master.Image1 : standardMaster.Image1)); }
			set { if(accessMode == AccessMode.Combined) standardMaster.Image1 = value; else master.Image1 = value; }
		}
		public string Image2
		{
			get { return (accessMode == AccessMode.Combined ? standardMaster.Image2 : ((master.Image2.Length > 0) ? master.Image2 : standardMaster.Image2)); }
			set { if(accessMode == AccessMode.Combined) standardMaster.Image2 = value; else master.Image2 = value; }
		}
		public string Image3
		{
			get { return (accessMode == AccessMode.Combined ? standardMaster.Image3 : ((master.Image3.Length > 0) ? master.Image3 : standardMaster.Image3)); }
			set { if(accessMode == AccessMode.Combined) standardMaster.Image3 = value; else master.Image3 = value; }
		}
		public string Image4
		{
			get { return (accessMode == AccessMode.Combined ? standardMaster.Image4 : ((master.Image4.Length > 0) ? master.Image4 : standardMaster.Image4)); }
			set { if(accessMode == AccessMode.Combined) standardMaster.Image4 = value; else master.Image4 = value; }
		}
		/// <summary>
		/// FDCImage uses the same Combined-versus-fallback rule as Image1 through Image4.
		/// </summary>
		public string FDCImage
		{
			get { return (accessMode == AccessMode.Combined ? standardMaster.FDCImage : ((master.FDCImage.Length > 0) ? master.FDCImage : standardMaster.FDCImage)); }
			set { if(accessMode == AccessMode.Combined) standardMaster.FDCImage = value; else master.FDCImage = value; }
		}
		/// <summary>
		/// Width and Height are doubles routed like the other catalogue fields: standardMaster only
		/// in Combined mode with hasSupplied true, and master otherwise.
		/// </summary>
		public double Width
		{
			get { return (accessMode == AccessMode.Combined && (hasSupplied) ? standardMaster.Width : master.Width) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.Width = value; else master.Width = value; } else master.Width = value; }
		}
		public double Height
		{
			get { return (accessMode == AccessMode.Combined && (hasSupplied) ? standardMaster.Height : master.Height) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.Height = value; else master.Height = value; } else master.Height = value; }
		}
		/// <summary>
		/// NHPercent, MainVariety, FenmenixMixed, QtyIssued and DesignType use the same routing.
		/// Some are written as a flat condition and some as a nested one, but both forms select the
		/// same object.
		/// </summary>
		public short NHPercent
		{
			get { return (accessMode == AccessMode.Combined && (hasSupplied) ? standardMaster.NHPercent : master.NHPercent) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.NHPercent = value; else master.NHPercent = value; } else master.NHPercent = value; }
		}
		public bool MainVariety
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.MainVariety : master.MainVariety) : master.MainVariety) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.MainVariety = value; else master.MainVariety = value; } else master.MainVariety = value; }
		}
		public string FenmenixMixed
		{
			get { return (accessMode == AccessMode.Combined && (hasSupplied) ? standardMaster.FenmenixMixed : master.FenmenixMixed) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.FenmenixMixed = value; else master.FenmenixMixed = value; } else master.FenmenixMixed = value; }
		}
		public long QtyIssued
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.QtyIssued : master.QtyIssued) : master.QtyIssued) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.QtyIssued = value; else master.QtyIssued = value; } else master.QtyIssued = value; }
		}
		public string DesignType
		{
			get { return (accessMode == AccessMode.Combined ? (hasSupplied ? standardMaster.DesignType : master.DesignType) : master.DesignType) ; }
			set { if(accessMode == AccessMode.Combined) { if(hasSupplied) standardMaster.DesignType = value; else master.DesignType = value; } else master.DesignType = value; }
		}
		/// <summary>
		/// User-only fields. In Combined mode the getter returns a fixed false or an empty string
		/// and the setter discards the value, so a write followed by a read in that mode does not
		/// round-trip. Outside Combined mode they map straight onto master. This applies to every
		/// property down to Category.
		/// </summary>
		public bool Inventoried
		{
			get { return (AccessMode.Combined == accessMode ? false : master.Inventoried); }
			set { if(accessMode != AccessMode.Combined) master.Inventoried = value; }
		}
		/// <summary>
		/// All four user category strings behave alike: empty in Combined mode, and master's value
		/// in every other mode.
		/// </summary>
		public string UserCat1
		{
			get { return (AccessMode.Combined == accessMode ? string.Empty : master.UserCat1); }
			set { if(accessMode != AccessMode.Combined) master.UserCat1 = value; }
		}
		public string UserCat2
		{
			get { return (AccessMode.Combined == accessMode ? string.Empty : master.UserCat2); }
			set { if(accessMode != AccessMode.Combined) master.UserCat2 = value; }
		}
		public string UserCat3
		{
			get { return (AccessMode.Combined == accessMode ? string.Empty : master.UserCat3); }
			set { if(accessMode != AccessMode.Combined) master.UserCat3 = value; }
		}
		public string UserCat4
		{
			get { return (AccessMode.Combined == accessMode ? string.Empty : master.UserCat4); }
			set { if(accessMode != AccessMode.Combined) master.UserCat4 = value; }
		}
		/// <summary>
		/// Location and XRef follow the same Combined-blanking rule, so they never read or write
		/// standardMaster.
		/// </summary>
		public string Location
		{
			get { return (AccessMode.Combined == accessMode ? string.Empty : master.Location); }
			set { if(accessMode != AccessMode.Combined) master.Location = value; }
		}
		public string XRef
		{
			get { return (AccessMode.Combined == accessMode ? string.Empty : master.XRef); }
			set { if(accessMode != AccessMode.Combined) master.XRef = value; }
		}
		/// <summary>
		/// Custom reads as false in Combined mode even when master.Custom is true.
		/// </summary>
		public bool Custom
		{
			get { return (AccessMode.Combined == accessMode ? false : master.Custom); }
			set { if(accessMode != AccessMode.Combined) master.Custom = value; }
		}
		public string Category
		{
			get { return (AccessMode.Combined == accessMode ? string.Empty : master.Category); }
			set { if(accessMode != AccessMode.Combined) master.Category = value; }
		}
		/// <summary>
		/// A plain pass-through to baseValue, with no accessMode or hasSupplied routing. None of
		/// the properties here read it.
		/// </summary>
		public decimal CurFactor
		{
			get { return baseValue; }
			set { baseValue = value; }
		}
		public int CurDecimals
		{
			// This is a direct pass-through to the currencyDecimals field. It does not affect
			// accessMode, which drives the Combined routing above.
			get { return currencyDecimals; }
			set { currencyDecimals = value; }
		}
	}
}
