/*
 * Loads a test configuration catalog through the XML loader and returns its configurations,
 * checking the file against the schema embedded in this assembly.
 */
using System.Reflection;
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.Tests
{
    public class TestConfigurationCatalogReader : ITestConfigurationCatalogReader
    {
        private readonly IXmlFileLoader m_XmlFileLoader;

        public TestConfigurationCatalogReader(IXmlFileLoader xmlFileLoader)
        {
            m_XmlFileLoader = xmlFileLoader;
        }

        public TestConfigurationCatalogConfiguration[] LoadTestConfigurationCatalog(string filename)
        {
            // The schema is read from this manifest resource name, so renaming or moving the .xsd
            // means changing this string.
            return m_XmlFileLoader.LoadFromFile<TestConfigurationCatalog>(
                Assembly.GetExecutingAssembly().GetManifestResourceStream("RaltaZa.Blocks.Tests.TestConfigurationCatalog.xsd"),
                "http://schemas.valralor.com/TestConfigurationCatalog.xsd",
                filename).Configurations;
        }
    }
}
