// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: VersionControlServer, working on the server tree, changesets and workspaces of the state folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public sealed class VersionControlServer
    {
        private readonly TfsTeamProjectCollection m_TeamProjectCollection;

        internal VersionControlServer(TfsTeamProjectCollection teamProjectCollection)
        {
            m_TeamProjectCollection = teamProjectCollection;
        }

        public TfsTeamProjectCollection TeamProjectCollection
        {
            get { return m_TeamProjectCollection; }
        }

        /// <summary>
        /// refresh is ignored; the server folder is listed again on every call, so changes on disk
        /// always show.
        /// </summary>
        public TeamProject[] GetAllTeamProjects(bool refresh)
        {
            lock (VersionControlStore.Lock)
            {
                var root = VersionControlStore.ServerRoot;
                if (!Directory.Exists(root))
                {
                    return new TeamProject[0];
                }
                return Directory.GetDirectories(root).Select(d => new TeamProject(Path.GetFileName(d)))
                    .OrderBy(p => p.Name).ToArray();
            }
        }

        public bool ServerItemExists(string path, ItemType itemType)
        {
            lock (VersionControlStore.Lock)
            {
                var type = VersionControlStore.LatestItemType(VersionControlStore.ResolveServerItem(path));
                return type != ItemType.Any && (itemType == ItemType.Any || itemType == type);
            }
        }

        public ItemSet GetItems(string path, RecursionType recursion)
        {
            lock (VersionControlStore.Lock)
            {
                return new ItemSet(VersionControlStore.ListLatest(VersionControlStore.ResolveServerItem(path), recursion).ToArray());
            }
        }

        public Item GetItem(string path)
        {
            lock (VersionControlStore.Lock)
            {
                return VersionControlStore.GetFileAt(VersionControlStore.ResolveServerItem(path), null);
            }
        }

        public Item GetItem(string path, VersionSpec version)
        {
            lock (VersionControlStore.Lock)
            {
                return VersionControlStore.GetFileAt(VersionControlStore.ResolveServerItem(path), version == null ? null : version.ChangesetNumber);
            }
        }

        /// <summary>
        /// includeChanges and includeDownloadInfo are not used here. In the TFS client, they
        /// control whether the changes and their download information are fetched.
        /// </summary>
        public Changeset GetChangeset(int changesetId, bool includeChanges, bool includeDownloadInfo)
        {
            lock (VersionControlStore.Lock)
            {
                var element = VersionControlStore.LoadChangesets().Root.Elements("Changeset")
                    .FirstOrDefault(c => (int)c.Attribute("id") == changesetId);
                if (element == null)
                {
                    throw new VersionControlException("Changeset " + changesetId + " does not exist");
                }
                return VersionControlStore.ToChangeset(element);
            }
        }

        public IEnumerable<Changeset> QueryHistory(string path, RecursionType recursion)
        {
            lock (VersionControlStore.Lock)
            {
                return VersionControlStore.QueryHistory(VersionControlStore.ResolveServerItem(path), recursion);
            }
        }

        // The stand-in's workspaces all belong to this computer.
        public Workspace[] QueryWorkspaces(string workspaceName, string workspaceOwner, string computer)
        {
            lock (VersionControlStore.Lock)
            {
                return VersionControlStore.LoadWorkspaces().Root.Elements("Workspace")
                    .Where(w => workspaceName == null || (string)w.Attribute("name") == workspaceName)
                    .Where(w => workspaceOwner == null || string.Equals(VersionControlStore.OwnerOf(w), workspaceOwner, System.StringComparison.OrdinalIgnoreCase))
                    .Select(w => new Workspace(this, (string)w.Attribute("name"), VersionControlStore.OwnerOf(w))).ToArray();
            }
        }

        public Workspace GetWorkspace(string localPath)
        {
            lock (VersionControlStore.Lock)
            {
                var workspace = VersionControlStore.LoadWorkspaces().Root.Elements("Workspace")
                    .Where(w => VersionControlStore.LocalToServer(w, localPath) != null)
                    .FirstOrDefault();
                if (workspace == null)
                {
                    throw new VersionControlException("There is no working folder mapping for " + localPath);
                }
                return new Workspace(this, (string)workspace.Attribute("name"), VersionControlStore.OwnerOf(workspace));
            }
        }
    }
}
