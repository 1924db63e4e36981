/*
 * Builds only the projects that have pending changes. Execute first checks that the catalog file
 * exists, then asks the find block for changed projects. If there are any, it hands them to the
 * parallel build block with the catalog and core count. An empty project list counts as success. A
 * failed build sets the process exit code to -1 and throws. The class is intercepted through the
 * component registered as "LoggingInterceptor".
 */
using System;
using System.IO;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.FindPendingChanges;
using RaltaZa.Blocks.ParallelBuild;
using RaltaZa.Logging;

namespace RaltaZa.Runners.BuildPendingChanges
{
    [Intercept("LoggingInterceptor")]
    public class BuildPendingChangesRunner : IRunner
    {
        private readonly IBuildPendingChangesArgs m_Args;
        private readonly IParallelBuildBlock m_ParallelBuildBlock;
        private readonly IFindPendingChangesBlock m_FindPendingChangesBlock;
        private readonly IRaltaZaLogger m_Logger;

        public BuildPendingChangesRunner(IBuildPendingChangesArgs args,
                                         IParallelBuildBlock parallelBuildBlock,
                                         IFindPendingChangesBlock findPendingChangesBlock,
                                         IRaltaZaLogger logger)
        {
            m_Args = args;
            m_ParallelBuildBlock = parallelBuildBlock;
            m_FindPendingChangesBlock = findPendingChangesBlock;
            m_Logger = logger;
        }


        public void Execute()
        {
            // An invalid catalog is logged inside ValidateArgs before this exception is thrown.
            if (!ValidateArgs())
                throw new RaltaZaFailedException("Error in arguments");

            var projects = m_FindPendingChangesBlock.FindChangedProjects();

            var buildSuccess = true;
            // buildSuccess starts as true, so a run with no changed projects passes without
            // building anything.
            if (projects.Length > 0)
                buildSuccess = m_ParallelBuildBlock.Run(projects, m_Args.Catalog, m_Args.Cores, color: false);

            if (!buildSuccess)
            {
                // The exit code is set before the throw, so the process still exits with -1 if a
                // caller catches the exception and lets the program end normally.
                Environment.ExitCode = -1;
                throw new RaltaZaFailedException("Compilation Error");
            }
        }

        private bool ValidateArgs()
        {
            // This uses System.IO.File directly rather than a file system abstraction, so it
            // checks the real disk.
            if (!File.Exists(m_Args.Catalog))
            {
                m_Logger.ErrorFormat("Catalog file not found: {0}", m_Args.Catalog);
                return false;
            }

            return true;
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
