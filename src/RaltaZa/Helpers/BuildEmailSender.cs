/*
 * Wraps an email sender so that, when a build name is set, it is appended to the subject: "Tests
 * failed" with build "Main" becomes "Tests failed (Main)". All other arguments pass through
 * unchanged.
 */
using RaltaZa.Runners;

namespace RaltaZa.Helpers
{
    public class BuildEmailSender : IBuildEmailSender
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IEmailSender m_EmailSender;

        public BuildEmailSender(IBuildInfo buildInfo, IEmailSender emailSender)
        {
            m_BuildInfo = buildInfo;
            m_EmailSender = emailSender;
        }

        public void SendEmail(string subject, string body, string recipients, bool isBodyHtml = true,
            string attachments = null)
        {
            // A null or empty build name leaves the subject untouched.
            if (!string.IsNullOrEmpty(m_BuildInfo.BuildName))
                subject += string.Format(" ({0})", m_BuildInfo.BuildName);

            m_EmailSender.SendEmail(subject, body, recipients, isBodyHtml, attachments);
        }
    }
}
