/*
 * Runner that passes the configuration ID fragment and the remove flag from its arguments to the
 * queue cleaner block in a single call. The block does all matching and removal; Name reports the
 * runtime type name.
 */
using RaltaZa.Helpers.TeamCity;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    public class TeamCityQueueCleaner : IRunner
    {
        private readonly ITeamCityQueueCleanerArgs m_Args;
        private readonly ITeamCityQueueCleanerBlock m_TeamCityQueueCleanerBlock;

        public TeamCityQueueCleaner(ITeamCityQueueCleanerArgs args,
            ITeamCityQueueCleanerBlock teamCityQueueCleanerBlock)
        {
            m_Args = args;
            m_TeamCityQueueCleanerBlock = teamCityQueueCleanerBlock;
        }
        
        public void Execute()
        {
            m_TeamCityQueueCleanerBlock.RemoveBuildsFromQueueByPartialConfigurationId(m_Args.PartOfBuildConfigurationId, m_Args.RemoveFromQueue);
        }

        public string Name => GetType().Name;
    }
}
