/*
 * Inserts permission-test results into the PermissionsAutomation table, one row per result, using
 * the MyConnectionString connection string from configuration. Each row runs as its own
 * parameterized command. A readable copy of the values is logged before each insert, and a failed
 * insert is logged and skipped so the remaining rows are still attempted.
 */
using System.Configuration;
using System.Data.SqlClient;
using RaltaZa.Logging;

namespace RaltaZa.Runners.PermissionTestParser
{
    public class PermissionTestResultToDatabaseSaver : IPermissionTestResultToDatabaseSaver
    {
        /// <summary>
        /// The parameter names here must match those added in the loop below.
        /// </summary>
        private const string CmdText = "INSERT INTO [TeamCity].[dbo].[PermissionsAutomation]" +
                                       " (ScenarioName, UserType, TestResult, Error, ChangeSetNumber, Duration_ms)" +
                                       " Values (@ScenarioName, @UserType, @TestResult, @Error, @ChangeSetNumber, @Duration_ms)";

        readonly IRaltaZaLogger m_Logger;

        public PermissionTestResultToDatabaseSaver(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }
        public void SavePermissionTestResultToDatabase(IPermissionTestResult[] permissionTestResults, string version)
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["MyConnectionString"].ConnectionString))
            {
                #region For Each result => Insert to database
                foreach (var permissionTestResult in permissionTestResults)
                {
                    // Only for logging; the command actually run is CmdText with parameters. This
                    // string appends the values in brackets, e.g. ... ['Login', 'Admin', 'True',
                    // '', '1234', '15'].
                    string cmdText = string.Format("{0} ['{1}', '{2}', '{3}', '{4}', '{5}', '{6}']",
                                                   CmdText,
                                                   permissionTestResult.CategoryName,
                                                   permissionTestResult.UserType,
                                                   permissionTestResult.TestPassed,
                                                   permissionTestResult.Error,
                                                   version,
                                                   permissionTestResult.Duration_ms);
                    m_Logger.Info(cmdText);
                    var cmd = new SqlCommand(CmdText, conn);
                    // Null values are sent as empty strings. @ChangeSetNumber takes the version
                    // argument shared by all rows, not the result's own ChangeSetNumber.
                    cmd.Parameters.AddWithValue("@ScenarioName", permissionTestResult.CategoryName ?? "");
                    cmd.Parameters.AddWithValue("@UserType", permissionTestResult.UserType ?? "");
                    cmd.Parameters.AddWithValue("@TestResult", permissionTestResult.TestPassed ?? "");
                    cmd.Parameters.AddWithValue("@Error", permissionTestResult.Error ?? "");
                    cmd.Parameters.AddWithValue("@ChangeSetNumber", version ?? "");
                    cmd.Parameters.AddWithValue("@Duration_ms", permissionTestResult.Duration_ms ?? "");
                    try
                    {
                        // The same connection object is opened and closed around every row, so a
                        // failure on one row leaves no connection open for the next.
                        conn.Open();
                        cmd.ExecuteNonQuery();
                    }
                    catch (System.Exception e)
                    {
                        m_Logger.Error("Failed to insert result of test into DB.",e);
                        m_Logger.Warn(cmdText);                      
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                #endregion
            }
        }
    }
}
