/*
 * Init takes a repo and returns a string; the root folder properties match IPitcherBlock's.
 */
namespace RaltaZa.Blocks.Pitcher
{
    public interface IPitcherInitBlock
    {
        string Init(string repo);
        string PitcherRootFolder { get; }
        string PitcherRemoteRootFolder { get; }
    }
}
