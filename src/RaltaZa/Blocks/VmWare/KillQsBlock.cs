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
        /// <param name="mArgs">
        /// The m args.
        /// </param>
        /// <param name="mLogger">
        /// The m logger.
        /// </param>
        /// <param name="mHelper">
        /// The m helper.
        /// </param>
        public KillQsBlock(IInstallationFlowArgs mArgs, IRaltaZaLogger mLogger, IProcessRunnerHelper mHelper)
        {
            this.m_Args = mArgs;
            this.m_Logger = mLogger;
            this.m_Helper = mHelper;
        }

        /// <summary>
        /// The kill qs process.
        /// </summary>
        public void KillQsProcess(string ipAddress)
        {
            var processArguments = string.Format("/c taskkill /s {0}  /u {1} /p {2} /IM Bravebex*", EscapeForCmd(ipAddress), EscapeForCmd(this.m_Args.VmUser), EscapeForCmd(this.m_Args.VmPassword));     
            var result = this.m_Helper.Run(@"C:\Windows\System32\cmd.exe", processArguments);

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
