/*
 * Sends an alert email; CC and attachments are optional and default to null.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IInfraAlertEmailSender
    {
        void SendEmail(string subject, string body,string cc=null, string attachments = null);
    }
}
