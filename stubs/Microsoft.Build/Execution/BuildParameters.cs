// Replacement for Microsoft.Build: the loggers and toolset locations of a build. Mono's xbuild engine builds one submission
// at a time in this process, so MaxNodeCount is kept but builds no more at once.
using System.Collections.Generic;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Framework;

namespace Microsoft.Build.Execution
{
    public class BuildParameters
    {
        public BuildParameters()
        {
        }

        /// <summary>
        /// Collection ignored; MSBuild copies settings from it.
        /// </summary>
        public BuildParameters(ProjectCollection projectCollection)
        {
        }

        public IEnumerable<ILogger> Loggers { get; set; } = new ILogger[0];

        public ToolsetDefinitionLocations ToolsetDefinitionLocations { get; set; } = ToolsetDefinitionLocations.ConfigurationFile | ToolsetDefinitionLocations.Registry;

        public int MaxNodeCount { get; set; } = 1;
    }
}
