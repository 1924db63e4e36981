/*
 * Runs administrative work against the SQL Server of the "SqlServer" connection string. Each
 * statement opens its own connection to master and closes it when done, so no connection is kept
 * between calls. The class drops, attaches and detaches databases, lists database names, reads the
 * server version and checks sysadmin rights. It also restarts the MSSQLSERVER Windows service.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.ServiceProcess;
using RaltaZa.Logging;

namespace RaltaZa.Helpers.Sql
{
    /// <summary>
    /// Database and service work on the local SQL Server ("." = the server of the "SqlServer" connection string).
    /// </summary>
    public class SqlDbManager : ISqlDbManager
    {
        /// <summary>
        /// The Windows service that RestartSqlServer stops and starts; this is the service name of
        /// the default instance.
        /// </summary>
        private const string ServiceName = "MSSQLSERVER";
        private readonly IRaltaZaLogger m_Logger;

        public SqlDbManager(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void DropSqlDatabase(string databaseName, bool closeConnections)
        {
            // SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back and ends other sessions' work.
            // Without this step, a database still in use makes DROP DATABASE fail.
            if (closeConnections)
                Execute(string.Format("ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE", databaseName));
            Execute(string.Format("DROP DATABASE [{0}]", databaseName));
        }

        public bool TestDbConnectionAndPermissions(out string errors)
        {
            try
            {
                using (var connection = SqlConnectionManager.OpenConnection(".", "master"))
                using (var command = new SqlCommand("SELECT IS_SRVROLEMEMBER('sysadmin')", connection))
                {
                    // Any result other than 1 counts as missing sysadmin rights and gets a
                    // message. errors stays null only when the login is a sysadmin.
                    errors = Convert.ToInt32(command.ExecuteScalar()) == 1 ? null : "The SQL Server login is not a sysadmin";
                }
            }
            catch (SqlException exception)
            {
                // Only SqlException is caught, so a failed connection or query becomes the error
                // text, and any other exception propagates.
                errors = exception.Message;
            }
            return errors == null;
        }

        public string[] GetDatabaseNames()
        {
            var names = new List<string>();
            using (var connection = SqlConnectionManager.OpenConnection(".", "master"))
            using (var reader = new SqlCommand("SELECT name FROM sys.databases", connection).ExecuteReader())
            {
                while (reader.Read())
                    names.Add(reader.GetString(0));
            }
            return names.ToArray();
        }

        public Version GetSqlServerVersion()
        {
            using (var connection = SqlConnectionManager.OpenConnection(".", "master"))
            {
                // ServerVersion is a dotted string such as "13.00.4001", which Version parses as
                // 13.0.4001.
                return new Version(connection.ServerVersion);
            }
        }

        public void AttachDb(string dbName, string mdfPath, string ldfPath)
        {
            // Both the data file and the log file are named, so the database is attached from the
            // existing files.
            Execute(string.Format("CREATE DATABASE [{0}] ON (FILENAME = N'{1}'), (FILENAME = N'{2}') FOR ATTACH", dbName, mdfPath, ldfPath));
        }

        public void DetachDb(string dbName)
        {
            Execute(string.Format("EXEC sp_detach_db N'{0}'", dbName));
        }

        public void RestartSqlServer(bool allowKill)
        {
            // Clears pooled connections first, because the restart would break them; later
            // OpenConnection calls then get fresh connections.
            SqlConnection.ClearAllPools();
            using (var service = new ServiceController(ServiceName))
            {
                service.Stop();
                try
                {
                    // Waits up to one minute for the service to stop. On timeout, the process is
                    // killed only if allowKill is set; otherwise the exception propagates and the
                    // service is not started again.
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
                }
                catch (System.ServiceProcess.TimeoutException)
                {
                    if (!allowKill)
                        throw;
                    m_Logger.Warn("SQL Server did not stop, killing sqlservr");
                    // Kills every process named sqlservr on the machine, not only the one behind
                    // this service.
                    foreach (var process in Process.GetProcessesByName("sqlservr"))
                        process.Kill();
                }
                service.Start();
                // Also waits up to one minute, so the method returns only once the service is
                // running, or else throws a timeout.
                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(1));
            }
        }

        private static void Execute(string sql)
        {
            using (var connection = SqlConnectionManager.OpenConnection(".", "master"))
            using (var command = new SqlCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
