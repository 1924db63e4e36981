/*
 * Finds ownership records for code text in a class under a solution root.
 */
using System.Collections.Generic;

namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ICodeOwnerFinder
    {
        IList<ICodeOwnership> FindCodeOwner(string solutionRoot, string className, string codeString);
    }
}
