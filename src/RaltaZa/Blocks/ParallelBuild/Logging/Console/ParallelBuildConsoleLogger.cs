/*
 * Prints colored build messages to the console and keeps a four-part progress display below them:
 * a status line, a joke, the projects building now, and an ASCII frame. Every public event and the
 * refresh share one lock, so writes from this class do not interleave; each message hides the
 * canvas, prints, then redraws it. OnBuildStarted must come first, because it sets the start time
 * and totals and starts the thread that calls RefreshProgress; OnBuildEnded hides the canvas and
 * stops that thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console
{
    class ParallelBuildConsoleLogger : IParallelBuildConsoleLogger
    {
        /// <summary>
        /// Injected driver that receives RefreshProgress at build start and supplies the Joke and
        /// Ascii text.
        /// </summary>
        private readonly IParallelBuildConsoleLoggerThread m_ProgressThread;
        /// <summary>
        /// Guards the canvas, the counters and the project map; Monitor locks are reentrant, so
        /// RefreshProgress can lock again while a project event already holds the lock.
        /// </summary>
        private readonly object m_ProgressLock = new object();
        /// <summary>
        /// Projects in progress, keyed by lower-cased name so that start and end events match
        /// regardless of case.
        /// </summary>
        private readonly Dictionary<string, ProjectInfo> m_BuildingProjects = new Dictionary<string, ProjectInfo>();
        private DateTime m_BuildStartTime;
        private int m_ProjectsBuilt;
        private int m_TotalProjects;
        private readonly ConsoleCanvas m_Canvas;

        public ParallelBuildConsoleLogger(IParallelBuildConsoleLoggerThread parallelBuildConsoleLoggerThread)
        {
            m_ProgressThread = parallelBuildConsoleLoggerThread;
            m_Canvas = new ConsoleCanvas();
        }

        public void OnMessage(BuildMessage message)
        {
            ConsoleColor foregroundColor;
            switch (message.Level)
            {
                case BuildMessageLevel.Low:
                    foregroundColor = ConsoleColor.DarkGray;
                    break;
                case BuildMessageLevel.Normal:
                    foregroundColor = ConsoleColor.Gray;
                    break;
                case BuildMessageLevel.Warning:
                    foregroundColor = ConsoleColor.Yellow;
                    break;
                case BuildMessageLevel.Error:
                    foregroundColor = ConsoleColor.Red;
                    break;
                default:
                    // An unknown level throws before anything is locked or written.
                    throw new ArgumentOutOfRangeException("BuildMessageType: " + message.Level);
            }

            // Formats only when arguments exist, so a message with literal braces and no Args
            // prints as it is instead of failing in String.Format.
            var text = message.Args.Length > 0 ? String.Format(message.Text, message.Args) : message.Text;

            // Lock to prevent interval collision
            lock (m_ProgressLock)
            {
                // Clear the document to make room for message
                m_Canvas.Hide();

                // Change color
                System.Console.ForegroundColor = foregroundColor;

                // Print message
                System.Console.WriteLine(text);

                // Revert console color changes
                System.Console.ForegroundColor = ConsoleColor.Gray;

                // Redraw the progress thread
                m_Canvas.ReDraw();
            }
        }

        public void OnBuildStarted(string buildName, int totalProjects, int cpuCount)
        {
            lock (m_ProgressLock)
            {
                // Reset here so that a second build on the same logger counts from zero.
                m_BuildStartTime = DateTime.Now;
                m_TotalProjects = totalProjects;
                m_ProjectsBuilt = 0;
                System.Console.ForegroundColor = ConsoleColor.Cyan;
                System.Console.WriteLine("{0} is building ({1}, {2} CPU) ...", buildName, m_BuildStartTime.ToLongTimeString(), cpuCount);
                System.Console.ForegroundColor = ConsoleColor.Gray;
            }
            // Started outside the lock; its callback RefreshProgress takes the same lock itself.
            m_ProgressThread.Start(RefreshProgress);
        }

        public void OnBuildEnded(string buildName, TimeSpan duration, int totalSuccess, int totalFailures, bool buildResult)
        {
            lock (m_ProgressLock)
            {
                m_Canvas.Hide();
                // Uses total minutes, so long builds keep counting past an hour: 3725 seconds
                // gives "62:05".
                string formattedDuration = string.Format("{0}:{1}", ((int)duration.TotalMinutes).ToString("00"), duration.Seconds.ToString("00"));
                string formattedBuildResult = string.Format("{0} finished ({1}, {2} succeeded, {3} failed).", buildName, formattedDuration, totalSuccess, totalFailures);
                System.Console.ForegroundColor = ConsoleColor.Cyan;
                System.Console.WriteLine(formattedBuildResult);
                System.Console.ForegroundColor = ConsoleColor.Gray;
            }
            // The canvas is hidden above and is not redrawn in this method.
            m_ProgressThread.Stop();
        }

        public void OnProjectStarted(string projectName)
        {
            lock (m_ProgressLock)
            {
                // Dictionary.Add throws ArgumentException if a project with the same lower-cased
                // name is still building.
                m_BuildingProjects.Add(projectName.ToLower(), new ProjectInfo { Name = projectName, BuildStartTime = DateTime.Now });
                RefreshProgress();
            }
        }

        public void OnProjectEnded(string projectName, bool succeeded)
        {
            lock (m_ProgressLock)
            {
                // Remove on an unknown name does nothing, yet the built counter still rises.
                m_BuildingProjects.Remove(projectName.ToLower());
                m_ProjectsBuilt++;
                RefreshProgress();
            }
        }

        private static string GetTimespanString(DateTime startTime)
        {
            var span = DateTime.Now - startTime;
            // TimeSpan "mm" and "ss" are the minute and second components, so hours are dropped: a
            // span of 1:05:30 shows as "05:30".
            return string.Format("{0}:{1}", span.ToString("mm"), span.ToString("ss"));
        }

        /// <summary>
        /// Called from project events and from the progress thread. For example, 2 min 7 s elapsed,
        /// 5 of 120 built and nothing building gives "[02:07] 005/120 (Looking for something to do
        /// ...)"; counts are padded to three digits, and 1234 prints all four.
        /// </summary>
        private void RefreshProgress()
        {
            // Lock to print status menu safely
            lock (m_ProgressLock)
            {
                // Format time
                string formattedTime = GetTimespanString(m_BuildStartTime);

                // Set first line
                m_Canvas.SetText(ConsoleCanvasLocation.First, ConsoleCanvasMode.Cut, ConsoleColor.Green,
                    string.Format("[{0}] {1}/{2}{3}", formattedTime,
                        m_ProjectsBuilt.ToString("000"),
                        m_TotalProjects.ToString("000"),
                        m_BuildingProjects.Values.Any() ? string.Empty : " (Looking for something to do ...)"));

                // Set second line
                m_Canvas.SetText(ConsoleCanvasLocation.Second, ConsoleCanvasMode.Wrap, ConsoleColor.DarkGray, m_ProgressThread.Joke);

                // Create building projects list
                var lines = new List<string>();
                // Writes one line per building project with its own elapsed time, in the
                // dictionary's enumeration order, which Dictionary does not guarantee.
                foreach (ProjectInfo buildingProject in m_BuildingProjects.Values)
                {
                    string buildTime = GetTimespanString(buildingProject.BuildStartTime);
                    lines.Add(string.Format("[{0}] {1}", buildTime, buildingProject.Name));
                }

                // Set third line
                m_Canvas.SetText(ConsoleCanvasLocation.Third, ConsoleCanvasMode.Cut, ConsoleColor.Green, lines.ToArray());

                // Set fourth line
                m_Canvas.SetText(ConsoleCanvasLocation.Forth, ConsoleCanvasMode.Cut, ConsoleColor.DarkGreen, m_ProgressThread.Ascii);

                // Redraw
                m_Canvas.ReDraw();
            }
        }

        /// <summary>
        /// Keeps the name in its original case for display, because the map key is lower-cased.
        /// </summary>
        class ProjectInfo
        {
            public string Name { get; set; }
            public DateTime BuildStartTime { get; set; }
        }
    }
}
