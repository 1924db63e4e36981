/*
 * Runs a TFS get for the given files.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationGet
    {
        void Get(string[] files);
    }
}
