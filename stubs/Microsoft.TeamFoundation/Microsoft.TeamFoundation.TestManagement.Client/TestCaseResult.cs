// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the result behind ITestCaseResult (a TestResult element of a run; saving it records who and when).
using System;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestCaseResult : ITestCaseResult
    {
        private readonly TestStore m_Store;
        private readonly XElement m_Element;

        internal TestCaseResult(TestStore store, XElement element)
        {
            m_Store = store;
            m_Element = element;
        }

        public int TestPointId
        {
            get { return (int)m_Element.Attribute("TestPointId"); }
        }

        public TestResultState State
        {
            // Enum.Parse throws when the State attribute is absent; the real property does not
            // throw for a missing value.
            get { return (TestResultState)Enum.Parse(typeof(TestResultState), (string)m_Element.Attribute("State")); }
            set { m_Element.SetAttributeValue("State", value); }
        }

        public TestOutcome Outcome
        {
            // Likewise throws when the Outcome attribute is absent.
            get { return (TestOutcome)Enum.Parse(typeof(TestOutcome), (string)m_Element.Attribute("Outcome")); }
            set { m_Element.SetAttributeValue("Outcome", value); }
        }

        public TimeSpan Duration
        {
            get { return (TimeSpan?)m_Element.Attribute("Duration") ?? TimeSpan.Zero; }
            set { m_Element.SetAttributeValue("Duration", XmlConvert.ToString(value)); }
        }

        public string ErrorMessage
        {
            get { return (string)m_Element.Attribute("ErrorMessage"); }
            set { m_Element.SetAttributeValue("ErrorMessage", value); }
        }

        public string RunByName
        {
            get { return (string)m_Element.Attribute("RunBy"); }
        }

        public DateTime LastUpdated
        {
            get { return (DateTime?)m_Element.Attribute("LastUpdated") ?? DateTime.MinValue; }
        }

        public void Save()
        {
            m_Element.SetAttributeValue("RunBy", Environment.UserName);
            m_Element.SetAttributeValue("LastUpdated", DateTime.Now);
            m_Store.Save();
        }
    }
}
