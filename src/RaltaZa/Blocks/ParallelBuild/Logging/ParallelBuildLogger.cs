/*
 * Turns build events and build messages into lines on the injected logger. Message levels pick the
 * logger method, and start, end and per-project events each write one info line.
 */
using System;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    public class ParallelBuildLogger : IParallelBuildLogger
    {
        private readonly IRaltaZaLogger m_Logger;

        public ParallelBuildLogger(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void WriteMessage(BuildMessageLevel level, string text, params object[] args)
        {
            // Error goes to ErrorFormat and Warning to Warn. Every other level, including any
            // added later, falls through to Info.
            switch (level)
            {
                case BuildMessageLevel.Error:
                    m_Logger.ErrorFormat(text, args);
                    break;
                case BuildMessageLevel.Warning:
                    m_Logger.Warn(text, args);
                    break;
                default:
                    m_Logger.Info(text, args);
                    break;
            }
        }

        public void OnMessage(BuildMessage message)
        {
            WriteMessage(message.Level, message.Text, message.Args);
        }

        public void OnBuildStarted(string buildName, int totalProjects, int cpuCount)
        {
            // Uses the local clock, and only the time of day is printed.
            DateTime buildStartTime = DateTime.Now;

            m_Logger.Info("{0} is building ({1}, {2} CPU) ...",
                          buildName,
                          buildStartTime.ToLongTimeString(),
                          cpuCount);
        }

        public void OnBuildEnded(string buildName, TimeSpan duration, int totalSuccess, int totalFailures, bool buildResult)
        {
            // The duration text is built first and placed into the summary line as its second
            // field.
            string durationText = GetDurationText(duration);

            string text = string.Format("{0} finished .({1}, {2} succeeded, {3} failed).",
                                        buildName,
                                        durationText,
                                        totalSuccess,
                                        totalFailures);

            m_Logger.Info(text);
        }

        public void OnProjectStarted(string projectName)
        {
            m_Logger.Info(string.Format("Building {0}.", projectName));
        }

        public void OnProjectEnded(string projectName, bool succeeded)
        {
            m_Logger.Info(string.Format("Done building {0}.", projectName));
        }

        /// <summary>
        /// Whole minutes are truncated from TotalMinutes and can exceed 59. Seconds is only the
        /// seconds component. For example, 75.5 s gives "01:15", and 2 h 5 min 3 s gives
        /// TotalMinutes 125.05 and so "125:03".
        /// </summary>
        private static string GetDurationText(TimeSpan duration)
        {
            return string.Format("{0}:{1}", ((int)duration.TotalMinutes).ToString("00"), duration.Seconds.ToString("00"));
        }
    }
}
