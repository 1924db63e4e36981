// Stand-in for Microsoft.TeamFoundation.Build.Client: the plain parts of the build state (an element of build.xml) behind IBuildServiceHost, IBuildController,
// IProcessTemplate, IWorkspaceTemplate (a definition's mappings), IBuildInformation and IBuildProjectNode (a build's project nodes).
using System;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.Build.Client
{
    internal sealed class BuildElement : IBuildServiceHost, IBuildController, IProcessTemplate, IWorkspaceTemplate, IBuildInformation, IBuildProjectNode
    {
        private readonly BuildServer m_Server;
        private readonly XElement m_Element;
        private readonly XElement m_Parent;

        internal BuildElement(BuildServer server, XElement element, XElement parent = null)
        {
            m_Server = server;
            m_Element = element;
            m_Parent = parent;
        }

        internal XElement Element
        {
            get { return m_Element; }
        }

        public IBuildController CreateBuildController(string name)
        {
            return new BuildElement(m_Server, new XElement("Controller", new XAttribute("name", name), new XAttribute("serviceHost", (string)m_Element.Attribute("name"))));
        }

        public void AddMapping(string serverItem, string localItem, WorkspaceMappingType type)
        {
            m_Element.Add(new XElement("Mapping", new XAttribute("serverItem", serverItem), new XAttribute("localItem", localItem), new XAttribute("type", type)));
        }

        public IBuildProjectNode AddBuildProjectNode(DateTime finishTime, string flavor, string localPath, string platform, string serverPath, DateTime startTime, string targetNames)
        {
            return new BuildElement(m_Server, new XElement("ProjectNode", new XAttribute("flavor", flavor), new XAttribute("localPath", localPath),
                new XAttribute("platform", platform), new XAttribute("serverPath", serverPath), new XAttribute("startTime", startTime),
                new XAttribute("finishTime", finishTime), new XAttribute("targetNames", targetNames)), m_Element);
        }

        public void Save()
        {
            m_Server.Save(m_Element, m_Parent);
        }
    }
}
