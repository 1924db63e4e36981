// Stand-in for the TeamCitySharp fork's TestLocator: a TeamCity test locator ("name:...").
using TeamCitySharp.Connection;

namespace TeamCitySharp.Locators
{
    public class TestLocator
    {
        private readonly string m_Locator;

        private TestLocator(string locator)
        {
            m_Locator = locator;
        }

        public static TestLocator WithName(string testName)
        {
            return new TestLocator(TeamCityCaller.Dimension("name", testName));
        }

        public override string ToString()
        {
            return m_Locator;
        }
    }
}
