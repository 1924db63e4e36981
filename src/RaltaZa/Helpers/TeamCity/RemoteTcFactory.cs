/*
 * Opens a FluentTc connection to the TeamCity host, logged in with the user name and password from
 * the connection details; every call makes a new connection.
 */
using FluentTc;
using RaltaZa.Helpers.TeamCity.Domain;

namespace RaltaZa.Helpers.TeamCity
{
    public class RemoteTcFactory : IRemoteTcFactory
    {
        private readonly ITeamCityConnectionDetails m_ConnectionDetails;

        public RemoteTcFactory(ITeamCityConnectionDetails connectionDetails)
        {
            m_ConnectionDetails = connectionDetails;
        }

        public IConnectedTc ConnectToRemoteTc()
        {
            return new RemoteTc().Connect(connect => connect
                .ToHost(m_ConnectionDetails.ServerHost)
                .AsUser(m_ConnectionDetails.Username, m_ConnectionDetails.Password));
        }
    }
}
