/*
 * Supplies the current joke text and replaces it no more often than every 15 seconds. When the
 * interval has passed, GetCurrentJoke queues a background fetch and returns the old text at once,
 * so the new text shows up on a later call. A fetch sometimes takes a line from QsJokes.txt beside
 * the assembly and otherwise asks the configured retriever.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public class JokeSwitcher : IJokeSwitcher
    {
        private readonly IRandomJokeRetrieverSelector m_RandomJokeRetrieverSelector;
        private readonly TimeSpan m_SwitchJokeSpan = TimeSpan.FromSeconds(15);
        private readonly Random m_Random = new Random();
        private readonly string[] m_QsJokes;
        private readonly bool m_IsJokesFactsAndTipsDisabled;
        private DateTime m_LastJokeSwitchTime = DateTime.MinValue;
        private string m_CurrentJoke = string.Empty;

        public JokeSwitcher(IRandomJokeRetrieverSelector randomJokeRetrieverSelector)
        {
            m_RandomJokeRetrieverSelector = randomJokeRetrieverSelector;
            // Any value disables jokes; only an unset variable keeps them on, and when disabled
            // the text stays the empty string.
            m_IsJokesFactsAndTipsDisabled = !(System.Environment.GetEnvironmentVariable("DisableJokesFactsAndTips") == null);
            m_QsJokes = m_IsJokesFactsAndTipsDisabled ? null : LoadJokesFromFile();
        }

        private static string[] LoadJokesFromFile()
        {
            var file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "QsJokes.txt");
            // Without the file, m_QsJokes stays null and every joke comes from the retriever.
            // Blank lines in the file are dropped.
            if(!File.Exists(file))
                return null;
            return File.ReadAllLines(file)
                       .Where(x => !string.IsNullOrEmpty(x)).ToArray();
        }

        private void SwitchJoke()
        {
            ThreadPool.QueueUserWorkItem(x =>
            {
                if (ShouldGetJokeFromFile())
                    m_CurrentJoke = GetRandomJokeFromFile();
                else
                {
                    m_CurrentJoke = m_RandomJokeRetrieverSelector.GetRetriever().GetRandom();
                }
            });
        }

        private bool ShouldGetJokeFromFile()
        {
            if (m_QsJokes == null)
                return false;
            var jokesCount = m_QsJokes.Length;
            // Example: with 100 file jokes, Next returns 0 to 599, and values under 100 pick the
            // file, a 1 in 6 chance. A file with no non-blank lines never picks the file.
            var randomValue = m_Random.Next(0, 500 + jokesCount);
            return randomValue < jokesCount;
        }

        private string GetRandomJokeFromFile()
        {
            var index = m_Random.Next(0, m_QsJokes.Length);
            return m_QsJokes[index];
        }

        public string GetCurrentJoke()
        {
            if (m_IsJokesFactsAndTipsDisabled == false)
            {
                // The first call switches at once because m_LastJokeSwitchTime starts at
                // DateTime.MinValue. It still returns the empty string, since the fetch runs on
                // the thread pool.
                if(DateTime.Now - m_LastJokeSwitchTime > m_SwitchJokeSpan)
                {
                    SwitchJoke();
                    m_LastJokeSwitchTime = DateTime.Now;
                }
            }
            return m_CurrentJoke;
        }
    }
}
