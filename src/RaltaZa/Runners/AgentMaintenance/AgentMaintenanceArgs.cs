/*
 * Holds the command-line options for an agent maintenance run, parsed by BizArk using name=value
 * syntax. The solution root and build id are required, while triggered-by and the screen
 * resolution skip flag are optional. The build flavor is fixed rather than taken from the command
 * line.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.AgentMaintenance
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class AgentMaintenanceArgs : BuildArgsAndInfo, IAgentMaintenanceArgs
    {
        private string m_SolutionRoot;        
        private int m_BuildId;
        private string m_TriggeredBy;
        private bool m_SkipScreenResolution;

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        /// <summary>
        /// Always returns Release. Any assignment throws InvalidOperationException, so nothing may
        /// set this property on this type.
        /// </summary>
        public override BuildFlavor BuildFlavor
        {
            get { return BuildFlavor.Release; }
            set { throw new System.InvalidOperationException(); }
        }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        
        public int BuildId
        {
            get { return m_BuildId; }
            set { m_BuildId = value; }
        }

        [CmdLineArg(Required=false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        
        public string TriggeredBy
        {
            get { return m_TriggeredBy; }
            set { m_TriggeredBy = value; }
        }

        /// <summary>
        /// This flag defaults to false when it is not given, so the screen resolution step runs
        /// unless the flag is passed.
        /// </summary>
        [CmdLineArg(Required = false)]
        public bool SkipScreenResolution
        {
            get { return m_SkipScreenResolution; }
            set { m_SkipScreenResolution = value; }
        }
    }
}
