/*
 * Finds queued builds whose configuration id contains a given part; removeFromQueue toggles their
 * removal.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface ITeamCityQueueCleanerBlock
    {
        void RemoveBuildsFromQueueByPartialConfigurationId(string partOfBuildConfigurationId, bool removeFromQueue);
    }
}
