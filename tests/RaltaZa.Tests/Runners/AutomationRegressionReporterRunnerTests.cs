/*
 * Tests AutomationRegressionReporter against work items written as XML files into an
 * MsTestSolution's tfs folder and against the database from SqlServerStandIn. WriteRegressionSuite
 * builds the suite chain 119262, 10, 11, whose links name test cases 1, 2 and on, each made of the
 * given revisions. Run executes the runner for Calc.Tests.dll, and Rows reads the
 * RegressionAutomationReport database back as colon-joined strings for comparison.
 */
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using RaltaZa.Runners;
using RaltaZa.Runners.AutomationRegressionReporter;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class AutomationRegressionReporterRunnerTests
    {
        [Fact]
        public void AutomationRegressionReporter_WritesARowPerAutomatedRegressionTestCase_AndTheChangesCsv()
        {
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                // Case 1 ends in UnitTest and case 2 in Planned, so only case 1 gets a row.
                WriteRegressionSuite(solution, Revision("ann", "UnitTest"), Revision("bob", "Planned"));

                Run(solution, true);

                // Columns are Id, developer, state, location and tags; smoke is not among the
                // revision fields written here.
                Assert.Equal(new[] { "1:ann:UnitTest:CalcTests.Adds:smoke" }, Rows(sql, "SELECT Id, AutomationDeveloper, AutomationState, TestLocation, Tags FROM RegressionSummryData"));
                Assert.Contains("Automation Regression", File.ReadAllText(Path.Combine(solution.Path, "tfs", "workitems", "2.xml")));
                // With summaryCsv true, Changes.csv lists the case as Id, developer, state,
                // method, location and outcome.
                Assert.Contains("1,ann,UnitTest,MSTest,CalcTests.Adds,Passed,", File.ReadAllText(Path.Combine(solution.Path, "Changes.csv")));
            }
        }

        [Fact]
        public void AutomationRegressionReporter_NamesWhoLastSetTheTestCaseToUnitTest()
        {
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                // States run UnitTest, Planned, UnitTest, UnitTest: the third author is expected,
                // the last to move the state to UnitTest, while the fourth revision keeps UnitTest
                // unchanged and does not count.
                WriteRegressionSuite(solution, Revision("ann", "UnitTest") + Revision("bob", "Planned") + Revision("carl", "UnitTest") + Revision("dave", "UnitTest"));

                Run(solution, false);

                Assert.Equal(new[] { "carl" }, Rows(sql, "SELECT AutomationDeveloper FROM RegressionSummryData"));
            }
        }

        [Fact]
        public void AutomationRegressionReporter_PassesTheSuitesHyperlinks_AndTakesATestCaseWithoutTeamLocationOrResult()
        {
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                // The first revision sets only Changed By and the second only the state, so Team,
                // location, outcome and tags stay unset.
                WriteRegressionSuite(solution, "<Revision><Field name='Changed By'>carl</Field></Revision><Revision><Field name='Changed By'>bob</Field><Field name='Automation State'>UnitTest</Field></Revision>");
                // Rewriting suites 119262 and 10 adds a Hyperlink beside each Link; the runner
                // must still follow the links down to case 1.
                solution.WriteTfs("workitems/119262.xml", "<WorkItem project='ValraLor' type='Test Suite'><Hyperlink location='http://wiki.example/Regression' /><Link relatedId='10' /></WorkItem>");
                solution.WriteTfs("workitems/10.xml", "<WorkItem project='ValraLor' type='Test Suite'><Hyperlink location='http://wiki.example/Regression/Core' /><Link relatedId='11' /></WorkItem>");

                Run(solution, false);

                Assert.Equal(new[] { "1:bob:UnitTest:::" }, Rows(sql, "SELECT Id, AutomationDeveloper, AutomationState, TestLocation, LastOutcome, Tags FROM RegressionSummryData"));
            }
        }

        private static void Run(MsTestSolution solution, bool summaryCsv)
        {
            var args = new AutomationRegressionReporterArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TestAssemblie = "Calc.Tests.dll", SummaryCSV = summaryCsv };
            RunManager.GetRunner(args, typeof(AutomationRegressionReporterRunner)).Execute();
        }

        /// <summary>Suite 119262 -> 10 -> 11 -> the test cases 1, 2, ... with the given revisions.</summary>
        private static void WriteRegressionSuite(MsTestSolution solution, params string[] testCaseRevisions)
        {
            // The type definitions list the fields a Test Case may carry; Test Suite has none.
            solution.WriteTfs("wit/ValraLor/WorkItemTypes/Test Suite.xml", "<WORKITEMTYPE name='Test Suite'><FIELDS /></WORKITEMTYPE>");
            solution.WriteTfs("wit/ValraLor/WorkItemTypes/Test Case.xml", "<WORKITEMTYPE name='Test Case'><FIELDS><FIELD name='Team' /><FIELD name='Automation State' />" +
                                                                        "<FIELD name='Implementation Method' /><FIELD name='Test Location' /><FIELD name='LastTestOutcome' /><FIELD name='LastTestDate' /></FIELDS></WORKITEMTYPE>");
            solution.WriteTfs("workitems/119262.xml", "<WorkItem project='ValraLor' type='Test Suite'><Link relatedId='10' /></WorkItem>");
            solution.WriteTfs("workitems/10.xml", "<WorkItem project='ValraLor' type='Test Suite'><Link relatedId='11' /></WorkItem>");
            // Suite 11 links each case by its 1-based position, so two revision strings give
            // relatedId 1 and 2.
            solution.WriteTfs("workitems/11.xml", "<WorkItem project='ValraLor' type='Test Suite'>" +
                                                  string.Concat(testCaseRevisions.Select((r, i) => "<Link relatedId='" + (i + 1) + "' />")) + "</WorkItem>");
            for (int i = 0; i < testCaseRevisions.Length; i++)
                solution.WriteTfs("workitems/" + (i + 1) + ".xml", "<WorkItem project='ValraLor' type='Test Case'>" + testCaseRevisions[i] + "</WorkItem>");
        }

        /// <summary>
        /// One complete revision with the given author and state, Team Core, method MSTest,
        /// location CalcTests.Adds and outcome Passed.
        /// </summary>
        private static string Revision(string changedBy, string automationState)
        {
            return "<Revision><Field name='Changed By'>" + changedBy + "</Field><Field name='Team'>Core</Field><Field name='Automation State'>" + automationState + "</Field>" +
                   "<Field name='Implementation Method'>MSTest</Field><Field name='Test Location'>CalcTests.Adds</Field><Field name='LastTestOutcome'>Passed</Field>" +
                   "<Field name='LastTestDate'>2026-12-01</Field></Revision>";
        }

        private static string[] Rows(SqlServerStandIn sql, string query)
        {
            using (var connection = sql.Open("RegressionAutomationReport"))
            using (var reader = new SqlCommand(query, connection).ExecuteReader())
                return Enumerable.Range(0, int.MaxValue).TakeWhile(i => reader.Read())
                    .Select(i => string.Join(":", Enumerable.Range(0, reader.FieldCount).Select(c => reader[c]))).ToArray();
        }
    }
}
