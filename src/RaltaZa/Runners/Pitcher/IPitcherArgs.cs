/*
 * Build info for the Pitcher runner, adding no members to IBuildInfo.
 */
namespace RaltaZa.Runners.Pitcher
{
    public interface IPitcherArgs : IBuildInfo
    {
    }
}
