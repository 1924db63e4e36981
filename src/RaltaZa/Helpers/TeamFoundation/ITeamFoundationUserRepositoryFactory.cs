/*
 * Supplies the TFS user repository instance to use.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationUserRepositoryFactory
    {
        ITeamFoundationUserRepository GetTeamFoundationUserRepository();
    }
}
