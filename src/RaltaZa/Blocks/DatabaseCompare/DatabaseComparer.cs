/*
 * Compares two databases on the same SQL Server and returns a list of change descriptions. Compare
 * first reads the user table names of both databases. It records tables that exist only in the old
 * database as deleted and tables that exist only in the new one as created. It then asks
 * ITableComparer to compare each table found in both. A failure in any table comparison is logged
 * and ends the whole comparison.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RaltaZa.Helpers.Sql;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.DatabaseCompare
{
    public class DatabaseComparer : IDatabaseComparer
    {
        private readonly ITableComparer m_TableComparer;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ISqlCommandManager m_SqlCommandManager;

        public DatabaseComparer(ITableComparer tableComparer, IRaltaZaLogger logger, ISqlCommandManager sqlCommandManager)
        {
            m_TableComparer = tableComparer;
            m_Logger = logger;
            m_SqlCommandManager = sqlCommandManager;
        }

        /// <summary>
        /// Worked example: old tables {A, B} and new tables {B, C} give "Table Deleted: A" and
        /// "Table Created: C", and then only B goes to the table comparer. The result is empty when
        /// nothing differs.
        /// </summary>
        public DatabaseChangeDescription[] Compare(string sqlServer, string oldDatabase, string newDatabase)
        {
            List<DatabaseChangeDescription> changes = new List<DatabaseChangeDescription>();

            HashSet<string> oldTableNames = new HashSet<string>(GetTables(sqlServer, oldDatabase));
            HashSet<string> newTableNames = new HashSet<string>(GetTables(sqlServer, newDatabase));

            // This must run before the loop below, because it removes deleted names from
            // oldTableNames, which leaves that set holding only tables present in both databases.
            GetDeletedTables(changes, oldTableNames, newTableNames);

            GetNewTables(changes, oldTableNames, newTableNames);

            int i = 0;

            // oldTableNames now holds only the shared tables. The counter in the log message
            // counts against that reduced total.
            foreach (string tableName in oldTableNames)
            {
                m_Logger.Info("Compare table {0} [{1}/{2}]", tableName, ++i, oldTableNames.Count);

                try
                {
                    DatabaseChangeDescription tableChanges = m_TableComparer.Compare(sqlServer, oldDatabase, newDatabase, tableName);

                    // A null from the table comparer means no data differences, so nothing is
                    // added for that table.
                    if (tableChanges != null)
                    {
                        changes.Add(tableChanges);
                    }
                }
                catch (Exception ex)
                {
                    // The full exception is only logged here. The exception thrown instead carries
                    // a generic message and does not wrap the original.
                    m_Logger.ErrorFormat(ex.ToString());
                    throw new RaltaZaFailedException("Error in table comparer");
                }
            }

            return changes.ToArray();
        }

        /// <summary>
        /// The loop runs over an array copy because removing from a HashSet while enumerating it
        /// would throw InvalidOperationException. Titles have the form "Table Deleted: name" and
        /// the change text is empty.
        /// </summary>
        private static void GetDeletedTables(List<DatabaseChangeDescription> changes, HashSet<string> oldTableNames, HashSet<string> newTableNames)
        {
            string[] items = oldTableNames.ToArray();

            foreach (string next in items)
            {
                if (!newTableNames.Contains(next))
                {
                    changes.Add(new DatabaseChangeDescription("Table Deleted: " + next, string.Empty));

                    oldTableNames.Remove(next);
                }
            }
        }

        /// <summary>
        /// Mirrors GetDeletedTables for tables that exist only in the new database. The names it
        /// removes from newTableNames are not used again in Compare.
        /// </summary>
        private static void GetNewTables(List<DatabaseChangeDescription> changes, HashSet<string> oldTableNames, HashSet<string> newTableNames)
        {
            string[] items = newTableNames.ToArray();

            foreach (string next in items)
            {
                if (!oldTableNames.Contains(next))
                {
                    changes.Add(new DatabaseChangeDescription("Table Created: " + next, string.Empty));

                    newTableNames.Remove(next);
                }
            }
        }

        /// <summary>
        /// Opens a connection to the given database and returns the bare table names, without
        /// schema, in the order the reader yields them.
        /// </summary>
        private string[] GetTables(string sqlServer, string database)
        {
            List<string> result = new List<string>();

            using (var conn = SqlConnectionManager.OpenConnection(sqlServer, database))
            {
                // Query: Get only non-system tables.
                const string sqlGetTables = @"
                   SELECT T.name
                    FROM  sys.tables AS T
                    INNER JOIN sys.schemas AS S ON S.schema_id = T.schema_id
                    LEFT JOIN sys.extended_properties AS EP ON EP.major_id = T.[object_id] AND EP.class_desc = 'OBJECT_OR_COLUMN' AND EP.[name] = 'microsoft_database_tools_support'
                    WHERE EP.major_id IS NULL
                    AND T.schema_id = 1
                    AND T.is_ms_shipped = 0";

                // The LEFT JOIN combined with "EP.major_id IS NULL" keeps only tables that have no
                // microsoft_database_tools_support extended property. In addition, only schema_id
                // 1 and tables that are not ms_shipped are returned.
                IDbCommand cmd = m_SqlCommandManager.Create(sqlGetTables, conn);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string tableName = (string)reader[0];
                        result.Add(tableName);
                    }
                }
            }

            return result.ToArray();
        }
    }
}
