/*
 * Build settings plus a settable clean-drop-before-copy flag.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using RaltaZa.Runners.CustomTests;

namespace RaltaZa.Runners.CopyEverything
{
    public interface ICopyEverythingArgs : IBuildInfo
    {
        /// <summary>
        /// BizArk's parser treats this switch as optional and lists it in usage text.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        bool CleanDropBeforeCopy { get; set; }
    }
}
