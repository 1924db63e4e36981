/*
 * Sets the TeamCity build status text to a count of analysis results for each reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentTc.Domain;
using Humanizer;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Logging;
using RaltaZa.Runners.BuildAnalyzer;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class TeamCityBuildStatusBuildAnalysisResultProcessor : IBuildAnalysisProcessor
    {
        private readonly ITeamCityInteractLogger m_TeamCityInteractLogger;

        public TeamCityBuildStatusBuildAnalysisResultProcessor(ITeamCityInteractLogger teamCityInteractLogger)
        {
            m_TeamCityInteractLogger = teamCityInteractLogger;
        }

        public void ProcessBuildAnalysisResult(IList<IBuildAnalysisResult> buildAnalysisResults, IBuild failingBuild, bool isStable,
            string binariesRoot, Version version, string branchVersion)
        {
            // Each reason's enum name is humanized and counted, so two UnstableTest results and
            // one PreviouslyFailedTests result give "2 Unstable tests, 1 Previously failed test".
            // Groups keep the order in which each reason first appears, and an empty list gives
            // empty text.
            var buildStatusText = string.Join(", ",
                buildAnalysisResults.GroupBy(r => r.Reason).Select(r => r.Key.ToString().Humanize().ToQuantity(r.Count())));

            m_TeamCityInteractLogger.ChangeBuildStatus(text: buildStatusText);
        }
    }
}
