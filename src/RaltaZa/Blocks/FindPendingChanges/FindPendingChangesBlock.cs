/*
 * Lists the project files affected by pending version-control changes under the solution root.
 * FindChangedProjects gets the pending items from ITeamFoundationWrapper and hands their local
 * paths to FindProjects. FindProjects maps each path to a project file that includes it and
 * returns each project once. Paths that could not be placed are logged as a warning. FindProjects
 * clears its ignored and not-found lists at the start of every Find, and it loads candidate
 * projects through one shared MSBuild ProjectCollection while walking up directories from each
 * item toward the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Build.Evaluation;
using VsParser;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.FindPendingChanges
{
    public class FindPendingChangesBlock : IFindPendingChangesBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ITeamFoundationWrapper m_TeamFoundationWrapper;

        public FindPendingChangesBlock(IBuildInfo buildInfo, IRaltaZaLogger logger, ITeamFoundationWrapper teamFoundationWrapper)
        {
            m_BuildInfo = buildInfo;
            m_Logger = logger;
            m_TeamFoundationWrapper = teamFoundationWrapper;
        }

        public string[] FindChangedProjects()
        {
            m_Logger.Warn("Searching for pending changes under {0} ...", Path.GetFullPath(m_BuildInfo.SolutionRoot));
            var items = m_TeamFoundationWrapper.GetStatus(m_BuildInfo.SolutionRoot, null, ".");

            // With no pending items, an empty array is returned and no project search is done.
            if (items.Length == 0)
            {
                m_Logger.Warn("No pending changes.");
                return new string[0];
            }

            var itemsRelativePaths = items.Select(x => x.LocalItem).ToArray();

            var projectFinder = new FindProjects(m_BuildInfo.SolutionRoot);
            var projects = projectFinder.Find(itemsRelativePaths);

            // NotFoundPaths is filled by the Find call above. IgnoredPaths is not reported here.
            if (projectFinder.NotFoundPaths.Any())
            {
                var notFoundString = "Could not find project(s) for the following items:" + Environment.NewLine + "\t" + string.Join(Environment.NewLine + "\t", projectFinder.NotFoundPaths);
                m_Logger.Warn(notFoundString);
            }

            // Return distinct list
            return projects;
        }
    }

    class FindProjects
    {
        private readonly string m_RootPath;
        /// <summary>
        /// One collection serves every project load made by this instance.
        /// </summary>
        private readonly ProjectCollection m_ProjectCollection = new ProjectCollection();

        private readonly List<string> m_IgnoredPaths = new List<string>();
        private readonly List<string> m_NotFoundPaths = new List<string>();

        public FindProjects(string rootPath)
        {
            m_RootPath = rootPath;
        }

        public IList<string> IgnoredPaths => m_IgnoredPaths.AsReadOnly();

        public IList<string> NotFoundPaths => m_NotFoundPaths.AsReadOnly();

        /// <summary>
        /// Duplicates are detected by the lower-cased full path, and the casing seen first is kept.
        /// For example, "C:\Src\A.csproj" and "c:\src\a.csproj" give one entry.
        /// </summary>
        public string[] Find(string[] paths)
        {
            m_IgnoredPaths.Clear();
            m_NotFoundPaths.Clear();

            var added = new Dictionary<string, string>();

            foreach (string path in paths)
            {
                string project = FindProjectForItem(path);
                
                if (project != null)
                {
                    project = Path.GetFullPath(project);
                    var lower = Path.GetFullPath(project.ToLower());

                    if (!added.ContainsKey(lower))
                        added.Add(lower, project);
                }
            }

            return added.Values.ToArray();
        }

        /// <summary>
        /// Find relevant project from the item path.
        /// Tries to find the path under the projects and if not keeps searching the parent directories
        /// until parent projects are found.
        /// The next stage is to check if the found project includes the item path and if not, continue to the next project.
        /// The item path is searched in this heuristic way because of performance issues using the TFS api when fetching many item paths.
        /// </summary>
        private string FindProjectForItem(string path)
        {
            // Ignored items go into IgnoredPaths and are never recorded as not found.
            if (ShouldIgnoreItem(path))
            {
                m_IgnoredPaths.Add(path);
                return null;
            }
            
            string item = path.ToLower().Trim();

            // Try to find the project quickly
            if (IsNonProjectItem(item))
                return null;

            // Solution files return null above without being recorded as not found. A changed
            // project file counts as its own project.
            if (IsProjectFile(item))
                return path;

            // Projects come lazily, nearest directory first, so the search stops at the first
            // project that includes the item and loads no further ones.
            foreach (var project in GetProjectsUpFromHierarchy(path))
            {
                if (DoesProjectContainsFile(project, path))
                    return project.FullPath;
            }

            // Reached when no project between the item and the root path includes the item.
            m_NotFoundPaths.Add(path);

            return null;
        }

        /// <summary>
        /// Items with the .vssscc or .vspscc extension never map to a project.
        /// </summary>
        private static bool ShouldIgnoreItem(string path)
        {
            return IsFileType(path, ".vssscc") || IsFileType(path, ".vspscc");
        }

        private static bool IsProjectFile(string path)
        {
            path = path.ToLower().Trim();

            foreach (string projectType in VsCommonHelper.AllProjectFileTypes)
            {
                if (IsFileType(path, projectType)) return true;
            }

            return false;
        }

        private static bool IsSolutionFile(string path)
        {
            return IsFileType(path, ".sln");
        }

        /// <summary>
        /// The comparison is case-insensitive. For example, "Foo.CSPROJ" matches the type
        /// ".csproj".
        /// </summary>
        private static bool IsFileType(string file, string type)
        {
            file = file.ToLower().Trim();
            return Path.GetExtension(file) == type.ToLower();
        }

        /// <summary>
        /// Starts at the item's parent directory and, in each directory, yields every file of each
        /// known project type. It stops after the directory that equals the root path. A continue
        /// inside a do-while still evaluates the condition, so a missing directory does not skip
        /// the root check.
        /// </summary>
        private IEnumerable<Project> GetProjectsUpFromHierarchy(string path)
        {
            do
            {
                path = Path.GetDirectoryName(path) ?? string.Empty;
                if (!Directory.Exists(path))
                    continue;

                foreach (string projectType in VsCommonHelper.AllProjectFileTypes)
                {
                    string searchPattern = "*" + projectType;

                    var projectFiles = new DirectoryInfo(path).EnumerateFiles(searchPattern, SearchOption.TopDirectoryOnly);

                    foreach (var projectFile in projectFiles)
                    {
                        var project = m_ProjectCollection.LoadProject(projectFile.FullName);
                        yield return project;
                    }
                }
            }
            while (!IsSamePath(m_RootPath, path));
        }

        /// <summary>
        /// Relative includes are resolved against the project's directory. Only the item types
        /// accepted by IsRelevantFileItem are checked.
        /// </summary>
        private static bool DoesProjectContainsFile(Project project, string path)
        {
            var items = project.Items.Where(IsRelevantFileItem);

            foreach (ProjectItem item in items)
            {
                string itemPath = item.EvaluatedInclude;

                // Relative path
                if (!Path.IsPathRooted(itemPath))
                    itemPath = Path.Combine(project.DirectoryPath, itemPath);

                if (IsSamePath(path, itemPath))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only these item types count as files a project contains. Any other item type, such as a
        /// reference, never matches.
        /// </summary>
        private static bool IsRelevantFileItem(ProjectItem x)
        {
            return x.ItemType == "Compile" || x.ItemType == "ResourceCompile" ||
                   x.ItemType == "ClInclude" || x.ItemType == "ClCompile" ||
                   x.ItemType == "Resource" || x.ItemType == "Page" ||
                   x.ItemType == "BaseApplicationManifest" || x.ItemType == "Content" ||
                   x.ItemType == "None" || x.ItemType == "EmbeddedResource";
        }

        /// <summary>
        /// Paths are compared case-insensitively after trimming and removing trailing backslashes.
        /// For example, "C:\Src\" and "c:\src" are the same.
        /// </summary>
        private static bool IsSamePath(string path1, string path2)
        {
            path1 = path1.ToLower().Trim().TrimEnd('\\');
            path2 = path2.ToLower().Trim().TrimEnd('\\');

            path1 = Path.GetFullPath(path1);
            path2 = Path.GetFullPath(path2);

            return path1 == path2;
        }

        /// <summary>
        /// Only solution files are currently treated as belonging to no project.
        /// </summary>
        private static bool IsNonProjectItem(string item)
        {
            return IsSolutionFile(item);
        }
    }
}
