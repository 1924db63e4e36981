/*
 * Reads a tests catalog file into an array of test assembly info entries.
 */
namespace RaltaZa.Blocks.Tests
{
	public interface ITestsCatalogReader
	{
		ITestAssemblyInfo[] Read(string catalogFile);
	}
}
