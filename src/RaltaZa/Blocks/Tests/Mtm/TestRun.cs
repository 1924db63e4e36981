/*
 * Wraps one test run created on a plan, exposing only adding test points, reading results and
 * saving.
 */
using Microsoft.TeamFoundation.TestManagement.Client;
using IStaticTestSuite = Microsoft.TeamFoundation.TestManagement.Client.IStaticTestSuite;

namespace RaltaZa.Blocks.Tests.Mtm
{
    internal class TestRun
    { 
        private readonly ITestRun m_TestRun;

        public TestRun(string title, ITestPlan testPlan)
        {
            m_TestRun = testPlan.CreateTestRun(false);
            m_TestRun.Title = title;
        }

        public void AddTestPoint(ITestPoint tp)
        {
            // Passes null as the second argument for every point.
            m_TestRun.AddTestPoint(tp, null);
        }

        public ITestCaseResultCollection QueryTestsResults()
        {
            return m_TestRun.QueryResults();
        }

        public void Save()
        {
            m_TestRun.Save();
        }

    }
}
