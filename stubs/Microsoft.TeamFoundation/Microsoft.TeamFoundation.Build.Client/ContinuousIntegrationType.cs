// Stand-in for Microsoft.TeamFoundation.Build.Client: ContinuousIntegrationType.
using System;

namespace Microsoft.TeamFoundation.Build.Client
{
    [Flags]
    public enum ContinuousIntegrationType
    {
        None = 1,
        Individual = 2,
        Batch = 4,
        Schedule = 8,
        ScheduleForced = 16,
        Gated = 32,
        All = 63
    }
}
