// Stand-in for Microsoft.TeamFoundation.Client: Microsoft.TeamFoundation.Framework.Client.IIdentityManagementService.
using Microsoft.TeamFoundation.Framework.Common;

namespace Microsoft.TeamFoundation.Framework.Client
{
    public interface IIdentityManagementService
    {
        TeamFoundationIdentity ReadIdentity(IdentitySearchFactor factor, string factorValue, MembershipQuery queryMembership, ReadIdentityOptions readOptions);
    }
}
