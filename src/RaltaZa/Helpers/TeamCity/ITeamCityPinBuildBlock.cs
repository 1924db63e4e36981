/*
 * Pins a TeamCity build by id with the given credentials, behind logging.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamCity
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITeamCityPinBuildBlock
    {
        void PinBuild(string username, string password, long buildId);
    }
}
