// Replacement for Microsoft.Build: a project file evaluated by Mono's xbuild engine with the given global properties.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Build.BuildEngine;
using Microsoft.Build.Execution;

namespace Microsoft.Build.Evaluation
{
    public class Project
    {
        private readonly BuildEngine.Project m_Project;
        private readonly IDictionary<string, string> m_GlobalProperties;
        private readonly string m_ToolsVersion;

        internal Project(string projectFile, IDictionary<string, string> globalProperties, string toolsVersion, ProjectCollection projectCollection)
        {
            FullPath = Path.GetFullPath(projectFile);
            m_GlobalProperties = new Dictionary<string, string>(globalProperties);
            m_ToolsVersion = toolsVersion;
            m_Project = projectCollection.Engine.CreateNewProject();
            foreach (var property in m_GlobalProperties)
                m_Project.GlobalProperties.SetProperty(property.Key, property.Value);
            m_Project.Load(FullPath);
        }

        public string FullPath { get; }

        public string DirectoryPath
        {
            get { return Path.GetDirectoryName(FullPath); }
        }

        public ICollection<ProjectItem> Items
        {
            // Each read builds a new list of new ProjectItem objects from the xbuild engine's
            // evaluated items, unlike MSBuild, where Items gives the project's own items.
            get { return m_Project.EvaluatedItems.Cast<BuildItem>().Select(item => new ProjectItem(item.Name, item.Include, item.FinalItemSpec)).ToList(); }
        }

        public ProjectInstance CreateProjectInstance()
        {
            return new ProjectInstance(FullPath, m_GlobalProperties, m_ToolsVersion);
        }
    }
}
