using System.ComponentModel;
using BizArk.Core.CmdLine;
using QualiSystems.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.Sample
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class SampleArgs : BuildArgsAndInfo, ISampleArgs, IBuildInfo
    {
        private string m_SolutionRoot;
        [CmdLineArg(Required = true, ShowInUsage = true, Usage = "SOLUTION_ROOT")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        private BuildFlavor m_BuildFlavor;
        [CmdLineArg(Required = true, ShowInUsage = true, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor
        {
            get { return m_BuildFlavor; }
            set { m_BuildFlavor = value; }
        }

        [CmdLineArg(Required = true, ShowInUsage = true)]
        public string MyArg1 { get; set; }
    }
}
