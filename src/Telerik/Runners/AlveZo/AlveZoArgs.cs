using BizArk.Core.CmdLine;
using QualiSystems.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.AlveZo
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class AlveZoArgs : BuildArgsAndInfo, IAlveZoArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = true)]
        public string PackagePath { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = true)]
        public string PitcherRelativePath { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = true)]
        public string PackageName { get; set; }
        [CmdLineArg(Required = false, ShowInUsage = true)]
        public bool IgnoreCheckout { get; set; }


        private string m_SolutionRoot;
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }


        private BuildFlavor m_BuildFlavor;
        public override BuildFlavor BuildFlavor
        {
            get { return m_BuildFlavor; }
            set { m_BuildFlavor = value; }
        }
    }
}
