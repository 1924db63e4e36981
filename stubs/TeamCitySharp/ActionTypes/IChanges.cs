// Stand-in for the TeamCitySharp fork's IChanges: the VCS changes of a build.
using System.Collections.Generic;
using TeamCitySharp.DomainEntities;

namespace TeamCitySharp.ActionTypes
{
    public interface IChanges
    {
        List<Change> ByBuildId(long buildId);
    }
}
