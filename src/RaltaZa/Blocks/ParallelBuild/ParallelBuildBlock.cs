/*
 * Builds solutions and projects with the MSBuild API, one group at a time with each group's
 * projects in parallel, and reports progress through a BuildEventsHandler. Run expands the inputs
 * into project paths and has ProjectGrouper order them into groups. It builds each group with a
 * fresh ProjectCollection, BuildManager and MsBuildLogger, all sharing one handler. Each project
 * is loaded with the configured output path and configuration as global properties. After the last
 * group, MSBuild processes started by this process are killed, and the handler's Succeeded value
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;
using RaltaZa.Blocks.ParallelBuild.Logging;
using RaltaZa.Blocks.ParallelBuild.Logging.Console;
using RaltaZa.Runners;
using VsParser;
using VsParser.Solution;
using ProjectCollection = Microsoft.Build.Evaluation.ProjectCollection;

namespace RaltaZa.Blocks.ParallelBuild
{
    public class ParallelBuildBlock : IParallelBuildBlock
    {
        private const string ToolsVersion = "12.0";
        private readonly IBuildInfo m_BuildInfo;
        private readonly IParallelBuildLoggerFactory m_LoggerFactory;

        public ParallelBuildBlock(IBuildInfo buildInfo, IParallelBuildLoggerFactory loggerFactory)
        {
            m_BuildInfo = buildInfo;
            m_LoggerFactory = loggerFactory;
        }

        /// <summary>
        /// Runs the block.
        /// </summary>
        public bool Run(string[] buildItems, string catalog, Int32 cores, bool color)
        {
            var logger = m_LoggerFactory.Create(color);
            var buildEventsHandler = new BuildEventsHandler(logger);

            // Start stopwatch
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Decide how many CPUs to use
            int cpuCount = DetermineCpuCount(cores);

            // Determine what we're building (a solution or project list?)
            string buildName = (buildItems.Count() == 1) ? Path.GetFileName(buildItems.First()) : "projects";

            // Get project list
            string[] projects = GetProjectList(buildItems);

            // Start build
            buildEventsHandler.OnBuildStarted(buildName, projects, cpuCount);

            // Build
            bool result = true;
            // With no projects the build is still started and ended, so the logger reports zero
            // successes and failures.
            if (projects.Any())
            {
                // Group and order by them to build
                var projectGrouper = new ProjectGrouper(catalog, projects);
                string[][] groupedProjects = projectGrouper.OrderAndGroupIndependentProjects();

                // Go over each group and build it
                foreach (var projectGroup in groupedProjects)
                {
                    // Create super fast parallel project collection
                    var projectCollection = new ProjectCollection();

                    // Build in parallel
                    var buildParameters = new BuildParameters(projectCollection);
                    buildParameters.Loggers = new ILogger[] { new MsBuildLogger(m_BuildInfo.Verbosity, buildEventsHandler) };
                    // Toolsets are read from the configuration file and the registry; MaxNodeCount
                    // caps how many MSBuild nodes run the group at once.
                    buildParameters.ToolsetDefinitionLocations = ToolsetDefinitionLocations.ConfigurationFile | ToolsetDefinitionLocations.Registry;
                    buildParameters.MaxNodeCount = cpuCount;
                    // A failed group does not stop later groups; result only feeds OnBuildEnded,
                    // while the return value comes from the handler, which also turns false on
                    // error messages.
                    if (!BuildGroupInParallel(projectCollection, buildParameters, projectGroup))
                        result = false;
                }
            }

            // End build
            var buildTime = stopwatch.Elapsed;
            buildEventsHandler.OnBuildEnded(buildName, buildTime, result);

            KillRemainingMsBuildProcesses();

            //return all build result
            return buildEventsHandler.Succeeded;
        }

        private static int DetermineCpuCount(int cores)
        {
            // E.g. cores 0 on an 8-processor machine gives 2 and cores 16 gives 8; values up to
            // the processor count are kept.
            if (cores == 0) cores = 2;
            return cores > Environment.ProcessorCount ? Environment.ProcessorCount : cores;
        }

        private bool BuildGroupInParallel(ProjectCollection projectCollection, BuildParameters buildParameters, string[] projectsPaths)
        {
            var retResult = true;
            var buildManager = new BuildManager();
            // BeginBuild must come before PendBuildRequest, and the finally block pairs it with
            // EndBuild even when loading a project throws.
            buildManager.BeginBuild(buildParameters);
            try
            {
                var pendingBuilds = new List<BuildSubmission>();
                foreach (var projectPath in projectsPaths)
                {
                    // Load project
                    var project = projectCollection.LoadProject(projectPath, CreateProjectGlobalProperties(projectPath), ToolsVersion);
                    var projectInstance = project.CreateProjectInstance();

                    // Setup build request
                    var buildRequest = new BuildRequestData(projectInstance, new[] { "Build" });

                    // Pend request
                    var pendingBuild = buildManager.PendBuildRequest(buildRequest);

                    // Keep for wait
                    pendingBuilds.Add(pendingBuild);
                }

                // Activate all pending builds
                foreach (var pendingBuild in pendingBuilds)
                {
                    // Submissions start only after every project in the group has loaded, so a
                    // project that fails to load stops the group before any build runs.
                    pendingBuild.ExecuteAsync(null, null);
                }

                // Wait for all project builds to end
                foreach (var pendingBuild in pendingBuilds)
                {
                    // Wait for build end
                    pendingBuild.WaitHandle.WaitOne();

                    // Ensure everything went well
                    if (pendingBuild.BuildResult.OverallResult == BuildResultCode.Failure)
                        retResult = false;
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a project that fails to load, is rethrown as
                // RaltaZaFailedException carrying only the original message.
                throw new RaltaZaFailedException(exception.Message);
            }
            finally
            {
                // Make sure we always end build
                buildManager.EndBuild();

                // Aggressive dispose (as this can lock files alone without anyone keeping a reference)
                buildManager.Dispose();
            }
            // False when any submission in the group ended with BuildResultCode.Failure.
            return retResult;
        }

        private Dictionary<string, string> CreateProjectGlobalProperties(string projectPath)
        {
            // OutputPath is set to BinariesRoot only when it is non-empty and the path is not a
            // node project; Configuration is always the string form of BuildFlavor.
            var properties = new Dictionary<string, string>();

            // Set binaries root
            if (!string.IsNullOrEmpty(m_BuildInfo.BinariesRoot) && !VsCommonHelper.IsNodeProject(projectPath))
                properties["OutputPath"] = m_BuildInfo.BinariesRoot;

            // Set flavor
            properties["Configuration"] = $"{m_BuildInfo.BuildFlavor}";
            return properties;
        }

        private static void KillRemainingMsBuildProcesses()
        {
            try
            {
                // Finds MSBuild processes whose creator is this process and kills them; each
                // failure, per process or overall, is ignored, so cleanup never changes the build
                // result.
                int pid = Process.GetCurrentProcess().Id;
                var msbuildProcesses = GetChildProcesses(pid, "MSBuild"); 
                foreach (var process in msbuildProcesses)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch { }
                }
            }
            catch
            {
            }
        }

        public static Process[] GetChildProcesses(int parentProcessId, string childProcessName)
        {
            // Walks performance counter instances the way Windows names processes that share one
            // name: with three MSBuild processes these are "MSBuild", "MSBuild#1" and "MSBuild#2".
            int children = Process.GetProcessesByName(childProcessName).Length;
            var result = new List<Process>();
            for (int i = 0; i < children; i++)
            {
                string instanceName = (i == 0 ? childProcessName : childProcessName + "#" + i);
                try
                {
                    using (var cnt = new PerformanceCounter("Process", "Creating Process ID", instanceName))
                    {
                        // Compares the creator's id with the parent, then reads the instance's own
                        // id; an instance that vanishes or fails to read is skipped by the empty
                        // catch.
                        int val = (int)cnt.NextValue();
                        if (val == parentProcessId)
                        {
                            using (var procIdCnt = new PerformanceCounter("Process", "ID Process", instanceName))
                            {
                                int childPid = (int)procIdCnt.NextValue();
                                result.Add(Process.GetProcessById(childPid));
                            }
                        }
                    }
                }
                catch { }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the projects for the specified input.
        /// </summary>
        /// <param name="paths">The paths.</param>
        /// <returns></returns>
        private static string[] GetProjectList(IEnumerable<string> paths)
        {
            var projects = new List<string>();
            foreach (string path in paths)
            {
                // Solutions are replaced by the full paths of their projects, filtered by
                // VsCommonHelper.IsProject; other paths are kept as given, in input order.
                if (IsSolutionFile(path))
                    projects.AddRange(new Solution(path).Projects.Select(p => p.FullPath).Where(VsCommonHelper.IsProject).ToArray());
                else
                    projects.Add(path);
            }

            return projects.ToArray();
        }

        /// <summary>
        /// Determines whether [is solution file] [the specified path].
        /// </summary>
        /// <param name="path">The path.</param>
        private static bool IsSolutionFile(string path)
        {
            // Ignores letter case and surrounding spaces, e.g. " App.SLN " counts as a solution.
            path = path.ToLower().Trim();
            return path.EndsWith(".sln");
        }
    }
}
