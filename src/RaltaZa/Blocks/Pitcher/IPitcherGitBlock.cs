/*
 * RunGit returns an int, with an overload that also returns output through an out parameter.
 */
namespace RaltaZa.Blocks.Pitcher
{
    public interface IPitcherGitBlock
    {
        int RunGit(string arguments, string workingDirectory);
        int RunGit(string arguments, string workingDirectory, out string output);
    }
}
