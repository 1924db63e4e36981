/*
 * RunTests takes the TRX entities to execute and a results path and returns TRX entities; calls
 * are marked for LoggingInterceptor interception.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Blocks.BuildAnalysis
{
    [Intercept("LoggingInterceptor")]
    public interface ITestRepeatableExecuter
    {
        IList<ITrxEntity> RunTests(IList<ITrxEntity> testResultsToExecute, string testsResultsPath);
    }
}
