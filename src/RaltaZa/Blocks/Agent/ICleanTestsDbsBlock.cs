/*
 * Drops test databases except any names passed, and creates cleanup scopes whose
 * dropDatabasesOnSuccess flag defaults to true.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Agent
{
    [Intercept("LoggingInterceptor")]
    public interface ICleanTestsDbsBlock
    {
        void DropTestDatabases(params string[] skipDatabaseNames);

        ICleanupScope CreateCleanupScope(bool dropDatabasesOnSuccess = true);
    }
}
