/*
 * Declares the database comparer's command-line options, and all of them are optional.
 * SolutionRoot and BuildFlavor always return an empty string and Debug. Their setters discard any
 * input, so these base options have no effect here.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.DatabaseComparer
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class DatabaseComparerArgs : BuildArgsAndInfo, IDatabaseComparerArgs
    {
        public override string SolutionRoot { get { return ""; } set {} }

        public override BuildFlavor BuildFlavor { get {return BuildFlavor.Debug; } set  {} }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string ChangesFolder { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string HistoryFolder { get; set; }

        /// <summary>
        /// When omitted, this flag stays at the bool default of false. It is passed to the comparer
        /// as its send-email switch.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public bool SendEmail { get; set; }
    }
}
