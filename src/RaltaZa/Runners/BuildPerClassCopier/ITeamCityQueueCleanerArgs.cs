/*
 * Build settings plus part of a build configuration id and a remove-from-queue flag.
 */
namespace RaltaZa.Runners.BuildPerClassCopier
{
    public interface ITeamCityQueueCleanerArgs : IBuildInfo
    {
        string PartOfBuildConfigurationId { get; }
        bool RemoveFromQueue { get; }
    }
}
