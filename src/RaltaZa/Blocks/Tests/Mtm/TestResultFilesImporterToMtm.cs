/*
 * Stores TRX test result files in a results database through IMtmResultsStorage, compressing each
 * file first. ImportTestResultsFilesToMtm handles the files one by one and tags each with the
 * version, tfsRoot, a name, and the machine and user names; the TeamCity context created once in
 * the constructor decides how entries are named.
 */
using System;
using System.Linq;
using System.IO.Abstractions;
using System.IO;
using ValraLor.Infrastructure.Common.Serialization;
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.Helpers;
using FluentTc;
using RaltaZa.Helpers.TeamCity;

namespace RaltaZa.Blocks.Tests.Mtm
{
    public class TestResultFilesImporterToMtm : ITestResultFilesImporterToMtm
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IMtmResultsStorage m_MtmResultsStorage;
        private readonly IFileSystem m_FileSystem;
        private readonly ILocalTc m_LocalTc;

        public TestResultFilesImporterToMtm(IMtmResultsStorage mtmResultsStorage, IRaltaZaLogger logger, IFileSystem fileSystem, ITeamCityLocalTcFactory teamCityLocalTcFactory)
        {
            m_MtmResultsStorage = mtmResultsStorage;
            m_Logger = logger;
            m_FileSystem = fileSystem;
            m_LocalTc = teamCityLocalTcFactory.CreateLocalTc();
        }

        public void ImportTestResultsFilesToMtm(Version version, string tfsRoot, bool failOnError, string[] trxFiles)
        {
            // A missing version is stored as 9.9.9.
            if (version == null)
                version = new Version(9, 9, 9);
            int counter = 1;
            m_Logger.Info("trxFiles: {0}", string.Join("; ", trxFiles));
            foreach (var trxFile in trxFiles)
            {
                try
                {
                    // The size is read through m_FileSystem only for the log message; the contents
                    // are then opened with System.IO.File directly.
                    var fileInfo = m_FileSystem.FileInfo.FromFileName(trxFile);
                    m_Logger.Info("Inserting '{0}' ({1} bytes) to database ...", trxFile, fileInfo.Length);

                    using (var file = File.OpenRead(trxFile))
                    using (var compressedStream = new CompressionService().CompressReadStream(file))
                    {
                        var compressedData = CompressionService.ReadFully(compressedStream);
                        
                        // Without a TeamCity build type id the entry uses the file name; otherwise
                        // it is the id with a running number, e.g. id Bt1 and three files give
                        // Bt1_1, Bt1_2 and Bt1_3. The number is taken before the insert, so a
                        // failed insert still uses one up.
                        var name = string.IsNullOrEmpty(m_LocalTc.TeamcityBuildTypeId) ? Path.GetFileName(trxFile) : m_LocalTc.TeamcityBuildTypeId + "_" + counter++;
                        m_MtmResultsStorage.InsertTrx(version, tfsRoot, name, compressedData, Environment.MachineName, Environment.UserName);
                    }
                }
                catch (Exception exception)
                {
                    // With failOnError false a failed file is logged and the next one is tried;
                    // with true the first failure ends the import with RaltaZaFailedException.
                    m_Logger.Error("Insert to MTM database failed: {0}", exception);
                    if (failOnError)
                        throw new RaltaZaFailedException("Insert to MTM database failed");
                }
            }
        }

    }
}
