// Stand-in for TeamCitySharp's BuildTypeLocator: a TeamCity build configuration locator ("id:...").
using TeamCitySharp.Connection;

namespace TeamCitySharp.Locators
{
    public class BuildTypeLocator
    {
        private readonly string m_Locator;

        private BuildTypeLocator(string locator)
        {
            m_Locator = locator;
        }

        public static BuildTypeLocator WithId(string buildTypeId)
        {
            return new BuildTypeLocator(TeamCityCaller.Dimension("id", buildTypeId));
        }

        public override string ToString()
        {
            return m_Locator;
        }
    }
}
