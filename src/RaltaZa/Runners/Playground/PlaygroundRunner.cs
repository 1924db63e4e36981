/*
 * Performs an optional compile and an optional test run, each triggered by its own argument. Given
 * a solution, it compiles only that one solution. Given a tests catalog, it reads the test
 * assemblies from it, clears a results folder under the binaries root and runs MSTest on those
 * assemblies. With neither argument set, Execute does nothing.
 */
using System.IO;
using RaltaZa.Blocks.Compile;
using RaltaZa.Blocks.Tests;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Runners.Playground
{
    public class PlaygroundRunner : IRunner
    {
        private readonly IPlaygroundArgs m_Args;
        private readonly ICompileBlock m_CompileBlock;
        private readonly IMsTestExecutor m_MsTestExecutor;
        private readonly ITestsCatalogReader m_TestsCatalogReader;

        public PlaygroundRunner(IPlaygroundArgs args, ICompileBlock compileBlock, IMsTestExecutor msTestExecutor,
            ITestsCatalogReader testsCatalogReader)
        {
            m_Args = args;
            m_CompileBlock = compileBlock;
            m_MsTestExecutor = msTestExecutor;
            m_TestsCatalogReader = testsCatalogReader;
        }

        public void Execute()
        {
            // Null and empty both skip the compile.
            if (!string.IsNullOrEmpty(m_Args.SolutionToBuild))
            {
                m_CompileBlock.Compile(new[] { m_Args.SolutionToBuild });
            }
            // Runs whether or not the compile step ran.
            if (!string.IsNullOrEmpty(m_Args.TestsCatalogFile))
            {
                var testAssemblies = m_TestsCatalogReader.Read(m_Args.TestsCatalogFile);
                // For example, a BinariesRoot of C:\bin gives C:\bin\UnitTestResults.
                var resultsPath = Path.Combine(m_Args.BinariesRoot, "UnitTestResults");
                // Clearing happens before execution, so results left over from an earlier run are
                // not mixed with this one.
                m_MsTestExecutor.ClearResultsPath(resultsPath);
                m_MsTestExecutor.Execute(testAssemblies, resultsPath, null, true, null, null, null, false, null);
            }
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
