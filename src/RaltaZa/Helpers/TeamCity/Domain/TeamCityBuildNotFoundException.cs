/*
 * A TeamCityException for a build number and configuration that match no build.
 */
namespace RaltaZa.Helpers.TeamCity.Domain
{
    public class TeamCityBuildNotFoundException : TeamCityException
    {
        public TeamCityBuildNotFoundException(string message) : base(message)
        {
        }
    }
}
