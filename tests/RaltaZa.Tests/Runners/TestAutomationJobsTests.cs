/*
 * Runs the SetupAutomation and Playground runners over an MsTestSolution and checks the per-test
 * outcomes in the result files they produce. Each runner reads a tests catalog written by
 * WriteCatalog and executes Calc.Tests.dll from it. SetupAutomation finds its catalog at a fixed
 * path under Testing/SetupAutomation and also stores the resulting trx in the MTM database of a
 * SqlServerStandIn. Playground takes the catalog path as an argument and runs the binaries under
 * Release.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using RaltaZa.Runners.Playground;
using RaltaZa.Runners.SetupAutomation;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    /// <summary>
    /// SetupAutomation and Playground running Calc.Tests.dll of an <see cref="MsTestSolution"/> through the MSTest stand-in.
    /// </summary>
    public class TestAutomationJobsTests
    {
        [Fact]
        public void SetupAutomation_RunsTheSetupTestsCatalog_AndStoresTheTrxInMtmAsVersion999()
        {
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                // The args set here name no catalog, so the runner reads it from this path under
                // the solution root.
                solution.WriteCatalog("Testing/SetupAutomation/SetupAutomationTestsCatalog.xml");
                // BuildInfo.cs holds no file version, and the rows asserted below show that 9.9.9
                // is stored as the version in that case.
                File.WriteAllText(Path.Combine(solution.Path, "BuildInfo.cs"), "// no file version: the rows get 9.9.9");
                var args = new SetupAutomationArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TfsRoot = "$/P/Main" };

                RunManager.GetRunner(args, typeof(SetupAutomationRunner)).Execute();

                // Fails ends as Failed but Execute does not throw, so a failing test does not fail
                // the runner.
                Assert.Equal(new[] { "Adds:Passed", "Fails:Failed", "Opens:Passed" }, solution.Outcomes("UnitTestResults", "Calc.Tests_"));
                var rows = new List<string>();
                using (var connection = sql.Open("MTM"))
                using (var reader = new SqlCommand("SELECT BuildConfigurationId, Version, TfsRoot FROM TrxData", connection).ExecuteReader())
                {
                    while (reader.Read()) rows.Add(Path.GetExtension(reader.GetString(0)) + " " + reader.GetString(1) + " " + reader.GetString(2));
                }
                Assert.Equal(new[] { ".trx 9.9.9 $/P/Main" }, rows);
            }
        }

        [Fact]
        public void Playground_RunsTheTestsOfTheCatalogIntoTheReleaseResults()
        {
            using (var solution = new MsTestSolution())
            {
                var binaries = Path.Combine(solution.Path, "Binaries");
                // No BuildFlavor is set for Playground, and its results land under
                // Binaries/Release. Moving the Debug output to Release puts the built tests where
                // the runner reads them.
                Directory.Move(Path.Combine(binaries, "Debug"), Path.Combine(binaries, "Release"));
                solution.WriteCatalog("catalog.xml");
                var args = new PlaygroundArgs { SolutionRoot = solution.Path, TestsCatalogFile = Path.Combine(solution.Path, "catalog.xml") };

                RunManager.GetRunner(args, typeof(PlaygroundRunner)).Execute();

                Assert.Equal(new[] { "Adds:Passed", "Fails:Failed", "Opens:Passed" }, solution.Outcomes("Binaries/Release/UnitTestResults", "Calc.Tests_"));
            }
        }
    }
}
