/*
 * Create returns an IBuildEventsLogger and takes a color flag.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    public interface IParallelBuildLoggerFactory
    {
        IBuildEventsLogger Create(bool color);
    }
}
