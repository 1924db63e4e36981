// Stand-in for SQL Server: database files attached and detached, the catalog views (sys.*, INFORMATION_SCHEMA.*), OBJECTPROPERTY and the
// key-violation error (2627) computed from SQLite's own catalog, and the T-SQL forms around them (BEGIN..END, (a EXCEPT b) UNION ALL (..), 'a' + b).
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// Translates T-SQL meant for SQL Server into SQLite. CREATE DATABASE ... FOR ATTACH makes a
    /// symbolic link at the database's path, and sp_detach_db removes it. The sys and
    /// INFORMATION_SCHEMA views become subqueries over SQLite's own catalog. Unlike SQL Server,
    /// OBJECT_ID returns the name it is given rather than an integer id. OBJECTPROPERTY answers
    /// only IsPrimaryKey, giving 1 for names that start with PK_, and gives 0 for any other
    /// property. sys.objects lists tables only, sys.schemas holds only dbo, sys.extended_properties
    /// is always empty, and NUMERIC_PRECISION is always null.
    /// </summary>
    internal static class Catalog
    {
        private const string Name = @"(?:\[[^\]]+\]|[A-Za-z_]\w*)";
        private const string Columns = "SELECT m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.dflt_value AS COLUMN_DEFAULT, CASE WHEN p.\"notnull\" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, " +
            "lower(trim(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END)) AS DATA_TYPE, " +
            "CASE WHEN instr(p.type, '(') > 0 THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS INTEGER) END AS CHARACTER_MAXIMUM_LENGTH, " +
            "NULL AS NUMERIC_PRECISION, NULL AS NUMERIC_PRECISION_RADIX, p.cid + 1 AS ORDINAL_POSITION, 'PK_' || m.name AS CONSTRAINT_NAME, p.pk AS pk, m.rootpage AS object_id, NULL AS collation_name " +
            "FROM {0}.sqlite_master m, pragma_table_info(m.name, '{1}') p WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%'";

        /// <summary>OBJECT_ID names an object by its name; the primary key of table T is the constraint PK_T (as INFORMATION_SCHEMA.KEY_COLUMN_USAGE lists it).</summary>
        public static void AddFunctions(SqliteConnection connection)
        {
            connection.CreateFunction("OBJECT_ID", (string name) => name);
            connection.CreateFunction("OBJECTPROPERTY", (string id, string property) =>
                property.Equals("IsPrimaryKey", StringComparison.OrdinalIgnoreCase) && id != null && id.StartsWith("PK_") ? 1 : 0);
        }

        /// <summary>SQLite's "UNIQUE constraint failed: T.a, T.b" as SQL Server's error 2627 words it, naming the constraint on those columns
        /// that T's CREATE TABLE names (else PK_T for the primary key, as KEY_COLUMN_USAGE lists it, or UQ_T); null for any other error.</summary>
        public static string KeyViolation(SqliteConnection connection, SqliteException error)
        {
            var failed = error == null ? Match.Empty : Regex.Match(error.Message, @"UNIQUE constraint failed: (\w+)\.\w+(?:, \w+\.\w+)*");
            if (!failed.Success) return null;
            var table = failed.Groups[1].Value;
            var columns = string.Join(",", Regex.Matches(failed.Value, @"\.(\w+)").Select(m => m.Groups[1].Value));
            var command = connection.CreateCommand();
            command.CommandText = "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @table";
            command.Parameters.AddWithValue("@table", table);
            var named = Regex.Matches(command.ExecuteScalar() as string ?? "", @"\bCONSTRAINT\s+""?(\w+)""?\s+(PRIMARY\s+KEY|UNIQUE)\s*(?:NON)?(?:CLUSTERED)?\s*\(([^)]*)\)", RegexOptions.IgnoreCase)
                .FirstOrDefault(m => string.Equals(Regex.Replace(m.Groups[3].Value, @"[\s""]|\b(?:ASC|DESC)\b", ""), columns, StringComparison.OrdinalIgnoreCase));
            var primary = named != null ? named.Groups[2].Value.StartsWith("P", StringComparison.OrdinalIgnoreCase) : error.SqliteExtendedErrorCode == 1555; // SQLITE_CONSTRAINT_PRIMARYKEY
            var name = named != null ? named.Groups[1].Value : (primary ? "PK_" : "UQ_") + table;
            return string.Format("Violation of {0} constraint '{1}'. Cannot insert duplicate key in object 'dbo.{2}'.", primary ? "PRIMARY KEY" : "UNIQUE KEY", name, table);
        }

        public static string Rewrite(string sql, string database, SqliteDatabases databases, Action<string> attach)
        {
            var statement = Regex.Match(sql, @"^\s*CREATE\s+DATABASE\s+\[?([^\]\s]+)\]?\s+ON\s*\(\s*FILENAME\s*=\s*N?'([^']+)'.*\bFOR\s+ATTACH\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (statement.Success)
            {
                var link = databases.PathOf(statement.Groups[1].Value);
                if (File.Exists(link)) throw new InvalidOperationException(string.Format("Database '{0}' already exists. Choose a different database name.", statement.Groups[1].Value));
                if (!File.Exists(statement.Groups[2].Value)) throw new InvalidOperationException(string.Format("Unable to open the physical file \"{0}\".", statement.Groups[2].Value));
                File.CreateSymbolicLink(link, Path.GetFullPath(statement.Groups[2].Value));
                return "SELECT 1 WHERE 0";
            }
            statement = Regex.Match(sql, @"^\s*(?:EXEC(?:UTE)?\s+)?(?:\[?master\]?\.\[?dbo\]?\.)?sp_detach_db\s+(?:@dbname\s*=\s*)?N?'([^']+)'\s*;?\s*$", RegexOptions.IgnoreCase);
            if (statement.Success)
            {
                var link = databases.PathOf(statement.Groups[1].Value);
                if (new FileInfo(link).LinkTarget == null) throw new InvalidOperationException(string.Format("The database '{0}' does not exist. Supply a valid database name.", statement.Groups[1].Value));
                SqliteConnection.ClearAllPools();
                File.Delete(link);
                return "SELECT 1 WHERE 0";
            }

            sql = Regex.Replace(sql, @"^\s*BEGIN\b(?!\s+TRAN)(.*)\bEND\s*;?\s*$", "$1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            sql = Regex.Replace(sql, @"^\s*\((?=\s*SELECT\b)", "SELECT * FROM (", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\)\s*(UNION\s+ALL|UNION|EXCEPT|INTERSECT)\s*\((?=\s*SELECT\b)", ") $1 SELECT * FROM (", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"('(?:[^']|'')*')\s*\+", "$1 ||");
            sql = Regex.Replace(sql, @"\+\s*('(?:[^']|'')*')", "|| $1");
            return Regex.Replace(sql, @"(?<![\w.\]""])(?:(" + Name + @")\.)?\[?(sys|INFORMATION_SCHEMA)\]?\.\[?(\w+)\]?", m =>
            {
                var db = m.Groups[1].Success ? m.Groups[1].Value.Trim('[', ']') : database;
                var schema = db.Equals(database, StringComparison.OrdinalIgnoreCase) ? "main" : db;
                var view = View(m.Groups[2].Value + "." + m.Groups[3].Value, schema, databases);
                if (view == null) return m.Value;
                if (schema != "main") attach(db);
                return "(" + view + ")";
            }, RegexOptions.IgnoreCase);
        }

        private static string View(string name, string schema, SqliteDatabases databases)
        {
            var columns = string.Format(Columns, "\"" + schema + "\"", schema);
            switch (name.ToLowerInvariant())
            {
                case "information_schema.columns":
                    return columns;
                case "information_schema.key_column_usage":
                    return "SELECT * FROM (" + columns + ") WHERE pk > 0";
                case "sys.columns":
                case "sys.all_columns":
                    return "SELECT COLUMN_NAME AS name, object_id, collation_name FROM (" + columns + ")";
                case "sys.tables":
                case "sys.objects":
                case "sys.all_objects":
                    return "SELECT name, rootpage AS object_id, 1 AS schema_id, 0 AS is_ms_shipped FROM \"" + schema + "\".sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'";
                case "sys.schemas":
                    return "SELECT 1 AS schema_id, 'dbo' AS name";
                case "sys.extended_properties":
                    return "SELECT NULL AS major_id, NULL AS class_desc, NULL AS name WHERE 0";
                case "sys.master_files":
                    return "SELECT 'master' AS name, 1 AS file_id, '" + Path.Combine(Path.GetDirectoryName(databases.PathOf("master")), "master.mdf").Replace("'", "''") + "' AS physical_name";
                default:
                    return null;
            }
        }
    }
}
