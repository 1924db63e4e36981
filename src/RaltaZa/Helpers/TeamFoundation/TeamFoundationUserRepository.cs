/*
 * Looks up a version-control user by account name through the identity service and wraps the
 * result as a TeamFoundationUser.
 */
using Microsoft.TeamFoundation.Framework.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationUserRepository : ITeamFoundationUserRepository
    {
        private readonly IIdentityManagementService m_IdentityManagementService;

        public TeamFoundationUserRepository(IIdentityManagementService identityManagementService)
        {
            m_IdentityManagementService = identityManagementService;
        }

        public ITeamFoundationUser GetUserByUsername(string username)
        {
            // The search is by account name with direct membership and no extra properties.
            var user = m_IdentityManagementService.ReadIdentity(Microsoft.TeamFoundation.Framework.Common.IdentitySearchFactor.AccountName, username, Microsoft.TeamFoundation.Framework.Common.MembershipQuery.Direct,
                                                     Microsoft.TeamFoundation.Framework.Common.ReadIdentityOptions.None);
            // Username is filled from UniqueName. An unknown account yields null instead of
            // throwing.
            return user == null ? null : new TeamFoundationUser(user.UniqueName, user.DisplayName);
        }
    }
}
