// Stand-in for TeamCitySharp's Properties: the "property" list of a TeamCity parameters element.
using System.Collections.Generic;

namespace TeamCitySharp.DomainEntities
{
    public class Properties
    {
        public List<Property> Property { get; set; } = new List<Property>();
    }
}
