/*
 * Thrown when a build has no artifact file of the given name; the file name and build id are kept
 * as properties and also appear in the message.
 */
namespace RaltaZa.Helpers.TeamCity.Domain
{
    public class TeamCityBuildArtifactsFileNotFound : TeamCityException
    {
        public TeamCityBuildArtifactsFileNotFound(string artifactFileName, long buildId)
            : base(string.Format("Artifacts file '{0}' of build {1} was not found", artifactFileName, buildId))
        {
            ArtifactFileName = artifactFileName;
            BuildId = buildId;
        }

        public string ArtifactFileName { get; private set; }
        public long BuildId { get; private set; }
    }
}
