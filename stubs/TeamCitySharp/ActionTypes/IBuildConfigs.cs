// Stand-in for the TeamCitySharp fork's IBuildConfigs: the build configuration calls RaltaZa uses.
using System.Collections.Generic;
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;

namespace TeamCitySharp.ActionTypes
{
    /// <summary>
    /// Declares no All(), which TeamCitySharp's IBuildConfigs offers.
    /// </summary>
    public interface IBuildConfigs
    {
        BuildConfig ByConfigurationId(string buildConfigId);

        List<BuildConfig> ByProjectId(string projectId);

        BuildConfig ByProjectIdAndConfigurationName(string projectId, string buildConfigName);

        BuildConfig CreateConfiguration(ProjectLocator locator, string configurationName);

        void AttachToTemplate(BuildTypeLocator locator, string templateId);

        void SetConfigurationParameter(BuildTypeLocator locator, string key, string value);

        void DeleteConfiguration(BuildTypeLocator locator);

        void TriggerBuildConfiguration(string buildConfigId);

        void TriggerBuildConfiguration(string buildConfigId, int agentId);
    }
}
