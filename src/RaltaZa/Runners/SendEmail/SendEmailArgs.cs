/*
 * Declares options for sending one email. Recipient, subject and body are required; the HTML flag
 * and attachments are optional. SolutionRoot, BuildFlavor and BuildName always return empty, Debug
 * and null, so these base values cannot be set from here.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.SendEmail
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class SendEmailArgs : BuildArgsAndInfo, ISendEmailArgs
    {
        public override string SolutionRoot { get { return ""; } set {} }

        public override BuildFlavor BuildFlavor { get {return BuildFlavor.Debug; } set  {} }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string To { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string Subject { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string Body { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public bool IsBodyHtml { get; set; }

        /// <summary>
        /// A single string passed unchanged to IBuildEmailSender, which interprets it.
        /// </summary>
        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public string Attachments { get; set; }

        /// <summary>
        /// Always null here, whatever the base class would otherwise provide.
        /// </summary>
        public override string BuildName { get { return null; } }
    }
}
