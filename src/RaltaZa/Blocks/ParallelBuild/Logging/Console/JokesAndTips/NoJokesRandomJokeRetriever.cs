/*
 * Retriever that returns the empty string on every request, so selecting it by its class name
 * blanks the joke text.
 */
namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public class NoJokesRandomJokeRetriever : IRandomJokeRetriever
    {
        public string Name
        {
            get
            {
                return GetType().Name;
            }
        }

        public string GetRandom()
        {
            return string.Empty;
        }
    }
}
