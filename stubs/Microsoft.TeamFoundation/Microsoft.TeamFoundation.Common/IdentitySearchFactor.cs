// Stand-in for Microsoft.TeamFoundation.Common: Microsoft.TeamFoundation.Framework.Common.IdentitySearchFactor.
namespace Microsoft.TeamFoundation.Framework.Common
{
    public enum IdentitySearchFactor
    {
        AccountName = 0,
        DisplayName = 1,
        AdministratorsGroup = 2,
        Identifier = 3,
        MailAddress = 4,
        General = 5,
        Alias = 6
    }
}
