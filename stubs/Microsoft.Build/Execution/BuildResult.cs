// Replacement for Microsoft.Build: the result of a build submission (whether Mono's xbuild engine built it).
namespace Microsoft.Build.Execution
{
    public class BuildResult
    {
        internal BuildResult(BuildResultCode overallResult)
        {
            OverallResult = overallResult;
        }

        public BuildResultCode OverallResult { get; }
    }
}
