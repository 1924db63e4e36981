/*
 * Who owns a piece of code: owner, display name, file, changeset and comment.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ICodeOwnership
    {
        string Owner { get; }
        string OwnerDisplayName { get; }
        string FileFullPath { get; }
        int ChangesetId { get; }
        string Comment { get; }        
    }
}
