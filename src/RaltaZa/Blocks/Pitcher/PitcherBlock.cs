/*
 * Keeps a local clone of a pitcher repository in step with the remote master branch and commits a
 * file back to it. The git commands are run by the git block in a folder the init block prepares,
 * and each operation starts with Init. Pull fails on any nonzero exit. A CommitPush step fails
 * only on a nonzero exit that produced output matching none of its allowed messages.
 */
using System.Linq;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Pitcher
{
    public class PitcherBlock : IPitcherBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IPitcherInitBlock m_PitcherInitBlock;
        private readonly IPitcherGitBlock m_PitcherGitBlock;


        public PitcherBlock(IRaltaZaLogger logger, IPitcherInitBlock pitcherInitBlock, IPitcherGitBlock pitcherGitBlock)
        {
            m_Logger = logger;
            m_PitcherInitBlock = pitcherInitBlock;
            m_PitcherGitBlock = pitcherGitBlock;
        }

        public void Pull(string repo)
        {
            var folder = m_PitcherInitBlock.Init(repo);
            string output;
            // Pull checks the exit code alone; the output is logged only to explain the failure.
            var exit = m_PitcherGitBlock.RunGit("pull origin master", folder, out output);
            if (exit != 0)
            {
                m_Logger.Error(output);
                throw new RaltaZaFailedException("Pull exited: " + exit);
            }
        }

        public void CommitPush(string repo, string filePath)
        {
            var folder = m_PitcherInitBlock.Init(repo);
            RunGit("pull origin master", folder);
            RunGit(string.Format(@"add ""{0}""", filePath), folder);
            // A commit with nothing staged exits nonzero. Accepting both of git's "nothing to
            // commit" wordings lets an unchanged file pass.
            RunGit(@"commit -m ""Updating " + filePath + @" to pitcher""", folder, "nothing to commit, working directory clean", "nothing to commit, working tree clean");
            // This writes the user-wide git config rather than this repository's. With matching
            // mode, push sends every local branch that has a remote branch of the same name.
            RunGit(@"config --global push.default matching", folder);
            RunGit(@"push", folder);
        }


        private void RunGit(string arguments, string pitcherFolder, params string[] ignoreOutputs)
        {
            string output;
            var exit = m_PitcherGitBlock.RunGit(arguments, pitcherFolder, out output);
            // Example: exit 1 with output "nothing to commit, working tree clean" is ignored. A
            // nonzero exit with empty output is also treated as success by the check below.
            var ignore = !string.IsNullOrEmpty(output) && ignoreOutputs.Any(output.Contains);
            if (exit != 0 && !string.IsNullOrEmpty(output) && !ignore)
            {
                m_Logger.Error(output);
                throw new RaltaZaFailedException("git exit code: " + exit);
            }
        }

        /// <summary>
        /// Both root-folder properties pass straight through to the init block.
        /// </summary>
        public string PitcherRootFolder
        {
            get { return m_PitcherInitBlock.PitcherRootFolder; }
        }

        public string PitcherRemoteRootFolder
        {
            get { return m_PitcherInitBlock.PitcherRemoteRootFolder; }
        }
    }
}
