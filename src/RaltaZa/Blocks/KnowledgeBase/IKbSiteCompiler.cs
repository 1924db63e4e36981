/*
 * Compile takes a solution root and a binaries root.
 */
namespace RaltaZa.Blocks.KnowledgeBase
{
    public interface IKbSiteCompiler
    {
        void Compile(string solutionRoot, string binariesRoot);
    }
}
