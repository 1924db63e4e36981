/*
 * Creates an IDbCommand for command text on a SqlConnection.
 */
using System.Data;
using System.Data.SqlClient;

namespace RaltaZa.Helpers.Sql
{
    public interface ISqlCommandManager
    {
        IDbCommand Create(string cmdText, SqlConnection connection);
    }
}
