// Stand-in for FluentTc's IConnectedTc: the TeamCity server calls RaltaZa makes once connected.
using System;
using System.Collections.Generic;
using FluentTc.Domain;
using FluentTc.Locators;

namespace FluentTc
{
    public interface IConnectedTc
    {
        IBuild GetBuild(long buildId);

        IBuild GetBuild(Action<IBuildHavingBuilder> having, Action<IBuildAdditionalIncludeBuilder> include);

        IList<IBuild> GetBuilds(Action<IBuildHavingBuilder> having, Action<IBuildAdditionalIncludeBuilder> include,
            Action<ICountBuilder> count);

        IList<IBuild> GetBuildsQueue();

        void RemoveBuildFromQueue(Action<IQueueHavingBuilder> having);

        BuildConfiguration GetBuildConfiguration(Action<IBuildConfigurationHavingBuilder> having);

        IBuild RunBuildConfiguration(Action<IBuildConfigurationHavingBuilder> having, Action<IMoreOptionsHavingBuilder> moreOptions = null);

        IList<Agent> GetAgents(Action<IAgentHavingBuilder> having);

        Investigation GetInvestigation(Action<IBuildConfigurationHavingBuilder> having);
    }
}
