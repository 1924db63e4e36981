/*
 * Archives a source into a target with RAR, optionally as a solid archive.
 */
namespace RaltaZa.Helpers
{
    public interface IRarHelper
    {
        void Rar(string source, string target, bool solid);
    }
}
