// Stand-in for TeamCitySharp's BuildTypeWrapper: the "buildType" list of a TeamCity buildTypes element.
using System.Collections.Generic;

namespace TeamCitySharp.DomainEntities
{
    public class BuildTypeWrapper
    {
        public List<BuildConfig> BuildType { get; set; } = new List<BuildConfig>();
    }
}
