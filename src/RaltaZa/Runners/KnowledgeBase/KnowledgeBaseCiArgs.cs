/*
 * Command-line arguments for the knowledge-base CI runner, parsed by BizArk with '=' as the
 * assignment delimiter; all three declared options are required, and the base class supplies the
 * rest, such as BinariesRoot.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.KnowledgeBase
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class KnowledgeBaseCiArgs : BuildArgsAndInfo, IKnowledgeBaseCiArgs
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "<SOLUTION_ROOT>")]
        [Description("Specifies path to solution root")]
        public override string SolutionRoot { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "Debug|Release")]
        public override BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Root of the HTML site; KnowledgeBaseCiRunner writes the packed help to
        /// CloudShell\help.zip beneath it.
        /// </summary>
        [Description("Specifies path to HTML site root")]
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True, Usage = "<HTML_SITE_ROOT>")]
        public string HtmlSiteRoot { get; set; }
    }
}
