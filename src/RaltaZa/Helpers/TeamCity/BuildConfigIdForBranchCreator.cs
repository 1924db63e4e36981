namespace RaltaZa.Helpers.TeamCity
{
    /// <summary>
    /// TeamCity ids are "&lt;ProjectId&gt;_&lt;Name&gt;": the id of the sample's name under the target project
    /// (Trunk_Green for Rel1 is Rel1_Green; an id without a project part, Green, becomes Rel1_Green).
    /// </summary>
    public class BuildConfigIdForBranchCreator : IBuildConfigIdForBranchCreator
    {
        public string GetBuildConfigIdForBranch(string targetBranchBuildConfigId, string sampleBuildConfigId)
        {
            // Everything after the first '_' is kept: A_B_C under Rel1 gives Rel1_B_C. With no
            // '_', IndexOf gives -1 and the whole id is kept.
            return targetBranchBuildConfigId + "_" + sampleBuildConfigId.Substring(sampleBuildConfigId.IndexOf('_') + 1);
        }
    }
}
