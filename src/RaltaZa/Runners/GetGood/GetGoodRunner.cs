/*
 * Runner that gets the source of a chosen TeamCity build into the solution root. It connects with
 * the TeamCitySharp client and picks the build by BuildKind. It then takes the newest change of
 * that build from the changes retriever and asks Team Foundation for that changeset. A lookup that
 * finds nothing stops the run with RaltaZaFailedException before any files are fetched.
 */
using System.Linq;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using TeamCitySharp.Locators;

namespace RaltaZa.Runners.GetGood
{
    [Intercept("LoggingInterceptor")]
    public class GetGoodRunner : IRunner
    {
        private readonly IGetGoodArgs m_Args;
        private readonly ITeamCityClientFactory m_TeamCityClientFactory;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;
        private readonly ITeamCityChangesRetriever m_TeamCityChangesRetriever;
        private readonly ITeamFoundationGetSpecificVersion m_TeamFoundationGetSpecificVersion;
        private readonly IRaltaZaLogger m_Logger;

        public GetGoodRunner(IGetGoodArgs args,
            ITeamCityClientFactory teamCityClientFactory,
            ITeamCityConnectionDetails teamCityConnectionDetails,
            ITeamCityChangesRetriever teamCityChangesRetriever,
            ITeamFoundationGetSpecificVersion teamFoundationGetSpecificVersion,
            IRaltaZaLogger logger)
        {
            m_Args = args;
            m_TeamCityClientFactory = teamCityClientFactory;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
            m_TeamCityChangesRetriever = teamCityChangesRetriever;
            m_TeamFoundationGetSpecificVersion = teamFoundationGetSpecificVersion;
            m_Logger = logger;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            // The client must be connected before the Builds queries below.
            var teamCityClient = m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails);
            teamCityClient.Connect(m_Args.User, m_Args.Password);

            // Good: the last pinned build; Unstable: the last successful build, pinned or not
            var build = m_Args.BuildKind == BuildKind.Good
                ? teamCityClient.Builds.ByBuildLocator(BuildLocator.WithDimensions(BuildTypeLocator.WithId(m_Args.BuildConfigId), pinned: true, maxResults: 1)).FirstOrDefault()
                : teamCityClient.Builds.LastSuccessfulBuildByBuildConfigId(m_Args.BuildConfigId);
            // This is null when the configuration has no pinned build in Good mode, or no
            // successful build otherwise.
            if (build == null)
                throw new RaltaZaFailedException(string.Format("No {0} build of {1} was found", m_Args.BuildKind, m_Args.BuildConfigId));

            // The newest change by date wins. For example, of changes dated 10:00 and 11:00 the
            // 11:00 one is used, and its Version is the changeset fetched.
            var lastChange = m_TeamCityChangesRetriever.GetChangesByBuildId(build.Id).OrderByDescending(c => c.Date).FirstOrDefault();
            if (lastChange == null)
                throw new RaltaZaFailedException(string.Format("Build {0} of {1} has no changes", build.Id, m_Args.BuildConfigId));

            m_Logger.Info("Getting changeset {0} of {1} build {2} into {3}", lastChange.Version, m_Args.BuildKind, build.Id, m_Args.SolutionRoot);
            // The changeset is fetched into SolutionRoot, which comes from the arguments.
            m_TeamFoundationGetSpecificVersion.GetSpecificVersion(m_Args.SolutionRoot, lastChange.Version, false);
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
