/*
 * Updates the test outcome field in Mtm for a named branch.
 */
namespace RaltaZa.Blocks.Tests.Mtm
{
    public interface IMtmCustomFieldsUpdater
    {
        void UpdateTestOutcome(string branchName);
    }
}
