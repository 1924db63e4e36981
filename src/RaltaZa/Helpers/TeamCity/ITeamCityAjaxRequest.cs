/*
 * Disables a TeamCity agent by id, with a status restore time in minutes and an optional reason.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamCity
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITeamCityAjaxRequest
    {
        void DisableAgent(int agentId,int restoreStatusMinutes,string reason = "");
    }
}
