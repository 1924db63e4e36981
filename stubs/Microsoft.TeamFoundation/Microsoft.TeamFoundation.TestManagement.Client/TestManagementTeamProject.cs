// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the team project behind ITestManagementTeamProject and its plan, suite, test case and configuration helpers.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestManagementTeamProject : ITestManagementTeamProject, ITestPlanHelper, ITestSuiteHelper, ITestCaseHelper, ITestConfigurationHelper
    {
        private readonly TestStore m_Store;

        internal TestManagementTeamProject(TestStore store)
        {
            m_Store = store;
        }

        public ITestPlanHelper TestPlans
        {
            get { return this; }
        }

        public ITestSuiteHelper TestSuites
        {
            get { return this; }
        }

        public ITestCaseHelper TestCases
        {
            get { return this; }
        }

        public ITestConfigurationHelper TestConfigurations
        {
            get { return this; }
        }

        ITestPlanCollection ITestPlanHelper.Query(string query)
        {
            return new TestPlanCollection(m_Store.Query(query, "TestPlan", m_Store.Elements("TestPlan")).Select(e => new TestPlan(m_Store, e)));
        }

        ITestPlan ITestPlanHelper.Create()
        {
            return new TestPlan(m_Store, new XElement("TestPlan"));
        }

        ITestSuiteCollection ITestSuiteHelper.Query(string query)
        {
            // Every suite comes back as a static suite here, while the library's query can also
            // return query-based and requirement-based suites.
            return new TestSuiteCollection(m_Store.Query(query, "TestSuite", m_Store.Elements("TestSuite")).Select(e => new StaticTestSuite(m_Store, e)));
        }

        IStaticTestSuite ITestSuiteHelper.CreateStatic()
        {
            return new StaticTestSuite(m_Store, new XElement("TestSuite"));
        }

        ITestSuiteCollection ITestSuiteHelper.ReferencingTestCase(int testCaseId)
        {
            return new TestSuiteCollection(m_Store.Elements("TestSuite").Where(s => s.Elements("Entry").Any(e => (int?)e.Attribute("TestCaseId") == testCaseId))
                .Select(e => new StaticTestSuite(m_Store, e)));
        }

        ITestCase ITestCaseHelper.Find(int id)
        {
            return new TestCase(m_Store.Project.Store.GetWorkItem(id));
        }

        ITestCase ITestCaseHelper.Create()
        {
            return new TestCase(new WorkItem(m_Store.Project.WorkItemTypes["Test Case"]));
        }

        IList<ITestConfiguration> ITestConfigurationHelper.Query(string query)
        {
            return m_Store.Query(query, "TestConfiguration", m_Store.Elements("TestConfiguration")).Select(e => (ITestConfiguration)new TestConfiguration(m_Store, e)).ToList();
        }

        ITestConfiguration ITestConfigurationHelper.Create()
        {
            return new TestConfiguration(m_Store, new XElement("TestConfiguration"));
        }
    }
}
