/*
 * Picks, from all the registered retrievers, the one whose Name equals the configured retriever
 * name, compared with invariant culture and ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public class RandomJokeRetrieverSelector : IRandomJokeRetrieverSelector
    {
        private readonly IList<IRandomJokeRetriever> m_RandomJokeRetrievers;

        public RandomJokeRetrieverSelector(IEnumerable<IRandomJokeRetriever> randomJokeRetrievers)
        {
            m_RandomJokeRetrievers = randomJokeRetrievers.ToList();
        }

        public IRandomJokeRetriever GetRetriever()
        {
            // The setting is read on every call, so a changed name applies to the next call.
            // Single throws when no retriever matches or when more than one does.
            var jokeRetrieverName = RaltaZaAppSettings.Instance.JokeRetrieverName.Value;
            return m_RandomJokeRetrievers.Single(r => SameStrings(r.Name, jokeRetrieverName));
        }

        private static bool SameStrings(string retrieverName, string jokeRetrieverName)
        {
            return string.Compare(retrieverName, jokeRetrieverName, System.StringComparison.InvariantCultureIgnoreCase) == 0;
        }
    }
}
