/*
 * Extracts an IP address from a process's output text.
 */
namespace RaltaZa.Helpers.Vm
{
    public interface IIpRetriever
    {
        string ExtractIp(string processOutput);
    }
}
