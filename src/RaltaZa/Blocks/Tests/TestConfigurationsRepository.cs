using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.Tests
{
    /// <summary>
    /// The configurations of a test configuration catalog, all of them or the one named; null when the catalog has none.
    /// </summary>
    public class TestConfigurationsRepository : ITestConfigurationsRepository
    {
        private readonly ITestConfigurationCatalogReader m_TestConfigurationCatalogReader;

        public TestConfigurationsRepository(ITestConfigurationCatalogReader testConfigurationCatalogReader)
        {
            m_TestConfigurationCatalogReader = testConfigurationCatalogReader;
        }

        public IEnumerable<TestConfigurationCatalogConfiguration> GetTestConfigurations(string filename, string configurationName = null)
        {
            var configurations = m_TestConfigurationCatalogReader.LoadTestConfigurationCatalog(filename);
            // A null or empty name returns every configuration, and a null array is passed through
            // as null.
            if (configurations == null || string.IsNullOrEmpty(configurationName))
                return configurations;
            // Names are matched exactly and case-sensitively; no match gives an empty array, not
            // null.
            return configurations.Where(c => c.Name == configurationName).ToArray();
        }
    }
}
