/*
 * Sets one TeamCity build parameter from a name and value pair.
 */
namespace RaltaZa.Blocks.Agent
{
    public interface ITeamCityBuildParameterSetter
    {
        void SetTeamcityBuildParameter(string parameterName, string parameterValue);
    }
}
