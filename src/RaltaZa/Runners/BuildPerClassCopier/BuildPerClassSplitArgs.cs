/*
 * Command-line arguments for the per-class split runner, parsed with BizArk using name=value
 * syntax. Every option declared here is required except RedProjectId. BinariesRoot is not declared
 * in this class; the runner joins it with AssemblyName to find the test assembly.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Testegator;
using System.ComponentModel;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class BuildPerClassSplitArgs : BuildArgsAndInfo, IBuildPerClassSplitArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string AssemblyName { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public TestegatorTestType TestegatorTestType { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string GreenProjectId { get; set; }

        /// <summary>
        /// Optional. When null or empty, the runner skips the Red pass and only handles
        /// configurations in the Green project.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string RedProjectId { get; set; }

        /// <summary>
        /// Not used as given: the runner passes it, together with CurrentBuildProjectId, through
        /// the branch ID creator, and attaches the template ID that comes back.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string BuildTemplateId { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string CurrentBuildProjectId { get; set; }

    }
}
