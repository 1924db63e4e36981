/*
 * Fetches a TeamCitySharp user by user name.
 */
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityUserRetriever
    {
        User GetUser(string userName);
    }
}
