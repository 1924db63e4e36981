/*
 * Runs a background loop for the duration of a build. Every 100 ms it copies the current ASCII
 * frame and joke into its Ascii and Joke properties, then calls the refresh callback given to
 * Start. Start and Stop must alternate: a second Start before Stop throws. Stop aborts the thread
 * and clears it, so the next build can call Start again.
 */
using System.Threading;
using RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii;
using RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    public class ParallelBuildConsoleLoggerThread : IParallelBuildConsoleLoggerThread
    {
        private readonly IJokeSwitcher m_JokeSwitcher;
        private readonly IAsciiSwitcher m_AsciiSwitcher;
        private System.Action m_RefreshProgress;
        private Thread m_Thread;

        public ParallelBuildConsoleLoggerThread(IJokeSwitcher jokeSwitcher, IAsciiSwitcher asciiSwitcher)
        {
            m_JokeSwitcher = jokeSwitcher;
            m_AsciiSwitcher = asciiSwitcher;
            // Both properties start non-null, so a reader before the first loop pass gets an empty
            // joke and no ASCII lines.
            Joke = string.Empty;
            Ascii = new string[0];
        }

        public string Joke { get; private set; }
        public string[] Ascii { get; private set; }

        public void Start(System.Action refreshProgress)
        {
            if(m_Thread != null)
                throw new System.InvalidOperationException("Build started before previous build has ended");
            m_RefreshProgress = refreshProgress;
            m_Thread = new Thread(ProgressThreadLoop) {IsBackground = true};
            m_Thread.Start();
        }

        public void Stop()
        {
            m_Thread.Abort();
            m_Thread = null;
        }

        /// <summary>
        /// An abort or interrupt ends the loop quietly through the two catch blocks. Any other
        /// exception from the switchers or the callback is not caught here.
        /// </summary>
        private void ProgressThreadLoop(object o)
        {
            try
            {
                while (true)
                {
                    Ascii = m_AsciiSwitcher.CurrentFrame;
                    Joke = m_JokeSwitcher.GetCurrentJoke();
                    m_RefreshProgress();
                    Thread.Sleep(100);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (ThreadInterruptedException)
            {
            }
        }
    }
}
