/*
 * Drops the test databases on the SQL Server, meaning those whose names start with "Tests_", with
 * a list of names to skip. CreateCleanupScope hands a cleanup scope the database names that exist
 * at that moment, together with DropTestDatabases as its callback. DropTestDatabases puts snapshot
 * databases first, because SQL Server will not drop a database while snapshots of it exist. On the
 * first drop failure it restarts SQL Server once and retries that database; any later failure is
 * only recorded. One exception is raised after the loop if any drop failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RaltaZa.Helpers.Sql;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    public class CleanTestsDbsBlock : ICleanTestsDbsBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly ISqlDbManager m_SqlDbManager;

        public CleanTestsDbsBlock(IRaltaZaLogger logger, ISqlDbManager sqlDbManager)
        {
            m_Logger = logger;
            m_SqlDbManager = sqlDbManager;
        }

        private string[] GetTestsDatabaseNames()
        {
            return m_SqlDbManager.GetDatabaseNames();
        }

        public ICleanupScope CreateCleanupScope(bool dropDatabasesOnSuccess)
        {
            // The names are read now, when the scope is created, and passed in with the drop
            // method as a callback and the drop-on-success flag.
            return new CleanupScope(GetTestsDatabaseNames(), DropTestDatabases, dropDatabasesOnSuccess);
        }

        public void DropTestDatabases(params string[] skipDatabaseNames)
        {
            var skipDbNames = new HashSet<string>(skipDatabaseNames);

            m_Logger.Info("Fetching the list of all databases ...");

            string[] dbNames;

            try
            {
                dbNames = m_SqlDbManager.GetDatabaseNames();
            }
            catch (Exception e)
            {
                m_Logger.Warn("Failed to GetDatabaseNames with the following exception:{0}", e);
                // If the name list cannot be read, the method logs a warning and returns without
                // throwing, so the caller sees no failure.
                return;
            }

            dbNames = dbNames.Where(x => x.StartsWith("Tests_")).ToArray();
            dbNames = OrderDatabasesForDrop(dbNames);
             

            m_Logger.Info("Found {0} databases for delete ...", dbNames.Length);
            var hasError = false;
            var hasRestarted = false;
            for (int i = 0; i < dbNames.Length; i++)
            {
                string dbName = dbNames[i];
                // Skipped names still count toward the index and total shown in the progress log.
                if (skipDbNames.Contains(dbName)) continue;
                try
                {
                    // The index in the log is zero-based, so the first of five databases logs as
                    // [0/5].
                    m_Logger.Info("Droping '{0}' [{1}/{2}]", dbName, i, dbNames.Length);
                    // The second argument is true for ordinary databases and false for snapshots.
                    m_SqlDbManager.DropSqlDatabase(dbName, !IsSnapshotDatabase(dbName));
                }
                catch (Exception e)
                {
                    m_Logger.ErrorFormat(e.ToString());

                    // At most one restart per call: after it, hasRestarted stays true and every
                    // further failure just sets hasError.
                    if (!hasRestarted)
                    {
                        hasRestarted = true;
                        m_Logger.Warn("**** Restarting SQL Server... ****");
                        //The TCP 1433 port to connect to SqlServer is becoming availabe after a while after the restart.
                        m_SqlDbManager.RestartSqlServer(allowKill: true);
                        m_Logger.Info("Retry droping '{0}' [{1}/{2}]", dbName, i, dbNames.Length);
                        try
                        {
                            m_SqlDbManager.DropSqlDatabase(dbName, !IsSnapshotDatabase(dbName));
                        }
                        catch (Exception ex)
                        {
                            m_Logger.ErrorFormat(ex.ToString());
                            hasError = true;
                        }
                    }
                    else
                    {
                        hasError = true;
                    }
                }
            }

            if (hasError) throw new RaltaZaFailedException("Error Droping Database");
        }

        /// <summary>
        /// Snapshots are inserted at the front, so their relative order reverses. For example [A,
        /// A_Snapshot, B_Snapshot] becomes [B_Snapshot, A_Snapshot, A], and both snapshots are
        /// dropped before A.
        /// </summary>
        private static string[] OrderDatabasesForDrop(string[] dbNames)
        {
            var dbList = new List<string>();
            foreach (var dbName in dbNames)
            {
                if (IsSnapshotDatabase(dbName)) dbList.Insert(0, dbName);
                else dbList.Add(dbName);
            }

            return dbList.ToArray();
        }

        private static bool IsSnapshotDatabase(string dbName)
        {
            return dbName.EndsWith("_Snapshot");
        }
    }
}
