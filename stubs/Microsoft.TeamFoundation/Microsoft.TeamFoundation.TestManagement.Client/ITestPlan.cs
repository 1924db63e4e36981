// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestPlan.
using System;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestPlan
    {
        int Id { get; }
        string Name { get; set; }
        IStaticTestSuite RootSuite { get; }
        Uri BuildUri { get; set; }
        void Save();
        ITestRun CreateTestRun(bool isAutomated);
        ITestPointCollection QueryTestPoints(string query);
    }
}
