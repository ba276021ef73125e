/*
 * Static helpers shared across the application. They test whether named mutexes are already held,
 * end processes that match stored names and paths, pick a printer paper size, and turn search
 * operators into short labels. They also look up entries in lists of countries, profiles, menu
 * texts and recent values. Several methods work against a DatabaseManager: they save its
 * CommandIndex and Mode, create a command or direct-access handle, run SQL fetched from SQLData by
 * a stored key, and put the saved state back afterwards. Custom report menus are kept as ten fixed
 * slots that LoadCustomReports and SaveCustomReports read and write in the same field order.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Generic;
using SyvoTo;
using static SyvoTo.Constants;
using static SyvoTo.Structures;
using static SyvoTo.Searcher;
using Xceed.Zip;
using Xceed.FileSystem;

namespace SyvoTo
{
    static public partial class Common
	{
		/// <summary>
		/// Ends every running process whose name equals a stored string (ignoring case) and whose
		/// upper-cased main module path contains two further stored strings. Because the path is
		/// upper-cased, those two strings can match only if they are themselves upper case. The
		/// tests are nested so the path is read only for processes whose name already matched.
		/// </summary>
		static public void KillSRS()
		{
			System.Diagnostics.Process[] runningProcesses = System.Diagnostics.Process.GetProcesses();
    
			foreach (System.Diagnostics.Process p in runningProcesses)
			{
                // Reading MainModule can throw for processes the caller may not inspect or that
                // have already exited, and Kill can throw too. Each process therefore sits in its
                // own try, and a failure just moves on to the next one.
                try
                {
                    if (String.Compare(p.ProcessName, Embedded.StringTable.GetString(18898), true) == 0)
                    {
                        if (p.MainModule.FileName.ToUpper().IndexOf(Embedded.StringTable.GetString(18905)) >= 0)
                        {
                            if (p.MainModule.FileName.ToUpper().IndexOf(Embedded.StringTable.GetString(18920)) >= 0)
                            {
                                p.Kill();
                            }
                        }
                    }
                }
                catch  /* catch all */
                {
                }
            }
		}

		/// <summary>
		/// Reports whether a named mutex already exists. When createdNew comes back false, another
		/// holder exists and this thread was not granted ownership, so the handle is closed without
		/// a release. When this call created the mutex, it is released and closed at once, so the
		/// check itself leaves nothing held.
		/// </summary>
		static public bool IsEZRunning()
		{
			bool res;
			System.Threading.Mutex mutex = new System.Threading.Mutex(true, Embedded.StringTable.GetString(14576), out res);

			if (!res)
			{
				mutex.Close();
				return true;
			}
			else
			{
				mutex.ReleaseMutex();
				mutex.Close();
				return false;
			}
		}

		/// <summary>
		/// Same check as IsEZRunning, against a different stored mutex name.
		/// </summary>
		static public bool IsEURunning()
		{
			bool res;
			System.Threading.Mutex mutex = new System.Threading.Mutex(true, Embedded.StringTable.GetString(18937), out res);

			if (!res)
			{
				mutex.Close();
				return true;
			}
			else
			{
				mutex.ReleaseMutex();
				mutex.Close();
				return false;
			}
		}

		/// <summary>
		/// Picks the printer's paper size in a single pass. The first entry whose name equals
		/// size.Name (and is not a custom kind), or whose width and height both equal those of
		/// size, is applied at once and ends the method. Entries matching a stored name (ignoring
		/// case) or measuring 850 by 1100 are remembered as a fallback, with the last such entry
		/// winning. The fallback is applied only when no direct match turns up; with neither, the
		/// current setting is left unchanged.
		/// </summary>
		static public void PDSetPaperSize(PrintDialog diag, PageSize size)
		{
			PaperSize ps;
			int sel = -1;

			for (int i = 0; i < diag.PrinterSettings.PaperSizes.Count; i++)
			{
				ps = diag.PrinterSettings.PaperSizes[i];

				if (ps.PaperName.Equals(size.Name) && ps.Kind != PaperKind.Custom)
				{
					diag.PrinterSettings.DefaultPageSettings.PaperSize = ps;
					return;
				}

				// PaperSize reports Width and Height in hundredths of an inch, so size must use
				// that unit for this test to hit.
				if (ps.Width == size.Width && ps.Height == size.Height)
				{
					diag.PrinterSettings.DefaultPageSettings.PaperSize = ps;
					return;
				}

				if (String.Compare(ps.PaperName, Embedded.StringTable.GetString(19002), true) == 0 ||
					(ps.Width == 850 && ps.Height == 1100))
				{
					sel = i;
				}
			}

			if (sel >= 0)
			{
				diag.PrinterSettings.DefaultPageSettings.PaperSize = diag.PrinterSettings.PaperSizes[sel];
			}
		}

		/// <summary>
		/// Builds a short label for a search condition by joining a stored prefix with value1.
		/// Between also appends a stored separator and value2, so for values 5 and 9 the result is
		/// prefix, 5, separator, 9. Empty, NotEmpty, IsNo and IsYes return fixed text and ignore
		/// both values, and value2 is read only for Between. Any operator not listed yields an
		/// empty string.
		/// </summary>
		static public string ShortOperatorText(Searcher.Operator op, string value1, string value2)
		{
			if (op == Searcher.Operator.Between)
			{
				return Embedded.StringTable.GetString(19015) + value1 + Embedded.StringTable.GetString(19022) + value2;
			}
			else if (op == Searcher.Operator.Contains)
			{
				return Embedded.StringTable.GetString(19039) + value1;
			}
			else if (op == Searcher.Operator.Empty)
			{
				return Embedded.StringTable.GetString(8913);
			}
			else if (op == Searcher.Operator.EndsWith)
			{
				return Embedded.StringTable.GetString(19058) + value1;
			}
			else if (op == Searcher.Operator.Equal)
			{
				return Embedded.StringTable.GetString(19079) + value1;
			}
			else if (op == Searcher.Operator.GreaterThan)
			{
				return Embedded.StringTable.GetString(19084) + value1;
			}
			else if (op == Searcher.Operator.GreaterThanEqual)
			{
				// GreaterThanEqual uses the same leading text as Between, so its label reads like
				// the first half of a Between label.
				return Embedded.StringTable.GetString(19015) + value1;
			}
			else if (op == Searcher.Operator.IsNo)
			{
				return Embedded.StringTable.GetString(19089);
			}
			else if (op == Searcher.Operator.IsYes)
			{
				return Embedded.StringTable.GetString(19098);
			}
			else if (op == Searcher.Operator.LessThan)
			{
				return Embedded.StringTable.GetString(19109) + value1;
			}
			else if (op == Searcher.Operator.LessThanEqual)
			{
				return Embedded.StringTable.GetString(19114) + value1;
			}
			else if (op == Searcher.Operator.NotContains)
			{
				return Embedded.StringTable.GetString(19121) + value1;
			}
			else if (op == Searcher.Operator.NotEmpty)
			{
				return Embedded.StringTable.GetString(9127);
			}
			else if (op == Searcher.Operator.NotEqual)
			{
				return Embedded.StringTable.GetString(19148) + value1;
			}
			else if (op == Searcher.Operator.StartsWith)
			{
				return Embedded.StringTable.GetString(19155) + value1;
			}

			return String.Empty;
		}

		/// <summary>
		/// Same labels as the other overload, for the VQ operator set. All takes no value, and
		/// unlisted operators yield an empty string.
		/// </summary>
		static public string ShortOperatorText(Searcher.VQOperator op, string value1, string value2)
		{
			if (op == Searcher.VQOperator.All)
			{
				return Embedded.StringTable.GetString(19180);
			}
			else if (op == Searcher.VQOperator.BET)
			{
				return Embedded.StringTable.GetString(19015) + value1 + Embedded.StringTable.GetString(19022) + value2;
			}
			else if (op == Searcher.VQOperator.EQ)
			{
				return Embedded.StringTable.GetString(19079) + value1;
			}
			else if (op == Searcher.VQOperator.GT)
			{
				return Embedded.StringTable.GetString(19084) + value1;
			}
			else if (op == Searcher.VQOperator.GTE)
			{
				return Embedded.StringTable.GetString(19015) + value1;
			}
			else if (op == Searcher.VQOperator.LT)
			{
				return Embedded.StringTable.GetString(19109) + value1;
			}
			else if (op == Searcher.VQOperator.LTE)
			{
				return Embedded.StringTable.GetString(19114) + value1;
			}
			else if (op == Searcher.VQOperator.NE)
			{
				return Embedded.StringTable.GetString(19148) + value1;
			}

			return String.Empty;
		}

		/// <summary>
		/// Doubles each ampersand so WinForms labels and menus show it literally instead of
		/// treating it as a mnemonic marker; "A&amp;B" becomes "A&amp;&amp;B". A null text throws.
		/// </summary>
		static public string FixAmper(string text)
		{
			return text.Replace("&", "&&");
		}

		/// <summary>
		/// Flattens a comment onto one line: tabs become spaces and each Environment.NewLine
		/// sequence is removed with no replacement. So "a", a tab, "b", a newline and "c" becomes
		/// "a bc". A line break that differs from Environment.NewLine is left in place.
		/// </summary>
		static public string SanitizeComments(string comment)
		{
			comment = comment.Replace('\t', ' ');
			comment = comment.Replace(Environment.NewLine, String.Empty);
			return comment;
		}

		/// <summary>
		/// Reads the last compaction time from the first column of the first row returned by a
		/// stored query. The caller's CommandIndex and Mode are saved first and restored on both
		/// paths, so the caller's current command and mode are back in place afterwards. Any
		/// failure, including an empty result, returns DateTime.Now rather than throwing.
		/// </summary>
		static public DateTime GetLastCompacted(ref DatabaseManager dbsm, ref SQLData sqlData)
		{
			int cid = -1;
			int oldCid = dbsm.CommandIndex;
			DatabaseManager.DataAccess oldMode = dbsm.Mode;

			try
			{
				// Create command
				cid = dbsm.CreateCommand();

				// A negative id signals failure; the manager's ErrorMessage is thrown into the
				// catch below.
				if (cid < 0)
				{
					throw new System.Exception(dbsm.ErrorMessage);
				}

				// clear parameters
				dbsm.ClearParameters(Embedded.StringTable.GetString(19209));

				// Exec query
				if (!dbsm.ExecQuery(sqlData.GetSQL(Embedded.StringTable.GetString(19224))))
				{
					throw new System.Exception(dbsm.ErrorMessage);
				}

				if (!dbsm.NextRow())
				{
					throw new System.Exception("No control record");
				}

				// get value
				DateTime value = dbsm.GetDateTime(0);

				// restore state
				dbsm.CommandIndex = oldCid;
				dbsm.Mode = oldMode;

				return value;
			}
			catch /* catch all */
			{
				// Only a command that was actually created is deleted; cid stays -1 when
				// CreateCommand itself failed.
				if (cid >= 0)
				{
					dbsm.DeleteCommand(cid);
				}

				// restore state
				dbsm.CommandIndex = oldCid;
				dbsm.Mode = oldMode;

				return System.DateTime.Now;
			}
		}

		/// <summary>
		/// Stores a new last-compacted time inside a transaction and returns whether it committed.
		/// When compact is set, the database is first closed, compacted and reopened with the two
		/// codes from app, so the update runs against the reopened database. CommandIndex and Mode
		/// are saved beforehand and restored on both the success and failure paths.
		/// </summary>
		static public bool UpdateLastCompacted(ref DatabaseManager dbsm, ref SQLData sqlData, ref AppSettings app, DateTime value, string dbName, bool compact)
		{
			bool inTransaction = false;
			int cid = -1;
			int oldCid = dbsm.CommandIndex;
			DatabaseManager.DataAccess oldMode = dbsm.Mode;

			if (compact)
			{
				dbsm.CloseDatabase();
				bool z = dbsm.CompactDatabase(dbName, app.PnbkCode, app.PnckCode, true);
				bool x = dbsm.OpenDatabase(dbName, app.PnbkCode, app.PnckCode);
			}

			try
			{
				// The transaction starts before the command exists. inTransaction records that it
				// opened, so the catch rolls back only a transaction that was actually started.
				if (!dbsm.StartTransaction())
				{
					throw new System.Exception(dbsm.ErrorMessage);
				}
				inTransaction = true;

				// Create command
				cid = dbsm.CreateCommand();

				if (cid < 0)
				{
					throw new System.Exception(dbsm.ErrorMessage);
				}

				// clear parameters
				dbsm.ClearParameters(Embedded.StringTable.GetString(19209));
				// add parameters
				dbsm.AddParameter(Embedded.StringTable.GetString(19286), value);

				int result = dbsm.ExecCommand(sqlData.GetSQL(Embedded.StringTable.GetString(19313)));
				// CommandError is the failure value ExecCommand returns here; any other count, including
				// zero rows, counts as success.
				if ( result == DatabaseManager.CommandError)
				{
					throw new System.Exception(dbsm.ErrorMessage);
				}

				// destroy command
				dbsm.DeleteCommand(cid);
				// Cleared so that, if Commit throws, the catch does not delete the same command a
				// second time.
				cid = -1;

				dbsm.Commit(true);

				// restore state
				dbsm.CommandIndex = oldCid;
				dbsm.Mode = oldMode;

				return true;
			}
			catch /* catch all */
			{
				// Cleanup runs in reverse order of setup: the command is removed before the
				// transaction is rolled back.
				if (cid >= 0)
				{
					dbsm.DeleteCommand(cid);
				}

				if (inTransaction)
				{
					dbsm.Rollback();
				}

				// restore state
				dbsm.CommandIndex = oldCid;
				dbsm.Mode = oldMode;

				return false;
			}
		}

		/// <summary>
		/// Writes the given version number through a stored update in its own transaction,
		/// following the same create, bind, run, delete, commit order as UpdateLastCompacted.
		/// Unlike that method, it leaves the manager's CommandIndex and Mode as the calls left
		/// them. Returns false after cleanup on any failure.
		/// </summary>
		static public bool UpdateLastVersion(ref DatabaseManager dbsm, ref SQLData sqlData, short ver)
		{
			bool inTransaction = false;
			int cid = -1;

			try
			{
				if (!dbsm.StartTransaction())
				{
					throw new System.Exception(dbsm.ErrorMessage);
				}
				inTransaction = true;

				// Create command
				cid = dbsm.CreateCommand();

				if (cid < 0)
				{
					throw new System.Exception(dbsm.ErrorMessage);
				}

				// clear parameters
				dbsm.ClearParameters(Embedded.StringTable.GetString(19209));
				// add parameters
				dbsm.AddParameter(Embedded.StringTable.GetString(19338), ver);

				int result = dbsm.ExecCommand(sqlData.GetSQL(Embedded.StringTable.GetString(19363)));
				if (result == DatabaseManager.CommandError)
				{
					throw new System.Exception(dbsm.ErrorMessage);
				}

				// destroy command
				dbsm.DeleteCommand(cid);
				// As in UpdateLastCompacted, clearing cid keeps the catch from deleting an already
				// deleted command if Commit throws.
				cid = -1;

				dbsm.Commit(true);

				return true;
			}
			catch /* catch all */
			{
				if (cid >= 0)
				{
					dbsm.DeleteCommand(cid);
				}

				if (inTransaction)
				{
					dbsm.Rollback();
				}

				return false;
			}
		}

		/// <summary>
		/// Returns the index of the first entry whose Name equals value exactly, case included, or
		/// -1. An empty value returns -1 without searching, so entries with empty names are never
		/// found.
		/// </summary>
		static public int InList(ref List<ListData> list, string value)
		{
			if (value.Length == 0)
				return -1;

			ListData struc;
			for (int i = 0; i < list.Count; i++)
			{
				struc = list[i];
				if (String.Compare(struc.Name, value) == 0)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Records a value in a recent-values list and returns whether the list changed. The value
		/// is trimmed, and an empty result is refused. An exact existing match leaves the list
		/// alone and returns false. A match differing only in case (possible only with ignoreCase)
		/// replaces the stored spelling in place and returns true. A new value goes to the end with
		/// a re-sort in Alpha mode, or to the front otherwise.
		/// </summary>
		static public bool UpdateListValue(ref List<ListData> list, String value, ListSortMode sortMode, bool ignoreCase, int maxItems)
		{
			value = value.Trim();

			if (value.Length == 0)
				return false;

			ListData data;
			for (int i = 0; i < list.Count; i++)
			{
				data = list[i];

				// test it
				if (String.Compare(value, data.Name, ignoreCase) == 0)
				{
					// already exists ?
					if (data.Name.Equals(value))
					{
						// Yes
						return false;
					}

					// update it
					data.Name = value;
					list[i] = data;

					return true;
				}
			}

			// not found, add, any position for now
			int pn = list.Count;

			// In Alpha mode the new entry is appended and marked not supplied, then the list is
			// sorted through ListDataSup with the same case rule; maxItems is not consulted on
			// this path.
			if (sortMode == ListSortMode.Alpha)
			{
				list.Add(new ListData());
				data = list[pn];
				data.Name = value;
				data.Supplied = false;
				list[pn] = data;

				ListDataSup temp = new ListDataSup(ref list, String.Empty, String.Empty);
				temp.Sort(ignoreCase);
				return true;
			}
			else
			{
				// insert at top
				if (pn == maxItems)
				{
					list.RemoveAt(pn - 1);
				}

				list.Insert(0, new ListData());
				data = list[0];
				data.Name = value;
				data.Supplied = false;
				list[0] = data;
				return true;
			}
		}

		/// <summary>
		/// Replaces the combo box items with the Name of each list entry, in list order.
		/// </summary>
		static public void ListToComboBox(ref List<ListData> list, ComboBox box)
		{
			box.Items.Clear();
			ListData struc;

			foreach (ListData data in list)
			{
				struc = data;
				box.Items.Add(struc.Name);
			}
		}

		/// <summary>
		/// Fills target from source by report type, copying each kept report field by field into a
		/// new entry. Default keeps, in source order, every report named in the tab-separated
		/// defReport (ignoring case), then appends every report that is not supplied. Custom keeps
		/// only reports that are not supplied, and Supplied only supplied ones; the name list plays
		/// no part for either.
		/// </summary>
		static public void FilterReports(List<ProfileData> source, ref List<ProfileData> target, string defReport, RepListType lType)
		{
			target.Clear();
			string line = defReport;
			ProfileData rep;
			ProfileData rep1;
			char[] delim = { '\x09' };
			// Splitting "Summary", a tab, "Detail" gives two names. An empty defReport gives one
			// empty name, which matches only a report with an empty name.
			string[] items = line.Split(delim);
			int len;
			int z;
			int k;

			// Because target was cleared above, k is always the index of the entry just added.
			k = 0;

			if (lType == RepListType.Default)
			{
				for (len = 0; len < source.Count; len++)
				{
					rep = source[len];

					for (z = 0; z < items.Length; z++)
					{
						// The break stops at the first matching name, so a report listed twice in
						// defReport is still added only once.
						if (String.Compare(rep.Name, items[z], true) == 0)
						{
							target.Add(new ProfileData());
							rep1 = target[k];
							rep1.Description = rep.Description;
							rep1.FileName = rep.FileName;
							rep1.Name = rep.Name;
							rep1.Supplied = rep.Supplied;
							target[k++] = rep1;
							break;
						}
					}
				}

				for (len = 0; len < source.Count; len++)
				{
					rep = source[len];

					if (!rep.Supplied)
					{
						target.Add(new ProfileData());
						rep1 = target[k];
						rep1.Description = rep.Description;
						rep1.FileName = rep.FileName;
						rep1.Name = rep.Name;
						rep1.Supplied = rep.Supplied;
						target[k++] = rep1;
					}
				}
			}
			else
			{
				for (len = 0; len < source.Count; len++)
				{
					rep = source[len];

					if ((lType == RepListType.Custom && rep.Supplied == false) ||
						(lType == RepListType.Supplied && rep.Supplied == true))
					{
						target.Add(new ProfileData());
						rep1 = target[k];
						rep1.Description = rep.Description;
						rep1.FileName = rep.FileName;
						rep1.Name = rep.Name;
						rep1.Supplied = rep.Supplied;
						target[k++] = rep1;
					}
				}
			}
		}

		/// <summary>
		/// Matches the Default case of the other overload without its second pass. Only reports
		/// named in the tab-separated defReport are copied, in source order, matched without regard
		/// to case.
		/// </summary>
		static public void FilterReports(List<ProfileData> source, ref List<ProfileData> target, string defReport)
		{
			target.Clear();
			string line = defReport;
			ProfileData rep;
			ProfileData rep1;
			char[] delim = 
			{ 
				'\x09' 
			};
			
			string[] items = line.Split(delim);
			int len;
			int z;
			int k;

			k = 0;

			for (len = 0; len < source.Count; len++)
			{
				rep = source[len];

				for (z = 0; z < items.Length; z++)
				{
					if (String.Compare(rep.Name, items[z], true) == 0)
					{
						target.Add(new ProfileData());
						rep1 = target[k];

						rep1.Description = rep.Description;
						rep1.FileName = rep.FileName;
						rep1.Name = rep.Name;
						rep1.Supplied = rep.Supplied;

						target[k++] = rep1;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Loads ten custom report menu slots from fileName into list, which must already hold at
		/// least ten entries. The reset loop runs outside the try, so a shorter list throws to the
		/// caller. A missing file is not an error: every slot is left unassigned and true is
		/// returned.
		/// </summary>
		static public bool LoadCustomReports(string stmp1, string stmp2, ref List<CustReportMenu> list, string fileName)
		{
			int i;

			// default
			for (i = 0; i < 10; i++)
			{
				CustReportMenu menu = list[i];
				menu.Assigned = false;
				list[i] = menu;
			}

			DataStore ds = null;

			try
			{
				// check for exists and skip
				if (!System.IO.File.Exists(fileName))
				{
					return true;
				}

				// open file
				ds = new DataStore(fileName, DataStore.StorageType.CustomReportMenus);
				ds.SetVec(stmp1, stmp2, false);
				if (!ds.Open())
				{
					throw new System.Exception(ds.ErrorMessage);
				}

				// For each slot the file holds a bool. Only when it is true do a description, a
				// profile and a short report type follow, in exactly the order SaveCustomReports
				// writes them.
				for (i = 0; i < 10; i++)
				{
					CustReportMenu menu = list[i];
					menu.Assigned = ds.ReadBool();

					if (menu.Assigned)
					{
						menu.Description = ds.ReadEString();

						// An assigned slot with an empty description or profile is treated as a
						// corrupt file and fails the whole load.
						if (menu.Description.Length == 0)
						{
							throw new System.Exception("BAD Load Custom");
						}

						menu.Profile = ds.ReadEString();

						if (menu.Profile.Length == 0)
						{
							throw new System.Exception("BAD Load Custom");
						}

						menu.Type = (ReportType)ds.ReadShort();
					}

					list[i] = menu;
				}

				ds.Close();
				return true;
			}
			catch /* catch all */
			{
				// After any failure no slot counts as assigned. Earlier slots keep whatever
				// Description and Profile were already read into them.
				for (i = 0; i < 10; i++)
				{
					CustReportMenu menu = list[i];
					menu.Assigned = false;
					list[i] = menu;
				}

				if (ds != null)
				{
					ds.Close();
				}

				return false;
			}
		}

		/// <summary>
		/// Writes the ten slots of list to fileName in the layout LoadCustomReports reads: one bool
		/// per slot, followed by description, profile and type only for assigned slots. The old
		/// file is deleted first, and if that deletion fails, false is returned without writing
		/// anything.
		/// </summary>
		static public bool SaveCustomReports(string stmp1, string stmp2, ref List<CustReportMenu> list, string fileName)
		{
			int i;
			DataStore ds = null;

			try
			{
				// delete old file
				if (!Common.SafeDelete(fileName))
				{
					return false;
				}

				// open file
				ds = new DataStore(fileName, DataStore.StorageType.CustomReportMenus);
				ds.SetVec(stmp1, stmp2, true);
				if (!ds.Create(true))
				{
					throw new System.Exception(ds.ErrorMessage);
				}

				// A list shorter than ten throws inside the try, so the call returns false after
				// closing the partly written file.
				for (i = 0; i < 10; i++)
				{
					CustReportMenu menu = list[i];
					ds.WriteBool(menu.Assigned);

					if (menu.Assigned)
					{
						ds.WriteEString(menu.Description);
						ds.WriteEString(menu.Profile);
						ds.WriteShort((short)menu.Type);
					}
				}

				ds.Close();
				return true;
			}
			catch /* catch all */
			{
				if (ds != null)
				{
					ds.Close();
				}

				return false;
			}
		}

		/// <summary>
		/// Returns the list index of the country with the given id, or -1.
		/// </summary>
		static public int GetCountry(int id, List<Country> list)
		{
			Country c;

			for (int i = 0; i < list.Count; i++)
			{
				c = list[i];

				if (c.CountryID == id)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns the CountryID of the first country whose DataName matches, ignoring case. A miss
		/// returns 0, not -1 as the index lookups do, so callers must test for 0.
		/// </summary>
		static public int GetCountryID(string dataName, List<Country> list)
		{
			Country c;

			for (int i = 0; i < list.Count; i++)
			{
				c = list[i];

				if (String.Compare(c.DataName, dataName, true) == 0)
				{
					return c.CountryID;
				}
			}

			return 0;
		}

		/// <summary>
		/// Index counterpart of GetCountryID: the same case-insensitive DataName match, returning
		/// -1 on a miss.
		/// </summary>
		static public int GetCountry(string datName, List<Country> list)
		{
			Country c;

			for (int i = 0; i < list.Count; i++)
			{
				c = list[i];

				if (String.Compare(c.DataName, datName, true) == 0)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Like GetCountryID but matches against UpperName. The comparison ignores case, so the
		/// argument need not be upper case. Returns 0 on a miss.
		/// </summary>
		static public int GetCountryIDFromUpper(string upperName, List<Country> list)
		{
			Country c;

			for (int i = 0; i < list.Count; i++)
			{
				c = list[i];

				if (String.Compare(c.UpperName, upperName, true) == 0)
				{
					return c.CountryID;
				}
			}

			return 0;
		}

		/// <summary>
		/// Returns the DataName of the country with id cid. When none matches, it throws with cid
		/// placed between two stored texts in the message.
		/// </summary>
		static public string GetCountryDAT(int cid, List<Country> list)
		{
			foreach (Country c in list)
			{
				if (c.CountryID == cid)
				{
					return c.DataName;
				}
			}

			throw new System.Exception(Embedded.StringTable.GetString(19417) + cid.ToString() + Embedded.StringTable.GetString(21));
		}

		/// <summary>
		/// Same lookup as GetCountryDAT but returns MixedName, with the same exception on a miss.
		/// </summary>
		static public string GetCountryDesc(int cid, List<Country> list)
		{
			foreach (Country c in list)
			{
				if (c.CountryID == cid)
				{
					return c.MixedName;
				}
			}

			throw new System.Exception(Embedded.StringTable.GetString(19417) + cid.ToString() + Embedded.StringTable.GetString(21));
		}

		/// <summary>
		/// Returns the index of the first profile whose Name matches, ignoring case, or -1.
		/// </summary>
		static public int FindProfile(string name, List<ProfileData> profiles)
		{
			for (int i = 0; i < profiles.Count; i++)
			{
				if (String.Compare(profiles[i].Name, name, true) == 0)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Reads an integer command code from the Tag of a toolbar button, menu item or SpeedButton
		/// and reports which kind of control sent it; a Tag of "42" or the integer 42 both give 42.
		/// Separators, null tags and tags that do not parse return -1. A sender of any other type
		/// also returns -1, with type left as MenuItem.
		/// </summary>
		static public int GetCommandTag(Object sender, out TagObject type)
		{
			type = TagObject.MenuItem;

			// set default
			int tag = -1;

			if (sender is ToolStripSeparator)
			{
				return -1;
			}
			else if (sender is ToolStripButton)
			{
				type = TagObject.ToolButton;
				ToolStripButton button = (ToolStripButton)sender;

				// no tag
				if (button.Tag == null)
				{
					return -1;
				}

				// invalid tag
				if (!int.TryParse(button.Tag.ToString(), out tag))
				{
					return -1;
				}
			}
			else if (sender is ToolStripMenuItem)
			{
				type = TagObject.MenuItem;
				ToolStripMenuItem item = (ToolStripMenuItem)sender;

				// no tag
				if (item.Tag == null)
				{
					return -1;
				}

				// invalid tag
				if (!int.TryParse(item.Tag.ToString(), out tag))
				{
					return -1;
				}
			}
			else if (sender is SpeedButton)
			{
				type = TagObject.SpeedButton;
				SpeedButton button = (SpeedButton)sender;

				// no tag
				if (button.Tag == null)
				{
					return -1;
				}

				// invalid tag
				if (!int.TryParse(button.Tag.ToString(), out tag))
				{
					return -1;
				}
			}

			return tag;
		}

		/// <summary>
		/// Runs the stored control query on dbCountry and copies its first row into controlData. A
		/// query failure or an empty result throws straight to the caller. Once reading starts, the
		/// query is closed and Mode restored whether or not ReadControlFields throws, and any
		/// exception is rethrown.
		/// </summary>
		static public void ReadControlData(ref DatabaseManager dbCountry, ref ControlData controlData, ref SQLData sqlData)
		{
			DatabaseManager.DataAccess oldMode = dbCountry.Mode;

			// clear parameters
			dbCountry.ClearParameters(Embedded.StringTable.GetString(19209));
			if (!dbCountry.ExecQuery(sqlData.GetSQL(Embedded.StringTable.GetString(19452))))
			{
				throw new System.Exception(dbCountry.ErrorMessage);
			}

			if (!dbCountry.NextRow())
			{
				throw new System.Exception("No control data");
			}

			try
			{
				ReadControlFields(ref dbCountry, ref controlData);
				dbCountry.CloseQuery();

				// restore
				dbCountry.Mode = oldMode;
			}
			catch (Exception e)
			{
				dbCountry.CloseQuery();

				// restore
				dbCountry.Mode = oldMode;
				throw e;
			}
		}

		/// <summary>
		/// Reads control data through a direct-access handle on an already open database instead of
		/// a query, returning false rather than throwing. DAFirstKey must succeed before the fields
		/// are read. Once the handle exists, it is deleted and Mode restored on every path.
		/// </summary>
		static public bool ReadControlData(ref DatabaseManager dbCountry, ref ControlData controlData)
		{
			DatabaseManager.DataAccess oldMode = dbCountry.Mode;

			int handle = dbCountry.CreateDirectAccess(Embedded.StringTable.GetString(19209), Embedded.StringTable.GetString(19544));

			if (handle < 0)
			{
				dbCountry.Mode = oldMode;
				return false;
			}

			// Acquire the record
			if (!dbCountry.DAFirstKey())
			{
				dbCountry.DeleteDirectAccess(handle);

				// restore
				dbCountry.Mode = oldMode;
				return false;
			}

			try
			{
				ReadControlFields(ref dbCountry, ref controlData);
				dbCountry.DeleteDirectAccess(handle);

				// restore
				dbCountry.Mode = oldMode;
				return true;
			}
			catch /* catch all */
			{
				dbCountry.DeleteDirectAccess(handle);

				// restore
				dbCountry.Mode = oldMode;
				return false;
			}
		}

		/// <summary>
		/// Opens dbName with the two codes, reads control data the same way as the overload above,
		/// then closes the database again on every path after opening. The caller therefore needs
		/// no open connection, and any failure returns false.
		/// </summary>
		static public bool ReadControlData(string dbName, ref DatabaseManager dbCountry, ref ControlData controlData, string stmp1, string stmp2)
		{
			if (!dbCountry.OpenDatabase(dbName, stmp1, stmp2))
			{
				return false;
			}

			int handle = dbCountry.CreateDirectAccess(Embedded.StringTable.GetString(19209), Embedded.StringTable.GetString(19544));

			if (handle < 0)
			{
				dbCountry.CloseDatabase();
				return false;
			}

			// Acquire the record
			if (!dbCountry.DAFirstKey())
			{
				dbCountry.DeleteDirectAccess(handle);
				dbCountry.CloseDatabase();
				return false;
			}

			try
			{
				ReadControlFields(ref dbCountry, ref controlData);
				dbCountry.DeleteDirectAccess(handle);
				dbCountry.CloseDatabase();
				return true;
			}
			catch /* catch all */
			{
				dbCountry.DeleteDirectAccess(handle);
				dbCountry.CloseDatabase();
				return false;
			}
		}

		/// <summary>
		/// Copies the current row into controlData by column position, 0 through 40. The stored
		/// query and the direct-access source must return their columns in exactly this order, and
		/// inserting a column shifts every later index.
		/// </summary>
		static public void ReadControlFields(ref DatabaseManager dbCountry, ref ControlData controlData)
		{
			controlData.MajorVersion = dbCountry.GetShort(0);
			controlData.MinorVersion = dbCountry.GetShort(1);
			controlData.Country = dbCountry.GetString(2);
			controlData.FileName = dbCountry.GetString(3);
			controlData.DataName = dbCountry.GetString(4);
			controlData.Description = dbCountry.GetString(5);
			controlData.Custom = dbCountry.GetBool(6);
			controlData.PricingHave = dbCountry.GetBool(7);
			controlData.PricingDate = dbCountry.GetString(8);
			controlData.Initialized = dbCountry.GetBool(9);
			controlData.UseTotals = dbCountry.GetBool(10);
			controlData.CreatedOn = dbCountry.GetDateTime(11);
			controlData.Release = dbCountry.GetBool(12);
			controlData.CalcNH = dbCountry.GetBool(13);
			controlData.CalcAuto = dbCountry.GetBool(14);
			controlData.CalcNPerc = dbCountry.GetBool(15);
			controlData.AltCat1 = dbCountry.GetString(16);
			controlData.AltCat2 = dbCountry.GetString(17);
			controlData.AltCat3 = dbCountry.GetString(18);
			controlData.AltCat4 = dbCountry.GetString(19);
			controlData.CFAlt1 = dbCountry.GetString(20);
			controlData.CFAlt2 = dbCountry.GetString(21);
			controlData.CFAlt3 = dbCountry.GetString(22);
			controlData.CFAlt4 = dbCountry.GetString(23);
			controlData.CFUser1 = dbCountry.GetString(24);
			controlData.CFUser2 = dbCountry.GetString(25);
			controlData.CFUser3 = dbCountry.GetString(26);
			controlData.CFUser4 = dbCountry.GetString(27);
			controlData.PNB = dbCountry.GetBool(28);
			controlData.PNC = dbCountry.GetBool(29);
			controlData.FDC = dbCountry.GetBool(30);
			controlData.CurDecimals = dbCountry.GetShort(31);
			controlData.CurFactor = dbCountry.GetDecimal(32);
			controlData.CurSymbol = dbCountry.GetString(33);
			controlData.FirstRun = dbCountry.GetDateTime(34);
			controlData.Extender = dbCountry.GetString(35);
			controlData.Elapsed = dbCountry.GetInt(36);
			controlData.Expired = dbCountry.GetBool(37);
			controlData.LastCompacted = dbCountry.GetDateTime(38);
			controlData.CurrentPricing = dbCountry.GetString(39);
			controlData.Pending = dbCountry.GetBool(40);
		}

		/// <summary>
		/// Returns true for the thirteen report types listed here; every other type is not treated
		/// as an inventory report.
		/// </summary>
		static public bool IsInventoryReport(ReportType type)
		{
			if ((type == ReportType.BasicInventory ||
				type == ReportType.Comments ||
				type == ReportType.Customized ||
				type == ReportType.DetailedInventory ||
				type == ReportType.MintInventory ||
				type == ReportType.MintSheets ||
				type == ReportType.PBandCovers ||
				type == ReportType.Custom ||
				type == ReportType.QStats2 ||
				type == ReportType.QStats3 ||
				type == ReportType.UsedInventory ||
				type == ReportType.XRefReport ||
				type == ReportType.LinePair)) 
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the tooltip or the message of the first entry with a matching tag, or an empty
		/// string when none matches.
		/// </summary>
		static public string FindTagText(List<TextData> list, int tag, bool toolTip)
		{
			foreach (TextData data in list)
			{
				if (tag == data.Tag)
				{
					return (toolTip ? data.ToolTip : data.Message);
				}
			}

			return String.Empty;
		}

		/// <summary>
		/// Returns the message of the first matching entry and passes its image and tooltip out. On
		/// a miss, the outputs stay UNKNOWN and empty and the result is empty.
		/// </summary>
		static public string FindTagText(List<TextData> list, int tag, out GLYPHS.IRef imgRef, out string tip)
		{
			imgRef = GLYPHS.IRef.UNKNOWN;
			tip = String.Empty;

			foreach (TextData data in list)
			{
				if (tag == data.Tag)
				{
					imgRef = data.Image;
					tip = data.ToolTip;
					return data.Message;
				}
			}

			return String.Empty;
		}

		/// <summary>
		/// Accepts any tag whose text parses as an integer, such as a control's Tag of "42". A null
		/// or non-numeric tag returns an empty string, but a numeric tag with no matching entry
		/// returns a fixed country name instead.
		/// </summary>
		static public string FindTagText(List<TextData> list, object tag, bool toolTip)
		{
			if (tag == null)
			{
				return String.Empty;
			}

			int iTag;
			if (!int.TryParse(tag.ToString(), out iTag))
			{
				return String.Empty;
			}

			foreach (TextData data in list)
			{
				if (iTag == data.Tag)
				{
					return (toolTip ? data.ToolTip : data.Message);
				}
			}

			// sometimes the tag is not linked to anything
			// in the text index and will fall through!
			return "United States of America";  //  Else we bomb
		}

		/// <summary>
		/// Passes out the Country and DataChange flags of the first entry with a matching tag; with
		/// no match both stay false.
		/// </summary>
		static public void CommandTagFlags(List<TextData> list, int tag, out bool country, out bool dataChange)
		{
			country = false; 
			dataChange = false;

			foreach (TextData data in list)
			{
				if (tag == data.Tag)
				{
					country = data.Country;
					dataChange = data.DataChange;
					return;
				}
			}
		}
	}
}
