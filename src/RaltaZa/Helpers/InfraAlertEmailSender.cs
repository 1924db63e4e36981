/*
 * Sends HTML infrastructure alerts to a fixed recipient list, prefixing each subject with "[Infra
 * Alert] ".
 */
namespace RaltaZa.Helpers
{
    public class InfraAlertEmailSender : IInfraAlertEmailSender
    {
        public const string ITEmail = "it-team@company.example";
        private const string InfraRecipients = "infra-team@company.example";

        private readonly IEmailSender m_EmailSender;

        public InfraAlertEmailSender(IEmailSender emailSender)
        {
            m_EmailSender = emailSender;
        }

        public void SendEmail(string subject, string body, string cc = null, string attachments = null)
        {
            // The cc and attachments arguments are passed in EmailSender's order, attachments
            // first and CC last.
            m_EmailSender.SendEmail("[Infra Alert] " + subject, body, InfraRecipients, true, attachments, cc);
        }
    }
}
