/*
 * Finds stamps whose grade rows pass a grade search profile and whose catalogue rows pass the
 * profile's text and year filters, and writes their keys into a ListCache file. Execute reads
 * grade rows in order through a direct-access cursor and groups consecutive rows that share a
 * minkus and sequence number. It passes each group to MatchGRD and stores the keys of accepted
 * groups in matchedMinkus and matchedSeqNums. Those keys are sorted, a SQL query is run, and each
 * returned row whose key is among them is cached. MatchesPowerLevel and EvaluateSearchLevel are
 * separate checks, on a level's name and on a three-bit flag value.
 */
namespace SyvoTo {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlServerCe;
	using System.Text;

	public partial class Searcher {

		/// <summary>
		/// Returns true only if every step completes, with the cache closed and entryCount set; on
		/// failure it returns false and lastError holds the message. The matched-key lists are
		/// empty at both entry and exit.
		/// </summary>
		public bool Execute(GradeSearchProfile profile, string cacheFile) {
			bool result = false;
			this.lastError = string.Empty;
			ListCache cache = new ListCache();
			int cmdIndex = -1;
			this.pendingIds.Clear();
			this.matchedMinkus.Clear();
			this.matchedSeqNums.Clear();
			// The translated operators are stored on the profile here because the profile is
			// passed by ref to MatchGRD for every group.
			profile.OpV = TranslateOperator(profile.OpValue);
			profile.OpQ = TranslateOperator(profile.OpQuantity);

			// Both handles start at -1 so the cleanup after the try block releases only the ones
			// that were actually created.
			int directQuery = -1;
			try {
				if (!cache.CreateCache(cacheFile, this.controlData.DataName, Embedded.StringTable.GetString(11689), true,
						0)) {
					throw new Exception(cache.ErrorMessage);
				}

				cmdIndex = this.database.CreateCommand();
				if (cmdIndex < 0) {
					throw new Exception(this.database.ErrorMessage);
				}

				directQuery = this.database.CreateDirectAccess(Embedded.StringTable.GetString(9332),
					Embedded.StringTable.GetString(11730));

				string minkus;
				int seqNum;
				string minkusPrev = string.Empty;
				int seqNumPrev = -1;

				List<Stamp.GradeData> gdList = new List<Stamp.GradeData>();
				Stamp.GradeData gd;
				List<bool> inFieldList = new List<bool>();

				int itemCount = 0;

				while (this.database.DANextKey()) {
					minkus = this.database.GetString(0);
					seqNum = this.database.GetInt(1);
					// The sentinel -1 makes the first row start the first group, so it goes
					// through the same-key branch below.
					if (seqNumPrev < 0) {
						minkusPrev = minkus;
						seqNumPrev = seqNum;
					}
					// Groups are formed only from consecutive rows. If the same key reappears
					// after a different key, it is evaluated as a separate group.
					if (minkus.Equals(minkusPrev) && seqNum == seqNumPrev) {
						gdList.Add(new Stamp.GradeData());
						// Column indexes are read out of order (3 is Quantity and 4 is UserValue);
						// the copy in the else branch must use the same mapping.
						gd = gdList[itemCount];

						gd.Minkus = minkus;
						gd.SeqNum = seqNum;
						gd.InternalName = this.database.GetString(2);
						gd.PurchaseDate = this.database.GetDateTime(5);
						gd.PurchasePrice = this.database.GetMoney(6);
						gd.Quantity = this.database.GetInt(3);
						gd.SellDate = this.database.GetDateTime(7);
						gd.SellPrice = this.database.GetMoney(8);
						gd.StampsPerGrade = this.database.GetShort(9);
						gd.UserValue = this.database.GetMoney(4);
						gd.UpdateTS = this.database.GetDateTime(10);
						gd.MarketValue = this.database.GetMoney(11);
						gd.NetValue = this.database.GetMoney(12);
						gd.StampQty = this.database.GetInt(13);
						gd.Comments = this.database.GetString(14);
						gd.Location = this.database.GetString(15);
						// Storing gd back at its index and then advancing itemCount keeps
						// itemCount equal to gdList.Count for the group.
						gdList[itemCount++] = gd;
					} else {
						// A key change means the previous group is complete, so it is matched
						// before the list is reset and the current row opens the new group.
						if (this.MatchGRD(ref profile, ref gdList, ref inFieldList)) {
							gd = gdList[0];
							this.matchedMinkus.Add(gd.Minkus);
							this.matchedSeqNums.Add(gd.SeqNum);
						}
						gdList.Clear();
						itemCount = 0;
						minkusPrev = minkus;
						seqNumPrev = seqNum;

						gdList.Add(new Stamp.GradeData());
						gd = gdList[itemCount];

						gd = gdList[itemCount];
						gd.Minkus = minkus;
						gd.SeqNum = seqNum;
						gd.InternalName = this.database.GetString(2);
						gd.PurchaseDate = this.database.GetDateTime(5);
						gd.PurchasePrice = this.database.GetMoney(6);
						gd.Quantity = this.database.GetInt(3);
						gd.SellDate = this.database.GetDateTime(7);
						gd.SellPrice = this.database.GetMoney(8);
						gd.StampsPerGrade = this.database.GetShort(9);
						gd.UserValue = this.database.GetMoney(4);
						gd.UpdateTS = this.database.GetDateTime(10);
						gd.MarketValue = this.database.GetMoney(11);
						gd.NetValue = this.database.GetMoney(12);
						gd.StampQty = this.database.GetInt(13);
						gd.Comments = this.database.GetString(14);
						gd.Location = this.database.GetString(15);
						gdList[itemCount++] = gd;
					}
				}

				// The last group is still open when the cursor runs out, so it is matched here.
				if (this.MatchGRD(ref profile, ref gdList, ref inFieldList)) {
					gd = gdList[0];
					this.matchedMinkus.Add(gd.Minkus);
					this.matchedSeqNums.Add(gd.SeqNum);
				}

				// With no matched keys the query is skipped, and the cache is finished with no
				// entries.
				if (this.matchedMinkus.Count > 0) {

					// Switches the database from direct-key access to query mode. ShellSortKeys
					// must run before BinarySearchSortKey is used on the result rows.
					this.database.Mode = DatabaseManager.DataAccess.Query;
					this.ShellSortKeys();

					StringBuilder search = new StringBuilder();

					search.Append(this.sqlData.GetSQL(Embedded.StringTable.GetString(9351)));
					search.Append(Embedded.StringTable.GetString(9378));

					bool needAnd = false;
					search.Append(Embedded.StringTable.GetString(10617));

					// needAnd is set after the fixed fragment at 128, so every optional filter
					// below is preceded by the joining fragment.
					needAnd = true;

					if (profile.IgnoreDups) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						search.Append(Embedded.StringTable.GetString(10680));
						needAnd = true;
					}

					if (profile.MainOnly) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						search.Append(Embedded.StringTable.GetString(10724));
						needAnd = true;
					}

					// The range filter is tested on FromID, but the text appended to the query
					// comes from KeyFrom and KeyTo.
					if (profile.FromID.Length > 0) {
						string keyFrom = profile.KeyFrom;
						string keyTo = profile.KeyTo;
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						search.Append(Embedded.StringTable.GetString(9792));
						search.Append(keyFrom);
						search.Append(Embedded.StringTable.GetString(9813));
						search.Append(keyTo);
						search.Append(Embedded.StringTable.GetString(9326));
						needAnd = true;
					}

					// Each text filter is applied only when its profile field is non-empty. The
					// value is upper-cased and passed to BuildExpression with Operator.Contains.
					if (profile.Category.Length > 0) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						search.Append(BuildExpression(Operator.Contains,
							Embedded.StringTable.GetString(8479), profile.Category.ToUpper(), string.Empty, false));
						needAnd = true;
					}

					if (profile.DenomColor.Length > 0) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						search.Append(BuildExpression(Operator.Contains,
							Embedded.StringTable.GetString(8513), profile.DenomColor.ToUpper(), string.Empty, false));
						needAnd = true;
					}

					if (profile.DOI.Length > 0) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						search.Append(BuildExpression(Operator.Contains,
							Embedded.StringTable.GetString(8534), profile.DOI.ToUpper(), string.Empty, false));
						needAnd = true;
					}

					if (profile.H2O.Length > 0) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						search.Append(BuildExpression(Operator.Contains,
							Embedded.StringTable.GetString(8541), profile.H2O.ToUpper(), string.Empty, false));
						needAnd = true;
					}

					if (profile.Location.Length > 0) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						needAnd = true;
						search.Append(BuildExpression(Operator.Contains,
							Embedded.StringTable.GetString(8586), profile.Location.ToUpper(), string.Empty, false));
					}

					if (profile.Notes.Length > 0) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						needAnd = true;
						search.Append(BuildExpression(Operator.Contains,
							Embedded.StringTable.GetString(8563), profile.Notes.ToUpper(), string.Empty, false));
					}

					if (profile.Perf.Length > 0) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						needAnd = true;
						search.Append(BuildExpression(Operator.Contains,
							Embedded.StringTable.GetString(8603), profile.Perf.ToUpper(), string.Empty, false));
					}

					if (profile.XRef.Length > 0) {
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						needAnd = true;
						search.Append(BuildExpression(Operator.Contains,
							Embedded.StringTable.GetString(8612), profile.XRef.ToUpper(), string.Empty, false));
					}

					int numParms = 0;

					// Setting both years gives a Between test with two parameters. YearFrom alone
					// gives a Contains test with one parameter. YearTo alone adds nothing.
					// numParms records which case was taken so the parameters added after
					// ClearParameters match it.
					if (profile.YearFrom.Length > 0 && profile.YearTo.Length > 0) {
						numParms = 2;
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						needAnd = true;
						search.Append(BuildExpression(Operator.Between,
							Embedded.StringTable.GetString(8621), profile.YearFrom.ToUpper(), profile.YearTo.ToUpper(), false));
					} else if (profile.YearFrom.Length > 0) {
						numParms = 1;
						if (needAnd) {
							search.Append(Embedded.StringTable.GetString(10669));
						}
						needAnd = true;
						search.Append(BuildExpression(Operator.Contains,
						Embedded.StringTable.GetString(8621), profile.YearFrom.ToUpper(), string.Empty, false));
					}

					search.Append(Embedded.StringTable.GetString(10755));
					this.database.ClearParameters(Embedded.StringTable.GetString(9895));

					if (numParms == 1) {
						this.database.AddParameter(Embedded.StringTable.GetString(8621), profile.YearFrom);
					}
					if (numParms == 2) {
						this.database.AddParameter(Embedded.StringTable.GetString(8621), profile.YearFrom);
						this.database.AddParameter(Embedded.StringTable.GetString(8621), profile.YearTo);
					}

					if (!this.database.ExecQuery(search.ToString())) {
						throw new Exception(this.database.ErrorMessage);

					} else {
						// A row is cached only if it passed the SQL filters and its key was also
						// accepted by MatchGRD, which the binary search over the sorted keys
						// confirms.
						while (this.database.NextRow()) {

							minkus = this.database.GetString(0);
							seqNum = this.database.GetInt(1);
							if (this.BinarySearchSortKey(minkus, seqNum) >= 0) {
								if (!cache.AddCache(minkus, seqNum)) {
									throw new Exception(cache.ErrorMessage);
								}
							}
						}
					}
				}
				// The entry count is read before EndCache. On the failure path entryCount is left
				// unchanged.
				this.entryCount = cache.Entries;

				if (!cache.EndCache()) {
					throw new Exception(cache.ErrorMessage);
				}

				bool rsv = cache.CloseCache(false);

				result = true;
			} catch (Exception ex) {
				// The failure path closes the cache with true, while the success path above passes
				// false.
				bool rsv = cache.CloseCache(true);
				result = false;
				// When a cancel was requested, a fixed message replaces the exception text.
				if (this.cancelRequested) {
					this.lastError = Embedded.StringTable.GetString(9912);

				} else {
					this.lastError = Embedded.StringTable.GetString(11753) + ex.Message;
				}
			}

			// Cleanup runs after both success and failure. It restores query mode and releases the
			// direct-access handle and the command only if they were created.
			this.matchedMinkus.Clear();
			this.matchedSeqNums.Clear();
			this.database.Mode = DatabaseManager.DataAccess.Query;

			if (directQuery >= 0) {
				this.database.DeleteDirectAccess(directQuery);
			}

			if (cmdIndex >= 0) {
				this.database.DeleteCommand(cmdIndex);
			}

			return result;
		}

		/// <summary>
		/// Returns true when Name is empty. For a UDCustom source, it returns false unless some
		/// userFields entry has that exact FieldName. For a GradeData source with listed Grades, it
		/// returns false unless at least one masterGrades InternalName appears in that list. Any
		/// other source passes. The val argument is not read.
		/// </summary>
		private bool MatchesPowerLevel(Searcher.PowerLevel sourceSearchLevel, string val) {
			if (sourceSearchLevel.Name.Length > 0) {
				if (sourceSearchLevel.Source == Constants.TableSource.UDCustom) {
					int j = 0;
					bool found = false;
					for (j = 0; j < this.userFields.Count; j++) {
						if (this.userFields[j].FieldName.Equals(sourceSearchLevel.Name)) {
							found = true;
							break;
						}
					}
					if (!found) {
						return false;
					}
				}
				if (sourceSearchLevel.Source == Constants.TableSource.GradeData) {
					if (sourceSearchLevel.Grades.Count > 0) {
						bool found = false;
						for (int j = 0; j < this.masterGrades.Count; j++) {
							Structures.MasterGrade mg = this.masterGrades[j];
							if (sourceSearchLevel.Grades.IndexOf(mg.InternalName) >= 0) {
								found = true;
								break;
							}
						}
						if (!found) {
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Only the low three bits of val are read: 1 is L1, 2 is L2 and 4 is L3. Zero returns
		/// false at once, and an unknown level falls through to false.
		/// </summary>
		private bool EvaluateSearchLevel(Searcher.PowerSearchLevel level, int val) {
			if (val == 0) {
				return false;
			}
			// Example: val = 5 gives L1 true, L2 false and L3 true. L1and_L2orL3 then returns
			// true, L1andL2 returns false and L1orL2_andL3 returns true. A value such as 8 passes
			// the zero check but sets no flag, so most levels return false.
			bool L1 = ((val & 1) != 0);
			bool L2 = ((val & 2) != 0);
			bool L3 = ((val & 4) != 0);
			switch (level) {
				case Searcher.PowerSearchLevel.L1:
					return L1;
				case Searcher.PowerSearchLevel.L1and_L2orL3:
					if (L1) {
						if (L2) {
							return true;
						} else {
							return L3;
						}
					} else {
						return false;
					}
				case Searcher.PowerSearchLevel.L1andL2:
					if (L1) {
						return L2;
					} else {
						return false;
					}
				// The grouping in the name matters here: (L1 and L2) or L3. With only L3 set this
				// returns true, while L1and_L2orL3 returns false.
				case Searcher.PowerSearchLevel.L1andL2_orL3:
					if (L1 && L2) {
						return true;
					} else {
						return L3;
					}
				case Searcher.PowerSearchLevel.L1andL2andL3:
					if (L1) {
						if (L2) {
							return L3;
						}
					}
					return false;
				// L1 or (L2 and L3). With only L2 set this returns false, while L1orL2 returns
				// true.
				case Searcher.PowerSearchLevel.L1or_L2andL3:
					if (L1) {
						return true;
					} else {
						if (L2) {
							return L3;
						} else {
							return false;
						}
					}
				case Searcher.PowerSearchLevel.L1orL2:
					if (L1) {
						return true;
					} else {
						return L2;
					}
				case Searcher.PowerSearchLevel.L1orL2_andL3:
					if (L1 || L2) {
						return L3;
					} else {
						return false;
					}
				case Searcher.PowerSearchLevel.L1orL2OrL3:
					// Any one of the three flags is enough. Since L3 is false whenever this test
					// fails, the else branch always returns false.
					if (L1 || L2 || L3) {
						return true;
					} else {
						return L3;
					}
				default:
					return false;
			}
		}
	}
}
