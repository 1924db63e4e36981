// Stand-in for Microsoft.TeamFoundation.TestManagement.Client: ITestConfiguration.

namespace Microsoft.TeamFoundation.TestManagement.Client
{
    public interface ITestConfiguration
    {
        int Id { get; }
        string Name { get; set; }
        string Description { get; set; }
        void Save();
    }
}
