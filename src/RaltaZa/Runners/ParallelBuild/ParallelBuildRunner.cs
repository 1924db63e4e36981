/*
 * Compiles one solution or project with the parallel build block. Execute first validates the
 * arguments, then removes generated JavaScript files that have no TypeScript source, then runs the
 * build. Invalid arguments or a failed build raise RaltaZaFailedException, and a failed build also
 * sets the process exit code to -1.
 */
using System;
using System.IO;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks;
using RaltaZa.Blocks.ParallelBuild;
using RaltaZa.Logging;

namespace RaltaZa.Runners.ParallelBuild
{
    [Intercept("LoggingInterceptor")]
    public class ParallelBuildRunner : IRunner
    {
        private readonly IParallelBuildArgs m_Args;
        private readonly IParallelBuildBlock m_ParallelBuildBlock;
        private readonly IJsTrashBlock m_JsTrashBlock;
        private readonly IRaltaZaLogger m_Logger;

        public ParallelBuildRunner(IParallelBuildArgs args, IParallelBuildBlock parallelBuildBlock, IJsTrashBlock jsTrashBlock, IRaltaZaLogger logger)
        {
            m_Args = args;
            m_ParallelBuildBlock = parallelBuildBlock;
            m_JsTrashBlock = jsTrashBlock;
            m_Logger = logger;
        }

        public void Execute()
        {
            if (!ValidateArgs())
            {
                throw new RaltaZaFailedException("Error in arguments");
            }

            // Delete .js compilation files that aren't attached to .ts files
            m_JsTrashBlock.DeleteUnattachedJsFiles(m_Args.SolutionRoot, Path.GetFileName(m_Args.Solution));

            // The solution is wrapped in a one-element array and built with the catalog and core
            // count from the arguments.
            var result = m_ParallelBuildBlock.Run(new[] { m_Args.Solution }, m_Args.Catalog, m_Args.Cores, true);

            if (!result)
            {
                // Set before throwing so that the process exit code shows the failure even if a
                // caller handles the exception.
                Environment.ExitCode = -1;
                throw new RaltaZaFailedException("Compilation Error");
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which is logged. The solution and the
        /// catalog file must exist. BinariesRoot is optional, but when it is set and missing it is
        /// created, and a creation error counts as invalid.
        /// </summary>
        private bool ValidateArgs()
        {
            if (!File.Exists(m_Args.Solution))
            {
                m_Logger.ErrorFormat("Solution or project file not found: {0}", m_Args.Solution);
                return false;
            }

            if (!File.Exists(m_Args.Catalog))
            {
                m_Logger.ErrorFormat("Catalog file not found: {0}", m_Args.Catalog);
                return false;
            }

            if (!string.IsNullOrEmpty(m_Args.BinariesRoot) && !Directory.Exists(m_Args.BinariesRoot))
            {
                try
                {
                    Directory.CreateDirectory(m_Args.BinariesRoot);
                }
                catch(Exception ex)
                {
                    m_Logger.ErrorFormat("BinariesRoot could not be created: {0}{1}{2}", m_Args.BinariesRoot, Environment.NewLine, ex);
                    return false;
                }   
            }

            return true;
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
