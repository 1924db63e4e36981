/*
 * Stores single TestCaseResult records and reads back a list of them through LastChangesRetriver.
 */
using System.Collections.Generic;
using RaltaZa.Helpers;

namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public interface ITestCaseResultDbManager
    {
        void InsertData(TestCaseResult result);

        List<TestCaseResult> LastChangesRetriver();
    }
}
