using System.Collections.Generic;
using System.Linq;
using RaltaZa.Helpers.MsTest;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    /// <summary>
    /// The test results of a build: its Binaries.zip artifact is extracted into binariesRoot and the .trx files in it are read.
    /// </summary>
    public class TeamCityBuildTestResultsRetriever : ITeamCityBuildTestResultsRetriever
    {
        private readonly ITeamCityArtifactsDownloader m_TeamCityArtifactsDownloader;
        private readonly ITrxFileParser m_TrxFileParser;

        public TeamCityBuildTestResultsRetriever(ITeamCityArtifactsDownloader teamCityArtifactsDownloader, ITrxFileParser trxFileParser)
        {
            m_TeamCityArtifactsDownloader = teamCityArtifactsDownloader;
            m_TrxFileParser = trxFileParser;
        }

        public IList<ITrxEntity> GetBuildTestResults(string binariesRoot, long failingBuildId)
        {
            // Only files ending ".trx" (case-sensitive) are parsed. Each file may give several
            // entries, which are flattened into one list. A missing Binaries.zip throws
            // TeamCityBuildArtifactsFileNotFound.
            return m_TeamCityArtifactsDownloader.DownloadBuildArtifacts(failingBuildId, binariesRoot, "Binaries.zip")
                .Where(f => f.EndsWith(".trx"))
                .SelectMany(m_TrxFileParser.Parse)
                .ToList();
        }
    }
}
