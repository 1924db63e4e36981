// Stand-in for the TeamCitySharp fork's BuildConfigs: /app/rest/buildTypes, /app/rest/projects/.../buildTypes and /app/rest/buildQueue.
using System.Collections.Generic;
using TeamCitySharp.Connection;
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;

namespace TeamCitySharp.ActionTypes
{
    /// <summary>
    /// Unlike TeamCitySharp's BuildConfigs, this stub has no All() listing every configuration;
    /// each method maps to one REST call on /app/rest/buildTypes, a project's buildTypes or
    /// /app/rest/buildQueue.
    /// </summary>
    internal class BuildConfigs : IBuildConfigs
    {
        private readonly TeamCityCaller m_Caller;

        public BuildConfigs(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public BuildConfig ByConfigurationId(string buildConfigId)
        {
            return m_Caller.Get<BuildConfig>("/app/rest/buildTypes/" + TeamCityCaller.Escape(TeamCityCaller.Dimension("id", buildConfigId)));
        }

        public List<BuildConfig> ByProjectId(string projectId)
        {
            var buildTypes = m_Caller.Get<BuildTypeWrapper>(ProjectPath(ProjectLocator.WithId(projectId)) + "/buildTypes");
            return buildTypes == null ? new List<BuildConfig>() : buildTypes.BuildType;
        }

        public BuildConfig ByProjectIdAndConfigurationName(string projectId, string buildConfigName)
        {
            return m_Caller.Get<BuildConfig>(ProjectPath(ProjectLocator.WithId(projectId)) + "/buildTypes/" +
                TeamCityCaller.Escape(TeamCityCaller.Dimension("name", buildConfigName)));
        }

        public BuildConfig CreateConfiguration(ProjectLocator locator, string configurationName)
        {
            return m_Caller.PostText<BuildConfig>(ProjectPath(locator) + "/buildTypes", configurationName);
        }

        public void AttachToTemplate(BuildTypeLocator locator, string templateId)
        {
            m_Caller.PutText(BuildTypePath(locator) + "/template", templateId);
        }

        public void SetConfigurationParameter(BuildTypeLocator locator, string key, string value)
        {
            m_Caller.PutText(BuildTypePath(locator) + "/parameters/" + TeamCityCaller.Escape(key), value);
        }

        public void DeleteConfiguration(BuildTypeLocator locator)
        {
            m_Caller.Delete(BuildTypePath(locator));
        }

        public void TriggerBuildConfiguration(string buildConfigId)
        {
            m_Caller.PostJson("/app/rest/buildQueue", new { buildType = new { id = buildConfigId } });
        }

        public void TriggerBuildConfiguration(string buildConfigId, int agentId)
        {
            m_Caller.PostJson("/app/rest/buildQueue", new { buildType = new { id = buildConfigId }, agent = new { id = agentId } });
        }

        private static string ProjectPath(ProjectLocator locator)
        {
            return "/app/rest/projects/" + TeamCityCaller.Escape(locator.ToString());
        }

        private static string BuildTypePath(BuildTypeLocator locator)
        {
            return "/app/rest/buildTypes/" + TeamCityCaller.Escape(locator.ToString());
        }
    }
}
