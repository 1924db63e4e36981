// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: VersionControlException and CheckinException.
using System;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class VersionControlException : Exception
    {
        public VersionControlException(string message)
            : base(message)
        {
        }
    }

    public class CheckinException : VersionControlException
    {
        public CheckinException(string message)
            : base(message)
        {
        }
    }
}
