/*
 * Turns MSBuild logger events into calls on a BuildEventsHandler, filtered by the tool's own
 * BuildVerbosity. Initialize subscribes to project, message, error, warning and target events.
 * TargetStarted fills a map from build request id to project file, and the error and warning
 * handlers read that map to tie their output to a project. Errors are always forwarded, warnings
 * unless downgraded, and plain messages depending on verbosity.
 */
using System;
using System.Collections.Generic;
using Microsoft.Build.Framework;
using RaltaZa.Runners;
using VsParser;
using BuildVerbosity = RaltaZa.Runners.BuildVerbosity;

namespace RaltaZa.Blocks.ParallelBuild.Logging
{
    class MsBuildLogger : ILogger
    {
        private readonly BuildVerbosity m_BuildVerbosity;
        private readonly BuildEventsHandler m_BuildEventsHandler;
        /// <summary>
        /// Filled by TargetStarted; the last target started for a request id decides its project
        /// file.
        /// </summary>
        private readonly Dictionary<long, string> m_BuildRequestIdToProject = new Dictionary<long, string>();

        public MsBuildLogger(BuildVerbosity buildVerbosity, BuildEventsHandler buildEventsHandler)
        {
            m_BuildVerbosity = buildVerbosity;
            m_BuildEventsHandler = buildEventsHandler;
            // Mirrors the tool's level onto MSBuild's LoggerVerbosity; any other value fails at
            // construction.
            switch (m_BuildVerbosity)
            {
                case BuildVerbosity.Max:
                    Verbosity = LoggerVerbosity.Diagnostic;
                    break;
                case BuildVerbosity.Normal:
                    Verbosity = LoggerVerbosity.Normal;
                    break;
                case BuildVerbosity.Min:
                    Verbosity = LoggerVerbosity.Minimal;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown OutputLevel: " + m_BuildVerbosity);
            }
        }

        public void Initialize(IEventSource eventSource)
        {
            eventSource.ProjectStarted += ProjectStarted;
            eventSource.ProjectFinished += ProjectFinished;
            eventSource.MessageRaised += MessageRaised;
            eventSource.ErrorRaised += ErrorRaised;
            eventSource.WarningRaised += WarningRaised;
            eventSource.TargetStarted += TargetStarted;
        }

        private void TargetStarted(object sender, TargetStartedEventArgs e)
        {
            m_BuildRequestIdToProject[e.BuildEventContext.BuildRequestId] = e.ProjectFile;
        }

        private void WarningRaised(object sender, BuildWarningEventArgs e)
        {
            // Replaces the event's own ProjectFile with the one recorded for its request, when one
            // exists, before formatting.
            if (m_BuildRequestIdToProject.ContainsKey(e.BuildEventContext.BuildRequestId))
                e.ProjectFile = m_BuildRequestIdToProject[e.BuildEventContext.BuildRequestId];

            //msbuld warning has different format...
            var level = e.Code == "MSB4098" ? BuildMessageLevel.Normal : BuildMessageLevel.Warning;
            // MSB4098 warnings become Normal messages shown only at Normal or Max verbosity; all
            // other warnings are shown at every level.
            if (level == BuildMessageLevel.Warning || IsOutputLevelAtLeast(BuildVerbosity.Normal))        
            {
                m_BuildEventsHandler.OnMessage(new BuildMessage(level, FormatMessageWithLocation(e.ProjectFile, e.File, e.LineNumber, e.ColumnNumber, "warning", e.Code, e.Message)));
            }
        }

        private void ErrorRaised(object sender, BuildErrorEventArgs e)
        {
            if (m_BuildRequestIdToProject.ContainsKey(e.BuildEventContext.BuildRequestId))
                e.ProjectFile = m_BuildRequestIdToProject[e.BuildEventContext.BuildRequestId];

            m_BuildEventsHandler.OnMessage(BuildMessage.Error(FormatMessageWithLocation(e.ProjectFile, e.File, e.LineNumber, e.ColumnNumber, "error", e.Code, e.Message)));
        }

        private static string FormatMessageWithLocation(string project, string file, int lineNumber, int columnNumber, string category, string code, string message)
        {
            return string.Format("{0}{1}({2},{3}): {4} {5}: {6}",
                !string.IsNullOrEmpty(project) ? VsCommonHelper.GetReadableProjectFileName(project) + ":\r\n" : string.Empty,
                file, //needed for visual studio error "mark"  
                lineNumber, columnNumber, category, code, message);
        }

        private void MessageRaised(object sender, BuildMessageEventArgs e)
        {
            // Below Normal nothing is shown; High and Normal become Normal messages, Low ones
            // appear only at Max, and any other importance throws.
            if (!IsOutputLevelAtLeast(BuildVerbosity.Normal)) return;

            switch (e.Importance)
            {
                case MessageImportance.High:
                case MessageImportance.Normal:
                    m_BuildEventsHandler.OnMessage(BuildMessage.Normal(e.Message));
                    break;
                case MessageImportance.Low:
                    if (IsOutputLevelAtLeast(BuildVerbosity.Max))
                        m_BuildEventsHandler.OnMessage(BuildMessage.Low(e.Message));
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        private void ProjectStarted(object sender, ProjectStartedEventArgs e)
        {
            m_BuildEventsHandler.OnProjectStarted(e.ProjectFile);
        }

        private void ProjectFinished(object sender, ProjectFinishedEventArgs e)
        {
            m_BuildEventsHandler.OnProjectEnded(e.ProjectFile, e.Succeeded);
        }

        public string Parameters { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public void Shutdown() { }
        public LoggerVerbosity Verbosity { get; set; }

        private bool IsOutputLevelAtLeast(BuildVerbosity verbosity)
        {
            // Compares underlying enum values, so it depends on BuildVerbosity values rising from
            // Min through Normal to Max.
            return m_BuildVerbosity >= verbosity;
        }
    }
}
