// Stand-in for Microsoft.TeamFoundation.Build.Client: the service behind IBuildServer (build definitions, controllers and builds are not implemented yet).
using System;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.Build.Client
{
    internal class BuildServer : IBuildServer
    {
        public BuildServer(TfsTeamProjectCollection collection)
        {
        }

        public IBuildDefinition GetBuildDefinition(string teamProject, string name)
        {
            throw NotImplementedYet("IBuildServer.GetBuildDefinition");
        }

        public IBuildDefinition CreateBuildDefinition(string teamProject)
        {
            throw NotImplementedYet("IBuildServer.CreateBuildDefinition");
        }

        public IProcessTemplate[] QueryProcessTemplates(string teamProject, ProcessTemplateType[] types)
        {
            throw NotImplementedYet("IBuildServer.QueryProcessTemplates");
        }

        public IBuildServiceHost CreateBuildServiceHost(string name, Uri baseUrl)
        {
            throw NotImplementedYet("IBuildServer.CreateBuildServiceHost");
        }

        public IBuildController GetBuildController(string name)
        {
            throw NotImplementedYet("IBuildServer.GetBuildController");
        }

        private static NotSupportedException NotImplementedYet(string member)
        {
            return new NotSupportedException("TFS stand-in: " + member + " is not implemented yet");
        }
    }
}
