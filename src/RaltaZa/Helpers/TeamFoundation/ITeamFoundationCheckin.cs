/*
 * Checks files in with a comment and returns an int.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationCheckin
    {
        int Checkin(string[] files, string comment);
    }
}
