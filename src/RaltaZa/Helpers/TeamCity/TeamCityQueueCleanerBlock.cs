/*
 * Clears queued builds whose configuration id contains a given fragment. It connects once, reads
 * the whole queue, and selects entries by a case-insensitive substring match. Each match is logged
 * and, only when removeFromQueue is true, removed by id. With false, the call only logs what would
 * be removed. Each removal is isolated so one failure does not stop the rest.
 */
using System;
using System.Linq;
using FluentTc;
using FluentTc.Domain;
using FluentTc.Locators;
using MoreLinq;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Helpers.TeamCity
{
    public class TeamCityQueueCleanerBlock : ITeamCityQueueCleanerBlock
    {
        private readonly IRemoteTcFactory m_RemoteTcFactory;
        private readonly IRaltaZaLogger m_RaltaZaLogger;

        public TeamCityQueueCleanerBlock(IRemoteTcFactory remoteTcFactory, IRaltaZaLogger raltaZaLogger)
        {
            m_RemoteTcFactory = remoteTcFactory;
            m_RaltaZaLogger = raltaZaLogger;
        }

        public void RemoveBuildsFromQueueByPartialConfigurationId(string partOfBuildConfigurationId, bool removeFromQueue)
        {
            var remoteTc = m_RemoteTcFactory.ConnectToRemoteTc();

            var buildsQueue = remoteTc.GetBuildsQueue();
            // The match is case-insensitive and partial: "deploy" selects both "Proj_Deploy" and
            // "Proj_DeployTests".
            var buildsToRemove = buildsQueue.Where(c => c.BuildConfiguration.Id.Contains(partOfBuildConfigurationId, StringComparison.InvariantCultureIgnoreCase));
            buildsToRemove.ForEach(b => RemoveFromQueue(b, remoteTc, removeFromQueue));
        }

        /// <summary>
        /// Exceptions are caught per build and logged as warnings, so the ForEach continues with
        /// the remaining queue entries.
        /// </summary>
        private void RemoveFromQueue(IBuild build, IConnectedTc remoteTc, bool removeFromQueue)
        {
            try
            {
                m_RaltaZaLogger.Info("Build ID {0}, Build Configuration {1}", build.Id, build.BuildConfiguration.Id);
               // The removal locator takes an int, hence the cast from the build's long id.
               if (removeFromQueue) remoteTc.RemoveBuildFromQueue(b => b.Id((int)build.Id));
            }
            catch (Exception ex)
            {
                m_RaltaZaLogger.Warn("Failed to remove build from queue: {0}", ex);
            }
        }
    }
}
