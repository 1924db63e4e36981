// Replacement for Microsoft.Build: registered on Mono's xbuild engine as a logger, it gives each event the BuildEventContext of the
// submission being built (Mono's engine leaves it null) and raises it again to the loggers of the BuildParameters.
using Microsoft.Build.Framework;

namespace Microsoft.Build.Execution
{
    internal class SubmissionEventSource : IEventSource, ILogger
    {
        private const int NodeId = 1;

        public event BuildMessageEventHandler MessageRaised;
        public event BuildErrorEventHandler ErrorRaised;
        public event BuildWarningEventHandler WarningRaised;
        public event BuildStartedEventHandler BuildStarted;
        public event BuildFinishedEventHandler BuildFinished;
        public event ProjectStartedEventHandler ProjectStarted;
        public event ProjectFinishedEventHandler ProjectFinished;
        public event TargetStartedEventHandler TargetStarted;
        public event TargetFinishedEventHandler TargetFinished;
        public event TaskStartedEventHandler TaskStarted;
        public event TaskFinishedEventHandler TaskFinished;
        public event CustomBuildEventHandler CustomEventRaised;
        public event BuildStatusEventHandler StatusEventRaised;
        public event AnyEventHandler AnyEventRaised;

        public int SubmissionId { get; set; }

        public LoggerVerbosity Verbosity { get; set; } = LoggerVerbosity.Diagnostic;

        public string Parameters { get; set; }

        public void Initialize(IEventSource eventSource)
        {
            eventSource.AnyEventRaised += Raise;
        }

        public void Shutdown()
        {
        }

        internal void Raise(object sender, BuildEventArgs e)
        {
            // Every event, including target and task events, gets the same context here: node 1,
            // the submission id as submission, project context and project instance id, and
            // invalid target and task ids, whereas MSBuild fills in real target and task ids.
            e.BuildEventContext = new BuildEventContext(SubmissionId, NodeId, SubmissionId, SubmissionId, BuildEventContext.InvalidTargetId, BuildEventContext.InvalidTaskId);
            if (e is BuildMessageEventArgs message) MessageRaised?.Invoke(sender, message);
            if (e is BuildErrorEventArgs error) ErrorRaised?.Invoke(sender, error);
            if (e is BuildWarningEventArgs warning) WarningRaised?.Invoke(sender, warning);
            if (e is BuildStartedEventArgs buildStarted) BuildStarted?.Invoke(sender, buildStarted);
            if (e is BuildFinishedEventArgs buildFinished) BuildFinished?.Invoke(sender, buildFinished);
            if (e is ProjectStartedEventArgs projectStarted) ProjectStarted?.Invoke(sender, projectStarted);
            if (e is ProjectFinishedEventArgs projectFinished) ProjectFinished?.Invoke(sender, projectFinished);
            if (e is TargetStartedEventArgs targetStarted) TargetStarted?.Invoke(sender, targetStarted);
            if (e is TargetFinishedEventArgs targetFinished) TargetFinished?.Invoke(sender, targetFinished);
            if (e is TaskStartedEventArgs taskStarted) TaskStarted?.Invoke(sender, taskStarted);
            if (e is TaskFinishedEventArgs taskFinished) TaskFinished?.Invoke(sender, taskFinished);
            if (e is CustomBuildEventArgs custom) CustomEventRaised?.Invoke(sender, custom);
            if (e is BuildStatusEventArgs status) StatusEventRaised?.Invoke(sender, status);
            AnyEventRaised?.Invoke(sender, e);
        }
    }
}
