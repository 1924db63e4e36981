/*
 * Pull and CommitPush act on a repo string, and CommitPush also takes a file path; two properties
 * give the local and remote root folders.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Pitcher
{
    [Intercept("LoggingInterceptor")]
    public interface IPitcherBlock
    {
        void Pull(string repo);
        string PitcherRootFolder { get; }
        string PitcherRemoteRootFolder { get; }
        void CommitPush(string repo, string filePath);
    }
}
