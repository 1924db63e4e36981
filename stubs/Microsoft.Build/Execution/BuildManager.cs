// Replacement for Microsoft.Build: builds submissions with Mono's xbuild engine (Microsoft.Build.BuildEngine.Engine), one at a time,
// and hands every event of the engine to the loggers of the BuildParameters with a BuildEventContext of its submission.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Build.BuildEngine;
using Microsoft.Build.Framework;

namespace Microsoft.Build.Execution
{
    public class BuildManager : IDisposable
    {
        private readonly List<BuildSubmission> m_Submissions = new List<BuildSubmission>();
        private Engine m_Engine;
        private SubmissionEventSource m_EventSource;
        private ILogger[] m_Loggers;

        /// <summary>
        /// Starts over even while a build is running, whereas Microsoft.Build throws
        /// InvalidOperationException when BeginBuild is called during a build.
        /// </summary>
        public void BeginBuild(BuildParameters parameters)
        {
            m_Engine = new Engine((BuildEngine.ToolsetDefinitionLocations)parameters.ToolsetDefinitionLocations);
            m_EventSource = new SubmissionEventSource();
            m_Loggers = (parameters.Loggers ?? new ILogger[0]).ToArray();
            foreach (var logger in m_Loggers)
                logger.Initialize(m_EventSource);
            m_Engine.RegisterLogger(m_EventSource);
        }

        public BuildSubmission PendBuildRequest(BuildRequestData requestData)
        {
            // There is no check that BeginBuild ran, whereas Microsoft.Build throws
            // InvalidOperationException here when no build is in progress.
            var submission = new BuildSubmission(this, m_Submissions.Count + 1, requestData);
            m_Submissions.Add(submission);
            return submission;
        }

        public BuildResult Build(BuildParameters parameters, BuildRequestData requestData)
        {
            BeginBuild(parameters);
            try
            {
                return PendBuildRequest(requestData).Execute();
            }
            finally
            {
                EndBuild();
            }
        }

        public void EndBuild()
        {
            foreach (var submission in m_Submissions.Where(s => s.IsStarted))
                submission.WaitHandle.WaitOne();
            m_Submissions.Clear();
            m_Engine.UnregisterAllLoggers();
            m_Engine.UnloadAllProjects();
            foreach (var logger in m_Loggers)
                logger.Shutdown();
        }

        public void Dispose()
        {
            m_Engine = null;
            m_EventSource = null;
        }

        internal BuildResult Build(BuildSubmission submission)
        {
            var request = submission.BuildRequest;
            lock (m_Engine)
            {
                m_EventSource.SubmissionId = submission.SubmissionId;
                var globalProperties = new BuildPropertyGroup();
                foreach (var property in request.GlobalProperties ?? new Dictionary<string, string>())
                    globalProperties.SetProperty(property.Key, property.Value);
                // a tools version this engine lacks (12.0) leaves the project's own, which the engine replaces by its default with a warning
                var toolsVersion = m_Engine.Toolsets.Contains(request.ExplicitlySpecifiedToolsVersion ?? string.Empty) ? request.ExplicitlySpecifiedToolsVersion : null;
                try
                {
                    var built = m_Engine.BuildProjectFile(request.ProjectFullPath, request.TargetNames.ToArray(), globalProperties, null, BuildSettings.None, toolsVersion);
                    return new BuildResult(built ? BuildResultCode.Success : BuildResultCode.Failure);
                }
                catch (Exception exception)
                {
                    m_EventSource.Raise(this, new BuildErrorEventArgs(null, null, request.ProjectFullPath, 0, 0, 0, 0, exception.Message, null, "BuildManager"));
                    return new BuildResult(BuildResultCode.Failure);
                }
            }
        }
    }
}
