/*
 * Declares the command-line options for an experimental run. Only the solution root is required.
 * The optional solution, tests catalog and MSBuild arguments stay null unless they are given, and
 * the runner performs a step only for each of the first two that is present. The build flavor is
 * always Release and rejects assignment, so it cannot be chosen on the command line.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Runners.Playground
{
    [CmdLineOptions(AssignmentDelimiter = BasicArgs.AssignmentDelimiter)]
    public class PlaygroundArgs : BuildArgsAndInfo, IPlaygroundArgs
    {
        private string m_SolutionRoot;
        private string m_SolutionToBuild;
        private string m_TestsCatalogFile;
        private string m_MsBuildArgs;

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        /// <summary>
        /// Has no CmdLineArg attribute. The getter is constant and the setter throws
        /// InvalidOperationException.
        /// </summary>
        public override BuildFlavor BuildFlavor
        {
            get { return ValraLor.Infrastructure.Common.CopyFiles.BuildFlavor.Release; }
            set { throw new System.InvalidOperationException(); }
        }

        [Description("Specifies path to solution root (optional)")]
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string SolutionToBuild
        {
            get { return m_SolutionToBuild; }
            set { m_SolutionToBuild = value; }
        }

        [Description("Path to tests catalog file (optional)")]
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string TestsCatalogFile
        {
            get { return m_TestsCatalogFile; }
            set { m_TestsCatalogFile = value; }
        }

        /// <summary>
        /// Only stored here, because PlaygroundRunner does not read this value.
        /// </summary>
        [Description("Args to send to MSBuild (optional)")]
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string MsBuildArgs
        {
            get { return m_MsBuildArgs; }
            set { m_MsBuildArgs = value; }
        }
    }
}
