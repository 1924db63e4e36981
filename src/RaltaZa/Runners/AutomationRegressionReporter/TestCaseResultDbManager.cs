/*
 * Stores and reads per-test-case regression summaries in the RegressionSummryData table, using the
 * "RegressionAutomationReport" connection string from configuration. InsertData upserts one row
 * keyed by the result's SystemId and stamps InsertTime with the local time. LastChangesRetriver
 * reads back the rows whose InsertTime falls within the last day, so it returns what recent
 * InsertData calls wrote. Each public method opens its own connection through OpenConnection and
 * disposes it at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RaltaZa.Helpers;

// ReSharper disable once CheckNamespace

namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public class TestCaseResultDbManager : ITestCaseResultDbManager
    {
        /// <summary>
        /// Reads the connection string again on every call. A failure to open is rethrown with the
        /// server's data source in the message, and the original exception is kept as the inner
        /// exception.
        /// </summary>
        private static SqlConnection OpenConnection()
        {
            string regressionAutomationReportDbConnString = System.Configuration.ConfigurationManager.ConnectionStrings["RegressionAutomationReport"].ConnectionString;
            var conn = new SqlConnection(regressionAutomationReportDbConnString);
            try
            {
                conn.Open();
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Error opening connection [{0}]: {1}", conn.DataSource, e.Message), e);
            }
            return conn;
        }
        public void InsertData(TestCaseResult testCaseResult)
        {
            using (var conn = OpenConnection())
            {
                // Inserts the row when the id is absent and otherwise overwrites every column, so
                // a repeated id replaces the earlier values instead of adding a row.
                const string sqlstatement = @"
BEGIN
   IF NOT EXISTS (SELECT Id FROM RegressionSummryData 
                   WHERE Id = @Id)
   BEGIN
    INSERT INTO RegressionSummryData(Id, AutomationDeveloper, AutomationState, ImplementationMethond, TestLocation, LastOutcome, LastTestDate,Tags , InsertTime) VALUES (@Id, @AutomationDeveloper, @AutomationState, @ImplementationMethond, @TestLocation, @LastOutcome, @LastTestDate,@Tags , @InsertTime)
   END
    ELSE 
    BEGIN 
        UPDATE RegressionSummryData 
        SET AutomationDeveloper = @AutomationDeveloper,
            AutomationState = @AutomationState,
            ImplementationMethond = @ImplementationMethond,
            TestLocation = @TestLocation,
            LastOutcome = @LastOutcome,
            LastTestDate = @LastTestDate,
            Tags = @Tags,
            InsertTime = @InsertTime
        WHERE Id = @Id
    END
END";
                using (var comm = new SqlCommand(sqlstatement, conn))
                {
                    comm.Parameters.Add("Id", SqlDbType.Int).Value = testCaseResult.SystemId;
                    comm.Parameters.Add("AutomationDeveloper", SqlDbType.NVarChar).Value = testCaseResult.AutomationDeveloper;
                    comm.Parameters.Add("AutomationState", SqlDbType.NVarChar).Value = testCaseResult.AutomationState;
                    comm.Parameters.Add("ImplementationMethond", SqlDbType.NVarChar).Value = testCaseResult.ImplementationMethond;
                    comm.Parameters.Add("TestLocation", SqlDbType.NVarChar).Value = testCaseResult.TestLocation;
                    comm.Parameters.Add("LastOutcome", SqlDbType.NVarChar).Value = testCaseResult.LastOutcome;
                    // Only dates later than two years before now are stored; older ones, including
                    // a default DateTime of year 1, are stored as NULL. LastChangesRetriver turns
                    // NULL back into a default DateTime.
                    if (testCaseResult.LastTestDate > DateTime.Now.AddYears(-2))
                    {
                        comm.Parameters.Add("LastTestDate", SqlDbType.DateTime).Value = testCaseResult.LastTestDate;
                    }
                    else
                    {
                        comm.Parameters.Add("LastTestDate", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    // Tags are stored comma-joined and split on ',' when read. A tag that contains
                    // a comma comes back as two tags, and an empty tag array comes back as a
                    // single empty tag.
                    comm.Parameters.Add("Tags", SqlDbType.NVarChar).Value = string.Join(",", testCaseResult.StabilizationTags);
                    // Set from the local clock, while the read compares it with the server's
                    // GETDATE().
                    comm.Parameters.Add("InsertTime", SqlDbType.DateTime).Value = DateTime.Now;

                    comm.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns an empty list when no row matches.
        /// </summary>
        public List<TestCaseResult> LastChangesRetriver()
        {
            var testCaseResults = new List<TestCaseResult>();
            using (var conn = OpenConnection())
            {
                // GETDATE() - 1 subtracts one day, so this selects rows written or updated in the
                // last 24 hours by the server clock.
                const string sqlstatement = @"SELECT [Id] as Id
      ,[AutomationDeveloper] as AutomationDeveloper
      ,[AutomationState] as AutomationState
      ,[ImplementationMethond] as ImplementationMethond
      ,[TestLocation] as TestLocation
      ,[LastOutcome] as LastOutcome
      ,[LastTestDate] as LastTestDate
      ,[Tags] as Tags
  FROM [RegressionAutomationReport].[dbo].[RegressionSummryData]
  WHERE InsertTime > GETDATE() - 1";

                using (var comm = new SqlCommand(sqlstatement, conn))
                {
                    using (var reader = comm.ExecuteReader())
                    {
                        // Without rows, nothing is added and the empty list is returned.
                        if (reader.HasRows)
                        {
                            
                            while (reader.Read())
                            {
                                var id = reader.GetInt32(reader.GetOrdinal("Id"));
                                // These string columns must be non-null, since GetString throws on
                                // a NULL value; only LastTestDate is checked for NULL.
                                var automationDeveloper = reader.GetString(reader.GetOrdinal("AutomationDeveloper"));
                                var automationState = reader.GetString(reader.GetOrdinal("AutomationState"));
                                var implementationMethond = reader.GetString(reader.GetOrdinal("ImplementationMethond"));

                                var testLocation = reader.GetString(reader.GetOrdinal("TestLocation"));
                                var lastOutcome = reader.GetString(reader.GetOrdinal("LastOutcome"));
                                // A NULL date stays the default DateTime, matching the NULL that
                                // InsertData stores for old dates.
                                var lastTestDate = new DateTime();
                                if (!reader.IsDBNull(reader.GetOrdinal("LastTestDate")))
                                {
                                    lastTestDate = reader.GetDateTime(reader.GetOrdinal("LastTestDate"));
                                }
                                var tagsText = reader.GetString(reader.GetOrdinal("Tags"));
                                var tags = tagsText.Split(',');
                                var testCaseResult = new TestCaseResult(id, automationDeveloper, automationState, implementationMethond, testLocation, lastOutcome, lastTestDate, tags);
                                testCaseResults.Add(testCaseResult);
                            }
                        }
                    }
                }
            }
            return testCaseResults;
        }
    }
}
