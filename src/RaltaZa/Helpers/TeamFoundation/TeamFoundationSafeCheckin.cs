/*
 * Wraps a checkin so a CheckinException is logged as a warning and turned into a 0 result instead
 * of reaching the caller.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using RaltaZa.Logging;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationSafeCheckin : ITeamFoundationSafeCheckin
    {
        private readonly ITeamFoundationCheckin m_TeamFoundationCheckin;
        private readonly IRaltaZaLogger m_Log;

        public TeamFoundationSafeCheckin(ITeamFoundationCheckin teamFoundationCheckin, IRaltaZaLogger log)
        {
            m_TeamFoundationCheckin = teamFoundationCheckin;
            m_Log = log;
        }

        public int Checkin(string[] files, string comment)
        {
            try
            {
                return m_TeamFoundationCheckin.Checkin(files, comment);
            }
            catch (CheckinException e)
            {
                // Other exception types still propagate to the caller.
                m_Log.Warn("Exception occured in Checkin {0}", e);
                return 0;
            }
        }
    }
}
