/*
 * Looks up the email address for a TFS user id.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamFoundation
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IGetTFsUserMailBlock
    {
        string GetTfsUserEmail(string userId);
    }
}
