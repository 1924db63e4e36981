// Stand-in for Microsoft.TeamFoundation.Common: Microsoft.TeamFoundation.Framework.Common.ReadIdentityOptions.
using System;

namespace Microsoft.TeamFoundation.Framework.Common
{
    [Flags]
    public enum ReadIdentityOptions
    {
        None = 0,
        IncludeReadFromSource = 1,
        TrueSid = 2,
        ExtendedProperties = 4
    }
}
