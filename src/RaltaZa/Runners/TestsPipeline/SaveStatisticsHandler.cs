/*
 * Writes each parsed test result to a statistics store together with details of the current
 * TeamCity build. SaveStatistics fetches the local build id, the build and its configuration once,
 * then hands every result to Statistics. Statistics reads a branch parameter from that
 * configuration and passes the result to the insert block under a retry policy.
 */
using System.Collections.Generic;
using System.Linq;
using FluentTc;
using Polly;
using RaltaZa.Blocks.TestStatistics;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Logging;
using TeamCitySharp;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Runners.TestsPipeline
{
    public class SaveStatisticsHandler : ISaveStatisticsHandler
    {
        private readonly ITeamCityLocalTcFactory m_TeamCityLocalTcFactory;
        private readonly ITeamCityClientFactory m_TeamCityClientFactory;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;
        private readonly IInsertTestResultsToStatsDbBlock m_InsertTestResultsToStatsDbBlock;
        private readonly IRaltaZaLogger m_RaltaZaLogger;

        public SaveStatisticsHandler(ITeamCityLocalTcFactory teamCityLocalTcFactory,
            ITeamCityClientFactory teamCityClientFactory,
            ITeamCityConnectionDetails teamCityConnectionDetails,
            IInsertTestResultsToStatsDbBlock insertTestResultsToStatsDbBlock,
            IRaltaZaLogger raltaZaLogger)
        {
            m_TeamCityLocalTcFactory = teamCityLocalTcFactory;
            m_TeamCityClientFactory = teamCityClientFactory;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
            m_InsertTestResultsToStatsDbBlock = insertTestResultsToStatsDbBlock;
            m_RaltaZaLogger = raltaZaLogger;
        }

        public void SaveStatistics(IList<ITrxEntity> trxEntities)
        {
            m_RaltaZaLogger.Warn("###inside SaveStatistics");

            var localTc = m_TeamCityLocalTcFactory.CreateLocalTc();
            var teamCityClient = m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails);
            var teamcityBuildId = localTc.TeamcityBuildId;

            var testOccurrenceByBuildId = teamCityClient.TestOccurrences.TestOccurrencesByBuildId(teamcityBuildId, 0, 100);
            var build = teamCityClient.Builds.BuildById(teamcityBuildId);
            var buildConfig = teamCityClient.BuildConfigs.ByConfigurationId(build.BuildTypeId);

            // Statistics reads parameters through build.BuildConfig, so this assignment must come
            // before the loop.
            build.BuildConfig = buildConfig;

            foreach (var trxEntity in trxEntities)
            {
                this.Statistics(trxEntity, localTc, teamCityClient, testOccurrenceByBuildId, build);
                // Logged only after a successful save; an exception that survives all retries
                // propagates and stops the loop for the remaining entities.
                m_RaltaZaLogger.Warn("###Saved trxEntity {0}", trxEntity.TestName);
            }
        }

        private void Statistics(ITrxEntity trxEntity, ILocalTc localTc, ITeamCityClient teamCityClient, List<TestOccurrence> testOccurrencesByBuildId, Build build)
        {
            // Single throws if the parameter is missing or appears twice; this runs outside the
            // retry policy, so it is not retried and aborts the whole save.
            var branchVersion = build.BuildConfig.Parameters.Property.Single(x => x.Name == "BranchVersionXYZ").Value;
            m_RaltaZaLogger.Info(string.Concat("Found branchVersion", branchVersion));
            // Up to three retries after the first attempt, waiting 2^attempt seconds: 2, 4 and 8,
            // so at most 14 seconds before the last exception is rethrown.
            var retryPolicy = Policy.Handle<System.Exception>()
                .WaitAndRetry(3, retryAttempt => System.TimeSpan.FromSeconds(System.Math.Pow(2, retryAttempt)),
                (exception, retryCount) =>
                {
                    m_RaltaZaLogger.Error($"InsertTestResultsToStatsDbBlock, count: {retryCount}", exception);
                });

            retryPolicy.Execute(() =>
            {
                // FullClassName is combined with the method, e.g. "MSTest:
                // Suite.LoginTests.CanLogIn".
                var testName = $"MSTest: {trxEntity.FullClassName}.{trxEntity.TestName}";

                m_RaltaZaLogger.Warn($"###before InsertTestResultsToStatsDbBlock.Handle");

                // The whole call is repeated on each retry, with the same arguments each time.
                m_InsertTestResultsToStatsDbBlock.Handle(
                    string.Empty,
                    trxEntity.TestRunId,
                    trxEntity.TestOutcome.ToString(),
                    testName,
                    localTc.TeamcityBuildTypeId,
                    build.Id,
                    build.BuildConfig.ProjectId,
                    trxEntity.EndTime,
                    trxEntity.StartTime,
                    build.StatusText,
                    build.Href,
                    branchVersion);
            });
        }
    }
}
