/*
 * Update takes a package id, a version and a source folder; calls are marked for
 * LoggingInterceptor interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DevEnv
{
    [Intercept("LoggingInterceptor")]
    public interface IReSharperNuGetUpdaterBlock
    {
        void Update(string packageId, string packageVersion, string packageSourceFolder);
    }
}
