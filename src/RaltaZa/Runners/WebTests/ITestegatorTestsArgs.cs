/*
 * Testegator test-run settings: TFS root, configuration, classes, namespaces, assemblies,
 * category, environment variables in one string, test type, chunk size and missing-results
 * tolerance, plus a settable flag to drop databases on success.
 */
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Runners.WebTests
{
    public interface ITestegatorTestsArgs : IBuildInfo
    {
        string TfsRoot { get; }
        string TestConfigurationName { get; }
        string[] TestClassNames { get; }
        bool DropDatabasesOnSuccess { get; set; }
        string[] TestNamespaces { get; }
        string[] TestAssemblies { get; }
        string TestCategory { get; }
        string EnvironmentVariables { get; }
        TestegatorTestType TestegatorTestType { get; }
        int ChunkSize { get; }
        bool IgnoreMissingResultsFile { get; }
    }
}
