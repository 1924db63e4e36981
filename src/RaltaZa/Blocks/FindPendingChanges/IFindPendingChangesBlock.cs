/*
 * FindChangedProjects returns a string array; calls are marked for LoggingInterceptor
 * interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.FindPendingChanges
{
    [Intercept("LoggingInterceptor")]
    public interface IFindPendingChangesBlock
    {
        string[] FindChangedProjects();
    }
}
