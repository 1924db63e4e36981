/*
 * Single facade over source-control operations. Check-in, check-out, get, undo and extra queries
 * are forwarded to separate injected components. Status, history and add work directly on the
 * workspace retrieved for a local path. Most forwarding methods return whatever count the
 * delegated component reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
	public class TeamFoundationWrapper : ITeamFoundationWrapper
	{
	    private readonly ITeamFoundationCheckin m_TeamFoundationCheckin;
	    private readonly ITeamFoundationCheckout m_TeamFoundationCheckout;
	    private readonly ITeamFoundationGet m_TeamFoundationGet;
	    private readonly ITeamFoundationUndo m_TeamFoundationUndo;
	    private readonly ITeamFoundationExtras m_TeamFoundationExtras;
	    private readonly ITeamFoundationWorkspaceRetriever m_TeamFoundationWorkspaceRetriever;

	    public TeamFoundationWrapper(
            ITeamFoundationCheckin teamFoundationCheckin,
            ITeamFoundationCheckout teamFoundationCheckout,
            ITeamFoundationGet teamFoundationGet,
            ITeamFoundationUndo teamFoundationUndo,
            ITeamFoundationExtras teamFoundationExtras,
            ITeamFoundationWorkspaceRetriever teamFoundationWorkspaceRetriever)
		{
			m_TeamFoundationCheckin = teamFoundationCheckin;
		    m_TeamFoundationCheckout = teamFoundationCheckout;
		    m_TeamFoundationGet = teamFoundationGet;
		    m_TeamFoundationUndo = teamFoundationUndo;
            m_TeamFoundationExtras = teamFoundationExtras;
		    m_TeamFoundationWorkspaceRetriever = teamFoundationWorkspaceRetriever;
		}

		public int Checkin(string[] files, string comment)
		{
		    return m_TeamFoundationCheckin.Checkin(files, comment);
		}

        public int Checkout(string[] files)
        {
            return m_TeamFoundationCheckout.Checkout(files);
        }

	    /// <summary>
	    /// params lets callers pass paths one by one instead of building an array.
	    /// </summary>
	    public int CheckoutRecursively(params string[] files)
	    {
	        return m_TeamFoundationCheckout.CheckoutRecursively(files);
	    }

	    public void Get(string[] files)
	    {
	        m_TeamFoundationGet.Get(files);
	    }

	    public int Undo(string[] files)
	    {
	        return m_TeamFoundationUndo.Undo(files);
	    }

        public bool PathExists(string path)
        {
            return m_TeamFoundationExtras.PathExists(path);
        }

        public TeamFoundationItem[] GetStatus(string itemPath, string workspaceName = null, string owner = ".")
	    {
            // The workspace is chosen from the path, and its own name is passed as the workspace
            // filter, so only pending changes in that workspace come back. The owner defaults to
            // "." and the final false leaves out download information.
            var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(itemPath);
            var sets = workspace.QueryPendingSets(
                new[] { itemPath },
                RecursionType.Full,
                workspace.Name,
                owner,
                false);

		    var result = new List<TeamFoundationItem>();

            // Changes from every pending set are flattened into one array. Folder items map to
            // Folder and every other item type maps to File.
            foreach (var pendingSet in sets)
            {
                foreach (var item in pendingSet.PendingChanges)
                {
                    var type = (item.ItemType == ItemType.Folder) ? TeamFoundationItemType.Folder : TeamFoundationItemType.File;
                    result.Add(new TeamFoundationItem(type, item.LocalItem, item.ServerItem));
                }
            }

            return result.ToArray();
	    }


	    public Changeset[] QueryHistory(string path)
	    {
	        var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(path);
	        // Full recursion includes changesets that touch anything under the path, and the
	        // result is materialized into an array.
	        return workspace.VersionControlServer.QueryHistory(path, RecursionType.Full).ToArray();
	    }

	    public void AddFile(string filename)
	    {
	        var workspace = m_TeamFoundationWorkspaceRetriever.GetWorkspace(filename);
	        // PendAdd returns the number of changes pended. Zero means nothing was added, so it is
	        // reported as an exception that carries the file name.
	        if (workspace.PendAdd(filename) <= 0)
	            throw new Exception("Error adding file: " + filename);
	    }


		public TeamFoundationItem[] GetItemsRecursive(string serverItem)
		{
			return m_TeamFoundationExtras.GetItemsRecursive(serverItem);
		}

	    public void DownloadFile(string serverItem, string localItem)
		{
			m_TeamFoundationExtras.DownloadFile(serverItem, localItem);
		}

		public void DownloadFile(string serverItem, int changeset, string localItem)
		{
			m_TeamFoundationExtras.DownloadFile(serverItem, changeset, localItem);
		}

		public IEnumerable<TeamFoundationItem> DownloadFolder(string serverFolder, string localFolder)
		{
			return m_TeamFoundationExtras.DownloadFolder(serverFolder, localFolder);
		}
	}
}
