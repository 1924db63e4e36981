/*
 * Writes the reportable bug summaries to AllBugsResults.csv under the solution root and then
 * publishes that same path as a Team City artifact. The two steps sit in separate try blocks, so
 * publishing is still tried after the file write throws. Errors from either step are only logged
 * and never reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RaltaZa.Logging;
using RaltaZa.Runners.BuildAnalyzer;

// ReSharper disable once CheckNamespace

namespace RaltaZa.Runners.AllBugs
{
    public class ReportableBugsProcessor : IReportableBugsProcessor
    {
        private readonly ICsvFileGenerator m_CsvFileGenerator;
        private readonly ITeamCityInteractLogger m_CityInteractLogger;
        private readonly IRaltaZaLogger m_RaltaZaLogger;

        public ReportableBugsProcessor(ICsvFileGenerator csvFileGenerator, ITeamCityInteractLogger cityInteractLogger, IRaltaZaLogger raltaZaLogger)
        {
            m_CsvFileGenerator = csvFileGenerator;
            m_CityInteractLogger = cityInteractLogger;
            m_RaltaZaLogger = raltaZaLogger;
        }

        public void ProcessReportableBugs(List<IReportableBugs> bugs, string solutionRoot)
        {
            var csvPath = Path.Combine(solutionRoot, "AllBugsResults.csv");

            try
            {
                m_CsvFileGenerator.GenerateCsvFile(bugs, csvPath);
            }
            catch (Exception e)
            {
                m_RaltaZaLogger.Error("Error creating csv", e);
            }

            try
            {
                m_CityInteractLogger.PublishArtifacts(csvPath);
            }
            catch (Exception e)
            {
                m_RaltaZaLogger.Error("Error publishing csv to Team City", e);
            }
        }
    }
}
