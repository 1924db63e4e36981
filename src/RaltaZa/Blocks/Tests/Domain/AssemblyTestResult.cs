/*
 * Carries the outcome of running the tests of one assembly: its path, a success flag, the results
 * and log file paths, the captured output and error text, and the process exit code. Every value
 * is set once through the constructor and exposed only through read-only properties, so an
 * instance cannot change after it is created.
 */
namespace RaltaZa.Blocks.Tests.Domain
{
    public class AssemblyTestResult : IAssemblyTestResult
    {
        private readonly string m_TestAssemblyPath;
        private readonly bool m_Success;
        private readonly string m_ResultsFilePath;
        private readonly string m_LogFilePath;
        private readonly string m_ProcessOutput;
        private readonly string m_ProcessError;
        private readonly int m_ExitCode;

        /// <summary>
        /// Success is stored as given and is not derived from exitCode, so the caller decides how
        /// the two relate.
        /// </summary>
        public AssemblyTestResult(string testAssemblyPath, bool success, string resultsFilePath,
                                  string logFilePath, string processOutput, string processError, int exitCode)
        {
            m_TestAssemblyPath = testAssemblyPath;
            m_Success = success;
            m_ResultsFilePath = resultsFilePath;
            m_LogFilePath = logFilePath;
            m_ProcessOutput = processOutput;
            m_ProcessError = processError;
            m_ExitCode = exitCode;
        }

        public bool Success
        {
            get { return m_Success; }
        }

        public string TestAssemblyPath
        {
            get { return m_TestAssemblyPath; }
        }

        public string ResultsFilePath
        {
            get { return m_ResultsFilePath; }
        }

        public string LogFilePath
        {
            get { return m_LogFilePath; }
        }

        public string ProcessOutput
        {
            get { return m_ProcessOutput; }
        }

        public string ProcessError
        {
            get { return m_ProcessError; }
        }

        public int ExitCode
        {
            get { return m_ExitCode; }
        }
    }
}
