// Stand-in for TeamCitySharp's ProjectLocator: a TeamCity project locator ("id:...").
using TeamCitySharp.Connection;

namespace TeamCitySharp.Locators
{
    public class ProjectLocator
    {
        private readonly string m_Locator;

        private ProjectLocator(string locator)
        {
            m_Locator = locator;
        }

        public static ProjectLocator WithId(string projectId)
        {
            return new ProjectLocator(TeamCityCaller.Dimension("id", projectId));
        }

        public override string ToString()
        {
            return m_Locator;
        }
    }
}
