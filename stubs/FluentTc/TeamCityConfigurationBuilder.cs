// Stand-in for FluentTc's TeamCityConfigurationBuilder: the TeamCity host (name[:port] or base URL) and the user to connect as.
namespace FluentTc
{
    public class TeamCityConfigurationBuilder
    {
        internal string Host { get; private set; }

        internal string UserName { get; private set; }

        internal string Password { get; private set; }

        public TeamCityConfigurationBuilder ToHost(string host)
        {
            Host = host;
            return this;
        }

        public TeamCityConfigurationBuilder AsUser(string userName, string password)
        {
            UserName = userName;
            Password = password;
            return this;
        }
    }
}
