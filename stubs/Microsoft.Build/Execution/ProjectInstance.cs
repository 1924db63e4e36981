// Replacement for Microsoft.Build: a project ready to build (its file, global properties and tools version), built by BuildManager.
using System.Collections.Generic;

namespace Microsoft.Build.Execution
{
    public class ProjectInstance
    {
        internal ProjectInstance(string fullPath, IDictionary<string, string> globalProperties, string toolsVersion)
        {
            FullPath = fullPath;
            GlobalProperties = globalProperties;
            ToolsVersion = toolsVersion;
        }

        public string FullPath { get; }

        public IDictionary<string, string> GlobalProperties { get; }

        public string ToolsVersion { get; }
    }
}
