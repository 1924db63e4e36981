// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: TestOutcome.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public enum TestOutcome
    {
        Unspecified = 0,
        None = 1,
        Passed = 2,
        Failed = 3,
        Inconclusive = 4,
        Timeout = 5,
        Aborted = 6,
        Blocked = 7,
        NotExecuted = 8,
        Warning = 9,
        Error = 10,
        NotApplicable = 11,
        Paused = 12,
        InProgress = 13
    }
}
