/*
 * Writes the extracted result array to a database under a version string; calls pass through
 * LoggingInterceptor when enabled.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Runners.PermissionTestParser
{
    [Intercept("LoggingInterceptor")]
    public interface IPermissionTestResultToDatabaseSaver
    {
        void SavePermissionTestResultToDatabase(IPermissionTestResult[] permissionTestResults, string version);
    }
}
