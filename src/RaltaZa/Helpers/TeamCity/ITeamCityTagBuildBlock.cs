/*
 * Adds a tag to a TeamCity build by id, using the given credentials.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamCity
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITeamCityTagBuildBlock
    {
        void TagBuild(string username, string password, long buildId, string tag);
    }
}
