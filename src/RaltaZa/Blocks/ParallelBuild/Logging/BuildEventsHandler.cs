/*
 * Tracks one build's project and message events and forwards them to an IBuildEventsLogger,
 * keeping counts of successes and failures. OnBuildStarted must be called first: it sets the
 * project list that IsRelevant reads and resets the counters and the lists of projects already
 * seen. After that, each relevant project start and end is forwarded once, and OnBuildEnded
 * reports the totals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VsParser;

namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    class BuildEventsHandler
    {
        private readonly IBuildEventsLogger m_Logger;
        private int m_TotalSuccess;
        private int m_TotalFailures;
        private string[] m_RelevantProjects;
        private bool m_Succeeded;
        /// <summary>
        /// Holds lowercased names already reported, so a project seen again in any letter case is
        /// forwarded and counted only once.
        /// </summary>
        private readonly List<string> m_StartedProjects = new List<string>();
        private readonly List<string> m_EndedProjects = new List<string>();

        public BuildEventsHandler(IBuildEventsLogger logger)
        {
            Succeeded = true;
            m_Logger = logger;
        }

        /// <summary>
        /// Starts true and turns false on any Error-level message or failed project; OnBuildStarted
        /// does not set it back.
        /// </summary>
        public bool Succeeded
        {
            get { return m_Succeeded; }
            private set { m_Succeeded = value; }
        }

        public void OnMessage(BuildMessage message)
        {
            if (message.Level == BuildMessageLevel.Error)
                Succeeded = false;
            m_Logger.OnMessage(message);
        }

        public void OnBuildStarted(string buildName, string[] projects, int cpuCount)
        {
            m_Logger.OnBuildStarted(buildName, projects.Length, cpuCount);
            m_RelevantProjects = projects;
            m_TotalSuccess = 0;
            m_TotalFailures = 0;
            m_StartedProjects.Clear();
            m_EndedProjects.Clear();
        }

        public void OnBuildEnded(string buildName, TimeSpan duration, bool buildResult)
        {
            m_Logger.OnBuildEnded(buildName, duration, m_TotalSuccess, m_TotalFailures, buildResult);
        }

        public void OnProjectStarted(string projectFile)
        {
            string projectName = VsCommonHelper.GetReadableProjectFileName(projectFile);
            if (!IsRelevant(projectName)) return;
            if (m_StartedProjects.Contains(projectName.ToLower())) return;

            m_StartedProjects.Add(projectName.ToLower());
            m_Logger.OnProjectStarted(projectName);
        }

        public void OnProjectEnded(string projectFile, bool succeeded)
        {
            string projectName = VsCommonHelper.GetReadableProjectFileName(projectFile);
            if (!IsRelevant(projectName)) return;
            if (m_EndedProjects.Contains(projectName.ToLower())) return;

            m_EndedProjects.Add(projectName.ToLower());
            // Each relevant project is counted once; e.g. a project that ends as failed and later
            // as succeeded stays one failure.
            if (succeeded) m_TotalSuccess++; else m_TotalFailures++;
            m_Logger.OnProjectEnded(projectName, succeeded);
            if (!succeeded)
                Succeeded = false;
        }

        private bool IsRelevant(string projectName)
        {
            if (string.IsNullOrEmpty(projectName)) return false;
            // Case-sensitive prefix match against each relevant file name without its extension:
            // for {"src\Core.csproj"} the prefix is "Core", so both "Core" and "Core.Tests" pass.
            if (!m_RelevantProjects.Any(rp => projectName.StartsWith(Path.GetFileNameWithoutExtension(rp)))) return false;
            return true;
        }
    }
}
