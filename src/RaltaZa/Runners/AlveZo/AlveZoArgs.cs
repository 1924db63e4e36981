/*
 * Holds the command-line values for the AlveZo run, which BizArk parses into properties. The
 * package path, pitcher-relative path and package name must be supplied, while the checkout switch
 * is optional. SolutionRoot and BuildFlavor override the BuildArgsAndInfo base with plain backing
 * fields.
 */
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.AlveZo
{
    /// <summary>
    /// Values are written as Name=value, for example PackageName=Core.
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class AlveZoArgs : BuildArgsAndInfo, IAlveZoArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string PackagePath { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string PitcherRelativePath { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public string PackageName { get; set; }
        /// <summary>
        /// Optional flag that stays false when it is not given.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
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
