/*
 * Runs git with the arguments in the given folder and returns its exit code and output, without
 * throwing on failure.
 */
namespace RaltaZa.Blocks.Pitcher
{
    public partial class PitcherGitBlock
    {
        public int RunGit(string arguments, string workingDirectory, out string output)
        {
            var result = m_ProcessRunnerHelper.Run("git", arguments, workingDirectory, throwIfFailed: false);
            output = result.Output;
            return result.ExitCode;
        }
    }
}
