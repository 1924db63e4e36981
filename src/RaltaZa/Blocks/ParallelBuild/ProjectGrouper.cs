/*
 * Splits project files into ordered build waves, where each wave holds projects whose dependencies
 * within the catalog were all placed in earlier waves. The constructor loads a solution as a
 * catalog, adds the given project files to it, and links projects into a graph by matching
 * reference names to assembly names. Ordering works on a deep copy of that graph and repeatedly
 * takes the nodes with no remaining references, so it can be called more than once. Catalog
 * projects not among the given paths still shape the waves but are filtered out of the returned
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VsParser;
using VsParser.Project;

namespace RaltaZa.Blocks.ParallelBuild
{
    internal class ProjectGrouper
    {
        /// <summary>
        /// The caller's paths serve two purposes: they extend the catalog, and each wave's output
        /// is filtered by their file names.
        /// </summary>
        private readonly string[] m_ProjectsPaths;
        /// <summary>
        /// Built once in the constructor; ordering only changes a clone of it.
        /// </summary>
        private HashSet<ProjectNode> m_ProjectDependenciesTree;

        public ProjectGrouper(string catalogFilePath, string[] projectsPaths)
        {
            m_ProjectsPaths = projectsPaths;
            var catalogProjectsDictionary = BuildProjectCatalog(catalogFilePath, m_ProjectsPaths);
            BuildProjectDependenciesTree(catalogProjectsDictionary);
        }

        private static ProjectsDictionary BuildProjectCatalog(string catalogFilePath, string[] projectsPaths)
        {
            var catalogProjectsDictionary = new ProjectsDictionary(new VsParser.Solution.Solution(catalogFilePath));
            foreach (var projectFilePath in projectsPaths)
            {
                // Paths that are not project files are skipped, and a project the catalog already
                // contains is not added a second time.
                if (!VsCommonHelper.IsProject(projectFilePath))
                    continue;
                var proj = new Project(projectFilePath);
                if (!catalogProjectsDictionary.Contains(proj))
                    catalogProjectsDictionary.Add(proj);
            }
            return catalogProjectsDictionary;
        }

        public string[][] OrderAndGroupIndependentProjects()
        {
            var result = new List<string[]>();
            var projectDependenciesTreeClone = GetProjectDependenciesTreeClone();
            // Each pass peels off one wave. Example: A references B and B references C, all three
            // given; the passes yield [C], then [B], then [A].
            while (projectDependenciesTreeClone.Count > 0)
            {
                var buildableProjects = FindBuildableProjects(projectDependenciesTreeClone);
                // A non-empty graph with no reference-free node means every remaining node is on a
                // cycle or depends on one, so further passes would loop forever.
                if (buildableProjects.Length == 0)
                    throw new Exception("No buildable projects found or circular dependency detected.");
                // Filtering happens after the wave is chosen, so a catalog-only project still
                // unblocks its dependents. A wave made only of catalog-only projects comes back as
                // an empty array.
                var buildableProjectIntersected = IntersectWithSolution(m_ProjectsPaths, buildableProjects);
                result.Add(buildableProjectIntersected.Select(p => p.Project.Path).ToArray());
                RemoveProjects(projectDependenciesTreeClone, buildableProjects);
            }
            return result.ToArray();
        }

        private static IEnumerable<ProjectNode> IntersectWithSolution(string[] projectsPaths, IEnumerable<ProjectNode> buildableProjects)
        {
            // Matching is by file name alone, ignoring case, so projects with the same file name
            // in different folders all match.
            return buildableProjects.Where(
                bp => projectsPaths.Any(projectPath => Path.GetFileName(projectPath).Equals(Path.GetFileName(bp.Project.Path), StringComparison.InvariantCultureIgnoreCase))).ToArray();
        }

        private static void RemoveProjects(HashSet<ProjectNode> projectDependenciesTreeClone, IEnumerable<ProjectNode> buildableProjects)
        {
            foreach (var projectNode in buildableProjects)
            {
                // Removing the built node's incoming edges is what lets its dependents reach zero
                // references on the next pass.
                projectDependenciesTreeClone.Remove(projectNode);
                foreach (var projectInfo in projectDependenciesTreeClone)
                {
                    if (projectInfo.References.Contains(projectNode))
                        projectInfo.References.Remove(projectNode);
                }
            }
        }

        private static ProjectNode[] FindBuildableProjects(IEnumerable<ProjectNode> projectsInfos)
        {
            return projectsInfos.Where(pi => pi.References.Count == 0).ToArray();
        }

        #region Project Dependencies Tree

        /// <summary>
        /// Nodes are keyed by lowercased assembly name and reused through the dictionary. A project
        /// first met as someone's reference therefore gets the same node when it is iterated later.
        /// </summary>
        private void BuildProjectDependenciesTree(ProjectsDictionary catalogProjectsDictionary)
        {
            m_ProjectDependenciesTree = new HashSet<ProjectNode>();
            var dictionary = new Dictionary<string, ProjectNode>();
            foreach (var project in catalogProjectsDictionary)
            {
                var key = GetProjectKey(project.AssemblyName);
                ProjectNode projectNode;
                if (!dictionary.TryGetValue(key, out projectNode))
                {
                    projectNode = new ProjectNode(project);
                    dictionary.Add(key, projectNode);
                }
                m_ProjectDependenciesTree.Add(projectNode);

                foreach (var reference in project.References)
                {
                    var referenceKey = GetProjectKey(reference).ToLower();
                    Project referenceProject;
                    // References the catalog cannot resolve by this key, such as outside
                    // assemblies, add no edge and so never hold back a wave.
                    if (!catalogProjectsDictionary.TryGet(referenceKey, out referenceProject))
                        continue;
                    ProjectNode referenceProjectInfo;
                    if (!dictionary.TryGetValue(referenceKey, out referenceProjectInfo))
                    {
                        referenceProjectInfo = new ProjectNode(referenceProject);
                        dictionary.Add(referenceKey, referenceProjectInfo);
                    }
                    projectNode.References.Add(referenceProjectInfo);
                }
            }
        }

        private static string GetProjectKey(Reference reference)
        {
            var result = Path.GetFileName(reference.Include);
            result = result.Split(',')[0].Trim();
            VsCommonHelper.DoForAllProjectFileTypes(ext =>
            {
                if (result.ToLower().EndsWith(ext))
                {
                    result = result.Substring(0, result.Length - ext.Length);
                }

            });

            return GetProjectKey(result);
        }

        private static string GetProjectKey(string projectName)
        {
            return projectName.ToLower();
        }

        /// <summary>
        /// Two passes are needed: the first makes a fresh node for every original, and the second
        /// rewires references through the map. The clone's edges therefore point only at clone
        /// nodes, and removal during ordering leaves the stored tree intact; Project objects are
        /// shared.
        /// </summary>
        private HashSet<ProjectNode> GetProjectDependenciesTreeClone()
        {
            var clone = new HashSet<ProjectNode>();
            var dictionary = new Dictionary<ProjectNode, ProjectNode>();
            foreach (var projectNode in m_ProjectDependenciesTree)
            {
                var oldProjectNode = projectNode;
                var newProjectNode = new ProjectNode(oldProjectNode.Project);
                dictionary.Add(oldProjectNode, newProjectNode);
                clone.Add(newProjectNode);
            }
            foreach (var projectNode in m_ProjectDependenciesTree)
            {
                var oldProjectNode = projectNode;
                var newProjectNode = dictionary[oldProjectNode];
                foreach (var projectReference in oldProjectNode.References)
                    newProjectNode.References.Add(dictionary[projectReference]);
            }
            return clone;
        }

        /// <summary>
        /// Equals is not overridden, so sets and dictionaries compare nodes by instance. That is
        /// why each project must map to exactly one node.
        /// </summary>
        private class ProjectNode
        {
            public ProjectNode(Project project)
            {
                Project = project;
                References = new HashSet<ProjectNode>();
            }

            public Project Project { get ;  private set ; }
            public HashSet<ProjectNode> References { get ;  private set ; }
        }
        #endregion
    }
}
