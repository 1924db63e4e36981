/*
 * Runs the copy step with one ICopyFiles2Wrapper.CopyFiles call, forwarding the parsed arguments.
 * BinariesRoot and Platform come from ICopyFilesArgs rather than from CopyFilesArgs' own declared
 * options.
 */
using RaltaZa.Blocks.Setups;

namespace RaltaZa.Runners.CopyFiles
{
    public class CopyFilesRunner : IRunner
    {
        private readonly ICopyFilesArgs m_Args;
        private readonly ICopyFiles2Wrapper m_CopyFiles;

        public CopyFilesRunner(ICopyFilesArgs args, ICopyFiles2Wrapper copyFiles)
        {
            m_Args = args;
            m_CopyFiles = copyFiles;
        }

        public void Execute()
        {
            // Arguments are positional and must follow the wrapper's order: XML path, binaries
            // root, target, flavor, platform, brand.
            m_CopyFiles.CopyFiles(m_Args.CopyFilesXmlPath, m_Args.BinariesRoot, m_Args.TargetPath, m_Args.BuildFlavor, m_Args.Platform, m_Args.BrandName);
        }
        public string Name { get { return GetType().Name; } }
    }
}
