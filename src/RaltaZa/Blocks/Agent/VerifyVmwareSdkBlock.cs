using System;
using RaltaZa.Blocks.VmWare;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    public class VerifyVmwareSdkBlock : IVerifyVmwareSdkBlock
    {
        private const string FailedToConnectToHostOrProxyErrorText = "Failed to connect to host or proxy";
        private readonly IConnectVmBlock m_ConnectVmBlock;
        private readonly IRaltaZaLogger m_Logger;

        public VerifyVmwareSdkBlock(IRaltaZaLogger logger, IConnectVmBlock connectVmBlock)
        {
            m_Logger = logger;
            m_ConnectVmBlock = connectVmBlock;
        }

        public void Verify()
        {
            try
            {
                // The dummy host and credentials make the connect fail every time; the kind of
                // failure is what gets checked.
                m_ConnectVmBlock.ConnectVm("0.0.0.0", "DummyUsername", "DummyPassword", "DummayFilename");
            }
            catch (Exception e)
            {
                // The inner message is preferred because the connect call may wrap the original
                // error.
                var actualErrorText = e.InnerException != null ? e.InnerException.Message : e.Message;
                // This is an exact, case-sensitive match, so any change to that message wording
                // makes the check fail.
                var isExpectedError = actualErrorText == FailedToConnectToHostOrProxyErrorText;

                // The expected behavior is to fail with connection problem
                // Any other failure indicates that VMWare SDK is not installed
                // This code relies on QsSeleniumLib content and might harm agent
                // automation if changed (AS AN AGENT YOU ARE NOT FULLY RESPONSIBLE
                // FOR THE HEALTH STATUS, BUT STILL ...)
                if (isExpectedError) return;

                m_Logger.ErrorFormat("VMWare SDK not installed. Expected error was '{0}', but got '{1}'",
                    FailedToConnectToHostOrProxyErrorText,
                    actualErrorText);

                // The full exception, including its stack, is logged to help tell a missing SDK
                // from other failures.
                m_Logger.Warn(e.ToString());
                throw new RaltaZaFailedException("VMWare SDK not installed");
            }
        }
    }
}
