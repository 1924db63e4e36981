// Stand-in for TeamCitySharp's IProjects: project lookup.
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    public interface IProjects
    {
        Project ById(string projectId);
    }
}
