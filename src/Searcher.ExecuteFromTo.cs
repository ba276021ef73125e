/*
 * Runs range searches for Searcher and writes the matching item keys into a list cache file. It
 * also has helpers that describe power-search levels, operators and the fields a level may use.
 * The FromTo Execute overload can first load a sorted want list into matchedMinkus and
 * matchedSeqNums, then scan the key range and cache either every row or only rows found in that
 * list. The SPriceProfile overload rebuilds each row's twelve prices in the current currency and
 * caches rows whose chosen price or grade value passes. Both overloads create the cache before the
 * database command, delete the cache on failure and set lastError.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Windows.Forms;

namespace SyvoTo
{
	/// <summary>
	/// Searcher class.
	/// </summary>
	public partial class Searcher
	{

		#region Public Methods

		/// <summary>
		/// Maps a power search level to the number of levels it combines. The two two-level forms
		/// give 2, the six three-level forms give 3, and any other value gives 1.
		/// </summary>
		public int PowerDepth(PowerSearchLevel level)
		{
			switch (level)
			{
				case PowerSearchLevel.L1andL2:
				case PowerSearchLevel.L1orL2:
					return (2);
				case PowerSearchLevel.L1andL2andL3:
				case PowerSearchLevel.L1orL2OrL3:
				case PowerSearchLevel.L1orL2_andL3:
				case PowerSearchLevel.L1and_L2orL3:
				case PowerSearchLevel.L1or_L2andL3:
				case PowerSearchLevel.L1andL2_orL3:
					return (3);
				default:
					return (1);
			}
		}


		/// <summary>
		/// Decides whether every field a level uses has the class its search type demands.
		/// AllCurrency needs Decimal, AllDate needs Date, AllNumeric needs Double and AllText needs
		/// String. Any other type leaves needs at Image, and the method then returns true without
		/// looking at any field.
		/// </summary>
		public bool CheckFieldFilter(PowerLevel level, List<Structures.MasterField> fields)
		{
			Constants.FieldClass needs = Constants.FieldClass.Image;
			if (level.Type == PowerSearchType.AllCurrency)
				needs = Constants.FieldClass.Decimal;
			if (level.Type == PowerSearchType.AllDate)
				needs = Constants.FieldClass.Date;
			if (level.Type == PowerSearchType.AllNumeric)
				needs = Constants.FieldClass.Double;
			if (level.Type == PowerSearchType.AllText)
				needs = Constants.FieldClass.String;
			if (needs == Constants.FieldClass.Image)
				return (true);

			// See if all fields needed are appropriate

			bool okay = true;
			int pos;
			Structures.MasterField field;
			// Fields[i] and Sources[i] are read as pairs, so Sources must hold at least as many
			// entries as Fields. A field that is not found makes the result false, and the loop
			// keeps going instead of stopping. Example: for AllNumeric, an Int field is treated as
			// Double and passes, while a Decimal field fails.
			for (int i = 0; i < level.Fields.Count; ++i)
			{
				pos = Common.FindMasterField(level.Fields[i], level.Sources[i], fields);
				if (pos < 0)
				{ okay = false; continue; }
				field = fields[pos];
				if (field.Class == Constants.FieldClass.Int)
					field.Class = Constants.FieldClass.Double;	// Int matches double too
				if (field.Class != needs)
					okay = false;
			}
			return (okay);
		}

		/// <summary>
		/// Fills returnList with copies of each entry in masterFields, in the same order. The list
		/// is cleared first so that index i in both lists means the same field, which lets the loop
		/// address returnList[i] right after adding it.
		/// </summary>
		public void GetMatchFields(List<Structures.MasterField> returnList)
		{
			returnList.Clear();

			Structures.MasterField dest, source;
			for (int i = 0; i < masterFields.Count; ++i)
			{
				returnList.Add(new Structures.MasterField());
				source = masterFields[i];
				dest = returnList[i];
				Structures.Copy(ref source, ref dest);
				// The local that Copy filled is stored back at index i, so the copied values end
				// up in the list.
				returnList[i] = dest;
			}
		}

		/// <summary>
		/// Gives the display text for an operator from the embedded string table. It is static, so
		/// it needs no Searcher instance. An operator without a branch here yields an empty string.
		/// </summary>
		static public string OperatorText(Operator op)
		{
			if (op == Operator.Between)
				return Embedded.StringTable.GetString(8881);
			if (op == Operator.Contains)
				return Embedded.StringTable.GetString(8896);
			if (op == Operator.Empty)
				return Embedded.StringTable.GetString(8913);
			if (op == Operator.EndsWith)
				return Embedded.StringTable.GetString(8930);
			if (op == Operator.Equal)
				return Embedded.StringTable.GetString(8949);
			if (op == Operator.GreaterThan)
				return Embedded.StringTable.GetString(8960);
			if (op == Operator.GreaterThanEqual)
				return Embedded.StringTable.GetString(8985);
			if (op == Operator.IsNo)
				return Embedded.StringTable.GetString(9028);
			if (op == Operator.IsYes)
				return Embedded.StringTable.GetString(9033);
			if (op == Operator.LessThan)
				return Embedded.StringTable.GetString(9040);
			if (op == Operator.LessThanEqual)
				return Embedded.StringTable.GetString(9059);
			if (op == Operator.NotContains)
				return Embedded.StringTable.GetString(9096);
			if (op == Operator.NotEmpty)
				return Embedded.StringTable.GetString(9127);
			if (op == Operator.NotEqual)
				return Embedded.StringTable.GetString(9146);
			if (op == Operator.StartsWith)
				return Embedded.StringTable.GetString(9165);
			return (string.Empty);
		}

		/// <summary>
		/// True only for operators that take a comparison value. Empty, NotEmpty, IsYes and IsNo
		/// have text in OperatorText but fall through to false here, as does any operator not
		/// listed.
		/// </summary>
		public bool IsCompareOperator(Operator op)
		{
			if (op == Operator.Between)
				return (true);
			if (op == Operator.Contains)
				return (true);
			if (op == Operator.EndsWith)
				return (true);
			if (op == Operator.Equal)
				return (true);
			if (op == Operator.GreaterThan)
				return (true);
			if (op == Operator.GreaterThanEqual)
				return (true);
			if (op == Operator.LessThan)
				return (true);
			if (op == Operator.LessThanEqual)
				return (true);
			if (op == Operator.NotContains)
				return (true);
			if (op == Operator.NotEqual)
				return (true);
			if (op == Operator.StartsWith)
				return (true);
			return (false);
		}

		/// <summary>
		/// Builds a cache of item keys between profile.KeyFrom and profile.KeyTo. Comment reports,
		/// priority want or sell lists, and a grade filter first gather wanted items and set
		/// doWant, so that the range scan keeps only rows found in that list. Otherwise every row
		/// the range query returns is cached. Returns false and sets lastError on any failure.
		/// </summary>
		public bool Execute(FromToProfile profile, string cacheFile, Constants.ReportType repType, ref Reporter.FieldProfile fieldData)
		{
			bool okay = false;
			lastError = string.Empty;
			ListCache cache = new ListCache();
			// A value of -1 means no command exists yet, so the final DeleteCommand is skipped
			// when creating the cache fails.
			int command = -1;
			bool doWant = false;

			StringBuilder sql;
			sql = new StringBuilder(sqlData.GetSQL(Embedded.StringTable.GetString(9188)));

			int n = 0;	// Usage as a SQL boolean, if not first operator
			bool gradesFilter = false;
			try
			{
				// These lists are shared fields of Searcher, so they are emptied at the start of
				// each run to keep earlier results out of the lookup.
				matchedMinkus.Clear();
				matchedSeqNums.Clear();
				pendingIds.Clear();
				string fromKey = profile.KeyFrom;
				string toKey = profile.KeyTo;

				// The cache is created before the command, so if this fails the catch block runs
				// while command is still -1.
				if (!cache.CreateCache(cacheFile, controlData.DataName, Embedded.StringTable.GetString(9209), true, 0))
				{
					throw (new Exception(cache.ErrorMessage));
				}

				command = database.CreateCommand();
				if (command < 0)
					throw (new Exception(database.ErrorMessage));

				// At most one of these three branches runs. Each one leaves query results whose
				// column 0 is a key and column 1 a sequence number; the doWant loop below reads
				// them.
				if (repType == Constants.ReportType.Comments)
				{
					doWant = true;
					database.ClearParameters(Embedded.StringTable.GetString(8496));
					if (!database.ExecQuery(sqlData.GetSQL(Embedded.StringTable.GetString(9264))))
					{
						throw (new Exception(database.ErrorMessage));
					}

				}
				else if (repType == Constants.ReportType.PriorityWantList ||
					repType == Constants.ReportType.PrioritySellList)
				{
					doWant = true;	// Same code as for a WantList because we skip priority != 0
					string param;
					if (repType == Constants.ReportType.PriorityWantList)
						param = Embedded.StringTable.GetString(9293);
					else
						param = Embedded.StringTable.GetString(9300);
					// The chosen parameter name is used both to clear parameters and inside the
					// SQL text, so the want and sell variants share one query shape.
					database.ClearParameters(param);
					if (!database.ExecQuery(sqlData.GetSQL(Embedded.StringTable.GetString(9307) + param + Embedded.StringTable.GetString(9314))))
					{
						throw (new Exception(database.ErrorMessage));
					}

				}
				else if (profile.GradeFilter)
				{
					// If grade filtering is on but there are no groups, or the groups hold no
					// grades, gradesFilter and doWant stay false and the range scan caches every
					// row.
					if (fieldData.GradeGroups.Count > 0)
					{
						// Eliminate possible grade duplicates

						List<string> useGrades = new List<string>();
						// A grade can appear in more than one group, and IndexOf keeps each name
						// only once. Example: groups {A,B} and {B,C} give A, B, C.
						for (int i = 0; i < fieldData.GradeGroups.Count; ++i)
						{
							Reporter.GradeGroup grpp = fieldData.GradeGroups[i];
							for (int j = 0; j < grpp.Grades.Count; ++j)
							{
								if (useGrades.IndexOf(grpp.Grades[j]) < 0)	// Not found
									useGrades.Add(grpp.Grades[j]);
							}
						}
						if (useGrades.Count > 0)
						{
							for (int i = 0; i < useGrades.Count; ++i)
							{
								int pos = Common.FindMasterGrade(useGrades[i], masterGrades);
								Structures.MasterGrade grade = masterGrades[pos];		// Won't be out of range

								// n counts the names already written, so the separator goes before
								// each name except the first. Each name is wrapped in the same
								// delimiter on both sides, and its single quotes are doubled so it
								// stays one SQL literal.
								if (n > 0)
									sql.Append(Embedded.StringTable.GetString(9321));
								sql.Append(Embedded.StringTable.GetString(9326));
								sql.Append(grade.InternalName == null ? null : grade.InternalName.Replace("'", "''"));
								sql.Append(Embedded.StringTable.GetString(9326));
								n++;
							}
							gradesFilter = true;
						}
					}
				}

				// Only the grade-filter branch sets gradesFilter, so this query never runs after
				// one of the other preliminary queries.
				if (gradesFilter)
				{
					// This will not return any duplicate items as it filters by grade to insure that all items returned meet the filter.
					sql.Append(Embedded.StringTable.GetString(9329));
					doWant = true;
					database.ClearParameters(Embedded.StringTable.GetString(9332));
					if (!database.ExecQuery(sql.ToString()))
					{
						throw (new Exception(database.ErrorMessage));
					}
				}

				if (doWant)
				{
					// Columns 0 and 1 are added at the same position, which keeps matchedMinkus
					// and matchedSeqNums parallel.
					while (database.NextRow())
					{
						matchedMinkus.Add(database.GetString(0));
						matchedSeqNums.Add(database.GetInt(1));
					}

					// The lists must be sorted before the range scan, because each scanned row is
					// then looked up with BinarySearchSortKey by key and sequence number.
					ShellSortKeys();
					// With an empty want list no range row could pass, so the run ends early and
					// returns true with a finished but empty cache. The command is deleted here
					// because this return skips the cleanup at the end.
					if (matchedMinkus.Count == 0)
					{
						database.DeleteCommand(command);	// Clean up first
						entryCount = cache.Entries;
						if (!cache.EndCache())
						{
							throw (new Exception(cache.ErrorMessage));
						}

						cache.CloseCache(false);	// Flush buffers and close
						return (true);
					}
				}

				// Finally we can do the full list of items in the range looking for all others not in want list already

				StringBuilder sb = new StringBuilder();
				// The range query is built as the base SQL, then one condition chosen by report
				// type or SearchIn, then optional duplicate and main-only conditions, then the
				// from and to keys.
				sb.Append(sqlData.GetSQL(Embedded.StringTable.GetString(9351)));
				sb.Append(Embedded.StringTable.GetString(9378));
				// WantList reports and SuppliedNoInv use the same condition text. A SearchIn value
				// that is not listed adds no condition.
				if (repType == Constants.ReportType.WantList)
					sb.Append(Embedded.StringTable.GetString(9381));
				else
				{
					if (profile.SearchIn == SearchIn.Modified)
						sb.Append(Embedded.StringTable.GetString(9422));
					else if (profile.SearchIn == SearchIn.ModifiedCustom)
						sb.Append(Embedded.StringTable.GetString(9457));
					else if (profile.SearchIn == SearchIn.Custom)
						sb.Append(Embedded.StringTable.GetString(9552));
					else if (profile.SearchIn == SearchIn.Inventoried)
						sb.Append(Embedded.StringTable.GetString(9615));
					else if (profile.SearchIn == SearchIn.All)
						sb.Append(Embedded.StringTable.GetString(9656));
					else if (profile.SearchIn == SearchIn.SuppliedNoInv)
						sb.Append(Embedded.StringTable.GetString(9381));
				}

				// IgnoreDups and OnlyDups each add their own condition, and any other DupType adds
				// none.
				if (profile.DupType == Constants.DupType.IgnoreDups)
					sb.Append(Embedded.StringTable.GetString(9687));
				if (profile.DupType == Constants.DupType.OnlyDups)
					sb.Append(Embedded.StringTable.GetString(9718));

				if (profile.MainOnly)
					sb.Append(Embedded.StringTable.GetString(9751));

				sb.Append(Embedded.StringTable.GetString(9792));
				// A null key appends nothing. Otherwise single quotes are doubled so that the key
				// stays inside its quoted SQL literal.
				sb.Append(fromKey == null ? null : fromKey.Replace("'", "''"));
				sb.Append(Embedded.StringTable.GetString(9813));
				sb.Append(toKey == null ? null : toKey.Replace("'", "''"));
				sb.Append(Embedded.StringTable.GetString(9846));

				database.ClearParameters(Embedded.StringTable.GetString(9895));
				if (!database.ExecQuery(sb.ToString()))
				{
					throw (new Exception(database.ErrorMessage));
				}
				while (database.NextRow())
				{
					// Column 0 is the key and column 1 is the mark given to the cache; the mark
					// also serves as the sequence number in the want lookup.
					string key = database.GetString(0);
					int mark = database.GetInt(1);

					if (doWant)		// Check if already a want that has been filtered by grade
					{
						// When doWant is set, a row is cached only if BinarySearchSortKey returns
						// a non-negative index for its key and mark.
						if (BinarySearchSortKey(key, mark) >= 0)		// Is a want
						{
							if (!cache.AddCache(key, mark))
							{
								throw (new Exception(cache.ErrorMessage));
							}
						}
					}
					else
					{
						if (!cache.AddCache(key, mark))
						{
							throw (new Exception(cache.ErrorMessage));
						}
					}
				}
				// entryCount takes cache.Entries before the cache is ended and closed.
				entryCount = cache.Entries;
				if (!cache.EndCache())		
				{
					throw (new Exception(cache.ErrorMessage));
				}

				cache.CloseCache(false);
				okay = true;
			}
			catch (Exception err)
			{
				cache.CloseCache(true);	// Close and Delete
				okay = false;
				// Any exception from the try block ends here, whether it came from the cache or
				// the database. When cancelRequested is set, the cancel message replaces the error
				// text; otherwise a fixed prefix is joined to err.Message.
				if (cancelRequested)
					lastError = Embedded.StringTable.GetString(9912);
				else
					lastError = Embedded.StringTable.GetString(9955) + err.Message;
			}
			// Runs on both the success and failure paths and releases the command whenever one was
			// created.
			if (command >= 0)
				database.DeleteCommand(command);
			return (okay);
		}

		/// <summary>
		/// Caches the keys in the KeyFrom to KeyTo range whose price passes the profile test. With
		/// ByPrice, one chosen catalogue price is tested. Otherwise a market value is computed for
		/// each listed grade, and the row is kept if any grade passes. Every cached row gets mark
		/// 1.
		/// </summary>
		public bool Execute(SPriceProfile profile, string cacheFile)
		{
			bool okay = false;
			lastError = string.Empty;
			ListCache cache = new ListCache();
			int command = -1;
			try
			{
				string fromKey = profile.KeyFrom;
				string toKey = profile.KeyTo;

				if (!cache.CreateCache(cacheFile, controlData.DataName, Embedded.StringTable.GetString(10006), true, 0))
				{
					throw (new Exception(cache.ErrorMessage));
				}

				command = database.CreateCommand();
				if (command < 0)
					throw (new Exception(database.ErrorMessage));

				StringBuilder sql = new StringBuilder();
				sql.Append(sqlData.GetSQL(Embedded.StringTable.GetString(10065)));
				// This query is built like the range query in the other overload, but without the
				// report-type, SearchIn and duplicate conditions.
				sql.Append(Embedded.StringTable.GetString(9378));

				if (profile.MainOnly)
					sql.Append(Embedded.StringTable.GetString(9751));

				sql.Append(Embedded.StringTable.GetString(9792));
				sql.Append(fromKey == null ? null : fromKey.Replace("'", "''"));
				sql.Append(Embedded.StringTable.GetString(9813));
				sql.Append(toKey == null ? null : toKey.Replace("'", "''"));
				sql.Append(Embedded.StringTable.GetString(10092));

				// Do not use ORDER BY here, it makes no sense and only slows things down

				database.ClearParameters(Embedded.StringTable.GetString(10125));
				if (!database.ExecQuery(sql.ToString()))
				{
					throw (new Exception(database.ErrorMessage));
				}

				// One Stamp is reused for all rows. All twelve of its prices are overwritten for
				// each row, so nothing carries over from the previous item.
				Stamp stamp = new Stamp(ref database, ref fenmenixLib, controlData.CurDecimals, controlData.CurFactor, controlData.CalcNH,
					controlData.CalcAuto, controlData.CalcNPerc);

				bool byPrice = profile.ByPrice;
				decimal val;
				int i;
				Structures.MasterGrade grade = new Structures.MasterGrade();

				while (database.NextRow())
				{
					string key = database.GetString(0);
					// Columns 1 to 12 hold prices. Each is multiplied by CurFactor and rounded to
					// CurDecimals places. Example: 2.50 with factor 1.2 and 2 decimals gives 3.00.
					stamp.SetPrice(Constants.PriceSource.Mint, System.Math.Round(database.GetMoney(1) *
						controlData.CurFactor, (int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.Used, System.Math.Round(database.GetMoney(2) *
						controlData.CurFactor, (int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.FDC, System.Math.Round(database.GetMoney(3) * controlData.CurFactor,
						(int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.PlateBlockMint, System.Math.Round(database.GetMoney(4) *
						controlData.CurFactor, (int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.PlateBlockUsed, System.Math.Round(database.GetMoney(5) *
						controlData.CurFactor, (int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.MintSheet, System.Math.Round(database.GetMoney(6) * controlData.CurFactor,
						(int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.LinePairMint, System.Math.Round(database.GetMoney(7) * controlData.CurFactor,
						(int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.LinePairUsed, System.Math.Round(database.GetMoney(8) * controlData.CurFactor,
						(int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.Extra1, System.Math.Round(database.GetMoney(9) * controlData.CurFactor,
						(int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.Extra2, System.Math.Round(database.GetMoney(10) * controlData.CurFactor,
						(int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.Extra3, System.Math.Round(database.GetMoney(11) * controlData.CurFactor,
						(int)controlData.CurDecimals));
					stamp.SetPrice(Constants.PriceSource.Extra4, System.Math.Round(database.GetMoney(12) * controlData.CurFactor,
						(int)controlData.CurDecimals));

					// add starts false for each row, and the branches below can only set it to
					// true.
					bool add = false;

					// Only the branch whose SuppliedPrice equals profile.Price can set add, so a
					// Price value with no branch leaves the row out. For operators other than All,
					// TranslateOperator maps the VQOperator, and Evaluate receives the price
					// together with FromValue and ToValue.
					if (byPrice)
					{
						// In this method, All means the chosen price is greater than zero.
						// FromValue and ToValue are ignored in that case.
						if (profile.Operator == VQOperator.All)
						{
							// Only supplied priced items
							if (profile.Price == Stamp.SuppliedPrice.Extra1)
								if (stamp.GetPrice(Constants.PriceSource.Extra1) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Extra2)
								if (stamp.GetPrice(Constants.PriceSource.Extra2) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Extra3)
								if (stamp.GetPrice(Constants.PriceSource.Extra3) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Extra4)
								if (stamp.GetPrice(Constants.PriceSource.Extra4) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.FDC)
								if (stamp.GetPrice(Constants.PriceSource.FDC) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.LPMint)
								if (stamp.GetPrice(Constants.PriceSource.LinePairMint) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.LPUsed)
								if (stamp.GetPrice(Constants.PriceSource.LinePairUsed) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Mint)
								if (stamp.GetPrice(Constants.PriceSource.Mint) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.MintSheet)
								if (stamp.GetPrice(Constants.PriceSource.MintSheet) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.PBMint)
								if (stamp.GetPrice(Constants.PriceSource.PlateBlockMint) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.PBUsed)
								if (stamp.GetPrice(Constants.PriceSource.PlateBlockUsed) > 0M)
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Used)
								if (stamp.GetPrice(Constants.PriceSource.Used) > 0M)
									add = true;
						}
						else
						{
							// All
							if (profile.Price == Stamp.SuppliedPrice.Extra1)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.Extra1),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Extra2)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.Extra2),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Extra3)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.Extra3),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Extra4)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.Extra4),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.FDC)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.FDC),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.LPMint)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.LinePairMint),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.LPUsed)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.LinePairUsed),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Mint)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.Mint),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.MintSheet)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.MintSheet),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.PBMint)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.PlateBlockMint),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.PBUsed)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.PlateBlockUsed),
									profile.FromValue, profile.ToValue))
									add = true;
							if (profile.Price == Stamp.SuppliedPrice.Used)
								if (Evaluate(TranslateOperator(profile.Operator), stamp.GetPrice(Constants.PriceSource.Used),
									profile.FromValue, profile.ToValue))
									add = true;
						}
					}
					else
					{
						// By grade
						for (i = 0; i < profile.Grades.Count; ++i)
						{
							// Grade names missing from masterGrades are skipped, and if none is
							// found add stays false. One passing grade is enough, since later
							// grades can set add but never clear it. Example: with operator All
							// and grade values 0 and 5, the second grade sets add.
							int pos = Common.FindMasterGrade(profile.Grades[i], masterGrades);
							if (pos < 0)
								continue;
							grade = masterGrades[pos];
							// GetMarketValue receives the whole master grade list along with the
							// chosen grade.
							val = stamp.GetMarketValue(ref grade, ref masterGrades);
							if (profile.Operator == VQOperator.All)
							{
								if (val > 0M)
									add = true;
							}
							else
							{
								if (Evaluate(TranslateOperator(profile.Operator), val, profile.FromValue, profile.ToValue))
									add = true;
							}
						}
					}

					// The cache mark is always 1 here, unlike the FromTo scan, which stores each
					// row's sequence number.
					if (add)
						if (!cache.AddCache(key, 1))
						{
							throw (new Exception(cache.ErrorMessage));
						}
				}		// while
				entryCount = cache.Entries;
				if (!cache.EndCache())
				{
					throw (new Exception(cache.ErrorMessage));
				}

				cache.CloseCache(false);
				okay = true;
			}
			catch (Exception err)
			{
				// Failure handling matches the FromTo overload, except that the prefix placed
				// before err.Message is different.
				cache.CloseCache(true);	// Close and Delete
				okay = false;
				if (cancelRequested)
					lastError = Embedded.StringTable.GetString(9912);
				else
					lastError = Embedded.StringTable.GetString(10142) + err.Message;
			}
			if (command >= 0)
				database.DeleteCommand(command);
			return (okay);
		}

		#endregion
	}



}
