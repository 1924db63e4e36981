// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: TestResultState.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public enum TestResultState
    {
        Unspecified = 0,
        Pending = 1,
        Queued = 2,
        InProgress = 3,
        Paused = 4,
        Completed = 5
    }
}
