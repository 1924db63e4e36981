using System.Data.SqlClient;

namespace RaltaZa.Helpers.Sql
{
    public static class SqlConnectionManager
    {
        public static SqlConnection OpenConnection(string server, string database)
        {
            var connectionString = new SqlConnectionStringBuilder
            {
                DataSource = server,
                InitialCatalog = database,
                IntegratedSecurity = true
            };

            var connection = new SqlConnection(connectionString.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
