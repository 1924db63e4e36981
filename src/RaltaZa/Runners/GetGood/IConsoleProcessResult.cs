/*
 * Output and error text of a process plus its integer exit code.
 */
namespace RaltaZa.Runners.GetGood
{
    public interface IConsoleProcessResult
    {
        string Output { get; }
        string Error { get; }
        int ExitCode { get; }
    }
}
