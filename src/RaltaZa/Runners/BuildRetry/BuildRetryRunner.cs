/*
 * Runner that queues a failing TeamCity build's configuration again on a given change, using
 * FluentTc. It connects with the host from the connection details and the user and password from
 * the arguments. It then looks up the failing build to learn its configuration id and starts that
 * configuration on the given change number.
 */
using Autofac.Extras.DynamicProxy2;
using FluentTc;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Logging;

namespace RaltaZa.Runners.BuildRetry
{
    [Intercept("LoggingInterceptor")]
    public class BuildRetryRunner : IRunner
    {
        private readonly IBuildRetryArgs m_Args;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;
        private readonly IRaltaZaLogger m_Logger;

        public BuildRetryRunner(IBuildRetryArgs args, ITeamCityConnectionDetails teamCityConnectionDetails, IRaltaZaLogger logger)
        {
            m_Args = args;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
            m_Logger = logger;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            var remoteTc = new RemoteTc().Connect(connect => connect
                .ToHost(m_TeamCityConnectionDetails.ServerHost)
                .AsUser(m_Args.User, m_Args.Password));
            // The failing build is fetched only to learn which configuration to run again.
            var buildConfigId = remoteTc.GetBuild(m_Args.FailingBuildId).BuildConfiguration.Id;

            m_Logger.Info("Queueing {0} again on change {1} for failing build {2}", buildConfigId, m_Args.ChangeNumber, m_Args.FailingBuildId);
            // Runs the configuration found above on the requested change. The queued build's id is
            // logged next.
            var queued = remoteTc.RunBuildConfiguration(having => having.Id(buildConfigId), options => options.OnChange(m_Args.ChangeNumber));
            m_Logger.Info("Queued build {0}", queued.Id);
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
