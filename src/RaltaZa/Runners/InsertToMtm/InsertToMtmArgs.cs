/*
 * Command-line arguments for the MTM insert runner. Only the results folder is real input; the
 * inherited solution, flavor and build-name properties are fixed to constants.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using RaltaZa.Blocks.Tests;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.InsertToMtm
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class InsertToMtmArgs : BuildArgsAndInfo, IInsertToMtmArgs
    {
        /// <summary>
        /// Returns a constant and ignores assignments, so the base class never sees a real solution
        /// root for this runner.
        /// </summary>
        public override string SolutionRoot
        {
            get { return "UNUSED"; }
            set { }
        }

        public override BuildFlavor BuildFlavor
        {
            get { return default(BuildFlavor); }
            set { } 
        }

        public override string BuildName
        {
            get { return null; }
        }

        private string m_MtmResultsFolder;
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string MtmResultsFolder
        {
            get { return m_MtmResultsFolder; }
            set { m_MtmResultsFolder = value; }
        }
    }
}
