/*
 * Extra TFS operations: path checks, recursive item listing, downloads of files and folders, and
 * listing team projects.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationExtras
    {
        bool PathExists(string path);
        TeamFoundationItem[] GetItemsRecursive(string serverItem);
        void DownloadFile(string serverItem, string localItem);
        /// <summary>
        /// This overload takes a changeset number so that file version is fetched instead.
        /// </summary>
        void DownloadFile(string serverItem, int changeset, string localItem);
        IEnumerable<TeamFoundationItem> DownloadFolder(string serverFolder, string localFolder);

		TeamProject[] GetAllTeamProjects();
    }
}
