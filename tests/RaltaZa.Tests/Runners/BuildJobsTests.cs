using System.IO;
using System.Linq;
using RaltaZa.Runners;
using RaltaZa.Runners.Compile;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class BuildJobsTests
    {
        [Fact]
        public void Compile_RemovesStaleBinariesAndBuildsBothProjectsIntoTheBinaries()
        {
            using (var folder = new TempFolder())
            {
                var args = new CompileArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Release, SolutionToBuild = DemoSolution.Write(folder, "Demo.sln"), ShouldCleanupBinaries = true };
                folder.Write(Path.Combine(args.BinariesRoot, "Stale.dll"), "stale");

                RunManager.GetRunner(args, typeof(CompileRunner)).Execute();

                Assert.Equal(new[] { "App.exe", "Lib.dll" }, Directory.GetFiles(args.BinariesRoot).Select(Path.GetFileName).OrderBy(f => f));
            }
        }

        [Fact]
        public void Compile_WithASyntaxError_Fails()
        {
            using (var folder = new TempFolder())
            {
                var args = new CompileArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Debug, SolutionToBuild = DemoSolution.Write(folder, "Demo.sln", "namespace Lib { class Broken { int x = } }") };

                var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(CompileRunner)).Execute());

                Assert.Equal("Compilation of Demo.sln failed", exception.Message);
            }
        }
    }
}
