// Stand-in for Microsoft.TeamFoundation.Build.Client: IBuildServer.
using System;

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IBuildServer
    {
        IBuildDefinition GetBuildDefinition(string teamProject, string name);
        IBuildDefinition CreateBuildDefinition(string teamProject);
        IProcessTemplate[] QueryProcessTemplates(string teamProject, ProcessTemplateType[] types);
        IBuildServiceHost CreateBuildServiceHost(string name, Uri baseUrl);
        IBuildController GetBuildController(string name);
    }
}
