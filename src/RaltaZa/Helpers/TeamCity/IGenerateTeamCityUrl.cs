/*
 * Gives the TeamCity URL, the machine name and a link to a build.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface IGenerateTeamCityUrl
    {
        string ToBuild(long buildId);
        string GetTeamCityMachine();
        string GetTeamCityUrl();
    }
}
