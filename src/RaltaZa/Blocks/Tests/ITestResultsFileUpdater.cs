/*
 * Updates a trx results file for a named configuration, behind the logging interceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITestResultsFileUpdater
    {
        void UpdateTestResultsFile(string trxFile, string configName);
    }
}
