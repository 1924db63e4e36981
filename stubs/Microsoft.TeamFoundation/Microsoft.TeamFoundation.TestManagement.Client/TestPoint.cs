// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the test point behind ITestPoint (a TestPoint element; its most recent result is the last saved result of any run).
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestPoint : ITestPoint
    {
        private readonly TestStore m_Store;
        private readonly XElement m_Element;

        internal TestPoint(TestStore store, XElement element)
        {
            m_Store = store;
            m_Element = element;
        }

        public int Id
        {
            get { return (int)m_Element.Attribute("PointId"); }
        }

        public int TestCaseId
        {
            get { return (int)m_Element.Attribute("TestCaseId"); }
        }

        public ITestPlan Plan
        {
            get { return new TestPlan(m_Store, m_Store.Find("TestPlan", "PlanId", (int)m_Element.Attribute("PlanId"))); }
        }

        public ITestCaseResult MostRecentResult
        {
            get
            {
                var result = m_Store.Elements("TestRun").Elements("TestResult")
                    .Where(r => (int)r.Attribute("TestPointId") == Id && r.Attribute("LastUpdated") != null)
                    .OrderBy(r => (System.DateTime)r.Attribute("LastUpdated")).LastOrDefault();
                return result == null ? null : new TestCaseResult(m_Store, result);
            }
        }
    }
}
