/*
 * Compares one table's column definitions in two databases by running the EXCEPT comparer over
 * INFORMATION_SCHEMA.COLUMNS rows filtered by the table name. It returns null when the listed
 * attributes match in both databases. Otherwise it returns the differing rows, titled "<table>
 * Schema Changes".
 */
using System;
using System.Data.SqlClient;
using RaltaZa.Helpers.Sql;

namespace RaltaZa.Blocks.DatabaseCompare
{
    public class TableSchemaComparer : ITableSchemaComparer
    {
        private readonly ITableExceptComparer m_TableExceptComparer;

        public TableSchemaComparer(ITableExceptComparer tableExceptComparer)
        {
            m_TableExceptComparer = tableExceptComparer;
        }

        public DatabaseChangeDescription Compare(string sqlServer, string oldDatabase, string newDatabase, string tableName)
        {
            var columns = new[] { "COLUMN_NAME", "COLUMN_DEFAULT", "IS_NULLABLE", "DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH", "NUMERIC_PRECISION", "NUMERIC_PRECISION_RADIX" };
            // Single quotes are doubled so the name fits inside the quoted TABLE_NAME filter:
            // O'Brien becomes O''Brien.
            var escapedTableName = tableName == null ? null : tableName.Replace("'", "''");
            var result = m_TableExceptComparer.Compare(sqlServer, oldDatabase, newDatabase, "[INFORMATION_SCHEMA]", "[COLUMNS]",
                                        columns, String.Format("TABLE_NAME='{0}'", escapedTableName));
            if (result != null)
                result.Title = tableName + " Schema Changes";

            return result;
        }
    }
}
