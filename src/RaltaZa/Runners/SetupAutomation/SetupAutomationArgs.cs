/*
 * Command-line arguments for the setup-automation runner, parsed by BizArk with '=' between name
 * and value; solution root, build flavor and TFS root are all required.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.SetupAutomation
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class SetupAutomationArgs : BuildArgsAndInfo, ISetupAutomationArgs
    {
        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Passed unchanged by SetupAutomationRunner to the block that inserts test results.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "TFS_ROOT")]
        public string TfsRoot { get; set; }
    }

}
