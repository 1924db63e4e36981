// Replacement for Microsoft.Build: where the engine reads its toolsets (the values of Mono's Microsoft.Build.BuildEngine.ToolsetDefinitionLocations).
using System;

namespace Microsoft.Build.Evaluation
{
    [Flags]
    public enum ToolsetDefinitionLocations
    {
        None = 0,
        ConfigurationFile = 1,
        Registry = 2
    }
}
