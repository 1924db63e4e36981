/*
 * Runs the tf process with arguments in a working directory.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationExternalRunner
    {
        void RunTfProcessAndThrowIfFailed(string arguments, string workingDirectory);
    }
}
