// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the test plan behind ITestPlan (a TestPlan element of the project's test state; saving a new plan gives it a root suite named as the plan).
using System;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestPlan : ITestPlan
    {
        private readonly TestStore m_Store;
        private readonly XElement m_Element;

        internal TestPlan(TestStore store, XElement element)
        {
            m_Store = store;
            m_Element = element;
        }

        public int Id
        {
            get { return (int?)m_Element.Attribute("PlanId") ?? 0; }
        }

        public string Name
        {
            get { return (string)m_Element.Attribute("PlanName"); }
            set { m_Element.SetAttributeValue("PlanName", value); }
        }

        public IStaticTestSuite RootSuite
        {
            get
            {
                var suite = m_Store.Find("TestSuite", "SuiteId", (int?)m_Element.Attribute("RootSuiteId"));
                return suite == null ? null : new StaticTestSuite(m_Store, suite);
            }
        }

        public Uri BuildUri
        {
            get { var uri = (string)m_Element.Attribute("BuildUri"); return uri == null ? null : new Uri(uri); }
            set { m_Element.SetAttributeValue("BuildUri", value); }
        }

        public void Save()
        {
            if (m_Element.Parent == null)
            {
                m_Store.Attach(m_Element, "PlanId");
                var root = new XElement("TestSuite", new XAttribute("PlanId", Id), new XAttribute("ParentId", 0), new XAttribute("Title", Name ?? string.Empty));
                m_Store.Attach(root, "SuiteId");
                m_Element.SetAttributeValue("RootSuiteId", (int)root.Attribute("SuiteId"));
            }
            m_Store.Save();
        }

        public ITestRun CreateTestRun(bool isAutomated)
        {
            // isAutomated is ignored, whereas the TFS client records it on the run as IsAutomated.
            return new TestRun(m_Store, new XElement("TestRun", new XAttribute("PlanId", Id)));
        }

        public ITestPointCollection QueryTestPoints(string query)
        {
            var points = m_Store.Elements("TestPoint").Where(p => (int)p.Attribute("PlanId") == Id);
            return new TestPointCollection(m_Store.Query(query, "TestPoint", points).Select(p => new TestPoint(m_Store, p)));
        }
    }
}
