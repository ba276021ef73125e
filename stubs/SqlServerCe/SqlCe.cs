// Stand-in for System.Data.SqlServerCe (SQL Server Compact), which is Windows-only.
// It holds only the members DatabaseManager calls and hands the work on to SQLite through
// Mono.Data.Sqlite. The DDL the manager emits is translated where SQLite differs; declared type
// names are kept so the typed getters can map them back to exact CLR types.
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Only Updatable and Scrollable are defined here. SQL Server Compact's enum also has None,
    /// Sensitive and Insensitive.
    /// </summary>
    [Flags]
    public enum ResultSetOptions { Updatable = 1, Scrollable = 2 }
    public enum DbSeekOptions { FirstEqual = 0, After = 2, Before = 3 }
    public enum CommitMode { Deferred = 0, Immediate = 1 }
    public enum VerifyOption { Default = 0 }
    public enum RepairOption { DeleteCorruptedRows = 0, RecoverCorruptedRows = 3 }

    public sealed class SqlCeConnection : IDisposable
    {
        readonly string path;
        internal SqliteConnection Db;
        internal int Depth;     // number of open (nested) transactions

        // Only "Data Source" is used; other keys (password, sizes, modes) are ignored.
        public SqlCeConnection(string connectionString) { path = SqlCe.DataSource(connectionString); }
        /// <summary>
        /// A missing file makes SqlCe.Open throw FileNotFoundException here, where SQL Server
        /// Compact throws a SqlCeException.
        /// </summary>
        public void Open() { Db = SqlCe.Open(path, false); }
        public void Close() { if (Db != null) { Db.Dispose(); Db = null; } Depth = 0; }
        public void Dispose() { Close(); }
        public SqlCeCommand CreateCommand() { return new SqlCeCommand { Connection = this }; }

        // A call while a transaction is active nests a savepoint inside it.
        public SqlCeTransaction BeginTransaction()
        {
            Exec(Depth == 0 ? "BEGIN" : "SAVEPOINT sqlce" + Depth);
            return new SqlCeTransaction(this, Depth++);
        }

        internal int Exec(string sql)
        {
            using (var c = new SqliteCommand(sql, Db)) return c.ExecuteNonQuery();
        }
    }

    public sealed class SqlCeTransaction : IDisposable
    {
        readonly SqlCeConnection conn;
        readonly int level;
        bool done;

        internal SqlCeTransaction(SqlCeConnection c, int level) { conn = c; this.level = level; }
        public void Commit() { End(level == 0 ? "COMMIT" : "RELEASE sqlce" + level); }
        /// <summary>
        /// The mode is ignored, so this commits exactly as the parameterless Commit does. In SQL
        /// Server Compact, Deferred lets the flush to disk wait, while Immediate flushes at once.
        /// </summary>
        public void Commit(CommitMode mode) { Commit(); }
        public void Rollback() { End(level == 0 ? "ROLLBACK" : "ROLLBACK TO sqlce" + level + "; RELEASE sqlce" + level); }
        public void Dispose() { if (!done && conn.Db != null) Rollback(); }

        void End(string sql)
        {
            if (done) throw new InvalidOperationException("The transaction has already been committed or rolled back.");
            conn.Exec(sql);
            done = true;
            conn.Depth = level;
        }
    }

    public sealed class SqlCeParameter
    {
        readonly Type type;
        public SqlCeParameter(string name, SqlDbType dbType) : this(name, dbType, 0) { }
        /// <summary>
        /// The size is dropped and there is no Size property, unlike SqlCeParameter, which keeps
        /// it. The SqlDbType only picks the CLR type that Value is converted to, through ClrType on
        /// its name. For example, NVarChar becomes "nvarchar" and so string. A name that ClrType
        /// does not know, such as UniqueIdentifier, gives null, so Value is only unwrapped from
        /// SqlTypes.
        /// </summary>
        public SqlCeParameter(string name, SqlDbType dbType, int size) { ParameterName = name; type = SqlCe.ClrType(dbType.ToString()); }
        public string ParameterName { get; }
        public object Value { get; set; }
        internal object DbValue { get { return SqlCe.ToDb(SqlCe.Coerce(Value, type)); } }
    }

    public sealed class SqlCeParameterCollection
    {
        internal readonly List<SqlCeParameter> List = new List<SqlCeParameter>();
        public SqlCeParameter Add(SqlCeParameter value) { List.Add(value); return value; }
        public void Clear() { List.Clear(); }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        public SqlCeConnection Connection { get; set; }
        // SQLite transactions cover the whole connection, so every command joins the active one.
        public SqlCeTransaction Transaction { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public string IndexName { get; set; }
        public SqlCeParameterCollection Parameters { get; } = new SqlCeParameterCollection();

        public int ExecuteNonQuery()
        {
            Match m = SqlCe.AlterColumn.Match(CommandText);
            if (m.Success) return SqlCe.Rebuild(Connection, m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
            m = SqlCe.AddColumn.Match(CommandText);
            if (m.Success && SqlCe.NotNull.IsMatch(m.Groups[2].Value)) return SqlCe.Rebuild(Connection, m.Groups[1].Value, null, m.Groups[2].Value);
            using (var c = Make()) return c.ExecuteNonQuery();
        }

        public SqlCeDataReader ExecuteReader() { return new SqlCeDataReader(Make()); }

        // Only TableDirect: the whole table, in the order of IndexName when it is set.
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            if (CommandType != CommandType.TableDirect) throw new NotSupportedException("Only TableDirect result sets are supported.");
            return new SqlCeResultSet(Connection, CommandText, IndexName, options);
        }

        /// <summary>
        /// Does nothing here, unlike SqlCeCommand, which releases its resources on Dispose.
        /// </summary>
        public void Dispose() { }

        SqliteCommand Make()
        {
            var c = new SqliteCommand(SqlCe.Translate(CommandText), Connection.Db);
            foreach (SqlCeParameter p in Parameters.List) c.Parameters.Add(new SqliteParameter(p.ParameterName, p.DbValue));
            return c;
        }
    }

    public sealed class SqlCeDataAdapter : IDisposable
    {
        readonly SqlCeCommand command;
        public SqlCeDataAdapter(SqlCeCommand selectCommand) { command = selectCommand; }
        public void Dispose() { }

        // Columns are typed by their declared SQL type (money as SqlMoney), so exact unboxing works.
        public int Fill(DataSet dataSet)
        {
            // A new table named Table is always created. So a DataSet that already holds a table
            // of that name makes Tables.Add throw DuplicateNameException here, where
            // SqlCeDataAdapter would add the rows to the existing table.
            var table = new DataTable("Table");
            var rows = new List<object[]>();
            using (SqlCeDataReader r = command.ExecuteReader())
            {
                while (r.Read())
                {
                    var v = new object[r.FieldCount];
                    for (int i = 0; i < v.Length; i++) v[i] = r.Value(i);
                    rows.Add(v);
                }
                for (int i = 0; i < r.FieldCount; i++)
                {
                    Type t = r.FieldType(i);
                    for (int j = 0; t == null && j < rows.Count; j++) if (!(rows[j][i] is DBNull)) t = rows[j][i].GetType();
                    string name = r.GetName(i);
                    for (int n = 1; table.Columns.Contains(name); n++) name = r.GetName(i) + n;
                    table.Columns.Add(name, t ?? typeof(object));
                }
            }
            foreach (object[] v in rows) table.Rows.Add(v);
            dataSet.Tables.Add(table);
            return rows.Count;
        }
    }

    public sealed class SqlCeEngine : IDisposable
    {
        readonly string path;
        public SqlCeEngine(string connectionString) { path = SqlCe.DataSource(connectionString); }
        public void Dispose() { }

        public void CreateDatabase()
        {
            // An existing file gives an IOException here, where SQL Server Compact throws a
            // SqlCeException. The file created is an empty SQLite database, not a SQL Server
            // Compact one.
            if (File.Exists(path)) throw new IOException("The database file already exists. [ " + path + " ]");
            using (SqliteConnection c = SqlCe.Open(path, true))
            using (var cmd = new SqliteCommand("PRAGMA user_version = 0; VACUUM", c)) cmd.ExecuteNonQuery();
        }

        public void Compact(string destConnectionString)
        {
            Run(destConnectionString == null ? "VACUUM" : "VACUUM INTO '" + SqlCe.DataSource(destConnectionString).Replace("'", "''") + "'");
        }

        public void Shrink() { Run("VACUUM"); }

        /// <summary>
        /// The option is ignored, and this stub's enum has only Default, while SQL Server Compact
        /// also offers Enhanced for a deeper check. SqliteException gives false, but a missing file
        /// still throws FileNotFoundException from Open.
        /// </summary>
        public bool Verify(VerifyOption option)
        {
            try { return "ok".Equals(Run("PRAGMA integrity_check")); }
            catch (SqliteException) { return false; }
        }

        // Best effort: SQLite cannot recover rows, it can only rebuild the indexes and the file.
        public void Repair(string destConnectionString, RepairOption options) { Run("REINDEX"); Run("VACUUM"); }

        object Run(string sql)
        {
            using (SqliteConnection c = SqlCe.Open(path, false))
            using (var cmd = new SqliteCommand(sql, c)) return cmd.ExecuteScalar();
        }
    }

    static class SqlCe
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const RegexOptions Rx = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        static readonly Regex PrimaryKey = new Regex(@"^\s*ALTER\s+TABLE\s+(\S+)\s+ADD\s+CONSTRAINT\s+(\[[^\]]+\]|\S+)\s+PRIMARY\s+KEY\s*(\(.*\))[\s;]*$", Rx);
        static readonly Regex TableDdl = new Regex(@"^\s*(CREATE|ALTER)\s+TABLE\b", Rx);
        static readonly Regex TextType = new Regex(@"\b(n?varchar|n?char|ntext)\s*\(\s*\d+\s*\)", Rx);
        internal static readonly Regex AddColumn = new Regex(@"^\s*ALTER\s+TABLE\s+(\S+)\s+ADD\s+(?!CONSTRAINT\b)(?:COLUMN\s+)?(.+?)[\s;]*$", Rx);
        internal static readonly Regex AlterColumn = new Regex(@"^\s*ALTER\s+TABLE\s+(\S+)\s+ALTER\s+COLUMN\s+(\S+)\s+(.+?)[\s;]*$", Rx);
        internal static readonly Regex NotNull = new Regex(@"\bNOT\s+NULL\b", Rx);
        static readonly Regex InfoIndexes = new Regex(@"\bINFORMATION_SCHEMA\.INDEXES\b", Rx);
        const string PkMark = "/*sqlce primary key*/";
        static readonly Regex DropIndex = new Regex(@"^\s*(?:DROP\s+INDEX\s+(\S+?)\.|ALTER\s+TABLE\s+(\S+)\s+DROP\s+CONSTRAINT\s+)(\[[^\]]+\]|\S+?)[\s;]*$", Rx);
        static readonly Regex CreateIndex = new Regex(@"^\s*CREATE\s+(UNIQUE\s+)?INDEX\s+(\[[^\]]+\]|\S+)\s+ON\s+([^\s(]+)", Rx);

        internal static string DataSource(string connectionString)
        {
            foreach (string part in (connectionString ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && Regex.IsMatch(part.Substring(0, eq).Trim(), @"^data\s*source$", RegexOptions.IgnoreCase))
                    return part.Substring(eq + 1).Trim().Trim('"', '\'');
            }
            throw new ArgumentException("The connection string has no Data Source.");
        }

        internal static SqliteConnection Open(string path, bool create)
        {
            if (!create && !File.Exists(path))
                throw new FileNotFoundException("The database file cannot be found. [ Data Source = " + path + " ]", path);
            var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
            c.Open();
            return c;
        }

        // SQL Server Compact compares text case-insensitively by default; NOCASE keeps that.
        static string Nocase(string sql) { return TextType.Replace(sql, "$0 COLLATE NOCASE"); }

        // An index name need only be unique within its table, so SQLite keeps index I of table T as [T.I].
        // Either name may be bracketed, as SQL Server Compact quotes a name with spaces.
        internal static string IndexName(string table, string index) { return table.Trim('[', ']') + "." + index.Trim('[', ']'); }

        // SQLite has no ADD CONSTRAINT: the primary key is kept as a unique index of the same name,
        // marked so that INFORMATION_SCHEMA.INDEXES (one row per index column) can tell it apart;
        // DROP INDEX T.I and DROP CONSTRAINT drop that index.
        internal static string Translate(string sql)
        {
            Match m = PrimaryKey.Match(sql);
            if (m.Success) return "CREATE UNIQUE INDEX [" + IndexName(m.Groups[1].Value, m.Groups[2].Value) + "] ON " + m.Groups[1].Value + " " + PkMark + " " + m.Groups[3].Value;
            m = CreateIndex.Match(sql);
            if (m.Success) return "CREATE " + m.Groups[1].Value + "INDEX [" + IndexName(m.Groups[3].Value, m.Groups[2].Value) + "] ON " + m.Groups[3].Value + sql.Substring(m.Length);
            m = DropIndex.Match(sql);
            if (m.Success) return "DROP INDEX [" + IndexName(m.Groups[1].Value + m.Groups[2].Value, m.Groups[3].Value) + "]";
            if (InfoIndexes.IsMatch(sql))
                return InfoIndexes.Replace(sql, "(SELECT m.tbl_name AS TABLE_NAME, substr(m.name, length(m.tbl_name) + 2) AS INDEX_NAME, i.name AS COLUMN_NAME, i.seqno + 1 AS ORDINAL_POSITION, "
                    + "instr(m.sql, '" + PkMark + "') > 0 AS PRIMARY_KEY FROM sqlite_master m, pragma_index_info(m.name) i WHERE m.type = 'index')");
            return TableDdl.IsMatch(sql) ? Nocase(sql) : sql;
        }

        // ALTER COLUMN, and ADD of a NOT NULL column, which SQLite lacks: the table is built anew
        // with the changed column (column == null adds def), rows and indexes copied over.
        internal static int Rebuild(SqlCeConnection cn, string table, string column, string def)
        {
            var cols = new List<string>();
            var copy = new List<string> { "rowid" };
            var indexes = new List<string>();
            bool hit = false;
            using (var c = new SqliteCommand("PRAGMA table_info([" + table + "])", cn.Db))
            using (SqliteDataReader r = c.ExecuteReader())
                while (r.Read())
                {
                    string name = r.GetString(1);
                    copy.Add("[" + name + "]");
                    if (column != null && string.Equals(name, column, StringComparison.OrdinalIgnoreCase)) { cols.Add("[" + name + "] " + def); hit = true; continue; }
                    cols.Add("[" + name + "] " + r.GetString(2) + (Convert.ToInt64(r.GetValue(3)) != 0 ? " NOT NULL" : "") + (r.IsDBNull(4) ? "" : " DEFAULT " + r.GetValue(4)));
                }
            if (cols.Count == 0) throw new InvalidOperationException("The specified table does not exist. [ " + table + " ]");
            if (column == null) cols.Add(def);
            else if (!hit) throw new InvalidOperationException("The column name is not valid. [ " + column + " ]");
            using (var c = new SqliteCommand("SELECT sql FROM sqlite_master WHERE type = 'index' AND sql IS NOT NULL AND tbl_name = @t COLLATE NOCASE", cn.Db))
            {
                c.Parameters.Add(new SqliteParameter("@t", table));
                using (SqliteDataReader r = c.ExecuteReader()) while (r.Read()) indexes.Add(r.GetString(0));
            }
            string tmp = "[" + table + "_sqlce_rebuild]", list = string.Join(",", copy);
            cn.Exec("SAVEPOINT sqlce_rebuild");
            try
            {
                cn.Exec(Nocase("CREATE TABLE " + tmp + "(" + string.Join(",", cols) + ")"));
                cn.Exec("INSERT INTO " + tmp + "(" + list + ") SELECT " + list + " FROM [" + table + "]");
                cn.Exec("DROP TABLE [" + table + "]");
                cn.Exec("ALTER TABLE " + tmp + " RENAME TO [" + table + "]");
                foreach (string s in indexes) cn.Exec(s);
                cn.Exec("RELEASE sqlce_rebuild");
            }
            catch
            {
                cn.Exec("ROLLBACK TO sqlce_rebuild; RELEASE sqlce_rebuild");
                throw;
            }
            return -1;
        }

        // CLR type for a declared SQL type (or SqlDbType name); null when unknown.
        internal static Type ClrType(string decl)
        {
            if (string.IsNullOrEmpty(decl)) return null;
            string d = decl.Trim().ToLowerInvariant();
            int p = d.IndexOf('(');
            if (p >= 0) d = d.Substring(0, p).Trim();
            switch (d)
            {
                case "bit": return typeof(bool);
                case "tinyint": return typeof(byte);
                case "smallint": return typeof(short);
                case "int": return typeof(int);
                case "bigint": return typeof(long);
                case "real": case "float": return typeof(double);
                case "money": return typeof(SqlMoney);
                case "numeric": case "decimal": return typeof(decimal);
                case "datetime": return typeof(DateTime);
                case "nvarchar": case "nchar": case "ntext": case "varchar": case "char": return typeof(string);
                default: return null;
            }
        }

        // Converts a value to type t (null: only unwraps SqlTypes); null values become DBNull.
        internal static object Coerce(object v, Type t)
        {
            if (v == null || v is DBNull || (v is INullable n && n.IsNull)) return DBNull.Value;
            if (v is SqlMoney m) v = m.Value;
            else if (v is SqlDecimal d) v = d.Value;
            else if (v is SqlByte b) v = b.Value;
            else if (v is SqlBoolean sb) v = sb.Value;
            if (t == null || t == v.GetType()) return v;
            if (t == typeof(SqlMoney)) return new SqlMoney(Convert.ToDecimal(v, Inv));
            if (t == typeof(DateTime) && v is string s) return DateTime.Parse(s, Inv);
            return Convert.ChangeType(v, t, Inv);
        }

        // Value as handed to SQLite.
        internal static object ToDb(object v)
        {
            v = Coerce(v, null);
            return v is char ? v.ToString() : v;
        }

        // Reads column i raw from SQLite as type t (REAL is read as double, not through Single).
        internal static object Read(SqliteDataReader r, int i, Type t)
        {
            if (r.IsDBNull(i)) return DBNull.Value;
            return Coerce(t == typeof(double) ? r.GetDouble(i) : r.GetValue(i), t);
        }

        // Order of index keys: NULL first, text case-insensitive like SQLite's NOCASE.
        internal static int Compare(object a, object b)
        {
            bool an = a is DBNull, bn = b is DBNull;
            if (an || bn) return an == bn ? 0 : an ? -1 : 1;
            if (a is string sa && b is string sb)
            {
                for (int i = 0; i < sa.Length && i < sb.Length; i++)
                {
                    int x = Fold(sa[i]), y = Fold(sb[i]);
                    if (x != y) return x - y;
                }
                return sa.Length - sb.Length;
            }
            if (a.GetType() == b.GetType()) return ((IComparable)a).CompareTo(b);
            return Convert.ToDouble(a, Inv).CompareTo(Convert.ToDouble(b, Inv));
        }

        static int Fold(char c) { return c >= 'A' && c <= 'Z' ? c + 32 : c; }
    }
}
