/*
 * Emails a user found by username; the body is plain text by default.
 */
namespace RaltaZa.Helpers
{
    public interface IUserByEmailNotifier
    {
        void NotifyUserByEmail(string username, string subject, string body, bool isBodyHtml=false);
    }
}
