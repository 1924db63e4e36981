/*
 * Asks the loader for the test names of one assembly, then keeps those whose class is in the
 * filter.
 */
using System.IO;
using System.Linq;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Runners.TestsPipeline
{
    /// <summary>
    /// The tests (Class.Method) of a test assembly in the solution's binaries, those of the classes named when any are.
    /// </summary>
    public class TestNameExtractor : ITestNameExtractor
    {
        private readonly IAssemblyTypeInNewDomainLoader m_AssemblyTypeInNewDomainLoader;

        public TestNameExtractor(IAssemblyTypeInNewDomainLoader assemblyTypeInNewDomainLoader)
        {
            m_AssemblyTypeInNewDomainLoader = assemblyTypeInNewDomainLoader;
        }

        public string[] GetTestsToBeExecuted(string testAssembly, string solutionRoot, long buildId, ExtractorType extractorType,
            BuildFlavor buildFlavor, string[] testClassesNames)
        {
            // Example: root C:\src, flavor Release and assembly Tests.dll give
            // C:\src\Binaries\Release\Tests.dll.
            var assemblyPath = Path.Combine(solutionRoot, "Binaries", buildFlavor.ToString(), testAssembly);
            // A test's class is the text before its last dot, so "Ns.MyTests.Run" belongs to
            // "Ns.MyTests". Class names must match in full and with the same case. With no class
            // names given, every test is kept.
            return m_AssemblyTypeInNewDomainLoader.GetTestsNames(assemblyPath)
                .Where(name => testClassesNames.IsNullOrEmpty() || testClassesNames.Contains(name.Substring(0, name.LastIndexOf('.'))))
                .ToArray();
        }
    }
}
