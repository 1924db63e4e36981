/*
 * Links automated test results to a Test Manager plan on a Team Foundation Server, creating the
 * plan, suite, configuration, test cases or builds whenever a lookup finds none. The constructor
 * resolves the project, plan, suite and configuration once, and caches the plan's test cases that
 * carry a location. A caller gets a run from GetTestRun and calls InsertTestResult for each test
 * location. That call ties the build to the plan, adds the location's test points to the run and
 * returns their ids, which SaveResult then uses to record outcomes. The plan is looked up again by
 * name on each use rather than held in a field.
 */
using Microsoft.TeamFoundation.Build.Client;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.TestManagement.Client;
using RaltaZa.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.Tests.Mtm
{
    internal class TestManagementService
    {
        internal const string TfsProject = "Valralor";
        private const string SuiteName = "New";
        private const string TestConfiguration = "Default";
        private const string TestLocationParameter = "QS.TestLocation";
        private const string TestingStateParameter = "QS.AutomationStatus";

        private readonly ITestManagementTeamProject m_TestManagementProject;
        private readonly IRaltaZaLogger m_Logger;
        /// <summary>
        /// Holds the plan name, not the plan itself; GetTestPlan resolves it by name each time it
        /// is needed.
        /// </summary>
        private readonly string m_TestPlan;
        private readonly IStaticTestSuite m_TestSuite;
        /// <summary>
        /// Value written into each test case's status field; InsertTestResult overwrites any case
        /// whose field differs from it.
        /// </summary>
        private readonly string m_TestType;
        /// <summary>
        /// Holds test cases from the plan that have a non-blank location. GetTestCases appends the
        /// cases it creates, so the same location is not created twice.
        /// </summary>
        private readonly List<ITestCase> m_CachedTestCases;
        private readonly BuildDefinition m_BuildDefinition;

       

        public Dictionary<string, List<string>> DuplicateTestCases
        {
            get { return m_DuplicateTestCases; }
        }

        /// <summary>
        /// Build number last attached to the plan, which lets SetBuild skip repeated calls for the
        /// same build.
        /// </summary>
        private string m_LastBuildNumberThatWasSet;
        private readonly Dictionary<string, List<string>> m_DuplicateTestCases = new Dictionary<string, List<string>>(); 
        public TestManagementService(IRaltaZaLogger logger, string testPlanName, string testType = "None")
        {
            // Order matters: the project must exist before any lookup, the plan name must be set
            // before GetTestSuite, and the suite must exist before SetTestConfiguration assigns
            // configurations to its entries.
            m_TestManagementProject = GetTestingManagementProject();
            m_Logger = logger;
            m_TestPlan = testPlanName;
            m_TestSuite = GetTestSuite();
            SetTestConfiguration();
            m_TestType = testType;
            // Only cases under the plan's root suite whose location field is non-blank are kept;
            // lookups by location then run against this list instead of the server.
            m_CachedTestCases = GetTestPlan(m_TestPlan).RootSuite.AllTestCases.Where(x=>!string.IsNullOrWhiteSpace((string)x.CustomFields[TestLocationParameter].Value)).ToList();

            m_BuildDefinition = new BuildDefinition();
         }

        private static ITestManagementTeamProject GetTestingManagementProject()
        {
            var tfs = new TfsTeamProjectCollection(new Uri("http://tfs.example:8080/tfs"));
            var testManagementService = tfs.GetService<ITestManagementService>();
            return testManagementService.GetTeamProject(TfsProject);
        }

        /// <summary>
        /// Finds the suite titled with SuiteName in the plan. If there is none, it creates an empty
        /// static suite, hangs it under the plan's root suite and saves the plan.
        /// </summary>
        private IStaticTestSuite GetTestSuite()
        {
            var suites =
                m_TestManagementProject.TestSuites.Query(String.Format("SELECT * FROM TestSuite where PlanId = '{0}' and Title = '{1}'", GetTestPlan(m_TestPlan).Id, SuiteName)).
                    ToArray();
            IStaticTestSuite testSuite;
            if (!suites.Any())
            {
                testSuite = m_TestManagementProject.TestSuites.CreateStatic();
                testSuite.Title = SuiteName;
                var testPlan = GetTestPlan(m_TestPlan);
                testPlan.RootSuite.Entries.Add(testSuite);
                testPlan.Save();
            }
            else
                testSuite = (IStaticTestSuite)suites.First();
            return testSuite;
        }

        /// <summary>
        /// Returns the first plan whose name matches, or creates and saves a new one when the query
        /// finds none, so callers never get null.
        /// </summary>
        private ITestPlan GetTestPlan(string testPlanName)
        {
            var plans = m_TestManagementProject.TestPlans.Query(String.Format("SELECT * FROM TestPlan where PlanName = '{0}'", EscapeQueryValue(testPlanName))).ToArray();
            ITestPlan testPlan;
            if (!plans.Any())
            {
                testPlan = m_TestManagementProject.TestPlans.Create();
                testPlan.Name = testPlanName;
                testPlan.Save();
            }
            else
                testPlan = plans.First();
            return testPlan;
        }

        /// <summary>
        /// Doubles single quotes so that a name like it's becomes it''s inside the quoted query
        /// literal; null stays null.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Finds or creates the configuration named Default, sets it as the only configuration on
        /// the suite's current entries, then saves the plan.
        /// </summary>
        private void SetTestConfiguration()
        {
            var configurations =
                m_TestManagementProject.TestConfigurations.Query(String.Format("select * from TestConfiguration where Name='{0}'", TestConfiguration)).
                    ToArray();
            ITestConfiguration confuguration;
            if (!configurations.Any())
            {
                confuguration = m_TestManagementProject.TestConfigurations.Create();
                confuguration.Name = TestConfiguration;
                confuguration.Description = TestConfiguration;
                confuguration.Save();
            }
            else
                confuguration = configurations.First();

            m_TestSuite.SetEntryConfigurations(m_TestSuite.Entries, new[] { new IdAndName(confuguration.Id, confuguration.Name) });
            GetTestPlan(m_TestPlan).Save();
        }

        /// <summary>
        /// Matches cached cases by exact location string. When none matches, it creates one new
        /// case titled and located by that string, adds it to the suite and the cache, and returns
        /// it alone.
        /// </summary>
        private ITestCase[] GetTestCases(string testLocation)
        {
            var result = new List<ITestCase>();
            result.AddRange(m_CachedTestCases.Where(x => (string)x.CustomFields[TestLocationParameter].Value == testLocation));
            if (result.Any())
            {
                m_Logger.Info("Found {0} test cases with test location {1}", result.Count, testLocation);
            }
            else
            {
                m_Logger.Info("No test case found for location {0}, creating a new test case and importing test", testLocation);
                var newTestCase = m_TestManagementProject.TestCases.Create();
                newTestCase.Owner = null;
                newTestCase.Title = testLocation;
                newTestCase.CustomFields[TestingStateParameter].Value = m_TestType;
                newTestCase.CustomFields[TestLocationParameter].Value = testLocation;
                newTestCase.Save();
                m_CachedTestCases.Add(newTestCase);
                m_TestSuite.Entries.AddCases(new List<ITestCase> { newTestCase });
                GetTestPlan(m_TestPlan).Save();
                result.Add(newTestCase);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Attaches the build to the plan, then adds every test point of each case found for the
        /// location to the run and returns their ids in that order.
        /// </summary>
        public int[] InsertTestResult(TestRun testRun, string testLocation, string buildNumber)
        {
            var result = new List<int>();
            SetBuild(buildNumber);
            var testCases = GetTestCases(testLocation);
            foreach (var testCase in testCases)
            {
                // A null case, or a case with no points, ends the call with a single 0 in place of
                // any ids already gathered.
                if (testCase == null)
                {
                    m_Logger.Info("Could not get or create test case, got null");
                    return new int[] { 0 };
                }
                // A case whose status field differs from m_TestType is reopened and rewritten to
                // that value before its points are queried.
                if (testCase.CustomFields[TestingStateParameter].Value.ToString() != m_TestType)
                {
                    m_Logger.Info("Test case found in MTM, but is not a UnitTest");
                    testCase.WorkItem.Open();
                    testCase.CustomFields[TestingStateParameter].Value = m_TestType;
                    testCase.Save();
                }

                var testPoints =
                    GetTestPlan(m_TestPlan).QueryTestPoints(String.Format("SELECT * FROM TestPoint WHERE TestCaseId = '{0}'",
                                                   testCase.Id));

                if (testPoints.Count == 0)
                {
                    m_Logger.Info("Found no testpoints corresponding the test case");
                    return new int[] { 0 };
                }

                foreach (var tp in testPoints)
                {
                    testRun.AddTestPoint(tp);
                }
                result.AddRange(testPoints.Select(x => x.Id));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Records one outcome for each listed point by matching the id to the first result in the
        /// run with that point id; ids with no result, such as 0, are skipped.
        /// </summary>
        public void SaveResult(TestRun testRun, string errorMessage, TestOutcome testOutcome, TimeSpan? duration, int[] testPointIds)
        {
            foreach (var testPointId in testPointIds)
            {
                // The run's results are queried again for every id.
                var result = testRun.QueryTestsResults().FirstOrDefault(x => x.TestPointId == testPointId);
                if (result != null)
                {
                    result.Outcome = testOutcome;
                    // An existing duration is kept when none is supplied.
                    if(duration.HasValue)
                        result.Duration = duration.Value;
                    result.ErrorMessage = errorMessage;
                    result.State = TestResultState.Completed;
                    result.Save();
                }
            }
        }

        /// <summary>
        /// Uses the build with this number from the definition's details, or else creates a manual
        /// build with one project node and marks it succeeded. It then points the plan's BuildUri
        /// at that build and saves the plan.
        /// </summary>
        private void SetBuild(string buildNumber)
        {
            if (buildNumber == m_LastBuildNumberThatWasSet) return;
            var detailsArray = m_BuildDefinition.BuildDetails;

            IBuildDetail build;
            if (detailsArray.Any(x => x.BuildNumber == buildNumber))
                build = detailsArray.Single(x => x.BuildNumber == buildNumber);
            else
            {

                build = m_BuildDefinition.CreateManualBuild(buildNumber);
                var node = build.Information.AddBuildProjectNode(DateTime.Now, "Debug", "Dummy.sln", "x86",
                                                                 "$/tp/solutions/Dummy.sln", DateTime.Now, "default");
                node.Save();
                build.FinalizeStatus(BuildStatus.Succeeded);

            }
            var testPlan = GetTestPlan(m_TestPlan);
            testPlan.BuildUri = build.Uri;
            testPlan.Save();
            // Stored only after the plan is saved, so a failed attempt is repeated on the next
            // call.
            m_LastBuildNumberThatWasSet = buildNumber;
        }


        /// <summary>
        /// Each call creates a separate run on the plan; results appear in it only after
        /// InsertTestResult adds points.
        /// </summary>
        public TestRun GetTestRun(string runTitle)
        {
            return new TestRun(runTitle, GetTestPlan(m_TestPlan));
        }

    }
}
