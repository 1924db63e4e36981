/*
 * Adds a suite version to the versions global list, with an optional prefix that defaults to null.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamFoundation
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITeamFoundationVersionUpdater
    {
        UpdateGlobalListResult UpdateVersionsGlobalList(string suiteVersionToAdd, string versionPrefix = null);
    }
}
