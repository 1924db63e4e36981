/*
 * A TFS item, folder or file, with its local and server paths.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationItem
    {
        TeamFoundationItemType ItemType { get; }
        string LocalItem { get; }
        string ServerItem { get; }
    }
}
