/*
 * Emails a user who is looked up in a directory service, copying a fixed infrastructure address
 * and, when known, the user's manager. If the lookup finds no user, the message goes to the
 * infrastructure address alone. In that case a greeting naming the user is prepended to the body.
 */
using ValraLor.Infrastructure.Common.Authentication;

namespace RaltaZa.Helpers
{
    public class UserByEmailNotifier : IUserByEmailNotifier
    {
        private const string RndInfraEmail = "RnDinfra@company.example";

        private readonly IEmailSender m_EmailSender;

        private readonly IDirectoryServicesIntegrationServiceFactory m_DirectoryServicesIntegrationServiceFactory;

        public UserByEmailNotifier(IEmailSender emailSender, IDirectoryServicesIntegrationServiceFactory directoryServicesIntegrationServiceFactory)
        {
            this.m_EmailSender = emailSender;
            this.m_DirectoryServicesIntegrationServiceFactory = directoryServicesIntegrationServiceFactory;
        }

        public void NotifyUserByEmail(string username, string subject, string body, bool isBodyHtml = false)
        {
            // A directory service is created on each call for a fixed directory name.
            var provider = this.m_DirectoryServicesIntegrationServiceFactory.CreateDirectoryServicesIntegrationService("QUALISYSTEMS");
            var user = provider.GetUserDetails(username);

            if (user == null)
            {
                // Unknown user: the infrastructure address becomes the recipient, and the body is
                // prefixed with "Hello, " plus the username and a CRLF.
                this.m_EmailSender.SendEmail(
                    subject,
                    $"Hello, {username}\r\n{body}",
                    RndInfraEmail,
                    isBodyHtml,
                    null,
                    null);
            }
            else
            {
                var manager = provider.GetUserManager(username);

                // Cc addresses are joined with a semicolon. Without a manager, only the
                // infrastructure address is copied.
                string cc = RndInfraEmail;
                if (manager != null)
                {
                    cc = cc + ";" + manager.Email;
                }

                this.m_EmailSender.SendEmail(
                    subject,
                    body,
                    user.Email,
                    isBodyHtml,
                    null,
                    cc);
            }
        }
    }
}
