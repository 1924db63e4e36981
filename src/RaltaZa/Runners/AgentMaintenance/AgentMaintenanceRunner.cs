/*
 * Runs nightly-style maintenance on a build agent, then restarts the machine. Execute first runs a
 * verification, reads the agent's role and takes a machine-wide mutex so that only the first
 * instance does the work. It archives old builds and cleans shared test files on Suite agents
 * only, then drops test databases, cleans temporary ASP files, prepares TeamCity and optionally
 * resets the screen resolution on every agent. Before the restart it disables the agent in
 * TeamCity so no build lands on it while it reboots. Any exception sends an alert email with the
 * build link and is then rethrown.
 */
using System;
using System.Linq;
using RaltaZa.Blocks.Agent;
using RaltaZa.Blocks.Agent.ScreenResolution;
using RaltaZa.Blocks.Tests;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using RaltaZa.Runners.AgentPrep;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Runners.AgentMaintenance
{
    public class AgentMaintenanceRunner : IRunner
    {
        private readonly IAgentMaintenanceArgs m_Args;
        private readonly IShutdownComputerBlock m_ShutdownComputerBlock;
        private readonly IGetAgentRolesBlock m_GetAgentRolesBlock;
        private readonly IArchiveOldBuildsBlock m_ArchiveOldBuildsBlock;
        private readonly ICleanTestsDbsBlock m_CleanTestsDbsBlock;
        private readonly ICleanTempAspFilesBlocks m_CleanTempAspFilesBlocks;
        private readonly ICleanTestsFilesBlock m_CleanTestsFilesBlock;
        private readonly IVerifyPowerShell m_VerifyPowerShell;
        private readonly IVerifyPython m_VerifyPython;
        private readonly IVerifyNodeJs m_VerifyNodeJs;
        private readonly IFileSystem m_FileSystem;
        private readonly ITeamFoundationPowerToolsVerifier m_TeamFoundationPowerToolsVerifier;
        private readonly IVerifyWindowsActivation m_VerifyWindowsActivation;
        private readonly IVerifyTypeScript m_VerifyTypeScript;
        private readonly IInfraAlertEmailSender m_InfraAlertEmailSender;
        private readonly IGenerateTeamCityUrl m_GenerateTeamCityUrl;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ITeamCityLocalTcFactory m_TeamCityLocalTcFactory;
        private readonly IRemoteTcFactory m_RemoteTcFactory;
        private readonly ITeamCityAjaxRequest m_TeamCityAjaxRequest;
        private readonly ITeamCitySetupBlock m_TeamCitySetupBlock;
        private readonly IDefaultScreenResolutionSetterBlock m_DefaultScreenResolutionSetterBlock;
        private readonly IVerifyBlock m_VerifyBlock;

        public AgentMaintenanceRunner(IAgentMaintenanceArgs args, IShutdownComputerBlock shutdownComputerBlock,
            IGetAgentRolesBlock getAgentRolesBlock, IArchiveOldBuildsBlock archiveOldBuildsBlock,
            ICleanTestsDbsBlock cleanTestsDbsBlock, ICleanTempAspFilesBlocks cleanTempAspFilesBlocks,
            ICleanTestsFilesBlock cleanTestsFilesBlock, IVerifyPowerShell verifyPowerShell, 
            IFileSystem fileSystem, ITeamFoundationPowerToolsVerifier teamFoundationPowerToolsVerifier,
            IVerifyWindowsActivation verifyWindowsActivation, IVerifyTypeScript verifyTypeScript, 
            IVerifyPython verifyPython, IVerifyNodeJs verifyNodeJs, IInfraAlertEmailSender infraAlertEmailSender,
            IGenerateTeamCityUrl generateTeamCityUrl, IRaltaZaLogger logger, ITeamCityLocalTcFactory teamCityLocalTcFactory,
            IRemoteTcFactory remoteTcFactory, ITeamCityAjaxRequest teamCityAjaxRequest, ITeamCitySetupBlock teamCitySetupBlock, 
            IDefaultScreenResolutionSetterBlock defaultScreenResolutionSetterBlock, IVerifyBlock verifyBlock)
        {
            m_Args = args;
            m_ShutdownComputerBlock = shutdownComputerBlock;
            m_GetAgentRolesBlock = getAgentRolesBlock;
            m_ArchiveOldBuildsBlock = archiveOldBuildsBlock;
            m_CleanTestsDbsBlock = cleanTestsDbsBlock;
            m_CleanTempAspFilesBlocks = cleanTempAspFilesBlocks;
            m_CleanTestsFilesBlock = cleanTestsFilesBlock;
            m_VerifyPowerShell = verifyPowerShell;
            m_FileSystem = fileSystem;
            m_TeamFoundationPowerToolsVerifier = teamFoundationPowerToolsVerifier;
            m_VerifyPython = verifyPython;
            m_VerifyNodeJs = verifyNodeJs;
            m_InfraAlertEmailSender = infraAlertEmailSender;
            m_GenerateTeamCityUrl = generateTeamCityUrl;
            m_Logger = logger;
            m_TeamCityLocalTcFactory = teamCityLocalTcFactory;
            m_RemoteTcFactory = remoteTcFactory;
            m_TeamCityAjaxRequest = teamCityAjaxRequest;
            m_TeamCitySetupBlock = teamCitySetupBlock;
            m_DefaultScreenResolutionSetterBlock = defaultScreenResolutionSetterBlock;
            m_VerifyBlock = verifyBlock;
            m_VerifyWindowsActivation = verifyWindowsActivation;
            m_VerifyTypeScript = verifyTypeScript;
        }

        public void Execute()
        {
            try
            {
                // Runs before the role lookup and the mutex, so a verification failure still
                // reaches the catch blocks below and produces an alert email.
                m_VerifyBlock.Verify(false);

                var role = m_GetAgentRolesBlock.GetRole();
                var mutex = new AgentMachineMutex();
                lock (mutex)
                {
                    // A second concurrent instance returns here without doing any cleanup or
                    // restart and sends no email, since returning is not an exception.
                    if (!mutex.IsFirstMutex)
                    {
                        return;
                    }

                    // Only Suite agents archive builds and prune the shared test files; the steps
                    // after this block run for every role.
                    if (role.Suite)
                    {
                        // The D: drive is archived unconditionally, while the E: and H: drives
                        // below are archived only when their Suites folder exists.
                        m_ArchiveOldBuildsBlock.Archive(@"D:\Builds\Suites", @"\\storage.example\Engineering\Builds\~ForDelete\Suite");

                        if (m_FileSystem.DirectoryExists(@"E:\Builds\Suites"))
                            m_ArchiveOldBuildsBlock.Archive(@"E:\Builds\Suites", @"\\storage.example\Engineering\Builds\~ForDelete\Suite");

                        if (m_FileSystem.DirectoryExists(@"H:\Builds\Suites"))
                            m_ArchiveOldBuildsBlock.Archive(@"H:\Builds\Suites", @"\\storage.example\Engineering\Builds\~ForDelete\Suite");

                        m_ArchiveOldBuildsBlock.Archive(@"D:\Builds\LicenseGenerator", @"\\storage.example\Engineering\Builds\~ForDelete\LicenseGenerator");
                        m_CleanTestsFilesBlock.DeleteOldFiles(@"\\storage.example\Engineering\Builds\Tests");
                    }

                    m_CleanTestsDbsBlock.DropTestDatabases();
                    m_CleanTempAspFilesBlocks.CleanTempFiles();

                    m_TeamCitySetupBlock.Prepare();

                    if (!m_Args.SkipScreenResolution)
                        m_DefaultScreenResolutionSetterBlock.SetDefaultResolution(false);

                    // The same 30-second value sets both the agent's disable window and the
                    // restart delay, which keeps the two in step.
                    var shutdownTimeout = TimeSpan.FromSeconds(30);

                    // Must run before Restart so that TeamCity stops assigning builds before the
                    // machine goes down.
                    DisableAgentBeforeShutdown(shutdownTimeout);
                    m_ShutdownComputerBlock.Restart(shutdownTimeout);
                }
            }
            catch (RaltaZaFailedException exception)
            {
                SendFailureEmail(exception.FailureReason);
                // Rethrowing after the email keeps the run marked as failed for the caller.
                throw;
            }
            catch (Exception exception)
            {
                SendFailureEmail(exception.ToString());
                throw;
            }
        }

        private void DisableAgentBeforeShutdown(TimeSpan shutdownTimeout)
        {
            // Adds one minute of margin to the restart delay and truncates to whole minutes. With
            // the 30-second timeout, 1.5 minutes becomes 1.
            var minutesToDisable = (int)(shutdownTimeout + TimeSpan.FromMinutes(1)).TotalMinutes;
            var agentName = m_TeamCityLocalTcFactory.CreateLocalTc().AgentName;
            // Looks up the local agent's name on the remote server to get its id; First throws
            // InvalidOperationException when no agent matches, which ends in the failure email.
            var agentId = m_RemoteTcFactory.ConnectToRemoteTc()
                .GetAgents(x => x.Name(agentName))
                .First()
                .Id;

            m_Logger.Info("Disabling agent {0} (id {1}) for {2} minutes", agentName, agentId, minutesToDisable);
            m_TeamCityAjaxRequest.DisableAgent(agentId, minutesToDisable, "Agent restarting after maintenance");
        }

        /// <summary>
        /// Builds an HTML body from the TeamCity build link, two line breaks and the error text,
        /// with a subject naming this machine.
        /// </summary>
        private void SendFailureEmail(string error)
        {
            var buildUrl = m_GenerateTeamCityUrl.ToBuild(m_Args.BuildId);
            buildUrl = buildUrl + "<br/><br/>" + error;

            m_InfraAlertEmailSender.SendEmail(
                string.Format("{0} Maintenance Failed", Environment.MachineName),
                buildUrl);
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
