// Stand-in for TeamCitySharp's IBuilds: the build queries RaltaZa uses.
using System.Collections.Generic;
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;

namespace TeamCitySharp.ActionTypes
{
    public interface IBuilds
    {
        Build LastBuildByBuildConfigId(string buildConfigId);

        Build LastSuccessfulBuildByBuildConfigId(string buildConfigId);

        List<Build> ByBuildConfigId(string buildConfigId);

        Build BuildById(long buildId);

        List<Build> ByBuildLocator(BuildLocator locator);
    }
}
