/*
 * Lists the TeamCity changes that belong to a build id.
 */
using System.Collections.Generic;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityChangesRetriever
    {
        IList<Change> GetChangesByBuildId(long buildId);
    }
}
