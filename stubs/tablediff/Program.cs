// Stand-in for SQL Server's tablediff.exe: reads the source and the destination table over SqlClient, matches their rows on the
// primary key and, with -f, writes the T-SQL that makes the destination like the source.
// Usage: tablediff -sourceserver S -sourcedatabase D -sourcetable T -destinationserver S -destinationdatabase D -destinationtable T [-f file]
// Exit code: 0 the tables are the same, 2 they differ, 1 error. Server "." is the appSetting LocalServer.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TableDiff
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // Every switch is read as a name followed by a value, so tablediff's switches that
                // take no value, such as -q, are not supported here.
                for (int i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
                string[] keys, columns;
                var source = Read(options["sourceserver"], options["sourcedatabase"], options["sourcetable"], out keys, out columns);
                var destination = Read(options["destinationserver"], options["destinationdatabase"], options["destinationtable"], out keys, out columns);
                var table = "[dbo].[" + options["destinationtable"] + "]";
                var fix = new List<string>();
                foreach (var row in source)
                {
                    Dictionary<string, object> old;
                    if (!destination.TryGetValue(row.Key, out old))
                        fix.Add(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, string.Join(",", columns.Select(c => "[" + c + "]")), string.Join(",", columns.Select(c => Literal(row.Value[c])))));
                    else if (columns.Any(c => Literal(old[c]) != Literal(row.Value[c])))
                        fix.Add(string.Format("UPDATE {0} SET {1} WHERE {2}", table, string.Join(",", columns.Where(c => Literal(old[c]) != Literal(row.Value[c])).Select(c => "[" + c + "]=" + Literal(row.Value[c]))), Where(keys, row.Value)));
                }
                fix.AddRange(destination.Where(row => !source.ContainsKey(row.Key)).Select(row => string.Format("DELETE FROM {0} WHERE {1}", table, Where(keys, row.Value))));
                Console.WriteLine(fix.Count == 0 ? "The requested operation was successfully completed." : string.Format("{0} differences found.", fix.Count));
                string file;
                if (fix.Count > 0 && options.TryGetValue("f", out file))
                {
                    File.WriteAllLines(file, new[] { "-- Host: " + options["destinationserver"], "-- Database: [" + options["destinationdatabase"] + "]", "-- Table: " + table }.Concat(fix));
                }
                return fix.Count == 0 ? 0 : 2;
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
                return 1;
            }
        }

        private static Dictionary<string, Dictionary<string, object>> Read(string server, string database, string table, out string[] keys, out string[] columns)
        {
            // Logs in with fixed SQL credentials whatever the switches say, whereas tablediff uses
            // Windows authentication unless -sourceuser or -destinationuser is given.
            var connectionString = new SqlConnectionStringBuilder { DataSource = server == "." ? ConfigurationManager.AppSettings["LocalServer"] : server, InitialCatalog = database, UserID = "tablediff", Password = "tablediff" };
            using (var connection = new SqlConnection(connectionString.ConnectionString))
            {
                connection.Open();
                var keyList = new List<string>();
                // Takes every column listed in KEY_COLUMN_USAGE for this table name, in any schema
                // and for any constraint, foreign keys included, where tablediff picks a single
                // primary, identity, rowguid or unique key.
                var keyCommand = new SqlCommand("SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE TABLE_NAME = @table", connection);
                keyCommand.Parameters.AddWithValue("@table", table);
                using (var reader = keyCommand.ExecuteReader())
                    while (reader.Read()) keyList.Add(reader.GetString(0));
                if (keyList.Count == 0) throw new InvalidOperationException(string.Format("The table [{0}].[dbo].[{1}] does not have a primary key, identity, rowguid or unique key column.", database, table));
                keys = keyList.ToArray();
                var rows = new Dictionary<string, Dictionary<string, object>>();
                using (var reader = new SqlCommand("SELECT * FROM [" + table + "]", connection).ExecuteReader())
                {
                    columns = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
                    while (reader.Read())
                    {
                        var row = columns.Select((c, i) => new { c, v = reader[i] }).ToDictionary(x => x.c, x => x.v);
                        rows[string.Join("|", keyList.Select(k => Literal(row[k])))] = row;
                    }
                }
                return rows;
            }
        }

        private static string Where(string[] keys, Dictionary<string, object> row)
        {
            return string.Join(" AND ", keys.Select(k => "[" + k + "] = " + Literal(row[k])));
        }

        private static string Literal(object value)
        {
            if (value == null || value is DBNull) return "NULL";
            if (value is string) return "N'" + ((string)value).Replace("'", "''") + "'";
            if (value is DateTime) return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            if (value is byte[]) return "0x" + BitConverter.ToString((byte[])value).Replace("-", "");
            if (value is bool) return (bool)value ? "1" : "0";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
