/*
 * Loads a table of named SQL statements from a file and looks them up by key. LoadSQL reads either
 * a code-page 1252 text file or an encrypted DataStore file, which is opened with the key and
 * vector given to the constructor. The loaded key/value pairs go into listSQL. Load failures
 * return false and leave the reason in ErrorMessage. GetSQL and GetSQLPar search the loaded list
 * without regard to case and throw when the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace SyvoTo {
	public class SQLData {
		// Keys of the want list and sell list export statements in the SQL file.
		public const string KSQLE_STAMP_WL = "KSQLE_STAMP_WL", KSQLE_STAMP_SL = "KSQLE_STAMP_SL";

        /// <summary>
        /// KeyPair is a struct, so reading it from the list gives a copy. Changes to that copy must
        /// be stored back into the list to take effect.
        /// </summary>
        protected struct KeyPair {
            public string Key;
            public string Value;
        }
        
        string errorMessage;
		List<KeyPair> listSQL;
		string encryptionKey;
		string initVector;

		public SQLData(string stmp1, string stmp2) {
			encryptionKey = stmp1;
			initVector = stmp2;
			errorMessage = string.Empty;
			listSQL = new List<KeyPair>();
		}

		public string ErrorMessage {
			get{ return errorMessage; }
		}

		/// <summary>
		/// A linear search that returns the first key matching without regard to case, for example
		/// "ksqle_stamp_wl" finds KSQLE_STAMP_WL. A miss throws rather than returning null.
		/// </summary>
		public string GetSQL(string key) {
			for(int i = 0;i < listSQL.Count;i++) {
				KeyPair kp = listSQL[i];
				if(string.Compare(kp.Key, key, true) == 0) {
					return kp.Value;
				}
			}
			throw new Exception("Unable to find " + key + ".");
		}

		/// <summary>
		/// Replaces each '?' in the stored statement with the next element of pars, in order. For
		/// example, "a=? AND b=?" with the values "1" and "2" gives "a=1 AND b=2". If there are
		/// fewer values than '?' marks, List indexing throws ArgumentOutOfRangeException; extra
		/// values are ignored.
		/// </summary>
		public string GetSQLPar(string key, List<string> pars) {
			for(int i = 0;i < listSQL.Count;i++) {
				KeyPair kp = listSQL[i];
				if(string.Compare(kp.Key, key, true) == 0) {
					StringBuilder sb = new StringBuilder();
					int ipar = 0;
					for(int j = 0;j < kp.Value.Length;j++) {
						if(kp.Value[j] == '?') {
							sb.Append(pars[ipar++]);
						} else {
							sb.Append(kp.Value[j]);
						}
					}
					return sb.ToString();
				}
			}
			throw new Exception("Unable to find " + key + ".");
		}

		public bool LoadSQL(string fileName) {
			return LoadSQL(fileName, false);
		}

		/// <summary>
		/// The file lists a key, then the value lines, which are joined with single spaces until a
		/// line containing '~'. For example, the lines "K", "SELECT *", "FROM t" and "~" store
		/// "SELECT * FROM t" under K. Blank lines are skipped.
		/// </summary>
		public bool LoadSQL(string fileName, bool textFormat) {
			bool rv = false;
			listSQL.Clear();
			errorMessage = string.Empty;
			StreamReader sr = null;
			DataStore ds = null;
			StringBuilder sb = new StringBuilder();
			try {
				if(!File.Exists(fileName)) throw new Exception("qq.sq3 file not found.");
				if(textFormat) {
					sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding(1252));
				} else {
					ds = new DataStore(fileName, DataStore.StorageType.SQL);
					ds.SetVec(encryptionKey, initVector, false);
					if(!ds.Open()) {
						throw new Exception(ds.ErrorMessage);
					}
				}
				string tl;
				int nsql = 0;
				while(true) {
					if(textFormat) {
						if(sr.Peek() < 0) break;
						tl = sr.ReadLine();
						if(tl.Trim().Length == 0) continue;
					} else {
						// In the binary format, a leading integer of zero marks the end of the
						// entries.
						int n = ds.ReadInteger();
						if(n == 0) break;
						tl = ds.ReadEString();
						if(tl.Length == 0) continue;
					}
					// Keys must be unique without regard to case. A duplicate throws, and the
					// catch below empties the whole list.
					for(int i = 0;i < listSQL.Count;i++) {
						KeyPair kpTest = listSQL[i];
						if(string.Compare(kpTest.Key, tl, true) == 0) throw new Exception("Duplicate SQL reference found:  \"" + kpTest.Key + "\"");
					}
					listSQL.Add(new KeyPair());
					// A copy of the new empty entry is filled here, then written back to the same
					// index once its value is complete.
					KeyPair kp = listSQL[nsql];
					kp.Key = tl;
					sb.Length = 0;
					while(true) {
						if(textFormat) {
							// If a text file ends before a '~' line, ReadLine returns null and
							// Trim throws. The catch then reports this as a load error.
							tl = sr.ReadLine();
							if(tl.Trim().Length == 0) continue;
						} else {
							int junk = ds.ReadInteger();
							tl = ds.ReadEString();
							if(tl.Length == 0) {
								continue;
							}
						}
						// A '~' anywhere on the line ends the value, and the rest of that line is
						// dropped. A key with no value lines is rejected.
						if(tl.IndexOf('~') >= 0) {
							if(sb.Length == 0) throw new Exception("Bad SQL value found.");
							kp.Value = sb.ToString();
							break;
						}
						if(sb.Length > 0) sb.Append(' ');
						sb.Append(tl);
					}
					listSQL[nsql++] = kp;
				}
				rv = true;
			} catch(Exception e) {
				// Clearing the list on failure means a partial load never stays visible to GetSQL.
				// Callers see an empty table and the reason in ErrorMessage.
				listSQL.Clear();
				errorMessage = "SQL.sqx load error:  " + e.Message;
			}
			// This cleanup runs after both the success path and the catch, closing whichever
			// reader was opened.
			if(ds != null) ds.Close();
			if(sr != null) {
				sr.Close();
				sr.Dispose();
				sr = null;
			}
			return rv;
		}

	}
}
