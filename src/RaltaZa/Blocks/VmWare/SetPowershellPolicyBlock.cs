namespace RaltaZa.Blocks.VmWare
{
    using RaltaZa.Helpers;
    using RaltaZa.Logging;

    /// <summary>
    /// Set Powershel policy block
    /// </summary>
    public class SetPowershellPolicyBlock : ISetPowershellPolicyBlock
    {
        /// <summary>
        /// The m _ logger.
        /// </summary>
        private readonly IRaltaZaLogger m_Logger;

        /// <summary>
        /// The m _ process runner helper.
        /// </summary>
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        /// <summary>
        /// Default Ctor
        /// </summary>
        /// <param name="logger">
        /// The m logger.
        /// </param>
        /// <param name="processRunnerHelper">
        /// The m process runner helper.
        /// </param>
        public SetPowershellPolicyBlock(IRaltaZaLogger logger, IProcessRunnerHelper processRunnerHelper)
        {
            this.m_Logger = logger;
            this.m_ProcessRunnerHelper = processRunnerHelper;
        }

        /// <summary>
        /// The set policy powershell.
        /// </summary>
        public void SetPolicyPowershell(string mode)
        {
            // mode is inserted without escaping, so it must hold no cmd metacharacters.
            string arguments = @"/c powershell set-executionpolicy "+mode + @" –force";


            // Run through both the System32 and SysWOW64 cmd.exe so the 64-bit and 32-bit
            // PowerShell hosts each get the policy.
            this.m_ProcessRunnerHelper.Run(@"C:\Windows\System32\cmd.exe", arguments);
            this.m_ProcessRunnerHelper.Run(@"C:\Windows\SysWOW64\cmd.exe", arguments);

        }
    }
}
