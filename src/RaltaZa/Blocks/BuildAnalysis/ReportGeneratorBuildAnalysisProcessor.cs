/*
 * Writes the analysis results to a CSV file in the temp directory, publishes that file as a
 * TeamCity artifact, and, only when the build is not stable, emails a short summary with the same
 * CSV attached. ProcessBuildAnalysisResult drives the whole path, while FormatBody only builds the
 * email text. The CSV must be written before it is published or attached.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Text;
using FluentTc.Domain;
using Humanizer;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners.BuildAnalyzer;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class ReportGeneratorBuildAnalysisProcessor : IBuildAnalysisProcessor
    {
        private readonly ICsvFileGenerator m_CsvFileGenerator;
        private readonly IInfraAlertEmailSender m_InfraAlertEmailSender;
        private readonly IAnalyzerLogger m_Logger;
        private readonly IFileSystem m_FileSystem;
        private readonly ITeamCityInteractLogger m_TeamCityInteractLogger;

        public ReportGeneratorBuildAnalysisProcessor(IFileSystem fileSystem, ITeamCityInteractLogger teamCityInteractLogger,
            ICsvFileGenerator csvFileGenerator, IInfraAlertEmailSender infraAlertEmailSender, IAnalyzerLogger logger)
        {
            m_FileSystem = fileSystem;
            m_TeamCityInteractLogger = teamCityInteractLogger;
            m_CsvFileGenerator = csvFileGenerator;
            m_InfraAlertEmailSender = infraAlertEmailSender;
            m_Logger = logger;
        }

        public void ProcessBuildAnalysisResult(IList<IBuildAnalysisResult> buildAnalysisResults, IBuild failingBuild,
            bool isStable, string binariesRoot, Version version, string branchVersion)
        {
            // The file name is fixed, so every call writes to the same temp file and replaces the
            // previous report.
            var tempPath = m_FileSystem.Path.Combine(m_FileSystem.Path.GetTempPath(), "BuildAnalysisReport.csv");
            m_CsvFileGenerator.GenerateCsvFile(buildAnalysisResults, tempPath);

            m_Logger.Info("Publishing analysis report artifact");
            m_TeamCityInteractLogger.PublishArtifacts(tempPath);

            // Stable builds still get the published artifact but send no email.
            if (isStable == false)
            {
                m_Logger.Info("Send analysis report email");

                var body = FormatBody(buildAnalysisResults, failingBuild);
                m_InfraAlertEmailSender.SendEmail("Build Analysis for " + failingBuild.BuildConfiguration.Id, body,
                    attachments: tempPath);
            }
        }

        private static string FormatBody(IList<IBuildAnalysisResult> buildAnalysisResults,
            IBuild failingBuild)
        {
            var bodyBuilder = new StringBuilder();

            // ToQuantity counts and pluralizes the word, so three results give "3 Tests failed in
            // following build" followed by the build URL. The next line points readers to the
            // attached report.
            bodyBuilder.AppendFormat("{0} failed in following build {1}",
                "Test".ToQuantity(buildAnalysisResults.Count), failingBuild.WebUrl)
                .AppendLine()
                .Append("See attached report for details");

            return bodyBuilder.ToString();
        }
    }
}
