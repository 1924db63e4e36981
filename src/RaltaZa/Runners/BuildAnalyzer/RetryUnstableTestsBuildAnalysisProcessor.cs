/*
 * Decides whether a failing build should be queued again. It opens a remote TeamCity connection
 * first, then checks the analysis results with ShouldRetry. If at least one qualifies, it logs and
 * triggers the failing build's configuration by its ID.
 */
using System.Collections.Generic;
using System.Linq;
using FluentTc.Domain;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Logging;

namespace RaltaZa.Runners.BuildAnalyzer
{
    public class RetryUnstableTestsBuildAnalysisProcessor : IBuildAnalysisProcessor
    {
        private readonly IRaltaZaLogger m_RaltaZaLogger;
        private readonly IRemoteTcFactory m_RemoteTcFactory;

        public RetryUnstableTestsBuildAnalysisProcessor(IRemoteTcFactory remoteTcFactory,
            IRaltaZaLogger raltaZaLogger)
        {
            m_RemoteTcFactory = remoteTcFactory;
            m_RaltaZaLogger = raltaZaLogger;
        }

        public void ProcessBuildAnalysisResult(IList<IBuildAnalysisResult> buildAnalysisResults, IBuild failingBuild,
            bool isStable, string binariesRoot, System.Version version, string branchVersion)
        {
            var remoteTc = m_RemoteTcFactory.ConnectToRemoteTc();

            // Any stops at the first qualifying result, so the configuration is triggered at most
            // once per call, however many results qualify.
            if (buildAnalysisResults.Any(ShouldRetry))
            {
                m_RaltaZaLogger.Info("Retry running build configuration {0}", failingBuild.BuildConfiguration.Id);
                remoteTc.RunBuildConfiguration(x => x.Id(failingBuild.BuildConfiguration.Id));
            }
        }

        private static bool ShouldRetry(IBuildAnalysisResult buildAnalysisResult)
        {
            // Retries when the reason is UnstableTest or InfrastructureError, or when the result
            // is not assigned. An assigned failure with any other reason falls through to the
            // investigator check below.
            if (!(buildAnalysisResult.Reason != BuildAnalysisResultReason.UnstableTest &&
                  buildAnalysisResult.Reason != BuildAnalysisResultReason.InfrastructureError &&
                  buildAnalysisResult.IsAssigned))
            {
                return true;
            }

            // Equals here is an ordinal, case-sensitive match against "buser". A null or empty
            // username means no retry.
            return !string.IsNullOrEmpty(buildAnalysisResult.InvestigatorUsername) &&
                   buildAnalysisResult.InvestigatorUsername.Equals("buser");
        }
    }
}
