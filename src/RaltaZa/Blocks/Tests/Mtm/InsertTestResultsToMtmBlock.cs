/*
 * Moves stored TRX test results into MTM one TFS root at a time, then appends per-branch report
 * files listing missing and duplicate test locations. The public InsertResults first purges empty
 * records, then walks every root returned by storage. For each root the private overload deletes
 * old results, parses each stored TRX blob, and sends every outcome to an MtmServiceManager
 * created for that branch. It deletes each TRX record after its results are applied. One
 * MtmUpdateReport collects problems across all TRX files of a branch and is written once at the
 * end of that branch.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using Polly;
using RaltaZa.Helpers.MsTest;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Logging;
using Environment = System.Environment;

namespace RaltaZa.Blocks.Tests.Mtm
{
    public class InsertTestResultsToMtmBlock : IInsertTestResultsToMtmBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IMtmResultsStorage m_MtmResultsStorage;
        private readonly ITrxFileParser m_TrxFileParser;

        public InsertTestResultsToMtmBlock(IRaltaZaLogger logger, IMtmResultsStorage mtmResultsStorage, ITrxFileParser trxFileParser)
        {
            m_Logger = logger;
            m_MtmResultsStorage = mtmResultsStorage;
            m_TrxFileParser = trxFileParser;
        }

        /// <summary>
        /// mtmResultsFolder only receives the report files. The progress text pairs the branch name
        /// with the one-based position, so the second of five roots shows "(2/5)" and is used only
        /// in log lines.
        /// </summary>
        public void InsertResults(string mtmResultsFolder)
        {
            m_Logger.Info("Deleting the empty records...");
            m_MtmResultsStorage.DeleteEmptyTrxRecords();

            m_Logger.Info("Inserting results to MTM ...");
            string[] tfsRoots = m_MtmResultsStorage.GetAllTfsRoots();

            for (int i = 0; i < tfsRoots.Length; i++)
            {
                string tfsRoot = tfsRoots[i];
                string branchProgress = string.Format("{0} ({1}/{2})", BranchHelper.GetBranchName(tfsRoot), i + 1, tfsRoots.Length);
                InsertResults(tfsRoot, branchProgress, mtmResultsFolder);
            }

            m_Logger.Info("Insert results to MTM ended.");
        }

        /// <summary>
        /// Any exception whose message contains "Test Plan with name" is logged and swallowed, so
        /// the caller moves on to the next root. Any other exception is logged and rethrown, which
        /// stops the remaining roots.
        /// </summary>
        private void InsertResults(string tfsRoot, string branchProgress, string mtmResultsFolder)
        {
            int deletedCount = m_MtmResultsStorage.DeleteOldResults(tfsRoot);
            if (deletedCount > 0)
                m_Logger.Info("Deleted {0} old results", deletedCount);

            IEnumerable<MtmTrxData> tfsRootTrxDatas = m_MtmResultsStorage.GetAllTrx(tfsRoot);

            string branchName = BranchHelper.GetBranchName(tfsRoot);

            var report = new MtmUpdateReport();

            try
            {
                m_Logger.Info("Building MTM cache ...");
                // One manager serves every TRX of this root and fills the shared report.
                var mtmServiceManager = new MtmServiceManager(branchName, m_Logger);

                // The count comes from a separate query and appears only in progress logs, so it
                // is not tied to how many items the enumeration yields.
                int count = m_MtmResultsStorage.CountTrx(tfsRoot);
                int current = 0;
                foreach (MtmTrxData data in tfsRootTrxDatas)
                {
                    current++;
                    m_Logger.Info("Scanning {0} [{1}/{2}]", data.BuildConfigurationId, current, count);
                    IList<ITrxEntity> results;
                    // ToArray forces the whole parse while the memory stream is still open, before
                    // it is disposed.
                    using (var stream = new MemoryStream(data.Data))
                        results = m_TrxFileParser.Parse(stream).ToArray();

                    for (int i = 0; i < results.Count; i++)
                    {
                        ITrxEntity model = results[i];
                        m_Logger.Info("[branch: {0}, trx: {1}/{2}, result: {3}/{4}]: '{5}'", branchProgress, current, count, i + 1, results.Count, model.TestLocation());
                        mtmServiceManager.UpdateMtm(model.TestLocation(), model.TestOutcome, report);
                    }

                    // The record is deleted only after all of its results went to MTM, so a
                    // failure while updating leaves it in storage. On SqlException the delete is
                    // retried three more times after the first try, four attempts in all. If every
                    // attempt fails, or another exception occurs, it is logged and rethrown to the
                    // outer handler.
                    try
                    {
                        Policy.Handle<SqlException>().Retry(3,
                            (exception, retryCount) =>
                            {
                                m_Logger.Error($"m_MtmResultsStorage.DeleteTrx(data); count: {retryCount}", exception);
                            })
                            .Execute(() =>
                                {
                                    m_Logger.Info("Before deleting trx. Filename: {0}. Version: {1}. TfsRoot: {2}. UpdateDate: {3}", data.BuildConfigurationId, data.Version,
                                        data.TfsRoot, data.UpdateDate);
                                    m_MtmResultsStorage.DeleteTrx(data);
                                }
                            );
                    }
                    catch
                    {
                        m_Logger.Info("Failed deleting trx. Filename: {0}. Version: {1}. TfsRoot: {2}. UpdateDate: {3}", data.BuildConfigurationId, data.Version, data.TfsRoot, data.UpdateDate);
                        throw;
                    }
                }

                WriteReport(report, branchName, mtmResultsFolder);
            }
            catch (Exception ex)
            {
                m_Logger.Info("InsertTestResultsToMtmBlock::InsertResults - error: {0}", ex);

                if (ex.Message.Contains("Test Plan with name"))
                    return;

                m_Logger.Error(
                    string.Format("Debugging error - Source: {0}, Stacktrace: {1}, Message: {2}, Target Site: {3}, Inner Exception: {4}", ex.Source, ex.StackTrace, ex.Message, ex.TargetSite, ex.InnerException))
                    ;
                // This propagates to the public InsertResults, ending the loop over later roots.
                throw ex;
            }
        }


        /// <summary>
        /// Both files are opened with AppendAllText, so output from several branches and runs piles
        /// up in the same two files; the branch name goes only to the log. The missing-locations
        /// file always gets at least a newline, even when the list is empty, while the duplicates
        /// file is touched only when duplicates exist.
        /// </summary>
        private void WriteReport(MtmUpdateReport report, string branchName, string mtmResultsFolder)
        {
            m_Logger.Info("MTM Import Results for branch '{0}':", branchName);

            // get file name for Missing Locations report
            Directory.CreateDirectory(mtmResultsFolder);
            string locationsReportFileName = Path.Combine(mtmResultsFolder, "MissingLocations.txt");
            m_Logger.Info("Missing locations: count: {0}. report: {1}", report.MissingLocations.Count, locationsReportFileName);
            // dump locations
            File.AppendAllText(locationsReportFileName, string.Join(Environment.NewLine, report.MissingLocations) + Environment.NewLine);

            // do the same for duplicated test cases
            string duplicateReportFileName = Path.Combine(mtmResultsFolder, "DuplicateLocations.txt");
            m_Logger.Info("Duplicate locations: count: {0}. report: {1}", report.DuplicatedLocations.Count, duplicateReportFileName);

            var builder = new StringBuilder();
            if (report.DuplicatedLocations.Any())
            {
                // Each location gets a header line, then one line per suite location of every test
                // case sharing it. For example, one case placed in two suites yields two indented
                // lines.
                foreach (var group in report.DuplicatedLocations.GroupBy(x => x.TestLocation))
                {
                    builder.AppendLine("Duplicate location - " + group.Key);
                    foreach (MtmTestCaseInfo mtmTestCaseInfo in group)
                    {
                        foreach (string location in mtmTestCaseInfo.SuiteLocations)
                            builder.AppendLine(string.Format("\tTest case ID: {0}, title: {1}\\{2}",
                                mtmTestCaseInfo.TestCaseId, location, mtmTestCaseInfo.TestCaseTitle));
                    }
                }
                File.AppendAllText(duplicateReportFileName, builder.ToString());
            }
        }
    }
}
