/*
 * Build settings plus a TFS query and a database table name.
 */
namespace RaltaZa.Runners.PvReport
{
    public interface IPvReportArgs : IBuildInfo
    {
        string TfsQuery { get; }
        string DbTable { get; }
    }
}
