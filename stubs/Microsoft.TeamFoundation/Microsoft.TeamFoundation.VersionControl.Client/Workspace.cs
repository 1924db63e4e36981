// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: Workspace (mappings and pending changes kept in workspaces.xml of the state folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public sealed class Workspace
    {
        private readonly VersionControlServer m_VersionControlServer;
        private readonly string m_Name;
        private readonly string m_OwnerName;

        internal Workspace(VersionControlServer versionControlServer, string name, string ownerName)
        {
            m_VersionControlServer = versionControlServer;
            m_Name = name;
            m_OwnerName = ownerName;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string OwnerName
        {
            get { return m_OwnerName; }
        }

        public VersionControlServer VersionControlServer
        {
            get { return m_VersionControlServer; }
        }

        public string GetServerItemForLocalItem(string localItem)
        {
            lock (VersionControlStore.Lock)
            {
                var serverItem = VersionControlStore.LocalToServer(Load(VersionControlStore.LoadWorkspaces()), localItem);
                if (serverItem == null)
                {
                    throw new VersionControlException("There is no working folder mapping for " + localItem);
                }
                return serverItem;
            }
        }

        public int PendAdd(string path)
        {
            return PendAdd(new[] { path });
        }

        public int PendAdd(string[] paths)
        {
            return Change(paths, (workspace, path) =>
            {
                var serverItem = VersionControlStore.LocalToServer(workspace, path);
                var isFile = File.Exists(path);
                if (serverItem == null || (!isFile && !Directory.Exists(path))
                    || VersionControlStore.LatestItemType(serverItem) != ItemType.Any || FindPending(workspace, serverItem) != null)
                {
                    return 0;
                }
                var itemType = isFile ? ItemType.File : ItemType.Folder;
                workspace.Add(VersionControlStore.ToElement(new PendingChange(serverItem, Path.GetFullPath(path), itemType, ChangeType.Add)));
                return 1;
            });
        }

        public int PendEdit(string path)
        {
            return PendEdit(new[] { path }, RecursionType.None);
        }

        public int PendEdit(string[] paths)
        {
            return PendEdit(paths, RecursionType.None);
        }

        public int PendEdit(string[] paths, RecursionType recursion)
        {
            return Change(paths, (workspace, path) =>
            {
                var serverItem = VersionControlStore.LocalToServer(workspace, path);
                if (serverItem == null)
                {
                    return 0;
                }
                var count = 0;
                foreach (var item in VersionControlStore.ListLatest(serverItem, recursion).Where(i => i.ItemType == ItemType.File))
                {
                    if (FindPending(workspace, item.ServerItem) != null)
                    {
                        continue;
                    }
                    var localItem = VersionControlStore.ServerToLocal(workspace, item.ServerItem);
                    workspace.Add(VersionControlStore.ToElement(new PendingChange(item.ServerItem, localItem, ItemType.File, ChangeType.Edit)));
                    if (File.Exists(localItem))
                    {
                        File.SetAttributes(localItem, File.GetAttributes(localItem) & ~FileAttributes.ReadOnly);
                    }
                    count++;
                }
                return count;
            });
        }

        public int PendDelete(string path)
        {
            return PendDelete(new[] { path });
        }

        public int PendDelete(string[] paths)
        {
            return Change(paths, (workspace, path) =>
            {
                var serverItem = VersionControlStore.LocalToServer(workspace, path);
                var itemType = serverItem == null ? ItemType.Any : VersionControlStore.LatestItemType(serverItem);
                if (itemType == ItemType.Any)
                {
                    return 0;
                }
                var pending = FindPending(workspace, serverItem);
                if (pending != null)
                {
                    pending.Remove();
                }
                var localItem = Path.GetFullPath(path);
                workspace.Add(VersionControlStore.ToElement(new PendingChange(serverItem, localItem, itemType, ChangeType.Delete)));
                if (Directory.Exists(localItem))
                {
                    Directory.Delete(localItem, true);
                }
                else if (File.Exists(localItem))
                {
                    File.SetAttributes(localItem, FileAttributes.Normal);
                    File.Delete(localItem);
                }
                return 1;
            });
        }

        public int Undo(string[] items)
        {
            return Change(items, (workspace, path) =>
            {
                var serverItem = VersionControlStore.LocalToServer(workspace, path);
                var pending = serverItem == null ? null : FindPending(workspace, serverItem);
                if (pending == null)
                {
                    return 0;
                }
                var change = VersionControlStore.ToPendingChange(pending);
                pending.Remove();
                if (change.ChangeType != ChangeType.Add)
                {
                    Restore(change);
                }
                return 1;
            });
        }

        public PendingChange[] GetPendingChanges(string[] items)
        {
            lock (VersionControlStore.Lock)
            {
                var workspace = Load(VersionControlStore.LoadWorkspaces());
                return items.Select(i => ToServerItem(workspace, i))
                    .Where(s => s != null)
                    .Select(s => FindPending(workspace, s))
                    .Where(p => p != null)
                    .Select(VersionControlStore.ToPendingChange)
                    .ToArray();
            }
        }

        /// <summary>
        /// includeDownloadInfo is ignored in this stub, so the returned changes carry no download
        /// details, unlike the library, which fills them in when the argument is true.
        /// </summary>
        public PendingSet[] QueryPendingSets(string[] items, RecursionType recursion, string queryWorkspaceName, string queryUserName, bool includeDownloadInfo)
        {
            lock (VersionControlStore.Lock)
            {
                var serverItems = items.Select(VersionControlStore.ResolveServerItem).ToList();
                var result = new List<PendingSet>();
                foreach (var workspace in VersionControlStore.LoadWorkspaces().Root.Elements("Workspace"))
                {
                    var owner = VersionControlStore.OwnerOf(workspace);
                    if (queryWorkspaceName != null && !string.Equals((string)workspace.Attribute("name"), queryWorkspaceName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // null (and ".") ask for every owner.
                    if (queryUserName != null && queryUserName != "."
                        && !string.Equals(owner, queryUserName, StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(owner.Split('\\').Last(), queryUserName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    var changes = workspace.Elements("PendingChange").Select(VersionControlStore.ToPendingChange)
                        .Where(c => serverItems.Any(s => VersionControlStore.IsUnder(c.ServerItem, s, recursion)))
                        .ToArray();
                    if (changes.Any())
                    {
                        result.Add(new PendingSet((string)workspace.Attribute("name"), owner, changes));
                    }
                }
                return result.ToArray();
            }
        }

        public int CheckIn(PendingChange[] changes, string comment)
        {
            lock (VersionControlStore.Lock)
            {
                var document = VersionControlStore.LoadWorkspaces();
                var workspace = Load(document);
                var toCommit = new List<PendingChange>();
                var done = new List<XElement>();
                foreach (var change in changes)
                {
                    var pending = FindPending(workspace, change.ServerItem);
                    if (pending == null)
                    {
                        throw new CheckinException("No pending change in workspace " + m_Name + " for " + change.ServerItem);
                    }
                    var current = VersionControlStore.ToPendingChange(pending);
                    if (current.ItemType == ItemType.File && current.ChangeType != ChangeType.Delete && !File.Exists(current.LocalItem))
                    {
                        throw new CheckinException("Cannot check in " + current.ServerItem + ": local file " + current.LocalItem + " is missing");
                    }
                    done.Add(pending);
                    if (current.ChangeType == ChangeType.Edit && SameContent(current.LocalItem, VersionControlStore.ToDiskPath(VersionControlStore.ServerRoot, current.ServerItem)))
                    {
                        // Unchanged edits are undone by the server, not checked in.
                        continue;
                    }
                    toCommit.Add(current);
                }
                var changesetId = toCommit.Any() ? VersionControlStore.Commit(toCommit, m_OwnerName, comment) : 0;
                done.ForEach(p => p.Remove());
                VersionControlStore.SaveWorkspaces(document);
                return changesetId;
            }
        }

        public GetStatus Get(GetRequest request, GetOptions options)
        {
            lock (VersionControlStore.Lock)
            {
                var workspace = Load(VersionControlStore.LoadWorkspaces());
                var serverItem = ToServerItem(workspace, request.ItemSpec.Item);
                if (serverItem == null)
                {
                    throw new VersionControlException("There is no working folder mapping for " + request.ItemSpec.Item);
                }
                var changeset = request.VersionSpec == null ? null : request.VersionSpec.ChangesetNumber;
                var failures = new List<Failure>();
                var count = 0;
                foreach (var item in VersionControlStore.ListFilesAt(serverItem, request.ItemSpec.RecursionType, changeset))
                {
                    var localItem = VersionControlStore.ServerToLocal(workspace, item.ServerItem);
                    if (localItem == null)
                    {
                        continue;
                    }
                    if (FindPending(workspace, item.ServerItem) != null && (options & GetOptions.Overwrite) == 0)
                    {
                        failures.Add(new Failure(item.ServerItem, "The item " + item.ServerItem + " has a pending change in workspace " + m_Name + "; it was not replaced."));
                        continue;
                    }
                    if ((options & GetOptions.Preview) != 0)
                    {
                        count++;
                        continue;
                    }
                    try
                    {
                        item.DownloadFile(localItem);
                        count++;
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        failures.Add(new Failure(item.ServerItem, "Cannot write " + localItem + ": " + ex.Message));
                    }
                }
                return new GetStatus(failures, count);
            }
        }

        private XElement Load(XDocument document)
        {
            var workspace = document.Root.Elements("Workspace").FirstOrDefault(w => (string)w.Attribute("name") == m_Name);
            if (workspace == null)
            {
                throw new VersionControlException("The workspace " + m_Name + " does not exist");
            }
            return workspace;
        }

        private int Change(string[] paths, Func<XElement, string, int> change)
        {
            lock (VersionControlStore.Lock)
            {
                var document = VersionControlStore.LoadWorkspaces();
                var workspace = Load(document);
                var count = paths.Sum(p => change(workspace, p));
                VersionControlStore.SaveWorkspaces(document);
                return count;
            }
        }

        private static string ToServerItem(XElement workspace, string item)
        {
            return item.StartsWith("$", StringComparison.Ordinal)
                ? VersionControlStore.NormalizeServerItem(item)
                : VersionControlStore.LocalToServer(workspace, item);
        }

        private static XElement FindPending(XElement workspace, string serverItem)
        {
            return workspace.Elements("PendingChange").FirstOrDefault(p => (string)p.Attribute("serverItem") == serverItem);
        }

        private static void Restore(PendingChange change)
        {
            var serverPath = VersionControlStore.ToDiskPath(VersionControlStore.ServerRoot, change.ServerItem);
            if (change.ItemType == ItemType.Folder)
            {
                foreach (var file in Directory.GetFiles(serverPath, "*", SearchOption.AllDirectories))
                {
                    VersionControlStore.CopyFile(file, Path.Combine(change.LocalItem, file.Substring(serverPath.Length).TrimStart(Path.DirectorySeparatorChar)));
                }
                Directory.CreateDirectory(change.LocalItem);
            }
            else if (File.Exists(serverPath))
            {
                VersionControlStore.CopyFile(serverPath, change.LocalItem);
            }
        }

        private static bool SameContent(string first, string second)
        {
            return File.Exists(second) && File.ReadAllBytes(first).SequenceEqual(File.ReadAllBytes(second));
        }
    }
}
