/*
 * A TFS user's display name and user name.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationUser
    {
        string DisplayName { get; }
        string Username { get; }
    }
}
