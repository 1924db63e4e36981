using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.TestManagement.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using RaltaZa.Logging;
using TestPlan = Microsoft.TeamFoundation.TestManagement.Client.ITestPlan;

namespace RaltaZa.Blocks.Tests.Mtm
{
    /// <summary>
    /// MTM test manager
    /// </summary>
    internal class MtmServiceManager
    {
        /// <summary>
        /// ValraLor project identifier
        /// </summary>
        private const string MtmProjectName = "ValraLor";

        private readonly IRaltaZaLogger m_Logger;

        /// <summary>
        /// Current test plan.
        /// </summary>
        private readonly TestPlan m_TestPlan;

        /// <summary>
        /// Cache
        /// </summary>
        private readonly MtmTestCaseInfoCache m_TestCaseInfoCache;

        /// <summary>
        /// Map of ID (of given test suite, which holds a test case) to its location (e.g. Portal\UnitTests).
        /// </summary>
        private readonly Dictionary<int, string> m_SuitePaths;

        /// <summary>
        /// TFS project
        /// </summary>
        private static ITestManagementTeamProject m_Project;

        /// <summary>
        /// Creates Instance of <see cref="MtmServiceManager"/>
        /// </summary>
        /// <param name="testPlanName">Name of test plan</param>
        /// <param name="logger">Logger</param>
        public MtmServiceManager(string testPlanName, IRaltaZaLogger logger)
        {
            m_Logger = logger;
            // Order matters: GetTestPlan sets the static m_Project, and CreateTestCasesCache reads
            // both m_Project and m_SuitePaths, so these two must be assigned before the cache is
            // built.
            m_TestPlan = GetTestPlan(testPlanName);
            m_SuitePaths = TestPlanStructureHelper.GetTestPlanStructure(testPlanName);
            m_TestCaseInfoCache = CreateTestCasesCache();
        }

        /// <summary>
        /// Get All Test Cases Ids from the cache.
        /// Should be used after MTM update has been done, so the cache holds latest data.
        /// </summary>
        public List<int> GetAllTestCasesIdsFromCache()
        {
            return m_TestCaseInfoCache.GetAllTestCasesIds();
        }

        /// <summary>
        /// Gets a test plan with given name.
        /// </summary>
        /// <param name="testPlanName">Name of a test plan.</param>
        /// <returns>Test Plan if found, otherwise an error is thrown.</returns>
        /// <exception cref="Exception">
        /// When project is not found.
        /// When test plan is not found.
        /// </exception>
        private static TestPlan GetTestPlan(string testPlanName)
        {
            Uri tfsUri = new Uri("http://tfs.example:8080/tfs");
            TfsTeamProjectCollection projectCollection = new TfsTeamProjectCollection(tfsUri);
            ITestManagementService service = projectCollection.GetService<ITestManagementService>();

            // Get the work item store, which is integrated with the test store.
            ProjectCollection projectTree = ((WorkItemStore)projectCollection.GetService(typeof(WorkItemStore))).Projects;

            // Project names are compared exactly; a missing project throws instead of returning
            // null.
            Project project = null;
            foreach (Project p in projectTree)
            {
                if (p.Name == MtmProjectName)
                {
                    project = p;
                    break;
                }
            }

            if (project == null)
            {
                throw new Exception($"Project with name '{MtmProjectName}' was not found.");
            }

            // Get the team project for the test store.
            m_Project = service.GetTeamProject(project.Name);

            // Get the test plan from the test store.
            ITestPlanCollection collection = m_Project.TestPlans.Query("Select * From TestPlan");
            // Plan names are compared exactly and case-sensitively; SingleOrDefault throws if two
            // plans share the name, and returns null if none does.
            var plan = collection.SingleOrDefault(x => x.Name == testPlanName);

            if (plan == null)
            {
                throw new Exception($"Test Plan with name '{testPlanName}' was not found.");
            }

            return plan;
        }

        /// <summary>
        /// Updates current MTM test plan
        /// </summary>
        /// <param name="testLocation">Location of the test case (e.g. AdminLogin.AdminLogin_Uncheck_ShowHiddenFiles, or Setup.MT_DeployPortal)</param>
        /// <param name="testOutcome">Test Outcome (e.g. TestOutcome.Passed, or TestOutcome.None)</param>
        /// <param name="updateReport">Update report. Used to log the result of the operation.</param>
        public void UpdateMtm(string testLocation, TestOutcome testOutcome, MtmUpdateReport updateReport)
        {
            // The cache holds one entry per suite containing a test case, so one location can
            // yield several entries.
            var cacheItems = m_TestCaseInfoCache.Get(testLocation);

            // An unknown location is only recorded in the report; it is not an error here.
            if (!cacheItems.Any())
            {
                updateReport.MissingLocations.Add(testLocation);
                return;
            }

            // With several entries, all are reported as duplicates but each is still updated. For
            // example, a location found in 2 suites creates 2 runs and adds 2 to
            // UpdatedTestsCount.
            if (cacheItems.Count() > 1)
            {
                updateReport.DuplicatedLocations.AddRange(cacheItems);
                foreach (MtmTestCaseInfo cacheItem in cacheItems)
                {
                    UpdateTestCaseResult(m_TestPlan, cacheItem.TestCaseId, testOutcome, cacheItem.TestLocation);
                    updateReport.UpdatedTestsCount++;
                }
                return;
            }

            UpdateTestCaseResult(m_TestPlan, cacheItems.Single().TestCaseId, testOutcome, cacheItems.Single().TestLocation);
            updateReport.UpdatedTestsCount++;
        }

        /// <summary>
        /// Updates current MTM test plan
        /// </summary>
        /// <param name="plan">Test plan we're working on.</param>
        /// <param name="testCaseId">Test case id.</param>
        /// <param name="testOutcome">Test case outcome.</param>
        /// <param name="testLocation">Location of the test case (e.g. AdminLogin.AdminLogin_Uncheck_ShowHiddenFiles, or Setup.MT_DeployPortal)</param>
        private void UpdateTestCaseResult(TestPlan plan, int testCaseId, TestOutcome testOutcome, string testLocation = "emptyTestLocation")
        {
            // Create the test run.
            ITestRun run = plan.CreateTestRun(false);
            run.Title = testLocation;

            // Get the test point from the test plan.
            ITestPointCollection testPoints = plan.QueryTestPoints($"SELECT * FROM TestPoint WHERE TestCaseId = '{testCaseId}'");

            // Add the test point to the test run.
            foreach (var point in testPoints)
            {
                // No tester is assigned to the point.
                run.AddTestPoint(point, null);
            }

            // Save the test run.
            run.Save();

            // Results are read from the saved run, so Save has to come first. Every result gets
            // the same outcome, is marked Completed and is saved on its own.
            ITestCaseResultCollection results = run.QueryResults();
            m_Logger.Info(
                "[MtmServiceManager] Update: {0} ({1}), with {2} test point(s)",
                testLocation, testOutcome, testPoints.Count);
            foreach (ITestCaseResult result in results)
            {
                result.Outcome = testOutcome;
                result.State = TestResultState.Completed;
                result.Save();
            }
        }

        /// <summary>
        /// Creates a cache with all test cases from the current test plan.
        /// </summary>
        /// <remarks>
        /// QS.TestLocation
        /// </remarks>
        private MtmTestCaseInfoCache CreateTestCasesCache()
        {
            var cache = new MtmTestCaseInfoCache();

            // A plan without a root suite gives an empty cache.
            if (m_TestPlan.RootSuite == null)
            {
                return cache;
            }

            // AllTestCases includes cases from nested suites; their suite paths come from
            // m_SuitePaths, not from this walk.
            ITestCaseCollection collection = m_TestPlan.RootSuite.AllTestCases;
            foreach (ITestCase tc in collection)
            {
                AddTestCasesToCache(cache, tc);
            }

            return cache;
        }

        /// <summary>
        /// Walks static suites depth-first and builds paths as parent plus "\" plus title, e.g.
        /// "Plan" and "Portal" give "Plan\Portal". Entries that are not static suites are skipped
        /// together with their children.
        /// </summary>
        private static void AddSuitesToCache(MtmTestCaseInfoCache cache, string parentSuiteLocation, IEnumerable<ITestSuiteEntry> subSuites)
        {
            foreach (var suiteEntry in subSuites)
            {
                var subSuite = suiteEntry.TestSuite as IStaticTestSuite;
                if (subSuite == null)
                {
                    continue;
                }

                var suiteLocation = parentSuiteLocation + "\\" + subSuite.Title;
                AddTestCasesToCache(cache, subSuite, suiteLocation);

                if (subSuite.Entries.Count > 0)
                {
                    AddSuitesToCache(cache, suiteLocation, subSuite.Entries);
                }
            }
        }

        /// <summary>
        /// Adds given test suite to a cache.
        /// </summary>
        /// <param name="cache">Cache.</param>
        /// <param name="suite">Source</param>
        /// <param name="suiteLocation">Suite's location</param>
        private static void AddTestCasesToCache(MtmTestCaseInfoCache cache, IStaticTestSuite suite, string suiteLocation)
        {
            foreach (var te in suite.TestCases)
            {
                var tc = te.TestCase;
                if (tc == null)
                {
                    continue;
                }

                var testLocation = te.TestCase.CustomFields["QS.TestLocation"].Value.ToString();

                // Test cases with an empty QS.TestLocation are not cached.
                if (!string.IsNullOrEmpty(testLocation))
                {
                    cache.Add(testLocation, tc.Id, tc.Title, suiteLocation);
                }
            }
        }

        /// <summary>
        /// Adds given test case to cache.
        /// </summary>
        /// <param name="cache">Cache</param>
        /// <param name="testCase">Source</param>
        private void AddTestCasesToCache(MtmTestCaseInfoCache cache, ITestCase testCase)
        {
            // Any failure is logged and only this test case is skipped, so the rest of the cache
            // is still built.
            try
            {
                var testLocation = testCase.CustomFields["QS.TestLocation"].Value.ToString();
                if (string.IsNullOrEmpty(testLocation))
                {
                    return;
                }

                // One server query per test case.
                var idsForTestSuitesContainingTestCase = m_Project.TestSuites.ReferencingTestCase(testCase.Id).Select(x => x.Id);
                // Only suites present in m_SuitePaths count. A case whose suites are all missing
                // from the map gets no entry, and it gets one entry for each suite that is
                // present.
                var suiteLocations = m_SuitePaths.Where(x => idsForTestSuitesContainingTestCase.Contains(x.Key)).Select(x => x.Value);
                foreach (var suiteLocation in suiteLocations)
                {
                    cache.Add(testLocation, testCase.Id, testCase.Title, suiteLocation);
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error(nameof(AddTestCasesToCache), ex);
            }
        }
    }
}
