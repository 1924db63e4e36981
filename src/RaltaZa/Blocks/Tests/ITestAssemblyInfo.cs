namespace RaltaZa.Blocks.Tests
{
    public interface ITestAssemblyInfo
    {
        string Path { get; }
        string ConfigurationCatalogPath { get; }
    }
}
