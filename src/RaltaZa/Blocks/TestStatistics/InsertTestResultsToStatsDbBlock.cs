/*
 * Writes test results and other rows into the statistics database named by the TeamCityStatistics
 * connection string, using PetaPoco. Handle inserts one TestData row. If the insert hits the
 * UQ_TestIdBuildId constraint, it updates the existing row for the same build and test instead,
 * and SQL errors are retried. HandleInfo inserts any object into a named table and
 * DeleteTableContent deletes rows; both log failures rather than throw.
 */
using System;
using System.Data.SqlClient;
using Polly;
using PetaPoco;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.TestStatistics
{
    internal class InsertTestResultsToStatsDbBlock : IInsertTestResultsToStatsDbBlock
    {
        /// <summary>
        /// Read once, when the type is first used, and shared by every instance.
        /// </summary>
        private static readonly string ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["TeamCityStatistics"].ConnectionString;
        private readonly IRaltaZaLogger m_Logger;

        public InsertTestResultsToStatsDbBlock(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void Handle(string investigatorName, string testId, string status, string testName, string buildConfigId, long buildId, string projectId, DateTime finishDate, DateTime startDate, string statusText, string buildHref, string branchVersion)
        {
            // Waits 2, 4 and then 8 seconds (2 to the power of the attempt number), so there are
            // at most four attempts. Each failure is logged before the wait.
            var policy = Policy.Handle<SqlException>().WaitAndRetry(3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
                (exception, retryCount) =>
                {
                    m_Logger.Error("InsertTestResultsToStatsDbBlock", exception);
                });


            // A new Database is created on every attempt. Only SqlExceptions leaving this lambda
            // are retried.
            policy.Execute(() =>
            {
                var database = new Database(ConnectionString, "System.Data.SqlClient");
                // Long texts are cut to 10000 characters plus "...", 10003 in all.
                if (!string.IsNullOrEmpty(statusText) && statusText.Length > 10000)
                    statusText = statusText.Substring(0, 10000) + "...";
                // DateTime.MinValue is outside the range of SQL Server's datetime type, so unset
                // start or end times are stored as the fixed early date parsed here instead.
                var testData = new TestData
                {
                    BuildConfigId = buildConfigId,
                    BuildId = buildId,
                    ProjectId = projectId,
                    TestId = testId,
                    Result = status,
                    End = (finishDate == DateTime.MinValue) ? DateTime.Parse("1/1/1754") : finishDate,
                    Start = (startDate == DateTime.MinValue) ? DateTime.Parse("1/1/1754") : startDate,
                    TestName = testName,
                    StatusText = statusText,
                    InvestigatorName = investigatorName ?? string.Empty,
                    BranchVersion = branchVersion
                };

                try
                {
                    database.Insert("TestData", "Id", true, testData);

                    m_Logger.Info("InsertTestResultsToStatsDbBlock: Insert successful - build: {0}, href: {1}", buildId, buildHref);
                }
                catch (SqlException ex)
                {
                    // Any other SQL error is rethrown to the retry policy. An exception thrown
                    // while updating also escapes this try, because a sibling catch clause does
                    // not catch it.
                    if (!ex.Message.Contains("UQ_TestIdBuildId"))
                    {
                        m_Logger.Error("InsertTestResultsToStatsDbBlock: Insert failed", ex);
                        throw;
                    }

                    TestData updatedTestData = database.SingleOrDefault<TestData>("SELECT * FROM TestData WHERE BuildId=@0 AND TestId=@1", testData.BuildId, testData.TestId);

                    // Copying the existing row's Id makes Update overwrite that row, which has the
                    // same build and test.
                    testData.Id = updatedTestData.Id;
                    database.Update("TestData", "Id", testData);

                    m_Logger.Info("InsertTestResultsToStatsDbBlock: Update successful - build: {0}, href: {1}", buildId, buildHref);
                }
                catch (Exception ex)
                {
                    // Non-SQL failures from the insert are logged with a dump of the row and
                    // swallowed, so they are never retried.
                    m_Logger.Error(string.Format("InsertTestResultsToStatsDbBlock: Insert failed: {0}", ObjectHelper.DumpToString(testData)), ex);
                }
            });
        }

        /// <summary>
        /// Runs once with no retry; any failure is logged and swallowed.
        /// </summary>
        public void HandleInfo(object obj, string tableName)
        {
            var database = new Database(ConnectionString, "System.Data.SqlClient");
            try
            {
                database.Insert(tableName, "Id", true, obj);
                m_Logger.Info("InsertTestResultsToStatsDbBlock.HandleInfo: Insert successful - build: {0}", ObjectHelper.DumpToString(obj));
            }
            catch (Exception ex)
            {
                m_Logger.Error(string.Format("InsertTestResultsToStatsDbBlock.HandleInfo: Insert failed: {0}", ObjectHelper.DumpToString(obj)), ex);
            }
        }

        public void DeleteTableContent(string tableName, string whereStatement = null)
        {
            var database = new Database(ConnectionString, "System.Data.SqlClient");
            // whereStatement is appended after a single space, so it must carry its own WHERE
            // keyword. A null whereStatement deletes every row in the table.
            var sqlStatement = "DELETE FROM " + tableName;
            if( whereStatement != null )
                sqlStatement += " " + whereStatement;
            
            try
            {
                database.Execute(sqlStatement);
                m_Logger.Info("InsertTestResultsToStatsDbBlock.DeleteTableContent: Delete successful: {0}", sqlStatement);
            }
            catch (Exception ex)
            {
                m_Logger.Error(string.Format("InsertTestResultsToStatsDbBlock.DeleteTableContent: Delete failed: {0}", sqlStatement), ex);
            }
        }
    }
}
