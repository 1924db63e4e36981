/*
 * Adds no members to IBuildEventsLogger; it only gives this logger a type of its own.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    public interface IParallelBuildLogger : IBuildEventsLogger
    {
    }
}
