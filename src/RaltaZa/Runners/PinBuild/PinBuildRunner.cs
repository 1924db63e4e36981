/*
 * Pins a TeamCity build and then tags it only when a tag was supplied. Both calls use the same
 * user, password and build id from the arguments.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.TeamCity;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Runners.PinBuild
{
    [Intercept("LoggingInterceptor")]
    public class PinBuildRunner : IRunner
    {
        private readonly IPinBuildArgs m_Args;
        private readonly ITeamCityPinBuildBlock m_TeamCityPinBuildBlock;
        private readonly ITeamCityTagBuildBlock m_TeamCityTagBuildBlock;

        public PinBuildRunner(IPinBuildArgs args, ITeamCityPinBuildBlock teamCityPinBuildBlock,
            ITeamCityTagBuildBlock teamCityTagBuildBlock)
        {
            m_Args = args;
            m_TeamCityPinBuildBlock = teamCityPinBuildBlock;
            m_TeamCityTagBuildBlock = teamCityTagBuildBlock;
        }

        public void Execute()
        {
            // Pinning runs first, so if it throws, the tag step is never attempted.
            m_TeamCityPinBuildBlock.PinBuild(m_Args.User, m_Args.Password, m_Args.BuildId);
            // An absent or empty tag skips tagging, leaving only the pin.
            if (!CollectionHelper.IsNullOrEmpty(m_Args.Tag))
            {
                m_TeamCityTagBuildBlock.TagBuild(m_Args.User, m_Args.Password, m_Args.BuildId, m_Args.Tag);
            }
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
