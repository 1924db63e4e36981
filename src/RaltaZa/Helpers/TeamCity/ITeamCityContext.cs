/*
 * Reads a named parameter from the TeamCity build context.
 */
using FluentTc;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityContext
    {
        string GetParameter(string parameterName);
    }
}
