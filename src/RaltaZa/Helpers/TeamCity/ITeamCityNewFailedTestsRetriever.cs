/*
 * Gets the trx entries for tests newly failing in a build, using a binaries root.
 */
using System.Collections.Generic;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityNewFailedTestsRetriever
    {
        IList<ITrxEntity> GetNewFailedTests(string binariesRoot, long failingBuildId);
    }
}
