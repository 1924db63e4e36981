/*
 * Build settings plus email recipients, subject, body and an HTML body flag.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;

namespace RaltaZa.Runners.SendEmail
{
    public interface ISendEmailArgs : IBuildInfo
    {
        string To { get; }
        string Subject { get; }
        string Body { get; }
        bool IsBodyHtml { get; }

        /// <summary>
        /// BizArk makes Attachments a required argument shown in usage.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        string Attachments { get; }
    }
}
