/*
 * CopyFiles takes a file name, a source path and a target path; calls are marked for
 * LoggingInterceptor interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.InstallationFlow
{
    [Intercept("LoggingInterceptor")]
    public interface IInstallationFlowBlock
    {
        void CopyFiles(string fileName, string sourcePath, string targetPath);
    }
}
