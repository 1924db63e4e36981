/*
 * Administers a SQL Server: list, attach, detach and drop databases, read its version, test the
 * connection and restart it.
 */
using System;

namespace RaltaZa.Helpers.Sql
{
    public interface ISqlDbManager
    {
        void DropSqlDatabase(string databaseName, bool closeConnections);
        /// <summary>
        /// Error text comes back through the out parameter alongside the bool result.
        /// </summary>
        bool TestDbConnectionAndPermissions(out string errors);
        string[] GetDatabaseNames();
        Version GetSqlServerVersion();
        void AttachDb(string dbName, string mdfPath, string ldfPath);
        void DetachDb(string dbName);
        void RestartSqlServer(bool allowKill);
    }
}
