/*
 * Command-line arguments for build retry, parsed with BizArk using name=value syntax. Solution
 * root, build flavor, failing build ID, user and change number are required; only the password is
 * optional.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.BuildRetry
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class BuildRetryArgs : BuildArgsAndInfo, IBuildRetryArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Declared as long, the same type as BuildId in the analysis data.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public long FailingBuildId { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string User { get; set; }

        /// <summary>
        /// The only optional option here; it stays null when not passed.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string Password { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string ChangeNumber { get; set; }
    }
}
