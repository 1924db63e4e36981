/*
 * Runner that compiles a solution, first deleting the binaries folder of the chosen flavor when
 * ShouldCleanupBinaries is set.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Cleanups;
using RaltaZa.Blocks.Compile;

namespace RaltaZa.Runners.Compile
{
    [Intercept("LoggingInterceptor")]
    public class CompileRunner : IRunner
    {
        private readonly ICompileArgs m_Args;
        private readonly IDeleteFolderBlock m_DeleteFolderBlock;
        private readonly ICompileBlock m_CompileBlock;

        public CompileRunner(ICompileArgs args, IDeleteFolderBlock deleteFolderBlock, ICompileBlock compileBlock)
        {
            m_Args = args;
            m_DeleteFolderBlock = deleteFolderBlock;
            m_CompileBlock = compileBlock;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            // Deletion comes before compiling, so the build writes into a fresh folder.
            // BinariesRoot is SolutionRoot\Binaries\Flavor, so the other flavors' folders are
            // kept.
            if (m_Args.ShouldCleanupBinaries)
                m_DeleteFolderBlock.Delete(m_Args.BinariesRoot);

            // The solution path is not combined with SolutionRoot here.
            m_CompileBlock.Compile(m_Args.SolutionToBuild);
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
