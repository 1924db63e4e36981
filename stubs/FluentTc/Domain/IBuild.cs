// Stand-in for FluentTc's IBuild: a TeamCity build as FluentTc hands it out.
using System;
using System.Collections.Generic;

namespace FluentTc.Domain
{
    public interface IBuild
    {
        long Id { get; }

        string Number { get; }

        BuildStatus? Status { get; }

        DateTime StartDate { get; }

        DateTime FinishDate { get; }

        DateTime QueuedDate { get; }

        BuildConfiguration BuildConfiguration { get; }

        Agent Agent { get; }

        List<Change> Changes { get; }

        string WebUrl { get; }

        void SetBuildConfiguration(BuildConfiguration buildConfiguration);
    }
}
