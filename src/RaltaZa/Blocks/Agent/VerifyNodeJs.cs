/*
 * Checks that Node.js is installed at the standard Program Files path and is at least version
 * 5.2.0. The inherited file-existence check runs first. Then node.exe is launched with -v, and
 * both its exit code and its printed version are tested.
 */
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;
using System;

namespace RaltaZa.Blocks.Agent
{
    public class VerifyNodeJs : VerifyApplicationExistsByFile, IVerifyNodeJs
    {
        private const string NodejsExePath = @"C:\Program Files\nodejs\node.exe";
        public const string AppName = "NodeJs";
        private readonly IRaltaZaLogger m_Logger;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;
        private readonly Version m_NodeMinimumVersion = new Version("5.2.0");

        public VerifyNodeJs(IFileSystem fileSystem, IRaltaZaLogger logger, IProcessRunnerHelper processRunnerHelper) 
            : base(fileSystem, logger,AppName, NodejsExePath)
        {
            m_Logger = logger;
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        public override void Verify()
        {
            base.Verify();

            var result = m_ProcessRunnerHelper.Run(NodejsExePath, "-v", null, 0, false, true);
            // A non-zero exit code is reported as not installed, even though the file was found.
            if (result.ExitCode != 0) throw new RaltaZaFailedException(string.Format("{0} not installed",AppName));
            
            var nodeVersionString = result.Output;
            if (!CheckVersion(nodeVersionString)) throw new RaltaZaFailedException(string.Format("{0} installed with version: {1}, must be at least v{2}", AppName, nodeVersionString, m_NodeMinimumVersion));
        }

        private bool CheckVersion(string nodeVersionString)
        {
            m_Logger.Info("nodeVersionString: {0}", nodeVersionString);
            // The first character is dropped, so v5.2.0 becomes 5.2.0, which equals the minimum
            // and passes, while v4.9.1 fails. Text that is not a dotted number makes the Version
            // constructor throw instead of returning false.
            var versionString = nodeVersionString.Substring(1);
            var version = new Version(versionString);
            return (m_NodeMinimumVersion <= version);
        }
    }
}
