/*
 * Declares three required command-line options, given as Name=value pairs: the solution root, the
 * build flavor, and one free-form value for the sample runner.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.Sample
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class SampleArgs : BuildArgsAndInfo, ISampleArgs, IBuildInfo
    {
        private string m_SolutionRoot;
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        private BuildFlavor m_BuildFlavor;
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor
        {
            get { return m_BuildFlavor; }
            set { m_BuildFlavor = value; }
        }

        /// <summary>
        /// SampleRunner passes this value unchanged to the sample block.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string MyArg1 { get; set; }
    }
}
