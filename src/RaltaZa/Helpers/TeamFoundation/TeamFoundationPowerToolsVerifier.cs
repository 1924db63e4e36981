/*
 * Locates the Team Foundation power-tools executable on the machine. It returns the first existing
 * path among a configured location and a fixed install location, and throws RaltaZaFailedException
 * when neither exists.
 */
using System.IO;
using System.IO.Abstractions;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationPowerToolsVerifier : ITeamFoundationPowerToolsVerifier
    {
        /// <summary>
        /// This is computed once when the type is first used: the configured TfptPath is combined
        /// with the application directory. If the configured value is absolute, Path.Combine
        /// returns it unchanged.
        /// </summary>
        internal static readonly string TfptLocation = Path.Combine(PathHelper.GetApplicationDirectory(), RaltaZaAppSettings.Instance.TfptPath.Value);
        internal const string TfptLocation2013 = @"C:\Program Files (x86)\Microsoft Team Foundation Server 2013 Power Tools\TFPT.EXE";

        private readonly IFileSystem m_FileSystem;
        public TeamFoundationPowerToolsVerifier(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        /// <summary>
        /// The configured location is checked first, so it overrides the fixed path whenever both
        /// exist.
        /// </summary>
        public string Verify()
        {
            if (m_FileSystem.File.Exists(TfptLocation))
            {
                return TfptLocation;
            }
            if (m_FileSystem.File.Exists(TfptLocation2013))
            {
                return TfptLocation2013;
            }
            throw new RaltaZaFailedException("Team Foundation Power Tools are missing on agent");
        }
    }
}
