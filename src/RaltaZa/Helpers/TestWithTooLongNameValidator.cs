/*
 * Fails the run when any test method name in an assembly is longer than 136 characters. The
 * extractor supplies test methods and this class keeps only those over the limit. It writes them
 * to a CSV report next to the assembly, publishes the report as an artifact and then throws.
 */
using System.IO;
using System.Linq;
using RaltaZa.Runners;

namespace RaltaZa.Helpers
{
    using Humanizer;
    using RaltaZa.Logging;
    using RaltaZa.Runners.BuildAnalyzer;

    public class TestWithTooLongNameValidator : ITestWithTooLongNameValidator
    {
        /// <summary>
        /// Applies to the method name alone, not to the class or namespace: a 136-character name
        /// passes and a 137-character name fails.
        /// </summary>
        private const int MaximumTestNameLength = 136;

        private readonly ITestsWithTooLongNameExtractor m_WithTooLongNameExtractor;

        private readonly ICsvFileGenerator m_CsvFileGenerator;

        private readonly ITeamCityInteractLogger m_TeamCityInteractLogger;

        public TestWithTooLongNameValidator(ITestsWithTooLongNameExtractor withTooLongNameExtractor, ICsvFileGenerator csvFileGenerator, ITeamCityInteractLogger teamCityInteractLogger)
        {
            m_WithTooLongNameExtractor = withTooLongNameExtractor;
            m_CsvFileGenerator = csvFileGenerator;
            m_TeamCityInteractLogger = teamCityInteractLogger;
        }

        public void Validate(string assemblyPath)
        {
            var withToLongNames = m_WithTooLongNameExtractor.GetTestsWithTooLongNames(assemblyPath).Where(t => t.Name.Length > MaximumTestNameLength).ToList();

            if (!withToLongNames.Any())
            {
                return;
            }

            // The report is written and published before the exception, so it exists even though
            // the run fails.
            var reportPath = GetReportPath(assemblyPath);
            this.m_CsvFileGenerator.GenerateCsvFile(withToLongNames, reportPath);
            this.m_TeamCityInteractLogger.PublishArtifacts(reportPath);

            // Humanizer's ToQuantity pluralises the noun with the count, e.g. 3 gives "3 tests".
            throw new RaltaZaFailedException($"{"test".ToQuantity(withToLongNames.Count)} having name longer than {MaximumTestNameLength}");
        }

        private static string GetReportPath(string assemblyPath)
        {
            // Uses a random file name with a .csv extension. It goes in the assembly's directory,
            // or in the temp folder when GetDirectoryName returns null, as it does for a root
            // path.
            return Path.Combine(Path.GetDirectoryName(assemblyPath) ?? Path.GetTempPath(), Path.ChangeExtension(Path.GetRandomFileName(), ".csv"));
        }
    }
}
