// Stand-in for the TeamCitySharp fork's IInvestigations: who investigates a test.
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;

namespace TeamCitySharp.ActionTypes
{
    public interface IInvestigations
    {
        Investigation InvestigationByTest(TestLocator locator);
    }
}
