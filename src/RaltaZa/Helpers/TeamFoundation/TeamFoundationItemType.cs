/*
 * Kinds of TFS item; Folder is 0, the default value.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public enum TeamFoundationItemType
    {
        Folder = 0,
        File = 1
    }
}
