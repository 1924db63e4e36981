/*
 * Loads a build by id from a freshly connected remote TeamCity and attaches its full build
 * configuration before returning it.
 */
using FluentTc.Domain;

namespace RaltaZa.Helpers.TeamCity {
   public class TeamCityBuildRetriever : ITeamCityBuildRetriever {
      #region Fields

      private readonly IRemoteTcFactory m_RemoteTcFactory;

      #endregion

      #region Constructors

      public TeamCityBuildRetriever(IRemoteTcFactory remoteTcFactory) {
            m_RemoteTcFactory = remoteTcFactory;
      }

      #endregion

      #region Methods

      public IBuild GetBuildDetails(long buildId) {
            var teamCity = m_RemoteTcFactory.ConnectToRemoteTc();
            var build = teamCity.GetBuild(buildId);
            // A second remote call, made after GetBuild because the configuration id is read from
            // the loaded build.
            var buildConfiguration = teamCity.GetBuildConfiguration(h => h.Id(build.BuildConfiguration.Id));
            build.SetBuildConfiguration(buildConfiguration);
            return build;
      }

      #endregion
   }
}
