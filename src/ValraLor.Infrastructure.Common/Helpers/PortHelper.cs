using System.Net;
using System.Net.Sockets;

namespace ValraLor.Infrastructure.Common.Helpers
{
    public static class PortHelper
    {
        /// <summary>
        /// True when nothing listens on the TCP port on this machine (a listener can be opened on it).
        /// </summary>
        public static bool IsPortFree(int port)
        {
            if (port <= 0 || port > IPEndPoint.MaxPort)
            {
                return false;
            }

            var listener = new TcpListener(IPAddress.Any, port);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// A TCP port the operating system reports as free (it hands one out for port 0).
        /// </summary>
        public static int GetFreePortFromWindows()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                return ((IPEndPoint)listener.LocalEndpoint).Port;
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
