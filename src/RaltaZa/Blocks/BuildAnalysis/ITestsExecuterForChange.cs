/*
 * RunTestsForChange maps TRX results, solution and binaries roots, snapshot dependency ids and a
 * build number to TRX results.
 */
using System.Collections.Generic;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public interface ITestsExecuterForChange
    {
        IList<ITrxEntity> RunTestsForChange(IList<ITrxEntity> testResults,
            string solutionRoot, string[] snapshotDependencyIds, string binariesRoot, string buildNumber);
    }
}
