// Stand-in for TeamCitySharp's Property: one name/value parameter.
namespace TeamCitySharp.DomainEntities
{
    public class Property
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
