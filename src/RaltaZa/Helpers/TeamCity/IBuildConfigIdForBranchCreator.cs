/*
 * Derives a build config id for a branch from two ids.
 */
namespace RaltaZa.Helpers.TeamCity
{
    public interface IBuildConfigIdForBranchCreator
    {
        string GetBuildConfigIdForBranch(string targetBranchBuildConfigId, string sampleBuildConfigId);
    }
}
