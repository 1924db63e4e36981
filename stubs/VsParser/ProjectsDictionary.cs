// Stand-in for VsParser's ProjectsDictionary: the projects of a solution keyed by assembly name (case-insensitive).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace VsParser
{
    public class ProjectsDictionary : IEnumerable<VsParser.Project.Project>
    {
        private readonly Dictionary<string, VsParser.Project.Project> m_ProjectsByAssemblyName =
            new Dictionary<string, VsParser.Project.Project>(StringComparer.OrdinalIgnoreCase);

        private readonly List<VsParser.Project.Project> m_Projects = new List<VsParser.Project.Project>();

        public ProjectsDictionary(VsParser.Solution.Solution solution)
        {
            foreach (var solutionProject in solution.Projects)
            {
                if (!VsCommonHelper.IsProject(solutionProject.FullPath) || !File.Exists(solutionProject.FullPath))
                {
                    continue;
                }

                var project = new VsParser.Project.Project(solutionProject.FullPath);
                if (!Contains(project))
                {
                    Add(project);
                }
            }
        }

        public bool Contains(VsParser.Project.Project project)
        {
            return m_ProjectsByAssemblyName.ContainsKey(project.AssemblyName);
        }

        public void Add(VsParser.Project.Project project)
        {
            m_ProjectsByAssemblyName.Add(project.AssemblyName, project);
            m_Projects.Add(project);
        }

        public bool TryGet(string assemblyName, out VsParser.Project.Project project)
        {
            return m_ProjectsByAssemblyName.TryGetValue(assemblyName, out project);
        }

        public IEnumerator<VsParser.Project.Project> GetEnumerator()
        {
            return m_Projects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
