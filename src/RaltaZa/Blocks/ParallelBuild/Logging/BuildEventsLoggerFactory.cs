/*
 * Chooses between two injected build-events loggers: the console logger when color is requested,
 * the plain parallel build logger otherwise. Create builds nothing new; each call returns one of
 * the same two instances.
 */
using RaltaZa.Blocks.ParallelBuild.Logging.Console;

namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    public class BuildEventsLoggerFactory : IParallelBuildLoggerFactory
    {
        private readonly IParallelBuildLogger m_ParallelBuildLogger;
        private readonly IParallelBuildConsoleLogger m_ParallelBuildConsoleLogger;

        public BuildEventsLoggerFactory(IParallelBuildLogger parallelBuildLogger, IParallelBuildConsoleLogger parallelBuildConsoleLogger)
        {
            m_ParallelBuildLogger = parallelBuildLogger;
            m_ParallelBuildConsoleLogger = parallelBuildConsoleLogger;
        }

        public IBuildEventsLogger Create(bool color)
        {
            if(color)
                return m_ParallelBuildConsoleLogger;
            return m_ParallelBuildLogger;
        }
    }
}
