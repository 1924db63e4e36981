/*
 * A single TFS version control facade: check in and out, get, undo, add, status and history
 * queries, plus file and folder downloads.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationWrapper
    {
        /*ExtraMethods start*/
        TeamFoundationItem[] GetItemsRecursive(string serverItem);
        /// <summary>
        /// These download members, with GetItemsRecursive, share their signatures with
        /// ITeamFoundationExtras.
        /// </summary>
        void DownloadFile(string serverItem, string localItem);
        void DownloadFile(string serverItem, int changeset, string localItem);
        IEnumerable<TeamFoundationItem> DownloadFolder(string serverFolder, string localFolder);
        /*ExtraMethods end*/

        int Checkin(string[] files, string comment);
        int Checkout(string[] files);
        /// <summary>
        /// params lets callers pass paths one by one without building an array.
        /// </summary>
        int CheckoutRecursively(params string[] files);
        void Get(string[] files);
        int Undo(string[] files);
        bool PathExists(string path);
        /// <summary>
        /// workspaceName defaults to null, and owner defaults to a single dot.
        /// </summary>
        TeamFoundationItem[] GetStatus(string itemPath, string workspaceName = null, string owner = ".");
	    Changeset[] QueryHistory(string itemSpec);

        void AddFile(string filename);
	}
}
