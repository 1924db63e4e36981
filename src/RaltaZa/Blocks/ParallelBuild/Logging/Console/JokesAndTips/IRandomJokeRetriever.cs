/*
 * Name and GetRandom give a retriever's label and one random string.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public interface IRandomJokeRetriever
    {
        string Name { get; }
        string GetRandom();
    }
}
