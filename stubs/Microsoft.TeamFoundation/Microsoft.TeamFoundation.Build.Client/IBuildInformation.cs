// Stand-in for Microsoft.TeamFoundation.Build.Client: IBuildInformation.
using System;

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IBuildInformation
    {
        IBuildProjectNode AddBuildProjectNode(DateTime finishTime, string flavor, string localPath, string platform, string serverPath, DateTime startTime, string targetNames);
    }
}
