// Stand-in for Microsoft.TeamFoundation.Build.Client: BuildStatus.
using System;

namespace Microsoft.TeamFoundation.Build.Client
{
    [Flags]
    public enum BuildStatus
    {
        None = 0,
        InProgress = 1,
        Succeeded = 2,
        PartiallySucceeded = 4,
        Failed = 8,
        Stopped = 16,
        NotStarted = 32,
        All = 63
    }
}
