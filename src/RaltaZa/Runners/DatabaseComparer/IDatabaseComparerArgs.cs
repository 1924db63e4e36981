/*
 * Build settings plus settable changes and history folders and an email flag.
 */
namespace RaltaZa.Runners.DatabaseComparer
{
    public interface IDatabaseComparerArgs : IBuildInfo
    {
        string ChangesFolder { get; set; }
        string HistoryFolder { get; set; }
        bool SendEmail { get; set; }
    }
}
