/*
 * Reproduces a build locally and returns only the tests that still fail there. The steps run in a
 * fixed order: stop leftover processes, fetch source at the given changeset, and download the
 * binaries of each snapshot dependency. Then it recreates an empty results folder under the
 * solution root and re-runs the given tests through the repeatable executer. Cleaning the results
 * folder before the run means parsing sees only files produced by this run.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using RaltaZa.Blocks.Cleanups;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamFoundation;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class TestsExecuterForChange : ITestsExecuterForChange
    {
        private readonly ITeamFoundationGetSpecificVersion m_FoundationGetSpecificVersion;
        private readonly IKillTorlatoProcessesBlock m_KillQualiProcessesBlock;
        private readonly IAnalyzerLogger m_Logger;
        private readonly IFileSystem m_FileSystem;
        private readonly ITeamCityArtifactsDownloader m_TeamCityArtifactsDownloader;
        private readonly ITestRepeatableExecuter m_TestRepeatableExecuter;

        public TestsExecuterForChange(ITeamCityArtifactsDownloader teamCityArtifactsDownloader,
            ITestRepeatableExecuter testRepeatableExecuter,
            ITeamFoundationGetSpecificVersion foundationGetSpecificVersion,
            IKillTorlatoProcessesBlock killQualiProcessesBlock, 
            IAnalyzerLogger logger, 
            IFileSystem fileSystem)
        {
            m_TeamCityArtifactsDownloader = teamCityArtifactsDownloader;
            m_TestRepeatableExecuter = testRepeatableExecuter;
            m_FoundationGetSpecificVersion = foundationGetSpecificVersion;
            m_KillQualiProcessesBlock = killQualiProcessesBlock;
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public IList<ITrxEntity> RunTestsForChange(IList<ITrxEntity> testResults, string solutionRoot, string[] snapshotDependencyIds, string binariesRoot, string buildNumber)
        {
            // Runs first, before the source and binaries under solutionRoot and binariesRoot are
            // replaced.
            m_KillQualiProcessesBlock.Kill();
            m_Logger.Info("Getting specific source control version for changeset {0} ...", buildNumber);
            
            m_FoundationGetSpecificVersion.GetSpecificVersion(solutionRoot, buildNumber, false);

            // Every dependency id downloads its "Binaries.zip" into the same binariesRoot, in the
            // order given. An empty array downloads nothing.
            foreach (var snapshotDependencyId in snapshotDependencyIds)
            {
                m_Logger.Info("Downloading artifacts for build {0} ...", buildNumber);
                m_TeamCityArtifactsDownloader.DownloadBuildArtifacts(snapshotDependencyId, buildNumber, binariesRoot, "Binaries.zip");
            }

            m_Logger.Info("Running tests ...", buildNumber);
            var testsResultsPath = m_FileSystem.Path.Combine(solutionRoot, "AnalyzerTestResults");
            // The folder is deleted recursively, so results from an earlier run are removed before
            // tests write new ones.
            if (m_FileSystem.Directory.Exists(testsResultsPath))
            {
                try
                {
                    m_FileSystem.Directory.Delete(testsResultsPath, true);
                }
                catch (Exception e)
                {
                    // ReSharper disable once EmptyGeneralCatchClause
                    try
                    {
                        var files = m_FileSystem.Directory.GetFiles(testsResultsPath);
                        if (files.Any()) m_Logger.Error($"Error deleting {testsResultsPath}. Files: {string.Join(", ", files)}", e);
                    }
                    catch { }
                }
            }

            // CreateDirectory succeeds whether or not the delete above worked, so the run proceeds
            // on a possibly non-empty folder.
            m_FileSystem.Directory.CreateDirectory(testsResultsPath);
            // Passed results are discarded; only entities whose IsFailed is true are returned.
            var result = m_TestRepeatableExecuter.RunTests(testResults, testsResultsPath)
                                                 .Where(t => t.IsFailed())
                                                 .ToList();

            return result;
        }
    }
}
