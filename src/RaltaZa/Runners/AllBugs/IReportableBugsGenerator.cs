/*
 * Turns a list of TFS work items into reportable bug records, given admin emails and a send flag;
 * the result type matches IReportableBugsProcessor's input.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Runners.AllBugs
{
    public interface IReportableBugsGenerator
    {
        List<IReportableBugs> GenerateReportableBugses(List<WorkItem> allBugs, string adminEmails, bool sendEmail);
    }
}
