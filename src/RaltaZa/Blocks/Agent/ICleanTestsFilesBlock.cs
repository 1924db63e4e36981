/*
 * Declares DeleteOldFiles under a test files root, plus ICleanupScope, an IDisposable with
 * PreventCleanup that CreateCleanupScope returns.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Agent
{
    [Intercept("LoggingInterceptor")]
    public interface ICleanTestsFilesBlock
    {
        void DeleteOldFiles(string testFilesRoot);
    }

    public interface ICleanupScope : System.IDisposable
    {
        void PreventCleanup();
    }
}
