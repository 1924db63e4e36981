namespace RaltaZa.Blocks.Tests
{
    public class TestAssemblyInfo : ITestAssemblyInfo
    {
        public TestAssemblyInfo(string path, string configurationCatalogPath)
        {
            Path = path;
            ConfigurationCatalogPath = configurationCatalogPath;
        }

        public string Path { get; private set; }
        public string ConfigurationCatalogPath { get; private set; }
    }
}
