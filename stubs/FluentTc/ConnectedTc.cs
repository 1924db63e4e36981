// Stand-in for FluentTc's ConnectedTc: answers IConnectedTc from TeamCity's REST API (/app/rest/...).
using System;
using System.Collections.Generic;
using System.Linq;
using FluentTc.Domain;
using FluentTc.Locators;
using TeamCitySharp.Connection;
using Newtonsoft.Json;

namespace FluentTc
{
    internal class ConnectedTc : IConnectedTc
    {
        private readonly TeamCityCaller m_Caller;

        public ConnectedTc(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public IBuild GetBuild(long buildId)
        {
            return ToBuild(m_Caller.Get<BuildData>("/app/rest/builds/id:" + buildId));
        }

        public IBuild GetBuild(Action<IBuildHavingBuilder> having, Action<IBuildAdditionalIncludeBuilder> include)
        {
            var builds = GetBuilds(having, include, null);
            if (builds.Count != 1)
            {
                throw new InvalidOperationException(string.Format("Expected one TeamCity build, found {0}", builds.Count));
            }

            return builds[0];
        }

        public IList<IBuild> GetBuilds(Action<IBuildHavingBuilder> having, Action<IBuildAdditionalIncludeBuilder> include,
            Action<ICountBuilder> count)
        {
            var havingBuilder = new BuildHavingBuilder();
            having(havingBuilder);
            var includeBuilder = new BuildAdditionalIncludeBuilder();
            include?.Invoke(includeBuilder);
            var countBuilder = new CountBuilder();
            count?.Invoke(countBuilder);

            var locator = string.Join(",", new[] { havingBuilder.GetLocator(), countBuilder.GetLocator() }.Where(l => l.Length > 0));
            var builds = m_Caller.Get<BuildList>(Url("/app/rest/builds", locator, includeBuilder.GetFields()));
            return ToBuilds(builds);
        }

        public IList<IBuild> GetBuildsQueue()
        {
            return ToBuilds(m_Caller.Get<BuildList>("/app/rest/buildQueue"));
        }

        public void RemoveBuildFromQueue(Action<IQueueHavingBuilder> having)
        {
            var havingBuilder = new QueueHavingBuilder();
            having(havingBuilder);
            m_Caller.Delete("/app/rest/buildQueue/" + PathLocator(havingBuilder.GetLocator()));
        }

        public BuildConfiguration GetBuildConfiguration(Action<IBuildConfigurationHavingBuilder> having)
        {
            var havingBuilder = new BuildConfigurationHavingBuilder();
            having(havingBuilder);
            return m_Caller.Get<BuildConfiguration>("/app/rest/buildTypes/" + PathLocator(havingBuilder.GetLocator()));
        }

        public IBuild RunBuildConfiguration(Action<IBuildConfigurationHavingBuilder> having, Action<IMoreOptionsHavingBuilder> moreOptions = null)
        {
            var buildConfiguration = GetBuildConfiguration(having);
            var options = new MoreOptionsHavingBuilder();
            moreOptions?.Invoke(options);
            var queued = new { buildType = new { id = buildConfiguration.Id }, lastChanges = options.GetLastChanges() };
            return ToBuild(m_Caller.PostJson<BuildData>("/app/rest/buildQueue", queued));
        }

        public IList<Agent> GetAgents(Action<IAgentHavingBuilder> having)
        {
            var havingBuilder = new AgentHavingBuilder();
            having(havingBuilder);
            var agents = m_Caller.Get<AgentList>(Url("/app/rest/agents", havingBuilder.GetLocator()));
            return agents == null ? new List<Agent>() : agents.Agent;
        }

        public Investigation GetInvestigation(Action<IBuildConfigurationHavingBuilder> having)
        {
            var havingBuilder = new BuildConfigurationHavingBuilder();
            having(havingBuilder);
            var investigations = m_Caller.Get<InvestigationList>(Url("/app/rest/investigations",
                "buildType:(" + havingBuilder.GetLocator() + ")"));
            return investigations == null ? null : investigations.Investigation.FirstOrDefault();
        }

        private static string Url(string path, string locator, string fields = null)
        {
            var query = new List<string>();
            if (locator.Length > 0)
            {
                query.Add("locator=" + TeamCityCaller.Escape(locator));
            }

            if (fields != null)
            {
                query.Add("fields=" + TeamCityCaller.Escape(fields));
            }

            return query.Count == 0 ? path : path + "?" + string.Join("&", query);
        }

        private static string PathLocator(string locator)
        {
            if (locator.Length == 0)
            {
                throw new ArgumentException("A TeamCity locator is needed here");
            }

            return TeamCityCaller.Escape(locator);
        }

        private static IList<IBuild> ToBuilds(BuildList builds)
        {
            return builds == null ? new List<IBuild>() : builds.Build.Select(ToBuild).ToList();
        }

        private static IBuild ToBuild(BuildData data)
        {
            BuildStatus status;
            var buildStatus = data.Status != null && Enum.TryParse(data.Status, true, out status) ? status : (BuildStatus?)null;
            var buildConfiguration = data.BuildType ?? (data.BuildTypeId == null ? null : new BuildConfiguration());
            if (buildConfiguration != null && buildConfiguration.Id == null)
            {
                buildConfiguration.Id = data.BuildTypeId;
            }

            var changes = data.Changes == null ? new List<Change>() : data.Changes.Change;
            return new Build(data.Id, data.Number, buildStatus, data.StartDate ?? DateTime.MinValue,
                data.FinishDate ?? DateTime.MinValue, data.QueuedDate ?? DateTime.MinValue, buildConfiguration,
                data.Agent, changes, data.WebUrl);
        }

        private class BuildData
        {
            public long Id { get; set; }

            public string Number { get; set; }

            public string Status { get; set; }

            public string BuildTypeId { get; set; }

            public string WebUrl { get; set; }

            public DateTime? StartDate { get; set; }

            public DateTime? FinishDate { get; set; }

            public DateTime? QueuedDate { get; set; }

            [JsonProperty("buildType")]
            public BuildConfiguration BuildType { get; set; }

            public Agent Agent { get; set; }

            public ChangeList Changes { get; set; }
        }

        private class BuildList
        {
            public List<BuildData> Build { get; set; } = new List<BuildData>();
        }

        private class ChangeList
        {
            public List<Change> Change { get; set; } = new List<Change>();
        }

        private class AgentList
        {
            public List<Agent> Agent { get; set; } = new List<Agent>();
        }

        private class InvestigationList
        {
            public List<Investigation> Investigation { get; set; } = new List<Investigation>();
        }
    }
}
