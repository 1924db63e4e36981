/*
 * Reconfigures an existing machine in place. It maps the machine's C$ share, connects through the
 * host and logs into the guest. It then runs batch files from C:\keys around a fresh copy of the
 * server build into C:\temp, and finally runs the copied configuration tool silently. Once the
 * dated screenshot folder exists, a screenshot is taken in finally whether or not the guest steps
 * succeed. The guest connection is disposed by the using block after that screenshot.
 */
namespace RaltaZa.Runners.FastQsConfig
{
    using System;
    using System.IO;
    using System.IO.Abstractions;

    using Autofac.Extras.DynamicProxy2;

    using RaltaZa.Blocks.Remote;
    using RaltaZa.Blocks.Setups;
    using RaltaZa.Blocks.VmWare;
    using RaltaZa.Helpers.Vm;

    /// <summary>
    /// Command runner for FastQsConfig
    /// </summary>
    [Intercept("LoggingInterceptor")]
    public class FastQsConfigRunner : IRunner
    {
        #region Constants and Fields
        /// <summary>
        /// The m _ args.
        /// </summary>
        private readonly IFastQsConfigArgs m_Args;

        private readonly IConnectVmBlock m_ConnectVmBlock;

        private readonly ICopyFiles2Wrapper m_CopyFiles;

        private readonly INetUseBlock m_NetUseBlock;

        private readonly ITakePrintScreenBlock m_PrintScreenBlock;

        private readonly IFileSystem m_FileSystem;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Default Ctor
        /// </summary>
        public FastQsConfigRunner(IFastQsConfigArgs args, ICopyFiles2Wrapper copyFiles, IConnectVmBlock connectVmBlock, INetUseBlock netUseBlock, ITakePrintScreenBlock printScreenBlock, IFileSystem fileSystem)
        {
            this.m_ConnectVmBlock = connectVmBlock;
            this.m_NetUseBlock = netUseBlock;
            this.m_PrintScreenBlock = printScreenBlock;
            this.m_FileSystem = fileSystem;
            this.m_Args = args;
            this.m_CopyFiles = copyFiles;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the name of the runner.
        /// </summary>
        public string Name
        {
            get
            {
                return this.GetType().Name;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The execute.
        /// </summary>
        public void Execute()
        {
            // The share is mapped before any guest work because the copy step writes to
            // \\Ip_Vm\c$\temp from this machine.
            this.m_NetUseBlock.Use(@"\\" + this.m_Args.Ip_Vm + @"\c$", this.m_Args.VmUser, this.m_Args.VmPassword);

            using (var vm = this.m_ConnectVmBlock.ConnectVm(this.m_Args.hostName, this.m_Args.userName, this.m_Args.password, this.m_Args.vmName))
            {
                // The folder is created before the try so that the finally block always has a path
                // to write to. If creating it throws, no guest step runs and no screenshot is
                // taken.
                var dateFolderPath = this.CreateDateFolder("ScreenShotsFastQsConfig");
                try
                {
                    vm.LoginInGuest(this.m_Args.VmUser, this.m_Args.VmPassword);
                    // The order of the batch files is fixed. KillQsconfig and RestoreDatabase run
                    // before the copy, and AddQsConfig runs after it, before the configuration
                    // tool starts.
                    vm.RunProgramInGuest(@"C:\keys\KillQsconfig.bat");
                    vm.RunProgramInGuest(@"C:\keys\RestoreDatabase.bat");

                    var localTcTempFolder = @"\\" + this.m_Args.Ip_Vm + @"\c$\temp";
                    var setupXmlPath = Path.Combine(this.m_Args.SolutionRoot, @"Setup\Input\Server\Server.xml");
                   
                    // Copy files to vm
                    this.m_CopyFiles.CopyFiles(setupXmlPath, this.m_Args.BinariesRoot, localTcTempFolder, this.m_Args.BuildFlavor,this.m_Args.Platform);

                    // This step runs after the copy so the guest sees the new files. The next line
                    // starts the copied QsConfig.exe with /silent and an eight-minute limit, using
                    // the guest-local C:\temp path, which is the same folder as \\Ip_Vm\c$\temp.
                    vm.RunProgramInGuest(@"C:\keys\AddQsConfig.bat");

                    // Run QsConfig silently inside the vm
                    vm.RunProgramInGuest(@"C:\temp\QsConfig.exe", TimeSpan.FromMinutes(8), @"/silent");
                    
                }
                finally
                {
                    this.m_PrintScreenBlock.TakePrintScreen(vm, dateFolderPath);
                }
            }            
        }

        private string CreateDateFolder(string folderName)
        {
            // The last segment is built from the local clock in yyyy_MM_dd form with zero-padded
            // month and day, so runs on the same day share one folder under
            // ScreenShotsFastQsConfig.
            var dateFolderPath = Path.Combine(@"\\nas1.example\Engineering\Builds\Tests\", folderName, string.Format("{0}", DateTime.Now.ToString("yyyy_MM_dd")));
            // The directory is created through the path converted by NetUseBlock.ToLocalPath,
            // while the UNC form is returned for the screenshot block. Creating a folder that
            // already exists does not fail, so repeated runs on the same day reuse it.
            this.m_FileSystem.Directory.CreateDirectory(NetUseBlock.ToLocalPath(dateFolderPath));
            return dateFolderPath;
        }
        #endregion
    }
}
