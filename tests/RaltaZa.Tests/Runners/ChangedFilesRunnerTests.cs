/*
 * Tests two runners, each obtained through RunManager.GetRunner, against a temporary solution
 * folder. xUnit builds a new instance for each test, so every test gets a fresh TempFolder. Each
 * test also gets a PATH with a stubs folder in front, and Dispose puts the saved PATH back and
 * deletes the folder. The first test expects a .txt next to each canvas listed as CHANGED or
 * ADDED, and nothing for the other entries. The second expects a catalog path that does not exist
 * to fail as an argument error.
 */
using System;
using System.IO;
using RaltaZa.Runners;
using RaltaZa.Runners.BuildPendingChanges;
using RaltaZa.Runners.CanvasToScript;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class ChangedFilesRunnerTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the PATH from before
        /// the stubs folder is added, which Dispose restores.
        /// </summary>
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");
        private readonly TempFolder m_Solution = new TempFolder();

        public ChangedFilesRunnerTests()
        {
            // Five "../" steps climb from the test output folder, and GetFullPath resolves them
            // into an absolute path.
            var converterStandIn = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/MainCanvasToTxt"));
            // Putting the folder first means a program found there is chosen over one of the same
            // name later on PATH.
            Environment.SetEnvironmentVariable("PATH", converterStandIn + Path.PathSeparator + m_Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", m_Path);
            m_Solution.Dispose();
        }

        [Fact]
        public void CanvasToScript_ConvertsTheChangedAndAddedCanvasesOnly()
        {
            m_Solution.Write("Flows/main.canvas", "  <Canvas>\n\n    <Step name=\"login\" />\n  </Canvas>\n");
            m_Solution.Write("Flows/new.canvas", "<Canvas />");
            m_Solution.Write("Flows/gone.canvas", "<Canvas />");
            m_Solution.Write("Flows/code.cs", "class C {}");
            // Only main.canvas (CHANGED) and new.canvas (ADDED) should convert; gone.canvas is
            // REMOVED and code.cs is not a canvas, though both files exist on disk.
            m_Solution.Write("changes.txt", "Flows/main.canvas:CHANGED:12\nFlows/new.canvas:ADDED:12\nFlows/gone.canvas:REMOVED:12\nFlows/code.cs:CHANGED:12\n");
            var args = new CanvasToScriptArgs { SolutionRoot = m_Solution.Path, ChangedFilesFilePath = "changes.txt", Comment = "x" };

            RunManager.GetRunner(args, typeof(CanvasToScriptRunner)).Execute();

            // The written canvas "  <Canvas>\n\n    <Step …/>\n  </Canvas>\n" is expected back as
            // three lines, with the indentation trimmed and the empty line dropped.
            Assert.Equal(new[] { "<Canvas>", "<Step name=\"login\" />", "</Canvas>" }, File.ReadAllLines(Path.Combine(m_Solution.Path, "Flows", "main.txt")));
            Assert.True(File.Exists(Path.Combine(m_Solution.Path, "Flows", "new.txt")));
            Assert.False(File.Exists(Path.Combine(m_Solution.Path, "Flows", "gone.txt")));
            Assert.False(File.Exists(Path.Combine(m_Solution.Path, "Flows", "code.txt")));
        }

        [Fact]
        public void BuildPendingChanges_CatalogThatDoesNotExist_Fails()
        {
            // nope.sln is never written, so the catalog is missing when the runner starts.
            var args = new BuildPendingChangesArgs { SolutionRoot = m_Solution.Path, Catalog = Path.Combine(m_Solution.Path, "nope.sln"), BuildFlavor = BuildFlavor.Debug };

            var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(BuildPendingChangesRunner)).Execute());

            Assert.Equal("Error in arguments", exception.FailureReason);
        }
    }
}
