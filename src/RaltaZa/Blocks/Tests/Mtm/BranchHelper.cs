/*
 * Returns the text after the last '/' in tfsRoot, e.g. $/Proj/Main gives Main; null or empty input
 * gives an empty string.
 */
using System.Linq;

namespace RaltaZa.Blocks.Tests.Mtm
{
    public class BranchHelper
    {
        public static string GetBranchName(string tfsRoot)
        {
            return string.IsNullOrEmpty(tfsRoot) ? string.Empty : tfsRoot.Split(new[] { '/' }).Last();
        }
    }
}
