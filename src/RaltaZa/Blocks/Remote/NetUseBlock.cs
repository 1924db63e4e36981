using System;
using System.IO;
using System.Linq;
using RaltaZa.Helpers;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Remote
{
    /// <summary>
    /// Stand-in for `net use`: the share \\host\share is the folder &lt;root&gt;/host/share (root = the environment variable
    /// NET_USE_STANDIN_ROOT, else the appSetting NetUseStandInRoot).
    /// Use creates that folder and Use/Close are recorded in &lt;root&gt;/host/net-use.log;
    /// off Windows, <see cref="ToLocalPath"/> turns paths on a share into paths in its folder.
    /// </summary>
    public class NetUseBlock : INetUseBlock
    {
        private static readonly char[] m_Separators = { '\\', '/' };
        private readonly IRaltaZaLogger m_Logger;

        public NetUseBlock(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void Use(string shareName, string username, string password)
        {
            var folder = MapShare(shareName);
            m_Logger.Info("net use {0} /user:{1}: {2}", shareName, username, folder);
            Directory.CreateDirectory(folder);
            Record(shareName, "use " + shareName + " /user:" + username);
        }

        public void Close(string shareName)
        {
            Record(shareName, "delete " + shareName);
        }

        /// <summary>
        /// The folder of a UNC path (\\host\share\...) off Windows; any other path, and every path on Windows, as it is.
        /// </summary>
        public static string ToLocalPath(string path)
        {
            var isUnc = path != null && path.Length > 2 && m_Separators.Contains(path[0]) && m_Separators.Contains(path[1]);
            return isUnc && Path.DirectorySeparatorChar != '\\' ? MapShare(path) : path;
        }

        private static string MapShare(string uncPath)
        {
            var parts = uncPath.Split(m_Separators, StringSplitOptions.RemoveEmptyEntries);
            var root = Environment.GetEnvironmentVariable("NET_USE_STANDIN_ROOT") ?? RaltaZaAppSettings.Instance.NetUseStandInRoot.Value;
            return Path.Combine(new[] { root }.Concat(parts).ToArray());
        }

        private static void Record(string shareName, string line)
        {
            var host = MapShare(shareName.Split(m_Separators, StringSplitOptions.RemoveEmptyEntries)[0]);
            Directory.CreateDirectory(host);
            File.AppendAllText(Path.Combine(host, "net-use.log"), line + Environment.NewLine);
        }
    }
}
