/*
 * Checks that Python 2.7 and pip can both be launched. The shared helper runs each program and
 * returns its output. If a launch fails with Win32 error 2, file not found, the helper turns that
 * into a not-installed failure. Python's output must contain "Python 2.7", while pip only needs to
 * start.
 */
using System;
using System.ComponentModel;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    class VerifyPython : IVerifyPython
    {
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;
        private readonly IRaltaZaLogger m_Logger;

        public VerifyPython(
            IProcessRunnerHelper processRunnerHelper,
             IRaltaZaLogger logger)
        {
            m_ProcessRunnerHelper = processRunnerHelper;
            m_Logger = logger;
        }

        public void Verify()
        {
            var pythonOutput = VerifyProgram("python.exe", "-V", "Python");
            if (!pythonOutput.Contains("Python 2.7"))
            {
                m_Logger.ErrorFormat("Wrong Python version:" + Environment.NewLine + pythonOutput);
                throw new RaltaZaFailedException("Wrong Python Version");
            }

            // pip's output is ignored, so only a failed launch stops the check here.
            VerifyProgram("pip.exe", null, "pip.exe");
        }

        private string VerifyProgram(string exePath, string args, string displayName)
        {
            m_Logger.Info("Verify {0} ...", displayName);
            RunResult result;
            try
            {
                result = m_ProcessRunnerHelper.Run(exePath, args, null, 0, true, true);
            }
            catch (Win32Exception win32Exception)
            {
                if (win32Exception.NativeErrorCode == 2) throw new RaltaZaFailedException(displayName + " is not installed");
                // Any other Win32 failure is rethrown unchanged, keeping its original stack.
                throw;
            }
            return result.Output;
        }
    }
}
