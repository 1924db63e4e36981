// Replacement for Microsoft.Build: one pended build request of a BuildManager; ExecuteAsync builds it on a pool thread.
using System.Threading;

namespace Microsoft.Build.Execution
{
    public class BuildSubmission
    {
        private readonly BuildManager m_BuildManager;
        private readonly ManualResetEvent m_Completed = new ManualResetEvent(false);

        internal BuildSubmission(BuildManager buildManager, int submissionId, BuildRequestData requestData)
        {
            m_BuildManager = buildManager;
            SubmissionId = submissionId;
            BuildRequest = requestData;
        }

        public int SubmissionId { get; }

        public BuildRequestData BuildRequest { get; }

        public object AsyncContext { get; private set; }

        public BuildResult BuildResult { get; private set; }

        public WaitHandle WaitHandle
        {
            get { return m_Completed; }
        }

        internal bool IsStarted { get; private set; }

        public void ExecuteAsync(BuildSubmissionCompleteCallback callback, object context)
        {
            AsyncContext = context;
            IsStarted = true;
            ThreadPool.QueueUserWorkItem(state =>
            {
                // If Build throws, the callback never runs; MSBuild instead completes with a
                // Failure result.
                Execute();
                callback?.Invoke(this);
            });
        }

        internal BuildResult Execute()
        {
            IsStarted = true;
            try
            {
                BuildResult = m_BuildManager.Build(this);
            }
            finally
            {
                m_Completed.Set();
            }
            return BuildResult;
        }
    }
}
