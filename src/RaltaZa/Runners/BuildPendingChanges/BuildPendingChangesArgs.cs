/*
 * Holds the command-line options for building only the projects with pending changes, parsed by
 * BizArk using name=value syntax. The solution root, catalog path and build flavor are required,
 * while the core count is optional. Unlike the agent argument classes, this one lets the build
 * flavor be set from the command line. It also reports a fixed build name.
 */
using System.ComponentModel;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.BuildPendingChanges
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class BuildPendingChangesArgs : BuildArgsAndInfo, IBuildPendingChangesArgs
    {
        private string m_SolutionRoot;
        private string m_Catalog;
        private int m_Cores;
        private BuildFlavor m_Configuration;

        [Description("Specifies path to solution root")]
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage="SOLUTION_ROOT")]
        public override string SolutionRoot
        {
            get { return m_SolutionRoot; }
            set { m_SolutionRoot = value; }
        }

        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Specifies path to catalog solution")]
        public string Catalog
        {
            get { return m_Catalog; }
            set { m_Catalog = value; }
        }

        /// <summary>
        /// When this option is omitted, the int keeps its default of 0. That is the value the
        /// description gives for using all cores.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        [Description("Number of processors cores (specify 0 to use all)")]
        public int Cores
        {
            get { return m_Cores; }
            set { m_Cores = value; }
        }

        /// <summary>
        /// The backing field is named m_Configuration, but it stores the value exposed as
        /// BuildFlavor. Usage shows the accepted names Debug and Release.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = BizArk.Core.DefaultBoolean.True, Usage="Debug|Release")]
        public override BuildFlavor BuildFlavor
        {
            get { return m_Configuration; }
            set { m_Configuration = value; }
        }

        /// <summary>
        /// This value is fixed and cannot be changed from the command line.
        /// </summary>
        public override string BuildName
        {
            get { return "BuildPendingChanges"; }
        }
    }
}
