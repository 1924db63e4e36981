/*
 * Collects test history from TeamCity and test-case data from MTM and test assemblies, writes it
 * through the stats database block, and mails a report built from the stored rows.
 * GenerateTestStatisticses fans out in parallel over projects and build configurations. For each
 * configuration, TestStatisticses takes the first build returned and picks its test occurrences by
 * run condition. CalculateSuccessRate then walks each test's history, keeping runs of the same
 * configuration within the day window and recording each with an investigator name. GetBuild
 * caches builds in a static dictionary shared by all threads and instances, and most errors are
 * logged and swallowed so one bad configuration or test does not stop the rest.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using RaltaZa.Blocks.Tests.Mtm;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using RaltaZa.Runners;
using RaltaZa.Runners.TestsPipeline;
using TeamCitySharp;
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;

namespace RaltaZa.Blocks.TestStatistics
{
    public class TestStatisticsGeneratorBlock : ITestStatisticsGeneratorBlock
    {
        private readonly IRemoteTcFactory m_RemoteTcFactory;
        private readonly ITeamCityClientFactory m_TeamCityClientFactory;
        /// <summary>
        /// Static, so each construction replaces the insert block used by every instance, including
        /// work already running on other threads.
        /// </summary>
        private static IInsertTestResultsToStatsDbBlock m_InsertTestResultsToStatsDbBlock;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;
        private readonly IAssemblyTypeInNewDomainLoader m_AssemblyTypeInNewDomainLoader;
        private readonly IBuildInfo m_BuildInfo;
        private readonly ITeamFoundationWorkItemsRetriever m_TeamFoundationWorkItemsRetriever;
        private readonly IEmailSender m_EmailSender;
        private readonly IDatabasePocoHelper m_DatabasePocoHelper;
        private readonly IReportableTestCasesStatistics m_ReportableTestCasesStatistics;
        /// <summary>
        /// Used only when the caller passes 0 days; negative values are kept as given.
        /// </summary>
        private const int DefaultDays = 5;

        /// <summary>
        /// Shared by all instances for the life of the process; entries are never removed, and only
        /// successful lookups are stored.
        /// </summary>
        private static readonly ConcurrentDictionary<long, Build> BuildCache = new ConcurrentDictionary<long, Build>();

        public TestStatisticsGeneratorBlock(ITeamCityClientFactory teamCityClientFactory,
            IInsertTestResultsToStatsDbBlock insertTestResultsToStatsDbBlock,
            IRaltaZaLogger logger, ITeamCityConnectionDetails teamCityConnectionDetails,
            IRemoteTcFactory remoteTcFactory, IAssemblyTypeInNewDomainLoader assemblyTypeInNewDomainLoader,
            IBuildInfo buildInfo, ITeamFoundationWorkItemsRetriever teamFoundationWorkItemsRetriever,
            IEmailSender emailSender,IDatabasePocoHelper databasePocoHelper,
            IReportableTestCasesStatistics reportableTestCasesStatistics)
        {
            m_TeamCityClientFactory = teamCityClientFactory;
            m_InsertTestResultsToStatsDbBlock = insertTestResultsToStatsDbBlock;
            m_Logger = logger;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
            m_RemoteTcFactory = remoteTcFactory;
            m_AssemblyTypeInNewDomainLoader = assemblyTypeInNewDomainLoader;
            m_BuildInfo = buildInfo;
            m_TeamFoundationWorkItemsRetriever = teamFoundationWorkItemsRetriever;
            m_EmailSender = emailSender;
            m_DatabasePocoHelper = databasePocoHelper;
            m_ReportableTestCasesStatistics = reportableTestCasesStatistics;
        }


        public void GenerateTestStatisticses(string[] buildConfigIds, string[] projectConfigIds, int days, RunCondition runCondition)
        {
            if (days == 0)
            {
                days = DefaultDays;
            }

            // The two sources run as independent actions in parallel, each creating its own
            // TeamCity client; a configuration named directly and also found under a listed
            // project is processed once by each path.
            var actions = new List<Action>();

            actions.Add(() =>
            {
                if (projectConfigIds.Any())
                {
                    m_Logger.Warn("Getting the TeamCity Client...");
                    var teamCityClient = m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails);
                    m_Logger.Warn("Got the TeamCity Client");

                    m_Logger.Warn("Project config ids: {0}", string.Join(",", projectConfigIds));
                    Parallel.ForEach(projectConfigIds, projectConfigId =>
                    {
                        m_Logger.Warn("Starting project config id: {0}", projectConfigId);

                        // Every build configuration of the project is processed sequentially
                        // inside this project's parallel iteration.
                        List<BuildConfig> buildConfigs = teamCityClient.BuildConfigs.ByProjectId(projectConfigId);
                        foreach (var buildConfig in buildConfigs)
                        {
                            TestStatisticses(buildConfig.Id, days, teamCityClient, runCondition);
                        }
                    });
                }

            });

            actions.Add(() =>
            {
                if (buildConfigIds.Any())
                {
                    m_Logger.Warn("Getting the TeamCity Client...");
                    var teamCityClient = m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails);
                    m_Logger.Warn("Got the TeamCity Client");

                    m_Logger.Info("Build config ids: {0}", string.Join(",", buildConfigIds));
                    Parallel.ForEach(buildConfigIds, buildConfigId =>
                    {
                        m_Logger.Warn("Starting build config id: {0}", buildConfigId);
                        TestStatisticses(buildConfigId, days, teamCityClient, runCondition);
                    });
                }
            });

            // Blocks until both actions finish; an exception escaping either one surfaces from
            // Parallel.ForEach as an AggregateException.
            Parallel.ForEach(actions, a=>a.Invoke());

        }
        public void GenerateTestInfo(string[] assemblies, string version)
        {
            List<TestInfo> testInfosTotal = new List<TestInfo>();
            // Each assembly path is joined to the binaries root before its tests are read through
            // the loader.
            foreach (string partialAssemblyPath in assemblies)
            {
                testInfosTotal.AddRange(
                    m_AssemblyTypeInNewDomainLoader.GetTestsInfos(Path.Combine(m_BuildInfo.BinariesRoot, partialAssemblyPath)));
            }

            // One timestamp for the whole batch, so every row of this run shares the same
            // InsertionDate and Branch.
            DateTime insertionDate = DateTime.Now;
            foreach (TestInfo testInfo in testInfosTotal)
            {
                testInfo.InsertionDate = insertionDate;
                testInfo.Branch = version;
                m_InsertTestResultsToStatsDbBlock.HandleInfo(testInfo,"TestInfo");
            }
        }
        public void GenerateMtmTestsResult(string testPlanName, string version)
        {
            var allAutomatedTestCasesFromMtm = m_TeamFoundationWorkItemsRetriever.GetAutomatedTestCasesFromMtm();

           var mtmServiceManager = new MtmServiceManager(testPlanName, m_Logger);
           var testPlanStructure =  mtmServiceManager.GetAllTestCasesIdsFromCache();

            // Keeps only automated test cases whose work-item id appears in the named plan's
            // cached structure.
            var automatedTestCasesOfTestPlan = allAutomatedTestCasesFromMtm.Where(workItem => testPlanStructure.Contains(workItem.Id)).ToList();
            List<MtmTestCaseInfo> testCaseInfos = new List<MtmTestCaseInfo>();

            foreach (var workItem in automatedTestCasesOfTestPlan)
            {
                // Fields are read by name from the work item; a null Test Location or
                // LastTestOutcome value throws on ToString here, before any rows are deleted.
                var testInfo = new MtmTestCaseInfo()
                {
                    WorkItemId = workItem.Id,
                    Title = workItem.Title,
                    TestLocation = workItem.Fields["Test Location"].Value.ToString(),
                    LastTestDate = Convert.ToDateTime(workItem.Fields["LastTestDate"].Value),
                    LastTestOutcome = workItem.Fields["LastTestOutcome"].Value.ToString()
                };

                testCaseInfos.Add(testInfo);
            }

            // When the plan has no automated cases, existing rows for the branch are left
            // untouched; otherwise all of them are replaced.
            if (automatedTestCasesOfTestPlan.Count > 0)
            {
                // Quotes in the version are doubled for the SQL literal, so a'b gives WHERE Branch
                // = 'a''b'; a null version matches the empty string.
                var whereClause = "WHERE Branch = '" + (version ?? string.Empty).Replace("'", "''") + "'";
                m_InsertTestResultsToStatsDbBlock.DeleteTableContent("MtmTestCaseInfo", whereClause);

                DateTime insertionDate = DateTime.Now;
                foreach (MtmTestCaseInfo testInfo in testCaseInfos)
                {
                    testInfo.InsertionDate = insertionDate;
                    testInfo.Branch = version;
                    m_InsertTestResultsToStatsDbBlock.HandleInfo(testInfo, "MtmTestCaseInfo");
                }
            }
        }

        public void GenerateMtmStatisticsMail(string subject, string sendTo,string version)
        {
            var connectionString =
               System.Configuration.ConfigurationManager.ConnectionStrings["TeamCityStatistics"].ConnectionString;

            // Loads every stored row and filters by branch in memory, so the cost grows with the
            // whole table rather than with one version.
            var testInformations = m_DatabasePocoHelper.Query<TestInformation>(connectionString, "SELECT * FROM TestInformation", null, 1800).ToList();
            var testInformationsWithUsefulInfo = testInformations.Where(x => x.Branch == version).ToList();

            m_ReportableTestCasesStatistics.Init(testInformationsWithUsefulInfo,version);

            var mailreport = m_ReportableTestCasesStatistics.GenerateMailReport();
            SendStatisticsMail(subject, mailreport, sendTo);



        }

        private void SendStatisticsMail(string subject, string body, string to)
        {
            // A send failure is logged and not rethrown, so the caller cannot tell whether the
            // mail went out.
            try
            {
                m_EmailSender.SendEmail(subject,body,to,true,null,null);
            }
            catch (Exception e)
            {
                m_Logger.Error("Error sending mail",e);
            }
        }

        private void TestStatisticses(string buildConfigId, int days, ITeamCityClient teamCityClient, RunCondition runCondition)
        {
            try
            {
                // The first build in the returned list is the one inspected; if the configuration
                // has no builds, nothing is recorded.
                List<Build> builds = teamCityClient.Builds.ByBuildConfigId(buildConfigId);
                Build lastBuild = builds.FirstOrDefault();

                if (lastBuild == null)
                    return;

                // A build whose status mentions the log archive error is skipped entirely, and
                // none of its tests are recorded.
                if (StatusTextContainsLogsArchiveError(lastBuild))
                    return;

                List<TestOccurrence> testOccurrences = teamCityClient.TestOccurrences.TestOccurrencesByBuildId(lastBuild.Id, 0, int.MaxValue);
                foreach (TestOccurrence testOccurrence in testOccurrences)
                {
                    // Only this build's occurrences with the chosen outcome seed the history walk:
                    // Failed takes FAILURE, Success takes SUCCESS, and All takes every status,
                    // including any other value.
                    switch (runCondition)
                    {

                        case RunCondition.Failed:
                            if (testOccurrence.Status == "FAILURE")
                            {
                                CalculateSuccessRate(testOccurrence.Id, buildConfigId, days, teamCityClient);
                            }
                            break;
                        case RunCondition.Success:
                            if (testOccurrence.Status == "SUCCESS")
                            {
                                CalculateSuccessRate(testOccurrence.Id, buildConfigId, days, teamCityClient);
                            }
                            break;
                        case RunCondition.All:
                            CalculateSuccessRate(testOccurrence.Id, buildConfigId, days, teamCityClient);
                            break;
                        default:
                            // Thrown on the first occurrence and caught below, so an unknown
                            // condition is logged per configuration rather than reaching the
                            // caller.
                            throw new ArgumentOutOfRangeException("runCondition");
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure for this configuration, including a history id that fails the regex,
                // ends its processing and is logged; other configurations continue.
                m_Logger.Error("TestStatisticsGeneratorBlock::TestStatisticses", ex);
            }

        }

        private void CalculateSuccessRate(string testId, string buildConfigId, int days, ITeamCityClient teamCityClient)
        {
            // The occurrence is fetched again by id to get its details and the id of its test.
            TestOccurrence latestOccurrence = teamCityClient.TestOccurrences.TestOccurrenceById(testId);

            // Tests whose details report a TestCleanup error are skipped, and none of their
            // history is recorded.
            if (FilterOutTestsWithInfraErrors(latestOccurrence))
                return;

            // The history covers the test across builds of any configuration; the filter below
            // keeps only this configuration's recent builds.
            List<TestOccurrence> testOccurrences = teamCityClient.TestOccurrences.TestHistoryByTestId(latestOccurrence.Test.Id);

            foreach (TestOccurrence testOccurrence in testOccurrences)
            {
                long buildId;
                // The build id is read from the occurrence id; for example, an id containing
                // build:(id:4567) yields 4567.
                Match match = Regex.Match(testOccurrence.Id, @"build:\(id:(?<ID>\d+)\)");
                if (match.Success)
                    buildId = long.Parse(match.Groups["ID"].Value);
                else
                {
                    // This throw is outside the per-occurrence try, so it abandons the rest of
                    // this test's history and, through TestStatisticses, the whole configuration.
                    throw new Exception("testOccurrence.Id doesn't match the regex");
                }

                Build build = GetBuild(teamCityClient, buildId);

                // Builds of other configurations, builds older than the window, and failed lookups
                // that returned null are skipped.
                if (build != null && build.BuildTypeId == buildConfigId && IsRecentBuild(build, days))
                {
                    try
                    {
                        // The investigator comes from an investigation on the test name when one
                        // exists, otherwise from the build configuration's investigation if it has
                        // an assignee, and otherwise stays empty.
                        string investigatorName = string.Empty;
                        var investigation = teamCityClient.Investigations.InvestigationByTest(TestLocator.WithName(testOccurrence.Name));
                        if (investigation != null)
                        {
                            investigatorName = investigation.Assignee.Name;
                        }
                        else
                        {
                            // A new remote connection is opened for each occurrence that has no
                            // test investigation.
                            var remoteTc = m_RemoteTcFactory.ConnectToRemoteTc();
                            FluentTc.Domain.Investigation buildConfigInvestigation = remoteTc.
                                GetInvestigation(a => a.Id(build.BuildConfig.Id));
                            if (buildConfigInvestigation != null && buildConfigInvestigation.Assignee != null)
                                investigatorName = buildConfigInvestigation.Assignee.Name;
                        }
                        m_InsertTestResultsToStatsDbBlock.Handle(investigatorName, testOccurrence.Id, testOccurrence.Status,
                            testOccurrence.Name, build.BuildTypeId, build.Id, build.BuildConfig.ProjectId,
                            build.FinishDate, build.StartDate, build.StatusText, build.Href, null);
                    }
                    catch (Exception ex)
                    {
                        // A failure for one occurrence goes to the console, not the logger, and
                        // the loop moves on to the next occurrence.
                        Console.WriteLine("error adding test to database, test name:{0} {1}", testOccurrence.Name, ex);
                    }
                }
            }
        }

        private static bool FilterOutTestsWithInfraErrors(TestOccurrence occurrence)
        {
            // Returns true only for a non-null occurrence whose details contain the TestCleanup
            // error text; a null occurrence is not filtered.
            if (occurrence != null && occurrence.Details != null && occurrence.Details.Contains("There was an error during TestCleanup"))
                return true;
            return false;
        }

        private static Build GetBuild(ITeamCityClient teamCityClient, long buildId)
        {

            Build build = null;
            // Two threads missing the same id may both fetch it; the later write replaces the
            // earlier one.
            if (!BuildCache.ContainsKey(buildId))
            {
                try
                {

                    build = teamCityClient.Builds.BuildById(buildId);
                    // The configuration is attached to the build so later code can read
                    // BuildConfig.Id and ProjectId without another call.
                    BuildConfig buildConfig = teamCityClient.BuildConfigs.ByConfigurationId(build.BuildTypeId);
                    build.BuildConfig = buildConfig;

                    BuildCache[buildId] = build;
                }
                catch (Exception ex)
                {
                    // On failure nothing is cached, so the id is requested again next time; if the
                    // configuration lookup fails after the build was fetched, the build is still
                    // returned, without its configuration.
                    Console.WriteLine(ex);
                }
            }
            else
            {
                build = BuildCache[buildId];
            }
            return build;
        }

        private static bool IsRecentBuild(Build build, int days)
        {
            // TimeSpan.Days truncates to whole days. With days set to 5, a build started 5 days 23
            // hours ago gives 5 and is kept, while one started 6 days ago gives 6 and is dropped;
            // a build starting in the future is also kept.
            if ((DateTime.Now - build.StartDate).Days > days)
            {
                return false;
            }
            return true;
        }

        private static bool StatusTextContainsLogsArchiveError(Build build)
        {
            bool bSkip = false;
            // A null status text counts as no error.
            if (build.StatusText != null)
                bSkip = build.StatusText.Contains("Error while creating archive Logs.zip");
            return bSkip;
        }
    }
}
