// Stand-in for JetBrains.TeamCity.ServiceMessages' TeamCityServiceMessages: writers that print to Console.Out.
using System;

namespace JetBrains.TeamCity.ServiceMessages.Write.Special
{
    public class TeamCityServiceMessages : ITeamCityServiceMessages
    {
        public ITeamCityWriter CreateWriter()
        {
            return new TeamCityWriter(Console.Out);
        }
    }
}
