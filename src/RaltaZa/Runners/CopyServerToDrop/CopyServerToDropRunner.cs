/*
 * Copies server build output into the temp folder of a remote machine over its administrative C$
 * share. The share is mapped with the machine credentials first, and then the pitcher block pulls
 * "dev". Next, the copy block runs with the solution's Server.xml together with the binaries root,
 * build flavor and platform. The share connection is closed in finally whether or not the pull or
 * copy succeeds.
 */
namespace RaltaZa.Runners.CopyServerToDrop
{
    using System.IO;

    using Autofac.Extras.DynamicProxy2;

    using RaltaZa.Blocks.Pitcher;
    using RaltaZa.Blocks.Remote;
    using RaltaZa.Blocks.Setups;

    /// <summary>
    /// Copy server to drop
    /// </summary>
    [Intercept("LoggingInterceptor")]
    public class CopyServerToDropRunner : IRunner
    {
        /// <summary>
        /// args
        /// </summary>
        private readonly ICopyServerToDropArgs m_Args;

        private readonly ICopyFiles2Wrapper m_CopyFiles;

        /// <summary>
        /// NetUse block
        /// </summary>
        private readonly INetUseBlock m_NetUseBlock;

        /// <summary>
        /// IPitcher block
        /// </summary>
        private readonly IPitcherBlock m_PitcherBlock;

        public CopyServerToDropRunner(
            ICopyServerToDropArgs args,
            ICopyFiles2Wrapper copyFiles,
            INetUseBlock netUseBlock,
            IPitcherBlock pitcherBlock)
        {
            this.m_NetUseBlock = netUseBlock;
            this.m_PitcherBlock = pitcherBlock;
            this.m_Args = args;
            this.m_CopyFiles = copyFiles;
        }

        /// <summary>
        /// Execute the code
        /// </summary>
        public void Execute()
        {
            this.m_NetUseBlock.Use(@"\\" + this.m_Args.Ip_Vm + @"\c$", this.m_Args.VmUser, this.m_Args.VmPassword);
            try
            {
                var localTcTempFolder = @"\\" + this.m_Args.Ip_Vm + @"\c$\temp";
                // Server.xml is located under SolutionRoot, while the binaries come from the
                // separate BinariesRoot argument. Both are handed to the copy block, whose
                // destination is the remote c$\temp folder.
                var setupXmlPath = Path.Combine(this.m_Args.SolutionRoot, @"Setup\Input\Server\Server.xml");
                this.m_PitcherBlock.Pull("dev");
              this.m_CopyFiles.CopyFiles(setupXmlPath, this.m_Args.BinariesRoot, localTcTempFolder, this.m_Args.BuildFlavor,this.m_Args.Platform);
            }
            finally
            {
                // The close always runs, even when the pull or copy throws, so a failed run does
                // not leave the mapped share behind.
                this.m_NetUseBlock.Close(@"\\" + this.m_Args.Ip_Vm);
            }
        }

        /// <summary>
        /// Get the runner
        /// </summary>
        public string Name
        {
            get
            {
                return this.GetType().Name;
            }
        }
    }
}
