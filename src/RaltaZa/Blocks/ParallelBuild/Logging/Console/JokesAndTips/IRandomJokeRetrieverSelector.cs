/*
 * GetRetriever returns one IRandomJokeRetriever.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public interface IRandomJokeRetrieverSelector
    {
        IRandomJokeRetriever GetRetriever();
    }
}
