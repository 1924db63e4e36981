/*
 * Sends email; the caller states whether the body is HTML, and attachments and CC are optional.
 */
namespace RaltaZa.Helpers
{
    public interface IEmailSender
    {
        void SendEmail(string subject, string body, string recipients, bool isBodyHtml, string attachments = null, string ccRecipients = null);
    }
}
