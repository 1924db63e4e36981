/*
 * Adds files to TFS version control and returns an int.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationAdder
    {
        int AddFiles(string[] files);
    }
}
