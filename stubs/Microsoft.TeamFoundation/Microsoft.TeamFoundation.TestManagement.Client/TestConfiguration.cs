// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the test configuration behind ITestConfiguration (a TestConfiguration element).
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestConfiguration : ITestConfiguration
    {
        private readonly TestStore m_Store;
        private readonly XElement m_Element;

        internal TestConfiguration(TestStore store, XElement element)
        {
            m_Store = store;
            m_Element = element;
        }

        public int Id
        {
            get { return (int?)m_Element.Attribute("ConfigurationId") ?? 0; }
        }

        public string Name
        {
            get { return (string)m_Element.Attribute("Name"); }
            set { m_Element.SetAttributeValue("Name", value); }
        }

        public string Description
        {
            get { return (string)m_Element.Attribute("Description"); }
            set { m_Element.SetAttributeValue("Description", value); }
        }

        public void Save()
        {
            if (m_Element.Parent == null)
            {
                m_Store.Attach(m_Element, "ConfigurationId");
            }
            m_Store.Save();
        }
    }
}
