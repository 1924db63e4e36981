/*
 * Build settings plus user, password, build configuration id and build kind, each marked as a
 * required command-line argument shown in usage, so BizArk's parser fails validation when one is
 * absent.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;

namespace RaltaZa.Runners.GetGood
{
    public interface IGetGoodArgs : IBuildInfo
    {
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        string User { get; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        string Password { get; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        string BuildConfigId { get; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        BuildKind BuildKind { get; }
    }
}
