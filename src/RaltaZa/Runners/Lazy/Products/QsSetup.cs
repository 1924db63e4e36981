/*
 * Setup product for the lazy runner, built directly on its interface rather than on the shared
 * product base. Its drop folder is a fixed subfolder of the drop root. CopyToDrop fills that
 * folder by passing one XML file under the solution root to the copy wrapper. Configure does
 * nothing, and Run starts the setup executable from a fixed path inside the drop folder.
 */
using System.Diagnostics;
using System.IO;
using RaltaZa.Blocks.Setups;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Runners.Lazy.Products
{
    class QsSetup : IQsSetup
    {
        private readonly ISetupOptions m_SetupOptions;
        private readonly ILazyProductDependencies m_ProductDependencies;
        private readonly ICopyFiles2Wrapper m_CopyFiles2Wrapper;
        private readonly IFileSystem m_FileSystem;

        public QsSetup(ISetupOptions setupOptions, ILazyProductDependencies productDependencies, ICopyFiles2Wrapper copyFiles2Wrapper,
            IFileSystem fileSystem)
        {
            m_SetupOptions = setupOptions;
            m_ProductDependencies = productDependencies;
            m_CopyFiles2Wrapper = copyFiles2Wrapper;
            m_FileSystem = fileSystem;
        }

        public string Shortcut
        {
            get {return "su";}
        }

        public string Name
        {
            get { return "QS Setup"; }
        }

        public string Alias
        {
            get { return "QsSetup"; }
        }

        public string RunFilename
        {
            get { return "QsSetup.exe"; }
        }

        public string RunArguments
        {
            get { return string.Empty; }
        }

        private string DropFolder
        {
            get
            {
                return Path.Combine(m_ProductDependencies.LazyArgs.DropRoot, "QsSetup");
            }
        }

        public void CopyToDrop()
        {
            CopyXmlToDrop(@"Setup\Output\Suite\CloudShellCore.xml");
        }

        /// <summary>
        /// The wrapper receives the XML path joined to the solution root, the binaries root, and
        /// the drop folder, or a subfolder of it when dropSubFolder is given.
        /// </summary>
        private void CopyXmlToDrop(string xmlPath, string dropSubFolder = null)
        {
            var buildInfo = m_ProductDependencies.LazyArgs;
            var dropFolder = DropFolder;
            if (!string.IsNullOrEmpty(dropSubFolder))
                dropFolder = Path.Combine(dropFolder, dropSubFolder);

            m_CopyFiles2Wrapper.CopyFiles(Path.Combine(buildInfo.SolutionRoot, xmlPath), buildInfo.BinariesRoot, dropFolder);
        }

        /// <summary>
        /// There is no configuration step, so calling this has no effect.
        /// </summary>
        public void Configure(bool silent, bool debug, bool waitForExit = true)
        {
        }

        public void Run(bool debug)
        {
            // Debug true with Data "d1" gives "/debug:true /data:\"d1\"". Debug false with the
            // same Data gives " /data:\"d1\"", with a leading space.
            var args = debug ? "/debug:true" : string.Empty;
            if (!string.IsNullOrEmpty(m_SetupOptions.Data))
                args += string.Format(" /data:\"{0}\"", m_SetupOptions.Data);

            var filePath = Path.Combine(DropFolder, "CloudShell", "Data", RunFilename); 
            // The process starts without waiting and without an exit-code check, unlike products
            // launched through RunProcess.
            Process.Start(filePath, args);
        }
    }
}
