using System;
using System.Collections.Generic;

namespace ValraLor.Infrastructure.Common.Threading
{
    /// <summary>
    /// What <see cref="RunProcessThread"/> starts the process with.
    /// </summary>
    public class RunProcessStartInfo
    {
        internal RunProcessStartInfo()
        {
            EnvironemtVariables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public string Arguments { get; set; }

        /// <summary>The process's working directory; the current directory when empty.</summary>
        public string WorkingDirectory { get; set; }

        /// <summary>When set, every output and error line is also written to this file (created or overwritten).</summary>
        public string OutputFilename { get; set; }

        /// <summary>Variables added to (or replacing in) the environment the process inherits. The name is spelled as the callers spell it.</summary>
        public IDictionary<string, string> EnvironemtVariables { get; private set; }
    }
}
