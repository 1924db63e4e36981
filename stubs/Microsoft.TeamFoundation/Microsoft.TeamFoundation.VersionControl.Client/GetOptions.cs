// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: GetOptions.
using System;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    [Flags]
    public enum GetOptions
    {
        None = 0,
        Overwrite = 1,
        GetAll = 2,
        Preview = 4
    }
}
