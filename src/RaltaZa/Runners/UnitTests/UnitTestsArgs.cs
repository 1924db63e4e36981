/*
 * Declares the command-line options for a unit test run: a required solution root and a required
 * build flavor, parsed with the shared '=' delimiter.
 */
using ValraLor.Infrastructure.Common.CopyFiles;
using System.ComponentModel;
using BizArk.Core.CmdLine;

namespace RaltaZa.Runners.UnitTests
{
    [CmdLineOptions(AssignmentDelimiter = BasicArgs.AssignmentDelimiter)]
    internal class UnitTestsArgs : BuildArgsAndInfo, IUnitTestsArgs
    {
        private string m_SolutionRoot;
        private BuildFlavor m_BuildFlavor;

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor
        {
            get { return m_BuildFlavor; }
            set { m_BuildFlavor = value; }
        }
    }
}
