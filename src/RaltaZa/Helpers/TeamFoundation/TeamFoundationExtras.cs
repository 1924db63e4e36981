/*
 * Queries a fixed TFS collection for team projects, path existence and item listings, and
 * downloads single files or whole folder trees to disk. Each public method connects anew through
 * CreateVersionControlServer rather than holding a connection. DownloadFolder lists every item
 * under a server folder, maps each server path to a local path under the target folder, then
 * creates folders and downloads files in listing order.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class TeamFoundationExtras : ITeamFoundationExtras
    {
        public TeamProject[] GetAllTeamProjects()
        {
            var tfs = CreateVersionControlServer();
            return tfs.GetAllTeamProjects(true);
        }

        public bool PathExists(string path)
        {
            var tfs = CreateVersionControlServer();
            return tfs.ServerItemExists(path, ItemType.Any);
        }

        public TeamFoundationItem[] GetItemsRecursive(string serverItem)
        {
            var tfs = CreateVersionControlServer();

            var items = tfs.GetItems(serverItem, RecursionType.Full);
            // Items come back with an empty local path; DownloadFolder fills it in.
            return items.Items.Select(CreateTeamFoundationItem)
                        .ToArray();
        }

        private static TeamFoundationItem CreateTeamFoundationItem(Item item)
        {
            var itemType = item.ItemType == ItemType.Folder ? TeamFoundationItemType.Folder : TeamFoundationItemType.File;
            return new TeamFoundationItem(itemType, string.Empty, item.ServerItem);
        }

        public void DownloadFile(string serverItem, string localItem)
        {
            var tfs = CreateVersionControlServer();
            tfs.GetItem(serverItem).DownloadFile(localItem);
        }

        /// <summary>
        /// Fetches the item as it was at the given changeset rather than the latest.
        /// </summary>
        public void DownloadFile(string serverItem, int changeset, string localItem)
        {
            var tfs = CreateVersionControlServer();
            tfs.GetItem(serverItem, new ChangesetVersionSpec(changeset)).DownloadFile(localItem);
        }

        public System.Collections.Generic.IEnumerable<TeamFoundationItem> DownloadFolder(string serverFolder, string localFolder)
        {
            var serverItems = GetItemsRecursive(serverFolder);

            foreach (var serverItem in serverItems)
            {
                // Strips the server folder prefix and turns slashes into backslashes: with
                // serverFolder $/Proj/Web, $/Proj/Web/css/site.css becomes \css\site.css, then
                // localFolder\css\site.css; the folder itself maps to localFolder.
                serverItem.LocalItem = serverItem.ServerItem.Substring(serverFolder.Length);
                serverItem.LocalItem = serverItem.LocalItem.Replace('/', '\\');
                // Trimming the leading backslash keeps Path.Combine from treating the tail as
                // rooted and dropping localFolder.
                serverItem.LocalItem = Path.Combine(localFolder, serverItem.LocalItem.Trim('\\'));
                if (serverItem.ItemType == TeamFoundationItemType.Folder)
                    Directory.CreateDirectory(serverItem.LocalItem);
                else
                    DownloadFile(serverItem.ServerItem, serverItem.LocalItem);
            }

            // Returns the same items, now with LocalItem set.
            return serverItems.ToArray();
        }

        private static VersionControlServer CreateVersionControlServer()
        {
            // The collection address is fixed here, so every method talks to the same server.
            var tfs = new TfsTeamProjectCollection(new Uri("http://tfs.example:8080/tfs"));
            return tfs.GetService<VersionControlServer>();
        }
    }

    /// <summary>
    /// Holder for one listed item: type and server path are fixed, the local path is settable.
    /// </summary>
    public class TeamFoundationItem : ITeamFoundationItem
    {
        private readonly TeamFoundationItemType m_ItemType;
        private readonly string m_ServerItem;
        private string localItem;
        public string LocalItem { get => localItem; set => localItem = value; }

        public TeamFoundationItem(TeamFoundationItemType itemType, string localItem, string serverItem)
        {
            m_ItemType = itemType;
            LocalItem = localItem;
            m_ServerItem = serverItem;
        }

        public TeamFoundationItemType ItemType
        {
            get { return m_ItemType; }
        }

        public string ServerItem
        {
            get { return m_ServerItem; }
        }
    }
}
