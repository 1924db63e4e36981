/*
 * Builds the URL used to tag a build, given its id.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface ITagBuildUrlFormatter
    {
        string CreateUrl(long buildId);
    }
}
