// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the suite entry behind ITestSuiteEntry (an Entry element naming a sub-suite or a test case).
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestSuiteEntry : ITestSuiteEntry
    {
        private readonly TestStore m_Store;
        private readonly XElement m_Element;
        private readonly StaticTestSuite m_ParentTestSuite;

        internal TestSuiteEntry(TestStore store, XElement element, StaticTestSuite parentTestSuite)
        {
            m_Store = store;
            m_Element = element;
            m_ParentTestSuite = parentTestSuite;
        }

        public int Id
        {
            get { return (int?)m_Element.Attribute("TestCaseId") ?? (int)m_Element.Attribute("SuiteId"); }
        }

        public ITestCase TestCase
        {
            get { return m_Element.Attribute("TestCaseId") == null ? null : new TestCase(m_Store.Project.Store.GetWorkItem(Id)); }
        }

        public ITestSuiteBase TestSuite
        {
            get
            {
                var suite = m_Element.Attribute("SuiteId") == null ? null : m_Store.Find("TestSuite", "SuiteId", Id);
                return suite == null ? null : new StaticTestSuite(m_Store, suite);
            }
        }

        public IStaticTestSuite ParentTestSuite
        {
            get { return m_ParentTestSuite; }
        }
    }
}
