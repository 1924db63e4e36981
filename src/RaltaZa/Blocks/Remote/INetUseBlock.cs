/*
 * Use takes a share name, a username and a password; Close takes only the share name.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Remote
{
    [Intercept("LoggingInterceptor")]
    public interface INetUseBlock
    {
        void Use(string shareName, string username, string password);
        void Close(string shareName);
    }
}
