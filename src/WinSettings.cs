/*
 * Keeps per-window settings, each window in its own file under an application subfolder, using
 * DataStore for the byte-level I/O. Each FormName maps through DecodeName to a file key and a
 * FormType, and the key becomes the file name and the header that Open checks. Writing runs
 * BeginUpdate, then any number of WriteString, WriteInteger or WriteBool calls, then EndUpdate,
 * which appends an index of names, offsets and types and patches the header to point at it.
 * Reading runs Open (or CheckKey), which loads only that index; each Read call then seeks to the
 * stored offset through Find. Close, or CloseKey, releases the file.
 */
namespace SyvoTo
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;

	public class WinSettings
	{
		/// <summary>
		/// Each member needs a matching case in DecodeName, or DecodeName throws, and so does
		/// GetFileNames, which walks every member.
		/// </summary>
		public enum FormName
		{
			AddPWL,
			AgenMExport,
			AltImgViewer,
			Backup,
			CFEdit,
			CLSel,
			Comments,
			CommView,
			CopyFonts,
			CopyProfile,
			CreateDB,
			CtyEdit,
			CustomFields,
			CustomImage,
			DataGroupFilter,
			DBList,
			DBMerge,
			DBProps,
			DupDB,
			eBaySW,
			EditKeys,
			EditToolBT,
			EzImport64,
			EzMain,
			FieldFilter,
			FieldProfiles,
			GradeQED,
			GradeSelect,
			GradeValues,
			GTotals,
			ImageLinks,
			ImgCompare,
			InfoText,
			LinkBrowser,
			ListManager,
			MasterGrades,
			MenuActions,
			MFEdit,
			MGEdit,
			MultiEdit,
			NLManager,
			PasteLink,
			ProfileRestore,
			QuickViewer,
			QVFind,
			QV_RECust,
			QV_RME,
			RapidPWLPSL,
			RemovePWL,
			ReplaceStamp,
			Restore,
			RestoreSDF,
			RevertPNBPNC,
			SearchList,
			SearchStamp,
			SelCountries,
			ShowImage,
			SnapView,
			SPI,
			SRSBatch,
			StampList,
			SuppliedUpdate,
			TextList,
			ThumbViewer,
			VertViewer,
			WaterMarks,
			WFID,
			WFID_SPI,
			MFRevert,
			Edit1Cust,
			QuickDup,
			ExpPSD,
			ImpPSD,
			ETEzToolsMain,
			ETTableViewer,
			ETDeploy2EZ,
			ETSelCountry,
			ETViewCountries,
			ETBuildPatch,
			ETGetNotes,
			ETSpiEdit,
			ETTestSDF,
			ETSelfExeMake,
			LIEdit,
			LIView
		}

		/// <summary>
		/// DecodeName returns Main only for EzMain and Floating for a fixed set of windows; every
		/// other window is Secondary.
		/// </summary>
		public enum FormType
		{
			Main,
			Floating,
			Secondary
		}

		/// <summary>
		/// Entries are stored in the file's index as a single byte holding the member's ordinal.
		/// For example Integer is stored as 2, Boolean as 5 and String as 11, so reordering members
		/// would misread existing files. The write and read methods here use only String, Integer
		/// and Boolean.
		/// </summary>
		private enum ValueType
		{
			Byte,
			SmallInt,
			Integer,
			LongInt,
			Real,
			Boolean,
			Currency,
			DateTime,
			Binary,
			Identifier,
			Decimal,
			String,
			Memo,
			Blob
		}

		/// <summary>
		/// Set by DecodeName. It names the settings file and is written as the first header string,
		/// which Open compares on load.
		/// </summary>
		private string FormKey;
		/// <summary>
		/// Folder that holds all window settings files; its full path comes from
		/// AppSettings.GetAppSubfolder.
		/// </summary>
		private string VPB;
		private DataStore FormDS;
		private string mFormFilename;
		private string errorText;
		/// <summary>
		/// File offset of the placeholder integer written by BeginUpdate; EndUpdate seeks back here
		/// to store where the index begins.
		/// </summary>
		private int mUpdatePos;
		/// <summary>
		/// EntryPos, EntryName and EntryTypes are parallel lists: index i in each describes the
		/// same stored value. They are filled by Open when reading and by the Write methods while
		/// an update is in progress.
		/// </summary>
		private List<int> EntryPos;
		private List<string> EntryName;
		private List<ValueType> EntryTypes;
		private string Pnbk;
		private string Pnck;
		private string AppVersion;
		private AppSettings mApp;

		/// <summary>
		/// DecodeName runs first because mFormFilename is built from the FormKey it sets. The
		/// DataStore is built before the folder is made; any failure to create the folder is caught
		/// and dropped here.
		/// </summary>
		public WinSettings(FormName name, ref AppSettings app)
		{
			mApp = app;
			DecodeName(name);
			Pnbk = app.PnbkCode;
			Pnck = app.PnckCode;
			AppVersion = System.IO.Path.Combine(app.DirApplication, Embedded.StringTable.GetString(50675));
			EntryName = new List<string>();
			EntryPos = new List<int>();
			EntryTypes = new List<ValueType>();
			VPB = app.GetAppSubfolder(Embedded.StringTable.GetString(50675));
			mFormFilename = System.IO.Path.Combine(VPB, FormKey) + Embedded.StringTable.GetString(50682);
			FormDS = new DataStore(mFormFilename, DataStore.StorageType.FormSettings);
			if (!System.IO.Directory.Exists(VPB))
			{
				try
				{
					DirectoryInfo dir = Directory.CreateDirectory(VPB);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Builds full file paths for every window whose DecodeName type equals the given type, in
		/// enum declaration order. The list passed in is cleared first, so it holds only this
		/// call's results.
		/// </summary>
		public void GetFileNames(FormType type, List<string> fileNames)
		{
			fileNames.Clear();
			// DecodeName is called for each window here, which rewrites FormKey on this instance,
			// so the key is saved first and put back afterwards.
			string savedKey = FormKey;
			foreach (FormName name in Enum.GetValues(typeof(FormName)))
			{
				FormType temp = DecodeName(name);
				if (temp == type)
				{
					fileNames.Add(System.IO.Path.Combine(mApp.GetAppSubfolder(Embedded.StringTable.GetString(50675)), FormKey + Embedded.StringTable.GetString(50682)));
				}
			}
			FormKey = savedKey;
		}

		/// <summary>
		/// The match is exact and case-sensitive against the enum member name. When nothing
		/// matches, the out value is EzMain and the result is false, so callers must check the
		/// return value.
		/// </summary>
		public bool NameFromString(string value, out FormName name)
		{
			foreach (FormName item in Enum.GetValues(typeof(FormName)))
			{
				if (item.ToString().Equals(value))
				{
					name = item;
					return true;
				}
			}
			name = FormName.EzMain;
			return false;
		}

		/// <summary>
		/// Every case sets FormKey. The ET-prefixed and LI-prefixed windows use the enum member
		/// name itself as the key rather than a table string.
		/// </summary>
		private FormType DecodeName(FormName name)
		{
			// Secondary is the default; only the cases that set type explicitly end up Main or
			// Floating.
			FormType type = FormType.Secondary;
			switch (name)
			{
				case FormName.AddPWL:
					FormKey = Embedded.StringTable.GetString(50691);
					break;
				case FormName.AgenMExport:
					FormKey = Embedded.StringTable.GetString(50710);
					break;
				case FormName.AltImgViewer:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(50725);
					break;
				case FormName.Backup:
					FormKey = Embedded.StringTable.GetString(50750);
					break;
				case FormName.CFEdit:
					FormKey = Embedded.StringTable.GetString(50763);
					break;
				case FormName.CLSel:
					FormKey = Embedded.StringTable.GetString(50776);
					break;
				case FormName.Comments:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(8496);
					break;
				case FormName.CommView:
					FormKey = Embedded.StringTable.GetString(50807);
					break;
				case FormName.CopyFonts:
					FormKey = Embedded.StringTable.GetString(50830);
					break;
				case FormName.CopyProfile:
					FormKey = Embedded.StringTable.GetString(50847);
					break;
				case FormName.CreateDB:
					FormKey = Embedded.StringTable.GetString(50870);
					break;
				case FormName.CtyEdit:
					FormKey = Embedded.StringTable.GetString(50897);
					break;
				case FormName.CustomFields:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(50920);
					break;
				case FormName.CustomImage:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(50945);
					break;
				case FormName.DataGroupFilter:
					FormKey = Embedded.StringTable.GetString(50968);
					break;
				case FormName.DBList:
					FormKey = Embedded.StringTable.GetString(50999);
					break;
				case FormName.DBMerge:
					FormKey = Embedded.StringTable.GetString(51022);
					break;
				case FormName.DBProps:
					FormKey = Embedded.StringTable.GetString(51047);
					break;
				case FormName.DupDB:
					FormKey = Embedded.StringTable.GetString(51072);
					break;
				case FormName.eBaySW:
					FormKey = Embedded.StringTable.GetString(51093);
					break;
				case FormName.EditKeys:
					FormKey = Embedded.StringTable.GetString(51122);
					break;
				case FormName.EditToolBT:
					FormKey = Embedded.StringTable.GetString(51139);
					break;
				case FormName.EzImport64:
					FormKey = Embedded.StringTable.GetString(51162);
					break;
				case FormName.EzMain:
					type = FormType.Main;
					FormKey = Embedded.StringTable.GetString(32112);
					break;
				case FormName.FieldFilter:
					FormKey = Embedded.StringTable.GetString(51179);
					break;
				case FormName.FieldProfiles:
					FormKey = Embedded.StringTable.GetString(51196);
					break;
				case FormName.GradeQED:
					FormKey = Embedded.StringTable.GetString(51223);
					break;
				case FormName.GradeSelect:
					FormKey = Embedded.StringTable.GetString(51242);
					break;
				case FormName.GradeValues:
					FormKey = Embedded.StringTable.GetString(51265);
					break;
				case FormName.GTotals:
					FormKey = Embedded.StringTable.GetString(51290);
					break;
				case FormName.ImageLinks:
					FormKey = Embedded.StringTable.GetString(51307);
					break;
				case FormName.ImgCompare:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(51328);
					break;
				case FormName.InfoText:
					FormKey = Embedded.StringTable.GetString(51353);
					break;
				case FormName.LinkBrowser:
					FormKey = Embedded.StringTable.GetString(51370);
					break;
				case FormName.ListManager:
					FormKey = Embedded.StringTable.GetString(51393);
					break;
				case FormName.MasterGrades:
					FormKey = Embedded.StringTable.GetString(51416);
					break;
				case FormName.MenuActions:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(51441);
					break;
				case FormName.MFEdit:
					FormKey = Embedded.StringTable.GetString(15865);
					break;
				case FormName.MGEdit:
					FormKey = Embedded.StringTable.GetString(51460);
					break;
				case FormName.MultiEdit:
					FormKey = Embedded.StringTable.GetString(51481);
					break;
				case FormName.NLManager:
					FormKey = Embedded.StringTable.GetString(51500);
					break;
				case FormName.PasteLink:
					FormKey = Embedded.StringTable.GetString(51521);
					break;
				case FormName.ProfileRestore:
					FormKey = Embedded.StringTable.GetString(51540);
					break;
				case FormName.QuickViewer:
					FormKey = Embedded.StringTable.GetString(51569);
					break;
				case FormName.QVFind:
					FormKey = Embedded.StringTable.GetString(51590);
					break;
				case FormName.QV_RECust:
					FormKey = Embedded.StringTable.GetString(51607);
					break;
				case FormName.QV_RME:
					FormKey = Embedded.StringTable.GetString(51624);
					break;
				case FormName.RapidPWLPSL:
					FormKey = Embedded.StringTable.GetString(51637);
					break;
				case FormName.RemovePWL:
					FormKey = Embedded.StringTable.GetString(51654);
					break;
				case FormName.ReplaceStamp:
					FormKey = Embedded.StringTable.GetString(51679);
					break;
				case FormName.Restore:
					FormKey = Embedded.StringTable.GetString(51704);
					break;
				case FormName.RestoreSDF:
					FormKey = Embedded.StringTable.GetString(51719);
					break;
				case FormName.RevertPNBPNC:
					FormKey = Embedded.StringTable.GetString(51740);
					break;
				case FormName.SearchList:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(51765);
					break;
				case FormName.SearchStamp:
					FormKey = Embedded.StringTable.GetString(51786);
					break;
				case FormName.SelCountries:
					FormKey = Embedded.StringTable.GetString(51809);
					break;
				case FormName.ShowImage:
					FormKey = Embedded.StringTable.GetString(51836);
					break;
				case FormName.SnapView:
					FormKey = Embedded.StringTable.GetString(51855);
					break;
				case FormName.SPI:
					FormKey = Embedded.StringTable.GetString(32440);
					break;
				case FormName.SRSBatch:
					FormKey = Embedded.StringTable.GetString(51872);
					break;
				case FormName.StampList:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(51889);
					break;
				case FormName.SuppliedUpdate:
					FormKey = Embedded.StringTable.GetString(51908);
					break;
				case FormName.TextList:
					FormKey = Embedded.StringTable.GetString(51929);
					break;
				case FormName.ThumbViewer:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(51946);
					break;
				case FormName.VertViewer:
					type = FormType.Floating;
					FormKey = Embedded.StringTable.GetString(51969);
					break;
				case FormName.WaterMarks:
					FormKey = Embedded.StringTable.GetString(51990);
					break;
				case FormName.WFID:
					FormKey = Embedded.StringTable.GetString(52011);
					break;
				case FormName.WFID_SPI:
					FormKey = Embedded.StringTable.GetString(52020);
					break;
				case FormName.MFRevert:
					FormKey = Embedded.StringTable.GetString(52037);
					break;
				case FormName.Edit1Cust:
					FormKey = Embedded.StringTable.GetString(52056);
					break;
				case FormName.QuickDup:
					FormKey = Embedded.StringTable.GetString(52083);
					break;
				case FormName.ExpPSD:
					FormKey = Embedded.StringTable.GetString(52100);
					break;
				case FormName.ImpPSD:
					FormKey = Embedded.StringTable.GetString(52113);
					break;
				case FormName.ETDeploy2EZ:
					FormKey = name.ToString();
					break;
				case FormName.ETEzToolsMain:
					FormKey = name.ToString();
					break;
				case FormName.ETSelCountry:
					FormKey = name.ToString();
					break;
				case FormName.ETTableViewer:
					FormKey = name.ToString();
					break;
				case FormName.ETViewCountries:
					FormKey = name.ToString();
					break;
				case FormName.ETBuildPatch:
					FormKey = name.ToString();
					break;
				case FormName.ETGetNotes:
					FormKey = name.ToString();
					break;
				case FormName.ETSpiEdit:
					FormKey = name.ToString();
					break;
				case FormName.ETTestSDF:
					FormKey = name.ToString();
					break;
				case FormName.ETSelfExeMake:
					FormKey = name.ToString();
					break;
				case FormName.LIEdit: 
					FormKey = name.ToString();
					break;
				case FormName.LIView: 
					FormKey = name.ToString();
					break;
				default:
					// We should never reach here if all values are handled
					throw new Exception(Embedded.StringTable.GetString(52126) + name.ToString());
			}
			return type;
		}

		public bool Exists()
		{
			return File.Exists(mFormFilename);
		}

		/// <summary>
		/// Returns true only when the file exists and its header and index load; a missing file
		/// gives false here, whereas Open alone returns true for a missing file.
		/// </summary>
		public bool CheckKey()
		{
			return Exists() && Open();
		}

		public void CloseKey()
		{
			Close();
		}

		/// <summary>
		/// Loads only the index; values are read later on demand. The result is true exactly when
		/// errorText stays empty, and errors are caught and reported through errorText instead of
		/// thrown.
		/// </summary>
		public bool Open()
		{
			errorText = string.Empty;
			try
			{
				// The false flag here is the reading mode; BeginUpdate passes true before it
				// creates a file.
				FormDS.SetVec(Pnbk, Pnck, false);
				// The index is cleared before the file check, so after a failed or empty open
				// every Read call falls back to its default.
				EntryName.Clear();
				EntryPos.Clear();
				EntryTypes.Clear();
				// A missing file is not an error. Open succeeds with an empty index, and each Read
				// returns the default it is given.
				if (!File.Exists(mFormFilename))
				{
					return true;
				}
				if (!FormDS.Open(false, true))
				{
					throw new Exception(FormDS.ErrorMessage);
				}
				string temp1 = FormDS.ReadEString();
				// The second header string is read only to move past it to the index offset.
				string temp2 = FormDS.ReadEString();
				// A file whose first header string differs from this window's key is rejected, so
				// a file stored under the wrong name is not used.
				if (temp1 != FormKey)
				{
					throw new Exception(Embedded.StringTable.GetString(52171));
				}
				// The integer after the header is the index start that EndUpdate patched in;
				// jumping there skips over the value data.
				FormDS.Position = FormDS.ReadInteger();
				int temp3 = FormDS.ReadInteger();
				for (int i = 0; i < temp3; i++)
				{
					EntryName.Add(FormDS.ReadEString());
					EntryPos.Add(FormDS.ReadInteger());
					EntryTypes.Add((ValueType)FormDS.ReadByte());
				}
			}
			catch (Exception e)
			{
				errorText = Embedded.StringTable.GetString(52226) + e.Message;
			}
			return string.IsNullOrEmpty(errorText);
		}

		/// <summary>
		/// Closes the DataStore first so the file is not held open while it is removed. It returns
		/// true when there was no file to delete, and false only when Common.SafeDelete reports
		/// failure.
		/// </summary>
		public bool Delete()
		{
			if (File.Exists(mFormFilename))
			{
				if (FormDS.Opened)
				{
					FormDS.Close();
				}
				if (!Common.SafeDelete(mFormFilename))
				{
					errorText = Embedded.StringTable.GetString(52269);
					return false;
				}
				return true;
			}
			return true;
		}

		public void Close()
		{
			if (FormDS.Opened)
			{
				FormDS.Close();
			}
		}

		/// <summary>
		/// Starts a fresh settings file. Any existing file is removed and the in-memory index is
		/// cleared, so no earlier values survive an update. The layout is the key string, a second
		/// header string, then a placeholder integer for the index offset.
		/// </summary>
		public bool BeginUpdate()
		{
			errorText = string.Empty;
			try
			{
				if (!Delete())
				{
					return false;
				}
				EntryName.Clear();
				EntryPos.Clear();
				EntryTypes.Clear();
				FormDS.SetVec(Pnbk, Pnck, true);
				if (!FormDS.Create(true))
				{
					throw new Exception(FormDS.ErrorMessage);
				}
				FormDS.EnableCRC = false;
				FormDS.WriteEString(FormKey);
				FormDS.WriteEString(Embedded.StringTable.GetString(52322));
				mUpdatePos = FormDS.Position;
				// Writes 0 as a placeholder; EndUpdate overwrites it at mUpdatePos once the index
				// position is known.
				FormDS.WriteInteger(0);
				return true;
			}
			catch (Exception e)
			{
				errorText = Embedded.StringTable.GetString(52226) + e.Message;
			}
			return string.IsNullOrEmpty(errorText);
		}

		/// <summary>
		/// Expects the file left open by BeginUpdate. When no Write calls recorded anything, the
		/// empty file is deleted instead of saved.
		/// </summary>
		public bool EndUpdate()
		{
			errorText = string.Empty;
			try
			{
				if (!FormDS.Opened)
				{
					throw new Exception(Embedded.StringTable.GetString(52343));
				}
				if (EntryName.Count == 0)
				{
					if (!Delete())
					{
						return false;
					}
					return true;
				}
				// The index starts at the current end of the value data. For example, if the
				// values end at offset 40, the count and the entries are written from 40 onward,
				// and 40 is then stored at mUpdatePos.
				int temp1 = FormDS.Position;
				FormDS.WriteInteger(EntryName.Count);
				for (int i = 0; i < EntryName.Count; i++)
				{
					FormDS.WriteEString(EntryName[i]);
					FormDS.WriteInteger(EntryPos[i]);
					FormDS.WriteByte((byte)EntryTypes[i]);
				}
				FormDS.Position = mUpdatePos;
				FormDS.WriteInteger(temp1);
				FormDS.Close();
				return true;
			}
			catch (Exception e)
			{
				// On any failure the file is closed and deleted, so a file with an unpatched zero
				// index offset is not left for Open to read.
				errorText = Embedded.StringTable.GetString(52428) + e.Message;
				if (FormDS.Opened)
				{
					FormDS.Close();
				}
				Common.SafeDelete(mFormFilename);
			}
			return string.IsNullOrEmpty(errorText);
		}

		/// <summary>
		/// Records the key, the String type and the current offset before writing, so Find can
		/// later seek straight back to this value. Nothing is recorded when no update is open, and
		/// exceptions are dropped.
		/// </summary>
		public void WriteString(string key, string value)
		{
			try
			{
				if (FormDS.Opened)
				{
					EntryTypes.Add(ValueType.String);
					EntryPos.Add(FormDS.Position);
					EntryName.Add(key);
					FormDS.WritePString(value);
				}
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Same pattern as WriteString: the offset is captured before the value is written, and
		/// nothing is recorded unless the DataStore is open.
		/// </summary>
		public void WriteInteger(string key, int value)
		{
			try
			{
				if (FormDS.Opened)
				{
					EntryTypes.Add(ValueType.Integer);
					EntryPos.Add(FormDS.Position);
					EntryName.Add(key);
					FormDS.WriteInteger(value);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Same pattern again, tagged Boolean so that only ReadBool finds this entry.
		/// </summary>
		public void WriteBool(string key, bool value)
		{
			try
			{
				if (FormDS.Opened)
				{
					EntryTypes.Add(ValueType.Boolean);
					EntryPos.Add(FormDS.Position);
					EntryName.Add(key);
					FormDS.WriteBool(value);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Find positions the DataStore at the value's offset before it is read. When the key is
		/// absent, stored under another type or unreadable, the given default is returned.
		/// </summary>
		public bool ReadBool(string key, bool def)
		{
			try
			{
				if (Find(key, ValueType.Boolean))
				{
					return FormDS.ReadBool();
				}
				return def;
			}
			catch
			{
				return def;
			}
		}

		/// <summary>
		/// Returns the default when the key is missing or was stored under a different type, for
		/// example when a key written with WriteString is read here.
		/// </summary>
		public int ReadInteger(string key, int def)
		{
			try
			{
				if (Find(key, ValueType.Integer))
				{
					return FormDS.ReadInteger();
				}
				return def;
			}
			catch
			{
				return def;
			}
		}

		/// <summary>
		/// Uses ReadPString to match the WritePString call in WriteString.
		/// </summary>
		public string ReadString(string key, string def)
		{
			try
			{
				if (Find(key, ValueType.String))
				{
					return FormDS.ReadPString();
				}
				return def;
			}
			catch
			{
				return def;
			}
		}
		
		/// <summary>
		/// Names are compared case-insensitively, and the first entry whose name and type both
		/// match wins. An entry with the same name but another type is skipped and the search goes
		/// on. On success it moves the DataStore position to that entry's value offset as a side
		/// effect.
		/// </summary>
		private bool Find(string key, ValueType type)
		{
			for (int i = 0; i < EntryName.Count; i++)
			{
				if (String.Compare(EntryName[i], key, true) == 0)
				{
					if (type == EntryTypes[i])
					{
						FormDS.Position = EntryPos[i];
						return true;
					}
				}
			}
			return false;
		}
	}
}
