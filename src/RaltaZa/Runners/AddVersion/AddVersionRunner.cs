/*
 * Runner that adds one version to the versions global list through the Team Foundation version
 * updater and logs whether it was new. The Intercept attribute has the container wrap its calls
 * with the interceptor registered as LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;

namespace RaltaZa.Runners.AddVersion
{
    [Intercept("LoggingInterceptor")]
    public class AddVersionRunner : IRunner
    {
        private readonly IAddVersionArgs m_Args;
        private readonly ITeamFoundationVersionUpdater m_TeamFoundationVersionUpdater;
        private readonly IRaltaZaLogger m_Logger;

        public AddVersionRunner(IAddVersionArgs args, ITeamFoundationVersionUpdater teamFoundationVersionUpdater, IRaltaZaLogger logger)
        {
            m_Args = args;
            m_TeamFoundationVersionUpdater = teamFoundationVersionUpdater;
            m_Logger = logger;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            // The updater decides whether the version is new. Prefix may be null here when it was
            // not given.
            var result = m_TeamFoundationVersionUpdater.UpdateVersionsGlobalList(m_Args.Version, m_Args.Prefix);
            // A result that is not a success is only logged as an existing version. Nothing is
            // thrown, so the run still ends normally.
            m_Logger.Info(result.IsSuccess ? "Version {0} was added" : "Version {0} already exists", result.Version);
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        /// <summary>
        /// Reports the runtime type's name rather than a fixed string.
        /// </summary>
        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
