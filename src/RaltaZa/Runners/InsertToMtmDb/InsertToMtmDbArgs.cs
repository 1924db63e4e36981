/*
 * Command-line arguments for the MTM database insert runner. Solution root, flavor and
 * source-control root are required, and the results path is optional. It also derives the path of
 * the assembly whose file version labels the inserted results.
 */
using System.IO;
using BizArk.Core;
using BizArk.Core.CmdLine;
using RaltaZa.Blocks.Cleanups;
using RaltaZa.Blocks.Tests;
using ValraLor.Infrastructure.Common.CopyFiles;
using RaltaZa.Blocks.Tests.Mtm;

namespace RaltaZa.Runners.InsertToMtmDb
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class InsertToMtmDbArgs : BuildArgsAndInfo, IInsertToMtmDbArgs
    {
        private string m_SolutionRoot;
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        private BuildFlavor m_BuildFlavor;
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public override BuildFlavor BuildFlavor
        {
            get { return m_BuildFlavor; }
            set { m_BuildFlavor = value; }
        }

        private string m_TfsRoot;
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "TFS_ROOT")]
        public string TfsRoot
        {
            get { return m_TfsRoot; }
            set { m_TfsRoot = value; }
        }

        private string m_TestsResultsPath;

        /// <summary>
        /// Optional. The runner falls back to SolutionRoot\UnitTestResults when this is null or
        /// empty.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string TestsResultsPath
        {
            get { return m_TestsResultsPath; }
            set { m_TestsResultsPath = value; }
        }

        /// <summary>
        /// Built from the inherited BinariesWithoutFlavorRoot, so it ignores BuildFlavor. The
        /// runner reads the file version of this DLL.
        /// </summary>
        public string PathToVersionAssembly
        {
            get { return Path.Combine(BinariesWithoutFlavorRoot, "ValraLor.Infrastructure.Common.dll"); }
        }
    }
}
