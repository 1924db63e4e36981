/*
 * Checks whether a path exists in TFS.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationPathExists
    {
        bool PathExists(string path);
    }
}
