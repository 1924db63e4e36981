// Stand-in for FluentTc's IBuildHavingBuilder (and its builder): selects builds, as a TeamCity build locator.
using System;
using System.Collections.Generic;
using TeamCitySharp.Connection;

namespace FluentTc.Locators
{
    public interface IBuildHavingBuilder
    {
        IBuildHavingBuilder Id(long buildId);

        IBuildHavingBuilder Number(string buildNumber);

        IBuildHavingBuilder SinceDate(DateTime date);

        IBuildHavingBuilder NotPersonal();

        IBuildHavingBuilder BuildConfiguration(Action<IBuildConfigurationHavingBuilder> having);
    }

    internal class BuildHavingBuilder : IBuildHavingBuilder
    {
        private readonly List<string> m_Dimensions = new List<string>();

        public IBuildHavingBuilder Id(long buildId)
        {
            m_Dimensions.Add("id:" + buildId);
            return this;
        }

        public IBuildHavingBuilder Number(string buildNumber)
        {
            m_Dimensions.Add(TeamCityCaller.Dimension("number", buildNumber));
            return this;
        }

        public IBuildHavingBuilder SinceDate(DateTime date)
        {
            m_Dimensions.Add("sinceDate:" + date.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss") + "+0000");
            return this;
        }

        public IBuildHavingBuilder NotPersonal()
        {
            m_Dimensions.Add("personal:false");
            return this;
        }

        public IBuildHavingBuilder BuildConfiguration(Action<IBuildConfigurationHavingBuilder> having)
        {
            var buildConfiguration = new BuildConfigurationHavingBuilder();
            having(buildConfiguration);
            m_Dimensions.Add("buildType:(" + buildConfiguration.GetLocator() + ")");
            return this;
        }

        public string GetLocator()
        {
            return string.Join(",", m_Dimensions);
        }
    }
}
