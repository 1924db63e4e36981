// Stand-in for the TeamCitySharp fork's Investigations: GET /app/rest/investigations?locator=test:(...); null when nobody investigates.
using System.Collections.Generic;
using System.Linq;
using TeamCitySharp.Connection;
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;

namespace TeamCitySharp.ActionTypes
{
    internal class Investigations : IInvestigations
    {
        private readonly TeamCityCaller m_Caller;

        public Investigations(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public Investigation InvestigationByTest(TestLocator locator)
        {
            var investigations = m_Caller.Get<InvestigationList>("/app/rest/investigations?locator=" +
                TeamCityCaller.Escape("test:(" + locator + ")"));
            return investigations == null ? null : investigations.Investigation.FirstOrDefault();
        }

        private class InvestigationList
        {
            public List<Investigation> Investigation { get; set; } = new List<Investigation>();
        }
    }
}
