namespace RaltaZa.Runners.Ding
{
    using BizArk.Core.CmdLine;

    /// <summary>
    /// Arguments for the ding runner 
    /// </summary>
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class DingArgs : BuildArgsAndInfo, IDingArgs
    {
        /// <summary>
        /// No need to use solution root - ignore
        /// </summary>
        public override string SolutionRoot
        {
            get
            {
                // Always empty, never null; values passed in are dropped by the setter below.
                return string.Empty;
            }

            set
            {
                // No need to set the solution root - ignore
            }
        }

        /// <summary>
        /// No need to use build flavor - ignore
        /// </summary>
        public override ValraLor.Infrastructure.Common.CopyFiles.BuildFlavor BuildFlavor
        {
            get
            {
                // Always Debug, whatever was supplied on the command line.
                return ValraLor.Infrastructure.Common.CopyFiles.BuildFlavor.Debug;
            }

            set
            {
                // No need to use build flavor - ignore
            }
        }

        /// <summary>
        /// On and Off are separate flags; this class does not reject both or neither being given.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public bool On { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = BizArk.Core.DefaultBoolean.True)]
        public bool Off { get; set; }
    }
}
