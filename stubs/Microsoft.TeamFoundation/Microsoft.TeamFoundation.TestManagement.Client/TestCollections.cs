// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: the lists behind ITestPlanCollection, ITestSuiteCollection, ITestCaseCollection, ITestPointCollection and ITestCaseResultCollection.
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    internal sealed class TestPlanCollection : List<ITestPlan>, ITestPlanCollection
    {
        internal TestPlanCollection(IEnumerable<ITestPlan> items) : base(items)
        {
        }
    }

    internal sealed class TestSuiteCollection : List<ITestSuiteBase>, ITestSuiteCollection
    {
        internal TestSuiteCollection(IEnumerable<ITestSuiteBase> items) : base(items)
        {
        }
    }

    internal sealed class TestCaseCollection : List<ITestCase>, ITestCaseCollection
    {
        internal TestCaseCollection(IEnumerable<ITestCase> items) : base(items)
        {
        }
    }

    internal sealed class TestPointCollection : List<ITestPoint>, ITestPointCollection
    {
        internal TestPointCollection(IEnumerable<ITestPoint> items) : base(items)
        {
        }
    }

    internal sealed class TestCaseResultCollection : List<ITestCaseResult>, ITestCaseResultCollection
    {
        internal TestCaseResultCollection(IEnumerable<ITestCaseResult> items) : base(items)
        {
        }
    }
}
