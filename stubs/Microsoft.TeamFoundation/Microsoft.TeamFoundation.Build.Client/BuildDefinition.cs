// Stand-in for Microsoft.TeamFoundation.Build.Client: the build definition behind IBuildDefinition (a Definition element of build.xml; its builds are Build children).
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.Build.Client
{
    internal sealed class BuildDefinition : IBuildDefinition
    {
        private readonly BuildServer m_Server;
        private readonly XElement m_Element;

        internal BuildDefinition(BuildServer server, XElement element)
        {
            m_Server = server;
            m_Element = element;
        }

        public string Name
        {
            get { return (string)m_Element.Attribute("name"); }
            set { m_Element.SetAttributeValue("name", value); }
        }

        public string Description
        {
            get { return (string)m_Element.Attribute("description"); }
            set { m_Element.SetAttributeValue("description", value); }
        }

        public ContinuousIntegrationType ContinuousIntegrationType
        {
            get { return (ContinuousIntegrationType)System.Enum.Parse(typeof(ContinuousIntegrationType), (string)m_Element.Attribute("continuousIntegrationType") ?? "None"); }
            set { m_Element.SetAttributeValue("continuousIntegrationType", value); }
        }

        public IBuildController BuildController
        {
            get { return m_Server.GetBuildController((string)m_Element.Attribute("controller")); }
            set { m_Element.SetAttributeValue("controller", (string)((BuildElement)value).Element.Attribute("name")); }
        }

        public string DefaultDropLocation
        {
            get { return (string)m_Element.Attribute("dropLocation"); }
            set { m_Element.SetAttributeValue("dropLocation", value); }
        }

        public IWorkspaceTemplate Workspace
        {
            get { return new BuildElement(m_Server, m_Element); }
        }

        public IProcessTemplate Process
        {
            get { return m_Server.Root.Elements("ProcessTemplate").Where(t => (string)t.Attribute("serverPath") == (string)m_Element.Attribute("process")).Select(t => new BuildElement(m_Server, t)).FirstOrDefault(); }
            set { m_Element.SetAttributeValue("process", (string)((BuildElement)value).Element.Attribute("serverPath")); }
        }

        public void Save()
        {
            m_Server.Save(m_Element, null);
        }

        public IBuildDetail[] QueryBuilds()
        {
            return m_Element.Elements("Build").Select(b => (IBuildDetail)new BuildDetail(m_Server, b)).ToArray();
        }

        public IBuildDetail CreateManualBuild(string buildNumber)
        {
            // Unlike TFS, which assigns build ids on the server, the id here is one more than the
            // highest Build id anywhere in build.xml, across all definitions: with builds 3 and 7
            // present the new build gets 8, and it gets 1 when there are none.
            var id = m_Server.Root.Descendants("Build").Select(b => (int)b.Attribute("id")).DefaultIfEmpty(0).Max() + 1;
            var build = new XElement("Build", new XAttribute("id", id), new XAttribute("number", buildNumber), new XAttribute("status", BuildStatus.InProgress));
            m_Server.Save(build, m_Element);
            return new BuildDetail(m_Server, build);
        }
    }
}
