// Stand-in for the TeamCitySharp fork's Test: the test a test occurrence belongs to.
namespace TeamCitySharp.DomainEntities
{
    public class Test
    {
        public string Id { get; set; }
    }
}
