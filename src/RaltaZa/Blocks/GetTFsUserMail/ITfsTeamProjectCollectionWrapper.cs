/*
 * The generic GetService<T> returns a service of whatever type T the caller requests.
 */
namespace RaltaZa.Blocks.GetTFsUserMail
{
    public interface ITfsTeamProjectCollectionWrapper
    {
        T GetService<T>();
    }
}
