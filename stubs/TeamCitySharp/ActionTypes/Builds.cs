// Stand-in for TeamCitySharp's Builds: GET /app/rest/builds.
using System.Collections.Generic;
using System.Linq;
using TeamCitySharp.Connection;
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;

namespace TeamCitySharp.ActionTypes
{
    /// <summary>
    /// Covers five Builds calls, leaving out others TeamCitySharp offers, such as
    /// SuccessfulBuildsByBuildConfigId; every list lookup sends one builds query with an escaped
    /// locator.
    /// </summary>
    internal class Builds : IBuilds
    {
        private readonly TeamCityCaller m_Caller;

        public Builds(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public Build LastBuildByBuildConfigId(string buildConfigId)
        {
            return ByLocator(TeamCityCaller.Dimension("buildType", "id:" + buildConfigId) + ",count:1").FirstOrDefault();
        }

        public Build LastSuccessfulBuildByBuildConfigId(string buildConfigId)
        {
            return ByLocator(TeamCityCaller.Dimension("buildType", "id:" + buildConfigId) + ",status:SUCCESS,count:1").FirstOrDefault();
        }

        public List<Build> ByBuildConfigId(string buildConfigId)
        {
            return ByLocator(TeamCityCaller.Dimension("buildType", "id:" + buildConfigId));
        }

        public Build BuildById(long buildId)
        {
            return m_Caller.Get<Build>("/app/rest/builds/id:" + buildId);
        }

        public List<Build> ByBuildLocator(BuildLocator locator)
        {
            return ByLocator(locator.ToString());
        }

        private List<Build> ByLocator(string locator)
        {
            var builds = m_Caller.Get<BuildList>("/app/rest/builds?locator=" + TeamCityCaller.Escape(locator));
            return builds == null ? new List<Build>() : builds.Build;
        }

        private class BuildList
        {
            public List<Build> Build { get; set; } = new List<Build>();
        }
    }
}
