/*
 * Build settings plus a TFS root, a test results path and a version assembly path.
 */
namespace RaltaZa.Runners.InsertToMtmDb
{
    public interface IInsertToMtmDbArgs : IBuildInfo
    {
        string TfsRoot { get; }
        string TestsResultsPath { get; }
        string PathToVersionAssembly { get; }
    }
}
