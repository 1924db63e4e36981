// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the test run behind ITestRun (a TestRun element; saving it adds a pending result for each added point).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Framework.Client;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestRun : ITestRun
    {
        private readonly TestStore m_Store;
        private readonly XElement m_Element;
        private readonly List<ITestPoint> m_AddedPoints = new List<ITestPoint>();

        internal TestRun(TestStore store, XElement element)
        {
            m_Store = store;
            m_Element = element;
        }

        public string Title
        {
            get { return (string)m_Element.Attribute("Title"); }
            set { m_Element.SetAttributeValue("Title", value); }
        }

        public void AddTestPoint(ITestPoint testPoint, TeamFoundationIdentity tester)
        {
            // tester is ignored, so saved results carry no tester, whereas the TFS client assigns
            // that identity to the point's result.
            m_AddedPoints.Add(testPoint);
        }

        public ITestCaseResultCollection QueryResults()
        {
            return new TestCaseResultCollection(m_Element.Elements("TestResult").Select(r => new TestCaseResult(m_Store, r)));
        }

        public void Save()
        {
            if (m_Element.Parent == null)
            {
                m_Store.Attach(m_Element, "RunId");
            }
            foreach (var point in m_AddedPoints)
            {
                m_Element.Add(new XElement("TestResult", new XAttribute("TestPointId", point.Id), new XAttribute("TestCaseId", point.TestCaseId),
                    new XAttribute("State", TestResultState.Pending), new XAttribute("Outcome", TestOutcome.Unspecified)));
            }
            m_AddedPoints.Clear();
            m_Store.Save();
        }
    }
}
