using System;
using System.Collections.Generic;
using System.Linq;
using DuoVia.FuzzyStrings;
using Humanizer;
using RaltaZa.Blocks.Agent;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Helpers.TeamFoundation;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Blocks.BuildAnalysis
{
    /// <summary>
    /// Reruns failed tests against successively older changes to decide, per test, which change to
    /// report it against.
    /// </summary>
    public class FailedTestsAnalysisBlock : IFailedTestsAnalysisBlock
    {
        private readonly IBuildAnalysisResultFactory m_BuildAnalysisResultFactory;
        private readonly IAnalyzerLogger m_Logger;
        private readonly ITestsExecuterForChange m_TestsExecuterForChange;
        private readonly ICodeOwnerFinder m_CodeOwnerFinder;
        private readonly ICleanTestsDbsBlock m_CleanTestsDbsBlock;

        public FailedTestsAnalysisBlock(IAnalyzerLogger logger, ITestsExecuterForChange testsExecuterForChange,
            IBuildAnalysisResultFactory buildAnalysisResultFactory, ICodeOwnerFinder codeOwnerFinder, ICleanTestsDbsBlock cleanTestsDbsBlock)
        {
            m_Logger = logger;
            m_TestsExecuterForChange = testsExecuterForChange;
            m_BuildAnalysisResultFactory = buildAnalysisResultFactory;
            m_CodeOwnerFinder = codeOwnerFinder;
            m_CleanTestsDbsBlock = cleanTestsDbsBlock;
        }

        /// <summary>
        /// changes must hold at least one entry, since First() throws InvalidOperationException on
        /// an empty sequence.
        /// </summary>
        public IList<IBuildAnalysisResult> AnalyzeFailedTests(IList<Change> changes, IList<ITrxEntity> failedTestResults,
            string solutionRoot, string[] snapshotDependencyIds, string binariesRoot)
        {
            // get changes in descending order (latest first)
            var orderedChanges = changes.OrderByDescending(c => c.Date).ToList();

            // rerun failing test on the latest change version
            m_Logger.Info("Rerun {0} failed tests ...", failedTestResults.Count);
            var testsThatAlsoFailedInLatestChange = RunTestsForChange(failedTestResults, solutionRoot,
                snapshotDependencyIds, binariesRoot, orderedChanges.First());

            // Original failures with no TrxResultByMessageComparer match in the latest-change
            // rerun count as unstable. Except also drops duplicates under that comparer.
            var unstableTestResults = failedTestResults.Except(testsThatAlsoFailedInLatestChange, new TrxResultByMessageComparer()).ToList();
            var unstableTestsBuildAnalysisResults = unstableTestResults.Select(t => 
                CreateBuildAnalysisResultForUnstableTests(t, solutionRoot,GetOriginalTestResult(failedTestResults, t))).ToList();

            // order the tests by comparing the message of each test and find tests that failed on the previous change too.
            failedTestResults = testsThatAlsoFailedInLatestChange.Intersect(failedTestResults, new TrxResultByMessageComparer()).ToList();
            // failedTestResults now holds the rerun's entities, since Intersect yields elements of
            // its first sequence.
            m_Logger.Info("Rerun results: {0} tests with same error, {1} unstable tests (different error or success)", failedTestResults.Count, unstableTestResults.Count);

            // now go over all changes and rerun those checking which tests succeed, and which fail and failed compared to previous failed test.
            return AnalyzeTestsPerChange(failedTestResults, solutionRoot, snapshotDependencyIds, binariesRoot, orderedChanges, unstableTestsBuildAnalysisResults);
        }

        /// <summary>
        /// Other exceptions propagate. The two TeamCity exceptions return the input unchanged, so
        /// every test counts as still failing the same way and the search moves on.
        /// </summary>
        private IList<ITrxEntity> RunTestsForChange(IList<ITrxEntity> failedTestResults, string solutionRoot,
            string[] snapshotDependencyIds, string binariesRoot, Change change)
        {
            try
            {
                // Dispose runs on every exit, exceptions included, so test databases created by
                // the run are always dropped.
                using (m_CleanTestsDbsBlock.CreateCleanupScope(true))
                {
                    var testNames =
                        string.Join(",\r\n", failedTestResults.Select(t => t.TestName).ToArray());
                    m_Logger.Info("Executing changeset {0} of {1} with {2}: {3}",
                       change.Version, change.Username, "test".ToQuantity(failedTestResults.Count), testNames);
                    return m_TestsExecuterForChange.RunTestsForChange(failedTestResults, solutionRoot,
                        snapshotDependencyIds, binariesRoot, change.Version);
                }
            }
            catch (RaltaZa.Helpers.TeamCity.Domain.TeamCityBuildNotFoundException ex)
            {
                m_Logger.Warn(ex.Message);

                // can occur if some diff builds depends on this and it is still queued. simulate test regression so it will passlike no change was done between 2 builds
                return failedTestResults;
            }
            catch (RaltaZa.Helpers.TeamCity.Domain.TeamCityBuildArtifactsFileNotFound ex)
            {
                m_Logger.Warn(ex.Message);

                // can occur if the current build is still running. simulate test regression so it will pass like no change was done between 2 builds
                return failedTestResults;
            }
        }

        /// <summary>
        /// Walks orderedChanges from newest to oldest, treating the first as already run, until no
        /// tests remain or the changes run out. Results are appended to buildAnalysisResults, and
        /// that same list is returned. Example: a test failing the same way at C3 and C2 but
        /// passing at C1 is reported against C2 as TestFailedWithMultipleChanges.
        /// </summary>
        public IList<IBuildAnalysisResult> AnalyzeTestsPerChange(IList<ITrxEntity> failedTestResults, string solutionRoot, string[] snapshotDependencyIds, string binariesRoot,  IList<Change> orderedChanges, List<IBuildAnalysisResult> buildAnalysisResults)
        {
            var enumerator = orderedChanges.Skip(1).GetEnumerator();

            // keep the original test name so we can populate the exception text from the original test failure
            var originalTestResults = failedTestResults;
            var previousChange = orderedChanges.First();
            var potentialChange = previousChange;
            while (failedTestResults.Any() && enumerator.MoveNext())
            {
                var currentChange = enumerator.Current;
                // Tests missing by name from the rerun results count as passed.
                var tempTestResult = RunTestsForChange(failedTestResults, solutionRoot, snapshotDependencyIds, binariesRoot, currentChange);

                // tests that passed in the current change.
                var testsThatPassedInTheCurrentChange = failedTestResults.Except(tempTestResult, new TrxResultByTestNameComparer()).ToList();

                // tests that still fail with the same message stay in the analysis.
                var testsThatStillFail = failedTestResults.Intersect(tempTestResult, new TrxResultByMessageComparer()).ToList();

                // tests that fail in the current change with a different failure.
                var testsThatFailedButWithDifferentFailure = tempTestResult.Except(testsThatStillFail).ToList();

                var testsThatFailedDifferentlyResults = testsThatFailedButWithDifferentFailure.Select(t => 
                    CreateBuildAnalysisResultForUnstableTests(t, solutionRoot, GetOriginalTestResult(originalTestResults, t))).ToList();
                buildAnalysisResults.AddRange(testsThatFailedDifferentlyResults);

                // Passing tests are reported against previousChange, the newer neighbour and the
                // oldest change where they still failed.
                var testsThatPassedResults = CreateBuildAnalysisResults(testsThatPassedInTheCurrentChange, previousChange, BuildAnalysisResultReason.TestFailedWithMultipleChanges, originalTestResults);
                buildAnalysisResults.AddRange(testsThatPassedResults);

                // continue with the tests that still fail on the next change version.
                failedTestResults = testsThatStillFail.ToList();
                previousChange = currentChange;
                potentialChange = previousChange;

                m_Logger.Info("Changeset {0} run results: {1} failed tests with same error", currentChange.Id, failedTestResults.Count);
            }

            // Tests failing at every change run are reported against the oldest change run.
            if (failedTestResults.Any())
            {
                // tests still failing after rerunning them several times. no other option the blame the previous change (last change that passed the test)
                var testsThatStillFailAfterRerun = CreateBuildAnalysisResults(failedTestResults, potentialChange,
                    BuildAnalysisResultReason.PreviouslyFailedTests, originalTestResults);
                buildAnalysisResults.AddRange(testsThatStillFailAfterRerun);
            }

            return buildAnalysisResults;
        }

        /// <summary>
        /// Matches on TestName only. The first match wins, and null is returned when there is none.
        /// </summary>
        private static ITrxEntity GetOriginalTestResult(IList<ITrxEntity> originalTestResults, ITrxEntity t)
        {
            return originalTestResults.FirstOrDefault(r => r.TestName == t.TestName);
        }

        /// <summary>
        /// Uses the first ownership found. When there is none, the owner is "build.owner" with an
        /// empty changeset and comment.
        /// </summary>
        private  IBuildAnalysisResult CreateBuildAnalysisResultForUnstableTests(ITrxEntity currentTrxEntity, string solutionRoot,
            ITrxEntity originalTrxEntity)
        {
            IList<ICodeOwnership> codeOwner = m_CodeOwnerFinder.FindCodeOwner(solutionRoot,
                    currentTrxEntity.ClassName, currentTrxEntity.TestName);
                
            if (codeOwner.Any())
                {
                    ICodeOwnership codeOwnership = codeOwner.First();
                    return new BuildAnalysisResult(currentTrxEntity.TestName, currentTrxEntity.Message,
                        currentTrxEntity.StackTrace,codeOwnership.Owner, codeOwnership.ChangesetId.ToString(),
                        codeOwnership.Comment, BuildAnalysisResultReason.UnstableTest, currentTrxEntity.FullClassName,
                        currentTrxEntity.StdOut, originalTrxEntity, currentTrxEntity);
                }
                else
                {
                    return new BuildAnalysisResult(currentTrxEntity.TestName, currentTrxEntity.Message,
                        currentTrxEntity.StackTrace,  "build.owner", string.Empty,
                        string.Empty, BuildAnalysisResultReason.UnstableTest, currentTrxEntity.FullClassName,
                        currentTrxEntity.StdOut, originalTrxEntity, currentTrxEntity);
                }
        }

        private List<IBuildAnalysisResult> CreateBuildAnalysisResults(IList<ITrxEntity> failedTestResults,
            Change change, BuildAnalysisResultReason buildAnalysisResultReason, IList<ITrxEntity> originalTrxResults)
        {
            return failedTestResults.Select(t => m_BuildAnalysisResultFactory.CreateBuildAnalysisResult(t, change,
                buildAnalysisResultReason, GetOriginalTestResult(originalTrxResults, t))).ToList();
        }
    }
}
