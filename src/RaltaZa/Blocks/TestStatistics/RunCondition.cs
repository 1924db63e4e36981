/*
 * The three run conditions passed to GenerateTestStatisticses: Failed, Success or All.
 */
namespace RaltaZa.Blocks.TestStatistics
{
    public enum RunCondition
    {
        Failed,
        Success,
        All
    }
}
