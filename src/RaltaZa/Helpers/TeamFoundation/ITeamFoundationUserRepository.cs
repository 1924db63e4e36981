/*
 * Looks up a TFS user by user name.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationUserRepository
    {
        ITeamFoundationUser GetUserByUsername(string username);
    }
}
