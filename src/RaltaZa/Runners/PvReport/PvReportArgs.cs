/*
 * Command-line arguments for the work-item report runner, parsed with '=' assignment. The solution
 * root, flavor, stored query name and target table are all required.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.PvReport
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class PvReportArgs : BuildArgsAndInfo, IPvReportArgs
    {
        #region Properties

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "SOLUTION_ROOT"),
        Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Name of a stored query, which the runner looks up within a fixed collection and project.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        [Description("Specifies name of TFS query. example: /TfsQuery1=V6.4 All Bugs")]
        public string TfsQuery { get; set; }


        /// <summary>
        /// Every work item the query returns is inserted into this table.
        /// </summary>
        [Description("Specifies table name in the db. example: /dbTable1=AllBugsLife")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string DbTable { get; set; }

        #endregion
    }

}
