/*
 * Build settings plus a test assembly name and a summary CSV switch.
 */
namespace RaltaZa.Runners.AutomationRegressionReporter
{
    public interface IAutomationRegressionReporterArgs : IBuildInfo
    {
        string TestAssemblie { get; }
        bool SummaryCSV { get; }
    }
}
