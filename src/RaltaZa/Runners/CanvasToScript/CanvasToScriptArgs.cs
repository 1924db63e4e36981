/*
 * Command-line arguments for the canvas conversion runner. SolutionRoot is required here because
 * the changed files list path and each file listed in it are combined with it.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.CanvasToScript
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class CanvasToScriptArgs : BuildArgsAndInfo, ICanvasToScriptArgs
    {
        /// <summary>
        /// Required, since every path the runner builds starts from it.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Relative to SolutionRoot. For example, changes.txt under C:\src is read from
        /// C:\src\changes.txt.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the TeamCity changed files list, relative to the solution root")]
        public string ChangedFilesFilePath { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies the check-in comment")]
        public string Comment { get; set; }
    }
}
