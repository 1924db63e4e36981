using FluentTc;
using FluentTc.Queries;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityContext
    {
        string GetParameter(string parameterName);
    }
}
