/*
 * Test-run settings: configuration name, classes, namespaces, assemblies, category, Testegator
 * type, chunk size, a flag tolerating a missing results file, and settable environment variables
 * in one string.
 */
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Runners.RunTests
{
    public interface IRunTestsArgs : IBuildInfo
    {
        string TestConfigurationName { get; }
        string[] TestClassNames { get; }
        string[] TestNamespaces { get; }
        string[] TestAssemblies { get; }
        string TestCategory { get; }
        TestegatorTestType TestegatorTestType { get; }
        int ChunkSize { get; }
        bool IgnoreMissingResultsFile { get; }
        string EnvironmentVariables { get; set; }
    }
}
