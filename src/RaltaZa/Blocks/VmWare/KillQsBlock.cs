namespace RaltaZa.Blocks.VmWare
{
    using System.Text;

    using RaltaZa.Helpers;
    using RaltaZa.Logging;
    using RaltaZa.Runners.InstallationFlow;

    /// <summary>
    /// The kill qs block.
    /// </summary>
    public class KillQsBlock : IKillQsBlock
    {
        /// <summary>
        /// The m _ args.
        /// </summary>
        private readonly IInstallationFlowArgs m_Args;

        /// <summary>
        /// The m _ helper.
        /// </summary>
        private readonly IProcessRunnerHelper m_Helper;

        /// <summary>
        /// The m _ logger.
        /// </summary>
        private readonly IRaltaZaLogger m_Logger;

        /// <summary>
        /// Default Ctor
        /// </summary>
        /// <param name="args">
        /// The m args.
        /// </param>
        /// <param name="logger">
        /// The m logger.
        /// </param>
        /// <param name="helper">
        /// The m helper.
        /// </param>
        public KillQsBlock(IInstallationFlowArgs args, IRaltaZaLogger logger, IProcessRunnerHelper helper)
        {
            this.m_Args = args;
            this.m_Logger = logger;
            this.m_Helper = helper;
        }

        /// <summary>
        /// The kill qs process.
        /// </summary>
        public void KillQsProcess(string ipAddress)
        {
            // Kills, on the remote host, every process whose image name starts with "Bravebex",
            // using the guest credentials; escaping keeps "&" or "|" in a password from being read
            // as a command separator.
            var processArguments = string.Format("/c taskkill /s {0}  /u {1} /p {2} /IM Bravebex*", EscapeForCmd(ipAddress), EscapeForCmd(this.m_Args.VmUser), EscapeForCmd(this.m_Args.VmPassword));     
            // The taskkill result is not checked here.
            this.m_Helper.Run(@"C:\Windows\System32\cmd.exe", processArguments);

        }

        /// <summary>
        /// Escapes the cmd special characters of a value with a caret.
        /// </summary>
        private static string EscapeForCmd(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var builder = new StringBuilder();
            foreach (var c in value)
            {
                if ("^&|<>()%\"".IndexOf(c) >= 0)
                {
                    builder.Append('^');
                }

                builder.Append(c);
            }

            return builder.ToString();
        }
    }
}
