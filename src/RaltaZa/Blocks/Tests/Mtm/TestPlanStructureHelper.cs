/*
 * Connects to a TFS test-management server, finds a test plan by name and walks its static suites
 * recursively. It builds a map from suite id to a backslash-joined path that starts with the plan
 * name. The map and the list of visited paths are static and reset at the start of each
 * GetTestPlanStructure call, so each call replaces the previous result. The recursion alternates
 * between GetChildrenFullPath and RecursivePath.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.TestManagement.Client;

namespace RaltaZa.Blocks.Tests.Mtm
{
    public static class TestPlanStructureHelper
    {
        private const string ServerUrl = "http://tfs.example:8080/tfs";
        private const string ProjectName = "Valralor";
        private static Dictionary<int, string> SuitePaths { get; set; }

        /// <summary>
        /// Records every path already registered, so a path is only mapped the first time it is
        /// reached.
        /// </summary>
        private static readonly List<string> FullPaths = new List<string>();

        public static Dictionary<int, string> GetTestPlanStructure(string testPlanName)
        {
            SuitePaths = new Dictionary<int, string>();
            FullPaths.Clear();
            ITestManagementTeamProject project;
            GetTeamProject(out project);

            // Doubling single quotes keeps a plan name such as O'Brien inside the query's string
            // literal, and a null name becomes an empty string.
            var escapedTestPlanName = (testPlanName ?? string.Empty).Replace("'", "''");
            // First throws if no plan has that name.
            var testPlan = project.TestPlans.Query(string.Format("SELECT * FROM TestPlan Where PlanName='{0}'", escapedTestPlanName)).First();
            var rootSuite = testPlan.RootSuite;
            var fullPath = testPlanName;
            FullPaths.Add(fullPath);
            // The root suite is mapped to the bare plan name, with no separator.
            SuitePaths.Add(rootSuite.Id, fullPath);
            foreach (var suitesChild in rootSuite.SubSuites)
            {
                var child = suitesChild as IStaticTestSuite;
                // Non-static suites fail the cast and are skipped, together with their whole
                // subtree.
                if (child != null && child.Parent.Title == testPlanName)
                    GetChildrenFullPath(child, fullPath + "\\" + child.Title);
            }
            return SuitePaths;
        }

        /// <summary>
        /// A suite with child entries has each child suite whose parent title matches registered
        /// and descended into, and then the suite itself is mapped. A suite with no entries is
        /// mapped only if its path is new.
        /// </summary>
        private static void GetChildrenFullPath(IStaticTestSuite suite, string recursivePath)
        {
            if (suite == null) return;
            if (suite.Entries != null && suite.Entries.Any())
            {
                foreach (var entry in suite.Entries)
                {
                    // Entries that are test cases rather than suites have no TestSuite and are
                    // ignored.
                    if (entry.TestSuite == null) continue;
                    if (entry.ParentTestSuite.Title == suite.Title)
                    {
                        RecursivePath(recursivePath, entry);
                        // ReSharper disable AccessToModifiedClosure
                        if (SuitePaths.All(pair => pair.Key != suite.TestSuiteEntry.Id))
                        {
                            SuitePaths.Add(suite.TestSuiteEntry.Id, recursivePath);
                        }
                    }
                }
                if (SuitePaths.All(pair => pair.Key != suite.Id))
                    SuitePaths.Add(suite.Id, recursivePath);
            }
            else
            {
                if (!FullPaths.Contains(recursivePath))
                {
                    if (recursivePath.ToLower().Contains("invalid") && System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                }

                // ReSharper disable AccessToModifiedClosure
                lock (new object())
                {
                    if (!FullPaths.Contains(recursivePath))
                    {
                        FullPaths.Add(recursivePath);
                        if (SuitePaths.All(pair => pair.Key != suite.Id))
                        {
                            SuitePaths.Add(suite.Id, recursivePath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extends the parent path with the child's title, e.g. "Plan\A" plus child "B" gives
        /// "Plan\A\B", registers it once, then recurses into the child.
        /// </summary>
        private static void RecursivePath(string recursivePath, ITestSuiteEntry childSuite)
        {
            recursivePath = recursivePath + "\\" + childSuite.TestSuite.Title;
            lock (new object())
            {
                if (!FullPaths.Contains(recursivePath))
                {
                    FullPaths.Add(recursivePath);
                    if (SuitePaths.All(pair => pair.Key != childSuite.TestSuite.Id))
                    {
                        SuitePaths.Add(childSuite.TestSuite.Id, recursivePath);
                    }
                }
            }
            // A child that is not a static suite arrives as null and GetChildrenFullPath returns
            // immediately.
            GetChildrenFullPath(childSuite.TestSuite as IStaticTestSuite, recursivePath);
        }

        /// <summary>
        /// Resolves the project collection from ServerUrl and returns the project named by
        /// ProjectName.
        /// </summary>
        private static void GetTeamProject(out ITestManagementTeamProject project)
        {
            var tfsUri = new System.Uri(ServerUrl);
            var tpc = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(tfsUri);
            var store = tpc.GetService<ITestManagementService>();
            project = store.GetTeamProject(ProjectName);
        }
    }
}
