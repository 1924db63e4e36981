// Stand-in for Microsoft.TeamFoundation.Common: Microsoft.TeamFoundation.Framework.Common.MembershipQuery.
namespace Microsoft.TeamFoundation.Framework.Common
{
    public enum MembershipQuery
    {
        None = 0,
        Direct = 1,
        Expanded = 2,
        ExpandedUp = 3,
        ExpandedDown = 4
    }
}
