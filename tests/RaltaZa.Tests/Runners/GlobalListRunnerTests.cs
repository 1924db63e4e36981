/*
 * Tests AddVersionRunner and TfsDriverVersionRunner against a globallists.xml in a temp folder.
 * The folder's path is set in TFS_STANDIN_ROOT for each test and cleared in Dispose. ReadVersions
 * reads back the value of every LISTITEM in document order. The expected values show a version
 * stored as the prefix plus four parts, with the last part padded to four digits and a missing
 * fourth part written as 0000.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RaltaZa.Runners.AddVersion;
using RaltaZa.Runners.TfsDriverVersion;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class GlobalListRunnerTests : IDisposable
    {
        /// <summary>
        /// Starts with one ValralorVersions list holding a single item.
        /// </summary>
        private const string GlobalLists = @"<gl:GLOBALLISTS xmlns:gl=""http://schemas.microsoft.com/VisualStudio/2005/workitemtracking/globallists"">
  <GLOBALLIST name=""ValralorVersions""><LISTITEM value=""Suite 1.2.3.0001"" /></GLOBALLIST>
</gl:GLOBALLISTS>";

        private readonly TempFolder m_TfsState = new TempFolder();

        public GlobalListRunnerTests()
        {
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", m_TfsState.Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            m_TfsState.Dispose();
        }

        [Fact]
        public void AddVersion_AddsTheVersionOnceAndReportsTheDuplicate()
        {
            m_TfsState.Write("globallists.xml", GlobalLists);
            var args = new AddVersionArgs { Version = "1.2.3.4", Prefix = "Suite " };

            RunManager.GetRunner(args, typeof(AddVersionRunner)).Execute();
            // A second run with the same version must add nothing, so "Suite 1.2.3.0004" appears
            // once.
            RunManager.GetRunner(args, typeof(AddVersionRunner)).Execute();
            // A three-part version, expected as "Suite 1.2.5.0000".
            args.Version = "1.2.5";
            RunManager.GetRunner(args, typeof(AddVersionRunner)).Execute();

            Assert.Equal(new[] { "Suite 1.2.3.0001", "Suite 1.2.3.0004", "Suite 1.2.5.0000" }, ReadVersions());
        }

        [Fact]
        public void AddVersion_WithoutTheVersionsList_Fails()
        {
            // Renaming the list means the runner's lookup of ValralorVersions finds nothing.
            m_TfsState.Write("globallists.xml", GlobalLists.Replace("ValralorVersions", "OtherList"));

            // Assert.Throws matches the exact type, so a subclass of Exception would fail this
            // test.
            var exception = Assert.Throws<Exception>(() => RunManager.GetRunner(new AddVersionArgs { Version = "1.2.3.4" }, typeof(AddVersionRunner)).Execute());

            Assert.Contains("No global list named: ValralorVersions", exception.Message);
        }

        [Fact]
        public void TfsDriverVersion_AddsTheVersionOfEachChangedCompilationDll()
        {
            m_TfsState.Write("globallists.xml", GlobalLists);
            using (var solution = new TempFolder())
            {
                // Copies the test assembly under two names so both files are real assemblies with
                // a version to read.
                var thisAssembly = typeof(GlobalListRunnerTests).Assembly.Location;
                Directory.CreateDirectory(Path.Combine(solution.Path, "bin"));
                File.Copy(thisAssembly, Path.Combine(solution.Path, "bin", "Driver.Compilation.dll"));
                File.Copy(thisAssembly, Path.Combine(solution.Path, "bin", "Other.dll"));
                // Only Driver.Compilation.dll is expected to be added: Other.dll lacks
                // "Compilation", and the REMOVED entry is a .txt.
                solution.Write("changed.txt", "bin/Driver.Compilation.dll:CHANGED:101\nbin/Other.dll:CHANGED:101\nbin/Gone.Compilation.txt:REMOVED:101\n");
                var args = new TfsDriverVersionArgs { SolutionRoot = solution.Path, ChangedFilesFilePath = "changed.txt" };

                RunManager.GetRunner(args, typeof(TfsDriverVersionRunner)).Execute();
            }

            // The new entry is the file name without ".dll" followed directly by the version, with
            // no prefix.
            Assert.Equal(new[] { "Suite 1.2.3.0001", "Driver.Compilation1.0.0.0000" }, ReadVersions());
        }

        private string[] ReadVersions()
        {
            // LISTITEM is matched by its plain name because only the root element carries the gl
            // namespace.
            return XDocument.Load(Path.Combine(m_TfsState.Path, "globallists.xml"))
                .Descendants("LISTITEM").Select(item => (string)item.Attribute("value")).ToArray();
        }
    }
}
