// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestCaseResult.
using System;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestCaseResult
    {
        int TestPointId { get; }
        TestResultState State { get; set; }
        TestOutcome Outcome { get; set; }
        TimeSpan Duration { get; set; }
        string ErrorMessage { get; set; }
        string RunByName { get; }
        DateTime LastUpdated { get; }
        void Save();
    }
}
