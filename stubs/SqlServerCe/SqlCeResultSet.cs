// Stand-in for the readers and cursors of System.Data.SqlServerCe (SQL Server Compact), which is
// Windows-only. Values come from SQLite through Mono.Data.Sqlite and are handed out as the exact
// CLR types of the declared column types.
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataReader : IDisposable
    {
        readonly SqliteCommand command;
        readonly SqliteDataReader reader;

        internal SqlCeDataReader() { }
        internal SqlCeDataReader(SqliteCommand c) { command = c; reader = c.ExecuteReader(); }

        public virtual int FieldCount { get { return reader.FieldCount; } }
        public virtual string GetName(int i) { return reader.GetName(i); }
        public virtual bool Read() { return reader.Read(); }
        public virtual void Close() { if (reader != null && !reader.IsClosed) { reader.Close(); command.Dispose(); } }
        public void Dispose() { Close(); }

        internal virtual Type FieldType(int i) { return SqlCe.ClrType(reader.GetDataTypeName(i)); }
        internal virtual object Value(int i) { return SqlCe.Read(reader, i, FieldType(i)); }

        public bool IsDBNull(int i) { return Value(i) is DBNull; }
        public bool GetBoolean(int i) { return (bool)Get(i, typeof(bool)); }
        public byte GetByte(int i) { return (byte)Get(i, typeof(byte)); }
        public short GetInt16(int i) { return (short)Get(i, typeof(short)); }
        public int GetInt32(int i) { return (int)Get(i, typeof(int)); }
        public long GetInt64(int i) { return (long)Get(i, typeof(long)); }
        public double GetDouble(int i) { return (double)Get(i, typeof(double)); }
        public decimal GetDecimal(int i) { return (decimal)Get(i, typeof(decimal)); }
        public DateTime GetDateTime(int i) { return (DateTime)Get(i, typeof(DateTime)); }
        public string GetString(int i) { return (string)Get(i, typeof(string)); }
        public char GetChar(int i) { return GetString(i)[0]; }
        public SqlBoolean GetSqlBoolean(int i) { return IsDBNull(i) ? SqlBoolean.Null : new SqlBoolean(GetBoolean(i)); }
        public SqlMoney GetSqlMoney(int i) { return IsDBNull(i) ? SqlMoney.Null : (SqlMoney)Get(i, typeof(SqlMoney)); }

        object Get(int i, Type t)
        {
            object v = Value(i);
            if (v is DBNull) throw new SqlNullValueException();
            return SqlCe.Coerce(v, t);
        }
    }

    // A TableDirect cursor over a whole table, in the order of its index when one is named. The
    // rows are read on the first move; Update, Delete and Insert write through to the table.
    public sealed class SqlCeResultSet : SqlCeDataReader
    {
        sealed class Row { public long Id; public object[] V; }

        readonly SqlCeConnection conn;
        readonly string table;
        readonly bool updatable;
        readonly List<string> names = new List<string>();
        readonly List<Type> types = new List<Type>();
        readonly List<int> keys = new List<int>();
        readonly List<bool> desc = new List<bool>();
        List<Row> rows;
        int pos = -1;
        bool gap;       // the current row was deleted: the next Read stays on pos
        Dictionary<int, object> pending;

        internal SqlCeResultSet(SqlCeConnection cn, string tableName, string index, ResultSetOptions options)
        {
            conn = cn;
            table = tableName;
            // Only the Updatable flag of options is used, and Scrollable and Sensitive change
            // nothing. The rows are an in-memory copy loaded on the first move, so changes made
            // through other commands after that are not seen. In SQL Server Compact, Sensitive
            // makes the cursor see such changes.
            updatable = (options & ResultSetOptions.Updatable) != 0;
            using (var c = new SqliteCommand("PRAGMA table_info([" + table + "])", conn.Db))
            using (SqliteDataReader r = c.ExecuteReader())
                while (r.Read()) { names.Add(r.GetString(1)); types.Add(SqlCe.ClrType(r.GetString(2))); }
            if (names.Count == 0) throw new InvalidOperationException("The specified table does not exist. [ " + table + " ]");
            if (string.IsNullOrEmpty(index)) return;
            bool found = false;
            string stored = SqlCe.IndexName(table, index);
            using (var c = new SqliteCommand("PRAGMA index_list([" + table + "])", conn.Db))
            using (SqliteDataReader r = c.ExecuteReader())
                while (r.Read()) found |= string.Equals(r.GetString(1), stored, StringComparison.OrdinalIgnoreCase);
            if (!found) throw new InvalidOperationException("The specified index does not exist. [ " + index + " ]");
            using (var c = new SqliteCommand("PRAGMA index_xinfo([" + stored + "])", conn.Db))
            using (SqliteDataReader r = c.ExecuteReader())
                while (r.Read())
                    if (Convert.ToInt32(r.GetValue(5)) == 1)
                    {
                        keys.Add(Convert.ToInt32(r.GetValue(1)));
                        desc.Add(Convert.ToInt32(r.GetValue(3)) == 1);
                    }
        }

        public override int FieldCount { get { return names.Count; } }
        public override string GetName(int i) { return names[i]; }
        /// <summary>
        /// This Close only drops the cached rows, the position and any pending edits, so a later
        /// Read reloads the table and carries on. A closed SQL Server Compact result set cannot be
        /// read again.
        /// </summary>
        public override void Close() { rows = null; pending = null; pos = -1; gap = false; }
        internal override Type FieldType(int i) { return types[i]; }
        internal override object Value(int i) { return pending != null && pending.ContainsKey(i) ? pending[i] : Current.V[i]; }

        List<Row> Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = new List<Row>();
                    using (var c = new SqliteCommand("SELECT rowid, * FROM [" + table + "]", conn.Db))
                    using (SqliteDataReader r = c.ExecuteReader())
                        while (r.Read()) rows.Add(Load(r));
                    rows.Sort(Order);
                }
                return rows;
            }
        }

        Row Current
        {
            get
            {
                if (gap || rows == null || pos < 0 || pos >= rows.Count) throw new InvalidOperationException("No data exists for the row/column.");
                return rows[pos];
            }
        }

        Row Load(SqliteDataReader r)
        {
            var v = new object[names.Count];
            for (int i = 0; i < v.Length; i++) v[i] = SqlCe.Read(r, i + 1, types[i]);
            return new Row { Id = r.GetInt64(0), V = v };
        }

        // Compares the row's index columns with key (as many as key holds), in index direction.
        int Compare(object[] v, object[] key)
        {
            for (int k = 0; k < key.Length; k++)
            {
                int c = SqlCe.Compare(v[keys[k]], key[k]);
                if (c != 0) return desc[k] ? -c : c;
            }
            return 0;
        }

        int Order(Row a, Row b)
        {
            var key = new object[keys.Count];
            for (int k = 0; k < key.Length; k++) key[k] = b.V[keys[k]];
            int c = Compare(a.V, key);
            return c != 0 ? c : a.Id.CompareTo(b.Id);
        }

        void Move(int to) { pos = to; gap = false; pending = null; }

        public override bool Read()
        {
            int n = Rows.Count;
            if (gap) gap = false;
            else if (pos < n) pos++;
            pending = null;
            return pos < n;
        }

        public bool ReadPrevious()
        {
            Move(Math.Max(Math.Min(pos, Rows.Count) - 1, -1));
            return pos >= 0;
        }

        public bool ReadFirst() { Move(0); return Rows.Count > 0; }
        public bool ReadLast() { Move(Rows.Count - 1); return pos >= 0; }

        // On success the next Read makes the found row current. The values are the index columns.
        public bool Seek(DbSeekOptions dbSeekOptions, params object[] index)
        {
            if (keys.Count == 0) throw new InvalidOperationException("Seek needs an IndexName.");
            var key = new object[Math.Min(index.Length, keys.Count)];
            for (int k = 0; k < key.Length; k++) key[k] = SqlCe.Coerce(index[k], types[keys[k]]);
            List<Row> list = Rows;
            int found = -1;
            for (int i = 0; i < list.Count; i++)
            {
                int c = Compare(list[i].V, key);
                // Only FirstEqual, After and Before are handled here. With LastEqual, AfterEqual
                // or BeforeEqual, which SQL Server Compact supports, found stays -1 and Seek
                // returns false.
                if ((dbSeekOptions == DbSeekOptions.FirstEqual && c == 0) || (dbSeekOptions == DbSeekOptions.After && c > 0)) { found = i; break; }
                if (dbSeekOptions == DbSeekOptions.Before && c < 0) found = i;
            }
            if (found < 0) return false;
            Move(found - 1);
            return true;
        }

        public SqlCeUpdatableRecord CreateRecord() { return new SqlCeUpdatableRecord(types); }

        // Writes the record as a new row; the cursor stays on its row.
        public void Insert(SqlCeUpdatableRecord record)
        {
            CheckUpdatable();
            var cols = new StringBuilder();
            var vals = new StringBuilder();
            using (var c = new SqliteCommand(conn.Db))
            {
                foreach (KeyValuePair<int, object> kv in record.Values)
                {
                    string p = "@p" + kv.Key;
                    cols.Append(cols.Length > 0 ? "," : "").Append("[" + names[kv.Key] + "]");
                    vals.Append(vals.Length > 0 ? "," : "").Append(p);
                    c.Parameters.Add(new SqliteParameter(p, SqlCe.ToDb(kv.Value)));
                }
                c.CommandText = "INSERT INTO [" + table + "]" + (cols.Length == 0 ? " DEFAULT VALUES" : " (" + cols + ") VALUES (" + vals + ")");
                c.ExecuteNonQuery();
                if (rows == null) return;
                c.Parameters.Clear();
                c.CommandText = "SELECT rowid, * FROM [" + table + "] WHERE rowid = last_insert_rowid()";
                using (SqliteDataReader r = c.ExecuteReader())
                {
                    r.Read();
                    Row row = Load(r);
                    int at = rows.BinarySearch(row, Comparer<Row>.Create(Order));
                    if (at < 0) at = ~at;
                    rows.Insert(at, row);
                    if (at <= pos) pos++;
                }
            }
        }

        // Writes the values set on the current row.
        public void Update()
        {
            CheckUpdatable();
            Row row = Current;
            if (pending == null) return;
            var set = new StringBuilder();
            using (var c = new SqliteCommand(conn.Db))
            {
                foreach (KeyValuePair<int, object> kv in pending)
                {
                    set.Append(set.Length > 0 ? "," : "").Append("[" + names[kv.Key] + "] = @p" + kv.Key);
                    c.Parameters.Add(new SqliteParameter("@p" + kv.Key, SqlCe.ToDb(kv.Value)));
                }
                c.CommandText = "UPDATE [" + table + "] SET " + set + " WHERE rowid = @rowid";
                c.Parameters.Add(new SqliteParameter("@rowid", row.Id));
                c.ExecuteNonQuery();
            }
            foreach (KeyValuePair<int, object> kv in pending) row.V[kv.Key] = kv.Value;
            pending = null;
        }

        // Removes the current row; the next Read returns the row that followed it.
        public void Delete()
        {
            CheckUpdatable();
            Row row = Current;
            using (var c = new SqliteCommand("DELETE FROM [" + table + "] WHERE rowid = @rowid", conn.Db))
            {
                c.Parameters.Add(new SqliteParameter("@rowid", row.Id));
                c.ExecuteNonQuery();
            }
            rows.RemoveAt(pos);
            gap = true;
            pending = null;
        }

        public void SetValue(int ordinal, object value) { Set(ordinal, value); }
        public void SetBoolean(int ordinal, bool value) { Set(ordinal, value); }
        public void SetString(int ordinal, string value) { Set(ordinal, value); }
        public void SetChar(int ordinal, char value) { Set(ordinal, value); }
        public void SetDateTime(int ordinal, DateTime value) { Set(ordinal, value); }
        public void SetDouble(int ordinal, double value) { Set(ordinal, value); }
        public void SetByte(int ordinal, byte value) { Set(ordinal, value); }
        public void SetInt16(int ordinal, short value) { Set(ordinal, value); }
        public void SetInt32(int ordinal, int value) { Set(ordinal, value); }
        public void SetInt64(int ordinal, long value) { Set(ordinal, value); }
        public void SetDecimal(int ordinal, decimal value) { Set(ordinal, value); }
        public void SetSqlMoney(int ordinal, SqlMoney value) { Set(ordinal, value); }

        void Set(int ordinal, object value)
        {
            CheckUpdatable();
            if (ordinal >= Current.V.Length) throw new IndexOutOfRangeException();
            if (pending == null) pending = new Dictionary<int, object>();
            pending[ordinal] = SqlCe.Coerce(value, types[ordinal]);
        }

        void CheckUpdatable()
        {
            if (!updatable) throw new InvalidOperationException("The result set is not updatable.");
        }
    }

    // A new row for SqlCeResultSet.Insert; columns not set keep their default.
    public sealed class SqlCeUpdatableRecord
    {
        readonly List<Type> types;
        internal readonly Dictionary<int, object> Values = new Dictionary<int, object>();

        internal SqlCeUpdatableRecord(List<Type> columnTypes) { types = columnTypes; }

        public void SetValue(int ordinal, object value) { Set(ordinal, value); }
        public void SetString(int ordinal, string value) { Set(ordinal, value); }
        public void SetBoolean(int ordinal, bool value) { Set(ordinal, value); }
        public void SetByte(int ordinal, byte value) { Set(ordinal, value); }
        public void SetChar(int ordinal, char value) { Set(ordinal, value); }
        public void SetInt16(int ordinal, short value) { Set(ordinal, value); }
        public void SetInt32(int ordinal, int value) { Set(ordinal, value); }
        public void SetInt64(int ordinal, long value) { Set(ordinal, value); }
        public void SetDouble(int ordinal, double value) { Set(ordinal, value); }
        public void SetDecimal(int ordinal, decimal value) { Set(ordinal, value); }
        public void SetDateTime(int ordinal, DateTime value) { Set(ordinal, value); }
        public void SetSqlMoney(int ordinal, SqlMoney value) { Set(ordinal, value); }
        public void SetSqlByte(int ordinal, SqlByte value) { Set(ordinal, value); }
        public void SetSqlDecimal(int ordinal, SqlDecimal value) { Set(ordinal, value); }

        void Set(int ordinal, object value) { Values[ordinal] = SqlCe.Coerce(value, types[ordinal]); }
    }
}
