// Stand-in for the TeamCitySharp fork's TestOccurrences: GET /app/rest/testOccurrences.
using System.Collections.Generic;
using TeamCitySharp.Connection;
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    internal class TestOccurrences : ITestOccurrences
    {
        private readonly TeamCityCaller m_Caller;

        public TestOccurrences(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public List<TestOccurrence> TestOccurrencesByBuildId(long buildId, int start, int count)
        {
            return ByLocator("build:(id:" + buildId + "),start:" + start + ",count:" + count);
        }

        public TestOccurrence TestOccurrenceById(string testOccurrenceId)
        {
            return m_Caller.Get<TestOccurrence>("/app/rest/testOccurrences/" + TeamCityCaller.Escape(testOccurrenceId));
        }

        public List<TestOccurrence> TestHistoryByTestId(string testId)
        {
            return ByLocator(TeamCityCaller.Dimension("test", "id:" + testId));
        }

        private List<TestOccurrence> ByLocator(string locator)
        {
            var occurrences = m_Caller.Get<TestOccurrenceList>("/app/rest/testOccurrences?locator=" + TeamCityCaller.Escape(locator));
            return occurrences == null ? new List<TestOccurrence>() : occurrences.TestOccurrence;
        }

        private class TestOccurrenceList
        {
            public List<TestOccurrence> TestOccurrence { get; set; } = new List<TestOccurrence>();
        }
    }
}
