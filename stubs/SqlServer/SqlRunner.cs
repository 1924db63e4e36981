// Stand-in for SQL Server: runs a batch on the session's SQLite database and writes result sets, row counts and errors.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    internal class SqlRunner : IDisposable
    {
        private readonly SqliteDatabases m_Databases;
        private readonly SqliteConnection m_Connection;
        private readonly HashSet<string> m_Attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public SqlRunner(SqliteDatabases databases, string database)
        {
            m_Databases = databases;
            Database = database;
            m_Connection = new SqliteConnection("Data Source=" + databases.PathOf(database));
            m_Connection.Open();
            Catalog.AddFunctions(m_Connection);
        }

        public string Database { get; private set; }

        public void Run(string tsql, IDictionary<string, object> parameters, bool inProcedure, TdsWriter reply)
        {
            Console.WriteLine("[{0}] {1}{2}", Database, tsql, string.Concat(parameters.Select(p => string.Format(" {0}={1}", p.Key, p.Value is byte[] ? "<" + ((byte[])p.Value).Length + " bytes>" : p.Value))));
            int status = 0;
            try
            {
                tsql = Branch(Catalog.Rewrite(tsql, Database, m_Databases, Attach), parameters);
                var command = m_Connection.CreateCommand();
                command.CommandText = TSql.Rewrite(ServerStatements(tsql), Database, Attach);
                foreach (var parameter in parameters)
                {
                    command.Parameters.AddWithValue(parameter.Key, ToSqlite(parameter.Value));
                }
                using (var reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount > 0)
                        {
                            WriteResultSet(reader, inProcedure, reply);
                        }
                    }
                    while (reader.NextResult());
                    if (reader.RecordsAffected >= 0)
                    {
                        reply.Done(0x11, 0xC3, reader.RecordsAffected, inProcedure);
                    }
                }
            }
            catch (Exception ex) when (ex is SqliteException || ex is InvalidOperationException || ex is FormatException || ex is InvalidCastException)
            {
                var keyViolation = Catalog.KeyViolation(m_Connection, ex as SqliteException);
                // A key violation is reported as 2627, the number SQL Server gives for a primary
                // key or unique constraint. Any other error is reported as 50000 plus the SQLite
                // error code, or as plain 50000, rather than as SQL Server's own message number
                // for that error.
                reply.Error(keyViolation != null ? 2627 : ex is SqliteException ? 50000 + ((SqliteException)ex).SqliteErrorCode : 50000, keyViolation ?? ex.Message);
                status = 0x02;
            }
            if (inProcedure)
            {
                reply.ProcedureEnd(status);
            }
            else
            {
                reply.Done(status, 0, 0, false);
            }
        }

        /// <summary>IF [NOT] EXISTS (query) BEGIN a END [ELSE BEGIN b END]: the query is asked first and the batch is the branch it picks.</summary>
        private string Branch(string tsql, IDictionary<string, object> parameters)
        {
            // Only a batch that is wholly one IF [NOT] EXISTS statement is split here. SQL Server
            // runs IF, WHILE and other control flow anywhere in a batch, but here such text goes
            // on to SQLite as written.
            var statement = Regex.Match(tsql, @"^\s*IF\s+(NOT\s+)?EXISTS\s*(\(.*?\))\s*BEGIN\b(.*?)\bEND\s*(?:ELSE\s+BEGIN\b(.*)\bEND)?\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!statement.Success) return tsql;
            var command = m_Connection.CreateCommand();
            command.CommandText = "SELECT EXISTS " + TSql.Rewrite(statement.Groups[2].Value, Database, Attach);
            foreach (var parameter in parameters)
            {
                command.Parameters.AddWithValue(parameter.Key, ToSqlite(parameter.Value));
            }
            var branch = (Convert.ToInt64(command.ExecuteScalar()) == 1) != statement.Groups[1].Success ? statement.Groups[3] : statement.Groups[4];
            return branch.Success ? branch.Value : "SELECT 1 WHERE 0";
        }

        private void WriteResultSet(SqliteDataReader reader, bool inProcedure, TdsWriter reply)
        {
            var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
            var declared = new string[names.Length];
            var rows = new List<object[]>();
            while (reader.Read())
            {
                if (rows.Count == 0)
                {
                    for (int i = 0; i < names.Length; i++) declared[i] = reader.GetDataTypeName(i).ToUpperInvariant();
                }
                var row = new object[names.Length];
                reader.GetValues(row);
                rows.Add(row);
            }
            // Each column's type is chosen from SQLite's declared type name, or else from the
            // values read. A result can therefore carry a different type from the one SQL Server
            // would send for the same column.
            var types = Enumerable.Range(0, names.Length).Select(i => TypeOf(declared[i], rows.Select(r => r[i]).Where(v => !(v is DBNull)).ToList())).ToArray();
            reply.ColumnMetadata(names, types);
            foreach (var row in rows)
            {
                for (int i = 0; i < row.Length; i++)
                {
                    if (types[i] == 'd' && row[i] is string) row[i] = DateTime.Parse((string)row[i], CultureInfo.InvariantCulture);
                }
                reply.Row(row, types);
            }
            reply.Done(0x11, 0xC1, rows.Count, inProcedure);
        }

        private static char TypeOf(string declared, List<object> values)
        {
            declared = declared ?? "";
            if (declared.Contains("BIGINT")) return 'l';
            if (declared == "INT" || declared == "SMALLINT" || declared == "TINYINT") return 'i';
            if (declared == "BIT") return 'b';
            if (declared.Contains("FLOAT") || declared == "REAL" || declared.Contains("DECIMAL") || declared.Contains("NUMERIC") || declared.Contains("MONEY")) return 'f';
            if (declared.Contains("DATE")) return 'd';
            if (declared.Contains("IMAGE") || declared.Contains("BINARY") || declared == "BLOB") return 'x';
            if (declared.Contains("CHAR") || declared.Contains("TEXT")) return 's';
            if (values.Count > 0 && values.All(v => v is long)) return values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 'i' : 'l';
            if (values.Count > 0 && values.All(v => v is double || v is long)) return 'f';
            if (values.Count > 0 && values.All(v => v is byte[])) return 'x';
            return 's';
        }

        private static object ToSqlite(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            if (value is decimal) return (double)(decimal)value;
            if (value is Guid) return value.ToString();
            return value;
        }

        /// <summary>Server-level statements: the databases are the data folder's files; logins are not checked, so each is a sysadmin.</summary>
        private string ServerStatements(string tsql)
        {
            var names = m_Databases.Names().Select(n => "SELECT '" + n + "' AS name");
            tsql = Regex.Replace(tsql, @"\bsys\.databases\b", "(" + (names.Any() ? string.Join(" UNION ALL ", names) : "SELECT NULL AS name WHERE 0") + ")", RegexOptions.IgnoreCase);
            tsql = Regex.Replace(tsql, @"\bIS_SRVROLEMEMBER\s*\([^)]*\)", "1", RegexOptions.IgnoreCase);
            // ALTER DATABASE is dropped and has no effect, where SQL Server would change the
            // database.
            tsql = Regex.Replace(tsql, @"^\s*ALTER\s+DATABASE\s+[^;]*;?", "SELECT 1 WHERE 0;", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            return Regex.Replace(tsql, @"^\s*DROP\s+DATABASE\s+\[?([^\];\s]+)\]?\s*;?", m =>
            {
                m_Databases.Drop(m.Groups[1].Value);
                return "SELECT 1 WHERE 0;";
            }, RegexOptions.IgnoreCase | RegexOptions.Multiline);
        }

        private void Attach(string database)
        {
            if (m_Attached.Add(database))
            {
                var command = m_Connection.CreateCommand();
                command.CommandText = "ATTACH DATABASE @path AS \"" + database + "\"";
                command.Parameters.AddWithValue("@path", m_Databases.PathOf(database));
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            m_Connection.Dispose();
        }
    }
}
