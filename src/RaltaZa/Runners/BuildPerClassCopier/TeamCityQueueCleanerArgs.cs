/*
 * Command-line arguments for the queue cleaner, parsed with BizArk using name=value syntax. The
 * required ID fragment is also accepted under the alias confId.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;
using System.ComponentModel;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class TeamCityQueueCleanerArgs : BuildArgsAndInfo, ITeamCityQueueCleanerArgs
    {
        /// <summary>
        /// These two overrides carry no CmdLineArg attributes, so they are not declared as required
        /// options here.
        /// </summary>
        public override string SolutionRoot { get; set; }

        public override BuildFlavor BuildFlavor { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Alias = "confId")]
        [Description("Partial or full build configuration ID to be removed, for example Trunk_Red or just Red, cae insensitive")]
        public string PartOfBuildConfigurationId { get; set; }

        /// <summary>
        /// A bool that is not set stays false, so unless the flag is passed the block receives
        /// false.
        /// </summary>
        [Description("If this flag is set, it will actually remove from queue, otherwise only print to the console")]
        [CmdLineArg(ShowInUsage = DefaultBoolean.True)]
        public bool RemoveFromQueue { get; set; }
    }
}
