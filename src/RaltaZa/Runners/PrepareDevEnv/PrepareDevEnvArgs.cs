/*
 * Declares the developer-environment options: two optional skip switches. SolutionRoot always
 * returns a fixed placeholder string, and its setter discards input.
 */
using System.ComponentModel;
using BizArk.Core;
using BizArk.Core.CmdLine;

namespace RaltaZa.Runners.PrepareDevEnv
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class PrepareDevEnvArgs : BuildArgsAndInfo, IPrepareDevEnvArgs
    {
        public override string SolutionRoot { get { return "UNUSDED"; } set {} }

        public override ValraLor.Infrastructure.Common.CopyFiles.BuildFlavor BuildFlavor { get; set; }

        /// <summary>
        /// Both switches stay false when omitted. PrepareDevEnvRunner passes them positionally to
        /// the prepare block, SkipR first.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Skip ReSharper Extensions deployment")]
        public bool SkipR { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        [Description("Skip Language Generator custom tool deployment")]
        public bool SkipLang { get; set; }
    }
}
