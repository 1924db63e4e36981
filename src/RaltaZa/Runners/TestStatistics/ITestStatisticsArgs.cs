/*
 * Assemblies, version, TFS root, send-email flag and recipients; it does not extend IBuildInfo.
 */
namespace RaltaZa.Runners.TestStatistics
{
    public interface ITestStatisticsArgs
    {
        string[] Assemblies { get; }
        string Version { get; }
        string TfsRoot { get; }
        bool SendEmail { get; }
        string[] Recipients { get; }
    }
}
