/*
 * Sets up a git repository for tests: a bare repository remote/dev.git whose master holds one
 * commit adding readme.txt, pushed from a clone in seed. The constructor writes a global gitconfig
 * with a user identity and master as the default branch and points GIT_CONFIG_GLOBAL at it. It
 * sets Pitcher and PitcherRemote to folders under the temp folder, so code under test finds them
 * through the environment. Git runs any command and LastCommit reads the remote's latest commit.
 * Dispose clears the three variables before deleting the folder.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace RaltaZa.Tests
{
    /// <summary>
    /// A local bare repository dev.git (master holds readme.txt) that the Pitcher environment variables point at,
    /// with git's global config kept in the folder.
    /// </summary>
    public sealed class PitcherRemote : IDisposable
    {
        /// <summary>
        /// The variables the constructor sets; Dispose clears exactly these, so a variable added in
        /// the constructor must be added here too.
        /// </summary>
        private static readonly string[] m_Variables = { "Pitcher", "PitcherRemote", "GIT_CONFIG_GLOBAL" };
        private readonly TempFolder m_Folder = new TempFolder();

        public PitcherRemote()
        {
            // The identity lets the seed commit succeed without any user config on the machine,
            // and defaultBranch makes the first branch master, which the push and LastCommit name.
            var config = m_Folder.Write("gitconfig", "[user]\n\tname = Tester\n\temail = tester@localhost\n[init]\n\tdefaultBranch = master\n");
            Environment.SetEnvironmentVariable("GIT_CONFIG_GLOBAL", config);
            // Only the path is assigned here; the pitcher folder itself is not created.
            Environment.SetEnvironmentVariable("Pitcher", PitcherFolder = Path.Combine(m_Folder.Path, "pitcher"));
            Environment.SetEnvironmentVariable("PitcherRemote", Path.Combine(m_Folder.Path, "remote"));
            // Order matters: the bare repository must exist before it is cloned, and each later
            // step needs the one before it.
            Git(m_Folder.Path, "init -q --bare remote/dev.git");
            Git(m_Folder.Path, "clone -q remote/dev.git seed");
            m_Folder.Write("seed/readme.txt", "pitcher");
            Git(Path.Combine(m_Folder.Path, "seed"), "add readme.txt");
            Git(Path.Combine(m_Folder.Path, "seed"), "commit -q -m seed");
            // Pushing master fills the bare repository, whose master LastCommit reads.
            Git(Path.Combine(m_Folder.Path, "seed"), "push -q origin master");
        }

        public string PitcherFolder { get; private set; }

        /// <summary>Runs git in the folder and returns its output; a failure throws.</summary>
        public string Git(string workingDirectory, string arguments)
        {
            // Only standard output is redirected; git's error output goes to the test process's
            // own console.
            var startInfo = new ProcessStartInfo("git", arguments) { WorkingDirectory = workingDirectory, UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(startInfo))
            {
                // Reading all output before WaitForExit keeps git from blocking on a full output
                // pipe.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("git " + arguments + ": exit code " + process.ExitCode);
                return output;
            }
        }

        /// <summary>The subject and the files of the remote's last commit.</summary>
        public string LastCommit()
        {
            // With --format=%s and --name-only, the output is the subject, a blank line, then one
            // file per line, so right after construction it reads seed, an empty line, then
            // readme.txt.
            return Git(Path.Combine(m_Folder.Path, "remote", "dev.git"), "log -1 --name-only --format=%s master");
        }

        public void Dispose()
        {
            // Setting null removes each variable from the process; any value it had before the
            // constructor is not restored.
            foreach (var variable in m_Variables)
                Environment.SetEnvironmentVariable(variable, null);
            m_Folder.Dispose();
        }
    }
}
