/*
 * Five build-event callbacks: messages, build start with project and CPU counts, build end with
 * duration and totals, and start and end for each project.
 */
using System;

namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    public interface IBuildEventsLogger
    {
        void OnMessage(BuildMessage message);
        void OnBuildStarted(string buildName, int totalProjects, int cpuCount);
        void OnBuildEnded(string buildName, TimeSpan duration, int totalSuccess, int totalFailures, bool buildResult);
        void OnProjectStarted(string projectName);
        void OnProjectEnded(string projectName, bool succeeded);
    }
}
