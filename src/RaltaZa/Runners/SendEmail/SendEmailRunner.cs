/*
 * Sends one email by passing subject, body, recipient, HTML flag and attachments from
 * ISendEmailArgs to IBuildEmailSender.SendEmail. The runner is marked for the logging interceptor.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers;

namespace RaltaZa.Runners.SendEmail
{
    [Intercept("LoggingInterceptor")]
    public class SendEmailRunner : IRunner
    {
        private readonly ISendEmailArgs m_Args;
        private readonly IBuildEmailSender m_BuildEmailSender;

        public SendEmailRunner(ISendEmailArgs args, IBuildEmailSender buildEmailSender)
        {
            m_Args = args;
            m_BuildEmailSender = buildEmailSender;
        }

        public void Execute()
        {
            // The sender takes subject and body before the recipient, which differs from the order
            // the options are declared in.
            m_BuildEmailSender.SendEmail(m_Args.Subject, m_Args.Body, m_Args.To, m_Args.IsBodyHtml, m_Args.Attachments);
        }
        public string Name { get { return GetType().Name; } }
    }
}
