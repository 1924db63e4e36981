/*
 * Holds the command-line options for agent preparation, parsed by BizArk using name=value syntax.
 * The solution root is required. Two optional flags let AgentPrepRunner skip the antivirus part of
 * verification and the screen resolution step. The build flavor is fixed at Release.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.AgentPrep
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class AgentPrepArgs : BuildArgsAndInfo, IAgentPrepArgs
    {
        private string m_SolutionRoot;
        private bool m_SkipAntiVirus;
        private bool m_SkipScreenResolution;

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        /// <summary>
        /// Returns Release, and any assignment throws InvalidOperationException.
        /// </summary>
        public override BuildFlavor BuildFlavor
        {
            get { return BuildFlavor.Release; }
            set { throw new System.InvalidOperationException(); }
        }

        /// <summary>
        /// This flag is passed straight into the verify step. It defaults to false, so antivirus
        /// checks run unless the flag is given.
        /// </summary>
        [CmdLineArg(Required = false)]
        public bool SkipAntiVirus
        {
            get { return m_SkipAntiVirus; }
            set { m_SkipAntiVirus = value; }
        }

        [CmdLineArg(Required = false)]
        public bool SkipScreenResolution
        {
            get { return m_SkipScreenResolution; }
            set { m_SkipScreenResolution = value; }
        }

    }
}
