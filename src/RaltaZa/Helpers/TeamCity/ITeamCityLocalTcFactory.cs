/*
 * Creates a FluentTc ILocalTc for the local build.
 */
using FluentTc;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityLocalTcFactory
    {
        ILocalTc CreateLocalTc();
    }
}
