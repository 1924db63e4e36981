/*
 * Checks files in with a comment, behind the logging interceptor, and returns an int.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamFoundation
{
	[InterceptAttribute("LoggingInterceptor")]
    public interface ITeamFoundationSafeCheckin
    {
        int Checkin(string[] files, string comment);
    }
}
