/*
 * Immutable record of a finished console process: the text it wrote to output and to error plus
 * its exit code, all fixed at construction and exposed through read-only properties.
 */
namespace RaltaZa.Runners.GetGood
{
    public class ConsoleProcessResult : IConsoleProcessResult
    {
        private readonly string m_Output;
        private readonly string m_Error;
        private readonly int m_ExitCode;

        public ConsoleProcessResult(string output, string error, int exitCode)
        {
            m_Output = output;
            m_Error = error;
            m_ExitCode = exitCode;
        }

        public string Output
        {
            get { return m_Output; }
        }

        public string Error
        {
            get { return m_Error; }
        }

        public int ExitCode
        {
            get { return m_ExitCode; }
        }
    }
}
