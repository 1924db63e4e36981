// Replacement for Microsoft.Build: the projects loaded through one Mono xbuild engine (Microsoft.Build.BuildEngine.Engine).
using System.Collections.Generic;
using Microsoft.Build.BuildEngine;

namespace Microsoft.Build.Evaluation
{
    public class ProjectCollection
    {
        internal Engine Engine { get; } = new Engine();

        public Project LoadProject(string fileName)
        {
            return LoadProject(fileName, new Dictionary<string, string>(), null);
        }

        public Project LoadProject(string fileName, IDictionary<string, string> globalProperties, string toolsVersion)
        {
            // Always builds a new Project, whereas Microsoft.Build's LoadProject returns an
            // already loaded matching one.
            return new Project(fileName, globalProperties, toolsVersion, this);
        }
    }
}
