/*
 * Looks up users and their managers for one domain in a pipe-separated users file. Every call
 * re-reads and parses the whole file into a case-insensitive dictionary. Queried names lose any
 * DOMAIN\ prefix, as names in the file do, so both sides use the same keys. The domain is used
 * only in the file-not-found message.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ValraLor.Infrastructure.Common.Authentication
{
    /// <summary>
    /// A directory read from a text file, one user a line, fields separated by '|':
    /// <c>userName|email|displayName[|managerUserName]</c>. Blank lines and lines starting with '#' are skipped.
    /// Names match case-insensitively; a "DOMAIN\" prefix on a name (in the file or in a query) is ignored.
    /// The file is read on every query, so edits are seen at once. Example: Authentication/DirectoryUsers.example.txt.
    /// </summary>
    internal sealed class UsersFileDirectoryService : IDirectoryServicesIntegrationService
    {
        private readonly string m_Domain;
        private readonly string m_UsersFilePath;

        public UsersFileDirectoryService(string domain, string usersFilePath)
        {
            m_Domain = domain;
            m_UsersFilePath = usersFilePath;
        }

        public IDirectoryUser GetUserDetails(string userName)
        {
            DirectoryUser user;
            // An unknown name gives null. A null or empty name becomes the empty key, which a line
            // with an empty name field would match.
            return ReadUsers().TryGetValue(StripDomain(userName), out user) ? user : null;
        }

        public IDirectoryUser GetUserManager(string userName)
        {
            var users = ReadUsers();
            DirectoryUser user;
            // A user with no manager field, or an empty one, gives null, not an error.
            if (!users.TryGetValue(StripDomain(userName), out user) || string.IsNullOrEmpty(user.ManagerUserName))
            {
                return null;
            }

            DirectoryUser manager;
            // The manager must have a line of its own, or the result is null. Only one level is
            // followed.
            return users.TryGetValue(user.ManagerUserName, out manager) ? manager : null;
        }

        private Dictionary<string, DirectoryUser> ReadUsers()
        {
            if (!File.Exists(m_UsersFilePath))
            {
                throw new FileNotFoundException(string.Format("The users file of domain '{0}' was not found: {1}", m_Domain, m_UsersFilePath), m_UsersFilePath);
            }

            // Names that differ only in case map to the same user.
            var users = new Dictionary<string, DirectoryUser>(StringComparer.OrdinalIgnoreCase);
            var lineNumber = 0;
            // lineNumber counts every physical line, skipped ones included, so error messages
            // point at the file's real line.
            foreach (var rawLine in File.ReadAllLines(m_UsersFilePath))
            {
                lineNumber++;
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }

                var fields = line.Split('|');
                // Fields after the fourth are ignored. A line with fewer than three fields fails
                // the whole read.
                if (fields.Length < 3)
                {
                    throw new InvalidDataException(string.Format("{0}({1}): expected userName|email|displayName[|manager], found '{2}'.", m_UsersFilePath, lineNumber, rawLine));
                }

                var user = new DirectoryUser(
                    StripDomain(fields[0].Trim()),
                    fields[1].Trim(),
                    fields[2].Trim(),
                    fields.Length > 3 ? StripDomain(fields[3].Trim()) : null);
                // The indexer, unlike Add, lets a later line for the same name replace an earlier
                // one instead of throwing.
                users[user.UserName] = user;
            }

            return users;
        }

        private static string StripDomain(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return string.Empty;
            }

            var separator = userName.LastIndexOf('\\');
            return separator < 0 ? userName : userName.Substring(separator + 1);
        }

        private sealed class DirectoryUser : IDirectoryUser
        {
            public DirectoryUser(string userName, string email, string displayName, string managerUserName)
            {
                UserName = userName;
                Email = email;
                DisplayName = displayName;
                ManagerUserName = managerUserName;
            }

            public string UserName { get; private set; }

            public string Email { get; private set; }

            public string DisplayName { get; private set; }

            public string ManagerUserName { get; private set; }
        }
    }
}
