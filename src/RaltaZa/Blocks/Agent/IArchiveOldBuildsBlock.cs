/*
 * Archive takes a source root and a target root and returns nothing; it is marked for
 * LoggingInterceptor interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Agent
{
    [Intercept("LoggingInterceptor")]
    public interface IArchiveOldBuildsBlock
    {
        void Archive(string sourceRoot, string targetRoot);
    }
}
