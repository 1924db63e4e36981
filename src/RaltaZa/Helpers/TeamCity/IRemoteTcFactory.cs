/*
 * Creates a connected FluentTc client for a remote TeamCity.
 */
using FluentTc;

namespace RaltaZa.Helpers.TeamCity
{
    public interface IRemoteTcFactory
    {
        IConnectedTc ConnectToRemoteTc();
    }
}
