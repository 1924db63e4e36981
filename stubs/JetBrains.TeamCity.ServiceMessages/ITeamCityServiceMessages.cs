// Stand-in for JetBrains.TeamCity.ServiceMessages' ITeamCityServiceMessages: creates service message writers.
namespace JetBrains.TeamCity.ServiceMessages.Write.Special
{
    public interface ITeamCityServiceMessages
    {
        ITeamCityWriter CreateWriter();
    }
}
