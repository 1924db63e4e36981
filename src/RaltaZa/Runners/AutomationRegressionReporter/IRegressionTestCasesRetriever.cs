/*
 * Returns the regression test cases as a list of integers.
 */
using System.Collections.Generic;

namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public interface IRegressionTestCasesRetriever
    {
        List<int> AllRegressionTestCases();
    }
}
