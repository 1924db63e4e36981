/*
 * Hands out a new LocalTc instance on every call.
 */
using FluentTc;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityLocalTcFactory : ITeamCityLocalTcFactory
    {
        public ILocalTc CreateLocalTc()
        {
            return new LocalTc();
        }
    }
}
