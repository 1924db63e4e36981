using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Logging;

namespace RaltaZa.Runners.BuildRetry
{
    [Intercept("LoggingInterceptor")]
    public class BuildRetryRunner : IRunner
    {
        private readonly IBuildRetryArgs m_Args;
        private readonly ITeamCityBuildRetriever m_TeamCityBuildRetriever;
        private readonly ITeamCityBuildTriggerExecutor m_TeamCityBuildTriggerExecutor;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;
        private readonly IRaltaZaLogger m_Logger;

        public BuildRetryRunner(IBuildRetryArgs args,
            ITeamCityBuildRetriever teamCityBuildRetriever,
            ITeamCityBuildTriggerExecutor teamCityBuildTriggerExecutor,
            ITeamCityConnectionDetails teamCityConnectionDetails,
            IRaltaZaLogger logger)
        {
            m_Args = args;
            m_TeamCityBuildRetriever = teamCityBuildRetriever;
            m_TeamCityBuildTriggerExecutor = teamCityBuildTriggerExecutor;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
            m_Logger = logger;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            var failingBuild = m_TeamCityBuildRetriever.GetBuildDetails(m_Args.FailingBuildId);
            var buildConfigId = failingBuild.BuildConfiguration.Id;

            m_Logger.Info("Queueing {0} again for failing build {1}", buildConfigId, m_Args.FailingBuildId);
            m_Logger.Warn("Change {0} is not passed on: ITeamCityBuildTriggerExecutor.TriggerBuild takes no change", m_Args.ChangeNumber);

            if (!m_TeamCityBuildTriggerExecutor.TriggerBuild(m_TeamCityConnectionDetails.ServerHost, m_Args.User, m_Args.Password, buildConfigId, null))
                throw new RaltaZaFailedException(string.Format("Could not queue {0} again for failing build {1}", buildConfigId, m_Args.FailingBuildId));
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
