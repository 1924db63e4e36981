// Stand-in for FluentTc's RemoteTc: connects to the TeamCity server named by the caller (new RemoteTc().Connect(h => h.ToHost(..).AsUser(..))).
using System;
using TeamCitySharp.Connection;

namespace FluentTc
{
    public class RemoteTc
    {
        public IConnectedTc Connect(Action<TeamCityConfigurationBuilder> connect)
        {
            var configuration = new TeamCityConfigurationBuilder();
            connect(configuration);
            if (string.IsNullOrEmpty(configuration.Host))
            {
                throw new ArgumentException("The TeamCity host was not given (ToHost)");
            }

            var caller = new TeamCityCaller(configuration.Host, false);
            if (configuration.UserName != null)
            {
                caller.Connect(configuration.UserName, configuration.Password);
            }

            return new ConnectedTc(caller);
        }
    }
}
