// Stand-in for TeamCitySharp's Projects: GET /app/rest/projects/id:....
using TeamCitySharp.Connection;
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;

namespace TeamCitySharp.ActionTypes
{
    internal class Projects : IProjects
    {
        private readonly TeamCityCaller m_Caller;

        public Projects(TeamCityCaller caller)
        {
            m_Caller = caller;
        }

        public Project ById(string projectId)
        {
            return m_Caller.Get<Project>("/app/rest/projects/" + TeamCityCaller.Escape(ProjectLocator.WithId(projectId).ToString()));
        }
    }
}
