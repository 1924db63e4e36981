/*
 * Holds the lazy runner's command-line options, which BizArk parses using '=' between an option
 * name and its value. The class implements several option interfaces, so each consumer reads only
 * the values it needs.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using System.IO;

namespace RaltaZa.Runners.Lazy
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class LazyArgs : BuildArgsAndInfo, ILazyArgs, IServerOptions, ISetupOptions, IRootFolderOption
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public override string SolutionRoot { get; set; }

        public override BuildFlavor BuildFlavor { get; set; }

        public string CatalogPath
        {
            // Derived from SolutionRoot, so Path.Combine throws if SolutionRoot is null. For
            // example, a root of C:\src gives C:\src\Build\Build.sln.
            get { return Path.Combine(SolutionRoot, "Build", "Build.sln"); }
        }

        [CmdLineArg(ShowInUsage = DefaultBoolean.True)]
        public string Args { get; set; }

        [CmdLineArg(ShowInUsage = DefaultBoolean.True, Usage = "Verbose mode, show debug output")]
        public bool Verbose { get; set; }

        [CmdLineArg(ShowInUsage = DefaultBoolean.True)]
        public string Db { get; set; }

        [CmdLineArg(ShowInUsage = DefaultBoolean.True)]
        public string Data { get; set; }

        [CmdLineArg(ShowInUsage = DefaultBoolean.True)]
        public string Root { get; set; }
    }
}
