// Replacement for Microsoft.Build: what one build submission builds (a project file or instance, its global properties, tools version and targets).
using System.Collections.Generic;

namespace Microsoft.Build.Execution
{
    public class BuildRequestData
    {
        public BuildRequestData(ProjectInstance projectInstance, string[] targetsToBuild)
            : this(projectInstance.FullPath, projectInstance.GlobalProperties, projectInstance.ToolsVersion, targetsToBuild, null)
        {
        }

        /// <summary>
        /// hostServices is dropped, whereas Microsoft.Build keeps it as HostServices.
        /// </summary>
        public BuildRequestData(string projectFullPath, IDictionary<string, string> globalProperties, string toolsVersion, string[] targetsToBuild, HostServices hostServices)
        {
            ProjectFullPath = projectFullPath;
            GlobalProperties = globalProperties;
            ExplicitlySpecifiedToolsVersion = toolsVersion;
            TargetNames = targetsToBuild;
        }

        public string ProjectFullPath { get; }

        public IDictionary<string, string> GlobalProperties { get; }

        public string ExplicitlySpecifiedToolsVersion { get; }

        public ICollection<string> TargetNames { get; }
    }
}
