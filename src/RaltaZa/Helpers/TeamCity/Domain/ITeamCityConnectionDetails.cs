/*
 * TeamCity connection settings: host, credentials, the branch to ping and the ping rate in
 * milliseconds.
 */
namespace RaltaZa.Helpers.TeamCity.Domain
{
    public interface ITeamCityConnectionDetails
    {
        string ServerHost { get; }
        string Username { get; }
        string Password { get; }
        string PingBranch { get; }
        int PingRateMilliSeconds { get; }
    }
}
