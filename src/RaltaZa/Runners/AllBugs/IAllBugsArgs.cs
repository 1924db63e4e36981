/*
 * Build settings plus an admin email list and a flag controlling mail sending.
 */
namespace RaltaZa.Runners.AllBugs
{
    public interface IAllBugsArgs : IBuildInfo
    {
        string AdminEmails { get; }
        bool SendMail { get; }
    }
}
