// Stand-in for the Advantage .NET data provider (Advantage.Data.Provider, not served by any registry):
// hands each statement to SQLite through Mono.Data.Sqlite. The connection string's Data Source names
// the SQLite file; the Advantage SQL the code sends is translated first (TOP n START AT m, CONVERT/CAST
// to SQL_* types, system.iota/tables/columns/indexes, LASTAUTOINC(...), IF ... THEN ... END IF, YEAR/MONTH
// of a date, ISNULL).
// Only the members the callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Advantage.Data.Provider
{
    public class AdsConnection : IDbConnection
    {
        // The Advantage system tables the code reads, as views over SQLite's own catalogue; the
        // FIELD_TYPE codes are those of Lorrerex.Data.Api.AdvantageType (an INTEGER PRIMARY KEY,
        // SQLite's own counter, stands for AUTOINC).
        const string Catalog = "CREATE TEMP VIEW system_iota AS SELECT 1 AS IOTA; "
            + "CREATE TEMP VIEW system_tables AS SELECT name COLLATE NOCASE AS NAME FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'; "
            + "CREATE TEMP VIEW system_indexes AS SELECT i.name COLLATE NOCASE AS NAME, m.name COLLATE NOCASE AS PARENT FROM sqlite_master m JOIN pragma_index_list(m.name) i WHERE m.type = 'table'; "
            + "CREATE TEMP VIEW system_columns AS SELECT m.name COLLATE NOCASE AS PARENT, p.name COLLATE NOCASE AS NAME, CASE WHEN p.pk > 0 AND upper(p.type) = 'INTEGER' THEN 15 ELSE COALESCE(t.column2, 4) END AS FIELD_TYPE, "
            + "CAST(substr(p.type, instr(p.type, '(') + 1) AS INTEGER) AS FIELD_LENGTH, 1 - p.\"notnull\" AS FIELD_CAN_BE_NULL FROM sqlite_master m JOIN pragma_table_info(m.name) p "
            + "LEFT JOIN (VALUES ('LOGICAL', 1), ('NUMERIC', 2), ('DATE', 3), ('CHAR', 4), ('MEMO', 5), ('BLOB', 6), ('DOUBLE', 10), ('INTEGER', 11), ('SHORT', 12), ('TIME', 13), "
            + "('TIMESTAMP', 14), ('AUTOINC', 15), ('RAW', 16), ('CURDOUBLE', 17), ('MONEY', 18), ('CICHAR', 20), ('ROWVERSION', 21), ('MODTIME', 22), ('NCHAR', 26), ('NVARCHAR', 27), ('NMEMO', 28)) t "
            + "ON t.column1 = upper(trim(substr(p.type, 1, instr(p.type || '(', '(') - 1))) WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%'";

        internal SqliteConnection Inner;

        public AdsConnection() { }
        public AdsConnection(string connectionString) { ConnectionString = connectionString; }

        public string ConnectionString { get; set; }
        public int ConnectionTimeout { get { return 0; } }
        public string Database { get { return (string)new DbConnectionStringBuilder { ConnectionString = ConnectionString }["Data Source"]; } }
        public ConnectionState State { get { return Inner == null ? ConnectionState.Closed : Inner.State; } }

        public void Open()
        {
            // The settings write Windows paths (root\Company\name\name.ADD); here they name a SQLite file.
            // A folder is a free-table data source (the company list MCOMPANY in AdvDBRoot): its tables
            // are kept in the SQLite file free.add inside it.
            string path = Database.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            if (System.IO.Directory.Exists(path)) path = System.IO.Path.Combine(path, "free.add");
            Inner = new SqliteConnection("Data Source=" + path + ";FailIfMissing=True");
            Inner.Open();
            using (SqliteCommand c = new SqliteCommand(Catalog, Inner)) c.ExecuteNonQuery();
        }

        public void Close()
        {
            if (Inner != null) Inner.Dispose();
            Inner = null;
        }

        public void Dispose() { Close(); }
        public IDbTransaction BeginTransaction() { return new AdsTransaction { Connection = this, Inner = Inner.BeginTransaction() }; }
        public IDbTransaction BeginTransaction(IsolationLevel il) { return BeginTransaction(); }
        public void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        public IDbCommand CreateCommand() { return new AdsCommand(null, this); }

        // SQLite connections are not pooled here, so there is nothing to flush.
        public static void FlushConnectionPool() { }
    }

    public class AdsTransaction : IDbTransaction
    {
        internal SqliteTransaction Inner;
        public AdsConnection Connection { get; internal set; }
        IDbConnection IDbTransaction.Connection { get { return Connection; } }
        public IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public void Commit() { Inner.Commit(); }
        public void Rollback() { Inner.Rollback(); }
        public void Dispose() { Inner.Dispose(); }
    }

    public class AdsParameter : IDbDataParameter
    {
        public AdsParameter() { }
        public AdsParameter(string name, DbType type, int size, string sourceColumn)
        {
            ParameterName = name; DbType = type; Size = size; SourceColumn = sourceColumn;
        }
        public AdsParameter(string name, DbType type, int size, ParameterDirection direction, bool isNullable, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value)
            : this(name, type, size, sourceColumn)
        {
            Direction = direction; IsNullable = isNullable; Precision = precision; Scale = scale; SourceVersion = sourceVersion; Value = value;
        }

        public DbType DbType { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public bool IsNullable { get; set; }
        public string ParameterName { get; set; }
        public string SourceColumn { get; set; }
        public DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public object Value { get; set; }
        public byte Precision { get; set; }
        public byte Scale { get; set; }
        public int Size { get; set; }
    }

    public class AdsParameterCollection : ArrayList, IDataParameterCollection
    {
        public object this[string name] { get { return this[IndexOf(name)]; } set { this[IndexOf(name)] = value; } }
        public bool Contains(string name) { return IndexOf(name) >= 0; }
        public int IndexOf(string name) { for (int i = 0; i < Count; i++) if (((IDataParameter)this[i]).ParameterName == name) return i; return -1; }
        public void RemoveAt(string name) { RemoveAt(IndexOf(name)); }
    }

    public class AdsCommand : IDbCommand
    {
        // An Advantage script block; SQLite has no IF, so the condition is asked first.
        static readonly Regex IfBlock = new Regex(@"\bIF\s+(.+?)\s+THEN\s+(.+?)\s*\bEND(\s+IF)?\s*;?", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public AdsCommand() { }
        public AdsCommand(string commandText) { CommandText = commandText; }
        public AdsCommand(string commandText, AdsConnection connection) { CommandText = commandText; Connection = connection; }

        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public AdsConnection Connection { get; set; }
        public AdsTransaction Transaction { get; set; }
        public AdsParameterCollection Parameters { get; } = new AdsParameterCollection();
        public UpdateRowSource UpdatedRowSource { get; set; }
        IDbConnection IDbCommand.Connection { get { return Connection; } set { Connection = (AdsConnection)value; } }
        IDbTransaction IDbCommand.Transaction { get { return Transaction; } set { Transaction = (AdsTransaction)value; } }
        IDataParameterCollection IDbCommand.Parameters { get { return Parameters; } }

        public void Cancel() { }
        public void Prepare() { }
        public void Dispose() { }
        public AdsParameter CreateParameter() { return new AdsParameter(); }
        IDbDataParameter IDbCommand.CreateParameter() { return CreateParameter(); }

        SqliteCommand Sqlite(string sql)
        {
            SqliteCommand c = new SqliteCommand(AdsSql.ToSqlite(sql), Connection.Inner, Transaction == null ? null : Transaction.Inner);
            // A date without time of day goes in as yyyy-MM-dd, as Advantage keeps a DATE, so that the code's
            // comparisons with 'yyyy-MM-dd' texts hold for it.
            foreach (IDataParameter p in Parameters)
                c.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value is DateTime d && d == d.Date ? d.ToString("yyyy-MM-dd") : p.Value ?? DBNull.Value));
            return c;
        }

        int NonQuery(string sql)
        {
            if (sql.Trim().Trim(';').Trim().Length == 0) return 0;
            using (SqliteCommand c = Sqlite(sql)) return c.ExecuteNonQuery();
        }

        public int ExecuteNonQuery()
        {
            string sql = CommandText;
            int n = 0;
            for (Match m = IfBlock.Match(sql); m.Success; m = IfBlock.Match(sql))
            {
                n += NonQuery(sql.Substring(0, m.Index));
                using (SqliteCommand c = Sqlite("SELECT CASE WHEN " + m.Groups[1].Value + " THEN 1 ELSE 0 END"))
                    if (Convert.ToInt32(c.ExecuteScalar()) == 1) n += NonQuery(m.Groups[2].Value);
                sql = sql.Substring(m.Index + m.Length);
            }
            return n + NonQuery(sql);
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand c = Sqlite(CommandText)) return c.ExecuteScalar();
        }

        public AdsDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }

        public AdsDataReader ExecuteReader(CommandBehavior behavior)
        {
            DataTable t = new DataTable();
            using (SqliteCommand c = Sqlite(CommandText))
            using (SqliteDataReader r = c.ExecuteReader())
            {
                // Advantage reads an INTEGER column as a 32-bit number and a TIME column as a time of day.
                for (int i = 0; i < r.FieldCount; i++) t.Columns.Add(t.Columns.Contains(r.GetName(i)) ? r.GetName(i) + i : r.GetName(i),
                    r.GetDataTypeName(i).ToUpperInvariant() == "INTEGER" ? typeof(int) : r.GetDataTypeName(i).ToUpperInvariant() == "TIME" ? typeof(TimeSpan) : r.GetFieldType(i));
                List<object[]> rows = new List<object[]>();
                List<int> untyped = new List<int>();
                for (int i = 0; i < r.FieldCount; i++) if (r.GetDataTypeName(i) == "") untyped.Add(i);
                while (r.Read())
                {
                    object[] values = new object[r.FieldCount];
                    // An empty string written to a DATE column (a blank date box) reads as an empty date, as on Advantage.
                    for (int i = 0; i < values.Length; i++)
                        try { values[i] = r.GetValue(i); } catch (FormatException) when (r.GetString(i) == "") { values[i] = DBNull.Value; }
                    for (int i = 0; i < values.Length; i++) if (t.Columns[i].DataType == typeof(TimeSpan) && values[i] is DateTime) values[i] = ((DateTime)values[i]).TimeOfDay;
                    rows.Add(values);
                }
                // A column with no declared type (sum(X) and the like) is typed by SQLite from its first row; Advantage
                // gives a sum of a money column as a decimal number, so one holding a fraction in any row reads as decimal.
                foreach (int i in untyped) if (rows.Exists(v => v[i] is double)) t.Columns[i].DataType = typeof(decimal);
                foreach (object[] values in rows) t.Rows.Add(values);
            }
            return new AdsDataReader(t, (behavior & CommandBehavior.CloseConnection) != 0 ? Connection : null);
        }

        IDataReader IDbCommand.ExecuteReader() { return ExecuteReader(); }
        IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior) { return ExecuteReader(behavior); }
    }

    // The rows are read in full when the command runs; the typed getters convert, as the Advantage types read.
    public class AdsDataReader : DbDataReader
    {
        readonly DataTableReader r;
        readonly AdsConnection closeWith;
        public AdsDataReader(DataTable table, AdsConnection closeWith) { r = table.CreateDataReader(); this.closeWith = closeWith; }

        public override void Close() { r.Close(); if (closeWith != null) closeWith.Close(); }
        public override bool Read() => r.Read();
        public override bool NextResult() => r.NextResult();
        public override int Depth => r.Depth;
        public override int FieldCount => r.FieldCount;
        public override bool HasRows => r.HasRows;
        public override bool IsClosed => r.IsClosed;
        public override int RecordsAffected => r.RecordsAffected;
        public override object this[int i] => r[i];
        public override object this[string name] => r[name];
        public override DataTable GetSchemaTable() => r.GetSchemaTable();
        public override IEnumerator GetEnumerator() => r.GetEnumerator();
        public override string GetName(int i) => r.GetName(i);
        public override int GetOrdinal(string name) => r.GetOrdinal(name);
        public override string GetDataTypeName(int i) => r.GetDataTypeName(i);
        public override Type GetFieldType(int i) => r.GetFieldType(i);
        public override object GetValue(int i) => r.GetValue(i);
        public override int GetValues(object[] values) => r.GetValues(values);
        public override bool IsDBNull(int i) => r.IsDBNull(i);
        public override string GetString(int i) => Convert.ToString(r.GetValue(i));
        public override bool GetBoolean(int i) => Convert.ToBoolean(r.GetValue(i));
        public override byte GetByte(int i) => Convert.ToByte(r.GetValue(i));
        public override char GetChar(int i) => Convert.ToChar(r.GetValue(i));
        public override short GetInt16(int i) => Convert.ToInt16(r.GetValue(i));
        public override int GetInt32(int i) => Convert.ToInt32(r.GetValue(i));
        public override long GetInt64(int i) => Convert.ToInt64(r.GetValue(i));
        public override float GetFloat(int i) => Convert.ToSingle(r.GetValue(i));
        public override double GetDouble(int i) => Convert.ToDouble(r.GetValue(i));
        public override decimal GetDecimal(int i) => Convert.ToDecimal(r.GetValue(i));
        public override DateTime GetDateTime(int i) => Convert.ToDateTime(r.GetValue(i));
        public override Guid GetGuid(int i) => r.GetGuid(i);
        public override long GetBytes(int i, long offset, byte[] buffer, int at, int length) => r.GetBytes(i, offset, buffer, at, length);
        public override long GetChars(int i, long offset, char[] buffer, int at, int length) => r.GetChars(i, offset, buffer, at, length);
    }

    public class AdsDataAdapter : DbDataAdapter
    {
        public AdsDataAdapter() { }
        public AdsDataAdapter(AdsCommand selectCommand) { ((IDbDataAdapter)this).SelectCommand = selectCommand; }
    }

    // Advantage SQL to SQLite, for what the code sends.
    static class AdsSql
    {
        const RegexOptions I = RegexOptions.IgnoreCase;
        static readonly Regex Top = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s+(\d+)(?:\s+START\s+AT\s+(\d+))?\s", I);
        static readonly Regex Cast = new Regex(@"\b(CONVERT|CAST)\s*\(", I);
        static readonly Regex DatePart = new Regex(@"\b(YEAR|MONTH)\s*\(", I);

        public static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"\bsystem\.(iota|tables|columns|indexes)\b", "system_$1", I);
            sql = Regex.Replace(sql, @"\bLASTAUTOINC\s*\(\s*\w+\s*\)", "last_insert_rowid()", I);
            // Advantage updates through a join (UPDATE W SET .. FROM T W JOIN U X ON ..); SQLite names the table and joins in FROM .. WHERE.
            sql = Regex.Replace(sql, @"^\s*UPDATE\s+(\w+)\s+SET\s+(.+?)\s+FROM\s+(\w+)\s+\1\s+JOIN\s+(\w+\s+\w+)\s+ON\s+(.+)$", m => "UPDATE " + m.Groups[3].Value + " AS " + m.Groups[1].Value
                + " SET " + m.Groups[2].Value + " FROM " + m.Groups[4].Value + " WHERE " + new Regex(@"\bWHERE\b", I).Replace(m.Groups[5].Value, "AND", 1), I | RegexOptions.Singleline);
            // .. or names the table and joins it in FROM (UPDATE T SET .. FROM T [A] INNER JOIN U X ON c [INNER JOIN ..] WHERE w, each
            // statement of a batch): SQLite aliases the target and takes the join to it into WHERE (FROM U X [INNER JOIN ..] WHERE c AND w).
            sql = Regex.Replace(sql, @"\bUPDATE\s+(\w+)\s+SET\s+([^;]+?)\s+FROM\s+\1(\s+(?!INNER\b)\w+)?\s+INNER\s+JOIN\s+(\w+\s+(?:AS\s+)?\w+)\s+ON\s+([^;]+?)(\s+INNER\s+JOIN\s[^;]+?)?\s+WHERE\b",
                m => "UPDATE " + m.Groups[1].Value + (m.Groups[3].Success ? " AS" + m.Groups[3].Value : "") + " SET " + m.Groups[2].Value + " FROM " + m.Groups[4].Value
                    + m.Groups[6].Value + " WHERE " + m.Groups[5].Value + " AND", I);
            // TIMESTAMPADD(SQL_TSI_DAY, n, x): the date n days from x.
            sql = Regex.Replace(sql, @"\bTIMESTAMPADD\s*\(\s*SQL_TSI_DAY\s*,\s*(-?\d+)\s*,\s*([^()]+?)\s*\)", "date($2, '$1 days')", I);
            // Advantage takes the table's name before a column it sets (UPDATE T SET T.C = ..); SQLite does not.
            sql = Regex.Replace(sql, @"^(\s*UPDATE\s+(\w+)\s+SET\s)(.*?)(?=\bWHERE\b|$)", m => m.Groups[1].Value + Regex.Replace(m.Groups[3].Value, @"\b" + m.Groups[2].Value + @"\.", "", I), I | RegexOptions.Singleline);
            // Advantage inserts from a bracketed select (INSERT INTO T (..) (SELECT .. UNION ALL ..)); SQLite takes the select bare.
            Match sub = Regex.Match(sql, @"^\s*INSERT\s+INTO\s+\w+\s*\([^()]*\)\s*(\()\s*SELECT\b", I);
            if (sub.Success)
            {
                int open = sub.Groups[1].Index, close = ScopeEnd(sql, open + 1);
                sql = sql.Substring(0, open) + sql.Substring(open + 1, close - open - 1) + (close < sql.Length ? sql.Substring(close + 1) : "");
            }
            // Advantage reads a number run into the next keyword ("DAY = 2where ...") as two tokens.
            sql = Regex.Replace(sql, @"(?<=[\s=(,]\d+(\.\d+)?)(?=(where|and|or|order|group)\b)", " ", I);
            MatchCollection casts = Cast.Matches(sql);
            for (int k = casts.Count - 1; k >= 0; k--)
            {
                Match m = casts[k];
                int open = m.Index + m.Length, close = ScopeEnd(sql, open);
                string inner = sql.Substring(open, close - open);
                int cut = m.Groups[1].Value.ToUpper() == "CONVERT" ? inner.LastIndexOf(',') : inner.ToUpper().LastIndexOf(" AS ");
                string type = cut < 0 ? "" : inner.Substring(cut + (inner[cut] == ',' ? 1 : 4)).Trim().ToUpper();
                if (!type.StartsWith("SQL_")) continue;
                string x = inner.Substring(0, cut);
                string to = type == "SQL_DATE" ? "date(" + x + ")" : type == "SQL_TIMESTAMP" ? "datetime(" + x + ")"
                    : "CAST(" + x + " AS " + (type == "SQL_INTEGER" ? "INTEGER" : type == "SQL_DOUBLE" || type == "SQL_NUMERIC" ? "REAL" : "TEXT") + ")";
                sql = sql.Substring(0, m.Index) + to + sql.Substring(close + 1);
            }
            // Advantage joins text with +, SQLite with ||: a + beside a quoted text joins.
            sql = Regex.Replace(sql, @"\+(?=\s*')|(?<='\s*)\+", "||");
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "ifnull(", I);
            sql = Regex.Replace(sql, @"\bCURDATE\s*\(\s*\)", "date('now')", I);
            sql = Regex.Replace(sql, @"\bNOW\s*\(\s*\)", "datetime('now', 'localtime')", I);
            // LEFT(x, n): the first n characters, SQLite's substr(x, 1, n).
            MatchCollection lefts = Regex.Matches(sql, @"\bLEFT\s*\(", I);
            for (int k = lefts.Count - 1; k >= 0; k--)
            {
                Match m = lefts[k];
                int open = m.Index + m.Length, close = ScopeEnd(sql, open), comma = sql.LastIndexOf(',', close);
                sql = sql.Substring(0, m.Index) + "substr(" + sql.Substring(open, comma - open) + ", 1," + sql.Substring(comma + 1);
            }
            MatchCollection parts = DatePart.Matches(sql);
            for (int k = parts.Count - 1; k >= 0; k--)
            {
                Match m = parts[k];
                int open = m.Index + m.Length, close = ScopeEnd(sql, open);
                sql = sql.Substring(0, m.Index) + "CAST(strftime('" + (m.Groups[1].Value.ToUpper() == "YEAR" ? "%Y" : "%m") + "', "
                    + sql.Substring(open, close - open) + ") AS INTEGER)" + sql.Substring(close + 1);
            }
            MatchCollection tops = Top.Matches(sql);
            for (int k = tops.Count - 1; k >= 0; k--)
            {
                Match m = tops[k];
                int from = m.Index + m.Length, end = ScopeEnd(sql, from);
                string limit = " LIMIT " + m.Groups[2].Value + (m.Groups[3].Success ? " OFFSET " + (int.Parse(m.Groups[3].Value) - 1) : "") + " ";
                sql = sql.Substring(0, m.Index) + "SELECT " + m.Groups[1].Value + sql.Substring(from, end - from) + limit + sql.Substring(end);
            }
            return sql;
        }

        // Where the statement or bracketed expression that starts at i ends: the closing bracket, a ';' or the end.
        static int ScopeEnd(string sql, int i)
        {
            bool quoted = false;
            for (int depth = 0; i < sql.Length; i++)
            {
                char ch = sql[i];
                if (ch == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (ch == '(') depth++;
                else if (ch == ')' && depth-- == 0) return i;
                else if (ch == ';' && depth == 0) return i;
            }
            return i;
        }
    }
}
