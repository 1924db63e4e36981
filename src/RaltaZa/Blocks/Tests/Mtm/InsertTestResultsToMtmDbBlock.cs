/*
 * Lists the .trx result files in a results folder and passes them, together with the version, root
 * path and fail flag, to the injected importer. The block itself only logs the scan and gathers
 * file paths.
 */
using System;
using System.IO.Abstractions;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Tests.Mtm
{
    public class InsertTestResultsToMtmDbBlock : IInsertTestResultsToMtmDbBlock
    {
        private readonly IFileSystem m_FileSystem;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ITestResultFilesImporterToMtm m_TestResultFilesImporterToMtm;

        public InsertTestResultsToMtmDbBlock(IRaltaZaLogger logger, ITestResultFilesImporterToMtm testResultFilesImporterToMtm, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_TestResultFilesImporterToMtm = testResultFilesImporterToMtm;
            m_FileSystem = fileSystem;
        }

        public void InsertResults(Version version, string testsResultsPath, string tfsRoot, bool failOnError)
        {
            m_Logger.Info(string.Format("Scanning {0} ...", testsResultsPath));
            // GetFiles with a pattern and no search option looks only in the top folder, not in
            // subfolders. An empty folder yields an empty array, which is still passed on.
            var trxFiles = m_FileSystem.Directory.GetFiles(testsResultsPath, "*.trx");
            m_TestResultFilesImporterToMtm.ImportTestResultsFilesToMtm(version, tfsRoot, failOnError, trxFiles);
        }
    }
}
