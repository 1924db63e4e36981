// Stand-in for Microsoft.TeamFoundation.Build.Client: the service behind IBuildServer. Its state is build.xml of the state folder:
// <Builds><ProcessTemplate teamProject type serverPath/><ServiceHost name baseUrl/><Controller name serviceHost/>
// <Definition teamProject name description continuousIntegrationType controller dropLocation process><Mapping serverItem localItem type/>
// <Build id number status><ProjectNode .../></Build></Definition></Builds>
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Common;

namespace Microsoft.TeamFoundation.Build.Client
{
    internal class BuildServer : IBuildServer
    {
        private XDocument m_Document;

        /// <summary>
        /// Ignores the collection and keeps state in build.xml; TFS talks to the collection's
        /// server.
        /// </summary>
        public BuildServer(TfsTeamProjectCollection collection)
        {
        }

        // The state as last read by a call of this service.
        internal XElement Root
        {
            get { return m_Document.Root; }
        }

        public IBuildDefinition GetBuildDefinition(string teamProject, string name)
        {
            Load();
            var definition = Root.Elements("Definition").FirstOrDefault(d => (string)d.Attribute("teamProject") == teamProject && (string)d.Attribute("name") == name);
            if (definition == null)
            {
                throw new BuildDefinitionNotFoundException("TF215016: The build definition " + teamProject + "\\" + name + " does not exist.");
            }
            return new BuildDefinition(this, definition);
        }

        public IBuildDefinition CreateBuildDefinition(string teamProject)
        {
            Load();
            return new BuildDefinition(this, new XElement("Definition", new XAttribute("teamProject", teamProject)));
        }

        public IProcessTemplate[] QueryProcessTemplates(string teamProject, ProcessTemplateType[] types)
        {
            Load();
            return Root.Elements("ProcessTemplate")
                .Where(t => (string)t.Attribute("teamProject") == teamProject && types.Any(type => type.ToString() == (string)t.Attribute("type")))
                .Select(t => (IProcessTemplate)new BuildElement(this, t)).ToArray();
        }

        public IBuildServiceHost CreateBuildServiceHost(string name, Uri baseUrl)
        {
            Load();
            return new BuildElement(this, new XElement("ServiceHost", new XAttribute("name", name), new XAttribute("baseUrl", baseUrl)));
        }

        public IBuildController GetBuildController(string name)
        {
            Load();
            var controller = Root.Elements("Controller").FirstOrDefault(c => (string)c.Attribute("name") == name);
            if (controller == null)
            {
                throw new BuildControllerNotFoundException("TF215085: The build controller " + name + " does not exist.");
            }
            return new BuildElement(this, controller);
        }

        // Adds a new element under its parent (the root when none) and writes the state.
        internal void Save(XElement element, XElement parent)
        {
            if (element.Parent == null)
            {
                (parent ?? Root).Add(element);
            }
            element.Document.Save(TfsStandInRoot.Combine("build.xml"));
        }

        private void Load()
        {
            var file = TfsStandInRoot.Combine("build.xml");
            m_Document = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("Builds"));
        }
    }
}
