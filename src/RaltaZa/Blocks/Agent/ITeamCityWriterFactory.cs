/*
 * Factory that returns an ITeamCityWriter from the TeamCity service messages library.
 */
using JetBrains.TeamCity.ServiceMessages.Write.Special;

namespace RaltaZa.Blocks.Agent
{
    public interface ITeamCityWriterFactory
    {
        ITeamCityWriter CreateTeamCityWriter();
    }
}
