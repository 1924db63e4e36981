// Stand-in for Microsoft.TeamFoundation.Build.Client: the build behind IBuildDetail (a Build element of its definition; its URI is vstfs:///Build/Build/<id>).
using System;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.Build.Client
{
    internal sealed class BuildDetail : IBuildDetail
    {
        private readonly BuildServer m_Server;
        private readonly XElement m_Element;

        internal BuildDetail(BuildServer server, XElement element)
        {
            m_Server = server;
            m_Element = element;
        }

        public string BuildNumber
        {
            get { return (string)m_Element.Attribute("number"); }
        }

        public Uri Uri
        {
            get { return new Uri("vstfs:///Build/Build/" + (int)m_Element.Attribute("id")); }
        }

        public IBuildInformation Information
        {
            get { return new BuildElement(m_Server, m_Element); }
        }

        public void FinalizeStatus(BuildStatus status)
        {
            m_Element.SetAttributeValue("status", status);
            m_Server.Save(m_Element, null);
        }
    }
}
