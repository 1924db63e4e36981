/*
 * Creates a SqlCommand for the given text on the given connection and returns it as an IDbCommand.
 */
using System.Data;
using System.Data.SqlClient;

namespace RaltaZa.Helpers.Sql
{
    public class SqlCommandManager : ISqlCommandManager
    {
        public IDbCommand Create(string cmdText, SqlConnection connection)
        {
            return new SqlCommand(cmdText, connection);
        }
    }
}
