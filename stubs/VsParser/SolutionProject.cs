// Stand-in for VsParser's solution entry: one Project(...) line of a .sln file.
namespace VsParser.Solution
{
    public class SolutionProject
    {
        public SolutionProject(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; private set; }
    }
}
