/*
 * Five reasons a build analysis result can carry, ranging from a single-change test failure to an
 * infrastructure error.
 */
namespace RaltaZa.Blocks.BuildAnalysis.Domain
{
    public enum BuildAnalysisResultReason
    {
        TestFailedWithSingleChange,
        TestFailedWithMultipleChanges,
        PreviouslyFailedTests,
        UnstableTest,
        InfrastructureError
    }
}
