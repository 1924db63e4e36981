/*
 * Finds the builds of the same configuration that started before a given build, within a window of
 * days before it. It connects through RemoteTcFactory, reads the reference build's start date and
 * configuration, queries that configuration's recent non-personal builds, and filters them in
 * memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentTc;
using FluentTc.Domain;
using RaltaZa.Helpers.TeamCity.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityPreviousBuildRetriever : ITeamCityPreviousBuildRetriever
    {
        private readonly IRemoteTcFactory m_RemoteTcFactory;

        /// <summary>
        /// The factory is built here from the connection details, so every retrieval goes through
        /// that one factory.
        /// </summary>
        public TeamCityPreviousBuildRetriever(ITeamCityConnectionDetails teamCityConnectionDetails)
        {
            m_RemoteTcFactory = new RemoteTcFactory(teamCityConnectionDetails);
        }

        /// <summary>
        /// daysBack is added to the reference start date, so it is negative to look backwards. With
        /// a start of the 10th and the default −2, the window opens on the 8th.
        /// </summary>
        public IList<IBuild> RetrievePreviousBuilds(long buildId, int daysBack = -2)
        {
            var remoteTc = m_RemoteTcFactory.ConnectToRemoteTc();
            // The start date must be requested explicitly because both the window and the later
            // comparison depend on it.
            var build =
                remoteTc.GetBuild(b => b.Id(buildId), i => i.IncludeStartDate());

            // The query is limited to 100 results through c.Count(100), so a busy configuration
            // returns only part of its window.
            var allBuilds = remoteTc.GetBuilds(h => h.SinceDate(build.StartDate.AddDays(daysBack))
                .NotPersonal().BuildConfiguration(b => b.Id(build.BuildConfiguration.Id)),
                                               i => i.IncludeStartDate(),
                                               c => c.Count(100));
          
            // Two filters apply: drop any build whose number equals the reference number, ignoring
            // case, and keep only builds that started strictly earlier. Results are materialised
            // so the caller gets a stable list.
            var list =
                allBuilds
                .Where(b => string.Compare(b.Number, build.Number, StringComparison.InvariantCultureIgnoreCase) != 0)
                .Where(b => b.StartDate < build.StartDate)	;

            return list.ToList();
        }
    }
}
