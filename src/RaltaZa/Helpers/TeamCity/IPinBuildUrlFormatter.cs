/*
 * Builds the URL used to pin a build, given its id.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface IPinBuildUrlFormatter
    {
        string CreateUrl(long buildId);
    }
}
