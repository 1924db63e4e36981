// Stand-in for FluentTc's IBuildConfigurationHavingBuilder (and its builder): selects build configurations, as a TeamCity buildType locator.
using System.Collections.Generic;
using TeamCitySharp.Connection;

namespace FluentTc.Locators
{
    public interface IBuildConfigurationHavingBuilder
    {
        IBuildConfigurationHavingBuilder Id(string buildConfigurationId);
    }

    internal class BuildConfigurationHavingBuilder : IBuildConfigurationHavingBuilder
    {
        private readonly List<string> m_Dimensions = new List<string>();

        public IBuildConfigurationHavingBuilder Id(string buildConfigurationId)
        {
            m_Dimensions.Add(TeamCityCaller.Dimension("id", buildConfigurationId));
            return this;
        }

        public string GetLocator()
        {
            return string.Join(",", m_Dimensions);
        }
    }
}
