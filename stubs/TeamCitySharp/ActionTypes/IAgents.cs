// Stand-in for TeamCitySharp's IAgents: the agent list.
using System.Collections.Generic;
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    public interface IAgents
    {
        List<Agent> All();
    }
}
