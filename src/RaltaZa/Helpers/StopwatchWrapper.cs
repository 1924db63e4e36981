/*
 * Wraps Stopwatch behind IStopwatch so timing can be substituted. StartNew returns a separate,
 * already running wrapper and leaves the current one untouched.
 */
using System.Diagnostics;

namespace RaltaZa.Helpers
{
    public class StopwatchWrapper : IStopwatch
    {
        private readonly Stopwatch m_Stopwatch;

        /// <summary>
        /// The public constructor gives a stopped stopwatch, started only by Start.
        /// </summary>
        public StopwatchWrapper()
            : this(new Stopwatch())
        {
        }

        private StopwatchWrapper(Stopwatch stopwatch)
        {
            m_Stopwatch = stopwatch;
        }

        public IStopwatch StartNew()
        {
            return new StopwatchWrapper(Stopwatch.StartNew());
        }

        public System.TimeSpan Elapsed
        {
            get { return m_Stopwatch.Elapsed; }
        }

        public void Start()
        {
            m_Stopwatch.Start();
        }

        public void Stop()
        {
            m_Stopwatch.Stop();
        }
    }
}
