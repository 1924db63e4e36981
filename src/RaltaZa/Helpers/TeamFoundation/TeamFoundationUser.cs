/*
 * An immutable pair of a user's account name and display name.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationUser : ITeamFoundationUser
    {
        private readonly string m_Username;
        private readonly string m_UserDisplayName;

        /// <summary>
        /// The account name comes first and the display name second, matching how
        /// TeamFoundationUserRepository builds it.
        /// </summary>
        public TeamFoundationUser(string username, string userDisplayName)
        {
            m_Username = username;
            m_UserDisplayName = userDisplayName;
        }

        public string DisplayName
        {
            get { return m_UserDisplayName; }
        }

        public string Username
        {
            get { return m_Username; }
        }
    }
}
