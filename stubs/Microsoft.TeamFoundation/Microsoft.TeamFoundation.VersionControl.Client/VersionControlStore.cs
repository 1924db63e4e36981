// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: no real counterpart; the version-control "server" in the state folder.
//   vc/<path>                 latest server tree ($/<path>)
//   vc-history/<id>/<path>    content each changeset added or edited (0 = content before its first recorded change)
//   changesets.xml            <Changesets><Changeset id owner committer date comment><Change item type itemType/></Changeset></Changesets>
//   workspaces.xml            <Workspaces><Workspace name owner><Mapping serverItem localItem/><PendingChange serverItem localItem type itemType/></Workspace></Workspaces>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Common;
using Microsoft.TeamFoundation.Framework.Client;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    internal static class VersionControlStore
    {
        internal static readonly object Lock = new object();

        internal static string ServerRoot
        {
            get { return TfsStandInRoot.Combine("vc"); }
        }

        private static string ChangesetsFile
        {
            get { return TfsStandInRoot.Combine("changesets.xml"); }
        }

        private static string WorkspacesFile
        {
            get { return TfsStandInRoot.Combine("workspaces.xml"); }
        }

        // ---- server paths

        internal static string NormalizeServerItem(string serverItem)
        {
            var item = serverItem.Replace('\\', '/').TrimEnd('/');
            if (item == "$")
            {
                return "$/";
            }
            if (!item.StartsWith("$/", StringComparison.Ordinal))
            {
                throw new VersionControlException("Not a server path: " + serverItem);
            }
            return item;
        }

        internal static string ToDiskPath(string root, string serverItem)
        {
            var relative = NormalizeServerItem(serverItem).Substring(2);
            return relative.Length == 0 ? root : Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        internal static bool IsUnder(string item, string parent, RecursionType recursion)
        {
            if (string.Equals(item, parent, StringComparison.Ordinal))
            {
                return true;
            }
            if (recursion == RecursionType.None)
            {
                return false;
            }
            var prefix = parent == "$/" ? parent : parent + "/";
            if (!item.StartsWith(prefix, StringComparison.Ordinal))
            {
                return false;
            }
            return recursion == RecursionType.Full || item.IndexOf('/', prefix.Length) < 0;
        }

        // Server item for a server path, or for a local path mapped by any workspace.
        internal static string ResolveServerItem(string path)
        {
            if (path.StartsWith("$", StringComparison.Ordinal))
            {
                return NormalizeServerItem(path);
            }
            foreach (var workspace in LoadWorkspaces().Root.Elements("Workspace"))
            {
                var serverItem = LocalToServer(workspace, path);
                if (serverItem != null)
                {
                    return serverItem;
                }
            }
            throw new VersionControlException("There is no working folder mapping for " + path);
        }

        // ---- items

        internal static ItemType LatestItemType(string serverItem)
        {
            var disk = ToDiskPath(ServerRoot, serverItem);
            if (File.Exists(disk))
            {
                return ItemType.File;
            }
            return Directory.Exists(disk) ? ItemType.Folder : ItemType.Any;
        }

        internal static List<Item> ListLatest(string serverItem, RecursionType recursion)
        {
            var result = new List<Item>();
            var type = LatestItemType(serverItem);
            if (type == ItemType.Any)
            {
                return result;
            }
            var disk = ToDiskPath(ServerRoot, serverItem);
            result.Add(new Item(serverItem, type, disk));
            if (type == ItemType.Folder && recursion != RecursionType.None)
            {
                var option = recursion == RecursionType.Full ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                foreach (var entry in Directory.GetFileSystemEntries(disk, "*", option).OrderBy(e => e, StringComparer.Ordinal))
                {
                    var child = ToServerItem(entry);
                    result.Add(new Item(child, Directory.Exists(entry) ? ItemType.Folder : ItemType.File, entry));
                }
            }
            return result;
        }

        // Files under serverItem as they were at the changeset (null = latest).
        internal static List<Item> ListFilesAt(string serverItem, RecursionType recursion, int? changeset)
        {
            if (changeset == null)
            {
                return ListLatest(serverItem, recursion).Where(i => i.ItemType == ItemType.File).ToList();
            }
            var changes = LoadChanges();
            var candidates = ListLatest(serverItem, recursion).Where(i => i.ItemType == ItemType.File).Select(i => i.ServerItem)
                .Concat(changes.Where(c => c.ItemType == ItemType.File && IsUnder(c.Item, serverItem, recursion)).Select(c => c.Item))
                .Distinct(StringComparer.Ordinal)
                .OrderBy(i => i, StringComparer.Ordinal);
            var result = new List<Item>();
            foreach (var candidate in candidates)
            {
                var content = ContentAt(changes, candidate, changeset);
                if (content != null)
                {
                    result.Add(new Item(candidate, ItemType.File, content));
                }
            }
            return result;
        }

        internal static Item GetFileAt(string serverItem, int? changeset)
        {
            var content = ContentAt(LoadChanges(), serverItem, changeset);
            if (content == null)
            {
                var type = changeset == null ? LatestItemType(serverItem) : ItemType.Any;
                if (type == ItemType.Folder)
                {
                    return new Item(serverItem, ItemType.Folder, ToDiskPath(ServerRoot, serverItem));
                }
                throw new VersionControlException(string.Format("{0} does not exist at the specified version ({1})",
                    serverItem, changeset == null ? "latest" : "C" + changeset));
            }
            return new Item(serverItem, ItemType.File, content);
        }

        private static string ContentAt(List<ChangeRecord> changes, string serverItem, int? changeset)
        {
            var latest = ToDiskPath(ServerRoot, serverItem);
            if (changeset == null)
            {
                return File.Exists(latest) ? latest : null;
            }
            var itemChanges = changes.Where(c => c.Item == serverItem).ToList();
            var last = itemChanges.LastOrDefault(c => c.ChangesetId <= changeset.Value);
            if (last != null)
            {
                return last.ChangeType == ChangeType.Delete ? null : ExistingOrNull(HistoryPath(last.ChangesetId, serverItem));
            }
            if (!itemChanges.Any())
            {
                return File.Exists(latest) ? latest : null;
            }
            return ExistingOrNull(HistoryPath(0, serverItem));
        }

        private static string ExistingOrNull(string path)
        {
            return File.Exists(path) ? path : null;
        }

        private static string HistoryPath(int changesetId, string serverItem)
        {
            return ToDiskPath(TfsStandInRoot.Combine("vc-history", changesetId.ToString(CultureInfo.InvariantCulture)), serverItem);
        }

        private static string ToServerItem(string diskPath)
        {
            var relative = diskPath.Substring(ServerRoot.Length).TrimStart(Path.DirectorySeparatorChar);
            return "$/" + relative.Replace(Path.DirectorySeparatorChar, '/');
        }

        // ---- changesets

        internal static XDocument LoadChangesets()
        {
            return File.Exists(ChangesetsFile) ? XDocument.Load(ChangesetsFile) : new XDocument(new XElement("Changesets"));
        }

        internal static Changeset ToChangeset(XElement element)
        {
            var owner = (string)element.Attribute("owner");
            return new Changeset((int)element.Attribute("id"), (string)element.Attribute("comment"), (string)element.Attribute("committer"),
                owner, IdentityManagementService.FindDisplayName(owner),
                DateTime.Parse((string)element.Attribute("date"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
        }

        internal static IEnumerable<Changeset> QueryHistory(string serverItem, RecursionType recursion)
        {
            return LoadChangesets().Root.Elements("Changeset")
                .Where(c => c.Elements("Change").Any(ch => IsUnder((string)ch.Attribute("item"), serverItem, recursion)))
                .OrderByDescending(c => (int)c.Attribute("id"))
                .Select(ToChangeset)
                .ToList();
        }

        private static List<ChangeRecord> LoadChanges()
        {
            return LoadChangesets().Root.Elements("Changeset")
                .SelectMany(c => c.Elements("Change").Select(ch => new ChangeRecord((int)c.Attribute("id"), (string)ch.Attribute("item"),
                    (ChangeType)Enum.Parse(typeof(ChangeType), (string)ch.Attribute("type")),
                    (ItemType)Enum.Parse(typeof(ItemType), (string)ch.Attribute("itemType")))))
                .OrderBy(c => c.ChangesetId)
                .ToList();
        }

        // Applies the pending changes to the server tree and records them as a new changeset; returns its id.
        internal static int Commit(IList<PendingChange> changes, string owner, string comment)
        {
            var document = LoadChangesets();
            var recorded = LoadChanges();
            var id = document.Root.Elements("Changeset").Select(c => (int)c.Attribute("id")).DefaultIfEmpty(0).Max() + 1;
            var changeset = new XElement("Changeset",
                new XAttribute("id", id),
                new XAttribute("owner", owner),
                new XAttribute("committer", owner),
                new XAttribute("date", DateTime.Now.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("comment", comment ?? string.Empty));
            // Each change is applied as given, with no check that the server item changed since
            // the workspace got it, whereas a TFS server reports such a check-in as a conflict.
            foreach (var change in changes)
            {
                var serverPath = ToDiskPath(ServerRoot, change.ServerItem);
                if (change.ItemType == ItemType.File && change.ChangeType != ChangeType.Add && File.Exists(serverPath)
                    && !recorded.Any(r => r.Item == change.ServerItem))
                {
                    CopyFile(serverPath, HistoryPath(0, change.ServerItem));
                }
                if (change.ChangeType == ChangeType.Delete)
                {
                    if (Directory.Exists(serverPath))
                    {
                        Directory.Delete(serverPath, true);
                    }
                    else if (File.Exists(serverPath))
                    {
                        File.Delete(serverPath);
                    }
                }
                else if (change.ItemType == ItemType.Folder)
                {
                    Directory.CreateDirectory(serverPath);
                }
                else
                {
                    CopyFile(change.LocalItem, serverPath);
                    CopyFile(change.LocalItem, HistoryPath(id, change.ServerItem));
                }
                changeset.Add(new XElement("Change",
                    new XAttribute("item", change.ServerItem),
                    new XAttribute("type", change.ChangeType.ToString()),
                    new XAttribute("itemType", change.ItemType.ToString())));
            }
            document.Root.Add(changeset);
            document.Save(ChangesetsFile);
            return id;
        }

        internal static void CopyFile(string source, string target)
        {
            var directory = Path.GetDirectoryName(target);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            if (File.Exists(target))
            {
                File.SetAttributes(target, File.GetAttributes(target) & ~FileAttributes.ReadOnly);
            }
            File.Copy(source, target, true);
        }

        // ---- workspaces

        internal static XDocument LoadWorkspaces()
        {
            return File.Exists(WorkspacesFile) ? XDocument.Load(WorkspacesFile) : new XDocument(new XElement("Workspaces"));
        }

        internal static void SaveWorkspaces(XDocument document)
        {
            document.Save(WorkspacesFile);
        }

        internal static string OwnerOf(XElement workspace)
        {
            return (string)workspace.Attribute("owner") ?? Environment.UserName;
        }

        internal static string LocalToServer(XElement workspace, string localPath)
        {
            var full = Path.GetFullPath(localPath).TrimEnd(Path.DirectorySeparatorChar);
            var mapping = workspace.Elements("Mapping")
                .Select(m => new { Server = NormalizeServerItem((string)m.Attribute("serverItem")), Local = Path.GetFullPath((string)m.Attribute("localItem")).TrimEnd(Path.DirectorySeparatorChar) })
                .Where(m => full == m.Local || full.StartsWith(m.Local + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                .OrderByDescending(m => m.Local.Length)
                .FirstOrDefault();
            if (mapping == null)
            {
                return null;
            }
            var relative = full.Substring(mapping.Local.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
            if (relative.Length == 0)
            {
                return mapping.Server;
            }
            return mapping.Server == "$/" ? "$/" + relative : mapping.Server + "/" + relative;
        }

        internal static string ServerToLocal(XElement workspace, string serverItem)
        {
            var mapping = workspace.Elements("Mapping")
                .Select(m => new { Server = NormalizeServerItem((string)m.Attribute("serverItem")), Local = Path.GetFullPath((string)m.Attribute("localItem")) })
                .Where(m => IsUnder(serverItem, m.Server, RecursionType.Full))
                .OrderByDescending(m => m.Server.Length)
                .FirstOrDefault();
            if (mapping == null)
            {
                return null;
            }
            var relative = serverItem.Substring(mapping.Server.Length).TrimStart('/');
            return relative.Length == 0 ? mapping.Local : Path.Combine(mapping.Local, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        internal static PendingChange ToPendingChange(XElement element)
        {
            return new PendingChange((string)element.Attribute("serverItem"), (string)element.Attribute("localItem"),
                (ItemType)Enum.Parse(typeof(ItemType), (string)element.Attribute("itemType")),
                (ChangeType)Enum.Parse(typeof(ChangeType), (string)element.Attribute("type")));
        }

        internal static XElement ToElement(PendingChange change)
        {
            return new XElement("PendingChange",
                new XAttribute("serverItem", change.ServerItem),
                new XAttribute("localItem", change.LocalItem),
                new XAttribute("type", change.ChangeType.ToString()),
                new XAttribute("itemType", change.ItemType.ToString()));
        }

        private class ChangeRecord
        {
            internal ChangeRecord(int changesetId, string item, ChangeType changeType, ItemType itemType)
            {
                ChangesetId = changesetId;
                Item = item;
                ChangeType = changeType;
                ItemType = itemType;
            }

            internal int ChangesetId { get; private set; }
            internal string Item { get; private set; }
            internal ChangeType ChangeType { get; private set; }
            internal ItemType ItemType { get; private set; }
        }
    }
}
