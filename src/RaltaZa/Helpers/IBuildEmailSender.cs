/*
 * Sends a build email; the body is HTML by default and attachments default to null.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IBuildEmailSender
    {
        void SendEmail(string subject, string body, string recipients, bool isBodyHtml = true, string attachments = null);
    }
}
