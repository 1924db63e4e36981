/*
 * Build info for the Prepare3rdParty runner, adding no members to IBuildInfo.
 */
namespace RaltaZa.Runners.Prepare3rdParty
{
    public interface IPrepare3RdPartyArgs : IBuildInfo
    {
    }
}
