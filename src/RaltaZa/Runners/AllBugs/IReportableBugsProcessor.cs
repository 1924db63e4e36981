/*
 * Acts on reportable bug records, relative to a solution root folder.
 */
using System.Collections.Generic;

namespace RaltaZa.Runners.AllBugs
{
    public interface IReportableBugsProcessor
    {
        void ProcessReportableBugs(List<IReportableBugs> bugs, string solutionRoot);
    }
}
