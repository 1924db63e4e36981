/*
 * Pipeline settings: build id, test assemblies, extractor type, class names, category,
 * missing-results tolerance, TFS and test settings roots; with IBuildInfo they supply
 * ITestNameExtractor's parameters.
 */
namespace RaltaZa.Runners.TestsPipeline
{
    public interface ITestsPipelineArgs : IBuildInfo
    {
        long BuildId { get; }
        string[] TestAssemblies { get; }
        ExtractorType ExtractorType { get; }
        string[] TestClassNames { get; }
        string TestCategory { get; }
        bool IgnoreMissingResultsFile { get; }
        string TfsRoot { get; }
        string TestSettingsRoot { get; }
    }
}
