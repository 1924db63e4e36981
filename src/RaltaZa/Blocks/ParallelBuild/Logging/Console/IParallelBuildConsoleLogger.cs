/*
 * Adds no members to IBuildEventsLogger; it only gives the console logger a type of its own.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    public interface IParallelBuildConsoleLogger : IBuildEventsLogger
    {
    }
}
