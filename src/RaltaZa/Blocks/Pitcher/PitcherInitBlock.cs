/*
 * Prepares a local folder for a pitcher repository. It creates the folder under the pitcher root,
 * runs git init, and points origin at the repository under the remote root. On TeamCity it also
 * fetches and hard-resets to origin/master. Both roots come from environment variables, falling
 * back to defaults that it tries to save at machine level.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Pitcher
{
    public class PitcherInitBlock : IPitcherInitBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;
        private readonly IPitcherGitBlock m_PitcherGitBlock;
        private readonly IBuildInfo m_BuildInfo;

        public PitcherInitBlock(IRaltaZaLogger logger, IFileSystem fileSystem, IPitcherGitBlock pitcherGitBlock, IBuildInfo buildInfo)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
            m_PitcherGitBlock = pitcherGitBlock;
            m_BuildInfo = buildInfo;
        }

        public string Init(string repo)
        {
            var folder = CreateFolder(repo);
            // Exit codes are not checked here. Removing origin first lets the add succeed on a
            // folder that was set up before; when no origin exists the removal simply fails.
            m_PitcherGitBlock.RunGit("init", folder);
            m_PitcherGitBlock.RunGit("remote remove origin", folder);
            // Example: remote root R and repo "tools" give "R/tools.git".
            var repoPath = string.Format("{0}/{1}.git", PitcherRemoteRootFolder, repo);
            m_PitcherGitBlock.RunGit("remote add origin " + repoPath, folder);

            if (m_BuildInfo.IsTeamCity)
            {
                m_PitcherGitBlock.RunGit("fetch origin", folder);
                // The hard reset discards any local edits or commits left in the folder, making it
                // match the remote master exactly.
                m_PitcherGitBlock.RunGit("reset --hard origin/master", folder);
            }

            return folder;
        }


        /// <summary>
        /// Read on every access, so a change to the variable takes effect without restarting the
        /// block.
        /// </summary>
        public string PitcherRootFolder
        {
            get
            {
                return GetEnvVar("Pitcher", @"c:\pitcher");
            }
        }

        public string PitcherRemoteRootFolder
        {
            get
            {
                return GetEnvVar("PitcherRemote", @"//pitcher.example/pitcher");
            }
        }

        /// <summary>
        /// An unset or empty variable falls back to the default. A machine-level write does not
        /// change this process's own environment, so later reads here still find it empty and take
        /// this branch again.
        /// </summary>
        private static string GetEnvVar(string envVarName, string defaultValue)
        {
            var envVarPath = Environment.GetEnvironmentVariable(envVarName);
            if (string.IsNullOrEmpty(envVarPath))
            {
                envVarPath = defaultValue;
                try
                {
                    Environment.SetEnvironmentVariable(envVarName, envVarPath, EnvironmentVariableTarget.Machine);
                }
                catch (System.Security.SecurityException)
                {
                    // without administrator rights the default is used, not kept for the machine
                }
            }
            return envVarPath;
        }

        private string CreateFolder(string repo)
        {
            // Creating a directory that already exists is not an error for the standard directory
            // API, so Init can run repeatedly.
            var folder = Path.Combine(PitcherRootFolder, repo);
            m_FileSystem.Directory.CreateDirectory(folder);
            return folder;
        }


    }
}
