/*
 * Downloads build artifacts into a folder and returns a list of strings; the build is found either
 * by config id and build number or by build id.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamCity
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITeamCityArtifactsDownloader
    {
        /// <summary>
        /// This overload finds the build by config id and build number, both strings.
        /// </summary>
        IList<string> DownloadBuildArtifacts(string buildConfigId, string buildNumber, string destinationFolder,
                                              string artifactsZipFile);
        IList<string> DownloadBuildArtifacts(long buildId,
                                             string destinationFolder, string artifactsZipFile);
    }
}
