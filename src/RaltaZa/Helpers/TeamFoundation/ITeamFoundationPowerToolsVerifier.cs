/*
 * Runs a verification and returns its result as a string.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationPowerToolsVerifier
    {
        string Verify();
    }
}
