/*
 * Picks the test names to run from an assembly by build id, extractor type, flavor and class
 * names; calls pass through LoggingInterceptor when enabled.
 */
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.TestsPipeline
{
    [Intercept("LoggingInterceptor")]
    public interface ITestNameExtractor
    {
        string[] GetTestsToBeExecuted(string testAssembly, string solutionRoot, long buildId, ExtractorType extractorType,
            BuildFlavor buildFlavor, string[] testClassesNames);
    }
}
