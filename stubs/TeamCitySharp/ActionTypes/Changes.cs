// Stand-in for the TeamCitySharp fork's Changes: GET /app/rest/changes?locator=build:(id:...).
using System.Collections.Generic;
using TeamCitySharp.Connection;
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    /// <summary>
    /// Offers only ByBuildId; TeamCitySharp's Changes also has All and ByChangeId.
    /// </summary>
    internal class Changes : IChanges
    {
        private readonly TeamCityCaller m_Caller;

        public Changes(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public List<Change> ByBuildId(long buildId)
        {
            var changes = m_Caller.Get<ChangeList>("/app/rest/changes?locator=" + TeamCityCaller.Escape("build:(id:" + buildId + ")"));
            return changes == null ? new List<Change>() : changes.Change;
        }

        private class ChangeList
        {
            public List<Change> Change { get; set; } = new List<Change>();
        }
    }
}
