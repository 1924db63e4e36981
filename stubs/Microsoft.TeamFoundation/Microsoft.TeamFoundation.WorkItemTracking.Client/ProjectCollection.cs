// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: ProjectCollection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class ProjectCollection : IEnumerable<Project>
    {
        private readonly List<Project> m_Projects;

        internal ProjectCollection(List<Project> projects)
        {
            m_Projects = projects;
        }

        public int Count
        {
            get { return m_Projects.Count; }
        }

        public Project this[string projectName]
        {
            get
            {
                var project = m_Projects.FirstOrDefault(p => string.Equals(p.Name, projectName, StringComparison.OrdinalIgnoreCase));
                if (project == null)
                {
                    throw new ArgumentException("The team project " + projectName + " does not exist.", "projectName");
                }
                return project;
            }
        }

        public IEnumerator<Project> GetEnumerator()
        {
            return m_Projects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
