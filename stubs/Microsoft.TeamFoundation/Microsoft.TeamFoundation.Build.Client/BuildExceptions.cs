// Stand-in for Microsoft.TeamFoundation.Build.Client: BuildFailedException, BuildDefinitionNotFoundException, BuildControllerNotFoundException.
using System;

namespace Microsoft.TeamFoundation.Build.Client
{
    public class BuildFailedException : Exception
    {
        public BuildFailedException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Derives straight from Exception here; the real one derives from BuildServerException.
    /// </summary>
    public class BuildDefinitionNotFoundException : Exception
    {
        public BuildDefinitionNotFoundException(string message)
            : base(message)
        {
        }
    }

    public class BuildControllerNotFoundException : Exception
    {
        public BuildControllerNotFoundException(string message)
            : base(message)
        {
        }
    }
}
