/*
 * Inserts test results from a results folder into Mtm, behind the logging interceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests.Mtm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IInsertTestResultsToMtmBlock
    {
        void InsertResults(string mtmResultsFolder);
    }
}
