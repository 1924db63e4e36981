/*
 * Refreshes TFS workspaces in one call, behind the logging interceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.TeamFoundation
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITfsWorkspacesRefresh
    {
        void Run();
    }
}
