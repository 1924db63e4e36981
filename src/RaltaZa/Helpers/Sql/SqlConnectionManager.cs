using System.Configuration;
using System.Data.SqlClient;

namespace RaltaZa.Helpers.Sql
{
    /// <summary>
    /// Opens a connection with the credentials of the "SqlServer" connection string setting;
    /// the server "." is the one that setting names.
    /// </summary>
    public static class SqlConnectionManager
    {
        public static SqlConnection OpenConnection(string server, string database)
        {
            // The credentials always come from the "SqlServer" setting, and only the catalog and
            // the server change.
            var connectionString = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SqlServer"].ConnectionString)
            {
                InitialCatalog = database
            };
            // Any server other than "." replaces the data source.
            if (server != ".")
            {
                connectionString.DataSource = server;
            }

            var connection = new SqlConnection(connectionString.ConnectionString);
            // Returned already open, and the caller disposes it.
            connection.Open();
            return connection;
        }
    }
}
