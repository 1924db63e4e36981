using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Build.Client;
using Microsoft.TeamFoundation.Client;

namespace RaltaZa.Blocks.Tests.Mtm
{
    /// <summary>
    /// Uses the TFS API to create / get an existing build definition for reporting our
    /// results to MTM (BuildDetails). Note that this is client side only class, it connects
    /// to the server and tries to get the existing build definition. Because of the tight coupling
    /// of build definition and build controller, and because we actually only create the build manually,
    /// we need to create a fake build definition (along with a fake build controller) although both
    /// do not really exist.
    /// </summary>
    class BuildDefinition
    {
        const string DefinitionName = "Default";

        readonly IBuildDefinition m_Definition;
        readonly IBuildServer m_BuildServer;
        readonly List<IBuildDetail> m_BuildDetails = new List<IBuildDetail>();

        /// <summary>
        /// Construction contacts the TFS server and may save a new definition, service host and
        /// controller.
        /// </summary>
        public BuildDefinition()
        {
            m_BuildServer = GetBuildServer();
            m_Definition = GetBuildDefinition();
        }

        private static IBuildServer GetBuildServer()
        {
            var tpc = new TfsTeamProjectCollection(new Uri("http://tfs.example:8080/tfs"));
            return tpc.GetService<IBuildServer>();
        }

        /// <summary>
        /// Gets the "Default" definition of the "Valralor" project, creating it only when the
        /// server reports it missing.
        /// </summary>
        IBuildDefinition GetBuildDefinition()
        {
            IBuildDefinition def;
            try
            {
                def = m_BuildServer.GetBuildDefinition("Valralor", DefinitionName);
            }
            catch (BuildDefinitionNotFoundException)
            {
                def = CreateBuildDefinition();
            }
            return def;
        }

        private IBuildDefinition CreateBuildDefinition()
        {
            IBuildController controller = AddBuildController("fake", "fake");
            // Takes the first Upgrade process template and throws if the project has none.
            IProcessTemplate template = m_BuildServer.QueryProcessTemplates("Valralor", new[] { ProcessTemplateType.Upgrade })[0];

            IBuildDefinition definition = m_BuildServer.CreateBuildDefinition("Valralor");
            definition.Name = DefinitionName;
            definition.ContinuousIntegrationType = ContinuousIntegrationType.None;
            definition.BuildController = controller;
            // The drop location and workspace mapping point at nothing; builds of this definition
            // are only created manually.
            definition.DefaultDropLocation = @"\\fake\fake\";
            definition.Description = "Fake build definition used to create fake builds.";
            definition.Workspace.AddMapping("$/", @"c:\fake", WorkspaceMappingType.Map);
            definition.Process = template;

            definition.Save();
            return definition;
        }

        IBuildController AddBuildController(string machineName, string controllerName)
        {
            IBuildServiceHost host = null;
            try
            {
                host = m_BuildServer.CreateBuildServiceHost(machineName, new Uri("http://noservice:8888/"));
            }
            catch (BuildControllerNotFoundException)
            {
            }

            // If the first attempt threw BuildControllerNotFoundException, creation is tried once
            // more and the host is saved.
            if (host == null)
            {
                host = m_BuildServer.CreateBuildServiceHost(machineName, new Uri("http://noservice:8888/"));
                host.Save();
            }

            IBuildController controller;
            try
            {
                controller = m_BuildServer.GetBuildController(controllerName);
            }
            catch (BuildControllerNotFoundException)
            {
                // The host is saved before a controller is created on it.
                host.Save();
                controller = host.CreateBuildController(controllerName);
                controller.Save();
            }
            return controller;
        }

        public IBuildDetail[] BuildDetails 
        {
            get
            {
                // Builds are queried on first read and then served from the list. While the query
                // returns nothing, every read queries again.
                if (!m_BuildDetails.Any())
                    m_BuildDetails.AddRange(m_Definition.QueryBuilds());
                return m_BuildDetails.ToArray();
            }
        }

        /// <summary>
        /// Returns the existing build with the same number, so repeated calls do not create
        /// duplicates. A new build is added to the cached list.
        /// </summary>
        public IBuildDetail CreateManualBuild(string buildNumber)
        {
            IBuildDetail buildDetail = BuildDetails.FirstOrDefault(x => x.BuildNumber == buildNumber);
            if (buildDetail == null)
            {
                buildDetail = m_Definition.CreateManualBuild(buildNumber);
                m_BuildDetails.Add(buildDetail);
            }
            return buildDetail;
        }
    }
}
