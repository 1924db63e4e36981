/*
 * Builds the knowledge base solution by resolving its .sln file under the solution root's
 * Tools\KnowledgeBase folder and handing that path to the injected compile block.
 */
using System.IO;
using RaltaZa.Blocks.Compile;

namespace RaltaZa.Blocks.KnowledgeBase
{
    public class KbSiteCompiler : IKbSiteCompiler
    {
        private readonly ICompileBlock m_CompileBlock;

        public KbSiteCompiler(ICompileBlock compileBlock)
        {
            this.m_CompileBlock = compileBlock;
        }

        public void Compile(string solutionRoot, string binariesRoot)
        {
            var kbSolutionPath = Path.Combine(solutionRoot, "Tools\\KnowledgeBase", "KnowledgeBase.sln");
            m_CompileBlock.Compile(kbSolutionPath);
        }
    }
}
