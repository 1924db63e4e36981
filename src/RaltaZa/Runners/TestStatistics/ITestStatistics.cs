/*
 * A named success rate as a double with success and total counts.
 */
namespace RaltaZa.Runners.TestStatistics
{
    public interface ITestStatistics
    {
        string Name { get; }
        double SuccessRate { get; }
        int SuccessCount { get; }
        int TotalCount { get; }
    }
}
