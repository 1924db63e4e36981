// Stand-in for the TeamCitySharp fork's ITestOccurrences: test runs of a build and of a test.
using System.Collections.Generic;
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    public interface ITestOccurrences
    {
        List<TestOccurrence> TestOccurrencesByBuildId(long buildId, int start, int count);

        TestOccurrence TestOccurrenceById(string testOccurrenceId);

        List<TestOccurrence> TestHistoryByTestId(string testId);
    }
}
