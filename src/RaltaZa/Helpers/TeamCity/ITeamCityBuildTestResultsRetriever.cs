/*
 * Gets the trx test result entries of a failing build, using a binaries root.
 */
using System.Collections.Generic;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityBuildTestResultsRetriever
    {
        IList<ITrxEntity> GetBuildTestResults(string binariesRoot, long failingBuildId);
    }
}
