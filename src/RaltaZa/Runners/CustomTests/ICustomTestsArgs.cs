/*
 * Build settings plus a TFS root, test projects and methods as arrays, a category and a version
 * assembly path.
 */
namespace RaltaZa.Runners.CustomTests
{
    public interface ICustomTestsArgs : IBuildInfo
    {
        string TfsRoot { get; }
        string[] TestProjects { get; }
        string[] TestMethod { get; }
        string TestCategory { get; }
        string PathToVersionAssembly { get; }
    }
}
