/*
 * Returns the mail address of a version-control identity. It rejects empty input, reads the
 * identity through the identity service, and returns its "Mail" extended property as a string.
 */
using System.IO;
using Castle.Core.Internal;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Common;
using RaltaZa.Blocks.GetTFsUserMail;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TfsEmailUserRetriever : IGetTFsUserMailBlock
    {
        private readonly ITfsTeamProjectCollectionWrapper _tfsTeamProjectCollection;
        public TfsEmailUserRetriever(ITfsTeamProjectCollectionWrapper tfsTeamProjectCollection)
        {
            _tfsTeamProjectCollection = tfsTeamProjectCollection;
        }

        public string GetTfsUserEmail(string userId)
        {
            // Null or empty input throws InvalidDataException before any server call is made.
            if (userId.IsNullOrEmpty())
            {
                throw new InvalidDataException("UserName not valid");
            }

            IIdentityManagementService ims = _tfsTeamProjectCollection.GetService<IIdentityManagementService>();
            // The identity is matched by display name, not account name. ExtendedProperties is
            // requested so the "Mail" property is loaded.
            TeamFoundationIdentity tfsUser = ims.ReadIdentity(IdentitySearchFactor.DisplayName, userId, MembershipQuery.Direct, ReadIdentityOptions.ExtendedProperties);
            // An unknown identity or a missing property returns null rather than throwing.
            return tfsUser?.GetProperty("Mail")?.ToString();
        }
    }
}
