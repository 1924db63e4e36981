// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: ChangeType (the kinds of pending change the stand-in records).
using System;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    [Flags]
    public enum ChangeType
    {
        None = 1,
        Add = 2,
        Edit = 4,
        Delete = 32
    }
}
