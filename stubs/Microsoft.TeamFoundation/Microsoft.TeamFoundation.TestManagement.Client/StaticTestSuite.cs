// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the static suite behind IStaticTestSuite (a TestSuite element; its Entry children are its sub-suites and test cases).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class StaticTestSuite : IStaticTestSuite
    {
        private readonly TestStore m_Store;
        private readonly XElement m_Element;

        internal StaticTestSuite(TestStore store, XElement element)
        {
            m_Store = store;
            m_Element = element;
        }

        internal XElement Element
        {
            get { return m_Element; }
        }

        public int Id
        {
            get { return (int?)m_Element.Attribute("SuiteId") ?? 0; }
        }

        public string Title
        {
            get { return (string)m_Element.Attribute("Title"); }
            set { m_Element.SetAttributeValue("Title", value); }
        }

        public IStaticTestSuite Parent
        {
            get
            {
                var parent = m_Store.Find("TestSuite", "SuiteId", (int?)m_Element.Attribute("ParentId"));
                return parent == null ? null : new StaticTestSuite(m_Store, parent);
            }
        }

        public ITestSuiteEntry TestSuiteEntry
        {
            get { return new TestSuiteEntry(m_Store, new XElement("Entry", new XAttribute("SuiteId", Id)), Parent as StaticTestSuite); }
        }

        public ITestSuiteEntryCollection Entries
        {
            get { return new TestSuiteEntryCollection(m_Store, this, null); }
        }

        public ITestSuiteEntryCollection TestCases
        {
            get { return new TestSuiteEntryCollection(m_Store, this, "TestCaseId"); }
        }

        public ITestSuiteCollection SubSuites
        {
            get { return new TestSuiteCollection(new TestSuiteEntryCollection(m_Store, this, "SuiteId").Select(e => e.TestSuite)); }
        }

        public ITestCaseCollection AllTestCases
        {
            get
            {
                var testCases = TestCases.Select(e => e.TestCase).Concat(SubSuites.OfType<IStaticTestSuite>().SelectMany(s => s.AllTestCases));
                return new TestCaseCollection(testCases.GroupBy(t => t.Id).Select(g => g.First()));
            }
        }

        /// <summary>
        /// Stores one configuration list on the suite itself, so it reaches every entry of the
        /// suite, unlike the real method, which sets them only on the entries passed;
        /// m_Store.UpdatePoints then runs only for passed entries that hold a test case.
        /// </summary>
        public void SetEntryConfigurations(IEnumerable<ITestSuiteEntry> entries, IEnumerable<IdAndName> configurations)
        {
            m_Element.SetAttributeValue("Configurations", string.Join(" ", configurations.Select(c => c.Id)));
            foreach (var entry in entries.Where(e => e.TestCase != null))
            {
                m_Store.UpdatePoints(m_Element, entry.TestCase.Id);
            }
            m_Store.Save();
        }
    }
}
