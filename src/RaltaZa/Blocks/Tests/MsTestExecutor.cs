/*
 * Runs test assemblies one at a time through an external MSTest console process, or through a
 * memory profiler console when requested, and returns one result per run. ClearResultsPath empties
 * the results folder. Both Execute overloads resolve each assembly against the build's binaries
 * root and hand it to RunTestAssembly. RunTestAssembly builds a unique .trx name, starts the
 * process, waits for it and passes the results file to the results processor. The catalog-based
 * overload also copies each configuration file into the binaries root and runs the assembly once
 * per configuration. Output lines stream through msTestThread_OnProcessOutput to the log and
 * become TeamCity pass or fail messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RaltaZa.Blocks.Cleanups;
using RaltaZa.Blocks.Tests.Domain;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.FileSystem;
using ValraLor.Infrastructure.Common.Helpers;
using ValraLor.Infrastructure.Common.Threading;

namespace RaltaZa.Blocks.Tests
{
    /// <summary>
    /// Run Tests using VS Shell
    /// </summary>
    public class MsTestExecutor : IMsTestExecutor
    {
        /// <summary>
        /// Resolved once, when the type is first used, from the application directory plus the
        /// configured relative MSTest path. RunTestAssembly checks that it exists before every run.
        /// </summary>
        private static readonly string MsTestPath = Path.Combine(PathHelper.GetApplicationDirectory(), RaltaZaAppSettings.Instance.MsTestPath.Value);
        private const string NetMemoryProfilerPath = @"C:\Program Files\SciTech\NetMemProfiler3\NetMemProfilerConsole.exe";
        private readonly IBuildInfo m_BuildInfo;
        private readonly IMsTestArgumentsBuilder m_MsTestArgumentsBuilder;
        /// <summary>
        /// Used only when no changeset number can be read from either DLL, so the .trx name still
        /// gets a numeric part.
        /// </summary>
        private readonly Random m_Random = new Random();
        private readonly ITestConfigurationsRepository m_ConfigurationsRepository;
        private readonly IDeleteFolderBlock m_DeleteFolderBlock;
        private readonly IKillTorlatoProcessesBlock m_KillTorlatoProcessesBlock;
        private readonly IVersionHelper m_VersionHelper;        
        private readonly ITestResultsFileProcessor m_TestResultsFileProcessor;
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;
        private readonly ITeamCityInteractLogger m_TeamCityLogger;
        private readonly IFileDeleter m_FileDeleter;

        public MsTestExecutor(IBuildInfo buildInfo, IRaltaZaLogger logger, ITeamCityInteractLogger teamCityLogger, IFileSystem fileSystem, IMsTestArgumentsBuilder msTestArgumentsBuilder, ITestConfigurationsRepository configurationsRepository, IDeleteFolderBlock deleteFolderBlock, IKillTorlatoProcessesBlock killTorlatoProcessesBlock, IVersionHelper versionHelper, ITestResultsFileProcessor testResultsFileProcessor, IFileDeleter fileDeleter)
        {
            m_BuildInfo = buildInfo;            
            m_TestResultsFileProcessor = testResultsFileProcessor;
            m_FileDeleter = fileDeleter;
            m_MsTestArgumentsBuilder = msTestArgumentsBuilder;
            m_ConfigurationsRepository = configurationsRepository;
            m_DeleteFolderBlock = deleteFolderBlock;
            m_KillTorlatoProcessesBlock = killTorlatoProcessesBlock;
            m_VersionHelper = versionHelper;
            m_Logger = logger;
            m_FileSystem = fileSystem;
            m_TeamCityLogger = teamCityLogger;
        }
        /// <summary>
        /// Kills processes through the kill block, deletes the results folder and recreates it
        /// empty, so later runs have a folder to write their .trx and log files into.
        /// </summary>
        public void ClearResultsPath(string testsResultsPath)
        {
            m_KillTorlatoProcessesBlock.Kill();

            // Clear old tests results
            m_Logger.Info("Clearing previous tests results. Folder: {0}", testsResultsPath);
            m_DeleteFolderBlock.Delete(testsResultsPath);
            Directory.CreateDirectory(testsResultsPath);
        }

        /// <summary>
        /// Runs every assembly once per configuration found in its configuration catalog, or once
        /// with no configuration when the assembly has no catalog. Results come back in assembly
        /// order, then configuration order.
        /// </summary>
        public IList<IAssemblyTestResult> Execute(IEnumerable<ITestAssemblyInfo> testAssemblyInfos, 
            string testsResultsPath, string trxName, bool ignoreMissingResultsFile, string testCategory = null,
            string configurationName = null, string[] testMethods = null, bool useMemoryProfiler = false, 
            Dictionary<string, string> environmentVariables = null)
        {
            m_Logger.Info("MSTest.exe: {0}, Results Path: {1}", m_BuildInfo.BinariesRoot, testsResultsPath);

            var result = new List<IAssemblyTestResult>();

            foreach (var testAssemblyInfo in testAssemblyInfos)
            {
                // PrepareConfigurations is a lazy iterator, so each configuration file is copied
                // into the binaries root just before its own test run, not all up front. A catalog
                // for which the repository returns null or an empty set yields nothing, and that
                // assembly is skipped without adding a result.
                var configurations = PrepareConfigurations(testAssemblyInfo.ConfigurationCatalogPath, configurationName);                

                foreach (var configuration in configurations)
                {
                    var testAssemblyPath = Path.Combine(m_BuildInfo.BinariesRoot, testAssemblyInfo.Path);

                    result.Add(RunTestAssembly(testAssemblyPath, trxName, useMemoryProfiler, testMethods, testsResultsPath, 
                        testCategory, ignoreMissingResultsFile, configuration, environmentVariables));
                }
            }

            return result;
        }

        /// <summary>
        /// Runs every assembly exactly once with the same configurationName and optional
        /// testSettings. It reads no configuration catalog and copies no files, and returns one
        /// result per assembly in input order.
        /// </summary>
        public IList<IAssemblyTestResult> Execute(IEnumerable<string> testAssemblies,
            string testsResultsPath, string trxName, bool ignoreMissingResultsFile, string testCategory = null,
            string configurationName = null, string[] testMethods = null, bool useMemoryProfiler = false,
            Dictionary<string, string> environmentVariables = null, string testSettings = null)
        {
            m_Logger.Info("MSTest.exe: {0}, Results Path: {1}", m_BuildInfo.BinariesRoot, testsResultsPath);

            var result = new List<IAssemblyTestResult>();

            foreach (var testAssembly in testAssemblies)
            {
                var testAssemblyPath = Path.Combine(m_BuildInfo.BinariesRoot, testAssembly);

                result.Add(RunTestAssembly(testAssemblyPath, trxName, useMemoryProfiler, testMethods, testsResultsPath,
                   testCategory, ignoreMissingResultsFile, configurationName, environmentVariables, testSettings));
            }

            return result;
        }

        /// <summary>
        /// Yields a single null when there is no catalog path, so the caller still makes one run
        /// with no configuration. Otherwise it yields the repository's configuration names. Before
        /// each name it copies that configuration file from the catalog's folder into the binaries
        /// root, replacing any earlier copy and clearing its read-only flag.
        /// </summary>
        private IEnumerable<string> PrepareConfigurations(string configurationCatalog, string configurationName)
        {   
            if (!string.IsNullOrEmpty(configurationCatalog))
            {
                var configurations = m_ConfigurationsRepository.GetTestConfigurations(configurationCatalog, configurationName);

                if (configurations == null)
                {
                    m_Logger.Info("Catalog {0} contains no configurations!", configurationCatalog);
                }
                else
                {
                    var configurationCatalogDirectory = Path.GetDirectoryName(configurationCatalog);
                    m_Logger.Info("Preparing configurations: {0} Which include: {1}", configurationCatalog,
                        string.Join(",", configurations.Select(x => x.Name)));
                    foreach (var configuration in configurations)
                    {
                        var configurationFilePath = Path.Combine(configurationCatalogDirectory, configuration.Filename);
                        // Only the file name is kept, so configuration files with the same name
                        // from different catalogs land on the same path in the binaries root.
                        var destinationConfigurationFilePath = Path.Combine(m_BuildInfo.BinariesRoot, Path.GetFileName(configurationFilePath));                        
                        if (m_FileSystem.FileExists(destinationConfigurationFilePath))
                            m_FileSystem.DeleteFile(destinationConfigurationFilePath, false);
                        
                        m_Logger.Info("Copying configuration {0} from {1} to {2}", configuration.Name, configurationFilePath, destinationConfigurationFilePath);

                        m_FileSystem.CopyFile(configurationFilePath, destinationConfigurationFilePath);
                        m_FileSystem.RemoveFileAttribute(destinationConfigurationFilePath, FileAttributes.ReadOnly);

                        yield return configuration.Name;
                    }
                }
            }
            else
            {
                yield return null;
            }
        }

        /// <summary>
        /// Handles each line of process output, and every line is logged. A line with "Failed"
        /// followed by four spaces becomes a TeamCity failure; any other line may become a TeamCity
        /// pass depending on verbosity.
        /// </summary>
        private void msTestThread_OnProcessOutput(string text)
        {
            m_Logger.Info(text);
            if (text.Contains("Failed    "))
            {
                m_TeamCityLogger.TestFailed(text.Replace("Failed", "").Trim());                
            }

            else
            {
                var skipResult = text.Contains("Results    ") || text.Contains("-------    ") || text.Contains("Passed    ");
                // Min never reports passes. Normal drops the summary, separator and four-space
                // "Passed" lines. Max lets every line through. Any other verbosity value throws
                // from inside this output handler.
                switch (m_BuildInfo.Verbosity)
                {
                    case BuildVerbosity.Min:
                        return;

                    case BuildVerbosity.Normal:
                        // Skip information during regular builds
                        if (skipResult)
                            return;
                        break;
                    case BuildVerbosity.Max:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Matches "Passed" with one space. At Normal verbosity only lines not already
                // dropped as "Passed" plus four spaces reach TestPass; at Max both forms do.
                if (text.Contains("Passed "))
                {
                    m_TeamCityLogger.TestPass(text.Replace("Passed", "").Trim());
                }
            }
        }

        /// <summary>
        /// Runs one assembly and returns its result. Throws ArgumentException if the assembly, the
        /// MSTest executable or, when requested, the profiler executable is missing. The assembly
        /// check comes before the old .trx file is deleted; the executable checks come after.
        /// </summary>
        private IAssemblyTestResult RunTestAssembly(string testAssemblyPath, string trxName, bool useMemoryProfiler,
            string[] testMethods, string testsResultsPath, string testCategory, bool ignoreMissingResultsFile, string configuration = null, 
            Dictionary<string, string> environmentVariables = null, string testSettings = null)
        {
            if (!m_FileSystem.FileExists(testAssemblyPath)) 
                throw new ArgumentException(string.Format("Test file '{0}' not found", testAssemblyPath));

            // With no name given, the assembly file name is used and any configuration is
            // appended. For example, "Foo.Tests.dll" with configuration "Chrome" gives
            // "Foo.Tests_Chrome".
            if (string.IsNullOrEmpty(trxName))
                trxName = Path.GetFileNameWithoutExtension(testAssemblyPath);

            if (configuration != null)
                trxName = trxName + "_" + configuration;
            
            // A changeset number of zero means none could be read. The infrastructure DLL next to
            // the test assembly is tried next, and a random number is the last resort.
            var changesetNumber = m_VersionHelper.ReadChangesetNumberFromDll(testAssemblyPath, false);
            if (changesetNumber == 0)
            {
                changesetNumber =
                    m_VersionHelper.ReadChangesetNumberFromDll(
                        Path.Combine(Path.GetDirectoryName(testAssemblyPath), "ValraLor.Infrastructure.Common.dll"),
                        false);
                if (changesetNumber == 0)
                {
                    changesetNumber = m_Random.Next();
                }
            }

            // A 12-hour timestamp with an AM/PM marker is appended. With changeset 1234,
            // "Foo.Tests_Chrome" becomes "Foo.Tests_Chrome_1234_" followed by the timestamp, which
            // gives each run its own .trx and log file names.
            trxName = trxName + "_" + changesetNumber + "_" + string.Format("{0:yyyy-MM-dd_hh-mm-ss-tt}", DateTime.Now);
            
            var testResultsFilePath = Path.Combine(testsResultsPath, trxName + ".trx");
            // Any file already at this path is removed, so the results processor does not read a
            // .trx left by an earlier run.
            m_FileDeleter.DeleteFile(testResultsFilePath);
            var testOutputPath = Path.Combine(testsResultsPath, "MSTest " + trxName + " Log.txt");

            if (!m_FileSystem.FileExists(MsTestPath)) 
                throw new ArgumentException(string.Format("MS Test executable '{0}' was not found", MsTestPath));
            
            if (useMemoryProfiler)
            {   
                if (!m_FileSystem.FileExists(NetMemoryProfilerPath)) 
                    throw new ArgumentException(string.Format("NetMemoryProfiler executable '{0}' was not found", NetMemoryProfilerPath));
            }

            // With the profiler, the profiler console is started instead of MSTest, and the
            // arguments builder is told so through useMemoryProfiler.
            var executable = useMemoryProfiler ? NetMemoryProfilerPath : MsTestPath;

            var msTestThread = new RunProcessThread(executable, true);
            msTestThread.OnProcessOutput += msTestThread_OnProcessOutput;

            msTestThread.StartInfo.Arguments = m_MsTestArgumentsBuilder.BuildMsTestArguments(testAssemblyPath, testResultsFilePath, useMemoryProfiler, testMethods, testCategory, testSettings);            
            m_Logger.Info("Running: " + executable + " " + msTestThread.StartInfo.Arguments);
            
            msTestThread.StartInfo.OutputFilename = testOutputPath;
            // The binaries root and the configuration name (null when there is none) are always
            // set. Caller-supplied variables are applied afterwards and win on the same key.
            msTestThread.StartInfo.EnvironemtVariables["BuildServerBinPathForUnitTests"] = m_BuildInfo.BinariesRoot;
            msTestThread.StartInfo.EnvironemtVariables["BrowserType"] = configuration;

            // Envivorment variables may include information required to work  with testing cloud (for example for the CTS portal)
            if (!CollectionHelper.IsNullOrEmpty(environmentVariables))
            {
                foreach (var environmentVariable in environmentVariables)
                {
                    msTestThread.StartInfo.EnvironemtVariables[environmentVariable.Key] = environmentVariable.Value;
                }
            }
            
            msTestThread.Start();
            // Join blocks until the process thread finishes, so ExitCode and ProcessOutput are
            // complete when they are read below.
            msTestThread.Join();

            // Pass or fail comes only from the exit code. The "No tests to execute." text lets the
            // results processor treat an empty run separately.
            var passed = msTestThread.ExitCode == 0;

            var noTestsFoundToExecute = msTestThread.ProcessOutput.Contains("No tests to execute.");
            m_TestResultsFileProcessor.ProcessResultsFile(testAssemblyPath, configuration, testResultsFilePath, passed, noTestsFoundToExecute, ignoreMissingResultsFile);            
            
            return new AssemblyTestResult(testAssemblyPath, passed, testResultsFilePath, testOutputPath,
                                          msTestThread.ProcessOutput, msTestThread.ProcessError, msTestThread.ExitCode);
        }


    }
}
