// Stand-in for FluentTc's Build: the IBuild made from a TeamCity build (10-argument constructor as in FluentTc).
using System;
using System.Collections.Generic;

namespace FluentTc.Domain
{
    public class Build : IBuild
    {
        public Build(long id, string number, BuildStatus? status, DateTime startDate, DateTime finishDate,
            DateTime queuedDate, BuildConfiguration buildConfiguration, Agent agent, List<Change> changes, string webUrl)
        {
            Id = id;
            Number = number;
            Status = status;
            StartDate = startDate;
            FinishDate = finishDate;
            QueuedDate = queuedDate;
            BuildConfiguration = buildConfiguration;
            Agent = agent;
            Changes = changes;
            WebUrl = webUrl;
        }

        public long Id { get; }

        public string Number { get; }

        public BuildStatus? Status { get; }

        public DateTime StartDate { get; }

        public DateTime FinishDate { get; }

        public DateTime QueuedDate { get; }

        public BuildConfiguration BuildConfiguration { get; private set; }

        public Agent Agent { get; }

        public List<Change> Changes { get; }

        public string WebUrl { get; }

        public void SetBuildConfiguration(BuildConfiguration buildConfiguration)
        {
            BuildConfiguration = buildConfiguration;
        }
    }
}
