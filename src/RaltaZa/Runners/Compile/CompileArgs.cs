/*
 * Command-line arguments for compiling a solution. SolutionRoot and BuildFlavor are both required
 * because the base derives BinariesRoot from them, and the compile runner deletes that folder when
 * cleanup is asked for.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.Compile
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class CompileArgs : BuildArgsAndInfo, ICompileArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Passed as given to the compile block.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies path to the solution to build")]
        public string SolutionToBuild { get; set; }

        /// <summary>
        /// A bool that is false when not given, so binaries are kept by default.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "True|False")]
        [Description("Deletes the binaries folder before compiling")]
        public bool ShouldCleanupBinaries { get; set; }
    }
}
