/*
 * Copies the latest test result of each test point in one TFS test plan into custom fields on its
 * test case. UpdateTestOutcome connects to a fixed collection and the Valralor team project, picks
 * the plan named after the branch and walks its test points; each point with a recent result
 * writes LastTestOutcome, LastTestDate and QS.LastTestExecutedBy and saves the test case, unless
 * LastTestDate already matches.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.TestManagement.Client;
using RaltaZa.Logging;
using System.Linq;

namespace RaltaZa.Blocks.Tests.Mtm
{
    public class MtmCustomFieldsUpdater : IMtmCustomFieldsUpdater
    {
        private readonly IRaltaZaLogger m_Logger;
        public MtmCustomFieldsUpdater(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void UpdateTestOutcome(string branchName)
        {
            var tfsUri = new Uri("http://tfs.example:8080/tfs"); 
            TfsTeamProjectCollection tpc = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(tfsUri);
            var service = tpc.GetService<ITestManagementService>();
            var project = service.GetTeamProject("Valralor");

            // Single quotes in the branch name are doubled to keep the query literal intact;
            // First() throws if no plan has that name, so nothing is updated then.
            var testPlanCollection = project.TestPlans.Query
                ("SELECT * FROM TestPlan Where PlanName='" + branchName?.Replace("'", "''") + "'");
            var testPlan = testPlanCollection.First();
            var testPoints = testPlan.QueryTestPoints("SELECT * FROM TestPoint");

            foreach(var testPoint in testPoints)
            {
                // Points from another plan, or without a result yet, fall to the no test results
                // log entry below.
                if(testPoint.Plan.Name==testPlan.Name && testPoint.MostRecentResult!=null)
                {
                    ITestCase testCase;
                        
                    testCase = project.TestCases.Find(testPoint.TestCaseId);
                    ITestCaseResult result = testPoint.MostRecentResult;
                    // The date check compares string forms, so a result already copied is skipped;
                    // a test case without a LastTestDate field is also logged as already updated
                    // rather than written.
                    if (testCase.CustomFields.Contains("LastTestDate") && ( testCase.CustomFields["LastTestDate"].Value == null ||
                       result.LastUpdated.ToString() != testCase.CustomFields["LastTestDate"].Value.ToString()))
                    {

                        try
                        {
                            testCase.CustomFields["LastTestOutcome"].Value = result.Outcome.ToString();
                            testCase.CustomFields["LastTestDate"].Value = result.LastUpdated;
                            testCase.CustomFields["QS.LastTestExecutedBy"].Value = result.RunByName;
                            testCase.Save();
                            m_Logger.Info(string.Format("{0}:{1}", "Test Case Updated", testCase.Id));
                        }
                        catch (Exception e)
                        {
                            m_Logger.Error(string.Format("{0}:{1}{2}{3}", "Failed To Update Test Case", testCase.Id, "\n", e.Message + "\n" + e.StackTrace));
                            // Rethrowing after logging stops the loop, so test points after a
                            // failed save are not processed.
                            throw;
                        }
                    }
                    else
                    {
                        m_Logger.Info(string.Format("{0}{1}", testCase.Id, " has already been updated"));
                    }
                }
                else
                {
                    m_Logger.Info(string.Format("{0}{1}", testPoint.TestCaseId, " has no test results"));
                }
            }
        }
    }
}
