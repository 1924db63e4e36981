/*
 * Returns test configurations from a catalog file, optionally narrowed by a configuration name
 * that defaults to null.
 */
using System.Collections.Generic;

namespace RaltaZa.Blocks.Tests
{
    public interface ITestConfigurationsRepository
    {
        IEnumerable<TestConfigurationCatalogConfiguration> GetTestConfigurations(string filename, string configurationName = null);
    }
}
