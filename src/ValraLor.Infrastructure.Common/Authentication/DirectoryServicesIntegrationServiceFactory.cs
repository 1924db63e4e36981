using System;
using System.Configuration;
using System.IO;

namespace ValraLor.Infrastructure.Common.Authentication
{
    /// <summary>
    /// Creates directory services that read a users file instead of a directory server.
    /// The file is named by the appSetting <see cref="UsersFileSettingKey"/> (a path relative to the
    /// program's folder, or absolute); its format is described on UsersFileDirectoryService (userName|email|displayName[|managerUserName] a line; see Authentication/DirectoryUsers.example.txt).
    /// </summary>
    public class DirectoryServicesIntegrationServiceFactory : IDirectoryServicesIntegrationServiceFactory
    {
        public const string UsersFileSettingKey = "DirectoryServicesUsersFile";

        private readonly string m_UsersFilePath;

        public DirectoryServicesIntegrationServiceFactory()
            : this(null)
        {
        }

        /// <param name="usersFilePath">The users file; when null, the appSetting names it.</param>
        public DirectoryServicesIntegrationServiceFactory(string usersFilePath)
        {
            m_UsersFilePath = usersFilePath;
        }

        public IDirectoryServicesIntegrationService CreateDirectoryServicesIntegrationService(string domain)
        {
            return new UsersFileDirectoryService(domain, ResolveUsersFilePath());
        }

        private string ResolveUsersFilePath()
        {
            var path = m_UsersFilePath ?? ConfigurationManager.AppSettings[UsersFileSettingKey];
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ConfigurationErrorsException(string.Format(
                    "The appSetting '{0}' must name the users file that stands in for the directory.", UsersFileSettingKey));
            }

            path = path.Trim().Replace('\\', Path.DirectorySeparatorChar);
            return Path.IsPathRooted(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }
    }
}
