/*
 * BuildMsTestArguments returns one argument string from an assembly, a results file, a profiler
 * flag, methods, a category and settings.
 */
namespace RaltaZa.Blocks.Tests
{
    public interface IMsTestArgumentsBuilder
    {
        string BuildMsTestArguments(string testAssemblyPath, string resultsFilePath,
            bool useMemoryProfiler, string[] testMethods, string testCategory, string testSettings);
    }
}
