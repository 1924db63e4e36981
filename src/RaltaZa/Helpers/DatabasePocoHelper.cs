/*
 * Runs a PetaPoco query against SQL Server and maps the rows to T, retrying failed attempts
 * through a Polly policy. Each attempt builds a fresh Database whose command timeout is the given
 * number of seconds.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using PetaPoco;
using Polly;
using RaltaZa.Logging;

namespace RaltaZa.Helpers
{
    class DatabasePocoHelper : IDatabasePocoHelper
    {
        private readonly IRaltaZaLogger m_Logger;

        public DatabasePocoHelper(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public IEnumerable<T> Query<T>(string connectionString, string queryString, object[] paramsObjects = null, int timeout = 300)
        {
            IEnumerable<T> results = null;
            // Handles only SqlException, with up to three retries after the first attempt. The
            // waits are 2, 4 and 8 seconds (2 raised to the retry number), and each failure is
            // logged.
            var policy = Policy.Handle<SqlException>().WaitAndRetry(3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
               (exception, retryCount) =>
               {
                   m_Logger.Error(nameof(DatabasePocoHelper), exception);
               });

            policy.Execute(() =>
           {
               var db = new Database(connectionString, "System.Data.SqlClient")
               {
                   CommandTimeout = timeout
               };
               try
               {
                   m_Logger.Info("DatabasePocoHelper:Query: Started");
                   results = db.Fetch<T>(queryString, paramsObjects);
                   m_Logger.Info("DatabasePocoHelper:Query: Success");
               }
               catch (Exception e)
               {
                   m_Logger.Error($"DatabasePocoHelper:Query: failed: {e.Message}", e);
                   // Rethrowing lets the policy retry a SqlException; any other exception escapes
                   // at once.
                   throw;
               }
           });

            return results;
        }
    }
}
