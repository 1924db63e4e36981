// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the entries behind ITestSuiteEntryCollection (all entries of a suite, or only those naming a test case or a suite).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestSuiteEntryCollection : ITestSuiteEntryCollection
    {
        private readonly TestStore m_Store;
        private readonly StaticTestSuite m_Suite;
        private readonly string m_Kind;

        internal TestSuiteEntryCollection(TestStore store, StaticTestSuite suite, string kind)
        {
            m_Store = store;
            m_Suite = suite;
            m_Kind = kind;
        }

        public int Count
        {
            get { return Enumerable.Count(this); }
        }

        // A new suite becomes a child of this suite in the same plan.
        public ITestSuiteEntry Add(ITestSuiteBase suite)
        {
            var child = ((StaticTestSuite)suite).Element;
            if (child.Parent == null)
            {
                child.SetAttributeValue("PlanId", (int)m_Suite.Element.Attribute("PlanId"));
                child.SetAttributeValue("ParentId", m_Suite.Id);
                m_Store.Attach(child, "SuiteId");
            }
            var entry = new XElement("Entry", new XAttribute("SuiteId", suite.Id));
            m_Suite.Element.Add(entry);
            m_Store.Save();
            return new TestSuiteEntry(m_Store, entry, m_Suite);
        }

        public void AddCases(IEnumerable<ITestCase> testCases)
        {
            foreach (var testCase in testCases)
            {
                if (m_Suite.Element.Elements("Entry").All(e => (int?)e.Attribute("TestCaseId") != testCase.Id))
                {
                    m_Suite.Element.Add(new XElement("Entry", new XAttribute("TestCaseId", testCase.Id)));
                }
                m_Store.UpdatePoints(m_Suite.Element, testCase.Id);
            }
            m_Store.Save();
        }

        public IEnumerator<ITestSuiteEntry> GetEnumerator()
        {
            return m_Suite.Element.Elements("Entry").Where(e => m_Kind == null || e.Attribute(m_Kind) != null)
                .Select(e => (ITestSuiteEntry)new TestSuiteEntry(m_Store, e, m_Suite)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
