/*
 * Decides how the same table in two databases on one server differs. It returns null when no
 * difference is found. The schema is compared first, and a schema difference is returned as the
 * result. When the schemas match, the row counts and the presence of a unique key in both
 * databases choose the data comparison. With equal counts and unique keys on both sides, the diff
 * comparer is used directly. Otherwise a set-based EXCEPT comparison runs first, and when it finds
 * differences and keys exist, the result is replaced by the diff comparer's result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using RaltaZa.Helpers.Sql;

namespace RaltaZa.Blocks.DatabaseCompare
{
    public class TableComparer : ITableComparer
    {
        private readonly ITableSchemaComparer m_TableSchemaComparer;
        private readonly ITableDiffComparer m_TableDiffComparer;
        private readonly ITableExceptComparer m_TableExceptComparer;
        private readonly ISqlCommandManager m_SqlCommandManager;

        public TableComparer(ITableSchemaComparer tableSchemaComparer, ITableDiffComparer tableDiffComparer, ITableExceptComparer tableExceptComparer, ISqlCommandManager sqlCommandManager)
        {
            m_TableSchemaComparer = tableSchemaComparer;
            m_TableDiffComparer = tableDiffComparer;
            m_TableExceptComparer = tableExceptComparer;
            m_SqlCommandManager = sqlCommandManager;
        }

        public DatabaseChangeDescription Compare(string sqlServer, string oldDatabase, string newDatabase, string tableName)
        {
            var compareTables = m_TableSchemaComparer.Compare(sqlServer, oldDatabase, newDatabase, tableName);
            if (compareTables == null)
            {
                // Each count opens its own connection, so each table is counted against its own
                // database.
                var isEqualRowsCount = GetRowsCount(sqlServer, oldDatabase, tableName) ==
                                       GetRowsCount(sqlServer, newDatabase, tableName);
                var hasUniqeColumn = TableHasUniqueColumn(sqlServer, oldDatabase, tableName) &&
                                     TableHasUniqueColumn(sqlServer, newDatabase, tableName);

                // Example: 10 rows in each and a primary key in both goes straight to the diff
                // comparer. 10 against 11 rows with a key goes to EXCEPT first; if EXCEPT finds
                // rows, the diff comparer's result replaces its output.
                if (isEqualRowsCount && hasUniqeColumn)
                {
                    compareTables = m_TableDiffComparer.Compare(sqlServer, oldDatabase, newDatabase, tableName);
                }
                else
                {
                    // The column list comes from the old database only and is used for both sides
                    // of the EXCEPT.
                    var columns = GetTableColumnsForCompare(sqlServer, oldDatabase, tableName);
                    compareTables = m_TableExceptComparer.Compare(sqlServer, oldDatabase, newDatabase, "dbo", tableName, columns);
                    if (compareTables != null && hasUniqeColumn)
                        compareTables = m_TableDiffComparer.Compare(sqlServer, oldDatabase, newDatabase, tableName);
                }
            }
            return compareTables;
        }

        /// <summary>
        /// Returns one select expression per column of the named table. Image and ntext columns are
        /// replaced by DATALENGTH(column), because SQL Server cannot compare those types in an
        /// EXCEPT. The filter is on TABLE_NAME alone, so tables of the same name in other schemas
        /// add their columns too.
        /// </summary>
        private string[] GetTableColumnsForCompare(string sqlServer, string database, string tableName)
        {
            var resultList = new List<string>();
            var query = @"
                SELECT
                CASE 
	                WHEN DATA_TYPE = 'image' THEN 'DATALENGTH(' + COLUMN_NAME + ')'
                    WHEN DATA_TYPE = 'ntext' THEN 'DATALENGTH(' + COLUMN_NAME + ')'
                    ELSE COLUMN_NAME
                END
                FROM INFORMATION_SCHEMA.COLUMNS
                WHERE TABLE_NAME = @tableName";

            using (var dbConnection = SqlConnectionManager.OpenConnection(sqlServer, database))
            {
                var dbCommand = m_SqlCommandManager.Create(query, dbConnection);
                var tableNameParameter = dbCommand.CreateParameter();
                tableNameParameter.ParameterName = "@tableName";
                tableNameParameter.Value = tableName ?? String.Empty;
                dbCommand.Parameters.Add(tableNameParameter);
                var reader = dbCommand.ExecuteReader();

                while (reader.Read())
                {
                    // The query selects a single column, so FieldCount is 1 and each row adds one
                    // entry.
                    for (int i = 0; i < reader.FieldCount; i++)
                        resultList.Add(reader[0].ToString());
                }
            }

            return resultList.ToArray();
        }

        private int GetRowsCount(string sqlServer, string database, string tableName)
        {
            var query = String.Format("SELECT COUNT(*) FROM {0}", tableName);

            using (var dbConnection = SqlConnectionManager.OpenConnection(sqlServer, database))
            {
                var dbCommand = m_SqlCommandManager.Create(query, dbConnection);
                return Convert.ToInt32(dbCommand.ExecuteScalar());
            }
        }

        /// <summary>
        /// True when INFORMATION_SCHEMA.KEY_COLUMN_USAGE has at least one row for the table that
        /// meets one of the conditions. The table must have an identity or ROWGUIDCOL column, or
        /// the constraint must be a primary key or unique constraint. A table with an identity
        /// column but no key constraint has no rows in that view and so returns false.
        /// </summary>
        private bool TableHasUniqueColumn(string sqlServer, string database, string tableName)
        {
                var query = @"SELECT COUNT(*)
                FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE
                WHERE TABLE_NAME = @tableName AND
                (
                    OBJECTPROPERTY(OBJECT_ID(TABLE_NAME), 'TableHasIdentity') = 1 OR
                    OBJECTPROPERTY(OBJECT_ID(TABLE_NAME), 'TableHasRowGuidCol') = 1 OR
                    OBJECTPROPERTY(OBJECT_ID(constraint_name), 'IsPrimaryKey') = 1 OR
                    OBJECTPROPERTY(OBJECT_ID(constraint_name), 'IsUniqueCnst') = 1
                )";

            using (var dbConnection = SqlConnectionManager.OpenConnection(sqlServer, database))
            {
                var dbCommand = m_SqlCommandManager.Create(query, dbConnection);
                var tableNameParameter = dbCommand.CreateParameter();
                tableNameParameter.ParameterName = "@tableName";
                tableNameParameter.Value = tableName ?? String.Empty;
                dbCommand.Parameters.Add(tableNameParameter);
                var executeScalar = Convert.ToInt32(dbCommand.ExecuteScalar());
                
                return executeScalar > 0;
            }
        }
    }
}
