namespace RaltaZa.Blocks.VmWare
{
    using System.IO;
    using System.Text;

    using RaltaZa.Runners.InstallationFlow;

    /// <summary>
    /// Command line args formatter 
    /// </summary>
    public class InstallationFlowRunnerArgsFormatterBlock : IInstallationFlowRunnerArgsFormatter
    {
        /// <summary>
        /// Double qoutation string
        /// </summary>
        private const string doubleQuote = "\"";

        /// <summary>
        /// args object
        /// </summary>
        private readonly IInstallationFlowArgs m_Args;

        /// <summary>
        /// Default Ctor
        /// </summary>
        /// <param name="args">
        /// The m args.
        /// </param>
        public InstallationFlowRunnerArgsFormatterBlock(IInstallationFlowArgs args)
        {
            this.m_Args = args;
        }

        /// <summary>
        /// Get the command line args
        /// </summary>
        /// <param name="suitePath">
        /// The suite path.
        /// </param>
        /// <returns>
        /// command line args
        /// </returns>
        public string GetCommandLineArgs(string suitePath)
        {
            // Paths are quoted so spaces in suitePath survive cmd parsing.
            string setupPath = WrapWithDoubleQuotes(Path.Combine(suitePath, @"CloudShell\Data\QsSetup.exe"));
            string answerFilePath = WrapWithDoubleQuotes(Path.Combine(suitePath, @"CloudShell\Utilities\AnswerFiles\StandaloneSqlServer.xml"));
   
          // E.g. ' /c cmdkey /add:builds /user:U /pass:P & "S\CloudShell\Data\QsSetup.exe" /silent
          // /answers:"S\...\StandaloneSqlServer.xml"'; with "&", setup runs whatever cmdkey
          // returns.
          return string.Format(
              @" " + @"/c cmdkey /add:builds /user:{2} /pass:{3} & " +
              "{0} /silent " +
               @"/answers:{1}",
                setupPath,
                answerFilePath,
                EscapeForCmd(this.m_Args.userName),
                EscapeForCmd(this.m_Args.password));
        }

        /// <summary>
        /// The wrap with double quotes.
        /// </summary>
        /// <param name="stringToWrap">
        /// The string to wrap.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private static string WrapWithDoubleQuotes(string stringToWrap)
        {
            return string.Format("{0}{1}{0}", doubleQuote, stringToWrap);
        }

        /// <summary>
        /// Escapes the cmd special characters of a value with a caret.
        /// </summary>
        private static string EscapeForCmd(string value)
        {
            // Null or empty is returned unchanged; string.Format renders null as empty text.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var builder = new StringBuilder();
            foreach (var c in value)
            {
                // Each cmd metacharacter gets a caret so it is taken literally, e.g. a&b becomes
                // a^&b and p"w becomes p^"w.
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
