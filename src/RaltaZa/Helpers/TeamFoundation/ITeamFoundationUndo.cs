/*
 * Undoes pending changes on the given files and returns an int.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationUndo
    {
        int Undo(string[] files);
    }
}
