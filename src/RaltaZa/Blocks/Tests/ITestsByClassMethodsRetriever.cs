/*
 * Collects test method strings for named classes from assemblies under a binaries root.
 */
using System.Collections.Generic;

namespace RaltaZa.Blocks.Tests
{
	public interface ITestsByClassMethodsRetriever
	{
		string[] RetrieveTestMethods(IEnumerable<string> testAssemblies, string binariesRoot, string[] testClasses);
	}
}
