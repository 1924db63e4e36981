/*
 * Drives RunTests, UnitTests, CustomTests, TestegatorTests, TestsPipeline, TestStatistics and
 * InsertToMtm end to end over an MsTestSolution whose Calc.Tests.dll produces outcomes for Adds,
 * Fails and Opens. Results are checked through Outcomes, which reads result files by name prefix,
 * and through the databases of a SqlServerStandIn. Tests that read test names in a separate
 * AppDomain first set the current directory to the base directory and restore it in a finally
 * block, because the current directory is shared by the whole process. WriteMainTestPlan seeds the
 * TFS files that TestStatistics and InsertToMtm read. Read flattens the rows of a query into one
 * string so a whole table can be compared in a single assertion.
 */
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.CSharp;
using RaltaZa.Blocks.TestStatistics;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;
using RaltaZa.Runners.CustomTests;
using RaltaZa.Runners.InsertToMtm;
using RaltaZa.Runners.RunTests;
using RaltaZa.Runners.TestsPipeline;
using RaltaZa.Runners.TestStatistics;
using RaltaZa.Runners.UnitTests;
using RaltaZa.Runners.WebTests;
using ValraLor.Infrastructure.Common.Testegator;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Serialization;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class TestJobsTests
    {
        [Fact]
        public void RunTests_RunsTheAssemblyThroughMsTestAndRetriesTheFailedTest()
        {
            using (var solution = new MsTestSolution())
            {
                // EnvironmentVariables holds semicolon-separated NAME=value pairs, and the last
                // assertion finds A=1 written into the trx.
                var args = new RunTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TestAssemblies = new[] { "Calc.Tests.dll" }, EnvironmentVariables = "A=1;B=2" };

                RunManager.GetRunner(args, typeof(RunTestsRunner)).Execute();

                // The full run writes the Calc.Tests_42_ file. The Fails_42_ file comes from a
                // second run of only the failed test, and that test still ends as Failed there.
                Assert.Equal(new[] { "Adds:Passed", "Fails:Failed", "Opens:Passed" }, solution.Outcomes("TestResults", "Calc.Tests_42_"));
                Assert.Equal(new[] { "Fails:Failed" }, solution.Outcomes("TestResults", "Fails_42_"));
                // Only the first matching trx is read, which is enough to show that the variables
                // reach the run.
                Assert.Contains("A=1", File.ReadAllText(Directory.GetFiles(Path.Combine(solution.Path, "TestResults"), "Calc.Tests_*.trx")[0]));
            }
        }

        [Fact]
        public void RunTests_ByClass_DeploysTheDataDrivenDatabasesAndRunsTheClass()
        {
            using (var solution = new MsTestSolution())
            {
                Directory.CreateDirectory(Path.Combine(solution.Path, "Testing/Scenarios/DataDriven"));
                // A database placed under Testing/Scenarios/DataDriven has to be copied to
                // TestResults/DataDriven before the class runs, and the first assertion checks the
                // copy by its content.
                File.WriteAllText(Path.Combine(solution.Path, "Testing/Scenarios/DataDriven/Users.mdf"), "users");
                var args = new RunTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TestAssemblies = new[] { "Calc.Tests.dll" }, TestClassNames = new[] { "WebTests" } };

                RunManager.GetRunner(args, typeof(RunTestsRunner)).Execute();

                Assert.Equal("users", File.ReadAllText(Path.Combine(solution.Path, "TestResults/DataDriven/Users.mdf")));
                // TestClassNames limits the run to WebTests, so only Opens runs, and the result
                // file takes the class name as its prefix.
                Assert.Equal(new[] { "Opens:Passed" }, solution.Outcomes("TestResults", "WebTests_42_"));
            }
        }

        [Fact]
        public void RunTests_ByClassOrNamespace_RunsTheTestsThatAClassInherits_AndTestsPipelineNamesThemAfterIt()
        {
            using (var solution = new MsTestSolution())
            {
                var binaries = Path.Combine(solution.Path, "Binaries", "Debug");
                // Servers.Tests.dll is compiled into the same Debug folder, referencing the MSTest
                // framework dll there and the System.Runtime facade of the running framework so
                // that the attribute types resolve. Connects is declared only on the abstract
                // ServerTestsBase, so a run of SqlServerTests by name has to pick up inherited
                // test methods.
                var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { Path.Combine(binaries, "Microsoft.VisualStudio.TestPlatform.TestFramework.dll"),
                    Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "Facades", "System.Runtime.dll") }, Path.Combine(binaries, "Servers.Tests.dll")),
                    "using Microsoft.VisualStudio.TestTools.UnitTesting; [assembly: System.Reflection.AssemblyInformationalVersion(\"v1.2.3-0, c42\")] namespace Servers { " +
                    "[TestClass] public abstract class ServerTestsBase { protected abstract string Server { get; } [TestMethod] public void Connects() { Assert.AreEqual(\"sql\", Server); } } " +
                    "[TestClass] public class SqlServerTests : ServerTestsBase { protected override string Server { get { return \"sql\"; } } } }");
                // An empty Errors list means the source compiled, so the runs below have a dll to
                // load.
                Assert.Empty(compiled.Errors);
                // The folder is created empty: a run by class deploys DataDriven databases from
                // here, and in this test there are none to copy.
                Directory.CreateDirectory(Path.Combine(solution.Path, "Testing/Scenarios/DataDriven"));
                var args = new RunTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TestAssemblies = new[] { "Servers.Tests.dll" }, TestClassNames = new[] { "SqlServerTests" } };

                RunManager.GetRunner(args, typeof(RunTestsRunner)).Execute();
                Assert.Equal(new[] { "Connects:Passed" }, solution.Outcomes("TestResults", "SqlServerTests_42_"));

                // TestClassNames is cleared so that this second run, on the same args object,
                // filters by namespace only.
                args.TestClassNames = null;
                args.TestNamespaces = new[] { "Servers" };
                RunManager.GetRunner(args, typeof(RunTestsRunner)).Execute();
                // A run by namespace names its result file with the _Page_1_42_ prefix instead of
                // a class name.
                Assert.Equal(new[] { "Connects:Passed" }, solution.Outcomes("TestResults", "_Page_1_42_"));

                var previousDirectory = System.Environment.CurrentDirectory;
                System.Environment.CurrentDirectory = System.AppDomain.CurrentDomain.BaseDirectory; // the test names are read in an AppDomain based there
                try
                {
                    // GetTestsNames reports the inherited test under the derived class, as
                    // SqlServerTests.Connects, and not under ServerTestsBase.
                    Assert.Contains("SqlServerTests.Connects", new AssemblyTypeInNewDomainLoader().GetTestsNames(Path.Combine(binaries, "Servers.Tests.dll")));
                }
                finally
                {
                    // This is restored in finally so that a failed assertion does not leave the
                    // process working from the base directory.
                    System.Environment.CurrentDirectory = previousDirectory;
                }
            }
        }

        [Fact]
        public void RunTests_RefusesClassNamesNamespacesAndCategoryTogether()
        {
            using (var solution = new MsTestSolution())
            {
                // All three filters are set together, a combination that the assertions below show
                // Execute rejects with a RaltaZaFailedException.
                var args = new RunTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TestClassNames = new[] { "CalcTests" }, TestNamespaces = new[] { "Calc.Tests" }, TestCategory = "smoke" };

                var error = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(RunTestsRunner)).Execute());

                Assert.Equal("One cannot run tests by all the filters: ClassNames, namespaces and categories", error.FailureReason);
            }
        }

        [Fact]
        public void UnitTests_RunsTheAssembliesOfTheUnitTestsCatalog()
        {
            using (var solution = new MsTestSolution())
            {
                // UnitTests takes no catalog path, so it reads the catalog from this fixed place
                // under the solution root.
                solution.WriteCatalog("Testing/UnitTests/BuildTestsCatalog.xml");

                RunManager.GetRunner(new UnitTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug }, typeof(UnitTestsRunner)).Execute();

                // The unit-test run writes into UnitTestResults, not into the TestResults folder
                // that RunTests uses.
                Assert.Equal(new[] { "Adds:Passed", "Fails:Failed", "Opens:Passed" }, solution.Outcomes("UnitTestResults", "Calc.Tests_42_"));
            }
        }

        [Fact]
        public void UnitTests_FailsOnACatalogThatItsSchemaRefuses()
        {
            using (var solution = new MsTestSolution())
            {
                var catalog = Directory.CreateDirectory(Path.Combine(solution.Path, "Testing", "UnitTests")).FullName;
                File.WriteAllText(Path.Combine(catalog, "BuildTestsCatalog.xml"), // Assembly misspelt
                    @"<UnitTestsCatalog xmlns=""http://schemas.valralor.com/UnitTestsCatalog.xsd""><UnitTests><UnitTest Assembley=""Calc.Tests.dll"" /></UnitTests></UnitTestsCatalog>");

                // ThrowsAny accepts any exception type because the schema error arrives wrapped;
                // the next line checks that the inner exception is the
                // XmlSchemaValidationException.
                var error = Assert.ThrowsAny<System.Exception>(() => RunManager.GetRunner(new UnitTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug }, typeof(UnitTestsRunner)).Execute());

                Assert.IsType<System.Xml.Schema.XmlSchemaValidationException>(error.InnerException);
            }
        }

        [Fact]
        public void CustomTests_RunsTheCatalogProjectByCategory_AndStoresTheTrxInTheMtmDatabase()
        {
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                solution.WriteCatalog("Testing/IntegrationTests/BuildTestsCatalog.xml");
                // TestCategory smoke narrows the run, and the outcomes below show that only Adds
                // passes the filter.
                var args = new CustomTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TfsRoot = "$/P/Main", TestProjects = new[] { "Calc.Tests" }, TestCategory = "smoke" };

                RunManager.GetRunner(args, typeof(CustomTestsRunner)).Execute();

                Assert.Equal(new[] { "Adds:Passed" }, solution.Outcomes("UnitTestResults", "Calc.Tests_42_"));
                using (var connection = sql.Open("MTM"))
                using (var reader = new SqlCommand("SELECT Version, TfsRoot, BuildConfigurationId FROM TrxData", connection).ExecuteReader())
                {
                    Assert.True(reader.Read());
                    // Only the first 14 characters of BuildConfigurationId are compared, exactly
                    // Calc.Tests_42_, because the test does not fix the rest of the stored name.
                    Assert.Equal("1.0.0.0 $/P/Main Calc.Tests_42_", reader.GetString(0) + " " + reader.GetString(1) + " " + reader.GetString(2).Substring(0, 14));
                    // The second Read returns false, which shows that exactly one row was stored.
                    Assert.False(reader.Read());
                }
            }
        }

        [Fact]
        public void CustomTests_RunsEachConfigurationOfTheConfigurationCatalogBesideTheCatalog()
        {
            // The server is started but never queried here, because CustomTests stores its trx in
            // the MTM database as part of the run.
            using (new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                var catalog = Directory.CreateDirectory(Path.Combine(solution.Path, "Testing", "IntegrationTests")).FullName;
                File.WriteAllText(Path.Combine(catalog, "BuildTestsCatalog.xml"),
                    @"<UnitTestsCatalog xmlns=""http://schemas.valralor.com/UnitTestsCatalog.xsd""><UnitTests><UnitTest Assembly=""Calc.Tests.dll"" ConfigurationCatalog=""browsers.xml"" /></UnitTests></UnitTestsCatalog>");
                // Each Configuration names a settings file beside it. The project runs once per
                // configuration, and the configuration name goes into the result file name, as in
                // Calc.Tests_Chrome_42_ and Calc.Tests_Edge_42_.
                File.WriteAllText(Path.Combine(catalog, "browsers.xml"), @"<TestConfigurationCatalog xmlns=""http://schemas.valralor.com/TestConfigurationCatalog.xsd""><Configurations>
                    <Configuration Name=""Chrome"" Filename=""chrome.settings"" /><Configuration Name=""Edge"" Filename=""edge.settings"" /></Configurations></TestConfigurationCatalog>");
                File.WriteAllText(Path.Combine(catalog, "chrome.settings"), "chrome");
                File.WriteAllText(Path.Combine(catalog, "edge.settings"), "edge");
                var args = new CustomTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TfsRoot = "$/P/Main", TestProjects = new[] { "Calc.Tests" }, TestCategory = "smoke" };

                RunManager.GetRunner(args, typeof(CustomTestsRunner)).Execute();

                Assert.Equal(new[] { "Adds:Passed" }, solution.Outcomes("UnitTestResults", "Calc.Tests_Chrome_42_"));
                Assert.Equal(new[] { "Adds:Passed" }, solution.Outcomes("UnitTestResults", "Calc.Tests_Edge_42_"));
            }
        }

        [Fact]
        public void TestegatorTests_RunsTheTestsOfTheTestegatorTypeByChunks_AndStoresTheTrxInTheMtmDatabase()
        {
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                // TestegatorTestType.Web selects the web tests, so only Opens runs, and the
                // results go to chunk files prefixed _Page_1_42_ instead of being named after the
                // assembly.
                var args = new TestegatorTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TfsRoot = "$/P/Main", TestAssemblies = new[] { "Calc.Tests.dll" },
                                                     TestegatorTestType = TestegatorTestType.Web };

                RunManager.GetRunner(args, typeof(TestegatorTestsRunner)).Execute();

                Assert.Equal(new[] { "Opens:Passed" }, solution.Outcomes("TestResults", "_Page_1_42_"));
                using (var connection = sql.Open("MTM"))
                    Assert.Equal(1, System.Convert.ToInt32(new SqlCommand("SELECT COUNT(*) FROM TrxData WHERE BuildConfigurationId LIKE '_Page_1_42_%'", connection).ExecuteScalar()));
            }
        }

        [Fact]
        public void TestsPipeline_PullsThePitcherAndRunsTheTestsOfTheClassInChunks_StoresTheTrxInTheMtmDatabase_AndLagoonUpdatesTheBuildsTestData()
        {
            var previousDirectory = System.Environment.CurrentDirectory;
            using (new PitcherRemote())
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            using (var teamCity = new TeamCityServerStandIn())
            {
                // Build type bt1 carries the BranchVersionXYZ parameter 10.1, which shows up as
                // BranchVersion in the TestData rows asserted at the end.
                teamCity.Write("buildTypes.json", "[{id:'bt1',projectId:'Trunk',parameters:{property:[{name:'BranchVersionXYZ',value:'10.1'}]}}]");
                teamCity.Write("builds.json", "[{id:501,buildTypeId:'bt1'}]");
                // The runner learns its TeamCity build from the file named in
                // TEAMCITY_BUILD_PROPERTIES_FILE. Write returns the path of the file it wrote, and
                // the build id 501 and type bt1 reappear in the stored rows.
                System.Environment.SetEnvironmentVariable("TEAMCITY_BUILD_PROPERTIES_FILE", teamCity.Write("build.properties", "teamcity.build.id=501\nteamcity.buildType.id=bt1\n"));
                // ExtractorType.Lagoon selects the path that writes the TestData rows of
                // TeamCityStatistics, and TestClassNames limits the run to CalcTests.
                var args = new TestsPipelineArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, BuildId = 1, TestAssemblies = new[] { "Calc.Tests.dll" },
                                                   ExtractorType = ExtractorType.Lagoon, TestClassNames = new[] { "CalcTests" }, TfsRoot = "$/P/Main" };
                System.Environment.CurrentDirectory = System.AppDomain.CurrentDomain.BaseDirectory; // the test names are read in an AppDomain based there
                try
                {
                    RunManager.GetRunner(args, typeof(TestsPipelineRunner)).Execute();
                    using (var connection = sql.Open("TeamCityStatistics"))
                        new SqlCommand("UPDATE TestData SET Result = 'Stale'", connection).ExecuteNonQuery();
                    RunManager.GetRunner(args, typeof(TestsPipelineRunner)).Execute(); // the same build again: its rows are updated
                }
                finally
                {
                    System.Environment.CurrentDirectory = previousDirectory;
                    // The variable is cleared so that later code in the same process does not pick
                    // up this properties file.
                    System.Environment.SetEnvironmentVariable("TEAMCITY_BUILD_PROPERTIES_FILE", null);
                }

                // Both CalcTests methods ran, and both are in the first chunk.
                Assert.Equal(new[] { "Adds:Passed", "Fails:Failed" }, solution.Outcomes("TestResults", "_Page_1_42_"));
                using (var connection = sql.Open("MTM"))
                    Assert.Equal("bt1_1", Read(connection, "SELECT BuildConfigurationId FROM TrxData")); // named after the TeamCity build configuration
                using (var connection = sql.Open("TeamCityStatistics"))
                    Assert.Equal("MSTest: Calc.Tests.CalcTests.Adds:Passed:501:bt1:10.1 MSTest: Calc.Tests.CalcTests.Fails:Failed:501:bt1:10.1",
                                 Read(connection, "SELECT TestName, Result, BuildId, BuildConfigId, BranchVersion FROM TestData ORDER BY TestName"));
            }
        }

        [Fact]
        public void TestStatistics_WritesTheTestsOfTheAssemblyAndTheAutomatedTestCasesOfThePlan_AndMailsTheSameFiguresOnTheNextRun()
        {
            var previousDirectory = System.Environment.CurrentDirectory;
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                WriteMainTestPlan(solution);
                using (var connection = sql.Open("TeamCityStatistics")) // two unlinked tests in TeamCity; Fails' latest result is its failure
                {
                    // The parameters carry the full MSTest names, the same TestName format the
                    // pipeline writes. Fails has two rows, and its FAILURE row from build 2 has
                    // the later Start.
                    var insert = new SqlCommand("INSERT INTO TestData (BuildId, TestId, Result, Start, TestName) VALUES (2, 'f2', 'FAILURE', '2026-12-02', @Fails), (1, 'f1', 'SUCCESS', '2026-12-01', @Fails), " +
                                                "(1, 'o1', 'SUCCESS', '2026-12-01', @Opens)", connection);
                    insert.Parameters.AddWithValue("Fails", "MSTest: Calc.Tests.CalcTests.Fails");
                    insert.Parameters.AddWithValue("Opens", "MSTest: Calc.Tests.WebTests.Opens");
                    insert.ExecuteNonQuery();
                }
                var args = new TestStatisticsArgs(); // no Recipients: the default one
                // Initialize parses /Name=value switches the way a command line would.
                // SendEmail=True makes each run mail a report, and Version 10.1 comes back as the
                // Branch of each TestInformation row.
                args.Initialize(new[] { "/SolutionRoot=" + solution.Path, "/BuildFlavor=Debug", "/Assemblies=Calc.Tests.dll", "/Version=10.1", "/TfsRoot=$/P/Main", "/SendEmail=True" });
                System.Environment.CurrentDirectory = System.AppDomain.CurrentDomain.BaseDirectory; // the tests are read in an AppDomain based there
                // The loop keeps one mail per run and runs twice, so the second mail reports over
                // figures the first run has already stored.
                var mails = new string[2];
                try
                {
                    for (var run = 0; run < 2; run++)
                        using (var sink = new SmtpSink())
                        {
                            RunManager.GetRunner(args, typeof(TestStatisticsRunner)).Execute();
                            mails[run] = sink.Mail();
                        }
                }
                finally
                {
                    System.Environment.CurrentDirectory = previousDirectory;
                }

                using (var connection = sql.Open("TeamCityStatistics"))
                {
                    // Rows read TestName:IsSmoke:IsWeb:Branch:Result, with bools printed as 0 or
                    // 1. Adds is smoke, Opens is web, Fails takes its latest result FAILURE, and
                    // Skipped has no TeamCity row, so its Result is empty.
                    Assert.Equal("Adds:1:0:10.1: Fails:0:0:10.1:FAILURE Opens:0:1:10.1:SUCCESS Skipped:0:0:10.1:",
                                 Read(connection, "SELECT TestName, IsSmoke, IsWeb, Branch, Result FROM TestInformation ORDER BY TestName"));
                    // Work item 1 from WriteMainTestPlan is the only test case recorded, and its
                    // outcome Passed comes from the seeded work item.
                    Assert.Equal("1:CalcTests.Adds:Passed:10.1", Read(connection, "SELECT WorkItemId, TestLocation, LastTestOutcome, Branch FROM MtmTestCaseInfo"));
                }
                // No Recipients were set, so the first mail goes to the default recipient.
                Assert.Contains("RCPT TO:<statistics@reports.example>", mails[0]);
                Assert.Contains("Subject: Tests Statistics Daily Report For Version: 10.1", mails[1]);
                // All Test Cases counts 4, matching the four TestInformation rows, and the two
                // number columns agree. Together with the missing (+ mark checked below, this
                // shows the second run reports the same figures as the first.
                Assert.Contains("<tr><td>All Test Cases</td><td>4</td><td>4</td></tr><tr><td>All MTM Test Cases</td><td>1</td><td>1</td></tr>", mails[1]);
                Assert.Contains("<tr><td>Passed UNLINKED Test Cases (From TeamCity Data)</td><td>1</td><td>1</td></tr><tr><td>Failed UNLINKED Test Cases (From TeamCity Data)</td><td>1</td><td>1</td></tr>", mails[1]);
                Assert.DoesNotContain("(+", mails[1]);
            }
        }

        [Fact]
        public void TestStatistics_QueryHelperPassesTheParameters_AndRetriesWhileTheServerIsNotUpYet()
        {
            SqlServerStandIn sql = null;
            // The server starts on another thread only after 1.5 seconds, so with Connect
            // Timeout=1 the first attempts fail and the helper has to retry until the server is
            // up.
            var start = System.Threading.Tasks.Task.Run(() => { System.Threading.Thread.Sleep(1500); sql = new SqlServerStandIn(); });
            try
            {
                var rows = new DatabasePocoHelper(new RaltaZaLogger(false, BuildVerbosity.Normal)).Query<TestInformation>(
                    "Data Source=" + SqlServerStandIn.Server + ";Initial Catalog=TeamCityStatistics;User ID=test;Password=test;Connect Timeout=1", "SELECT @0 AS Branch", new object[] { "10.1" });

                Assert.Equal("10.1", rows.Single().Branch);
            }
            finally
            {
                // The start task is awaited before Dispose so that sql has been assigned, even if
                // the query threw early.
                start.Wait();
                sql.Dispose();
            }
        }

        [Fact]
        public void InsertToMtm_RecordsTheStoredResultsInTheTestPlanOfTheirBranch()
        {
            using (var sql = new SqlServerStandIn())
            using (var solution = new MsTestSolution())
            {
                WriteMainTestPlan(solution);
                // The trx holds one Failed result for the Adds method of CalcTests, the test that
                // work item 1 locates as CalcTests.Adds.
                var trx = "<TestRun xmlns='http://microsoft.com/schemas/VisualStudio/TeamTest/2010'><TestDefinitions><UnitTest id='t1'><TestMethod className='Calc.Tests.CalcTests, Calc.Tests, Version=0.0.0.0' name='Adds' /></UnitTest></TestDefinitions>" +
                          "<Results><UnitTestResult testId='t1' testName='Adds' outcome='Failed' /></Results></TestRun>";
                using (var connection = sql.Open("MTM"))
                using (var compressed = new CompressionService().CompressReadStream(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(trx))))
                {
                    // The trx is stored compressed in the Data column, the form the runner reads
                    // back.
                    var insert = new SqlCommand("INSERT INTO TrxData(BuildConfigurationId, Version, TfsRoot, Data, UpdateDate) VALUES('Calc_1', '1.0.0.0', '$/P/Main', @Data, 1)", connection);
                    insert.Parameters.Add("Data", System.Data.SqlDbType.Image).Value = CompressionService.ReadFully(compressed);
                    insert.ExecuteNonQuery();
                }

                RunManager.GetRunner(new InsertToMtmArgs { MtmResultsFolder = Path.Combine(solution.Path, "mtm") }, typeof(InsertToMtmRunner)).Execute();

                // The result is recorded in the plan file as a completed, failed point of test
                // case 1.
                Assert.Contains("TestCaseId=\"1\" State=\"Completed\" Outcome=\"Failed\"", File.ReadAllText(Path.Combine(solution.Path, "tfs", "tcm", "ValraLor.xml")));
                using (var connection = sql.Open("MTM"))
                    Assert.Equal(0, System.Convert.ToInt32(new SqlCommand("SELECT DATALENGTH(Data) FROM TrxData", connection).ExecuteScalar()));
            }
        }

        /// <summary>
        /// Seeds the TFS files read by TestStatistics and InsertToMtm. These are a Test Case
        /// work-item type with location, date and outcome fields, work item 1 for CalcTests.Adds
        /// last Passed, and two plans: Main, whose root suite holds test case 1 with one test
        /// point, and an empty Trunk plan.
        /// </summary>
        private static void WriteMainTestPlan(MsTestSolution solution)
        {
            solution.WriteTfs("wit/ValraLor/WorkItemTypes/Test Case.xml", "<WORKITEMTYPE name='Test Case'><FIELDS><FIELD name='Test Location' /><FIELD name='QS.TestLocation' /><FIELD name='LastTestDate' /><FIELD name='LastTestOutcome' /></FIELDS></WORKITEMTYPE>");
            solution.WriteTfs("workitems/1.xml", "<WorkItem project='ValraLor' type='Test Case'><Revision><Field name='Title'>Adds</Field><Field name='Test Location'>CalcTests.Adds</Field>" +
                                                 "<Field name='QS.TestLocation'>CalcTests.Adds</Field><Field name='LastTestDate'>2026-12-01</Field><Field name='LastTestOutcome'>Passed</Field></Revision></WorkItem>");
            solution.WriteTfs("tcm/ValraLor.xml", "<TestManagement><TestPlan PlanId='1' PlanName='Main' RootSuiteId='1' /><TestSuite SuiteId='1' PlanId='1' ParentId='0' Title='Main'><Entry TestCaseId='1' /></TestSuite>" +
                                                  "<TestPlan PlanId='2' PlanName='Trunk' RootSuiteId='2' /><TestSuite SuiteId='2' PlanId='2' ParentId='0' Title='Trunk' />" +
                                                  "<TestPoint PointId='1' PlanId='1' SuiteId='1' TestCaseId='1' ConfigurationId='0' /></TestManagement>");
        }

        /// <summary>
        /// Joins the columns of each row with a colon and the rows with a space, turning bool
        /// values into 0 or 1 first so they print as digits. An empty result gives an empty string.
        /// </summary>
        private static string Read(SqlConnection connection, string query)
        {
            var rows = new System.Collections.Generic.List<string>();
            using (var reader = new SqlCommand(query, connection).ExecuteReader())
                while (reader.Read())
                    rows.Add(string.Join(":", System.Linq.Enumerable.Range(0, reader.FieldCount).Select(i => System.Convert.ToString(reader[i] is bool ? (object)System.Convert.ToInt32(reader[i]) : reader[i]))));
            return string.Join(" ", rows);
        }

        [Fact]
        public void CustomTests_FailsOnAProjectThatIsNotInTheCatalog()
        {
            using (var solution = new MsTestSolution())
            {
                solution.WriteCatalog("Testing/IntegrationTests/BuildTestsCatalog.xml");
                // Other.Tests is not listed in the catalog written above, and the failure reason
                // names it.
                var args = new CustomTestsArgs { SolutionRoot = solution.Path, BuildFlavor = BuildFlavor.Debug, TfsRoot = "$/P/Main", TestProjects = new[] { "Other.Tests" } };

                var error = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(CustomTestsRunner)).Execute());

                Assert.Contains("Test project Other.Tests is not in the tests catalog", error.FailureReason);
            }
        }
    }
}
