/*
 * Finds the rows that differ between one table in two databases on the same server, using SQL set
 * operations. Compare builds a SELECT for each database with a three-part name. It uses the given
 * columns, or * when none are given, and an optional WHERE filter. It runs (old EXCEPT new) UNION
 * ALL (new EXCEPT old), which returns the rows found on only one side. Each such row becomes a
 * line of "column = value" pairs. GetColumnsWithCollate adds a COLLATE clause to text columns
 * whose collation is not Latin1-based, so values from both databases compare under one collation.
 * A null result means no difference.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using RaltaZa.Helpers.Sql;

namespace RaltaZa.Blocks.DatabaseCompare
{
    public class TableExceptComparer : ITableExceptComparer
    {
        private readonly ISqlCommandManager m_SqlCommandManager;

        public TableExceptComparer(ISqlCommandManager sqlCommandManager)
        {
            m_SqlCommandManager = sqlCommandManager;
        }

        public DatabaseChangeDescription Compare(string sqlServer, string oldDatabase, string newDatabase, string schemaName, string tableName, string[] columns = null, string where = null)
        {
            var exceptResult = new StringBuilder();
            // The filter is appended to both queries. An empty or null filter leaves the trailing
            // placeholder blank.
            if (!String.IsNullOrEmpty(where)) where = "WHERE " + where;

            // Collations are looked up separately in the old and the new database, so each side is
            // collated according to its own column definitions.
            var columnNames = (columns == null) ? "*" : String.Join(", ", GetColumnsWithCollate(sqlServer, oldDatabase, tableName, columns));

            var firstQuery = String.Format("SELECT {0} from {1}.{2}.{3} {4}", columnNames, oldDatabase, schemaName,
                                           tableName, where);

            var newColumnNames = (columns == null)  
                ? "*" 
                : String.Join(", ", GetColumnsWithCollate(sqlServer, newDatabase, tableName, columns));

            var secondQuery = String.Format("SELECT {0} from {1}.{2}.{3} {4}",
                                            newColumnNames,
                                            newDatabase, schemaName, tableName, where);

            var query = String.Format("({0} EXCEPT {1}) UNION ALL ({1} EXCEPT {0})", firstQuery, secondQuery);

            // The connection opens on the old database, but both queries use database-qualified
            // names, so they reach both databases on the same server.
            using (var dbConnection = SqlConnectionManager.OpenConnection(sqlServer, oldDatabase))
            {
                var dbCommand = m_SqlCommandManager.Create(query, dbConnection);
                var reader = dbCommand.ExecuteReader();

                while (reader.Read())
                {
                    var keyVal = new List<string>();
                    // Example output line: "Id = 5, Name = abc". A row present in both databases
                    // with identical values produces no line.
                    for (int i = 0; i < reader.FieldCount; i++)
                        keyVal.Add(reader.GetName(i) + " = " + reader[i]);

                    exceptResult.AppendLine(String.Join(", ", keyVal));
                }
            }
            if (exceptResult.Length == 0)
                return null;
                
            return new DatabaseChangeDescription(tableName, exceptResult.ToString());
        }

        private string[] GetColumnsWithCollate(string sqlServer, string database, string tableName, string[] columns)
        {
            var query = @"
                SELECT cols.name
                FROM sys.all_columns cols INNER JOIN sys.all_objects objs ON cols.OBJECT_ID = objs.OBJECT_ID
                WHERE objs.name = @tableName AND collation_name IS NOT NULL AND collation_name NOT LIKE 'Latin1_%'";

            var nonLatinColumns = new HashSet<string>();
            using (var dbConnection = SqlConnectionManager.OpenConnection(sqlServer, database))
            {
                var dbCommand = m_SqlCommandManager.Create(query, dbConnection);
                var tableNameParameter = dbCommand.CreateParameter();
                tableNameParameter.ParameterName = "@tableName";
                // Brackets are stripped so a quoted name such as "[COLUMNS]" matches the plain
                // name "COLUMNS" in sys.all_objects.
                tableNameParameter.Value = (tableName ?? String.Empty).Trim('[', ']');
                dbCommand.Parameters.Add(tableNameParameter);
                var reader = dbCommand.ExecuteReader();

                while (reader.Read())
                    nonLatinColumns.Add(reader[0].ToString().ToLower());
            }

            var collatedColumns = new List<string>();
            foreach (var column in columns)
            {
                if (nonLatinColumns.Contains(column.ToLower()))
                    collatedColumns.Add(String.Format("{0} COLLATE {1} AS {0}", column, "SQL_Latin1_General_CP1_CS_AS"));
                else
                    collatedColumns.Add(column);
            }
            
            return collatedColumns.ToArray();
        }
    }
}
