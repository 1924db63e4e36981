/*
 * Analyses failed TRX test results against a build's changes and produces IBuildAnalysisResult
 * lists, either over all the changes or change by change.
 */
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers.MsTest.Domain;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Blocks.BuildAnalysis
{
    [Intercept("LoggingInterceptor")]
    public interface IFailedTestsAnalysisBlock
    {
        IList<IBuildAnalysisResult> AnalyzeFailedTests(IList<Change> changes,
            IList<ITrxEntity> failedTestResults, string solutionRoot,
            string[] snapshotDependencyIds, string binariesRoot);

        /// <summary>
        /// Takes the changes as orderedChanges, and receives a concrete List of results alongside
        /// its IList return value.
        /// </summary>
        IList<IBuildAnalysisResult> AnalyzeTestsPerChange(IList<ITrxEntity> failedTestResults,
            string solutionRoot, string[] snapshotDependencyIds, string binariesRoot, IList<Change> orderedChanges,
            List<IBuildAnalysisResult> buildAnalysisResults);
    }
}
