// Stand-in for SQL Server: rewrites the T-SQL forms the project sends into SQLite's dialect.
using System;
using System.Text.RegularExpressions;

namespace SqlServer
{
    internal static class TSql
    {
        private const string Name = @"(?:\[[^\]]+\]|[A-Za-z_]\w*)";

        /// <summary>attach is called with each other database named as [Db].[dbo].[Table]; it is then reached as "Db".Table.</summary>
        public static string Rewrite(string sql, string database, Action<string> attach)
        {
            // Only the forms handled below are translated. Any other T-SQL syntax is passed to
            // SQLite as written and fails there if SQLite does not accept it.
            sql = Regex.Replace(sql, @"(?<![\w.\]])(" + Name + @")\.(" + Name + @")?\.(" + Name + ")", m =>
            {
                string db = m.Groups[1].Value.Trim('[', ']');
                if (db.Equals(database, StringComparison.OrdinalIgnoreCase) || attach == null) return m.Groups[3].Value;
                attach(db);
                return "\"" + db + "\"." + m.Groups[3].Value;
            });
            sql = Regex.Replace(sql, @"(?<![\w.\]])\[?dbo\]?\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\[([^\]]+)\]", "\"$1\"");
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)\s*-\s*(\d+)", "datetime('now','localtime','-$1 days')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\b(DATALENGTH|LEN)\s*\(", "length(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "ifnull(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\(\s*MAX\s*\)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bIDENTITY\s*\(\s*1\s*,\s*1\s*\)\s*PRIMARY KEY", "PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bINT\s+PRIMARY KEY AUTOINCREMENT", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^(\s*DELETE)\s+(?!FROM\b)", "$1 FROM ", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            var top = Regex.Match(sql, @"\bSELECT\s+(DISTINCT\s+)?TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "SELECT " + top.Groups[1].Value).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
            }
            return sql;
        }
    }
}
