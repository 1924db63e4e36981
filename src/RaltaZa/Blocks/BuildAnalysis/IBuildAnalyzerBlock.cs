/*
 * Analyze takes a build id, a stability flag, a binaries root and a solution root; calls are
 * intercepted.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.BuildAnalysis
{
    [Intercept("LoggingInterceptor")]
    public interface IBuildAnalyzerBlock
    {
        void Analyze(long buildId, bool isStable, string binariesRoot, string solutionRoot);
    }
}
