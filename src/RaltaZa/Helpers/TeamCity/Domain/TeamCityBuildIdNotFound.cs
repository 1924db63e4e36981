/*
 * A TeamCityException for a build id lookup that found nothing.
 */
namespace RaltaZa.Helpers.TeamCity.Domain
{
    public class TeamCityBuildIdNotFound : TeamCityException
    {
        public TeamCityBuildIdNotFound(string message) : base(message)
        {
        }
    }
}
