/*
 * Downloads one artifact zip of a TeamCity build through the REST API, unpacks it into a folder
 * and returns the list of files the extractor reports. A build can also be named by configuration
 * id and build number: it is looked up through FluentTc first, then handled the same way as a
 * build id.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using RaltaZa.Helpers.RestApi;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Runners.PermissionTestParser;
using RestSharp;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityArtifactsDownloader : ITeamCityArtifactsDownloader
    {
        private readonly IRemoteTcFactory m_RemoteTcFactory;
        private readonly IRestClientFactory m_RestClientFactory;
        private readonly ITeamCityConnectionDetails m_ConnectionDetails;
        private readonly IZipExtractor m_ZipExtractor;

        public TeamCityArtifactsDownloader(IRemoteTcFactory remoteTcFactory, IRestClientFactory restClientFactory, ITeamCityConnectionDetails connectionDetails,
            IZipExtractor zipExtractor)
        {
            m_RemoteTcFactory = remoteTcFactory;
            m_RestClientFactory = restClientFactory;
            m_ConnectionDetails = connectionDetails;
            m_ZipExtractor = zipExtractor;
        }

        public IList<string> DownloadBuildArtifacts(string buildConfigId, string buildNumber, string destinationFolder, string artifactsZipFile)
        {
            // If several builds share the number, the first one FluentTc returns is used; if there
            // is none, TeamCityBuildNotFoundException is thrown.
            var build = m_RemoteTcFactory.ConnectToRemoteTc()
                .GetBuilds(h => h.BuildConfiguration(b => b.Id(buildConfigId)).Number(buildNumber), null, null)
                .FirstOrDefault();
            if (build == null)
            {
                throw new TeamCityBuildNotFoundException(string.Format("No build {0} of {1} was found", buildNumber, buildConfigId));
            }

            return DownloadBuildArtifacts(build.Id, destinationFolder, artifactsZipFile);
        }

        public IList<string> DownloadBuildArtifacts(long buildId, string destinationFolder, string artifactsZipFile)
        {
            // The file name goes into the path as given, e.g. build 42 and Setup.zip give
            // .../builds/id:42/artifacts/files/Setup.zip.
            var url = string.Format("{0}/httpAuth/app/rest/builds/id:{1}/artifacts/files/{2}", m_ConnectionDetails.ServerHost.TrimEnd('/'), buildId, artifactsZipFile);
            var response = m_RestClientFactory.CreateRestClient(url, m_ConnectionDetails.Username, m_ConnectionDetails.Password).Execute(new RestRequest(Method.GET));
            // A 404 gets its own exception type, so callers can tell a missing artifact from other
            // failures. Any other status that is not 200 throws with the status code and the
            // response body.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                throw new TeamCityBuildArtifactsFileNotFound(artifactsZipFile, buildId);
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new TeamCityException(string.Format("Downloading {0} of build {1} answered {2}: {3}", artifactsZipFile, buildId, (int)response.StatusCode, response.Content));
            }

            // The zip is written into the destination folder (created if missing), extracted there
            // and then deleted, so only the extracted files remain. If extraction throws, the zip
            // is left behind.
            Directory.CreateDirectory(destinationFolder);
            var zipPath = Path.Combine(destinationFolder, artifactsZipFile);
            File.WriteAllBytes(zipPath, response.RawBytes);
            var files = m_ZipExtractor.ExtractZipFile(zipPath, destinationFolder);
            File.Delete(zipPath);
            return files;
        }
    }
}
