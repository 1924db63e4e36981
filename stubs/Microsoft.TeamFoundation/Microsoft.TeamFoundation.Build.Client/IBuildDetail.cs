// Stand-in for Microsoft.TeamFoundation.Build.Client: IBuildDetail.
using System;

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IBuildDetail
    {
        string BuildNumber { get; }
        Uri Uri { get; }
        IBuildInformation Information { get; }
        void FinalizeStatus(BuildStatus status);
    }
}
